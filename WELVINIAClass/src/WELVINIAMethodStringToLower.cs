/*
 * Implements "toLower", a parameterless method that converts the referenced value to text and
 * returns it in lower case. For example, "AbC" gives "abc". String.ToLower applies the current
 * culture's casing rules and returns a new string.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringToLower : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "toLower"; } }
        public string[] Parameters { get { return null; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, Convert.ToString(obj).ToLower());
            return WELVINIAReturn.Continue;
        }
    }
}
