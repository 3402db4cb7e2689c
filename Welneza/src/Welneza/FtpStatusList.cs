/*
 * Shows the transfer queue of an FtpCtrl: waiting jobs from FileList, then failed jobs from
 * ErrorList. The list is a snapshot taken when the window is built and taken again after the stop
 * button calls FM.Stop. Nothing else refreshes it while the window is open.
 */
using System;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// 传输队列：等待中的任务和失败的任务
    /// </summary>
    public class FtpStatusList : Form
    {
        private FtpCtrl FM;
        private ListView listStatus = new ListView();

        public FtpStatusList(FtpCtrl fm)
        {
            FM = fm;
            this.Text = "传输队列";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(640, 320);
            listStatus.Dock = DockStyle.Fill;
            listStatus.View = View.Details;
            listStatus.FullRowSelect = true;
            listStatus.Columns.Add("状态", 60);
            listStatus.Columns.Add("方向", 50);
            listStatus.Columns.Add("本地", 260);
            listStatus.Columns.Add("远程", 260);
            Button buttonStop = new Button();
            buttonStop.Text = "停止";
            buttonStop.Dock = DockStyle.Bottom;
            buttonStop.Click += buttonStop_Click;
            this.Controls.Add(listStatus);
            this.Controls.Add(buttonStop);
            LoadList();
        }

        private void LoadList()
        {
            listStatus.Items.Clear();
            // Both loops run while holding FileList's monitor; ErrorList is read under that same
            // lock and takes none of its own.
            lock (FM.FileList)
            {
                foreach (DownloadUpload du in FM.FileList)
                {
                    AddItem("等待", du);
                }
                foreach (DownloadUpload du in FM.ErrorList)
                {
                    AddItem("失败", du);
                }
            }
        }

        private void AddItem(string status, DownloadUpload du)
        {
            ListViewItem lvi = listStatus.Items.Add(status);
            // A delete job shows 删除 whatever its IsDownload says; other jobs show download or
            // upload from IsDownload.
            lvi.SubItems.Add(du.Type == DUType.Delete ? "删除" : (du.IsDownload ? "下载" : "上传"));
            lvi.SubItems.Add(du.LocalPath);
            lvi.SubItems.Add(du.RemotePath);
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // The list is reloaded so the window shows what is left in both lists after Stop.
            FM.Stop();
            LoadList();
        }
    }
}
