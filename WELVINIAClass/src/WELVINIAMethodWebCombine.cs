/*
 * Resolves a relative URL against a base URL and returns the absolute result as a string. Both
 * arguments are required. The base must parse as an absolute Uri, and the relative part is
 * resolved by the standard Uri(Uri, string) constructor.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //---------------- Web combine Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodWebCombine : XMLSIMethod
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
                return "combine";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[2];
                // Argument 0 is the base, and argument 1 is the part resolved against it.
                result[0] = "urlBase";
                result[1] = "urlRelative";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string b;
            // A failed read of either argument returns Error before any Uri is built.
            if (!node.TryGetAttribute(shell, 0, out b))
            {
                return WELVINIAReturn.Error;
            }
            string r;
            if (!node.TryGetAttribute(shell, 1, out r))
            {
                return WELVINIAReturn.Error;
            }
            
            // Relative references follow RFC 3986 resolution. For example, base ".../a/b.html"
            // with "../c.png" gives ".../c.png". An absolute second argument replaces the base
            // entirely. A base that is not an absolute URI throws UriFormatException, which this
            // method does not catch.
            node.SetReturnValue(shell, new Uri(
                new Uri(b)
                , r).ToString());
            return WELVINIAReturn.Continue;
        }
    }
}
