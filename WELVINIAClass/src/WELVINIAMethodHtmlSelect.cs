/*
 * Runs an XPath query from an html node and returns every matching node as a script array. The
 * result list is filled with the HtmlNode objects in the order the query returned them. An empty
 * list is returned when nothing matches. The array class used as the Return type is looked up by
 * name and kept after the first use.
 */
using System.Collections;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //-------------- Html Select Method ------------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlSelect : XMLSIMethod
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

        private XMLSIClass _Return;
        public XMLSIClass Return
        {
            get
            {
                // The lookup of "array" happens only on first access, and the result is cached in
                // _Return for later calls.
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("array");
                }
                return _Return;
            }
        }

        public string Name
        {
            get
            {
                return "select";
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
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string xpath;
            // The XPath is read as argument 0.
            if (!node.TryGetAttribute(shell, 0, out xpath))
            {
                return WELVINIAReturn.Error;
            }
            // Relative paths are resolved against this node, so the same expression can give
            // different matches on different nodes.
            HtmlNodeCollection k = ((HtmlNode)t).SelectNodes(xpath);
            ArrayList result = new ArrayList();
            // SelectNodes may give null when nothing matches. Checking for null here turns that
            // case into an empty list instead of a null result.
            if (k != null)
            {
                for (int i = 0; i < k.Count; i++)
                {
                    // The items are the live HtmlNode objects, not copies, so changing one through
                    // setAttribute or innerHtml changes the tree it came from.
                    result.Add(k[i]);
                }
            }
            node.SetReturnValue(shell, result);
            return WELVINIAReturn.Continue;
        }
    }
}
