/*
 * Registers the script object "ftp" as a set of callable methods. The constructor builds one
 * instance of each of four method classes. It points each one's Parent back at this object and
 * stores it in a dictionary keyed by the method's Name. Script calls then look a method up by name
 * through GetMethod, which returns null for a name that is not registered.
 */
using System;
using System.Collections.Generic;
using WELVINIA;
using Welneza;
namespace WELVINIAClass
{
    public class WELVINIAClassFtp : XMLSIClass
    {
         public string Name
        {
            get
            {
                return "ftp";
            }
        }
        /// <summary>
        /// 对象的类型
        /// </summary>
        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }
        /// <summary>
        /// The capacity of 4 matches the four Add calls in the constructor. Keys are whatever each
        /// method reports as its Name.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(4); 
        /// <summary>
        /// 对象的所有操作
        /// </summary>
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        public WELVINIAClassFtp()
        {
            this.Add(new WELVINIAMethodFtpDefault());
            this.Add(new WELVINIAMethodFtpDownload());
            this.Add(new WELVINIAMethodFtpUpload());
            this.Add(new WELVINIAMethodFtpDelete());
        }
        private void Add(XMLSIMethod method)
        {
            // Parent is set before storing, so the ftp methods, whose Return gives their Parent,
            // report this class as their result class.
            method.Parent = this;
            // Dictionary.Add throws ArgumentException on a repeated key, so every registered
            // method must report a distinct Name.
            this._Methods.Add(method.Name, method);
        }
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod func;
            if (this._Methods.TryGetValue((string)method, out func))
            {
                return func;
            }
            else
            {
                return null;
            }
        }
    }
}
