using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Welneza
{
    partial class OutputForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputForm));
            this.richTextBoxOut = new System.Windows.Forms.RichTextBox();
            this.contextMenuOut = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuOutClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuOutCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuOut.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBoxOut
            // 
            this.richTextBoxOut.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxOut.ContextMenuStrip = this.contextMenuOut;
            this.richTextBoxOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxOut.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxOut.Name = "richTextBoxOut";
            this.richTextBoxOut.Size = new System.Drawing.Size(265, 110);
            this.richTextBoxOut.TabIndex = 1;
            this.richTextBoxOut.Text = "";
            this.richTextBoxOut.Enter += new System.EventHandler(this.richTextBoxOut_Enter);
            this.richTextBoxOut.Leave += new System.EventHandler(this.richTextBoxOut_Leave);
            // 
            // contextMenuOut
            // 
            this.contextMenuOut.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuOutClear,
            this.toolStripMenuOutCopy});
            this.contextMenuOut.Name = "contextMenuOut";
            this.contextMenuOut.Size = new System.Drawing.Size(117, 48);
            // 
            // toolStripMenuOutClear
            // 
            this.toolStripMenuOutClear.Name = "toolStripMenuOutClear";
            this.toolStripMenuOutClear.Size = new System.Drawing.Size(116, 22);
            this.toolStripMenuOutClear.Text = "清空(&C)";
            this.toolStripMenuOutClear.Click += new System.EventHandler(this.toolStripMenuOutClear_Click);
            // 
            // toolStripMenuOutCopy
            // 
            this.toolStripMenuOutCopy.Name = "toolStripMenuOutCopy";
            this.toolStripMenuOutCopy.Size = new System.Drawing.Size(116, 22);
            this.toolStripMenuOutCopy.Text = "复制";
            this.toolStripMenuOutCopy.Click += new System.EventHandler(this.toolStripMenuOutCopy_Click);
            // 
            // OutputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(265, 110);
            this.Controls.Add(this.richTextBoxOut);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OutputForm";
            this.Opacity = 0.7D;
            this.ShowInTaskbar = false;
            this.Text = "输出";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.OutputForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OutputForm_FormClosing);
            this.Load += new System.EventHandler(this.OutputForm_Load);
            this.contextMenuOut.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private RichTextBox richTextBoxOut;
        private ContextMenuStrip contextMenuOut;
        private ToolStripMenuItem toolStripMenuOutClear;
        private ToolStripMenuItem toolStripMenuOutCopy;
    }
}
