/*
 * Runs a controller window that creates, closes and configures WebBrowserPage windows at the
 * request of other windows sent through WM_COPYDATA. WM_CREATE with flag 1 opens a new page and
 * replies with its handle, and flag 0 closes the listed page whose handle matches the sender.
 * WM_BROWSER_CONFIG toggles the global settings and pushes the script-error setting into every
 * listed page.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Welneza
{
    /// <summary>
    /// 远程浏览器窗口控制器，处理一些需要管理多个浏览器窗口的命令
    /// 例如：全部窗口打开，添加窗口，关闭所有窗口等命令
    /// </summary>
    public partial class WebMain : Form
    {
        /// <summary>
        /// Pages created here, in creation order; a page leaves the list only through a close
        /// request.
        /// </summary>
        List<WebBrowserPage> WindowList = new List<WebBrowserPage>();
        public WebMain()
        {
            InitializeComponent();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == HostMessage.WM_COPYDATA)
            {
                IntPtr hWnd;
                if (m.WParam == (IntPtr)HostMessage.WM_CREATE)
                {
                    if (HostMessage.TryGetCommand(m.LParam, out int flag, out hWnd))
                    {
                        switch (flag)
                        {
                            case 0:
                                for (int i = 0; i < WindowList.Count; i++)
                                {
                                    // Only the first page whose handle equals the sender's handle
                                    // is closed and removed; a sender that is not a listed page
                                    // changes nothing.
                                    if (WindowList[i].Handle == hWnd)
                                    {
                                        WindowList[i].Close();
                                        WindowList.RemoveAt(i);
                                        break;
                                    }
                                }
                                break;
                            case 1:
                                WebBrowserPage page = new WebBrowserPage();
                                // The page is placed far off screen at zero size, but Show still
                                // runs so that its Load creates the browser, and then its handle
                                // is sent back to the requester.
                                page.StartPosition = FormStartPosition.Manual;
                                page.Top = -3200;
                                page.Left = -3200;
                                page.Width = 0;
                                page.Height = 0;
                                page.Show();
                                WindowList.Add(page);
                                HostMessage.SendCommand(HostMessage.WM_CREATE, page.Handle, hWnd, 0);
                                break;
                        }
                    }
                }
                if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_CONFIG)
                {
                    if (HostMessage.TryGetCommand(m.LParam, out int flag, out hWnd))
                    {
                        switch (flag)
                        {
                            // Flag 2 also updates ScriptErrorsSuppressed on every listed page,
                            // while flags 1 and 3 only change the globals that later events read.
                            case 1:
                                Program.OpenForeground = !Program.OpenForeground;
                                break;
                            case 2:
                                Program.ShowScriptError = !Program.ShowScriptError;
                                for (int i = 0; i < WindowList.Count; i++)
                                {
                                    WindowList[i].webBrowser1.ScriptErrorsSuppressed = !Program.ShowScriptError;
                                }
                                break;
                            case 3:
                                Program.BlockedPopups = !Program.BlockedPopups;
                                break;
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }
    }
}
