/*
 * Builds SQL statements as plain strings for several database types, branching on WELVINIADbType
 * where the dialects differ: TOP versus LIMIT paging, # versus quote date delimiters, and
 * backslash doubling for MySql. On TOP dialects the paging methods nest three selects: they take
 * the first page*size rows, reverse the order to keep the wanted page's rows, then restore the
 * caller's order. The CreateWhere methods turn caller-supplied values into one condition fragment.
 * They check numbers and dates with WELVINIAHelper, pass strings through ToSqlChar, and return
 * null when no value survives, so callers must test for null before combining fragments. Every
 * method is static and no state is shared.
 */
using System;
using System.Linq;
using System.Text;
using WELVINIADatabase;

namespace WELVINIA
{
    public class WELVINIASql
    {
        /// <param name="table"></param>
        /// <param name="where"></param>
        /// <returns> string</returns>
        public static string CreateCount(string table, string where)
        {
          
            // A null or empty where yields a count over the whole table; otherwise where is
            // appended verbatim, e.g. ("Users", "age>18") gives select count(*) from [Users] where
            // age>18.
            if (!string.IsNullOrEmpty(where))
            {
                return "select count(*) from [" + table + "] where " + where;
            }
            else
            {
                return "select count(*) from [" + table + "]";
            }

        }

        /// <summary>
        /// 
        /// 通用分页 方法
        /// 无主键的表 无法分页
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="columns">需要查询的字段</param>
        /// <param name="condition">查询条件</param>
        /// <param name="order">排序</param>
        /// <param name="totleNumber">记录总数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="startIndex">当前索引</param>
        /// <returns>分页Sql</returns>
        public static string CreatePage(string table, string columns, string condition, string order, int totleNumber, int pageSize, int startIndex)
        {

            // Ceiling division without floating point: 23 rows at 10 per page gives (22/10)+1 = 3
            // pages. A pageSize of zero throws DivideByZeroException here.
            int pageCount = (totleNumber - 1) / pageSize + 1;
            int topNumber = pageSize;

            // startIndex is 1-based: the inner query takes the first startIndex*pageSize rows, so
            // page 3 at 10 per page reads the first 30.
            int needReturn = startIndex * pageSize;
            // On the last, partial page only the remainder is kept: 23 rows, page 3 gives
            // topNumber 23%10 = 3, i.e. rows 21 to 23; without this the middle TOP would return 10
            // rows reaching back into page 2.
            if (pageCount == startIndex && totleNumber % pageSize > 0)
            {
                topNumber = totleNumber % pageSize;
            }
            // An empty condition becomes the always-true 1<2 because the where keyword is appended
            // unconditionally below.
            if (condition == string.Empty) condition = "1<2";

            StringBuilder sqlstr = new StringBuilder();
            // Produces select * from (select top N * from (select top M columns from table where
            // condition order by order) as tab1 order by reversed) as tab2 order by order.
            sqlstr.Append("select * from (select top ");
            sqlstr.Append(topNumber);
            sqlstr.Append(" * from (select top ");
            sqlstr.Append(needReturn);
            sqlstr.Append(" " + columns + " from ");
            sqlstr.Append(table);
            sqlstr.Append(" where ");
            sqlstr.Append(condition);
            sqlstr.Append(" order by ");
            sqlstr.Append(order);
            sqlstr.Append(") as tab1 order by ");

            // Builds the reversed ordering for the middle query, one term per comma-separated
            // part, each lower-cased and trimmed first: "id desc" becomes id, "name asc" becomes
            // name desc and a bare "age" becomes age desc.
            foreach (string s in order.Split(','))
            {
                string item = s.ToLower().Trim();
                if (item.EndsWith(" desc"))
                {
                    sqlstr.Append(item.Substring(0, item.Length - 5));
                }
                else if (item.EndsWith(" asc"))
                {
                    sqlstr.Append(item.Substring(0, item.Length - 4));
                    sqlstr.Append(" desc");
                }
                else
                {
                    sqlstr.Append(item);
                    sqlstr.Append(" desc");
                }
                sqlstr.Append(",");
            }
            // Drops the trailing comma left by the loop; Split always yields at least one part, so
            // there is always one to remove.
            sqlstr.Length--;
            sqlstr.Append(") as tab2 order by ");
            sqlstr.Append(order);
            return sqlstr.ToString();

        }

