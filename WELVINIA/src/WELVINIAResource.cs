/*
 * Keeps named resource values in a dictionary, loaded from and saved to an XML file whose resource
 * root holds data elements with name and type attributes. Load maps type "array" to ArrayList,
 * "map" to Hashtable and "list" to NameValueCollection, and any other type to the element's text.
 * Save chooses a writer from each value's runtime type, so only those three collections come back
 * with their structure. The static helpers build the XML fragments and read children through
 * either XmlNode or XPathNavigator. GetDictinary reads one named data element into a dictionary
 * the caller supplies, and reports failure as an error object.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Specialized;
using System.Collections;
using System.Xml.XPath;
using System.Collections.Generic;

namespace WELVINIA
{
	public class WELVINIAResource
	{
		private Dictionary<string, object> Data = new Dictionary<string, object>();

		public void Load(string fileName)
		{
			XPathDocument xmlDoc = new XPathDocument(WELVINIAHelper.GetMapPath(fileName));
			XPathNavigator Navigator = xmlDoc.CreateNavigator();
			// Only data elements directly under a resource root element are selected.
			XPathNodeIterator NavigatorIterator = Navigator.Select("resource/data");

			while (NavigatorIterator.MoveNext())
			{
				// The overloads below move this navigator into the children and then back to the
				// parent, so each one leaves it on the data element it was given.
				Navigator = NavigatorIterator.Current;
				string type = Navigator.GetAttribute("type", "");
				string key = Navigator.GetAttribute("name", "");
				// A missing type attribute reads as an empty string and falls to the default case.
				// A repeated name overwrites the earlier entry.
				switch (type)
				{
					case "array":
						Data[key] = GetArray(Navigator);
						break;
					case "map":
						Data[key] = GetMap(Navigator);
						break;
					case "list":
						Data[key] = GetList(Navigator);
						break;
					default:
						// Value is the concatenated text of the element and all its descendants.
						Data[key] = Navigator.Value;
						break;
				}
			}
		}

		public object Get(string key)
		{
			object value;
			// A missing key and a key stored with null both return null.
			if (Data.TryGetValue(key, out value))
			{
				return value;
			}
			else
			{
				return null;
			}
		}

		public void Set(string key, Object obj)
		{
			Data[key] = obj;
		}

		public void Save(string fileName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<?xml version=\"1.0\"?><resource>");

			foreach (KeyValuePair<string, object> kv in Data)
			{
				if (kv.Value is ArrayList)
				{
					sb.Append(GetArrayXml(kv.Key, (ArrayList)kv.Value));
				}
				else if (kv.Value is Hashtable)
				{
					sb.Append(GetMapXml(kv.Key, (Hashtable)kv.Value));
				}
				else if (kv.Value is NameValueCollection)
				{
					sb.Append(GetListXml(kv.Key, (NameValueCollection)kv.Value));
				}
				else
				{
					// Any other value, including null, is written as a string; Convert.ToString
					// turns null into an empty string.
					sb.Append(GetStringXml(kv.Key, Convert.ToString(kv.Value)));
				}
			}

			sb.Append("</resource>");

			WELVINIAHelper.SaveTextFile(fileName, sb.ToString());
		}

		public static string GetStringXml(string name, string obj)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<data name=\"" + name + "\" type=\"string\">");
			sb.Append(WELVINIAHelper.ToXmlString(obj));
			sb.Append("</data>");
			return sb.ToString();
		}

		public static string GetFormatXml(string name, WELVINIATextFormat format)
		{
			StringBuilder sb = new StringBuilder();
			// Load has no "format" case, so such an element reads back through its default branch
			// as plain text, including the space after the CDATA opener.
			sb.Append("<data name=\"" + name + "\" type=\"format\"><![CDATA[ ");
			sb.Append(format.ToString());
			sb.Append("]]></data>");
			return sb.ToString();
		}

		public static string GetArrayXml(string name, ArrayList list)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<data name=\"" + name + "\" type=\"array\">");

			for (int i = 0; i < list.Count; i++)
			{
				sb.AppendFormat("<item>{0}</item>", WELVINIAHelper.ToXmlString(Convert.ToString(list[i])));
			}

			sb.Append("</data>");
			return sb.ToString();
		}


		public static string GetListXml(string name, NameValueCollection map)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<data name=\"" + name + "\" type=\"list\">");

			for (int i = 0; i < map.Count; i++)
			{
				sb.AppendFormat("<item key=\"{0}\">{1}</item>", WELVINIAHelper.ToXmlString(map.GetKey(i)), WELVINIAHelper.ToXmlString(map.Get(i)));
			}

			sb.Append("</data>");
			return sb.ToString();
		}

		public static string GetMapXml(string name, Hashtable map)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<data name=\"" + name + "\" type=\"map\">\r\n");

			// Hashtable enumeration order is not defined, so the item order in the file can change
			// between saves.
			foreach (DictionaryEntry dic in map)
			{
				sb.AppendFormat("<item key=\"{0}\">{1}</item>\r\n", WELVINIAHelper.ToXmlString(Convert.ToString(dic.Key)), WELVINIAHelper.ToXmlString(Convert.ToString(dic.Value)));
			}

			sb.Append("</data>");
			return sb.ToString();
		}

		/// <summary>
		/// Each child node, whatever its kind, becomes one entry holding its InnerText.
		/// </summary>
		public static ArrayList GetArray(XmlNode Navigator)
		{
			ArrayList list = new ArrayList();

			foreach (XmlNode node in Navigator)
			{
				list.Add(node.InnerText);
			}

			return list;
		}

		public static NameValueCollection GetList(XmlNode Navigator)
		{
			NameValueCollection list = new NameValueCollection();

			if (Navigator != null)
			{
				// Each child is cast to XmlElement, so a text or comment child throws
				// InvalidCastException.
				foreach (XmlNode node in Navigator)
				{
					list.Add(((XmlElement)node).GetAttribute("key"), node.InnerText);
				}
			}

			return list;
		}

		public static Hashtable GetMap(XmlNode Navigator)
		{
			Hashtable list = new Hashtable();

			if (Navigator != null)
			{
				foreach (XmlNode node in Navigator)
				{
					// Hashtable.Add throws ArgumentException on a repeated key, while
					// NameValueCollection.Add in GetList keeps both values under one key. An item
					// without a key attribute gets the empty-string key.
					list.Add(((XmlElement)node).GetAttribute("key"), node.InnerText);
				}
			}

			return list;
		}

		public static ArrayList GetArray(XPathNavigator Navigator)
		{
			ArrayList list = new ArrayList();

			if (Navigator != null && Navigator.HasChildren)
			{
				// The loop collects every sibling from the first child onward. It then returns to
				// the parent so the caller's navigator ends where it started.
				Navigator.MoveToFirstChild();

				do
				{
					list.Add(Navigator.Value);
				}
				while (Navigator.MoveToNext());

				Navigator.MoveToParent();
			}

			return list;
		}

		public static NameValueCollection GetList(XPathNavigator Navigator)
		{
			NameValueCollection list = new NameValueCollection();

			// MoveToFirstChild doubles as the emptiness test: a childless element adds nothing and
			// never moves, so no MoveToParent is needed.
			if (Navigator != null && Navigator.MoveToFirstChild())
			{
				do
				{
					list.Add(Navigator.GetAttribute("key", ""), Navigator.Value);
				}
				while (Navigator.MoveToNext());

				Navigator.MoveToParent();
			}

			return list;
		}

		public static Hashtable GetMap(XPathNavigator Navigator)
		{
			Hashtable list = new Hashtable();

			if (Navigator != null && Navigator.MoveToFirstChild())
			{
				do
				{
					list.Add(Navigator.GetAttribute("key", ""), Navigator.Value);
				}
				while (Navigator.MoveToNext());

				Navigator.MoveToParent();
			}

			return list;
		}

		public static WELVINIAError GetDictinary(string fileName, string name, Dictionary<string, string> map)
		{
			try
			{
				XPathDocument xmlDoc = new XPathDocument(WELVINIAHelper.GetMapPath(fileName));
				XPathNavigator Navigator = xmlDoc.CreateNavigator();

				// The path is taken from the document root, so it matches only a root element
				// named data. The name is spliced into the expression, so an apostrophe in it
				// makes it invalid, and that failure lands in the catch.
				Navigator = Navigator.SelectSingleNode("data[@name='" + name + "']");

				if (Navigator != null && Navigator.MoveToFirstChild())
				{
					do
					{
						// Dictionary.Add throws on a key already in the map. That is reported as
						// an IO error, and the entries added before it stay in the map.
						map.Add(Navigator.GetAttribute("key", ""), Navigator.Value);
					}
					while (Navigator.MoveToNext());
				}
			}
			catch (Exception exp)
			{
				return new WELVINIAError(WELVINIAErrorType.IO, exp.Message);
			}

			// A null result means the read succeeded.
			return null;
		}
	}
}
