/*
 * Registers the script methods of the "field" class in a name-keyed table when the class is
 * constructed, and gives each method a back-reference to this class through Parent. GetMethod then
 * maps a method name from a script to its object, or to null if no method has that name.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassField : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "field"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(4);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassField()
        {
            Add(new WELVINIAMethodFieldDefault());
            Add(new WELVINIAMethodFieldGet());
            Add(new WELVINIAMethodFieldSet());
            Add(new WELVINIAMethodFieldVerify());
        }

        void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// Lookup is exact and case-sensitive, since the dictionary uses the default string
        /// comparer.
        /// </summary>
        public XMLSIMethod GetMethod(String method)
        {
            XMLSIMethod value;
            return _Methods.TryGetValue(method, out value) ? value : null;
        }
    }
}