        public static string Pager(WELVINIADbType dbType, string table, string columns, string condition, string order, int totleNumber, int pageSize, int startIndex)
        {
            // MySql and SQLite page with LIMIT offset,count, where offset is
            // (startIndex-1)*pageSize: page 3 at 10 per page gives limit 20,10. totleNumber is not
            // used on this path and no division happens.
            if (dbType == WELVINIADbType.MySql || dbType == WELVINIADbType.SQLite)
            {
                string sql = "select " + columns + " FROM " + table;
                if (condition != "")
                {
                    sql += " WHERE " + condition;
                }
                if (order != "")
                {
                    sql += " ORDER BY " + order;
                }
                sql += " limit " + ((startIndex - 1) * pageSize) + "," + pageSize;
                return sql;
            }

            // Other database types use the same triple TOP nesting as CreatePage, except that the
            // where clause is left out when condition is empty instead of substituting 1<2.
            int pageCount = (totleNumber - 1) / pageSize + 1;
            int topNumber = pageSize;

            if (pageCount == startIndex && totleNumber % pageSize > 0)
            {
                topNumber = totleNumber % pageSize;
            }

            int needReturn = startIndex * pageSize;
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append("select * from (select top ");
            sqlstr.Append(topNumber);
            sqlstr.Append(" * from (select top ");
            sqlstr.Append(needReturn);
            sqlstr.Append(" " + columns + " from ");
            sqlstr.Append(table);
            if (condition != "")
            {
                sqlstr.Append(" where ");
                sqlstr.Append(condition);
            }
            sqlstr.Append(" order by ");
            sqlstr.Append(order);
            sqlstr.Append(") as tab1 order by ");

            // Same order reversal as CreatePage; order must be non-empty on this path because the
            // order by keywords are always written.
            foreach (string s in order.Split(','))
            {
                string item = s.ToLower().Trim();
                if (item.EndsWith(" desc"))
                {
                    sqlstr.Append(item.Substring(0, item.Length - 5));
                }
                else if (item.EndsWith(" asc"))
                {
                    sqlstr.Append(item.Substring(0, item.Length - 4));
                    sqlstr.Append(" desc");
                }
                else
                {
                    sqlstr.Append(item);
                    sqlstr.Append(" desc");
                }
                sqlstr.Append(",");
            }
            sqlstr.Length--;
            sqlstr.Append(") as tab2 order by ");
            sqlstr.Append(order);
            return sqlstr.ToString();

        }

        public static string Select(WELVINIADbType dbType, string table, string columns, string condition, string order, string top)
        {
            string sql = "select ";
            // TOP goes before the column list on dialects other than MySql and SQLite; those get
            // LIMIT at the end instead, so top "5" gives either select top 5 ... or ... LIMIT 5.
            if (dbType != WELVINIADbType.MySql && dbType != WELVINIADbType.SQLite)
            {
                if (top != "" && top != "")
                {
                    sql += "top " + top + " ";
                }
            }
            // columns and table are inserted verbatim; an empty condition or order leaves its
            // clause out.
            sql += columns + " FROM " + table;
            if (condition != "")
            {
                sql += " WHERE " + condition;
            }
            if (order != "")
            {
                sql += " ORDER BY " + order;
            }
            if (dbType == WELVINIADbType.MySql || dbType == WELVINIADbType.SQLite)
            {
                if (top != "")
                {
                    sql += " LIMIT  " + top;
                }
            }
            return sql;
        }


        //----------------- 转换SQL数据库查询字段
        /// <summary>
        /// 转义SQL查询的字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToSqlChar(string value)
        {
            // Null becomes an empty string; single quotes are doubled so the value stays inside a
            // quoted literal, e.g. it's becomes it''s.
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }

        private static string ToSqlChar(WELVINIADbType dbType, string value)
        {
            string escaped = ToSqlChar(value);
            // MySql by default also treats backslash as an escape character inside string
            // literals, so for MySql each backslash is doubled after the quotes are doubled; other
            // databases get only the quote doubling.
            return dbType == WELVINIADbType.MySql ? escaped.Replace("\\", "\\\\") : escaped;
        }

