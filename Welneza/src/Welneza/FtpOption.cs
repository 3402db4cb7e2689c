/*
 * Edits the sites in ftp.xml in the program folder. Each element child of the root is one site,
 * identified by its name attribute. The constructor builds a labelled text box for each entry in
 * Fields and a check box for each entry in Flags, then loads the file and lists the site names.
 * Choosing a name fills the form through SetSite. OK writes the form onto the site with that name,
 * adding one if none matches, saves the file and returns the values in SiteArgs. Delete removes
 * the selected site and saves.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Welneza
{
    /// <summary>
    /// 站点管理：编辑 ftp.xml 中的站点，确定后保存并返回 SiteArgs
    /// </summary>
    public class FtpOption : Form
    {
        /// <summary>
        /// 保存后的站点参数，键与 MainForm.LoadFtp 相同
        /// </summary>
        public Hashtable SiteArgs;
        /// <summary>
        /// Fields pairs with Labels by index, as Flags pairs with FlagLabels. A new field needs its
        /// label at the same position, and the form grows 28 pixels taller for each field.
        /// </summary>
        private static readonly string[] Fields = new string[] { "name", "url", "ip", "user", "password", "local", "remote", "id", "key" };
        private static readonly string[] Labels = new string[] { "名称", "网址", "地址", "用户", "密码", "本地目录", "网络目录", "锁定者", "密钥" };
        private static readonly string[] Flags = new string[] { "passive", "safe", "mirror" };
        private static readonly string[] FlagLabels = new string[] { "被动模式", "加密连接", "同步视图" };
        /// <summary>
        /// Maps each field or flag name to its TextBox or CheckBox. SetSite and buttonOK_Click cast
        /// by name, so every name in Fields and Flags must be present.
        /// </summary>
        private Hashtable boxes = new Hashtable();
        private ComboBox comboSites = new ComboBox();
        private XmlDocument xmlConfig = new XmlDocument();
        private string path = AppDomain.CurrentDomain.BaseDirectory + "ftp.xml";

        public FtpOption()
        {
            this.Text = "站点管理";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // E.g. 9 fields give a client height of 120 + 252 = 372.
            this.ClientSize = new Size(400, 120 + 28 * Fields.Length);
            comboSites.DropDownStyle = ComboBoxStyle.DropDownList;
            comboSites.SetBounds(100, 12, 288, 22);
            comboSites.SelectedIndexChanged += comboSites_SelectedIndexChanged;
            this.Controls.Add(NewLabel("站点", 12));
            this.Controls.Add(comboSites);
            for (int i = 0; i < Fields.Length; i++)
            {
                TextBox box = new TextBox();
                box.SetBounds(100, 40 + 28 * i, 288, 22);
                if (Fields[i] == "password")
                {
                    box.UseSystemPasswordChar = true;
                }
                boxes[Fields[i]] = box;
                this.Controls.Add(NewLabel(Labels[i], 40 + 28 * i));
                this.Controls.Add(box);
            }
            for (int i = 0; i < Flags.Length; i++)
            {
                CheckBox check = new CheckBox();
                check.Text = FlagLabels[i];
                // The check boxes sit in one row below the last text box, 96 pixels apart.
                check.SetBounds(100 + 96 * i, 44 + 28 * Fields.Length, 92, 22);
                boxes[Flags[i]] = check;
                this.Controls.Add(check);
            }
            Button buttonOK = NewButton("确定", 148);
            buttonOK.Click += buttonOK_Click;
            Button buttonDelete = NewButton("删除", 228);
            buttonDelete.Click += buttonDelete_Click;
            Button buttonCancel = NewButton("取消", 308);
            buttonCancel.DialogResult = DialogResult.Cancel;
            this.CancelButton = buttonCancel;

            // Load throws if ftp.xml is missing or malformed, so the form cannot be built without
            // it.
            xmlConfig.Load(path);
            foreach (XmlNode child in xmlConfig.DocumentElement)
            {
                if (child is XmlElement)
                {
                    comboSites.Items.Add(((XmlElement)child).GetAttribute("name"));
                }
            }
        }

        private Label NewLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(12, top + 3, 84, 20);
            return label;
        }

        private Button NewButton(string text, int left)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(left, 80 + 28 * Fields.Length, 75, 25);
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// 用站点参数填写表单，被动模式的键是 pass
        /// </summary>
        public void SetSite(Hashtable args)
        {
            if (args == null)
            {
                return;
            }
            // A missing key fills its box with "", since Convert.ToString of null is empty. Below,
            // only "1" checks a box.
            foreach (string field in Fields)
            {
                ((TextBox)boxes[field]).Text = Convert.ToString(args[field]);
            }
            ((CheckBox)boxes["passive"]).Checked = Convert.ToString(args["pass"]) == "1";
            ((CheckBox)boxes["safe"]).Checked = Convert.ToString(args["safe"]) == "1";
            ((CheckBox)boxes["mirror"]).Checked = Convert.ToString(args["mirror"]) == "1";
        }

        private XmlElement FindSite(string name)
        {
            foreach (XmlNode child in xmlConfig.DocumentElement)
            {
                if (child is XmlElement && ((XmlElement)child).GetAttribute("name") == name)
                {
                    return (XmlElement)child;
                }
            }
            return null;
        }

        private void comboSites_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The lookup uses the selected text, so when two sites share a name the first one
            // always loads.
            XmlElement site = FindSite(comboSites.Text);
            if (site == null)
            {
                return;
            }
            Hashtable args = new Hashtable();
            foreach (string field in Fields)
            {
                args[field] = site.GetAttribute(field);
            }
            // The passive attribute is renamed to the "pass" key that SetSite expects.
            args["pass"] = site.GetAttribute("passive");
            args["safe"] = site.GetAttribute("safe");
            args["mirror"] = site.GetAttribute("mirror");
            SetSite(args);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string name = ((TextBox)boxes["name"]).Text;
            // The name is the lookup key, so OK with an existing name overwrites that site instead
            // of adding a second one.
            if (name == "")
            {
                MessageBox.Show("请填写站点名称！");
                return;
            }
            XmlElement site = FindSite(name);
            if (site == null)
            {
                site = xmlConfig.CreateElement("site");
                xmlConfig.DocumentElement.AppendChild(site);
            }
            SiteArgs = new Hashtable();
            foreach (string field in Fields)
            {
                SiteArgs[field] = ((TextBox)boxes[field]).Text;
                site.SetAttribute(field, ((TextBox)boxes[field]).Text);
            }
            foreach (string flag in Flags)
            {
                string value = ((CheckBox)boxes[flag]).Checked ? "1" : "0";
                // Only "passive" is renamed: a checked passive box stores passive="1" in the file
                // and pass="1" in SiteArgs.
                SiteArgs[flag == "passive" ? "pass" : flag] = value;
                site.SetAttribute(flag, value);
            }
            // The dialog closes only after the save has succeeded.
            xmlConfig.Save(path);
            this.DialogResult = DialogResult.OK;
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Deletes the site chosen in the list, not the name typed in the box. The form fields
            // keep their values.
            XmlElement site = FindSite(comboSites.Text);
            if (site != null)
            {
                xmlConfig.DocumentElement.RemoveChild(site);
                xmlConfig.Save(path);
                comboSites.Items.Remove(comboSites.Text);
            }
        }
    }
}
