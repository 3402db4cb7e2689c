/*
 * Script method "setRow" with one parameter, "values": after checking that the call target is a
 * query object, it reads argument 0, requires a Hashtable and hands it to the query's SetRow,
 * declaring the script Null class as its return type.
 */
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAMethodQuerySetRow : XMLSIMethod
    {
        #region XMLSIMethod 成员
        private WELVINIA.XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }


        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public string Name
        {
            get { return "setRow"; }
        }

        public string[] Parameters
        {
            get { return new string[]{"values"}; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object value;
            if (!node.TryGetRef(shell, out value))
            {
                return WELVINIAReturn.Error;
            }

            if (!(value is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIA.WELVINIAErrorType.Type);
            }
            WELVINIAMethodQuery method = value as WELVINIAMethodQuery;
            object dictValue;
            // If argument 0 cannot be evaluated, Execute returns Error without touching the query.
            if (!node.TryGetAttribute(shell, 0, out dictValue))
            {
                return WELVINIAReturn.Error;
            }
            if (!(dictValue is System.Collections.Hashtable))
            {
                // A non-Hashtable argument raises a type error against argument index 0 and leaves
                // the row unchanged.
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
            }
            method.SetRow(dictValue as System.Collections.Hashtable);
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
