/*
 * Adds a whole number of milliseconds to the receiver and returns the new DateTime, leaving the
 * receiver unchanged. The count is read before the receiver. A DateTime receiver is used directly;
 * any other receiver goes through Convert.ToDateTime, and a failed conversion is reported as a
 * Type error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeAddMilliseconds : XMLSIMethod
    {
        private XMLSIClass _Parent;
        /// <summary>
        /// 當前物件
        /// </summary>
        public XMLSIClass Parent { get { return this._Parent; } set { this._Parent = value; } }
        /// <summary>
        /// 回傳實際型態: datetime
        /// </summary>
        public XMLSIClass Return { get { return this._Parent; } }
        public string Name
        {
            get
            {
                return "addMilliseconds";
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
            int value;
            // Example: value 1500 adds one and a half seconds, so 10:00:00.000 becomes
            // 10:00:01.500.
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            object obj;
            if (node.TryGetRef(shell, out obj) == false) return WELVINIAReturn.Error;

            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).AddMilliseconds(value));
            else
                try
                {
                    // A null receiver becomes DateTime.MinValue here, so adding to null gives a
                    // time near the start of year 1 rather than an error.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.AddMilliseconds(value));
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
