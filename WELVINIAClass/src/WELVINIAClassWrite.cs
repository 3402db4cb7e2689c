/*
 * Registers the "write" script methods, keyed by Name and pointed back to this class through
 * Parent; GetMethod returns the matching method or null. The default method reports an empty Name,
 * so a lookup with the empty string reaches it.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassWrite : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "write"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(3);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassWrite()
        {
            Add(new WELVINIAMethodWriteDefault());
            Add(new WELVINIAMethodWriteHtml());
            Add(new WELVINIAMethodWriteOut());
        }

        /// <summary>
        /// A duplicate name makes Add throw ArgumentException during construction.
        /// </summary>
        void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public XMLSIMethod GetMethod(String method)
        {
            XMLSIMethod value;
            return _Methods.TryGetValue(method, out value) ? value : null;
        }
    }
}
