/*
 * Registers the script class "case" with a single method, built in the constructor. Add links each
 * method back to this class through Parent, and the switch method relies on that link to tell case
 * children apart from other children.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassCase : XMLSIClass
    {
        public string Name { get { return "case"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);

        public WELVINIAClassCase()
        {
            Add(new WELVINIAMethodCaseDefault());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        /// <summary>
        /// Looks up by exact name and returns null, not an exception, when nothing is registered
        /// under that name.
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
