/*
 * Implements "trimStart", which takes no parameters and returns the referenced value's text with
 * leading white space removed. For example, "  ab  " gives "ab  ". String.TrimStart returns a new
 * string rather than changing the original.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringTrimStart : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "trimStart"; } }
        public string[] Parameters { get { return null; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, Convert.ToString(obj).TrimStart());
            return WELVINIAReturn.Continue;
        }
    }
}
