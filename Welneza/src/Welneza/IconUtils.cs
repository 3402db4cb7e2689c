using System;
using System.Drawing;

namespace Welneza
{
    /// <summary>
    /// Stand-in for the Windows shell icons of folders and file types: every call gives a blank
    /// 16x16 placeholder, so the image lists keep their indices on any system.
    /// Shared by Welneza and WELVINIAEditor (linked into 007's project).
    /// </summary>
    public static class IconUtils
    {
        public static Image GetIconForFolder(bool largeIcon, bool openFolder)
        {
            return new Bitmap(16, 16);
        }

        public static Image GetIconForFileExtension(string extension, bool largeIcon, bool linkOverlay)
        {
            return new Bitmap(16, 16);
        }
    }
}