        // Where 大小查询
        public static string CreateWhereBetween(WELVINIADbType dbType,WELVINIADataType dataType, string value, string name)
        {
            // Null or empty value yields null, as does any value that fits none of the shapes
            // below or a dataType outside the three handled cases.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            StringBuilder sql = new StringBuilder();
            // value is a comma-separated range: "10,20" gives name between 10 and 20, ",20" gives
            // name<=20, and "10" or "10," gives name>=10; parts after the second are ignored.
            string[] _value = value.Split(',');
            // Access delimits date literals with #, the other databases with single quotes.
            string dateQuote = dbType == WELVINIADbType.Access ? "#" : "'";
            switch (dataType)
            {
                case WELVINIADataType.Number:
                    #region Number
                    // A non-empty upper bound selects the <= or between form; a missing or empty
                    // upper bound falls to the >= form on the lower bound.
                    if (_value.Length > 1 && _value[1] != "")
                    {
                        if (_value[0] == "" && WELVINIAHelper.IsNumeric(_value[1]))
                        {
                            sql.Append(name + "<=");
                            // Numbers are written unquoted, and only after IsNumeric has accepted
                            // them.
                            sql.Append(ToSqlChar(_value[1]));
                            return sql.ToString();
                        }
                        else if (WELVINIAHelper.IsNumeric(_value[0]) && WELVINIAHelper.IsNumeric(_value[1]))
                        {
                            sql.Append(name + " between ");
                            sql.Append(ToSqlChar(_value[0]));
                            sql.Append(" and ");
                            sql.Append(ToSqlChar(_value[1]));
                            return sql.ToString();
                        }
                    }
                    else if (WELVINIAHelper.IsNumeric(_value[0]))
                    {
                        sql.Append(name + ">=");
                        sql.Append(ToSqlChar(_value[0]));
                        return sql.ToString();
                    }
                    // Reached when a bound fails IsNumeric, e.g. a non-numeric lower bound paired
                    // with a numeric upper bound.
                    return null;
                #endregion
                case WELVINIADataType.Datetime:
                    #region Datetime
                    if (_value.Length > 1 && _value[1] != "")
                    {
                        if (_value[0] == "" && WELVINIAHelper.IsDateTime(_value[1]))
                        {
                            sql.Append(name + "<=");
                            // Dates go through the one-argument ToSqlChar, so backslashes are not
                            // doubled even on MySql.
                            sql.Append(dateQuote + ToSqlChar(_value[1]) + dateQuote);
                            return sql.ToString();
                        }
                        else if (WELVINIAHelper.IsDateTime(_value[0]) && WELVINIAHelper.IsDateTime(_value[1]))
                        {
                            sql.Append(name + " between ");
                            sql.Append(dateQuote + ToSqlChar(_value[0]) + dateQuote);
                            sql.Append(" and ");
                            sql.Append(dateQuote + ToSqlChar(_value[1]) + dateQuote);
                            return sql.ToString();
                        }
                    }
                    else if (WELVINIAHelper.IsDateTime(_value[0]))
                    {
                        sql.Append(name + ">=");
                        sql.Append(dateQuote + ToSqlChar(_value[0]) + dateQuote);
                        return sql.ToString();
                    }
                    return null;
                #endregion
                case WELVINIADataType.String:
                    #region String
                    // Strings need no format check: any non-empty part is quoted and passed
                    // through the dialect-aware ToSqlChar.
                    if (_value.Length > 1 && _value[1] != "")
                    {
                        if (_value[0] == "" && !string.IsNullOrEmpty(_value[1]))
                        {
                            sql.Append(name + "<=");
                            sql.Append("'" + ToSqlChar(dbType, _value[1]) + "'");
                            return sql.ToString();
                        }
                        else if (!string.IsNullOrEmpty(_value[0]) && !string.IsNullOrEmpty(_value[1]))
                        {
                            sql.Append(name + " between ");
                            sql.Append("'" + ToSqlChar(dbType, _value[0]) + "'");
                            sql.Append(" and ");
                            sql.Append("'" + ToSqlChar(dbType, _value[1]) + "'");
                            return sql.ToString();
                        }
                    }
                    else if (!string.IsNullOrEmpty(_value[0]))
                    {
                        sql.Append(name + ">=");
                        sql.Append("'" + ToSqlChar(dbType, _value[0]) + "'");
                        return sql.ToString();
                    }
                    return null;
                #endregion
            }
            return null;
        }


        // Where in 查询
        public static string CreateWhereIn(WELVINIADbType dbType,WELVINIADataType dataType, string name, string[] list)
        {
            // Builds name in (v1,v2,...): numbers and dates that fail their check are skipped,
            // while strings are always kept and quoted, e.g. Number with {"1","3"} gives name in
            // (1,3).
            StringBuilder sql = new StringBuilder();
            // va records whether any value was written; it decides between trimming the trailing
            // comma and returning null instead of an empty name in ().
            bool va = false;
            sql.Append(name + " in (");
            // list is read directly, so a null list throws NullReferenceException.
            for (int i = 0; i < list.Length; i++)
            {
                switch (dataType)
                {
                    case WELVINIADataType.Number:
                        #region Number
                        {
                            if (WELVINIAHelper.IsNumeric(list[i]))
                            {
                                va = true;
                                sql.Append(list[i]);
                                sql.Append(",");
                            }
                            else
                            {
                                continue;
                            }
                        }
                        #endregion
                        break;
                    case WELVINIADataType.String:
                        #region String
                        va = true;
                        sql.Append("'");
                        sql.Append(ToSqlChar(dbType, list[i]));               
                        sql.Append("',");
                        #endregion
                        break;
                    case WELVINIADataType.Datetime:
                        #region DateTime
                        {
                            if (WELVINIAHelper.IsDateTime(list[i]))
                            {
                                va = true;

                                // Access date literals use #, other databases single quotes; dates
                                // skip the MySql backslash doubling.
                                if (dbType == WELVINIADbType.Access)
                                {
                                    sql.Append("#" + ToSqlChar(list[i]) + "#,");
                                }
                                else
                                {
                                    sql.Append("'" + ToSqlChar(list[i]) + "',");
                                }
                            }
                        }
                        #endregion
                        break;
                }
            }
            if (va)
            {
                // Removes the comma after the last value before the parenthesis is closed.
                sql.Length--;
                sql.Append(")");
                return sql.ToString();
            }
            return null;
        }

