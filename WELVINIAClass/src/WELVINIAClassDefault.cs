/*
 * Registers the script class "default" with one method made in the constructor. Add sets each
 * method's Parent to this instance. The switch method compares a child's method Parent against
 * this class to find its fallback branch.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassDefault : XMLSIClass
    {
        public string Name { get { return "default"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);

        public WELVINIAClassDefault()
        {
            Add(new WELVINIAMethodDefaultDefault());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        /// <summary>
        /// Unknown names yield null instead of throwing, so callers must check the result.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod m;
            if (_Methods.TryGetValue(method, out m))
                return m;
            return null;
        }
    }
}
