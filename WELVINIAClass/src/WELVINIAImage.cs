/*
 * Loads, watermarks, resizes, re-encodes and measures image files with System.Drawing, and draws
 * small verification-code bitmaps. Each method that encodes a file picks its encoder through
 * GetImageEncoder from the destination path's extension and passes one quality value, so an
 * unsupported destination extension makes the call return false or return without saving. Both
 * saving Thumbnail overloads lead into the Image-returning Thumbnail, which does all sizing and
 * cropping. That method clears its canvas to the instance field Transparent, which the saving
 * overload may switch to white and which stays set for later calls. CreateIdentifyImage draws the
 * code and then passes its bitmap through TwistImage.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.Security;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.Net.Mail;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAImage
    {
        //设置图片为byte类型
        private byte[] SetImageToByteArray(String fileName)
        {
            // Reads the whole file with a single Read call into an array of the file's length. On
            // any exception it returns null, or the array if it was already allocated.
            Byte[] image = null;
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                FileInfo f = new FileInfo(fileName);
                int lent = (int)fs.Length;
                image = new Byte[lent];
                fs.Read(image, 0, lent);
                fs.Close();
                return image;
            }
            catch
            {
                return image;
            }
        }

        //byte转stream
        private MemoryStream ByteToStream(Byte[] mybyte)
        {
            // A null buffer from a failed read makes mybyte.Length throw here, which DrawWords'
            // catch turns into a false result.
            MemoryStream mystream = new MemoryStream(mybyte, 0, mybyte.Length);
            return mystream;
        }

        //打水印(过时)
        public bool DrawWords(string sourcePicture, string destPath, string waterWords, float alpha, ImagePosition position, long quality)
        {
            // Draws waterWords onto a 24-bit copy of the source: first a black shadow one pixel
            // down and right at the given alpha, then the text itself in white at a fixed alpha of
            // 153. Only .gif, .jpg, .png and .bmp sources are accepted, and exceptions after that
            // point are caught and reported as false.
            if (System.IO.File.Exists(sourcePicture) == false)
            {
                return false;
            }
            string fileExt = System.IO.Path.GetExtension(sourcePicture).ToLower();
            if (fileExt != ".gif" && fileExt != ".jpg" && fileExt != ".png" && fileExt != ".bmp")
            {
                return false;
            }
            System.Drawing.Image img = null;
            Bitmap bmp = null;
            Graphics g = null;
            try
            {
                // The source is decoded from an in-memory copy of the file's bytes rather than
                // from the file path.
                img = System.Drawing.Image.FromStream(ByteToStream(SetImageToByteArray(sourcePicture)));
                int width = img.Width;//get source picture width
                int height = img.Height;//get source picture height

                //create source image Copy
                bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                // Graphics.FromImage cannot draw on indexed pixel formats, so the source is copied
                // onto a new 24bpp canvas that keeps the source DPI for the saved file.
                bmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                g = Graphics.FromImage(bmp);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);

                // Sizes are tried largest first, and the loop stops at the first font whose
                // measured text width is under half the image width. For a 400-pixel-wide image
                // the text must measure under 200 pixels; if no size fits, the 10-point font from
                // the last pass is used.
                int[] sizes = new int[] { 48, 36, 28, 24, 16, 14, 12, 10 };
                Font crFont = null;
                SizeF crSize = new SizeF();
                //同时需安装stringFormat.GenericTypographic属性进行精确计算
                StringFormat strformat = new StringFormat(StringFormat.GenericTypographic);
                PointF tmpPoint = new PointF(0.0F, 0.0F);
                for (int i = 0; i < sizes.Length; i++)
                {
                    crFont = new Font("arial", sizes[i], FontStyle.Bold);
                    //计算文字区域的高度及长度
                    crSize = g.MeasureString(waterWords, crFont, tmpPoint, strformat);
                    if ((ushort)crSize.Width < (ushort)width / 2)
                    {
                        break;
                    }
                }
                float height1 = crSize.Height;//the height of watermark words
                float width1 = crSize.Width;//the width of watermark words
                float x = 0, y = 0;
                //get left-top point of watermark words
                switch (position)
                {
                    // x and y are the top-left corner of the text, computed from the image size
                    // and the measured text size.
                    case ImagePosition.BottomMiddle:
                        x = width / 2;
                        y = height - height1 - 10;
                        break;
                    case ImagePosition.Center:
                        x = ((int)width) / 2;
                        y = ((int)height) / 2;
                        break;
                    case ImagePosition.LeftBottom:
                        x = width1;
                        y = height - height1 - 10;
                        break;
                    case ImagePosition.LeftTop:
                        x = width1 / 2;
                        y = height1 / 2;
                        break;
                    case ImagePosition.RightTop:
                        x = width - width1 - 10;
                        y = height1;
                        break;
                    // For a 400×300 image and text measuring 120×30, x = 400 - 120 - 10 = 270 and
                    // y = 300 - 30 - 10 = 260, leaving a 10-pixel margin at the right and bottom.
                    case ImagePosition.RightBottom:
                        x = width - width1 - 10;
                        y = height - height1 - 10;
                        break;
                    case ImagePosition.TopMiddle:
                        x = width / 2;
                        y = height1;
                        break;
                    // Any position not listed gets the LeftBottom placement.
                    default:
                        x = width1;
                        y = height - height1 - 10;
                        break;
                }
                StringFormat StrFormat = new StringFormat();
                // Alpha runs from 0 to 1 and is scaled by 255, so alpha 1 gives 255, the largest
                // value Color.FromArgb accepts.
                int alpha2 = Convert.ToInt32(255 * alpha);
                SolidBrush semiTransBrush2 = new SolidBrush(Color.FromArgb(alpha2, 0, 0, 0));
                // The shadow is drawn first so the white text at (x, y) lands on top of it.
                g.DrawString(waterWords, crFont, semiTransBrush2, new PointF(x + 1, y + 1), strformat);//create shodow
                SolidBrush semiTransBrush3 = new SolidBrush(Color.FromArgb(153, 255, 255, 255));
                g.DrawString(waterWords, crFont, semiTransBrush3, new PointF(x, y), strformat);//draw words png

                // The decoded source is released and img now refers to the watermarked canvas,
                // which is what gets saved.
                img.Dispose();
                img = bmp;
                //save new image
                EncoderParameters ep = new EncoderParameters(1);
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                // An extension with no matching encoder returns false before anything is written.
                ImageCodecInfo ici = GetImageEncoder(System.IO.Path.GetExtension(destPath).ToLower());
                if (ici == null)
                {
                    return false;
                }
                img.Save(destPath, ici, ep);
            }
            catch
            {
                return false;
            }
            finally
            {
                if (img != null) img.Dispose();
                if (bmp != null) bmp.Dispose();
                if (g != null) g.Dispose();
            }
            // Any exception above returns false, so true means the watermarked file was written.
            return true;
        }

        //打水印(有用)
        public bool DrawImage(string sourcePicture, string destPath, string waterImage, float alpha, ImagePosition position, long quality)
        {
            // Overlays the waterImage file onto a copy of the source, scaling its opacity by alpha
            // and making opaque pure green transparent. Unlike DrawWords, .bmp is refused for both
            // files and an alpha of 0 is rejected up front. No exception is caught here, so a
            // failed load or save reaches the caller.
            if (sourcePicture == string.Empty || waterImage == string.Empty || alpha == 0)
            {
                return false;
            }
            string fileExt1 = System.IO.Path.GetExtension(sourcePicture).ToLower();
            string fileExt2 = System.IO.Path.GetExtension(waterImage).ToLower();
            if (System.IO.File.Exists(sourcePicture) == false)
            {
                return false;
            }
            if (System.IO.File.Exists(waterImage) == false)
            {
                return false;
            }
            if ((fileExt1 != ".gif" && fileExt1 != ".jpg" && fileExt1 != ".png") || (fileExt2 != ".gif" && fileExt2 != ".jpg" && fileExt2 != ".png"))
            {
                return false;
            }
            System.Drawing.Image img = System.Drawing.Image.FromStream(ByteToStream(SetImageToByteArray(sourcePicture)));
            int width = img.Width;//get source picture width
            int height = img.Height;//get source picture height
            //create source image Copy
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            bmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            Graphics g = Graphics.FromImage(bmp);
            Image img2 = new Bitmap(waterImage);
            int width2 = img2.Width;//get watermark image width
            int height2 = img2.Height;//get watermark image height
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);

            // The watermark is drawn onto bmp2, a second copy of the canvas, and that copy is the
            // one saved.
            Bitmap bmp2 = new Bitmap(bmp);
            bmp2.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            Graphics g2 = Graphics.FromImage(bmp2);

            ImageAttributes imgAttr = new ImageAttributes();
            ColorMap clrMap = new ColorMap();
            //去掉green,综合解决白色水印问题
            clrMap.OldColor = Color.FromArgb(255, 0, 255, 0);
            clrMap.NewColor = Color.FromArgb(0, 0, 0, 0);
            ColorMap[] remapTable = { clrMap };
            imgAttr.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
            // Identity matrix except the alpha row, which multiplies each watermark pixel's alpha
            // by the alpha argument: 0.5 halves it and 1 leaves it unchanged.
            float[][] colorMatrixElements =
		    { 
			    new float[] {1.0f, 0.0f, 0.0f, 0.0f, 0.0f},
			    new float[] {0.0f, 1.0f, 0.0f, 0.0f, 0.0f},  
			    new float[] {0.0f, 0.0f, 1.0f, 0.0f, 0.0f},  
			    new float[] {0.0f, 0.0f, 0.0f, alpha, 0.0f},  
			    new float[] {0.0f, 0.0f, 0.0f, 0.0f, 1.0f}   
		    };
            ColorMatrix wmColorMatrix = new ColorMatrix(colorMatrixElements);
            imgAttr.SetColorMatrix(wmColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            int x = 0;
            int y = 0;
            //计算wateImage位置 
            switch (position)
            {
                // For an 800×600 source and a 200×100 watermark, BottomMiddle gives x = (800 -
                // 200) / 2 = 300 and y = 600 - 100 - 10 = 490. A watermark larger than the source
                // gives negative offsets and is clipped by the canvas.
                case ImagePosition.BottomMiddle:
                    x = (width - width2) / 2;
                    y = height - height2 - 10;
                    break;
                case ImagePosition.Center:
                    x = (width - width2) / 2;
                    y = (height - height2) / 2;
                    break;
                case ImagePosition.LeftBottom:
                    x = 10;
                    y = height - height2 - 10;
                    break;
                case ImagePosition.LeftTop:
                    x = 10;
                    y = 10;
                    break;
                case ImagePosition.RightTop:
                    x = width - width2 - 10;
                    y = 10;
                    break;
                case ImagePosition.RightBottom:
                    x = width - width2 - 10;
                    y = height - height2 - 10;
                    break;
                case ImagePosition.TopMiddle:
                    x = (width - width2) / 2;
                    y = 10;
                    break;
                // Any position not listed gets the LeftBottom placement.
                default:
                    x = 10;
                    y = height - height2 - 10;
                    break;
            }
            // The watermark is drawn at its own size, with imgAttr applying both the green remap
            // and the alpha matrix.
            g2.DrawImage(img2, new Rectangle(x, y, width2, height2), 0, 0, width2, height2, GraphicsUnit.Pixel, imgAttr);
            img.Dispose();
            img = bmp2;
            g.Dispose();
            g2.Dispose();
            //save new image
            EncoderParameters ep = new EncoderParameters(1);
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            // An extension with no matching encoder returns false without writing the file.
            ImageCodecInfo ici = GetImageEncoder(System.IO.Path.GetExtension(destPath).ToLower());
            if (ici == null)
            {
                return false;
            }
            img.Save(destPath, ici, ep);
            img.Dispose();
            img2.Dispose();
            return true;
        }

        //裁图 ，ImageMode用来设置被裁图的哪个地方被保留
        public void Thumbnail(String originalImagePath, String thumbnailPath, int width, int height, ImageMode mode, long quality)
        {
            // Loads the file, hands sizing and saving to the overload that takes an Image, then
            // releases the loaded image. Load errors reach the caller.
            System.Drawing.Image originalImage = System.Drawing.Image.FromFile(originalImagePath);
            Thumbnail(originalImage, thumbnailPath, width, height, mode, quality);
            originalImage.Dispose();
        }

        //压缩到指定大小
        public static bool ReduceImage(String originalImagePath, String thumbnailPath, int maxSize, int minQuality)
        {
            // Re-encodes the image at falling quality until the encoded size is at most maxSize
            // bytes. It returns true only when the limit is met, and false on bad arguments or
            // when every tried quality is still too large.
            if (maxSize <= 0)
            {
                return false;
            }
            if (minQuality < 0 || minQuality > 100)
            {
                return false;
            }
            FileInfo iamgeInfo = new FileInfo(originalImagePath);
            // A file already smaller than maxSize is copied unchanged, overwriting any existing
            // destination, before any encoder is looked up.
            if (iamgeInfo.Length < maxSize)
            {
                iamgeInfo.CopyTo(thumbnailPath, true);
                return true;
            }
            System.Drawing.Image originalImage = System.Drawing.Image.FromFile(originalImagePath);
            ImageCodecInfo imageCodec = GetImageEncoder(System.IO.Path.GetExtension(thumbnailPath).ToLower());
            if (imageCodec == null)
            {
                return false;
            }
            long fileLength = 0;
            // Quality drops in steps of 5 from 100 and stops at the last step not below
            // minQuality. With minQuality 62 the tries are 100, 95 … 65, and 60 is never tried.
            for (int i = 100; i >= minQuality; i -= 5)
            {
                // The parameterless EncoderParameters constructor creates one slot, which Param[0]
                // fills.
                EncoderParameters encoderPara = new EncoderParameters();
                encoderPara.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, i);
                MemoryStream outstream = new MemoryStream();
                originalImage.Save(outstream, imageCodec, encoderPara);
                fileLength = outstream.Length;
                if (outstream.Length <= maxSize)
                {
                    outstream.Dispose();
                    // The image is encoded a second time, straight to the destination, at the
                    // quality that fit in memory.
                    originalImage.Save(thumbnailPath, imageCodec, encoderPara);
                    originalImage.Dispose();
                    return true;
                }
                outstream.Dispose();
            }
            // fileLength holds the size from the last, lowest-quality try. If that beats the
            // original, the image is saved at minQuality; otherwise the original file is copied.
            if (fileLength < iamgeInfo.Length)
            {
                EncoderParameters encoderPara = new EncoderParameters();
                encoderPara.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, minQuality);
                MemoryStream outstream = new MemoryStream();
                originalImage.Save(thumbnailPath, imageCodec, encoderPara);
            }
            else
            {
                iamgeInfo.CopyTo(thumbnailPath, true);
            }
            originalImage.Dispose();
            // Both fallbacks write a file but still return false, telling the caller the size
            // limit was not met.
            return false;
        }

        //压缩
        public void Thumbnail(System.Drawing.Image originalImage, String thumbnailPath, int width, int height, ImageMode mode, long quality)
        {
            // For a .jpg destination the Transparent field is set to white before sizing, so the
            // uncovered background is white. The field is not reset, so later calls on the same
            // instance also clear to white; a .jpeg destination keeps the current colour.
            string extensionName = System.IO.Path.GetExtension(thumbnailPath).ToLower();
            if (extensionName == ".jpg")
            {
                Transparent = Color.White;
            }
            System.Drawing.Image img = Thumbnail(originalImage, width, height, mode);
            EncoderParameters processorPara = new EncoderParameters(1);
            processorPara.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            ImageCodecInfo processor = GetImageEncoder(extensionName);
            if (processor == null)
            {
                return;
            }
            // Without an encoder the method returns before this save, and the sized image is left
            // undisposed.
            img.Save(thumbnailPath, processor, processorPara);
            img.Dispose();
        }

        //图片转格式
        public static bool ConvertType(string src, string target, int quality)
        {
            // Quality outside 0–100 returns false, and any exception while loading or saving also
            // returns false.
            if (quality < 0 || quality > 100)
            {
                return false;
            }
            try
            {
                Image img = System.Drawing.Image.FromFile(src);
                EncoderParameters processorPara = new EncoderParameters(1);
                processorPara.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                ImageCodecInfo processor = GetImageEncoder(System.IO.Path.GetExtension(target).ToLower());
                if (processor == null)
                {
                    return false;
                }
                img.Save(target, processor, processorPara);
                img.Dispose();
                return true;
            }
            catch
            {
            }
            return false;
        }

        //存储图片
        public static void Save(System.Drawing.Image image, String target, long quality)
        {
            // Takes ownership of image: it is disposed after a successful save but left undisposed
            // when the target extension has no encoder.
            EncoderParameters processorPara = new EncoderParameters(1);
            processorPara.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            ImageCodecInfo processor = GetImageEncoder(System.IO.Path.GetExtension(target).ToLower());
            if (processor == null)
            {
                return;
            }
            image.Save(target, processor, processorPara);
            image.Dispose();
        }

        //图片编码器
        private static ImageCodecInfo GetImageEncoder(string ext)
        {
            // Maps a lower-case extension to a MIME type, with .jpg and .jpeg both giving
            // image/jpeg. It then returns the first installed encoder with that MIME type. An
            // unlisted extension leaves the MIME type null, and the method returns null when no
            // encoder matches.
            string extensionName = null;
            switch (ext)
            {
                default:
                    break;
                case ".jpg":
                case ".jpeg":
                    extensionName = "image/jpeg";
                    break;
                case ".bmp":
                    extensionName = "image/bmp";
                    break;
                case ".png":
                    extensionName = "image/png";
                    break;
                case ".gif":
                    extensionName = "image/gif";
                    break;
            }
            ImageCodecInfo[] processors = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo encoder in processors)
            {
                if (encoder.MimeType == extensionName)
                {
                    return encoder;
                }
            }
            return null;
        }

        //得到图片大小
        public static bool GetImageSize(string path, out int w, out int h)
        {
            // Decodes the file only to read its size. On any failure both out values are 0 and the
            // result is false.
            try
            {
                System.Drawing.Image originalImage = System.Drawing.Image.FromFile(path);
                w = originalImage.Width;
                h = originalImage.Height;
                originalImage.Dispose();
                return true;
            }
            catch
            {
            }
            w = 0;
            h = 0;
            return false;
        }

        //背景颜色设置为全透明
        private Color Transparent = Color.Transparent;

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="originalImage">image对象</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="mode">裁剪模式</param>
        /// <returns>得到图片</returns>
        public System.Drawing.Image Thumbnail(System.Drawing.Image originalImage, int width, int height, ImageMode mode)
        {
            // Returns a new bitmap that the caller must dispose. mode decides the output size and
            // which source rectangle (x, y, ow, oh) is scaled into it, and the canvas is cleared
            // to the Transparent field before drawing. All size arithmetic is integer except in
            // the Cut ratio test and in First, Max and Full.
            int towidth = width;
            int toheight = height;
            int x = 0;
            int y = 0;
            int ow = originalImage.Width;
            int oh = originalImage.Height;
            // A source that already fits within width×height is never enlarged; it keeps its own
            // size whatever mode was asked for.
            if (ow <= width && oh <= height)
            {
                mode = ImageMode.None;
            }
            switch (mode)
            {
                case ImageMode.None:
                    toheight = originalImage.Height;
                    towidth = originalImage.Width;
                    break;
                // Width is fixed and height follows the aspect ratio: 1000×500 at width 200 gives
                // toheight = 500 * 200 / 1000 = 100.
                case ImageMode.Width:
                    toheight = originalImage.Height * width / originalImage.Width;
                    break;
                case ImageMode.Height:
                    towidth = originalImage.Width * height / originalImage.Height;
                    break;
                // Crops a centred region of the source with the target aspect ratio, then scales
                // it to exactly width×height. For 1000×500 into 200×200, 2.0 > 1.0, so ow = 500 *
                // 200 / 200 = 500, x = (1000 - 500) / 2 = 250, and the middle square is used.
                case ImageMode.Cut:
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)towidth / (double)toheight)
                    {
                        oh = originalImage.Height;
                        ow = originalImage.Height * towidth / toheight;
                        y = 0;
                        x = (originalImage.Width - ow) / 2;
                    }
                    else
                    {
                        ow = originalImage.Width;
                        oh = originalImage.Width * height / towidth;
                        x = 0;
                        y = (originalImage.Height - oh) / 2;
                    }
                    break;
                // A portrait source keeps its full width and is cut to the top oh rows: 600×1200
                // into 300×200 gives oh = 600 / 1.5 = 400, scaled to 300×200. A landscape or
                // square source behaves like Width.
                case ImageMode.First:
                    if (originalImage.Height > originalImage.Width)
                    {
                        oh = (int)(originalImage.Width / ((double)width / (double)height));
                    }
                    else
                    {
                        toheight = originalImage.Height * width / originalImage.Width;
                    }
                    break;
                // Both fit the whole source inside the box with its aspect kept: 1000×500 into
                // 200×200 gives factor 0.2, so the result is 200×100.
                case ImageMode.Max:
                case ImageMode.Full:
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)width / (double)height)
                    {
                        double factorw = (double)width / (double)originalImage.Width;
                        toheight = Convert.ToInt32((double)originalImage.Height * factorw);
                        towidth = width;
                    }
                    else
                    {
                        double factorh = (double)height / (double)originalImage.Height;
                        towidth = Convert.ToInt32((double)originalImage.Width * factorh);
                        toheight = height;
                    }
                    break;
                // Extrude and any unlisted mode stretch the whole source to exactly width×height.
                case ImageMode.Extrude:
                default:
                    break;
            }
            System.Drawing.Image bitmap;
            // Full alone uses the full width×height canvas, so the fitted image is letterboxed;
            // Max uses the fitted size itself.
            if (ImageMode.Full != mode)
            {
                bitmap = new Bitmap(towidth, toheight);
            }
            else
            {
                bitmap = new Bitmap(width, height);
            }
            Graphics g = Graphics.FromImage(bitmap);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.Clear(Transparent);
            if (ImageMode.Full != mode)
            {
                g.DrawImage(originalImage, new Rectangle(0, 0, towidth, toheight), new Rectangle(x, y, ow, oh), GraphicsUnit.Pixel);
            }
            else
            {
                // The fitted image is centred: in the 200×100 example it is drawn at (0, (200 -
                // 100) / 2) = (0, 50).
                g.DrawImage(originalImage, new Rectangle((width - towidth) / 2, (height - toheight) / 2, towidth, toheight), new Rectangle(x, y, ow, oh), GraphicsUnit.Pixel);
            }
            g.Dispose();
            return bitmap;
        }

        //twist bitmap
        public Bitmap TwistImage(Bitmap srcBmp, Boolean bXDir, double dMultValue, double dPhase)
        {
            // Moves each source pixel along one axis by a sine of its position along the other
            // axis. Destination pixels that nothing lands on stay white, and pixels pushed outside
            // the bitmap are dropped.
            double PI=6.283185307179586;  // 2PI= 6.283185307179586
            Bitmap destBmp = new Bitmap(srcBmp.Width, srcBmp.Height);

            Graphics graph = Graphics.FromImage(destBmp);
            graph.FillRectangle(new SolidBrush(Color.White), 0, 0, destBmp.Width, destBmp.Height);
            graph.Dispose();

            // One full sine period spans this length: the height when shifting along X, the width
            // when shifting along Y.
            double dBaseAxisLen = bXDir ? (double)destBmp.Height : (double)destBmp.Width;

            for (int i = 0; i < destBmp.Width; i++)
            {
                for (int j = 0; j < destBmp.Height; j++)
                {
                    double dx = 0;
                    // With bXDir true, a height of 24, row j = 6 and phase 0, dx = 2π * 6 / 24 =
                    // π/2. The sine is then 1, and a multiplier of 3 moves the pixel 3 columns
                    // right.
                    dx = bXDir ? PI * (double)j / dBaseAxisLen : PI * (double)i / dBaseAxisLen;
                    dx += dPhase;
                    double dy = Math.Sin(dx);


                    int nOldX = 0, nOldY = 0;
                    nOldX = bXDir ? i + (int)(dy * dMultValue) : i;
                    nOldY = bXDir ? j : j + (int)(dy * dMultValue);

                    Color color = srcBmp.GetPixel(i, j);
                    // The shifted position is kept only inside the bitmap bounds, since SetPixel
                    // throws outside them.
                    if (nOldX >= 0 && nOldX < destBmp.Width
                        && nOldY >= 0 && nOldY < destBmp.Height)
                    {
                        destBmp.SetPixel(nOldX, nOldY, color);
                    }
                }
            }

            return destBmp;
        }

        //create identify code
        public Bitmap CreateIdentifyImage(string code)
        {
            // Draws code one character per 14-pixel cell on a white canvas, adds light-grey noise
            // dots and a border, then returns the bitmap produced by TwistImage. The random
            // choices are seeded from the current clock ticks.
            int fontSize = 12;//字体大小
            int padding = 2;//边距
            string[] fonts = { "Arial", "Georgia" };//字体样式
            Color bgRectColor = Color.LightGray;//矩形框颜色
            Color bgColor =Color.White;//背景颜色
            Color[] chColors = { Color.Black,Color.Red,Color.DarkBlue,
                                 Color.Green,Color.Orange,Color.Brown,
                                 Color.DarkCyan,Color.Purple };//字体颜色 


            Random rnd = new Random((int)DateTime.Now.Ticks);
            int c = code.Length;
            int fw = 12;//字体宽度
            int w = fw + padding;
            // Width is length * (12 + 2) + 2 * 2, so a 4-character code gives 4 * 14 + 4 = 60
            // pixels, and the height is fixed at 24.
            int w2 = code.Length * w + padding * 2;//计算图片宽度
            int h = fontSize * 2;//图片高度

            //绘图
            Bitmap identifyImage = new Bitmap(w2, h);
            Graphics g = Graphics.FromImage(identifyImage);

            //1)绘制画布背景
            g.Clear(bgColor);

            //2)绘制噪点
            Pen pen = new Pen(bgRectColor, 0);
            // The number of 1×1 noise rectangles grows with the code: 10 per character, at random
            // positions.
            int n = c * 10;
            for (int i = 0; i < n; i++)
            {
                int nextInt = rnd.Next(identifyImage.Width);
                int nextInt2 = rnd.Next(identifyImage.Height);
                g.DrawRectangle(pen,nextInt, nextInt2, 1, 1);
            }
            //3)绘制验证码
            int left = 0, top = 0, top1 = 1, top2 = 1;

            // With h = 24 this gives n1 = 24 - 12 - 4 = 8 and n2 = 2, so characters at even
            // indices are drawn 2 pixels down and those at odd indices 4 pixels down.
            int n1 = (h - fw - padding * 2);
            int n2 = n1 / 4;
            top1 = n2;
            top2 = n2 * 2;

            for (int i = 0; i < code.Length; i++)
            {
                int cindex = rnd.Next(chColors.Length-1);
                int findex = rnd.Next(fonts.Length - 1);
                Font f = new System.Drawing.Font(fonts[findex], fontSize, FontStyle.Bold);
                Brush b = new System.Drawing.SolidBrush(chColors[cindex]);
                if (i % 2 == 1)
                {
                    top = top2;
                }
                else
                {
                    top = top1;
                }
                left = i * w;
                g.DrawString(code.Substring(i, 1), f, b, left, top);
            }
            //4)绘制边框
            g.DrawRectangle(new Pen(Color.Gainsboro, 0), 0, 0, identifyImage.Width - 1, identifyImage.Height - 1);
            //输出图像
            g.Dispose();
            // The drawn bitmap is replaced by the one TwistImage returns, shifting along Y with a
            // multiplier of 0 and a phase of 4.
            identifyImage = TwistImage(identifyImage, false, 0, 4);
            return identifyImage;
        }
    }
}
