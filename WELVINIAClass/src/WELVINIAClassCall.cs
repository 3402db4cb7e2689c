/*
 * Builds the "call" class by registering its method objects under their own names, each linked
 * back through Parent, and resolves lookups with a fallback.
 */
using System.Collections.Generic;
using WELVINIA;

// Call class definition
namespace WELVINIAClass
{
    public class WELVINIAClassCall : XMLSIClass
    {
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(2);

        public WELVINIAClassCall()
        {
            Add(new WELVINIAMethodCallDefault());
            Add(new WELVINIAMethodCallCall());
        }

        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public string Name { get { return "call"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods => _Methods;

        public XMLSIMethod GetMethod(string method)
        {
            // An empty name selects the entry keyed by the empty string; every other name, unknown
            // ones included, resolves to the entry keyed "call", and either indexer throws
            // KeyNotFoundException if that key is absent.
            if (method == "")
                return _Methods[""];
            else
                return _Methods["call"];
        }
    }
}
