/*
 * A modal text editor: a multi-line box filling the window and an OK and Cancel row docked below,
 * with text passed in by SetText and read back by GetText once the dialog returns.
 */
using System;
using System.Windows.Forms;

namespace SolmeLor
{
    /// <summary>
    /// Edits a long text value of one cell.
    /// </summary>
    public class FormText : Form
    {
        protected TextBox textBox = new TextBox();

        public FormText()
        {
            Text = "编辑文本";
            Width = 600;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            textBox.Multiline = true;
            textBox.ScrollBars = ScrollBars.Both;
            // With AcceptsReturn, Enter in the box starts a new line instead of pressing OK.
            textBox.AcceptsReturn = true;
            textBox.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Text = "确定";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "取消";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.RightToLeft;
            panel.Dock = DockStyle.Bottom;
            panel.Height = 32;
            // In a right-to-left flow the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            panel.Controls.Add(cancel);
            panel.Controls.Add(ok);
            Controls.Add(textBox);
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void SetText(string text)
        {
            textBox.Text = text;
        }

        public string GetText()
        {
            return textBox.Text;
        }
    }
}
