/*
 * Implements the parameterless script method "getLinks". It checks that the target is a browser
 * and returns that browser's links, declaring the registered "datatable" class as the result
 * class.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserGetLinks : XMLSIMethod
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
        /// Cache for the result class, filled on the first read of Return.
        /// </summary>
        XMLSIClass _Return;
        /// <summary>
        /// 方法返回的对象类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // The lookup runs on first access and is then cached. If GetClass yields null, the
                // field stays null and the lookup repeats on every later read.
                if (null == this._Return)
                {
                    this._Return = WELVINIAScript.GetClass("datatable");
                }
                return this._Return;
            }
        }
        /// <summary>
        /// 方法的名称
        /// </summary>
        public string Name
        {
            get
            {
                return "getLinks";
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
            WELVINIAMethodBrowser method = obj as WELVINIAMethodBrowser;
            // GetLinks on the browser builds the value. Execute only validates the target and
            // forwards the result.
            node.SetReturnValue(shell, method.GetLinks());
            return WELVINIAReturn.Continue;
        }
    }
}
