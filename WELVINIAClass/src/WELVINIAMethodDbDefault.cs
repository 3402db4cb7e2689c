/*
 * Constructs a db value. It opens a named connection through WELVINIADb.Create, rooted at the
 * environment's ROOT location, and wraps the resulting object, with an empty field set, as the
 * result that methods such as dataTable take as their receiver.
 */
using WELVINIA;
using WELVINIADatabase;

namespace WELVINIAClass
{
    public class WELVINIAMethodDbDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return ""; } }
        public string[] Parameters { get { return new string[] { "connect" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Without an argument, the connection named "default" is used. An argument that is
            // present but cannot be read ends the call with Error.
            string connect = "default";

            //資料庫連線
            if (node.ContainsAttribute(0) == true)
                if (!node.TryGetAttribute(shell, 0, out connect)) return WELVINIAReturn.Error;

            //建立
            XMLSIDb dbObject = WELVINIADb.Create(shell.Environ.Location.ROOT, connect);
            // If Create returns null, this is reported as a Database error whose text is the
            // connection name.
            if (dbObject == null) return shell.ThrowError(node, WELVINIAErrorType.Database, connect);

            //返回物件
            WELVINIAMethodDb dbType = new WELVINIAMethodDb();
            dbType.Db = dbObject;
            node.SetReturnValue(shell, dbType);

            return WELVINIAReturn.Continue;
        }
    }
}
