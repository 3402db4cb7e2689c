/*
 * Script method set stores a value under a string key in the Hashtable it is called on. It writes
 * only after the reference check, the type check and both arguments have succeeded.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapSet : XMLSIMethod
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
            get { return "set"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "key", "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj, value;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            if (!(obj is Hashtable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;

            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;

            Hashtable Map = (Hashtable)obj;
            // The indexer replaces an existing value instead of throwing as Hashtable.Add does in
            // the add method. So set on {a:1} with a and 2 gives {a:2}.
            Map[key] = value;

            return WELVINIAReturn.Continue;
        }
    }
}
