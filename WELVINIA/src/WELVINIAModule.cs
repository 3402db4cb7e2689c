/*
 * Holds one module definition read from XML. The root element's manage, execute, name, app and
 * text attributes become fields. Each child element becomes an entry in Parameters, keyed by its
 * name attribute and typed through WELVINIAScript.GetClass from its type attribute. Values are
 * filled in later through SetValue, and ToString writes the module back as an app element. The
 * constructors never set Position; it only feeds GetLocationJson.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace WELVINIA
{
    public class WELVINIAModule
    {
        public string Execute;
        public string Manage;
        public string Src;
        public int Position;
        public string Name;
        public string Text;
        public string App;
        public int Index;
        /// <summary>
        /// Keys are parameter names; the constructors use Add, so a repeated name among the child
        /// elements throws, whereas SetValue overwrites.
        /// </summary>
        public Dictionary<string, WELVINIAVar> Parameters = new Dictionary<string, WELVINIAVar>(3);

        /// <summary>
        /// Both XML constructors read the same five attributes; this one parses the text first and
        /// records index only after parsing succeeds.
        /// </summary>
        public WELVINIAModule(string path, int index, string data)
        {
            Src = path;
            XmlDocument xmlDoc = new XmlDocument();
            // Malformed XML ends construction here with only Src set and no parameters.
            try
            {
                xmlDoc.LoadXml(data);
            }
            catch 
            {
                return;
            }
            XmlNode root = xmlDoc.DocumentElement;
            Manage = ((XmlElement)root).GetAttribute("manage");
            Execute = ((XmlElement)root).GetAttribute("execute");
            Name = ((XmlElement)root).GetAttribute("name");
            App = ((XmlElement)root).GetAttribute("app");
            Text = ((XmlElement)root).GetAttribute("text");
            Index = index;
            string name;
            // Each child is cast to XmlElement, so the root is expected to contain only element
            // children.
            foreach (XmlNode node in root)
            {
                name = ((XmlElement)node).GetAttribute("name");
                this.Parameters.Add(name, ToVar(node));
            }
        }

        public WELVINIAModule(string path, int index, XmlNode node)
        {
            this.Src = path;
            Index = index;
            Manage = ((XmlElement)node).GetAttribute("manage");
            Execute = ((XmlElement)node).GetAttribute("execute");
            Name = ((XmlElement)node).GetAttribute("name");
            App = ((XmlElement)node).GetAttribute("app");
            Text = ((XmlElement)node).GetAttribute("text");
            string name;
            foreach (XmlNode xn in node)
            {
                name = ((XmlElement)xn).GetAttribute("name");
                this.Parameters.Add(name, ToVar(xn));
            }
        }

        public WELVINIAModule(XPathNavigator Navigator)
        {
            this.Manage = Navigator.GetAttribute("manage", "");
            this.Execute = Navigator.GetAttribute("execute", "");
            this.Name = Navigator.GetAttribute("name", "");
            this.App = Navigator.GetAttribute("app", "");
            this.Text = Navigator.GetAttribute("text", "");
            // This constructor sets neither Src nor Index, and it moves the caller's navigator:
            // after the loop it rests on the last child.
            if (Navigator.HasChildren)
            {
                Navigator.MoveToFirstChild();
                string name;
                do
                {
                    name = Navigator.GetAttribute("name", "");
                    this.Parameters.Add(name, ToVar(Navigator));
                } while (Navigator.MoveToNext());
            }
        }

        private WELVINIAVar ToVar(XPathNavigator Navigator)
        {
            // Only the type is read; the element's content is not taken as a value, so Value stays
            // at its default.
            WELVINIAVar welviniaVar = new WELVINIAVar();
            welviniaVar.Type = WELVINIAScript.GetClass(Navigator.GetAttribute("type", ""));
            return welviniaVar;
        }

        private WELVINIAVar ToVar(XmlNode node)
        {
            WELVINIAVar welviniaVar = new WELVINIAVar();
            welviniaVar.Type = WELVINIAScript.GetClass(((XmlElement)node).GetAttribute("type"));
            return welviniaVar;
        }

        /// <summary>
        /// Maps a fixed set of codes to type names; any unlisted code, including 0, yields "var".
        /// </summary>
        string GetTypeString(int code)
        {
            switch (code)
            {
                case 270:
                    return "string";
                case 280:
                    return "number";
                case 290:
                    return "datetime";
                case 360:
                    return "format";
                case 310:
                    return "map";
                case 320:
                    return "array";
                case 540:
                    return "list";
                default:
                    return "var";
            }
        }

        public string GetLocationJson()
        {
            // Produces a JSON object with src, position and name, such as
            // {"src":"a.xml","position":0,"name":"menu"}; key order follows Hashtable enumeration.
            Hashtable table = new Hashtable();
            table["src"] = this.Src;
            table["position"] = this.Position;
            table["name"] = this.Name;
            JavaScriptSerializer jsonStringer = new JavaScriptSerializer();
            return jsonStringer.Serialize(table);
        }

        public string GetAttribute(string name)
        {
            // Names are matched case-sensitively; any other name gives null here and is ignored by
            // SetAttribute.
            switch (name)
            {
                case "manage":
                    return Manage;
                case "execute":
                    return Execute;
                case "name":
                    return Name;
                case "text":
                    return Text;
                case "app":
                    return App;
                default:
                    return null;
            }
        }
        public void SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "manage":
                    Manage = value;
                    break;
                case "execute":
                    Execute = value;
                    break;
                case "name":
                    Name = value;
                    break;
                case "text":
                    Text = value;
                    break;
                case "app":
                    App = value;
                    break;
            }
        }

        public void SetValue(string name, string type, object value)
        {
            WELVINIAVar welviniaVar = new WELVINIAVar();
            welviniaVar.Type = WELVINIAScript.GetClass(type);
            welviniaVar.Value = value;
            // The type string is resolved through GetClass on each call, and the indexer inserts a
            // new entry or replaces one of the same name.
            Parameters[name] = welviniaVar;
        }

        public void SetValue(string name, WELVINIAVar welviniaVar)
        {
            Parameters[name] = welviniaVar;
        }

        /// <summary>
        /// A missing name yields whatever TryGetValue leaves in the out value, which is the default
        /// of WELVINIAVar.
        /// </summary>
        public WELVINIAVar GetValue(string name)
        {
            WELVINIAVar v;
            if (Parameters.TryGetValue(name, out v))
            {
                return v;
            }
            return v;
        }

        /// <summary>
        /// Only "format" and "string" parameters are written back, so parameters of any other type
        /// are dropped from this text. Attribute values are XML-escaped. A null
        /// Manage or App is not equal to "" and is emitted as an empty attribute.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("<app name=\"{0}\" text=\"{1}\" execute=\"{2}\" ", this.Name.ToXmlString(), Text.ToXmlString(), this.Execute.ToXmlString());
            // Manage and App are written only when they are not empty, while name, text and
            // execute always appear.
            if (this.Manage != "")
            {
                text.AppendFormat(" manage=\"{0}\"", this.Manage.ToXmlString());
            }
            if (this.App != "")
            {
                text.AppendFormat(" app=\"{0}\"", this.App.ToXmlString());
            }
            text.Append(" >\r\n");

            WELVINIAVar v;
            string s;
            foreach (string key in Parameters.Keys)
            {
                v = Parameters[key];
                // Parameters are matched by their class Name; a format value must be a
                // WELVINIATextFormat and is wrapped in CDATA, with null written as empty text.
                if (v.Type.Name == "format")
                {
                    text.AppendFormat("\r\n<data name=\"{0}\" type=\"format\"><![CDATA[{1}]]></data>", key, v.Value == null ? "" : ((WELVINIATextFormat)v.Value).ToString());
                }
                else if (v.Type.Name == "string")
                {
                    s = Convert.ToString(v.Value);
                    // Strings longer than 100 characters go into CDATA unescaped, and shorter ones
                    // are XML-escaped, so a 150-character value keeps its raw text and a
                    // 20-character one gets entities. Keys are written without escaping.
                    if (s.Length > 100)
                    {
                        text.AppendFormat("\r\n<data name=\"{0}\" type=\"string\"><![CDATA[{1}]]></data>", key, s);
                    }
                    else
                    {
                        text.AppendFormat("\r\n<data name=\"{0}\" type=\"string\">{1}</data>", key, s.ToXmlString());
                    }
                }
            }
            text.Append("\r\n</app>");
            return text.ToString();
        }
        public WELVINIAVar Get(WELVINIANode node, string name)
        {
            WELVINIAVar value;
            if (this.Parameters.TryGetValue(name, out value))
            {
                return value;
            }
            // On a miss, the out value gets the class GetClass returns for "null" and a null
            // Value, so the caller receives a null-typed variable and no error is reported.
            value.Type = WELVINIAScript.GetClass(@"null");
            value.Value = null;
            return value;
        }
    }

}
