/*
 * Converts an image file to another format and writes it to a target path, using System.Drawing.
 * Execute reads the source path, the target path and the format name, then calls Convert. Convert
 * loads the source into a Bitmap and saves it in the format chosen from a fixed set of extension
 * strings. Load and save exceptions become IO errors carrying their message, and an unrecognized
 * format becomes a Range error on the format argument. Nothing is returned to the script on
 * success.
 */
using System;
using System.Web;
using WELVINIA;
using System.Drawing;
using System.Drawing.Imaging;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //---------------- Web convertImage Method -----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodWebConvertImage : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        public XMLSIClass Return
        {
            get
            {
                // The result is typed as null, since success only writes the target file.
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "convertImage";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[3];
                result[0] = "src";
                result[1] = "target";
                result[2] = "imageFormat";
                return result;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string src;
            // The three arguments are read in order: source, target, format. The first failed read
            // returns Error and skips the conversion.
            if (!node.TryGetAttribute(shell, 0, out src))
            {
                return WELVINIAReturn.Error;
            }
            string target;
            if (!node.TryGetAttribute(shell, 1, out target))
            {
                return WELVINIAReturn.Error;
            }
            string imageFormat;
            if (!node.TryGetAttribute(shell, 2, out imageFormat))
            {
                return WELVINIAReturn.Error;
            }
            try
            {
                // An unlisted format writes nothing and is reported as an argument error on
                // imageFormat.
                if (!Convert(src, target, imageFormat))
                {
                    // The 2 is the position of imageFormat in Parameters.
                    return shell.ThrowError(node, WELVINIAErrorType.Range, 2);
                }
            }
            catch(Exception e)
            {
                // Any exception from Convert, such as a missing source or a target that cannot be
                // written, becomes an IO error that carries the exception's message.
                return shell.ThrowError(new WELVINIAError(WELVINIAErrorType.IO, e.Message));
            }


            return WELVINIAReturn.Continue;
        }

        #region 图片格式转换
        /// <summary>
        /// 图片格式转换 
        /// </summary>
        /// <param name="fileinpath">需要进行改变的图片文件</param>
        /// <param name="fileoutpath">改变后的图片文件</param>
        /// <param name="imageFormat">图片文件输出的类型 可选择 .JPG/.BMP/.PNG/.EMF/.GIF/.WMF/.EXIF/.ICO/.TIF</param>
                public bool Convert(string fileinpath, string fileoutpath, string imageFormat)
        {
            // The bitmap is disposed when the conversion ends, so the source file is released
            // even if saving throws.
            using (Bitmap i = new Bitmap(fileinpath))
            //图片扩展名    
            switch (imageFormat.ToLower())
            {
                // Format names must include the leading dot and are compared after lowering, so
                // ".JPG" and ".jpg" both match, but "jpg" reaches the default branch.
                case ".jpg":
                    i.Save(fileoutpath, ImageFormat.Jpeg);
                    break;
                // Both ".jpg" and ".jpeg" save as JPEG.
                case ".jpeg":
                    i.Save(fileoutpath, ImageFormat.Jpeg);
                    break;
                case ".bmp":
                    i.Save(fileoutpath, ImageFormat.Bmp);
                    break;
                case ".png":
                    i.Save(fileoutpath, ImageFormat.Png);
                    break;
                case ".emf":
                    i.Save(fileoutpath, ImageFormat.Emf);
                    break;
                case ".gif":
                    i.Save(fileoutpath, ImageFormat.Gif);
                    break;
                case ".wmf":
                    i.Save(fileoutpath, ImageFormat.Wmf);
                    break;
                case ".exif":
                    i.Save(fileoutpath, ImageFormat.Exif);
                    break;
                case ".ico":
                    i.Save(fileoutpath, ImageFormat.Icon);
                    break;
                case ".tif":
                    i.Save(fileoutpath, ImageFormat.Tiff);
                    break;
                default:
                    // Returning false makes Execute report a Range error on the format argument.
                    // The source is still opened before the format is checked.
                    return false;
            }
            // Reached only after one of the listed formats has been saved.
            return true;
        }
        #endregion
    }
}
