/*
 * Script method toString runs a text format once against the Hashtable it is called on and returns
 * the text it produces. Unlike foreach and format, it installs the map's Get method as the shell's
 * entry resolver, so names in the format are looked up directly as map keys. The earlier resolver
 * is restored however the format ends.
 */
using System;
using System.Collections;
using System.Text;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapToString : XMLSIMethod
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
            get { return "toString"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "map" }; }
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

            WELVINIATextFormat format = obj2 as WELVINIATextFormat;

            if (format == null)
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

            WELVINIAMethodMap meta = new WELVINIAMethodMap((Hashtable) obj1);
            StringBuilder output = new StringBuilder();
            WELVINIAEntry prve = shell.SetEntry(new WELVINIAEntry(meta.Get));

            // Example: over {name:"x"}, the format's lookup of name receives "x", and a name that
            // is not a key resolves to null. A result other than Continue is returned as it is,
            // without setting any text.
            WELVINIAReturn ret = format.Run(shell, node, output);

            if (ret != WELVINIAReturn.Continue)
            {
                shell.SetEntry(prve);
                return ret;
            }

            shell.SetEntry(prve);

            node.SetReturnValue(shell, output.ToString());

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodMapToString()
        {
        }
    }
}
