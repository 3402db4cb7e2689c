/*
 * Method with an empty name that takes no arguments and always sets null as the node's return
 * value, declaring its parent class as the return type.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodNullDefault : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return this._Parent; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            node.SetReturnValue(shell, null);

            return WELVINIAReturn.Continue;
        }
    }
}
