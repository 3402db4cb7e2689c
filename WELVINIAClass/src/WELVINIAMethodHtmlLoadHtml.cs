/*
 * Parses a markup string into a new HtmlAgilityPack document and returns its root node as an html
 * object. Every call builds a separate document, so nodes from two calls do not share a tree. Its
 * Return is its Parent, so the root can go straight into select, selectSingle and the other html
 * methods.
 */
using System;
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html LoadHtml Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlLoadHtml : XMLSIMethod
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
                return _Parent;
            }
        }

        public string Name
        {
            get
            {
                return "loadHtml";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                result[0] = "value";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // A new HtmlDocument is made on every call. Nothing is kept between calls.
            HtmlDocument document = new HtmlDocument();

            string html;
            // A failed argument read returns Error before the markup is parsed.
            if (!node.TryGetAttribute(shell, 0, out html))
            {
                return WELVINIAReturn.Error;
            }
            try
            {
                document.LoadHtml(html);
                // DocumentNode is the root of the whole parsed document, not its first element, so
                // XPath queries on it can start from the top.
                node.SetReturnValue(shell, document.DocumentNode);
            }
            catch (Exception ex)
            {
                // Any exception from parsing or from setting the result is reported as a Range
                // error that carries the exception's message.
                return shell.ThrowError(node, WELVINIAErrorType.Range, ex.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }
}
