/*
 * Hosts one CsvDataView per tab and routes every menu command through Run, which finds the
 * selected tab's view, ends any open cell edit and only then calls the job. Jobs that yield a
 * change count pass it to Changed, which marks the view modified and shows the count. ConfirmSave
 * checks that modified flag when a tab or the window closes. RowClipboard carries rows between
 * tabs from the copy item to the paste items. Files can also arrive as WM_COPYDATA messages, and
 * each one opens in a new tab.
 */
using System;
using System.Windows.Forms;
using Welneza;

namespace SolmeLor
{
    /// <summary>
    /// The main window: a tab with a CsvDataView for each open table, a menu item for each job of
    /// the table, the row clipboard that the paste jobs take, and a status bar whose progress bar
    /// the file batch jobs drive.
    /// </summary>
    public class MainForm : Form
    {
        public TabControl tabControl = new TabControl();
        public ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        public ToolStripProgressBar progressBar = new ToolStripProgressBar();
        /// <summary>
        /// The rows last copied by CopyRow.
        /// </summary>
        public WELVINIACsv RowClipboard;
        /// <summary>
        /// Built on first use and reused until closed, so its search cursor and column choice
        /// survive between uses.
        /// </summary>
        public FormFind FindForm;

        public MainForm()
        {
            Text = "SolmeLor";
            Width = 1000;
            Height = 700;
            tabControl.Dock = DockStyle.Fill;
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem item = AddMenu(menu, "文件(&F)");
            // A tab is added only when the view reports that it made or opened a table.
            AddItem(item, "新建", Keys.Control | Keys.N, delegate { CsvDataView view = new CsvDataView(); if (view.New()) AddPage(view); });
            AddItem(item, "打开", Keys.Control | Keys.O, delegate { CsvDataView view = new CsvDataView(); if (view.Open()) AddPage(view); });
            AddItem(item, "打开Excel", Keys.None, delegate { CsvDataView view = new CsvDataView(); if (view.OpenExcel()) AddPage(view); });
            AddItem(item, "添加CSV", Keys.None, delegate { Run(v => { if (v.Add()) v.SetModify(true); }); });
            // Saving can change the file name, so the tab caption is refreshed from the view's
            // title.
            AddItem(item, "保存", Keys.Control | Keys.S, delegate { Run(v => { v.Save(); v.Parent.Text = v.GetTitle(); }); });
            AddItem(item, "另存为", Keys.None, delegate { Run(v => { v.SaveAs(); v.Parent.Text = v.GetTitle(); }); });
            // Split save runs only for a positive whole number; a cancelled prompt gives an empty
            // string, which fails the parse.
            AddItem(item, "分割保存", Keys.None, delegate { Run(v => { int count; if (int.TryParse(Ask("每个文件的行数", "1000"), out count) && count > 0) v.SaveAs(count); }); });
            // ConfirmSave returns false when Cancel is chosen, and the tab then stays open.
            AddItem(item, "关闭", Keys.Control | Keys.W, delegate { if (tabControl.SelectedTab != null && ConfirmSave(GetView())) { tabControl.Focus(); tabControl.TabPages.Remove(tabControl.SelectedTab); } });
            AddItem(item, "退出", Keys.None, delegate { Close(); });
            item = AddMenu(menu, "编辑(&E)");
            // Copying overwrites the clipboard, and the paste items pass whatever it holds, null
            // before any copy, to the view.
            AddItem(item, "复制行", Keys.None, delegate { Run(v => RowClipboard = v.CopyRow()); });
            AddItem(item, "粘贴行", Keys.None, delegate { Run(v => { if (v.PasteRow(RowClipboard)) v.SetModify(true); }); });
            AddItem(item, "粘贴替换", Keys.None, delegate { Run(v => Changed(v, v.PasteReplace(RowClipboard))); });
            AddItem(item, "粘贴合并", Keys.None, delegate { Run(v => Changed(v, v.PasteMerge(RowClipboard))); });
            // Delete reports no count, so the number of removed rows is the row count before minus
            // the count after.
            AddItem(item, "删除行", Keys.None, delegate { Run(v => { int count = v.Csv.RowAll.Count; v.Delete(); Changed(v, count - v.Csv.RowAll.Count); }); });
            AddItem(item, "查找替换", Keys.Control | Keys.F, delegate { ShowFind(); });
            AddItem(item, "编辑文本", Keys.None, delegate { Run(v => v.EditText()); });
            AddItem(item, "编辑HTML", Keys.None, delegate { Run(v => v.EditHtml()); });
            AddItem(item, "当前时间", Keys.None, delegate { Run(v => v.EditDateTime()); });
            AddItem(item, "附件", Keys.None, delegate { Run(v => v.Attachment()); });
            AddItem(item, "站点文件", Keys.None, delegate { Run(v => v.EditFile()); });
            AddItem(item, "打开文件", Keys.None, delegate { Run(v => v.BrowseFile()); });
            item = AddMenu(menu, "字段(&D)");
            AddItem(item, "字段设置", Keys.None, delegate { Run(v => v.Property()); });
            // The removed column count is worked out the same way, from the field count before and
            // after.
            AddItem(item, "删除列", Keys.None, delegate { Run(v => { int count = v.Csv.FieldNames.Length; v.DeleteField(); Changed(v, count - v.Csv.FieldNames.Length); }); });
            AddItem(item, "删除重复行", Keys.None, delegate { Run(v => v.DeleteRepeatField()); });
            AddItem(item, "复制列", Keys.None, delegate { Run(v => v.CopyField()); });
            AddItem(item, "格式化列", Keys.None, delegate { Run(v => v.FormatField()); });
            AddItem(item, "文件改名", Keys.None, delegate { Run(v => BatchFiles(v, true)); });
            AddItem(item, "下载文件", Keys.None, delegate { Run(v => BatchFiles(v, false)); });
            item = AddMenu(menu, "工具(&T)");
            // The check result opens as a new tab that uses the checked view's SM as its field
            // settings.
            AddItem(item, "检查全部", Keys.None, delegate { Run(v => AddTable(v.Csv.CheckAll(v.SM), v.SM)); });
            AddItem(item, "比较表格", Keys.None, delegate { Run(v => Compare(v)); });
            StatusStrip status = new StatusStrip();
            status.Items.Add(statusLabel);
            status.Items.Add(progressBar);
            // Order matters: docking is laid out from the last added control, so the menu and
            // status strip take their edges first and the tab control fills what is left.
            Controls.Add(tabControl);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        ToolStripMenuItem AddMenu(MenuStrip menu, string text)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            menu.Items.Add(item);
            return item;
        }

