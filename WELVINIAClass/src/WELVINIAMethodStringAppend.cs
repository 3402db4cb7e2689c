/*
 * Implements the string method "append", which adds a value to the text held in the referenced
 * variable. If the variable already holds a StringBuilder, that builder is extended in place.
 * Otherwise a new builder is filled with the old value and then the new one, and stored back into
 * the variable, so later appends take the in-place path.
 */
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringAppend : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Null; } }
        public string Name { get { return "append"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if(!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            string val;
            if(!node.TryGetAttribute(shell, 0, out val))
                return WELVINIAReturn.Error;

            if(obj is StringBuilder)
                ((StringBuilder)obj).Append(val);
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(obj);
                sb.Append(val);
                // Replaces the variable's previous value with the builder, tagged with this
                // method's Parent as its class.
                shell.SetVarObject(node.Ref, _Parent, sb);
            }
            return WELVINIAReturn.Continue;
        }
    }
}
