/*
 * Script method "get" returns the field of the referenced view whose name is given in attribute 0.
 * The result is typed as the "field" class.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewGet : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		private XMLSIClass _Return;
		/// <summary>
		/// The "field" class is looked up on first access and cached in _Return.
		/// </summary>
		public XMLSIClass Return { get { if (_Return == null) { _Return = WELVINIAScript.GetClass("field"); } return _Return; } }
		public string Name { get { return "get"; } }
		public string[] Parameters { get { return new string[] { "name" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			string name;
			if (!node.TryGetAttribute(shell, 0, out name)) { return WELVINIAReturn.Error; }
			WELVINIADataView dataView = (WELVINIADataView)con;
			// The lookup is delegated to GetField(string); its result becomes the node's return
			// value as is.
			node.SetReturnValue(shell, dataView.GetField(name));
			return WELVINIAReturn.Continue;
		}
	}
}
