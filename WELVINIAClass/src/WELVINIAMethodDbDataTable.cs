/*
 * Runs an SQL query through the receiver's database object and returns the first table of the
 * result. The receiver must be a WELVINIAMethodDb value, such as the one the db constructor
 * returns. The sql text is first rewritten by WELVINIATextFormat using that object's fields, and
 * only then executed.
 */
using System;
using System.Data;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// 結構
    /// key: $ref
    /// </summary>
    public class WELVINIAMethodDbDataTable : XMLSIMethod
    {
        private XMLSIClass _Parent;
        private XMLSIClass _Return;
        public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
        /// <summary>
        /// The datatable class is looked up on first use and cached in _Return for later calls.
        /// </summary>
        public XMLSIClass Return { get { if (this._Return == null) this._Return = WELVINIAScript.GetClass("datatable"); return this._Return; } }
        public string Name { get { return "dataTable"; } }
        public string[] Parameters { get { return new string[] { "sql" }; } }
        /// <summary>
        /// 執行
        /// </summary>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //建立
            object obj;
            if (!node.TryGetRef(shell, out obj)) return WELVINIAReturn.Error;
            // A receiver of any other type, for example a datetime value, is rejected as a Type
            // error before the sql argument is read.
            if (!(obj is WELVINIAMethodDb)) return shell.ThrowRef(node, WELVINIAErrorType.Type);
            //SQL語法
            string sql;
            if (!node.TryGetAttribute(shell, 0, out sql)) return WELVINIAReturn.Error;

            //DataSet
            WELVINIAMethodDb db = (WELVINIAMethodDb)obj;

            //參數
            WELVINIATextFormat fText = new WELVINIATextFormat(sql);

            // The SQL is rewritten by WELVINIATextFormat from the connection's DbType and fields. Any
            // result other than Normal is passed back unchanged.
            WELVINIAReturn fReturn = fText.Run(shell, node, db.Db.DbType, db.Parameters, out sql);
            if (fReturn != WELVINIAReturn.Continue) return fReturn;

            try
            {
                // Only Tables[0] is returned, and any further tables are dropped. If the result
                // holds no table, the indexing throws inside this try.
                node.SetReturnValue(shell, db.Db.DataSet(sql).Tables[0]);
            }
            catch (Exception ex)
            {
                // Each exception, whether from the query or from the indexing, becomes a Database
                // error whose text is the exception message.
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }
}
