/*
 * Implements XMLSIMethod as a method that does nothing: empty name, null parameter list, script
 * null as result, and an Execute that only signals Continue.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCaseDefault : XMLSIMethod
    {

        /// <summary>
        /// The only state; it is reached only through Parent.
        /// </summary>
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            // Null rather than an empty array, so readers must handle null.
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Ignores shell and node and always returns Continue.
            return WELVINIAReturn.Continue;
        }
    }
}
