/*
 * Implements the script method "relative", which resolves a relative URL against a base URL
 * through WELVINIAHelper.ConvertRelativeUrl and stores the result as the node's return value.
 * Attributes are read by position: 0 and 1 are required strings, and 2 is an optional integer
 * flag. A failed read returns Error; otherwise execution continues.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodWebRelative : XMLSIMethod
    {
        private XMLSIClass _Parent = null;

        public XMLSIClass Parent
        {
            set { _Parent = value; }
            get { return _Parent; }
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
                return "relative";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] arrParams = new string[3];
                arrParams[0] = "urlBase";
                arrParams[1] = "urlRelative";
                arrParams[2] = "root";
                return arrParams;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string baseUrl;
            if (!node.TryGetAttribute(shell, 0, out baseUrl))
                return WELVINIAReturn.Error;

            string relUrl;
            if (!node.TryGetAttribute(shell, 1, out relUrl))
                return WELVINIAReturn.Error;

            // Stays 0 when the third attribute is absent, which selects the plain conversion.
            int addRoot = 0;
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out addRoot))
                    return WELVINIAReturn.Error;
            }

            // Only the exact value 1 adds the tilde prefix; any other number, such as 2 or -1,
            // takes the else branch.
            if (addRoot == 1)
            {
                string url = WELVINIAHelper.ConvertRelativeUrl(baseUrl, relUrl);
                // The tilde is prepended only when missing, so a result of "/a/b.aspx" becomes
                // "~/a/b.aspx" while "~/a/b.aspx" stays unchanged.
                if (!url.StartsWith("~"))
                {
                    url = "~" + url;
                }
                node.SetReturnValue(shell, url);
            }
            else
            {
                node.SetReturnValue(shell, WELVINIAHelper.ConvertRelativeUrl(baseUrl, relUrl));
            }
            return WELVINIAReturn.Continue;
        }
    }
}
