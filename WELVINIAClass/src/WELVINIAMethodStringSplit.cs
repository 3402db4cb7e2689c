/*
 * Implements "split", which breaks the referenced value's text into an ArrayList of pieces. Each
 * character of attribute 0 is a separate separator, not one whole delimiter, so "a,b;c" split on
 * ",;" gives "a", "b" and "c".
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringSplit : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// The "array" class is looked up by name on the first read of Return and cached here. It
        /// stays null until then.
        /// </summary>
        private XMLSIClass _Return = null;
        public XMLSIClass Return
        {
            get {
                if(_Return == null)
                    _Return = WELVINIAScript.GetClass("array");
                return _Return;
            }
        }

        public string Name { get { return "split"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string str;
            if(!node.TryGetAttribute(shell, 0, out str))
                return WELVINIAReturn.Error;

            // Optional attribute 1 chooses how empty pieces are handled: 0 keeps them and any
            // other number drops them. For example, "a,,b" on "," gives "a", "", "b" with 0 and
            // "a", "b" otherwise. Without attribute 1, empty pieces are kept.
            if(node.ContainsAttribute(1))
            {
                int op = 0;
                if(!node.TryGetAttribute(shell, 1, out op))
                    return WELVINIAReturn.Error;
                if(op == 0)
                    node.SetReturnValue(shell, new System.Collections.ArrayList(
                        Convert.ToString(obj).Split(str.ToCharArray(), StringSplitOptions.None)));
                else
                    node.SetReturnValue(shell, new System.Collections.ArrayList(
                        Convert.ToString(obj).Split(str.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)));
            }
            else
                node.SetReturnValue(shell, new System.Collections.ArrayList(
                    Convert.ToString(obj).Split(str.ToCharArray())));
            return WELVINIAReturn.Continue;
        }
    }
}
