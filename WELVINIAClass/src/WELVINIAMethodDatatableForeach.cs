/*
 * Script method "foreach" runs the node's children once per row of the referenced DataTable. A
 * WELVINIAMethodDatatable cursor is installed as the shell's entry lookup so the children read the
 * current row. It takes an optional resource as attribute 0. The entry that was active before is
 * restored on every exit after the install.
 */
using System;
using System.Data;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDatatableForeach : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return { get { return WELVINIAScript.Null; } }
		public string Name { get { return "foreach"; } }
		public string[] Parameters{get{return null;}}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Without children it returns before resolving the reference, so the reference is not
			// type-checked.
			if (node.Chlidren == null) { return WELVINIAReturn.Continue; }
			object tbl;
			if (!node.TryGetRef(shell, out tbl)) { return WELVINIAReturn.Error; }
			if (!(tbl is DataTable)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			WELVINIAResource resource = null;
			if (node.ContainsAttribute(0))
			{
				object tempRes;
				if (!node.TryGetAttribute(shell, 0, out tempRes)) { return WELVINIAReturn.Error; }
				// A value that is not a WELVINIAResource leaves resource null instead of raising
				// an error.
				resource = tempRes as WELVINIAResource;
			}
			DataTable dt = (DataTable)tbl;
			WELVINIAReturn iter = WELVINIAReturn.Continue;
			WELVINIAMethodDatatable method = new WELVINIAMethodDatatable(dt);
			method.Resource = resource;
			// SetEntry returns the entry it replaced; it is kept here to be restored after the
			// loop.
			WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(method.GetEntry));
			int rows = dt.Rows.Count;
			for (int i = 0; i < rows; i++)
			{
				method.Index = i;
				iter = WELVINIAScript.Run(shell, node);
				// Break ends the loop as a normal Continue. Next and Continue move to the next
				// row. Any other result restores the old entry and is passed back to the caller.
				if (iter == WELVINIAReturn.Break) { break; }
				if (iter != WELVINIAReturn.Continue && iter != WELVINIAReturn.Next)
				{
					shell.SetEntry(entry);
					return iter;
				}
			}
			shell.SetEntry(entry);
			return WELVINIAReturn.Continue;
		}
	}
}
