/*
 * Loads and saves lists of control definitions as XML and dispatches calls to handlers registered
 * by name. Each control keeps its settings in a Hashtable of parameters. LoadFile turns each child
 * of the document root into a control, and the XmlNode constructor fills the table from attributes
 * and typed child elements. GetXml reverses that mapping, and SaveFile wraps the results in a
 * "controls" root. Execute and Run look up an XMLSIControl in the static Controls dictionary by
 * call name and return null when no handler with that name is registered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
namespace WELVINIA
{
    /// <summary>
    /// 元素类
    /// </summary>
    public class WELVINIAControl
    {
        public static List<WELVINIAControl> LoadFile(WELVINIAEnviron environ, string fileName)
        {
            // The path is ROOT, then the name, then WELVINIAGlobal.Extension; SaveFile uses the
            // name exactly as given.
            string file = environ.Location.ROOT + fileName + WELVINIAGlobal.Extension;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(WELVINIAHelper.GetMapPath(file));
            }
            catch
            {
                // A missing or unparsable file returns null rather than an empty list, so callers
                // must check for null.
                return null;
            }
            // Each direct child of the document element becomes one control, in document order;
            // the root's own name is not checked.
            int count = doc.DocumentElement.ChildNodes.Count;
            List<WELVINIAControl> list = new List<WELVINIAControl>();
            for (int index = 0; index < count; index++)
            {
                list.Add(new WELVINIAControl(doc.DocumentElement.ChildNodes[index]));
            }
            return list;
        }
        public static void SaveFile(WELVINIAEnviron environ, string fileName, List<WELVINIAControl> Elements)
        {
            string file = environ.Location.ROOT + fileName;
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("controls"));
            int count = Elements.Count;
            for (int index = 0; index < count; index++)
            {
                XmlDocumentFragment item = doc.CreateDocumentFragment();
                // Each control's XML is parsed through a document fragment, so GetXml must produce
                // well-formed markup.
                item.InnerXml = Elements[index].GetXml();
                doc.DocumentElement.AppendChild(item);
            }
            doc.Save(WELVINIAHelper.GetMapPath(file));
        }
        /// <summary>
        /// Keeps the caller's table itself, not a copy, so later changes to args are seen by this
        /// control.
        /// </summary>
        public WELVINIAControl(Hashtable args)
        {
            this.Parameters = args;
        }
        public WELVINIAControl(XmlNode root)
        {
            Parameters = new Hashtable();
            XmlAttributeCollection attributes = root.Attributes;
            // The element name is stored under "call" first, so an attribute named "call" would
            // overwrite it; Run uses this key to find the handler.
            Parameters["call"] = root.Name;
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlNode attr = attributes.Item(i);
                Parameters[attr.Name] = attr.Value;
            }
            if (root.HasChildNodes)
            {
                // Each child element carries "name" and "type" attributes; a missing or
                // unrecognised type stores the element's InnerText as a plain string.
                foreach (XmlElement item in root.ChildNodes)
                {
                    string type = item.GetAttribute("type");
                    string name = item.GetAttribute("name");
                    switch (type)
                    {
                        case "array":
                            Parameters[name] = WELVINIAResource.GetArray(item);
                            break;
                        case "map":
                            Parameters[name] = WELVINIAResource.GetMap(item);
                            break;
                        case "list":
                            Parameters[name] = WELVINIAResource.GetList(item);
                            break;
                        case "format":
                            Parameters[name] = new WELVINIATextFormat(item.InnerText);
                            break;
                        default:
                            Parameters[name] = item.InnerText;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// GetXml and GetParameters treat Hashtable, ArrayList and NameValueCollection values as
        /// collections; GetXml also handles WELVINIATextFormat values, and it writes every other
        /// value as text.
        /// </summary>
        public Hashtable Parameters;
        /// <summary>
        /// Returns a copy that callers can change at the top level: Hashtable and ArrayList values
        /// are shallow-cloned, and NameValueCollection values are rebuilt. Strings and
        /// WELVINIATextFormat objects are shared by reference.
        /// </summary>
        public Hashtable GetParameters()
        {
            Hashtable args = new Hashtable();
            foreach (DictionaryEntry de in Parameters)
            {
                if (de.Value is Hashtable)
                {
                    args[de.Key] = ((Hashtable)de.Value).Clone();
                }
                else if (de.Value is ArrayList)
                {
                    args[de.Key] = ((ArrayList)de.Value).Clone();
                }
                else if (de.Value is NameValueCollection)
                {
                    NameValueCollection nvc = de.Value as NameValueCollection;
                    NameValueCollection nvc2 = new NameValueCollection();
                    // Get(i) joins multiple values with commas, so a key holding "x" and "y"
                    // becomes one entry, "x,y", in the copy.
                    for (int i = 0; i < nvc.Count; i++)
                    {
                        nvc2.Add(nvc.GetKey(i), nvc.Get(i));
                    }
                    args[de.Key] = nvc2;
                }
                else
                {
                    args[de.Key] = de.Value;
                }
            }
            return args;
        }
        public string GetXml()
        {
            StringBuilder xml = new StringBuilder();
            xml.AppendFormat("<{0} ", Parameters["call"]);
            StringBuilder Inner = new StringBuilder();
            foreach (DictionaryEntry de in Parameters)
            {
                if (de.Value is Hashtable)
                {
                    Inner.Append(WELVINIAResource.GetMapXml(de.Key.ToString(), (Hashtable)de.Value));
                }
                else if (de.Value is ArrayList)
                {
                    Inner.Append(WELVINIAResource.GetArrayXml(de.Key.ToString(), (ArrayList)de.Value));
                }
                else if (de.Value is NameValueCollection)
                {
                    Inner.Append(WELVINIAResource.GetListXml(de.Key.ToString(), (NameValueCollection)de.Value));
                }
                else if (de.Value is WELVINIATextFormat)
                {
                    WELVINIATextFormat f = de.Value as WELVINIATextFormat;
                    Inner.Append(WELVINIAResource.GetFormatXml(de.Key.ToString(), f));
                }
                else if (de.Key.ToString() != "call")
                {
                    string text = Convert.ToString(de.Value);
                    if (text.Length > 100)
                    {
                        Inner.Append(WELVINIAResource.GetStringXml(de.Key.ToString(), text));
                    }
                    else
                    {
                        // Short values go through WELVINIAHelper.ToXmlString before quoting;
                        // Hashtable order is not fixed, so attribute order can differ between
                        // calls.
                        xml.AppendFormat("{0}=\"{1}\" ", de.Key, WELVINIAHelper.ToXmlString(text));
                    }
                }
            }
            xml.Append(">");
            xml.Append(Inner);
            xml.AppendFormat("</{0}>", Parameters["call"]);
            return xml.ToString();
        }
        /// <summary>
        /// Maps positional arguments onto the handler's parameter names. For example, names
        /// {"a","b"} with arguments (1,2,3) give {a:1, b:2}, and the extra argument is dropped. If
        /// the handler has no name list, the integer index is used as the key.
        /// </summary>
        public static object Execute(WELVINIAShell shell, string call, params object[] args)
        {
            var ht = new Hashtable();
            XMLSIControl ctrl;
            if (WELVINIAControl.Controls.TryGetValue(call, out ctrl))
            {
                if (args != null)
                {
                    var ps = ctrl.Parameters;
                    if (ps != null)
                    {
                        for (int i = 0; i < args.Length; i++)
                        {
                            if (i < ps.Length)
                                ht[ps[i]] = args[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < args.Length; i++)
                        {
                            ht[i] = args[i];
                        }
                    }
                }
                // When args is null, the handler still runs, but with an empty table.
                return ctrl.Execute(shell, ht);
            }
            return null;
        }
        /// <summary>
        /// Takes the handler name from the table's "call" entry and passes the whole table,
        /// including "call", to the handler unchanged.
        /// </summary>
        public static object Run(WELVINIAShell shell, Hashtable args)
        {
            string call = Convert.ToString(args["call"]);
            XMLSIControl ctrl;
            if (WELVINIAControl.Controls.TryGetValue(call, out ctrl))
            {
                return ctrl.Execute(shell, args);
            }
            return null;
        }
        /// <summary>
        /// 控件注册容器
        /// </summary>
        public static Dictionary<string, XMLSIControl> Controls = new Dictionary<string, XMLSIControl>();
    }
}
