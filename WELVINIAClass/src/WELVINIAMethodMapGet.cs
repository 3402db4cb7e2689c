/*
 * Script method get looks up a string key in the Hashtable it is called on and returns its value,
 * or null when the key is absent. An optional second argument supplies a fallback.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapGet : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Var; }
        }

        public string Name
        {
            get { return "get"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "key", "default" }; }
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

            if (node.ContainsAttribute(1))
            {
                object value = Map[key];
                // The fallback is read only when the lookup gives null, so its expression is not
                // evaluated for a found key. A key stored with a null value also takes the
                // fallback. Example: {a:1} with key b and default 0 returns 0.
                if (value == null && !node.TryGetAttribute(shell, 1, out value))
                    return WELVINIAReturn.Error;

                node.SetReturnValue(shell, value);
            }
            else
            {
                node.SetReturnValue(shell, Map[key]);
            }

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapGet()
        {
        }
    }
}
