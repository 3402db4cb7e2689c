/*
 * Script method setFields that passes one string argument to SetFields on a WELVINIACsv target and
 * then continues. It resolves the target with TryGetRef, rejects non-WELVINIACsv objects with a
 * Type error, and returns Error as soon as the argument cannot be read. Its declared result is the
 * owning class, and no return value is set.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvSetFields : XMLSIMethod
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
            get { return _Parent; }
        }

        public string Name
        {
            get { return "setFields"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "fields" }; }
        }



        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object parent;
            if(!node.TryGetRef(shell, out parent))
            {
                return WELVINIAReturn.Error;
            }

            if (!(parent is WELVINIACsv))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string fields;
            if(!node.TryGetAttribute(shell, 0, out fields))
            {
                return WELVINIAReturn.Error;
            }

            WELVINIACsv csv = parent as WELVINIACsv;
            csv.SetFields(fields);

            return WELVINIAReturn.Continue;
        }
    }
}
