/*
 * Exposes a class named "datatable" whose constructor registers nine method objects in a table
 * keyed by their names. Callers fetch one by exact name through GetMethod, which returns null when
 * the name is absent. Each method is linked back to this instance through Parent before it is
 * stored.
 */
namespace WELVINIAClass {
    using System;
    using System.Collections.Generic;
    
    using WELVINIA;

    public class WELVINIAClassDatatable : XMLSIClass {
        public string Name {
            get {
                return "datatable";
            }
        }

        public WELVINIAClassType Type {
            get {
                return WELVINIAClassType.Method;
            }
        }

        public Dictionary<string, XMLSIMethod> Methods {
            get {
                return _Methods;
            }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(7);

        /// <summary>
        /// The table starts with room for seven entries and grows as the last two are added.
        /// Registration order has no effect on lookup.
        /// </summary>
        public WELVINIAClassDatatable() {
            Add(new WELVINIAMethodDatatableCount());
            Add(new WELVINIAMethodDatatableFillList());
            Add(new WELVINIAMethodDatatableGet());
            Add(new WELVINIAMethodDatatableGetColumns());
            Add(new WELVINIAMethodDatatableLoadJson());
            Add(new WELVINIAMethodDatatableSelect());
            Add(new WELVINIAMethodDatatableToJson());
            Add(new WELVINIAMethodDatatableFormat());
            Add(new WELVINIAMethodDatatableForeach());
        }

        /// <summary>
        /// A repeated Name makes Dictionary.Add throw, which aborts construction.
        /// </summary>
        private void Add(XMLSIMethod method) {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// Returns null for an unknown name, but a null name throws rather than returning null.
        /// </summary>
        public XMLSIMethod GetMethod(string method) {
            XMLSIMethod m;
            if(_Methods.TryGetValue(method, out m)) {
                return m;
            }
            return null;
        }
    }
}
