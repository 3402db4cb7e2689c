/*
 * Runs a node's script body with a Hashtable as the shell's entry lookup. Execute resolves the
 * node's reference, wraps the table in WELVINIAMethodMap and installs that wrapper's Get as the
 * shell entry. It then runs the body and puts the previous entry back.
 */
namespace WELVINIAClass
{
    using System.Collections;
    using WELVINIA;

    public class WELVINIAMethodMapEntry : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }

        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "entry";
            }
        }

        public string[] Parameters
        {
            get
            {
                return null;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj2;
            // When the reference cannot be resolved, the method returns Error without raising
            // anything of its own.
            if (!node.TryGetRef(shell, out obj2))
            {
                return WELVINIAReturn.Error;
            }
            // Only a Hashtable can be wrapped, so any other object is reported as a type error on
            // this node.
            if (!(obj2 is Hashtable))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            Hashtable map = (Hashtable) obj2;
            WELVINIAMethodMap map2 = new WELVINIAMethodMap(map);
            WELVINIAEntry entry = shell.SetEntry(new WELVINIAEntry(map2.Get));
            WELVINIAReturn ret = WELVINIAScript.Run(shell, node);
            // Restoring before ret is inspected means every result, Continue or not, leaves the
            // outer entry in place.
            shell.SetEntry(entry);
            if (ret != WELVINIAReturn.Continue)
            {
                return ret;
            }
            return WELVINIAReturn.Continue;
        }
    }
}
