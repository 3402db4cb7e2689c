/*
 * Defines the script class named "else", typed as a jump, whose method table holds one default
 * method. The constructor registers it through Add, which points the method's Parent back at this
 * class, and callers resolve methods by name through GetMethod.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassElse : XMLSIClass
    {
        public string Name
        {
            get
            {
                return "else";
            }
        }

        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Jump;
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

        public WELVINIAClassElse()
        {
            Add(new WELVINIAMethodElseDefault());
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each registered method must report a
        /// distinct Name.
        /// </summary>
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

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
