/*
 * Returns the weekday of the receiver. A DateTime receiver is read directly, and other receivers
 * go through Convert.ToDateTime. A failed conversion ends the call with a Type error, and no
 * arguments are read.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeDayOfWeek : XMLSIMethod
    {
        private XMLSIClass _Parent;
        /// <summary>
        /// 當前物件
        /// </summary>
        public XMLSIClass Parent { get { return this._Parent; } set { this._Parent = value; } }
        /// <summary>
        /// 回傳實際型態，若無則為 WELVINIAScript.Null
        /// </summary>
        public XMLSIClass Return { get { return WELVINIAScript.String; } }
        public string Name
        {
            get
            {
                return "dayOfWeek";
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

            // The value handed to SetReturnValue is the DayOfWeek enum itself, from Sunday (0) to
            // Saturday (6), not a number or a name.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).DayOfWeek);
            else
                try
                {
                    // A null receiver converts to DateTime.MinValue, which falls on a Monday, so
                    // null yields Monday rather than an error.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.DayOfWeek);
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
