/*
 * Script method "remove" deletes the field named in attribute 0 from the referenced view. It
 * returns nothing to the script. The reference must be a WELVINIADataView, or a type error is
 * raised.
 */
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewRemove : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "remove"; } }
		public string[] Parameters { get { return new string[] { "name" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			string name;
			if (!node.TryGetAttribute(shell, 0, out name)) { return WELVINIAReturn.Error; }
			WELVINIADataView dataView = (WELVINIADataView)con;
			// Remove receives the name exactly as the script gave it.
			dataView.Remove(name);
			return WELVINIAReturn.Continue;
		}
	}
}
