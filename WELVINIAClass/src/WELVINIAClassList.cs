/*
 * Builds the "list" class by registering its list operations, such as add, get, foreach and the
 * JSON conversions, in a name-keyed table. Each method's Parent is set to this class on
 * registration, and lookups go through GetMethod by exact name.
 */
using System.Collections.Generic;
using WELVINIA;

// List class definition
namespace WELVINIAClass
{
    public class WELVINIAClassList : XMLSIClass
    {
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(12);

        public WELVINIAClassList()
        {
            Add(new WELVINIAMethodListAdd());
            Add(new WELVINIAMethodListClear());
            Add(new WELVINIAMethodListCount());
            Add(new WELVINIAMethodListDefault());
            Add(new WELVINIAMethodListForeach());
            Add(new WELVINIAMethodListFormat());
            Add(new WELVINIAMethodListGet());
            Add(new WELVINIAMethodListGetValue());
            Add(new WELVINIAMethodListLoadJson());
            Add(new WELVINIAMethodListRemove());
            Add(new WELVINIAMethodListSet());
            Add(new WELVINIAMethodListToJson());
            Add(new WELVINIAMethodListMerge());
        }

        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // Dictionary.Add throws ArgumentException when two methods report the same Name, so
            // each Name must be unique; Parent is assigned first, so even a rejected duplicate is
            // left pointing at this class.
            _Methods.Add(method.Name, method);
        }

        public string Name { get { return "list"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods => _Methods;

        public XMLSIMethod GetMethod(string method)
        {
            // Only exact, case-sensitive matches are found; any other name returns null rather
            // than throwing.
            if (_Methods.TryGetValue(method, out XMLSIMethod rt_method))
                return rt_method;

            return null;
        }
    }
}