        void AddItem(ToolStripMenuItem menu, string text, Keys keys, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            item.ShortcutKeys = keys;
            menu.DropDownItems.Add(item);
        }

        void Run(Action<CsvDataView> job)
        {
            CsvDataView view = GetView();
            // A cell being edited is ended first, so its value is kept and the job does not
            // change the grid under the open editor.
            if (view != null && view.EndEdit())
            {
                job(view);
            }
        }

        public CsvDataView GetView()
        {
            if (tabControl.SelectedTab == null)
            {
                return null;
            }
            // The view is the first control of its page, as AddPage places it; the as cast yields
            // null for any other control.
            return tabControl.SelectedTab.Controls[0] as CsvDataView;
        }

        public void AddPage(CsvDataView view)
        {
            TabPage page = new TabPage(view.GetTitle());
            view.Dock = DockStyle.Fill;
            page.Controls.Add(view);
            tabControl.TabPages.Add(page);
            // The new tab becomes selected, so later menu jobs act on it.
            tabControl.SelectedTab = page;
        }

        /// <summary>
        /// Opens a CSV file in a new tab.
        /// </summary>
        public CsvDataView OpenFile(string fileName)
        {
            CsvDataView view = new CsvDataView();
            view.Open(fileName);
            AddPage(view);
            return view;
        }

        /// <summary>
        /// Shows a computed table (the result of CheckAll or CompareCsv) in a new tab.
        /// </summary>
        public CsvDataView AddTable(WELVINIACsv csv, PropertyControl ctrl)
        {
            CsvDataView view = new CsvDataView();
            view.New(csv, ctrl);
            AddPage(view);
            return view;
        }

        void Compare(CsvDataView view)
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "CSV文件（*.csv）|*.csv|所有文件|*.*";
            // The comparison uses the column of the current cell; with no current cell the file
            // dialog is not shown.
            if (view.CurrentCell != null && openFile.ShowDialog() == DialogResult.OK)
            {
                CompareFile(view, openFile.FileName, view.CurrentCell.ColumnIndex);
            }
        }

