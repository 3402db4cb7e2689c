// Stand-in for the Internet Explorer engine behind System.Windows.Forms.WebBrowser and for the
// SHDocVw/mshtml interop that Welneza's WebBrowserPage uses (Mono's WebBrowser has no engine: its
// Document stays null and no event fires). It declares the WinForms names WebBrowserPage uses
// (WebBrowser, HtmlDocument, HtmlElement, ...) in namespace Welneza, so that they take the place of
// the WinForms types there, and the few SHDocVw and mshtml names in their own namespaces.
// It loads http(s) addresses with HttpWebRequest, file: addresses from disk and DocumentText as
// given; parses the page with HtmlAgilityPack; raises before-navigate (with cancel), new window,
// title change, status, progress and document completed; keeps back/forward; runs the page's inline
// scripts with Jint for InvokeScript and inserted scripts; scrolls; and paints the page's text, which
// is what a snapshot of it shows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Jint;

namespace SHDocVw
{
    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel);

    public delegate void DWebBrowserEvents2_TitleChangeEventHandler(string Text);

    public delegate void DWebBrowserEvents_NewWindowEventHandler(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed);

    public interface WebBrowser
    {
        event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

        event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
    }

    public interface WebBrowser_V1
    {
        event DWebBrowserEvents_NewWindowEventHandler NewWindow;
    }
}

namespace mshtml
{
    public interface IHTMLScriptElement
    {
        string text { get; set; }
    }
}

namespace Welneza
{
    public delegate void HtmlElementEventHandler(object sender, HtmlElementEventArgs e);

    public delegate void HtmlElementErrorEventHandler(object sender, HtmlElementErrorEventArgs e);

    /// <summary>
    /// This stub carries no data, unlike WinForms, whose HtmlElementEventArgs reports the mouse
    /// position, buttons and the elements involved.
    /// </summary>
    public class HtmlElementEventArgs : EventArgs
    {
    }

    public class HtmlElementErrorEventArgs : EventArgs
    {
        public string Description;

        public bool Handled;
    }

    public class WebBrowser : Control, SHDocVw.WebBrowser, SHDocVw.WebBrowser_V1
    {
        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        public event EventHandler StatusTextChanged;

        public event WebBrowserProgressChangedEventHandler ProgressChanged;

        public event SHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

        public event SHDocVw.DWebBrowserEvents2_TitleChangeEventHandler TitleChange;

        public event SHDocVw.DWebBrowserEvents_NewWindowEventHandler NewWindow;

        /// <summary>
        /// In this stub it only stops the message from going to StatusText. In WinForms it
        /// suppresses the script error dialog boxes.
        /// </summary>
        public bool ScriptErrorsSuppressed;

        /// <summary>
        /// Nothing in this stub reads it, so the control never shows scroll bars. In WinForms it
        /// shows or hides them.
        /// </summary>
        public bool ScrollBarsEnabled = true;

        public object ObjectForScripting;

        public Uri Url { get; private set; }

        public WebBrowserReadyState ReadyState { get; private set; }

        public string StatusText { get; private set; }

        public HtmlDocument Document { get; private set; }

        /// <summary>
        /// The browser object that SHDocVw's events and a snapshot are taken from: this control.
        /// </summary>
        public object ActiveXInstance
        {
            get { return this; }
        }

        internal Engine Script;

        internal int ScrollTop;

        string Source = "";

        Encoding PageEncoding = Encoding.UTF8;

        List<string> History = new List<string>();

        int HistoryIndex = -1;

        /// <summary>
        /// Counts navigations, so a load that finishes after a newer one (or Stop) is dropped.
        /// </summary>
        int Loads;

        public WebBrowser()
        {
            BackColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Display("about:blank", "", Encoding.UTF8);
        }

        public string DocumentText
        {
            get { return Source; }
            set
            {
                int load = ++Loads;
                ReadyState = WebBrowserReadyState.Loading;
                BeginInvoke(new MethodInvoker(() => Completed(load, new Uri("about:blank"), value ?? "", Encoding.UTF8)));
            }
        }

        public Stream DocumentStream
        {
            get { return new MemoryStream(PageEncoding.GetBytes(Source)); }
        }

