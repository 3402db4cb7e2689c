/*
 * Exposes one position of a NameValueCollection to scripts. Index picks the entry, and GetEntry
 * answers "value", "key" and "index" for that position, giving null for any other name.
 */
using System;
using System.Collections.Specialized;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodList
    {
        NameValueCollection _List;
        public int Index;

        public WELVINIAMethodList(NameValueCollection list)
        {
            _List = list;
        }

        public object GetEntry(string key)
        {
            switch (key)
            {
                case "value":
                    return _List.Get(Index);

                case "key":
                    return _List.GetKey(Index);

                case "index":
                    return Index;
            }

            return null;
        }
    }
}
