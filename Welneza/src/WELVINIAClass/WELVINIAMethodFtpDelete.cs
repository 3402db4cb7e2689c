/*
 * Implements the ftp "delete" method on an FtpSite target. It takes a remote path and removes a
 * directory when the path ends with a slash, or a file otherwise. It reports success as the
 * integer 1 or 0.
 */
using System;
using WELVINIA;
using Welneza;

namespace WELVINIAClass
{
    public class WELVINIAMethodFtpDelete : XMLSIMethod
    {
        XMLSIClass _Parent;
        /// <summary>
        /// 方法的上一级对象
        /// </summary>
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
        /// 方法返回的对象类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return this._Parent;
            }
        }
        /// <summary>
        /// 方法的名称
        /// </summary>
        public string Name
        {
            get
            {
                return "delete";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[2] { "local", "remote" };
            }
        }
        /// <summary>
        /// 方法的具体实现
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
            {
                return WELVINIAReturn.Error;
            }
            if (!(obj is FtpSite))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string remote;
            // Argument 0 is used as the remote path. A failed read ends with Error before any
            // delete is attempted.
            if (!node.TryGetAttribute(shell, 0, out remote))
                return WELVINIAReturn.Error;
            FtpSite ftp = obj as FtpSite;
            // Returns 1 on success and 0 on any exception. The exception itself is dropped, and
            // Execute returns Continue in both cases.
            try
            {
                // The trailing slash selects the operation. For example, "logs/" goes to
                // DeleteDirectory, while "logs/a.txt" and "logs" go to Delete.
                if (remote.EndsWith("/"))
                    ftp.DeleteDirectory(remote);
                else
                    ftp.Delete(remote);
                node.SetReturnValue(shell, 1);
            }
            catch
            {
                node.SetReturnValue(shell,0);
            }

            return WELVINIAReturn.Continue;
        }
    }
}
