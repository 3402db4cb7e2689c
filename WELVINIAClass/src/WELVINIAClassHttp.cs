/*
 * Collects the "http" script methods into a name-keyed table in the constructor and links each one
 * back to this class through Parent. GetMethod hands the named method to the caller, or null when
 * the name is not registered.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassHttp : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "http"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(6);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassHttp()
        {
            Add(new WELVINIAMethodHttpRedirect());
            Add(new WELVINIAMethodHttpUrl());
            Add(new WELVINIAMethodHttpGet());
            Add(new WELVINIAMethodHttpGetMap());
            Add(new WELVINIAMethodHttpPost());
            Add(new WELVINIAMethodHttpPostMap());
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when a Name repeats, so the constructor fails
        /// rather than replacing an earlier method.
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
