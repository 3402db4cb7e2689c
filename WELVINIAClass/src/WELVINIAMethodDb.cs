/*
 * Holds a database object together with named fields. The db constructor fills Db, and dataTable
 * passes both Db and the fields to the SQL text formatter.
 */
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodDb
    {
        public WELVINIADatabase.XMLSIDb Db;

        public Dictionary<string, WELVINIAField> Parameters = new Dictionary<string, WELVINIAField>();

        public void SetField(WELVINIAField field)
        {
            // Entries are keyed by field.Name, so a field whose name already exists replaces the
            // earlier one.
            Parameters[field.Name] = field;
        }

        public WELVINIAField GetField(string name)
        {
            WELVINIAField field;
            // A missing name returns null rather than throwing.
            if (Parameters.TryGetValue(name, out field) == true) return field;

            return null;
        }
    }
}
