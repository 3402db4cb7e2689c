using System.Drawing;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// Draws the browser (its ActiveXInstance) into a bitmap of the given size.
    /// </summary>
    public static class Snapshot
    {
        public static Bitmap TakeSnapshot(object browser, Rectangle rectangle)
        {
            Bitmap bitmap = new Bitmap(rectangle.Width, rectangle.Height);
            ((Control)browser).DrawToBitmap(bitmap, rectangle);
            return bitmap;
        }
    }
}
