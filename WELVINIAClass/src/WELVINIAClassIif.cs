/*
 * Builds the "iif" class, which holds one method object keyed by its own Name with Parent pointing
 * back, and looks methods up by exact name.
 */
using System.Collections.Generic;
using WELVINIA;

// IIF class definition
namespace WELVINIAClass
{
    public class WELVINIAClassIif : XMLSIClass
    {
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);

        public WELVINIAClassIif()
        {
            Add(new WELVINIAMethodIifDefault());
        }

        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public string Name { get { return "iif"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods => _Methods;

        public XMLSIMethod GetMethod(string method)
        {
            // Unlike the call class there is no fallback: an unknown name yields null, so callers
            // must check the result, and a null name makes TryGetValue throw
            // ArgumentNullException.
            if (_Methods.TryGetValue(method, out XMLSIMethod rt_method))
                return rt_method;

            return null;
        }
    }
}
