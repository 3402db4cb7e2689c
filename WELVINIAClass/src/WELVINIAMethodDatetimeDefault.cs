/*
 * Acts as the datetime constructor and is registered under an empty name. It reads one argument as
 * a DateTime and returns it unchanged as the new value, typed as the owning class.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// 建構式
    /// </summary>
    public class WELVINIAMethodDatetimeDefault : XMLSIMethod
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
                return "";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "value" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            DateTime value;
            // No receiver is read. Turning the argument into a DateTime is left entirely to
            // TryGetAttribute, so an argument that cannot be read that way ends the call with
            // Error rather than a Type error.
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            node.SetReturnValue(shell, value);

            return WELVINIAReturn.Continue;
        }
    }
}
