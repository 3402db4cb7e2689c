/*
 * Script handler "close". It takes the browser wrapper the call is made on, reads an optional
 * integer, and hands both to WELVINIAMethodBrowser.Close for the bound window. A reference that
 * cannot be read gives Error. A reference that is not a browser wrapper is reported to the shell
 * as a type error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserClose : XMLSIMethod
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
                return WELVINIAScript.Null;
            }
        }
        public string Name
        {
            get
            {
                return "close";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region 方法

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Reads the object the method is called on.
            object refer;
            if (!node.TryGetRef(shell, out refer))
            {
                return WELVINIAReturn.Error;
            }
            if (!(refer is WELVINIAMethodBrowser))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            // Defaults to 0 when no first argument is given. A first argument that is present but
            // cannot be read as an integer fails the call instead of falling back to 0.
            int ret = 0;
            if (node.ContainsAttribute(0))
            {
                if (!node.TryGetAttribute(shell, 0, out ret))
                {
                    return WELVINIAReturn.Error;
                }
            }
            WELVINIAMethodBrowser browser = refer as WELVINIAMethodBrowser;
            browser.Close(ret);
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
