/*
 * Implements control.run, which takes one argument that must be a Hashtable. It passes that table
 * and the shell to WELVINIAControl.Run and stores the result as the node's value.
 */
using System.Collections;
using WELVINIA;

namespace WELVINIAClass
{
    // control.run ( parameters )
    public class WELVINIAMethodControlRun : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            // The result class is Var because Run's result has no fixed type here.
            get { return WELVINIAScript.Var; }
        }

        public string Name
        {
            get { return "run"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "parameters" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;

            if (!node.TryGetAttribute(shell, 0, out o))
                return WELVINIAReturn.Error;
            // A non-Hashtable argument is reported as a Type error on argument index 0, and the
            // outcome of ThrowError is returned to the caller unchanged.
            if (!(o is Hashtable))
                return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

            // Whatever WELVINIAControl.Run returns becomes the script value unchanged.
            node.SetReturnValue(shell, WELVINIAControl.Run(shell, (Hashtable)o));
            return WELVINIAReturn.Continue;
        }
    }
}
