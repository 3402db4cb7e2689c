/*
 * Exposes a class named "datarow" that owns a table of method objects keyed by each method's Name.
 * The constructor fills the table once, and GetMethod then finds a method by its exact name.
 */
namespace WELVINIAClass {
    using System;
    using System.Collections.Generic;
    
    using WELVINIA;

    public class WELVINIAClassDatarow : XMLSIClass {
        public string Name {
            get {
                return "datarow";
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

        public WELVINIAClassDatarow() {
            Add(new WELVINIAMethodDatarowGet());
            Add(new WELVINIAMethodDatarowToJson());
            Add(new WELVINIAMethodDatarowToMap());
            Add(new WELVINIAMethodDatarowToString());
        }

        /// <summary>
        /// Parent is set before the method is stored, so every registered method can reach this
        /// instance. Dictionary.Add throws ArgumentException on a repeated Name, so two methods
        /// with the same name would stop construction.
        /// </summary>
        private void Add(XMLSIMethod method) {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. The match is case-sensitive, and a
        /// null name throws ArgumentNullException from TryGetValue.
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
