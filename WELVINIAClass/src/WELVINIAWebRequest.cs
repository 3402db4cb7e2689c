/*
 * Wraps the .NET HTTP classes for script use. Get and Post build HttpWebRequest calls that share
 * one CookieContainer per instance, so cookies set by one response go out with later Get or Post
 * calls on the same object. Response bodies are decoded with a caller-supplied Encoding, or
 * otherwise by GetString, which searches the raw bytes for a charset= declaration and then falls
 * back to the Ude detector. Download and the two-argument Upload use WebClient and do not share
 * the cookie container. The four-argument Upload builds a multipart/form-data body by hand.
 */
using System;
using System.Net;
using System.IO;
using System.Text;

namespace WELVINIAClass
{
    /// <summary>
    /// 发起网络请求
    /// </summary>
    public class WELVINIAWebRequest
    {
        #region 成员变量
        /// <summary>
        /// RequestCookie容器
        /// </summary>
        private CookieContainer cookieContainer;

        /// <summary>
        /// 是否允许自动跳转
        /// </summary>
        private bool _allowAutoRedirect = true;
        #endregion

        /// <summary>
        /// Stores the most recent charset reported to it. Nothing else in this class uses it.
        /// </summary>
        public class CharsetListener
        {
            public string Charset;

            #region Overrides of ICharsetListener

            /// <summary>
            /// Each call overwrites the stored name, so only the last reported charset is kept.
            /// </summary>
            public void Report(string charset)
            {
                this.Charset = charset;
            }

            #endregion
        }

        #region 构造函数
        /// <summary>
        /// Starts with an empty cookie store that belongs to this instance alone.
        /// </summary>
        public WELVINIAWebRequest()
        {
            cookieContainer = new CookieContainer();
        }

        /// <summary>
        /// Uses the given container, which lets several instances share cookies with each other.
        /// </summary>
        public WELVINIAWebRequest(CookieContainer cookie)
        {
            cookieContainer = cookie;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 跟踪Cookie、可以跨页面使用
        /// </summary>
        public CookieContainer CookieData
        {
            // Replacing the container affects only requests created after the assignment.
            get { return cookieContainer; }
            set { cookieContainer = value; }
        }

        /// <summary>
        /// 自动跳转
        /// </summary>
        public bool AllowAutoRedirect
        {
            // Read when each Get or Post request is created, so a change applies to the next call.
            get { return _allowAutoRedirect; }
            set { _allowAutoRedirect = value; }
        }
        #endregion

        /// <summary>
        /// 发送Get请求
        /// </summary>
        /// <param name="url">Resource URi</param>
        /// <param name="encoding">Specialized encoding</param>
        /// <returns>Request contents</returns>
        public string Get(string url, Encoding encoding)
        {
            // The as-cast yields null for a URL whose scheme does not produce an HttpWebRequest,
            // and the property assignments after it would then fail.
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "GET";
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0;  Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727;  .NET CLR 3.0.04506.30;  .NET CLR 3.5.21022)";
            req.Accept = "image/gif, image/x-xbitmap,  image/jpeg, image/pjpeg, application/x-shockwave-flash,  application/vnd.ms-excel, application/vnd.ms-powerpoint,  application/msword, application/xaml+xml,   application/vnd.ms-xpsdocument,  application/x-ms-xbap, application/x-ms-application, */*";
            // 设置接受GZip格式
            req.Headers.Add("Accept-Encoding", "gzip, deflate");
            // Attaching the shared container lets cookies returned by this response be stored for
            // later calls.
            req.CookieContainer = cookieContainer;
            // KeepAlive false closes the connection after each response instead of reusing it.
            req.KeepAlive = false;
            req.AllowAutoRedirect = _allowAutoRedirect;
            // The timeout is in milliseconds, so 60000 gives a 60-second limit for getting the
            // response.
            req.Timeout = 60000;
            // GetResponse throws WebException for error status codes, and callers such as getData
            // turn that into a script error.
            HttpWebResponse rsp = req.GetResponse() as HttpWebResponse;

            Stream stream;
            // The server's Content-Encoding decides whether the body must be decompressed. The
            // comparison ignores case, so "GZIP" is treated as gzip.
            string contentEncoding = rsp.ContentEncoding;

            // 解压Stream
            if (String.IsNullOrEmpty(contentEncoding) || contentEncoding.ToLower() != "gzip" && contentEncoding.ToLower() != "deflate")
            {
                // An empty or unrecognised encoding is read as it arrives.
                stream = rsp.GetResponseStream();
            }
            else if (contentEncoding.ToLower() == "deflate")
            {
                stream = new System.IO.Compression.DeflateStream(rsp.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);
            }
            else
            {
                stream = new System.IO.Compression.GZipStream(rsp.GetResponseStream(), System.IO.Compression.CompressionMode.Decompress);
            }

            // Both the response and the (possibly wrapping) stream are disposed when reading
            // finishes or throws.
            using (rsp)
            using (stream)
            {
                // An explicit encoding skips detection entirely.
                if (encoding != null)
                {
                    // A given encoding is used directly, with no charset detection.
                    StreamReader reader = new StreamReader(stream, encoding);
                    return reader.ReadToEnd();
                }
                else
                {
                    // GetString buffers the whole body and detects its encoding. It returns null
                    // for an empty body.
                    return GetString(stream);
                }
            }
        }

