/*
 * Implements "substring": returns part of the referenced text, starting at the index in attribute
 * 0 and taking an optional length from attribute 1. A request that runs past the end is clamped to
 * the end instead of rejected. A start index at or past the end returns null.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringSubstring : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "substring"; } }
        public string[] Parameters { get { return new string[] { "index", "length" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string str = Convert.ToString(obj);

            int index = 0;
            if(!node.TryGetAttribute(shell, 0, out index))
                return WELVINIAReturn.Error;

            if(node.ContainsAttribute(1))
            {
                int length = 0;
                if(!node.TryGetAttribute(shell, 1, out length))
                    return WELVINIAReturn.Error;

                // For example, "abcdef" with index 2 and length 3 gives "cde". With length 10 the
                // second branch returns "cdef", and with index 6 the result is null.
                if (index + length < str.Length)
                    node.SetReturnValue(shell, Convert.ToString(obj).Substring(index, length));
                else if (index < str.Length)
                    node.SetReturnValue(shell, str.Substring(index, str.Length - index));
                else
                    node.SetReturnValue(shell, null);
            }
            else if (index < str.Length)
                node.SetReturnValue(shell, str.Substring(index));
            else
                node.SetReturnValue(shell, null);

            return WELVINIAReturn.Continue;
        }
    }
}
