/*
 * Defines the script class named "if", typed as a comparison, and fills its method table with a
 * default method and eight more. Each goes through Add, which sets its Parent to this class before
 * storing it under its Name. GetMethod resolves a name to its method or to null.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassIf : XMLSIClass
    {
        public string Name
        {
            get
            {
                return "if";
            }
        }

        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Compare;
            }
        }

        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        /// <summary>
        /// The capacity is only an initial size; the dictionary grows to hold all nine methods
        /// added in the constructor.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(7);

        public WELVINIAClassIf()
        {
            Add(new WELVINIAMethodIfDefault());
            Add(new WELVINIAMethodIfEqual());
            Add(new WELVINIAMethodIfGerater());
            Add(new WELVINIAMethodIfGeraterEqual());
            Add(new WELVINIAMethodIfLess());
            Add(new WELVINIAMethodIfLessEqual());
            Add(new WELVINIAMethodIfNotEqual());
            Add(new WELVINIAMethodIfAnd());
            Add(new WELVINIAMethodIfOr());
        }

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
