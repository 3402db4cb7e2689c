/*
 * Script method "count" returns, as a number, the length of the referenced view's Fields array.
 * That is the number of fields defined on the view, not a count of data rows. The reference must
 * be a WELVINIADataView, or a type error is raised.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewCount : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Number; } }
		public string Name { get { return "count"; } }
		public string[] Parameters { get { return null; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			WELVINIADataView dataView = (WELVINIADataView)con;
			node.SetReturnValue(shell, dataView.Fields.Length);
			return WELVINIAReturn.Continue;
		}
	}
}