        /// <summary>
        /// Compares the table with a CSV file on column col and shows the rows that differ.
        /// </summary>
        public CsvDataView CompareFile(CsvDataView view, string fileName, int col)
        {
            WELVINIACsv csv = new WELVINIACsv(true, ',', 0, 0);
            csv.Load(fileName, null, false);
            WELVINIACsv result = view.Csv.CompareCsv(csv, col, false);
            // A null result shows a message and opens no tab, and the caller gets null.
            if (result == null)
            {
                MessageBox.Show("两个表格的字段不同，不能比较！");
                return null;
            }
            return AddTable(result, view.SM);
        }

        /// <summary>
        /// Renames (or downloads) the files named in the current column to the names in the
        /// column asked for.
        /// </summary>
        void BatchFiles(CsvDataView view, bool rename)
        {
            if (view.CurrentCell == null)
            {
                return;
            }
            // The target column is asked for by name; a cancelled prompt gives an empty name, and
            // any name that yields a negative index ends the job.
            int col = view.Csv.GetFieldIndex(Ask("目标列名", ""));
            if (col < 0)
            {
                return;
            }
            // The progress bar gets one step per row before the view advances it.
            progressBar.Maximum = view.Csv.RowAll.Count;
            // Rename takes the strip item, while Download takes the ProgressBar control inside it.
            int count = rename ? view.Rename(view.CurrentCell.ColumnIndex, col, progressBar)
                : view.Download(view.CurrentCell.ColumnIndex, col, progressBar.ProgressBar);
            SetStatus("完成 " + count + " 个文件");
        }

        string Ask(string title, string text)
        {
            FormText form = new FormText();
            form.Text = title;
            form.SetText(text);
            // OK gives the text trimmed; Cancel gives an empty string, which callers cannot tell
            // apart from an empty answer.
            return form.ShowDialog(this) == DialogResult.OK ? form.GetText().Trim() : "";
        }

        void ShowFind()
        {
            // A closed modeless form is disposed, so a new dialog is built after the user closes
            // the old one.
            if (FindForm == null || FindForm.IsDisposed)
            {
                FindForm = new FormFind(this);
            }
            // Showing with an owner keeps the dialog above the main window; FillFields refreshes
            // the columns for the current tab even if the dialog was already open.
            FindForm.Show(this);
            FindForm.FillFields();
        }

        public void SetStatus(string text)
        {
            statusLabel.Text = text;
        }

        public void Changed(CsvDataView view, int count)
        {
            // A zero count leaves the modified flag as it was, but the count is still shown.
            if (count > 0)
            {
                view.SetModify(true);
            }
            SetStatus("共 " + count + " 处");
        }

        /// <summary>
        /// Asks to save a modified table; false when the user cancels.
        /// </summary>
        public bool ConfirmSave(CsvDataView view)
        {
            if (view == null || !view.Modify)
            {
                return true;
            }
            DialogResult res = MessageBox.Show("是否保存对“" + view.GetTitle() + "”的修改？", "提示信息",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (res == DialogResult.Yes)
            {
                view.Save();
            }
            // Yes saves and lets the close go on, No lets it go on unsaved, and Cancel blocks it.
            return res != DialogResult.Cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Modified tabs are asked about in turn; Cancel on any one stops the whole close, and
            // later tabs are not asked.
            foreach (TabPage page in tabControl.TabPages)
            {
                if (!ConfirmSave(page.Controls[0] as CsvDataView))
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Command 1045 carries a file to open (see Program.SendText).
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Win32.WM_COPYDATA)
            {
                if (m.WParam == (IntPtr)1045)
                {
                    string text;
                    IntPtr stringcode;
                    // The window is brought forward and the file opened only when the message data
                    // yields text.
                    if (Program.TryGetText(m.LParam, out text, out stringcode))
                    {
                        Win32.SetForegroundWindow(Program.MainWindow.Handle);
                        OpenFile(text);
                        // A minimized window is restored as maximized so the new tab can be seen.
                        if (this.WindowState == FormWindowState.Minimized)
                            this.WindowState = FormWindowState.Maximized;
                    }
                }
            }
            // Every message, including a handled copy-data one, still goes on to the base handler.
            base.WndProc(ref m);
        }
    }
}
