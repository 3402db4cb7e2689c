/*
 * Script method "createTable" asks the referenced view to create its table. It uses the database
 * for the connection name and the environment's default app. The connection name is attribute 0,
 * optional, and defaults to "default".
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewCreateTable : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "createTable"; } }
		public string[] Parameters { get { return new string[] { "*connect" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			string c = "default";
			// Here the connection is attribute 0 because this method takes no field argument.
			if (node.ContainsAttribute(0))
			{
				if (!node.TryGetAttribute(shell, 0, out c))
				{ return WELVINIAReturn.Error; }
			}
			WELVINIADataView dataView = (WELVINIADataView)con;
			dataView.CreateTable(shell.Environ.Location.GetDb(c), shell.Environ.GetApp());
			return WELVINIAReturn.Continue;
		}
	}
}
