/*
 * Script method load that reads a file into a WELVINIACsv and returns whatever csv.Load gives
 * back, with the script number class as its declared result. It takes a file name, an optional
 * encoding name and an optional integer flag. Any exception from Load becomes an IO error carrying
 * the exception message.
 */
using System;
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvLoad : XMLSIMethod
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
            get { return WELVINIAScript.Number; }
        }

        public string Name
        {
            get { return "load"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "fileName", "*encode" }; }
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

            string fileName;
            if(!node.TryGetAttribute(shell, 0, out fileName))
            {
                return WELVINIAReturn.Error;
            }

            int total = 0;
            // A third attribute is read only when present; its int goes through Convert.ToBoolean,
            // so 0 means false and any other number true.
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out total))
                {
                    return WELVINIAReturn.Error;
                }
            }

            // Stays null when no encoding is given; otherwise the name, for example "utf-8", is
            // resolved with Encoding.GetEncoding.
            Encoding encode = null;
            if (node.ContainsAttribute(1))
            {
                string type;
                if (!node.TryGetAttribute(shell, 1, out type))
                {
                    return WELVINIAReturn.Error;
                }
                encode = Encoding.GetEncoding(type);
            }

            try
            {
                WELVINIACsv csv = parent as WELVINIACsv;
                node.SetReturnValue(shell, csv.Load(fileName, encode, Convert.ToBoolean(total)));
            }
            catch(Exception e)
            {
                return shell.ThrowError(node, WELVINIAErrorType.IO, e.Message);
            }

            return WELVINIAReturn.Continue;
        }
    }
}
