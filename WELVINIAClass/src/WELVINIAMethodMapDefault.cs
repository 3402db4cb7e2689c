/*
 * Method with an empty name that declares its parent class as the return type. Given an argument,
 * it passes that Hashtable through as the result. Given none, it creates a new empty Hashtable.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapDefault : XMLSIMethod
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
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            if (node.ContainsAttribute(0))
            {
                object obj;

                if (!node.TryGetAttribute(shell, 0, out obj))
                    return WELVINIAReturn.Error;

                // A non-Hashtable argument is reported as a type error on argument 0, so only real
                // maps are passed through.
                if (!(obj is Hashtable))
                    return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

                node.SetReturnValue(shell, obj);
            }
            else
            {
                node.SetReturnValue(shell, new Hashtable());
            }

            return WELVINIAReturn.Continue;
        }
    }
}
