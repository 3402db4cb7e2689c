/*
 * Parses the HTML string held in Html with HtmlAgilityPack, strips script and style elements, and
 * shows the remaining elements in a tree whose children are filled in only when a node is
 * expanded. Each tree node keeps its HtmlNode in Tag. Selecting a node shows its markup or trimmed
 * text in the browser pane and writes an XPath into the toolbar text box, built by one of three
 * builders chosen by XPathMode. The OK button copies that text into XPath and closes the form with
 * DialogResult.OK. Html must be set before the form loads, since Load parses it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Linq;

namespace Welneza
{
    public partial class HtmlTree : Form
    {
        /// <summary>
        /// Written only by the OK button handler, so callers should read it only after a
        /// DialogResult.OK result.
        /// </summary>
        public String XPath;
        public String Html;
        /// <summary>
        /// 0 means automatic (GetXPathAuto with a class fallback), 1 means GetXPath, and 2 means
        /// GetXPathClass; only the menu handlers change it.
        /// </summary>
        int XPathMode = 0;

        public HtmlTree()
        {
            InitializeComponent();
        }

        private void HtmlTree_Load(object sender, EventArgs e)
        {
            HtmlAgilityPack.HtmlWeb web = new HtmlAgilityPack.HtmlWeb();
            HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
            document.LoadHtml(this.Html);
            // ToArray takes a snapshot first, so removing nodes does not disturb the walk over the
            // tree being changed.
            foreach (var item in document.DocumentNode.Descendants("script").ToArray())
            {
                item.Remove();
            }
            foreach (var item in document.DocumentNode.Descendants("style").ToArray())
            {
                item.Remove();
            }
            // The root tree node is at Level 0, which makes every XPath builder stop recursing
            // here and add nothing for it. Its "." child is a placeholder that LoadNode replaces
            // when the node is expanded.
            TreeNode node = new TreeNode("root");
            node.ImageIndex = 1;
            node.SelectedImageIndex = 1;
            node.Nodes.Add(new TreeNode("."));
            node.Tag = document.DocumentNode;
            node.Expand();
            treeView1.Nodes.Add(node);
            LoadSize();
        }

        private void LoadNode(TreeNode parentNode)
        {
            // Any first child other than the "." placeholder means the children were already
            // loaded, so a node that is expanded again is not filled twice.
            if (parentNode.Nodes.Count > 0 && parentNode.Nodes[0].Text != ".")
            {
                return;
            }
            parentNode.Nodes.RemoveAt(0);
            var nodes = ((HtmlAgilityPack.HtmlNode)parentNode.Tag).ChildNodes;
            String key, value,title;
            TreeNode node;
            foreach (var item in nodes)
            {
                // HtmlAgilityPack names text and comment nodes "#text" and "#comment", so only
                // element nodes get tree entries. The sibling counts in the XPath builders rely on
                // this.
                if (item.Name.StartsWith("#"))
                {
                    continue;
                }
                key = item.GetAttributeValue("id", null);
                value = item.GetAttributeValue("class", null);
                title = item.Name;
                // A div with id "main" and class "box" is labelled "div&id=main&class=box".
                if (key != null) { title = title + "&id=" + key; }                
                if (value != null) { title = title + "&class=" + value; }

                node = new TreeNode(title);
                // The placeholder is added whenever the element has any child nodes, including
                // text only. Expanding such a node can therefore show no children.
                if (item.HasChildNodes)
                {
                    node.Nodes.Add(new TreeNode("."));
                }
                node.Tag = item;
                parentNode.Nodes.Add(node);                
            }
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            LoadNode(e.Node);
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {

        }

        private void treeView1_Click(object sender, EventArgs e)
        {

        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SetPathText();
        }
        
        public void SetPathText()
        {
            if (treeView1.SelectedNode == null)
            {
                return;
            }
            HtmlAgilityPack.HtmlNode node = treeView1.SelectedNode.Tag as HtmlAgilityPack.HtmlNode;
            if (toolStripButtonText.Checked)
            {
                webBrowser1.DocumentText = this.Trim(node.InnerText);
            }
            else
            {
                webBrowser1.DocumentText = node.OuterHtml;
            }
            var key = node.GetAttributeValue("id", null);
            var value = node.GetAttributeValue("class", null);

            var xpath = GetXPath(treeView1.SelectedNode);
            var xpathClass = GetXPathClass(treeView1.SelectedNode);
            // In automatic mode a path that does not use an id anywhere is replaced by the
            // class-based path.
            if (XPathMode == 0)
            {
                toolStripTextBox1.Text = GetXPathAuto(treeView1.SelectedNode, treeView1.SelectedNode);
                if (toolStripTextBox1.Text.IndexOf("@id") < 0)
                {
                    toolStripTextBox1.Text = xpathClass;
                }
            }
            if (XPathMode == 1)
            {
                toolStripTextBox1.Text = xpath;
            }
            if (XPathMode == 2)
            {
                toolStripTextBox1.Text = xpathClass;
            }
        }

        /// <summary>
        /// Splits on '\n', trims each line, drops blank lines and joins the rest with
        /// "&lt;br/&gt;\r\n" for display as HTML. The final cut of 7 removes the trailing separator
        /// (5 characters for "&lt;br/&gt;" plus 2 for "\r\n"). For example "a\n \n b" becomes
        /// "a&lt;br/&gt;\r\nb".
        /// </summary>
        public String Trim(String text)
        {
            String[] lines = text.Split('\n');
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim() != "")
                {
                    builder.Append(lines[i].Trim());
                    builder.Append("<br/>\r\n");
                }
            }
            if (builder.Length > 0)
            {
                builder.Length = builder.Length - 7;
            }
            return builder.ToString();
        }
             

        private string GetXPathAuto(TreeNode node, TreeNode selectNode)
        {
            String xpath = "";
            if (node.Level > 0)
            {
                var _node = node.Tag as HtmlAgilityPack.HtmlNode;
                var key = _node.GetAttributeValue("id", null);
                if (key == null)
                {
                    var _temp = node;
                    // The position is 1-based. It counts this node and the earlier tree siblings
                    // with the same tag name. Only element nodes are in the tree, so text nodes
                    // never shift the count.
                    int index = 0;
                    while (_temp != null)
                    {
                        if ((_temp.Tag as HtmlAgilityPack.HtmlNode).Name == _node.Name)
                        {
                            index++;
                        }
                        _temp = _temp.PrevNode;
                    }
                    if (node != selectNode)
                    {
                        return GetXPathAuto(node.Parent, selectNode) + "/" + _node.Name + "[" + index + "]";
                    }
                    key = _node.GetAttributeValue("class", null);
                    if (key == null)
                    {
                        return GetXPathAuto(node.Parent, selectNode) + "/" + _node.Name + "[" + index + "]";
                    }                    
                    return GetXPathAuto(node.Parent, selectNode) + "/" + _node.Name + "[@class=\"" + key + "\"]";
                }
                xpath = "//" + _node.Name + "[@id=\"" + key + "\"]";
            }
            return xpath;
        }

        /// <summary>
        /// Uses the same id-or-position rule as GetXPathAuto but never uses a class, at any level.
        /// </summary>
        private string GetXPath(TreeNode node)
        {
            String xpath = "";
            if (node.Level > 0)
            {
                var _node = node.Tag as HtmlAgilityPack.HtmlNode;
                var key = _node.GetAttributeValue("id", null);
                if (key == null)
                {
                    var _temp = node;
                    int index = 0;
                    while (_temp != null)
                    {
                        if ((_temp.Tag as HtmlAgilityPack.HtmlNode).Name == _node.Name)
                        {
                            index++;
                        }
                        _temp = _temp.PrevNode;
                    }
                    return GetXPath(node.Parent) + "/" + _node.Name + "[" + index + "]";
                }
                xpath = "//" + _node.Name + "[@id=\"" + key + "\"]";
            }
            return xpath;
        }

        private string GetXPathClass(TreeNode node)
        {
            String xpath = "";
            if (node.Level > 0)
            {
                var _node = node.Tag as HtmlAgilityPack.HtmlNode;
                var key = _node.GetAttributeValue("class", null);
                if (key == null)
                {
                    var _temp = node;
                    int index = 0;
                    while (_temp != null)
                    {
                        if ((_temp.Tag as HtmlAgilityPack.HtmlNode).Name == _node.Name)
                        {
                            index++;
                        }
                        _temp = _temp.PrevNode;
                    }
                    return GetXPathClass(node.Parent) + "/" + _node.Name + "[" + index + "]";
                }
                xpath = "//" + _node.Name + "[@class=\"" + key + "\"]";
            }
            return xpath;
        }

        private void toolStripButtonText_Click(object sender, EventArgs e)
        {
            // The button works as a toggle. It redraws the preview for the current selection but
            // leaves the XPath text unchanged.
            toolStripButtonText.Checked = !toolStripButtonText.Checked;
            if (treeView1.SelectedNode == null)
            {
                return;
            }
            var node = treeView1.SelectedNode.Tag as HtmlAgilityPack.HtmlNode;
            if (toolStripButtonText.Checked)
            {
                webBrowser1.DocumentText = this.Trim(node.InnerText);
            }
            else
            {
                webBrowser1.DocumentText = node.OuterHtml;
            }
        }

        private void toolStrip1_SizeChanged(object sender, EventArgs e)
        {
            LoadSize();
        }

        /// <summary>
        /// Gives the text box whatever width the other toolbar items leave, minus a 20-pixel
        /// margin, but never less than 100. With the designer sizes this is 661 - (76 + 69 + 52) -
        /// 20 = 444.
        /// </summary>
        private void LoadSize()
        {
            int width = toolStrip1.Width;
            int items = 0;
            foreach (ToolStripItem item in toolStrip1.Items)
            {
                // The text box is matched by Name, so its own width is left out of the sum.
                if (item.Name == toolStripTextBox1.Name)
                {
                    continue;
                }
                items += item.Width;
            }
            var newWidth = width - items - 20;
            if (newWidth < 100)
            {
                newWidth = 100;
            }
            toolStripTextBox1.Width = newWidth;
        }

        private void toolStripButtonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            XPath = toolStripTextBox1.Text;
            Close();
        }

        /// <summary>
        /// Each mode item sets the mode and its caption, then rebuilds the path for the current
        /// selection. Nothing is rebuilt when no node is selected.
        /// </summary>
        private void menuItemAuto_Click(object sender, EventArgs e)
        {
            this.xPathMode.Text = "自动模式";
            this.XPathMode = 0;
            SetPathText();
        }

        private void menuItemId_Click(object sender, EventArgs e)
        {
            this.XPathMode = 1;
            this.xPathMode.Text = "标识模式";
            SetPathText();
        }

        private void menuItemClass_Click(object sender, EventArgs e)
        {
            this.XPathMode = 2;
            this.xPathMode.Text = "样式模式";
            SetPathText();
        }
    }
}
