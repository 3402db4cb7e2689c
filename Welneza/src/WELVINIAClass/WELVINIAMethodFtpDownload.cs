using System;
using WELVINIA;
using Welneza;

namespace WELVINIAClass
{
    /// <summary>
    /// Script method download(local, remote) on an FtpSite object. The arguments reach
    /// FtpSite.Download in that same order.
    /// </summary>
    public class WELVINIAMethodFtpDownload : XMLSIMethod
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
                return "download";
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
            string local;
            // local is argument 0 and remote is argument 1. A missing one ends the call with
            // Error before anything is fetched.
            if (!node.TryGetAttribute(shell, 0, out local))
                return WELVINIAReturn.Error;
            string remote;
            if (!node.TryGetAttribute(shell, 1, out remote))
                return WELVINIAReturn.Error;
            FtpSite ftp = obj as FtpSite;
            // Any exception from Download is turned into its message as the script value, and
            // success gives null. Execute still returns Continue, so a failed download shows only
            // in that value.
            try
            {
                ftp.Download(local, remote);
                node.SetReturnValue(shell, null);
            }
            catch (Exception ex)
            {
                node.SetReturnValue(shell,ex.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }
}
