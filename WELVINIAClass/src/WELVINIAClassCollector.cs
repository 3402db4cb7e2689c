/*
 * Exposes a web scraper to scripts as the "collector" class. A default method builds a
 * WELVINIACollector from a JSON list of match rules, an encoding name and a download folder. The
 * getData, getLinks and getMatchNames methods then act on that collector, taken from the call's
 * reference. GetData fetches a page over HTTP, unwrapping gzip or deflate, records its URL and
 * runs each rule through Find, which takes the inner HTML at the rule's path, trims it between
 * markers and passes it through the rule's step chain. Results land in a Hashtable keyed by rule
 * name, and GetLinks scans one of those values for anchors.
 */
using WELVINIA;
using WELVINIAClass;
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Net;
using System.Web;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO.Compression;
using System.Web.Script.Serialization;

namespace WELVINIAClass
{
    /// <summary>
    /// Registers the collector methods by name and points each one's Parent back to this class, so
    /// a lookup through GetMethod finds them.
    /// </summary>
    public class WELVINIAClassCollector : XMLSIClass
    {
        public string Name
        {
            get { return "collector"; }
        }
        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(3);
        /// <summary>
        /// Dictionary.Add throws if two methods share a Name, so each name must be unique; the
        /// default method is registered under the empty string.
        /// </summary>
        public WELVINIAClassCollector()
        {
            this.Add(new WELVINIAMethodCollectorDefault());
            this.Add(new WELVINIAMethodCollectorGetData());
            this.Add(new WELVINIAMethodCollectorGetLinks());
            this.Add(new WELVINIAMethodCollectorGetMatchNames());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            this._Methods.Add(method.Name, method);
        }
        /// <summary>
        /// An unregistered name gives null rather than an exception.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod m;
            if (this._Methods.TryGetValue(method, out m))
                return m;
            return null;
        }
    }
    /// <summary>
    /// One extraction rule as read from the collector's JSON: Path selects an HTML block, Begin and
    /// End trim it, and Method lists the steps applied afterwards.
    /// </summary>
    public class WELVINIACollectorMatch
    {
        /// <summary>
        /// Name 
        /// </summary>
        public string Name;
        /// <summary>
        /// Path 查找路径
        /// </summary>
        public string Path;
        /// <summary>
        /// Begin 查找开始字符串
        /// </summary>
        public string Begin;
        /// <summary>
        /// End 查找结束字符串
        /// </summary>
        public string End;
        /// <summary>
        /// Method
        /// </summary>
        public string Method;
        /// <summary>
        /// 获取方法文本
        /// </summary>
        /// <param name="collector"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public string GetMethodText(WELVINIACollector collector, string text)
        {
            // Method holds steps joined by "&&", applied left to right, each step receiving the
            // previous step's output; for "text&&attribute:src" the result of the text step
            // becomes the input of the attribute step. A null or empty Method leaves the text
            // unchanged.
            if (!string.IsNullOrEmpty(this.Method))
            {
                string[] methods = Regex.Split(this.Method, "&&", RegexOptions.IgnoreCase);
                for (int i = 0; i < methods.Length; i++)
                    text = this.Execute(collector, methods[i], text);
            }
            return text;
        }
        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="collector"></param>
        /// <param name="method"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private string Execute(WELVINIACollector collector, string method, string text)
        {
            // A step is split on ':' into its name and argument; the html step further splits the
            // argument on ',' and passes null as the second value when only one is given. An
            // unrecognized step name returns the text unchanged.
            string[] parts = method.Split(':');
            if (parts.Length > 0)
            {
                WELVINIAHtmlParse parse;
                switch (parts[0])
                {
                    case "html":
                        string[] args = parts[1].Split(',');
                        parse = new WELVINIAHtmlParse(text);
                        if (args.Length > 1)
                            return parse.Html(args[0], args[1]);
                        return parse.Html(args[0], null);
                    case "text":
                        parse = new WELVINIAHtmlParse(text);
                        return WELVINIAHtmlParse.Trim(parse.Text(0));
                    case "replace":
                        parse = new WELVINIAHtmlParse(text);
                        return parse.Replace(parts[1]);
                    case "attribute":
                        parse = new WELVINIAHtmlParse(text);
                        return parse.GetAttribute(parts[1]);
                    // The download step reads the collector's CurrentUrl, which GetData sets
                    // before parsing; when Parse is called directly the URL is whatever was last
                    // set, or null. Without an argument "/files/" is passed as the third value.
                    case "download":
                        parse = new WELVINIAHtmlParse(text);
                        if (parts.Length > 1)
                            return parse.ToDownload(collector.CurrentUrl, collector.DownloadPath, parts[1]);
                        return parse.ToDownload(collector.CurrentUrl, collector.DownloadPath, "/files/");
                    default:
                        break;
                }
            }
            return text;
        }
    }
    /// <summary>
    /// Holds the match rules, the response encoding and the download folder for one scraping setup;
    /// CurrentUrl is overwritten by each GetData call, so an instance carries state from one call
    /// to the next.
    /// </summary>
    public class WELVINIACollector
    {
        /// <summary>
        /// 匹配内容集合
        /// </summary>
        private List<WELVINIACollectorMatch> CollectorList = new List<WELVINIACollectorMatch>();
        /// <summary>
        /// 构造函数
        /// </summary>
        public WELVINIACollector(string text, string encode, string download)
        {
            // The text must deserialize to a JSON array; elements that are not objects are
            // skipped, and each object must have name, path, begin, end and method keys, or the
            // dictionary indexer throws. Convert.ToString turns a JSON null into an empty string.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            ArrayList list = serializer.Deserialize<ArrayList>(text);
            for (int i = 0; i < list.Count; i++)
            {
                Dictionary<string, object> o = list[i] as Dictionary<string, object>;
                if (o != null)
                {
                    WELVINIACollectorMatch m = new WELVINIACollectorMatch();
                    m.Name = Convert.ToString(o["name"]);
                    m.Path = Convert.ToString(o["path"]);
                    m.Begin = Convert.ToString(o["begin"]);
                    m.End = Convert.ToString(o["end"]);
                    m.Method = Convert.ToString(o["method"]);
                    this.CollectorList.Add(m);
                }
            }
            // Encoding.GetEncoding throws for an unknown name, so construction fails; this
            // encoding is used to read every fetched response.
            this.CurrentEncoding = Encoding.GetEncoding(encode);
            this.DownloadPath = download;
        }
        /// <summary>
        /// Names come back in rule order, duplicates included.
        /// </summary>
        public ArrayList GetMatchNames()
        {
            ArrayList array = new ArrayList();
            for (int i = 0; i < this.CollectorList.Count; i++)
            {
                array.Add(this.CollectorList[i].Name);
            }
            return array;
        }
        /// <summary>
        /// CurrentUrl is set before Parse runs so that download steps can resolve against the
        /// fetched page.
        /// </summary>
        public Hashtable GetData(string url)
        {
            this.CurrentUrl = url;
            string text = this.Get(this.CurrentUrl);
            return this.Parse(text);
        }
        public void Wait(int w)
        {
            Thread.Sleep(w);
        }
        /// <summary>
        /// key names the rule whose extracted text is scanned; if GetData returns null or that
        /// entry is empty, an empty list is returned.
        /// </summary>
        public ArrayList GetLinks(string url,string key)
        {
            ArrayList list = new ArrayList();
            Hashtable ht = this.GetData(url);
            if (ht != null)
            {
                Uri baseUri = new Uri(url);
                string text = Convert.ToString(ht[key]);
                if (!string.IsNullOrEmpty(text))
                {
                    string unique;
                    // The href may be double-quoted, single-quoted or bare up to whitespace or
                    // '>'.
                    string reg = @"<a[\s\S]*?href=(""(?<href>[^""]*)""|'(?<href>[^']*)'|(?<href>[^>\s]*))[^>]*?>(?<title>[\s\S]*?)</a>";
                    Regex regex = new Regex(reg, RegexOptions.IgnoreCase);
                    Match match = regex.Match(text);
                    while (match.Success)
                    {
                        Uri fullUri = new Uri(baseUri, match.Groups["href"].Value);
                        unique = fullUri.ToString();
                        if (!list.Contains(unique))
                            list.Add(unique);
                        match = match.NextMatch();
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 获取当前编码
        /// </summary>
        private Encoding CurrentEncoding;
        /// <summary>
        /// 下载目录
        /// </summary>
        public string DownloadPath;
        /// <summary>
        /// 处理HTML文本
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public Hashtable Parse(string text)
        {
            Hashtable ht = new Hashtable();

            // Every rule runs against the same original text, in list order; rules sharing a Name
            // overwrite one another, the later one winning.
            for (int i = 0; i < this.CollectorList.Count; i++)
            {
                this.Find(text, this.CollectorList[i], ht);
            }
            // Find stores a value for every rule, so null comes back only when there are no rules.
            if (ht.Count > 0)
                return ht;
            return null;
        }
        /// <summary>
        /// 当前URL
        /// </summary>
        public string CurrentUrl;
        /// <summary>
        /// 在Html文本中查找
        /// </summary>
        /// <param name="text"></param>
        /// <param name="e"></param>
        private void Find(string text, WELVINIACollectorMatch e, Hashtable data)
        {
            // Path selects a block through InnerHtml, then Begin and End narrow it: with block
            // "a[x]b", Begin "[" and End "]", the cut after "[" gives "x]b" and the cut before "]"
            // gives "x".
            WELVINIAHtmlParse m = new WELVINIAHtmlParse(text);
            string t = m.InnerHtml(e.Path, null);
            //开始标签处截取
            if (!string.IsNullOrEmpty(e.Begin))
            {
                // When the marker is absent, the whole block is kept.
                int pos = t.IndexOf(e.Begin);
                if (pos >= 0)
                {
                    t = t.Substring(pos + e.Begin.Length);
                }
            }
            //结束标签处截取
            if (!string.IsNullOrEmpty(e.End))
            {
                // If End sits at index 0 or is absent, the text is left whole rather than emptied.
                int pos = t.IndexOf(e.End);
                if (pos > 0)
                {
                    t = t.Substring(0, pos);
                }
            }
            //执行方法
            t = e.GetMethodText(this, t);
            // The step chain may yield null, which is stored as-is under the rule's name.
            if (t != null)
                t = t.Trim();
            data[e.Name] = t;
        }
        /// <summary>
        /// Sends a GET with browser-style User-Agent and Accept headers, no keep-alive and a 60
        /// second timeout; GetResponse throws WebException on error statuses and timeouts, and that
        /// propagates to the caller.
        /// </summary>
        public string Get(string url)
        {
            HttpWebRequest r = WebRequest.Create(url) as HttpWebRequest;
            r.Method = "GET";
            r.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0;  Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727;  .NET CLR 3.0.04506.30;  .NET CLR 3.5.21022)";
            r.Accept = "image/gif, image/x-xbitmap,  image/jpeg, image/pjpeg, application/x-shockwave-flash,  application/vnd.ms-excel, application/vnd.ms-powerpoint,  application/msword, application/xaml+xml,   application/vnd.ms-xpsdocument,  application/x-ms-xbap, application/x-ms-application, */*";
            r.Headers.Add("Accept-Encoding", "gzip, deflate");
            r.KeepAlive = false;
            r.Timeout = 60 * 1000;
            HttpWebResponse webresponse = r.GetResponse() as HttpWebResponse;
            Stream io;
            string encoding = webresponse.ContentEncoding;
            // gzip and deflate, as asked for in the request header, are unwrapped.
            if (string.IsNullOrEmpty(encoding) || encoding.ToLower() != "gzip" && encoding.ToLower() != "deflate")
            {
                io = webresponse.GetResponseStream();
            }
            else if (encoding.ToLower() == "deflate")
            {
                io = new DeflateStream(webresponse.GetResponseStream(), CompressionMode.Decompress);
            }
            else
            {
                io = new GZipStream(webresponse.GetResponseStream(), CompressionMode.Decompress);
            }
            // Disposing both the response and the reading stream closes the connection; the body
            // is decoded with CurrentEncoding rather than any charset the server declares.
            using (webresponse)
            using (io)
            {
                StreamReader reader = new StreamReader(io, this.CurrentEncoding);
                return reader.ReadToEnd();
            }
        }
    }
    /// <summary>
    /// Script constructor for the collector: argument 0 is the JSON rule list, argument 1 the
    /// encoding name and optional argument 2 the download folder, and the new collector becomes the
    /// call's value.
    /// </summary>
    public class WELVINIAMethodCollectorDefault : XMLSIMethod
    {
        XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }
        /// <summary>
        /// 方法返回类
        /// </summary>
        public XMLSIClass Return
        {
            // Its return class is the parent collector class, so the other collector methods can
            // be called on the result.
            get { return this._Parent; }
        }
        public string Name
        {
            get { return ""; }
        }
        public string[] Parameters
        {
            get { return new string[] { "head", "content", "url", "uncode" }; }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string head;
            if (!node.TryGetAttribute(shell, 0, out head))
                return WELVINIAReturn.Error;
            string content;
            if (!node.TryGetAttribute(shell, 1, out content))
                return WELVINIAReturn.Error;
            // The download folder defaults to the mapped files/ directory under the site root; an
            // argument at position 2 overrides it, and failing to read it is an error.
            string download = WELVINIAHelper.GetMapPath(shell.Environ.Location.ROOT + "files/");
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out download))
                    return WELVINIAReturn.Error;
            }
            WELVINIACollector collector = new WELVINIACollector(head, content, download);
            node.SetReturnValue(shell, collector);
            return WELVINIAReturn.Continue;
        }
    }
    /// <summary>
    /// Takes the collector from the call's reference and returns the Hashtable from GetData, typed
    /// as the script map class.
    /// </summary>
    public class WELVINIAMethodCollectorGetData : XMLSIMethod
    {
        XMLSIClass _Parent;
        XMLSIClass _Return;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }
        /// <summary>
        /// 方法返回类
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // The map class is looked up on first access and cached.
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("map");
                return this._Return;
            }
        }
        public string Name
        {
            get { return "getData"; }
        }
        public string[] Parameters
        {
            get { return new string[] { "url" }; }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //获取引用计数
            object obj;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            // A reference that is not a collector raises a type error through the shell instead of
            // returning Error.
            if ((obj is WELVINIACollector) == false)
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIACollector collector = obj as WELVINIACollector;
            string url;
            if (!node.TryGetAttribute(shell, 0, out url))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, collector.GetData(url));
            return WELVINIAReturn.Continue;
        }
    }
    /// <summary>
    /// Takes a url and the key of the extracted value to scan, returning the resolved link list
    /// typed as the script array class.
    /// </summary>
    public class WELVINIAMethodCollectorGetLinks : XMLSIMethod
    {
        XMLSIClass _Parent;
        XMLSIClass _Return;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }
        /// <summary>
        /// 方法返回类
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("array");
                return this._Return;
            }
        }
        public string Name
        {
            get { return "getLinks"; }
        }
        public string[] Parameters
        {
            get { return new string[] { "url", "key" }; }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //获取引用计数
            object obj;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            if ((obj is WELVINIACollector) == false)
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIACollector collector = obj as WELVINIACollector;
            string url;
            if (!node.TryGetAttribute(shell, 0, out url))
                return WELVINIAReturn.Error;
            string key;
            if (!node.TryGetAttribute(shell, 1, out key))
                return WELVINIAReturn.Error;
            node.SetReturnValue(shell, collector.GetLinks(url,key));
            return WELVINIAReturn.Continue;
        }
    }
    /// <summary>
    /// Returns the configured rule names; no attributes are read from the node.
    /// </summary>
    public class WELVINIAMethodCollectorGetMatchNames : XMLSIMethod
    {
        XMLSIClass _Parent;
        XMLSIClass _Return;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }
        /// <summary>
        /// 方法返回类
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("array");
                return this._Return;
            }
        }
        public string Name
        {
            get { return "getMatchNames"; }
        }
        public string[] Parameters
        {
            get { return new string[] { "url" }; }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            //获取引用计数
            object obj;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;
            if ((obj is WELVINIACollector) == false)
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            WELVINIACollector collector = obj as WELVINIACollector;
            node.SetReturnValue(shell, collector.GetMatchNames());
            return WELVINIAReturn.Continue;
        }
    }
}
