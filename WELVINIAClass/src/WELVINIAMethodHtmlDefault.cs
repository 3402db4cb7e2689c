/*
 * Turns a markup string into one HtmlAgilityPack node and returns it as an html object. It is the
 * html class's entry under the empty name, so it is what the class finds when no method name is
 * given. Its Return is its Parent, so the new node can take further html calls.
 */
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html Default Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlDefault : XMLSIMethod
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
                // The result is typed as the owning html class, so calls such as select or
                // getAttribute can run on it.
                return _Parent;
            }
        }

        public string Name
        {
            get
            {
                return "";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                result[0] = "html";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string html;
            // The markup is required. A failed read returns Error before any parsing.
            if (!node.TryGetAttribute(shell, 0, out html))
            {
                return WELVINIAReturn.Error;
            }
            // HtmlNode.CreateNode builds a node from the given markup.
            HtmlNode nNoder = HtmlNode.CreateNode(html);
            node.SetReturnValue(shell, nNoder);
            return WELVINIAReturn.Continue;
        }
    }
}
