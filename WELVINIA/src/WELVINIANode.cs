/*
 * Represents one node of a parsed script tree and resolves its arguments for a running
 * WELVINIAShell. Attribute holds the argument nodes, and TryGetAttribute evaluates one of them by
 * its NodeType. It returns a literal, looks up a variable in shell.Var, or runs a method node
 * through WELVINIAScript.Process (and Run for the U types) and reads shell.Return. The typed
 * overloads call the object overload and convert with Convert. Failures are reported through
 * shell.ThrowError on this node and a false return, and SetReturnValue sends a result to
 * shell.Return or, when Name is set, to the variable of that name.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.Script;

namespace WELVINIA
{
    /// <summary>
    /// Node of a parsed script tree. Parent may be another WELVINIANode, an WELVINIAFunction, or some other
    /// owner object.
    /// </summary>
    public class WELVINIANode
    {

        /// <summary>
        /// When set, SetReturnValue stores results in a shell variable of this name instead of
        /// shell.Return.
        /// </summary>
        public string Name;
        /// <summary>
        /// Name of the shell variable read by TryGetRef.
        /// </summary>
        public string Ref;
        public WELVINIANodeType NodeType = WELVINIANodeType.Node;
        /// <summary>
        /// Literal text, or for Variable nodes the variable name looked up in shell.Var.
        /// </summary>
        public string Value;
        public object Tag;
        /// <summary>
        /// Supplies the result type in SetReturnValue(shell, object), so it must be set before that
        /// overload is used.
        /// </summary>
        public XMLSIMethod Method;
        /// <summary>
        /// Read by WELVINIAError.Position, which falls back to ancestors when this is not positive.
        /// </summary>
        public int Position;
        /// <summary>
        /// Argument nodes in order; the indexes used by TryGetAttribute and GetAttributeDescription
        /// count from 0.
        /// </summary>
        public List<WELVINIANode> Attribute;
        public List<WELVINIANode> Chlidren;
        /// <summary>
        /// Typed as object because the owner may be a node, a function or another object;
        /// GetFunction and WELVINIAError.Position climb only through WELVINIANode links.
        /// </summary>
        public object Parent;

        public WELVINIANode()
        {
        }

        public WELVINIANode(object parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Climbs through WELVINIANode parents only. Reaching any other kind of parent ends the search
        /// with null.
        /// </summary>
        public WELVINIAFunction GetFunction()
        {
            // A node under a node under a WELVINIAFunction returns that function after two steps.
            object parent = Parent;
            while (parent != null)
            {
                if (parent is WELVINIAFunction)
                {
                    return (WELVINIAFunction)parent;
                }
                else if (parent is WELVINIANode)
                {
                    parent = ((WELVINIANode)parent).Parent;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        public WELVINIANode GetAttribute(int index)
        {
            // Unlike ContainsAttribute, this does not check Attribute for null.
            if (index < Attribute.Count)
            {
                return Attribute[index];
            }
            return null;
        }

        public bool ContainsAttribute(int index)
        {
            if (Attribute == null)
            {
                return false;
            }
            if (index < Attribute.Count)
            {
                return true;
            }
            return false;
        }

        public bool TryGetRef(WELVINIAShell shell, out object value)
        {
            value = null;
            // RefReturn reads the shell's last return value, so Ref is not consulted.
            if (NodeType == WELVINIANodeType.RefReturn)
            {
                value = shell.Return.Value;
            }
            else
            {
                if (Ref == null)
                {
                    // A null Ref is reported with the text "ref" in place of a name, while a
                    // missing variable is reported with its name.
                    shell.ThrowError(this, WELVINIAErrorType.Exist, "ref");
                    return false;
                }
                WELVINIAVar var;
                if (!shell.Var.TryGetValue(Ref, out var))
                {
                    shell.ThrowError(this, WELVINIAErrorType.Exist, Ref);
                    return false;
                }
                value = var.Value;
            }
            return true;
        }
        public bool TryGetRef(WELVINIAShell shell, out WELVINIAVar value)
        {
            // This overload hands back the stored WELVINIAVar itself rather than its Value.
            if (NodeType == WELVINIANodeType.RefReturn)
            {
                value = shell.Return;
            }
            else
            {
                if (Ref == null)
                {
                    shell.ThrowError(this, WELVINIAErrorType.Exist, "ref");
                    // A fresh WELVINIAVar is assigned because the out parameter must be set before
                    // returning; the other failure path gets its value from TryGetValue.
                    value = new WELVINIAVar();
                    return false;
                }
                if (!shell.Var.TryGetValue(Ref, out value))
                {
                    shell.ThrowError(this, WELVINIAErrorType.Exist, Ref);
                    return false;
                }
            }
            return true;
        }
        public string GetAttributeDescription(int index)
        {
            if (Attribute != null && index < Attribute.Count)
            {
                WELVINIANode node = Attribute[index];
                // A Variable node with Value "x" gives "@x" and a Command "y" gives "#y", while
                // method nodes give only their marker; other types and out-of-range indexes give
                // "".
                switch (node.NodeType)
                {

                    case WELVINIANodeType.Value:
                        return node.Value;
                    case WELVINIANodeType.Variable:
                        return "@" + node.Value;
                    case WELVINIANodeType.Command:
                        return "#" + node.Value;
                    case WELVINIANodeType.Method:
                        return "$";
                    case WELVINIANodeType.RefReturn:
                    case WELVINIANodeType.RefMethod:
                        return "@";
                }
            }
            return "";
        }

        public bool TryGetAttribute(WELVINIAShell shell, int index, out object value)
        {
            value = null;
            if (Attribute == null)
            {
                // A missing Attribute list is reported as Exist with the index.
                shell.ThrowError(this, WELVINIAErrorType.Exist, index);
                return false;
            }
            if (index < Attribute.Count)
            {
                WELVINIAVar var;
                WELVINIANode node = Attribute[index];
                switch (node.NodeType)
                {
                    case WELVINIANodeType.Value:
                        value = node.Value;
                        return true;
                    case WELVINIANodeType.Variable:
                        if (!shell.Var.TryGetValue(node.Value, out var))
                        {
                            shell.ThrowError(this, WELVINIAErrorType.Exist, node.Value);
                            return false;
                        }
                        value = var.Value;
                        return true;
                    case WELVINIANodeType.RefMethod:
                    case WELVINIANodeType.Method:
                        // Method nodes are processed and their result is read from shell.Return; a
                        // nonzero status from Process returns false with no further error here.
                        if (WELVINIAScript.Process(shell, node) == 0)
                        {
                            value = shell.Return.Value;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case WELVINIANodeType.UMethod:
                    case WELVINIANodeType.URef:
                        // U types need both Process and Run to return 0, and Run is skipped when
                        // Process fails.
                        if (WELVINIAScript.Process(shell, node) == 0 && WELVINIAScript.Run(shell, node) == 0)
                        {
                            value = shell.Return.Value;
                            return true;
                        }
                        else
                        {
                            return false;
                        }                    
                }
                
            }
            else
            {
                // An index out of range, such as 2 with two attributes, reports Exist and then
                // Define below; a node type the switch does not handle, such as Command, reports
                // only Define.
                shell.ThrowError(this, WELVINIAErrorType.Exist, index);
            }
            shell.ThrowError(this, WELVINIAErrorType.Define, index);
            return false;
        }


        public bool TryGetAttribute(WELVINIAShell shell, int index, out WELVINIAVar value)
        {
            value = new WELVINIAVar();
            if (Attribute == null)
            {
                // This overload reports a missing list as Match, and a node type outside the
                // switch returns false without reporting.
                shell.ThrowError(this, WELVINIAErrorType.Match, index);
                return false;
            }
            if (index < Attribute.Count)
            {
                WELVINIANode node = Attribute[index];
                switch (node.NodeType)
                {
                    case WELVINIANodeType.Value:
                        // Literals are typed as WELVINIAScript.String.
                        value.Value = node.Value;
                        value.Type = WELVINIAScript.String;
                        return true;
                    case WELVINIANodeType.Variable:
                        // On a miss, the out value is overwritten with the default WELVINIAVar.
                        if (!shell.Var.TryGetValue(node.Value, out value))
                        {
                            shell.ThrowError(this, WELVINIAErrorType.Exist, node.Value);
                            return false;
                        }
                        return true;
                    case WELVINIANodeType.RefMethod:
                    case WELVINIANodeType.Method:
                        if (WELVINIAScript.Process(shell, node) == 0)
                        {
                            // The result is shell.Return as it stands after Process.
                            value = shell.Return;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case WELVINIANodeType.UMethod:
                    case WELVINIANodeType.URef:
                        if (WELVINIAScript.Process(shell, node) == 0 && WELVINIAScript.Run(shell, node) == 0)
                        {
                            value = shell.Return;
                            return true;
                        }
                        else
                        {
                            return false;
                        }                    
                }
                
            }
            else
            {
                shell.ThrowError(this, WELVINIAErrorType.Exist, index);
            }
            return false;
        }

        public bool TryGetAttribute(WELVINIAShell shell, int index, out string value)
        {
            object o = null;
            if (TryGetAttribute(shell, index, out o))
            {
                if (o is string)
                {
                    // A null attribute value yields null but still counts as success; other values
                    // go through Convert.ToString.
                    value = o as string;
                }
                else if (o == null)
                {
                    value = null;
                }
                else
                {
                    value = Convert.ToString(o);
                }
                return true;
            }
            value = null;
            return false;
        }
        public bool TryGetAttribute(WELVINIAShell shell, int index, out bool value)
        {
            object o = null;
            if (TryGetAttribute(shell, index, out o))
            {
                if (o is bool)
                {
                    value = (bool)o;
                }
                else
                {
                    // Convert.ToBoolean gives false for null; there is no catch here, so a
                    // conversion exception reaches the caller instead of becoming a Type error.
                    value = Convert.ToBoolean(o);
                }
                return true;
            }
            value = false;
            return false;
        }
        public bool TryGetAttribute(WELVINIAShell shell, int index, out int value)
        {
            object o = null;
            if (TryGetAttribute(shell, index, out o))
            {
                if (o is int)
                {
                    value = (int)o;
                    return true;
                }
                else
                {
                    try
                    {
                        // "12" gives 12 and a double 2.5 gives 2 by banker's rounding, while "abc"
                        // throws, is reported as a Type error and leaves 0.
                        value = Convert.ToInt32(o);
                        return true;
                    }
                    catch
                    {
                        shell.ThrowError(this, WELVINIAErrorType.Type, index);
                    }
                }
            }
            value = 0;
            return false;
        }
        public bool TryGetAttribute(WELVINIAShell shell, int index, out double value)
        {
            object o = null;
            if (TryGetAttribute(shell, index, out o))
            {
                if (o is double)
                {
                    value = (double)o;
                    return true;
                }
                else
                {
                    try
                    {
                        // String input is parsed with the current culture.
                        value = Convert.ToDouble(o);
                        return true;
                    }
                    catch
                    {
                        shell.ThrowError(this, WELVINIAErrorType.Type, index);
                    }
                }
            }
            value = 0;
            return false;
        }
        public bool TryGetAttribute(WELVINIAShell shell, int index, out DateTime value)
        {
            object o = null;
            if (TryGetAttribute(shell, index, out o))
            {
                if (o is DateTime)
                {
                    value = (DateTime)o;
                    return true;
                }
                else
                {
                    try
                    {
                        // On failure the value is DateTime.Now rather than a fixed default, so
                        // only the return value tells success apart.
                        value = Convert.ToDateTime(o);
                        return true;
                    }
                    catch
                    {
                        shell.ThrowError(this, WELVINIAErrorType.Type, index);
                    }
                }
            }
            value = DateTime.Now;
            return false;
        }
        public void SetReturnValue(WELVINIAShell shell, object value)
        {
            WELVINIAVar v = new WELVINIAVar();
            v.Value = value;
            // The type is Method.Return; with Name "total" the value is stored by SetVar("total",
            // v) instead of replacing shell.Return.
            v.Type = Method.Return;
            if (Name == null)
            {
                shell.Return = v;
            }
            else
            {
                shell.SetVar(Name, v);
            }
        }
        public void SetReturnValue(WELVINIAShell shell, string classType , object value)
        {
            WELVINIAVar v = new WELVINIAVar();
            v.Value = value;
            // The class is looked up by its name, such as "string", on each call.
            v.Type = WELVINIAScript.GetClass(classType);
            if (Name == null)
            {
                shell.Return = v;
            }
            else
            {
                shell.SetVar(Name, v);
            }
        }
        /// <summary>
        /// The same WELVINIAVar instance is stored as passed.
        /// </summary>
        public void SetReturnValue(WELVINIAShell shell, WELVINIAVar value)
        {
            if (Name == null)
            {
                shell.Return = value;
            }
            else
            {
                shell.SetVar(Name, value);
            }
        }
    }
   
}
