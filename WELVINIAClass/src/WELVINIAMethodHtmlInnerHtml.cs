/*
 * Reads or replaces an html node's inner markup, depending on whether an argument is given. With
 * no argument it returns InnerHtml as a string. With an html argument it assigns InnerHtml, which
 * reparses the node's children, and sets no return value.
 */
using System;
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //------------------- InnerHtml Method ------------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlInnerHtml : XMLSIMethod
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
                return "innerHtml";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                // The star is part of the listed name. Execute checks for the argument with
                // ContainsAttribute instead of requiring it.
                result[0] = "*html";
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
            // Whether argument 0 is present picks the mode: present means write, absent means
            // read.
            if (node.ContainsAttribute(0))
            {
                string html;
                // An argument that is present but cannot be read returns Error and leaves the node
                // unchanged.
                if (!node.TryGetAttribute(shell, 0, out html))
                {
                    return WELVINIAReturn.Error;
                }
                ((HtmlNode)t).InnerHtml = html;
            }
            else
            {
                node.SetReturnValue(shell, ((HtmlNode)t).InnerHtml);
            }
            return WELVINIAReturn.Continue;
        }
    }
}
