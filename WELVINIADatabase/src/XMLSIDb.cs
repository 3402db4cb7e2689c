using System.Collections;
using System.Data;

namespace WELVINIADatabase
{
	/// <summary>
	/// 基础接口
	/// </summary>
	public interface XMLSIDb
	{
		/// <summary>
		/// 存储的连接配置的名称
		/// </summary>
		string ConnectName
        {
            // The connection name given when the helper was created, the key used for lookups in
            // the settings.
            get;
            set;
        }
		
		
		/// <summary>
		/// 数据库类型
		/// </summary>
		WELVINIADbType DbType 
		{
			// Fixed by each class; Create picks the class from the provider type in the settings.
			get;
		}

		/// <summary>
		/// 返回DataSet
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		DataSet DataSet(string strSql);

		/// <summary>
		/// 返回一条记录
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		object ExecuteScalar(string strSql);
		
		/// <summary>
		/// 执行SQL返回插入ID
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		object ExecuteInsert(string strSql);

        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        int ExecuteNonQuery(string strSql);

        /// <summary>
        /// 执行事务
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        bool ExecuteTransaction(string strSql);
        
        /// <summary>
        /// 返回查询的Hashtable
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        Hashtable DataMap(string strSql);
        
        /// <summary>
        /// 返回所有表
        /// </summary>
        /// <returns></returns>
        ArrayList GetTables();
	}

	/// <summary>
	/// Create builds helpers only for MSSql, OleDb and SQLite; SQL is the default value, and
	/// providerName strings map only to those three.
	/// </summary>
	public enum WELVINIADbType
	{
		/// <summary>
		/// 数据库接口
		/// </summary>
		SQL,
		/// <summary>
		/// MS-SQL数据库接口
		/// </summary>
		MSSql,		
		/// <summary>
		/// OleDb数据库接口
		/// </summary>
		OleDb,		
		/// <summary>
		/// MySql数据库接口
		/// </summary>
		MySql,
		/// <summary>
		/// Orcale数据库接口
		/// </summary>
		Orcale,
		/// <summary>
		/// DB2数据库接口
		/// </summary>
		DB2,
		/// <summary>
		/// Access (Jet) 数据库接口
		/// </summary>
		Access,
		/// <summary>
		/// SQLite数据库接口
		/// </summary>
		SQLite
	}
}
