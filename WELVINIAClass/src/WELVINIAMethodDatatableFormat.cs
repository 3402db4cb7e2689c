/*
 * Script method "format" builds a string by running a text format once per row of the referenced
 * DataTable and stores it as the node's return value. It installs a row cursor the same way
 * foreach does. Children, when present, run first for each row: Next skips the row, Break stops
 * and keeps the text so far, and any other non-Continue result aborts without a return value.
 * Attribute 0 is the format and optional attribute 1 a resource.
 */
using System;
using System.Data;
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDatatableFormat : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		public XMLSIClass Return{get{return WELVINIAScript.String;}}
		public string Name { get { return "format"; } }
		public string[] Parameters { get { return new string[] { "format" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object tbl;
			if (!node.TryGetRef(shell, out tbl)) { return WELVINIAReturn.Error; }
			if (!(tbl is DataTable)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			object tempFmt;
			if (!node.TryGetAttribute(shell, 0, out tempFmt)) { return WELVINIAReturn.Error; }
			WELVINIATextFormat fmt;
			// A prepared WELVINIATextFormat is used as is; any other value is turned into a string
			// and parsed into a new format on each call.
			if (tempFmt is WELVINIATextFormat) { fmt= (WELVINIATextFormat)tempFmt; }
			else { fmt = new WELVINIATextFormat(Convert.ToString(tempFmt)); }
			WELVINIAResource resource = null;
			if (node.ContainsAttribute(1))
			{
				object tempRes;
				if (!node.TryGetAttribute(shell, 1, out tempRes)) { return WELVINIAReturn.Error; }
				resource = tempRes as WELVINIAResource;
			}
			DataTable dt = (DataTable)tbl;
			WELVINIAReturn o = WELVINIAReturn.Continue;
			StringBuilder text = new StringBuilder();
			int rows = dt.Rows.Count;
			WELVINIAMethodDatatable method = new WELVINIAMethodDatatable(dt);
			method.Resource = resource;
			WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(method.GetEntry));
			for (int i = 0; i < rows; i++)
			{
				method.Index = i;
				// Without children, o stays Continue, so every row is formatted.
				if (node.Chlidren != null) { o = WELVINIAScript.Run(shell, node); }
				switch(o)
				{
					case WELVINIAReturn.Break :
						// The goto skips the remaining rows but still restores the entry and
						// returns the text built so far.
						goto OUT;
					case WELVINIAReturn.Next :
						continue;
					case WELVINIAReturn.Continue :
						// fmt.Run appends this row's output to text; if it returns anything but
						// Continue, the text is discarded.
						o = fmt.Run(shell, node, text);
						if (o != WELVINIAReturn.Continue)
						{
							shell.SetEntry(entry);
							return o;
						}
						break;
					default :
						shell.SetEntry(entry);
						return o;
				}
			}
			OUT :
			shell.SetEntry(entry);
			// An empty table, or a Break on the first row, yields an empty string.
			node.SetReturnValue(shell, text.ToString());
			return WELVINIAReturn.Continue;
		}
	}
}
