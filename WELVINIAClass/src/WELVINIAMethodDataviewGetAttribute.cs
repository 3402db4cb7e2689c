/*
 * Script method "getAttribute" returns one of the referenced view's string properties, chosen by
 * the name in attribute 0.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDataviewGetAttribute : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.String; } }
		public string Name { get { return "getAttribute"; } }
		public string[] Parameters { get { return new string[] { "name" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			string attr;
			if (!node.TryGetAttribute(shell, 0, out attr)) { return WELVINIAReturn.Error; }
			WELVINIADataView dataView = (WELVINIADataView)con;
			// r starts as null, so any name the switch does not match returns null instead of an
			// error.
			string r = null;
			// The match is exact and case-sensitive: only "name", "text" and "identity" are
			// recognised.
			switch(attr)
			{
				case "name" : r = dataView.Name; break;
				case "text" : r = dataView.Text; break;
				case "identity" : r = dataView.Identity; break;
			}
			node.SetReturnValue(shell, r);
			return WELVINIAReturn.Continue;
		}
	}
}
