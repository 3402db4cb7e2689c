/*
 * Implements "startsWith". It reads the prefix from attribute 0, then converts the referenced
 * value to text. It returns 1 when the text begins with the prefix and 0 otherwise, using
 * Convert.ToInt32 on the boolean. For example, "report.txt" with "rep" gives 1.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringStartsWith : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "startsWith"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string str;
            if(!node.TryGetAttribute(shell, 0, out str))
                return WELVINIAReturn.Error;

            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            node.SetReturnValue(shell, Convert.ToInt32(Convert.ToString(obj).StartsWith(str)));
            return WELVINIAReturn.Continue;
        }
    }
}
