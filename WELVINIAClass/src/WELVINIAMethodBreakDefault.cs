/*
 * Implements the script's break statement as an unnamed default method with no parameters. Execute
 * reads nothing from the shell or node and only hands Break back to the interpreter.
 */
using WELVINIA;

namespace WELVINIAClass
{
    // break ( )
    // break
    public class WELVINIAMethodBreakDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            // The result class is the owning class rather than a fixed type class.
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
            return WELVINIAReturn.Break;
        }
    }
}
