/*
 * Groups eleven method objects under the class name "db" and finds them by name. The constructor
 * stores each method in a dictionary keyed by its Name and sets its Parent to this instance first.
 * GetMethod returns the stored match or null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WELVINIA;
using WELVINIADatabase;
namespace WELVINIAClass {
    public class WELVINIAClassDb : XMLSIClass {
        #region Dictionary of methods.
        /// <summary>
        /// The initial capacity of 11 equals the number of Add calls in the constructor.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, WELVINIA.XMLSIMethod>(11);
        public string Name { get { return "db"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }
        public WELVINIAClassDb() {
            Add(new WELVINIAMethodDbDataMap());
            Add(new WELVINIAMethodDbDataScalar());
            Add(new WELVINIAMethodDbDataTable());
            Add(new WELVINIAMethodDbDefault());
            Add(new WELVINIAMethodDbGet());
            Add(new WELVINIAMethodDbSet());
            Add(new WELVINIAMethodDbGetField());
            Add(new WELVINIAMethodDbSetField());
            Add(new WELVINIAMethodDbNonQuery());
            Add(new WELVINIAMethodDbTransaction());
            Add(new WELVINIAMethodDbSelect());
        }
        private void Add(XMLSIMethod method) {
            method.Parent = this;
            // Dictionary.Add throws ArgumentException on a duplicate Name, so each registered
            // method needs a distinct name.
            _Methods.Add(method.Name, method);
        }
        public XMLSIMethod GetMethod(string method) {
            XMLSIMethod Ret;
            // An unknown name returns null instead of throwing, so callers must check for null.
            if (_Methods.TryGetValue(method, out Ret)) return Ret;
            return null;
        }
        #endregion
    }
}
