/*
 * Script handler "wait". Through WELVINIAMethodBrowser.Wait, it blocks the script until the bound
 * window reports completion or a time limit passes. Both limits are in seconds and both are
 * optional.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserWait : XMLSIMethod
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
                return "wait";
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
            // Minimum seconds before completion can end the wait. A value of 0 lets a complete
            // page end it at the first poll, about one second in.
            int min = 0;
            if (node.ContainsAttribute(0))
            {
                if (!node.TryGetAttribute(shell, 0, out min))
                {
                    return WELVINIAReturn.Error;
                }
            }
            // Upper bound when no second argument is given: the wait ends after more than 999
            // seconds even if the page never completes. Either argument that is present but cannot
            // be read as an integer fails the call.
            int max = 999;
            if (node.ContainsAttribute(1))
            {
                if (!node.TryGetAttribute(shell, 1, out max))
                {
                    return WELVINIAReturn.Error;
                }
            }
            // Returns at once on an unbound wrapper.
            browser.Wait(min, max);
            return WELVINIAReturn.Continue;
        }
        #endregion
    }
}
