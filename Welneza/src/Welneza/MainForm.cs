/*
 * Hosts browser windows and FTP views as tab pages in two tab controls: the main control and a
 * collapsible side panel of tool tabs. Pages move between the two through RemoveToMain and
 * RemoveToTools. Hosted processes send commands as WM_COPYDATA messages, and WndProc routes URL,
 * request and open commands to HostServer.Execute, OpenWindow or OpenConsole, and status, output
 * and progress commands to the status strip and the output form. Each page keeps its content in
 * Tag as an ApplicationWindow, FtpList or FtpTree, and the close, select and most-recent-tab code
 * branches on that type. Start-up reads the application folder for the apps menu, open.xml for
 * extension-to-program mappings and ftp.xml for sites, which are cached in SiteList. FTP downloads
 * and uploads run on STA worker threads that report back through Program.MainWindow.Invoke, and an
 * edit entry in the shared site table marks a download as running.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using WELVINIA;
using System.Drawing;
using System.Threading;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Text;
using Welneza.Properties;
using HtmlAgilityPack;

namespace Welneza
{
    public partial class MainForm : Form
    {

        /// <summary>
        /// Lets the FTP worker threads marshal calls to Output and OpenFile onto the UI thread
        /// through Invoke, since both methods take a single string.
        /// </summary>
        public delegate void CallOutput(string msg);

        /// <summary>
        /// Stays null until the output button is first clicked. That click creates it and starts
        /// its server on WELVINIAGlobal.Port, and MainForm_FormClosed closes the server only when
        /// it exists.
        /// </summary>
        private MessageFactory MF;

        /// <summary>
        /// Null until the output button is first clicked. Until then Output drops every message,
        /// including the FTP progress and error text sent from worker threads.
        /// </summary>
        private OutputForm OutForm;

        /// <summary>
        /// When true, the console toggle and RemoveToTools show only one of the two panels at a
        /// time, and SiteManage makes its dialog TopMost.
        /// </summary>
        public bool TopMode = false;

        /// <summary>
        /// Browser of the main tab selected most recently. Back, forward and save-as act on it, and
        /// OpenAddress reloads it when the typed address equals its Url. It is replaced on each
        /// browser-tab selection and set when the first main tab is created or when
        /// OpenWindow(string) finds it null. RemoveToMain sets it to null when the moved page
        /// becomes the only main tab, and selecting an FTP tab leaves it unchanged.
        /// </summary>
        public ApplicationWindow ActiveWindow;

        /// <summary>
        /// Holds one Hashtable per site read from ftp.xml. Null means not loaded yet: LoadFtp fills
        /// it on demand, and LoadSite clears it to force a reread. Because a reload builds new
        /// tables, the tables held by FTP tabs opened before the reload are different objects.
        /// </summary>
        public ArrayList SiteList;

        /// <summary>
        /// 端云外部应用管理
        /// </summary>
        public ApplicationManage HM = new ApplicationManage();

        /// <summary>
        /// Maps a file extension to the program that opens it, and is filled by LoadOpen. OpenFile
        /// looks up the lowercased result of Path.GetExtension, which keeps the leading dot, so a
        /// key only matches when written in lower case with the dot, such as .txt.
        /// </summary>
        private Dictionary<string, string> OpenFileExe = new Dictionary<string, string>();

        /// <summary>
        /// Window name passed to Program.GetRunningInstance when this form is minimized or
        /// restored, so that the window found under this name follows the form's show state.
        /// </summary>
        public string CurrentWindow = "WELVINIAEditor";


        /// <summary>
        /// Site table of the file most recently opened for editing or for a picture upload, which
        /// the upload-current-file menu entry sends again. It starts empty, and StartUpload skips
        /// the transfer when the table has no entries.
        /// </summary>
        private Hashtable CurrentFtp = new Hashtable();

        /// <summary>
        /// Chooses between downloading and using the local copy when a file other than the main
        /// page is opened. FtpEdit_Click sets it to true and LocalEdit_Click sets it to false.
        /// openFtpFile opens an existing local file without downloading only while it is false.
        /// </summary>
        public bool DownloadEdit = true;

        public MainForm()
        {
            // Builds the controls and attaches the designer's event handlers; the rest of the
            // setup waits for MainForm_Load.
            InitializeComponent();
        }

        /// <summary>
        /// 信息处理
        /// 1032窗口打开
        /// 1025过程打开
        /// 1027状态栏信息
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {

            // Hosted processes send commands with the command number in WParam and the payload
            // in LParam.
            if (m.Msg == HostMessage.WM_COPYDATA)
            {
                // A URL command is routed by its Target. A window already registered under that
                // name is navigated in place. Otherwise the special targets decide: _process runs
                // with no window, _console and _console:... open a tab in the tools panel, and any
                // other name opens a new main tab.
                if (m.WParam == (IntPtr)HostMessage.CMD_URL)
                {
                    object data;
                    IntPtr ip;
                    // When the payload cannot be read, the command is ignored; the message still
                    // reaches base.WndProc at the end.
                    if (HostMessage.TryGetObject(m.LParam, out data, out ip))
                    {
                        UrlData urlData = (UrlData)data;

                        // This local HM hides the HM field for the rest of the block.
                        ApplicationWindow HM = ApplicationManage.GetWindow(urlData.Target);

                        if (HM == null)
                        {

                            if (urlData.Target == "_process")
                            {

                                // This is the same windowless, asynchronous response that
                                // AppsMenu_Click builds for menu entries whose target is _process.
                                ResponseData response = new ResponseData();
                                response.Window = null;
                                response.Asynchronous = true;
                                response.URL = urlData;
                                HostServer.Execute(response);

                            }
                            else if (urlData.Target == "_console")
                            {
                                // A bare _console target gets the current tick count appended, so
                                // each request opens its own console tab. That tab's name,
                                // _console:<ticks>, is the form handled by the next branch when no
                                // window is registered under it.
                                urlData.Target = urlData.Target + ":" + DateTime.Now.Ticks;
                                OpenConsole(urlData, true);

                            }
                            else if (urlData.Target.StartsWith("_console:"))
                            {
                                OpenConsole(urlData, true);

                            }
                            else
                            {
                                OpenWindow(urlData, true);
                            }
                        }
                        else
                        {

                            ResponseData response = new ResponseData();
                            response.Window = HM;
                            response.Asynchronous = false;

                            // Mode 1 is the value OpenWindow uses to bring a new tab to the front.
                            // The existing window's tab is also selected, in whichever tab control
                            // holds it, before the response runs with Asynchronous false.
                            urlData.Mode = 1;
                            response.URL = urlData;

                            // A window hosted by either tab control has a TabPage as Parent, and
                            // that page's Parent is the TabControl. A window whose Parent is not a
                            // TabPage gets no tab selection.
                            TabPage tp = HM.Parent as TabPage;

                            if (tp != null)
                                (tp.Parent as TabControl).SelectedTab = tp;
                            HostServer.Execute(response);

                        }
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.CMD_REQUEST)
                {
                    object data;
                    IntPtr ip;
                    if (HostMessage.TryGetObject(m.LParam, out data, out ip))
                    {


                        ResponseData response = new ResponseData();
                        // The response goes to the window registered for the sender handle ip and
                        // is flagged as a script request. Apart from that flag it matches the
                        // CMD_OPEN branch below.
                        response.Window = ApplicationManage.GetWindow(ip);
                        response.Asynchronous = false;
                        response.Script = true;
                        response.URL = (UrlData)data;
                        HostServer.Execute(response);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.CMD_OPEN)
                {
                    object data;
                    IntPtr ip;
                    if (HostMessage.TryGetObject(m.LParam, out data, out ip))
                    {

                        ResponseData response = new ResponseData();
                        response.Window = ApplicationManage.GetWindow(ip);
                        response.Asynchronous = false;
                        response.URL = (UrlData)data;
                        HostServer.Execute(response);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.CMD_STATUS)
                {
                    string data;
                    IntPtr ip;
                    if (HostMessage.TryGetText(m.LParam, out data, out ip))
                    {
                        // The text replaces whatever the label showed, just as SetStatusText does.
                        toolStripStatusLabel1.Text = data;
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.CMD_OUT)
                {
                    string data;
                    IntPtr ip;
                    if (HostMessage.TryGetText(m.LParam, out data, out ip))
                    {
                        Output(data);
                    }
                }
                else if (m.WParam == (IntPtr)HostMessage.CMD_PROGRESS)
                {
                    // Only reports with both values positive move the bar. PerformStep adds Step
                    // to Value and stops at Maximum, so each report adds its CurrentProgress to
                    // what is already shown. For example, reports of 10 and then 20 against a
                    // maximum of 100 leave Value at 30.
                    MessageProgress pd = HostMessage.GetProgressStruct(m.LParam);
                    if (pd.CurrentProgress > 0 && pd.MaximumProgress > 0)
                    {

                        this.toolStripProgressBar1.Visible = true;
                        this.toolStripProgressBar1.Maximum = Convert.ToInt32(pd.MaximumProgress);
                        this.toolStripProgressBar1.Step = Convert.ToInt32(pd.CurrentProgress);

                        this.toolStripProgressBar1.PerformStep();
                    }
                    else   //进度清空的时候
                    {
                        // A report with either value zero or negative resets the bar to 0 and
                        // hides it.
                        this.toolStripProgressBar1.Value = 0;
                        this.toolStripProgressBar1.Visible = false;
                    }

                }


            }
            // Every message goes on to the base window procedure, whether or not it was handled
            // above.
            base.WndProc(ref m);
        }


        /// <summary>
        /// 传送到输出窗口
        /// </summary>
        /// <param name="message"></param>
        public void Output(String message)
        {
            // Messages sent before the output form exists are dropped, not queued.
            if (OutForm != null)
            {
                OutForm.Output(message);
            }
        }


        // 按钮响应函数
        private void btnAddTab_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads open.xml from the program folder. Only child elements named file count, and each
        /// maps its ext attribute to the program named in its inner text. A later entry for the
        /// same extension overwrites an earlier one. A missing or malformed file makes
        /// XmlDocument.Load throw, and nothing here catches it.
        /// </summary>
        private void LoadOpen()
        {

            XmlDocument xmlConfig = new XmlDocument();
            string path = AppDomain.CurrentDomain.BaseDirectory + "open.xml";
            xmlConfig.Load(path);
            foreach (XmlNode child in xmlConfig.DocumentElement)
            {
                if (child.Name == "file")
                {
                    OpenFileExe[((XmlElement)(child)).GetAttribute("ext")] = child.InnerText;
                }
            }
        }

        /// <summary>
        /// Opens an existing file with the program mapped to its extension, or otherwise through
        /// the shell's default association. A missing path only shows a message. For example,
        /// Report.TXT is looked up as .txt.
        /// </summary>
        public void OpenFile(string path)
        {
            if (File.Exists(path))
            {

                string ext = Path.GetExtension(path);

                string ea;
                // Files without an extension skip the map and go straight to the shell.
                if (ext != "" && OpenFileExe.TryGetValue(ext.ToLower(), out ea))
                {
                    Process.Start(ea, path);

                }
                else
                {
                    Process.Start(path);
                }
            }
            else
            {
                MessageBox.Show("文件不存在，请确定文件路径是否正确！");
            }
        }

        /// <summary>
        /// When a hosted process unloads, the parent control of its ApplicationHost is disposed,
        /// unless there is none or it is already disposed.
        /// </summary>
        private void host_ProcessUnLoaded(object sender, EventArgs e)
        {
            ApplicationHost sh = sender as ApplicationHost;
            Control c = sh.Parent;
            if (c != null && !c.IsDisposed)
            {
                c.Dispose();
            }
        }


        public void SetStatusText(String val)
        {
            toolStripStatusLabel1.Text = val;
        }


        /// <summary>
        /// The designer attaches this handler both to the tool strip's SizeChanged and to the
        /// form's own SizeChanged. On minimize or restore it sends the matching show state to the
        /// window found under CurrentWindow. A maximized form leaves that window alone, but the
        /// address box is resized in every case.
        /// </summary>
        private void toolStripMain_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                IntPtr hwnd = Program.GetRunningInstance(this.CurrentWindow);
                if (hwnd != IntPtr.Zero)
                {
                    Win32.ShowWindowAsync(hwnd, 2);
                }
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                IntPtr hwnd = Program.GetRunningInstance(this.CurrentWindow);
                if (hwnd != IntPtr.Zero)
                {
                    Win32.ShowWindowAsync(hwnd, 1);
                }
            }
            changeToolSize();
        }


        /// <summary>
        /// Gives the address box whatever width the tool strip has left after all other items and a
        /// 20-pixel margin, never less than 100. With an 888-pixel strip and 600 pixels of other
        /// items, the box gets 268. With 800 pixels of other items, the result of 68 is raised to
        /// 100.
        /// </summary>
        private void changeToolSize()
        {

            int ww = this.toolStripMain.Width;
            int cw = 0;
            foreach (ToolStripItem tc in this.toolStripMain.Items)
            {
                if (tc.Name != this.toolStripComboBoxAddress.Name)
                {
                    cw += tc.Width;
                }
            }
            int cc = ww - cw - 20;
            if (cc < 100)
                cc = 100;
            this.toolStripComboBoxAddress.Width = cc;
        }

        /// <summary>
        /// 修正地址，并规范化
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string GetAddress(string address)
        {
            if (!(address.IndexOf(":") >= 0))
            {
                address = "http://" + address;
            }
            this.toolStripComboBoxAddress.Text = address;
            return address;
        }


        public void SetAddress(string text)
        {
            this.toolStripComboBoxAddress.Text = text;
        }


        /// <summary>
        /// Navigates to the address typed in the box. The normalized address is added to the
        /// drop-down history once. Then, if it equals the active browser's Url, that browser
        /// reloads. Otherwise, if a main tab holding a browser is selected, that browser navigates
        /// to it, with about: addresses executed through HostServer instead. Only when no main tab
        /// is selected does a new tab open. A selected FTP tab means nothing happens beyond the
        /// history update.
        /// </summary>
        private void OpenAddress()
        {
            string address = this.GetAddress(this.toolStripComboBoxAddress.Text);
            if (this.toolStripComboBoxAddress.Items.IndexOf(address) < 0)
            {
                this.toolStripComboBoxAddress.Items.Add(address);
            }
            if (ActiveWindow != null && ActiveWindow.Url == address)
            {
                ActiveWindow.ReLoad();
            }
            else if (tabControlMain.SelectedIndex >= 0)
            {


                if (this.tabControlMain.SelectedTab.Tag is ApplicationWindow)
                {
                    ApplicationWindow host = this.tabControlMain.SelectedTab.Tag as ApplicationWindow;
                    UrlData urlData = new UrlData();
                    urlData.Mode = 1;
                    urlData.Url = address;
                    // A fresh tick count as Target keeps the request from matching any named
                    // window.
                    urlData.Target = DateTime.Now.Ticks.ToString();
                    if (urlData.Url.StartsWith("about:"))
                    {

                        ResponseData response = new ResponseData();
                        response.Window = host;
                        response.Asynchronous = false;
                        response.URL = urlData;
                        HostServer.Execute(response);

                    }
                    else
                        host.Navigate(urlData);
                }
            }
            else
            {
                OpenWindow(address);
            }

        }




        private void toolStripGo_Click(object sender, EventArgs e)
        {
            OpenAddress();
        }


        /// <summary>
        /// Creates a browser in a new main tab. Tab widths are recomputed first: the control width
        /// minus 30, split over the existing tabs plus the new one, capped at 150. At 659 pixels
        /// wide with 3 tabs that gives 629 / 4 = 157, so 150; with 6 tabs it gives 629 / 7 = 89.
        /// With open false, the window is not navigated but put in mode 2, and the caller runs the
        /// response itself, as Open and OpenWindow(string) do for about: addresses.
        /// </summary>
        public ApplicationWindow OpenWindow(UrlData urlData, bool open)
        {

            int sw = (tabControlMain.Width - 30) / (tabControlMain.TabCount + 1);

            if (sw > 150)
            {
                this.tabControlMain.ItemSize = new System.Drawing.Size(150, 22);
            }
            else
            {
                this.tabControlMain.ItemSize = new System.Drawing.Size(sw, 22);
            }



            TabPage tabPage = new TabPage();
            this.tabControlMain.TabPages.Add(tabPage);

            ApplicationWindow host = ApplicationManage.CreateWindow(urlData.Url);

            if (this.tabControlMain.TabPages.Count == 1)
                ActiveWindow = host;

            tabPage.Tag = host;
            tabPage.Text = urlData.Url;
            tabPage.Controls.Add(host);



            // Only mode 1 brings the new tab to the front and shows its address; other modes add
            // the tab behind the current one.
            if (urlData.Mode == 1)
            {
                this.tabControlMain.SelectedTab = tabPage;
                this.toolStripComboBoxAddress.Text = urlData.Url;
            }

            if (open)
            {
                host.Navigate(urlData);
            }
            else
            {
                host.SetMode(2);
            }

            return host;
        }

        /// <summary>
        /// Reads the selected main tab rather than the ActiveWindow field, so it returns null when
        /// an FTP tab or no tab is selected.
        /// </summary>
        public ApplicationWindow GetActive()
        {
            if (this.tabControlMain.SelectedTab != null && this.tabControlMain.SelectedTab.Tag is ApplicationWindow)
            {
                return this.tabControlMain.SelectedTab.Tag as ApplicationWindow;
            }
            return null;
        }


        /// <summary>
        /// The tab page holding the window is disposed first, which removes it from its tab
        /// control. ApplicationManage.CloseWindow then gets the window and end unchanged.
        /// </summary>
        public void CloseWindow(ApplicationWindow host, int end)
        {
            if (host.Parent != null)
                host.Parent.Dispose();

            ApplicationManage.CloseWindow(host, end);
        }

        /// <summary>
        /// SaveImage, InvokeScript, GetDocument and GetLinks share one pattern: call the window
        /// method, then read its Return property. Any exception is swallowed and null returned, so
        /// a null result can mean either a failure or a null Return.
        /// </summary>
        public object SaveImage(ApplicationWindow host, ImageData data)
        {
            try
            {
                host.SaveImage(data);
                return host.Return;
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// Exceptions from the window are swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void ScrollBottom(ApplicationWindow host, int time)
        {
            try
            {
                host.ScrollBottom(time);

            }
            catch
            {
            }
        }
        public object InvokeScript(ApplicationWindow host, ScriptData data)
        {
            try
            {
                host.InvokeScript(data);
                return host.Return;
            }
            catch
            {
            }

            return null;
        }

        public object GetDocument(ApplicationWindow host)
        {
            try
            {
                host.GetDocument();
                return host.Return;
            }
            catch
            {
            }

            return null;
        }

        public object GetLinks(ApplicationWindow host)
        {
            try
            {
                host.GetLinks();
                return host.Return;
            }
            catch
            {

            }
            return null;
        }


        public ApplicationWindow GetBrowser(String name)
        {

            return ApplicationManage.GetWindow(name);
        }

        /// <summary>
        /// Central entry for opening a URL described by a UrlData. An empty Url returns null at
        /// once. Targets that name no particular window (null, about:blank, _blank) get a tick
        /// count, and a bare _console gets :&lt;ticks&gt; appended. Modes 3 and 4 create a window
        /// through ApplicationManage without adding a tab page; other modes open a tools or main
        /// tab. For about: addresses the window is created without navigation, and the response is
        /// executed here.
        /// </summary>
        public ApplicationWindow Open(UrlData urlData)
        {
            //网页导航
            if (urlData.Url == null || urlData.Url == "")
            {
                return null;
            }
            if (urlData.Target == null || urlData.Target == "about:blank")
            {
                urlData.Target = DateTime.Now.Ticks.ToString();
            }
            else if (urlData.Target == "_blank")
            {
                urlData.Target = DateTime.Now.Ticks.ToString();
            }
            else if (urlData.Target == "_console")
            {
                urlData.Target = urlData.Target + ":" + DateTime.Now.Ticks;
            }



            // In the about: branch, only the default-mode case returns the window. Modes 3 and 4
            // execute their response and then fall through to the final null.
            if (urlData.Url.StartsWith("about:"))
            {
                if (urlData.Mode == 3)
                {


                    //关闭当前创建新窗口

                    ResponseData response = new ResponseData();
                    response.Window = ApplicationManage.CreateWindow(urlData.Url); ;
                    response.Asynchronous = false;
                    response.URL = urlData;
                    HostServer.Execute(response);

                }
                else if (urlData.Mode == 4)
                {
                    //打开新窗口起到副线程作用


                    ResponseData response = new ResponseData();
                    response.Window = ApplicationManage.CreateNewWindow(urlData.Url); ;
                    response.Asynchronous = false;
                    response.URL = urlData;
                    HostServer.Execute(response);

                }
                else
                {

                    ResponseData response = new ResponseData();
                    response.Asynchronous = false;
                    response.URL = urlData;
                    // StartsWith matches both a bare _console and the _console:<ticks> form
                    // produced above.
                    if (urlData.Target.StartsWith("_console"))
                    {
                        response.Window = OpenConsole(urlData, false);
                    }
                    else
                    {
                        response.Window = OpenWindow(urlData, false);
                    }

                    HostServer.Execute(response);


                    return response.Window;
                }
            }
            else
            {
                // For all other addresses the window navigates itself and is returned in every
                // mode.
                if (urlData.Mode == 3)
                {
                    //关闭当前创建新窗口
                    ApplicationWindow host = ApplicationManage.CreateWindow(urlData.Url);
                    host.Navigate(urlData);

                    return host;
                }
                else if (urlData.Mode == 4)
                {
                    //副线程以新窗口的形式
                    ApplicationWindow host = ApplicationManage.CreateNewWindow(urlData.Url);
                    host.Navigate(urlData);
                    return host;
                }
                else
                {

                    if (urlData.Target.StartsWith("_console"))
                    {
                        return OpenConsole(urlData, true);
                    }
                    return OpenWindow(urlData, true);
                }
            }
            return null;
        }
        /// <summary>
        /// Opens a URL string in a new main tab at the front, with a unique tick-count Target.
        /// about: addresses get an unnavigated window and a response executed here. Other addresses
        /// navigate, and the new window becomes ActiveWindow when none is set yet.
        /// </summary>
        public void OpenWindow(string url)
        {
            UrlData urlData = new UrlData();
            urlData.Url = url;
            urlData.Mode = 1;
            urlData.Target = DateTime.Now.Ticks.ToString();
            if (urlData.Url.StartsWith("about:"))
            {

                ResponseData response = new ResponseData();
                response.Window = OpenWindow(urlData, false);
                response.Asynchronous = false;
                response.URL = urlData;
                HostServer.Execute(response);


            }
            else
            {

                if (ActiveWindow == null)
                {

                    ActiveWindow = OpenWindow(urlData, true);
                }
                else
                    OpenWindow(urlData, true);

            }
        }
        /// <summary>
        /// Handler given to tabControlMain.CloseClick in MainForm_Load. The most recently used
        /// other tab is selected first, so the selection handler runs while the closing page still
        /// exists, and then the content is closed according to its type. A page whose Tag is none
        /// of the three types stays open.
        /// </summary>
        public void CloseTab(int index)
        {
            this.tabControlMain.SelectedIndex = GetLastSelect(index);
            if (this.tabControlMain.TabPages[index].Tag is ApplicationWindow)
            {
                ApplicationWindow host = this.tabControlMain.TabPages[index].Tag as ApplicationWindow;
                host.Close();
                this.tabControlMain.TabPages[index].Controls.Remove(host);
                this.tabControlMain.TabPages[index].Dispose();
            }
            else if (this.tabControlMain.TabPages[index].Tag is FtpList)
            {
                FtpList ftp = this.tabControlMain.TabPages[index].Tag as FtpList;
                ftp.FM.Stop();
                this.tabControlMain.TabPages[index].Dispose();
            }
            else if (this.tabControlMain.TabPages[index].Tag is FtpTree)
            {
                FtpTree ftp = this.tabControlMain.TabPages[index].Tag as FtpTree;
                ftp.FM.Stop();
                this.tabControlMain.TabPages[index].Dispose();
            }

        }

        /// <summary>
        /// Returns the index of the tab with the latest SelectTime, excluding index and ignoring
        /// times more than one month old. For tabs selected at minutes 0, 5 and 2, closing tab 1
        /// returns 2. When no other tab qualifies, for example when only tab 0 is open, the result
        /// is 0.
        /// </summary>
        private int GetLastSelect(int index)
        {
            DateTime lastTime = DateTime.Now.AddMonths(-1);
            int lastIndex = 0;
            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                if (this.tabControlMain.TabPages[i].Tag is ApplicationWindow)
                {
                    ApplicationWindow host = this.tabControlMain.TabPages[i].Tag as ApplicationWindow;
                    if (lastTime < host.SelectTime && i != index)
                    {
                        lastTime = host.SelectTime;
                        lastIndex = i;
                    }
                }
                else if (this.tabControlMain.TabPages[i].Tag is FtpTree)
                {

                    FtpTree host = this.tabControlMain.TabPages[i].Tag as FtpTree;
                    if (lastTime < host.SelectTime && i != index)
                    {
                        lastTime = host.SelectTime;
                        lastIndex = i;
                    }
                }
                else if (this.tabControlMain.TabPages[i].Tag is FtpList)
                {
                    FtpList host = this.tabControlMain.TabPages[i].Tag as FtpList;
                    if (lastTime < host.SelectTime && i != index)
                    {
                        lastTime = host.SelectTime;
                        lastIndex = i;
                    }
                }
            }
            return lastIndex;
        }

        /// <summary>
        /// Finishes setup in this order: hook tab closing, hide the progress bar, set the option
        /// checkmarks from Program, build the apps menu, and open the Start page unless that
        /// setting is empty. It then hides an empty tools panel, maximizes the form, and loads
        /// open.xml and the site menu. LoadOpen and LoadSite read files and throw if those files
        /// are missing.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            tabControlMain.CloseClick = CloseTab;
            this.toolStripProgressBar1.Visible = false;
            this.toolStripMenuOpenForeground.Checked = Program.OpenForeground;
            this.toolStripMenuShowScriptError.Checked = Program.ShowScriptError;
            this.toolStripMenuBlockedPopups.Checked = Program.BlockedPopups;


            LoadApps(this.toolStripApps.DropDownItems);

            if (System.Configuration.ConfigurationManager.AppSettings["Start"] != "")
            {
                OpenWindow(System.Configuration.ConfigurationManager.AppSettings["Start"]);
            }
            // With no tool tabs the panel ends up collapsed.
            if (tabControlTools.TabCount == 0)
            {
                splitContainer1.Panel1Collapsed = true;
                splitContainer1.Panel1Collapsed = false;
                splitContainer1.Panel1Collapsed = true;
            }
            this.WindowState = FormWindowState.Maximized;
            LoadOpen();
            LoadSite(this.toolStripButtonSite.DropDownItems);
        }


        /// <summary>
        /// Keeps the status label filling the strip: the strip width minus all other items and a
        /// 20-pixel margin, never less than 100. An 888-pixel strip holding only the 100-pixel
        /// progress bar gives the label 768.
        /// </summary>
        private void statusStripMain_SizeChanged(object sender, EventArgs e)
        {

            int ww = this.statusStripMain.Width;
            int cw = 0;
            foreach (ToolStripItem tc in this.statusStripMain.Items)
            {
                if (tc.Name != this.toolStripStatusLabel1.Name)
                {
                    cw += tc.Width;
                }
            }
            int cc = ww - cw - 20;
            if (cc < 100)
                cc = 100;
            this.toolStripStatusLabel1.Width = cc;
        }

        /// <summary>
        /// Tracks the selected main tab. For a browser tab, the previous ActiveWindow is put in
        /// mode 2 and the new one becomes ActiveWindow in mode 1. Every handled type updates the
        /// address box and title and records SelectTime for GetLastSelect. FTP tabs show their
        /// site's ftpURI and do not change ActiveWindow, so back and forward keep acting on the
        /// last browser.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControlMain.SelectedTab != null)
            {

                if (this.tabControlMain.SelectedTab.Tag is ApplicationWindow)
                {

                    if (ActiveWindow != null)
                    {


                        ActiveWindow.SetMode(2);
                    }
                    ActiveWindow = (ApplicationWindow)this.tabControlMain.SelectedTab.Tag;

                    this.toolStripComboBoxAddress.Text = ActiveWindow.Url;
                    SetTitle(this.tabControlMain.SelectedTab.Text);
                    ActiveWindow.SetMode(1);
                    ActiveWindow.SelectTime = DateTime.Now;


                }
                else if (this.tabControlMain.SelectedTab.Tag is FtpList)
                {
                    FtpList host = this.tabControlMain.SelectedTab.Tag as FtpList;
                    this.toolStripComboBoxAddress.Text = host.FM.FileSite.ftpURI;
                    SetTitle(this.tabControlMain.SelectedTab.Text);
                    host.SelectTime = DateTime.Now;

                }
                else if (this.tabControlMain.SelectedTab.Tag is FtpTree)
                {
                    FtpTree host = this.tabControlMain.SelectedTab.Tag as FtpTree;
                    this.toolStripComboBoxAddress.Text = host.FM.FileSite.ftpURI;
                    SetTitle(this.tabControlMain.SelectedTab.Text);
                    host.SelectTime = DateTime.Now;

                }
            }
        }
        /// <summary>
        /// about:blank takes the about: path of OpenWindow(string), giving a new tab whose window
        /// is not navigated.
        /// </summary>
        private void toolStripNew_Click(object sender, EventArgs e)
        {
            OpenWindow("about:blank");
        }





        /// <summary>
        /// Back and forward are sent to ActiveWindow's browser window handle; before any browser
        /// exists, the click does nothing.
        /// </summary>
        private void toolStripBack_Click(object sender, EventArgs e)
        {
            if (ActiveWindow != null)
            {
                HostMessage.SendCommand(HostMessage.CMD_BACK, this.Handle, ActiveWindow.BrowserWinow, 1033);
            }
        }
        private void toolStripForward_Click(object sender, EventArgs e)
        {
            if (ActiveWindow != null)
            {
                HostMessage.SendCommand(HostMessage.CMD_FORWARD, this.Handle, ActiveWindow.BrowserWinow, 1034);

            }
        }

        private void toolStripStop_Click(object sender, EventArgs e)
        {
            if (ActiveWindow != null)
            {
                HostMessage.SendCommand(HostMessage.CMD_STOP, this.Handle, ActiveWindow.BrowserWinow, 0);

            }
        }

        /// <summary>
        /// Pressing Enter in the address box does the same as the Go button.
        /// </summary>
        private void toolStripComboBoxAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OpenAddress();
            }
        }
        /// <summary>
        /// Each option toggle flips its Program flag and mirrors it in the checkmark. It then tells
        /// every running host through CMD_CONFIG with its own number (1 here, 2 for script errors,
        /// 3 for popups), and saves the value as True or False through UpdateAppConfig.
        /// </summary>
        private void toolStripMenuOpenForeground_Click(object sender, EventArgs e)
        {
            Program.OpenForeground = !Program.OpenForeground;
            this.toolStripMenuOpenForeground.Checked = Program.OpenForeground;
            for (int i = 0; i < ApplicationManage.Hosts.Count; i++)
            {
                HostMessage.SendCommand(HostMessage.CMD_CONFIG, this.Handle, ApplicationManage.Hosts[i].MainWindowHandle, 1);
            }
            Program.UpdateAppConfig("OpenForeground", Program.OpenForeground.ToString());
        }
        private void toolStripMenuShowScriptError_Click(object sender, EventArgs e)
        {
            Program.ShowScriptError = !Program.ShowScriptError;
            this.toolStripMenuShowScriptError.Checked = Program.ShowScriptError;
            for (int i = 0; i < ApplicationManage.Hosts.Count; i++)
            {
                HostMessage.SendCommand(HostMessage.CMD_CONFIG, this.Handle, ApplicationManage.Hosts[i].MainWindowHandle, 2);
            }
            Program.UpdateAppConfig("ShowScriptError", Program.ShowScriptError.ToString());
        }
        private void toolStripMenuBlockedPopups_Click(object sender, EventArgs e)
        {
            Program.BlockedPopups = !Program.BlockedPopups;
            this.toolStripMenuBlockedPopups.Checked = Program.BlockedPopups;
            for (int i = 0; i < ApplicationManage.Hosts.Count; i++)
            {
                HostMessage.SendCommand(HostMessage.CMD_CONFIG, this.Handle, ApplicationManage.Hosts[i].MainWindowHandle, 3);
            }
            Program.UpdateAppConfig("BlockedPopups", Program.BlockedPopups.ToString());
        }



        /// <summary>
        /// Opens the Home address from the application settings in a new main tab.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            OpenWindow(System.Configuration.ConfigurationManager.AppSettings["Home"]);
        }

        private void toolStripMenuSaveAs_Click(object sender, EventArgs e)
        {
            if (ActiveWindow != null)
            {
                HostMessage.SendCommand(HostMessage.CMD_SAVEAS, this.Handle, ActiveWindow.BrowserWinow, 0);
            }
        }

        /// <summary>
        /// Ends the process at once with exit code 0 instead of closing the form.
        /// </summary>
        private void toolStripMenuExit_Click(object sender, EventArgs e)
        {
            System.Environment.Exit(0);
        }

        /// <summary>
        /// The first click creates MF and starts its server, then creates and shows the output
        /// form. Later clicks only toggle the output form's visibility.
        /// </summary>
        private void toolStripButtonOut_Click(object sender, EventArgs e)
        {
            if (MF == null)
            {
                MF = new MessageFactory();

                MF.StartServer(WELVINIAGlobal.Port);
            }
            if (OutForm == null)
            {
                OutForm = new OutputForm();
                OutForm.Show();
            }
            else
            {
                OutForm.Visible = !OutForm.Visible;
            }


        }

        /// <summary>
        /// Double-clicking a tools tab closes it only when it holds a browser; FTP tabs in that
        /// panel are closed from the context menu.
        /// </summary>
        private void tabControlTools_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.tabControlTools.SelectedTab != null && this.tabControlTools.SelectedTab.Tag is ApplicationWindow)
            {
                ApplicationWindow host = this.tabControlTools.SelectedTab.Tag as ApplicationWindow;
                host.Close();
                this.tabControlTools.SelectedTab.Controls.Remove(host);
                this.tabControlTools.SelectedTab.Dispose();

            }
        }

        /// <summary>
        /// Creates a browser in a new tools tab, with ud.ImageIndex as its icon from
        /// imageListTools. Tab width is the panel width minus 30, split over the existing tabs plus
        /// the new one, clamped to 40..100. A 225-pixel panel with no tabs gives 195, so 100; with
        /// 4 tabs it gives 39, so 40. With open false, the window stays unnavigated in mode 2 for
        /// the caller to execute. A collapsed tools panel is expanded and the console button
        /// checked.
        /// </summary>
        public ApplicationWindow OpenConsole(UrlData ud, bool open)
        {

            int w = (this.tabControlTools.Width - 30) / (this.tabControlTools.TabCount + 1);

            if (w > 100)
            {
                this.tabControlTools.ItemSize = new System.Drawing.Size(100, 30);
            }
            else if (w < 40)
            {
                this.tabControlTools.ItemSize = new System.Drawing.Size(40, 30);
            }
            else
            {
                this.tabControlTools.ItemSize = new System.Drawing.Size(w, 30);
            }



            TabPage tabPage = new TabPage();
            tabPage.Text = ud.Url;
            tabPage.ImageIndex = ud.ImageIndex;
            this.tabControlTools.TabPages.Add(tabPage);

            ApplicationWindow host = ApplicationManage.CreateWindow(ud.Url);



            tabPage.Tag = host;
            tabPage.Controls.Add(host);


            if (open)
            {
                host.Navigate(ud);
            }
            else
                host.SetMode(2);



            if (this.splitContainer1.Panel1Collapsed == true)
            {

                this.toolStripButtonConsole.Checked = true;
                this.splitContainer1.Panel1Collapsed = false;

            }



            return host;



        }


        /// <summary>
        /// Only browser tabs in the tools panel change the form title.
        /// </summary>
        private void tabControlTools_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (this.tabControlTools.SelectedTab != null && this.tabControlTools.SelectedTab.Tag is ApplicationWindow)
            {
                SetTitle(this.tabControlTools.SelectedTab.Text);
            }
        }

        /// <summary>
        /// Keeps the first two entries of the apps drop-down, the tools submenu and its separator,
        /// and removes every app entry after them. It then clears WELVINIALocation and rebuilds the
        /// list. The same sequence follows an install.
        /// </summary>
        private void toolStripMenuAppsReload_Click(object sender, EventArgs e)
        {
            while (this.toolStripApps.DropDownItems.Count > 2)
            {
                this.toolStripApps.DropDownItems.RemoveAt(this.toolStripApps.DropDownItems.Count - 1);
            }
            WELVINIALocation.Clear();
            LoadApps(this.toolStripApps.DropDownItems);
        }

        /// <summary>
        /// Tag holds the site table that LoadSite attached to both entries of the site's submenu.
        /// </summary>
        private void SiteFtp_Click(object sender, EventArgs e)
        {
            Hashtable args = (Hashtable)((ToolStripMenuItem)(sender)).Tag;
            OpenFtp(args);
        }
        private void SiteHttp_Click(object sender, EventArgs e)
        {
            Hashtable args = (Hashtable)((ToolStripMenuItem)(sender)).Tag;
            OpenWindow(args["url"].ToString());
        }

        /// <summary>
        /// Tag holds the UrlData built by LoadApps. A _process target is executed asynchronously
        /// with no window, as in WndProc. Every other target goes through Open, which normalizes it
        /// and picks the tab.
        /// </summary>
        private void AppsMenu_Click(object sender, EventArgs e)
        {

            UrlData urlData = (UrlData)((ToolStripMenuItem)(sender)).Tag;
            if (urlData.Target != "_process")
            {
                Open(urlData);
            }
            else
            {

                ResponseData response = new ResponseData();
                response.Window = null;
                response.Asynchronous = true;
                response.URL = urlData;
                HostServer.Execute(response);
            }
        }

        /// <summary>
        /// Adds one menu item per subfolder of application that has data\global.data plus
        /// WELVINIAGlobal.Extension. A folder whose data cannot be read is skipped without affecting
        /// the others.
        /// </summary>
        private void LoadApps(ToolStripItemCollection parent)
        {

            DirectoryInfo appRoot = new DirectoryInfo(new Uri(AppDomain.CurrentDomain.BaseDirectory + "application").LocalPath);
            foreach (DirectoryInfo appDir in appRoot.GetDirectories())
            {
                string dataFile = Path.Combine(appDir.FullName, "data", "global.data" + WELVINIAGlobal.Extension);
                if (File.Exists(dataFile))
                {
                    try
                    {
                        XPathDocument doc = new XPathDocument(dataFile);
                        XPathNavigator nav = doc.CreateNavigator();
                        nav.MoveToFirstChild();
                        Hashtable map = WELVINIAResource.GetMap(nav);

                        ToolStripMenuItem menu = new ToolStripMenuItem(Convert.ToString(map["title"]));
                        UrlData urlData = new UrlData();
                        urlData.Mode = 1;

                        string home = Convert.ToString(map["home"]);
                        if (home.StartsWith("?"))
                            urlData.Url = "about:" + appDir.Name + home;
                        else if (!home.StartsWith("http://"))
                        {
                            urlData.Url = appRoot.FullName + home;
                        }
                        else
                            urlData.Url = home;
                        string target = Convert.ToString(map["target"]);
                        // An empty target is replaced once, when the menu is built, so every click
                        // of that entry reuses the same tick-count name.
                        if (target == "")
                            target = DateTime.Now.Ticks.ToString();
                        urlData.Target = target;
                        urlData.ImageIndex = 0;

                        string icon = Convert.ToString(map["icon"]);
                        if (icon != "")
                        {
                            try
                            {
                                // The index is taken before Add, so it equals the position the new
                                // image gets. imageListTools is also the image list of the tools
                                // tab control, so OpenConsole shows the same icon on the app's
                                // tab. An icon file that cannot be loaded leaves the entry without
                                // an image.
                                urlData.ImageIndex = this.imageListTools.Images.Count;
                                this.imageListTools.Images.Add(new Bitmap(Path.Combine(appDir.FullName, icon)));
                                menu.Image = this.imageListTools.Images[urlData.ImageIndex];
                            }
                            catch
                            {

                            }
                        }



                        menu.Tag = urlData;
                        menu.Click += AppsMenu_Click;
                        parent.Add(menu);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Opens the application folder through the shell.
        /// </summary>
        private void toolStripMenuAppsOpen_Click(object sender, EventArgs e)
        {
            Process.Start(new Uri(AppDomain.CurrentDomain.BaseDirectory + "application").LocalPath);
        }



        /// <summary>
        /// Rebuilds the site drop-down from a fresh read of ftp.xml. Each site gets a submenu with
        /// an FTP entry and an entry labelled with its url, both tagged with the same site table.
        /// </summary>
        private void LoadSite(ToolStripItemCollection parent)
        {
            SiteList = null;
            LoadFtp();
            // The designer's four items stay; the upload item and one item per site follow them.
            while (parent.Count > 4)
            {
                parent.RemoveAt(parent.Count - 1);
            }
            // This entry uploads CurrentFtp through toolStripButton1_Click_1.
            parent.Add(new ToolStripMenuItem("上传当前文件", null, toolStripButton1_Click_1));
            parent.Add(new ToolStripSeparator());
            foreach (Hashtable site in SiteList)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(site["name"].ToString());
                ToolStripMenuItem ftp = new ToolStripMenuItem("FTP", null, SiteFtp_Click);
                ftp.Tag = site;
                ToolStripMenuItem http = new ToolStripMenuItem(site["url"].ToString(), null, SiteHttp_Click);
                http.Tag = site;
                item.DropDownItems.Add(ftp);
                item.DropDownItems.Add(http);
                parent.Add(item);
            }
        }


        /// <summary>
        /// Closes MF's server if the output button ever created it.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (MF != null)
            {
                MF.CloseServer();
            }
        }

        /// <summary>
        /// In TopMode the two panels are swapped so that exactly one shows. Otherwise the tools
        /// panel is toggled, and main tab widths are recomputed as in OpenWindow, capped at 150. A
        /// computed width under 40 leaves the current width in place.
        /// </summary>
        private void toolStripButtonConsole_Click(object sender, EventArgs e)
        {
            if (this.TopMode)
            {
                if (this.splitContainer1.Panel1Collapsed == true)
                {
                    this.toolStripButtonConsole.Checked = true;
                    this.splitContainer1.Panel1Collapsed = false;
                    this.splitContainer1.Panel2Collapsed = true;
                }
                else
                {
                    this.toolStripButtonConsole.Checked = false;
                    this.splitContainer1.Panel2Collapsed = false;
                    this.splitContainer1.Panel1Collapsed = true;
                }
            }
            else
            {
                if (this.splitContainer1.Panel1Collapsed == true)
                {
                    this.toolStripButtonConsole.Checked = true;
                    this.splitContainer1.Panel1Collapsed = false;
                }
                else
                {
                    this.toolStripButtonConsole.Checked = false;
                    this.splitContainer1.Panel1Collapsed = true;
                }

                int w = (this.tabControlMain.Width - 30) / (this.tabControlMain.TabCount + 1);

                if (w > 150)
                {
                    this.tabControlMain.ItemSize = new System.Drawing.Size(150, 22);
                }
                else
                {
                    if (w < 40)
                        return;
                    this.tabControlMain.ItemSize = new System.Drawing.Size(w, 22);
                }
            }
        }


        /// <summary>
        /// Appends a fixed suffix to the given page or site title.
        /// </summary>
        public void SetTitle(string title)
        {
            this.Text = title + "-端云";

        }

        /// <summary>
        /// Closes the selected tools tab according to its content type. FTP views are stopped
        /// before their page is disposed, and a browser is closed and detached first.
        /// </summary>
        private void toolStripMenuToolsClose_Click(object sender, EventArgs e)
        {
            if (this.tabControlTools.SelectedTab != null)
            {


                if (this.tabControlTools.SelectedTab.Tag is ApplicationWindow)
                {
                    ApplicationWindow host = this.tabControlTools.SelectedTab.Tag as ApplicationWindow;
                    host.Close();
                    this.tabControlTools.SelectedTab.Controls.Remove(host);
                    this.tabControlTools.SelectedTab.Dispose();
                }
                else if (this.tabControlTools.SelectedTab.Tag is FtpList)
                {
                    FtpList ftp = this.tabControlTools.SelectedTab.Tag as FtpList;
                    ftp.FM.Stop();

                    this.tabControlTools.SelectedTab.Dispose();

                }
                else if (this.tabControlTools.SelectedTab.Tag is FtpTree)
                {
                    FtpTree ftp = this.tabControlTools.SelectedTab.Tag as FtpTree;
                    ftp.FM.Stop();

                    this.tabControlTools.SelectedTab.Dispose();

                }
            }

        }

        /// <summary>
        /// Refresh is sent only to browser tabs.
        /// </summary>
        private void toolStripMenuToolsRefresh_Click(object sender, EventArgs e)
        {
            if (this.tabControlTools.SelectedTab != null && this.tabControlTools.SelectedTab.Tag is ApplicationWindow)
            {
                ApplicationWindow host = this.tabControlTools.SelectedTab.Tag as ApplicationWindow;

                HostMessage.SendCommand(HostMessage.CMD_REFRESH, this.Handle, host.BrowserWinow, 0);
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Closes every main tab except the selected one. Hosts are collected first, because
        /// disposing pages while walking indices would shift the pages still to visit. Each host's
        /// Parent is its tab page: browsers are detached before the page is disposed, while FTP
        /// views are disposed along with it. A Tag that is not a Control becomes null and is
        /// skipped.
        /// </summary>
        private void toolStripMenuCloseOther_Click(object sender, EventArgs e)
        {
            List<Control> removeList = new List<Control>();
            for (int i = 0; i < this.tabControlMain.TabCount; i++)
            {
                if (this.tabControlMain.SelectedIndex != i)
                {
                    removeList.Add(this.tabControlMain.TabPages[i].Tag as Control);

                }
            }
            for (int i = 0; i < removeList.Count; i++)
            {
                Control host = removeList[i];
                if (host is ApplicationWindow)
                {
                    (host as ApplicationWindow).Close();

                    Control parent = host.Parent;

                    parent.Controls.Remove(host);
                    parent.Dispose();
                }
                else if (host is FtpList)
                {
                    FtpList ftp = host as FtpList;
                    ftp.FM.Stop();
                    Control parent = host.Parent;

                    parent.Dispose();

                }
                else if (host is FtpTree)
                {
                    FtpTree ftp = host as FtpTree;
                    ftp.FM.Stop();
                    Control parent = host.Parent;

                    parent.Dispose();

                }
            }
        }

        /// <summary>
        /// Closes the tabs before the selected one, with the same collect-then-close steps as
        /// toolStripMenuCloseOther_Click. Selecting tab 3 of 6 closes tabs 0, 1 and 2.
        /// </summary>
        private void toolStripMenuCloseLeft_Click(object sender, EventArgs e)
        {
            List<Control> removeList = new List<Control>();
            for (int i = 0; i < this.tabControlMain.SelectedIndex; i++)
            {
                if (this.tabControlMain.SelectedIndex != i)
                {
                    removeList.Add(this.tabControlMain.TabPages[i].Tag as Control);

                }
            }
            for (int i = 0; i < removeList.Count; i++)
            {


                Control host = removeList[i];
                if (host is ApplicationWindow)
                {
                    (host as ApplicationWindow).Close();

                    Control parent = host.Parent;

                    parent.Controls.Remove(host);
                    parent.Dispose();
                }
                else if (host is FtpList)
                {
                    FtpList ftp = host as FtpList;
                    ftp.FM.Stop();
                    Control parent = host.Parent;

                    parent.Dispose();

                }
                else if (host is FtpTree)
                {
                    FtpTree ftp = host as FtpTree;
                    ftp.FM.Stop();
                    Control parent = host.Parent;

                    parent.Dispose();

                }
            }
        }

        /// <summary>
        /// Closes the tabs after the selected one; selecting tab 3 of 6 closes tabs 4 and 5.
        /// </summary>
        private void toolStripMenuCloseRight_Click(object sender, EventArgs e)
        {
            List<Control> removeList = new List<Control>();
            for (int i = this.tabControlMain.SelectedIndex + 1; i < this.tabControlMain.TabCount; i++)
            {
                if (this.tabControlMain.SelectedIndex != i)
                {
                    removeList.Add(this.tabControlMain.TabPages[i].Tag as Control);

                }
            }
            for (int i = 0; i < removeList.Count; i++)
            {

                Control host = removeList[i];
                if (host is ApplicationWindow)
                {
                    (host as ApplicationWindow).Close();

                    Control parent = host.Parent;

                    parent.Controls.Remove(host);
                    parent.Dispose();
                }
                else if (host is FtpList)
                {
                    FtpList ftp = host as FtpList;
                    ftp.FM.Stop();
                    Control parent = host.Parent;

                    parent.Dispose();

                }
                else if (host is FtpTree)
                {
                    FtpTree ftp = host as FtpTree;
                    ftp.FM.Stop();
                    Control parent = host.Parent;

                    parent.Dispose();

                }
            }
        }

        /// <summary>
        /// Moves the selected tools tab's content to a new main tab with the same text, and selects
        /// that tab. The host is detached before its old page is disposed, so it survives the move.
        /// Main tab widths follow the OpenWindow rule. ActiveWindow is cleared when the new page is
        /// the only main tab, and an emptied tools panel is collapsed with the console button
        /// unchecked.
        /// </summary>
        public void RemoveToMain()
        {
            if (this.tabControlTools.SelectedTab != null)
            {
                string text = this.tabControlTools.SelectedTab.Text;
                Control host = this.tabControlTools.SelectedTab.Tag as Control;


                this.tabControlTools.SelectedTab.Controls.Remove(host);
                this.tabControlTools.SelectedTab.Dispose();



                int sw = (tabControlMain.Width - 30) / (tabControlMain.TabCount + 1);

                if (sw > 150)
                {
                    this.tabControlMain.ItemSize = new System.Drawing.Size(150, 22);
                }
                else
                {
                    this.tabControlMain.ItemSize = new System.Drawing.Size(sw, 22);
                }



                TabPage tabPage = new TabPage();
                this.tabControlMain.TabPages.Add(tabPage);

                if (this.tabControlMain.TabPages.Count == 1)
                    ActiveWindow = null;


                tabPage.Tag = host;
                tabPage.Text = text;
                tabPage.Controls.Add(host);
                this.tabControlMain.SelectedTab = tabPage;

                if (this.tabControlTools.TabCount == 0)
                {

                    this.toolStripButtonConsole.Checked = false;
                    this.splitContainer1.Panel1Collapsed = true;

                }
            }

        }

        private void toolStripMenuToolsMove_Click(object sender, EventArgs e)
        {
            RemoveToMain();

        }

        /// <summary>
        /// Moves the selected main tab's content to a new tools tab, using image 0 and the
        /// OpenConsole width rule of 40..100. The host is detached before its old page is disposed.
        /// The tools panel is expanded if collapsed, and in TopMode the main panel is hidden.
        /// ActiveWindow is not changed here.
        /// </summary>
        public void RemoveToTools()
        {
            if (this.tabControlMain.SelectedTab != null)
            {
                string text = this.tabControlMain.SelectedTab.Text;
                Control host = this.tabControlMain.SelectedTab.Tag as Control;


                this.tabControlMain.SelectedTab.Controls.Remove(host);
                this.tabControlMain.SelectedTab.Dispose();



                int w = (this.tabControlTools.Width - 30) / (this.tabControlTools.TabCount + 1);

                if (w > 100)
                {
                    this.tabControlTools.ItemSize = new System.Drawing.Size(100, 30);
                }
                else if (w < 40)
                {
                    this.tabControlTools.ItemSize = new System.Drawing.Size(40, 30);
                }
                else
                {
                    this.tabControlTools.ItemSize = new System.Drawing.Size(w, 30);
                }




                TabPage tabPage = new TabPage();
                tabPage.Text = text;
                tabPage.ImageIndex = 0;
                this.tabControlTools.TabPages.Add(tabPage);

                tabPage.Tag = host;
                tabPage.Controls.Add(host);

                if (this.splitContainer1.Panel1Collapsed == true)
                {

                    this.toolStripButtonConsole.Checked = true;
                    this.splitContainer1.Panel1Collapsed = false;

                }
                if (this.TopMode)
                {
                    this.splitContainer1.Panel2Collapsed = true;
                }




            }
        }

        private void toolStripMenuMove_Click(object sender, EventArgs e)
        {
            RemoveToTools();
        }

        /// <summary>
        /// Closes the selected main tab with the same steps as CloseTab: pick the replacement
        /// selection first, then close according to content type.
        /// </summary>
        private void ToolStripMenuCloseThis_Click(object sender, EventArgs e)
        {
            if (this.tabControlMain.SelectedTab != null)
            {
                int index = this.tabControlMain.SelectedIndex;
                this.tabControlMain.SelectedIndex = GetLastSelect(index);
                if (this.tabControlMain.TabPages[index].Tag is ApplicationWindow)
                {
                    ApplicationWindow host = this.tabControlMain.TabPages[index].Tag as ApplicationWindow;
                    host.Close();
                    this.tabControlMain.TabPages[index].Controls.Remove(host);
                    this.tabControlMain.TabPages[index].Dispose();
                }
                else if (this.tabControlMain.TabPages[index].Tag is FtpList)
                {
                    FtpList ftp = this.tabControlMain.TabPages[index].Tag as FtpList;
                    ftp.FM.Stop();
                    this.tabControlMain.TabPages[index].Dispose();
                }
                else if (this.tabControlMain.TabPages[index].Tag is FtpTree)
                {
                    FtpTree ftp = this.tabControlMain.TabPages[index].Tag as FtpTree;
                    ftp.FM.Stop();
                    this.tabControlMain.TabPages[index].Dispose();
                }

            }



        }

        /// <summary>
        /// The tools back and forward entries act on the selected tools tab rather than on
        /// ActiveWindow, and only on browsers.
        /// </summary>
        private void toolStripToolsBack_Click(object sender, EventArgs e)
        {
            if (this.tabControlTools.SelectedTab != null && this.tabControlTools.SelectedTab.Tag is ApplicationWindow)
            {
                ApplicationWindow host = this.tabControlTools.SelectedTab.Tag as ApplicationWindow;
                HostMessage.SendCommand(HostMessage.CMD_BACK, this.Handle, host.BrowserWinow, 1033);
            }
        }

        private void toolStripToolsForward_Click(object sender, EventArgs e)
        {
            if (this.tabControlTools.SelectedTab != null && this.tabControlTools.SelectedTab.Tag is ApplicationWindow)
            {
                ApplicationWindow host = this.tabControlTools.SelectedTab.Tag as ApplicationWindow;
                HostMessage.SendCommand(HostMessage.CMD_FORWARD, this.Handle, host.BrowserWinow, 1033);
            }
        }

        /// <summary>
        /// The F3 menu entry toggles the tools panel without the TopMode swap the console button
        /// does, then resizes the main tabs. A computed width over 150 sets 200; any other value is
        /// used as is.
        /// </summary>
        private void toolStripMenuConsole_Click(object sender, EventArgs e)
        {
            if (this.splitContainer1.Panel1Collapsed == true)
            {
                this.toolStripButtonConsole.Checked = true;
                this.splitContainer1.Panel1Collapsed = false;
            }
            else
            {
                this.toolStripButtonConsole.Checked = false;
                this.splitContainer1.Panel1Collapsed = true;
            }

            int w = (this.tabControlMain.Width - 30) / (this.tabControlMain.TabCount + 1);

            if (w > 150)
            {
                this.tabControlMain.ItemSize = new System.Drawing.Size(200, 22);
            }
            else
                this.tabControlMain.ItemSize = new System.Drawing.Size(w, 22);
        }

        /// <summary>
        /// Main tab widths follow the splitter: the main control width minus 30, split over the tab
        /// count plus one, capped at 150.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {

            int w = (this.tabControlMain.Width - 30) / (this.tabControlMain.TabCount + 1);

            if (w > 150)
            {
                this.tabControlMain.ItemSize = new System.Drawing.Size(150, 22);
            }
            else
                this.tabControlMain.ItemSize = new System.Drawing.Size(w, 22);
        }

        /// <summary>
        /// Only the first of several dropped files is opened.
        /// </summary>
        private void tabControlMain_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] str = (string[])e.Data.GetData(DataFormats.FileDrop);
                OpenFile(str[0]);
            }
        }

        /// <summary>
        /// Only file drops are accepted; any other data is refused the drop.
        /// </summary>
        private void tabControlMain_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }


        /// <summary>
        /// Finds and selects the tab whose FtpTree holds this exact site table, searching the main
        /// tabs first, then the tools tabs. Hashtable does not override ==, so this compares
        /// references, and a table from before a LoadSite reload does not match.
        /// </summary>
        public FtpTree ActiveFtpTree(Hashtable site)
        {

            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                FtpTree host = this.tabControlMain.TabPages[i].Tag as FtpTree;
                if (host != null && host.Args == site)
                {
                    tabControlMain.SelectedIndex = i;
                    return host;
                }
            }
            for (int i = 0; i < tabControlTools.TabCount; i++)
            {
                FtpTree host = this.tabControlTools.TabPages[i].Tag as FtpTree;
                if (host != null && host.Args == site)
                {
                    tabControlTools.SelectedIndex = i;
                    return host;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as ActiveFtpTree, for FtpList tabs.
        /// </summary>
        public FtpList ActiveFtpList(Hashtable site)
        {

            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                FtpList host = this.tabControlMain.TabPages[i].Tag as FtpList;
                if (host != null && host.Args == site)
                {
                    tabControlMain.SelectedIndex = i;
                    return host;
                }
            }
            for (int i = 0; i < tabControlTools.TabCount; i++)
            {
                FtpList host = this.tabControlTools.TabPages[i].Tag as FtpList;
                if (host != null && host.Args == site)
                {
                    tabControlTools.SelectedIndex = i;
                    return host;
                }
            }
            return null;
        }

        /// <summary>
        /// Opens a new tab for the site on every call. A mirror value of 1 puts an FtpTree in the
        /// tools panel and expands that panel; any other value puts an FtpList in the main control.
        /// Either way the new page is selected and takes the site name as its text.
        /// </summary>
        public void OpenFtp(Hashtable args)
        {

            string name = Convert.ToString(args["name"]);
            if (Convert.ToString(args["mirror"]) == "1")
            {

                int w = (this.tabControlTools.Width - 30) / (this.tabControlTools.TabCount + 1);

                if (w > 100)
                {
                    this.tabControlTools.ItemSize = new System.Drawing.Size(100, 30);
                }
                else
                {
                    this.tabControlTools.ItemSize = new System.Drawing.Size(w, 30);
                }
                TabPage tabPage = new TabPage();
                this.tabControlTools.TabPages.Add(tabPage);
                this.tabControlTools.SelectedIndex = this.tabControlTools.TabPages.Count - 1;
                FtpTree ftp = new FtpTree();

                tabPage.Controls.Add(ftp);

                ftp.SetSite(args);
                tabPage.Tag = ftp;
                tabPage.Text = name;
                ftp.Text = name;
                ftp.Dock = DockStyle.Fill;
                ftp.Show();


                this.splitContainer1.Panel1Collapsed = false;

            }
            else
            {

                int w = (this.tabControlMain.Width - 30) / (this.tabControlMain.TabCount + 1);

                if (w > 150)
                {
                    this.tabControlMain.ItemSize = new System.Drawing.Size(150, 22);
                }
                else
                {
                    this.tabControlMain.ItemSize = new System.Drawing.Size(w, 22);
                }



                TabPage tabPage = new TabPage();
                this.tabControlMain.TabPages.Add(tabPage);
                this.tabControlMain.SelectedIndex = this.tabControlMain.TabPages.Count - 1;
                FtpList ftp = new FtpList();
                ftp.SetSite(args);
                tabPage.Controls.Add(ftp);

                tabPage.Tag = ftp;
                tabPage.Text = name;
                ftp.Text = name;
                ftp.Dock = DockStyle.Fill;
                ftp.Show();
            }

        }

        private void tabControlMain_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Packs each application subfolder into &lt;folder&gt;.zip inside the application folder,
        /// deleting an older zip first and storing names as UTF-8. GetDirectories lists only
        /// folders, so earlier zips are not packed again. The status bar shows each zip path, then
        /// a done message.
        /// </summary>
        private void toolStripMenuAppsCreate_Click(object sender, EventArgs e)
        {

            DirectoryInfo hm = new DirectoryInfo(new Uri(AppDomain.CurrentDomain.BaseDirectory + "application").LocalPath);
            foreach (DirectoryInfo adf in hm.GetDirectories())
            {
                string app = Path.Combine(hm.FullName, adf.Name + ".zip");
                if (File.Exists(app))
                {
                    File.Delete(app);
                }
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(app, Encoding.UTF8))
                {
                    zip.AddDirectory(adf.FullName);
                    zip.Save();
                }


                SetStatusText(app);
            }

            SetStatusText("完成");
        }

        /// <summary>
        /// Shows the FtpOver dialog modally for one transfer and returns its overIndex after it
        /// closes. The two delegates below match this method and SetStatusText, for use with
        /// Invoke.
        /// </summary>
        public int ShowTips(DownloadUpload du)
        {
            FtpOver fo = new FtpOver();
            fo.SetTips(du);
            fo.ShowDialog();

            return fo.overIndex;
        }
        public delegate int CallShowTips(DownloadUpload du);
        public delegate void CallSetStatusText(String val);
        /// <summary>
        /// Installs a zip into application\&lt;zip name&gt;, so notes.zip goes to
        /// application\notes. If that folder already exists, only Yes continues. Files are then
        /// extracted over any existing ones, and the apps menu is rebuilt as in
        /// toolStripMenuAppsReload_Click.
        /// </summary>
        private void toolStripMenuAppsInstall_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofile = new OpenFileDialog();
            ofile.Filter = "安装文件（*.zip）|*.zip|所有文件|*.*";
            if (ofile.ShowDialog() == DialogResult.OK)
            {
                string app = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "application", Path.GetFileNameWithoutExtension(ofile.FileName));
                if (Directory.Exists(app))
                {
                    DialogResult info = MessageBox.Show("当前应用已存在，是否继续？", "提示信息", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    if (info != System.Windows.Forms.DialogResult.Yes)
                    {
                        return;
                    }
                }
                else
                    Directory.CreateDirectory(app);

                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(ofile.FileName))
                {
                    zip.ExtractAll(app, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

                }
                SetStatusText("安装成功！");
                while (this.toolStripApps.DropDownItems.Count > 2)
                {
                    this.toolStripApps.DropDownItems.RemoveAt(this.toolStripApps.DropDownItems.Count - 1);
                }
                WELVINIALocation.Clear();
                LoadApps(this.toolStripApps.DropDownItems);
            }



        }

        private void toolStripButtonSite_Click(object sender, EventArgs e)
        {

        }

        private void iE7ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes the emulation value for Welneza.exe under HKLM, trying the 32-bit view on
                // 64-bit Windows first. Writing needs administrator rights. Any failure, including
                // both keys being absent, only shows the message.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                if (key != null)
                {
                    key.SetValue("Welneza.exe", 7000);//IE浏览器版本
                }
                else
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                    key.SetValue("Welneza.exe", 7000);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same registry write as the IE7 entry, with this entry's value.
        /// </summary>
        private void iE8ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                if (key != null)
                {
                    key.SetValue("Welneza.exe", 8888);//IE浏览器版本
                }
                else
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                    key.SetValue("Welneza.exe", 8888);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same registry write as the IE7 entry, with this entry's value.
        /// </summary>
        private void iE9ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                if (key != null)
                {
                    key.SetValue("Welneza.exe", 9999);//IE浏览器版本
                }
                else
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                    key.SetValue("Welneza.exe", 9999);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same registry write as the IE7 entry, with this entry's value.
        /// </summary>
        private void iE10ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                if (key != null)
                {
                    key.SetValue("Welneza.exe", 10001);//IE浏览器版本
                }
                else
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                    key.SetValue("Welneza.exe", 10001);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Derives the page to edit from the address box. The query is dropped, and when the last
        /// path segment contains an underscore, the part from that underscore up to the final dot
        /// is removed. For example, dir/item_red.html?x=1 becomes dir/item.html. The result is
        /// passed to openFtpFile as the main file.
        /// </summary>
        private void MenuItemHtmlEdit_Click(object sender, EventArgs e)
        {

            string urlAddress = this.toolStripComboBoxAddress.Text;
            int Index_end = urlAddress.IndexOf("?");

            if (Index_end > 0)
                urlAddress = urlAddress.Substring(0, Index_end);
            if (urlAddress.IndexOf("_") > 0)
            {
                Index_end = urlAddress.LastIndexOf("/");    //url最后一个"/"后的下划线
                Index_end = urlAddress.IndexOf("_", Index_end + 1);
                if (Index_end > 0)
                {
                    int Index_start = urlAddress.LastIndexOf(".");
                    string ProductCode = urlAddress.Substring(Index_start);//产品型号
                    urlAddress = urlAddress.Substring(0, Index_end) + ProductCode;

                }
            }
            openFtpFile(urlAddress, true);
        }

        /// <summary>
        /// Maps a site address to its local and remote copies. FindFtp chooses the site, and an
        /// edit entry in it means a download is running, so the call is refused. openLocal,
        /// openRemote and address are written into the shared site table. A main file already
        /// present locally opens the edit menu at once. Otherwise CurrentFtp is set, and either the
        /// local copy opens (DownloadEdit false) or a download thread starts with edit set to 0 for
        /// the main file and 1 otherwise.
        /// </summary>
        private void openFtpFile(string urlAddress, bool mainFile)
        {
            Hashtable args = FindFtp(urlAddress);
            if (args != null)
            {
                if (args.ContainsKey("edit"))
                {
                    MessageBox.Show("文件正在下载中，请稍候...");
                    return;
                }
                // The remote path is the address past the length of the site url, for example
                // /dir/page.html. It becomes a local path by swapping each slash for the directory
                // separator, and StaysInFolder must accept it before it is used.
                string path = urlAddress.Substring(args["url"].ToString().Length);
                string relative = path.Replace('/', Path.DirectorySeparatorChar);
                if (!StaysInFolder(args["local"].ToString(), relative))
                {
                    MessageBox.Show("站点或文件不存在，请正确设置FTP站点或确认文件是否存在！");
                    return;
                }
                args["openLocal"] = args["local"].ToString() + relative;
                args["openRemote"] = SiteRemote(args) + path;
                args["address"] = urlAddress;

                if (mainFile && File.Exists(args["openLocal"].ToString()))
                    OpenFtpMenu(args["url"].ToString(), args["openLocal"].ToString(), urlAddress);
                else
                {
                    CurrentFtp = args;
                    if (File.Exists(args["openLocal"].ToString()) && !DownloadEdit)
                    {
                        OpenFile(args["openLocal"].ToString());
                    }
                    else
                    {
                        if (mainFile)
                        {
                            args["edit"] = 0;
                        }

                        else
                        {

                            args["edit"] = 1;
                        }

                        Thread myThread = new Thread(new ParameterizedThreadStart(StartDownload));
                        myThread.SetApartmentState(ApartmentState.STA);     //单线程单元
                        myThread.Start(args);
                    }
                }
            }
            else
            {
                MessageBox.Show("站点或文件不存在，请正确设置FTP站点或确认文件是否存在！");
            }
        }

        /// <summary>
        /// Uploads a chosen local picture to the remote path that matches an image address on the
        /// site. CurrentFtp is then set to this site table, so the upload-current-file entry
        /// repeats the same upload.
        /// </summary>
        private void openFtpPic(string urlAddress, string strFileName)
        {
            Hashtable args = FindFtp(urlAddress);
            if (args != null)
            {
                string path = urlAddress.Substring(args["url"].ToString().Length);
                args["openLocal"] = strFileName;
                args["openRemote"] = SiteRemote(args) + path;
                args["address"] = urlAddress;

                Thread myThread = new Thread(new ParameterizedThreadStart(StartUpload));
                myThread.SetApartmentState(ApartmentState.STA);     //单线程单元
                myThread.Start(args);

                CurrentFtp = args;
            }
            else
            {
                MessageBox.Show("站点或文件不存在，请正确设置FTP站点或确认文件是否存在！");
            }
        }


        /// <summary>
        /// True when relative, appended to folder, still resolves inside folder. Both are made
        /// absolute, and the root gets exactly one trailing separator, so a sibling such as site2
        /// cannot pass for site; case is ignored. With folder C:\site, \a\b.html passes, while
        /// \..\other\a.html resolves to C:\other\a.html and fails. An empty folder means the
        /// current directory, and any path error returns false.
        /// </summary>
        private static bool StaysInFolder(string folder, string relative)
        {
            try
            {
                string root = Path.GetFullPath(folder == "" ? "." : folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(root + relative.TrimStart(Path.DirectorySeparatorChar));
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        public static List<string> PickupImgUrl(string html)
        {
            // Matches each img tag that has a src attribute, ignoring case, and captures the value
            // whether quoted with ' or " or unquoted, stopping at whitespace, a quote or an angle
            // bracket. A tag written as IMG alt=x src='pic/a.png' yields pic/a.png. Results keep
            // document order and duplicates, and an empty src yields an empty string.
            Regex reg = new Regex("<img\\b[^<>]*?\\bsrc[\\s\\t\\r\\n]*=[\\s\\t\\r\\n]*[\"']?[\\s\\t\\r\\n]*(?<imgUrl>[^\\s\\t\\r\\n\"'<>]*)[^<>]*?/?[\\s\\t\\r\\n]*>", RegexOptions.IgnoreCase);
            MatchCollection match = reg.Matches(html);

            List<string> urls = new List<string>();
            foreach (Match m in match)
            {
                urls.Add(m.Groups["imgUrl"].Value);
            }
            return urls;
        }

        /// <summary>
        /// Builds a popup for editing the page at url, whose local copy is fileName, and shows it
        /// at the mouse position. The local file is read whole as text. HtmlFileEdit, given
        /// baseUrl, url and that content, supplies the related files listed in both submenus.
        /// </summary>
        public void OpenFtpMenu(string baseUrl, string fileName, string url)
        {
            StreamReader sr = File.OpenText(fileName);
            string content = sr.ReadToEnd();
            sr.Close();
            ContextMenuStrip cs = new ContextMenuStrip();
            ToolStripMenuItem tmp;
            List<string> allUrls;
            // When the clipboard holds HTML, each image in it becomes an entry that uploads a
            // chosen local picture to that image's address. "Html Format" given as a stream is read
            // as UTF-8 bytes.
            if (Clipboard.ContainsText(TextDataFormat.Html))
            {
                object clip = Clipboard.GetData("Html Format");
                MemoryStream ms = clip as MemoryStream;
                string html = Convert.ToString(clip);
                if (ms != null)
                {
                    ms.Position = 0;
                    byte[] buffer = new byte[ms.Length];
                    ms.Read(buffer, 0, (int)ms.Length);
                    html = Encoding.UTF8.GetString(buffer);
                }

                allUrls = PickupImgUrl(html);
                // Image sources are resolved against the page address, so pic/a.png on a page at
                // dir/item.html becomes dir/pic/a.png, while an absolute source is kept. url must
                // be absolute, or the Uri constructor throws.
                Uri uri = new Uri(url);
                for (int i = 0; i < allUrls.Count; i++)
                {
                    Uri img = new Uri(uri, allUrls[i]);
                    tmp = new ToolStripMenuItem(img.ToString());
                    tmp.Tag = img.ToString();
                    tmp.Click += FtpPic_Click;
                    cs.Items.Add(tmp);
                }
            }

            // Both submenus list the page itself first and then the files HtmlFileEdit finds in
            // it. Entries in this one download before opening; entries in the one below use an
            // existing local copy.
            ToolStripMenuItem ts = new ToolStripMenuItem("从远程下载编辑");
            cs.Items.Add(ts);
            tmp = new ToolStripMenuItem(url);
            tmp.Tag = url;
            tmp.Click += FtpEdit_Click;
            ts.DropDownItems.Add(tmp);

            HtmlFileEdit hfe = new HtmlFileEdit(baseUrl, url, content);
            allUrls = hfe.GetEditorFiles();
            for (int i = 0; i < allUrls.Count; i++)
            {
                tmp = new ToolStripMenuItem(allUrls[i]);
                tmp.Tag = allUrls[i];
                tmp.Click += FtpEdit_Click;
                ts.DropDownItems.Add(tmp);
            }

            ToolStripMenuItem ls = new ToolStripMenuItem("先使用本地编辑");
            tmp = new ToolStripMenuItem(url);
            tmp.Tag = url;
            tmp.Click += LocalEdit_Click;
            ls.DropDownItems.Add(tmp);
            for (int i = 0; i < allUrls.Count; i++)
            {
                tmp = new ToolStripMenuItem(allUrls[i]);
                tmp.Tag = allUrls[i];
                tmp.Click += LocalEdit_Click;
                ls.DropDownItems.Add(tmp);
            }
            cs.Items.Add(ls);

            cs.Show(Control.MousePosition.X, Control.MousePosition.Y);
        }

        /// <summary>
        /// Forces a fresh download before the chosen file opens.
        /// </summary>
        private void FtpEdit_Click(object sender, EventArgs e)
        {
            DownloadEdit = true;
            string urlAddress = (string)((ToolStripMenuItem)(sender)).Tag;
            openFtpFile(urlAddress, false);
        }
        private void LocalEdit_Click(object sender, EventArgs e)
        {
            // Opens the local copy when it exists, and downloads only when it is missing.
            string urlAddress = (string)((ToolStripMenuItem)(sender)).Tag;
            DownloadEdit = false;
            openFtpFile(urlAddress, false);
        }

        /// <summary>
        /// Tag is the resolved image address, and the chosen picture is uploaded to its remote
        /// path.
        /// </summary>
        private void FtpPic_Click(object sender, EventArgs e)
        {

            string urlAddress = (string)((ToolStripMenuItem)(sender)).Tag;

            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "JPG文件|*.jpg|PNG文件|*.png|GIF文件|*.gif|所有文件|*.*";
            if (open.ShowDialog() == DialogResult.OK)
            {
                openFtpPic(urlAddress, open.FileName);
            }
        }
        public void LoadFtp()
        {

            // Loaded once and cached; LoadSite sets SiteList to null so the next call rereads
            // ftp.xml. The passive attribute is kept under "pass", the key every reader uses.
            if (SiteList == null)
            {
                // Every child of the root element is read as a site whatever its name, and an
                // absent attribute becomes an empty string.
                SiteList = new ArrayList();

                XmlDocument xmlConfig = new XmlDocument();

                string path = AppDomain.CurrentDomain.BaseDirectory + "ftp.xml";
                xmlConfig.Load(path);
                foreach (XmlNode child in xmlConfig.DocumentElement)
                {

                    Hashtable node = new Hashtable();
                    node["password"] = ((XmlElement)(child)).GetAttribute("password");
                    node["ip"] = ((XmlElement)(child)).GetAttribute("ip");
                    node["user"] = ((XmlElement)(child)).GetAttribute("user");
                    node["pass"] = ((XmlElement)(child)).GetAttribute("passive");
                    node["safe"] = ((XmlElement)(child)).GetAttribute("safe");
                    node["mirror"] = ((XmlElement)(child)).GetAttribute("mirror");
                    node["id"] = ((XmlElement)(child)).GetAttribute("id");
                    node["local"] = ((XmlElement)(child)).GetAttribute("local");
                    node["remote"] = ((XmlElement)(child)).GetAttribute("remote");
                    node["url"] = ((XmlElement)(child)).GetAttribute("url");
                    node["name"] = ((XmlElement)(child)).GetAttribute("name");
                    node["key"] = ((XmlElement)(child)).GetAttribute("key");

                    SiteList.Add(node);

                }
            }
        }

        /// <summary>
        /// Returns the first site, in ftp.xml order, whose url occurs anywhere in the address, or
        /// null when none does. When one site's url is a prefix of another's, the site listed first
        /// wins, even for addresses under the longer url.
        /// </summary>
        public Hashtable FindFtp(string address)
        {
            LoadFtp();
            string url;
            for (int i = 0; i < SiteList.Count; i++)
            {
                Hashtable host = SiteList[i] as Hashtable;
                url = (host["url"].ToString());
                if (address.IndexOf(url) >= 0)
                {
                    return host;
                }
            }
            return null;
        }


        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Re-uploads the file last opened through the edit menu. It is refused while a download
        /// for that site is marked by the edit entry.
        /// </summary>
        private void toolStripButton1_Click_1(object sender, EventArgs e)
        {
            Hashtable args = CurrentFtp;
            if (args.ContainsKey("edit"))
            {
                MessageBox.Show("文件正在下载中，请稍候...");
                return;
            }

            Thread myThread = new Thread(new ParameterizedThreadStart(StartUpload));
            myThread.SetApartmentState(ApartmentState.STA);     //单线程单元
            myThread.Start(args);
        }


        /// <summary>
        /// Runs on a worker thread and reads the connection values from the site table. It builds
        /// an FtpCtrl and uploads openLocal to openRemote, reporting start, success or the
        /// exception text through Output on the UI thread.
        /// </summary>
        public void StartUpload(object obj)
        {
            Hashtable args = obj as Hashtable;
            string name = Convert.ToString(args["name"]);
            string ip = Convert.ToString(args["ip"]);
            string user = Convert.ToString(args["user"]);
            string password = Convert.ToString(args["password"]);
            string local = Convert.ToString(args["local"]);
            string remote = Convert.ToString(args["remote"]);
            string url = Convert.ToString(args["url"]);
            string show = Convert.ToString(args["show"]);
            bool pass = true;
            // Only a passive attribute of exactly 1 sets pass; any other value, or none, leaves it
            // false.
            if (Convert.ToString(args["pass"]) != "1")
            {
                pass = false;
            }
            bool mirror = false;

            string key = Convert.ToString(args["key"]);
            if (key != "")
            {
                // With a key set, ip, user, password and remote are decrypted with it, while
                // local, url and name are used as read.
                ip = WELVINIASecurity.DecryptDES(ip, key);
                user = WELVINIASecurity.DecryptDES(user, key);
                password = WELVINIASecurity.DecryptDES(password, key);
                remote = WELVINIASecurity.DecryptDES(remote, key);
            }

            string localPath = local;
            string remotePath = remote;

            FtpCtrl ControlSite = new FtpCtrl();
            ControlSite.Create(url, ip, user, password, pass, localPath, remotePath, local, remote, mirror, Convert.ToString(args["id"]));
            try
            {
                // An empty table, as CurrentFtp is before any file has been opened, skips the
                // transfer.
                if (args.Count > 0)
                {

                    // Output runs on the UI thread through Invoke, and its text only appears once
                    // the output form has been opened.
                    Program.MainWindow.Invoke(new CallOutput(Output), new object[] { "开始上传--" + args["openRemote"].ToString() + "" });

                    ControlSite.FileSite.Upload(args["openLocal"].ToString(), args["openRemote"].ToString());

                    Program.MainWindow.Invoke(new CallOutput(Output), new object[] { "上传成功--" + args["openRemote"].ToString() + "" });

                }

            }
            catch (Exception ex)
            {
                Program.MainWindow.Invoke(new CallOutput(Output), new object[] { ex.Message });
            }
        }

        /// <summary>
        /// Runs on a worker thread with the same connection setup as StartUpload. It downloads
        /// openRemote to openLocal, then hands the file to the UI thread.
        /// </summary>
        public void StartDownload(object obj)
        {
            Hashtable args = obj as Hashtable;

            string name = Convert.ToString(args["name"]);
            string ip = Convert.ToString(args["ip"]);
            string user = Convert.ToString(args["user"]);
            string password = Convert.ToString(args["password"]);
            string local = Convert.ToString(args["local"]);
            string remote = Convert.ToString(args["remote"]);
            string url = Convert.ToString(args["url"]);
            string show = Convert.ToString(args["show"]);
            bool pass = true;
            if (Convert.ToString(args["pass"]) != "1")
            {
                pass = false;
            }
            bool mirror = false;

            string key = Convert.ToString(args["key"]);
            if (key != "")
            {
                ip = WELVINIASecurity.DecryptDES(ip, key);
                user = WELVINIASecurity.DecryptDES(user, key);
                password = WELVINIASecurity.DecryptDES(password, key);
                remote = WELVINIASecurity.DecryptDES(remote, key);
            }

            string localPath = Convert.ToString(args["local"]);
            string remotePath = remote;

            FtpCtrl ControlSite = new FtpCtrl();
            ControlSite.Create(url, ip, user, password, pass, localPath, remotePath, local, remote, mirror, Convert.ToString(args["id"]));

            try
            {
                if (args.Count > 0)
                {
                    // The local folder is created first, so Download can write the file into it.
                    string dir = Path.GetDirectoryName(args["openLocal"].ToString());
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    Program.MainWindow.Invoke(new CallOutput(Output), new object[] { "开始下载--" + args["openRemote"].ToString() + "" });

                    ControlSite.FileSite.Download(args["openLocal"].ToString(), args["openRemote"].ToString());
                    Program.MainWindow.Invoke(new CallOutput(Output), new object[] { "下载成功--" + args["openRemote"].ToString() + "" });

                    // An edit value of 1, set for a file picked from the edit menu, opens the
                    // file. A value of 0, set for the main page, shows the edit menu for it.
                    if (Convert.ToInt32(args["edit"]) == 1)
                    {
                        Program.MainWindow.Invoke(new CallOutput(OpenFile), new object[] { args["openLocal"].ToString() });
                    }
                    else
                        Program.MainWindow.Invoke(new CallMenu(OpenFtpMenu), new object[] { args["url"].ToString(), args["openLocal"].ToString(), args["address"].ToString() });
                }

            }
            catch (Exception ex)
            {
                Program.MainWindow.Invoke(new CallOutput(Output), new object[] { ex.Message });
            }
            // Removing edit after a success or a caught failure lets the site be opened again;
            // openFtpFile and the upload entry refuse while it is present.
            args.Remove("edit");

        }
        /// <summary>
        /// Matches OpenFtpMenu, so StartDownload can show the menu on the UI thread.
        /// </summary>
        public delegate void CallMenu(string baseUrl, string fileName, string url);

        /// <summary>
        /// The site's remote folder, decrypted when the site has a key.
        /// </summary>
        private static string SiteRemote(Hashtable site)
        {
            string key = Convert.ToString(site["key"]);
            // An empty or missing key returns remote unchanged.
            return key == "" ? site["remote"].ToString() : WELVINIASecurity.DecryptDES(site["remote"].ToString(), key);
        }
        /// <summary>
        /// Opens the site folder of the address in the box in an FTP view. The address is stripped
        /// the same way as in MenuItemHtmlEdit_Click.
        /// </summary>
        private void MenuItemOpenFtp_Click(object sender, EventArgs e)
        {
            string urlAddress = this.toolStripComboBoxAddress.Text;
            int Index_end = urlAddress.IndexOf("?");

            if (Index_end > 0)
                urlAddress = urlAddress.Substring(0, Index_end);
            if (urlAddress.IndexOf("_") > 0)
            {
                Index_end = urlAddress.LastIndexOf("/");    //url最后一个"/"后的下划线
                Index_end = urlAddress.IndexOf("_", Index_end + 1);
                if (Index_end > 0)
                {
                    int Index_start = urlAddress.LastIndexOf(".");
                    string ProductCode = urlAddress.Substring(Index_start);//产品型号
                    urlAddress = urlAddress.Substring(0, Index_end) + ProductCode;

                }
            }
            // The site is found from the unmodified box text, while the path below comes from the
            // stripped address.
            Hashtable site = FindFtp(this.toolStripComboBoxAddress.Text);
            if (site != null)
            {
                string path = urlAddress.Substring(site["url"].ToString().Length);
                // Only the folder part is kept, so /dir/sub/page.html becomes /dir/sub/. A path
                // with no slash, or whose only slash is at position 0, becomes empty, meaning the
                // site root.
                int Index = path.LastIndexOf("/");
                if (Index > 0)
                    path = path.Substring(0, Index + 1);
                else
                    path = "";
                if (!StaysInFolder(site["local"].ToString(), path.Replace('/', Path.DirectorySeparatorChar)))
                {
                    MessageBox.Show("站点或文件不存在，请正确设置FTP站点或确认文件是否存在！");
                    return;
                }
                // Like openFtpFile, this writes openLocal and openRemote into the shared site
                // table.
                site["openLocal"] = site["local"].ToString() + path.Replace('/', Path.DirectorySeparatorChar);
                site["openRemote"] = SiteRemote(site) + path;
                string name = site["name"].ToString();
                // An FtpList tab in the main control whose text equals the site name is reused and
                // pointed at the folder. FtpTree tabs are not searched, so a mirror site opens a
                // new tools tab each time.
                for (int i = 0; i < tabControlMain.TabCount; i++)
                {
                    Control host = this.tabControlMain.TabPages[i].Tag as Control;
                    if (host is FtpList)
                    {
                        FtpList ftp = host as FtpList;
                        if (ftp.Text == name)
                        {
                            ftp.OpenLocal(site["openLocal"].ToString());
                            ftp.OpenRemote(site["openRemote"].ToString());
                            tabControlMain.SelectedIndex = i;
                            return;
                        }
                    }
                }
                OpenFtp(site);
            }
            else
            {
                MessageBox.Show("站点或文件不存在，请正确设置FTP站点或确认文件是否存在！");
            }
        }

        /// <summary>
        /// Opens the site dialog, prefilled from the selected main tab's FTP view when there is
        /// one. On OK, the edited site opens in a new tab and the site menu is rebuilt from
        /// ftp.xml. Any exception, whether from the dialog or from opening the site, shows one
        /// connection error message.
        /// </summary>
        public void SiteManage()
        {
            try
            {
                FtpOption fo = new FtpOption();
                if (TopMode)
                {
                    fo.TopMost = true;
                }
                if (this.tabControlMain.SelectedTab != null)
                {
                    if (this.tabControlMain.SelectedTab.Tag is FtpList)
                    {
                        FtpList host = this.tabControlMain.SelectedTab.Tag as FtpList;
                        fo.SetSite(host.Args);
                    }
                    else if (this.tabControlMain.SelectedTab.Tag is FtpTree)
                    {
                        FtpTree host = this.tabControlMain.SelectedTab.Tag as FtpTree;
                        fo.SetSite(host.Args);
                    }
                }


                if (fo.ShowDialog() == DialogResult.OK)
                {
                    OpenFtp(fo.SiteArgs);

                    LoadSite(this.toolStripButtonSite.DropDownItems); ;
                }

            }
            catch (Exception)
            {
                MessageBox.Show("连接发生错误，请确认数据填写正确！");
            }
        }
        private void siteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SiteManage();
        }

        /// <summary>
        /// Opens a fixed home address in a new main tab through OpenWindow(string).
        /// </summary>
        private void homeMenuItem_Click(object sender, EventArgs e)
        {
            OpenWindow(@"http://tools.product-home.example");
        }
    }
}
