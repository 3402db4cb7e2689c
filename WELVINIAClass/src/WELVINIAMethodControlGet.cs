/*
 * Script method get returns the parameter map of the control at a given position in a control
 * list.
 */
using System;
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
	/// Expression - Get a control parameter map from a list
	/// </summary>
	public class WELVINIAMethodControlGet : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		/// <summary>
		/// The declared return class is the owning class itself, not a fixed script type.
		/// </summary>
		public XMLSIClass Return { get { return _Parent; } }
		public string Name { get { return "get"; } }
		public string[] Parameters { get { return new string[] { "index" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object o;
			if (!node.TryGetRef(shell, out o)) { return WELVINIAReturn.Error; }
			// The target is checked before the index is read, so a wrong target is reported even
			// when the index argument would also fail.
			if (!(o is List<WELVINIAControl>)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			int index;
			if (!node.TryGetAttribute(shell, 0, out index)) { return WELVINIAReturn.Error; }
			List<WELVINIAControl> list = o as List<WELVINIAControl>;
			// Indexes outside 0 to Count-1 are not errors. With three controls, get(3) or get(-1)
			// returns null, while get(2) returns the last control's map.
			if (index >= 0 && index < list.Count) { node.SetReturnValue(shell, list[index].GetParameters()); }
			else { node.SetReturnValue(shell, null); }
			return WELVINIAReturn.Continue;
		}
	}
}
