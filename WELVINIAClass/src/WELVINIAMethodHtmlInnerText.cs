/*
 * Returns the visible text of an html node with each line trimmed and blank lines dropped. Execute
 * checks that the object it runs on is an HtmlNode, then passes its InnerText through Trim and
 * returns the result as a string.
 */
using System;
using System.Linq;
using System.Text;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //------------------- InnerText Method ------------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlInnerText : XMLSIMethod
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
                return "innerText";
            }
        }

        public string[] Parameters
        {
            get
            {
                // No parameters are listed because the text is read from the node alone.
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
            // The text is rebuilt by Trim rather than returned raw, so indentation and empty lines
            // from the markup do not reach the script.
            node.SetReturnValue(shell, Trim(((HtmlNode)t).InnerText));
            return WELVINIAReturn.Continue;
        }

        /// <summary>
        /// Splits on both '\n' and '\r', so "\r\n" yields an empty piece between the two
        /// characters, and blank pieces are skipped. Every kept line is trimmed and followed by
        /// "\r\n", including the last. For example, "  a \r\n\r\n b\n" becomes "a\r\nb\r\n", and
        /// text with only whitespace becomes "".
        /// </summary>
        private string Trim(string text)
        {
            string[] source = text.Split(new char[]{'\n','\r'});
            StringBuilder buffer = new StringBuilder();
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i].Trim() != "")
                {
                    buffer.Append(source[i].Trim());
                    buffer.Append("\r\n");
                }
            }
            return buffer.ToString();
        }
    }
}
