/*
 * Script method toJson for maps serializes the whole Hashtable it is called on with
 * JavaScriptSerializer and returns the JSON string. It takes no arguments.
 */
using System;
using System.Collections;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodMapToJson : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.String; }
        }

        public string Name
        {
            get { return "toJson"; }
        }

        public string[] Parameters
        {
            get { return null; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object obj;
            if (!node.TryGetRef(shell, out obj))
                return WELVINIAReturn.Error;

            if (!(obj is Hashtable))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            JavaScriptSerializer js = new JavaScriptSerializer();

            // Nested maps held as values are serialized too, so {a:1, b:{c:2}} becomes
            // {"a":1,"b":{"c":2}}, with keys in the table's unspecified order.
            string output = js.Serialize(obj);

            node.SetReturnValue(shell, output);

            return WELVINIAReturn.Continue;
        }
    }
}
