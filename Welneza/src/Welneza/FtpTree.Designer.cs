namespace Welneza
{
    partial class FtpTree
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FtpTree));
            this.imageFtp = new System.Windows.Forms.ImageList(this.components);
            this.打开文件所在文件夹ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.编辑ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuTreeOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuTreeBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuTreeUpload = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuTreePreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuTreeDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.lockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unLockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuTreeCompare = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuTreeReload = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuTreeOut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLocalOpenTreeDir = new System.Windows.Forms.ToolStripMenuItem();
            this.treeViewFtp = new System.Windows.Forms.TreeView();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelDetail = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextWatch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.WatchUploadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.WatchRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.compareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripTree.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextWatch.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageFtp
            // 
            this.imageFtp.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageFtp.ImageStream")));
            this.imageFtp.TransparentColor = System.Drawing.Color.Transparent;
            this.imageFtp.Images.SetKeyName(0, "load.png");
            this.imageFtp.Images.SetKeyName(1, "ftp.png");
            this.imageFtp.Images.SetKeyName(2, "20140418032419431_easyicon_net_16.png");
            this.imageFtp.Images.SetKeyName(3, "20140418033206365_easyicon_net_16.png");
            this.imageFtp.Images.SetKeyName(4, "20140509033658870_easyicon_net_16.png");
            this.imageFtp.Images.SetKeyName(5, "20140418032443659_easyicon_net_16.png");
            this.imageFtp.Images.SetKeyName(6, "20140418014422892_easyicon_net_16.png");
            this.imageFtp.Images.SetKeyName(7, "compare.png");
            this.imageFtp.Images.SetKeyName(8, "wait.png");
            this.imageFtp.Images.SetKeyName(9, "lock_12.461538461538px_1171182_easyicon.net.png");
            // 
            // 打开文件所在文件夹ToolStripMenuItem
            // 
            this.打开文件所在文件夹ToolStripMenuItem.Name = "打开文件所在文件夹ToolStripMenuItem";
            this.打开文件所在文件夹ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.打开文件所在文件夹ToolStripMenuItem.Text = "打开文件所在位置";
            // 
            // 编辑ToolStripMenuItem
            // 
            this.编辑ToolStripMenuItem.Name = "编辑ToolStripMenuItem";
            this.编辑ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.编辑ToolStripMenuItem.Text = "编辑";
            // 
            // contextMenuStripTree
            // 
            this.contextMenuStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuTreeOpen,
            this.toolStripMenuTreeBrowse,
            this.toolStripSeparator6,
            this.toolStripMenuTreeUpload,
            this.toolStripSeparator8,
            this.toolStripMenuTreePreview,
            this.toolStripMenuTreeDownload,
            this.toolStripSeparator7,
            this.lockToolStripMenuItem,
            this.unLockToolStripMenuItem,
            this.toolStripMenuTreeCompare,
            this.toolStripSeparator9,
            this.toolStripMenuTreeReload,
            this.toolStripSeparator1,
            this.toolStripMenuTreeOut,
            this.menuLocalOpenTreeDir});
            this.contextMenuStripTree.Name = "contextMenuFtp";
            this.contextMenuStripTree.Size = new System.Drawing.Size(188, 276);
            // 
            // toolStripMenuTreeOpen
            // 
            this.toolStripMenuTreeOpen.Name = "toolStripMenuTreeOpen";
            this.toolStripMenuTreeOpen.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeOpen.Text = "打开(&O)";
            this.toolStripMenuTreeOpen.Click += new System.EventHandler(this.toolStripMenuTreeOpen_Click);
            // 
            // toolStripMenuTreeBrowse
            // 
            this.toolStripMenuTreeBrowse.Name = "toolStripMenuTreeBrowse";
            this.toolStripMenuTreeBrowse.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeBrowse.Text = "浏览(&B)";
            this.toolStripMenuTreeBrowse.Click += new System.EventHandler(this.toolStripMenuTreeBrowse_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(184, 6);
            // 
            // toolStripMenuTreeUpload
            // 
            this.toolStripMenuTreeUpload.Name = "toolStripMenuTreeUpload";
            this.toolStripMenuTreeUpload.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.toolStripMenuTreeUpload.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeUpload.Text = "上传(&E)";
            this.toolStripMenuTreeUpload.Click += new System.EventHandler(this.toolStripMenuTreeUpload_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(184, 6);
            // 
            // toolStripMenuTreePreview
            // 
            this.toolStripMenuTreePreview.Name = "toolStripMenuTreePreview";
            this.toolStripMenuTreePreview.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreePreview.Text = "预览(&P)";
            this.toolStripMenuTreePreview.Click += new System.EventHandler(this.toolStripMenuTreePreview_Click);
            // 
            // toolStripMenuTreeDownload
            // 
            this.toolStripMenuTreeDownload.Name = "toolStripMenuTreeDownload";
            this.toolStripMenuTreeDownload.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.toolStripMenuTreeDownload.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeDownload.Text = "下载(&D)";
            this.toolStripMenuTreeDownload.Click += new System.EventHandler(this.toolStripMenuTreeDownload_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(184, 6);
            // 
            // lockToolStripMenuItem
            // 
            this.lockToolStripMenuItem.Name = "lockToolStripMenuItem";
            this.lockToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.lockToolStripMenuItem.Text = "锁定文件";
            this.lockToolStripMenuItem.Click += new System.EventHandler(this.lockToolStripMenuItem_Click);
            // 
            // unLockToolStripMenuItem
            // 
            this.unLockToolStripMenuItem.Name = "unLockToolStripMenuItem";
            this.unLockToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.unLockToolStripMenuItem.Text = "解锁文件";
            this.unLockToolStripMenuItem.Click += new System.EventHandler(this.unLockToolStripMenuItem_Click);
            // 
            // toolStripMenuTreeCompare
            // 
            this.toolStripMenuTreeCompare.Name = "toolStripMenuTreeCompare";
            this.toolStripMenuTreeCompare.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeCompare.Text = "比较文件";
            this.toolStripMenuTreeCompare.Click += new System.EventHandler(this.toolStripMenuTreeCompare_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(184, 6);
            // 
            // toolStripMenuTreeReload
            // 
            this.toolStripMenuTreeReload.Name = "toolStripMenuTreeReload";
            this.toolStripMenuTreeReload.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeReload.Text = "刷新";
            this.toolStripMenuTreeReload.Click += new System.EventHandler(this.toolStripMenuTreeReload_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(184, 6);
            // 
            // toolStripMenuTreeOut
            // 
            this.toolStripMenuTreeOut.Name = "toolStripMenuTreeOut";
            this.toolStripMenuTreeOut.Size = new System.Drawing.Size(187, 22);
            this.toolStripMenuTreeOut.Text = "覆盖文件不提示";
            this.toolStripMenuTreeOut.Click += new System.EventHandler(this.toolStripMenuTreeOut_Click);
            // 
            // menuLocalOpenTreeDir
            // 
            this.menuLocalOpenTreeDir.Name = "menuLocalOpenTreeDir";
            this.menuLocalOpenTreeDir.Size = new System.Drawing.Size(187, 22);
            this.menuLocalOpenTreeDir.Text = "打开文件所在位置(&E)";
            this.menuLocalOpenTreeDir.Click += new System.EventHandler(this.menuLocalOpenTreeDir_Click);
            // 
            // treeViewFtp
            // 
            this.treeViewFtp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeViewFtp.ContextMenuStrip = this.contextMenuStripTree;
            this.treeViewFtp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewFtp.FullRowSelect = true;
            this.treeViewFtp.ImageIndex = 0;
            this.treeViewFtp.ImageList = this.imageFtp;
            this.treeViewFtp.ItemHeight = 20;
            this.treeViewFtp.Location = new System.Drawing.Point(0, 0);
            this.treeViewFtp.Name = "treeViewFtp";
            this.treeViewFtp.SelectedImageIndex = 0;
            this.treeViewFtp.Size = new System.Drawing.Size(322, 333);
            this.treeViewFtp.TabIndex = 0;
            this.treeViewFtp.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFtp_AfterExpand);
            this.treeViewFtp.DoubleClick += new System.EventHandler(this.treeViewFtp_DoubleClick);
            this.treeViewFtp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewFtp_MouseDown);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelDetail,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 433);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(322, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "状态";
            // 
            // toolStripStatusLabelDetail
            // 
            this.toolStripStatusLabelDetail.Image = global::Welneza.Properties.Resources.detail;
            this.toolStripStatusLabelDetail.Name = "toolStripStatusLabelDetail";
            this.toolStripStatusLabelDetail.Size = new System.Drawing.Size(51, 17);
            this.toolStripStatusLabelDetail.Text = "(0/0)";
            this.toolStripStatusLabelDetail.Click += new System.EventHandler(this.toolStripStatusLabelDetail_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(13, 17);
            this.toolStripStatusLabel1.Text = "-";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewFtp);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listView1);
            this.splitContainer1.Size = new System.Drawing.Size(322, 433);
            this.splitContainer1.SplitterDistance = 333;
            this.splitContainer1.TabIndex = 5;
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.ContextMenuStrip = this.contextWatch;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(322, 96);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "最近修改文件";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "修改时间";
            this.columnHeader2.Width = 80;
            // 
            // contextWatch
            // 
            this.contextWatch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.WatchUploadMenuItem,
            this.toolStripSeparator2,
            this.WatchRemoveMenuItem,
            this.selectAllMenuItem,
            this.toolStripSeparator3,
            this.findFileMenuItem,
            this.compareMenuItem});
            this.contextWatch.Name = "contextWatch";
            this.contextWatch.Size = new System.Drawing.Size(173, 148);
            // 
            // WatchUploadMenuItem
            // 
            this.WatchUploadMenuItem.Name = "WatchUploadMenuItem";
            this.WatchUploadMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.WatchUploadMenuItem.Size = new System.Drawing.Size(172, 22);
            this.WatchUploadMenuItem.Text = "上传";
            this.WatchUploadMenuItem.Click += new System.EventHandler(this.WatchUploadMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(169, 6);
            // 
            // WatchRemoveMenuItem
            // 
            this.WatchRemoveMenuItem.Name = "WatchRemoveMenuItem";
            this.WatchRemoveMenuItem.Size = new System.Drawing.Size(172, 22);
            this.WatchRemoveMenuItem.Text = "移除";
            this.WatchRemoveMenuItem.Click += new System.EventHandler(this.WatchRemoveMenuItem_Click);
            // 
            // findFileMenuItem
            // 
            this.findFileMenuItem.Name = "findFileMenuItem";
            this.findFileMenuItem.Size = new System.Drawing.Size(172, 22);
            this.findFileMenuItem.Text = "查找今天更新文件";
            this.findFileMenuItem.Click += new System.EventHandler(this.findFileMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "file_warning_16px_1187331_easyicon.net.png");
            this.imageList1.Images.SetKeyName(1, "file_complete_16px_1187329_easyicon.net.png");
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.Name = "selectAllMenuItem";
            this.selectAllMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.selectAllMenuItem.Size = new System.Drawing.Size(172, 22);
            this.selectAllMenuItem.Text = "全选";
            this.selectAllMenuItem.Click += new System.EventHandler(this.selectAllMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(169, 6);
            // 
            // compareMenuItem
            // 
            this.compareMenuItem.Name = "compareMenuItem";
            this.compareMenuItem.Size = new System.Drawing.Size(172, 22);
            this.compareMenuItem.Text = "比较文件";
            this.compareMenuItem.Click += new System.EventHandler(this.compareMenuItem_Click);
            // 
            // FtpTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(322, 455);
            this.ControlBox = false;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "FtpTree";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FTP";
            this.Load += new System.EventHandler(this.FtpForm_Load);
            this.contextMenuStripTree.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.contextWatch.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList imageFtp;
        private System.Windows.Forms.ToolStripMenuItem 打开文件所在文件夹ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 编辑ToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripTree;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeOpen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeBrowse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeDownload;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeUpload;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem menuLocalOpenTreeDir;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreePreview;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeCompare;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.TreeView treeViewFtp;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDetail;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeOut;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTreeReload;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem lockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unLockToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextWatch;
        private System.Windows.Forms.ToolStripMenuItem WatchUploadMenuItem;
        private System.Windows.Forms.ToolStripMenuItem WatchRemoveMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem findFileMenuItem;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ToolStripMenuItem selectAllMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem compareMenuItem;
    }
}
