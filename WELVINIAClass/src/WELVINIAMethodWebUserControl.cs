/*
 * Implements the script method "userControl", which renders an ASP.NET user control to a string
 * and stores it as the node's return value. The control is loaded from a path resolved by the
 * environment, optionally given a Hashtable of parameters, placed on a fresh Page, and executed
 * through the current request's server utility into a StringWriter.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodWebUserControl : XMLSIMethod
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
                return "userControl";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] arrParams = new string[2];
                arrParams[0] = "path";
                arrParams[1] = "parameters";
                return arrParams;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;

            // The new Page only hosts LoadControl and the Server.Execute call below.
            Page page = new Page();
            Control control = page.LoadControl(shell.Environ.GetCurrentWebPath(path));

            Hashtable parameter = null;
            if (node.ContainsAttribute(1))
            {
                object tmp;
                if (!node.TryGetAttribute(shell, 1, out tmp))
                    return WELVINIAReturn.Error;

                // Anything other than a Hashtable is a type error on attribute 1; when it is one,
                // the loaded control must be a WELVINIAUserControl for the cast below.
                if (!(tmp is Hashtable))
                    return shell.ThrowError(node, WELVINIAErrorType.Type, 1);
                else
                    parameter = tmp as Hashtable;
                ((WELVINIAUserControl)control).Parameter = parameter;
            }


            page.Controls.Add(control);
            StringWriter output = new StringWriter();
            // Needs a live HttpContext, so this works only while a web request is handled; false
            // means current form and query values are not preserved for the executed page.
            HttpContext.Current.Server.Execute(page, output, false);
            string s = output.ToString();

            node.SetReturnValue(shell, s);

            return WELVINIAReturn.Continue;
        }
    }
}
