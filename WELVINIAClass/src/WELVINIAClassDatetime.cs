/*
 * Groups twenty date and time operations under one script class. The constructor creates each
 * operation once and registers it through Add, which links it back to this class and indexes it by
 * its Name. The table is then read through Methods or queried by name with GetMethod. The order of
 * the Add calls has no effect on lookup.
 */
using System;
using System.Collections.Generic;

namespace WELVINIAClass
{
    public class WELVINIAClassDatetime : WELVINIA.XMLSIClass
    {
        public string Name { get { return "datetime"; } }
        public WELVINIA.WELVINIAClassType Type { get { return WELVINIA.WELVINIAClassType.Method; } }
        public Dictionary<string, WELVINIA.XMLSIMethod> Methods { get { return _Methods; } }
        /// <summary>
        /// Capacity 20 matches the twenty registrations in the constructor, so filling the table
        /// needs no resize.
        /// </summary>
        private Dictionary<string, WELVINIA.XMLSIMethod> _Methods = new Dictionary<string, WELVINIA.XMLSIMethod>(20);

        public WELVINIAClassDatetime()
        {
            Add(new WELVINIAMethodDatetimeAddHours());
            Add(new WELVINIAMethodDatetimeAddMilliseconds());
            Add(new WELVINIAMethodDatetimeAddMinutes());
            Add(new WELVINIAMethodDatetimeAddMonths());
            Add(new WELVINIAMethodDatetimeCompare());
            Add(new WELVINIAMethodDatetimeDay());
            Add(new WELVINIAMethodDatetimeDayOfWeek());
            Add(new WELVINIAMethodDatetimeDayOfYear());
            Add(new WELVINIAMethodDatetimeDefault());
            Add(new WELVINIAMethodDatetimeFormat());
            Add(new WELVINIAMethodDatetimeHour());
            Add(new WELVINIAMethodDatetimeMillisecond());
            Add(new WELVINIAMethodDatetimeMinute());
            Add(new WELVINIAMethodDatetimeMonth());
            Add(new WELVINIAMethodDatetimeNow());
            Add(new WELVINIAMethodDatetimeSecond());
            Add(new WELVINIAMethodDatetimeTicks());
            Add(new WELVINIAMethodDatetimeToday());
            Add(new WELVINIAMethodDatetimeToString());
            Add(new WELVINIAMethodDatetimeYear());
        }

        private void Add(WELVINIA.XMLSIMethod method)
        {
            // Linking the parent first means any entry found later already knows its owning class;
            // a second method with the same Name makes Dictionary.Add throw ArgumentException and
            // construction fails.
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        public WELVINIA.XMLSIMethod GetMethod(string method)
        {
            WELVINIA.XMLSIMethod m;
            // Lookup is exact and case-sensitive, so "Now" and "now" are different keys; a miss
            // returns null for the caller to handle, while a null name throws
            // ArgumentNullException.
            if (_Methods.TryGetValue(method, out m)) return m;
            return null;
        }
    }
}
