using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SolmeLor
{
    /// <summary>
    /// 字段类型
    /// </summary>
    public enum FieldType
    {
        Text,
        Number,
        Cas,
        Datetime,
        File,
        Float
    }

    /// <summary>
    /// The field settings of one table, kept in Fields in the order of the CSV columns. They are
    /// stored in the side file "name.xde" beside the CSV, one element per field:
    /// &lt;fields&gt;&lt;field name="" text="" type="text" size="0" extend="" value="" /&gt;&lt;/fields&gt;
    /// </summary>
    public class PropertyControl
    {
        public SiteManger Site = new SiteManger();
        /// <summary>
        /// The site folder that File fields resolve against.
        /// </summary>
        public string ROOT;
        public List<PropertyField> Fields = new List<PropertyField>();

        public PropertyControl()
        {
            ROOT = Site.ROOT;
        }

        /// <summary>
        /// Builds one field per name. A name described in the .xde takes its settings from there;
        /// any other name, or every name when there is no .xde, becomes a Text field.
        /// </summary>
        public void Load(string fileName, string[] names)
        {
            Fields.Clear();
            if (names == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            if (File.Exists(fileName))
            {
                doc.Load(fileName);
            }
            foreach (string name in names)
            {
                PropertyField field = AddFields(name);
                foreach (XmlElement el in doc.GetElementsByTagName("field"))
                {
                    if (el.GetAttribute("name") == name)
                    {
                        field.Text = el.GetAttribute("text");
                        field.SetType(el.GetAttribute("type"));
                        field.SetSize(el.GetAttribute("size"));
                        field.SetExtend(el.GetAttribute("extend"));
                        field.Value = el.GetAttribute("value");
                        break;
                    }
                }
            }
        }

        public void Save(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("fields");
            doc.AppendChild(root);
            foreach (PropertyField field in Fields)
            {
                XmlElement el = doc.CreateElement("field");
                el.SetAttribute("name", field.Name);
                el.SetAttribute("text", field.Text);
                el.SetAttribute("type", field.GetDataType());
                el.SetAttribute("size", field.GetSize());
                el.SetAttribute("extend", field.GetExtend());
                el.SetAttribute("value", field.Value);
                root.AppendChild(el);
            }
            doc.Save(fileName);
        }

        public string[] GetFields()
        {
            string[] names = new string[Fields.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = Fields[i].Name;
            }
            return names;
        }

        /// <summary>
        /// The new name of a field renamed in the settings dialog, or null when it kept its name.
        /// </summary>
        public string GetNewFieldName(string name)
        {
            foreach (PropertyField field in Fields)
            {
                if (field.OldName == name && field.Name != name)
                {
                    return field.Name;
                }
            }
            return null;
        }

        public string GetFieldText(string name)
        {
            PropertyField field = GetField(name);
            if (field == null || string.IsNullOrEmpty(field.Text))
            {
                return name;
            }
            return field.Text;
        }

        /// <summary>
        /// Adds a Text field named and described by name and returns it.
        /// </summary>
        public PropertyField AddFields(string name)
        {
            PropertyField field = new PropertyField();
            field.Name = name;
            field.OldName = name;
            field.Text = name;
            Fields.Add(field);
            return field;
        }

        public FieldType GetFieldType(string name)
        {
            PropertyField field = GetField(name);
            return field == null ? FieldType.Text : field.DataType;
        }

        public PropertyField GetField(string name)
        {
            foreach (PropertyField field in Fields)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }
            return null;
        }

        public string GetSiteFile(string fileName)
        {
            return Site.GetSiteFile(fileName);
        }

        /// <summary>
        /// Opens the file a cell names: a File field's value under its folder, else a site path.
        /// </summary>
        public void OpenFile(string value, int col)
        {
            string path = Fields[col].GetFile(value, this);
            if (path != null)
            {
                System.Diagnostics.Process.Start(path);
            }
            else
            {
                Site.OpenFile(value);
            }
        }
    }
}
