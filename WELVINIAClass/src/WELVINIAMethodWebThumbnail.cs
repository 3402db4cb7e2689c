/*
 * Implements the script method "thumbnail", which reads a source path, target path, width and
 * height from attributes 0 to 3, plus optional mode and quality from attributes 4 and 5, and hands
 * them to WELVINIAImage.Thumbnail. Any attribute that fails to read returns Error at once. The
 * target's folder is created first, and exceptions thrown while producing the image are reported
 * through the shell as IO errors. On success execution continues and no return value is set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;

using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodWebThumbnail : XMLSIMethod
    {
        private XMLSIClass _Parent = null;

        public XMLSIClass Parent
        {
            set { _Parent = value; }
            get { return _Parent; }
        }

        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "thumbnail";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] arrParams = new string[6];
                arrParams[0] = "src";
                arrParams[1] = "target";
                arrParams[2] = "width";
                arrParams[3] = "height";
                arrParams[4] = "mode";
                arrParams[5] = "quality";
                return arrParams;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string src;
            if (!node.TryGetAttribute(shell, 0, out src))
                return WELVINIAReturn.Error;

            string target;
            if (!node.TryGetAttribute(shell, 1, out target))
                return WELVINIAReturn.Error;

            int width;
            if (!node.TryGetAttribute(shell, 2, out width))
                return WELVINIAReturn.Error;

            int height;
            if (!node.TryGetAttribute(shell, 3, out height))
                return WELVINIAReturn.Error;

            // Extrude is used when no mode attribute is given.
            ImageMode mode = ImageMode.Extrude;
            if (node.ContainsAttribute(4))
            {
                string strMode;
                if (!node.TryGetAttribute(shell, 4, out strMode))
                    return WELVINIAReturn.Error;

                // Matching is exact and case-sensitive; an unrecognised name such as "extrude" or
                // "Fit" maps to ImageMode.None, not to the Extrude default.
                switch (strMode)
                {
                    case "Extrude":
                        mode = ImageMode.Extrude;
                        break;
                    case "Width":
                        mode = ImageMode.Width;
                        break;
                    case "Height":
                        mode = ImageMode.Height;
                        break;
                    case "Cut":
                        mode = ImageMode.Cut;
                        break;
                    case "Max":
                        mode = ImageMode.Max;
                        break;
                    case "First":
                        mode = ImageMode.First;
                        break;
                    case "Full":
                        mode = ImageMode.Full;
                        break;
                    default:
                        mode = ImageMode.None;
                        break;
                }
            }

            // Quality stays 100 when attribute 5 is absent; the value read is passed on with no
            // range check here.
            int quality = 100;
            if (node.ContainsAttribute(5))
            {
                if (!node.TryGetAttribute(shell, 5, out quality))
                    return WELVINIAReturn.Error;
            }
            // Path.GetDirectoryName strips the file name, so for a target of "C:\img\t\a.jpg" the
            // folder "C:\img\t" is created if missing. This runs outside the try block, so its
            // exceptions are not turned into IO script errors.
            if (!Directory.Exists(Path.GetDirectoryName(target)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
            }
            try
            {
                WELVINIAImage image = new WELVINIAImage();
                image.Thumbnail(src, target, width, height, mode, quality);
            }
            catch (Exception e)
            {
                // The exception message becomes the text of an IO error, and whatever ThrowError
                // returns becomes this method's outcome.
                return shell.ThrowError(new WELVINIAError(WELVINIAErrorType.IO, e.Message));
            }

            return WELVINIAReturn.Continue;
        }
    }
}
