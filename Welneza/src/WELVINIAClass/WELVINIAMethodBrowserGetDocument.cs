/*
 * Implements the parameterless script method "getDocument". Execute resolves the target, requires
 * it to be a WELVINIAMethodBrowser, and sets the result of its GetDocument as the call's return
 * value, whose declared class is String.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserGetDocument : XMLSIMethod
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
                return WELVINIAScript.String;
            }
        }
        /// <summary>
        /// 方法的名称
        /// </summary>
        public string Name
        {
            get
            {
                return "getDocument";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // A null parameter list declares that the method takes no arguments, and Execute
                // reads none.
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
            // A failed target lookup returns Error directly. A target of another type goes through
            // shell.ThrowRef with WELVINIAErrorType.Type, and that result is what Execute returns.
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }
            if (!(obj is WELVINIAMethodBrowser))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            WELVINIAMethodBrowser method = obj as WELVINIAMethodBrowser;
            // The document is passed through as produced by the browser. No conversion happens
            // here.
            node.SetReturnValue(shell, method.GetDocument());
            return WELVINIAReturn.Continue;
        }
    }
}
