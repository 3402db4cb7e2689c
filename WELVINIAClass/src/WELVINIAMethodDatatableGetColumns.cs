/*
 * Implements datatable.getColumns, which acts on the object the call is made on rather than on an
 * argument. That object must be a DataTable. The method returns an ArrayList of its column names,
 * in the order of the Columns collection.
 */
using System.Collections;
using WELVINIA;
using System.Data;

namespace WELVINIAClass
{
    // datatable.getColumns ( )
    public class WELVINIAMethodDatatableGetColumns : XMLSIMethod
    {
        private XMLSIClass _Parent;
        private XMLSIClass _Return;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get
            {
                // The "array" class is looked up by name on first access and cached; if GetClass
                // yields null, the lookup simply runs again on the next access.
                if (this._Return == null)
                    this._Return = WELVINIAScript.GetClass("array");
                return this._Return;
            }
        }

        public string Name
        {
            get { return "getColumns"; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;

            // TryGetRef fetches the object left of the dot; a failure there returns Error without
            // setting a value.
            if (!node.TryGetRef(shell, out o))
                return WELVINIAReturn.Error;

            // A wrong type is raised with ThrowRef, so the error points at the reference rather
            // than at an argument position.
            if (!(o is DataTable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            DataTable t = (DataTable)o;
            ArrayList list = new ArrayList();

            // A table with no columns yields an empty list, never null.
            foreach (DataColumn dataColumn in t.Columns)
            {
                list.Add(dataColumn.ColumnName);
            }

            node.SetReturnValue(shell, list);
            return WELVINIAReturn.Continue;
        }
    }
}