        // Where or and 查询 < <= > >= <> like =
        //and true  or false
        public static string CreateWhereCompare(WELVINIADbType dbType, WELVINIADataType dataType, bool and, string compare, string name, string[] list)
        {
            // Joins one comparison per accepted value with and or or. compare is inserted verbatim
            // with no spaces, so name "age", compare ">=", list {"18","30"} and and=false give
            // age>=18 or age>=30.
            StringBuilder sql = new StringBuilder();
            bool va = false;

            // Unlike CreateWhereIn, the result is not parenthesised, so an or chain combined with
            // other conditions needs its own brackets.
            for (int i = 0; i < list.Length; i++)
            {
                switch (dataType)
                {
                    case WELVINIADataType.Number:
                        #region Number
                        {
                            // Non-numeric entries are skipped without output, so they add no
                            // separator.
                            if (WELVINIAHelper.IsNumeric(list[i]))
                            {
                                va = true;
                                sql.Append(name);
                                sql.Append(compare);
                                sql.Append(list[i]);
                                if (and)
                                {
                                    sql.Append(" and ");
                                }
                                else
                                {
                                    sql.Append(" or ");
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        #endregion
                        break;
                    case WELVINIADataType.String:
                        #region String
                        {
                            va = true;
                            sql.Append(name);
                            sql.Append(compare);
                            sql.Append("'" + ToSqlChar(dbType, list[i]) + "'");
                            if (and)
                            {
                                sql.Append(" and ");
                            }
                            else
                            {
                                sql.Append(" or ");
                            }
                        }
                        #endregion
                        break;
                    case WELVINIADataType.Datetime:
                        #region DateTime
                        {

                            if (WELVINIAHelper.IsDateTime(list[i]))
                            {
                                va = true;
                                sql.Append(name);
                                sql.Append(compare);


                                // Access date literals use #, other databases single quotes.
                                if (dbType == WELVINIADbType.Access)
                                {
                                    sql.Append("#" + ToSqlChar(list[i]) + "#");
                                }
                                else
                                {
                                    sql.Append("'" + ToSqlChar(list[i]) + "'");
                                }

                                if (and)
                                {
                                    sql.Append(" and ");
                                }
                                else
                                {
                                    sql.Append(" or ");
                                }
                            }

                        }
                        #endregion
                        break;
                }
            }

            if (va)
            {
                if (and)
                {
                    // Strips the trailing separator: " and " is five characters and " or " is
                    // four.
                    sql.Length -= 5;
                }
                else
                {
                    sql.Length -= 4;
                }

                return sql.ToString();
            }
            return null;
        }

        //模糊查询
        public static string CreateWhereLike(WELVINIADbType dbType, bool and, string compare, string name, string[] list)
        {
            #region
            // compare picks where the wildcards go: "right" gives name like 'abc%' (starts with),
            // "left" gives '%abc' (ends with), and "all" or any other text gives '%abc%'.
            StringBuilder sql = new StringBuilder();
            bool va = false;
            for (int i = 0; i < list.Length; i++)
            {

                // Every item is appended, even an empty one, so null comes back only for an empty
                // list.
                va = true;
                sql.Append(name);
                sql.Append(" like ");
                switch (compare)
                {
                    case "all": sql.Append("'%" + ToSqlChar(dbType, list[i]) + "%'"); break;
                    case "left": sql.Append("'%" + ToSqlChar(dbType, list[i]) + "'"); break;
                    case "right": sql.Append("'" + ToSqlChar(dbType, list[i]) + "%'"); break;
                    default: sql.Append("'%" + ToSqlChar(dbType, list[i]) + "%'"); break;
                }

                if (and)
                {
                    sql.Append(" and ");
                }
                else
                {
                    sql.Append(" or ");
                }

            }
            if (va)
            {
                if (and)
                {
                    // Removes the final " and " (5 characters) or " or " (4) so the fragment ends
                    // on a pattern.
                    sql.Length -= 5;
                }
                else
                {
                    sql.Length -= 4;
                }
                return sql.ToString();
            }
            #endregion
            return null;
        }

    }
}
