/*
 * Returns the current local date with its time set to midnight, typed as the owning class. It
 * reads no arguments and no receiver.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeToday : XMLSIMethod
    {
        private XMLSIClass _Parent;
        /// <summary>
        /// 當前物件
        /// </summary>
        public XMLSIClass Parent { get { return this._Parent; } set { this._Parent = value; } }
        /// <summary>
        /// 回傳實際型態，若無則為 WELVINIAScript.Null
        /// </summary>
        public XMLSIClass Return { get { return this._Parent; } }
        public string Name
        {
            get
            {
                return "today";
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
            // DateTime.Today has Kind Local and a time of 00:00:00. Example: a call at 15:42 still
            // returns midnight at the start of that same day.
            node.SetReturnValue(shell, DateTime.Today);

            return WELVINIAReturn.Continue;
        }
    }
}
