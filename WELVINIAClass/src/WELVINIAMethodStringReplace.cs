/*
 * Implements "replace": converts the referenced value to text and returns it with every occurrence
 * of attribute 0 replaced by attribute 1. If either attribute fails to resolve, Error is returned
 * before any replacing happens. For example, "a-b-c" with "-" and "+" gives "a+b+c".
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringReplace : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "replace"; } }
        public string[] Parameters { get { return new string[] { "value", "newValue" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string find;
            if(!node.TryGetAttribute(shell, 0, out find))
                return WELVINIAReturn.Error;

            string newStr;
            if(!node.TryGetAttribute(shell, 1, out newStr))
                return WELVINIAReturn.Error;

            node.SetReturnValue(shell, Convert.ToString(obj).Replace(find, newStr));
            return WELVINIAReturn.Continue;
        }
    }
}
