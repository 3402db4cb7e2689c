/*
 * Implements "indexOf": returns the position of the first occurrence of attribute 0 within the
 * referenced value's text, or -1 when it does not occur. The search starts from an optional index
 * given in attribute 1.
 */
using System;
using WELVINIA;

namespace WELVINIAClass {
    public class WELVINIAMethodStringIndexOf : XMLSIMethod {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Number; } }
        public string Name { get { return "indexOf"; } }
        public string[] Parameters { get { return new string[] { "value", "index" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
            object obj;
            string val;
            // Defaults to 0 so the whole text is searched when no start index is supplied. For
            // example, "abcabc" with "c" gives 2, and the same call with index 3 gives 5.
            int index = 0;
            if(!node.TryGetAttribute(shell, 0, out val))
                return WELVINIAReturn.Error;
            if(node.ContainsAttribute(1) && !node.TryGetAttribute(shell, 1, out index))
                return WELVINIAReturn.Error;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, Convert.ToString(obj).IndexOf(val, index));
            return WELVINIAReturn.Continue;
        }
    }
}
