/*
 * Exposes a set of dataview operations as one script class. The constructor creates each operation
 * object once and passes it to Add, which links it back to this class and files it under its own
 * name. GetMethod then turns a name into that object, or into null.
 */
using System;
using System.Collections.Generic;

namespace WELVINIAClass
{
    public class WELVINIAClassDataview : WELVINIA.XMLSIClass
    {
        public string Name { get { return "dataview"; } }
        public WELVINIA.WELVINIAClassType Type { get { return WELVINIA.WELVINIAClassType.Method; } }
        public Dictionary<string, WELVINIA.XMLSIMethod> Methods { get { return _Methods; } }
        /// <summary>
        /// Keyed by each method's own Name with the default case-sensitive comparer; 9 is only the
        /// starting capacity, and the dictionary grows to hold all thirteen entries.
        /// </summary>
        private Dictionary<string, WELVINIA.XMLSIMethod> _Methods = new Dictionary<string, WELVINIA.XMLSIMethod>(9);

        public WELVINIAClassDataview()
        {
            Add(new WELVINIAMethodDataviewAdd());
            Add(new WELVINIAMethodDataviewGet());
            Add(new WELVINIAClassDataviewDefault());
            Add(new WELVINIAMethodDataviewRemove());
            Add(new WELVINIAMethodDataviewSave());
            Add(new WELVINIAMethodDataviewCreateTable());
            Add(new WELVINIAMethodDataviewCount());
            Add(new WELVINIAMethodDataviewGetAttribute());
            Add(new WELVINIAMethodDataviewSetAttribute());
            Add(new WELVINIAMethodDataviewAddColumn());
            Add(new WELVINIAMethodDataviewDropColumn());
            Add(new WELVINIAMethodDataviewDropTable());
            Add(new WELVINIAMethodDataviewGetByIndex());
        }

        private void Add(WELVINIA.XMLSIMethod method)
        {
            // Parent is set before insertion, so every entry reachable through Methods already
            // points back to this instance; two methods reporting the same Name make
            // Dictionary.Add throw, failing construction.
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public WELVINIA.XMLSIMethod GetMethod(string method)
        {
            WELVINIA.XMLSIMethod m;
            // An unknown name yields null rather than an exception, so callers must check the
            // result; a null name makes TryGetValue throw.
            if (_Methods.TryGetValue(method, out m)) return m;
            return null;
        }
    }
}
