/*
 * Script method merge for maps copies every entry of the argument Hashtable into the one it is
 * called on, in place. The optional index argument sets the rule for keys present in both: 0, the
 * default, keeps the target's value, and any other number takes the merged value.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapMerge : XMLSIMethod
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
            get { return "merge"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value", "index" }; }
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

            if (!(obj2 is Hashtable))
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

            int index = 0;

            if (node.ContainsAttribute(1) && !node.TryGetAttribute(shell, 1, out index))
                return WELVINIAReturn.Error;

            Hashtable target = (Hashtable)obj1;
            Hashtable merge = (Hashtable)obj2;

            // Example: target {a:1} merged with {a:2, b:3} becomes {a:1, b:3} with index 0 and
            // {a:2, b:3} with index 1. Keys found only in the merged map are added either way, and
            // the merged map itself is not changed.
            foreach (DictionaryEntry entry in merge)
            {
                if (index == 0)
                {
                    if (!target.ContainsKey(entry.Key))
                        target[entry.Key] = entry.Value;
                }
                else
                {
                    target[entry.Key] = entry.Value;
                }
            }

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapMerge()
        {

        }
    }
}
