/*
 * Script handler "open" on a browser wrapper. It reads one required URL and asks the main window
 * to open it with the wrapper's current target and mode. This call does not replace the wrapper's
 * bound window, so later calls still act on the window bound before.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserOpen : XMLSIMethod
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
                return "open";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "url" };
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
            string url;
            if (!node.TryGetAttribute(shell, 0, out url))
            {
                return WELVINIAReturn.Error;
            }
            // On an unbound wrapper, the URL is still opened, using UrlData's default target and
            // mode.
            browser.Open(url);
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
