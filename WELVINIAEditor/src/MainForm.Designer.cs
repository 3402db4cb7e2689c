namespace WELVINIAEditor
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private FlatTabControl tabControlMain;

        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolStripButtonNew;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpen;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;
        private System.Windows.Forms.ContextMenuStrip contextMenuEditor;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorCut;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorCopy;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorRemark;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorUnremark;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorFind;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorSpace;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemUnDo;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemReDo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorAutoLine;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorOpenFolder;
        private System.Windows.Forms.StatusStrip statusStripMain;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveAll;
        private System.Windows.Forms.ToolStripButton toolStripButtonFind;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemark;
        private System.Windows.Forms.ToolStripButton toolStripButtonUnremark;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripMenuItem 定位CSSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuEditorSaveAs;
        private System.Windows.Forms.ToolStripMenuItem functionToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripRefresh;
        private System.Windows.Forms.ToolStripButton uploadButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ImageList imageTree;
        private System.Windows.Forms.ContextMenuStrip contextMenuTree;
        private System.Windows.Forms.ToolStripMenuItem refreshTreeMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem renameTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTreeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openTreeMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripComboBox searchBox;
        private System.Windows.Forms.ToolStripButton goSearch;
        private System.Windows.Forms.ToolStripDropDownButton searchType;
        private System.Windows.Forms.ToolStripMenuItem docMenuItem;
        private System.Windows.Forms.ToolStripMenuItem itemMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem patseMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveAll = new System.Windows.Forms.ToolStripButton();
            this.uploadButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonRemark = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUnremark = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.contextMenuEditor = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.定位CSSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.functionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuEditorSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuEditorRemark = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorUnremark = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuEditorFind = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorSpace = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemUnDo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemReDo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuEditorAutoLine = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuEditorOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuEditorSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControlMain = new FlatTabControl();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.patseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.openTreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageTree = new System.Windows.Forms.ImageList(this.components);
            this.listView1 = new System.Windows.Forms.ListView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.searchType = new System.Windows.Forms.ToolStripDropDownButton();
            this.docMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.itemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchBox = new System.Windows.Forms.ToolStripComboBox();
            this.goSearch = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMain.SuspendLayout();
            this.contextMenuEditor.SuspendLayout();
            this.statusStripMain.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.contextMenuTree.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMain
            // 
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonOpen,
            this.toolStripRefresh,
            this.toolStripSeparator1,
            this.toolStripButtonSave,
            this.toolStripButtonSaveAll,
            this.uploadButton,
            this.toolStripSeparator6,
            this.toolStripButtonFind,
            this.toolStripSeparator5,
            this.toolStripButton3,
            this.toolStripButton4,
            this.toolStripSeparator2,
            this.toolStripButtonRemark,
            this.toolStripButtonUnremark,
            this.toolStripSeparator4,
            this.toolStripButton1});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(924, 31);
            this.toolStripMain.TabIndex = 1;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNew.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNew.Image")));
            this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonNew.Text = "新建";
            this.toolStripButtonNew.Click += new System.EventHandler(this.toolStripButtonNew_Click);
            // 
            // toolStripButtonOpen
            // 
            this.toolStripButtonOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonOpen.Image")));
            this.toolStripButtonOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Size = new System.Drawing.Size(60, 28);
            this.toolStripButtonOpen.Text = "打开";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
            // 
            // toolStripRefresh
            // 
            this.toolStripRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripRefresh.Image = ((System.Drawing.Image)(resources.GetObject("toolStripRefresh.Image")));
            this.toolStripRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripRefresh.Name = "toolStripRefresh";
            this.toolStripRefresh.Size = new System.Drawing.Size(28, 28);
            this.toolStripRefresh.Text = "刷新";
            this.toolStripRefresh.Click += new System.EventHandler(this.toolStripRefresh_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSave.Image")));
            this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Size = new System.Drawing.Size(60, 28);
            this.toolStripButtonSave.Text = "保存";
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripButtonSaveAll
            // 
            this.toolStripButtonSaveAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveAll.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSaveAll.Image")));
            this.toolStripButtonSaveAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSaveAll.Name = "toolStripButtonSaveAll";
            this.toolStripButtonSaveAll.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonSaveAll.Text = "全部保存";
            this.toolStripButtonSaveAll.Click += new System.EventHandler(this.toolStripButtonSaveAll_Click);
            // 
            // uploadButton
            // 
            this.uploadButton.Image = ((System.Drawing.Image)(resources.GetObject("uploadButton.Image")));
            this.uploadButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.uploadButton.Name = "uploadButton";
            this.uploadButton.Size = new System.Drawing.Size(60, 28);
            this.uploadButton.Text = "同步";
            this.uploadButton.Click += new System.EventHandler(this.uploadButton_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonFind
            // 
            this.toolStripButtonFind.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonFind.Image")));
            this.toolStripButtonFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonFind.Name = "toolStripButtonFind";
            this.toolStripButtonFind.Size = new System.Drawing.Size(84, 28);
            this.toolStripButtonFind.Text = "查找替换";
            this.toolStripButtonFind.Click += new System.EventHandler(this.toolStripButtonFind_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(60, 28);
            this.toolStripButton3.Text = "函数";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(28, 28);
            this.toolStripButton4.Text = "合并样式";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonRemark
            // 
            this.toolStripButtonRemark.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRemark.Image")));
            this.toolStripButtonRemark.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemark.Name = "toolStripButtonRemark";
            this.toolStripButtonRemark.Size = new System.Drawing.Size(60, 28);
            this.toolStripButtonRemark.Text = "注释";
            this.toolStripButtonRemark.Click += new System.EventHandler(this.toolStripButtonRemark_Click);
            // 
            // toolStripButtonUnremark
            // 
            this.toolStripButtonUnremark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUnremark.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonUnremark.Image")));
            this.toolStripButtonUnremark.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUnremark.Name = "toolStripButtonUnremark";
            this.toolStripButtonUnremark.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonUnremark.Text = "取消注释";
            this.toolStripButtonUnremark.Click += new System.EventHandler(this.toolStripButtonUnremark_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(60, 28);
            this.toolStripButton1.Text = "帮助";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // contextMenuEditor
            // 
            this.contextMenuEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.定位CSSToolStripMenuItem,
            this.functionToolStripMenuItem,
            this.toolStripSeparator9,
            this.toolStripMenuEditorSelectAll,
            this.toolStripMenuEditorCut,
            this.toolStripMenuEditorCopy,
            this.toolStripMenuEditorPaste,
            this.toolStripSeparator8,
            this.toolStripMenuEditorRemark,
            this.toolStripMenuEditorUnremark,
            this.toolStripSeparator14,
            this.toolStripMenuEditorFind,
            this.toolStripMenuEditorSpace,
            this.toolStripSeparator10,
            this.toolStripMenuItemUnDo,
            this.toolStripMenuItemReDo,
            this.toolStripSeparator15,
            this.toolStripMenuEditorAutoLine,
            this.toolStripSeparator3,
            this.toolStripMenuEditorOpenFolder,
            this.toolStripMenuEditorSave,
            this.toolStripMenuEditorSaveAs});
            this.contextMenuEditor.Name = "contextMenuEditor";
            this.contextMenuEditor.Size = new System.Drawing.Size(215, 392);
            // 
            // 定位CSSToolStripMenuItem
            // 
            this.定位CSSToolStripMenuItem.Name = "定位CSSToolStripMenuItem";
            this.定位CSSToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Alt)));
            this.定位CSSToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.定位CSSToolStripMenuItem.Text = "转到样式定义";
            this.定位CSSToolStripMenuItem.Click += new System.EventHandler(this.定位CSSToolStripMenuItem_Click);
            // 
            // functionToolStripMenuItem
            // 
            this.functionToolStripMenuItem.Name = "functionToolStripMenuItem";
            this.functionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Alt)));
            this.functionToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.functionToolStripMenuItem.Text = "转到函数定义";
            this.functionToolStripMenuItem.Click += new System.EventHandler(this.functionToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(211, 6);
            // 
            // toolStripMenuEditorSelectAll
            // 
            this.toolStripMenuEditorSelectAll.Name = "toolStripMenuEditorSelectAll";
            this.toolStripMenuEditorSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.toolStripMenuEditorSelectAll.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorSelectAll.Text = "全选(&A)";
            this.toolStripMenuEditorSelectAll.Click += new System.EventHandler(this.toolStripMenuEditorSelectAll_Click);
            // 
            // toolStripMenuEditorCut
            // 
            this.toolStripMenuEditorCut.Name = "toolStripMenuEditorCut";
            this.toolStripMenuEditorCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.toolStripMenuEditorCut.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorCut.Text = "剪切(&U)";
            this.toolStripMenuEditorCut.Click += new System.EventHandler(this.toolStripMenuEditorCut_Click);
            // 
            // toolStripMenuEditorCopy
            // 
            this.toolStripMenuEditorCopy.Name = "toolStripMenuEditorCopy";
            this.toolStripMenuEditorCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.toolStripMenuEditorCopy.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorCopy.Text = "复制(&C)";
            this.toolStripMenuEditorCopy.Click += new System.EventHandler(this.toolStripMenuEditorCopy_Click);
            // 
            // toolStripMenuEditorPaste
            // 
            this.toolStripMenuEditorPaste.Name = "toolStripMenuEditorPaste";
            this.toolStripMenuEditorPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.toolStripMenuEditorPaste.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorPaste.Text = "粘贴(&P)";
            this.toolStripMenuEditorPaste.Click += new System.EventHandler(this.toolStripMenuEditorPaste_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(211, 6);
            // 
            // toolStripMenuEditorRemark
            // 
            this.toolStripMenuEditorRemark.Name = "toolStripMenuEditorRemark";
            this.toolStripMenuEditorRemark.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.toolStripMenuEditorRemark.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorRemark.Text = "注释选择(&E)";
            this.toolStripMenuEditorRemark.Click += new System.EventHandler(this.toolStripMenuEditorRemark_Click);
            // 
            // toolStripMenuEditorUnremark
            // 
            this.toolStripMenuEditorUnremark.Name = "toolStripMenuEditorUnremark";
            this.toolStripMenuEditorUnremark.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U)));
            this.toolStripMenuEditorUnremark.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorUnremark.Text = "取消注释(&U)";
            this.toolStripMenuEditorUnremark.Click += new System.EventHandler(this.toolStripMenuEditorUnremark_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(211, 6);
            // 
            // toolStripMenuEditorFind
            // 
            this.toolStripMenuEditorFind.Name = "toolStripMenuEditorFind";
            this.toolStripMenuEditorFind.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuEditorFind.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorFind.Text = "查找";
            this.toolStripMenuEditorFind.Click += new System.EventHandler(this.toolStripMenuEditorFind_Click);
            // 
            // toolStripMenuEditorSpace
            // 
            this.toolStripMenuEditorSpace.Name = "toolStripMenuEditorSpace";
            this.toolStripMenuEditorSpace.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorSpace.Text = "滤除空白";
            this.toolStripMenuEditorSpace.Click += new System.EventHandler(this.toolStripMenuEditorSpace_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(211, 6);
            // 
            // toolStripMenuItemUnDo
            // 
            this.toolStripMenuItemUnDo.Name = "toolStripMenuItemUnDo";
            this.toolStripMenuItemUnDo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.toolStripMenuItemUnDo.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuItemUnDo.Text = "撤销(&U)";
            this.toolStripMenuItemUnDo.Click += new System.EventHandler(this.toolStripMenuItemUnDo_Click);
            // 
            // toolStripMenuItemReDo
            // 
            this.toolStripMenuItemReDo.Name = "toolStripMenuItemReDo";
            this.toolStripMenuItemReDo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
            this.toolStripMenuItemReDo.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuItemReDo.Text = "重做(&R)";
            this.toolStripMenuItemReDo.Click += new System.EventHandler(this.toolStripMenuItemReDo_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(211, 6);
            // 
            // toolStripMenuEditorAutoLine
            // 
            this.toolStripMenuEditorAutoLine.Name = "toolStripMenuEditorAutoLine";
            this.toolStripMenuEditorAutoLine.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorAutoLine.Text = "自动换行";
            this.toolStripMenuEditorAutoLine.Click += new System.EventHandler(this.toolStripMenuEditorAutoLine_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(211, 6);
            // 
            // toolStripMenuEditorOpenFolder
            // 
            this.toolStripMenuEditorOpenFolder.Name = "toolStripMenuEditorOpenFolder";
            this.toolStripMenuEditorOpenFolder.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Q)));
            this.toolStripMenuEditorOpenFolder.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorOpenFolder.Text = "打开文件所在位置";
            this.toolStripMenuEditorOpenFolder.Click += new System.EventHandler(this.toolStripMenuEditorOpenFolder_Click);
            // 
            // toolStripMenuEditorSave
            // 
            this.toolStripMenuEditorSave.Name = "toolStripMenuEditorSave";
            this.toolStripMenuEditorSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.toolStripMenuEditorSave.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorSave.Text = "保存";
            this.toolStripMenuEditorSave.Click += new System.EventHandler(this.toolStripMenuEditorSave_Click);
            // 
            // toolStripMenuEditorSaveAs
            // 
            this.toolStripMenuEditorSaveAs.Name = "toolStripMenuEditorSaveAs";
            this.toolStripMenuEditorSaveAs.Size = new System.Drawing.Size(214, 22);
            this.toolStripMenuEditorSaveAs.Text = "另存";
            this.toolStripMenuEditorSaveAs.Click += new System.EventHandler(this.toolStripMenuEditorSaveAs_Click);
            // 
            // statusStripMain
            // 
            this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStripMain.Location = new System.Drawing.Point(0, 456);
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.Size = new System.Drawing.Size(924, 22);
            this.statusStripMain.TabIndex = 2;
            this.statusStripMain.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(32, 17);
            this.toolStripStatusLabel1.Text = "就绪";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 31);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControlMain);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(924, 425);
            this.splitContainer1.SplitterDistance = 715;
            this.splitContainer1.TabIndex = 3;
            // 
            // tabControlMain
            // 
            this.tabControlMain.AllowDrop = true;
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 0);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(715, 425);
            this.tabControlMain.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControlMain.TabIndex = 0;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            this.tabControlMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControlMain_DragDrop);
            this.tabControlMain.DragEnter += new System.Windows.Forms.DragEventHandler(this.tabControlMain_DragEnter);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.treeView1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.listView1);
            this.splitContainer2.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer2.Size = new System.Drawing.Size(205, 425);
            this.splitContainer2.SplitterDistance = 311;
            this.splitContainer2.TabIndex = 1;
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.contextMenuTree;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageTree;
            this.treeView1.ItemHeight = 20;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(205, 311);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            this.treeView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDoubleClick);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshTreeMenuItem,
            this.toolStripSeparator7,
            this.copyMenuItem,
            this.patseMenuItem,
            this.deleteTreeMenuItem,
            this.renameTreeMenuItem,
            this.toolStripSeparator11,
            this.openTreeMenuItem});
            this.contextMenuTree.Name = "contextMenuTree";
            this.contextMenuTree.Size = new System.Drawing.Size(146, 148);
            // 
            // refreshTreeMenuItem
            // 
            this.refreshTreeMenuItem.Name = "refreshTreeMenuItem";
            this.refreshTreeMenuItem.Size = new System.Drawing.Size(145, 22);
            this.refreshTreeMenuItem.Text = "刷新";
            this.refreshTreeMenuItem.Click += new System.EventHandler(this.refreshTreeMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(142, 6);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "copyMenuItem";
            this.copyMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyMenuItem.Size = new System.Drawing.Size(145, 22);
            this.copyMenuItem.Text = "复制";
            this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // patseMenuItem
            // 
            this.patseMenuItem.Name = "patseMenuItem";
            this.patseMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.patseMenuItem.Size = new System.Drawing.Size(145, 22);
            this.patseMenuItem.Text = "粘贴";
            this.patseMenuItem.Click += new System.EventHandler(this.patseMenuItem_Click);
            // 
            // deleteTreeMenuItem
            // 
            this.deleteTreeMenuItem.Name = "deleteTreeMenuItem";
            this.deleteTreeMenuItem.Size = new System.Drawing.Size(145, 22);
            this.deleteTreeMenuItem.Text = "删除";
            this.deleteTreeMenuItem.Click += new System.EventHandler(this.deleteTreeMenuItem_Click);
            // 
            // renameTreeMenuItem
            // 
            this.renameTreeMenuItem.Name = "renameTreeMenuItem";
            this.renameTreeMenuItem.Size = new System.Drawing.Size(145, 22);
            this.renameTreeMenuItem.Text = "重命名";
            this.renameTreeMenuItem.Click += new System.EventHandler(this.renameTreeMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(142, 6);
            // 
            // openTreeMenuItem
            // 
            this.openTreeMenuItem.Name = "openTreeMenuItem";
            this.openTreeMenuItem.Size = new System.Drawing.Size(145, 22);
            this.openTreeMenuItem.Text = "打开文件夹";
            this.openTreeMenuItem.Click += new System.EventHandler(this.openTreeMenuItem_Click);
            // 
            // imageTree
            // 
            this.imageTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageTree.ImageStream")));
            this.imageTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageTree.Images.SetKeyName(0, "site.png");
            this.imageTree.Images.SetKeyName(1, "20140418014422892_easyicon_net_16.png");
            this.imageTree.Images.SetKeyName(2, "Copy_16px_1194752_easyicon.net.png");
            this.imageTree.Images.SetKeyName(3, "Table_16px_1133058_easyicon.net.png");
            // 
            // listView1
            // 
            this.listView1.AllowDrop = true;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 25);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(205, 85);
            this.listView1.SmallImageList = this.imageTree;
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.SmallIcon;
            this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
            this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchType,
            this.searchBox,
            this.goSearch});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(205, 25);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.SizeChanged += new System.EventHandler(this.toolStrip1_SizeChanged);
            // 
            // searchType
            // 
            this.searchType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.searchType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.docMenuItem,
            this.itemMenuItem});
            this.searchType.Image = ((System.Drawing.Image)(resources.GetObject("searchType.Image")));
            this.searchType.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.searchType.Name = "searchType";
            this.searchType.Size = new System.Drawing.Size(45, 22);
            this.searchType.Text = "文档";
            // 
            // docMenuItem
            // 
            this.docMenuItem.Name = "docMenuItem";
            this.docMenuItem.Size = new System.Drawing.Size(152, 22);
            this.docMenuItem.Text = "文档";
            this.docMenuItem.Click += new System.EventHandler(this.docMenuItem_Click);
            // 
            // itemMenuItem
            // 
            this.itemMenuItem.Name = "itemMenuItem";
            this.itemMenuItem.Size = new System.Drawing.Size(152, 22);
            this.itemMenuItem.Text = "项目";
            this.itemMenuItem.Click += new System.EventHandler(this.itemMenuItem_Click);
            // 
            // searchBox
            // 
            this.searchBox.AutoSize = false;
            this.searchBox.Items.AddRange(new object[] {
            "<db>",
            "<resource>"});
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new System.Drawing.Size(120, 25);
            // 
            // goSearch
            // 
            this.goSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.goSearch.Image = ((System.Drawing.Image)(resources.GetObject("goSearch.Image")));
            this.goSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.goSearch.Name = "goSearch";
            this.goSearch.Size = new System.Drawing.Size(23, 20);
            this.goSearch.Text = "搜索";
            this.goSearch.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(924, 478);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.statusStripMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WELVINIAEditor 4.5";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.contextMenuEditor.ResumeLayout(false);
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.contextMenuTree.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
