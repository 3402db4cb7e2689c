/*
 * Loads named connection settings from an XML file into a dictionary keyed by connection name,
 * each entry a WELVINIADbProvider. For Jet OLE DB connection strings it rewrites the file path so
 * it points under the application's base directory or next to the settings file. GetAt, SetAt, Add
 * and Remove keep that dictionary in the ASP.NET runtime cache under the directory name, and parse
 * the file only when the cache has no entry. Create and CreateFromFile look up one named entry and
 * build an MSSql, OleDb or SQLite helper from it. WELVINIADbProvider holds the name, connection
 * string and provider name, and derives its database type from the provider name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.IO;
using System.Data.OleDb;

namespace WELVINIADatabase
{	
	/// <summary>
	/// 静态对象
	/// </summary>
	public class WELVINIADb
	{
		/// <summary>
		/// 从文件取连接
		/// </summary>
		/// <param name="directoryName"></param>
		/// <returns></returns>
		public static Dictionary<string, WELVINIADbProvider> GetConnectionFromFile(string directoryName)
		{
			Dictionary<string, WELVINIADbProvider> rd = new Dictionary<string, WELVINIADbProvider>();

			// The settings file is always read from "<app
			// base>/<directoryName>data/connection.data", so directoryName must end with a slash
			// (for example "site/" gives "site/data/connection.data"); "/" is turned into the
			// platform's separator.
			string path = System.AppDomain.CurrentDomain.BaseDirectory + directoryName.Replace('/', Path.DirectorySeparatorChar) + "data" + Path.DirectorySeparatorChar + "connection.data";
			
			// A missing file gives an empty dictionary rather than an error, so GetAt then finds
			// no name and returns null.
			if (File.Exists(path))
			{
				using (XmlReader reader = XmlReader.Create(path))
				{

					// These values carry over from row to row: a row that omits an element reuses
					// the previous row's value for it.
					string connectionName = "";
					string connectionStrings = "";
					string providerName = "";

					reader.MoveToContent();
					// Reading starts at the first rows element. From there, each known element's
					// text is taken by element name at any depth, and every closing row element
					// emits one entry from the values gathered so far.
					reader.ReadToDescendant("rows");
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.Name == "connectionName")
							{
								connectionName = reader.ReadString();
							}
							else if (reader.Name == "connectionStrings")
							{
								connectionStrings = reader.ReadString();
							}

							if (reader.Name == "providerName")
							{
								providerName = reader.ReadString();
							}

						}
						else if (reader.NodeType == XmlNodeType.EndElement)
						{
							// Each closing row adds one entry. A second row with the same
							// connectionName makes Dictionary.Add throw, so names must be unique
							// within the file.
							if (reader.Name == "row")
							{
								if (directoryName != null)
								{
									// Only Jet OLE DB strings are rewritten, and IndexOf > 0 needs
									// the provider text to appear after the first character, as in
									// "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=db.mdb".
									if (connectionStrings.IndexOf("Microsoft.Jet.OLEDB") > 0)
									{
										int start, end;
										string dbname;

										// Skips the 11 characters of "Data Source" and the
										// following '=', then reads up to the next ';' or the end
										// of the string. For "...;Data Source=db.mdb" dbname
										// becomes "db.mdb".
										start = connectionStrings.IndexOf("Data Source") + 11;
										start = connectionStrings.IndexOf("=", start) + 1;
										end = connectionStrings.IndexOf(";", start);
										if (end < 0)
										{
											end = connectionStrings.Length;
										}

										dbname = connectionStrings.Substring(start, end - start);
										// A relative name is placed in the same data folder as the
										// settings file, for example base + "site\data\db.mdb" for
										// directoryName "site/". A name starting with '/' is
										// appended to the base directory as it is. Replace swaps
										// every occurrence of the name in the string.
										if (!dbname.StartsWith("/"))
										{
											connectionStrings = connectionStrings.Replace(dbname, System.AppDomain.CurrentDomain.BaseDirectory + directoryName.Replace('/', Path.DirectorySeparatorChar) + "data" + Path.DirectorySeparatorChar + dbname);
										}
										else
										{
											connectionStrings = connectionStrings.Replace(dbname, System.AppDomain.CurrentDomain.BaseDirectory + dbname);
										}

									}
								}
								WELVINIADbProvider cs = new WELVINIADbProvider(connectionName, connectionStrings, providerName);
								rd.Add(connectionName, cs);
							}

						}

					}
				}
			}

			return rd;
		}

		/// <summary>
		/// 从配置文件中根据名字取连接对象
		/// </summary>
		/// <param name="connectionName"></param>
		/// <returns></returns>
		public static WELVINIADbProvider GetAt(string directoryName, string connectionName)
		{
			// The cache key is the directory name itself, so each directory has its own
			// dictionary. The cached object is the same dictionary that SetAt, Add and Remove
			// change in place.
			Dictionary<string, WELVINIADbProvider> conns = (Dictionary<string, WELVINIADbProvider>)System.Web.HttpRuntime.Cache[directoryName];
			if (conns == null)
			{				
				conns = GetConnectionFromFile(directoryName);
				// The expiration is sliding, so each read extends the entry's five minutes. Once
				// it expires, the next call rereads the file, and entries added or removed only
				// through this class are lost, because the file is never written.
				System.Web.HttpRuntime.Cache.Insert(directoryName, conns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(5));
			}

			WELVINIADbProvider cs = null;
			// An unknown name gives null rather than an exception, and Create passes that on as
			// null.
			if (conns.TryGetValue(connectionName, out cs))
			{
				return cs;
			}
			return null;
		}

		/// <summary>
		/// 从配置文件中根据名字取连接对象
		/// </summary>
		/// <param name="connectionName"></param>
		/// <returns></returns>
		public static WELVINIADbProvider GetAtFromFile(string fullPath, string connectionName)
		{
			// Unlike GetAt, this parses the file on every call and uses no cache, so SetAt, Add
			// and Remove have no effect on what it returns.
			Dictionary<string, WELVINIADbProvider> conns = new Dictionary<string, WELVINIADbProvider>();
			
			if (File.Exists(fullPath))
			{
				using (XmlReader reader = XmlReader.Create(fullPath))
				{

					string cName = "";
					string cStrs = "";
					string pName = "";


					reader.MoveToContent();
					reader.ReadToDescendant("rows");
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.Name == "connectionName")
							{
								cName = reader.ReadString();
							}
							else if (reader.Name == "connectionStrings")
							{
								cStrs = reader.ReadString();
							}

							if (reader.Name == "providerName")
							{
								pName = reader.ReadString();
							}

						}
						else if (reader.NodeType == XmlNodeType.EndElement)
						{
							if (reader.Name == "row")
							{

								// The database name found in the string is always resolved against
								// the settings file's own folder. Path.Combine returns dbname
								// unchanged when it is already a rooted path.
								if (cStrs.IndexOf("Microsoft.Jet.OLEDB") > 0)
								{
									int start, end;
									string dbname;

									start = cStrs.IndexOf("Data Source") + 11;
									start = cStrs.IndexOf("=", start) + 1;
									end = cStrs.IndexOf(";", start);
									if (end < 0)
									{
										end = cStrs.Length;
									}

									dbname = cStrs.Substring(start, end - start);
									string fPath = System.IO.Path.Combine(Path.GetDirectoryName(fullPath), dbname);
									cStrs = cStrs.Replace(dbname, fPath);


								}

								WELVINIADbProvider cs = new WELVINIADbProvider(cName, cStrs, pName);
								// A duplicate name in the file throws here even when a different
								// name was requested.
								conns.Add(cName, cs);
							}

						}

					}
				}
			}

			WELVINIADbProvider c = null;
			if (conns.TryGetValue(connectionName, out c))
			{
				return c;
			}
			return null;
		}

		/// <summary>
		/// 在目录中添加连接对象
		/// </summary>
		/// <param name="cs"></param>
		public static void SetAt(string directoryName, WELVINIADbProvider cs)
		{
			Dictionary<string, WELVINIADbProvider> conns = (Dictionary<string, WELVINIADbProvider>)System.Web.HttpRuntime.Cache[directoryName];
			if (conns != null)
			{
				// The indexer overwrites any existing entry with the same name, whereas Add below
				// throws on a duplicate.
				conns[cs.ConnectionName] = cs;
			}
			else
			{
				conns = GetConnectionFromFile(directoryName);
				conns[cs.ConnectionName] = cs;
				System.Web.HttpRuntime.Cache.Insert(directoryName, conns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(5));
			}
		}

		/// <summary>
		/// 在目录中添加连接对象
		/// </summary>
		/// <param name="directoryName"></param>
		/// <param name="cs"></param>
		public static void Add(string directoryName, WELVINIADbProvider cs)
		{
			Dictionary<string, WELVINIADbProvider> conns = (Dictionary<string, WELVINIADbProvider>)System.Web.HttpRuntime.Cache[directoryName];
			if (conns != null)
			{
				// Dictionary.Add throws ArgumentException when the name already exists, including
				// names that were loaded from the file.
				conns.Add(cs.ConnectionName, cs);
			}
			else
			{
				conns = GetConnectionFromFile(directoryName);
				conns.Add(cs.ConnectionName, cs);
				System.Web.HttpRuntime.Cache.Insert(directoryName, conns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(5));
			}
		}


		/// <summary>
		/// 删除一个连接对象
		/// </summary>
		/// <param name="connectionName"></param>
		public static void Remove(string directoryName, string connectionName)
		{
			Dictionary<string, WELVINIADbProvider> conns = (Dictionary<string, WELVINIADbProvider>)System.Web.HttpRuntime.Cache[directoryName];
			if (conns != null)
			{
				conns.Remove(connectionName);
			}
			else
			{
				// When nothing is cached, the file is parsed, the name is dropped, and the result
				// is cached so later lookups no longer find the name.
				conns = GetConnectionFromFile(directoryName);
				conns.Remove(connectionName);

				System.Web.HttpRuntime.Cache.Insert(directoryName, conns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(5));
			}
		}

		/// <summary>
		/// 用配置文件建立对象
		/// </summary>
		/// <param name="fullPath">配置文件物理路径</param>
		/// <param name="conectionName">配置名称</param>
		/// <returns></returns>
		public static XMLSIDb CreateFromFile(string fullPath , string conectionName)
		{

			// Reads straight from the given file path, so the ASP.NET cache is neither consulted
			// nor filled.
			WELVINIADbProvider connString = GetAtFromFile(fullPath, conectionName);
			if(connString != null)
			{
				// Only MSSql, OleDb and SQLite providers are built; any other type, including the
				// default for an unknown providerName, returns null.
				switch (connString.DbType)
				{
					case WELVINIADbType.MSSql:
						XMLSMSSql sTemp = new XMLSMSSql();
						sTemp.Connect = connString.ConnectionStrings;
						sTemp.ConnectName = conectionName;
						return sTemp;						
					case WELVINIADbType.OleDb:
						WELVINIAOleDb oTemp = new WELVINIAOleDb();
						oTemp.Connect = connString.ConnectionStrings;
						oTemp.ConnectName = conectionName;
						return oTemp;
					case WELVINIADbType.SQLite:
						WELVINIASQLite lTemp = new WELVINIASQLite();
						lTemp.Connect = connString.ConnectionStrings;
						lTemp.ConnectName = conectionName;
						return lTemp;

				}
			}

			return null;
		}

		/// <summary>
		/// 用配置文件建立对象
		/// </summary>
		/// <param name="directoryName">配置文件目录</param>
		/// <param name="conectionName">配置名称</param>
		/// <returns></returns>
		public static XMLSIDb Create(string directoryName, string conectionName)
		{
			// Goes through the cache via GetAt, so entries added with SetAt or Add can be built
			// here as well. An unknown name, or a provider type outside the three cases, returns
			// null.
			WELVINIADbProvider connString = GetAt(directoryName, conectionName);
			if (connString != null)
			{
				switch (connString.DbType)
				{
					case WELVINIADbType.MSSql:
						XMLSMSSql sTemp = new XMLSMSSql();
						sTemp.Connect = connString.ConnectionStrings;
						sTemp.ConnectName = conectionName;
						return sTemp;
					
					case WELVINIADbType.OleDb:
						WELVINIAOleDb oTemp = new WELVINIAOleDb();
						oTemp.Connect = connString.ConnectionStrings;
						oTemp.ConnectName = conectionName;
						return oTemp;

					case WELVINIADbType.SQLite:
						WELVINIASQLite lTemp = new WELVINIASQLite();
						lTemp.Connect = connString.ConnectionStrings;
						lTemp.ConnectName = conectionName;
						return lTemp;
						
				}
			}

			return null;
		}
	}

	/// <summary>
	/// 数据库连接提供者
	/// </summary>
	public class WELVINIADbProvider
	{
		/// <summary>
		/// 连接名称
		/// </summary>
		private string _ConnectionName;
		/// <summary>
		/// 连接字串
		/// </summary>
		private string _ConnectionStrings;
		/// <summary>
		/// 提供者
		/// </summary>
		private string _ProviderName;
		/// <summary>
		/// 数据库类型
		/// </summary>
		private WELVINIADbType _connectionType ;

		/// <summary>
		/// 空的构造函数
		/// </summary>
		public WELVINIADbProvider() : base()
		{			
		}

		/// <summary>
		/// 建立一个对象
		/// </summary>
		/// <param name="connectionName">连接名称</param>
		/// <param name="connectionStrings">连接字符串</param>
		/// <param name="providerName">提供者名称</param>
		public WELVINIADbProvider(string connectionName , string connectionStrings , string providerName) : this()
		{
			_ConnectionName = connectionName;
			_ConnectionStrings = connectionStrings;
			_ProviderName = providerName;
			// The type is derived once here. Setting ProviderName later derives it again, while
			// setting DbType directly leaves ProviderName unchanged.
			SetConnectionType(providerName);
		}

		/// <summary>
		/// 设置数据连接类型
		/// </summary>
		/// <param name="providerName"></param>
		private void SetConnectionType(string providerName)
		{
			// Matching is exact and case-sensitive. An unmatched name leaves _connectionType as it
			// was, so setting ProviderName to "mssql" keeps whatever type the object already had.
			switch (providerName)
			{				
				case "MSSql":
					_connectionType = WELVINIADbType.MSSql;
					break;
				case "OleDb":
					_connectionType = WELVINIADbType.OleDb;
					break;				
				case "SQLite":
					_connectionType = WELVINIADbType.SQLite;
					break;

			}
		}

		/// <summary>
		/// 连接名称
		/// </summary>
		public string ConnectionName
		{
			get { return _ConnectionName; }
			set { _ConnectionName = value; }
		}

		/// <summary>
		/// 连接字串
		/// </summary>
		public string ConnectionStrings
		{
			get { return _ConnectionStrings; }
			set { _ConnectionStrings = value; }
		}

		/// <summary>
		/// 获取或设置连接提供者名称
		/// </summary>
		public string ProviderName
		{
			get { return _ProviderName; }
			set { _ProviderName = value; SetConnectionType(value); }
		}

		/// <summary>
		/// 获取或设置数据库类型
		/// </summary>
		public WELVINIADbType DbType
		{
			get { return _connectionType; }
			set { _connectionType = value; }
		}

	}
}
