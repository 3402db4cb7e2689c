/*
 * Compares two date values passed as arguments and returns their ordering as a number. Unlike the
 * accessor methods, it reads no receiver. If either argument cannot be read as a DateTime, Execute
 * stops with Error before comparing.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeCompare : XMLSIMethod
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
                return "compare";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "compare" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            DateTime value;
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            DateTime compare;
            if (node.TryGetAttribute(shell, 1, out compare) == false) return WELVINIAReturn.Error;

            // The result is negative when value is earlier, zero when the two are equal, and
            // positive when value is later. Example: 08:00 against 09:00 on the same day gives a
            // negative number. Only ticks are compared, so Kind is ignored.
            node.SetReturnValue(shell, value.CompareTo(compare));

            return WELVINIAReturn.Continue;
        }
    }
}
