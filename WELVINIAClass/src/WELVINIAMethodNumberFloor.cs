/*
 * Exposes "floor" as a one-parameter script method that rounds its numeric argument down to a
 * whole number. The result is stored on the calling node, and its class is reported through Return
 * as the Parent this method belongs to.
 */
using System;
using System.Xml.XPath;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodNumberFloor : XMLSIMethod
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
            get { return "floor"; }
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
            double value;
            // A first argument that is not readable as a double yields Error, and no result is
            // set.
            if (!node.TryGetAttribute(shell, 0, out value)) return WELVINIAReturn.Error;

            // Rounds toward negative infinity: 2.9 gives 2, while -2.1 gives -3.
            node.SetReturnValue(shell, Math.Floor(value));
            return WELVINIAReturn.Continue;
        }
    }
}
