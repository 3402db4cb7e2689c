/*
 * Script handler "invoke". It calls a named script function in the bound window and returns the
 * result to the script as an untyped value. The first argument is the function name. Every further
 * argument is read in order and passed on as the function's arguments.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserInvokeScript : XMLSIMethod
    {
        #region 字段

        XMLSIClass _Parent;

        #endregion

        #region 属性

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
                return "invoke";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "method","*"};
            }
        }

        #endregion

        #region 方法

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object refer;
            if (!node.TryGetRef(shell, out refer))
            {
                return WELVINIAReturn.Error;
            }
            if (!(refer is WELVINIAMethodBrowser))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            WELVINIAMethodBrowser browser = refer as WELVINIAMethodBrowser;
            string method;
            if (!node.TryGetAttribute(shell, 0, out method))
            {
                return WELVINIAReturn.Error;
            }
            // With only the name, null is passed as the argument array rather than an empty array.
            if (node.Attribute.Count == 1)
            {
                node.SetReturnValue(shell, browser.InvokeScript(method, null));
            }
            else
            {
                // Positions shift down by one: with 3 attributes, len is 2, and attributes 1 and 2
                // fill args[0] and args[1]. Any unreadable argument stops the call with Error
                // before anything is invoked.
                int len = node.Attribute.Count - 1;
                object[] args = new object[len];
                for (int i = 0; i < len; i++)
                {
                    object value;
                    if (!node.TryGetAttribute(shell, i+1, out value))
                    {
                        return WELVINIAReturn.Error;
                    }
                    args[i] = value;
                }
                // On an unbound wrapper, InvokeScript returns null, so the script receives null.
                node.SetReturnValue(shell, browser.InvokeScript(method, args));
            }
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