        /// <summary>
        /// 发送Post请求
        /// </summary>
        /// <param name="url">Resource URi</param>
        /// <param name="queryString">Post QueryString</param>
        /// <param name="encoding">Specialized encoding</param>
        /// <returns>Request contents</returns>
        public string Post(string url, System.Collections.Specialized.NameValueCollection queryString, Encoding encoding)
        {
            byte[] bytes;

            // Builds the body as key=value pairs joined by "&". For example, {a:"x y", b:"1"}
            // becomes "a=x+y&b=1". Values are URL-encoded, but keys are appended as they are.
            StringBuilder sb = new StringBuilder();
            foreach (string key in queryString)
            {
                if (encoding != null)
                    sb.AppendFormat("{0}={1}&", key, System.Web.HttpUtility.UrlEncode(queryString[key], encoding));
                else
                    sb.AppendFormat("{0}={1}&", key, System.Web.HttpUtility.UrlEncode(queryString[key]));
            }
            // Removes the trailing "&" left after the last pair. An empty collection leaves an
            // empty body.
            if (sb.Length > 0)
                sb.Length -= 1;

            // The body bytes use the same encoding as the URL encoding, or UTF-8 when none is
            // given.
            if (encoding != null)
                bytes = encoding.GetBytes(sb.ToString());
            else
                bytes = Encoding.UTF8.GetBytes(sb.ToString());

            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.AllowAutoRedirect = _allowAutoRedirect;
            req.Method = "POST";
            req.KeepAlive = false;
            req.ContentType = "application/x-www-form-urlencoded";
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0;  Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727;  .NET CLR 3.0.04506.30;  .NET CLR 3.5.21022)";
            req.Accept = "image/gif, image/x-xbitmap,  image/jpeg, image/pjpeg, application/x-shockwave-flash,  application/vnd.ms-excel, application/vnd.ms-powerpoint,  application/msword, application/xaml+xml,   application/vnd.ms-xpsdocument,  application/x-ms-xbap, application/x-ms-application, */*";
            req.CookieContainer = cookieContainer;
            // ContentLength has to be set before GetRequestStream is called. It counts bytes, not
            // characters.
            req.ContentLength = bytes.Length;
            using (Stream os = req.GetRequestStream())
            {
                os.Write(bytes, 0, bytes.Length);
                os.Close();

                // No Accept-Encoding header is added here, and the response is read without
                // decompression.
                using (HttpWebResponse rsp = req.GetResponse() as HttpWebResponse)
                using (Stream ins = rsp.GetResponseStream())
                {
                    if (encoding != null)
                    {
                        StreamReader reader = new StreamReader(ins, encoding);
                        return reader.ReadToEnd();
                    }
                    else
                    {
                        return GetString(ins);
                    }
                }
            }

        }

