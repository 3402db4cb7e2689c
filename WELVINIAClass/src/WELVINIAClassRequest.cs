/*
 * Exposes a web client to scripts as the class "request", built from five script methods
 * registered in a name-keyed table. The unnamed method creates a WELVINIAWebRequest and returns it
 * through the node. download, getData, postData and upload then each take that object back through
 * the node's reference, read their positional attributes, and call the matching WELVINIAWebRequest
 * member. Failures while reading the reference or attributes return Error directly. A wrong
 * reference type, or a wrong type for postData's form argument, becomes a Type error. Exceptions
 * from the web call become General errors carrying the exception message. The constructor has to
 * register every method before a script can look one up.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// Script class "request" that exposes a web client to WELVINIA scripts. Each method receives the
    /// WELVINIAWebRequest instance through the node's reference and rejects any other reference type.
    /// </summary>
    public class WELVINIAClassRequest : XMLSIClass
    {
        #region 实现XMLSIClass接口
        /// <summary>
        /// 类名
        /// </summary>
        public string Name
        {
            get
            {
                // Scripts reach these methods through this class name, and it is also the key
                // under which the class is looked up.
                return "request";
            }
        }

        /// <summary>
        /// 真实类型
        /// </summary>
        public WELVINIAClassType Type
        {
            get
            {
                // The class is reported as a method-style class, so scripts use it by calling its
                // methods rather than reading a value.
                return WELVINIAClassType.Method;
            }
        }

        /// <summary>
        /// 类方法
        /// </summary>
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }
        /// <summary>
        /// Keyed by each method's Name, so no two registered methods may share a name. The capacity
        /// of 5 matches the five methods the constructor adds.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(5);
        #endregion

        /// <summary>
        /// Registration order does not affect lookup, because methods are found by name. Each
        /// method gets this class as its Parent.
        /// </summary>
        public WELVINIAClassRequest()
        {
            // The unnamed method is registered under the empty name. It creates the WELVINIAWebRequest
            // object that the other methods act on.
            Add(new WELVINIAMethodRequestDefault());

            // The four named methods take the object created by the unnamed method through their
            // node reference.
            Add(new WELVINIAMethodRequestDownload());
            Add(new WELVINIAMethodRequestGetData());
            Add(new WELVINIAMethodRequestPostData());
            Add(new WELVINIAMethodRequestUpload());
        }

        /// <summary>
        /// 向类中添加方法
        /// </summary>
        /// <param name="method">方法接口对象</param>
        private void Add(XMLSIMethod method)
        {
            // Parent is set before the method is stored, so any method that returns its Parent as
            // its Return type (the unnamed method, download and upload) already reports this class
            // once it is registered.
            method.Parent = this;
            // Dictionary.Add throws ArgumentException when a name is already present, so
            // registering two methods with the same Name fails in the constructor.
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// 获取指定方法
        /// </summary>
        /// <param name="method">方法名</param>
        /// <returns>方法类型</returns>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod tmp;

            // An unknown name gives null rather than an exception, so callers have to check the
            // result. A null name makes Dictionary.TryGetValue throw ArgumentNullException.
            if (this._Methods.TryGetValue(method, out tmp))
            {
                return tmp;
            }
            return null;
        }
    }

    /// <summary>
    /// request.[方法]
    /// </summary>
    public class WELVINIAMethodRequestDefault : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
        private XMLSIClass _Parent;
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // Returns the owning class, so the object this method produces is typed as a
                // "request" instance and the script can call the named methods on it.
                return _Parent;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                // The empty string is this method's key in the parent's table, which lets it run
                // when the class is called without a method name.
                return "";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // No parameters are declared, and Execute reads no attributes.
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // A new object is made on each call, and each one creates its own CookieContainer.
            // Cookies therefore carry over only between calls made on the same returned object,
            // never between two objects.
            WELVINIAWebRequest ret = new WELVINIAWebRequest();
            // The new object becomes the node's return value. Later calls on the script variable
            // that holds it are what let the named methods find it as their reference.
            node.SetReturnValue(shell, ret);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// request.download(url, fileName): saves the resource at url to a local file and returns no
    /// value. The reference must be an object created by the unnamed method.
    /// </summary>
    public class WELVINIAMethodRequestDownload : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
        private XMLSIClass _Parent;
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return _Parent;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "download";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // Both parameters are required. Execute reads them by position, with the URL at 0
                // and the file path at 1.
                return new string[] { "url", "fileName" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Object refObj;
            // If the node has no usable reference, the step returns Error without raising a new
            // error, leaving any reporting to TryGetRef.
            if (!node.TryGetRef(shell, out refObj))
            {
                return WELVINIAReturn.Error;
            }
            // Anything other than a WELVINIAWebRequest, for example a plain string variable, is
            // rejected as a reference type error before any argument is evaluated.
            if (!(refObj is WELVINIAWebRequest))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string url;
            string fileName;

            // Arguments are evaluated in order, so when the URL fails to read, the file name is
            // never read.
            if (!node.TryGetAttribute(shell, 0, out url))
            { return WELVINIAReturn.Error; }
            if (!node.TryGetAttribute(shell, 1, out fileName))
            { return WELVINIAReturn.Error; }

            // Network or file system failures from WebClient surface here. They are turned into a
            // script error instead of escaping the interpreter.
            try
            {
                WELVINIAWebRequest self = (WELVINIAWebRequest)refObj;
                self.Download(url, fileName);
            }
            catch (Exception e)
            {
                // Only the exception message reaches the script. The exception type and stack are
                // dropped.
                return shell.ThrowError(node, WELVINIAErrorType.General, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// request.getData(url, *encode): sends a GET request and returns the response body as a
    /// string.
    /// </summary>
    public class WELVINIAMethodRequestGetData : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
        private XMLSIClass _Parent;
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // The script sees the result as a string, whichever decoding path produced it.
                return WELVINIAScript.String;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "getData";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // Only the URL is required. The encoding name is read further down only when the
                // node has an attribute at position 1.
                return new string[] { "url", "*encode" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Object refObj;
            if (!node.TryGetRef(shell, out refObj))
            {
                return WELVINIAReturn.Error;
            }
            if (!(refObj is WELVINIAWebRequest))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string url;

            if (!node.TryGetAttribute(shell, 0, out url))
            { return WELVINIAReturn.Error; }

            // null here means no encoding was given, and it is passed on unchanged so that
            // WELVINIAWebRequest.Get detects the charset from the body instead.
            string encodestring = null;
            // When position 1 is absent, the script omitted the encoding, and no error is raised.
            if (node.ContainsAttribute(1))
            {
                if (!node.TryGetAttribute(shell, 1, out encodestring))
                { return WELVINIAReturn.Error; }
            }

            try
            {
                // An unknown encoding name throws here and becomes a script error.
                Encoding encoding = encodestring == null ? null : Encoding.GetEncoding(encodestring);
                WELVINIAWebRequest self = (WELVINIAWebRequest)refObj;
                // Get can itself return null when the response body is empty, and that null
                // becomes the script's return value.
                node.SetReturnValue(shell, self.Get(url, encoding));
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.General, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// request.postData(url, data, *encode): sends the fields of data as a URL-encoded form POST
    /// and returns the response body as a string.
    /// </summary>
    public class WELVINIAMethodRequestPostData : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
        private XMLSIClass _Parent;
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "postData";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // Declares url and data as required and the encoding as optional, matching the
                // positions 0, 1 and 2 that Execute reads.
                return new string[] { "url", "data", "*encode" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Object refObj;
            if (!node.TryGetRef(shell, out refObj))
            {
                return WELVINIAReturn.Error;
            }
            if (!(refObj is WELVINIAWebRequest))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string url;
            Object queryString;

            if (!node.TryGetAttribute(shell, 0, out url))
            { return WELVINIAReturn.Error; }
            // Attribute 1 carries the form fields; the optional encoding is read from position 2.
            if (!node.TryGetAttribute(shell, 1, out queryString))
            { return WELVINIAReturn.Error; }
            // A script map becomes the form's fields. Only a NameValueCollection is accepted as
            // form data. Any other value raises a wrong-type error pointing at argument 1.
            if (queryString is System.Collections.Hashtable)
            {
                // The Hashtable is copied into a new collection, so the script's map is left
                // unchanged.
                System.Collections.Specialized.NameValueCollection form = new System.Collections.Specialized.NameValueCollection();
                foreach (System.Collections.DictionaryEntry pair in (System.Collections.Hashtable)queryString)
                {
                    // Keys and values are turned into strings with Convert.ToString, so a number
                    // such as 5 is sent as "5", and a null value becomes an empty string.
                    form.Add(Convert.ToString(pair.Key), Convert.ToString(pair.Value));
                }
                // From here on, only the converted collection is used for the request.
                queryString = form;
            }
            if (!(queryString is System.Collections.Specialized.NameValueCollection))
            {
                return shell.ThrowError(node, WELVINIAErrorType.Type, 1);
            }

            // As in getData, a missing encoding stays null so that Post URL-encodes with the
            // HttpUtility default and sends the body as UTF-8.
            string encodestring = null;
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out encodestring))
                { return WELVINIAReturn.Error; }
            }

            try
            {
                // As in getData, a bad encoding name becomes a script error.
                Encoding encoding = encodestring == null ? null : Encoding.GetEncoding(encodestring);
                WELVINIAWebRequest self = (WELVINIAWebRequest)refObj;
                // The cast is guaranteed to succeed by the type check above. The response string,
                // or null for an empty body, becomes the return value.
                node.SetReturnValue(shell, self.Post(url, (System.Collections.Specialized.NameValueCollection)queryString, encoding));
            }
            catch (Exception e)
            {
                // Failures from the HTTP exchange and unknown encoding names both end up here as a
                // General error.
                return shell.ThrowError(node, WELVINIAErrorType.General, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// request.upload(url, fileName): posts a local file to url and returns no value. The reference
    /// must be an object created by the unnamed method.
    /// </summary>
    public class WELVINIAMethodRequestUpload : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
        private XMLSIClass _Parent;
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // Like download, it reports the "request" class as its return type.
                return _Parent;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "upload";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "url","fileName" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Object refObj;
            if (!node.TryGetRef(shell, out refObj))
            {
                return WELVINIAReturn.Error;
            }
            if (!(refObj is WELVINIAWebRequest))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string url;
            string fileName;

            if (!node.TryGetAttribute(shell, 0, out url))
            { return WELVINIAReturn.Error; }
            if (!node.TryGetAttribute(shell, 1, out fileName))
            { return WELVINIAReturn.Error; }

            try
            {
                WELVINIAWebRequest self = (WELVINIAWebRequest)refObj;
                // Calls the two-argument overload, which sends the file with WebClient.UploadFile
                // using POST. This path does not use the object's CookieContainer.
                self.Upload(url, fileName);
            }
            catch (Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.General, e.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }
}
