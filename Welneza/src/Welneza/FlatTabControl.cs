using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// A TabControl that draws a close glyph at the right of each tab. A click on the glyph calls
    /// CloseClick with the tab's index; the owner decides whether the page goes away.
    /// Shared by Welneza and WELVINIAEditor (linked into 007's project).
    /// </summary>
    public class FlatTabControl : TabControl
    {
        public delegate void CloseClickEvent(int index);

        public CloseClickEvent CloseClick;

        public FlatTabControl()
        {
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        private Rectangle GetCloseRect(Rectangle tab)
        {
            return new Rectangle(tab.Right - 14, tab.Top + (tab.Height - 8) / 2, 8, 8);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            Rectangle tab = GetTabRect(e.Index);
            Rectangle text = new Rectangle(tab.X + 2, tab.Y, tab.Width - 18, tab.Height);
            TextRenderer.DrawText(e.Graphics, this.TabPages[e.Index].Text, this.Font, text, this.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            Rectangle close = GetCloseRect(tab);
            e.Graphics.DrawLine(Pens.DimGray, close.Left, close.Top, close.Right, close.Bottom);
            e.Graphics.DrawLine(Pens.DimGray, close.Right, close.Top, close.Left, close.Bottom);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            for (int i = 0; i < this.TabCount; i++)
            {
                if (GetCloseRect(GetTabRect(i)).Contains(e.Location))
                {
                    if (CloseClick != null)
                    {
                        CloseClick(i);
                    }
                    return;
                }
            }
        }
    }
}
