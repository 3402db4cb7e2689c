/*
 * Asks what to do when a transfer's target already exists. SetTips puts the existing file's path
 * in the label, and each of the four buttons writes its number into overIndex and closes the
 * window. The caller learns the choice only from overIndex once the window has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// 文件已存在时询问：overIndex 1 覆盖，2 跳过，3 全部覆盖，4 全部跳过，0 关闭窗口(跳过)
    /// </summary>
    public class FtpOver : Form
    {
        /// <summary>
        /// Stays 0 unless a button is clicked, so closing the window by its title bar leaves the
        /// value meaning skip.
        /// </summary>
        public int overIndex = 0;
        private Label labelTips = new Label();

        public FtpOver()
        {
            this.Text = "文件已存在";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(420, 100);
            labelTips.SetBounds(12, 12, 396, 40);
            this.Controls.Add(labelTips);
            string[] texts = new string[] { "覆盖", "跳过", "全部覆盖", "全部跳过" };
            for (int i = 0; i < texts.Length; i++)
            {
                Button button = new Button();
                button.Text = texts[i];
                // The Tag is the button's 1-based position in texts, so the order of texts fixes
                // the meaning of overIndex: 覆盖 is 1 and 全部跳过 is 4.
                button.Tag = i + 1;
                button.SetBounds(12 + i * 100, 62, 90, 25);
                button.Click += button_Click;
                this.Controls.Add(button);
            }
        }

        public void SetTips(DownloadUpload du)
        {
            // A download's existing target is the local file, and an upload's is the remote one,
            // so the path shown follows du.IsDownload.
            labelTips.Text = "目标文件已存在，是否覆盖？\r\n" + (du.IsDownload ? du.LocalPath : du.RemotePath);
        }

        private void button_Click(object sender, EventArgs e)
        {
            // The Tag holds a boxed int, so it is unboxed straight to int.
            overIndex = (int)((Button)sender).Tag;
            this.Close();
        }
    }
}
