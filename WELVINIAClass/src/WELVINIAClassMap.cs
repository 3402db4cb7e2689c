/*
 * Defines three method tables, named "map", "null" and "number", and each one fills a dictionary
 * of its method objects, keyed by name, when it is constructed. Every constructor passes each
 * method through Add, which sets the method's Parent to the owning table before storing it under
 * its Name. Callers then find methods by name through GetMethod, which returns null for an unknown
 * name. All three tables report the same Type value, Method.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassMap : XMLSIClass
    {
        public string Name { get { return "map"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        /// <summary>
        /// Returns the same dictionary instance that the constructor fills, not a copy.
        /// </summary>
        public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }

        /// <summary>
        /// The capacity of 15 equals the number of methods the constructor adds, so the dictionary
        /// never needs to grow.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(15);
        public WELVINIAClassMap()
        {
            Add(new WELVINIAMethodMapAdd());
            Add(new WELVINIAMethodMapClear());
            Add(new WELVINIAMethodMapContains());
            Add(new WELVINIAMethodMapCount());
            Add(new WELVINIAMethodMapDefault());
            Add(new WELVINIAMethodMapEntry());
            Add(new WELVINIAMethodMapForeach());
            Add(new WELVINIAMethodMapFormat());
            Add(new WELVINIAMethodMapGet());
            Add(new WELVINIAMethodMapLoadJson());
            Add(new WELVINIAMethodMapMerge());
            Add(new WELVINIAMethodMapRemove());
            Add(new WELVINIAMethodMapSet());
            Add(new WELVINIAMethodMapToJson());
            Add(new WELVINIAMethodMapToString());
        }
        /// <summary>
        /// Setting Parent before storing means every method reachable through Methods already
        /// points to its owner. Dictionary.Add throws ArgumentException if two methods share a
        /// Name, so a duplicate fails at construction.
        /// </summary>
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        /// <summary>
        /// An absent name gives null rather than an exception, but a null name makes TryGetValue
        /// throw ArgumentNullException. Matching is case-sensitive because the dictionary uses the
        /// default string comparer.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod value;
            if (_Methods.TryGetValue(method, out value))
            {
                return value;
            }
            return null;
        }
    }
    public class WELVINIAClassNull : XMLSIClass
    {
        public string Name { get { return "null"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }

        /// <summary>
        /// A capacity of 1 fits the single method added below.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);
        public WELVINIAClassNull()
        {
            Add(new WELVINIAMethodNullDefault());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod value;
            if (_Methods.TryGetValue(method, out value))
            {
                return value;
            }
            return null;
        }
    }
    public class WELVINIAClassNumber : XMLSIClass
    {
        public string Name { get { return "number"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }

        /// <summary>
        /// A capacity of 11 equals the eleven methods added below.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(11);
        public WELVINIAClassNumber()
        {
            Add(new WELVINIAMethodNumberAbs());
            Add(new WELVINIAMethodNumberCeiling());
            Add(new WELVINIAMethodNumberDefault());
            Add(new WELVINIAMethodNumberFloor());
            Add(new WELVINIAMethodNumberFormat());
            Add(new WELVINIAMethodNumberInteger());
            Add(new WELVINIAMethodNumberMax());
            Add(new WELVINIAMethodNumberMin());
            Add(new WELVINIAMethodNumberMultiple());
            Add(new WELVINIAMethodNumberRandom());
            Add(new WELVINIAMethodNumberRound());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        /// <summary>
        /// Works the same way as the map lookup: an unknown name yields null.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod value;
            if (_Methods.TryGetValue(method, out value))
            {
                return value;
            }
            return null;
        }
    }
}