        public bool CanGoBack
        {
            get { return HistoryIndex > 0; }
        }

        public bool CanGoForward
        {
            get { return HistoryIndex < History.Count - 1; }
        }

        public void Navigate(string url)
        {
            Navigate(url, "", null, "");
        }

        /// <summary>
        /// This stub ignores additionalHeaders, and passes targetFrameName only to BeforeNavigate2.
        /// WinForms sends the headers and loads into the named frame or window.
        /// </summary>
        public void Navigate(string url, string targetFrameName, byte[] postData, string additionalHeaders)
        {
            if (Go(url, postData, targetFrameName))
            {
                History.RemoveRange(HistoryIndex + 1, History.Count - HistoryIndex - 1);
                History.Add(url);
                HistoryIndex = History.Count - 1;
            }
        }

        public bool GoBack()
        {
            if (!CanGoBack)
                return false;
            HistoryIndex--;
            return Go(History[HistoryIndex], null, "");
        }

        public bool GoForward()
        {
            if (!CanGoForward)
                return false;
            HistoryIndex++;
            return Go(History[HistoryIndex], null, "");
        }

        public void Stop()
        {
            Loads++;
            ReadyState = WebBrowserReadyState.Complete;
        }

        /// <summary>
        /// This stub writes the page's source text through a plain SaveFileDialog. WinForms opens
        /// Internet Explorer's own Save Web Page dialog.
        /// </summary>
        public void ShowSaveAsDialog()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "网页（*.htm;*.html）|*.htm;*.html|所有文件|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(dialog.FileName, Source, PageEncoding);
                }
            }
        }

        /// <summary>
        /// Raises BeforeNavigate2 and, unless a handler cancels, loads the address: http(s) on a pool
        /// thread, everything else at once; the page is shown on the UI thread.
        /// </summary>
        bool Go(string url, byte[] postData, string target)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                url = "http://" + url;
            object urlValue = url, flags = 0, targetValue = target ?? "", post = postData, headers = "";
            bool cancel = false;
            BeforeNavigate2?.Invoke(this, ref urlValue, ref flags, ref targetValue, ref post, ref headers, ref cancel);
            if (cancel)
                return false;
            uri = new Uri(url);
            int load = ++Loads;
            ReadyState = WebBrowserReadyState.Loading;
            SetStatus(url);
            ProgressChanged?.Invoke(this, new WebBrowserProgressChangedEventArgs(1, 100));
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                ThreadPool.QueueUserWorkItem(s =>
                {
                    Encoding encoding;
                    string html = Fetch(uri, postData, out encoding);
                    BeginInvoke(new MethodInvoker(() => Completed(load, uri, html, encoding)));
                });
            }
            else
            {
                string html = uri.IsFile ? File.ReadAllText(uri.LocalPath) : "";
                BeginInvoke(new MethodInvoker(() => Completed(load, uri, html, Encoding.UTF8)));
            }
            return true;
        }

        static string Fetch(Uri uri, byte[] postData, out Encoding encoding)
        {
            encoding = Encoding.UTF8;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                if (postData != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (Stream body = request.GetRequestStream())
                    {
                        body.Write(postData, 0, postData.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (!string.IsNullOrEmpty(response.CharacterSet))
                    {
                        try { encoding = Encoding.GetEncoding(response.CharacterSet); } catch (ArgumentException) { }
                    }
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException e)
            {
                return "<html><head><title>" + WebUtility.HtmlEncode(uri.ToString()) + "</title></head><body>" + WebUtility.HtmlEncode(e.Message) + "</body></html>";
            }
        }

        void Completed(int load, Uri uri, string html, Encoding encoding)
        {
            if (load != Loads || IsDisposed)
                return;
            Display(uri.ToString(), html, encoding);
            ProgressChanged?.Invoke(this, new WebBrowserProgressChangedEventArgs(100, 100));
            TitleChange?.Invoke(Document.Title == "" ? uri.ToString() : Document.Title);
            ReadyState = WebBrowserReadyState.Complete;
            SetStatus("完成");
            ProgressChanged?.Invoke(this, new WebBrowserProgressChangedEventArgs(0, 0));
            DocumentCompleted?.Invoke(this, new WebBrowserDocumentCompletedEventArgs(uri));
        }

        /// <summary>
        /// Makes the loaded page the document and runs its inline scripts in a new script engine.
        /// </summary>
        void Display(string url, string html, Encoding encoding)
        {
            Url = new Uri(url);
            Source = html;
            PageEncoding = encoding;
            ScrollTop = 0;
            Document = new HtmlDocument(this, html);
            Script = new Engine();
            Script.SetValue("window", Script.Global);
            Script.SetValue("external", ObjectForScripting);
            Script.SetValue("__open", new Action<string, string>(Open));
            Script.Execute("window.open = function (url, name) { __open(String(url), name ? String(name) : ''); };");
            foreach (HtmlElement script in Document.GetElementsByTagName("script"))
            {
                RunScript(script.InnerText);
            }
            Invalidate();
        }

        /// <summary>
        /// window.open: the host decides through NewWindow; this browser opens no window itself.
        /// </summary>
        void Open(string url, string name)
        {
            object post = null;
            bool processed = false;
            Uri absolute;
            if (Uri.TryCreate(Url, url, out absolute))
                url = absolute.ToString();
            NewWindow?.Invoke(url, 0, name, ref post, "", ref processed);
        }

        internal void RunScript(string code)
        {
            try
            {
                Script.Execute(code);
            }
            catch (Exception e)
            {
                HtmlElementErrorEventArgs error = new HtmlElementErrorEventArgs();
                error.Description = e.Message;
                Document.Window.RaiseError(error);
                if (!error.Handled && !ScriptErrorsSuppressed)
                    SetStatus(e.Message);
            }
        }

        void SetStatus(string text)
        {
            StatusText = text;
            StatusTextChanged?.Invoke(this, EventArgs.Empty);
        }

        internal string DocumentStreamEncoding
        {
            get { return PageEncoding.WebName; }
        }

        /// <summary>
        /// The page's text, wrapped to the given width, measured with the control's font.
        /// </summary>
        internal Size Measure(int width)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                SizeF size = graphics.MeasureString(Document.Text, Font, width - 8);
                return new Size(width, (int)Math.Ceiling(size.Height) + 8);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            e.Graphics.DrawString(Document.Text, Font, Brushes.Black, new RectangleF(4, 4 - ScrollTop, Width - 8, Math.Max(Height, Measure(Width).Height) + ScrollTop));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Document.RaiseClick();
        }
    }

    public class HtmlDocument
    {
        internal HtmlAgilityPack.HtmlDocument Page = new HtmlAgilityPack.HtmlDocument();

        WebBrowser Browser;

        public event HtmlElementEventHandler Click;

        public HtmlWindow Window { get; private set; }

        internal HtmlDocument(WebBrowser browser, string html)
        {
            Browser = browser;
            Window = new HtmlWindow(browser);
            Page.LoadHtml(html);
            HtmlAgilityPack.HtmlNode root = Page.DocumentNode.SelectSingleNode("//html");
            if (root == null)
            {
                root = Page.CreateElement("html");
                foreach (HtmlAgilityPack.HtmlNode node in Page.DocumentNode.ChildNodes.ToList())
                {
                    node.Remove();
                    root.AppendChild(node);
                }
                Page.DocumentNode.AppendChild(root);
            }
            if (root.SelectSingleNode("head") == null)
                root.PrependChild(Page.CreateElement("head"));
            if (root.SelectSingleNode("body") == null)
                root.AppendChild(Page.CreateElement("body"));
        }

        public string Title
        {
            get
            {
                HtmlAgilityPack.HtmlNode title = Page.DocumentNode.SelectSingleNode("//title");
                return title == null ? "" : HtmlAgilityPack.HtmlEntity.DeEntitize(title.InnerText).Trim();
            }
        }

        public string Encoding
        {
            get { return Browser.DocumentStreamEncoding; }
        }

        public HtmlElement Body
        {
            get { return new HtmlElement(this, Page.DocumentNode.SelectSingleNode("//body")); }
        }

        public HtmlElementCollection Links
        {
            get { return new HtmlElementCollection(Page.DocumentNode.Descendants().Where(n => (n.Name == "a" || n.Name == "area") && n.Attributes["href"] != null).Select(n => new HtmlElement(this, n))); }
        }

        /// <summary>
        /// The text of the body, one line per text run, without scripts and styles.
        /// </summary>
        internal string Text
        {
            get
            {
                IEnumerable<string> lines = Page.DocumentNode.SelectSingleNode("//body").Descendants()
                    .Where(n => n.NodeType == HtmlAgilityPack.HtmlNodeType.Text && n.ParentNode.Name != "script" && n.ParentNode.Name != "style")
                    .Select(n => Regex.Replace(HtmlAgilityPack.HtmlEntity.DeEntitize(n.InnerText), "\\s+", " ").Trim())
                    .Where(t => t != "");
                return string.Join("\n", lines);
            }
        }

        internal WebBrowser Owner
        {
            get { return Browser; }
        }

        public void Focus()
        {
            Browser.Focus();
        }

        public HtmlElementCollection GetElementsByTagName(string tagName)
        {
            return new HtmlElementCollection(Page.DocumentNode.Descendants(tagName.ToLower()).Select(n => new HtmlElement(this, n)).ToList());
        }

        public HtmlElement CreateElement(string tagName)
        {
            return new HtmlElement(this, Page.CreateElement(tagName.ToLower()));
        }

        public object InvokeScript(string scriptName)
        {
            return InvokeScript(scriptName, new object[0]);
        }

        /// <summary>
        /// Calls a function the page's scripts define; null when there is none or it fails.
        /// </summary>
        public object InvokeScript(string scriptName, object[] args)
        {
            try
            {
                return Browser.Script.Invoke(scriptName, args).ToObject();
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void RaiseClick()
        {
            Click?.Invoke(this, new HtmlElementEventArgs());
        }
    }

    public class HtmlWindow
    {
        WebBrowser Browser;

        public event HtmlElementErrorEventHandler Error;

        internal HtmlWindow(WebBrowser browser)
        {
            Browser = browser;
        }

        /// <summary>
        /// This stub ignores x and only changes the vertical offset used in painting. WinForms
        /// scrolls the window to both coordinates.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            Browser.ScrollTop = y;
            Browser.Invalidate();
        }

        internal void RaiseError(HtmlElementErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }
    }

    public class HtmlElement : mshtml.IHTMLScriptElement
    {
        HtmlDocument Document;

        internal HtmlAgilityPack.HtmlNode Node;

        internal HtmlElement(HtmlDocument document, HtmlAgilityPack.HtmlNode node)
        {
            Document = document;
            Node = node;
        }

        public string InnerText
        {
            get { return HtmlAgilityPack.HtmlEntity.DeEntitize(Node.InnerText); }
        }

        /// <summary>
        /// The attribute's value; href and src come resolved against the page's address, as in IE.
        /// </summary>
        public string GetAttribute(string name)
        {
            string value = Node.GetAttributeValue(name, "");
            Uri absolute;
            if ((name == "href" || name == "src") && value != "" && Uri.TryCreate(Document.Owner.Url, value, out absolute))
                return absolute.ToString();
            return value;
        }

        /// <summary>
        /// The element as mshtml sees it: a script element's text.
        /// </summary>
        public object DomElement
        {
            get { return this; }
        }

        string mshtml.IHTMLScriptElement.text
        {
            get { return Node.InnerText; }
            set
            {
                Node.RemoveAllChildren();
                Node.AppendChild(Document.Page.CreateTextNode(value));
            }
        }

        /// <summary>
        /// A script element runs when it is added to the document.
        /// </summary>
        public HtmlElement AppendChild(HtmlElement child)
        {
            Node.AppendChild(child.Node);
            if (child.Node.Name == "script")
                Document.Owner.RunScript(child.Node.InnerText);
            return child;
        }

        /// <summary>
        /// The size of the laid-out page: the browser's width and the height of its wrapped text.
        /// </summary>
        public Rectangle ScrollRectangle
        {
            get { return new Rectangle(Point.Empty, Document.Owner.Measure(Document.Owner.Width > 0 ? Document.Owner.Width : 800)); }
        }
    }

    public class HtmlElementCollection : List<HtmlElement>
    {
        internal HtmlElementCollection(IEnumerable<HtmlElement> elements) : base(elements)
        {
        }
    }
}
