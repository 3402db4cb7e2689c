/*
 * Script method getValue that reads one cell from a WELVINIACsv using two integer arguments, index
 * then column, and returns it. Its declared result class is the script string class. Each failed
 * step returns early, so GetValue is reached only with a WELVINIACsv target and both integers
 * read.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvGetValue : XMLSIMethod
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
            get { return WELVINIAScript.String; }
        }

        public string Name
        {
            get { return "getValue"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "index", "column" }; }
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

            int index;
            if (!node.TryGetAttribute(shell, 0, out index))
            {
                return WELVINIAReturn.Error;
            }

            int col;
            // The second argument is the column; it must convert to int or the method stops with
            // Error.
            if(!node.TryGetAttribute(shell, 1, out col))
            {
                return WELVINIAReturn.Error;
            }

            WELVINIACsv csv = parent as WELVINIACsv;
            node.SetReturnValue(shell, csv.GetValue(index, col));

            return WELVINIAReturn.Continue;
        }
    }
}
