/*
 * Script method "getRow": called on a query object, it returns that query's current row through
 * GetRow, and its declared return type is the script class "map". Execute resolves the call target
 * first; a failed resolution returns Error, and a target of any other type raises a type error
 * through ThrowRef.
 */
using WELVINIADatabase;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAMethodQueryGetRow : XMLSIMethod
    {
        #region XMLSIMethod 成员
        private WELVINIA.XMLSIClass _Parent;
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

        private XMLSIClass _Return = null;
        public XMLSIClass Return
        {
            get
            {
                // Looked up on first access and cached in _Return, so later reads skip the lookup.
                if (_Return == null)
                {
                    _Return = WELVINIAScript.GetClass("map");
                }
                return _Return;
            }
        }

        public string Name
        {
            get { return "getRow"; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object value;
            if (!node.TryGetRef(shell, out value))
            {
                return WELVINIAReturn.Error;
            }

            if (!(value is WELVINIAMethodQuery))
            {
                return shell.ThrowRef(node, WELVINIA.WELVINIAErrorType.Type);
            }
            WELVINIAMethodQuery method = value as WELVINIAMethodQuery;
            node.SetReturnValue(shell, method.GetRow());
            return WELVINIAReturn.Continue;
        }

        #endregion
    }
}
