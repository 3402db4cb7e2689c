/*
 * Script method removeAt deletes the control at a given position from the list in place and
 * returns nothing.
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
	/// Expression - Remove a control from a list at index
	/// </summary>
	public class WELVINIAMethodControlRemoveAt : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "removeAt"; } }
		public string[] Parameters { get { return new string[] { "index" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object o;
			if (!node.TryGetRef(shell, out o)) { return WELVINIAReturn.Error; }
			if (!(o is List<WELVINIAControl>)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			int index;
			// If the index cannot be read, the call ends with Error and the list is left
			// untouched.
			if (!node.TryGetAttribute(shell, 0, out index)) { return WELVINIAReturn.Error; }
			List<WELVINIAControl> list = o as List<WELVINIAControl>;
			// An out-of-range index is ignored, not raised. On a list of two controls, removeAt(5)
			// or removeAt(-1) leaves both, while removeAt(0) moves the second control to index 0.
			if (index >= 0 && index < list.Count) { list.RemoveAt(index); }
			return WELVINIAReturn.Continue;
		}
	}
}
