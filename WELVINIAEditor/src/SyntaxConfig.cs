/*
 * Loads a syntax table from XML and answers lookups over it. Each child of the root element is a
 * group named by its element name, and each of that group's child elements is a method with a
 * "return" attribute and its argument text as inner text. The lookup methods read the dictionaries
 * and lists filled by Load.
 */
using System.Collections.Generic;
using System.Xml;

namespace WELVINIAEditor
{
    public class SyntaxData
    {
        public string Name;     //方法名称
        public string Return;   //返回值类型
        public string Args;     //参数类型
    }

    public class SyntaxConfig
    {
        /// <summary>
        /// Maps group name to its methods keyed by method name.
        /// </summary>
        public Dictionary<string, Dictionary<string, SyntaxData>> Syntax = new Dictionary<string, Dictionary<string, SyntaxData>>();
        /// <summary>
        /// Distinct method names across all groups.
        /// </summary>
        public List<string> SyntaxVar = new List<string>();
        /// <summary>
        /// Group names in load order.
        /// </summary>
        public List<string> SyntaxSystem = new List<string>();

        public void Load(string fileName)
        {
            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.Load(fileName);

            foreach (XmlNode XowType in XMLDoc.DocumentElement)
            {
                Dictionary<string, SyntaxData> dic = new Dictionary<string, SyntaxData>();
                foreach (XmlElement node in XowType.ChildNodes)
                {
                    SyntaxData data = new SyntaxData();
                    data.Name = node.Name;
                    data.Return = node.GetAttribute("return");
                    data.Args = node.InnerText;

                    // A name shared by several groups is stored once.
                    if (!SyntaxVar.Contains(node.Name))
                        SyntaxVar.Add(node.Name);

                    // Within one group a repeated method name overwrites the earlier entry, so the
                    // last one wins.
                    dic[data.Name] = data;
                }
                // A repeated group name replaces the earlier dictionary but is still appended to
                // SyntaxSystem again.
                Syntax[XowType.Name] = dic;
                SyntaxSystem.Add(XowType.Name);
            }
        }

        public List<string> GetList(string name)
        {
            // "$" and "@" return the stored lists themselves, so changes by the caller alter this
            // object; a group name returns a new copy of its keys, and an unknown name returns
            // null.
            if (name == "$")
                return SyntaxSystem;
            if (name == "@")
                return SyntaxVar;
            Dictionary<string, SyntaxData> dic;
            if (Syntax.TryGetValue(name, out dic))
            {
                List<string> result = new List<string>();
                foreach (string key in dic.Keys)
                    result.Add(key);
                return result;
            }
            return null;
        }

        public string GetFunctionText(string name, string method)
        {
            Dictionary<string, SyntaxData> dic;
            SyntaxData data;
            // Example: Return "int", Name "Add", Args "int,int" gives "int Add(int,int) " with a
            // trailing space; a missing group or method gives an empty string.
            if (Syntax.TryGetValue(name, out dic) && dic.TryGetValue(method, out data))
                return string.Format("{0} {1}({2}) ", data.Return, data.Name, data.Args);
            else
                return "";
        }

        public string GetReturnType(string name, string method)
        {
            // A null name is answered with null here, because Dictionary.TryGetValue throws on a
            // null key.
            if (name == null)
                return null;
            Dictionary<string, SyntaxData> dic;
            SyntaxData data;
            if (Syntax.TryGetValue(name, out dic) && dic.TryGetValue(method, out data))
                return data.Return;
            else
                return null;
        }
    }
}
