/*
 * Describes a script method named "hostAddress" with no parameter list and a declared String
 * result. Execute reports Continue to the shell.
 */
namespace WELVINIAClass
{
    using System;
    using System.Web;
    using WELVINIA;

    public class WELVINIAMethodHttpHostAddress : XMLSIMethod
    {
        /// <summary>
        /// Holds the owning class passed in through the Parent setter; nothing else in this class
        /// uses it.
        /// </summary>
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
                return "hostAddress";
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
            return WELVINIAReturn.Continue;
        }
    }
}
