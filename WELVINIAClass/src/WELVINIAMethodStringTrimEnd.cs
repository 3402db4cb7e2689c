/*
 * Implements "trimEnd", which takes no parameters and returns the referenced value's text with
 * trailing white space removed. For example, "  ab  " gives "  ab". String.TrimEnd returns a new
 * string rather than changing the original.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringTrimEnd : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "trimEnd"; } }
        public string[] Parameters { get { return null; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, Convert.ToString(obj).TrimEnd());
            return WELVINIAReturn.Continue;
        }
    }
}
