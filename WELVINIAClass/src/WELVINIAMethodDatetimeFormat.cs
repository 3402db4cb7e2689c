/*
 * Formats a date value passed as an argument, not the receiver, into a string using a .NET format
 * pattern. Unlike toString, an unusable value yields a null result and execution continues instead
 * of raising a Type error. Both arguments are read before any branch runs.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeFormat : XMLSIMethod
    {
        private XMLSIClass _Parent;
        /// <summary>
        /// 當前物件
        /// </summary>
        public XMLSIClass Parent { get { return this._Parent; } set { this._Parent = value; } }
        /// <summary>
        /// 回傳實際型態，若無則為 WELVINIAScript.Null
        /// </summary>
        public XMLSIClass Return { get { return WELVINIAScript.String; } }
        public string Name
        {
            get
            {
                return "format";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "value", "format" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object value;
            // The value is read as a plain object so that null and non-DateTime values reach the
            // branches below.
            if (node.TryGetAttribute(shell, 0, out value) == false) return WELVINIAReturn.Error;

            string format;
            if (node.TryGetAttribute(shell, 1, out format) == false) return WELVINIAReturn.Error;

            // A null value gives a null result, and the format is never applied.
            if (value == null) node.SetReturnValue(shell, null);

            else
                if (value is DateTime)
                    node.SetReturnValue(shell, ((DateTime)value).ToString(format));
                else
                    try
                    {
                        // Strings are parsed with the current culture. If the conversion or the
                        // formatting inside this try throws, the result is null.
                        var dt = System.Convert.ToDateTime(value);
                        node.SetReturnValue(shell, dt.ToString(format));
                    }
                    catch
                    {
                        node.SetReturnValue(shell, null);
                    }

            return WELVINIAReturn.Continue;
        }
    }
}
