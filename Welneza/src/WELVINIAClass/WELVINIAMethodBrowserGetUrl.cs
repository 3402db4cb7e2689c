/*
 * Script handler "getUrl". It returns the address of the browser wrapper's bound window as a
 * string, or null when the wrapper has no window. The object called on must be a browser wrapper;
 * any other value is reported to the shell as a type error, and an unreadable reference ends with
 * Error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserGetUrl : XMLSIMethod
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
                return WELVINIAScript.String;
            }
        }
        public string Name
        {
            get
            {
                return "getUrl";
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
            // Reads the window's Url directly; nothing is reloaded or waited for first.
            node.SetReturnValue(shell, browser.GetUrl());
            return WELVINIAReturn.Continue;
        }
        #endregion
    }
}
