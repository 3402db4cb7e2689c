/*
 * Script method "setAttribute" assigns the string in attribute 1 to one of the referenced view's
 * properties, chosen by the name in attribute 0.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewSetAttribute : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "setAttribute"; } }
		public string[] Parameters { get { return new string[] { "name", "value" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			string attr;
			if (!node.TryGetAttribute(shell, 0, out attr)) { return WELVINIAReturn.Error; }
			string v;
			// Both attributes are read before the name is matched, so an unreadable value fails
			// the call even when the name is not recognised.
			if (!node.TryGetAttribute(shell, 1, out v)) { return WELVINIAReturn.Error; }
			WELVINIADataView dataView = (WELVINIADataView)con;
			// Only "name", "text" and "identity" are matched, case-sensitively; any other name
			// changes nothing and still returns Continue.
			switch(attr)
			{
				case "name" : dataView.Name = v; break;
				case "text" : dataView.Text = v; break;
				case "identity" : dataView.Identity = v; break;
			}
			return WELVINIAReturn.Continue;
		}
	}
}
