/*
 * Implements the default calculate method. It reads its single argument as a number and stores
 * that number as the node's return value.
 */
using WELVINIA;

namespace WELVINIAClass
{
    // calculate ( value )
    // calculate value
    public class WELVINIAMethodCalculateDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            // The declared result class is always Number, whatever the argument was.
            get { return WELVINIAScript.Number; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            double c;

            // If the argument cannot be read as a double, Error is returned at once and no return
            // value is set on the node.
            if (!node.TryGetAttribute(shell, 0, out c))
                return WELVINIAReturn.Error;

            node.SetReturnValue(shell, c);
            return WELVINIAReturn.Continue;
        }
    }
}
