/*
 * Implements "length", which takes no parameters and returns the character count of the referenced
 * value converted to text. A StringBuilder held by the variable is measured through its ToString,
 * so text built by "append" is counted too.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringLength : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Number; } }
        public string Name { get { return "length"; } }
        public string[] Parameters { get { return null; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, Convert.ToString(obj).Length);
            return WELVINIAReturn.Continue;
        }
    }
}
