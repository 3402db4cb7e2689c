/*
 * Shows a small top-most, semi-transparent output window that collects lines of text in a rich
 * text box. Output appends each message followed by a line break, and the context menu clears or
 * copies the text. Closing only hides the window, so the same instance and its text can be shown
 * again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Welneza
{
    public partial class OutputForm : Form
    {
        public OutputForm()
        {
            InitializeComponent();
        }

        public void Output(string message)
        {
            // Once the text passes 32000 characters the whole box is emptied, not trimmed, so the
            // next message starts a fresh log at position 0.
            if (this.richTextBoxOut.Text.Length > 32000)
            {
                this.richTextBoxOut.Clear();
            }

            // Remembers where the new message starts so that only its range is selected and
            // colored black before the line break is added.
            int tf = this.richTextBoxOut.TextLength;
            this.richTextBoxOut.AppendText(message);
            this.richTextBoxOut.Select(tf, this.richTextBoxOut.TextLength - tf);
            this.richTextBoxOut.SelectionColor = Color.Black;
            this.richTextBoxOut.AppendText("\r\n");
        }

        private void toolStripMenuOutClear_Click(object sender, EventArgs e)
        {
            this.richTextBoxOut.Clear();
        }

        private void toolStripMenuOutCopy_Click(object sender, EventArgs e)
        {
            this.richTextBoxOut.Copy();
        }
        /// <summary>
        /// 窗口初始化时，停靠在屏幕工作区右下角
        /// </summary>
        private void OutputForm_Load(object sender, EventArgs e)
        {
            int width; //屏幕宽度   
            int height; //屏幕高度

            Rectangle rect = Screen.PrimaryScreen.WorkingArea;//工作区域

            width = rect.Width;
            height = Screen.PrimaryScreen.WorkingArea.Height;
            // Places the window 20 pixels in from the right and bottom of the work area; with a
            // 1920-pixel-wide area and a 300-pixel form, left becomes 1600.
            int left = width - this.Width - 20;
            int top = height - this.Height - 20;
            this.Location = new Point(left, top);
        }

        private void OutputForm_Activated(object sender, EventArgs e)
        {
        }
        
        private void OutputForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Visible = false;
        }

        private void richTextBoxOut_Enter(object sender, EventArgs e)
        {
        }

        private void richTextBoxOut_Leave(object sender, EventArgs e)
        {
        }
    }

}
