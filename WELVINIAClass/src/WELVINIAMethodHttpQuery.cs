/*
 * Exposes a script method "query" that returns the current ASP.NET request's query string without
 * its leading question mark. It reads HttpContext.Current, so it needs an active request.
 */
namespace WELVINIAClass
{
    using System;
    using System.Web;
    using WELVINIA;

    public class WELVINIAMethodHttpQuery : XMLSIMethod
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
                return "query";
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
            // Uri.Query keeps the "?" prefix, so a length of 1 means a bare "?" with nothing after
            // it, and that case gives the same empty string as having no query at all.
            if ((HttpContext.Current.Request.Url.Query != null) && (HttpContext.Current.Request.Url.Query.Length > 1))
            {
                // For example, "?a=1&b=2" becomes "a=1&b=2".
                node.SetReturnValue(shell, HttpContext.Current.Request.Url.Query.Substring(1));
            }
            else
            {
                node.SetReturnValue(shell, "");
            }
            return WELVINIAReturn.Continue;
        }
    }
}
