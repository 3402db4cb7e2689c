/*
 * Implements the script method "wait": it reads one integer attribute and blocks the calling
 * thread for that long before the script continues.
 */
using System;
using System.Threading;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodShellWait : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public string Name { get { return "wait"; } }

        public XMLSIClass Parent 
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Null; } }

        public string[] Parameters { get { return new string[] { "wait" }; } }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Int32 seconds = 0;
            if (node.TryGetAttribute(shell, 0, out seconds))
            {

                // Thread.Sleep counts milliseconds, so an attribute value of 1500 pauses for 1.5
                // seconds.
                Thread.Sleep(seconds);
                

            }
            else
            {
                return WELVINIAReturn.Error;
            }
            
            return WELVINIAReturn.Continue;
        }
    }
}
