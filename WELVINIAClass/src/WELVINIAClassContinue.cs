/*
 * Defines the script class named "continue", a method-type class whose sole registered member is
 * WELVINIAMethodContinueDefault, keyed by that method's Name. Adding a method sets its Parent to
 * this class, and GetMethod returns null for any unregistered name.
 */
using WELVINIA;
using WELVINIAClass;
using System;
using System.Web;
using System.Collections.Generic;

namespace WELVINIAClass
{
    public class WELVINIAClassContinue : XMLSIClass
    {
        public string Name
        {
            get { return "continue"; }
        }
        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);
        public WELVINIAClassContinue()
        {
            this.Add(new WELVINIAMethodContinueDefault());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            this._Methods.Add(method.Name, method);
        }
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod m;
            if (this._Methods.TryGetValue(method, out m))
                return m;
            return null;
        }
    }
}