        /// <summary>
        /// Saves the resource to filePath through WebClient. This does not use the cookie container
        /// or the redirect setting.
        /// </summary>
        public void Download(string url, string filePath)
        {
            WebClient MyWebClient = new WebClient();
            MyWebClient.DownloadFile(url, filePath);  //从指定网站下载数据
        }

        public void Upload(string url, string filePath)
        {
            WebClient MyWebClient = new WebClient();
            // UploadFile with "POST" sends the file as a multipart form upload. The server's reply
            // is not returned.
            MyWebClient.UploadFile(url, "POST", filePath);
        }

        /// <summary>
        /// Sends the form fields plus one file as multipart/form-data and returns the response body
        /// decoded like Get.
        /// </summary>
        public string Upload(string url, System.Collections.Specialized.NameValueCollection queryString, string filePath, Encoding encoding)
        {
            // The boundary is dashes followed by the current tick count in hex. It separates the
            // parts and must match the value given in the Content-Type header.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

            // Create the web request.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            // Set headers for multipart
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";

            // Build up the post message header
            StringBuilder sb = new StringBuilder();
            string content;
            // Each field becomes its own part: the boundary line, a Content-Disposition header
            // naming the field, a blank line, then the value.
            foreach (string key in queryString)
            {
                content = queryString[key];

                sb.Append("--" + boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"" + key + "\"");
                sb.Append("\r\n\r\n");
                sb.Append(content);
                sb.Append("\r\n");
            }
            // The file part is written last, and its header names the form field "file".
            sb.Append("--" + boundary);
            sb.Append("\r\n");
            // The full local path given by the caller is sent as the filename.
            sb.Append("Content-Disposition: form-data; name=\"file\";filename=\"" + filePath + "\"");
            sb.Append("\r\n\r\n");
            // The header text stops right after the blank line, so the file bytes follow it
            // directly.
            string header = sb.ToString();

            // Convert to byte
            byte[] headerbytes = Encoding.UTF8.GetBytes(header);
            // The closing boundary ends with "--", which marks the end of the multipart body.
            byte[] newlinebytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            // The file is opened before the request stream, so a missing file throws before any
            // data is sent.
            using (System.IO.FileStream fStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // Set the contentlength
                long length = headerbytes.Length + fStream.Length + newlinebytes.Length;
                // The total length is header bytes plus file bytes plus closing bytes. For
                // example, a 150-byte header, a 1000-byte file and a 50-byte footer give 1200.
                request.ContentLength = length;

                // Get the actual stream
                using (Stream requestStream = request.GetRequestStream())
                {
                    // Write header
                    requestStream.Write(headerbytes, 0, headerbytes.Length);

                    // Write file
                    byte[] buffer = new Byte[checked((uint)Math.Min(4096, (int)fStream.Length))];
                    // The buffer holds at most 4096 bytes and is smaller for smaller files.
                    int bytesRead = 0;
                    // The file is copied in chunks until Read returns 0.
                    while ((bytesRead = fStream.Read(buffer, 0, buffer.Length)) != 0)
                        requestStream.Write(buffer, 0, bytesRead);

                    // Write footer
                    requestStream.Write(newlinebytes, 0, newlinebytes.Length);

                    // Send
                    WebResponse response = request.GetResponse();
                    // The reply is read after the whole body has been written.
                    using (Stream stream2 = response.GetResponseStream())
                    {
                        if (encoding != null)
                        {
                            StreamReader reader3 = new StreamReader(stream2, encoding);
                            return reader3.ReadToEnd();
                        }
                        else
                        {
                            return GetString(stream2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据流读取字符串
        /// </summary>
        /// <param name="mystream"></param>
        /// <returns></returns>
        public static string GetString(Stream mystream)
        {
            // The whole stream is copied into memory, because it may not support seeking and has
            // to be read more than once.
            MemoryStream memStream = new MemoryStream();
            int toRead = 0;
            byte[] byteArr = new byte[512];

            // Reads 512 bytes at a time until the stream reports its end.
            while ((toRead = mystream.Read(byteArr, 0, 512)) > 0)
                memStream.Write(byteArr, 0, toRead);

            // An empty body skips decoding and makes the method return null.
            if (memStream.Length > 0)
            {
                memStream.Seek(0, SeekOrigin.Begin);
                byte[] buffer = new byte[memStream.Length];
                memStream.Read(buffer, 0, buffer.Length);
                // Rewinding is needed because the detector loop below reads memStream again from
                // the start.
                memStream.Seek(0, SeekOrigin.Begin);
                // The ASCII view is used only to search for a charset declaration. Bytes outside
                // ASCII become '?', which does not affect that search.
                string format = Encoding.ASCII.GetString(buffer);
                // For example, a body containing "<meta charset=utf-8>" yields UTF-8 and is
                // decoded with it directly.
                Encoding encoding = GetEncoding(format);
                if (encoding != null)
                {
                    return encoding.GetString(buffer);
                }
                else
                {
                    byte[] buf = new byte[4096];

                    // The statistical detector is used only when the body declares no usable
                    // charset.
                    Ude.CharsetDetector cd = new Ude.CharsetDetector();

                    int count;
                    // Feeding stops as soon as the detector reports it is done, or when the data
                    // runs out.
                    while ((count = memStream.Read(buf, 0, buf.Length)) > 0 && !cd.IsDone())
                    {
                        cd.Feed(buf, 0, count);
                    }
                    // DataEnd tells the detector the input is complete, so it reports its best
                    // guess in Charset.
                    cd.DataEnd();
                    // The detected name is passed to Encoding.GetEncoding, which throws for a name
                    // that .NET does not know.
                    if (cd.Charset != null)
                    {
                        return Encoding.GetEncoding(cd.Charset).GetString(buffer);
                    }

                    // When nothing is detected, the ASCII text is returned as it is.
                    return format;
                }
            }
            return null;
        }

        /// <summary>
        /// 检测访问的远程资源是否存在（挂起，但有时仍然正常）
        /// </summary>
        /// <param name="webResourceAddress">Web资源地址</param>
        /// <returns></returns>
        public static bool IsAvailable(string webResourceAddress)
        {
            try
            {
                // new Uri throws for a malformed address, and the catch below turns that into
                // false.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.CreateDefault(new Uri(webResourceAddress));

                webRequest.Method = "HEAD";
                // The timeout is 1000 ms, so the check gives up after one second.
                webRequest.Timeout = 1000;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                // Only status 200 counts. Another success status, such as 204, gives false.
                return webResponse.StatusCode == HttpStatusCode.OK;
            }
            catch
            {
                // Any failure, including a timeout or a 404 that throws, reports false.
                return false;
            }
        }

        /// <summary>
        /// 获取字符集
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private static Encoding GetEncoding(string html)
        {
            // Captures the name after "charset=", ignoring case, from letters, digits, '-' and
            // '_'. For example, "Content-Type: text/html; charset=GB2312" gives "GB2312".
            string pattern = "(?i)\\bcharset=(?<charset>[-a-zA-Z_0-9]+)";
            string charset = System.Text.RegularExpressions.Regex.Match(html, pattern).Groups["charset"].Value;

            try
            {
                // Without a match, the captured name is empty. An empty or unknown name makes
                // Encoding.GetEncoding throw ArgumentException.
                return Encoding.GetEncoding(charset);
            }
            catch (ArgumentException)
            {
                // null tells GetString to fall back to charset detection.
                return null;
            }
        }
    }
}
