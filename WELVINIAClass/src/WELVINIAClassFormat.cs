/*
 * Builds the method table for the "format" class: each method object is keyed by its Name and
 * given this class as Parent, and GetMethod resolves names against the table, returning null when
 * there is no match.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassFormat : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "format"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        /// <summary>
        /// The capacity passed here is only an initial size; the dictionary grows as the
        /// constructor adds its four entries.
        /// </summary>
        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(3);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassFormat()
        {
            Add(new WELVINIAMethodFormatDefault());
            Add(new WELVINIAMethodFormatGet());
            Add(new WELVINIAMethodFormatSelect());
            Add(new WELVINIAMethodFormatToString());
        }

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
