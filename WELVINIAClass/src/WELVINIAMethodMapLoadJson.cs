/*
 * Script method loadJson, which declares its parent class as the return type, parses the string
 * argument into a Hashtable with JavaScriptSerializer. It passes the result through
 * WELVINIAHelper.JsonToMap and sets it as the node's return value.
 */
using System.Collections;

using WELVINIA;

using System.Web.Script.Serialization;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapLoadJson : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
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
            get { return "loadJson"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string value;
            if (!node.TryGetAttribute(shell, 0, out value))
                return WELVINIAReturn.Error;

            JavaScriptSerializer js = new JavaScriptSerializer();

            Hashtable map;

            // Any exception from parsing is caught and turns into a null map. That null is still
            // handed to JsonToMap and set as the return value.
            try
            {
                map = js.Deserialize<Hashtable>(value);
            }
            catch
            {
                map = null;
            }

            WELVINIAHelper.JsonToMap(map);

            node.SetReturnValue(shell, map);

            return WELVINIAReturn.Continue;
        }
    }
}
