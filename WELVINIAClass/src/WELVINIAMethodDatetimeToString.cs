/*
 * Formats the receiver as a string using the format given as the single argument. The format is
 * read before the receiver. A non-DateTime receiver goes through Convert.ToDateTime, and a failed
 * conversion ends the call with a Type error instead of a null result.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDatetimeToString : XMLSIMethod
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
                return "toString";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "format" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string format;
            // A null or empty format gives the general "G" pattern. Example: "yyyy" yields the
            // four-digit year alone.
            if (node.TryGetAttribute(shell, 0, out format) == false) return WELVINIAReturn.Error;

            object obj;
            if (node.TryGetRef(shell, out obj) == false) return WELVINIAReturn.Error;

            // An invalid format pattern throws FormatException from ToString in both branches.
            // Only in the branch below does the catch turn that exception into a Type error.
            if (obj is DateTime)
                node.SetReturnValue(shell, ((DateTime)obj).ToString(format));
            else
                try
                {
                    // Strings are parsed with the current culture, and a null receiver converts to
                    // DateTime.MinValue before it is formatted.
                    var dt = System.Convert.ToDateTime(obj);
                    node.SetReturnValue(shell, dt.ToString(format));
                }
                catch
                {
                    return shell.ThrowRef(node, WELVINIAErrorType.Type);
                }

            return WELVINIAReturn.Continue;
        }
    }
}
