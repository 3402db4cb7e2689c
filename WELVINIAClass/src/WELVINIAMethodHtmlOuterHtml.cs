/*
 * Returns an html node's outer markup as a string. The outer markup includes the node's own start
 * and end tags as well as its children. It checks that the object it runs on is an HtmlNode and
 * reports anything else as a Type error.
 */
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html OuterHtml Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlOuterHtml : XMLSIMethod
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
                return WELVINIAScript.String;
            }
        }

        public string Name
        {
            get
            {
                return "outerHtml";
            }
        }

        public string[] Parameters
        {
            get
            {
                // No parameters: the result depends only on the node.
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
            // Any other object type is reported through ThrowRef as a Type error before OuterHtml
            // is read.
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            // For a document root from loadHtml or loadUrl, this is the markup of the whole
            // document.
            node.SetReturnValue(shell, ((HtmlNode)t).OuterHtml);
            return WELVINIAReturn.Continue;
        }
    }
}
