namespace Welneza
{
    partial class MainForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripApps = new System.Windows.Forms.ToolStripDropDownButton();
            this.选项ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuAppsReload = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuAppsInstall = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuAppsCreate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuAppsOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonConsole = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBoxAddress = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripGo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonHome = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSite = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItemOPenFtp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemHtmlEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.siteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuConsole = new System.Windows.Forms.ToolStripMenuItem();
            this.选项ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuOpenForeground = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuShowScriptError = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuBlockedPopups = new System.Windows.Forms.ToolStripMenuItem();
            this.模式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iE10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iE9ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iE8ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iE7ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.homeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControlTools = new System.Windows.Forms.TabControl();
            this.contextMenuTools = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuToolsClose = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuToolsRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripToolsBack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripToolsForward = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuToolsMove = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListTools = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuCloseThis = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuCloseOther = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuCloseLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuCloseRight = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuMove = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlMain = new FlatTabControl();
            this.toolStripMain.SuspendLayout();
            this.statusStripMain.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuTools.SuspendLayout();
            this.contextMenuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMain
            // 
            this.toolStripMain.CanOverflow = false;
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripApps,
            this.toolStripButtonConsole,
            this.toolStripButtonOut,
            this.toolStripSeparator6,
            this.toolStripBack,
            this.toolStripForward,
            this.toolStripSeparator1,
            this.toolStripNew,
            this.toolStripComboBoxAddress,
            this.toolStripGo,
            this.toolStripButtonHome,
            this.toolStripSeparator2,
            this.toolStripButtonSite,
            this.toolStripSeparator7,
            this.toolStripMenu});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(888, 31);
            this.toolStripMain.Stretch = true;
            this.toolStripMain.TabIndex = 2;
            this.toolStripMain.Text = "工具栏";
            this.toolStripMain.SizeChanged += new System.EventHandler(this.toolStripMain_SizeChanged);
            // 
            // toolStripApps
            // 
            this.toolStripApps.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.选项ToolStripMenuItem1,
            this.toolStripSeparator5});
            this.toolStripApps.Image = ((System.Drawing.Image)(resources.GetObject("toolStripApps.Image")));
            this.toolStripApps.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripApps.Name = "toolStripApps";
            this.toolStripApps.Size = new System.Drawing.Size(69, 28);
            this.toolStripApps.Text = "应用";
            // 
            // 选项ToolStripMenuItem1
            // 
            this.选项ToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuAppsReload,
            this.toolStripSeparator16,
            this.toolStripMenuAppsInstall,
            this.toolStripMenuAppsCreate,
            this.toolStripSeparator17,
            this.toolStripMenuAppsOpen});
            this.选项ToolStripMenuItem1.Name = "选项ToolStripMenuItem1";
            this.选项ToolStripMenuItem1.Size = new System.Drawing.Size(100, 22);
            this.选项ToolStripMenuItem1.Text = "工具";
            // 
            // toolStripMenuAppsReload
            // 
            this.toolStripMenuAppsReload.Name = "toolStripMenuAppsReload";
            this.toolStripMenuAppsReload.Size = new System.Drawing.Size(178, 22);
            this.toolStripMenuAppsReload.Text = "刷新(&R)";
            this.toolStripMenuAppsReload.Click += new System.EventHandler(this.toolStripMenuAppsReload_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(175, 6);
            // 
            // toolStripMenuAppsInstall
            // 
            this.toolStripMenuAppsInstall.Name = "toolStripMenuAppsInstall";
            this.toolStripMenuAppsInstall.Size = new System.Drawing.Size(178, 22);
            this.toolStripMenuAppsInstall.Text = "安装应用(&S)";
            this.toolStripMenuAppsInstall.Click += new System.EventHandler(this.toolStripMenuAppsInstall_Click);
            // 
            // toolStripMenuAppsCreate
            // 
            this.toolStripMenuAppsCreate.Name = "toolStripMenuAppsCreate";
            this.toolStripMenuAppsCreate.Size = new System.Drawing.Size(178, 22);
            this.toolStripMenuAppsCreate.Text = "生成安装包(&C)";
            this.toolStripMenuAppsCreate.Click += new System.EventHandler(this.toolStripMenuAppsCreate_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(175, 6);
            // 
            // toolStripMenuAppsOpen
            // 
            this.toolStripMenuAppsOpen.Name = "toolStripMenuAppsOpen";
            this.toolStripMenuAppsOpen.Size = new System.Drawing.Size(178, 22);
            this.toolStripMenuAppsOpen.Text = "打开应用文件夹(&O)";
            this.toolStripMenuAppsOpen.Click += new System.EventHandler(this.toolStripMenuAppsOpen_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(97, 6);
            // 
            // toolStripButtonConsole
            // 
            this.toolStripButtonConsole.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonConsole.Image")));
            this.toolStripButtonConsole.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonConsole.Name = "toolStripButtonConsole";
            this.toolStripButtonConsole.Size = new System.Drawing.Size(72, 28);
            this.toolStripButtonConsole.Text = "控制台";
            this.toolStripButtonConsole.Click += new System.EventHandler(this.toolStripButtonConsole_Click);
            // 
            // toolStripButtonOut
            // 
            this.toolStripButtonOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOut.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonOut.Image")));
            this.toolStripButtonOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOut.Name = "toolStripButtonOut";
            this.toolStripButtonOut.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonOut.Text = "输出";
            this.toolStripButtonOut.Click += new System.EventHandler(this.toolStripButtonOut_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripBack
            // 
            this.toolStripBack.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBack.Image")));
            this.toolStripBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBack.Name = "toolStripBack";
            this.toolStripBack.Size = new System.Drawing.Size(60, 28);
            this.toolStripBack.Text = "后退";
            this.toolStripBack.Click += new System.EventHandler(this.toolStripBack_Click);
            // 
            // toolStripForward
            // 
            this.toolStripForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripForward.Image = ((System.Drawing.Image)(resources.GetObject("toolStripForward.Image")));
            this.toolStripForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripForward.Name = "toolStripForward";
            this.toolStripForward.Size = new System.Drawing.Size(28, 28);
            this.toolStripForward.Text = "前进";
            this.toolStripForward.Click += new System.EventHandler(this.toolStripForward_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripNew
            // 
            this.toolStripNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripNew.Image = ((System.Drawing.Image)(resources.GetObject("toolStripNew.Image")));
            this.toolStripNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripNew.Name = "toolStripNew";
            this.toolStripNew.Size = new System.Drawing.Size(28, 28);
            this.toolStripNew.Text = " 新建浏览";
            this.toolStripNew.Click += new System.EventHandler(this.toolStripNew_Click);
            // 
            // toolStripComboBoxAddress
            // 
            this.toolStripComboBoxAddress.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.toolStripComboBoxAddress.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            this.toolStripComboBoxAddress.AutoSize = false;
            this.toolStripComboBoxAddress.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.toolStripComboBoxAddress.Name = "toolStripComboBoxAddress";
            this.toolStripComboBoxAddress.Size = new System.Drawing.Size(150, 25);
            this.toolStripComboBoxAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripComboBoxAddress_KeyDown);
            // 
            // toolStripGo
            // 
            this.toolStripGo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripGo.Image = ((System.Drawing.Image)(resources.GetObject("toolStripGo.Image")));
            this.toolStripGo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripGo.Name = "toolStripGo";
            this.toolStripGo.Size = new System.Drawing.Size(28, 28);
            this.toolStripGo.Text = "转到";
            this.toolStripGo.Click += new System.EventHandler(this.toolStripGo_Click);
            // 
            // toolStripButtonHome
            // 
            this.toolStripButtonHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHome.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHome.Image")));
            this.toolStripButtonHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHome.Name = "toolStripButtonHome";
            this.toolStripButtonHome.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonHome.Text = "主页";
            this.toolStripButtonHome.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonSite
            // 
            this.toolStripButtonSite.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.siteToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItemOPenFtp,
            this.MenuItemHtmlEdit});
            this.toolStripButtonSite.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSite.Image")));
            this.toolStripButtonSite.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSite.Name = "toolStripButtonSite";
            this.toolStripButtonSite.Size = new System.Drawing.Size(69, 28);
            this.toolStripButtonSite.Text = "站点";
            this.toolStripButtonSite.Click += new System.EventHandler(this.toolStripButtonSite_Click);
            // 
            // toolStripMenuItemOPenFtp
            // 
            this.toolStripMenuItemOPenFtp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItemOPenFtp.Image")));
            this.toolStripMenuItemOPenFtp.Name = "toolStripMenuItemOPenFtp";
            this.toolStripMenuItemOPenFtp.Size = new System.Drawing.Size(160, 30);
            this.toolStripMenuItemOPenFtp.Text = "打开当前站点";
            this.toolStripMenuItemOPenFtp.Click += new System.EventHandler(this.MenuItemOpenFtp_Click);
            // 
            // MenuItemHtmlEdit
            // 
            this.MenuItemHtmlEdit.Image = global::Welneza.Properties.Resources.home_24px_1196788_easyicon_net;
            this.MenuItemHtmlEdit.Name = "MenuItemHtmlEdit";
            this.MenuItemHtmlEdit.Size = new System.Drawing.Size(160, 30);
            this.MenuItemHtmlEdit.Text = "编辑当前网页";
            this.MenuItemHtmlEdit.Click += new System.EventHandler(this.MenuItemHtmlEdit_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(157, 6);
            // 
            // siteToolStripMenuItem
            // 
            this.siteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("siteToolStripMenuItem.Image")));
            this.siteToolStripMenuItem.Name = "siteToolStripMenuItem";
            this.siteToolStripMenuItem.Size = new System.Drawing.Size(160, 30);
            this.siteToolStripMenuItem.Text = "站点管理";
            this.siteToolStripMenuItem.Click += new System.EventHandler(this.siteToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripMenu
            // 
            this.toolStripMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuSaveAs,
            this.toolStripMenuConsole,
            this.选项ToolStripMenuItem,
            this.模式ToolStripMenuItem,
            this.toolStripSeparator4,
            this.homeMenuItem,
            this.toolStripMenuExit});
            this.toolStripMenu.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenu.Image")));
            this.toolStripMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenu.Name = "toolStripMenu";
            this.toolStripMenu.Size = new System.Drawing.Size(37, 28);
            this.toolStripMenu.Text = "设置";
            // 
            // toolStripMenuSaveAs
            // 
            this.toolStripMenuSaveAs.Name = "toolStripMenuSaveAs";
            this.toolStripMenuSaveAs.Size = new System.Drawing.Size(165, 22);
            this.toolStripMenuSaveAs.Text = "另存网页";
            this.toolStripMenuSaveAs.Click += new System.EventHandler(this.toolStripMenuSaveAs_Click);
            // 
            // toolStripMenuConsole
            // 
            this.toolStripMenuConsole.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuConsole.Image")));
            this.toolStripMenuConsole.Name = "toolStripMenuConsole";
            this.toolStripMenuConsole.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.toolStripMenuConsole.Size = new System.Drawing.Size(165, 22);
            this.toolStripMenuConsole.Text = "控制台(&C)";
            this.toolStripMenuConsole.Click += new System.EventHandler(this.toolStripMenuConsole_Click);
            // 
            // 选项ToolStripMenuItem
            // 
            this.选项ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuOpenForeground,
            this.toolStripMenuShowScriptError,
            this.toolStripMenuBlockedPopups});
            this.选项ToolStripMenuItem.Name = "选项ToolStripMenuItem";
            this.选项ToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.选项ToolStripMenuItem.Text = "选项";
            // 
            // toolStripMenuOpenForeground
            // 
            this.toolStripMenuOpenForeground.Name = "toolStripMenuOpenForeground";
            this.toolStripMenuOpenForeground.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuOpenForeground.Text = "前端窗口打开";
            this.toolStripMenuOpenForeground.Click += new System.EventHandler(this.toolStripMenuOpenForeground_Click);
            // 
            // toolStripMenuShowScriptError
            // 
            this.toolStripMenuShowScriptError.Name = "toolStripMenuShowScriptError";
            this.toolStripMenuShowScriptError.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuShowScriptError.Text = "显示脚本错误";
            this.toolStripMenuShowScriptError.Click += new System.EventHandler(this.toolStripMenuShowScriptError_Click);
            // 
            // toolStripMenuBlockedPopups
            // 
            this.toolStripMenuBlockedPopups.Name = "toolStripMenuBlockedPopups";
            this.toolStripMenuBlockedPopups.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuBlockedPopups.Text = "屏蔽弹出窗口";
            this.toolStripMenuBlockedPopups.Click += new System.EventHandler(this.toolStripMenuBlockedPopups_Click);
            // 
            // 模式ToolStripMenuItem
            // 
            this.模式ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iE10ToolStripMenuItem,
            this.iE9ToolStripMenuItem,
            this.iE8ToolStripMenuItem,
            this.iE7ToolStripMenuItem});
            this.模式ToolStripMenuItem.Name = "模式ToolStripMenuItem";
            this.模式ToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.模式ToolStripMenuItem.Text = "模式";
            // 
            // iE10ToolStripMenuItem
            // 
            this.iE10ToolStripMenuItem.Name = "iE10ToolStripMenuItem";
            this.iE10ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.iE10ToolStripMenuItem.Text = "IE10";
            this.iE10ToolStripMenuItem.Click += new System.EventHandler(this.iE10ToolStripMenuItem_Click);
            // 
            // iE9ToolStripMenuItem
            // 
            this.iE9ToolStripMenuItem.Name = "iE9ToolStripMenuItem";
            this.iE9ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.iE9ToolStripMenuItem.Text = "IE9";
            this.iE9ToolStripMenuItem.Click += new System.EventHandler(this.iE9ToolStripMenuItem_Click);
            // 
            // iE8ToolStripMenuItem
            // 
            this.iE8ToolStripMenuItem.Name = "iE8ToolStripMenuItem";
            this.iE8ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.iE8ToolStripMenuItem.Text = "IE8";
            this.iE8ToolStripMenuItem.Click += new System.EventHandler(this.iE8ToolStripMenuItem_Click);
            // 
            // iE7ToolStripMenuItem
            // 
            this.iE7ToolStripMenuItem.Name = "iE7ToolStripMenuItem";
            this.iE7ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.iE7ToolStripMenuItem.Text = "IE7";
            this.iE7ToolStripMenuItem.Click += new System.EventHandler(this.iE7ToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(162, 6);
            // 
            // homeMenuItem
            // 
            this.homeMenuItem.Name = "homeMenuItem";
            this.homeMenuItem.Size = new System.Drawing.Size(165, 22);
            this.homeMenuItem.Text = "端云5.0官方主页";
            this.homeMenuItem.Click += new System.EventHandler(this.homeMenuItem_Click);
            // 
            // toolStripMenuExit
            // 
            this.toolStripMenuExit.Name = "toolStripMenuExit";
            this.toolStripMenuExit.Size = new System.Drawing.Size(165, 22);
            this.toolStripMenuExit.Text = "退出(&X)";
            this.toolStripMenuExit.Click += new System.EventHandler(this.toolStripMenuExit_Click);
            // 
            // statusStripMain
            // 
            this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStripMain.Location = new System.Drawing.Point(0, 458);
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.Size = new System.Drawing.Size(888, 22);
            this.statusStripMain.TabIndex = 4;
            this.statusStripMain.Text = "状态栏";
            this.statusStripMain.SizeChanged += new System.EventHandler(this.statusStripMain_SizeChanged);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.AutoSize = false;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(600, 17);
            this.toolStripStatusLabel1.Text = "状态";
            this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 31);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControlTools);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControlMain);
            this.splitContainer1.Size = new System.Drawing.Size(888, 427);
            this.splitContainer1.SplitterDistance = 225;
            this.splitContainer1.TabIndex = 3;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // tabControlTools
            // 
            this.tabControlTools.AllowDrop = true;
            this.tabControlTools.ContextMenuStrip = this.contextMenuTools;
            this.tabControlTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlTools.ImageList = this.imageListTools;
            this.tabControlTools.ItemSize = new System.Drawing.Size(100, 30);
            this.tabControlTools.Location = new System.Drawing.Point(0, 0);
            this.tabControlTools.Multiline = true;
            this.tabControlTools.Name = "tabControlTools";
            this.tabControlTools.SelectedIndex = 0;
            this.tabControlTools.Size = new System.Drawing.Size(225, 427);
            this.tabControlTools.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControlTools.TabIndex = 0;
            this.tabControlTools.SelectedIndexChanged += new System.EventHandler(this.tabControlTools_SelectedIndexChanged);
            this.tabControlTools.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tabControlTools_MouseDoubleClick);
            // 
            // contextMenuTools
            // 
            this.contextMenuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuToolsClose,
            this.toolStripMenuToolsRefresh,
            this.toolStripSeparator11,
            this.toolStripToolsBack,
            this.toolStripToolsForward,
            this.toolStripMenuToolsMove});
            this.contextMenuTools.Name = "contextMenuTools";
            this.contextMenuTools.Size = new System.Drawing.Size(169, 120);
            // 
            // toolStripMenuToolsClose
            // 
            this.toolStripMenuToolsClose.Name = "toolStripMenuToolsClose";
            this.toolStripMenuToolsClose.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuToolsClose.Text = "关闭(&C)";
            this.toolStripMenuToolsClose.Click += new System.EventHandler(this.toolStripMenuToolsClose_Click);
            // 
            // toolStripMenuToolsRefresh
            // 
            this.toolStripMenuToolsRefresh.Name = "toolStripMenuToolsRefresh";
            this.toolStripMenuToolsRefresh.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuToolsRefresh.Text = "刷新(&R)";
            this.toolStripMenuToolsRefresh.Click += new System.EventHandler(this.toolStripMenuToolsRefresh_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(165, 6);
            // 
            // toolStripToolsBack
            // 
            this.toolStripToolsBack.Name = "toolStripToolsBack";
            this.toolStripToolsBack.Size = new System.Drawing.Size(168, 22);
            this.toolStripToolsBack.Text = "后退(&B)";
            this.toolStripToolsBack.Click += new System.EventHandler(this.toolStripToolsBack_Click);
            // 
            // toolStripToolsForward
            // 
            this.toolStripToolsForward.Name = "toolStripToolsForward";
            this.toolStripToolsForward.Size = new System.Drawing.Size(168, 22);
            this.toolStripToolsForward.Text = "前进(&F)";
            this.toolStripToolsForward.Click += new System.EventHandler(this.toolStripToolsForward_Click);
            // 
            // toolStripMenuToolsMove
            // 
            this.toolStripMenuToolsMove.Name = "toolStripMenuToolsMove";
            this.toolStripMenuToolsMove.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuToolsMove.Text = "转移到主窗口(&M)";
            this.toolStripMenuToolsMove.Click += new System.EventHandler(this.toolStripMenuToolsMove_Click);
            // 
            // imageListTools
            // 
            this.imageListTools.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTools.ImageStream")));
            this.imageListTools.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTools.Images.SetKeyName(0, "web_code_64px_1179075_easyicon.net.png");
            this.imageListTools.Images.SetKeyName(1, "editor.png");
            // 
            // contextMenuMain
            // 
            this.contextMenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuCloseThis,
            this.toolStripSeparator13,
            this.toolStripMenuCloseOther,
            this.toolStripMenuCloseLeft,
            this.toolStripMenuCloseRight,
            this.toolStripSeparator12,
            this.toolStripMenuMove});
            this.contextMenuMain.Name = "contextMenuMain";
            this.contextMenuMain.Size = new System.Drawing.Size(169, 126);
            // 
            // ToolStripMenuCloseThis
            // 
            this.ToolStripMenuCloseThis.Name = "ToolStripMenuCloseThis";
            this.ToolStripMenuCloseThis.Size = new System.Drawing.Size(168, 22);
            this.ToolStripMenuCloseThis.Text = "关闭(&C)";
            this.ToolStripMenuCloseThis.Click += new System.EventHandler(this.ToolStripMenuCloseThis_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(165, 6);
            // 
            // toolStripMenuCloseOther
            // 
            this.toolStripMenuCloseOther.Name = "toolStripMenuCloseOther";
            this.toolStripMenuCloseOther.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuCloseOther.Text = "关闭其它窗口(&O)";
            this.toolStripMenuCloseOther.Click += new System.EventHandler(this.toolStripMenuCloseOther_Click);
            // 
            // toolStripMenuCloseLeft
            // 
            this.toolStripMenuCloseLeft.Name = "toolStripMenuCloseLeft";
            this.toolStripMenuCloseLeft.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuCloseLeft.Text = "关闭左边窗口(&L)";
            this.toolStripMenuCloseLeft.Click += new System.EventHandler(this.toolStripMenuCloseLeft_Click);
            // 
            // toolStripMenuCloseRight
            // 
            this.toolStripMenuCloseRight.Name = "toolStripMenuCloseRight";
            this.toolStripMenuCloseRight.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuCloseRight.Text = "关闭右边窗口(&R)";
            this.toolStripMenuCloseRight.Click += new System.EventHandler(this.toolStripMenuCloseRight_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(165, 6);
            // 
            // toolStripMenuMove
            // 
            this.toolStripMenuMove.Name = "toolStripMenuMove";
            this.toolStripMenuMove.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuMove.Text = "转移到控制台(&M)";
            this.toolStripMenuMove.Click += new System.EventHandler(this.toolStripMenuMove_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.AllowDrop = true;
            this.tabControlMain.ContextMenuStrip = this.contextMenuMain;
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 0);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.Padding = new System.Drawing.Point(3, 3);
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(659, 427);
            this.tabControlMain.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControlMain.TabIndex = 3;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            this.tabControlMain.SizeChanged += new System.EventHandler(this.tabControlMain_SizeChanged);
            this.tabControlMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControlMain_DragDrop);
            this.tabControlMain.DragEnter += new System.Windows.Forms.DragEventHandler(this.tabControlMain_DragEnter);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(888, 480);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.statusStripMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "端云 5.5";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.SizeChanged += new System.EventHandler(this.toolStripMain_SizeChanged);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuTools.ResumeLayout(false);
            this.contextMenuMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripDropDownButton toolStripMenu;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.StatusStrip statusStripMain;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton toolStripBack;
        private System.Windows.Forms.ToolStripButton toolStripForward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonHome;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxAddress;
        private System.Windows.Forms.ToolStripButton toolStripGo;
        private System.Windows.Forms.ToolStripButton toolStripNew;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripMenuItem 选项ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuOpenForeground;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuShowScriptError;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuBlockedPopups;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuSaveAs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuExit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButtonOut;
        private System.Windows.Forms.TabControl tabControlTools;
        private System.Windows.Forms.ImageList imageListTools;
        private System.Windows.Forms.ToolStripDropDownButton toolStripApps;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripButtonConsole;
        private System.Windows.Forms.ContextMenuStrip contextMenuTools;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuToolsClose;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuToolsRefresh;
        private System.Windows.Forms.ContextMenuStrip contextMenuMain;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCloseOther;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCloseLeft;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCloseRight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuToolsMove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuMove;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuCloseThis;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem toolStripToolsBack;
        private System.Windows.Forms.ToolStripMenuItem toolStripToolsForward;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuConsole;
        private System.Windows.Forms.ToolStripMenuItem 选项ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAppsReload;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAppsCreate;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAppsInstall;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAppsOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem 模式ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iE10ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iE9ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iE8ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iE7ToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripButtonSite;
        private System.Windows.Forms.ToolStripMenuItem siteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private FlatTabControl tabControlMain;
        private System.Windows.Forms.ToolStripMenuItem homeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOPenFtp;
        private System.Windows.Forms.ToolStripMenuItem MenuItemHtmlEdit;
    }
}
