/*
 * Implements "saveImage" on a browser. Given a browser target and the arguments width, height and
 * path, it calls the browser's SaveImage and hands the result back to the script as an integer.
 */
using System;
using WELVINIA;
using Welneza;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowserSaveImage : XMLSIMethod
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
                return "saveImage";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[3] { "width", "height","path" };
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

            int width;
            // Arguments are read in the order width, height, path. The first one that
            // TryGetAttribute cannot supply ends the call with Error, so SaveImage runs only when
            // all three are present.
            if (!node.TryGetAttribute(shell, 0, out width))
                return WELVINIAReturn.Error;
            int height;
            if (!node.TryGetAttribute(shell, 1, out height))
                return WELVINIAReturn.Error;
            string path;
            // The path is passed to SaveImage as given. No check or change is made here.
            if (!node.TryGetAttribute(shell, 2, out path))
                return WELVINIAReturn.Error;

            // Convert.ToInt32 turns SaveImage's result into a number for the script. If that
            // result is a bool, true becomes 1 and false becomes 0.
            node.SetReturnValue(shell, Convert.ToInt32(method.SaveImage(width, height, path)));

            return WELVINIAReturn.Continue;
        }
    }
}
