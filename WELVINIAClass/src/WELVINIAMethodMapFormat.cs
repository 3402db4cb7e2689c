/*
 * Script method format, for each entry of the Hashtable it is called on, runs the node's body and
 * then appends the given text format's output to one StringBuilder. It returns the combined text
 * as a string. As in foreach, the current entry is reachable as "key" and "value" through a
 * WELVINIAMethodMap installed as the shell's entry resolver, and the earlier resolver is restored
 * on each exit path.
 */
using System;
using System.Collections;
using System.Text;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapFormat : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.String; }
        }

        public string Name
        {
            get { return "format"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "format" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj1, obj2;
            if (!node.TryGetRef(shell, out obj1))
                return WELVINIAReturn.Error;

            if (!(obj1 is Hashtable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            if (!node.TryGetAttribute(shell, 0, out obj2))
                return WELVINIAReturn.Error;

            // The format argument must be a WELVINIATextFormat. Anything else is a type error on
            // argument 0, raised before the resolver is swapped.
            if (!(obj2 is WELVINIATextFormat))
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

            WELVINIATextFormat format = (WELVINIATextFormat)obj2;

            Hashtable Map = (Hashtable)obj1;
            WELVINIAReturn ret;

            StringBuilder output = new StringBuilder();

            WELVINIAMethodMap meta = new WELVINIAMethodMap(Map);
            WELVINIAEntry prve = shell.SetEntry(new WELVINIAEntry(meta.GetEntry));

            foreach (DictionaryEntry entry in Map)
            {
                meta.EntryData = entry;

                ret = WELVINIAScript.Run(shell, node);

                if (ret == WELVINIAReturn.Break)
                    break;

                // Next (continue) skips the template for this entry only, which lets the body filter
                // entries out. Break stops the loop but keeps the text written so far.
                if (ret == WELVINIAReturn.Next)
                    continue;

                // Any other result stops the loop at once: the resolver is restored and the text
                // built so far is dropped, since no return value is set.
                if (ret != WELVINIAReturn.Continue)
                {
                    shell.SetEntry(prve);
                    return ret;
                }

                // Example: for {a:1, b:2} with a body that returns Next on entry a, only the
                // formatted text for b reaches the output.
                if ((ret = format.Run(shell, node, output)) != WELVINIAReturn.Continue)
                {
                    shell.SetEntry(prve);
                    return ret;
                }
            }

            shell.SetEntry(prve);

            node.SetReturnValue(shell, output.ToString());

            return WELVINIAReturn.Continue;
        }
    }
}
