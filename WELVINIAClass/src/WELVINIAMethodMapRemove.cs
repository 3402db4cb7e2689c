/*
 * Script method remove deletes the entry named by its string argument from the Hashtable it is
 * called on, after the reference and type checks.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapRemove : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public string Name
        {
            get { return "remove"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "index" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            if (!(obj is Hashtable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;

            Hashtable Map = (Hashtable)obj;
            // Hashtable.Remove does nothing when the key is absent, so removing a missing key is
            // not an error and the call still returns Continue.
            Map.Remove(key);

            return WELVINIAReturn.Continue;
        }
    }
}
