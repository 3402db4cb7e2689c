/*
 * Implements the script-callable methods of the csv, datarow and datatable classes, each as a
 * separate XMLSIMethod that reports its script name, parameter list and result class. Every
 * Execute follows the same path: resolve the receiver through node.TryGetRef, reject a receiver of
 * the wrong type with ThrowRef, read positional arguments with TryGetAttribute, then either change
 * the receiver or hand a value back through node.SetReturnValue. A failed argument read returns
 * WELVINIAReturn.Error at once, and success returns Continue. The csv foreach and datarow toString
 * methods swap the shell's variable entry while running script code and put the previous entry
 * back on each exit path.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using WELVINIA;

/* 
分割長度可變陣列
CSV 为 Comma Separated Values 的缩写 ，中文译为 ”逗号分隔值”、或 “字符分隔值”。 
雙引號 顯示分割符
*/
namespace WELVINIAClass {
	/*
	* csv::setFieldsArray(fieldsArray)
	* 设置此csv的字段数组
	* 例： csv.setFieldsArray(fields);
	*/
	public class WELVINIAMethodCsvSetFieldsArray : XMLSIMethod {
		/// <summary>
		/// Holds the class this method is attached to; Return hands it back, so the call reports
		/// the receiver's own class as its result type.
		/// </summary>
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return _Parent; }
		}
		public string Name { get { return "setFieldsArray"; } }
		public string[] Parameters { get { return new string[] {"fieldsArray"}; } }

		/// <summary>
		/// Replaces the csv's field names with the string form of each list element, e.g. [1,"b"]
		/// gives {"1","b"}; anything other than an ArrayList raises a type error on argument 0.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			object fieldsObj;
			if (!node.TryGetAttribute(shell, 0, out fieldsObj)) {return WELVINIAReturn.Error;}
			ArrayList fieldsArray;
			if (fieldsObj is ArrayList) {
				fieldsArray = fieldsObj as ArrayList;
			}else {
				return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
			}
			WELVINIACsv csv = v as WELVINIACsv;
			// A fresh array is allocated each time, so earlier names are discarded and an empty
			// list leaves a zero-length name array.
			csv.FieldNames = new string[fieldsArray.Count];
			for (int i = 0; i < fieldsArray.Count; i++) {
				csv.FieldNames[i] = fieldsArray[i].ToString();
			}
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::setFieldsMap(fieldsMap)
	* 设置此csv的字段数据对照表
	* 例： csv.setFieldsMap(fieldsMap);
	*/
	public class WELVINIAMethodCsvSetFieldsMap : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return _Parent; }
		}
		public string Name { get { return "setFieldsMap"; } }
		public string[] Parameters { get { return new string[] {"fieldsMap"}; } }

		/// <summary>
		/// Renames each existing field by looking its current name up as a key in the map.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			object fieldsObj;
			if (!node.TryGetAttribute(shell, 0, out fieldsObj)) {return WELVINIAReturn.Error;}
			Hashtable fieldsMap;
			if (fieldsObj is Hashtable) {
				fieldsMap = fieldsObj as Hashtable;
			}else {
				return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
			}
			WELVINIACsv csv = v as WELVINIACsv;
			// With no field names set yet there is nothing to rename, and the map is ignored.
			if (csv.FieldNames != null) {
				for (int i = 0; i < csv.FieldNames.Length; i++) {
					// Hashtable lookup is by exact key, and a missing key yields null, which
					// Convert.ToString turns into an empty string: names {"id","nm"} with map
					// {id:"ID"} become {"ID",""}.
					csv.FieldNames[i] = Convert.ToString(fieldsMap[csv.FieldNames[i]]);
				}
			}
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::setFieldsView(fieldsView[,mode,exception])
	* 设置此csv的字段视图
	* mode 
	* 	0 按显示名替换字段名（默认）
	* 	1 追加一行字段显示名
	* 	2 去除字段名 exception 是去除的字段列表，不指定时将显示全部字段
	* 例： csv.setFieldsView(DB["syslabel"]);
	*/
	public class WELVINIAMethodCsvSetFieldsView : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return _Parent; }
		}
		public string Name { get { return "setFieldsView"; } }
		public string[] Parameters { get { return new string[] {"fieldsView","*mode","*exception"}; } }

		/// <summary>
		/// Applies a data view to the csv in one of three modes; any mode value other than 0, 1 or
		/// 2 passes the type check and then changes nothing.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			object fieldsObj;
			if (!node.TryGetAttribute(shell, 0, out fieldsObj)) {return WELVINIAReturn.Error;}
			int mode = 0;
			// The mode argument is only read when supplied, otherwise the default 0 stands.
			if (node.ContainsAttribute(1) && !node.TryGetAttribute(shell, 1, out mode)) {return WELVINIAReturn.Error;}
			WELVINIADataView fieldsView;
			if (fieldsObj is WELVINIADataView) {
				fieldsView = fieldsObj as WELVINIADataView;
			}else {
				return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
			}
			WELVINIACsv csv = v as WELVINIACsv;
			if (mode == 0) {
				if (csv.FieldNames != null) {
					for (int i = 0; i < csv.FieldNames.Length; i++) {
						// Mode 0 treats each current name as a display text, finds the view field
						// with that text and swaps in the field's Name; names with no match are
						// kept unchanged.
						WELVINIAField fd = fieldsView.GetFieldByText(csv.FieldNames[i]);
						if (fd != null) {
							csv.FieldNames[i] = fd.Name;
						}
					}
				}
			}else if (mode == 1) {
				if (csv.FieldNames != null) {
					// Mode 1 builds one row of display texts aligned with the current field names,
					// using an empty string where the view has no such field, and adds it to the
					// csv.
					ArrayList row = new ArrayList();
					for (int j = 0; j < csv.FieldNames.Length; j++) {
						WELVINIAField fd = fieldsView.GetField(csv.FieldNames[j]);
						if (fd != null) {
							row.Add(fd.Text);
						}else {
							row.Add("");
						}
					}
					csv.Add(row);
				}
			}else if (mode == 2) {
				// Mode 2 rebuilds the field names from the view itself; with no exception argument
				// the string stays empty, so no name matches and every view field is kept.
				string exceptionFields = "";
				int lengthIndex = fieldsView.Fields.Length;
				if (node.ContainsAttribute(2)) {
					if (!node.TryGetAttribute(shell, 2, out exceptionFields)) {return WELVINIAReturn.Error;}
					// Spaces are removed and the list is wrapped in commas so matching is on whole
					// names: "id, nm" becomes ",id,nm,", which contains ",id," but not ",i,".
					exceptionFields = "," + exceptionFields.Replace(" ", "") + ",";
					// A first pass counts the excluded fields so the name array can be sized
					// exactly, e.g. 5 view fields with 2 excluded leaves lengthIndex 3.
					for (int i = 0; i < fieldsView.Fields.Length; i++) {
						WELVINIAField fd = fieldsView.Fields[i];
						if (exceptionFields.IndexOf("," + fd.Name + ",") >= 0) {
							--lengthIndex;
						}
					}
				}
				// If every field is excluded, the field names are left as they were and no row is
				// added.
				if (lengthIndex > 0) {
					csv.FieldNames = new string[lengthIndex];
					ArrayList row = new ArrayList();
					int index = 0;
					// The second pass uses the same test as the counting pass, so index ends
					// exactly at lengthIndex and the names and texts stay in view order.
					for (int i = 0; i < fieldsView.Fields.Length; i++) {
						WELVINIAField fd = fieldsView.Fields[i];
						if (exceptionFields.IndexOf("," + fd.Name + ",") < 0) {
							csv.FieldNames[index] = fd.Name;
							row.Add(fd.Text);
							++index;
						}
					}
					csv.Add(row);
				}
			}
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::setMap(index, map)
	* 设置横栏字段
	* 例： csv.setMap(1, [a,bb,ccc]);
	*/
	public class WELVINIAMethodCsvSetMap : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.Null; }
		}
		public string Name { get { return "setMap"; } }
		public string[] Parameters { get { return new string[] {"index","data"}; } }

		/// <summary>
		/// Passes a row index and a map to csv.SetMap; the map argument must be a Hashtable or a
		/// type error is raised.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			int index;
			if (!node.TryGetAttribute(shell, 0, out index)) {return WELVINIAReturn.Error;}
			object attrValObj;
			if (!node.TryGetAttribute(shell, 1, out attrValObj)) {return WELVINIAReturn.Error;}
			WELVINIACsv csv = v as WELVINIACsv;
			if (attrValObj is Hashtable) {
				csv.SetMap(index, attrValObj as Hashtable);
			}else {
				return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
			}
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::setValue(index, column, value)
	* 设置行数据
	* 例： csv.setValue(1, 0, 'abc');
	*/
	public class WELVINIAMethodCsvSetValue : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return _Parent; }
		}
		public string Name { get { return "setValue"; } }
		public string[] Parameters { get { return new string[] {"index","column","value"}; } }

		/// <summary>
		/// All three arguments are read and converted before any change is made, so a bad argument
		/// leaves the csv untouched; the write itself is done by csv.SetValue.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			int index;
			if (!node.TryGetAttribute(shell, 0, out index)) {return WELVINIAReturn.Error;}
			int column;
			if (!node.TryGetAttribute(shell, 1, out column)) {return WELVINIAReturn.Error;}
			string text;
			if (!node.TryGetAttribute(shell, 2, out text)) {return WELVINIAReturn.Error;}
			WELVINIACsv csv = v as WELVINIACsv;
			csv.SetValue(index, column, text);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::toExcel()
	* 返回csv的Excel字符串
	* 例： var str = csv.toExcel();
	*/
	public class WELVINIAMethodCsvToExcel : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.String; }
		}
		public string Name { get { return "toExcel"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Returns the string produced by the csv's ToExecl method as the call result.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			WELVINIACsv csv = v as WELVINIACsv;
			node.SetReturnValue(shell, csv.ToExecl());
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::toString()
	* 返回csv字符串
	* 例： var str = csv.toString();
	*/
	public class WELVINIAMethodCsvToString : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.String; }
		}
		public string Name { get { return "toString"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Returns the csv's own ToString output as the call result.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			WELVINIACsv csv = v as WELVINIACsv;
			node.SetReturnValue(shell, csv.ToString());
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::foreach
	* 设置循环读取csv表
	* 每行数据使用变量作用域字段方式读取
	* 例： csv.foreach{print(@id);@};
	*/
	public class WELVINIAMethodCsvForeach : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.Null; }
		}
		public string Name { get { return "foreach"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Runs the child script block once per csv row; a call with no block returns Continue
		/// without even resolving the receiver.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			if (node.Chlidren == null) {return WELVINIAReturn.Continue;}
			object csvObj;
			if (!node.TryGetRef(shell, out csvObj)) {return WELVINIAReturn.Error;}
			if (!(csvObj is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			WELVINIACsv csv = (WELVINIACsv)csvObj;
			WELVINIAReturn rt = WELVINIAReturn.Continue;
			// SetEntry returns the entry it replaced, which is kept in et so it can be restored on
			// both the normal and the early exit paths.
			WELVINIAEntry et = shell.SetEntry(new WELVINIAEntry(csv.GetEntry));
			// The row count is taken once, so rows added by the block during the loop are not
			// visited.
			int size = csv.RowAll.Count;
			for (int i = 0; i < size; i++) {
				// The current row position is moved before each run of the block, so variable
				// reads inside the block go through csv.GetEntry for that row.
				csv.Index = i;
				rt = WELVINIAScript.Run(shell, node);
				// Break ends the loop and the call still returns Continue; Continue and Next move
				// on to the next row.
				if (rt == WELVINIAReturn.Break) {
					break;
				}else if (rt != WELVINIAReturn.Continue && rt != WELVINIAReturn.Next) {
					// Any other result, such as Error, restores the entry and is passed up
					// unchanged.
					shell.SetEntry(et);
					return rt;
				}
			}
			shell.SetEntry(et);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* csv::count()
	* csv记录数
	* 例： var count = csv.count();
	*/
	public class WELVINIAMethodCsvCount : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.Number; }
		}
		public string Name { get { return "count"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Returns the number of rows in RowAll, the same count foreach walks through.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is WELVINIACsv)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			WELVINIACsv csv = v as WELVINIACsv;
			node.SetReturnValue(shell, csv.RowAll.Count);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datarow::get('key')
	* datarow数据库列读取
	* key 字符串值，不区分大小写
	* 例： datarow.get('key')
	*/
	public class WELVINIAMethodDatarowGet : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.Var; }
		}
		public string Name { get { return "get"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Reads one column of a DataRow by name; Parameters is null here, but argument 0 is still
		/// read as the key string.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataRow)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			string key;
			if (!node.TryGetAttribute(shell, 0, out key)) {return WELVINIAReturn.Error;}
			DataRow dataRow = (DataRow)v;
			// The DataRow indexer throws for a column name the table lacks, and that is turned
			// into a range error on argument 0 rather than an exception.
			try {
				node.SetReturnValue(shell, dataRow[key]);
			}catch {
				return shell.ThrowError(node, WELVINIAErrorType.Range, 0);
			}
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datarow::toMap()
	* map转换
	* 例： var map = datarow.toMap()
	*/
	public class WELVINIAMethodDatarowToMap : XMLSIMethod {
		private XMLSIClass _Parent;
		private XMLSIClass _Return;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get {
				// The map class is looked up on first access and cached in _Return for later
				// calls.
				if (_Return == null) {
					_Return = WELVINIAScript.GetClass("map");
				}
				return _Return; 
			}
		}
		public string Name { get { return "toMap"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Copies each column of the row into a new Hashtable keyed by column name; database nulls
		/// are stored as whatever value the row holds.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataRow)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			DataRow dt = v as DataRow;
			DataColumnCollection columns = dt.Table.Columns;
			int count = columns.Count;
			Hashtable table = new Hashtable();
			for (int i = 0; i < count; i++) {
				table[columns[i].ColumnName] = dt[columns[i].ColumnName];//column is case-insensitive.
			}
			node.SetReturnValue(shell, table);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datarow::toJson()
	* json转换
	* 例： var json = datarow.toJson()
	*/
	public class WELVINIAMethodDatarowToJson : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.String; }
		}
		public string Name { get { return "toJson"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Builds the same name-to-value Hashtable as toMap and serializes it to JSON; since
		/// Hashtable keeps no order, keys may not follow the column order.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataRow)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			DataRow dt = v as DataRow;
			DataColumnCollection columns = dt.Table.Columns;
			int count = columns.Count;
			Hashtable table = new Hashtable();
			for (int i = 0; i < count; i++) {
				table[columns[i].ColumnName] = dt[columns[i].ColumnName];//column is case-insensitive.
			}
			System.Web.Script.Serialization.JavaScriptSerializer javascript = new System.Web.Script.Serialization.JavaScriptSerializer();
			string retValue = javascript.Serialize(table);
			node.SetReturnValue(shell, retValue);
			return WELVINIAReturn.Continue;
		}
	}

	/// <summary>
	/// Wraps a DataRow so that its Get method can be installed as the shell's variable entry during
	/// datarow toString.
	/// </summary>
	public class WELVINIAMethodDatarow {
		private DataRow _Row;
		public WELVINIAMethodDatarow(DataRow map) {
			_Row = map;
		}
		public object Get(string key) {
			// A name that is not a column yields null instead of throwing, so unknown keys in a
			// format produce no exception here.
			if (_Row.Table.Columns.Contains(key)) {
				return _Row[key];
			}
			return null;
		}
	}
	/*
	* datarow::toString(format)
	* 指定格式返回字符串
	* 格式是“{{@HTML;}key1|{@}key2|{@}key3}”
	* 在关键字'@HTML' 后面加";"为在输出字符串为HTML编码模式
	* 后面的内容在替换为datarow的对应数据
	*/
	public class WELVINIAMethodDatarowToString : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.String; }
		}
		public string Name { get { return "toString"; } }
		public string[] Parameters { get { return new string[] {"format"}; } }

		/// <summary>
		/// Renders a text-format argument with its keys resolved against this row; the argument
		/// must be a WELVINIATextFormat, otherwise a type error is raised.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataRow)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			DataRow dataRow = v as DataRow;
			object attrValObj;
			if (!node.TryGetAttribute(shell, 0, out attrValObj)) {return WELVINIAReturn.Error;}
			WELVINIATextFormat txtFmt = attrValObj as WELVINIATextFormat;
			if (txtFmt == null) {
				return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
			}
			StringBuilder result = new StringBuilder();
			WELVINIAMethodDatarow vmDataRow = new WELVINIAMethodDatarow(dataRow);
			// The previous entry is saved and restored on both return paths, so variable lookup
			// outside this call is not left pointing at the row.
			WELVINIAEntry et = shell.SetEntry(new WELVINIAEntry(vmDataRow.Get));
			// The format appends into result; on any non-Continue outcome its result is passed up
			// and no string is returned.
			WELVINIAReturn rt = txtFmt.Run(shell, node, result);
			if (rt != WELVINIAReturn.Continue) {
				shell.SetEntry(et);
				return rt;
			}
			shell.SetEntry(et);
			node.SetReturnValue(shell, result.ToString());
			return WELVINIAReturn.Continue;
		}
	}

	/*
	* datatable::get(index)
	* datatable数据读取
	* 例： datatable.get(index)
	*/
	public class WELVINIAMethodDatatableGet : XMLSIMethod {
		private XMLSIClass _Parent;
		private XMLSIClass _Return;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get {
				// The datarow class is resolved on first access and cached.
				if (_Return == null) {
					_Return = WELVINIAScript.GetClass("datarow");
				}
				return _Return; 
			}
		}
		public string Name { get { return "get"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Returns the DataRow at a zero-based index; Parameters is null, but argument 0 is still
		/// read as an integer.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataTable)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			int index;
			if (!node.TryGetAttribute(shell, 0, out index)) {return WELVINIAReturn.Error;}
			DataTable dataTable = (DataTable)v;
			// An index below 0 or at or past the row count yields null instead of a script error.
			if (index >= 0 && index < dataTable.Rows.Count) {
				// The DataRowCollection indexer returns the row object held by the table, so the
				// script gets that row itself rather than a copy.
				node.SetReturnValue(shell, (DataRow)dataTable.Rows[index]);
			}else {
				node.SetReturnValue(shell, null);
			}
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datatable::count()
	* datatable记录数
	* 例： var count = datatable.count();
	*/
	public class WELVINIAMethodDatatableCount : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.Number; }
		}
		public string Name { get { return "count"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Returns the table's current row count as a number.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataTable)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			node.SetReturnValue(shell, ((DataTable)v).Rows.Count);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datatable::select()
	* datatable检索
	* 	select('expression'[,'sortExpressions'])
	* 例： var dataTable = datatable.select(filterExpression);
	* 	例： var dataTable = datatable.select(filterExpression, "LastName DESC, FirstName ASC");
	* 
	* 	Filtering
	* 	Parameter: 'expression'
	* 	"LastName = 'abc'"
	* 	Sample	Description
	* 	forename = 'abc' AND city = 'xyz' 	Return all rows where the field 'forename' is abc and city is xyz.
	* 	forename = 'abc' OR city = 'xyz' 	Return all rows where the field 'forename' is abc or city is xyz.
	* 	forename <> 'abc' OR city <> 'xyz' 	Return all rows where the field 'forename' is not abc or city is not xyz.
	* 	EmployeeID IN (1, 3, 49) 	Return all rows where the field 'EmployeeID' is 1, 3 or 49. 
	* 	name like 'sm%'	Return all rows where the field 'name' begins with 'sm'. 
	* 	name like '%th'	Return all rows where the field 'name' ends with 'th'.
	* 	name like '%sm%' 	Return all rows where the field 'name' contains the string 'sm'. 
	* 	Things to lookout for: 
	* 	1. Use parenthesis to prevent confusion: eg: (LastName = 'abc') 
	* 	2. Quotes can be used to delimit string constants, but avoid them for numeric constants: eg: Quantity > 5000.00 
	* 	3. If a string constant contains an embedded quote it can be escaped by doubling it: eg: NOT (LastName like 'D''Amico') 
	* 	4. Date expressions must be between (#). eg: OrderDate >= #2002-06-21#
	* 	5. Comparison:
	* 	<  >  <=  >=  =  <>  LIKE
	* 	6. Boolean:
	* 	AND  OR  NOT
	* 	7. Wild Card: (LIKE * or %, at the start or end of the pattern)
	* 	8. List: 
	* 	IN()
	* Sorting 
	* Parameter: 'sortExpressions'
	* 	"Price DESC", "City ASC, LastName ASC"
	*/
	public class WELVINIAMethodDatatableSelect : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return _Parent; }
		}
		public string Name { get { return "select"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Filters, and optionally sorts, the table into a new table with the same columns, leaving
		/// the source table's rows in place.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataTable)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			string filterExpression;
			if (!node.TryGetAttribute(shell, 0, out filterExpression)) {return WELVINIAReturn.Error;}
			DataTable DB = v as DataTable;
			DataTable dataTable = new DataTable();
			// Clone copies only the column schema, so the result starts empty with matching
			// columns.
			dataTable = DB.Clone();
			DataRow[] rowArray;
			// The sort expression is used only when a second argument is given; otherwise rows
			// come back in the order DataTable.Select yields them.
			if (node.ContainsAttribute(1)) {
				string sortExpressions;
				if (!node.TryGetAttribute(shell, 1, out sortExpressions)) {return WELVINIAReturn.Error;}
				rowArray = DB.Select(filterExpression, sortExpressions);
			}else {
				rowArray = DB.Select(filterExpression);
			}
			// ImportRow copies each matched row into the clone, so the result holds its own rows
			// and an empty match gives an empty table with the source columns.
			for (int i = 0; i < rowArray.Length; i++) {
				dataTable.ImportRow(rowArray[i]);
			}
			node.SetReturnValue(shell, dataTable);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datatable::loadJson(json)
	* 从json读取数据
	* 例： DB.loadJson(text);
	*/
	public class WELVINIAMethodDatatableLoadJson : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return _Parent; }
		}
		public string Name { get { return "loadJson"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Builds a new table from a JSON array of objects; the receiver is never resolved, and
		/// only argument 0 is read as the JSON text.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			string json;
			if (!node.TryGetAttribute(shell, 0, out json)) {return WELVINIAReturn.Error;}
			bool mark = true;
			DataTable dataTable = new DataTable("table");
			var javascript = new System.Web.Script.Serialization.JavaScriptSerializer();
			ArrayList list;
			try {
				// Text that fails to parse, or is not a JSON array, leaves list null.
				list = javascript.Deserialize<ArrayList>(json);
			}catch {
				list = null;
			}
			// A null or empty list makes the call return null rather than an empty table.
			if (list == null || list.Count == 0) {
				node.SetReturnValue(shell, null);
				return WELVINIAReturn.Continue;
			}
			for (int i = 0; i < list.Count; i++) {
				// Elements that are not JSON objects are skipped; if none are objects the result
				// is a table with no columns or rows.
				if (list[i] is Dictionary<string, object>) {
					var dic = list[i] as Dictionary<string, object>;
					// Columns come only from the first object, all typed as string: for
					// [{"a":1,"b":2},{"a":3,"c":4}] the columns are a and b.
					if (mark) {
						mark = false;
						foreach (var kvp in dic) {
							var dataColumns = new DataColumn(kvp.Key, typeof(string));
							dataTable.Columns.Add(dataColumns);
						}
					}
					var dataRow = dataTable.NewRow();
					foreach (var kvp in dic) {
						// Keys missing from the first object are dropped, so in that example the
						// second row gets a=3, leaves b unset and ignores c.
						if (dataTable.Columns.Contains(kvp.Key)) {
							dataRow[kvp.Key] = kvp.Value;
						}
					}
					dataTable.Rows.Add(dataRow);
				}
			}
			node.SetReturnValue(shell, dataTable);
			return WELVINIAReturn.Continue;
		}
	}
	/*
	* datatable::toJson()
	* json转换
	* 例： var json = datatable.toJson();
	*/
	public class WELVINIAMethodDatatableToJson : XMLSIMethod {
		private XMLSIClass _Parent;
		public XMLSIClass Parent {
			get { return _Parent; }
			set { _Parent = value; }
		}
		public XMLSIClass Return {
			get { return WELVINIAScript.String; }
		}
		public string Name { get { return "toJson"; } }
		public string[] Parameters { get { return null; } }

		/// <summary>
		/// Serializes the table as a JSON array with one object per row, keyed by column name; an
		/// empty table gives an empty array.
		/// </summary>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
			object v;
			if (!node.TryGetRef(shell, out v)) {return WELVINIAReturn.Error;}
			if (!(v is DataTable)) {return shell.ThrowRef(node, WELVINIAErrorType.Type);}
			DataTable t = (DataTable)v;
			ArrayList data = new ArrayList();
			Hashtable nr = null;
			foreach (DataRow dr in t.Rows) {
				// A new Hashtable is made for each row so that rows do not share entries; key
				// order inside each object is not fixed.
				nr = new Hashtable();
				foreach (DataColumn c in dr.Table.Columns) {
					nr.Add(c.ColumnName, dr[c.ColumnName]);
				}
				data.Add(nr);
			}
			System.Web.Script.Serialization.JavaScriptSerializer javascript = new System.Web.Script.Serialization.JavaScriptSerializer();
			string retValue = javascript.Serialize(data);
			node.SetReturnValue(shell, retValue);
			return WELVINIAReturn.Continue;
		}
	}
}
