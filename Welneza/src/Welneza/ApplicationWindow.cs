using System;
using System.Collections;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// One browser window: a control (in a tab, or hidden for modes 3 and 4) that holds one
    /// WebBrowserPage and drives it with HostMessage commands. The page reports its title (1028) and
    /// address (1029) to this control, and the results of the synchronous calls (1042) land in
    /// Return while the call is still being sent.
    /// </summary>
    public class ApplicationWindow : UserControl
    {
        public delegate void CallRequest(string body);

        public delegate void CallNavigate(UrlData urlData);

        public delegate void CallInsertScript(string script);

        public string Url;

        public string Target;

        public int Mode;

        /// <summary>
        /// Handle of the page window.
        /// </summary>
        public IntPtr BrowserWinow;

        public DateTime SelectTime;

        /// <summary>
        /// True once the page has finished loading the last address sent to it.
        /// </summary>
        public bool Complete;

        public Hashtable Data = new Hashtable();

        public object Return;

        /// <summary>
        /// True when the window runs on a UI thread of its own (ApplicationManage.CreateNewWindow).
        /// </summary>
        public bool OwnThread;

        WebBrowserPage Page;

        IntPtr WindowHandle;

        public ApplicationWindow()
        {
            this.Dock = DockStyle.Fill;
            Page = new WebBrowserPage();
            Page.TopLevel = false;
            Page.Dock = DockStyle.Fill;
            this.Controls.Add(Page);
            Page.Show();
            WindowHandle = this.Handle;
            BrowserWinow = Page.Handle;
        }

        public void Navigate(UrlData urlData)
        {
            Url = urlData.Url;
            Target = urlData.Target;
            Mode = urlData.Mode;
            Complete = false;
            HostMessage.SendObject(HostMessage.WM_NAVIGATE_Target, WindowHandle, BrowserWinow, urlData);
        }

        public void SetMode(int mode)
        {
            Mode = mode;
            HostMessage.SendCommand(HostMessage.WM_BROWSER_COMMAND, WindowHandle, BrowserWinow, mode);
        }

        public void ReLoad()
        {
            Complete = false;
            HostMessage.SendCommand(HostMessage.WM_BROWSER_REFRESH, WindowHandle, BrowserWinow, 0);
        }

        /// <summary>
        /// Closes the page and forgets the window; a window with its own thread is disposed, which ends
        /// that thread.
        /// </summary>
        public void Close()
        {
            ApplicationManage.Remove(this);
            if (Program.MainWindow != null && Program.MainWindow.ActiveWindow == this)
            {
                Program.MainWindow.ActiveWindow = null;
            }
            if (OwnThread)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    Page.Close();
                    Dispose();
                }));
            }
            else if (!Page.IsDisposed)
            {
                Page.Close();
            }
        }

        /// <summary>
        /// Answers the page's script request (1043) with the output of its script.
        /// </summary>
        public void Request(string body)
        {
            HostMessage.SendText(HostMessage.WM_BROWSER_RESPONSE, WindowHandle, BrowserWinow, body);
        }

        public void SaveImage(ImageData data)
        {
            Return = null;
            HostMessage.SendObject(HostMessage.WM_BROWSER_SCREEN, WindowHandle, BrowserWinow, data);
        }

        public void ScrollBottom(int px)
        {
            HostMessage.SendCommand(HostMessage.WM_BROWSER_SCROLL, WindowHandle, BrowserWinow, px);
        }

        public void InvokeScript(ScriptData data)
        {
            Return = null;
            HostMessage.SendObject(HostMessage.WM_BROWSER_SCRIPT_METHOD, WindowHandle, BrowserWinow, data);
        }

        public void GetDocument()
        {
            Return = null;
            HostMessage.SendCommand(HostMessage.WM_BROWSER_READONLY, WindowHandle, BrowserWinow, 0);
        }

        public void GetLinks()
        {
            Return = null;
            HostMessage.SendCommand(HostMessage.WM_BROWSER_LINKS, WindowHandle, BrowserWinow, 0);
        }

        public void InsertScript(string script)
        {
            HostMessage.SendText(HostMessage.WM_BROWSER_SCRIPT, WindowHandle, BrowserWinow, script);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == HostMessage.WM_COPYDATA)
            {
                IntPtr hWnd;
                if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_TITLE)
                {
                    string title;
                    TabPage tabPage = this.Parent as TabPage;
                    if (HostMessage.TryGetText(m.LParam, out title, out hWnd) && tabPage != null)
                    {
                        tabPage.Text = title;
                        TabControl tabControl = tabPage.Parent as TabControl;
                        if (tabControl != null && tabControl.SelectedTab == tabPage)
                        {
                            Program.MainWindow.SetTitle(title);
                        }
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_URL)
                {
                    string url;
                    if (HostMessage.TryGetText(m.LParam, out url, out hWnd))
                    {
                        Url = url;
                        Complete = true;
                        if (Program.MainWindow != null && Program.MainWindow.ActiveWindow == this)
                        {
                            Program.MainWindow.SetAddress(url);
                        }
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_SCRIPT_METHOD_CALLBACK)
                {
                    object value;
                    if (HostMessage.TryGetObject(m.LParam, out value, out hWnd))
                    {
                        Return = value;
                    }
                }
            }
            base.WndProc(ref m);
        }
    }
}
