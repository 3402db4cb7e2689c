/*
 * Exposes database and field operations to the WELVINIA script engine as XMLSIMethod
 * implementations. The Db methods act on a script object: Execute first resolves the node's
 * reference with TryGetRef and requires a WELVINIAMethodDb, then reads its positional attributes.
 * The query methods pass their SQL text through WELVINIATextFormat.Run, which uses the
 * connection's DbType and the object's Parameters to build the final statement. They then run it
 * on method.Db and turn any exception into a Database script error. The get/set pairs read and
 * write WELVINIAField entries held by the Db object, and the Field methods read, change or verify
 * one WELVINIAField through a property name chosen at run time.
 */
using System;
using System.Data;
using WELVINIA;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WELVINIADatabase;

namespace WELVINIAClass
{
    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbDataScalar : XMLSIMethod
    {
        /// <summary>
        /// Owning script class, set and read only through Parent; Execute never reads it.
        /// </summary>
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        /// <summary>
        /// The scalar is passed through untyped, so the result is declared as the Var class.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Var;
            }
        }
        public string Name
        {
            get
            {
                return "dataScalar";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "sql" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            // The target object comes from the node's reference, not from an attribute. If it
            // cannot be resolved the call answers Error before the SQL attribute is read.
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            // Any object other than WELVINIAMethodDb is rejected as InvalidMethod, so the cast below
            // cannot fail.
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAMethodDb method = (WELVINIAMethodDb)o;
            string data;
            if (!node.TryGetAttribute(shell, 0, out data))
                return WELVINIAReturn.Error;
            // WELVINIATextFormat writes the expanded statement back into data, using the Db's
            // DbType and the object's Parameters. Any result other than Continue is returned
            // unchanged, and no query runs.
            WELVINIATextFormat format = new WELVINIATextFormat(data);
            WELVINIAReturn r = format.Run(shell, node, method.Db.DbType, method.Parameters, out data);
            if (r != WELVINIAReturn.Continue)
                return r;
            try
            {
                // ExecuteScalar's result becomes the node's return value as it is. A thrown
                // exception becomes a Database script error carrying its message.
                node.SetReturnValue(shell, method.Db.ExecuteScalar(data));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbDataMap : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        /// <summary>
        /// Cache for the "map" class, so the lookup by name runs on the first read of Return rather
        /// than on every read.
        /// </summary>
        private XMLSIClass _Return = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                // While GetClass keeps returning null, every read of Return repeats the lookup.
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("map");
                return this._Return;
            }
        }
        public string Name
        {
            get
            {
                return "dataMap";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "sql" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            // The same reference test opens every Db method: any object other than a
            // WELVINIAMethodDb is reported through shell.ThrowRef with the Type error kind.
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAMethodDb method = (WELVINIAMethodDb)o;
            string data;
            if (!node.TryGetAttribute(shell, 0, out data))
                return WELVINIAReturn.Error;
            WELVINIATextFormat format = new WELVINIATextFormat(data);
            WELVINIAReturn r = format.Run(shell, node, method.Db.DbType, method.Parameters, out data);
            if (r != WELVINIAReturn.Continue)
                return r;
            try
            {
                // The DataMap result becomes the return value, which Return declares as the "map"
                // class.
                node.SetReturnValue(shell, method.Db.DataMap(data));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbNonQuery : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Number;
            }
        }
        public string Name
        {
            get
            {
                return "nonQuery";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "sql" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAMethodDb method = (WELVINIAMethodDb)o;
            string data;
            if (!node.TryGetAttribute(shell, 0, out data))
                return WELVINIAReturn.Error;
            WELVINIATextFormat format = new WELVINIATextFormat(data);
            WELVINIAReturn r = format.Run(shell, node, method.Db.DbType, method.Parameters, out data);
            if (r != WELVINIAReturn.Continue)
                return r;
            try
            {
                // ExecuteNonQuery's result is handed to the script as declared by Return, the
                // Number class. An exception becomes a Database error and no return value is set.
                node.SetReturnValue(shell, method.Db.ExecuteNonQuery(data));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbTransaction : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Number;
            }
        }
        public string Name
        {
            get
            {
                return "transaction";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "sql" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAMethodDb method = (WELVINIAMethodDb)o;
            string data;
            if (!node.TryGetAttribute(shell, 0, out data))
                return WELVINIAReturn.Error;
            WELVINIATextFormat format = new WELVINIATextFormat(data);
            WELVINIAReturn r = format.Run(shell, node, method.Db.DbType, method.Parameters, out data);
            if (r != WELVINIAReturn.Continue)
                return r;
            try
            {
                // Convert.ToInt32 turns the transaction result into a Number; a bool true, for
                // example, becomes 1. A conversion failure is inside the try block and so also
                // becomes a Database error.
                node.SetReturnValue(shell, Convert.ToInt32(method.Db.ExecuteTransaction(data)));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbGet : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Var;
            }
        }
        public string Name
        {
            get
            {
                return "get";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "name" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            string name;
            // The name is read only after the reference has passed the type test.
            if (!node.TryGetAttribute(shell, 0, out name))
                return WELVINIAReturn.Error;
            WELVINIAMethodDb method = o as WELVINIAMethodDb;
            // GetField looks the field up by name. An unknown name gives the script null rather
            // than an error.
            WELVINIAField field = method.GetField(name);
            if (field != null)
                node.SetReturnValue(shell, field.Value);
            else
                node.SetReturnValue(shell, null);
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbSet : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }
        public string Name
        {
            get
            {
                return "set";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "name" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAMethodDb method = o as WELVINIAMethodDb;
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
                return WELVINIAReturn.Error;
            object value;
            // The new value is read from position 1, after the name at position 0.
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;
            WELVINIAField field = method.GetField(name);
            // An unknown name is ignored: no field is created and no error is raised.
            if (field != null)
                field.Value = value;
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbGetField : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        /// <summary>
        /// Cache for the "field" class, filled on the first read of Return, as in dataMap.
        /// </summary>
        private XMLSIClass _Return = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("field");
                return this._Return;
            }
        }
        public string Name
        {
            get
            {
                return "getField";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "name" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
                return WELVINIAReturn.Error;
            WELVINIAMethodDb method = o as WELVINIAMethodDb;
            // Returns the WELVINIAField object itself, or null for an unknown name, with no error
            // raised.
            node.SetReturnValue(shell, method.GetField(name));
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbSetField : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }
        public string Name
        {
            get
            {
                return "setField";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "name" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAMethodDb method = o as WELVINIAMethodDb;
            object value;
            // Attribute 0 must hold a whole field object, such as the one getField returns, rather
            // than a name.
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;
            // Only an WELVINIAField is accepted. Any other value is an InvalidMethod error and nothing
            // is changed.
            if (value is WELVINIAField)
                method.SetField((WELVINIAField)value);
            else
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
            return WELVINIAReturn.Continue;
        }
    }


    ///<summary>
    ///Database
    ///</summary>
    public class WELVINIAMethodDbSelect : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        /// <summary>
        /// Cache for the "datatable" class, filled on the first read of Return.
        /// </summary>
        private XMLSIClass _Return = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("datatable");
                return this._Return;
            }
        }
        public string Name
        {
            get
            {
                // Scripts call this method by the name "dataPager".
                return "dataPager";
            }
        }
        public string[] Parameters
        {
            get
            {
                // Seven positional attributes: the first six are required, and countVar at
                // position 6 is optional.
                return new string[] { "table", "columns", "where", "order", "size", "page", "countVar" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o objeto
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAMethodDb))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            //Recuperando o conteudo do atributo 1.
            string table;
            if (!node.TryGetAttribute(shell, 0, out table))
                return WELVINIAReturn.Error;
            //Recuperando o conteudo do atributo 2.
            string columns;
            if (!node.TryGetAttribute(shell, 1, out columns))
                return WELVINIAReturn.Error;
            //Recuperando o conteudo do atributo 3.
            string where;
            if (!node.TryGetAttribute(shell, 2, out where))
                return WELVINIAReturn.Error;
            //Recuperando o conteudo do atributo 4.
            string order;
            if (!node.TryGetAttribute(shell, 3, out order))
                return WELVINIAReturn.Error;
            //Recuperando o conteudo do atributo 5.
            int size;
            // size and page are read as ints and passed, together with the total count, to
            // WELVINIASql.Pager.
            if (!node.TryGetAttribute(shell, 4, out size))
                return WELVINIAReturn.Error;
            //Recuperando o conteudo do atributo 6.
            int page;
            if (!node.TryGetAttribute(shell, 5, out page))
                return WELVINIAReturn.Error;
            //Recuperando o conteudo do atributo 7.
            string countVar = "count";
            // When countVar is absent, the total is stored in a script variable named "count".
            // When it is present but cannot be read, the call ends with Error.
            if (node.ContainsAttribute(6) && !node.TryGetAttribute(shell, 6, out countVar))
                return WELVINIAReturn.Error;

            // The cast cannot fail, because the type test above already returned for any other
            // object.
            WELVINIAMethodDb method = (WELVINIAMethodDb)o;

            // Only the where clause is expanded by WELVINIATextFormat; table, columns and order are
            // used as given. The expanded where feeds both the count and the page query, so both
            // see the same filter.
            WELVINIATextFormat format = new WELVINIATextFormat(where);
            WELVINIAReturn r = format.Run(shell, node, method.Db.DbType, method.Parameters, out where);
            if (r != WELVINIAReturn.Continue)
                return r;

            // The count must run before the page, because Pager takes it as an argument. It
            // is stored in countVar before the page query runs, so the variable holds the total
            // even if the page query then fails.
            try
            {
                // CreateCount builds a count query from table and the expanded where.
                // Convert.ToInt32 turns its scalar into the total; for example, a scalar of 57
                // becomes the int 57 that is stored and passed to Pager.
                int count = Convert.ToInt32(method.Db.ExecuteScalar(WELVINIASql.CreateCount(table, where)));
                // The total is written into the shell as a Number variable under the chosen name.
                shell.SetVar(countVar, new WELVINIAVar(WELVINIAScript.Number, count));
                // Pager builds the page query for the connection's DbType from the table, columns,
                // where, order, total, size and page. Only the first table of the returned DataSet
                // becomes the result.
                node.SetReturnValue(shell, method.Db.DataSet(WELVINIASql.Pager(method.Db.DbType, table, columns, where, order, count, size, page)).Tables[0]);
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Database, e.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Execute reads neither shell nor node and always answers End. Parameters is null, so there
    /// are no attributes, and Return mirrors the owning class.
    /// </summary>
    public class WELVINIAMethodEndDefault : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return this._Parent;
            }
        }
        public string Name
        {
            get
            {
                return "";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            return WELVINIAReturn.End;
        }
    }

    ///<summary>
    ///Fields.
    ///</summary>
    public class WELVINIAMethodFieldSet : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        /// <summary>
        /// Declared as Var, while Execute hands back the field object itself.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Var;
            }
        }
        public string Name
        {
            get
            {
                return "set";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o objeto.
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            // The reference must resolve to a WELVINIAField; anything else is reported as a Type
            // error through shell.ThrowRef.
            if (!(o is WELVINIAField))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAField field = (WELVINIAField)o;
            //Recuperando o atributo 1.
            string type;
            if (!node.TryGetAttribute(shell, 0, out type))
                return WELVINIAReturn.Error;
            //Recuperando o atributo 2.
            object value;
            // The value is read as object so that each case can convert it as it needs.
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;
            try
            {
                // type selects the property to change. "value" stores the object unchanged; every
                // other case passes the Convert.ToString form of the value to a property or
                // setter, so type "size" with value 20 calls SetSize("20"). An unknown type
                // matches no case and leaves the field unchanged, without error.
                switch (type)
                {
                    #region Attributes
                    case "value":
                        field.Value = value;
                        break;
                    case "name":
                        field.Name = Convert.ToString(value);
                        break;
                    case "text":
                        field.Text = Convert.ToString(value);
                        break;
                    case "extend":
                        field.SetExtend(Convert.ToString(value));
                        break;
                    case "type":
                        field.SetType(Convert.ToString(value));
                        break;
                    case "default":
                        field.Default = Convert.ToString(value);
                        break;
                    case "size":
                        field.SetSize(Convert.ToString(value));
                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                // Exceptions from a conversion or a setter become a General script error, and no
                // return value is set.
                return shell.ThrowError(node, WELVINIAErrorType.General, e.Message);
            }
            // The field itself is returned, with any change already applied.
            node.SetReturnValue(shell, field);
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Fields.
    ///</summary>
    public class WELVINIAMethodFieldGet : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return this._Parent;
            }
        }
        public string Name
        {
            get
            {
                return "get";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o objeto.
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAField))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAField field = (WELVINIAField)o;
            //Recuperando o atributo 1.
            string type;
            // type names the property to read, with the same names the set method accepts.
            if (!node.TryGetAttribute(shell, 0, out type))
                return WELVINIAReturn.Error;
            object ret = null;
            // "extend" and "size" come from the getter methods, and "type" reads DataType. An
            // unknown name matches no case and leaves ret null, so the script receives null.
            switch (type)
            {
                #region Attributes
                case "value":
                    ret = field.Value;
                    break;
                case "name":
                    ret = field.Name;
                    break;
                case "extend":
                   ret = field.GetExtend();
                    break;
                case "text":
                    ret = field.Text;
                    break;
                case "type":
                    ret = field.DataType;
                    break;
                case "default":
                    ret = field.Default;
                    break;
                case "size":
                    ret = field.GetSize();
                    break;
                #endregion
            }
            node.SetReturnValue(shell, ret);
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Fields.
    ///</summary>
    public class WELVINIAMethodFieldVerify : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return this._Parent;
            }
        }
        public string Name
        {
            get
            {
                return "verify";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o objeto.
            object o;
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;
            if (!(o is WELVINIAField))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIAField field = (WELVINIAField)o;
            //Recuperando o atributo 1.
            string type;
            // type is passed to Verify unchanged; its meaning is up to WELVINIAField.
            if (!node.TryGetAttribute(shell, 0, out type))
                return WELVINIAReturn.Error;

            // Whatever field.Verify returns becomes the call's result, and no try block converts
            // its exceptions.
            node.SetReturnValue(shell, field.Verify(type));
            return WELVINIAReturn.Continue;
        }
    }



}
