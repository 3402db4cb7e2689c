/*
 * Sets an attribute on an html node, creating it if absent or replacing its value if present. Both
 * the name and the value are required string arguments, read in that order after the node type
 * check. The change is made directly to the node, so markup read later from this node or its
 * ancestors shows it.
 */
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html SetAttribute Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlSetAttribute : XMLSIMethod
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
            get
            {
                // The result is typed as null because no return value is ever set.
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "setAttribute";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[2];
                result[0] = "name";
                result[1] = "value";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object t;
            if (!node.TryGetRef(shell, out t))
            {
                return WELVINIAReturn.Error;
            }
            // A non-HtmlNode object is reported as a Type error before any argument is read.
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string name;
            // The name comes from argument 0, and it is read before the value.
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            string value;
            // The value comes from argument 1. If either read fails, Error is returned and the
            // node is left unchanged.
            if (!node.TryGetAttribute(shell, 1, out value))
            {
                return WELVINIAReturn.Error;
            }
            ((HtmlNode)t).SetAttributeValue(name, value);
            return WELVINIAReturn.Continue;
        }
    }
}
