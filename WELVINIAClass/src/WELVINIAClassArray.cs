/*
 * Holds eighteen array method objects under the class name "array" and lets callers find them by
 * name. The constructor registers each one through Add, which sets the method's Parent to this
 * instance and keys it by its Name. A repeated Name would make Dictionary.Add throw during
 * construction. GetMethod returns the matching method, or null when no method has that name.
 */
using System;
using System.Collections.Generic;

namespace WELVINIAClass
{
    public class WELVINIAClassArray : WELVINIA.XMLSIClass
    {
        // Interface
        public String Name { get { return "array"; } }
        public WELVINIA.WELVINIAClassType Type { get { return WELVINIA.WELVINIAClassType.Method; } }
        public Dictionary<String, WELVINIA.XMLSIMethod> Methods { get { return _Methods; } }
        /// <summary>
        /// The initial capacity of 18 equals the number of methods the constructor adds, so the
        /// dictionary does not need to resize.
        /// </summary>
        private Dictionary<String, WELVINIA.XMLSIMethod> _Methods = new Dictionary<string, WELVINIA.XMLSIMethod>(18);

        public WELVINIAClassArray()
        {
            Add(new WELVINIAMethodArrayAdd());
            Add(new WELVINIAMethodArrayClear());
            Add(new WELVINIAMethodArrayContains());
            Add(new WELVINIAMethodArrayCount());
            Add(new WELVINIAMethodArrayDefault());
            Add(new WELVINIAMethodArrayForeach());
            Add(new WELVINIAMethodArrayFormat());
            Add(new WELVINIAMethodArrayGet());
            Add(new WELVINIAMethodArrayIndexOf());
            Add(new WELVINIAMethodArrayInsert());
            Add(new WELVINIAMethodArrayLoadJson());
            Add(new WELVINIAMethodArrayMerge());
            Add(new WELVINIAMethodArrayRemoveAt());
            Add(new WELVINIAMethodArrayReverse());
            Add(new WELVINIAMethodArraySet());
            Add(new WELVINIAMethodArraySort());
            Add(new WELVINIAMethodArrayToJson());
            Add(new WELVINIAMethodArrayToString());
        }


        // Functions

        void Add(WELVINIA.XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public WELVINIA.XMLSIMethod GetMethod(String method)
        {
            WELVINIA.XMLSIMethod result;
            // The lookup uses the default ordinal comparer, so "Add" and "add" are different keys,
            // and a null name throws ArgumentNullException.
            if (_Methods.TryGetValue(method, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }
    }
}
