/*
 * Implements the script method addMap, the Hashtable counterpart of addArray, which adds one map
 * to a WELVINIACsv receiver. Execute takes the same steps in the same order: it resolves the
 * receiver, checks its type, reads the single data argument and calls the csv's Add. Any failure
 * returns an error result, and success returns Continue.
 */
using System.Collections;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvAddMap : XMLSIMethod
    {
        private XMLSIClass _Parent;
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
            get { return "addMap"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "data" }; }
        }



        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object parent;
            // When resolving the receiver fails, Error is returned as-is and no new error is
            // thrown here.
            if(!node.TryGetRef(shell, out parent))
            {
                return WELVINIAReturn.Error;
            }

            if (!(parent is WELVINIACsv))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            object value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }

            WELVINIACsv csv = parent as WELVINIACsv;
            // Any value that is not a Hashtable, an ArrayList included, is rejected with a type
            // error on argument 0.
            if (value is Hashtable)
            {
                Hashtable values = value as Hashtable;
                csv.Add(values);
            }
            else
            {
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
            }

            return WELVINIAReturn.Continue;
        }
    }
}
