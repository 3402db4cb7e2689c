/*
 * Holds a table of string rows (RowAll) with optional field names. It fills the table from
 * delimited text or from the first sheet of an Excel workbook, and writes it back as quoted,
 * comma-separated text. Load reads the whole file and hands it to Create, which walks the text
 * with pointers through ParseLine and NextLine; FieldFirst, StartIndex, Length and Index decide
 * which lines become rows. The other members edit the table in place: reorder, delete or copy
 * columns, drop duplicate keys, and fill or replace rows from another instance matched on a key
 * column. Further members diff against another instance and validate rows through a
 * PropertyControl. Rows can be read and written as string arrays, ArrayLists or Hashtables keyed
 * by field name, and many operations index a row by FieldNames positions, so rows are expected to
 * be at least as wide as FieldNames.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Text;
using System.Data.OleDb;
using System.Data;
namespace SolmeLor
{
	/// <remarks>
	///	CSV文件操作类
	/// </remarks>
	public class WELVINIACsv
	{
		/// <summary>
		/// Separator that ParseLine and NextLine recognise when reading; the ToString writers
		/// always put a literal ',' between cells, whatever this holds.
		/// </summary>
		private char	Split = ',';
		/// <summary>
		/// When true, Create takes the first line of the text as FieldNames, and the horizontal
		/// ToString output writes that header row (when showHead is 1).
		/// </summary>
		private bool	FieldFirst;

        /// <summary>
        /// 数据行集合
        /// </summary>
        public List<string[]> RowAll = new List<string[]>();
        /// <summary>
        /// 读取数据开始行
        /// 注：字段名行不计数
        /// </summary>
        public int StartIndex;
        /// <summary>
        /// 读取数据长度
        /// </summary>
        public int Length;
        /// <summary>
        /// 读取数据的当前位置
        /// </summary>
        public int Index;
        /// <summary>
        /// 是否读取完所有数据
        /// </summary>
        public bool IsEnd = true;
        /// <summary>
        /// 是否读取所有数据
        /// </summary>
        public bool IsAll = true;

		/// <summary>
		/// 字段名集合
		/// <remarks>
		/// 如果FieldFirst＝true,则为第一行数据
		/// </remarks>		
		/// </summary>
		public string[]	FieldNames;

		/// <summary>
		/// 构造
		/// </summary>
		public WELVINIACsv()
		{
		}

		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="fieldFirst">字段名是否第一行</param>
		/// <param name="s">分割符</param>
		/// <param name="startIndex">分割开始位置</param>
		/// <param name="length">分割长度</param>
		public WELVINIACsv( bool fieldFirst, char s, int startIndex, int length )
		{
			// With the parameterless constructor, FieldFirst stays false, Split stays ',' and
			// StartIndex and Length stay 0, so Create treats every line as data and reads to the
			// end.
			FieldFirst = fieldFirst;
			Split = s;
			StartIndex = startIndex;
			Length = length;
		}

		#region func
		/// <summary>
		/// 加载数据
		/// </summary>
		/// <param name="fileName">CSV文件路径</param>
        /// <param name="encoding">编码格式</param>
		public int Load(string fileName,Encoding encoding,bool total)
		{
			// Any exception from opening, reading or parsing is caught and reported in a message
			// box, and the method then returns -1.
			try
			{
                if (encoding == null)
                {
                    encoding = Encoding.Default;
                }
                // The whole file is read into one string and the reader is closed before parsing,
                // so Create and Total work on memory only.
                StreamReader reader = new StreamReader(fileName, encoding);
				string str = reader.ReadToEnd();
				reader.Close();
				// Create fills RowAll and FieldNames according to FieldFirst, StartIndex and
				// Length.
				this.Create(str);
                if (total)
                {
                    // Total counts every line from Index of the same text, including a header line
                    // and lines outside the StartIndex/Length window. Without total, the method
                    // returns -1 on success as well as on failure.
                    return Total(str);
                }
			}
			catch
			{
				MessageBox.Show("加载文件失败，文件被锁定或损坏！");
			}
            return -1;
		}

        /// <summary>
        /// excel文档
        /// </summary>
        /// <param name="fileName">excel文件路径</param>
        public bool LoadExecl(string fileName)
        {
            // Loads the first sheet of a workbook through OLE DB: column names become FieldNames
            // and each row is appended to RowAll as strings. Returns false for a path without an
            // extension or on any exception.
            try
            {
                //获取扩展名  
                string seExtension = Path.GetExtension(fileName);
                //判断文件类型xls or xlsx  
                if (string.IsNullOrEmpty(seExtension))
                {
                    return false;
                }
                string strConn;
                // The comparison is exact and case-sensitive, so ".xls" selects the Jet provider
                // and every other extension, including ".XLS", selects the ACE provider.
                if (seExtension == ".xls")
                {
                    //Excel2003更早版本
                    strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileName + ";"
                     + ";Extended Properties=\"Excel 8.0;\"";
                }
                else
                {
                    //Excel2007版本
                    strConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + fileName + ";"
                         + ";Extended Properties=\"Excel 12.0;\"";
                }
                DataSet ds = new DataSet();
                // GetExeclSheet opens its own connection to find the table name. If it returns
                // null, the query becomes "select * from []", which fails and lands in the catch
                // below.
                OleDbDataAdapter odda = new OleDbDataAdapter("select * from [" + this.GetExeclSheet(strConn) + "]", strConn);
                odda.Fill(ds);
                // Only the first table of the filled DataSet is read.
                DataTable dt = ds.Tables[0];

                // FieldNames is replaced, but RowAll is not cleared, so a second load appends its
                // rows under the new header.
                this.FieldNames = new string[dt.Columns.Count];
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    this.FieldNames[i] = dt.Columns[i].ColumnName;
                } 

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string[] line = new string[this.FieldNames.Length]; 
                    for (int j = 0; j < this.FieldNames.Length; j++)
                    { 
                        // Convert.ToString turns DBNull cells into empty strings, so every stored
                        // cell is non-null.
                        line[j] = Convert.ToString(dt.Rows[i][j]);
                    }
                    RowAll.Add(line);
                }
                return true;
            }
            catch
            {
                MessageBox.Show("加载文件失败，文件被锁定或损坏或不是一个excel格式！");
            }
            return false;
        }
       
        /// <summary>
        /// 返回表名称
        /// </summary>
        /// <param name="connStr">连接符</param>
        public string GetExeclSheet(string connStr)
        {
            // Returns the TABLE_NAME of the first row in the OLE DB Tables schema, in whatever
            // order the provider lists them, or null when the schema has no rows. Failures to open
            // the connection propagate to the caller.
            OleDbConnection objConn = new OleDbConnection(connStr); //创建OleDB连接对象 
            objConn.Open(); //打开连接 
            DataTable dt = objConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);//创建数据表 
            objConn.Dispose(); // dt holds the table names, so the connection is closed now.
            string tabName;
            // The loop returns on its first row, so it acts as "first table name or null".
            foreach (DataRow dr in dt.Rows)
            {
                //获取表名
                tabName = dr["TABLE_NAME"].ToString();
                return tabName;
            } 
            return null;
        }

		/// <summary>
		/// 保存文件
		/// </summary>
		/// <param name="fileName">文件路径</param>
        /// <param name="encoding">文件编码,默认无bom</param>
        public void SaveFile(string fileName,Encoding encoding)
		{
			// Writes the whole table in horizontal layout via ToString(1, 0), so the header
			// appears when FieldFirst is true and FieldNames is set. The file is overwritten, not
			// appended to, and errors are shown in a message box instead of being thrown.
			try
			{
                if (encoding == null)
                {
                    encoding = Encoding.Default;
                }
				StreamWriter writer = new StreamWriter(fileName,false,encoding);
				writer.Write(ToString(1,0));
				writer.Close();
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="start">开始行</param>
        /// <param name="end">结束行</param>
        /// <param name="encoding">文件编码，默认无bom</param>
        public void SaveFile(string fileName, int start,int end, Encoding encoding)
        {
            // Same as the other overload, but only rows start to end - 1 are written, plus the
            // header under the same conditions.
            try
            {
                if (encoding == null)
                {
                    encoding = Encoding.Default;
                }
                StreamWriter writer = new StreamWriter(fileName,false,encoding);
                // An end beyond RowAll.Count is clamped inside ToString, so passing int.MaxValue
                // writes from start to the last row.
                writer.Write(ToString(1,start,end));
                writer.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

		/// <summary>
		/// 转换为csv格式字符
		/// </summary>
		/// <param name="start">开始行</param>
		/// <param name="end">结束行</param>
		/// <returns>csv格式</returns>
        public string ToString(int showHead,int start, int end)
        {
            // Only end is clamped; start must be between 0 and RowAll.Count, and a start at or
            // past end yields the header alone.
            if (end > this.RowAll.Count)
            {
                end = this.RowAll.Count;
            }

            StringBuilder text = new StringBuilder();

            // The header is written only when FieldFirst is true, FieldNames is set and showHead
            // is exactly 1.
            if ((this.FieldFirst) && (this.FieldNames != null) && showHead==1 )
            {
                for (int i = 0; i < this.FieldNames.Length; i++)
                {
                    // Each cell is wrapped in quotes with inner quotes doubled, e.g. a"b is
                    // written as "a""b", and a null cell becomes an empty quoted cell "".
                    string str = this.FieldNames[i];
                    text.Append("\"");
                    if (str != null)
                    {
                        text.Append(str.Replace("\"", "\"\""));
                    }
                    text.Append("\"");
                    if (i < this.FieldNames.Length - 1)
                    {
                        text.Append(",");
                    }
                }
                // Every row, including the last, ends with CRLF.
                text.Append("\r\n");
            }
            for (int index = start; index < end; index++)
            {
                // Rows of different widths are written as they are; cells are not padded to
                // FieldNames.Length.
                string[] row = this.RowAll[index];
                for (int i = 0; i < row.Length; i++)
                {
                    string str = row[i];
                    text.Append("\"");
                    if (str != null)
                    {
                        text.Append(str.Replace("\"", "\"\""));
                    }
                    text.Append("\"");
                    if (i < row.Length - 1)
                    {
                        text.Append(",");
                    }
                }
                text.Append("\r\n");
            }
            return text.ToString();
        }

        /// <summary>
        /// 转换为csv格式字符
        /// </summary>
        /// <param name="showHorvertical">1纵向排列</param>
        /// <returns>csv格式</returns>
        public StringBuilder ToString(int showHead, int showHorvertical)
        {
            // Returns the StringBuilder itself. showHorvertical 0 gives one output line per row;
            // any other value transposes the table into one output line per field.
            StringBuilder text = new StringBuilder();

            if (showHorvertical == 0)
            {
                // Same header rule as the range overload: FieldFirst, FieldNames and showHead 1
                // are all needed.
                if ((this.FieldFirst) && (this.FieldNames != null) && showHead == 1)
                {
                    for (int i = 0; i < this.FieldNames.Length; i++)
                    {
                        string str = this.FieldNames[i];
                        text.Append("\"");
                        if (str != null)
                        {
                            text.Append(str.Replace("\"", "\"\""));
                        }
                        text.Append("\"");
                        if (i < this.FieldNames.Length - 1)
                        {
                            text.Append(",");
                        }
                    }
                    text.Append("\r\n");
                }
                for (int index = 0; index < this.RowAll.Count; index++)
                {
                    string[] row = this.RowAll[index];
                    for (int i = 0; i < row.Length; i++)
                    {
                        string str = row[i];
                        text.Append("\"");
                        if (str != null)
                        {
                            text.Append(str.Replace("\"", "\"\""));
                        }
                        text.Append("\"");
                        if (i < row.Length - 1)
                        {
                            text.Append(",");
                        }
                    }
                    text.Append("\r\n");
                }
            }
            else
            {
                // Transposed layout: the number of output lines equals FieldNames.Length, so with
                // FieldNames null nothing is written, even when rows exist. Example: fields A,B
                // and rows [1,2],[3,4] give "A","1","3" then "B","2","4".
                int nIndex=0;
                if (this.FieldNames != null)
                {
                    nIndex = this.FieldNames.Length;
                }
                for (int index = 0; index < nIndex; index++)
                {
                    // In the transposed layout the field-name column depends only on showHead;
                    // FieldFirst is not consulted.
                    if (showHead == 1)
                    {
                        string[] fi = this.FieldNames;
                        text.Append("\"");
                        if (fi[index] != null)
                        {
                            text.Append(fi[index].Replace("\"", "\"\""));
                        }
                        text.Append("\"");

                        // The comma after the name is unconditional, so with no rows each line
                        // ends in a trailing comma.
                        text.Append(",");
                    }
                    for (int j = 0; j < this.RowAll.Count; j++)
                    {
                        string[] row = this.RowAll[j];
                        text.Append("\"");
                        // Rows too short for this column contribute an empty quoted cell, so every
                        // line has RowAll.Count data cells.
                        if (row.Length > index)
                        {
                            if (row[index] != null)
                            {
                                text.Append(row[index].Replace("\"", "\"\""));
                            }
                        }
                        else
                        {
                            text.Append("");
                        }
                        text.Append("\"");
                        if (j < this.RowAll.Count - 1)
                        {
                            text.Append(",");
                        }
                    }
                    text.Append("\r\n");
                }
            }
            return text;
        }

        /// <summary>
        /// 设置字段名称
        /// </summary>
        /// <param name="fields">以,分割的字段名称</param>
        public void SetFieldsName(string fields)
        {
            // Splits on ',' only, whatever Split holds, without trimming ("a, b" gives "a" and "
            // b"); rows are not touched, so names are re-labelled by position.
            this.FieldNames = fields.Split(new char[] { ',' });
        }

        /// <summary>
        /// 设置字段
        /// </summary>
        public void SetFields(string[] fields)
        {
            // Rebuilds every row in the order of fields. Each cell comes from the first old column
            // with the same name (ordinal, case-sensitive), and names not found give "". Example:
            // FieldNames [id,name,age] and fields [age,id,x] turn row [1,Tom,20] into [20,1,""].
            // FieldNames must be set beforehand.
            int length = fields.Length;
            string[] rs;
            for (int i = 0; i < this.RowAll.Count; i++)
            {
                rs = this.RowAll[i];
                string[] row2 = new string[length];
                for (int j = 0; j < length; j++)
                {
                    row2[j] = "";
                    for (int k = 0; k < this.FieldNames.Length; k++)
                    {
                        if (fields[j] == this.FieldNames[k])
                        {
                            row2[j] = rs[k];
                            break;
                        }
                    }
                }
                RowAll[i] = row2;
            }
            // The caller's array itself becomes FieldNames, so later changes to it by the caller
            // show up here.
            this.FieldNames = fields;
        }

        /// <summary>
        ///  删除第N列相同的行
        /// </summary>
        public void DeleteRepeat(int nIndex)
		{
            // Keeps the first row for each distinct value in column nIndex and removes the later
            // ones, preserving order. Later duplicates are marked null in a first pass, and null
            // values match each other. Every row must have more than nIndex cells.
            for (int i = 0; i < this.RowAll.Count; i++)
            {
                if (RowAll[i] != null)
                {
                    string re = RowAll[i][nIndex];
                    string[] rs;
                    for (int j = i + 1; j < this.RowAll.Count; j++)
                    {
                        rs = RowAll[j];

                        if (rs != null && re == rs[nIndex])
                        {
                            RowAll[j] = null;
                        }
                    }
                }
            }
            // Removal runs from the end so that deleting a row does not shift the indexes still to
            // be visited; rows that were already null are removed too.
            for (int i = this.RowAll.Count - 1; i >= 0; i--)
            {
                if (RowAll[i] == null)
                {
                    RowAll.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 添加csv并作并集操作
        /// </summary>
        public void AddCsv(WELVINIACsv csv)
        {
            // Appends every row of csv, matched by field name through GetMap and Add. Columns of
            // this that csv lacks, or where csv holds null, become "", and columns only csv has
            // are dropped. No duplicate rows are removed.
            for (int j = 0; j < csv.RowAll.Count; j++)
            {
                Add(csv.GetMap(j));
            }
        }

        /// <summary>
        /// 作差集操作,csv的数据以this为主
        /// </summary>
        /// <param name="nCol">比较列值</param>
        /// <param name="current">true当前有数据，fasle另外一个有的数据</param>
        public WELVINIACsv CompareCsv(WELVINIACsv csv,int nCol,bool current)
        {
            // Both tables must have identical field names in the same order, otherwise null is
            // returned.
            if (this.FieldNames.Length != csv.FieldNames.Length)
            {
                return null;
            }

            if (!IsEqu(this.FieldNames, csv.FieldNames))
            {
                return null;
            }
            // The result is a new table with FieldFirst true and a copy of this table's field
            // names; its rows are copies, so editing them leaves both sources unchanged.
            WELVINIACsv checkcsv= new WELVINIACsv(true, ',', 0, 0);
            checkcsv.FieldNames = new List<string>(this.FieldNames).ToArray();
            
            bool isHas = false;
            // Each row of this is looked up in csv by the value in column nCol, using only the
            // first match. The row is kept when that match differs in any cell or when no row in
            // csv has that key. Example: key 7 with [7,a] here and [7,b] there keeps [7,a].
            for (int i = 0; i < this.RowAll.Count; i++)
            {
                isHas = false;
                for (int j = 0; j < csv.RowAll.Count; j++)
                {
                    if (RowAll[i][nCol] == csv.RowAll[j][nCol])
                    {
                        if (!IsEqu(RowAll[i], csv.RowAll[j]))
                        {
                            checkcsv.RowAll.Add(new List<string>(RowAll[i]).ToArray());
                        }
                        isHas = true;
                        break;
                    }
                }
                if (!isHas)
                {
                    checkcsv.RowAll.Add(new List<string>(RowAll[i]).ToArray());
                }
            }
            // With current true, the result holds only this table's changed or missing rows.
            if (current)
            {
                return checkcsv;
            }

            // With current false, rows of csv whose key does not occur in this are appended too.
            // Rows present in both with different cells are already represented by this table's
            // version.
            for (int i = 0; i < csv.RowAll.Count; i++)
            {
                isHas = false;
                for (int j = 0; j < this.RowAll.Count; j++)
                {
                    if (csv.RowAll[i][nCol] == RowAll[j][nCol])
                    {
                        isHas = true;
                        break;
                    }
                }
                if (!isHas)
                {
                    checkcsv.RowAll.Add(new List<string>(csv.RowAll[i]).ToArray());
                }
            }
            return checkcsv;
        }

        /// <summary>
        /// Compares the first arr.Length cells with ordinal string equality. Extra cells in arr2
        /// are ignored, an empty arr compares equal, and arr2 must be at least as long as arr.
        /// </summary>
        private bool IsEqu(string[] arr,string[] arr2)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] != arr2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 删除字段
        /// </summary>
        public void DeleteFields(int index)
        {
            // A table with one field or none is left unchanged, so at least one column always
            // remains. Otherwise the cell at index is removed from every row and then from
            // FieldNames.
            int nCount = this.FieldNames.Length - 1;
            if (nCount < 1)
            {
                return;
            }

            List<string> list;
            string[] rs;
            for (int i = 0; i < this.RowAll.Count; i++)
            {
                rs = this.RowAll[i];
                list = new List<string>(rs);
                list.RemoveAt(index);

                this.RowAll[i] = list.ToArray();
            }

            List<string> strlist = new List<string>(this.FieldNames);
            strlist.RemoveAt(index);
            this.FieldNames = strlist.ToArray();

        }
        /// <summary>
        /// 验证所有数据 吧不能通过的放进新的表里
        /// </summary>
        public WELVINIACsv CheckAll(PropertyControl ctrl)
        {
            // Checks every cell of every row with ctrl.Fields[j].Check, where ctrl.Fields is
            // indexed by column position. On the first failing cell, a copy of the row goes into a
            // new table (FieldFirst true, copied header) and the rest of that row is skipped.
            // RowAll itself is not changed.
            WELVINIACsv checkcsv = new WELVINIACsv(true, ',', 0, 0);
            checkcsv.FieldNames = new List<string>(this.FieldNames).ToArray();

            for (int i = 0; i < this.RowAll.Count; i++)
            {
                string[] rs = this.RowAll[i];
                for (int j = 0; j < this.FieldNames.Length; j++)
                {
                    if (ctrl.Fields[j].Check(rs[j], ctrl) == false)
                    {
                        checkcsv.RowAll.Add(new List<string>(rs).ToArray());
                        break;
                    }
                }
            }
            return checkcsv;
        }

        /// <summary>
        /// 复制字段
        /// </summary>
        /// <returns>返回新的字段名</returns>
        public string CopyFields(int index)
        {
            // Appends a new last column named "<name>-复制", where name is FieldNames[index], and
            // copies each row's value at index into it. Example: [id,name] with index 1 becomes
            // [id,name,name-复制].
            List<string> list;
            list = new List<string>(this.FieldNames);
            list.Add(this.FieldNames[index] + "-复制");
            this.FieldNames = list.ToArray();

            string[] rs;
            for (int i = 0; i < this.RowAll.Count; i++)
            {
                rs = this.RowAll[i];
                list = new List<string>(rs);
                list.Add(rs[index]);

                this.RowAll[i] = list.ToArray();
            }

            // FieldNames[index] still names the source column because the copy was appended at the
            // end, so this equals the added name.
            return this.FieldNames[index] + "-复制";
        }

		/// <summary>
		/// 返回字段名列表
		/// </summary>
		/// <returns>以“，”分割的字段名</returns>
		public string GetFieldsName()
		{
			// Joins the names with ',' and returns null when FieldNames is null. An empty array
			// gives "".
			if( FieldNames != null )
			{
				StringBuilder text = new StringBuilder();
				for( int index = 0;index < FieldNames.Length;index++)
				{
					text.Append(FieldNames[index]);
					text.Append(",");
				}
				// The trailing comma is cut only when the text is longer than one character.
				// Example: [a,b] becomes "a,b," and then "a,b", while a single empty name stays
				// ",".
				if( text.Length > 1 )
					text.Length = text.Length-1;
				return text.ToString();
			}
			return null;
		}

        /// <summary>
        /// 返回字段的索引
        /// </summary>
        public int GetFieldIndex(string name)
        {
            // Returns the first position whose name matches exactly (case-sensitive), or -1 when
            // there is no match or FieldNames is null.
            if (FieldNames != null)
            {
                for (int index = 0; index < FieldNames.Length; index++)
                {
                    if (name == FieldNames[index])
                    {
                        return index;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// 添加数据行
        /// </summary>
        public void Add(Hashtable row)
        {
            // Builds a row in FieldNames order by looking up each name as a key. Missing keys
            // become "" because Convert.ToString(null) returns an empty string. FieldNames must be
            // set.
            string[] rowvalue=new string[this.FieldNames.Length];
            for (int i = 0; i < this.FieldNames.Length; i++)
            {
                rowvalue[i] = Convert.ToString(row[this.FieldNames[i]]);
            }
            RowAll.Add(rowvalue);
        }

        /// <summary>
        /// 添加数据行
        /// </summary>
        public void Add(ArrayList row)
        {
            // Takes the first FieldNames.Length items by position and ignores extra items; the
            // list must have at least that many.
            string[] rowvalue = new string[this.FieldNames.Length];
            for (int i = 0; i < this.FieldNames.Length; i++)
            {
                rowvalue[i] = Convert.ToString(row[i]);
            }
            RowAll.Add(rowvalue);
        }

        /// <summary>
        /// 获取行数据
        /// </summary>
        /// <param name="index">行索引</param>
        public Hashtable GetMap(int index)
        {
            // Maps each field name to the row's cell. Null cells and columns beyond the row's
            // width are left out, and with repeated field names the later column wins. Returns
            // null when index is past the last row.
            if (index < this.RowAll.Count)
            {
                string[] strs = this.RowAll[index];
                Hashtable row = new Hashtable();
                for (int i = 0; i < this.FieldNames.Length; i++)
                {
                    if (i < strs.Length)
                    {
                        if (strs[i] != null)
                        {
                            row[this.FieldNames[i]] = strs[i];
                        }
                    }
                }
                return row;
            }
            return null;
        }

        /// <summary>
        /// 设置行数据值０.N
        /// </summary>
        /// <param name="index">行索引</param>
        /// <param name="row">行值</param>
        public bool SetMap(int index, Hashtable row)
        {
            // Replaces the row with a new array of FieldNames.Length cells taken from the map, so
            // absent keys blank those cells. An index past the end returns false and adds nothing.
            if (index < this.RowAll.Count)
            {
                string[] strs = new string[this.FieldNames.Length];
                for (int i = 0; i < this.FieldNames.Length; i++)
                {
                    strs[i] = Convert.ToString(row[this.FieldNames[i]]);
                }
                this.RowAll[index] = strs;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置行数据值０.N，有值才设置
        /// </summary>
        /// <param name="index">行索引</param>
        /// <param name="row">行值</param>
        public bool SetHasMap(int index, Hashtable row)
        {
            // Changes the existing row in place, overwriting only cells whose map value is
            // non-empty; empty or missing values keep the old cell. The row must be at least
            // FieldNames.Length wide.
            if (index < this.RowAll.Count)
            {
                string[] strs = RowAll[index];
                for (int i = 0; i < this.FieldNames.Length; i++)
                {
                    string str = Convert.ToString(row[this.FieldNames[i]]);
                    if (string.IsNullOrEmpty(str) == false)
                    {
                        strs[i] = str;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 插入映射
        /// </summary>
        public bool InertMap(int index, Hashtable row)
        {
            // Inserts before index, or appends when index is at or past the end, so the result is
            // always true; cells are built as in Add(Hashtable).
            string[] rowvalue = new string[this.FieldNames.Length];
            for (int i = 0; i < this.FieldNames.Length; i++)
            {
                rowvalue[i] = Convert.ToString(row[this.FieldNames[i]]);

            }
            if (index < this.RowAll.Count)
            {
                RowAll.Insert(index, rowvalue);
                return true;
            }
            else
            {
                RowAll.Add(rowvalue);
                return true;
            }
        }

        /// <summary>
        /// For each row of this, finds the first row of csv whose value in the same-named column
        /// equals this row's value in column col. That row is copied over by field name, so the two
        /// tables may order columns differently. Returns the number of rows updated, or -1 when csv
        /// has no such column.
        /// </summary>
        public int ReplaceRow(int col, WELVINIACsv csv)
        {
            int nRowNumber=0;
            string str;
            // The flag of the argument table decides the mode: SetMap replaces whole rows, while
            // SetHasMap below copies only non-empty values.
            if (csv.IsAll)
            {
                int txtcol = csv.GetFieldIndex(this.FieldNames[col]);
                if (txtcol < 0)
                {
                    return -1;
                }
                for (int i = 0; i < RowAll.Count; i++)
                {
                    str = RowAll[i][col];
                    for (int j = 0; j < csv.RowAll.Count; j++)
                    {
                        if (csv.RowAll[j][txtcol] == str)
                        {
                            Hashtable row = csv.GetMap(j);
                            SetMap(i, row);
                            nRowNumber++;
                            break;
                        }
                    }
                }
            }
            else
            {
                int txtcol = csv.GetFieldIndex(this.FieldNames[col]);
                if (txtcol < 0)
                {
                    return -1;
                }
                for (int i = 0; i < RowAll.Count; i++)
                {
                    str = RowAll[i][col];
                    for (int j = 0; j < csv.RowAll.Count; j++)
                    {
                        if (csv.RowAll[j][txtcol] == str)
                        {
                            Hashtable row = csv.GetMap(j);
                            SetHasMap(i, row);
                            nRowNumber++;
                            break;
                        }
                    }
                }
            }
            return nRowNumber;
        }

        /// <summary>
        /// Works the other way round from ReplaceRow: each row of csv is matched, by position col
        /// in both tables, to the first row of this with the same value. Empty or null cells of
        /// that row are then filled from csv's cell at the same position. Returns how many csv rows
        /// matched, so several csv rows hitting the same row each count.
        /// </summary>
        public int Merge(int col, WELVINIACsv csv)
        {
            string str;
            int nRowNumber = 0;
            string[] rs;
            for (int i = 0; i < csv.RowAll.Count; i++)
            {
                str = csv.RowAll[i][col];
                for (int j = 0; j < this.RowAll.Count; j++)
                {
                    if (RowAll[j][col] == str)
                    {
                        nRowNumber++;
                        rs = RowAll[j];
                        // Cells are paired by position, not by name, so csv rows must be at least
                        // as wide as the matched row.
                        for (int index = 0; index < rs.Length; index++)
                        {
                            if (string.IsNullOrEmpty(rs[index]))
                            {
                                rs[index] = csv.RowAll[i][index];
                            }
                        }
                        break;
                    }
                }
            }
            return nRowNumber;
        }
         
        /// <summary>
        /// 获取行数据
        /// </summary>
        /// <param name="index">行索引</param>
        public ArrayList GetArray(int index)
        {
            // Returns a new ArrayList holding the row's cells, or null when index is past the last
            // row.
            if (index < this.RowAll.Count)
            {
                string[] strs = this.RowAll[index];
                ArrayList row = new ArrayList(strs);

                return row;
            }
            return null;
        }

        /// <summary>
        /// 获取行数据
        /// </summary>
        /// <param name="index">行数</param>
        public string[] GetRow(int index)
        {
             // Returns a copy of the row, so changing the result does not change the table;
             // returns null when index is past the last row.
             if (index < this.RowAll.Count)
             {
                 string[] rows =this.RowAll[index];
                 string[] strs = new string[rows.Length];
                 for (int i = 0; i < strs.Length; i++)
                 {
                     strs[i] = rows[i];
                 }
                return strs;
             }
             return null;
        }

        /// <summary>
        /// 设置行数据值
        /// </summary>
        /// <param name="index">行索引</param>
        /// <param name="row">行值</param>
        public bool SetArray(int index, ArrayList row)
        {
            // Replaces the row with the list's items converted to strings. The new row is as wide
            // as the list, which may differ from FieldNames.Length.
            if (index < this.RowAll.Count)
            {
                string[] strs = new string[row.Count];
                for (int i = 0; i < row.Count; i++)
                {
                    strs[i] = Convert.ToString(row[i]);
                }
                this.RowAll[index] = strs;
                return true; 

            }
            return false;
        }

        /// <summary>
        /// 获取某一行某一列的单元格
        /// </summary>
        /// <param name="index">行</param>
        /// <param name="col">列</param>
        public string GetValue(int index, int col)
        {
            // Returns null when the row or the column is past the end; only upper bounds are
            // checked.
            if (index < this.RowAll.Count)
            {
                string[] row = this.RowAll[index];
                if (col < row.Length)
                {
                    return row[col];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取某一行某一列的单元格
        /// </summary>
        /// <param name="index">行</param>
        /// <param name="col">列</param>
        public string GetSortValue(int index, int col)
        {
            // col counts only non-null cells. Example: row [a,null,c] with col 1 returns c, not
            // null.
            if (index < this.RowAll.Count)
            {
                string[] row = this.RowAll[index];
                int count = -1;
                foreach (string str in row)
                {
                    if (str != null)
                    {
                        count++;
                        if (col == count)
                        {
                            return str;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 设置某一行某一列的单元格值
        /// </summary>
        /// <param name="index">行</param>
        /// <param name="col">列</param>
        /// <param name="value">值</param>
        /// <returns>如果存在则返回true,否则为false</returns>
        public bool SetValue(int index, int col,string value)
        {
            // Writes into the existing row without widening it, so a column past the row's end
            // returns false.
            if (index < this.RowAll.Count)
            {
                string[] row = this.RowAll[index];
                if (col < row.Length)
                {
                    row[col] = value; 
                    return true;
                }
            }
            return false;
        }

        #endregion
		#region
        /// <summary>
        /// 转换为数据行集合
        /// </summary>
        /// <param name="text">csv格式字符</param>
        public unsafe void Create(string text)
        {
            int rowCount = 0;
            int headIndex = this.StartIndex + this.Length;
            // The string is pinned so the char pointers stay valid. textStart is set so that
            // CharAt can look one character back at the start of the text; it is only meaningful
            // inside this block.
            fixed (char* p = text)
            {
                char* pEnd = p + text.Length;
                this.textStart = p;
                // Index is a character offset into the text. When FieldFirst is true, pHead is
                // overwritten with the position after the header line, so Index has no effect in
                // that case.
                char* pHead = p + this.Index;

                // The header is read from the very start of the text, not from Index. RowAll.Clear
                // drops any rows loaded before, so the header is the row just read. Without a
                // header, new rows are appended to what RowAll already holds.
                if (this.FieldFirst)
                {
                    this.RowAll.Clear();
                    pHead = this.ParseLine(p, pEnd);
                    if (this.RowAll.Count > 0)
                    {
                        // A blank first line adds no row, and FieldNames then keeps whatever value
                        // it had before.
                        this.FieldNames = this.RowAll[0];
                    }
                    this.RowAll.Clear();
                }
                while (pHead < pEnd)
                {
                    // Skipped lines are passed over by NextLine without building rows, and they
                    // still count toward StartIndex.
                    if (rowCount < this.StartIndex)
                    {
                        pHead = this.NextLine(pHead, pEnd);
                    }
                    else
                    {
                        // ParseLine appends the row itself; a blank line adds nothing but is still
                        // counted, so Length counts lines rather than stored rows.
                        pHead = this.ParseLine(pHead, pEnd);
                    }
                    rowCount++;
                    if (this.Length > 0 && rowCount >= headIndex)
                    {
                        if (pHead < pEnd)
                        {
                            // IsEnd is set false only here, when the window ended with text left;
                            // Create never sets it back to true.
                            this.IsEnd = false;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 解析csv的行数
        /// </summary>
        public unsafe int Total(string text)
        {
            // Counts lines from character offset Index with NextLine, including blank and header
            // lines; empty text gives 0.
            int rowCount = 0;
            fixed (char* p = text)
            {
                char* pEnd = p + text.Length;
                this.textStart = p;
                char* pHead = p + this.Index;
                while (pHead < pEnd)
                {
                    pHead = NextLine(pHead, pEnd);
                    rowCount++;
                }
            }
            return rowCount;
        }

        /// <summary>
        /// The key "*index" returns the current Index as a boxed int. Here Index selects a row of
        /// RowAll, while Create and Total use it as a character offset.
        /// </summary>
        public object GetEntry(string key)
        {
            if (key == "*index")
            {
                return this.Index;
            }
            if (this.Index < this.RowAll.Count)
            {
                string[] rows = this.RowAll[this.Index];
                // Without field names the key is read as a column number; text that is not a
                // number gives null.
                if (this.FieldNames == null)
                {
                    int index;
                    if (int.TryParse(key, out index))
                    {
                        if (index < rows.Length)
                        {
                            return rows[index];
                        }
                    }
                }
                else
                {
                    // With field names, the first matching name is used, and null is returned when
                    // the current row is shorter than that column.
                    for (int i = 0; i < this.FieldNames.Length; i++)
                    {
                        if (this.FieldNames[i] == key)
                        {
                            if (i >= rows.Length)
                            {
                                break;
                            }
                            return rows[i];
                        }
                    }
                }
            }
            return null;
        }

        #region
        /// <summary>
        /// Points at the first character of the text being parsed; set by Create and Total inside
        /// their fixed blocks.
        /// </summary>
        private unsafe char* textStart;

        /// <summary>
        /// Returns '\0' for any position before textStart or at or after pEnd. This lets the parser
        /// look at cur - 1, cur + 1 and cur + 2 without bounds checks of its own.
        /// </summary>
        private unsafe char CharAt(char* c, char* pEnd)
        {
            return (c >= this.textStart && c < pEnd) ? *c : '\0';
        }

        /// <summary>
        /// Parses one line starting at pIndex, appends its fields to RowAll as one row, and returns
        /// the first character of the next line. While scanning, pIndex marks the start of the
        /// current field and cur the character being examined.
        /// </summary>
        private unsafe char* ParseLine(char* pIndex, char* pEnd)
        {
            List<string> row = new List<string>();
            // An empty line adds no row. A line that starts with a lone '\r' skips two
            // characters.
            if (CharAt(pIndex, pEnd) == '\r' && CharAt(pIndex + 1, pEnd) != '\n')
            {
                return pIndex + 2;
            }
            else if (CharAt(pIndex, pEnd) == '\n')
            {
                return pIndex + 1;
            }
            else if (CharAt(pIndex, pEnd) == '\r' && CharAt(pIndex + 1, pEnd) == '\n')
            {
                return pIndex + 2;
            }
            char* cur = pIndex;
            while (cur < pEnd)
            {
                // A quote opens a quoted field only when it is not preceded by another quote and
                // stands at the field start: line start, after a separator, or after a line break.
                // Quotes elsewhere are ordinary characters of an unquoted field.
                if (CharAt(cur, pEnd) == '\"' && CharAt(cur - 1, pEnd) != '\"')
                {
                    if ((cur == pIndex) || CharAt(cur - 1, pEnd) == Split || CharAt(cur - 1, pEnd) == '\r' ||
                      CharAt(cur - 1, pEnd) == '\n')
                    {
                        // The inner loop looks for the closing quote. Separators and line breaks
                        // inside the quotes are skipped over, so a quoted field can span lines.
                        while (cur < pEnd)
                        {
                            cur = cur + 1;
                            // A quote right after the opening quote, followed by a separator or
                            // line break, is the empty field "". cur then moves past that
                            // following character.
                            if (CharAt(cur, pEnd) == '\"' && cur - 1 == pIndex)
                            {
                                if (CharAt(cur + 1, pEnd) == Split || CharAt(cur + 1, pEnd) == '\r' || CharAt(cur + 1, pEnd) == '\n')
                                {
                                    row.Add("");
                                    cur = cur + 2;
                                    pIndex = cur;
                                    break;
                                }
                            }
                            // A closing quote ends an odd run of quotes (the others are doubled
                            // quotes) and is followed by a separator or line break. The text
                            // between the quotes is kept with doubled quotes collapsed, e.g.
                            // "a""b", gives a"b.
                            if (CharAt(cur, pEnd) == '\"' && IsClosingQuote(pIndex, cur, pEnd))
                            {
                                if (CharAt(cur + 1, pEnd) == Split || CharAt(cur + 1, pEnd) == '\r' || CharAt(cur + 1, pEnd) == '\n')
                                {
                                    if (CharAt(cur + 1, pEnd) == Split)
                                    {
                                        // Starting one past pIndex drops the opening quote, and
                                        // the length cur - pIndex - 1 drops the closing one.
                                        // Example: for "ab", cur - pIndex is 3, giving ab.
                                        row.Add(new string(pIndex, 1, Convert.ToInt32(cur - pIndex - 1)).Replace("\"\"", "\""));
                                        cur = cur + 2;
                                        pIndex = cur;
                                        break;
                                    }
                                    else
                                    {
                                        row.Add(new string(pIndex, 1, Convert.ToInt32(cur - pIndex - 1)).Replace("\"\"", "\""));
                                        // A line break after the closing quote ends the row. The
                                        // return skips the quote plus either CRLF (cur + 3) or a
                                        // single character (cur + 2).
                                        this.RowAll.Add(row.ToArray());
                                        if (CharAt(cur + 1, pEnd) == '\r' && CharAt(cur + 2, pEnd) == '\n')
                                        {
                                            return cur + 3;
                                        }
                                        return cur + 2;
                                    }
                                }
                            }
                        }

                        // After a quoted field that ended with a separator, cur is at the next
                        // field's first character. A line break there ends the row with no further
                        // empty field, so "a",CRLF yields the single cell a.
                        if (CharAt(cur, pEnd) == '\r' && CharAt(cur + 1, pEnd) == '\n')
                        {
                            this.RowAll.Add(row.ToArray());
                            return cur + 2;
                        }
                        else if (CharAt(cur, pEnd) == '\n')
                        {
                            this.RowAll.Add(row.ToArray());
                            return cur + 1;
                        }
                        // cur already points at the next field, so the outer loop re-examines it
                        // without advancing.
                        continue;
                    }
                }
                else if (CharAt(cur, pEnd) == Split)
                {
                    // When the field start is the separator itself, or nothing lies between field
                    // start and separator, an empty cell is added.
                    if (CharAt(pIndex, pEnd) == Split)
                    {
                        row.Add("");
                    }
                    else if (cur - pIndex > 0)
                    {
                        // Unquoted cells are taken verbatim: spaces are kept and quotes inside
                        // them are not collapsed.
                        row.Add(new string(pIndex, 0, Convert.ToInt32(cur - pIndex)));
                    }
                    else
                    {
                        row.Add("");
                    }
                    pIndex = cur + 1;
                }
                else if (CharAt(cur, pEnd) == '\r' && CharAt(cur + 1, pEnd) == '\n')
                {
                    // A line break ends the row with the text since the last separator as its
                    // final cell, so a trailing separator gives a final empty cell.
                    row.Add(new string(pIndex, 0, Convert.ToInt32(cur - pIndex)));
                    this.RowAll.Add(row.ToArray());
                    return cur + 2;
                }
                else if (CharAt(cur, pEnd) == '\n')
                {
                    row.Add(new string(pIndex, 0, Convert.ToInt32(cur - pIndex)));
                    this.RowAll.Add(row.ToArray());
                    return cur + 1;
                }
                cur = cur + 1;
            }
            // A last line with no line break is still stored, with its last field.
            string last = new string(pIndex, 0, Convert.ToInt32(pEnd - pIndex));
            // A final field that starts and ends with a quote and has at least two characters is
            // unwrapped, with doubled quotes collapsed as in the closing-quote case.
            if (last.Length > 1 && last[0] == '\"' && last[last.Length - 1] == '\"')
            {
                last = last.Substring(1, last.Length - 2).Replace("\"\"", "\"");
            }
            row.Add(last);
            this.RowAll.Add(row.ToArray());
            // Returning pEnd ends the caller's loop.
            return pEnd;
        }

        /// <summary>
        /// A quote inside a quoted field opened at pOpen closes it only when it ends an odd run of
        /// quotes; the others pair up as doubled quotes.
        /// </summary>
        private unsafe bool IsClosingQuote(char* pOpen, char* cur, char* pEnd)
        {
            // Counts the run of consecutive quotes ending at cur, stopping before pOpen so the
            // opening quote is not counted. Example: in "a""", the last quote ends a run of three,
            // which is odd, so it closes the field and the value is a".
            int n = 0;
            while (cur - n > pOpen && CharAt(cur - n, pEnd) == '\"')
            {
                n++;
            }
            return n % 2 == 1;
        }

        /// <summary>
        /// Walks one line exactly as ParseLine does but builds nothing, returning the first
        /// character of the next line; Create uses it to skip lines and Total to count them.
        /// </summary>
        private unsafe char* NextLine(char* pIndex, char* pEnd)
        {
            if (CharAt(pIndex, pEnd) == '\r' && CharAt(pIndex + 1, pEnd) != '\n')
            {
                return pIndex + 2;
            }
            else if (CharAt(pIndex, pEnd) == '\n')
            {
                return pIndex + 1;
            }
            char* cur = pIndex;
            while (cur < pEnd)
            {
                if (CharAt(cur, pEnd) == '\"' && CharAt(cur - 1, pEnd) != '\"')
                {
                    if ((cur == pIndex) || CharAt(cur - 1, pEnd) == Split || CharAt(cur - 1, pEnd) == '\r' ||
                      CharAt(cur - 1, pEnd) == '\n')
                    {
                        while (cur < pEnd)
                        {
                            cur = cur + 1;
                            // Same empty-quoted-field case as in ParseLine; only the position
                            // moves.
                            if (CharAt(cur, pEnd) == '\"' && cur - 1 == pIndex)
                            {
                                if (CharAt(cur + 1, pEnd) == Split || CharAt(cur + 1, pEnd) == '\r' || CharAt(cur + 1, pEnd) == '\n')
                                {
                                    cur = cur + 2;
                                    pIndex = cur;
                                    break;
                                }
                            }
                            if (CharAt(cur, pEnd) == '\"' && IsClosingQuote(pIndex, cur, pEnd))
                            {
                                if (CharAt(cur + 1, pEnd) == Split || CharAt(cur + 1, pEnd) == '\r' || CharAt(cur + 1, pEnd) == '\n')
                                {
                                    if (CharAt(cur + 1, pEnd) == Split)
                                    {
                                        cur = cur + 2;
                                        pIndex = cur;
                                        break;
                                    }
                                    else
                                    {
                                        if (CharAt(cur + 1, pEnd) == '\r' && CharAt(cur + 2, pEnd) == '\n')
                                        {
                                            return cur + 3;
                                        }
                                        return cur + 2;
                                    }
                                }
                            }
                        }

                        if (CharAt(cur, pEnd) == '\r' && CharAt(cur + 1, pEnd) == '\n')
                        {
                            return cur + 2;
                        }
                        else if (CharAt(cur, pEnd) == '\n')
                        {
                            return cur + 1;
                        }
                        continue;
                    }
                }
                else if (CharAt(cur, pEnd) == Split)
                {
                    // Only the field start moves, because the quoted-field checks compare cur with
                    // pIndex.
                    pIndex = cur + 1;
                }
                else if (CharAt(cur, pEnd) == '\r' && CharAt(cur + 1, pEnd) != '\n')
                {
                    // A '\r' not followed by '\n' ends the line here, and the character after it
                    // is skipped as well.
                    return cur + 2;
                }
                else if (CharAt(cur, pEnd) == '\n')
                {
                    return cur + 1;
                }
                cur = cur + 1;
            }
            return pEnd;
        }
         
        #endregion

		#endregion
	}
}
