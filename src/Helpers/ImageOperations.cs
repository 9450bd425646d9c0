using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Pixelizer.Helpers
{
    /// <summary>
    /// The image operations that OperationLists runs, each taking the image and the settings.
    /// </summary>
    public static class ImageOperations
    {
        #region Size

        /// <summary>
        /// Returns a new bitmap of the given size in the source's pixel format (32bppArgb for an
        /// indexed source).
        /// </summary>
        public static Bitmap ApplyResize(Bitmap image, int width, int height)
        {
            PixelFormat format = (image.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : image.PixelFormat;
            Bitmap result = new Bitmap(width, height, format);

            using (Graphics g = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                // Mirrored edges keep the border pixels from blending with nothing
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.CompositingMode = CompositingMode.SourceCopy;
                g.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }

            return result;
        }

        public static Bitmap Resize(Bitmap image, Settings settings)
        {
            return settings.ResizeImage ? ApplyResize(image, settings.ResizeWidth, settings.ResizeHeight) : image;
        }

        /// <summary>
        /// Each PixelSizeH x PixelSizeV block becomes one pixel of its average colour and alpha,
        /// so the result is the small image itself. Partial blocks at the right and bottom count.
        /// </summary>
        public static Bitmap Pixelate(Bitmap image, Settings settings)
        {
            int width = (image.Width + settings.PixelSizeH - 1) / settings.PixelSizeH;
            int height = (image.Height + settings.PixelSizeV - 1) / settings.PixelSizeV;
            int[] source = GetPixels(image);
            int[] result = new int[width * height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result[y * width + x] = Average(source, image.Width,
                        x * settings.PixelSizeH, y * settings.PixelSizeV,
                        Math.Min((x + 1) * settings.PixelSizeH, image.Width), Math.Min((y + 1) * settings.PixelSizeV, image.Height));
                }
            }

            return SetPixels(new Bitmap(width, height, PixelFormat.Format32bppArgb), result);
        }

        #endregion

        #region Pixels

        /// <summary>
        /// The image's pixels as 32bpp ARGB values, row by row.
        /// </summary>
        static int[] GetPixels(Bitmap image)
        {
            int[] pixels = new int[image.Width * image.Height];
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            for (int y = 0; y < image.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * image.Width, image.Width);
            }

            image.UnlockBits(data);
            return pixels;
        }

        /// <summary>
        /// Writes pixels, as GetPixels gives them, into the image and returns it.
        /// </summary>
        static Bitmap SetPixels(Bitmap image, int[] pixels)
        {
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            for (int y = 0; y < image.Height; y++)
            {
                Marshal.Copy(pixels, y * image.Width, data.Scan0 + y * data.Stride, image.Width);
            }

            image.UnlockBits(data);
            return image;
        }

        /// <summary>
        /// The average of the pixels from (left, top) up to, not including, (right, bottom). The
        /// colour is weighted by alpha, so transparent pixels do not darken their neighbours.
        /// </summary>
        static int Average(int[] pixels, int width, int left, int top, int right, int bottom)
        {
            long a = 0, r = 0, g = 0, b = 0;

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    Color c = Color.FromArgb(pixels[y * width + x]);
                    a += c.A;
                    r += c.R * c.A;
                    g += c.G * c.A;
                    b += c.B * c.A;
                }
            }

            if (a == 0)
                return 0;

            int count = (right - left) * (bottom - top);
            return Color.FromArgb((int)((a + count / 2) / count), (int)((r + a / 2) / a), (int)((g + a / 2) / a), (int)((b + a / 2) / a)).ToArgb();
        }

        #endregion
    }
}
