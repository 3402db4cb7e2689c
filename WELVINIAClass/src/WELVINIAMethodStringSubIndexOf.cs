/*
 * Implements "subIndexOf": returns the part of the referenced text that comes before the first
 * occurrence of attribute 0. The search starts from an optional index given in attribute 1. For
 * example, "key=value" with "=" gives "key".
 */
using System;
using WELVINIA;

namespace WELVINIAClass {
    public class WELVINIAMethodStringSubIndexOf : XMLSIMethod {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "subIndexOf"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string str = Convert.ToString(obj), val;
            int index = 0;
            if(!node.TryGetAttribute(shell, 0, out val))
                return WELVINIAReturn.Error;
            if(node.ContainsAttribute(1) && !node.TryGetAttribute(shell, 1, out index))
                return WELVINIAReturn.Error;

            // The returned prefix always starts at position 0, even when a start index moved the
            // search forward.
            int op = str.IndexOf(val, index);
            // When the search finds nothing, optional attribute 2 supplies the result; without it
            // the result is null. For example, "key" with "=" and a fallback of "none" gives
            // "none".
            if(op >= 0)
                node.SetReturnValue(shell, str.Substring(0, op));
            else if(node.ContainsAttribute(2)) {
                string str2;
                if(!node.TryGetAttribute(shell, 2, out str2))
                    return WELVINIAReturn.Error;
                node.SetReturnValue(shell, str2);
            }
            else
                node.SetReturnValue(shell, null);

            return WELVINIAReturn.Continue;
        }
    }
}
