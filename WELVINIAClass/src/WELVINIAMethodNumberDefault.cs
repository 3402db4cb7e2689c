/*
 * Registers a method whose Name is empty and which takes one numeric parameter. It returns that
 * number unchanged as the node's return value, and like its siblings it reports Parent as its
 * Return class.
 */
using System.Web.Security;
using System.Xml.XPath;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodNumberDefault : XMLSIMethod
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
            get
            {
                return new string[]
                {
                    "value"
                };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // The 0 initializer is always overwritten, because an out argument must be assigned by
            // TryGetAttribute.
            double value = 0;
            // A value that cannot be read as a double ends the call with Error.
            if (!node.TryGetAttribute(shell, 0, out value)) return WELVINIAReturn.Error;

            // Passes the parsed number through unchanged, so 7.5 stays 7.5.
            node.SetReturnValue(shell, value);
            return WELVINIAReturn.Continue;
        }
    }
}
