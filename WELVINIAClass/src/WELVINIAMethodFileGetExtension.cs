/*
 * Provides a script method that reads a node's first attribute as a path and stores that path's
 * extension as the node's return value.
 */
using System;
using System.IO;
using WELVINIA;

namespace WELVINIAClass {
    public class WELVINIAMethodFileGetExtension : XMLSIMethod {
        XMLSIClass _Parent;
        public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
        public XMLSIClass Return { get { return WELVINIAScript.String; } }
        public string Name { get { return "getExtension"; } }
        public string[] Parameters { get { return new string[] { "path" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node) {
            string path;
            // When the attribute can't be read, Error is returned and no return value is set.
            if (!node.TryGetAttribute(shell, 0, out path)) {
                return WELVINIAReturn.Error;
            }
            // The extension keeps its leading period, so "docs/a.txt" gives ".txt".
            node.SetReturnValue(shell, Path.GetExtension(path));
            return WELVINIAReturn.Continue;
        }
    }
}
