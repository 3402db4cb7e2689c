/*
 * Implements http.redirect. It resolves the path argument through the environment's redirect
 * mapping and writes a "#go:" marker plus that path into the location buffer.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    // http.redirect ( path )
    public class WELVINIAMethodHttpRedirect : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public string Name
        {
            get { return "redirect"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "path" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path;

            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;

            // The appended text is "#go:" followed directly by whatever GetRedirectPath returns
            // for the argument, with no separator.
            shell.Environ.Location.Buffer.Append("#go:" + shell.Environ.GetRedirectPath(path));
            // Return is given instead of Continue, so the shell gets a return signal right after
            // the marker is written, and no value is set on the node.
            return WELVINIAReturn.Return;
        }
    }
}
