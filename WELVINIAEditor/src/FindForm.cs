/*
 * A tool window that searches and replaces text in the SyntaxEditor assigned to rt, using
 * RichTextBox find options. The three buttons call FindNext, Replace and ReplaceAll, and each does
 * nothing while rt is unset or the search box is empty. Replace builds on FindNext's selection: it
 * swaps the selected text only when it equals the search text, then moves on. Entered search and
 * replacement strings are kept as a history at the top of each combo box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WELVINIAEditor
{
    /// <summary>
    /// Find and replace in the editor rt. The main window keeps one instance and shows it again,
    /// so closing only hides it.
    /// </summary>
    public class FindForm : Form
    {
        /// <summary>
        /// rt must be set by the owner before any search does anything.
        /// </summary>
        public SyntaxEditor rt;
        public ComboBox cboFind = new ComboBox();
        public ComboBox cboReplace = new ComboBox();
        private CheckBox chkCase = new CheckBox();
        private Button btnFind = new Button();
        private Button btnReplace = new Button();
        private Button btnReplaceAll = new Button();

        public FindForm()
        {
            this.Text = "查找/替换";
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ClientSize = new Size(360, 100);
            AddLabel("查找:", 12);
            AddLabel("替换:", 42);
            cboFind.SetBounds(60, 10, 200, 22);
            cboReplace.SetBounds(60, 40, 200, 22);
            chkCase.SetBounds(60, 70, 200, 22);
            chkCase.Text = "区分大小写";
            btnFind.SetBounds(270, 8, 80, 24);
            btnFind.Text = "查找下一个";
            btnFind.Click += delegate { FindNext(); };
            btnReplace.SetBounds(270, 38, 80, 24);
            btnReplace.Text = "替换";
            btnReplace.Click += delegate { Replace(); };
            btnReplaceAll.SetBounds(270, 68, 80, 24);
            btnReplaceAll.Text = "全部替换";
            btnReplaceAll.Click += delegate { ReplaceAll(); };
            this.Controls.AddRange(new Control[] { cboFind, cboReplace, chkCase, btnFind, btnReplace, btnReplaceAll });
            // Pressing Enter in the form runs Find Next.
            this.AcceptButton = btnFind;
        }

        private void AddLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top, 50, 20);
            this.Controls.Add(label);
        }

        private RichTextBoxFinds Options
        {
            // Case matching is the only option passed to Find; it is off unless the box is
            // checked.
            get { return chkCase.Checked ? RichTextBoxFinds.MatchCase : RichTextBoxFinds.None; }
        }

        private void Remember(ComboBox box)
        {
            // Only new, non-empty text is added, at the top, so the latest entry is first and
            // repeats are not duplicated.
            if (box.Text != "" && !box.Items.Contains(box.Text))
            {
                box.Items.Insert(0, box.Text);
            }
        }

        /// <summary>
        /// Selects the next hit after the selection, starting again at the top after the last one;
        /// returns its index or -1.
        /// </summary>
        public int FindNext()
        {
            if (rt == null || cboFind.Text == "")
            {
                return -1;
            }
            Remember(cboFind);
            // Searching starts just after the current selection, so a hit already selected is not
            // found again.
            int start = rt.SelectionStart + rt.SelectionLength;
            int index = start < rt.TextLength ? rt.Find(cboFind.Text, start, Options) : -1;
            // With no hit after that point the search wraps to the top; when start is already 0
            // the second search would repeat the first, so it is skipped.
            if (index == -1 && start > 0)
            {
                index = rt.Find(cboFind.Text, 0, Options);
            }
            if (index != -1)
            {
                rt.ScrollToCaret();
            }
            return index;
        }

        /// <summary>
        /// Replaces the selected hit, then selects the next one.
        /// </summary>
        public void Replace()
        {
            if (rt == null || cboFind.Text == "")
            {
                return;
            }
            Remember(cboReplace);
            // The third argument is ignoreCase, so the comparison follows the same case option as
            // Find.
            if (string.Compare(rt.SelectedText, cboFind.Text, !chkCase.Checked) == 0)
            {
                // The selection is swapped only when it is a hit; otherwise Replace just acts as
                // Find Next.
                rt.SelectedText = cboReplace.Text;
            }
            FindNext();
        }

        /// <summary>
        /// Replaces every hit from the top; returns how many were replaced.
        /// </summary>
        public int ReplaceAll()
        {
            if (rt == null || cboFind.Text == "")
            {
                return 0;
            }
            Remember(cboFind);
            Remember(cboReplace);
            int count = 0;
            int start = 0;
            while (start <= rt.TextLength)
            {
                int index = rt.Find(cboFind.Text, start, Options);
                if (index == -1)
                {
                    break;
                }
                // The hit that Find has just selected is overwritten with the replacement text.
                rt.SelectedText = cboReplace.Text;
                // Searching resumes after the inserted text, so a replacement containing the
                // search text is not matched again; replacing "a" with "aa" in "a a" gives "aa aa"
                // and a count of 2.
                start = index + cboReplace.Text.Length;
                count++;
            }
            return count;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // A close by the user is cancelled and the form hidden, so the owner's instance
                // and its history survive; closes for other reasons go through.
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
