/*
 * Registers the single "break" script method in a table keyed by method name and resolves lookups
 * against it; the constructor fills the table once, and each added method gets this class as its
 * Parent.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassBreak : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "break"; }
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

        public WELVINIAClassBreak()
        {
            Add(new WELVINIAMethodBreakDefault());
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two methods report the same Name, so every
        /// registered name must be unique.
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
