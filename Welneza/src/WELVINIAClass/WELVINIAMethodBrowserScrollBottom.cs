/*
 * Implements "scrollBottom" on a browser. It checks that the target is a WELVINIAMethodBrowser,
 * reads an integer from argument 0 and passes it to the browser's ScrollBottom as the count.
 */
using WELVINIA;
using Welneza;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserScrollBottom : XMLSIMethod
    {
        XMLSIClass _Parent;
        /// <summary>
        /// 方法的上一级对象
        /// </summary>
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        /// <summary>
        /// 方法返回的对象类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }
        /// <summary>
        /// 方法的名称
        /// </summary>
        public string Name
        {
            get
            {
                return "scrollBottom";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// 方法的具体实现
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }
            if (!(obj is WELVINIAMethodBrowser))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            // The initial 0 is always overwritten, because TryGetAttribute must assign its out
            // parameter. A failed read ends the call with Error before any scrolling.
            int times = 0;
            if (!node.TryGetAttribute(shell, 0, out times))
                return WELVINIAReturn.Error;
            WELVINIAMethodBrowser method = obj as WELVINIAMethodBrowser;
            // Execute sets no return value here and goes on with Continue once ScrollBottom
            // returns.
            method.ScrollBottom(times);

            return WELVINIAReturn.Continue;
        }
    }
}
