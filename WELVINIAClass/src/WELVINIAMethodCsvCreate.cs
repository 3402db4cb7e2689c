/*
 * Script method named create that takes one text argument and passes it to Create on the target
 * object, which must be a WELVINIACsv. It resolves the target reference, checks its type, reads
 * the argument, then calls Create and continues. Its declared result is the owning class, and no
 * return value is set on the node.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvCreate : XMLSIMethod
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
            get { return "create"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "text" }; }
        }



        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object parent;
            // TryGetRef yields the object the method was called on; on failure the Error result is
            // passed straight back to the shell.
            if(!node.TryGetRef(shell, out parent))
            {
                return WELVINIAReturn.Error;
            }

            if (!(parent is WELVINIACsv))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string text;
            if (!node.TryGetAttribute(shell, 0, out text))
            {
                return WELVINIAReturn.Error;
            }


            WELVINIACsv csv = parent as WELVINIACsv;
            csv.Create(text);

            return WELVINIAReturn.Continue;
        }
    }
}
