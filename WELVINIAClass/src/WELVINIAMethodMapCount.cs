/*
 * Script method count returns the number of entries in the Hashtable it is called on as a number,
 * after the reference and type checks. It takes no arguments.
 */
using System;
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapCount : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Number; }
        }

        public string Name
        {
            get { return "count"; }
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
            // Count includes keys whose stored value is null, since Hashtable accepts null values.
            // An empty table gives 0.
            node.SetReturnValue(shell, Map.Count);

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapCount()
        {
        }
    }
}
