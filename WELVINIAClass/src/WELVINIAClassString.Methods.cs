/*
 * Two string methods for the script: isEmpty tests a string argument and returns 1 or 0, and
 * subBetweenOf takes the string the method is called on and returns the text between the last
 * occurrence of one marker and the next occurrence of another after it. Both read arguments
 * through node.TryGetAttribute and return WELVINIAReturn.Error when a read fails.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodStringIsEmpty : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public XMLSIClass Return { get { return WELVINIAScript.Number; } }
        public string Name { get { return "isEmpty"; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }
            // Convert.ToInt32 turns the bool into 1 for a null or empty string and 0 otherwise,
            // matching the declared Number result.
            node.SetReturnValue(shell, Convert.ToInt32(String.IsNullOrEmpty(value)));
            return WELVINIAReturn.Continue;
        }
    }

    public class WELVINIAMethodStringSubBetweenOf : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        /// <summary>
        /// The result is typed as the owning class itself, whatever Parent was set to.
        /// </summary>
        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "subBetweenOf"; } }
        public string[] Parameters { get { return new string[] { "begin", "end" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
            {
                return WELVINIAReturn.Error;
            }

            string str = Convert.ToString(o);
            string begin;
            string end;
            if (!node.TryGetAttribute(shell, 0, out begin))
            {
                return WELVINIAReturn.Error;
            }
            if (!node.TryGetAttribute(shell, 1, out end))
            {
                return WELVINIAReturn.Error;
            }

            // Example: on "a[b]c[d]e" with begin "[" and end "]", LastIndexOf finds 5, b becomes
            // 6, end is found at 7 and the result is "d"; the last begin marker wins, not the
            // first.
            int b = str.LastIndexOf(begin);
            if (b >= 0)
            {
                b += begin.Length;
                int e = str.IndexOf(end, b);
                if (e > 0)
                {
                    node.SetReturnValue(shell, str.Substring(b, e - b));
                    return WELVINIAReturn.Continue;
                }
            }

            // When either marker is missing the return value is set to null rather than an empty
            // string.
            node.SetReturnValue(shell, null);
            return WELVINIAReturn.Continue;
        }
    }
}
