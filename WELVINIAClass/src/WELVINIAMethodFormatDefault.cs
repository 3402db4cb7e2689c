/*
 * Implements the default format method, which creates a WELVINIATextFormat and returns it. The
 * format is built from a string argument when one is given, or with the parameterless constructor
 * otherwise.
 */
using WELVINIA;

namespace WELVINIAClass
{
    // format ( value )
    // format value
    public class WELVINIAMethodFormatDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return this._Parent; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            WELVINIATextFormat format;

            // Presence is checked before reading, so a missing argument yields a default format,
            // while an argument that fails to read yields Error.
            if (node.ContainsAttribute(0))
            {
                string value;
                if (!node.TryGetAttribute(shell, 0, out value))
                    return WELVINIAReturn.Error;
                // The argument is read as a string before it reaches the constructor, whatever
                // type the script passed.
                format = new WELVINIATextFormat(value);
            }
            else
                format = new WELVINIATextFormat();

            node.SetReturnValue(shell, format);
            return WELVINIAReturn.Continue;
        }
    }
}
