/*
 * Implements the script method "waterImage", which stamps a watermark onto the image at src and
 * writes the result to target, setting no return value. Attribute 0 picks the kind of mark, 3
 * holds the mark itself, and optional attributes 4 and 5 set opacity and placement. "Image" maps
 * the mark to a server path and calls DrawImage, "Text" calls DrawWords; both pass 100 as the last
 * argument. Failed attribute reads return Error, while exceptions from the image work become IO
 * errors through the shell.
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
    public class WELVINIAMethodWebWaterImage : XMLSIMethod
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
                return "waterImage";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] arrParams = new string[6];
                arrParams[0] = "type";
                arrParams[1] = "src";
                arrParams[2] = "target";
                arrParams[3] = "value";
                arrParams[4] = "alpha";
                arrParams[5] = "position";
                return arrParams;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string type;
            if (!node.TryGetAttribute(shell, 0, out type))
                return WELVINIAReturn.Error;

            string src;
            if (!node.TryGetAttribute(shell, 1, out src))
                return WELVINIAReturn.Error;

            string target;
            if (!node.TryGetAttribute(shell, 2, out target))
                return WELVINIAReturn.Error;

            // For type "Image" this is a path that GetMapPath converts below; for "Text" it is the
            // words to draw.
            string text;
            if (!node.TryGetAttribute(shell, 3, out text))
                return WELVINIAReturn.Error;

            // Alpha stays 0.1 when attribute 4 is absent; it is read as a double and narrowed to
            // float when passed to the drawing calls.
            double alpha = 0.1;
            if (node.ContainsAttribute(4))
            {
                if (!node.TryGetAttribute(shell, 4, out alpha))
                    return WELVINIAReturn.Error;
            }

            ImagePosition position = ImagePosition.Center;
            if (node.ContainsAttribute(5))
            {
                string tmp;
                if (!node.TryGetAttribute(shell, 5, out tmp))
                    return WELVINIAReturn.Error;

                // Names must match exactly; an unknown name such as "Middle" leaves the Center
                // default in place, unlike thumbnail modes, which fall to None.
                switch (tmp)
                {
                    case "LeftTop":
                        position = ImagePosition.LeftTop;
                        break;
                    case "LeftBottom":
                        position = ImagePosition.LeftBottom;
                        break;
                    case "RightTop":
                        position = ImagePosition.RightTop;
                        break;
                    case "RightBottom":
                        position = ImagePosition.RightBottom;
                        break;
                    case "TopMiddle":
                        position = ImagePosition.TopMiddle;
                        break;
                    case "BottomMiddle":
                        position = ImagePosition.BottomMiddle;
                        break;
                    case "Center":
                        position = ImagePosition.Center;
                        break;
                }
            }

            // Makes sure the target's folder exists before the image is written; this runs outside
            // the try, so its exceptions are not reported as IO errors.
            if (!Directory.Exists(Path.GetDirectoryName(target)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
            }

            try
            {
                WELVINIAImage image = new WELVINIAImage();
                // A type other than "Image" or "Text" matches neither branch, so nothing is drawn
                // and execution still continues.
                if ("Image" == type)
                {
                    text = WELVINIAHelper.GetMapPath(text);
                    image.DrawImage(src, target, text, (float)alpha, position, 100);
                }
                else if ("Text" == type)
                {
                    image.DrawWords(src, target, text, (float)alpha, position, 100);
                }
            }
            catch (Exception e)
            {
                return shell.ThrowError(new WELVINIAError(WELVINIAErrorType.IO, e.Message));
            }

            return WELVINIAReturn.Continue;
        }
    }
}
