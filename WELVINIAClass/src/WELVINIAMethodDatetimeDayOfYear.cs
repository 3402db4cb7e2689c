/*
 * Returns the position of the receiver's date within its year. A DateTime receiver is read
 * directly, and other receivers go through Convert.ToDateTime. A failed conversion ends the call
 * with a Type error, and no arguments are read.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeDayOfYear : XMLSIMethod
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
                return "dayOfYear";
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

            // The range is 1 to 366. Example: day 1 of month 2 gives 32, and the last day of a
            // leap year gives 366.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).DayOfYear);
            else
                try
                {
                    // A null receiver converts to DateTime.MinValue, so it gives 1.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.DayOfYear);
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
