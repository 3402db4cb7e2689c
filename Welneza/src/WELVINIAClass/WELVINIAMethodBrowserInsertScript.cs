/*
 * Script handler exposed as "script". It reads one required text argument and hands it to the
 * browser wrapper's InsertScript, which passes it to the bound window through the main window's
 * Invoke. Nothing is returned to the script. On an unbound wrapper, the text is dropped without
 * error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserInsertScript : XMLSIMethod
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
                return "script";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "script"};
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
            string script;
            // Read after the type test, so a wrong receiver is reported before a missing argument.
            if (!node.TryGetAttribute(shell, 0, out script))
            {
                return WELVINIAReturn.Error;
            }
            browser.InsertScript(script);
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
