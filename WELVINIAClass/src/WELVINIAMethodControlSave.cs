/*
 * Script method save writes a whole control list to a file named by the script. The path argument
 * is resolved against the current web path of the shell's environment, then passed to
 * WELVINIAControl.SaveFile together with that environment.
 */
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
	/// Expression - Save a control to a file
	/// </summary>
	public class WELVINIAMethodControlSave : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "save"; } }
		public string[] Parameters { get { return new string[] { "file" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object o;
			if (!node.TryGetRef(shell, out o)) { return WELVINIAReturn.Error; }
			// The list is checked before the file argument is read, so a non-list target raises a
			// type error even when the file argument is bad.
			if (!(o is List<WELVINIAControl>)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			string file;
			if (!node.TryGetAttribute(shell, 0, out file)) { return WELVINIAReturn.Error; }
			List<WELVINIAControl> list = o as List<WELVINIAControl>;
			// No value is set on the node, which matches the declared Null return class.
			WELVINIAControl.SaveFile(shell.Environ, shell.Environ.GetCurrentWebPath(file), list);
			return WELVINIAReturn.Continue;
		}
	}
}
