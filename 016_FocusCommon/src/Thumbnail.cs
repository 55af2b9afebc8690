/*
 * Resizes images, saves them in a format chosen by extension, stamps image or text watermarks and
 * builds thumbnails with System.Drawing. ResizeImage computes a proportional fitted size and
 * SaveImage writes the final bitmap, and both watermark methods and CreateThumbnail end in
 * SaveImage. Watermarking first copies the source into a new 32-bit bitmap through CopyImage so
 * that any pixel format can be drawn on, then places the mark with GetPosition. Files and bitmaps
 * opened here are disposed here, while the Image passed in by a caller is left for the caller to
 * dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Focus.Common
{
    /// <summary>
    /// 缩略图类型。其数值是缩略图文件名的一部分。
    /// </summary>
    public enum ThumbnailType
    {
        /// <summary>
        /// 按比例缩放，长边不超过规定边长
        /// </summary>
        Subsection = 0
    }

    /// <summary>
    /// 图片处理：缩放、按质量保存、加图片或文字水印、生成缩略图。
    /// </summary>
    public class Thumbnail
    {
        #region 尺寸与保存

        /// <summary>
        /// 按比例计算放入最大宽高之内的尺寸，不放大。最大宽或高为0或负数时该方向不限制。
        /// </summary>
        /// <param name="width">原宽</param>
        /// <param name="height">原高</param>
        /// <param name="maxWidth">最大宽</param>
        /// <param name="maxHeight">最大高</param>
        public static Size ResizeImage(int width, int height, int maxWidth, int maxHeight)
        {
            // Degenerate sizes bypass scaling and are clamped to at least 1x1, e.g. (0, 50)
            // returns 1x50.
            if (width <= 0 || height <= 0)
                return new Size(Math.Max(width, 1), Math.Max(height, 1));
            // The ratio starts at 1 and can only shrink, so an image already inside the bounds
            // keeps its size and is never enlarged.
            double ratio = 1;
            if (maxWidth > 0 && width > maxWidth)
                ratio = Math.Min(ratio, (double)maxWidth / width);
            // Taking the smaller ratio of the two axes keeps the aspect: 800x600 into 200x200
            // gives ratios 0.25 and 0.333, so 0.25 is used and the result is 200x150.
            if (maxHeight > 0 && height > maxHeight)
                ratio = Math.Min(ratio, (double)maxHeight / height);
            // Rounding can drop a very thin side to 0, hence the floor of 1; e.g. 1000x2 with a
            // max width of 100 gives a height of 0.2, which is returned as 1.
            return new Size(Math.Max(1, (int)Math.Round(width * ratio)), Math.Max(1, (int)Math.Round(height * ratio)));
        }

        /// <summary>
        /// 保存图片。按文件扩展名选择格式，jpg/jpeg（及未知扩展名）按给定质量保存为JPEG。
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="savePath">保存的物理路径</param>
        /// <param name="quality">JPEG质量0-100</param>
        public static void SaveImage(Image image, string savePath, int quality)
        {
            // A name without an extension gives an empty string here and falls through to the JPEG
            // branch.
            string ext = Path.GetExtension(savePath).ToLower();
            if (ext == ".png")
                image.Save(savePath, ImageFormat.Png);
            else if (ext == ".gif")
                image.Save(savePath, ImageFormat.Gif);
            else if (ext == ".bmp")
                image.Save(savePath, ImageFormat.Bmp);
            else
            {
                ImageCodecInfo jpeg = null;
                // The loop keeps scanning after a match, so the last encoder with the JPEG format
                // id is the one used.
                foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                {
                    if (codec.FormatID == ImageFormat.Jpeg.Guid)
                        jpeg = codec;
                }
                // Without a JPEG encoder the quality setting cannot be applied and the default
                // JPEG encoding is used instead.
                if (jpeg == null)
                {
                    image.Save(savePath, ImageFormat.Jpeg);
                    return;
                }
                using (EncoderParameters parameters = new EncoderParameters(1))
                {
                    // Quality is clamped to 0-100, e.g. 150 becomes 100, and the cast selects the
                    // long overload of EncoderParameter.
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Max(0, Math.Min(100, quality)));
                    image.Save(savePath, jpeg, parameters);
                }
            }
        }

        #endregion

        #region 水印

        /// <summary>
        /// 加图片水印并保存。水印图比原图大或位置不在1-9之间时只保存原图。
        /// </summary>
        /// <param name="image">原图</param>
        /// <param name="savePath">保存的物理路径</param>
        /// <param name="watermarkPath">水印图片的物理路径</param>
        /// <param name="watermarkStatus">位置1-9：按行从左上到右下，5为正中</param>
        /// <param name="quality">JPEG质量0-100</param>
        /// <param name="watermarkTransparency">不透明度1-10，即10%-100%</param>
        public static void AddImageSignPic(Image image, string savePath, string watermarkPath, int watermarkStatus, int quality, int watermarkTransparency)
        {
            // The caller's image is copied rather than drawn on; the watermark file is opened from
            // disk and released together with the canvas.
            using (Bitmap canvas = CopyImage(image))
            using (Image mark = Image.FromFile(watermarkPath))
            {
                // A mark larger than the canvas in either dimension, or a position outside 1-9,
                // skips drawing but the unchanged copy is still saved.
                if (watermarkStatus >= 1 && watermarkStatus <= 9 && mark.Width <= canvas.Width && mark.Height <= canvas.Height)
                {
                    // Opacity is clamped to 1-10 and scaled to 0.1-1.0, e.g. 5 gives 0.5; Matrix33
                    // multiplies each pixel's alpha, and the rest of the new matrix is identity.
                    float alpha = Math.Max(1, Math.Min(10, watermarkTransparency)) / 10f;
                    ColorMatrix matrix = new ColorMatrix();
                    matrix.Matrix33 = alpha;
                    using (ImageAttributes attributes = new ImageAttributes())
                    using (Graphics g = Graphics.FromImage(canvas))
                    {
                        attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        Point p = GetPosition(watermarkStatus, canvas.Size, mark.Size);
                        // The mark is drawn at its own pixel size through the attributes, so only
                        // its transparency changes.
                        g.DrawImage(mark, new Rectangle(p.X, p.Y, mark.Width, mark.Height), 0, 0, mark.Width, mark.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
                SaveImage(canvas, savePath, quality);
            }
        }

        /// <summary>
        /// 加文字水印（白字黑影）并保存。文字比原图大或位置不在1-9之间时只保存原图。
        /// </summary>
        /// <param name="image">原图</param>
        /// <param name="savePath">保存的物理路径</param>
        /// <param name="watermarkText">水印文字</param>
        /// <param name="watermarkStatus">位置1-9：按行从左上到右下，5为正中</param>
        /// <param name="quality">JPEG质量0-100</param>
        /// <param name="fontname">字体名</param>
        /// <param name="fontsize">字号（像素）</param>
        public static void AddImageSignText(Image image, string savePath, string watermarkText, int watermarkStatus, int quality, string fontname, int fontsize)
        {
            using (Bitmap canvas = CopyImage(image))
            {
                // Empty text is treated like an invalid position: the copy is saved unchanged.
                if (watermarkStatus >= 1 && watermarkStatus <= 9 && !string.IsNullOrEmpty(watermarkText))
                {
                    // The font size is in pixels and at least 1, and an empty font name falls back
                    // to the generic sans-serif family.
                    using (Graphics g = Graphics.FromImage(canvas))
                    using (Font font = new Font(string.IsNullOrEmpty(fontname) ? FontFamily.GenericSansSerif.Name : fontname, Math.Max(1, fontsize), FontStyle.Regular, GraphicsUnit.Pixel))
                    {
                        SizeF size = g.MeasureString(watermarkText, font);
                        // The measured size is rounded up so the fit check and the placement
                        // account for any partial pixel.
                        Size textSize = new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
                        // Text that does not fit leaves the canvas untouched.
                        if (textSize.Width <= canvas.Width && textSize.Height <= canvas.Height)
                        {
                            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            Point p = GetPosition(watermarkStatus, canvas.Size, textSize);
                            // Both brushes use alpha 153, 60% of 255, so text and shadow are
                            // semi-transparent.
                            using (Brush shadow = new SolidBrush(Color.FromArgb(153, 0, 0, 0)))
                            using (Brush white = new SolidBrush(Color.FromArgb(153, 255, 255, 255)))
                            {
                                // The dark copy, shifted one pixel right and down, is drawn first
                                // so the white text lands on top of its shadow.
                                g.DrawString(watermarkText, font, shadow, p.X + 1, p.Y + 1);
                                g.DrawString(watermarkText, font, white, p.X, p.Y);
                            }
                        }
                    }
                }
                SaveImage(canvas, savePath, quality);
            }
        }

        /// <summary>
        /// 水印左上角的位置：1-9 按行排列，离边缘10像素（放不下时贴边）。
        /// </summary>
        private static Point GetPosition(int status, Size image, Size mark)
        {
            int margin = 10;
            // Positions map to column (status-1)%3 and row (status-1)/3, e.g. 6 gives column 2,
            // row 1: the right edge, vertically centred.
            int col = (status - 1) % 3, row = (status - 1) / 3;
            // Near offsets use the margin unless the free space is smaller, and far offsets never
            // go below 0; with a 100-wide image and an 85-wide mark, left is 10, centre 7 and
            // right 5.
            int[] xs = { Math.Min(margin, image.Width - mark.Width), (image.Width - mark.Width) / 2, Math.Max(0, image.Width - mark.Width - margin) };
            int[] ys = { Math.Min(margin, image.Height - mark.Height), (image.Height - mark.Height) / 2, Math.Max(0, image.Height - mark.Height - margin) };
            return new Point(xs[col], ys[row]);
        }

        /// <summary>
        /// 把图片复制到一张可绘制的32位位图上（索引色图片不能直接绘制）。
        /// </summary>
        private static Bitmap CopyImage(Image image)
        {
            // Drawing into a new 32bpp ARGB bitmap converts any source pixel format, indexed ones
            // included, into one that Graphics can target.
            Bitmap canvas = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            // Copying the DPI keeps the saved file's resolution equal to the source's; zero or
            // negative values are not copied.
            if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                canvas.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                g.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            return canvas;
        }

        #endregion

        #region 缩略图

        /// <summary>
        /// 生成缩略图：按比例缩放到长边不超过规定边长（不放大），高质量插值，按质量90保存。
        /// </summary>
        /// <param name="thumbnailPath">缩略图的物理路径</param>
        /// <param name="type">缩略图类型</param>
        /// <param name="imagePath">原图的物理路径</param>
        /// <param name="size">规定边长</param>
        public static void CreateThumbnail(string thumbnailPath, ThumbnailType type, string imagePath, int size)
        {
            using (Image image = Image.FromFile(imagePath))
            {
                // The same limit is applied to both sides, so the longer side ends at size, e.g.
                // 1200x800 with size 160 gives 160x107; a size of 0 or less leaves the image at
                // its original size.
                Size newSize = ResizeImage(image.Width, image.Height, size, size);
                using (Bitmap thumbnail = new Bitmap(newSize.Width, newSize.Height, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(thumbnail))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        // Filling with white first makes transparent areas of the source come out
                        // white.
                        g.Clear(Color.White);
                        g.DrawImage(image, new Rectangle(0, 0, newSize.Width, newSize.Height));
                    }
                    // Quality 90 only takes effect when the thumbnail path has a JPEG or an
                    // unrecognised extension.
                    SaveImage(thumbnail, thumbnailPath, 90);
                }
            }
        }

        #endregion
    }
}
