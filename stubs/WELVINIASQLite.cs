// Stand-in for the SQL Server (XMLSMSSql) and Access (WELVINIAOleDb) providers, which cannot run
// here: a connection.data row with providerName "SQLite" gets this XMLSIDb, which hands the work
// to Mono.Data.Sqlite (Mono's GAC, libsqlite3 underneath). It holds only the members the script
// jobs call; each call opens the connection and closes it again, as the other providers do.
using System;
using System.Collections;
using System.Data;
using Mono.Data.Sqlite;

namespace WELVINIADatabase
{
	/// <summary>
	/// SQLite数据接口
	/// </summary>
	public class WELVINIASQLite : XMLSIDb
	{
		private string connect;
		private string connectName;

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
				return WELVINIADbType.SQLite;
			}
		}

		/// <summary>
		/// Opens a connection, runs work on a command holding strSql, and closes it; a failure is
		/// thrown with the SQL appended, as the other providers do.
		/// </summary>
		private T Run<T>(string strSql, Func<SqliteCommand, T> work)
		{
			using (SqliteConnection conn = new SqliteConnection(connect))
			{
				conn.Open();
				using (SqliteCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = strSql;
					try
					{
						return work(cmd);
					}
					catch (Exception e)
					{
						throw new Exception(e.Message + "\r\n" + strSql);
					}
				}
			}
		}

		/// <summary>
		/// A datetime column holds the text the SQL gave it; text that is not ISO 8601, such as
		/// DateTime.Now.ToString(), is read back as SQL Server would read it, in the current culture.
		/// </summary>
		private static object GetValue(SqliteDataReader reader, int i)
		{
			try
			{
				return reader.GetValue(i);
			}
			catch (FormatException) when (reader.GetFieldType(i) == typeof(DateTime))
			{
				return DateTime.Parse(reader.GetString(i));
			}
		}

		/// <summary>
		/// One table holding the rows of the query; a repeated column name gets its index appended.
		/// </summary>
		public DataSet DataSet(string strSql)
		{
			return Run(strSql, cmd =>
			{
				DataSet ds = new DataSet();
				DataTable dt = ds.Tables.Add();
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						string name = reader.GetName(i);
						dt.Columns.Add(dt.Columns.Contains(name) ? name + i : name, reader.GetFieldType(i));
					}
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						for (int i = 0; i < row.Length; i++)
						{
							row[i] = GetValue(reader, i);
						}
						dt.Rows.Add(row);
					}
				}
				return ds;
			});
		}

		public object ExecuteScalar(string strSql)
		{
			return Run(strSql, cmd => cmd.ExecuteScalar());
		}

		/// <summary>
		/// The new row's id is read with last_insert_rowid() on the same connection.
		/// </summary>
		public object ExecuteInsert(string strSql)
		{
			return Run(strSql, cmd =>
			{
				cmd.ExecuteNonQuery();
				cmd.CommandText = "select last_insert_rowid()";
				return cmd.ExecuteScalar();
			});
		}

		public int ExecuteNonQuery(string strSql)
		{
			return Run(strSql, cmd => cmd.ExecuteNonQuery());
		}

		/// <summary>
		/// All statements of strSql run in one transaction, rolled back as a whole on any error.
		/// </summary>
		public bool ExecuteTransaction(string strSql)
		{
			return Run(strSql, cmd =>
			{
				using (SqliteTransaction t = (SqliteTransaction)cmd.Connection.BeginTransaction())
				{
					cmd.Transaction = t;
					cmd.ExecuteNonQuery();
					t.Commit();
				}
				return true;
			});
		}

		/// <summary>
		/// The first row as column name → value, or null when there is no row.
		/// </summary>
		public Hashtable DataMap(string strSql)
		{
			return Run(strSql, cmd =>
			{
				Hashtable map = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					if (reader.Read())
					{
						for (int i = 0; i < reader.FieldCount; i++)
						{
							map.Add(reader.GetName(i), GetValue(reader, i));
						}
					}
				}
				return map.Count > 0 ? map : null;
			});
		}

		/// <summary>
		/// 取所有表
		/// </summary>
		public ArrayList GetTables()
		{
			return Run("select name from sqlite_master where type='table' and name not like 'sqlite_%' order by name", cmd =>
			{
				ArrayList list = new ArrayList();
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						list.Add(reader.GetString(0));
					}
				}
				return list;
			});
		}
	}
}
