/*
 * Registers the script class "timespan" and its eight methods, one per constructor call, so the
 * dictionary's initial capacity of eight holds them all without growing. Each method is keyed by
 * its own Name and given this class as Parent. Callers resolve methods through GetMethod, which
 * returns null for an unregistered name.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAClassTimespan: XMLSIClass
    {
        public string Name { get { return "timespan"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(8);

        public WELVINIAClassTimespan()
        {
            Add(new WELVINIAMethodTimespanAdd());
            Add(new WELVINIAMethodTimespanDefault());
            Add(new WELVINIAMethodTimespanTotalDays());
            Add(new WELVINIAMethodTimespanTotalHours());
            Add(new WELVINIAMethodTimespanTotalMilliseconds());
            Add(new WELVINIAMethodTimespanTotalMinutes());
            Add(new WELVINIAMethodTimespanTotalSeconds());
            Add(new WELVINIAMethodTimespanTotalTicks());
        }
        /// <summary>
        /// Dictionary.Add throws if two of the registered methods report the same Name, so every
        /// Name must be distinct.
        /// </summary>
        private void Add(XMLSIMethod method){
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }
        public XMLSIMethod GetMethod(string method){
            XMLSIMethod m;
            if(_Methods.TryGetValue(method, out m))
                return m;
            return null;
        }
    }
}
