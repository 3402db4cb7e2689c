namespace Welneza
{
    partial class HtmlTree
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlTree));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonText = new System.Windows.Forms.ToolStripButton();
            this.xPathMode = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuItemClass = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemId = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonOK = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.toolStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonText,
            this.toolStripTextBox1,
            this.xPathMode,
            this.toolStripButtonOK});
            this.toolStrip1.Location = new System.Drawing.Point(0, 382);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(661, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.SizeChanged += new System.EventHandler(this.toolStrip1_SizeChanged);
            // 
            // toolStripButtonText
            // 
            this.toolStripButtonText.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonText.Image")));
            this.toolStripButtonText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonText.Name = "toolStripButtonText";
            this.toolStripButtonText.Size = new System.Drawing.Size(76, 22);
            this.toolStripButtonText.Text = "文本模式";
            this.toolStripButtonText.Click += new System.EventHandler(this.toolStripButtonText_Click);
            // 
            // xPathMode
            // 
            this.xPathMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.xPathMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemClass,
            this.menuItemId,
            this.menuItemAuto});
            this.xPathMode.Image = ((System.Drawing.Image)(resources.GetObject("xPathMode.Image")));
            this.xPathMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.xPathMode.Name = "xPathMode";
            this.xPathMode.Size = new System.Drawing.Size(69, 22);
            this.xPathMode.Text = "自动模式";
            // 
            // menuItemClass
            // 
            this.menuItemClass.Name = "menuItemClass";
            this.menuItemClass.Size = new System.Drawing.Size(152, 22);
            this.menuItemClass.Text = "样式模式";
            this.menuItemClass.Click += new System.EventHandler(this.menuItemClass_Click);
            // 
            // menuItemId
            // 
            this.menuItemId.Name = "menuItemId";
            this.menuItemId.Size = new System.Drawing.Size(152, 22);
            this.menuItemId.Text = "标识模式";
            this.menuItemId.Click += new System.EventHandler(this.menuItemId_Click);
            // 
            // menuItemAuto
            // 
            this.menuItemAuto.Name = "menuItemAuto";
            this.menuItemAuto.Size = new System.Drawing.Size(152, 22);
            this.menuItemAuto.Text = "自动模式";
            this.menuItemAuto.Click += new System.EventHandler(this.menuItemAuto_Click);
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.AutoSize = false;
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new System.Drawing.Size(300, 25);
            // 
            // toolStripButtonOK
            // 
            this.toolStripButtonOK.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonOK.Image")));
            this.toolStripButtonOK.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOK.Name = "toolStripButtonOK";
            this.toolStripButtonOK.Size = new System.Drawing.Size(52, 22);
            this.toolStripButtonOK.Text = "选定";
            this.toolStripButtonOK.Click += new System.EventHandler(this.toolStripButtonOK_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.webBrowser1);
            this.splitContainer1.Size = new System.Drawing.Size(661, 382);
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.TabIndex = 1;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(218, 380);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.treeView1.Click += new System.EventHandler(this.treeView1_Click);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new System.Drawing.Size(435, 380);
            this.webBrowser1.TabIndex = 0;
            // 
            // HtmlTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(661, 407);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HtmlTree";
            this.Text = "HTML标签选择器";
            this.Load += new System.EventHandler(this.HtmlTree_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonText;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.ToolStripButton toolStripButtonOK;
        private System.Windows.Forms.ToolStripDropDownButton xPathMode;
        private System.Windows.Forms.ToolStripMenuItem menuItemClass;
        private System.Windows.Forms.ToolStripMenuItem menuItemId;
        private System.Windows.Forms.ToolStripMenuItem menuItemAuto;
    }
}
