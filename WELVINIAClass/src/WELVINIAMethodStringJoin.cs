/*
 * Implements "join": resolves every attribute of the node in order and concatenates them with no
 * separator, returning the result as a string. For attributes "a", "b", "c" the result is "abc"; a
 * node with no attributes yields an empty string.
 */
using System;
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringJoin : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "join"; } }
        public string[] Parameters { get { return new string[] { "?" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            StringBuilder sb = new StringBuilder();
            string str;
            for (int i = 0; i < node.Attribute.Count; i++)
            {
                // If any attribute fails to resolve, the whole call returns Error and the partly
                // built text is discarded.
                if (!node.TryGetAttribute(shell, i, out str))
                    return WELVINIAReturn.Error;
                sb.Append(str);
            }

            node.SetReturnValue(shell, sb.ToString());
            return WELVINIAReturn.Continue;
        }
    }
}
