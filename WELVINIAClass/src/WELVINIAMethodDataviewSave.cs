/*
 * Script method "save" passes the environment's default app and a string to the referenced view's
 * Save method. The string comes from optional attribute 0.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewSave : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "save"; } }
		public string[] Parameters { get { return new string[] { "path" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			// The string is "default" when attribute 0 is absent, the same fallback the
			// connection-name methods use.
			string c = "default";
			if (node.ContainsAttribute(0))
			{
				if (!node.TryGetAttribute(shell, 0, out c))
				{ return WELVINIAReturn.Error; }
			}
			WELVINIADataView dataView = (WELVINIADataView)con;
			// The app comes first, then the string from attribute 0.
			dataView.Save(shell.Environ.GetApp(), c);
			return WELVINIAReturn.Continue;
		}
	}
}
