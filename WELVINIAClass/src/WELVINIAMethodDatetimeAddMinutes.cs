/*
 * Adds a whole number of minutes to the receiver and returns the shifted DateTime, leaving the
 * receiver unchanged. The minute count is read first, then the receiver. A non-DateTime receiver
 * is converted with Convert.ToDateTime, and a conversion failure is reported as a Type error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeAddMinutes : XMLSIMethod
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
                return "addMinutes";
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
            // Example: value 90 moves 10:45 to 12:15. Overflow past midnight rolls into the next
            // day, and a negative value moves the time backward.
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            object obj;
            if (node.TryGetRef(shell, out obj) == false) return WELVINIAReturn.Error;

            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).AddMinutes(value));
            else
                try
                {
                    // Strings are parsed with the current culture, and null converts to
                    // DateTime.MinValue.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.AddMinutes(value));
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
