/*
 * Hosts a WebBrowser control in a borderless form that another window drives through WM_COPYDATA
 * messages. WndProc reads each message's WParam command code and turns it into navigation, history
 * moves, setting toggles, script injection or calls, screenshots, source or link extraction, or
 * scrolling, and replies to the sender where a result is expected. Loads, titles, status,
 * progress, new-window requests and about: navigations are reported to the host. Back and Forward
 * keep a history beside the control's own, and IsBackForward keeps back and forward moves from
 * being recorded again. LoadWebBrowser must have run from Load before any handler touches
 * webBrowser1.
 */
using System;
using System.Windows.Forms;
using SHDocVw;
using mshtml;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace Welneza
{
    public partial class WebBrowserPage : Form
    {
        /// <summary>
        /// Set by any click in the current document and cleared when a navigation starts or a
        /// new-window request is handled; popup blocking lets a new window through while it is set.
        /// </summary>
        public bool UserClick;
        public string Target;
        ScriptExtend SE;
        public WebBrowser webBrowser1;
        public HostCookie Cookie;
        /// <summary>
        /// 前进网址（要刷新）
        /// </summary>
        List<string> Forward = new List<string>();
        /// <summary>
        /// 回退网址（不刷新）
        /// </summary>
        List<string> Back = new List<string>();
        /// <summary>
        /// False while a GoBack or GoForward move is loading, so DocumentCompleted does not push
        /// the previous address onto Back; reset to true after each completed top-level load.
        /// </summary>
        bool IsBackForward = true;

        /// <summary>
        /// Display mode set by the host: 0 tears the browser down and rebuilds it, 1 focuses the
        /// document and enables status and progress reports, and values above 2 undock the browser
        /// from the form.
        /// </summary>
        public int Mode = 2;
        /// <summary>
        /// Address of the current page, updated by navigation requests and by each completed
        /// top-level load.
        /// </summary>
        public string Url = "about:blank";
        /// <summary>
        /// 服务端句柄
        /// </summary>
        public IntPtr ServerHandle = IntPtr.Zero;
        /// <summary>
        /// 浏览器地址栏的栈顶
        /// </summary>
        public string ForwardUrl = "about:blank";

        /// <summary>
        /// Time of the last status or progress report; both handlers share it, so together they
        /// send at most about one report per second.
        /// </summary>
        DateTime lastActive = DateTime.Now;

        /// <summary>
        /// 初始化页面
        /// </summary>
        public WebBrowserPage()
        {
            InitializeComponent();
            SE = new ScriptExtend(this);
        }
        /// <summary>
        /// 页面装载事件
        /// </summary>
        private void WebBrowserPage_Load(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            LoadWebBrowser();
        }
        /// <summary>
        /// Creates the browser and wires the events that the handlers below are written for.
        /// </summary>
        private void LoadWebBrowser()
        {
            webBrowser1 = new WebBrowser();
            webBrowser1.Dock = DockStyle.Fill;
            // Script error dialogs stay suppressed unless the global ShowScriptError setting is
            // on; the CONFIG command can flip it later.
            webBrowser1.ScriptErrorsSuppressed = !Program.ShowScriptError;
            webBrowser1.ObjectForScripting = SE;
            webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
            webBrowser1.StatusTextChanged += new EventHandler(webBrowser1_StatusTextChanged);
            webBrowser1.ProgressChanged += new WebBrowserProgressChangedEventHandler(webBrowser1_ProgressChanged);
            this.Controls.Add(webBrowser1);
            // BeforeNavigate2, TitleChange and NewWindow are hooked on the underlying ActiveX
            // object, which is read after the control has been added to the form.
            SHDocVw.WebBrowser browser = (SHDocVw.WebBrowser)webBrowser1.ActiveXInstance;
            browser.BeforeNavigate2 += new DWebBrowserEvents2_BeforeNavigate2EventHandler(webBrowser1_BeforeNavigate2);
            browser.TitleChange += new DWebBrowserEvents2_TitleChangeEventHandler(webBrowser1_TitleChange);
            ((WebBrowser_V1)webBrowser1.ActiveXInstance).NewWindow += new DWebBrowserEvents_NewWindowEventHandler(Web_V1_NewWindow);
        }
        /// <summary>
        /// 关闭浏览器
        /// </summary>
        public void CloseBrowser()
        {
            //如何关闭浏览器
            if (webBrowser1 != null)
            {
                // The old control is removed, stopped and disposed, then a fresh one is built so
                // the page can take new navigation commands at once; the history lists are cleared
                // whether or not a browser existed.
                this.Controls.Remove(webBrowser1);
                webBrowser1.Stop();
                webBrowser1.Dispose();
                webBrowser1 = null;
                this.Url = "about:blank";
                this.ForwardUrl = "about:blank";
                LoadWebBrowser();
            }
            this.Back.Clear();
            this.Forward.Clear();
        }
        /// <summary>
        /// 浏览网页
        /// </summary>
        /// <param name="url">网页网址</param>
        public void Navigate(string url)
        {
            // The previous address goes into ForwardUrl so that DocumentCompleted can push it onto
            // Back.
            ForwardUrl = Url;
            Url = url;
            webBrowser1.Navigate(Url);
        }
        /// <summary>
        /// 浏览网页
        /// </summary>
        /// <param name="urlData">网页网址</param>
        public void Navigate(UrlData urlData)
        {
            Mode = urlData.Mode;
            ForwardUrl = Url;
            Url = urlData.Url;
            Target = urlData.Target;
            // With Mode above 2 the browser is undocked and keeps its own size instead of filling
            // the form.
            if (Mode > 2)
            {
                webBrowser1.Dock = DockStyle.None;
            }
            // Without a body the URL is loaded, posting PostData when present; with a body the
            // HTML is shown directly while Url keeps the requested address, which the about:blank
            // branch of DocumentCompleted then reports.
            if (urlData.Body == null)
            {
                object postdatabyte;
                postdatabyte = urlData.PostData;
                webBrowser1.Navigate(Url, "", (byte[])postdatabyte, "");
            }
            else
            {
                webBrowser1.DocumentText = urlData.Body;
            }
        }
        /// <summary>
        /// 刷新网页
        /// </summary>
        public void GoRefresh()
        {
            if (webBrowser1 == null) return;
            // about: addresses are not reloaded by the control; the address goes to the host as
            // WM_NAVIGATE with the current Mode and Target, while other pages reload through
            // Navigate, which also shifts Url into ForwardUrl.
            if (Url.StartsWith("about:"))
            {
                UrlData urlData = new UrlData();
                urlData.Url = Url;
                urlData.Mode = Mode;
                urlData.Target = Target;
                HostMessage.SendObject(HostMessage.WM_NAVIGATE, this.Handle, Program.ServerHandle, urlData);
            }
            else
            {
                Navigate(webBrowser1.Url.ToString());
            }
        }
        /// <summary>
        /// 停止网页
        /// </summary>
        public void GoStop()
        {
            webBrowser1.Stop();
        }
        public void DrawToBitmap(int width, int height, string path)
        {
            this.webBrowser1.Dock = DockStyle.None;
            // A width or height of 0 means the full document size, and the height gets 20 extra
            // pixels, so a 1024 by 3000 scroll area becomes a 1024 by 3020 capture.
            if (width == 0)
            {
                width = this.webBrowser1.Document.Body.ScrollRectangle.Width;
            }
            if (height == 0)
            {
                height = this.webBrowser1.Document.Body.ScrollRectangle.Height + 20;
            }
            this.webBrowser1.Width = width;
            this.webBrowser1.Height = height;
            // Scrollbars are turned off and the control stays undocked so the snapshot covers page
            // content at exactly the chosen size.
            this.webBrowser1.ScrollBarsEnabled = false;

            Bitmap bmp = Snapshot.TakeSnapshot(webBrowser1.ActiveXInstance, new Rectangle(0, 0, this.webBrowser1.Width, this.webBrowser1.Height));
            bmp.Save(path);
        }

        private void AddBack(string address)
        {
            // about:blank is never recorded and an address equal to the top entry is skipped: with
            // Back [a, b], adding b changes nothing while adding a gives [a, b, a].
            if (address != "about:blank")
            {
                if (Back.Count > 0)
                {
                    if (Back[Back.Count - 1] != address)
                    {
                        Back.Add(address);
                    }
                }
                else
                {
                    Back.Add(address);
                }
            }
        }
        /// <summary>
        /// 回退网页
        /// </summary>
        public void GoBack()
        {
            if (Back.Count > 0)
            {
                // The top entry is popped even when it matches the current page; in that case
                // nothing else happens.
                string address = Back[Back.Count - 1];
                Back.RemoveAt(Back.Count - 1);
                if (address == this.Url) return;
                // Keeps DocumentCompleted from recording this move in Back.
                this.IsBackForward = false;
                // Forward is seeded with the current address when empty and then gets the target,
                // so going back from c with Back [a, b] leaves Back [a] and Forward [c, b].
                if (Forward.Count == 0)
                {
                    Forward.Add(this.Url);
                }
                Forward.Add(address);
                // Ordinary addresses use the control's own history; about: addresses go through
                // Navigate, where BeforeNavigate2 hands them to the host.
                if (!address.StartsWith("about:"))
                {
                    webBrowser1.GoBack();
                }
                else
                {
                    Navigate(address);
                }
            }
            else
            {
                // With no recorded history, the control's own back list is used when it has an
                // entry.
                if (webBrowser1.CanGoBack)
                {
                    webBrowser1.GoBack();
                }
            }
        }
        /// <summary>
        /// 前进网页
        /// </summary>
        public void GoForward()
        {
            if (Forward.Count > 0)
            {
                this.IsBackForward = false;
                string address = Forward[Forward.Count - 1];
                Forward.RemoveAt(Forward.Count - 1);
                // The current page is skipped when another entry remains: with Forward [c, b] and
                // Url b, b is dropped, and c is taken and added to Back.
                if (address == this.Url && Forward.Count > 0)//是本身
                {
                    address = Forward[Forward.Count - 1];
                    Forward.RemoveAt(Forward.Count - 1);
                }
                Back.Add(address);
                // about: targets are sent to the host as WM_NAVIGATE_Target with the current Mode
                // and Target instead of moving the control.
                if (!address.StartsWith("about:"))
                {
                    webBrowser1.GoForward();
                }
                else
                {
                    UrlData urlData = new UrlData();
                    urlData.Url = address;
                    urlData.Mode = Mode;
                    urlData.Target = Target;
                    HostMessage.SendObject(HostMessage.WM_NAVIGATE_Target, this.Handle, Program.ServerHandle, urlData);
                }
            }
            else
            {
                if (webBrowser1.CanGoForward)
                {
                    webBrowser1.GoForward();
                }
            }
        }
        /// <summary>
        /// 网页装载完成
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            HtmlDocument doc = webBrowser1.Document;
            // Each load brings a new document, so the click and error handlers are attached again
            // every time.
            doc.Click += new HtmlElementEventHandler(htmlDoc_Click);
            if (!Program.ShowScriptError)
            {
                ((WebBrowser)sender).Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);
            }

            // Frames raise their own completion events; only the one whose URL matches the
            // top-level page while it reports Complete updates history and is reported to the
            // host.
            if (webBrowser1.Url.ToString() == e.Url.ToString() && webBrowser1.ReadyState == WebBrowserReadyState.Complete)
            {
                if (e.Url.ToString() != "about:blank")
                {
                    Url = webBrowser1.Url.ToString();
                    if (this.IsBackForward) AddBack(this.ForwardUrl);
                    HostMessage.SendText(HostMessage.WM_BROWSER_URL, Handle, ServerHandle, Url);
                }
                else
                {
                    // For about:blank, as after setting DocumentText, Url still holds the
                    // requested address, and that is what the host receives.
                    if (this.IsBackForward) AddBack(this.ForwardUrl);
                    HostMessage.SendText(HostMessage.WM_BROWSER_URL, Handle, ServerHandle, Url);
                }
                // The completed address becomes the entry that the next load pushes onto Back.
                ForwardUrl = Url;
                if (Mode == 1)
                {
                    webBrowser1.Document.Focus();
                }
                // Turns history recording back on once a back or forward move has finished.
                IsBackForward = true;
            }
        }

        private void htmlDoc_Click(object sender, HtmlElementEventArgs e)
        {
            UserClick = true;
        }
        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // ignore script errors
            e.Handled = true;
        }
        /// <summary>
        /// 浏览器开始浏览之前检测新网址
        /// </summary>
        private void webBrowser1_BeforeNavigate2(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel)
        {
            // Each navigation ends the period in which a user click lets a popup through.
            UserClick = false;
            Uri uri = new Uri(URL.ToString());
            // An address such as about:settings has scheme about and path settings, so it is
            // cancelled and handed to the host as WM_NAVIGATE with its post data; about:blank
            // loads normally.
            if (uri.Scheme == "about" && uri.AbsolutePath != "blank")
            {
                Cancel = true;
                UrlData urlData = new UrlData();
                urlData.Url = URL.ToString();
                urlData.PostData = PostData as byte[];
                urlData.Mode = Mode;
                urlData.Target = Target;
                HostMessage.SendObject(HostMessage.WM_NAVIGATE, Handle, Program.ServerHandle, urlData);
            }
        }

        public void webBrowser1_TitleChange(string title)
        {
            // Title changes go to the server handle, except the about:blank placeholder title.
            if (title == "about:blank") return;
            HostMessage.SendText(HostMessage.WM_BROWSER_TITLE, Handle, ServerHandle, title);
        }

        private void Web_V1_NewWindow(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed)
        {
            // Setting Processed keeps the control from opening its own window; the request is
            // forwarded to the host as WM_NAVIGATE_Target instead.
            Processed = true;
            UrlData urlData = new UrlData();
            urlData.Url = URL;
            // An unnamed target gets the current tick count, so each popup gets its own name; a
            // name like [x]main keeps only the text after the first ], giving main, while a ] at
            // position 0 leaves the name unchanged.
            if (string.IsNullOrEmpty(TargetFrameName))
            {
                urlData.Target = DateTime.Now.Ticks.ToString();
            }
            else
            {
                int p = TargetFrameName.IndexOf("]");
                if (p > 0)
                {
                    urlData.Target = TargetFrameName.Substring(p + 1);
                }
                else
                {
                    urlData.Target = TargetFrameName;
                }
            }

            urlData.PostData = PostData as byte[];

            // Mode 1 asks for the new page in front, mode 2 for a background page.
            if (Program.OpenForeground)
            {
                urlData.Mode = 1;
            }
            else
            {
                urlData.Mode = 2;
            }

            if (Program.BlockedPopups)
            {
                // With popups blocked, the request is forwarded only after the page has finished
                // loading or after a user click; otherwise it is dropped.
                if (webBrowser1.ReadyState == WebBrowserReadyState.Complete || UserClick)
                {
                    HostMessage.SendObject(HostMessage.WM_NAVIGATE_Target, this.Handle, Program.ServerHandle, urlData);
                }
            }
            else
            {
                HostMessage.SendObject(HostMessage.WM_NAVIGATE_Target, this.Handle, Program.ServerHandle, urlData);
            }
            UserClick = false;
        }
        /// <summary>
        /// Acts only on WM_COPYDATA, whose WParam carries the command code; the HostMessage helpers
        /// decode LParam and give the sender's handle. Replies all use the
        /// WM_BROWSER_SCRIPT_METHOD_CALLBACK code, and base.WndProc runs for every message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == HostMessage.WM_COPYDATA)
            {
                IntPtr hWnd;
                if (m.WParam == (IntPtr)HostMessage.WM_SENDCOOKIE)
                {
                    Object _Cookie;
                    if (HostMessage.TryGetObject(m.LParam, out _Cookie, out hWnd))
                    {
                        Cookie = (HostCookie)_Cookie;
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_NAVIGATE_Target)
                {
                    Object urlData;
                    if (HostMessage.TryGetObject(m.LParam, out urlData, out hWnd))
                    {
                        // The sender of a navigation becomes ServerHandle, the target of later URL
                        // and title reports.
                        this.ServerHandle = hWnd;
                        Navigate((UrlData)urlData);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_REFRESH)
                {
                    GoRefresh();
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_COMMAND)
                {
                    // Mode is overwritten through the out argument even when decoding fails,
                    // before the checks below read it.
                    if (HostMessage.TryGetCommand(m.LParam, out this.Mode, out hWnd))
                    {
                        //远程定义Mode
                        if (Mode == 0)
                        {
                            CloseBrowser();
                        }
                        else if (Mode == 1)
                        {
                            if (webBrowser1 != null) webBrowser1.Document.Focus();
                        }
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_BACK)
                {
                    GoBack();
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_FORWARD)
                {
                    GoForward();
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_STOP)
                {
                    GoStop();
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_CONFIG)
                {
                    int flag;
                    if (HostMessage.TryGetCommand(m.LParam, out flag, out hWnd))
                    {
                        switch (flag)
                        {
                            case 1:
                                // Flags 1 to 3 toggle the global foreground, script-error and
                                // popup-blocking settings; only the script-error change is applied
                                // to this page's control at once.
                                Program.OpenForeground = !Program.OpenForeground;
                                break;
                            case 2:
                                Program.ShowScriptError = !Program.ShowScriptError;
                                webBrowser1.ScriptErrorsSuppressed = !Program.ShowScriptError;
                                break;
                            case 3:
                                Program.BlockedPopups = !Program.BlockedPopups;
                                break;
                        }
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_SAVE)
                {
                    webBrowser1.ShowSaveAsDialog();
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_SCRIPT)
                {
                    string js;
                    if (HostMessage.TryGetText(m.LParam, out js, out hWnd))
                    {
                        // get document object, get head tag, add script to head
                        HtmlElement head = webBrowser1.Document.GetElementsByTagName("head")[0];
                        // The script text goes into a new script element that is appended to the
                        // first head element of the current document.
                        HtmlElement scriptEl = webBrowser1.Document.CreateElement("script");
                        IHTMLScriptElement element = (IHTMLScriptElement)scriptEl.DomElement;
                        element.text = js;
                        head.AppendChild(scriptEl);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_SCRIPT_METHOD)
                {
                    Object scriptData;
                    if (HostMessage.TryGetObject(m.LParam, out scriptData, out hWnd))
                    {
                        ScriptData item = (ScriptData)scriptData;
                        // The named script function is called with the supplied arguments when
                        // there are any, and its return value is sent back to the sender.
                        if (item.Args != null)
                        {
                            scriptData = webBrowser1.Document.InvokeScript(item.Method, item.Args);
                        }
                        else
                        {
                            scriptData = webBrowser1.Document.InvokeScript(item.Method);
                        }
                        HostMessage.SendObject(HostMessage.WM_BROWSER_SCRIPT_METHOD_CALLBACK, Handle, hWnd, scriptData);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_SCREEN)
                {
                    Object imageData;
                    if (HostMessage.TryGetObject(m.LParam, out imageData, out hWnd))
                    {
                        try
                        {
                            // The reply is 1 when the capture is saved and 0 when any step,
                            // including this cast, throws.
                            ImageData item = (ImageData)imageData;
                            DrawToBitmap(item.Width, item.Height, item.Path);
                            HostMessage.SendObject(HostMessage.WM_BROWSER_SCRIPT_METHOD_CALLBACK, Handle, hWnd, 1);
                        }
                        catch
                        {
                            HostMessage.SendObject(HostMessage.WM_BROWSER_SCRIPT_METHOD_CALLBACK, Handle, hWnd, 0);
                        }
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_READONLY)
                {
                    if (HostMessage.TryGetCommand(m.LParam, out int encode, out hWnd))
                    {
                        // The document stream is read with the document's own encoding, and the
                        // whole text is returned to the sender.
                        StreamReader sr = new StreamReader(this.webBrowser1.DocumentStream, Encoding.GetEncoding(webBrowser1.Document.Encoding));
                        HostMessage.SendObject(HostMessage.WM_BROWSER_SCRIPT_METHOD_CALLBACK, Handle, hWnd, sr.ReadToEnd());
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_SCROLL)
                {
                    if (HostMessage.TryGetCommand(m.LParam, out int px, out hWnd))
                    {
                        // Scrolls down px pixels at a time until the scroll height measured before
                        // the loop is reached. DoEvents lets the page render and load between
                        // steps. A step of 0 or less scrolls nothing.
                        int height = webBrowser1.Document.Body.ScrollRectangle.Height;

                        // With px 500 and a measured height of 1800, the page is scrolled to 500,
                        // 1000 and 1500.
                        for (int height2 = px; px > 0 && height2 < height; height2 += px)
                        {
                            Application.DoEvents();
                            webBrowser1.Document.Window.ScrollTo(0, height2);
                        }
                    }

                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_LINKS)
                {
                    if (HostMessage.TryGetCommand(m.LParam, out int flag, out hWnd))
                    {
                        // Each link, in document order, becomes one row holding its inner text and
                        // href attribute, and the whole table is sent to the sender.
                        HtmlElementCollection links = webBrowser1.Document.Links;
                        DataTable dt = new DataTable("table");
                        DataColumn column = new DataColumn("text", typeof(string));
                        dt.Columns.Add(column);
                        column = new DataColumn("link", typeof(string));
                        dt.Columns.Add(column);
                        for (int i = 0; i < links.Count; i++)
                        {
                            DataRow row = dt.NewRow();
                            row["text"] = links[i].InnerText;
                            row["link"] = links[i].GetAttribute("href");
                            dt.Rows.Add(row);
                        }
                        HostMessage.SendObject(HostMessage.WM_BROWSER_SCRIPT_METHOD_CALLBACK, Handle, hWnd, dt);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.WM_BROWSER_RESPONSE)
                {
                    string body;
                    if (HostMessage.TryGetText(m.LParam, out body, out hWnd))
                    {
                        // The body is stored before RequestEnd is set to true.
                        SE.RequestBody = body;
                        SE.RequestEnd = true;
                    }
                }
            }
            base.WndProc(ref m);
        }
        #region 常量
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool //设定Cookie值 
        InternetSetCookie(string lpszUrlName,  //Cookie的Url  
        string lbszCookieName, //Cookie的名称  
        string lpszCookieData //Cookie的数据  
        );

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool
         InternetGetCookieEx(
         string pchURL,             // .NET/C# URL to retrieve cookies from     
         string pchCookieName,      // .NET/C# Name of cookie (null to enumerate all cookies in cookie jar for this URL)
         StringBuilder pchCookieData, // .NET/C# Buffer that receives cookie(s), must have ref or out modifier
         ref Int32 pcchCookieData,  // .NET/C# On entry, size of buffer in characters; on return, no. of chars returned
         Int32 dwFlags,             // .NET/C# Flags        
         Object lpReserved);  // .NET/C# Reserved - must be null   
        #endregion

        /// <summary>
        /// Use InternetlGetCookieEx to retrieve a string of cookies associated with the given URL.
        /// </summary>
        /// <param name="url">The URL to get cookies for.</param>
        private static string GetCookieString(string url)
        {
            // Determine the size of the cookie
            int datasize = 256;
            StringBuilder cookieData = new StringBuilder(datasize);
            // The first call uses a 256-character buffer; on failure datasize holds the size
            // WinINet reports, one retry is made with a buffer of that size, and null comes back
            // if that also fails or the size is negative.
            if (!InternetGetCookieEx(url, null, cookieData, ref datasize, 0x00002000, null))
            {
                if (datasize < 0)
                    return null;
                // Allocate stringbuilder large enough to hold the cookie 
                cookieData = new StringBuilder(datasize);
                if (!InternetGetCookieEx(url, null, cookieData, ref datasize, 0x00002000, null))
                    return null;
            }
            return cookieData.ToString();
        }
        private void webBrowser1_StatusTextChanged(object sender, EventArgs e)
        {
            // Status text is forwarded only in mode 1 and only when more than a second has passed
            // since the last status or progress report.
            if (1 == Mode)
            {
                if ((DateTime.Now - lastActive).TotalSeconds > 1)
                {
                    lastActive = DateTime.Now;
                    HostMessage.SendText(HostMessage.WM_BROWSER_MESSAGE, Handle, Program.ServerHandle, webBrowser1.StatusText);
                }
            }
        }

        private void webBrowser1_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (1 == Mode)
            {
                // Positive progress is throttled like status text; once the counters are not
                // positive and the page is Complete, a 0 of 0 report is sent without throttling.
                if (e.CurrentProgress > 0 && e.MaximumProgress > 0)
                {
                    if ((DateTime.Now - lastActive).TotalSeconds > 1)
                    {
                        lastActive = DateTime.Now;
                        HostMessage.SendServerProgress(HostMessage.WM_BROWSER_PROGRESS, Handle, e.CurrentProgress, e.MaximumProgress);
                    }
                }
                else if (webBrowser1.ReadyState == WebBrowserReadyState.Complete)
                {
                    HostMessage.SendServerProgress(HostMessage.WM_BROWSER_PROGRESS, Handle, 0, 0);
                }
            }
        }
    }
}
