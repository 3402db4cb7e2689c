/*
 * Exposes file and directory operations to the WELVINIA script engine, with one XMLSIMethod
 * implementation per operation. Each class reports the name scripts call it by, its ordered
 * parameter names and its result class. Its Execute reads the call's attributes by position from
 * the node, does one System.IO operation and answers Continue. A failed attribute read answers
 * Error before the disk is touched. moveFile, copyFile and deleteDirectory turn IO exceptions into
 * IO script errors through shell.ThrowError, while the existence checks and createDirectory hand
 * the script a 1 or 0 instead.
 */
using System;
using System.IO;
using WELVINIA;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace WELVINIAClass
{
    ///<summary>
    ///Files.
    ///</summary>
    public class WELVINIAMethodFileMoveFile : XMLSIMethod
    {
        /// <summary>
        /// Owning script class, set and read only through Parent; Execute never reads it.
        /// </summary>
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        /// <summary>
        /// moveFile produces no value, so its result is declared as the Null class.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }
        public string Name
        {
            get
            {
                return "moveFile";
            }
        }
        public string[] Parameters
        {
            get
            {
                // The order matters: Execute reads position 0 as the source path and position 1 as
                // the destination.
                return new String[] { "src", "target" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string src;
            // Attributes are read in order, and the first failure ends the call with Error, so
            // target is never evaluated when src cannot be read.
            if (!node.TryGetAttribute(shell, 0, out src))
                return WELVINIAReturn.Error;
            //Recuperando o atributo 2.
            string target;
            if (!node.TryGetAttribute(shell, 1, out target))
                return WELVINIAReturn.Error;
            try
            {
                // File.Move throws when the source is missing or the destination already exists.
                // The exception message becomes the text of the IO script error.
                File.Move(src, target);
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.IO, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Files.
    ///</summary>
    public class WELVINIAMethodFileExistsFile : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Number;
            }
        }
        public string Name
        {
            get
            {
                return "existsFile";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "path" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;
            // File.Exists gives a bool, and Convert.ToInt32 turns it into 1 for an existing file
            // and 0 otherwise. File.Exists answers false rather than throwing for a null, empty or
            // invalid path, so this call never raises an IO error.
            node.SetReturnValue(shell, Convert.ToInt32(File.Exists(path)));
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Files.
    ///</summary>
    public class WELVINIAMethodFileCopyFile : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        /// <summary>
        /// Unlike the other file methods, the result class is the owning class held in _Parent. It
        /// is null until Parent has been assigned.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return this._Parent;
            }
        }
        public string Name
        {
            get
            {
                return "copyFile";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "path", "target", "overwrite" };
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;
            //Recuperando o atributo 2.
            string target;
            if (!node.TryGetAttribute(shell, 1, out target))
                return WELVINIAReturn.Error;
            //Recuperando o atributo 3.
            int overwrite;
            // overwrite is read as an int. Convert.ToBoolean maps 0 to false and any other value,
            // such as 1 or -1, to true.
            if (!node.TryGetAttribute(shell, 2, out overwrite))
                return WELVINIAReturn.Error;
            try
            {
                // With overwrite false, an existing destination makes File.Copy throw, and that
                // surfaces as an IO script error.
                File.Copy(path, target, Convert.ToBoolean(overwrite));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.IO, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Directory.
    ///</summary>
    public class WELVINIAMethodFileDeleteDirectory : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }
        public string Name
        {
            get
            {
                return "deleteDirectory";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "path", "recursive" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;
            //Recuperando o atributo 2.
            int recursive = 0;
            // recursive is optional. When attribute 1 is absent it stays 0, which means
            // non-recursive. When it is present but cannot be read, the call ends with Error.
            if (node.ContainsAttribute(1) && !node.TryGetAttribute(shell, 1, out recursive))
                return WELVINIAReturn.Error;
            try
            {
                // A directory that does not exist is not an error: the delete is skipped and the
                // call continues. A non-empty directory with recursive 0 makes Directory.Delete
                // throw, which becomes an IO script error.
                if (Directory.Exists(path))
                    Directory.Delete(path, Convert.ToBoolean(recursive));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.IO, e.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Directory.
    ///</summary>
    public class WELVINIAMethodFileCreateDirectory : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Number;
            }
        }
        public string Name
        {
            get
            {
                return "createDirectory";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "path" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;
            // ret stays 0 unless CreateDirectory returns normally. The script therefore gets 1 on
            // success and 0 for any exception, and no script error is raised.
            // Directory.CreateDirectory also returns normally when the directory already exists,
            // so that case yields 1 too.
            int ret = 0;
            try
            {
                Directory.CreateDirectory(path);
                ret=1;
            }
            catch { }
            node.SetReturnValue(shell, ret);
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Directory.
    ///</summary>
    public class WELVINIAMethodFileExistsDirectory : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Number;
            }
        }
        public string Name
        {
            get
            {
                return "existsDirectory";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "path" };
            }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;

            // Same 1/0 mapping as existsFile, applied to Directory.Exists.
            node.SetReturnValue(shell, Convert.ToInt32(Directory.Exists(path)));
            return WELVINIAReturn.Continue;
        }
    }

    ///<summary>
    ///Directory.
    ///</summary>
    public class WELVINIAMethodFileCopyDirectory : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }
        public string Name
        {
            get
            {
                return "copyDirectory";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "path", "target" };
            }
        }
        /// <summary>
        /// No try block surrounds the helper call. An exception from it therefore leaves Execute as
        /// it is, rather than being turned into an IO script error as moveFile and copyFile do.
        /// </summary>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //Recuperando o atributo 1.
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;

            //Recuperando o atributo 2.
            string target;
            if (!node.TryGetAttribute(shell, 1, out target))
                return WELVINIAReturn.Error;
            // The copy is done by WELVINIAHelper.CopyDirectory, and the call returns Ok with a Null
            // result once the helper returns.
            WELVINIAHelper.CopyDirectory(path, target);
            return WELVINIAReturn.Continue;
        }
    }

}
