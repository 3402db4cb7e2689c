/*
 * Script method "fillList" copies one column pair of the referenced DataTable into the
 * NameValueCollection passed as attribute 0. Attribute 1 names the key column and attribute 2 the
 * value column. Checks run in order: the reference must be a table, attribute 0 a collection, and
 * both columns must exist, each failure naming its attribute index. Rows are appended in table
 * order, and nothing is added until all checks pass.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDatatableFillList : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		private XMLSIClass _Return;
		/// <summary>
		/// The "list" class is looked up on first access and cached in _Return.
		/// </summary>
		public XMLSIClass Return { get { if (_Return == null) { _Return = WELVINIAScript.GetClass("list"); } return _Return; } }
		public string Name { get { return "fillList"; } }
		public string[] Parameters { get { return null; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object tbl;
			if (!node.TryGetRef(shell, out tbl)) { return WELVINIAReturn.Error; }
			if (!(tbl is DataTable)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			object re;
			if (!node.TryGetAttribute(shell, 0, out re)) { return WELVINIAReturn.Error; }
			NameValueCollection rList = re as NameValueCollection;
			if (rList == null) { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }
			DataTable table = tbl as DataTable;
			string keyName;
			if (!node.TryGetAttribute(shell, 1, out keyName)) { return WELVINIAReturn.Error; }
			// This column check runs before the loop, so an unknown name leaves the collection
			// unchanged.
			if (!table.Columns.Contains(keyName)) { return shell.ThrowError(node, WELVINIAErrorType.Exist, 1); }
			string valName;
			if (!node.TryGetAttribute(shell, 2, out valName)) { return WELVINIAReturn.Error; }
			if (!table.Columns.Contains(valName)) { return shell.ThrowError(node, WELVINIAErrorType.Exist, 2); }
			for (int i = 0; i < table.Rows.Count; i++)
			{
				// Convert.ToString turns DBNull into an empty string. NameValueCollection.Add
				// keeps earlier values under a repeated key, so the indexer later returns them
				// comma-joined.
				rList.Add(Convert.ToString(table.Rows[i][keyName]), Convert.ToString(table.Rows[i][valName]));
			}
			return WELVINIAReturn.Continue;
		}
	}
}
