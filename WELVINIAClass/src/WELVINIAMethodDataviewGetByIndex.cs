/*
 * Script method "getByIndex" returns the field at a position in the referenced view. The position
 * is read from attribute 0 as an int, and the result is typed as the "field" class.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewGetByIndex : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		private XMLSIClass _Return;
		public XMLSIClass Return { get { if (_Return == null) { _Return = WELVINIAScript.GetClass("field"); } return _Return; } }
		public string Name { get { return "getByIndex"; } }
		public string[] Parameters { get { return new string[] { "name" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			int index;
			// If attribute 0 cannot be read as an int, the call returns Error before the view is
			// touched.
			if (!node.TryGetAttribute(shell, 0, out index)) { return WELVINIAReturn.Error; }
			WELVINIADataView dataView = (WELVINIADataView)con;
			// This calls the GetField(int) overload, not the by-name lookup used by "get".
			node.SetReturnValue(shell, dataView.GetField(index));
			return WELVINIAReturn.Continue;
		}
	}
}
