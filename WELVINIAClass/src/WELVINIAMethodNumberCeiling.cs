/*
 * Exposes "ceiling" as a one-parameter script method that rounds its numeric argument up to the
 * next whole number. It keeps the same Parent-as-Return pattern as its sibling methods, so the
 * result's class is whatever class this method is attached to.
 */
using System;
using System.Xml.XPath;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodNumberCeiling : XMLSIMethod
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
            get { return "ceiling"; }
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
            // If the first argument fails to read as a double, Execute stops with Error before
            // touching the node's return value.
            if (!node.TryGetAttribute(shell, 0, out value)) return WELVINIAReturn.Error;

            // Rounds toward positive infinity: 2.1 gives 3, while -2.1 gives -2.
            node.SetReturnValue(shell, Math.Ceiling(value));
            return WELVINIAReturn.Continue;
        }
    }
}
