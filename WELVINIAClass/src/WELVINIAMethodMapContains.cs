/*
 * Script method contains reports whether the argument is a key of the Hashtable it is called on,
 * returning 1 or 0 as a number. Only keys are searched, not values.
 */
using System;
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapContains : XMLSIMethod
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
            get { return "contains"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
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

            Hashtable Map = (Hashtable)obj1;

            // Hashtable.Contains tests keys just as ContainsKey does, and Convert.ToInt32 maps
            // true to 1 and false to 0. So asking for "a" in {a:5} gives 1, while asking for 5
            // gives 0.
            node.SetReturnValue(shell, Convert.ToInt32(Map.Contains(obj2)));

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapContains()
        {

        }
    }
}
