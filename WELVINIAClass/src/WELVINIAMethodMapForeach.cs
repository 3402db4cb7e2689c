/*
 * Script method foreach runs the node's body once for each entry of the Hashtable it is called on.
 * The current entry's key and value are reachable through a WELVINIAMethodMap installed as the
 * shell's entry resolver. The resolver that SetEntry hands back is restored on every exit path, so
 * names resolve as before once the loop ends.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapForeach : XMLSIMethod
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
            get { return "foreach"; }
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

            WELVINIAReturn ret;
            WELVINIAMethodMap meta = new WELVINIAMethodMap(Map);
            WELVINIAEntry prve = shell.SetEntry(new WELVINIAEntry(meta.GetEntry));

            // Hashtable order is unspecified, so entries may arrive in any order. The body must
            // not add or remove map entries, because Hashtable enumeration throws once the table
            // changes.
            foreach (DictionaryEntry entry in Map)
            {
                meta.EntryData = entry;

                ret = WELVINIAScript.Run(shell, node);

                // Break ends the loop as a normal completion, Next moves on to the next entry. Any
                // other result stops the loop and is passed up.
                if (ret == WELVINIAReturn.Break)
                    break;

                if (ret != WELVINIAReturn.Continue && ret != WELVINIAReturn.Next)
                {
                    shell.SetEntry(prve);
                    return ret;
                }
            }

            shell.SetEntry(prve);

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapForeach()
        {
        }
    }
}
