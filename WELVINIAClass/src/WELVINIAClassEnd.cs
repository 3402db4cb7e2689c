/*
 * Provides a script class named "end" that holds one method object, stored under that method's own
 * name, and lets callers look methods up by that name.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass {
    public class WELVINIAClassEnd : XMLSIClass {
        Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);
        public WELVINIAClassEnd() {
            Add(new WELVINIAMethodEndDefault());
        }
        private void Add(XMLSIMethod method) {
            method.Parent = this;
            // Dictionary.Add throws when the name is already present, so each registered method
            // needs a distinct Name.
            _Methods.Add(method.Name, method);
        }
        public string Name { get { return "end"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }
        public XMLSIMethod GetMethod(string method) {
            XMLSIMethod ret;
            if (_Methods.TryGetValue(method, out ret))
                return ret;
            return null;
        }
    }
}
