/*
 * Runs SQL against an OLE DB data source through a single OleDbConnection held in sqlConn, which
 * Open creates only when none is live. Most methods call Open, run one command and call Close in
 * finally, so each call opens and closes its own connection. DataMap, DataList and both DataReader
 * overloads instead leave the connection open afterwards. Failures are rethrown as a plain
 * Exception whose message has the SQL appended. ExecuteTransaction splits a script into statements
 * with SplitSql and runs them all in one transaction, and ExecuteInsert reads @@identity inside
 * the same transaction as the insert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace WELVINIADatabase
{
	/// <summary>
	/// OleDb数据接口
	/// </summary>
	public class WELVINIAOleDb : IDisposable, XMLSIDb
	{
		/// <summary>
		/// The connection string, set through Connect or the directory constructor. While it is
		/// null, Open does nothing.
		/// </summary>
		private string connect;
		private string connectName;
		/// <summary>
		/// Null whenever no connection is open. Open creates it only when it is null and Close and
		/// Dispose reset it, so a second Open reuses a live connection.
		/// </summary>
		private OleDbConnection sqlConn;

		public string Connect
		{
			set
			{
				connect = value;
			}
		}
		
		/// <summary>
		/// 存储的连接配置的名称
		/// </summary>
		public string ConnectName
		{
			get
			{
				return connectName;
			}
			set
			{
				connectName = value;
			}
		}

		/// <summary>
		/// 数据库类型
		/// </summary>
		public WELVINIADbType DbType
		{
			get
			{
				return WELVINIADbType.OleDb;
			}
		}

        /// <summary>
        /// 空的构造函数
        /// </summary>
	    public WELVINIAOleDb()
	    {
	            
	    }
			
		/// <summary>
		/// 构造函数
		/// </summary>
		public WELVINIAOleDb(string directoryName, string connectionName)
		{
			// Throws NullReferenceException when GetAt finds no entry with that name.
			connect = WELVINIADb.GetAt(directoryName,connectionName).ConnectionStrings;
			connectName = connectionName;
		}

		/// <summary>
		/// 打开数据库连接
		/// </summary>
		public void Open()
		{
			// With no connection string, Open returns quietly and sqlConn stays null, so the
			// command that follows runs with no connection and throws.
			if (connect == null)
			{
				return;
			}
			if (sqlConn == null)
			{
                sqlConn = new OleDbConnection(connect);
                sqlConn.Open();
			}
		}


		/// <summary>
		/// 关闭数据库连接
		/// </summary>
		public void Close()
		{
			if (sqlConn != null)
			{
				sqlConn.Close();
				sqlConn = null;
			}
		}

		/// <summary>
		/// 释放资源
		/// </summary>
		public void Dispose()
		{
			if (sqlConn != null)
			{
				sqlConn.Dispose();
				sqlConn = null;
			}
		}

		/// <summary>
		/// 执行查询返回DataSet对象
		/// </summary>
		/// <param name="strSql">SQL字符串</param>
		/// <returns></returns>
		public DataSet DataSet(string strSql)
		{
			this.Open();
			OleDbCommand cmd = new OleDbCommand();
			OleDbDataAdapter adp = new OleDbDataAdapter();
			DataSet ds = new DataSet();

			cmd.Connection = sqlConn;
			try
			{
				cmd.CommandText = strSql;
				adp.SelectCommand = cmd;
				adp.Fill(ds);
			}
			catch (Exception e)
			{
				ds.Clear();
				// Only the original message is carried, with the SQL on a new line. The original
				// exception type and stack trace are not kept.
				throw new Exception(e.Message + "\r\n" + strSql);
			}
			finally
			{
				this.Close();
			}
			return ds;
		}

		/// <summary>
		/// 执行查询返回一个行对象
		/// </summary>
		/// <param name="strSql">SQL字符串</param>
		/// <returns></returns>
		public DataRow DataRow(string strSql)
		{
			this.Open();
			OleDbCommand cmd = new OleDbCommand();
			OleDbDataAdapter adp = new OleDbDataAdapter();
			DataSet ds = new DataSet();
			cmd.Connection = sqlConn;
			try
			{
				cmd.CommandText = strSql;
				adp.SelectCommand = cmd;
				adp.Fill(ds);
			}
			catch (Exception e)
			{
				ds.Clear();
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			finally
			{
				this.Close();
			}
			// Only the first row of the first result table is returned; zero rows gives null.
			if (ds.Tables[0].Rows.Count > 0)
			{
				return ds.Tables[0].Rows[0];
			}
			return null;
		}

		/// <summary>
		/// 执行一个查询返回一个Hashtable 字段名做为键 字段值做为值
		/// </summary>
		/// <param name="strSql">SQL字符串</param>
		/// <returns></returns>
		public Hashtable DataMap(string strSql)
		{
			this.Open();
			// Column names are matched ignoring case under the current culture, so map["ID"] and
			// map["id"] find the same value. Two result columns whose names differ only in case
			// make Add throw.
			Hashtable map = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			OleDbDataReader reader = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				reader = cmd.ExecuteReader();
				// Only the first row is read. No rows leaves the map empty, and the method then
				// returns null.
				if (reader.Read())
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						map.Add(reader.GetName(i), reader[i]);
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
			if (map.Count > 0)
			{
				return map;
			}
			return null;
		}

		/// <summary>
		/// 查询执行第一个字段做为键 第二个字段做为值 放到SortedList 中
		/// </summary>
		/// <param name="strSql">SQL字符串</param>
		/// <returns></returns>
		public SortedList DataList(string strSql)
		{
			this.Open();
            SortedList lst = new SortedList();
			OleDbDataReader reader = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					// Column 0 becomes the key and column 1 the value, and the list stays sorted
					// by key. A repeated key throws, and a result with only one column fails on
					// reader[1].
					lst.Add(reader[0], reader[1]);
				}
			}
			catch (Exception e)
			{
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
			// An empty result comes back as null, not as an empty list.
			if (lst.Count > 0)
			{
				return lst;
			}
			return null;
		}
        
		/// <summary>
		/// 执行查询返回DataReader对象
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		public OleDbDataReader DataReader(string strSql)
		{
			this.Open();
			OleDbDataReader reader = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				// The connection stays open for the returned reader. The caller closes the reader
				// and then calls Close or Dispose, because a later Open sees sqlConn set and
				// reuses it.
				reader = cmd.ExecuteReader();
			}
			catch (Exception e)
			{
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			return reader;
		}

		/// <summary>
		/// 执行查询返回DataReader对象附带CommandBehavior参数
		/// </summary>
		/// <param name="strSql"></param>
		/// <param name="cb"></param>
		/// <returns></returns>
		public OleDbDataReader DataReader(string strSql, CommandBehavior cb)
		{
			this.Open();
			OleDbDataReader reader = null;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				// cb is passed through unchanged. With CloseConnection, closing the reader closes
				// the underlying connection while sqlConn still refers to it.
				reader = cmd.ExecuteReader(cb);
			}
			catch (Exception e)
			{
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			return reader;
		}

		/// <summary>
		/// 执行查询返回第一条记录
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		public object ExecuteScalar(string strSql)
		{
			this.Open();
			object obj = new object();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				// The placeholder object is replaced by the command's result, which is null when
				// the query returns no rows.
				obj = cmd.ExecuteScalar();
			}
			catch (Exception e)
			{
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			finally
			{
				this.Close();
			}
			return obj;
		}

		/// <summary>
		/// 执行SQL语句
		/// </summary>
		/// <param name="strSql">SQL语句</param>
		/// <returns></returns>
		public int ExecuteNonQuery(string strSql)
		{
			int i = 0;
			this.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				i = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				i = -1;
				throw new Exception (e.Message + "\r\n" + strSql);
			}
			finally
			{
				this.Close();
			}
			return i;
		}

		/// <summary>
		/// 执行一个SQL Command
		/// </summary>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public int ExecuteNonQuery(ref OleDbCommand cmd)
		{
			int i = 0;
			this.Open();
			// The caller's command is bound to this helper's connection. Its text and parameters
			// stay as the caller set them, and the ref argument is not reassigned.
			cmd.Connection = sqlConn;
			try
			{
				i = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				i = -1;
				throw new Exception (e.Message);
			}
			finally
			{
				this.Close();
			}
			return i;
		}

        /// <summary>
        /// 取所有表
        /// </summary>
        /// <returns></returns>
        public ArrayList GetTables()
        {
            ArrayList list = new ArrayList();
            this.Open();
            try
            {
                DataTable dt;
                Guid guid = OleDbSchemaGuid.Tables;
                // The fourth restriction filters on TABLE_TYPE = "TABLE", and ItemArray[2] is the
                // TABLE_NAME column of the OLE DB Tables schema rowset.
                object[] restrictions = { null, null, null, "TABLE" };
                dt = sqlConn.GetOleDbSchemaTable(guid, restrictions);
                
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    list.Add(dt.Rows[i].ItemArray[2].ToString());
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                this.Close();
            }
            return list;

        }

		public bool ExecuteFile(string fileName)
		{
			return false;
		}


		/// <summary>
		/// 执行一个事务
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		public bool ExecuteTransaction(string strSql)
		{
			bool r=false;
			this.Open();
			OleDbCommand cmd = new OleDbCommand();
			// The transaction is begun before the script is split, and every statement shares it,
			// so a failure in any statement rolls back the earlier ones. An empty script splits
			// into nothing and commits with nothing run.
			OleDbTransaction t = sqlConn.BeginTransaction();
			cmd.Connection = sqlConn;
			cmd.Transaction = t;
			List<string> sqls = SplitSql(strSql);
			try
			{
				for (int i = 0; i < sqls.Count; i++)
				{
					cmd.CommandText = sqls[i];
					cmd.ExecuteNonQuery();
				}
				t.Commit();
				r = true;
			}
			catch (Exception e)
			{
				t.Rollback();
				throw new Exception(e.Message + "\r\n" + strSql);
			}
			finally
			{
				this.Close();
			}
			return r;
		}

		/// <summary>
		/// 执行插入返回自增字段id
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		public object ExecuteInsert(string strSql)
		{
			object id = null;
			this.Open();
			OleDbCommand cmd = new OleDbCommand();
			OleDbTransaction t = sqlConn.BeginTransaction();
			cmd.Connection = sqlConn;
			cmd.Transaction = t;
            try
            {
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();
                // Run as a second command in the same transaction on the same connection, so it
                // returns the identity value the insert just generated.
                cmd.CommandText = "select @@identity";
                id = cmd.ExecuteScalar();
                t.Commit();
            }
            catch (Exception e)
            {
                t.Rollback();
                throw new Exception(e.Message + "\r\n" + strSql);
            }
            finally
            {
                this.Close();
            }
			return id;
		}

		//------分隔SQL-------------------------

		List<string> SplitSql(string sql)
        {
            // Walks the string with a pointer. Text inside single quotes is skipped, so a ';'
            // there does not split, and each ';' outside quotes ends a statement. Pieces of length
            // 0 or 1 are dropped. Text after the last ';' is kept only when it is longer than 10
            // characters, so a tail such as "drop t" (6 characters) is left out.
            List<string> list = new List<string>();
            unsafe
            {
                fixed (char* pstr = sql)
                {
                    char* p = pstr;
                    char* end = p + sql.Length;
                    string temp;
                    int start = 0;

                    while (true)
                    {
                        if (*p == '\'')
                        {
                            while (p < end)
                            {
                                p+=1;
                                // A quote ends the literal only when the next character is not
                                // another quote. A doubled '' is stepped over by the check below,
                                // so 'it''s;x' stays one literal.
                                if (*p == '\'' && (p + 1 >= end || *(p + 1) != '\''))
                                {
                                    break;
                                }
                                if (*p == '\'')
                                {
                                    p += 1;
                                }
                            }
                        }
                        else if (*p == ';')
                        {
                            temp = sql.Substring(start, (int)(p - pstr) - start);
                            if (temp.Length > 1)
                            {
                                list.Add(temp);
                            }
                            // start moves past the ';' so the next statement begins on the
                            // following character.
                            start = (int)(p - pstr) + 1;
                        }


                        p+=1;
                        if (p >= end)
                        {
                            if (sql.Length - start > 10)
                            {
                                list.Add(sql.Substring(start));
                            }
                            break;
                        }
                    }
                }
            }
            return list;
         }
	}
}
