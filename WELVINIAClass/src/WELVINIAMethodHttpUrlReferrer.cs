/*
 * Exposes a script method "urlReferrer" that returns the referring address of the current ASP.NET
 * request as a string. It reads HttpContext.Current, so it needs an active request.
 */
namespace WELVINIAClass
{
    using System;
    using System.Web;
    using WELVINIA;

    public class WELVINIAMethodHttpUrlReferrer : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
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
                return "urlReferrer";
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
            // UrlReferrer is null when the request carried no Referer header.
            if (HttpContext.Current.Request.UrlReferrer != null)
            {
                // Uri.ToString gives the canonical, unescaped form of the address.
                node.SetReturnValue(shell, HttpContext.Current.Request.UrlReferrer.ToString());
            }
            else
            {
                // A missing referrer yields a null return value, unlike query, which falls back to
                // an empty string.
                node.SetReturnValue(shell, null);
            }
            return WELVINIAReturn.Continue;
        }
    }
}
