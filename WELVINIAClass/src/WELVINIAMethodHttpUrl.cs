/*
 * Provides a script method "url" whose result comes from the shell's environment, not from
 * System.Web. Execute copies the "$url" entry of shell.Environ.Location.Data into the node's
 * return value.
 */
namespace WELVINIAClass
{
    using System;
    using WELVINIA;

    public class WELVINIAMethodHttpUrl : XMLSIMethod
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
                return "url";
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
            // The value goes to SetReturnValue exactly as stored, with no trimming, decoding or
            // query stripping here.
            node.SetReturnValue(shell, shell.Environ.Location.Data["$url"]);
            return WELVINIAReturn.Continue;
        }
    }
}
