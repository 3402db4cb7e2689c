/*
 * Two script handlers that act outside any browser window. One hands a path or URL to the
 * operating system as a process to start. The other asks the main window to run its SiteManage
 * routine. Both report success with Continue. Only the first reads an argument, and it returns
 * Error when that argument cannot be read.
 */
using WELVINIA;
using System.Diagnostics;
namespace WELVINIAClass
{
    /// <summary>
    /// Handler named "open" that takes one argument. Its Return reports the owning class set
    /// through Parent.
    /// </summary>
    public class WELVINIAMethodApplicationOpen : XMLSIMethod
    {
        #region 字段

        XMLSIClass _Parent;

        #endregion

        #region 属性

        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return _Parent;
            }
        }
        public string Name
        {
            get
            {
                return "open";
            }
        }
        public string[] Parameters
        {
            get
            {
                return new string[] { "url" };
            }
        }

        #endregion

        #region 方法


        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string url;
            if (!node.TryGetAttribute(shell, 0, out url))
            {
                return WELVINIAReturn.Error;
            }
            // The text is used as the process file name, so what starts depends on how the system
            // resolves it. No arguments or working directory are set, nothing waits for the
            // process, and the handler returns as soon as Start does.
            Process pro = new Process();
            pro.StartInfo.FileName = url;
            pro.Start();
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
    public class WELVINIAMethodApplicationFtpManager : XMLSIMethod
    {
        #region 字段

        XMLSIClass _Parent;

        #endregion

        #region 属性

        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }
        public XMLSIClass Return
        {
            get
            {
                return _Parent;
            }
        }
        public string Name
        {
            get
            {
                return "ftpManager";
            }
        }
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region 方法

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // The delegate is bound to the main window's SiteManage and passed to that window's
            // Invoke, so the routine runs through the window rather than being called directly
            // from the script handler.
            FtpManager th = new FtpManager(Welneza.Program.MainWindow.SiteManage);
            Welneza.Program.MainWindow.Invoke(th);
            return WELVINIAReturn.Continue;
        }
        /// <summary>
        /// Parameterless delegate type matching SiteManage's signature, needed because Invoke takes
        /// a Delegate.
        /// </summary>
        public delegate void FtpManager();
        #endregion
    }
}
