/*
 * Runs an XPath query from an html node and returns only the first match as an html object. The
 * object must be an HtmlNode and the xpath argument must be readable. Otherwise the call stops
 * with Type or Error. Its Return is its Parent, so the matched node can take further html calls.
 */
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html SelectSingle Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlSelectSingle : XMLSIMethod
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
                // Typed as the owning html class, so a match can be chained into getAttribute,
                // innerText and similar calls.
                return _Parent;
            }
        }

        public string Name
        {
            get
            {
                return "selectSingle";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                // Unlike select, this method lists its XPath parameter by name.
                result[0] = "xpath";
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
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string xpath;
            // A failed read of the XPath returns Error before any query runs.
            if (!node.TryGetAttribute(shell, 0, out xpath))
            {
                return WELVINIAReturn.Error;
            }
            // SelectSingleNode gives null when no node matches, so the script gets null instead of
            // an error.
            node.SetReturnValue(shell, ((HtmlNode)t).SelectSingleNode(xpath));
            return WELVINIAReturn.Continue;
        }
    }
}
