/*
 * Script method clear removes every entry from the Hashtable it is called on, in place, after
 * checking that the target is a Hashtable. It takes no arguments and returns no value.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapClear : XMLSIMethod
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
            get { return "clear"; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj1;
            if (!node.TryGetRef(shell, out obj1))
                return WELVINIAReturn.Error;

            if (!(obj1 is Hashtable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            Hashtable Map = (Hashtable)obj1;
            // The table itself is emptied rather than replaced, so every script variable holding
            // this same Hashtable sees it empty.
            Map.Clear();

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapClear()
        {
        }
    }
}
