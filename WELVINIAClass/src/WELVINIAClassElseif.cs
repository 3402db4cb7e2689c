/*
 * Defines the script class named "elseif", typed as a compare-and-jump, holding one default
 * method. Add wires each method's Parent to this class before storing it by Name, and GetMethod
 * resolves names against that table.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassElseif : XMLSIClass
    {
        public string Name
        {
            get
            {
                return "elseif";
            }
        }

        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.CompareJump;
            }
        }

        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);

        public WELVINIAClassElseif()
        {
            Add(new WELVINIAMethodElseifDefault());
        }

        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// Returns null rather than throwing when no method carries the requested name.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod ret = null;
            if (_Methods.TryGetValue(method, out ret))
                return ret;
            else
                return null;
        }
    }
}
