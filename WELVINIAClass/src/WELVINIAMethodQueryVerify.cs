/*
 * Script method "verify" checks the fields of a query object and returns the result as text. With
 * arguments, each one is read as a field name and only those fields are checked; without, every
 * entry in Parameters is checked. Checking stops at the first field whose Verify reports an error,
 * and that error's name is returned, so "None" means every checked field passed.
 */
using System;
using System.Collections.Generic;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAMethodQueryVerify : XMLSIMethod
    {
        #region XMLSIMethod 成员
        private WELVINIA.XMLSIClass _Parent;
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
            // The declared return type is whatever class this method is attached to through
            // Parent.
            get { return _Parent; }
        }

        public string Name
        {
            get { return "verify"; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object value;
            if (!node.TryGetRef(shell, out value))
            {
                return WELVINIAReturn.Error;
            }

            if (!(value is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIA.WELVINIAErrorType.Type);
            }
            WELVINIAMethodQuery method = (WELVINIAMethodQuery)value;
            WELVINIAErrorType err = WELVINIAErrorType.None;
            if (node.ContainsAttribute(0))
            {
                // Every argument, not only the first, is read as a name; one that fails to
                // evaluate aborts with Error.
                for (int i = 0; i < node.Attribute.Count; i++)
                {
                    string name;
                    if (!node.TryGetAttribute(shell, i, out name))
                    {
                        return WELVINIAReturn.Error;
                    }
                    WELVINIAField field;
                    // Names not found in Parameters are skipped rather than reported.
                    method.Parameters.TryGetValue(name, out field);
                    if (field != null)
                    {
                        err = field.Verify();
                        if (err != WELVINIAErrorType.None)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, WELVINIAField> pair in method.Parameters)
                {
                    WELVINIAField field = pair.Value;
                    err = field.Verify();
                    if (err != WELVINIAErrorType.None)
                    {
                        break;
                    }

                }
            }

            node.SetReturnValue(shell, err.ToString());

            return WELVINIA.WELVINIAReturn.Continue;
        }

        #endregion
    }
}
