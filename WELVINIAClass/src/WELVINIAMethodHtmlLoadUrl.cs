/*
 * Downloads a page with HtmlAgilityPack's HtmlWeb and returns the root node of the parsed document
 * as an html object. The url argument is passed to HtmlWeb.Load unchanged. Its Return is its
 * Parent, so the result can be used with the other html methods just like a node from loadHtml.
 */
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html LoadUrl Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlLoadUrl : XMLSIMethod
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
                // Typed as the html class, so the downloaded root can be queried with select or
                // selectSingle.
                return _Parent;
            }
        }

        public string Name
        {
            get
            {
                return "loadUrl";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                result[0] = "url";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            HtmlDocument document = new HtmlDocument();

            string url;
            // The url is required. A failed read returns Error before any request is made.
            if (!node.TryGetAttribute(shell, 0, out url))
            {
                return WELVINIAReturn.Error;
            }
            // The request runs synchronously, so the script waits until the page has been fetched
            // and parsed.
            document = new HtmlWeb().Load(url);
            node.SetReturnValue(shell, document.DocumentNode);
            return WELVINIAReturn.Continue;
        }
    }
}
