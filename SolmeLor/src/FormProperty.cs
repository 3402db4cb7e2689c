/*
 * Edits the field list of a PropertyControl through a list box of names on the left and a panel of
 * editors on the right for the selected field. The dialog works on copies built in the
 * constructor, and OnFormClosed puts them into ctrl.Fields only when the dialog ends with OK, so
 * Cancel leaves the control unchanged. ShowField fills the editors from the selected copy while
 * loading is set. StoreField writes every editor back to that copy on each change and skips while
 * loading, so filling the editors does not write half-loaded values back. Add, delete and move
 * rebuild the list and reselect a row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolmeLor
{
    /// <summary>
    /// The field settings dialog: the fields of a PropertyControl in column order, each with its
    /// name, text, type, size, extend ("required") and value (the folder of a File field).
    /// Edits go to copies, which replace ctrl.Fields only on OK.
    /// </summary>
    public class FormProperty : Form
    {
        PropertyControl ctrl;
        public List<PropertyField> Fields = new List<PropertyField>();
        ListBox list = new ListBox();
        TextBox txtName = new TextBox();
        TextBox txtText = new TextBox();
        ComboBox cmbType = new ComboBox();
        TextBox txtSize = new TextBox();
        CheckBox chkRequired = new CheckBox();
        TextBox txtValue = new TextBox();
        /// <summary>
        /// Set while ShowField fills the editors, so the change events those assignments raise do
        /// not call StoreField back onto the field.
        /// </summary>
        bool loading;

        public FormProperty(PropertyControl ctrl)
        {
            this.ctrl = ctrl;
            foreach (PropertyField field in ctrl.Fields)
            {
                PropertyField copy = new PropertyField();
                copy.Name = field.Name;
                // Renames are told from the names the table holds now.
                copy.OldName = field.Name;
                copy.Text = field.Text;
                copy.DataType = field.DataType;
                copy.Size = field.Size;
                copy.SetExtend(field.Extend);
                copy.Value = field.Value;
                Fields.Add(copy);
            }
            Text = "字段设置";
            Width = 520;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            list.SetBounds(8, 8, 200, 270);
            list.SelectedIndexChanged += delegate { ShowField(); };
            Controls.Add(list);
            cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbType.Items.AddRange(new object[] { "text", "number", "float", "cas", "datetime", "file" });
            chkRequired.Text = "required";
            string[] labels = { "名称", "描述", "类型", "长度", "必填", "目录" };
            Control[] boxes = { txtName, txtText, cmbType, txtSize, chkRequired, txtValue };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.SetBounds(220, 12 + i * 30, 60, 20);
                boxes[i].SetBounds(285, 8 + i * 30, 210, 24);
                Controls.Add(label);
                Controls.Add(boxes[i]);
                // Each editor writes the selected field back on every text change, so there is no
                // separate apply step.
                boxes[i].TextChanged += delegate { StoreField(); };
            }
            cmbType.SelectedIndexChanged += delegate { StoreField(); };
            chkRequired.CheckedChanged += delegate { StoreField(); };
            string[] names = { "添加", "删除", "上移", "下移", "确定", "取消" };
            for (int i = 0; i < names.Length; i++)
            {
                Button button = new Button();
                button.Text = names[i];
                button.SetBounds(8 + i * 82, 290, 75, 26);
                button.Tag = i;
                button.Click += new EventHandler(button_Click);
                Controls.Add(button);
            }
            // Selects the first field, which shows it in the editors; with no fields nothing is
            // selected and the editors stay empty.
            FillList(0);
        }

        void FillList(int index)
        {
            list.Items.Clear();
            foreach (PropertyField field in Fields)
            {
                list.Items.Add(field.Name);
            }
            // An index out of range, such as -1 after the only field is deleted, leaves nothing
            // selected.
            if (index >= 0 && index < Fields.Count)
            {
                list.SelectedIndex = index;
            }
        }

        void ShowField()
        {
            if (list.SelectedIndex < 0)
            {
                return;
            }
            PropertyField field = Fields[list.SelectedIndex];
            loading = true;
            txtName.Text = field.Name;
            txtText.Text = field.Text;
            cmbType.SelectedItem = field.GetDataType();
            txtSize.Text = field.GetSize();
            // The required box is the inverse of allowEmpty.
            chkRequired.Checked = !field.allowEmpty;
            txtValue.Text = field.Value;
            loading = false;
        }

        void StoreField()
        {
            if (loading || list.SelectedIndex < 0)
            {
                return;
            }
            PropertyField field = Fields[list.SelectedIndex];
            field.Name = txtName.Text;
            field.Text = txtText.Text;
            // Convert.ToString turns a missing selection into an empty string rather than null.
            field.SetType(Convert.ToString(cmbType.SelectedItem));
            field.SetSize(txtSize.Text);
            field.SetExtend(chkRequired.Checked ? "required" : "");
            field.Value = txtValue.Text;
            // Keeps the list entry in step with the name as it is typed.
            list.Items[list.SelectedIndex] = field.Name;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // Clearing and refilling keeps the same List object that ctrl already holds rather
                // than handing it a new one.
                ctrl.Fields.Clear();
                ctrl.Fields.AddRange(Fields);
            }
            base.OnFormClosed(e);
        }

        void button_Click(object sender, EventArgs e)
        {
            int index = list.SelectedIndex;
            switch ((int)((Button)sender).Tag)
            {
                case 0:
                    PropertyField field = new PropertyField();
                    // The default name and description is the fixed prefix plus the new count, for
                    // example 4 when there were 3 fields.
                    field.Name = field.Text = "字段" + (Fields.Count + 1);
                    Fields.Add(field);
                    FillList(Fields.Count - 1);
                    break;
                case 1:
                    if (index >= 0)
                    {
                        Fields.RemoveAt(index);
                        // Keeps the selection at the same position, or on the new last field when
                        // the last one was removed.
                        FillList(Math.Min(index, Fields.Count - 1));
                    }
                    break;
                case 2:
                case 3:
                    // Tag 2 moves up and 3 moves down; index 0 moving up gives to = -1, which the
                    // bounds check rejects.
                    int to = index + ((int)((Button)sender).Tag == 2 ? -1 : 1);
                    if (index >= 0 && to >= 0 && to < Fields.Count)
                    {
                        PropertyField moved = Fields[index];
                        Fields.RemoveAt(index);
                        Fields.Insert(to, moved);
                        FillList(to);
                    }
                    break;
                case 4:
                    // Setting DialogResult ends a modal showing, which leads to OnFormClosed
                    // applying or dropping the copies.
                    DialogResult = DialogResult.OK;
                    break;
                default:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }
    }
}
