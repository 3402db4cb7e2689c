/*
 * Holds the ten "control" script methods in a name-keyed table that the constructor builds once.
 * Each entry points back to this class through Parent, and callers fetch an entry by name through
 * GetMethod, which yields null for unknown names.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassControl : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "control"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(10);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        /// <summary>
        /// Insertion order does not affect lookup, since entries are found by Name; the Methods
        /// property exposes this same table, so entries added through it are also found by
        /// GetMethod.
        /// </summary>
        public WELVINIAClassControl()
        {
            Add(new WELVINIAMethodControlAdd());
            Add(new WELVINIAMethodControlDefault());
            Add(new WELVINIAMethodControlExecute());
            Add(new WELVINIAMethodControlFormat());
            Add(new WELVINIAMethodControlGet());
            Add(new WELVINIAMethodControlInsert());
            Add(new WELVINIAMethodControlRemoveAt());
            Add(new WELVINIAMethodControlRun());
            Add(new WELVINIAMethodControlSave());
            Add(new WELVINIAMethodControlSet());
        }

        void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public XMLSIMethod GetMethod(String method)
        {
            XMLSIMethod value;
            return _Methods.TryGetValue(method, out value) ? value : null;
        }
    }
}
