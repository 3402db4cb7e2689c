/*
 * Wraps a Hashtable so the script shell can resolve names against it. Get looks a name up as a map
 * key, while GetEntry reads "key" or "value" from EntryData, which the iterating methods set
 * before each pass.
 */
using System.Collections;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMap
    {
        Hashtable _Map;
        public DictionaryEntry EntryData;

        public WELVINIAMethodMap(Hashtable map)
        {
            _Map = map;
        }

        public object Get(string key)
        {
            return _Map[key];
        }

        public object GetEntry(string key)
        {
            switch (key)
            {
                case "value":
                    return EntryData.Value;

                case "key":
                    return EntryData.Key;
            }

            return null;
        }
    }
}
