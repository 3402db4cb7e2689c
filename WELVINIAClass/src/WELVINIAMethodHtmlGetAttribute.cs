/*
 * Returns the value of a named attribute on an html node as a string. It checks, in order, that a
 * reference was obtained, that it is an HtmlNode, and that the name argument can be read. Each
 * failure stops the call before the node is touched.
 */
using System;
using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html GetAttribute Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlGetAttribute : XMLSIMethod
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
                return "getAttribute";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[1];
                result[0] = "name";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object t;
            // TryGetRef supplies the object the method runs on. If it fails, Error is returned
            // without raising a typed error.
            if (!node.TryGetRef(shell, out t))
            {
                return WELVINIAReturn.Error;
            }
            // Any object that is not an HtmlNode is reported as a Type error through ThrowRef.
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            // Passing null as the default means a missing attribute gives the script null, not an
            // empty string.
            node.SetReturnValue(shell, ((HtmlNode)t).GetAttributeValue(name, null));
            return WELVINIAReturn.Continue;
        }
    }
}
