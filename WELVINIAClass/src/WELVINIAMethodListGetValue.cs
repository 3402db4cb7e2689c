/*
 * Script method getValue reads the value at a numeric position of the NameValueCollection it is
 * called on and sets it as the node's return value. The target is checked first and then the index
 * argument. Either failure stops with an error before anything is read.
 */
using System;
using System.Collections.Specialized;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodListGetValue : XMLSIMethod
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
            get { return "getValue"; }
        }

        public string[] Parameters
        {
            get
            {
                return new string[] { "index" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            if (!(obj is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            int index;
            if (!node.TryGetAttribute(shell, 0, out index))
                return WELVINIAReturn.Error;

            NameValueCollection Map = (NameValueCollection) obj;

            // NameValueCollection.Get(int) joins all values under that position's key with commas,
            // so a key added with 1 and then 2 yields "1,2".
            node.SetReturnValue(shell, Map.Get(index));

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodListGetValue()
        {

        }
    }
}
