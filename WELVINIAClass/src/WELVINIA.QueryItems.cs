/*
 * Script methods of the query class that read and edit a WELVINIAMethodQuery's parameter set and
 * write rows of its data view. Each class supplies Name, the argument names in Parameters and the
 * Return class. The shared Execute resolves the node's reference to the query, rejects other
 * objects with a Type error and passes the query to Run; any exception thrown there becomes a
 * Database error carrying its message. SQL is built as text with {*name} placeholders, and
 * WELVINIATextFormat fills them from the parameters for the database's DbType before
 * Db.ExecuteNonQuery runs it. WhereIdentity and Update are shared by update, delete and post.
 */
namespace WELVINIAClass
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using WELVINIA;

    #region WELVINIAMethodQueryItem

    /// <summary>
    /// The query methods that work on the parameter set of a WELVINIAMethodQuery (get, set,
    /// getField, setField, remove, new) and the ones that write its row (insert, identity,
    /// update, delete, post, nonQuery). Each reads the query from its reference and hands it to Run.
    /// </summary>
    public abstract class WELVINIAMethodQueryItem : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public virtual XMLSIClass Return
        {
            // The default result class is Var; subclasses narrow it to Null, Number or field.
            get { return WELVINIAScript.Var; }
        }

        public abstract string Name { get; }

        public virtual string[] Parameters
        {
            // null means the method takes no arguments.
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            // When TryGetRef fails, the call ends with Error, and no further error is raised here.
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }

            if (!(obj is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            try
            {
                // The catch also covers exceptions thrown by WhereIdentity and Update, so a
                // missing identity surfaces as a Database error with the message "*identity".
                return Run(shell, node, (WELVINIAMethodQuery)obj);
            }
            catch (Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, ex.Message);
            }
        }

        /// <summary>
        /// Run gets a query already checked for type and runs inside Execute's try block.
        /// </summary>
        protected abstract WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method);

        /// <summary>
        /// "where [identity]={*identity column}": the identity value is the parameter named after
        /// the identity column.
        /// </summary>
        protected static string WhereIdentity(WELVINIAMethodQuery method)
        {
            // Throws when the view has no identity column or the parameter of that name has no
            // value. Example: identity "id" gives " where [id]={*id}"; the leading space lets it
            // follow the table name.
            string identity = method.DbView.Identity;
            if (string.IsNullOrEmpty(identity) || method.GetValue(identity) == null)
            {
                throw new Exception("*identity");
            }
            return " where [" + identity + "]={*" + identity + "}";
        }

        /// <summary>
        /// Updates the AUTOFILL parameters, all but the identity column, of the row with the
        /// parameter's identity value.
        /// </summary>
        protected static int Update(WELVINIAMethodQuery method)
        {
            // WhereIdentity runs first, so a missing identity fails before any field is checked.
            string where = WhereIdentity(method);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, WELVINIAField> pair in method.Parameters)
            {
                // Only AUTOFILL parameters other than the identity column enter the set list; each
                // is verified, and the first failure throws "name:value" before any SQL runs.
                if ((pair.Value.Extend & WELVINIAFieldExtend.AUTOFILL) == WELVINIAFieldExtend.AUTOFILL && pair.Key != method.DbView.Identity)
                {
                    if (pair.Value.Verify() != WELVINIAErrorType.None)
                    {
                        throw new Exception(pair.Key + ":" + pair.Value.Value);
                    }
                    sb.Append(sb.Length == 0 ? "" : ",");
                    // With AUTOFILL name and age and identity id this yields "update <table> set
                    // [name]={*name},[age]={*age} where [id]={*id}"; a comma goes before every
                    // item but the first.
                    sb.Append("[" + pair.Key + "]={*" + pair.Key + "}");
                }
            }
            // Returns the row count that ExecuteNonQuery reports.
            return method.Db.ExecuteNonQuery(new WELVINIATextFormat("update " + method.GetTableName() + " set " + sb + where).ToSql(method.Db.DbType, method.Parameters));
        }
    }

    #endregion

    #region WELVINIAMethodQueryGet

    /// <summary>
    /// query.get: the value of a parameter, or null.
    /// </summary>
    public class WELVINIAMethodQueryGet : WELVINIAMethodQueryItem
    {
        public override string Name
        {
            get { return "get"; }
        }

        public override string[] Parameters
        {
            get { return new string[] { "name" }; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            string name;
            // Argument 0 is the parameter name; if it cannot be read, the call ends with Error, as
            // in the other Run methods.
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            node.SetReturnValue(shell, method.GetValue(name));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQuerySet

    /// <summary>
    /// query.set: sets a parameter or a field of the data view (SetValue).
    /// </summary>
    public class WELVINIAMethodQuerySet : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public override string Name
        {
            get { return "set"; }
        }

        public override string[] Parameters
        {
            get { return new string[] { "name", "value" }; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            object value;
            // The value is read as a plain object, so any type reaches SetValue.
            if (!node.TryGetAttribute(shell, 1, out value))
            {
                return WELVINIAReturn.Error;
            }
            method.SetValue(name, value);
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryGetField

    /// <summary>
    /// query.getField: the parameter's field, else the data view's field, or null.
    /// </summary>
    public class WELVINIAMethodQueryGetField : WELVINIAMethodQueryItem
    {
        private XMLSIClass _Return;

        public override XMLSIClass Return
        {
            get
            {
                // The field class is looked up on first use and cached.
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("field");
                }
                return _Return;
            }
        }

        public override string Name
        {
            get { return "getField"; }
        }

        public override string[] Parameters
        {
            get { return new string[] { "name" }; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            node.SetReturnValue(shell, method.GetField(name));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQuerySetField

    /// <summary>
    /// query.setField: stores a field made by the field class as a parameter.
    /// </summary>
    public class WELVINIAMethodQuerySetField : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public override string Name
        {
            get { return "setField"; }
        }

        public override string[] Parameters
        {
            get { return new string[] { "field" }; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            object value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }
            // Only a WELVINIAField is accepted; any other value is a Type error on argument 0.
            if (!(value is WELVINIAField))
            {
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
            }
            method.SetField((WELVINIAField)value);
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryRemove

    /// <summary>
    /// query.remove: removes a parameter, 1 when it was there, else 0.
    /// </summary>
    public class WELVINIAMethodQueryRemove : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Number; }
        }

        public override string Name
        {
            get { return "remove"; }
        }

        public override string[] Parameters
        {
            get { return new string[] { "name" }; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            // Remove's result goes to the script unchanged.
            node.SetReturnValue(shell, method.Remove(name));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryNew

    /// <summary>
    /// query.new: drops every parameter but the GLOBAL "*table" and "*identity", for the next row.
    /// </summary>
    public class WELVINIAMethodQueryNew : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public override string Name
        {
            get { return "new"; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            // Names are gathered first and removed in a second pass, so Parameters is not changed
            // while it is being enumerated; only GLOBAL parameters remain.
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, WELVINIAField> pair in method.Parameters)
            {
                if ((pair.Value.Extend & WELVINIAFieldExtend.GLOBAL) != WELVINIAFieldExtend.GLOBAL)
                {
                    names.Add(pair.Key);
                }
            }
            foreach (string name in names)
            {
                method.Remove(name);
            }
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryInsert

    /// <summary>
    /// query.insert: inserts the AUTOFILL parameters as a row, returns the rows affected.
    /// </summary>
    public class WELVINIAMethodQueryInsert : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Number; }
        }

        public override string Name
        {
            get { return "insert"; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            // false selects the row-count result; identity and post pass true instead.
            node.SetReturnValue(shell, method.Insert(false));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryIdentity

    /// <summary>
    /// query.identity: inserts like insert and returns the new row's identity.
    /// </summary>
    public class WELVINIAMethodQueryIdentity : WELVINIAMethodQueryItem
    {
        public override string Name
        {
            get { return "identity"; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            // Return stays Var, not Number, since the value comes back as Insert(true) gives it.
            node.SetReturnValue(shell, method.Insert(true));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryUpdate

    /// <summary>
    /// query.update: writes the AUTOFILL parameters into the row with the identity parameter's
    /// value, returns the rows affected.
    /// </summary>
    public class WELVINIAMethodQueryUpdate : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Number; }
        }

        public override string Name
        {
            get { return "update"; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            // The result is Update's row count.
            node.SetReturnValue(shell, Update(method));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryDelete

    /// <summary>
    /// query.delete: deletes the row with the identity parameter's value, returns the rows affected.
    /// </summary>
    public class WELVINIAMethodQueryDelete : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Number; }
        }

        public override string Name
        {
            get { return "delete"; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            // WhereIdentity throws when no identity value is set, so this statement is only built
            // with the identity where clause.
            string sql = new WELVINIATextFormat("delete from " + method.GetTableName() + WhereIdentity(method)).ToSql(method.Db.DbType, method.Parameters);
            node.SetReturnValue(shell, method.Db.ExecuteNonQuery(sql));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryPost

    /// <summary>
    /// query.post: updates the row when the identity parameter has a value, else inserts it;
    /// returns the row's identity.
    /// </summary>
    public class WELVINIAMethodQueryPost : WELVINIAMethodQueryItem
    {
        public override string Name
        {
            get { return "post"; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            // An empty string counts as no identity, like null: identity "" inserts and returns
            // the new identity, while identity 5 updates that row and returns 5 as read.
            object identity = string.IsNullOrEmpty(method.DbView.Identity) ? null : method.GetValue(method.DbView.Identity);
            if (identity == null || Convert.ToString(identity) == "")
            {
                identity = method.Insert(true);
            }
            else
            {
                // Update's row count is discarded, and the existing identity is returned instead.
                Update(method);
            }
            node.SetReturnValue(shell, identity);
            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodQueryNonQuery

    /// <summary>
    /// query.nonQuery: runs sql text with the parameters filled in, returns the rows affected.
    /// </summary>
    public class WELVINIAMethodQueryNonQuery : WELVINIAMethodQueryItem
    {
        public override XMLSIClass Return
        {
            get { return WELVINIAScript.Number; }
        }

        public override string Name
        {
            get { return "nonQuery"; }
        }

        public override string[] Parameters
        {
            get { return new string[] { "sql" }; }
        }

        protected override WELVINIAReturn Run(WELVINIAShell shell, WELVINIANode node, WELVINIAMethodQuery method)
        {
            string sql;
            if (!node.TryGetAttribute(shell, 0, out sql))
            {
                return WELVINIAReturn.Error;
            }
            // The script's sql text is formatted against the parameters with the shell, and any
            // result other than Continue is passed back as is; on success sql is replaced by the
            // formatted text.
            WELVINIAReturn ret = new WELVINIATextFormat(sql).Run(shell, node, method.Db.DbType, method.Parameters, out sql);
            if (ret != WELVINIAReturn.Continue)
            {
                return ret;
            }
            // The result is the affected row count from ExecuteNonQuery.
            node.SetReturnValue(shell, method.Db.ExecuteNonQuery(sql));
            return WELVINIAReturn.Continue;
        }
    }

    #endregion
}
