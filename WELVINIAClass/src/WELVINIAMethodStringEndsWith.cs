/*
 * Implements "endsWith". It reads the suffix from attribute 0, then converts the referenced value
 * to text. It returns 1 if the text ends with the suffix and 0 otherwise, because Convert.ToInt32
 * turns the boolean into those numbers. For example, "report.txt" with ".txt" gives 1.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringEndsWith : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "endsWith"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string str;
            if(!node.TryGetAttribute(shell, 0, out str))
                return WELVINIAReturn.Error;

            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            node.SetReturnValue(shell, Convert.ToInt32(Convert.ToString(obj).EndsWith(str)));
            return WELVINIAReturn.Continue;
        }
    }
}
