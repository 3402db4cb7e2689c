/*
 * Script handler registered with the browser class that creates browser wrapper objects. With
 * arguments, it opens a window at once and returns a wrapper bound to it. With none, it returns an
 * unbound wrapper, which handlers such as getActive can later bind to an existing window.
 */
using System;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserDefault : XMLSIMethod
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
        /// <summary>
        /// Reports the owning class, set by Add in the class constructor, as the type of the
        /// returned value.
        /// </summary>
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
                return new string[] { "*mode", "*url", "*target" };
            }
        }

        #endregion

        #region 方法

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // A null attribute list means no arguments were given. A non-null list requires mode
            // and url; target is optional.
            if (node.Attribute != null)
            {
                int mode = 2;
                if (!node.TryGetAttribute(shell, 0, out mode))
                {
                    return WELVINIAReturn.Error;
                }
                string url;
                if (!node.TryGetAttribute(shell, 1, out url))
                {
                    return WELVINIAReturn.Error;
                }
                string target;
                if (node.ContainsAttribute(2))
                {
                    if (!node.TryGetAttribute(shell, 2, out target))
                    {
                        return WELVINIAReturn.Error;
                    }
                }
                else
                {
                    // Without a target, the current DateTime tick count is used as a decimal
                    // string, so windows opened at different ticks get different targets.
                    target = DateTime.Now.Ticks.ToString();
                }
                // The window is opened inside this constructor, before the wrapper is returned to
                // the script.
                WELVINIAMethodBrowser browser = new WELVINIAMethodBrowser(mode, url, target);
                node.SetReturnValue(shell, browser);
            }
            else
            {
                node.SetReturnValue(shell, new WELVINIAMethodBrowser());
            }
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
