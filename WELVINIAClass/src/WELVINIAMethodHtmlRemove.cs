/*
 * Detaches an html node from the tree it belongs to. It checks that the object it runs on is an
 * HtmlNode, calls HtmlNode.Remove, and sets no return value, so the script result is typed as
 * null.
 */
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //-------------------- Html Remove Method ------------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlRemove : XMLSIMethod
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
                // The result is typed as null because Execute never sets a return value.
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "remove";
            }
        }

        public string[] Parameters
        {
            get
            {
                return null;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object t;
            if (!node.TryGetRef(shell, out t))
            {
                return WELVINIAReturn.Error;
            }
            // Anything other than an HtmlNode is reported as a Type error, and nothing is removed.
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            ((HtmlNode)t).Remove();
            return WELVINIAReturn.Continue;
        }
    }
}
