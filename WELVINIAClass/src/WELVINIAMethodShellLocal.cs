/*
 * Returns the script's root folder as an absolute URI string. It joins the application's base
 * directory with the shell environment's ROOT location and parses the result as a Uri. The
 * returned form can be passed to methods that take a path through new Uri(path).LocalPath, such as
 * toBase64.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //------------------ Shell Local Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodShellLocal : XMLSIMethod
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
                return "local";
            }
        }

        public string[] Parameters
        {
            get
            {
                // No parameters: the result depends only on the running application and the
                // shell's environment.
                return null;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            node.SetReturnValue(shell, (new Uri(AppDomain.CurrentDomain.BaseDirectory
                + shell.Environ.Location.ROOT)).ToString());
            return WELVINIAReturn.Continue;
        }
    }
}
