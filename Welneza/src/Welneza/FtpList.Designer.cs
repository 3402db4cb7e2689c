namespace Welneza
{
    partial class FtpList
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"></param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FtpList));
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.listLocal = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnSize = new System.Windows.Forms.ColumnHeader();
            this.columnModified = new System.Windows.Forms.ColumnHeader();
            this.contextMenuLocal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuLocalUpload = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuLocalEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLocalOpenDir = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuLocalCreateDir = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLocalRename = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLocalDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuLocalSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.imageFtp = new System.Windows.Forms.ImageList(this.components);
            this.toolLocal = new System.Windows.Forms.ToolStrip();
            this.toolStripLocalUp = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBoxLocal = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLocalOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.listFtp = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuFtp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuFtpDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFtpPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.lockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFtpCreateDir = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFtpRename = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFtpDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFtpMove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFtpSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolFtp = new System.Windows.Forms.ToolStrip();
            this.toolStripFtpUp = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBoxFtp = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripFtpOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripFtpFast = new System.Windows.Forms.ToolStripButton();
            this.打开文件所在文件夹ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.编辑ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelDetail = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.contextMenuLocal.SuspendLayout();
            this.toolLocal.SuspendLayout();
            this.contextMenuFtp.SuspendLayout();
            this.toolFtp.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.listLocal);
            this.splitContainer2.Panel1.Controls.Add(this.toolLocal);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.listFtp);
            this.splitContainer2.Panel2.Controls.Add(this.toolFtp);
            this.splitContainer2.Size = new System.Drawing.Size(931, 433);
            this.splitContainer2.SplitterDistance = 455;
            this.splitContainer2.TabIndex = 0;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.SizeChanged += new System.EventHandler(this.splitContainer2_SizeChanged);
            // 
            // listLocal
            // 
            this.listLocal.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnSize,
            this.columnModified});
            this.listLocal.ContextMenuStrip = this.contextMenuLocal;
            this.listLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listLocal.FullRowSelect = true;
            this.listLocal.LabelEdit = true;
            this.listLocal.Location = new System.Drawing.Point(0, 31);
            this.listLocal.Name = "listLocal";
            this.listLocal.Size = new System.Drawing.Size(455, 402);
            this.listLocal.SmallImageList = this.imageFtp;
            this.listLocal.TabIndex = 0;
            this.listLocal.UseCompatibleStateImageBehavior = false;
            this.listLocal.View = System.Windows.Forms.View.Details;
            this.listLocal.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listLocal_AfterLabelEdit);
            this.listLocal.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listLocal_ColumnClick);
            this.listLocal.Click += new System.EventHandler(this.listLocal_Click);
            this.listLocal.DoubleClick += new System.EventHandler(this.listLocal_DoubleClick);
            // 
            // columnName
            // 
            this.columnName.Text = "名称";
            this.columnName.Width = 176;
            // 
            // columnSize
            // 
            this.columnSize.Text = "大小";
            this.columnSize.Width = 61;
            // 
            // columnModified
            // 
            this.columnModified.Text = "更新日期";
            this.columnModified.Width = 99;
            // 
            // contextMenuLocal
            // 
            this.contextMenuLocal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuLocalUpload,
            this.toolStripSeparator3,
            this.menuLocalEdit,
            this.menuLocalOpenDir,
            this.toolStripSeparator5,
            this.menuLocalCreateDir,
            this.menuLocalRename,
            this.menuLocalDelete,
            this.toolStripSeparator2,
            this.menuLocalSelectAll});
            this.contextMenuLocal.Name = "contextMenuFtp";
            this.contextMenuLocal.Size = new System.Drawing.Size(173, 176);
            // 
            // menuLocalUpload
            // 
            this.menuLocalUpload.Name = "menuLocalUpload";
            this.menuLocalUpload.Size = new System.Drawing.Size(172, 22);
            this.menuLocalUpload.Text = "上传(&U)";
            this.menuLocalUpload.Click += new System.EventHandler(this.menuLocalUpload_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(169, 6);
            // 
            // menuLocalEdit
            // 
            this.menuLocalEdit.Name = "menuLocalEdit";
            this.menuLocalEdit.Size = new System.Drawing.Size(172, 22);
            this.menuLocalEdit.Text = "打开";
            this.menuLocalEdit.Click += new System.EventHandler(this.menuLocalEdit_Click);
            // 
            // menuLocalOpenDir
            // 
            this.menuLocalOpenDir.Name = "menuLocalOpenDir";
            this.menuLocalOpenDir.Size = new System.Drawing.Size(172, 22);
            this.menuLocalOpenDir.Text = "打开文件所在位置";
            this.menuLocalOpenDir.Click += new System.EventHandler(this.menuLocalOpenDir_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(169, 6);
            // 
            // menuLocalCreateDir
            // 
            this.menuLocalCreateDir.Name = "menuLocalCreateDir";
            this.menuLocalCreateDir.Size = new System.Drawing.Size(172, 22);
            this.menuLocalCreateDir.Text = "新建文件夹(&C)";
            this.menuLocalCreateDir.Click += new System.EventHandler(this.menuLocalCreateDir_Click);
            // 
            // menuLocalRename
            // 
            this.menuLocalRename.Name = "menuLocalRename";
            this.menuLocalRename.Size = new System.Drawing.Size(172, 22);
            this.menuLocalRename.Text = "重命名(&R)";
            this.menuLocalRename.Click += new System.EventHandler(this.menuLocalRename_Click);
            // 
            // menuLocalDelete
            // 
            this.menuLocalDelete.Name = "menuLocalDelete";
            this.menuLocalDelete.Size = new System.Drawing.Size(172, 22);
            this.menuLocalDelete.Text = "删除(&E)";
            this.menuLocalDelete.Click += new System.EventHandler(this.menuLocalDelete_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(169, 6);
            // 
            // menuLocalSelectAll
            // 
            this.menuLocalSelectAll.Name = "menuLocalSelectAll";
            this.menuLocalSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.menuLocalSelectAll.Size = new System.Drawing.Size(172, 22);
            this.menuLocalSelectAll.Text = "全选";
            this.menuLocalSelectAll.Click += new System.EventHandler(this.menuLocalSelectAll_Click);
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
            // 
            // toolLocal
            // 
            this.toolLocal.CanOverflow = false;
            this.toolLocal.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolLocal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLocalUp,
            this.toolStripComboBoxLocal,
            this.toolStripLocalOpen,
            this.toolStripButton1});
            this.toolLocal.Location = new System.Drawing.Point(0, 0);
            this.toolLocal.Name = "toolLocal";
            this.toolLocal.Size = new System.Drawing.Size(455, 31);
            this.toolLocal.TabIndex = 1;
            // 
            // toolStripLocalUp
            // 
            this.toolStripLocalUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLocalUp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLocalUp.Image")));
            this.toolStripLocalUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripLocalUp.Name = "toolStripLocalUp";
            this.toolStripLocalUp.Size = new System.Drawing.Size(28, 28);
            this.toolStripLocalUp.Text = "上级目录";
            this.toolStripLocalUp.Click += new System.EventHandler(this.toolStripLocalUp_Click);
            // 
            // toolStripComboBoxLocal
            // 
            this.toolStripComboBoxLocal.AutoSize = false;
            this.toolStripComboBoxLocal.Name = "toolStripComboBoxLocal";
            this.toolStripComboBoxLocal.Size = new System.Drawing.Size(151, 25);
            this.toolStripComboBoxLocal.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxLocal_SelectedIndexChanged);
            this.toolStripComboBoxLocal.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripComboBoxLocal_KeyDown);
            // 
            // toolStripLocalOpen
            // 
            this.toolStripLocalOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLocalOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLocalOpen.Image")));
            this.toolStripLocalOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripLocalOpen.Name = "toolStripLocalOpen";
            this.toolStripLocalOpen.Size = new System.Drawing.Size(28, 28);
            this.toolStripLocalOpen.Text = "刷新";
            this.toolStripLocalOpen.Click += new System.EventHandler(this.toolStripLocalOpen_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(28, 28);
            this.toolStripButton1.Text = "同步视图";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // listFtp
            // 
            this.listFtp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.listFtp.ContextMenuStrip = this.contextMenuFtp;
            this.listFtp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listFtp.FullRowSelect = true;
            this.listFtp.LabelEdit = true;
            this.listFtp.Location = new System.Drawing.Point(0, 31);
            this.listFtp.Name = "listFtp";
            this.listFtp.Size = new System.Drawing.Size(472, 402);
            this.listFtp.SmallImageList = this.imageFtp;
            this.listFtp.TabIndex = 0;
            this.listFtp.UseCompatibleStateImageBehavior = false;
            this.listFtp.View = System.Windows.Forms.View.Details;
            this.listFtp.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listFtp_AfterLabelEdit);
            this.listFtp.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listFtp_ColumnClick);
            this.listFtp.Click += new System.EventHandler(this.listFtp_Click);
            this.listFtp.DoubleClick += new System.EventHandler(this.listFtp_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "名称";
            this.columnHeader1.Width = 176;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "大小";
            this.columnHeader2.Width = 82;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "更新日期";
            this.columnHeader3.Width = 117;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "所有者";
            this.columnHeader4.Width = 100;
            // 
            // contextMenuFtp
            // 
            this.contextMenuFtp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFtpDownload,
            this.menuFtpPreview,
            this.toolStripSeparator7,
            this.lockToolStripMenuItem,
            this.unlockToolStripMenuItem,
            this.toolStripSeparator1,
            this.menuFtpCreateDir,
            this.menuFtpRename,
            this.menuFtpDelete,
            this.toolStripSeparator4,
            this.menuFtpMove,
            this.toolStripSeparator6,
            this.menuFtpSelectAll});
            this.contextMenuFtp.Name = "contextMenuFtp";
            this.contextMenuFtp.Size = new System.Drawing.Size(153, 226);
            // 
            // menuFtpDownload
            // 
            this.menuFtpDownload.Name = "menuFtpDownload";
            this.menuFtpDownload.Size = new System.Drawing.Size(152, 22);
            this.menuFtpDownload.Text = "下载(&D)";
            this.menuFtpDownload.Click += new System.EventHandler(this.menuFtpDownload_Click);
            // 
            // menuFtpPreview
            // 
            this.menuFtpPreview.Name = "menuFtpPreview";
            this.menuFtpPreview.Size = new System.Drawing.Size(152, 22);
            this.menuFtpPreview.Text = "预览(&P)";
            this.menuFtpPreview.Click += new System.EventHandler(this.menuFtpPreview_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(149, 6);
            // 
            // lockToolStripMenuItem
            // 
            this.lockToolStripMenuItem.Name = "lockToolStripMenuItem";
            this.lockToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.lockToolStripMenuItem.Text = "锁定文件";
            this.lockToolStripMenuItem.Click += new System.EventHandler(this.lockToolStripMenuItem_Click);
            // 
            // unlockToolStripMenuItem
            // 
            this.unlockToolStripMenuItem.Name = "unlockToolStripMenuItem";
            this.unlockToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.unlockToolStripMenuItem.Text = "解锁文件";
            this.unlockToolStripMenuItem.Click += new System.EventHandler(this.unlockToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // menuFtpCreateDir
            // 
            this.menuFtpCreateDir.Name = "menuFtpCreateDir";
            this.menuFtpCreateDir.Size = new System.Drawing.Size(152, 22);
            this.menuFtpCreateDir.Text = "新建文件夹(&C)";
            this.menuFtpCreateDir.Click += new System.EventHandler(this.menuFtpCreateDir_Click);
            // 
            // menuFtpRename
            // 
            this.menuFtpRename.Name = "menuFtpRename";
            this.menuFtpRename.Size = new System.Drawing.Size(152, 22);
            this.menuFtpRename.Text = "重命名(&R)";
            this.menuFtpRename.Click += new System.EventHandler(this.menuFtpRename_Click);
            // 
            // menuFtpDelete
            // 
            this.menuFtpDelete.Name = "menuFtpDelete";
            this.menuFtpDelete.Size = new System.Drawing.Size(152, 22);
            this.menuFtpDelete.Text = "删除(&E)";
            this.menuFtpDelete.Click += new System.EventHandler(this.menuFtpDelete_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(149, 6);
            // 
            // menuFtpMove
            // 
            this.menuFtpMove.Name = "menuFtpMove";
            this.menuFtpMove.Size = new System.Drawing.Size(152, 22);
            this.menuFtpMove.Text = "移动(&M)";
            this.menuFtpMove.Click += new System.EventHandler(this.menuFtpMove_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(149, 6);
            // 
            // menuFtpSelectAll
            // 
            this.menuFtpSelectAll.Name = "menuFtpSelectAll";
            this.menuFtpSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.menuFtpSelectAll.Size = new System.Drawing.Size(152, 22);
            this.menuFtpSelectAll.Text = "全选";
            this.menuFtpSelectAll.Click += new System.EventHandler(this.menuFtpSelectAll_Click);
            // 
            // toolFtp
            // 
            this.toolFtp.CanOverflow = false;
            this.toolFtp.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolFtp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFtpUp,
            this.toolStripComboBoxFtp,
            this.toolStripFtpOpen,
            this.toolStripFtpFast});
            this.toolFtp.Location = new System.Drawing.Point(0, 0);
            this.toolFtp.Name = "toolFtp";
            this.toolFtp.Size = new System.Drawing.Size(472, 31);
            this.toolFtp.TabIndex = 1;
            this.toolFtp.Text = "toolStrip2";
            // 
            // toolStripFtpUp
            // 
            this.toolStripFtpUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFtpUp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFtpUp.Image")));
            this.toolStripFtpUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFtpUp.Name = "toolStripFtpUp";
            this.toolStripFtpUp.Size = new System.Drawing.Size(28, 28);
            this.toolStripFtpUp.Text = "上级目录";
            this.toolStripFtpUp.Click += new System.EventHandler(this.toolStripFtpUp_Click);
            // 
            // toolStripComboBoxFtp
            // 
            this.toolStripComboBoxFtp.AutoSize = false;
            this.toolStripComboBoxFtp.Name = "toolStripComboBoxFtp";
            this.toolStripComboBoxFtp.Size = new System.Drawing.Size(121, 25);
            this.toolStripComboBoxFtp.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxFtp_SelectedIndexChanged);
            this.toolStripComboBoxFtp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripComboBoxFtp_KeyDown);
            // 
            // toolStripFtpOpen
            // 
            this.toolStripFtpOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFtpOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFtpOpen.Image")));
            this.toolStripFtpOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFtpOpen.Name = "toolStripFtpOpen";
            this.toolStripFtpOpen.Size = new System.Drawing.Size(28, 28);
            this.toolStripFtpOpen.Text = "刷新";
            this.toolStripFtpOpen.Click += new System.EventHandler(this.toolStripFtpOpen_Click);
            // 
            // toolStripFtpFast
            // 
            this.toolStripFtpFast.Checked = true;
            this.toolStripFtpFast.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripFtpFast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFtpFast.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFtpFast.Image")));
            this.toolStripFtpFast.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFtpFast.Name = "toolStripFtpFast";
            this.toolStripFtpFast.Size = new System.Drawing.Size(28, 28);
            this.toolStripFtpFast.Text = "快速";
            this.toolStripFtpFast.Click += new System.EventHandler(this.toolStripFtpFast_Click);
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
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelDetail,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 433);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(931, 22);
            this.statusStrip1.TabIndex = 5;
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
            // FtpList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(931, 455);
            this.ControlBox = false;
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "FtpList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FtpList";
            this.Load += new System.EventHandler(this.FtpList_Load);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.contextMenuLocal.ResumeLayout(false);
            this.toolLocal.ResumeLayout(false);
            this.toolLocal.PerformLayout();
            this.contextMenuFtp.ResumeLayout(false);
            this.toolFtp.ResumeLayout(false);
            this.toolFtp.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ListView listLocal;
        private System.Windows.Forms.ListView listFtp;
        private System.Windows.Forms.ToolStrip toolLocal;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxLocal;
        private System.Windows.Forms.ToolStrip toolFtp;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxFtp;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnSize;
        private System.Windows.Forms.ColumnHeader columnModified;
        private System.Windows.Forms.ImageList imageFtp;
        private System.Windows.Forms.ToolStripButton toolStripLocalUp;
        private System.Windows.Forms.ToolStripButton toolStripLocalOpen;
        private System.Windows.Forms.ToolStripButton toolStripFtpUp;
        private System.Windows.Forms.ToolStripButton toolStripFtpOpen;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ContextMenuStrip contextMenuLocal;
        private System.Windows.Forms.ToolStripMenuItem menuLocalUpload;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuLocalCreateDir;
        private System.Windows.Forms.ToolStripMenuItem menuLocalRename;
        private System.Windows.Forms.ToolStripMenuItem menuLocalDelete;
        private System.Windows.Forms.ToolStripMenuItem menuLocalEdit;
        private System.Windows.Forms.ToolStripMenuItem menuLocalOpenDir;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ContextMenuStrip contextMenuFtp;
        private System.Windows.Forms.ToolStripMenuItem menuFtpDownload;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuFtpCreateDir;
        private System.Windows.Forms.ToolStripMenuItem menuFtpRename;
        private System.Windows.Forms.ToolStripMenuItem menuFtpDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem 打开文件所在文件夹ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 编辑ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuFtpMove;
        private System.Windows.Forms.ToolStripButton toolStripFtpFast;
        private System.Windows.Forms.ToolStripMenuItem menuFtpPreview;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDetail;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuLocalSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem menuFtpSelectAll;
        private System.Windows.Forms.ToolStripMenuItem lockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unlockToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    }
}
