/*
 * A small fixed-size dialog with one text box, used to ask for a folder name or, after setText,
 * for another title and starting text. OK or Enter copies the box into FileName, sets OK to true
 * and closes. Cancel or Escape closes with OK still false and FileName unchanged, so callers can
 * check either OK or the dialog result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// 输入文件夹名称或目标路径的对话框
    /// </summary>
    public class FtpCreateDir : Form
    {
        public bool OK = false;
        public string FileName = "";
        private TextBox textName = new TextBox();

        public FtpCreateDir()
        {
            this.Text = "新建文件夹";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(360, 80);
            textName.SetBounds(12, 12, 336, 22);
            Button buttonOK = new Button();
            buttonOK.Text = "确定";
            buttonOK.SetBounds(192, 46, 75, 25);
            buttonOK.Click += buttonOK_Click;
            Button buttonCancel = new Button();
            buttonCancel.Text = "取消";
            buttonCancel.SetBounds(273, 46, 75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { textName, buttonOK, buttonCancel });
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
        }

        public void setText(string title, string text)
        {
            this.Text = title;
            textName.Text = text;
        }

        /// <summary>
        /// The OK button has no DialogResult of its own, so this handler runs first and sets the
        /// result itself.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            OK = true;
            FileName = textName.Text;
            // Setting DialogResult closes a modal dialog, so the fields above must be set before
            // this line.
            this.DialogResult = DialogResult.OK;
        }
    }
}
