/*
 * Builds the script class named "file" and keeps a table of its method objects, keyed by each
 * method's Name. The constructor registers each file method through Add, which sets the method's
 * Parent to this class before storing it. GetMethod later turns a name from a script into the
 * matching method object. Type reports the class kind as Method.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassFile : XMLSIClass
    {
        public string Name
        {
            get { return "file"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return this._Methods; }
        }
        /// <summary>
        /// The capacity of 20 is only a starting size: the constructor registers 21 methods, so the
        /// dictionary grows once.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(20);

        public WELVINIAClassFile()
        {
            Add(new WELVINIAMethodFileCombine());
            Add(new WELVINIAMethodFileCopyDirectory());
            Add(new WELVINIAMethodFileCopyFile());
            Add(new WELVINIAMethodFileCreateDirectory());
            Add(new WELVINIAMethodFileDeleteDirectory());
            Add(new WELVINIAMethodFileDeleteFile());
            Add(new WELVINIAMethodFileExistsDirectory());
            Add(new WELVINIAMethodFileExistsFile());
            Add(new WELVINIAMethodFileGetDirectories());
            Add(new WELVINIAMethodFileGetDirectoryName());
            Add(new WELVINIAMethodFileGetExtension());
            Add(new WELVINIAMethodFileGetFileInfo());
            Add(new WELVINIAMethodFileGetFileName());
            Add(new WELVINIAMethodFileGetFiles());
            Add(new WELVINIAMethodFileGetFileTitle());
            Add(new WELVINIAMethodFileGetMapPath());
            Add(new WELVINIAMethodFileMoveFile());
            Add(new WELVINIAMethodFileReadText());
            Add(new WELVINIAMethodFileSaveText());
            Add(new WELVINIAMethodFileGetSafeName());
            Add(new WELVINIAMethodFileToBase64());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // Dictionary.Add throws ArgumentException on a duplicate key, so two methods with the
            // same Name would make the constructor fail.
            this._Methods.Add(method.Name, method);
        }

        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod m;
            // The lookup uses the default string comparer, so it is case-sensitive; an unknown
            // name gives null rather than an exception, and a null name throws
            // ArgumentNullException.
            if (this._Methods.TryGetValue(method, out m))
                return m;
            return null;
        }
    }
}
