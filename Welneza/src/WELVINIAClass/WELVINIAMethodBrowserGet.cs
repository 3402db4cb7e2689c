/*
 * Implements the script method "get" on a browser object. Execute resolves the object the call is
 * made on and requires it to be a WELVINIAMethodBrowser. It reads argument 0 as a string name and
 * hands the browser's GetValue result for that name back to the script.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserGet : XMLSIMethod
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
                return WELVINIAScript.Var;
            }
        }
        /// <summary>
        /// 方法的名称
        /// </summary>
        public string Name
        {
            get
            {
                return "get";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[2] { "name", "value" };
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
            // TryGetRef resolves the object the method is invoked on. A failed lookup ends the
            // call with Error directly, while a target of the wrong type is raised through
            // shell.ThrowRef with a Type error, and that result is returned unchanged.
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
            // Only a failed read of argument 0 stops the call here, with Error. The browser is not
            // touched in that case.
            if (!node.TryGetAttribute(shell, 0, out name))
                return WELVINIAReturn.Error;

            // The value from GetValue becomes the call's return value, and Continue lets the
            // script proceed.
            node.SetReturnValue(shell,browser.GetValue(name));
            return WELVINIAReturn.Continue;
        }
    }
}
