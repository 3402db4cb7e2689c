/*
 * Runs SQL text and stored procedures against SQL Server through a SqlConnection held in sqlConn,
 * which Open creates lazily and Close or Dispose releases. Most methods call Open, run one
 * SqlCommand and close in finally, so each call uses a fresh connection. Both DataReader overloads
 * leave the connection open for the returned reader. Errors are rethrown as a plain Exception
 * carrying the SQL text. ExecuteFile splits a script on GO lines and hands the batches to
 * ExecuteCommand, which runs them in one transaction, while ExecuteTransaction sends its whole
 * text as a single batch.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace WELVINIADatabase
{
	/// <summary>
	/// MS-Sql数据接口
	/// </summary>
	public class XMLSMSSql : IDisposable, XMLSIDb
	{
		/// <summary>
		/// The connection string. While it is null, Open returns without opening anything.
		/// </summary>
		private string connect;
		private string connectName;
		/// <summary>
		/// Null whenever no connection is open, so Open reuses a live connection instead of
		/// creating a second one.
		/// </summary>
		private SqlConnection sqlConn;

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
				return WELVINIADbType.MSSql;
			}
		}

        /// <summary>
        /// 空的构造函数
        /// </summary>
        public XMLSMSSql()
        {
                   
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		public XMLSMSSql(string directoryName, string connectionName)
		{
			// Throws NullReferenceException when GetAt finds no entry with that name.
			connect = WELVINIADb.GetAt(directoryName,connectionName).ConnectionStrings;
			connectName = connectionName;
		}

		/// <summary>
		/// 取对象存储的连接的名称
		/// </summary>
		/// <returns></returns>
		public string GetConnectName()
		{
			return connectName;
		}

		/// <summary>
		/// 打开数据库连接
		/// </summary>
		public void Open()
		{
			if (connect == null)
			{
				return;
			}
			if (sqlConn == null)
			{
				sqlConn = new SqlConnection(connect);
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
		/// 执行一个存储过程返回DataSet对象
		/// </summary>
		/// <param name="procName"></param>
		/// <param name="prams"></param>
		/// <returns></returns>
		public DataSet DataSet(string procName, SqlParameter[] prams)
		{
			this.Open();
			// CommandType.StoredProcedure makes procName the name of the procedure to call.
			// Parameters are added exactly as given, and a null array means none. A SqlParameter
			// that already belongs to another command's collection makes Add throw.
			SqlCommand cmd = new SqlCommand(procName, sqlConn);
			SqlDataAdapter adp = new SqlDataAdapter();
			DataSet ds = new DataSet();
			try
			{
				cmd.CommandType = CommandType.StoredProcedure;
				if (prams != null)
				{
					foreach (SqlParameter prm in prams)
					{
						cmd.Parameters.Add(prm);
					}
				}
				adp.SelectCommand = cmd;
				adp.Fill(ds);
			}
			catch (Exception e)
			{
				ds.Clear();
				// Unlike the text overload, this message does not include the procedure name.
				throw new Exception(e.Message);
			}
			finally
			{
				this.Close();
			}

			return ds;
		}

		/// <summary>
		/// 执行查询返回DataSet对象
		/// </summary>
		/// <param name="strSql">SQL字符串</param>
		/// <returns></returns>
		public DataSet DataSet(string strSql)
		{
			this.Open();
			SqlCommand cmd = new SqlCommand();
			SqlDataAdapter adp = new SqlDataAdapter();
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
		/// <returns>如果没有记录则返回空</returns>
		public DataRow DataRow(string strSql)
		{
			this.Open();
			SqlCommand cmd = new SqlCommand();
			SqlDataAdapter adp = new SqlDataAdapter();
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
				throw new Exception(e.Message + "\r\n" + strSql);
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
			SqlDataReader reader = null;
			SqlCommand cmd = new SqlCommand();
			// Keys ignore case under the current culture, and only the first row fills the map. No
			// rows returns null, and two columns whose names differ only in case make Add throw.
			Hashtable map = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				reader = cmd.ExecuteReader();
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
				throw new Exception(e.Message + "\r\n" + strSql);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				// Here the connection is closed after the reader, as it also is in DataList.
				this.Close();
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
			SqlDataReader reader = null;
			SqlCommand cmd = new SqlCommand();
			SortedList lst = new SortedList();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					// Column 0 is the sorted key and column 1 the value. A repeated key throws,
					// and a single-column result fails on reader[1].
					lst.Add(reader[0], reader[1]);
				}
			}
			catch (Exception e)
			{
				throw new Exception(e.Message + "\r\n" + strSql);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				this.Close();
			}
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
		public SqlDataReader DataReader(string strSql)
		{
			this.Open();
			SqlDataReader reader = null;
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				// The connection stays open for the returned reader. The caller closes the reader
				// and then Close or Dispose, or the next Open reuses it.
				reader = cmd.ExecuteReader();
			}
			catch (Exception e)
			{
				throw new Exception(e.Message + "\r\n" + strSql);
			}
			return reader;
		}

		/// <summary>
		/// 执行查询返回DataReader对象附带CommandBehavior参数
		/// </summary>
		/// <param name="strSql"></param>
		/// <param name="cb"></param>
		/// <returns></returns>
		public SqlDataReader DataReader(string strSql, CommandBehavior cb)
		{
			this.Open();
			SqlDataReader reader = null;
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				reader = cmd.ExecuteReader(cb);
			}
			catch (Exception e)
			{
				throw new Exception(e.Message + "\r\n" + strSql);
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
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				// The result is null when the query returns no rows.
				obj = cmd.ExecuteScalar();
			}
			catch (Exception e)
			{
				throw new Exception(e.Message + "\r\n" + strSql);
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
			int i=0;
			this.Open();
			SqlCommand cmd = new SqlCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = strSql;
			try
			{
				i=cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				i=-1;
				throw new Exception(e.Message + "\r\n" + strSql);
			}
			finally
			{
				this.Close();
			}
			return i;
		}

		/// <summary>
		/// 执行SQL语句返回插入后的ID
		/// </summary>
		/// <param name="strSql">SQL语句</param>
		/// <returns></returns>
		public object ExecuteInsert(string strSql)
		{
			object i=0;
			this.Open();

			SqlCommand cmd = new SqlCommand();
			cmd.Connection = sqlConn;
			// Appends the identity query so one round trip returns the new id, for example "insert
			// ..." becomes "insert ...;select scope_identity();", which a trigger's insert does not change.
			if (strSql.EndsWith(";"))
			{
				strSql += "select scope_identity();";
			}
			else
			{
				strSql += ";select scope_identity();";
			}
			cmd.CommandText=strSql;
			
			try
			{
				// scope_identity() returns a numeric value, so the boxed result is a decimal, or
				// DBNull when the statement produced no identity.
				i = cmd.ExecuteScalar();
			}
			catch (Exception e)
			{
				i = null;
				throw new Exception(e.Message + "\r\n" + strSql);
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
		public int ExecuteNonQuery(ref SqlCommand cmd)
		{
			int i = 0;
			this.Open();
			// The caller's command is bound to this helper's connection, and its text and
			// parameters are kept as the caller set them.
			cmd.Connection = sqlConn;
			try
			{
				i = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				i = -1;
				throw new Exception(e.Message);
			}
			finally
			{
				this.Close();
			}
			return i;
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
			SqlCommand cmd = new SqlCommand();
			SqlTransaction t = sqlConn.BeginTransaction();
			cmd.Connection = sqlConn;
			// The whole text goes as one batch without splitting. When ExecuteNonQuery throws,
			// Rollback undoes the batch before the wrapped exception is raised.
			cmd.CommandText = strSql;
			cmd.Transaction = t;
			try
			{
				cmd.ExecuteNonQuery();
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
                // The SqlClient "Tables" schema lists both base tables and views, each with a
                // TABLE_NAME column, so views appear in the list as well.
                dt = sqlConn.GetSchema("Tables");                
                foreach (DataRow row in dt.Rows)
                {
                    list.Add(row["TABLE_NAME"].ToString());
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

		/// <summary>
		/// Splits a script on lines that are exactly "GO" and runs the batches in one transaction,
		/// the text after the last "GO" as the last batch. A "GO" with spaces or lowercase is sent
		/// as SQL.
		/// </summary>
		public bool ExecuteFile(string fileName)
		{
            if (!File.Exists(fileName))
            {
                return false;
            }
            // A file that exists always leads to true. Batch failures surface as exceptions from
            // ExecuteCommand instead of a false result.
            StreamReader sr = File.OpenText(fileName);
            ArrayList list = new ArrayList();
            string str = "";
            string tempStr = "";
            while (sr.Peek() > -1)//peek为-1表示未读到字符
            {
                tempStr = sr.ReadLine();
                // Only completely empty lines are skipped; a line of spaces is kept as SQL.
                if (tempStr == "")
                {
                    continue;
                }
                if (tempStr != "GO")
                {
                    str = str + tempStr;
                    // Lines are joined with a line break, so a "--" comment ends with its line.
                    str = str + "\r\n";
                }
                else
                {
                    // A GO line closes the current batch. Two GO lines in a row add an empty
                    // string as a batch.
                    list.Add(str);
                    str = "";
                }
            }
            sr.Close();
            // The trailing text is added only if it has non-space content, so a script ending in
            // GO adds no extra batch.
            if (str.Trim() != "")
            {
                list.Add(str);
            }
            ExecuteCommand(list);
            return true;
		}

        private void ExecuteCommand(ArrayList sqlList)
        {
            this.Open();
            SqlCommand cmd = new SqlCommand();
            // All batches share one transaction. If any batch fails, every earlier batch is rolled
            // back and the exception is rethrown with throw ex, which restarts its stack trace at
            // this method.
            SqlTransaction t = sqlConn.BeginTransaction();
            cmd.Connection = sqlConn;
            cmd.Transaction = t;
            try
            {
                foreach (string sql in sqlList)
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                t.Commit();
            }
            catch (Exception ex)
            {
                t.Rollback();
                throw ex;
            }
            finally
            {
                this.Close();
            }
        }
	}
}
