/*
 * Plain data holders: a named group owns a list of values, and each value carries its text, a
 * format type, an arbitrary tag and a position.
 */
using System;
using System.Collections.Generic;

namespace WELVINIA
{
    public class WELVINIAFormatGroup
    {
        public List<WELVINIAFormatValue> Value;
        public string Name;
    }

    public class WELVINIAFormatValue
    {
        public string Value;
        public WELVINIAFormatType Type;
        public object Tag;
        public int Position;
    }
}
