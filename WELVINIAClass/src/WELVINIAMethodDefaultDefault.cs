using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// Same shape as WELVINIAMethodCaseDefault: empty name, script null as result, no action when
    /// executed.
    /// </summary>
    public class WELVINIAMethodDefaultDefault : XMLSIMethod
    {

        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            // Null, not an empty array; check before iterating.
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            return WELVINIAReturn.Continue;
        }
    }
}
