/*
 * Unnamed script method that builds a new WELVINIACsv from up to four arguments and stores it as
 * the node's return value. Only the first argument is required; the other three are read when the
 * node contains them and otherwise keep their defaults of comma, 0 and 0.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodCsvDefault : XMLSIMethod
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
            get { return ""; }
        }

        public string[] Parameters
        {
            // Names beginning with an asterisk are the optional ones, matching the
            // ContainsAttribute checks in Execute.
            get { return new string[] { "field", "*split", "*start", "*length" }; }
        }





        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            int fieldFirst;
            // Read as an int and turned into a bool with Convert.ToBoolean, so 0 gives false and
            // any other value, such as 1 or -1, gives true.
            if (!node.TryGetAttribute(shell, 0, out fieldFirst))
            {
                return WELVINIAReturn.Error;
            }

            char split = ',';
            if (node.ContainsAttribute(1))
            {
                string s;
                if (!node.TryGetAttribute(shell, 1, out s))
                {
                    return WELVINIAReturn.Error;
                }
                // Only the first character of the separator is used, so ";" and ";x" both give
                // ';'. An empty string keeps the comma.
                if (!string.IsNullOrEmpty(s))
                {
                    split = s[0];
                }
            }

            int startIndex = 0;
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out startIndex))
                {
                    return WELVINIAReturn.Error;
                }
            }

            int length = 0;
            if (node.ContainsAttribute(3))
            {
                if (!node.TryGetAttribute(shell, 3, out length))
                {
                    return WELVINIAReturn.Error;
                }
            }

            WELVINIACsv csv = new WELVINIACsv(Convert.ToBoolean(fieldFirst), split, startIndex, length);
            node.SetReturnValue(shell, csv);

            return WELVINIAReturn.Continue;
        }
    }
}
