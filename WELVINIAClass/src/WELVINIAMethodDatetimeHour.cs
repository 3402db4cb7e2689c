/*
 * Returns the hour of the receiver on the 24-hour clock. A DateTime receiver is read directly, and
 * other receivers go through Convert.ToDateTime. A failed conversion ends the call with a Type
 * error, and no arguments are read.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeHour : XMLSIMethod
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
                return "hour";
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

            // The range is 0 to 23. Example: half past two in the afternoon gives 14.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).Hour);
            else
                try
                {
                    // A string is parsed with the current culture. A null receiver converts to
                    // DateTime.MinValue and therefore gives 0.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.Hour);
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
