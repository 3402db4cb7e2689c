/*
 * Script method "dropColumn" removes the field in attribute 0 from the referenced view's table. It
 * uses the database that the location returns for the connection name and the environment's
 * default app. Its checks match addColumn: the reference must be a view and attribute 0 a
 * WELVINIAField.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewDropColumn : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "dropColumn"; } }
		public string[] Parameters { get { return new string[] { "field", "*connect" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			object field;
			if (!node.TryGetAttribute(shell, 0, out field)) { return WELVINIAReturn.Error; }
			if (!(field is WELVINIAField)) { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }
			// The connection name comes from optional attribute 1 and is "default" when that
			// attribute is absent.
			string c = "default";
			if (node.ContainsAttribute(1))
			{
				if (!node.TryGetAttribute(shell, 1, out c))
				{ return WELVINIAReturn.Error; }
			}
			WELVINIADataView dataView = (WELVINIADataView)con;
			// The arguments run in the same order as AddColumn: database, app, then field.
			dataView.DropColumn(shell.Environ.Location.GetDb(c), shell.Environ.GetApp(), field as WELVINIAField);
			return WELVINIAReturn.Continue;
		}
	}
}
