/*
 * Implements the default field method, which builds a WELVINIAField from up to seven optional
 * positional arguments: name, value, type, extend, text, size and default. Each argument is read
 * only if it is present. If any present argument fails to read, the method stops with Error and no
 * field is returned. Type and extend get fallbacks when absent; the other properties stay as the
 * new field left them.
 */
using WELVINIA;

namespace WELVINIAClass
{
    // field ( *name, *value, *type, *extend, *text, *size, *default )
    public class WELVINIAMethodFieldDefault : XMLSIMethod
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
            get { return new string[] { "*name", "*value", "*type", "*extend", "*text", "*size", "*default" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            WELVINIAField field = new WELVINIAField();

            if (node.ContainsAttribute(0))
            {
                string name;
                if (!node.TryGetAttribute(shell, 0, out name))
                    return WELVINIAReturn.Error;
                field.Name = name;
            }
            if (node.ContainsAttribute(1))
            {
                object value;
                // The value is read as object, so whatever type the script supplies is stored on
                // the field unconverted.
                if (!node.TryGetAttribute(shell, 1, out value))
                    return WELVINIAReturn.Error;
                field.Value = value;
            }
            if (node.ContainsAttribute(2))
            {
                string type;
                if (!node.TryGetAttribute(shell, 2, out type))
                    return WELVINIAReturn.Error;
                // With no type argument, the else branch calls SetType("string"), so SetType runs
                // on every field.
                field.SetType(type);
            }
            else
                field.SetType("string");
            if (node.ContainsAttribute(3))
            {
                string extend;
                if (!node.TryGetAttribute(shell, 3, out extend))
                    return WELVINIAReturn.Error;
                // When extend is given, SetExtend handles it and this method adds no DefaultValue
                // flag.
                field.SetExtend(extend);
            }
            else
                field.Extend |= WELVINIAFieldExtend.DefaultValue;
            if (node.ContainsAttribute(4))
            {
                string text;
                if (!node.TryGetAttribute(shell, 4, out text))
                    return WELVINIAReturn.Error;
                field.Text = text;
            }
            if (node.ContainsAttribute(5))
            {
                string size;
                if (!node.TryGetAttribute(shell, 5, out size))
                    return WELVINIAReturn.Error;
                // The size argument is passed to SetSize as a string; turning it into a size is
                // left to the field.
                field.SetSize(size);
            }
            if (node.ContainsAttribute(6))
            {
                string def;
                if (!node.TryGetAttribute(shell, 6, out def))
                    return WELVINIAReturn.Error;
                field.Default = def;
            }

            node.SetReturnValue(shell, field);
            return WELVINIAReturn.Continue;
        }
    }
}
