/*
 * Implements "remove", which shortens the referenced value's text by a count given in attribute 0.
 * A positive count keeps that many leading characters and drops the rest. A negative count drops
 * that many characters from the end, and zero returns the text unchanged.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringRemove : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "remove"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj = null;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            int length = 0;
            if(!node.TryGetAttribute(shell, 0, out length))
                return WELVINIAReturn.Error;

            // For example, "abcdef" with 2 becomes String.Remove(2) and gives "ab".
            if(length > 0)
                node.SetReturnValue(shell, Convert.ToString(obj).Remove(length));
            else {
                string str = Convert.ToString(obj);
                // For example, "abcdef" with -2 gives "abcd". If the negative count is larger than
                // the length, no return value is set, but the call still returns Continue.
                if(str.Length + length >= 0) {
                    str = str.Remove(str.Length + length);
                    node.SetReturnValue(shell, str);
                }
            }
            return WELVINIAReturn.Continue;
        }
    }
}
