/*
 * Appends the text of attribute 0 to the buffer of the shell's current location and lets the
 * script continue.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAMethodWriteDefault : XMLSIMethod
    {
        #region 属性
        XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        /// <summary>
        /// The empty Name is the key under which the write class stores this method, so
        /// GetMethod("") returns it.
        /// </summary>
        public String Name
        {
            get { return ""; }
        }

        /// <summary>
        /// Parameters is null rather than an empty array, so any caller that reads it has to handle
        /// null.
        /// </summary>
        public String[] Parameters
        {
            get { return null; }
        }
        #endregion

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            String str;
            // Error is returned when the text attribute cannot be read, and nothing is written.
            if (!node.TryGetAttribute(shell, 0, out str))
                return WELVINIAReturn.Error;
            shell.Environ.Location.Buffer.Append(str);
            return WELVINIAReturn.Continue;
        }
    }
}
