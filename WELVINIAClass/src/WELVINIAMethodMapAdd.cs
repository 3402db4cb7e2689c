/*
 * Script method add inserts a key and a value into the Hashtable it is called on. The key argument
 * is read as a string and the value as any object, and the table changes only after both have been
 * read.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapAdd : XMLSIMethod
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
            get { return "add"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "key", "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj1;
            if (!node.TryGetRef(shell, out obj1))
                return WELVINIAReturn.Error;

            if (!(obj1 is Hashtable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
                return WELVINIAReturn.Error;

            object value;
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;

            Hashtable Map = (Hashtable) obj1;
            // Hashtable.Add throws on a key that is already present, unlike the indexer used by
            // set, so add cannot overwrite an existing entry.
            Map.Add(key, value);

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapAdd()
        {

        }
    }
}
