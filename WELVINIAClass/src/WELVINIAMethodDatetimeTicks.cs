/*
 * Returns the receiver as a count of ticks, each tick being 100 nanoseconds since the start of
 * year 1. A DateTime receiver is read directly, and other receivers go through Convert.ToDateTime.
 * A failed conversion ends the call with a Type error.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeTicks : XMLSIMethod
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
                return "ticks";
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

            // The count is a long. One second equals 10,000,000 ticks, so the difference between
            // two ticks results divided by that number gives the seconds between them.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).Ticks);
            else
                try
                {
                    // A null receiver converts to DateTime.MinValue, whose tick count is 0.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.Ticks);
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
