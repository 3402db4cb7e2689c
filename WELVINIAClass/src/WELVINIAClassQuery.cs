/*
 * Script methods that run SQL against the database held by a query object: dataTable returns the
 * first table of a result, dataPager returns one page of rows from the query's table together with
 * a total row count, and dataScalar returns a single value. Each Execute resolves the node's
 * reference and rejects anything that is not a WELVINIAMethodQuery with a type error. It then
 * reads its arguments by position. SQL text is expanded by WELVINIATextFormat.Run with the query's
 * database type and parameter set before it reaches the database. Exceptions from the database
 * calls become Database errors carrying the exception message.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// 查询数据:表格型
    /// </summary>
    /// <remarks>
    /// 语法:
    /// <?m>[datatable].dataTable( sql )</m>
    /// </remarks>
    /// <example>根据SQL脚本查询类型"[datatable]"</example>
    public class WELVINIAMethodQueryDataTable : XMLSIMethod
    {
        /// <summary>
        /// Only stored and handed back through Parent; this method never reads it itself.
        /// </summary>
        private XMLSIClass _Parent;

        /// <summary>
        /// 对象类型
        /// </summary>
        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        /// <summary>
        /// Cached result type, filled on the first read of Return so the 'datatable' class lookup
        /// is not repeated on every access.
        /// </summary>
        private XMLSIClass _Return;

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // If GetClass gives null, the field stays null and the lookup is simply tried
                // again on the next read.
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("datatable");
                }
                return _Return;
            }
        }

        /// <summary>
        /// 函数名称("dataTable")
        /// </summary>
        public string Name
        {
            get
            {
                return "dataTable";
            }
        }

        /// <summary>
        /// 参数: ( sql )
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // A new array is built on every read, so a caller that changes it does not affect
                // later reads.
                return new string[] { "sql" };
            }
        }

        /// <summary>
        /// 根据SQL脚本查询类型"[datatable]"
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object refval;

            // TryGetRef resolves the object the method is called on; if that fails, this method
            // returns Error directly without calling ThrowRef.
            if (node.TryGetRef(shell, out refval) == false)
            {
                return WELVINIAReturn.Error;
            }

            // Only a query object supplies the connection (Db) and the parameter set that the
            // expansion below needs; anything else is reported as a type error on the reference.
            if (refval is WELVINIAMethodQuery == false)
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery db = refval as WELVINIAMethodQuery;

            string sql_temp;

            // Argument 0 is the raw SQL template, read as a string before any expansion.
            if (node.TryGetAttribute(shell, 0, out sql_temp) == false)
            {
                return WELVINIAReturn.Error;
            }

            // A new formatter is built from the raw template on each call, and sql_temp is then
            // reused to receive the expanded SQL.
            WELVINIATextFormat sql = new WELVINIATextFormat(sql_temp);

            try
            {
                // If expansion does not return OK, no query runs and its result is passed back.
                WELVINIAReturn res = sql.Run(shell, node, db.Db.DbType, db.Parameters, out sql_temp);
                if (res == WELVINIAReturn.Continue)
                {
                    // Only the first table of the DataSet is kept, so extra result sets are
                    // dropped; if there is no table at all, the Tables indexer throws and the
                    // catch below reports it.
                    node.SetReturnValue(shell, db.Db.DataSet(sql_temp).Tables[0]);
                }
                else
                {
                    return res;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from either the expansion or the query are reported as Database
                // errors whose text is the exception message.
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// 查询数据:分页查询
    /// </summary>
    /// <remarks>
    /// 语法:
    /// <?m>[datatable].dataPager( columns , where , order , size , page [,countVar])</m>
    /// </remarks>
    /// <example>分页查询当前对象集合内所有数据(countVar默认为"count")</example>
    public class WELVINIAMethodQueryDataPager : XMLSIMethod
    {
        private XMLSIClass _Parent;

        /// <summary>
        /// 对象类型
        /// </summary>
        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        private XMLSIClass _Return;

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("datatable");
                }
                return _Return;
            }

        }

        /// <summary>
        /// 函数名称("dataPager")
        /// </summary>
        public string Name
        {
            get
            {
                return "dataPager";
            }
        }

        /// <summary>
        /// 参数:( columns , where , order , size , page [,countVar])
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // countVar is the only name with a leading asterisk, and it is the one argument
                // that Execute treats as optional.
                return new string[] { "columns", "where", "order", "size", "page", "*countVar" };
            }
        }

        /// <summary>
        /// 分页查询当前对象集合内所有数据(countVar默认为"count")
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object refval;

            if (node.TryGetRef(shell, out refval) == false)
            {
                return WELVINIAReturn.Error;
            }

            if (refval is WELVINIAMethodQuery == false)
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery db = refval as WELVINIAMethodQuery;

            string sql_temp;
            string columns;

            // Arguments 0 to 4 are read in order, and the first one that cannot be read stops the
            // call with Error before any later argument is read.
            if (node.TryGetAttribute(shell, 0, out columns) == false)
            {
                return WELVINIAReturn.Error;
            }

            string where;

            if (node.TryGetAttribute(shell, 1, out where) == false)
            {
                return WELVINIAReturn.Error;
            }

            string order;

            if (node.TryGetAttribute(shell, 2, out order) == false)
            {
                return WELVINIAReturn.Error;
            }

            int size;

            // size and page are read as integers and passed to WELVINIASql.Pager without any range
            // check here.
            if (node.TryGetAttribute(shell, 3, out size) == false)
            {
                return WELVINIAReturn.Error;
            }

            int page;

            if (node.TryGetAttribute(shell, 4, out page) == false)
            {
                return WELVINIAReturn.Error;
            }

            // Defaults to 'count' and is replaced only when a sixth argument is present, so the
            // script finds the total under that variable name afterward.
            string countVar = "count";
            if (node.ContainsAttribute(5))
            {
                if (node.TryGetAttribute(shell, 5, out countVar) == false)
                {
                    return WELVINIAReturn.Error;
                }
            }

            // Only the where clause is expanded as a template; columns and order reach Pager
            // exactly as given.
            WELVINIATextFormat sql = new WELVINIATextFormat(where);

            // This expansion sits before the try block, so the Database error handling covers only
            // the count and page queries.
            WELVINIAReturn res = sql.Run(shell, node, db.Db.DbType, db.Parameters, out where);

            // If expansion stops here, neither the count query nor the page query runs.
            if (res != WELVINIAReturn.Continue)
            {
                return res;
            }

            // The table name comes from the query object, and both the count SQL and the page SQL
            // are built against it.
            sql_temp = db.GetTableName();

            try
            {
                // The count runs first because its value is both stored for the script and passed
                // to Pager along with size and page.
                int count = Convert.ToInt32(db.Db.ExecuteScalar(WELVINIASql.CreateCount(sql_temp,where)));
                // The count variable is set before the page query runs, so it stays updated even
                // if that query throws.
                shell.SetVar(countVar, new WELVINIAVar(WELVINIAScript.Number,count));
                // As in dataTable, only the first table of the paged result is returned.
                node.SetReturnValue(shell, db.Db.DataSet(WELVINIASql.Pager(db.Db.DbType, sql_temp, columns, where, order, count, size, page)).Tables[0]);
            }
            catch (System.Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// 查询数据:数据值查询
    /// </summary>
    /// <remarks>
    /// 语法:
    /// <?m>[var].dataScalar( sql )</m>
    /// </remarks>
    /// <example>根据SQL脚本查询一个值(约定查询结果的第一行第一列的值)</example>
    public class WELVINIAMethodQueryDataScalar : XMLSIMethod
    {
        #region 标准MVP模式方法与属性

        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        /// <summary>
        /// The declared result is the generic variable class; the actual value is whatever
        /// ExecuteScalar gives back.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Var;
            }
        }

        /// <summary>
        /// 函数名称("dataScalar")
        /// </summary>
        public string Name
        {
            get
            {
                return "dataScalar";
            }
        }

        /// <summary>
        /// 参数:( sql )
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "sql" };
            }
        }

        /// <summary>
        /// Follows the same steps as dataTable (resolve the query reference, read and expand the
        /// SQL, then run it), but uses ExecuteScalar so that only one value is returned.
        /// </summary>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object refval;

            if (node.TryGetRef(shell, out refval) == false)
            {
                return WELVINIAReturn.Error;
            }

            if (refval is WELVINIAMethodQuery == false)
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery db = refval as WELVINIAMethodQuery;

            string sql_temp;

            if (node.TryGetAttribute(shell, 0, out sql_temp) == false)
            {
                return WELVINIAReturn.Error;
            }

            WELVINIATextFormat sql = new WELVINIATextFormat(sql_temp);

            try
            {
                WELVINIAReturn res = sql.Run(shell, node, db.Db.DbType, db.Parameters, out sql_temp);
                if (res == WELVINIAReturn.Continue)
                {
                    // The scalar is passed to SetReturnValue without any conversion.
                    node.SetReturnValue(shell, db.Db.ExecuteScalar(sql_temp));
                }
                else
                {
                    return res;
                }
            }
            catch (System.Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database,ex.Message);
            }
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
