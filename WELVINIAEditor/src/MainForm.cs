/*
 * Runs the editor's main window, which holds three areas that share state through control tags.
 * The tab strip holds one SyntaxEditor per page, stored in the page's Tag. The tree lists sites
 * read from ftp.xml, and its folders load only when expanded. The side list shows saved snippets,
 * search hits or database tables. Tree nodes keep a path in Tag and mark their kind by ImageIndex:
 * 0 is a site root, 1 is a folder, and higher values are files. In the list, 2 marks a document
 * snippet and 3 a table. Toolbar and menu handlers read the current editor from the selected tab
 * and pass paths to OpenEditor, which reuses an open tab or builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WELVINIADatabase;
using Welneza;

namespace WELVINIAEditor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// One find dialog shared by every tab. Each find command points its rt field at the
        /// current editor before showing it, so the dialog follows whichever tab it was last opened
        /// from.
        /// </summary>
        public FindForm FindWindow = new FindForm();
        /// <summary>
        /// Selects what the search button does: 0 searches the current editor, 1 searches files
        /// under the current project's root, 2 searches under every tree root, and 3 runs the box
        /// text as a query against Db. The search-type menu handlers set it along with the
        /// drop-down caption.
        /// </summary>
        public int SearchType = 0;
        public Dictionary<string, string> Copys = new Dictionary<string, string>();
        /// <summary>
        /// Database handle loaded from a project's connection.data.config by dataMenuItem_Click or
        /// toolStripButtonDb_Click. Table double-clicks and search mode 3 pass it to TableForm, so
        /// it always refers to whichever project was loaded last.
        /// </summary>
        private XMLSIDb Db;
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds an empty editor tab. Unlike OpenEditor, it neither resizes the tab headers nor
        /// selects the new page, so the window title changes while the previously selected tab
        /// stays in front.
        /// </summary>
        private void toolStripButtonNew_Click(object sender, EventArgs e)
        {
            SyntaxEditor myRichTextBox = new SyntaxEditor();
            myRichTextBox.Size = new System.Drawing.Size(300, 300);
            myRichTextBox.Dock = DockStyle.Fill;
            myRichTextBox.Location = new System.Drawing.Point(3, 3);
            myRichTextBox.Font = new System.Drawing.Font("新宋体", 9.0F,
                                        System.Drawing.FontStyle.Regular,
                                        System.Drawing.GraphicsUnit.Point,
                                        ((byte)(134)));
            myRichTextBox.Name = "myRichTextBox";
            myRichTextBox.TabIndex = 0;
            myRichTextBox.BorderStyle = BorderStyle.FixedSingle;
            myRichTextBox.ContextMenuStrip = this.contextMenuEditor;
            TabPage myPage = new TabPage();
            myPage.Text = myRichTextBox.GetTitle();
            SetTitle(myRichTextBox.GetTitle());
            myPage.ImageIndex = 1;
            myPage.Tag = myRichTextBox;
            myPage.Controls.Add(myRichTextBox);
            myRichTextBox.AutoWordSelection = true;
            myRichTextBox.AutoWordSelection = false;
            tabControlMain.TabPages.Add(myPage);
        }
        /// <summary>
        /// Finds the tab to show after closing tab index. It takes the page with the latest
        /// SelectTime, skipping index itself and any time older than one month, and falls back to
        /// 0. Example: SelectTimes 10:00, 10:05 and 10:02 while closing index 1 give 2. Every
        /// page's Tag must hold a SyntaxEditor here, because SelectTime is read from each one.
        /// </summary>
        private int GetLastSelect(int index)
        {
            DateTime maxtime = DateTime.Now.AddMonths(-1);
            int indexMax = 0;
            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                SyntaxEditor edit = tabControlMain.TabPages[i].Tag as SyntaxEditor;
                if (maxtime < edit.SelectTime && i != index)
                {
                    maxtime = edit.SelectTime;
                    indexMax = i;
                }
            }
            return indexMax;
        }
        /// <summary>
        /// Closes a tab through FlatTabControl.CloseClick, which MainForm_Load wires up. A modified
        /// editor prompts Yes/No/Cancel: Yes saves first, No discards the changes, and Cancel
        /// leaves the page open.
        /// </summary>
        public void CloseTab(int index)
        {
            // The fallback tab is selected before the prompt appears, so after a Cancel the page
            // survives but that other tab stays in front.
            tabControlMain.SelectedIndex = GetLastSelect(index);
            if (tabControlMain.TabPages[index].Tag is SyntaxEditor)
            {
                SyntaxEditor rt = tabControlMain.TabPages[index].Tag as SyntaxEditor;
                if (rt != null)
                {
                    if (rt.Modify)
                    {
                        DialogResult result = MessageBox.Show("当前文档已经被修改，是否保存？", "提示信息", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (result == DialogResult.Cancel)
                        {
                            return;
                        }
                        else if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            rt.Save();
                        }
                    }
                    // Disposing the TabPage removes it from tabControlMain and disposes the editor
                    // inside it as a child control.
                    tabControlMain.TabPages[index].Dispose();
                }
            }
        }
        /// <summary>
        /// The caption becomes "title - WELVINIAEditor". Callers pass either GetTitle() or the full
        /// FileName, so the caption varies with the caller.
        /// </summary>
        public void SetTitle(string title)
        {
            this.Text = title + " - WELVINIAEditor";
        }
        public void SetStatusText(string text)
        {
            toolStripStatusLabel1.Text = text;
        }
        /// <summary>
        /// Order at startup: the close callback is hooked up, tree roots are built from ftp.xml,
        /// then the side list is filled from document.xml. Both files are read from the application
        /// base directory, and XmlDocument.Load throws if either one is missing.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            tabControlMain.CloseClick = new FlatTabControl.CloseClickEvent(CloseTab);
            LoadTree();
            LoadDocument();
        }

        /// <summary>
        /// Each editor context-menu command acts on the editor held in the selected page's Tag, and
        /// does nothing when that Tag isn't a SyntaxEditor.
        /// </summary>
        private void toolStripMenuEditorSelectAll_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.SelectAll();
            }
        }

        private void toolStripMenuEditorCut_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Cut();
            }
        }

        private void toolStripMenuEditorCopy_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Copy();
            }
        }

        private void toolStripMenuEditorPaste_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Paste();
            }
        }

        private void toolStripMenuEditorRemark_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Remark();
            }
        }

        private void toolStripMenuEditorUnremark_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.UnRemark();
            }
        }

        /// <summary>
        /// Runs the editor's Trim on the current tab, the command shown as the blank-filtering
        /// entry in the editor menu.
        /// </summary>
        private void toolStripMenuEditorSpace_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Trim();
            }
        }

        private void toolStripMenuItemUnDo_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Undo();
            }
        }

        private void toolStripMenuItemReDo_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Redo();
            }
        }

        /// <summary>
        /// Flips WordWrap on the current editor, then sets AutoWordSelection to true and back to
        /// false. This is the same pair that runs after each editor is created in this class.
        /// </summary>
        private void toolStripMenuEditorAutoLine_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.WordWrap = !rt.WordWrap;
                rt.AutoWordSelection = true;
                rt.AutoWordSelection = false;
            }
        }

        /// <summary>
        /// Shows the current file in the tree. LoadNode expands each folder on the path and selects
        /// the file's node. Editors whose FileName is empty are skipped.
        /// </summary>
        private void toolStripMenuEditorOpenFolder_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null && rt.FileName != "")
            {
                LoadNode(this.treeView1.Nodes, rt.FileName);
            }
        }

        /// <summary>
        /// Points the shared find dialog at the current editor, preloads any selected text as the
        /// search term, and restores the dialog if it was minimized before showing it.
        /// </summary>
        private void toolStripMenuEditorFind_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    FindWindow.rt = rt;
                    if (rt.SelectedText != string.Empty)
                        FindWindow.cboFind.Text = rt.SelectedText;
                    FindWindow.WindowState = FormWindowState.Normal;
                    FindWindow.Show();
                }
            }
        }

        /// <summary>
        /// Open() with no argument decides for itself which file to load, and a tab is added only
        /// when it returns true. There is no check for duplicates here, so a file that is already
        /// open can get a second tab.
        /// </summary>
        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            SyntaxEditor myRichTextBox = new SyntaxEditor();
            myRichTextBox.Size = new System.Drawing.Size(300, 300);
            myRichTextBox.Dock = DockStyle.Fill;
            myRichTextBox.Location = new System.Drawing.Point(3, 3);
            myRichTextBox.Font = new System.Drawing.Font("新宋体", 9.0F,
                                        System.Drawing.FontStyle.Regular,
                                        System.Drawing.GraphicsUnit.Point,
                                        ((byte)(134)));
            myRichTextBox.Name = "myRichTextBox";
            myRichTextBox.TabIndex = 0;
            myRichTextBox.BorderStyle = BorderStyle.FixedSingle;
            myRichTextBox.ContextMenuStrip = this.contextMenuEditor;
            if (myRichTextBox.Open())
            {
                TabPage myPage = new TabPage();
                myPage.Text = myRichTextBox.GetTitle();
                SetTitle(myRichTextBox.FileName);
                myPage.ImageIndex = 1;
                myPage.Tag = myRichTextBox;
                myPage.Controls.Add(myRichTextBox);
                myPage.AutoScroll = true;
                tabControlMain.TabPages.Add(myPage);
                tabControlMain.SelectedTab = myPage;
                myRichTextBox.AutoWordSelection = true;
                myRichTextBox.AutoWordSelection = false;
            }
        }

        /// <summary>
        /// After saving, the tab caption is refreshed from GetTitle() and the window caption from
        /// FileName, so both reflect the state after the save.
        /// </summary>
        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Save();
                tabControlMain.SelectedTab.Text = rt.GetTitle();
                SetTitle(rt.FileName);
            }
        }

        /// <summary>
        /// Saves every open editor in tab order. Unlike a single save, it leaves tab captions and
        /// the window title unchanged.
        /// </summary>
        private void toolStripButtonSaveAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                SyntaxEditor rt = tabControlMain.TabPages[i].Tag as SyntaxEditor;
                if (rt != null)
                {
                    rt.Save();
                }
            }
        }

        /// <summary>
        /// Only the first of several dropped files is opened. OpenEditor brings its tab forward if
        /// the file is already open.
        /// </summary>
        private void tabControlMain_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] files = (String[])e.Data.GetData(DataFormats.FileDrop);
                OpenEditor(files[0]);
            }
        }
        /// <summary>
        /// Opens fileName in a tab, or focuses an existing tab whose editor has the same FileName.
        /// The comparison is an exact string match, so the same file under a different spelling or
        /// case opens a second tab.
        /// </summary>
        public void OpenEditor(string fileName)
        {
            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                SyntaxEditor tmp = tabControlMain.TabPages[i].Tag as SyntaxEditor;
                if (tmp != null && tmp.FileName == fileName)
                {
                    tabControlMain.SelectedIndex = i;
                    tmp.Focus();
                    return;
                }
            }
            // Tab header width shares the control width, less 30, among the tabs including the new
            // one, clamped to 80..150. Example: width 715 with 4 tabs gives 685/5 = 137. With 1
            // tab it gives 342, clamped to 150. With 10 tabs it gives 62, raised to 80.
            int cx = (tabControlMain.Width - 30) / (tabControlMain.TabCount + 1);
            if (cx > 150)
            {
                tabControlMain.ItemSize = new Size(150, 22);
            }
            else if (cx > 80)
            {
                tabControlMain.ItemSize = new Size(cx, 22);
            }
            else
            {
                tabControlMain.ItemSize = new Size(80, 22);
            }
            SyntaxEditor myRichTextBox = new SyntaxEditor();
            myRichTextBox.Size = new System.Drawing.Size(300, 300);
            myRichTextBox.Dock = DockStyle.Fill;
            myRichTextBox.Location = new System.Drawing.Point(3, 3);
            myRichTextBox.Font = new System.Drawing.Font("新宋体", 9.0F,
                                        System.Drawing.FontStyle.Regular,
                                        System.Drawing.GraphicsUnit.Point,
                                        ((byte)(134)));
            myRichTextBox.Name = "myRichTextBox";
            myRichTextBox.TabIndex = 0;
            myRichTextBox.BorderStyle = BorderStyle.FixedSingle;
            myRichTextBox.ContextMenuStrip = this.contextMenuEditor;
            myRichTextBox.Open(fileName);
            TabPage myPage = new TabPage();
            myPage.Text = myRichTextBox.GetTitle();
            SetTitle(myRichTextBox.FileName);
            myPage.ImageIndex = 1;
            myPage.Tag = myRichTextBox;
            myPage.Controls.Add(myRichTextBox);
            myPage.AutoScroll = true;
            tabControlMain.TabPages.Add(myPage);
            tabControlMain.SelectedTab = myPage;
            myRichTextBox.AutoWordSelection = true;
            myRichTextBox.AutoWordSelection = false;
        }
        /// <summary>
        /// Opens fileName and moves to the first match of find. The body matches the one-argument
        /// overload apart from the search steps.
        /// </summary>
        public void OpenEditor(string fileName, string find)
        {
            int index = 0;
            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                SyntaxEditor tmp = tabControlMain.TabPages[i].Tag as SyntaxEditor;
                if (tmp != null && tmp.FileName == fileName)
                {
                    // An open tab for this file is reused only when find is found in it. Otherwise
                    // the loop goes on, and if no tab matches, a new tab is opened for the same
                    // file even though one already shows it.
                    index = tmp.Find(find, RichTextBoxFinds.None);
                    if (index != -1)
                    {
                        tabControlMain.SelectedIndex = i;
                        tmp.Focus();
                        return;
                    }
                }
            }
            int cx = (tabControlMain.Width - 30) / (tabControlMain.TabCount + 1);
            if (cx > 150)
            {
                tabControlMain.ItemSize = new Size(150, 22);
            }
            else if (cx > 80)
            {
                tabControlMain.ItemSize = new Size(cx, 22);
            }
            else
            {
                tabControlMain.ItemSize = new Size(80, 22);
            }
            SyntaxEditor myRichTextBox = new SyntaxEditor();
            myRichTextBox.Size = new System.Drawing.Size(300, 300);
            myRichTextBox.Dock = DockStyle.Fill;
            myRichTextBox.Location = new System.Drawing.Point(3, 3);
            myRichTextBox.Font = new System.Drawing.Font("新宋体", 9.0F,
                                        System.Drawing.FontStyle.Regular,
                                        System.Drawing.GraphicsUnit.Point,
                                        ((byte)(134)));
            myRichTextBox.Name = "myRichTextBox";
            myRichTextBox.TabIndex = 0;
            myRichTextBox.BorderStyle = BorderStyle.FixedSingle;
            myRichTextBox.ContextMenuStrip = this.contextMenuEditor;
            myRichTextBox.Open(fileName);
            TabPage myPage = new TabPage();
            myPage.Text = myRichTextBox.GetTitle();
            SetTitle(myRichTextBox.FileName);
            myPage.ImageIndex = 1;
            myPage.Tag = myRichTextBox;
            myPage.Controls.Add(myRichTextBox);
            myPage.AutoScroll = true;
            tabControlMain.TabPages.Add(myPage);
            tabControlMain.SelectedTab = myPage;
            myRichTextBox.AutoWordSelection = true;
            myRichTextBox.AutoWordSelection = false;
            // The new editor is searched once it has been added and selected. It gets focus only
            // on a match, and with no match it stays at its default position.
            index = myRichTextBox.Find(find);
            if (index != -1)
            {
                myRichTextBox.Focus();
            }
        }

        /// <summary>
        /// Accepts only Explorer-style file drops. Any other data gets DragDropEffects.None, so
        /// tabControlMain_DragDrop never sees it.
        /// </summary>
        private void tabControlMain_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Looks for the first modified editor and asks once with OK/Cancel, because both answers
        /// leave the loop. OK saves every tab and lets the window close, while Cancel stops the
        /// close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            for (int i = 0; i < tabControlMain.TabCount; i++)
            {
                SyntaxEditor rt = tabControlMain.TabPages[i].Tag as SyntaxEditor;
                if (rt != null && rt.Modify)
                {
                    DialogResult result = MessageBox.Show("一个或更多的文档已经被修改，是否保存后退出？", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        toolStripButtonSaveAll_Click(sender, e);
                        break;
                    }
                    else if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// The same as the editor menu's Find: it repoints the shared dialog and seeds it with the
        /// selection.
        /// </summary>
        private void toolStripButtonFind_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    FindWindow.rt = rt;
                    if (rt.SelectedText != string.Empty)
                        FindWindow.cboFind.Text = rt.SelectedText;
                    FindWindow.WindowState = FormWindowState.Normal;
                    FindWindow.Show();
                }
            }
        }

        private void toolStripButtonRemark_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    rt.Remark();
                }
            }
        }

        private void toolStripButtonUnremark_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    rt.UnRemark();
                }
            }
        }

        /// <summary>
        /// Only WM_COPYDATA whose WParam is 1045 is handled. Its LParam goes to Program.TryGetText,
        /// and the text it returns is opened as a file path. The window is brought forward and
        /// restored from minimized. Every message, handled or not, still reaches base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Win32.WM_COPYDATA)
            {
                if (m.WParam == (IntPtr)1045)
                {
                    string text;
                    IntPtr stringcode;
                    if (Program.TryGetText(m.LParam, out text, out stringcode))
                    {
                        // The window is raised before the file opens. A minimized window comes
                        // back maximized, not at its normal size.
                        Win32.SetForegroundWindow(Program.MainWindow.Handle);
                        OpenEditor(text);
                        if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                            this.WindowState = FormWindowState.Maximized;
                    }
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Ctrl+S from the editor menu takes the same path as the toolbar Save button, captions
        /// included.
        /// </summary>
        private void toolStripMenuEditorSave_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.Save();
                tabControlMain.SelectedTab.Text = rt.GetTitle();
                SetTitle(rt.FileName);
            }
        }

        /// <summary>
        /// After SaveAs the editor may have a new FileName, so both the tab caption and the window
        /// caption are read again.
        /// </summary>
        private void toolStripMenuEditorSaveAs_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                rt.SaveAs();
                tabControlMain.SelectedTab.Text = rt.GetTitle();
                SetTitle(rt.FileName);
            }
        }

        /// <summary>
        /// Stamps SelectTime each time a tab is selected. GetLastSelect later compares these stamps
        /// to choose the tab to show after a close.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControlMain.SelectedTab != null)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    rt.SelectTime = DateTime.Now;
                    SetTitle(rt.FileName);
                }
            }
        }

        /// <summary>
        /// Opens the file named by the token under the caret. The enclosing tag is scanned for a
        /// &lt;page app="..."&gt; value; with one, the token resolves inside that app's page
        /// folder, and without one it resolves relative to the current file through
        /// Program.ConvertRelativeUrl.
        /// </summary>
        private void toolStripMenuEditorOpenFile_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                string text = rt.Text;
                int pos = rt.SelectionStart;
                int ipos = pos;
                int lastpos = 0;
                int firstpos = 0;
                int apppos = 0;
                int append = 0;
                // apppos..append bound the enclosing markup tag. This forward scan stops at the
                // first '>' at or after the caret.
                while (ipos < text.Length)
                {
                    if (text[ipos] == '>')
                    {
                        append = ipos;
                        break;
                    }
                    ipos++;
                }
                ipos = pos;
                // This scan steps back from the caret to the nearest '<'. Position 0 is never
                // checked, so apppos stays 0 when no '<' is found after it.
                while (ipos > 0)
                {
                    if (text[ipos] == '<')
                    {
                        apppos = ipos;
                        break;
                    }
                    ipos--;
                }
                ipos = pos;
                string app = "";
                // The app value is cut from after "app=\"" up to the next quote. Example: node
                // <page app="shop" x gives indexapp 6, the value starts at 11, the closing quote
                // is at 15, and app becomes "shop".
                if (apppos >= 0 && append > 0)
                {
                    string node = text.Substring(apppos, append - apppos);
                    if (node.StartsWith("<page"))
                    {
                        int indexapp = node.IndexOf("app=");
                        if (indexapp > 0)
                        {
                            int indexend = node.IndexOf("\"", indexapp + 6);
                            if (indexend > 0)
                            {
                                app = node.Substring(indexapp + 5, indexend - indexapp - 5);
                            }
                        }
                    }
                }
                // The token ends at the first ')', '"', ',', '~' or '%' at or after the caret, and
                // lastpos is exclusive.
                while (ipos < text.Length)
                {
                    if (text[ipos] == ')' || text[ipos] == '\"' || text[ipos] == ',' || text[ipos] == '~' || text[ipos] == '%')
                    {
                        lastpos = ipos;
                        break;
                    }
                    ipos++;
                }
                ipos = pos;
                // The token starts one past the nearest such delimiter, or '(' instead of ')', at
                // or before the caret. If none is found, firstpos stays 0 and nothing is opened.
                while (ipos > 0)
                {
                    if (text[ipos] == '(' || text[ipos] == '\"' || text[ipos] == ',' || text[ipos] == '~' || text[ipos] == '%')
                    {
                        firstpos = ipos + 1;
                        break;
                    }
                    ipos--;
                }
                // Example: with href="img/a.png" and the caret inside, the delimiters are the two
                // quotes, so src is img/a.png.
                if (firstpos > 0 && lastpos > 0)
                {
                    string src = text.Substring(firstpos, lastpos - firstpos);
                    if (src != "")
                    {
                        if (app != "")
                        {
                            src = GetAppsFile(rt.FileName, app, src);
                        }
                        else
                        {
                            src = Program.ConvertRelativeUrl(rt.FileName, src);
                        }
                        try
                        {
                            // When the resolved path doesn't exist, the same path with ".config"
                            // appended is opened instead.
                            if (File.Exists(src))
                            {
                                Program.MainWindow.OpenEditor(src);
                            }
                            else
                            {
                                Program.MainWindow.OpenEditor(src + ".config");
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks up from the file's folder to the first ancestor that contains an "apps" folder,
        /// and returns "" when none is found. Example: from D:\w\apps\shop\page\a.html with app
        /// "shop" and src "b.html", the walk stops at D:\w and the result is
        /// D:\w\apps\shop\page\b.html.
        /// </summary>
        private string GetAppsFile(string file, string app, string src)
        {
            string root = Path.GetDirectoryName(file);
            do
            {
                if (Directory.Exists(Path.Combine(root, "apps")))
                {
                    break;
                }
                root = Path.GetDirectoryName(root);
            }
            while (root != null);
            if (root == null)
            {
                return "";
            }
            return Path.Combine(root, "apps", app, "page", src);
        }

        /// <summary>
        /// Treats the delimited token under the caret as an app name and opens that app's
        /// data\default.db, falling back to default.db.config. The token is found with the same
        /// scans as the file command.
        /// </summary>
        private void toolStripMenuEditorOpenDb_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                string text = rt.Text;
                int pos = rt.SelectionStart;
                int ipos = pos;
                int lastpos = 0;
                int firstpos = 0;
                while (ipos < text.Length)
                {
                    if (text[ipos] == ')' || text[ipos] == '\"' || text[ipos] == ',' || text[ipos] == '~' || text[ipos] == '%')
                    {
                        lastpos = ipos;
                        break;
                    }
                    ipos++;
                }
                ipos = pos;
                while (ipos > 0)
                {
                    if (text[ipos] == '(' || text[ipos] == '\"' || text[ipos] == ',' || text[ipos] == '~' || text[ipos] == '%')
                    {
                        firstpos = ipos + 1;
                        break;
                    }
                    ipos--;
                }
                if (firstpos > 0 && lastpos > 0)
                {
                    string dbName = text.Substring(firstpos, lastpos - firstpos);
                    if (dbName != "")
                    {
                        string root = Path.GetDirectoryName(rt.FileName);
                        do
                        {
                            if (Directory.Exists(Path.Combine(root, "apps")))
                            {
                                break;
                            }
                            root = Path.GetDirectoryName(root);
                        }
                        while (root != null);
                        // Example: the token "shop" under root D:\w gives
                        // D:\w\apps\shop\data\default.db.
                        dbName = Path.Combine(root, "apps", dbName, "data", "default.db");
                        try
                        {
                            if (File.Exists(dbName))
                            {
                                Program.MainWindow.OpenEditor(dbName);
                            }
                            else
                            {
                                Program.MainWindow.OpenEditor(dbName + ".config");
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends the selected text directly to the "Help" app setting and hands the result to
        /// Process.Start. With no selection, the bare setting value is started.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    string help = System.Configuration.ConfigurationManager.AppSettings["Help"] + rt.SelectedText;
                    System.Diagnostics.Process.Start(help);
                }
            }
        }

        /// <summary>
        /// Opens the path stored in the clicked menu item's Tag.
        /// </summary>
        private void Edit_Click(object sender, EventArgs e)
        {
            string file = (string)((ToolStripMenuItem)sender).Tag;
            OpenEditor(file);
        }

        /// <summary>
        /// Builds a popup menu at the mouse pointer with one item per name that
        /// HtmlFileEdit.GetFunction returns for the current file. Each item's Tag keeps the name
        /// for Function_Click.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    ContextMenuStrip menu = new ContextMenuStrip();
                    ToolStripMenuItem min;
                    HtmlFileEdit div = new HtmlFileEdit(rt.FileName, rt.Text);
                    List<string> cssFiles = div.GetFunction();
                    for (int i = 0; i < cssFiles.Count; i++)
                    {
                        min = new ToolStripMenuItem(cssFiles[i]);
                        min.Tag = cssFiles[i];
                        min.Click += new EventHandler(Function_Click);
                        menu.Items.Add(min);
                    }
                    menu.Show(System.Windows.Forms.Control.MousePosition.X, Control.MousePosition.Y);
                }
            }
        }
        /// <summary>
        /// Jumps to the first occurrence of the chosen name in the current editor, and gives it
        /// focus only when found.
        /// </summary>
        private void Function_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    string cssFile = (string)((ToolStripMenuItem)sender).Tag;
                    int index = rt.Find(cssFile);
                    if (index != -1)
                    {
                        rt.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Passes each file from HtmlFileEdit.GetFiles(".css") to HtmlCss.Parse, then calls Create
        /// with the current text and a target of the file name plus ".css", and opens that target.
        /// Example: page.html gives page.html.css.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount > 0)
            {
                SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
                if (rt != null)
                {
                    HtmlCss css = new HtmlCss();
                    HtmlFileEdit div = new HtmlFileEdit(rt.FileName, rt.Text);
                    List<string> cssFiles = div.GetFiles(".css");
                    for (int i = 0; i < cssFiles.Count; i++)
                    {
                        css.Parse(cssFiles[i]);
                    }
                    css.Create(rt.FileName + ".css", rt.Text);
                    OpenEditor(rt.FileName + ".css");
                }
            }
        }

        /// <summary>
        /// Treats the delimited token under the caret as a CSS name and opens the first linked .css
        /// file that defines it. Within each file it checks "." + name before "#" + name.
        /// </summary>
        private void 定位CSSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                string text = rt.Text;
                int pos = rt.SelectionStart;
                int ipos = pos;
                int lastpos = 0;
                int firstpos = 0;
                while (ipos < text.Length)
                {
                    if (text[ipos] == ')' || text[ipos] == '\"' || text[ipos] == ',' || text[ipos] == '~' || text[ipos] == '%')
                    {
                        lastpos = ipos;
                        break;
                    }
                    ipos++;
                }
                ipos = pos;
                while (ipos > 0)
                {
                    if (text[ipos] == '(' || text[ipos] == '\"' || text[ipos] == ',' || text[ipos] == '~' || text[ipos] == '%')
                    {
                        firstpos = ipos + 1;
                        break;
                    }
                    ipos--;
                }
                if (firstpos > 0 && lastpos > 0)
                {
                    string cssName = text.Substring(firstpos, lastpos - firstpos);
                    if (cssName != "")
                    {
                        HtmlFileEdit div = new HtmlFileEdit(rt.FileName, rt.Text);
                        List<string> cssFiles = div.GetFiles(".css");
                        for (int i = 0; i < cssFiles.Count; i++)
                        {
                            string css = SyntaxEditor.OpenTextFile(cssFiles[i]);
                            // IndexOf must be greater than 0, so a selector at the very first
                            // character of a file is not counted as a match.
                            if (css.IndexOf("." + cssName) > 0)
                            {
                                OpenEditor(cssFiles[i], "." + cssName);
                                return;
                            }
                            else if (css.IndexOf("#" + cssName) > 0)
                            {
                                OpenEditor(cssFiles[i], "#" + cssName);
                                return;
                            }
                        }
                    }
                }
            }
        }

        private void functionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                string text = rt.Text;
                int pos = rt.SelectionStart;
                int ipos = pos;
                int lastpos = 0;
                int firstpos = 0;
                while (ipos < text.Length)
                {
                    if (text[ipos] == '(' || text[ipos] == '\"' || text[ipos] == '[' || text[ipos] == '.')
                    {
                        lastpos = ipos;
                        break;
                    }
                    ipos++;
                }
                ipos = pos;
                while (ipos > 0)
                {
                    if (text[ipos] == '@' || text[ipos] == '\r' || text[ipos] == '\n')
                    {
                        firstpos = ipos + 1;
                        break;
                    }
                    ipos--;
                }
                if (firstpos > 0 && lastpos > 0)
                {
                    string cssName = text.Substring(firstpos, lastpos - firstpos);
                    if (cssName != "")
                    {
                        HtmlFileEdit div = new HtmlFileEdit(rt.FileName, rt.Text);
                        List<string> cssFiles = div.GetFiles(".welvinia");
                        for (int i = 0; i < cssFiles.Count; i++)
                        {
                            string css = SyntaxEditor.OpenTextFile(cssFiles[i]);
                            // Definitions are searched in the page's .welvinia files, first as "
                            // name(" and then as "@name=".
                            if (css.IndexOf(" " + cssName + "(") > 0)
                            {
                                OpenEditor(cssFiles[i], " " + cssName + "(");
                                return;
                            }
                            else if (css.IndexOf("@" + cssName + "=") > 0)
                            {
                                OpenEditor(cssFiles[i], "@" + cssName + "=");
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uploads the current file to the first ftp.xml site whose "local" prefix it starts with.
        /// The match ignores case because both sides are lowercased. The loop returns after that
        /// first match whether the upload succeeds or fails, and the "no matching site" message
        /// appears only when no site matches.
        /// </summary>
        private void uploadButton_Click(object sender, EventArgs e)
        {
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt == null)
            {
                return;
            }
            {
                XmlDocument doc = new XmlDocument();
                string child = AppDomain.CurrentDomain.BaseDirectory + "ftp.xml";
                doc.Load(child);

                // The remote path is the site's "remote" attribute plus the file name minus the
                // local prefix. Example: local d:\site\ and file D:\Site\a\b.html give remote +
                // "a\b.html".
                string local, filename = rt.FileName.ToLower();
                foreach (XmlNode site in doc.DocumentElement)
                {
                    local = ((XmlElement)site).GetAttribute("local").ToLower();
                    if (filename.StartsWith(local))
                    {
                        // The "passive" attribute is parsed as an integer and any nonzero value
                        // selects passive mode. A non-numeric value throws here.
                        if (Upload(((XmlElement)site).GetAttribute("ip"), ((XmlElement)site).GetAttribute("user"), ((XmlElement)site).GetAttribute("password"), Convert.ToBoolean(Convert.ToInt32(((XmlElement)site).GetAttribute("passive"))), rt.FileName, ((XmlElement)site).GetAttribute("remote") + rt.FileName.Substring(local.Length)))
                            SetStatusText(rt.FileName + "-同步成功!");
                        return;
                    }
                }
                MessageBox.Show("没有找到匹配站点！");
            }
        }
        public bool Upload(string ftpServerIP, string ftpUserID, string ftpPassword, bool Pass, string filename, string uploadFile)
        {
            FileInfo objFile = new FileInfo(filename);

            //构造FTP上传请求url
            string strFTPUrl = "ftp://" + ftpServerIP + "/" + uploadFile;
            //设定ftp url
            System.Net.FtpWebRequest ftpClient = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(new Uri(strFTPUrl));
            ftpClient.KeepAlive = false;
            ftpClient.UseBinary = true;
            ftpClient.UsePassive = Pass;
            //帐号登录验证
            ftpClient.Credentials = new System.Net.NetworkCredential(ftpUserID, ftpPassword);
            ftpClient.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
            //上传文件大小作为requestStream参数的.ContentLength
            ftpClient.ContentLength = objFile.Length;
            const int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;
            long allbye = 0;
            long startpoint = 0;
            //打开文件流读取需上传文件
            FileStream fs = objFile.OpenRead();
            try
            {
                //创建一个用上传文件request
                System.IO.Stream strm = ftpClient.GetRequestStream();

                //每次读取2048字节
                contentLen = fs.Read(buff, 0, buffLength);
                //写文件流至ftp服务器
                while (contentLen != 0)
                {
                    strm.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                    // allbye adds the size of each chunk read after the first, and startpoint is
                    // that total in whole kilobytes, raised to 1 while under 1024.
                    allbye += contentLen;
                    startpoint = Convert.ToUInt32((allbye / 1024));
                    if (startpoint == 0)
                    {
                        startpoint = 1;
                    }
                }
                //relaestream资源
                strm.Close();
                ftpClient.GetResponse().Close();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(strFTPUrl + "/-->Upload Error --> " + ex.Message);
                return false;
            }
            finally
            {
                fs.Close();
            }
        }

        private void toolStripRefresh_Click(object sender, EventArgs e)
        {
            SyntaxEditor edit = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (edit != null && File.Exists(edit.FileName))
            {
                edit.Open(edit.FileName);
            }
        }

        /// <summary>
        /// Returns the image-list index for a file's extension. The first file with a new extension
        /// adds its shell icon keyed by that extension, and later files reuse it. The four preset
        /// images are keyed by file names, so extension icons land at index 4 and up, above the
        /// site, folder, document and table icons.
        /// </summary>
        private int GetImageIndex(string path)
        {
            string ext = Path.GetExtension(path);
            int id = this.imageTree.Images.IndexOfKey(ext);
            if (id >= 0)
            {
                return id;
            }
            this.imageTree.Images.Add(IconUtils.GetIconForFileExtension(ext, false, false));
            this.imageTree.Images.SetKeyName(this.imageTree.Images.Count - 1, ext);
            return this.imageTree.Images.Count - 1;
        }

        /// <summary>
        /// Adds one root node per child element of ftp.xml, with the text from "name" and the Tag
        /// from "local". The single "." child is a placeholder that shows an expand button and
        /// tells LoadNode(TreeNode) the folder hasn't been read yet.
        /// </summary>
        private void LoadTree()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "ftp.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlNode node in doc.DocumentElement)
            {
                TreeNode tree = new TreeNode(((XmlElement)node).GetAttribute("name"));
                tree.ImageIndex = 0;
                tree.SelectedImageIndex = 0;
                tree.Nodes.Add(new TreeNode("."));
                tree.Tag = ((XmlElement)node).GetAttribute("local");
                treeView1.Nodes.Add(tree);
            }
        }

        /// <summary>
        /// Selects path in the tree. At each level it descends into the first root or folder node
        /// whose Tag is a string prefix of path, and expanding that node fills its children through
        /// AfterExpand. When no folder matches, it selects the node whose Tag equals path, and if
        /// none does, nothing is selected.
        /// </summary>
        public void LoadNode(TreeNodeCollection tc, string path)
        {
            TreeNode node;
            for (int i = 0; i < tc.Count; i++)
            {
                node = tc[i];
                if (node.ImageIndex < 2)
                {
                    string key = node.Tag.ToString();
                    if (path.StartsWith(key))
                    {
                        node.Expand();
                        LoadNode(node.Nodes, path);
                        return;
                    }
                }
            }
            for (int i = 0; i < tc.Count; i++)
            {
                node = tc[i];
                string key = node.Tag.ToString();
                if (path == key)
                {
                    treeView1.SelectedNode = node;
                    return;
                }
            }

        }

        /// <summary>
        /// Replaces the "." placeholder with the folder's real contents: subfolders first, each
        /// with a placeholder of its own, then files with extension icons. A node whose first child
        /// isn't the placeholder was already filled, so it returns early.
        /// </summary>
        public void LoadNode(TreeNode parentNode)
        {
            if (parentNode.Nodes.Count > 0 && parentNode.Nodes[0].Text != ".") return;
            parentNode.Nodes.RemoveAt(0);
            DirectoryInfo di = new DirectoryInfo(parentNode.Tag.ToString());

            DirectoryInfo[] dis = di.GetDirectories();
            TreeNode tree;
            foreach (DirectoryInfo d in dis)
            {
                tree = new TreeNode(d.Name);
                tree.ImageIndex = 1;
                tree.SelectedImageIndex = 1;
                tree.Tag = d.FullName;
                tree.Nodes.Add(new TreeNode("."));
                parentNode.Nodes.Add(tree);
            }
            FileInfo[] fis = di.GetFiles();
            TreeNode file;
            foreach (FileInfo d in fis)
            {
                file = new TreeNode(d.Name);
                file.ImageIndex = this.GetImageIndex(d.Name);
                file.SelectedImageIndex = file.ImageIndex;
                file.Tag = d.FullName;
                parentNode.Nodes.Add(file);
            }
        }

        /// <summary>
        /// Fills folders lazily: a folder's directory is read only the first time it is expanded.
        /// </summary>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            LoadNode(e.Node);
        }

        /// <summary>
        /// Double-clicking opens only file nodes (ImageIndex above 1), while roots and folders just
        /// toggle.
        /// </summary>
        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.ImageIndex > 1)
            {
                OpenEditor(treeView1.SelectedNode.Tag.ToString());
            }
        }

        /// <summary>
        /// Only file nodes can start a rename from the menu, though the tree's LabelEdit also
        /// allows editing folders directly.
        /// </summary>
        private void renameTreeMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.ImageIndex > 1)
            {
                treeView1.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Commits a label edit as a rename on disk. Roots, cancelled edits (null label) and empty
        /// labels are refused. A folder is moved with Directory.Move and keeps the label the tree
        /// applies, and a file is moved with File.Move and gets its text and Tag set. Any IO
        /// exception shows a message and cancels the edit, so the old label stays.
        /// </summary>
        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            string path = e.Node.Tag.ToString();
            if (e.Node.ImageIndex > 0 && e.Label != null && e.Label != "")
            {
                try
                {
                    if (e.Node.ImageIndex == 1)
                    {
                        string name = Path.Combine(Path.GetDirectoryName(path), e.Label);
                        Directory.Move(path, name);
                        e.Node.Tag = name;
                    }
                    else
                    {
                        string name = Path.Combine(Path.GetDirectoryName(path), e.Label);
                        File.Move(path, name);
                        e.Node.Text = e.Label;
                        e.Node.Tag = name;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    e.CancelEdit = true;
                    return;
                }
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// A right-click selects the node under the pointer so the context menu acts on it.
        /// Clicking empty space sets no selection, which makes Refresh rebuild the whole tree.
        /// </summary>
        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                treeView1.SelectedNode = treeView1.GetNodeAt(e.X, e.Y);
            }
        }

        /// <summary>
        /// Reloads a root or folder by putting the placeholder back and reading the directory
        /// again. File nodes are ignored. With nothing selected, every root is rebuilt from
        /// ftp.xml.
        /// </summary>
        private void refreshTreeMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                if (treeView1.SelectedNode.ImageIndex <= 1)
                {
                    treeView1.SelectedNode.Nodes.Clear();
                    treeView1.SelectedNode.Nodes.Add(new TreeNode("."));
                    LoadNode(treeView1.SelectedNode);
                }
            }
            else
            {
                treeView1.Nodes.Clear();
                LoadTree();
            }
        }

        /// <summary>
        /// Deletes only file nodes after a Yes/No confirmation. The node leaves the tree only after
        /// File.Delete succeeds.
        /// </summary>
        private void deleteTreeMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.ImageIndex > 1)
            {
                try
                {
                    DialogResult result = MessageBox.Show("确认删除？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (result == DialogResult.Yes)
                    {
                        string path = treeView1.SelectedNode.Tag.ToString();
                        File.Delete(path);
                        treeView1.SelectedNode.Remove();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens Explorer on the parent directory of the node's path, so a folder node opens the
        /// folder that contains it. Site roots are excluded.
        /// </summary>
        private void openTreeMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.ImageIndex > 0)
            {
                string path = treeView1.SelectedNode.Tag.ToString();
                System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(path));
            }
        }

        /// <summary>
        /// Acts by icon: a document snippet (2) copies its stored text to the clipboard, and a
        /// table (3) opens TableForm with the first 1000 rows from Db. Anything else is a file
        /// path. When the search box holds text, its first space-separated word is located after
        /// opening.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                if (listView1.SelectedItems[0].ImageIndex == 2)
                {
                    Clipboard.SetDataObject(listView1.SelectedItems[0].Tag.ToString());
                }
                else if (listView1.SelectedItems[0].ImageIndex == 3)
                {
                    TableForm tableForm = new TableForm();
                    tableForm.Text = listView1.SelectedItems[0].Text;
                    string sql = "select top 1000 * from " + listView1.SelectedItems[0].Text;
                    tableForm.Execute(Db, sql);
                    tableForm.Show();
                }
                else
                {
                    if (searchBox.Text == "")
                        OpenEditor(listView1.SelectedItems[0].Tag.ToString());
                    else
                    {
                        string file = listView1.SelectedItems[0].Tag.ToString();
                        string text = searchBox.Text;
                        OpenEditor(file, text.Split(new char[] { ' ' })[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the current search mode on the box text, then adds that text to the top of the
        /// drop-down history if it isn't already there. An open tab is needed in every mode, even
        /// the ones that don't use it.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount == 0)
            {
                return;
            }
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {

                if (SearchType == 0)
                {
                    // Searching starts after the selection start plus the query length, so a
                    // repeat press moves past the current match. Example: selection at 10 with
                    // "abc" searches from 13.
                    int startpos = rt.SelectionStart + searchBox.Text.Length;
                    int index = rt.Find(searchBox.Text, startpos, -1, RichTextBoxFinds.None);
                    if (index != -1)
                    {
                        startpos = index + searchBox.Text.Length;
                        rt.Focus();
                    }
                }
                else if (SearchType == 1)
                {
                    this.listView1.Items.Clear();
                    LoadView(rt.FileName, searchBox.Text, false);
                }
                else if (SearchType == 3)
                {
                    TableForm tableForm = new TableForm();
                    tableForm.Text = searchBox.Text;
                    string sql = searchBox.Text;
                    tableForm.Execute(Db, sql);
                    tableForm.Show();
                }
                else if (SearchType == 2)
                {
                    this.listView1.Items.Clear();
                    for (int i = 0; i < this.treeView1.Nodes.Count; i++)
                    {
                        TreeNode tree = this.treeView1.Nodes[i];
                        LoadView(tree.Tag.ToString(), searchBox.Text, true);
                    }
                }
                if (!searchBox.Items.Contains(searchBox.Text))
                {
                    searchBox.Items.Insert(0, searchBox.Text);
                }
            }
        }
        /// <summary>
        /// Fills the list with files that contain every keyword. A project search (bAll false)
        /// roots at the nearest ancestor of strFileName that contains "apps" and shows paths
        /// relative to it. Example: root D:\w and file D:\w\apps\x.html show \apps\x.html. An
        /// all-roots search uses strFileName as the root and shows full paths.
        /// </summary>
        private void LoadView(string strFileName, string strText, bool bAll)
        {
            if (strFileName == "" || strText == "")
            {
                return;
            }
            string root;
            if (!bAll)
            {
                root = Path.GetDirectoryName(strFileName);
                do
                {
                    if (Directory.Exists(Path.Combine(root, "apps")))
                    {
                        break;
                    }
                    root = Path.GetDirectoryName(root);
                }
                while (root != null);
                if (root == null)
                {
                    return;
                }
            }
            else
            {
                root = strFileName;
            }
            string[] keywords = strText.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> ret = new List<string>();
            this.FindFile(root, keywords, ret);
            ListViewItem collect;
            ListViewItem sub;
            foreach (string file in ret)
            {
                if (bAll)
                {
                    collect = listView1.Items.Add(file, GetImageIndex(file));
                    collect.Tag = file;
                }
                else
                {
                    sub = listView1.Items.Add(file.Substring(root.Length), GetImageIndex(file));
                    sub.Tag = file;
                }
            }
        }
        /// <summary>
        /// Searches dirPath depth first, subfolders before its own files, reading only .html,
        /// .config, .css, .js, .aspx and .ashx files. A file matches when every keyword occurs in
        /// it, case-sensitively, and no keywords means no matches. An exception, such as a denied
        /// directory, silently ends the scan of that directory.
        /// </summary>
        public void FindFile(string dirPath, string[] keywords, List<string> ret)
        {
            DirectoryInfo dir = new DirectoryInfo(dirPath);
            try
            {
                foreach (DirectoryInfo subDir in dir.GetDirectories())
                {
                    FindFile(subDir.FullName, keywords, ret);
                }
                foreach (FileInfo file in dir.GetFiles())
                {
                    if (file.Name.EndsWith(".html") || file.Name.EndsWith(".config")
                        || file.Name.EndsWith(".css") || file.Name.EndsWith(".js")
                        || file.Name.EndsWith(".aspx") || file.Name.EndsWith(".ashx")
                    )
                    {
                        StreamReader sr = File.OpenText(file.FullName);
                        string text = sr.ReadToEnd();
                        sr.Close();
                        bool ret_flag = false;
                        for (int i = 0; i < keywords.Length; i++)
                        {
                            if (text.IndexOf(keywords[i]) >= 0)
                            {
                                ret_flag = true;
                            }
                            else
                            {
                                ret_flag = false;
                                break;
                            }
                        }
                        if (ret_flag)
                        {
                            // A match is added only while ret holds at most 1000 entries, so the
                            // list never passes 1001. Later matches end their own directory's
                            // scan.
                            if (ret.Count > 1000)
                            {
                                return;
                            }
                            ret.Add(file.FullName);
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Inserts or updates an &lt;item key="..."&gt; element in document.xml beside the
        /// executable, storing text as its inner text, then writes the file back.
        /// </summary>
        private void SaveDocument(string key, string text)
        {
            XmlDocument doc = new XmlDocument();
            string child = AppDomain.CurrentDomain.BaseDirectory + "document.xml";
            doc.Load(child);
            XmlNode itemNode = null;
            foreach (XmlNode node in doc.DocumentElement)
            {
                if (key == ((XmlElement)node).GetAttribute("key"))
                {
                    itemNode = node;
                    break;
                }
            }
            if (itemNode == null)
            {
                itemNode = doc.CreateElement("item");
                doc.DocumentElement.AppendChild(itemNode);
            }
            ((XmlElement)itemNode).SetAttribute("key", key);
            ((XmlElement)itemNode).InnerText = text;
            doc.Save(child);
        }

        /// <summary>
        /// Lists the snippets from document.xml whose key contains the search-box text. Each item
        /// shows the key with icon 2 and keeps the snippet text in Tag, which a double-click copies
        /// to the clipboard.
        /// </summary>
        private void LoadDocument()
        {
            listView1.Items.Clear();
            XmlDocument doc = new XmlDocument();
            string child = AppDomain.CurrentDomain.BaseDirectory + "document.xml";
            doc.Load(child);
            string key, text;
            ListViewItem item;
            foreach (XmlNode node in doc.DocumentElement)
            {
                key = ((XmlElement)node).GetAttribute("key");
                if (key.IndexOf(searchBox.Text) >= 0)
                {
                    text = ((XmlElement)node).InnerText;
                    item = listView1.Items.Add(key, 2);
                    item.Tag = text;
                }
            }
        }
        /// <summary>
        /// Switches to document mode and reloads the snippet list right away, filtered by the
        /// current box text.
        /// </summary>
        private void docMenuItem_Click(object sender, EventArgs e)
        {
            this.searchType.Text = "文档";
            this.SearchType = 0;
            LoadDocument();
        }

        /// <summary>
        /// Switches the search button to project search. The list is filled only when the search
        /// runs.
        /// </summary>
        private void itemMenuItem_Click(object sender, EventArgs e)
        {
            this.searchType.Text = "项目";
            this.SearchType = 1;
        }

        private void allMenuItem_Click(object sender, EventArgs e)
        {
            this.searchType.Text = "所有";
            this.SearchType = 2;
        }

        /// <summary>
        /// Stretches the search box over the width the other toolbar items leave free, minus 20.
        /// Example: width 205 with items of 45 and 23 gives 117.
        /// </summary>
        private void toolStrip1_SizeChanged(object sender, EventArgs e)
        {
            int width = this.toolStrip1.Width;
            int all_width = 0;
            foreach (ToolStripItem tsi in this.toolStrip1.Items)
            {
                if (tsi.Name == this.searchBox.Name)
                {
                    continue;
                }
                all_width += tsi.Width;
            }
            int new_width = width - all_width - 20;
            this.searchBox.Width = new_width;
        }

        /// <summary>
        /// A left-drag of a list item carries its Tag (a path or snippet text) as a text string
        /// with the Move effect.
        /// </summary>
        private void listView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.listView1.SelectedItems.Count > 0)
                {
                    DataObject dragData = new DataObject(DataFormats.Text);
                    dragData.SetData(DataFormats.StringFormat, this.listView1.SelectedItems[0].Tag.ToString());
                    this.DoDragDrop(dragData, DragDropEffects.Move);
                }
            }
        }

        private void listView1_DragDrop(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Switches to data mode and fills the list with the project's tables, sorted, using icon
        /// 3. The connection file is read from data\connection.data.config under the folder that
        /// contains "apps", not under apps itself.
        /// </summary>
        private void dataMenuItem_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount == 0)
            {
                return;
            }
            this.searchType.Text = "数据";
            this.SearchType = 3;
            this.listView1.Items.Clear();
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                string root = Path.GetDirectoryName(rt.FileName);
                do
                {
                    if (Directory.Exists(Path.Combine(root, "apps")))
                    {
                        break;
                    }
                    root = Path.GetDirectoryName(root);
                }
                while (root != null);
                if (root == null)
                {
                    return;
                }
                string file = Path.Combine(root, "data", "connection.data.config");
                if (File.Exists(file))
                {
                    try
                    {
                        this.Db = WELVINIADb.CreateFromFile(file, "default");
                        ArrayList list = this.Db.GetTables();
                        list.Sort();
                        ListViewItem item;
                        foreach (object db in list)
                        {
                            item = listView1.Items.Add(db.ToString(), 3);
                            item.Tag = db.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the selected file on the clipboard as a file-drop list, which the tree's Paste and
        /// other programs can read. Folder and root nodes get a message instead.
        /// </summary>
        private void copyMenuItem_Click(object sender, EventArgs e)
        {
            if (this.treeView1.SelectedNode != null)
            {
                if (this.treeView1.SelectedNode.ImageIndex > 1)
                {
                    System.Collections.Specialized.StringCollection _fileCol = new System.Collections.Specialized.StringCollection();
                    string filePath = this.treeView1.SelectedNode.Tag.ToString();
                    _fileCol.Add(filePath);
                    Clipboard.SetFileDropList(_fileCol);
                }
                else
                {
                    MessageBox.Show("请选择一个文件类型！");
                }
            }
        }

        /// <summary>
        /// Copies each clipboard file into the selected root or folder under its own name, then
        /// reloads that folder whether or not the copy failed.
        /// </summary>
        private void patseMenuItem_Click(object sender, EventArgs e)
        {
            if (this.treeView1.SelectedNode != null)
            {
                if (this.treeView1.SelectedNode.ImageIndex > 1)
                {
                    MessageBox.Show("请选择一个文件夹！");
                    return;
                }
                System.Collections.Specialized.StringCollection lst = Clipboard.GetFileDropList();
                string filePath = this.treeView1.SelectedNode.Tag.ToString();
                try
                {
                    foreach (string node in lst)
                    {
                        // File.Copy doesn't overwrite, so an existing name throws. The message
                        // appears and the remaining files in the list are not copied.
                        File.Copy(node, Path.Combine(filePath, Path.GetFileName(node)));
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                this.treeView1.SelectedNode.Nodes.Clear();
                this.treeView1.SelectedNode.Nodes.Add(new TreeNode("."));
                LoadNode(this.treeView1.SelectedNode);
            }
        }

        /// <summary>
        /// Loads Db from the project's connection file and opens FormDbFormat. It needs a tab, and
        /// it returns silently when no "apps" ancestor is found.
        /// </summary>
        private void toolStripButtonDb_Click(object sender, EventArgs e)
        {
            if (tabControlMain.TabCount == 0)
            {
                MessageBox.Show("请打开相应项目文件！");
                return;
            }
            string root;
            SyntaxEditor rt = tabControlMain.SelectedTab.Tag as SyntaxEditor;
            if (rt != null)
            {
                root = Path.GetDirectoryName(rt.FileName);
                do
                {
                    if (Directory.Exists(Path.Combine(root, "apps")))
                    {
                        break;
                    }
                    root = Path.GetDirectoryName(root);
                }
                while (root != null);
                if (root == null)
                {
                    return;
                }
                string file = Path.Combine(root, "data", "connection.data.config");
                if (File.Exists(file))
                {
                    try {
                        this.Db = WELVINIADb.CreateFromFile(file, "default");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }            
            // The form is shown with whatever Db holds at this point. When the connection file is
            // missing or fails to load, that is the database loaded earlier, or null if none was.
            FormDbFormat format = new FormDbFormat(this.Db);
            format.Show();
        }
    }
}
