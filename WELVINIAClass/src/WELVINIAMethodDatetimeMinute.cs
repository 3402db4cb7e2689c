/*
 * Returns the minute part of the receiver's time. A DateTime receiver is read directly, and other
 * receivers go through Convert.ToDateTime. A failed conversion ends the call with a Type error,
 * and no arguments are read.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeMinute : XMLSIMethod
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
                return "minute";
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

            // The range is 0 to 59. Example: 14:05 gives 5, because hours are not folded in.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).Minute);
            else
                try
                {
                    // A string is parsed with the current culture. A null receiver converts to
                    // DateTime.MinValue and gives 0.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.Minute);
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
