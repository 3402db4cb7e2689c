/*
 * Script method toJson for NameValueCollections builds a list holding one single-pair Hashtable
 * per entry, serializes it with JavaScriptSerializer and returns the JSON string. The list keeps
 * the collection's entry order in the output.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.Script.Serialization;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodListToJson : XMLSIMethod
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

            if (!(obj is NameValueCollection))
                return shell.ThrowRef(node, WELVINIAErrorType.Type);

            NameValueCollection list = obj as NameValueCollection;

            ArrayList nodeList = new ArrayList();

            Hashtable nodeEntry = null;

            // Example: entries a=1 and b=2 give [{"a":"1"},{"b":"2"}]. A key holding several
            // values appears once, with its comma-joined string. An empty collection gives [].
            for (int i = 0; i < list.Count; i++)
            {
                nodeEntry = new Hashtable();
                nodeEntry.Add(list.GetKey(i), list.Get(i));

                nodeList.Add(nodeEntry);
            }

            JavaScriptSerializer js = new JavaScriptSerializer();

            string output = js.Serialize(nodeList);

            node.SetReturnValue(shell, output);

            return WELVINIAReturn.Continue;
        }

        public WELVINIAMethodListToJson()
        {

        }
    }
}
