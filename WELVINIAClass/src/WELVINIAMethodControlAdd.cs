/*
 * Script method add appends a new control, built from a parameter map argument, to the end of the
 * list it is called on. The list is changed in place and nothing is returned.
 */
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
	/// Expression - Add a parameter map to a list
	/// </summary>
	public class WELVINIAMethodControlAdd : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "add"; } }
		public string[] Parameters { get { return new string[] { "value" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object o;
			if (!node.TryGetRef(shell, out o)) { return WELVINIAReturn.Error; }
			// The target must be a control list. Any other object raises a type error against the
			// reference, not against an argument.
			if (!(o is List<WELVINIAControl>)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			object _o;
			if (!node.TryGetAttribute(shell, 0, out _o)) { return WELVINIAReturn.Error; }
			Hashtable map = _o as Hashtable;
			List<WELVINIAControl> list = o as List<WELVINIAControl>;
			// Each call wraps the map in a fresh control, so adding the same map twice gives two
			// list entries.
			list.Add(new WELVINIAControl(map));
			return WELVINIAReturn.Continue;
		}
	}
}
