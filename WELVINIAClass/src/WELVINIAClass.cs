/*
 * Implements script-callable methods for a WELVINIA interpreter, each as an XMLSIMethod class that
 * reports its script name, parameter names and result class, and does its work in Execute. The
 * Logic group handles numeric comparison, boolean combining, picking one of two values, loading
 * another script file into its own environ and calling its functions. The List group wraps a
 * NameValueCollection held in a script variable, reached through node.TryGetRef, to add, read,
 * remove and loop over entries. Every Execute reads its arguments by index through
 * node.TryGetAttribute, returns Error at once when a read fails, stores any result with
 * node.SetReturnValue and returns Continue when it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Collections.Specialized;
using WELVINIA;
using WELVINIADatabase;

namespace WELVINIAClass
{
    #region Logic

    /// <summary>
    /// Script method "&lt;", which converts both arguments to double and sets the node's result to
    /// 1 when the first is smaller and 0 otherwise. For example, "2" and 3.5 give 1, and 3 and 3
    /// give 0. The Parent, Return, Name and Parameters members follow the same pattern in every
    /// class here: Name is the script-facing name, Parameters lists the argument names by position,
    /// and Return is the script class of the result.
    /// </summary>
    public class WELVINIAMethodIfLess : XMLSIMethod
    {
        /// <summary>
        /// Set from outside through the Parent setter. Only the CallDefault, ListDefault and
        /// ListLoadJson classes read it, as their Return class or as the type of a stored variable.
        /// </summary>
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
                return "<";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "compare" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object value;
            // When the read fails, Error is returned without calling ThrowError here.
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;

            object compare;
            if (!node.TryGetAttribute(shell, 1, out compare))
                return WELVINIAReturn.Error;

            double value_int;
            try
            {
                value_int = Convert.ToDouble(value);
            }
            catch
            {
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
            }

            double compare_int;
            try
            {
                compare_int = Convert.ToDouble(compare);
            }
            catch
            {
                // The last argument to ThrowError is the index of the argument that could not be
                // converted, so the error can point at the right one.
                return shell.ThrowError(node, WELVINIAErrorType.Type, 1);
            }

            if (value_int < compare_int)
            {
                // Booleans are represented as the numbers 1 and 0, which the And, Or and Iif
                // methods read back as doubles.
                node.SetReturnValue(shell, 1);
            }
            else
            {
                node.SetReturnValue(shell, 0);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "&lt;=". It works the same way as "&lt;" but tests less than or equal, so 3
    /// and 3 give 1 here, where "&lt;" gives 0.
    /// </summary>
    public class WELVINIAMethodIfLessEqual : XMLSIMethod
    {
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
                return "<=";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "compare" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object value;
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;


            object compare;
            if (!node.TryGetAttribute(shell, 1, out compare))
                return WELVINIAReturn.Error;

            double value_int;
            try
            {
                value_int = Convert.ToDouble(value);
            }
            catch
            {
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
            }

            double compare_int;
            try
            {
                compare_int = Convert.ToDouble(compare);
            }
            catch
            {
                return shell.ThrowError(node, WELVINIAErrorType.Type, 1);
            }

            if (value_int <= compare_int)
            {
                node.SetReturnValue(shell, 1);
            }
            else
            {
                node.SetReturnValue(shell, 0);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "&lt;&gt;", which compares without converting to numbers first, so it accepts
    /// values of any type. The result is 1 when the two values differ and 0 when they are equal.
    /// </summary>
    public class WELVINIAMethodIfNotEqual : XMLSIMethod
    {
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
                return "<>";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "compare" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Double ret = 0;

            object value;
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;

            object compare;
            if (!node.TryGetAttribute(shell, 1, out compare))
                return WELVINIAReturn.Error;

            // The null case comes first. When both values are null, the reference test below finds
            // them equal and the result is 0. When only one is null, the result is 1.
            if (value == null || compare == null)
            {
                if (value != compare)
                {
                    ret = 1;
                }
            }
            else
            {
                // Only two boxed doubles are compared as numbers. Every other pairing is compared
                // by its string text, so the double 1 and the string "1" both render as "1" and
                // count as equal, while the strings "1.0" and "1" count as different.
                if (value is Double && compare is Double)
                {
                    if (Convert.ToDouble(value) != Convert.ToDouble(compare))
                    { 
                        ret = 1;
                    }
                }
                else
                {
                    // Convert.ToString formats numbers with the current culture, so a double
                    // compared with a string depends on how that culture writes decimals.
                    if (Convert.ToString(value) != Convert.ToString(compare))
                    {
                        ret = 1;
                    }
                }
            }
            // ret starts at 0, so it stays 0 unless one of the branches above found a difference.
            node.SetReturnValue(shell, ret);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "&amp;&amp;", which reads both arguments as doubles and sets 1 only when both
    /// are greater than 0.
    /// </summary>
    public class WELVINIAMethodIfAnd : XMLSIMethod
    {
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
                return "&&";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "compare" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            double value;
            // This overload of TryGetAttribute gives the value as a double directly. Any failure
            // to read or convert it shows up only as a false result.
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;

            double compare;
            if (!node.TryGetAttribute(shell, 1, out compare))
                return WELVINIAReturn.Error;

            // Only positive values count as true, so a negative number is false. For example, -1
            // && 1 gives 0.
            if (value > 0 && compare > 0)
            {
                node.SetReturnValue(shell, 1);
            }
            else
            {
                node.SetReturnValue(shell, 0);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "||", which sets 1 when either argument read as a double is greater than 0.
    /// For example, 0 || 0.5 gives 1, and -2 || 0 gives 0.
    /// </summary>
    public class WELVINIAMethodIfOr : XMLSIMethod
    {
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
                return "||";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "compare" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            double value;
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;

            double compare;
            if (!node.TryGetAttribute(shell, 1, out compare))
                return WELVINIAReturn.Error;

            if (value > 0 || compare > 0)
            {
                node.SetReturnValue(shell, 1);
            }
            else
            {
                node.SetReturnValue(shell, 0);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Method with an empty name that picks a value based on a condition. When only the condition
    /// is given, the result is the condition itself. When a value for the true case is present, the
    /// result is the argument for the true case or the one for the false case.
    /// </summary>
    public class WELVINIAMethodIifDefault : XMLSIMethod
    {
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
                return "";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "compare", "true", "false" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            double compare;
            if (!node.TryGetAttribute(shell, 0, out compare))
                return WELVINIAReturn.Error;

            // Whether the true argument is present decides the mode. The false argument is only
            // read when it is needed.
            if (node.ContainsAttribute(1))
            {
                object value;
                // Only exactly 1 selects the true argument. Every other number, including 2, 0.5
                // or -1, selects the false argument at index 2, even though "&&" and "||" treat
                // any positive value as true.
                if (compare == 1d)
                {
                    if (!node.TryGetAttribute(shell, 1, out value))
                        return WELVINIAReturn.Error;
                }
                else
                {
                    if (!node.TryGetAttribute(shell, 2, out value))
                        return WELVINIAReturn.Error;
                }
                node.SetReturnValue(shell, value);
            }
            else
                node.SetReturnValue(shell, compare);
            
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Method with an empty name that loads a script file into a new environ. It either stores that
    /// environ in a named variable typed as this method's Parent class, or returns it as the node's
    /// result.
    /// </summary>
    public class WELVINIAMethodCallDefault : XMLSIMethod
    {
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
        public XMLSIClass Return
        {
            get
            {
                return _Parent;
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
                return new string[] { "file", "*name" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string file;
            if (!node.TryGetAttribute(shell, 0, out file))
                return WELVINIAReturn.Error;

            // The file argument is resolved against the current environ's web path, so a relative
            // name is found next to the running script.
            string file_path = shell.Environ.GetCurrentWebPath(file);

            // The new environ gets an empty function dictionary and the current environ as its
            // parent. CallCall later restores shell.Environ to that parent after running a Sub.
            WELVINIAEnviron environ = new WELVINIAEnviron(shell.Environ.Location, new Dictionary<string,WELVINIAFunction>(), shell.Environ);
            if (!environ.Load(file_path))
            {
                // A failed load is reported with the loaded environ's own error type and
                // description, not with a node-based error like the other methods use.
                return shell.ThrowError(new WELVINIAError(WELVINIAErrorStyle.Error, environ.Error.Type, environ.GetErrorDescription()));
            }

            // The name parameter is marked "*name" and is checked with ContainsAttribute before it
            // is read. Without it, the environ becomes the node's result instead of a variable.
            if (node.ContainsAttribute(1))
            {
                string name;
                if (!node.TryGetAttribute(shell, 1, out name))
                    return WELVINIAReturn.Error;

                WELVINIAVar value = new WELVINIAVar();
                value.Value = environ;
                value.Type = _Parent;

                shell.SetVar(name, value);
            }
            else
            {
                node.SetReturnValue(shell, environ);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "call", which calls a function defined in an environ loaded by the default
    /// method above. node.Ref names the variable that holds the environ, and node.Value names the
    /// function inside it.
    /// </summary>
    public class WELVINIAMethodCallCall : XMLSIMethod
    {        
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
                return "call";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "?"};
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            WELVINIAVar value;
            // An unknown variable name gives a Define error at the bottom of the method. A
            // variable that exists but does not hold a WELVINIAEnviron gives a Type error.
            if (shell.Var.TryGetValue(node.Ref, out value))
            {
                WELVINIAEnviron environ = value.Value as WELVINIAEnviron;
                if (environ == null)
                    return shell.ThrowError(node, WELVINIAErrorType.Type, node.Ref);

                WELVINIAFunction function;
                if (!environ.Method.TryGetValue(node.Value, out function))
                    return shell.ThrowError(node, WELVINIAErrorType.Define, node.Value);

                // A Sub runs inside the caller's own shell with its environ swapped, so its
                // parameters are set as variables on that same shell. It never sets a result on
                // the node.
                if (function.Type == WELVINIAFunctionType.Sub)
                {
                    shell.Environ = environ;

                    if (function.Parameters != null)
                    {
                        WELVINIAVar param;
                        // Parameters are matched to the node's attributes by position. When an
                        // attribute is missing, that parameter is not set at all, so the function
                        // sees whatever that name already held, or nothing.
                        for (int i = 0; i < function.Parameters.Length; i++)
                        {
                            if (node.TryGetAttribute(shell, i, out param))
                            {
                                shell.SetVar(function.Parameters[i], param);
                            }
                        }
                    }

                    // Only an Error result from Run is acted on. Break, Next and any other result
                    // from the function body are dropped, and the call continues as normal.
                    if (WELVINIAReturn.Error == WELVINIAScript.Run(shell, function.Node))
                    {
                        // The environ is put back before the error is thrown, so the caller's
                        // environ is in place even on failure. The restore uses environ.Parent,
                        // which is the environ that was active when CallDefault loaded the file.
                        shell.Environ = environ.Parent;
                        return shell.ThrowError(new WELVINIAError(environ.Error.Type, environ.GetErrorDescription()));
                    }

                    shell.Environ = environ.Parent;
                }
                else
                {
                    // Any other function type runs in a fresh shell built on the environ. Its
                    // parameters and variables stay separate from the caller, and only
                    // call_shell.Return is passed back as the node's result.
                    WELVINIAShell call_shell = new WELVINIAShell(environ);

                    if (function.Parameters != null)
                    {
                        WELVINIAVar param;
                        for (int i = 0; i < function.Parameters.Length; i++)
                        {
                            if (node.TryGetAttribute(shell, i, out param))
                            {
                                call_shell.SetVar(function.Parameters[i], param);
                            }
                        }
                    }

                    if (WELVINIAReturn.Error == WELVINIAScript.Run(call_shell, function.Node))
                    {
                        return shell.ThrowError(new WELVINIAError(environ.Error.Type, environ.GetErrorDescription()));
                    }

                    node.SetReturnValue(shell, call_shell.Return);
                }
            }
            else
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Define);
            }

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region List

    /// <summary>
    /// Script method "add" for list variables. It appends the key and value to the referenced
    /// NameValueCollection and sets no result.
    /// </summary>
    public class WELVINIAMethodListAdd : XMLSIMethod
    {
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
                return "add";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "key", "value" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            // Every List method that works on an existing list checks this first. When the
            // referenced value is not a NameValueCollection, the error is raised through ThrowRef.
            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;
            string value;
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;

            NameValueCollection nvc = (NameValueCollection)list;
            // NameValueCollection.Add keeps earlier values under the same key. For example, adding
            // "a"="1" and then "a"="2" makes get("a") return "1,2" and leaves count at 1. Keys
            // match without regard to case, so "A" and "a" are the same key.
            nvc.Add(key, value);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "clear", which empties the referenced list of every key and value. It takes no
    /// parameters.
    /// </summary>
    public class WELVINIAMethodListClear : XMLSIMethod
    {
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
                return "clear";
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
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            ((NameValueCollection)list).Clear();

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "count", which returns the number of distinct keys in the list, not the number
    /// of values added. Two adds under one key count once.
    /// </summary>
    public class WELVINIAMethodListCount : XMLSIMethod
    {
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
                return "count";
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
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            node.SetReturnValue(shell, ((NameValueCollection)list).Count);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Method with an empty name that produces a list value. Given an argument, it checks that the
    /// argument is already a NameValueCollection and passes that same object to SetReturnValue.
    /// Without an argument, it creates an empty list.
    /// </summary>
    public class WELVINIAMethodListDefault : XMLSIMethod
    {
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

        public XMLSIClass Return
        {
            get
            {
                return _Parent;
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
                return new string[] { "value" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            if (node.ContainsAttribute(0))
            {
                object value;
                if (!node.TryGetAttribute(shell, 0, out value))
                    return WELVINIAReturn.Error;

                // Only an existing list is accepted. Strings or JSON text are not converted here;
                // loadJson handles JSON.
                if (!(value is NameValueCollection))
                    return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

                node.SetReturnValue(shell, value);
            }
            else
            {
                node.SetReturnValue(shell, new NameValueCollection());
            }
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "foreach", which runs the node's body once per key of the referenced list.
    /// While the loop runs, the shell's entry is replaced by one that reads the current item from
    /// the list.
    /// </summary>
    public class WELVINIAMethodListForeach : XMLSIMethod
    {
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
                return "foreach";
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
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            NameValueCollection nvc = (NameValueCollection)list;

            // The WELVINIAMethodList wrapper holds the current Index. Its GetEntry method is
            // installed as the shell entry so that item lookups in the body go through it.
            WELVINIAMethodList methodList = new WELVINIAMethodList(nvc);
            // SetEntry gives back the entry it replaces. That value is kept in entry and passed
            // back to SetEntry on every exit from this method.
            WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(methodList.GetEntry));

            WELVINIAReturn ret;
            // nvc.Count is read again on each pass, so a body that adds or removes keys changes
            // how many passes are made.
            for (int i = 0; i < nvc.Count; i++)
            {
                methodList.Index = i;
                ret = WELVINIAScript.Run(shell, node);

                // Break ends the loop early. The entry is then restored and the method returns
                // Continue, so the break does not reach enclosing loops.
                if (ret == WELVINIAReturn.Break)
                    break;

                // Next (continue) moves on to the next item. Any other result is passed up
                // unchanged once the previous entry is back in place.
                if (ret != WELVINIAReturn.Continue && ret != WELVINIAReturn.Next)
                {
                    shell.SetEntry(entry);
                    return ret;
                }
            }

            shell.SetEntry(entry);
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "format", which builds a string by running the node's body for each list item
    /// and then letting a WELVINIATextFormat argument append output to a StringBuilder for that
    /// item. The joined text becomes the node's result.
    /// </summary>
    public class WELVINIAMethodListFormat : XMLSIMethod
    {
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
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        public string Name
        {
            get
            {
                return "format";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "format" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            object format;
            if (!node.TryGetAttribute(shell, 0, out format))
                return WELVINIAReturn.Error;

            // The format argument has to be a WELVINIATextFormat object that already exists. A
            // plain string gives a Type error on argument 0.
            if (!(format is WELVINIATextFormat))
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

            WELVINIATextFormat textFormat = (WELVINIATextFormat)format;
            NameValueCollection nvc = (NameValueCollection)list;

            WELVINIAMethodList methodList = new WELVINIAMethodList(nvc);
            WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(methodList.GetEntry));
            WELVINIAReturn ret;

            StringBuilder value = new StringBuilder();

            for (int i = 0; i < nvc.Count; i++)
            {
                methodList.Index = i;
                ret = WELVINIAScript.Run(shell, node);

                switch (ret)
                {
                    case WELVINIAReturn.Break:
                        // Setting i to Count ends the loop once the for statement adds one. The
                        // text built so far is still returned as the result.
                        i = nvc.Count;
                        break;
                    // Next (continue) skips this item. Nothing is appended to the output and the loop moves
                    // on to the next index.
                    case WELVINIAReturn.Next:
                        break;
                    case WELVINIAReturn.Continue:
                        // textFormat.Run appends this item's output to value. Any result other
                        // than Continue stops the loop and is returned after the entry is
                        // restored, and the partial text is dropped.
                        ret = textFormat.Run(shell, node, value);
                        if (ret != WELVINIAReturn.Continue)
                        {
                            shell.SetEntry(entry);
                            return ret;
                        }
                        break;
                    // Results such as Error or a return from a function also restore the entry and
                    // pass straight up without setting a result.
                    default:
                        shell.SetEntry(entry);
                        return ret;
                }

            }

            shell.SetEntry(entry);
            node.SetReturnValue(shell, value.ToString());

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "get", which reads the value stored under a key. When there are several values
    /// under that key, NameValueCollection joins them with commas.
    /// </summary>
    public class WELVINIAMethodListGet : XMLSIMethod
    {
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
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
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
                return new string[] { "key", "*default" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;

            NameValueCollection nvc = (NameValueCollection)list;

            // The optional "*default" argument is only read when the key is missing. Without it, a
            // missing key gives null as the result.
            if (node.ContainsAttribute(1))
            {
                string value = nvc[key];
                // The indexer gives null only for a missing key, since add and set always store
                // strings. So a key that holds an empty string is kept and the default is not
                // used.
                if (value == null)
                {
                    if (!node.TryGetAttribute(shell, 1, out value))
                        return WELVINIAReturn.Error;
                }
                node.SetReturnValue(shell, value);
            }
            else
                node.SetReturnValue(shell, nvc[key]);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "loadJson", which turns JSON text into a new list. It is meant for a JSON
    /// array of objects, and the properties of every object are merged into one
    /// NameValueCollection.
    /// </summary>
    public class WELVINIAMethodListLoadJson : XMLSIMethod
    {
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
        public XMLSIClass Return
        {
            get
            {
                return _Parent;
            }
        }

        public string Name
        {
            get
            {
                return "loadJson";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "value" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string value;
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;

            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();

            try
            {
                // JavaScriptSerializer turns JSON objects into Dictionary<string, object>. The
                // result is requested as an ArrayList, so the text is expected to be an array at
                // the top level.
                ArrayList result = jss.Deserialize<ArrayList>(value);
                NameValueCollection nvc = new NameValueCollection();

                for (int i = 0; i < result.Count; i++)
                {
                    object obj = result[i];
                    // Array elements that are not objects, such as numbers or nested arrays, are
                    // skipped without error.
                    if (obj is Dictionary<string, object>)
                    {
                        foreach (KeyValuePair<string, object> kv in obj as Dictionary<string, object>)
                        {
                            // Add merges keys that repeat across objects. For example,
                            // [{"a":1},{"a":2,"b":true}] gives a="1,2" and b="True". A JSON null
                            // becomes an empty string through Convert.ToString.
                            nvc.Add(kv.Key, Convert.ToString(kv.Value));
                        }
                    }
                }

                node.SetReturnValue(shell, nvc);
            }
            catch
            {
                node.SetReturnValue(shell, null);
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "remove", which deletes the key and every value stored under it. A key that is
    /// not in the list is ignored without error.
    /// </summary>
    public class WELVINIAMethodListRemove : XMLSIMethod
    {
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
                return "remove";
            }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "key" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;

            NameValueCollection nvc = (NameValueCollection)list;
            nvc.Remove(key);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// Script method "set", which replaces every value under a key with a single value. The key is
    /// added when it is not already there.
    /// </summary>
    public class WELVINIAMethodListSet : XMLSIMethod
    {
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
                return new string[] { "index", "value" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object list;
            if (!node.TryGetRef(shell, out list))
                return WELVINIAReturn.Error;

            if (!(list is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            // The first argument, listed as "index", is read as a string and used as the key, not
            // as a position. So set("0", x) writes under the key "0".
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;
            string value;
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;

            NameValueCollection nvc = (NameValueCollection)list;
            // The indexer setter drops earlier values. For example, after add("a","1") and
            // add("a","2"), calling set("a","3") makes get("a") return "3".
            nvc[key] = value;

            return WELVINIAReturn.Continue;
        }
    }

    #endregion
}
