/*
 * Implements file.deleteFile: it reads a path and deletes that file if it exists. No return value
 * is set, which matches the Null result class.
 */
using WELVINIA;
using System.IO;

namespace WELVINIAClass
{
    // file.deleteFile ( path )
    public class WELVINIAMethodFileDeleteFile : XMLSIMethod
    {
        private XMLSIClass _Parent;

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
            get { return "deleteFile"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "path" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path;

            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;

            // The Exists check makes a missing file a silent no-op; File.Exists is false for a
            // directory, so a directory path is ignored too, and the path is used exactly as
            // given.
            if (File.Exists(path))
                File.Delete(path);

            return WELVINIAReturn.Continue;
        }
    }
}
