/*
 * Registers the script class "switch", which holds the one method that evaluates a switch block.
 * Add sets the method's Parent before storing it under its Name, and Dictionary.Add throws if two
 * methods share a name.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassSwitch: XMLSIClass
    {
        public string Name { get { return "switch"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);

        public WELVINIAClassSwitch()
        {
            Add(new WELVINIAMethodSwitchDefault());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        /// <summary>
        /// Returns null when the name is not registered.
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
