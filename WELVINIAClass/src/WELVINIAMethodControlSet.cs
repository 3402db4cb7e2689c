/*
 * Script method set replaces the parameter map of the control at a given index. The control object
 * itself stays at its position in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Provider;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime;
using System.Web;
using System.Web.Caching;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Expression - Set a control parameter map from a list
	/// </summary>
	public class WELVINIAMethodControlSet : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "set"; } }
		public string[] Parameters { get { return new string[] { "index", "value" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object o;
			if (!node.TryGetRef(shell, out o)) { return WELVINIAReturn.Error; }
			if (!(o is List<WELVINIAControl>)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			int index;
			// Both arguments are read before the range check, so a failing value argument returns
			// Error even when the index is out of range.
			if (!node.TryGetAttribute(shell, 0, out index)) { return WELVINIAReturn.Error; }
			object _o;
			if (!node.TryGetAttribute(shell, 1, out _o)) { return WELVINIAReturn.Error; }
			Hashtable map = _o as Hashtable;
			List<WELVINIAControl> list = o as List<WELVINIAControl>;
			// Only the existing control's Parameters changes, so any other reference to that
			// control sees the new map.
			if (index >= 0 && index < list.Count) { list[index].Parameters = map; }
			else { node.SetReturnValue(shell, null); }
			return WELVINIAReturn.Continue;
		}
	}
}
