/*
 * Returns the month number of the receiver. A DateTime receiver is read directly, and other
 * receivers go through Convert.ToDateTime. A failed conversion ends the call with a Type error,
 * and no arguments are read.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeMonth : XMLSIMethod
    {
        private XMLSIClass _Parent;
        /// <summary>
        /// 當前物件
        /// </summary>
        public XMLSIClass Parent { get { return this._Parent; } set { this._Parent = value; } }
        /// <summary>
        /// 回傳實際型態，若無則為 WELVINIAScript.Null
        /// </summary>
        public XMLSIClass Return { get { return WELVINIAScript.Number; } }
        public string Name
        {
            get
            {
                return "month";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (node.TryGetRef(shell, out obj) == false) return WELVINIAReturn.Error;

            // The range is 1 to 12, with January as 1, so the number can be used directly without
            // adding an offset.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).Month);
            else
                try
                {
                    // A string is parsed with the current culture, so the day and month order in
                    // the text follows that culture. A null receiver gives 1.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.Month);
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
