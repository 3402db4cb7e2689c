/*
 * Implements the unnamed default method of the string class, which produces a starting value. If
 * attribute 0 is present, it returns that text. Without attribute 0 it returns an empty
 * StringBuilder, which "append" then extends in place instead of replacing.
 */
using System;
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringDefault : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.String; } }
        public string Name { get { return ""; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            if(node.ContainsAttribute(0))
            {
                string str;
                if(!node.TryGetAttribute(shell, 0, out str))
                    return WELVINIAReturn.Error;

                // Returns the resolved text itself as a string, not as a builder.
                node.SetReturnValue(shell, str);
            }
            else
                node.SetReturnValue(shell, new StringBuilder());

            return WELVINIAReturn.Continue;
        }
    }
}
