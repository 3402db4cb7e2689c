/*
 * Script method merge for NameValueCollections appends every key and value of the argument list to
 * the list it is called on, changing it in place. Both objects are type-checked before the loop
 * starts, so a failed check leaves the target untouched.
 */
using System;
using System.Collections.Specialized;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodListMerge : XMLSIMethod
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
            get { return "merge"; }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "list" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj1, obj2;
            if (!node.TryGetRef(shell, out obj1))
                return WELVINIAReturn.Error;

            if (!(obj1 is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            if (!node.TryGetAttribute(shell, 0, out obj2))
                return WELVINIAReturn.Error;

            if (!(obj2 is NameValueCollection))
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

            NameValueCollection target = (NameValueCollection)obj1;
            NameValueCollection merge = (NameValueCollection)obj2;

            // Add does not replace: a key already in the target keeps its value and gains the
            // merged one, so a=1 merged with a=2 reads back as "1,2". Values taken with Get(i) are
            // already comma-joined.
            for (int i = 0; i < merge.Count; i++)
                target.Add(merge.GetKey(i), merge.Get(i));

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodListMerge()
        {

        }
    }
}
