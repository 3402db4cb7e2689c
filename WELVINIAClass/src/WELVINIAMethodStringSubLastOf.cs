/*
 * Implements "subLastOf": returns the text that follows the last occurrence of attribute 0 in the
 * referenced value. For example, "a/b/c" with "/" gives "c".
 */
using System;
using WELVINIA;

namespace WELVINIAClass {
    public class WELVINIAMethodStringSubLastOf : XMLSIMethod {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "subLastOf"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string str = Convert.ToString(obj), val;
            if(!node.TryGetAttribute(shell, 0, out val))
                return WELVINIAReturn.Error;

            int op = str.LastIndexOf(val);
            // Adds the match's length to skip past the match itself, so "x::y" with "::" gives "y"
            // rather than "::y".
            if(op >= 0)
                node.SetReturnValue(shell, str.Substring(op + val.Length));
            else if(node.ContainsAttribute(1)) {
                string str2;
                if(!node.TryGetAttribute(shell, 1, out str2))
                    return WELVINIAReturn.Error;
                node.SetReturnValue(shell, str2);
            }
            else
                node.SetReturnValue(shell, null);

            return WELVINIAReturn.Continue;
        }
    }
}
