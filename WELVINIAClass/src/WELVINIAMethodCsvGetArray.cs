/*
 * Script method getArray that asks a WELVINIACsv for the array at an integer index and hands it
 * back to the script. After the target and its type are checked, the index argument is read and
 * csv.GetArray's result becomes the node's return value.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvGetArray : XMLSIMethod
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

        private XMLSIClass _Return;
        public XMLSIClass Return
        {
            // The script class named array is looked up on first access and cached in _Return, so
            // later reads skip WELVINIAScript.GetClass.
            get 
            {
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("array");
                }
                return _Return; 
            }
        }

        public string Name
        {
            get { return "getArray"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "index" }; }
        }



        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object parent;
            if (!node.TryGetRef(shell, out parent))
            {
                return WELVINIAReturn.Error;
            }

            if (!(parent is WELVINIACsv))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            int index;
            // The index must convert to int; otherwise the method stops with Error before GetArray
            // is reached.
            if (!node.TryGetAttribute(shell, 0, out index))
            {
                return WELVINIAReturn.Error;
            }


            WELVINIACsv csv = parent as WELVINIACsv;
            node.SetReturnValue(shell, csv.GetArray(index));

            return WELVINIAReturn.Continue;
        }
    }
}
