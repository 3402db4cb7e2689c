/*
 * Builds the script class "query", whose methods run SQL against a table's data view. The unnamed
 * method creates a WELVINIAMethodQuery that holds an app, a database connection, a data view and a
 * Parameters dictionary. The table, map, dataMap, row and scalar methods get that object back
 * through TryGetRef, check its type and work on its state. Most of them build a statement with
 * WELVINIASql.Select, fill its placeholders through WELVINIATextFormat.Run with Parameters,
 * execute it on Db and return the result, turning exceptions into Database errors. Parameters
 * persists on the object, so values set by one call are seen by later ones.
 */
namespace WELVINIAClass
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using WELVINIA;
    using WELVINIADatabase;

    #region WELVINIAClassQuery

    /// <summary>
    /// Registry of the query methods, keyed by name; Type reports Method.
    /// </summary>
    public class WELVINIAClassQuery : XMLSIClass
    {
        public string Name
        {
            get { return "query"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        /// <summary>
        /// Initial capacity 25 covers the 24 methods the constructor registers.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(25);

        public WELVINIAClassQuery()
        {
            // Each method is stored under its Name, including the empty name of the constructor
            // form WELVINIAMethodQueryDefault. Two methods with the same Name would make
            // Dictionary.Add throw ArgumentException here.
            this.Add(new WELVINIAMethodQueryDataMap());
            this.Add(new WELVINIAMethodQueryDataPager());
            this.Add(new WELVINIAMethodQueryDataScalar());
            this.Add(new WELVINIAMethodQueryDataTable());
            this.Add(new WELVINIAMethodQueryDefault());
            this.Add(new WELVINIAMethodQueryDelete());
            this.Add(new WELVINIAMethodQueryGet());
            this.Add(new WELVINIAMethodQueryGetField());
            this.Add(new WELVINIAMethodQueryIdentity());
            this.Add(new WELVINIAMethodQueryInsert());
            this.Add(new WELVINIAMethodQueryMap());
            this.Add(new WELVINIAMethodQueryNew());
            this.Add(new WELVINIAMethodQueryNonQuery());
            this.Add(new WELVINIAMethodQueryPost());
            this.Add(new WELVINIAMethodQueryRemove());
            this.Add(new WELVINIAMethodQueryRow());
            this.Add(new WELVINIAMethodQueryScalar());
            this.Add(new WELVINIAMethodQuerySet());
            this.Add(new WELVINIAMethodQuerySetField());
            this.Add(new WELVINIAMethodQueryTable());
            this.Add(new WELVINIAMethodQueryUpdate());
            this.Add(new WELVINIAMethodQueryVerify());
            this.Add(new WELVINIAMethodQuerySetRow());
            this.Add(new WELVINIAMethodQueryGetRow());
        }

        private void Add(XMLSIMethod method)
        {
            // Parent is set before the method is stored, so a method whose Return gives back
            // Parent reports this class.
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown name; the lookup is case-sensitive
        /// because the dictionary uses the default string comparer.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod m;
            if (_Methods.TryGetValue(method, out m))
            {
                return m;
            }
            return null;
        }
    }

    #endregion



    #region WELVINIAMethodQuery

    /// <summary>
    /// State object carried between query calls: App converts names, Db executes SQL, DbView
    /// describes the table's fields, and Parameters holds the fields and values used to fill
    /// placeholders and build inserts. No constructor sets these; WELVINIAMethodQueryDefault fills
    /// App, Db and DbView.
    /// </summary>
    public class WELVINIAMethodQuery
    {
        public WELVINIADataView DbView;
        public XMLSIDb Db;
        public WELVINIAApp App;

        public string GetTableName()
        {
            // The table name as the app converts it, which is the same text stored in the "*table"
            // field.
            return App.ConvertName(DbView.Name);
        }

        public void SetField(WELVINIAField field)
        {
            // Overwrites any field already held under the same name.
            this.Parameters[field.Name] = field;
        }

        /// <summary>
        /// Prefers a field already in Parameters and otherwise falls back to the view's definition
        /// without adding it to Parameters.
        /// </summary>
        public WELVINIAField GetField(string name)
        {
            WELVINIAField f;
            if (Parameters.TryGetValue(name, out f))
            {
                return f;
            }

            return DbView.GetField(name);
        }

        /// <summary>
        /// A name already in Parameters only has its value replaced. Otherwise the view's field is
        /// marked AUTOFILL, given the value and added, which is what makes it part of a later
        /// Insert. Names the view doesn't return a field for are ignored without any error.
        /// </summary>
        public void SetValue(string name, object obj)
        {
            WELVINIAField f;
            if (this.Parameters.TryGetValue(name, out f))
            {
                f.Value = obj;
            }
            else
            {
                f = this.DbView.GetField(name);
                if (f != null)
                {
                    f.Extend |= WELVINIAFieldExtend.AUTOFILL;
                    f.Value = obj;
                    this.Parameters[f.Name] = f;
                }
            }
        }

        /// <summary>
        /// Applies the same rule as SetValue to each entry, using the key's ToString as the field
        /// name.
        /// </summary>
        public void SetRow(Hashtable row)
        {
            WELVINIAField f;
            foreach (DictionaryEntry e in row)
            {
                if (Parameters.TryGetValue(e.Key.ToString(), out f))
                {
                    f.Value = e.Value;
                }
                else
                {
                    f = this.DbView.GetField(e.Key.ToString());
                    if (f != null)
                    {
                        f.Extend |= WELVINIAFieldExtend.AUTOFILL;
                        f.Value = e.Value;
                        this.Parameters[f.Name] = f;
                    }
                }
            }
        }

        /// <summary>
        /// Copies every parameter, so the "*table" and "*identity" fields added at creation appear
        /// in the row too.
        /// </summary>
        public Hashtable GetRow()
        {
            Hashtable h = new Hashtable();
            foreach (KeyValuePair<string, WELVINIAField> pair in Parameters)
            {
                h[pair.Key] = pair.Value.Value;
            }
            return h;
        }

        /// <summary>
        /// Unlike GetField there is no fallback to the view: a name not in Parameters gives null.
        /// </summary>
        public object GetValue(string name)
        {
            WELVINIAField f;
            if (Parameters.TryGetValue(name, out f))
            {
                return f.Value;
            }
            return null;
        }

        /// <summary>
        /// Converts the bool from Dictionary.Remove, giving 1 when the name was present and 0
        /// otherwise.
        /// </summary>
        public int Remove(string name)
        {
            return Convert.ToInt32(Parameters.Remove(name));
        }

        /// <summary>
        /// DataMap, DataScalar and DataTable share one pattern: WELVINIATextFormat turns the
        /// placeholders in sql into text for the database type using Parameters, then Db runs the
        /// result. DataTable keeps only the first table of the data set.
        /// </summary>
        public Hashtable DataMap(string sql)
        {
            WELVINIATextFormat sf = new WELVINIATextFormat(sql);
            sql = sf.ToSql(this.Db.DbType, this.Parameters);
            return Db.DataMap(sql);
        }

        public object DataScalar(string sql)
        {
            WELVINIATextFormat sf = new WELVINIATextFormat(sql);
            sql = sf.ToSql(this.Db.DbType, this.Parameters);
            return Db.ExecuteScalar(sql);
        }

        public DataTable DataTable(string sql)
        {
            WELVINIATextFormat sf = new WELVINIATextFormat(sql);
            sql = sf.ToSql(this.Db.DbType, this.Parameters);
            return Db.DataSet(sql).Tables[0];
        }

        public void Insert()
        {
            this.Insert(false);
        }

        /// <summary>
        /// Builds "insert into T([a],[b]) values(x,y);" from the AUTOFILL fields only, in
        /// Parameters enumeration order, taking each value from GetDbValue for the database type. A
        /// field whose Verify reports an error throws an Exception of "key:value" before anything
        /// is executed.
        /// </summary>
        public object Insert(bool returnIdentity)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            sb.Append("insert into " + this.App.ConvertName(DbView.Name) + "(");
            foreach (KeyValuePair<string, WELVINIAField> pair in this.Parameters)
            {
                if ((pair.Value.Extend & WELVINIAFieldExtend.AUTOFILL) == WELVINIAFieldExtend.AUTOFILL)
                {
                    sbKey.Append("[" + pair.Key + "],");

                    string v = Convert.ToString(pair.Value.Value);
                    if (pair.Value.Verify() == WELVINIAErrorType.None)
                    {
                        sbValue.AppendFormat("{0},", pair.Value.GetDbValue(this.Db.DbType));
                    }
                    else
                    {
                        throw new Exception(pair.Key + ":" + pair.Value.Value);
                    }
                }
            }
            // Drops the trailing commas. With no AUTOFILL field both builders are empty, and
            // setting Length to -1 throws ArgumentOutOfRangeException.
            sbKey.Length = sbKey.Length - 1;
            sbValue.Length = sbValue.Length - 1;

            sb.Append(sbKey);
            sb.Append(") values(");
            sb.Append(sbValue);
            sb.Append(");");

            // ExecuteInsert is used when the caller wants the identity back; otherwise the
            // ExecuteNonQuery result is returned, which Insert() discards.
            if (returnIdentity)
            {
                return Db.ExecuteInsert(sb.ToString());
            }
            return Db.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// Keyed by field name; entries stay for the life of the query object unless Remove drops
        /// them.
        /// </summary>
        public Dictionary<string, WELVINIAField> Parameters = new Dictionary<string, WELVINIAField>();
    }

    #endregion



    #region WELVINIAMethodQueryDefault

    /// <summary>
    /// The unnamed method is the constructor form of "query". It takes a table name plus an
    /// optional app and connection, and returns a new WELVINIAMethodQuery bound to that table's data
    /// view.
    /// </summary>
    public class WELVINIAMethodQueryDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            get { return new string[] { "table", "*app", "*connect" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Argument 0 names the table; arguments 1 (app) and 2 (connection) are optional.
            string table;
            if (!node.TryGetAttribute(shell, 0, out table))
            {
                return WELVINIAReturn.Error;
            }

            WELVINIAMethodQuery method = new WELVINIAMethodQuery();

            if (node.ContainsAttribute(1))
            {
                string name;
                if (!node.TryGetAttribute(shell, 1, out name))
                {
                    return WELVINIAReturn.Error;
                }
                // With an app name the app is looked up through the location; without one the
                // environment's current app is used.
                method.App = shell.Environ.Location.GetApp(name);
            }
            else
            {
                method.App = shell.Environ.GetApp();
            }

            // dbName keeps "default" when no connection is given, and that name is still used
            // below for the view lookup and the error text.
            string dbName = "default";
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out dbName))
                {
                    return WELVINIAReturn.Error;
                }
                method.Db = shell.Environ.Location.GetDb(dbName);
            }
            else
            {
                method.Db = shell.Environ.Location.GetDb();
            }

            // A missing connection or view ends the call with a Database error naming what wasn't
            // found, e.g. "default.orders" for table orders on the default connection.
            if (method.Db == null)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, dbName);
            }

            method.DbView = method.App.GetDataView(dbName, table);

            if (method.DbView == null)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, dbName + "." + table);
            }

            // The two GLOBAL fields go into Parameters, so every later placeholder fill can use
            // them and GetRow returns them. They are not AUTOFILL, so Insert skips them.
            WELVINIAField tablenameField = new WELVINIAField();
            tablenameField.Name = "*table";
            tablenameField.Value = method.App.ConvertName(method.DbView.Name);
            tablenameField.Extend = WELVINIAFieldExtend.GLOBAL;
            method.SetField(tablenameField);

            WELVINIAField identityField = new WELVINIAField();
            identityField.Name = "*identity";
            identityField.Value = method.DbView.Identity;
            identityField.Extend = WELVINIAFieldExtend.GLOBAL;
            method.SetField(identityField);

            // The script receives the query object itself, and later method calls on it retrieve
            // that object through TryGetRef.
            node.SetReturnValue(shell, method);

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryTable

    public class WELVINIAMethodQueryTable : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        private XMLSIClass _Return;
        /// <summary>
        /// Resolved on first access and cached in _Return afterwards.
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

        public string Name
        {
            get { return "table"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "columns", "*where", "*order", "*top" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // The object the method is called on must be a WELVINIAMethodQuery; anything else ends
            // the call with a Type error.
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }

            if (!(obj is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery method = obj as WELVINIAMethodQuery;

            // Columns are required; where and order default to empty text when absent.
            string columns;
            if (!node.TryGetAttribute(shell, 0, out columns))
            {
                return WELVINIAReturn.Error;
            }

            string wheresql;
            if (node.ContainsAttribute(1))
            {
                if (!node.TryGetAttribute(shell, 1, out wheresql))
                {
                    return WELVINIAReturn.Error;
                }
            }
            else
            {
                wheresql = "";
            }

            string ordersql;
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out ordersql))
                {
                    return WELVINIAReturn.Error;
                }
                // When an order is given with a non-empty where, "{?}" is appended to the where
                // text before WELVINIASql.Select builds the statement. The same step appears in map
                // and scalar.
                if (!string.IsNullOrEmpty(wheresql))
                {
                    wheresql += "{?}";
                }
            }
            else
            {
                ordersql = "";
            }

            // topCount stays empty when argument 3 is absent and is passed to Select as text.
            string topCount = "";
            if (node.ContainsAttribute(3))
            {
                if (!node.TryGetAttribute(shell, 3, out topCount))
                {
                    return WELVINIAReturn.Error;
                }
            }

            // Select runs outside the try, so an exception while building the statement is not
            // turned into a Database error here.
            string sql = WELVINIASql.Select(method.Db.DbType, method.GetTableName(), columns, wheresql, ordersql, topCount);
            WELVINIATextFormat format = new WELVINIATextFormat(sql);

            try
            {
                string result;
                // Placeholders are filled at run time from the shell, node and parameters. The
                // query runs only if Run reports Normal; any other result is passed back.
                WELVINIAReturn ret = format.Run(shell, node, method.Db.DbType, method.Parameters, out result);
                if (ret == WELVINIAReturn.Continue)
                {
                    // Only the first table of the returned data set becomes the result.
                    node.SetReturnValue(shell, method.Db.DataSet(result).Tables[0]);
                }
                else
                {
                    return ret;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from placeholder filling or execution become a Database error that
                // carries the exception message.
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryMap

    public class WELVINIAMethodQueryMap : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        private XMLSIClass _Return;
        public XMLSIClass Return
        {
            get
            {
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("map") as XMLSIClass;
                }
                return _Return;
            }
        }

        public string Name
        {
            get { return "map"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "columns", "*where", "*order" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }

            if (!(obj is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery method = obj as WELVINIAMethodQuery;

            string columns;
            if (!node.TryGetAttribute(shell, 0, out columns))
            {
                return WELVINIAReturn.Error;
            }

            string wheresql;
            if (node.ContainsAttribute(1))
            {
                if (!node.TryGetAttribute(shell, 1, out wheresql))
                {
                    return WELVINIAReturn.Error;
                }
            }
            else
            {
                wheresql = "";
            }

            string ordersql;
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out ordersql))
                {
                    return WELVINIAReturn.Error;
                }
                if (!string.IsNullOrEmpty(wheresql))
                {
                    wheresql += "{?}";
                }
            }
            else
            {
                ordersql = "";
            }

            // Built the same way as in table, but with "1" always passed as the top count; the
            // Hashtable from Db.DataMap becomes the result.
            string sql = WELVINIASql.Select(method.Db.DbType, method.GetTableName(), columns, wheresql, ordersql, "1");
            WELVINIATextFormat format = new WELVINIATextFormat(sql);

            try
            {
                string result;
                WELVINIAReturn ret = format.Run(shell, node, method.Db.DbType, method.Parameters, out result);
                if (ret == WELVINIAReturn.Continue)
                {
                    node.SetReturnValue(shell, method.Db.DataMap(result));
                }
                else
                {
                    return ret;
                }
            }
            catch (Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryDataMap

    public class WELVINIAMethodQueryDataMap : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        private XMLSIClass _Return;
        public XMLSIClass Return
        {
            get
            {
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("map") as XMLSIClass;
                }
                return _Return;
            }
        }

        public string Name
        {
            get { return "dataMap"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "sql" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }

            if (!(obj is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery method = obj as WELVINIAMethodQuery;

            string sql;
            if (!node.TryGetAttribute(shell, 0, out sql))
            {
                return WELVINIAReturn.Error;
            }

            // Unlike table and map, the caller's sql is used as written, with only its
            // placeholders filled; Run writes the filled text back into sql.
            WELVINIATextFormat format = new WELVINIATextFormat(sql);

            try
            {
                WELVINIAReturn ret = format.Run(shell, node, method.Db.DbType, method.Parameters, out sql);
                if (ret == WELVINIAReturn.Continue)
                {
                    node.SetReturnValue(shell, method.Db.DataMap(sql));
                }
                else
                {
                    return ret;
                }
            }
            catch (Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryRow

    public class WELVINIAMethodQueryRow : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        private XMLSIClass _Return;
        public XMLSIClass Return
        {
            get
            {
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("map") as XMLSIClass;
                }
                return _Return;
            }
        }

        public string Name
        {
            get { return "row"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value", "*columns" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }

            if (!(obj is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery method = obj as WELVINIAMethodQuery;

            object val;
            if (!node.TryGetAttribute(shell, 0, out val))
            {
                return WELVINIAReturn.Error;
            }

            // Writes the identity value through SetValue. If the identity field wasn't in
            // Parameters yet, it is added with AUTOFILL set and stays on the object, so a later
            // Insert includes it.
            method.SetValue(method.DbView.Identity, val);

            // Columns default to "*" when argument 1 is absent.
            string columns = "*";
            if (node.ContainsAttribute(1))
            {
                if (!node.TryGetAttribute(shell, 1, out columns))
                {
                    return WELVINIAReturn.Error;
                }
            }

            WELVINIAField field;
            // The lookup fails only when SetValue found no identity field in the view; the error
            // then names the identity column.
            if (!method.Parameters.TryGetValue(method.DbView.Identity, out field))
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, method.DbView.Identity);
            }

            try
            {
                // The where text is built directly as identity=value from GetDbValue and is not
                // passed through WELVINIATextFormat. For example, identity id and value 5 give
                // "id=" followed by 5 as formatted for the database type, with "1" as the top
                // count.
                string sql = WELVINIASql.Select(method.Db.DbType, method.GetTableName(), columns, method.DbView.Identity + "=" + field.GetDbValue(method.Db.DbType), "", "1");
                node.SetReturnValue(shell, method.Db.DataMap(sql));
            }
            catch (Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryScalar

    public class WELVINIAMethodQueryScalar : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            // Reports WELVINIAScript.Var as the result class.
            get { return WELVINIAScript.Var; }
        }

        public string Name
        {
            get { return "scalar"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "columns", "*where", "*order" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }

            if (!(obj is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            WELVINIAMethodQuery method = obj as WELVINIAMethodQuery;

            string columns;
            if (!node.TryGetAttribute(shell, 0, out columns))
            {
                return WELVINIAReturn.Error;
            }

            string wheresql;
            if (node.ContainsAttribute(1))
            {
                if (!node.TryGetAttribute(shell, 1, out wheresql))
                {
                    return WELVINIAReturn.Error;
                }
            }
            else
            {
                wheresql = "";
            }

            string ordersql;
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out ordersql))
                {
                    return WELVINIAReturn.Error;
                }
                if (!string.IsNullOrEmpty(wheresql))
                {
                    wheresql += "{?}";
                }
            }
            else
            {
                ordersql = "";
            }

            // Built the same way as in map, with top count "1"; the value from ExecuteScalar is
            // returned as the result without any conversion.
            string sql = WELVINIASql.Select(method.Db.DbType, method.GetTableName(), columns, wheresql, ordersql, "1");
            WELVINIATextFormat format = new WELVINIATextFormat(sql);

            try
            {
                WELVINIAReturn ret = format.Run(shell, node, method.Db.DbType, method.Parameters, out sql);
                if (ret == WELVINIAReturn.Continue)
                {
                    node.SetReturnValue(shell, method.Db.ExecuteScalar(sql));
                }
                else
                {
                    return ret;
                }
            }
            catch (Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    #endregion
}
