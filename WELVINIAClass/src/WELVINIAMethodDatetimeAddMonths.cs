/*
 * Shifts the receiver by a whole number of calendar months and returns the new DateTime, leaving
 * the receiver unchanged. The month count is read first, then the receiver. A non-DateTime
 * receiver is converted with Convert.ToDateTime, and a conversion failure is reported as a Type
 * error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeAddMonths : XMLSIMethod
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
                return "addMonths";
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
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            object obj;
            if (node.TryGetRef(shell, out obj) == false) return WELVINIAReturn.Error;

            // The day is clamped to the length of the target month. For example, day 31 plus one
            // month that lands in a 30-day month gives day 30, while the time of day is kept.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).AddMonths(value));
            else
                try
                {
                    // A null receiver converts to DateTime.MinValue, so it is shifted from year 1
                    // instead of failing.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.AddMonths(value));
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
