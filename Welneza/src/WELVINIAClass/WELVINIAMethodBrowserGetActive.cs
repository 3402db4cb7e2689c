/*
 * Script handler "getActive". It rebinds a browser wrapper to the active window, or to the window
 * of a given name when one argument is supplied. It returns 1 if a window was found and 0 if not.
 * A failed lookup leaves the wrapper unbound, so later calls on it do nothing until a lookup
 * succeeds.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserGetActive : XMLSIMethod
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
                return WELVINIAScript.Number;
            }
        }
        public string Name
        {
            get
            {
                return "getActive";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "*name" };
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
            if (node.ContainsAttribute(0))
            {
                string name;
                if (!node.TryGetAttribute(shell, 0, out name))
                {
                    return WELVINIAReturn.Error;
                }
                // Convert.ToInt32 turns true into 1 and false into 0, matching the Number return
                // type.
                node.SetReturnValue(shell, Convert.ToInt32(browser.GetActive(name)));
            }
            else
            {
                node.SetReturnValue(shell, Convert.ToInt32(browser.GetActive()));
            }
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
