using WELVINIA;
using Welneza;

namespace WELVINIAClass
{
    /// <summary>
    /// Method of the ftp class that needs no target object. It builds an FtpSite from the
    /// positional arguments address, user and password.
    /// </summary>
    public class WELVINIAMethodFtpDefault : XMLSIMethod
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
                return "";
            }
        }
        /// <summary>
        /// 方法的所有参数名
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[1] { "args" };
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
            string address;
            // All three arguments are required and read as strings at positions 0, 1 and 2. If any
            // one is missing, the call ends with Error before the FtpSite is created.
            if (!node.TryGetAttribute(shell, 0, out address))
            {
                return WELVINIAReturn.Error;
            }
            string user;
            if (!node.TryGetAttribute(shell, 1, out user))
            {
                return WELVINIAReturn.Error;
            }
            string password;
            if (!node.TryGetAttribute(shell, 2, out password))
            {
                return WELVINIAReturn.Error;
            }
            // The new FtpSite becomes the script value. Return names the ftp class, so upload,
            // download and delete can be called on it.
            FtpSite ftp = new FtpSite(address, user, password, true);
            node.SetReturnValue(shell,ftp);
            return WELVINIAReturn.Continue;
        }
    }
}
