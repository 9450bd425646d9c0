using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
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

        #region Background

        /// <summary>
        /// The top-left pixel's colour is the background. A pixel whose RGB distance to it, as a
        /// fraction of the largest distance, is at most RemoveThreshold becomes fully transparent:
        /// every such pixel with RemoveGlobal, else those joined to the top-left pixel through such
        /// pixels.
        /// </summary>
        public static Bitmap RemoveBackground(Bitmap image, Settings settings)
        {
            if (!settings.RemoveBackground)
                return image;

            int[] pixels = GetPixels(image);
            Color background = Color.FromArgb(pixels[0]);
            double largest = Math.Sqrt(3 * 255 * 255);
            bool[] matches = pixels.Select(p => Distance(Color.FromArgb(p), background) / largest <= settings.RemoveThreshold).ToArray();

            if (settings.RemoveGlobal)
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    if (matches[i])
                        pixels[i] = 0;
                }

                return SetPixels(image, pixels);
            }

            // A 4-neighbour flood fill from the top-left pixel through matching pixels
            Stack<int> open = new Stack<int>(new[] { 0 });
            while (open.Count > 0)
            {
                int i = open.Pop();
                if (!matches[i])
                    continue;

                matches[i] = false;
                pixels[i] = 0;

                if (i % image.Width > 0)
                    open.Push(i - 1);
                if (i % image.Width < image.Width - 1)
                    open.Push(i + 1);
                if (i >= image.Width)
                    open.Push(i - image.Width);
                if (i + image.Width < pixels.Length)
                    open.Push(i + image.Width);
            }

            return SetPixels(image, pixels);
        }

        #endregion

        #region Noise

        /// <summary>
        /// BlurPasses passes of a 3x3 box blur.
        /// </summary>
        public static Bitmap Blur(Bitmap image, Settings settings)
        {
            if (!settings.Blur)
                return image;

            int[] pixels = GetPixels(image);
            for (int pass = 0; pass < settings.BlurPasses; pass++)
            {
                int[] source = pixels;
                pixels = new int[source.Length];

                for (int y = 0; y < image.Height; y++)
                {
                    for (int x = 0; x < image.Width; x++)
                    {
                        pixels[y * image.Width + x] = Average(source, image.Width,
                            Math.Max(x - 1, 0), Math.Max(y - 1, 0), Math.Min(x + 2, image.Width), Math.Min(y + 2, image.Height));
                    }
                }
            }

            return SetPixels(image, pixels);
        }

        /// <summary>
        /// Maps every non-transparent pixel to the nearest palette colour, with Floyd-Steinberg
        /// error diffusion scaled by DitherStrength / 100. An empty palette is first filled with
        /// NumberOfColours colours made from the image by median cut.
        /// </summary>
        public static Bitmap MapToPalette(Bitmap image, Settings settings)
        {
            int[] pixels = GetPixels(image);
            List<RGB> palette = settings.palette.Colours;

            if (palette.Count == 0)
                palette.AddRange(MedianCut(pixels.Select(p => Color.FromArgb(p)).Where(c => c.A > 0).Distinct().ToList(), settings.NumberOfColours));

            float strength = settings.DitherStrength / 100f;
            float[][] error = pixels.Select(p => new float[3]).ToArray();

            for (int i = 0; i < pixels.Length && palette.Count > 0; i++)
            {
                Color c = Color.FromArgb(pixels[i]);
                if (c.A == 0)
                    continue;

                float[] wanted = { c.R + error[i][0], c.G + error[i][1], c.B + error[i][2] };
                RGB nearest = palette.OrderBy(p => Square(p.R - wanted[0]) + Square(p.G - wanted[1]) + Square(p.B - wanted[2])).First();
                pixels[i] = Color.FromArgb(c.A, nearest.R, nearest.G, nearest.B).ToArgb();

                // What the nearest colour missed goes on to the pixels not yet mapped
                float[] missed = { (wanted[0] - nearest.R) * strength, (wanted[1] - nearest.G) * strength, (wanted[2] - nearest.B) * strength };
                int x = i % image.Width;
                bool below = i + image.Width < pixels.Length;
                Spread(error, missed, x < image.Width - 1, i + 1, 7 / 16f);
                Spread(error, missed, below && x > 0, i + image.Width - 1, 3 / 16f);
                Spread(error, missed, below, i + image.Width, 5 / 16f);
                Spread(error, missed, below && x < image.Width - 1, i + image.Width + 1, 1 / 16f);
            }

            return SetPixels(image, pixels);
        }

        static void Spread(float[][] error, float[] missed, bool inside, int i, float share)
        {
            for (int channel = 0; inside && channel < 3; channel++)
                error[i][channel] += missed[channel] * share;
        }

        /// <summary>
        /// Up to count colours for the given distinct ones, so that a colour's share of the image
        /// does not hide the others: the box of colours with the widest channel is
        /// split at its median until there are count boxes, or none has two colours; each box
        /// gives its average.
        /// </summary>
        static List<RGB> MedianCut(List<Color> colours, int count)
        {
            Func<Color, int>[] channels = { c => c.R, c => c.G, c => c.B };
            List<List<Color>> boxes = new List<List<Color>>();
            if (colours.Count > 0)
                boxes.Add(colours);

            while (boxes.Count < count)
            {
                var widest = boxes.SelectMany(box => channels.Select(channel => new { box, channel, range = box.Max(channel) - box.Min(channel) }))
                    .OrderByDescending(b => b.range).First();
                if (widest.range == 0)
                    break;

                List<Color> sorted = widest.box.OrderBy(widest.channel).ToList();
                boxes.Remove(widest.box);
                boxes.Add(sorted.GetRange(0, sorted.Count / 2));
                boxes.Add(sorted.GetRange(sorted.Count / 2, sorted.Count - sorted.Count / 2));
            }

            return boxes.Select(box => new RGB((int)Math.Round(box.Average(c => c.R)), (int)Math.Round(box.Average(c => c.G)), (int)Math.Round(box.Average(c => c.B)))).ToList();
        }

        #endregion

        #region Colours

        /// <summary>
        /// Turns the colours about the grey axis: 50 leaves them, 0 and 100 turn them half a turn
        /// either way.
        /// </summary>
        public static Bitmap Hue(Bitmap image, Settings settings)
        {
            double angle = (settings.Hue - 50) / 50.0 * Math.PI;
            double third = (1 - Math.Cos(angle)) / 3, sin = Math.Sin(angle) / Math.Sqrt(3);
            double a = Math.Cos(angle) + third, b = third - sin, c = third + sin;

            return MapPixels(image, p => new[] { a * p.R + b * p.G + c * p.B, c * p.R + a * p.G + b * p.B, b * p.R + c * p.G + a * p.B });
        }

        /// <summary>
        /// 0 makes the image grey, 50 leaves it and 100 doubles each colour's distance from grey.
        /// </summary>
        public static Bitmap Saturation(Bitmap image, Settings settings)
        {
            double amount = settings.Saturation / 50.0;

            return MapPixels(image, p =>
            {
                double grey = 0.299 * p.R + 0.587 * p.G + 0.114 * p.B;
                return new[] { grey + (p.R - grey) * amount, grey + (p.G - grey) * amount, grey + (p.B - grey) * amount };
            });
        }

        /// <summary>
        /// 0 makes the image black, 50 leaves it and 100 makes it white.
        /// </summary>
        public static Bitmap Brightness(Bitmap image, Settings settings)
        {
            double offset = (settings.Brightness - 50) / 50.0 * 255;
            return MapChannels(image, v => v + offset);
        }

        /// <summary>
        /// 0 makes the image flat grey, 50 leaves it and 100 spreads it four times as far from
        /// the middle.
        /// </summary>
        public static Bitmap Contrast(Bitmap image, Settings settings)
        {
            double amount = Math.Pow(settings.Contrast / 50.0, 2);
            return MapChannels(image, v => (v - 128) * amount + 128);
        }

        /// <summary>
        /// Below 50 darkens the mid tones (a gamma of up to 4 at 0), above 50 lightens them (down
        /// to 1/4 at 100).
        /// </summary>
        public static Bitmap Gamma(Bitmap image, Settings settings)
        {
            double gamma = Math.Pow(4, (50 - settings.Gamma) / 50.0);
            return MapChannels(image, v => 255 * Math.Pow(v / 255, gamma));
        }

        /// <summary>
        /// Each pixel whose brightness (the mean of R, G and B) is at least HighlightThreshold
        /// moves HighlightIntensity percent of the way to HighlightColour.
        /// </summary>
        public static Bitmap Highlight(Bitmap image, Settings settings)
        {
            if (!settings.Highlight)
                return image;

            double amount = settings.HighlightIntensity / 100;
            RGB colour = settings.HighlightColour;

            return MapPixels(image, p => (p.R + p.G + p.B) / 3.0 < settings.HighlightThreshold
                ? new double[] { p.R, p.G, p.B }
                : new[] { p.R + (colour.R - p.R) * amount, p.G + (colour.G - p.G) * amount, p.B + (colour.B - p.B) * amount });
        }

        /// <summary>
        /// OutlineWidth passes, each turning every pixel whose alpha is at most
        /// OutlineOutAlphaThreshold, and that touches (on 4 sides, or 8 with OutlineOnDiagonals) a
        /// pixel whose alpha is at least OutlineInAlphaThreshold, into the opaque OutlineColour.
        /// </summary>
        public static Bitmap Outline(Bitmap image, Settings settings)
        {
            if (!settings.OutlineImage)
                return image;

            int[] pixels = GetPixels(image);
            int colour = Color.FromArgb(settings.OutlineColour.R, settings.OutlineColour.G, settings.OutlineColour.B).ToArgb();

            for (int pass = 0; pass < settings.OutlineWidth; pass++)
            {
                int[] source = (int[])pixels.Clone();

                for (int i = 0; i < pixels.Length; i++)
                {
                    int x = i % image.Width, y = i / image.Width;
                    if (Color.FromArgb(source[i]).A > settings.OutlineOutAlphaThreshold)
                        continue;

                    for (int dy = -1; dy <= 1; dy++)
                    {
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            bool touches = (dx == 0) != (dy == 0) || (dx != 0 && settings.OutlineOnDiagonals);
                            if (touches && x + dx >= 0 && x + dx < image.Width && y + dy >= 0 && y + dy < image.Height &&
                                Color.FromArgb(source[i + dy * image.Width + dx]).A >= settings.OutlineInAlphaThreshold)
                                pixels[i] = colour;
                        }
                    }
                }
            }

            return SetPixels(image, pixels);
        }

        #endregion

        #region Pixels

        /// <summary>
        /// Replaces the R, G and B of every pixel with what change gives for it (each clamped to
        /// 0 to 255), keeping its alpha.
        /// </summary>
        static Bitmap MapPixels(Bitmap image, Func<Color, double[]> change)
        {
            int[] pixels = GetPixels(image);

            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = Color.FromArgb(pixels[i]);
                double[] rgb = change(c);
                pixels[i] = Color.FromArgb(c.A, Clamp(rgb[0]), Clamp(rgb[1]), Clamp(rgb[2])).ToArgb();
            }

            return SetPixels(image, pixels);
        }

        static Bitmap MapChannels(Bitmap image, Func<double, double> change)
        {
            return MapPixels(image, p => new[] { change(p.R), change(p.G), change(p.B) });
        }

        static int Clamp(double value)
        {
            return (int)Math.Max(0, Math.Min(255, Math.Round(value)));
        }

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

        static double Distance(Color a, Color b)
        {
            return Math.Sqrt(Square(a.R - b.R) + Square(a.G - b.G) + Square(a.B - b.B));
        }

        static float Square(float value)
        {
            return value * value;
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
