/*
 * Adds a whole number of hours to the receiver and returns the new DateTime through the node,
 * leaving the receiver itself unchanged. Execute reads the hour count first, then the receiver via
 * TryGetRef. A DateTime receiver is used directly; any other receiver is first converted with
 * Convert.ToDateTime.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeAddHours : XMLSIMethod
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
                return "addHours";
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
            // Example: a receiver at 23:30 with value 2 gives 01:30 on the next day, and a
            // negative value moves the time backward.
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            object obj;
            if (node.TryGetRef(shell, out obj) == false) return WELVINIAReturn.Error;

            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).AddHours(value));
            else
                try
                {
                    // Strings are parsed with the current culture, and a null receiver converts to
                    // DateTime.MinValue instead of failing. Cast and parse errors are reported as
                    // a Type error.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.AddHours(value));
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
