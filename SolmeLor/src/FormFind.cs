/*
 * Runs the six buttons of one find-and-replace dialog against whichever table tab is selected at
 * the moment of the click. The column list is rebuilt from that table each time the dialog is
 * activated, so switching tabs does not leave old column names behind. The private row field is
 * the search cursor shared by Find and Replace: a hit moves it past the hit, while a miss, a new
 * search text or a new column puts it back to 0. The batch buttons ignore the cursor and report a
 * count through the main window.
 */
using System;
using System.Windows.Forms;

namespace SolmeLor
{
    /// <summary>
    /// The find and replace dialog. It holds the arguments of CsvDataView.Find, Replace, FindAll,
    /// ReplaceAll, InsertAll and AddAll and runs them on the table of the current tab; Find and
    /// Replace go on from the row after the last one found.
    /// </summary>
    public class FormFind : Form
    {
        MainForm main;
        public TextBox txtFind = new TextBox();
        public TextBox txtReplace = new TextBox();
        public ComboBox cmbField = new ComboBox();
        public CheckBox chkIgnoreCase = new CheckBox();
        public CheckBox chkMatchAll = new CheckBox();
        /// <summary>
        /// Row where the next Find or Replace starts; after a hit on row 4 it becomes 5.
        /// </summary>
        int row = 0;

        public FormFind(MainForm main)
        {
            this.main = main;
            Text = "查找替换";
            Width = 440;
            Height = 230;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            cmbField.DropDownStyle = ComboBoxStyle.DropDownList;
            chkIgnoreCase.Text = "忽略大小写";
            chkMatchAll.Text = "全字匹配";
            string[] labels = { "查找", "替换为", "列" };
            Control[] boxes = { txtFind, txtReplace, cmbField };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.SetBounds(8, 12 + i * 30, 60, 20);
                boxes[i].SetBounds(70, 8 + i * 30, 200, 24);
                Controls.Add(label);
                Controls.Add(boxes[i]);
            }
            chkIgnoreCase.SetBounds(70, 98, 100, 24);
            chkMatchAll.SetBounds(170, 98, 100, 24);
            Controls.Add(chkIgnoreCase);
            Controls.Add(chkMatchAll);
            // A new text or column starts a fresh search from the top instead of going on after an
            // old hit.
            txtFind.TextChanged += delegate { row = 0; };
            cmbField.SelectedIndexChanged += delegate { row = 0; };
            string[] names = { "查找下一个", "替换", "查找全部", "全部替换", "全部前插", "全部后加" };
            for (int i = 0; i < names.Length; i++)
            {
                Button button = new Button();
                button.Text = names[i];
                button.SetBounds(285, 8 + i * 29, 135, 26);
                // The Tag is the button's position in names, which button_Click switches on, so
                // the order of names must match the cases there.
                button.Tag = i;
                button.Click += new EventHandler(button_Click);
                Controls.Add(button);
            }
            Activated += delegate { FillFields(); };
        }

        /// <summary>
        /// Lists the columns of the current table, keeping the chosen one where it still exists.
        /// </summary>
        public void FillFields()
        {
            CsvDataView view = main.GetView();
            int index = cmbField.SelectedIndex;
            cmbField.Items.Clear();
            if (view != null && view.Csv.FieldNames != null)
            {
                cmbField.Items.AddRange(view.Csv.FieldNames);
                if (view.CurrentCell != null)
                {
                    index = view.CurrentCell.ColumnIndex;
                }
                // Clamps the kept or current-cell index into the new list; with 3 columns an index
                // of 5 becomes 2, and -1 (nothing chosen) becomes 0.
                cmbField.SelectedIndex = Math.Max(0, Math.Min(index, cmbField.Items.Count - 1));
            }
        }

        void button_Click(object sender, EventArgs e)
        {
            CsvDataView view = main.GetView();
            int col = cmbField.SelectedIndex;
            // With no open tab or an empty column list there is nothing to search.
            if (view == null || col < 0)
            {
                return;
            }
            string text = txtFind.Text;
            string replace = txtReplace.Text;
            bool ignoreCase = chkIgnoreCase.Checked;
            bool matchAll = chkMatchAll.Checked;
            int result;
            switch ((int)((Button)sender).Tag)
            {
                case 0:
                    result = view.Find(text, row, col, ignoreCase, matchAll);
                    break;
                case 1:
                    result = view.Replace(text, replace, row, col, ignoreCase, matchAll);
                    // A negative result means nothing was replaced, so the table is marked
                    // modified only for a real replacement.
                    if (result >= 0)
                    {
                        view.SetModify(true);
                    }
                    break;
                case 2:
                    view.FindAll(text, col, ignoreCase, matchAll);
                    main.SetStatus("找到 " + view.SelectedRows.Count + " 项");
                    return;
                case 3:
                    // Changed marks the table modified only when the returned count is above zero,
                    // and shows the count in the status bar.
                    main.Changed(view, view.ReplaceAll(text, replace, col, ignoreCase, matchAll));
                    return;
                case 4:
                    main.Changed(view, view.InsertAll(text, replace, col, ignoreCase, matchAll));
                    return;
                default:
                    main.Changed(view, view.AddAll(text, replace, col, ignoreCase, matchAll));
                    return;
            }
            // Only Find and Replace get here; a miss wraps the cursor to the first row, so the
            // next click searches from the top.
            if (result < 0)
            {
                row = 0;
                main.SetStatus("找不到“" + text + "”");
            }
            else
            {
                row = result + 1;
                // The status shows the row 1-based: a hit at index 0 reads as row 1.
                main.SetStatus("第 " + (result + 1) + " 行");
            }
        }
    }
}
