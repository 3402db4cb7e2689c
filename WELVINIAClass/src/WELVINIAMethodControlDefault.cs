/*
 * Implements the default control method, which produces a list of WELVINIAControl objects. With a
 * call argument, the path is resolved against the current web path and the list is loaded from
 * that file. Without it, the result is an empty list.
 */
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    // control ( call )
    public class WELVINIAMethodControlDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return this._Parent; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            get { return new string[] { "call" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            List<WELVINIAControl> list;

            // The argument is optional, so presence is checked first: a missing argument gives an
            // empty list, while an argument that fails to read gives Error.
            if (node.ContainsAttribute(0))
            {
                string path;
                if (!node.TryGetAttribute(shell, 0, out path))
                    return WELVINIAReturn.Error;
                // The path goes through GetCurrentWebPath before LoadFile, so the raw argument
                // text is never handed to the loader directly.
                list = WELVINIAControl.LoadFile(shell.Environ, shell.Environ.GetCurrentWebPath(path));
            }
            else
                list = new List<WELVINIAControl>();

            node.SetReturnValue(shell, list);
            return WELVINIAReturn.Continue;
        }
    }
}
