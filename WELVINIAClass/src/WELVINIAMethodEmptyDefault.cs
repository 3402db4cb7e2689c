/*
 * Implements the default empty method: with no parameters, it sets the node's return value to an
 * empty string and continues.
 */
using WELVINIA;

namespace WELVINIAClass
{
    // empty
    public class WELVINIAMethodEmptyDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            // The result class reported is the parent class, even though the stored value is a
            // string.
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
            node.SetReturnValue(shell, string.Empty);
            return WELVINIAReturn.Continue;
        }
    }
}
