/*
 * Exposes one method for the class named "empty", stored in a name-keyed table with its Parent set
 * to this class; GetMethod looks names up there and returns null when there is no match.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassEmpty : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "empty"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(1);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassEmpty()
        {
            Add(new WELVINIAMethodEmptyDefault());
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated Name, so each method in this table must report a
        /// distinct name.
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
