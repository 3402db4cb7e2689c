/*
 * Edits the web.config in the application's base directory in memory and writes it back on
 * request. The constructor loads the file, SetAppSettingsValue and SetSystemWeb change the loaded
 * XmlDocument, and nothing reaches disk until save writes the whole document to docName.
 */
using System;
using System.Xml;

namespace WELVINIA
{
    public class WELVINIAWebConfig
    {
        /// <summary>
        /// The path save writes to. Changing it after construction redirects save without
        /// reloading.
        /// </summary>
        public string docName = string.Empty;

        private XmlDocument cfgDoc = new XmlDocument();

        public WELVINIAWebConfig()
        {
            docName = AppDomain.CurrentDomain.BaseDirectory + "\\web.config";
            // A null XmlResolver stops the load from fetching external resources such as
            // referenced DTDs.
            cfgDoc.XmlResolver = null;
            cfgDoc.Load(docName);
        }

        /// <summary>
        /// Updates the value of the first add element, under the first appSettings element, whose
        /// key matches exactly; if none matches, appends a new add. A missing appSettings throws;
        /// other exceptions while editing return false.
        /// </summary>
        public bool SetAppSettingsValue(string key, string value)
        {
            XmlNode node1 = cfgDoc.SelectSingleNode("//appSettings");

            if (node1 == null)
            {
                throw new InvalidOperationException("appSettings section not found");
            }

            try
            {
                XmlElement element2 = null;
                foreach (XmlNode addNode in node1.SelectNodes("add"))
                {
                    XmlElement addElement = addNode as XmlElement;
                    if (addElement != null && addElement.HasAttribute("key") && addElement.GetAttribute("key") == key)
                    {
                        element2 = addElement;
                        break;
                    }
                }
                if (element2 != null)
                {
                    element2.SetAttribute("value", value);
                }
                else
                {
                    XmlElement element1 = cfgDoc.CreateElement("add");
                    element1.SetAttribute("key", key);
                    element1.SetAttribute("value", value);
                    node1.AppendChild(element1);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sets one attribute on the first element named tag anywhere below system.web, since
        /// GetElementsByTagName searches all descendants. Indexing an empty result gives null,
        /// which creates the element as a direct child instead.
        /// </summary>
        public bool SetSystemWeb(string tag, string name, string value)
        {
            XmlNode node1 = cfgDoc.SelectSingleNode("//system.web");

            if (node1 == null)
            {
                throw new InvalidOperationException("appSettings section not found");
            }

            try
            {
                XmlElement element2 = (XmlElement)((XmlElement)node1).GetElementsByTagName(tag)[0];
                if (element2 != null)
                {
                    element2.SetAttribute(name, value);
                }
                else
                {
                    XmlElement element1 = cfgDoc.CreateElement(tag);
                    element1.SetAttribute(name, value);
                    node1.AppendChild(element1);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites docName with the indented document; exceptions are rethrown unchanged.
        /// </summary>
        public void save()
        {
            try
            {
                XmlTextWriter writer1 = new XmlTextWriter(docName, null);
                writer1.Formatting = Formatting.Indented;

                cfgDoc.WriteTo(writer1);
                writer1.Flush();
                writer1.Close();
            }
            catch
            {
                throw;
            }
		}
    }
}
