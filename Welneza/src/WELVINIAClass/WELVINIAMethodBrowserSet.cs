/*
 * Implements "set" on a browser. It takes a name and a value from the script and stores them
 * through the browser's SetValue, returning nothing.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserSet : XMLSIMethod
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
                return "set";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[2]{"name","value"};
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
            WELVINIAMethodBrowser browser = obj as WELVINIAMethodBrowser;

            string name;
            // Argument 0 is read as a string name. A failure returns Error before the value is
            // read.
            if (!node.TryGetAttribute(shell, 0, out name))
                return WELVINIAReturn.Error;

            object value;
            // Argument 1 is read as an untyped object, so any script value can be passed through
            // to SetValue. A failed read returns Error and nothing is stored.
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;
            // No return value is set, which matches the declared Null return class.
            browser.SetValue(name, value);
            return WELVINIAReturn.Continue;
        }
    }
}
