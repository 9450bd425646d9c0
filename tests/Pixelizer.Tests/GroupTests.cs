/*
 * Opens images through the Ui helper, sends the page messages of one settings group, and checks
 * After pixel by pixel. Gradient supplies an opaque image with an alpha channel of its own. Pixels
 * flattens an image row by row, and Colours collects its distinct visible colours. A position in
 * After is a source position divided by the default pixel size of 4.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace Pixelizer.Tests
{
    /// <summary>
    /// The page's groups of settings, each run through its messages on an opened image.
    /// </summary>
    public class GroupTests
    {
        /// <summary>
        /// A 120x90 image with an alpha of its own, every pixel opaque: a colour gradient.
        /// </summary>
        static Bitmap Gradient()
        {
            // The 32bpp ARGB format gives the file an alpha channel. Background removal then
            // leaves it alone, even though every pixel is opaque.
            Bitmap image = new Bitmap(120, 90, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(image))
            using (Brush brush = new LinearGradientBrush(new Point(0, 0), new Point(120, 90), Color.Navy, Color.Orange))
                g.FillRectangle(brush, 0, 0, 120, 90);
            return image;
        }

        static Color[] Pixels(Bitmap image)
        {
            // Index i maps to x = i % width and y = i / width, so one row follows the next.
            return Enumerable.Range(0, image.Width * image.Height).Select(i => image.GetPixel(i % image.Width, i / image.Width)).ToArray();
        }

        static HashSet<int> Colours(Bitmap image)
        {
            // Fully transparent pixels are left out, so a removed background does not count as a
            // colour.
            return new HashSet<int>(Pixels(image).Where(c => c.A > 0).Select(c => c.ToArgb()));
        }

        [Fact]
        public void BackgroundIsRemovedFromImagesWithoutAlpha()
        {
            using (Ui ui = new Ui())
            {
                // The ring is white outside and red from 32 to 87. Its white hole runs from 48 to
                // 71 and does not touch the outer white.
                Bitmap ring = new Bitmap(120, 90, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(ring))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Red, 32, 16, 56, 56);
                    g.FillRectangle(Brushes.White, 48, 32, 24, 24);
                }
                // JPEG keeps no alpha, so the background is removed and corner (0,0) goes
                // transparent. After (15,11) comes from source (60,44) in the hole, which stays
                // because it is not joined to the outer white.
                ui.Open(ui.Save(ring, "ring.jpg"));
                Assert.Equal(0, ui.After.GetPixel(0, 0).A);
                Assert.Equal(255, ui.After.GetPixel(15, 11).A);

                ui.Send("changeGlobalSelect", "true");
                // Global removal also takes the unjoined white of the hole.
                Assert.Equal(0, ui.After.GetPixel(15, 11).A);

                ui.Send("changeRemoveBackground", "false");
                Assert.Equal(255, ui.After.GetPixel(0, 0).A);

                ui.Send("changeRemoveBackground", "true");
                ui.Open(ui.Save(Gradient(), "own-alpha.png"));
                // An image with alpha of its own keeps every pixel, even with removal switched on.
                Assert.Equal(255, ui.After.GetPixel(0, 0).A);
                Assert.Contains("document.getElementById('setBackground').disabled = true;", ui.Log);
            }
        }

        [Fact]
        public void BlurSoftensTheEdges()
        {
            using (Ui ui = new Ui())
            {
                // The sharpest step between neighbours
                Func<int> edges = () => Pixels(ui.After).Zip(Pixels(ui.After).Skip(1), (a, b) => Math.Abs(a.R - b.R) + Math.Abs(a.B - b.B)).Max();
                // The white rectangle on the gradient makes hard steps for the blur to soften.
                Bitmap square = Gradient();
                using (Graphics g = Graphics.FromImage(square))
                    g.FillRectangle(Brushes.White, 40, 30, 40, 30);
                ui.Open(ui.Save(square, "square.png"));
                int sharp = edges();

                ui.Send("changeBlur", "true");
                ui.Send("changeBlurPasses", "3");
                // Three blur passes must lower the largest red-plus-blue step.
                Assert.True(edges() < sharp);
            }
        }

        [Fact]
        public void ColourCountAndDitherShapeThePalette()
        {
            using (Ui ui = new Ui())
            {
                ui.Open(ui.Save(Gradient(), "gradient.png"));
                ui.Send("changeColours", "4");
                Assert.Equal(4, ui.Settings.palette.Colours.Count);
                // Asking for 4 colours gives a 4-colour palette and at most 4 visible colours in
                // After.
                Assert.True(Colours(ui.After).Count <= 4);

                ui.Send("changeDitherStrength", "0");
                Color[] plain = Pixels(ui.After);
                ui.Send("changeDitherStrength", "100");
                // Full dither must move at least one pixel away from its undithered colour.
                Assert.NotEqual(plain, Pixels(ui.After));
            }
        }

        [Fact]
        public void LoadedPaletteLimitsTheColoursUntilCleared()
        {
            using (Ui ui = new Ui())
            {
                string path = Path.Combine(ui.Folder, "two.pal");
                File.WriteAllLines(path, new[] { "JASC-PAL", "0100", "2", "0 0 0", "255 255 255" });
                ui.Open(ui.Save(Gradient(), "gradient.png"));
                ui.Send("savePalette", "", Path.Combine(ui.Folder, "made.pal"), "Save");
                Assert.Equal("20", File.ReadAllLines(Path.Combine(ui.Folder, "made.pal"))[2]);

                ui.Send("loadPalette", "", path, "Open");
                ui.Open(ui.Save(FormMainTests.Plain(), "plain.png"));
                // Assert.Subset checks that After's visible colours lie within black and white,
                // the two loaded colours.
                Assert.Subset(new HashSet<int> { Color.Black.ToArgb(), Color.White.ToArgb() }, Colours(ui.After));

                // The plain image's blue ground is removed, and its white is all that is left
                ui.Send("clearPalette");
                Assert.Equal(new[] { "255 255 255" }, ui.Settings.palette.Colours.ConvertAll(c => c.ToString()));
                Assert.False(ui.Settings.LoadedPalette);
            }
        }

        [Fact]
        public void ColourSettingsChangeTheImageAndFiftyLeavesIt()
        {
            using (Ui ui = new Ui())
            {
                // mean averages R+G+B over After, and spread is the gap between the largest and
                // smallest of those sums.
                Func<double> mean = () => Pixels(ui.After).Average(c => c.R + c.G + c.B);
                Func<double> spread = () => Pixels(ui.After).Max(c => c.R + c.G + c.B) - Pixels(ui.After).Min(c => c.R + c.G + c.B);
                ui.Open(ui.Save(Gradient(), "gradient.png"));
                Color[] unchanged = Pixels(ui.After);
                double brightness = mean(), contrast = spread();

                ui.Send("changeHue", "75");
                // Hue 75 must move the first pixel's hue away from its value at 50.
                Assert.NotEqual(unchanged[0].GetHue(), ui.After.GetPixel(0, 0).GetHue());
                ui.Send("changeHue", "50");
                ui.Send("changeSaturation", "0");
                // Saturation 0 must make every pixel grey.
                Assert.All(Pixels(ui.After), c => Assert.True(c.R == c.G && c.G == c.B));
                ui.Send("changeSaturation", "50");
                ui.Send("changeBrightness", "30");
                Assert.True(mean() < brightness);
                ui.Send("changeBrightness", "50");
                ui.Send("changeContrast", "30");
                Assert.True(spread() < contrast);
                ui.Send("changeContrast", "50");
                ui.Send("changeGamma", "70");
                // Gamma 70 is expected to brighten the image, lifting the mean above the baseline.
                Assert.True(mean() > brightness);
                ui.Send("changeGamma", "50");
                // With every setting back at 50, After must equal the first result exactly.
                Assert.Equal(unchanged, Pixels(ui.After));
            }
        }

        [Fact]
        public void HighlightTurnsOnlyTheBrightPixels()
        {
            using (Ui ui = new Ui())
            {
                ui.Open(ui.Save(FormMainTests.Plain(), "plain.png"));
                // The palette made with the ground removed is dropped, to make one with it
                ui.Send("changeRemoveBackground", "false");
                ui.Send("changeColours", "20");
                ui.Send("changeHighlight", "true");
                ui.Send("changeHighlightThreshold", "200");
                ui.Send("changeHighlightIntensity", "100");
                // The page's "0,0,255" is stored in reverse as 255 0 0. At intensity 100, the
                // white square at After (3,3) therefore becomes pure red.
                ui.Send("changeHighlightColour", "0,0,255");

                Assert.Equal(Color.Red.ToArgb(), ui.After.GetPixel(3, 3).ToArgb());
                // The ground at (10,10) is below threshold 200 and keeps its exact colour.
                Assert.Equal(Color.FromArgb(48, 96, 192).ToArgb(), ui.After.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void OutlineGrowsWithItsThicknessAndDiagonals()
        {
            using (Ui ui = new Ui())
            {
                // The canvas starts transparent. Its green square at 12 to 27 becomes After pixels
                // 3 to 6.
                Bitmap square = new Bitmap(40, 40, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(square))
                    g.FillRectangle(Brushes.Green, 12, 12, 16, 16);
                // The outline colour "0,0,255" is stored reversed, so outline pixels read as red.
                Func<int, int, bool> red = (x, y) => ui.After.GetPixel(x, y).ToArgb() == Color.Red.ToArgb();
                ui.Open(ui.Save(square, "square.png"));
                ui.Send("changeOutline", "true");
                ui.Send("changeOutlineColour", "0,0,255");
                Assert.True(red(2, 4));
                // Width 1 without diagonals marks only side neighbours. (2,4) is left of the
                // square, while (1,4) two away and the corner (2,2) are not marked.
                Assert.False(red(1, 4) || red(2, 2));

                ui.Send("changeOutlineEdges", "true");
                // Turning diagonals on adds the corner (2,2).
                Assert.True(red(2, 2));
                ui.Send("changeOutlineThickness", "2");
                Assert.True(red(1, 4));
                // Width 2 reaches (1,4) but not (0,4).
                Assert.False(red(0, 4));
            }
        }
    }
}
