/*
 * Implements "lastIndexOf": returns the position of the last occurrence of attribute 0 in the
 * referenced value's text, or -1 when it does not occur.
 */
using System;
using WELVINIA;

namespace WELVINIAClass {
    public class WELVINIAMethodStringLastIndexOf : XMLSIMethod {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Number; } }
        public string Name { get { return "lastIndexOf"; } }
        public string[] Parameters { get { return new string[] { "value", "index" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string val; int index = 0;
            if(!node.TryGetAttribute(shell, 0, out val))
                return WELVINIAReturn.Error;
            // With a start index, String.LastIndexOf searches backwards from that position toward
            // the beginning. For example, "abcabc" with "c" gives 5, but with index 4 it gives 2.
            // Without an index the whole text is searched.
            if(node.ContainsAttribute(1)) {
                if(!node.TryGetAttribute(shell, 1, out index))
                    return WELVINIAReturn.Error;
                node.SetReturnValue(shell, Convert.ToString(obj).LastIndexOf(val, index));
            }
            else
                node.SetReturnValue(shell, Convert.ToString(obj).LastIndexOf(val));

            return WELVINIAReturn.Continue;
        }
    }
}
