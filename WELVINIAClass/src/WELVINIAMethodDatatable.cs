/*
 * Row cursor over a DataTable that other script methods set up per row. Foreach and format set
 * Index to the current row and register GetEntry as the shell's entry lookup, so scripts read the
 * current row through it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodDatatable
	{
		private DataTable _Table;
		public int Index;
		public WELVINIAResource Resource;
		public WELVINIAMethodDatatable(DataTable table)
		{
			_Table = table;
		}
		/// <summary>
		/// A plain key returns that column of row Index, "*index" returns Index itself, and "*col"
		/// reads column col and maps that value through the resource collection named col. For
		/// example, if row 2 holds 1 in column state and the resource state is an ArrayList,
		/// "*state" returns element 1. Any exception inside the try, such as an unknown column,
		/// yields null.
		/// </summary>
		public object GetEntry(string key)
		{
			DataRow row = _Table.Rows[Index];
			try
			{
				if (key.StartsWith("*"))
				{
					key = key.Substring(1);
					switch(key)
					{
						case "index" :
							return Index;
						default :
							// Without a resource, every starred key except "*index" yields null.
							if (Resource == null) { return null; }
							object rt = row[key];
							object c = Resource.Get(key);
							if (c is NameValueCollection)
							{
								return ((NameValueCollection)c)[rt.ToString()];
							}
							else if (c is Hashtable)
							{
								return ((Hashtable)c)[rt];
							}
							else if (c is ArrayList)
							{
								return ((ArrayList)c)[Convert.ToInt32(rt)];
							}
							else
							{
								return null;
							}
					}
				}
				return row[key];
			}
			catch {}
			return null;
		}
	}
}
