/*
 * Calls ImageOperations directly on one-row images built by Row, with a Settings object shaped for
 * each case, and checks exact pixel values. One test goes through Ui to show which group a run
 * starts from. Palette files are checked against their JASC text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Pixelizer.Helpers;
using Xunit;

namespace Pixelizer.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class ProcessingTests
    {
        internal static Bitmap Row(params Color[] colours)
        {
            // new Bitmap(width, height) is 32bpp ARGB, so the alpha of each given colour is kept.
            Bitmap image = new Bitmap(colours.Length, 1);
            for (int x = 0; x < colours.Length; x++)
                image.SetPixel(x, 0, colours[x]);
            return image;
        }

        [Fact]
        public void PixelateAveragesEachBlockAndKeepsPartialOnes()
        {
            Settings settings = new Settings { PixelSizeH = 2, PixelSizeV = 2 };
            Bitmap result = ImageOperations.Pixelate(Row(Color.Red, Color.Blue, Color.White, Color.Transparent, Color.Lime), settings);

            // Five pixels in 2x2 blocks give 3 columns, the last one partial, and 1 row.
            Assert.Equal(new Size(3, 1), result.Size);
            // Red and blue average to 127.5, rounded to 128 in both R and B.
            Assert.Equal(Color.FromArgb(255, 128, 0, 128), result.GetPixel(0, 0));
            // Transparent pixels lower the alpha and leave the colour alone
            Assert.Equal(Color.FromArgb(128, 255, 255, 255), result.GetPixel(1, 0));
            // Lime alone in the partial block keeps its colour.
            Assert.Equal(Color.Lime.ToArgb(), result.GetPixel(2, 0).ToArgb());
        }

        [Fact]
        public void ARunStartsFromWhatTheGroupBeforeItLeft()
        {
            using (Ui ui = new Ui())
            {
                ui.Open(ui.Save(FormMainTests.Plain(), "plain.png"));
                // Changed behind the page's back, so only a Size run takes it up
                ui.Settings.PixelSizeH = 8;
                ui.Send("changeHue", "50");
                // The Colours run reuses the Size group's result, so the size stays 30x23 even
                // though H is now 8.
                Assert.Equal(new Size(30, 23), ui.After.Size);

                ui.Send("changePixelationV", "4");
                // A Size message reruns pixelation with H = 8: 120/8 = 15 wide, and 90/4 rounded
                // up = 23 high.
                Assert.Equal(new Size(15, 23), ui.After.Size);
            }
        }

        [Fact]
        public void BackgroundIsWithinTheThresholdAndJoinedUnlessGlobal()
        {
            // 44 of the largest distance 441.7 is just under a tenth, 45 just over
            Color[] row = { Color.White, Color.FromArgb(255, 255, 211), Color.FromArgb(255, 255, 210), Color.White };
            // A threshold of 0.1 times 441.7 is 44.17.
            Settings settings = new Settings { RemoveThreshold = 0.1f };
            Bitmap joined = ImageOperations.RemoveBackground(Row(row), settings);
            settings.RemoveGlobal = true;
            Bitmap global = ImageOperations.RemoveBackground(Row(row), settings);

            // In joined mode the first two pixels go. The white at index 3 stays because index 2,
            // 45 away, separates it.
            Assert.Equal(new[] { 0, 0, 255, 255 }, Enumerable.Range(0, 4).Select(x => (int)joined.GetPixel(x, 0).A));
            // Global removal takes index 3 as well.
            Assert.Equal(new[] { 0, 0, 255, 0 }, Enumerable.Range(0, 4).Select(x => (int)global.GetPixel(x, 0).A));
        }

        [Fact]
        public void PaletteIsMadeToSizeAndMappedToTheNearestColour()
        {
            Settings settings = new Settings { NumberOfColours = 3, DitherStrength = 0 };
            // These are 64 greys from 0 to 252 in steps of 4.
            Color[] greys = Enumerable.Range(0, 64).Select(i => Color.FromArgb(i * 4, i * 4, i * 4)).ToArray();
            ImageOperations.MapToPalette(Row(greys), settings);
            Assert.Equal(3, settings.palette.Colours.Count);

            settings.palette.Colours = new List<RGB> { new RGB(0, 0, 0), new RGB(255, 255, 255) };
            Color dark = Color.FromArgb(100, 100, 100);
            Bitmap plain = ImageOperations.MapToPalette(Row(dark, dark, dark, Color.FromArgb(200, 200, 200)), settings);
            // Without dither, 100 grey is 173 from black and 268 from white, so it maps to black.
            // 200 grey is nearer white.
            Assert.Equal(new[] { 0, 0, 0, 255 }, Enumerable.Range(0, 4).Select(x => (int)plain.GetPixel(x, 0).R));

            settings.DitherStrength = 100;
            Bitmap dithered = ImageOperations.MapToPalette(Row(dark, dark, dark, dark), settings);
            // Full dither carries the error along, pushing at least one of four identical 100
            // greys to white.
            Assert.Contains(255, Enumerable.Range(0, 4).Select(x => (int)dithered.GetPixel(x, 0).R));
        }

        [Fact]
        public void ColourOperationsLeaveTheImageAtFiftyAndWorkAtTheEnds()
        {
            Color[] row = { Color.FromArgb(10, 200, 30), Color.FromArgb(128, 64, 250, 5), Color.Black, Color.White };
            Func<Settings, Bitmap> colours = settings =>
            {
                Bitmap image = Row(row);
                // Only the Colours group's operations run, in list order, each on the previous
                // result.
                foreach (Func<Bitmap, Settings, Bitmap> operation in OperationLists.Operations[(int)OperationLists.SettingsIndex.Colours])
                    image = operation(image, settings);
                return image;
            };

            Bitmap neutral = colours(new Settings());
            // With every colour setting at its default of 50, each pixel must come back exactly as
            // given.
            Assert.Equal(row.Select(c => c.ToArgb()), Enumerable.Range(0, 4).Select(x => neutral.GetPixel(x, 0).ToArgb()));

            foreach (int end in new[] { 0, 100 })
            {
                Bitmap ends = colours(new Settings { Hue = end, Saturation = end, Brightness = end, Contrast = end, Gamma = end });
                // At both ends of every setting, the half-transparent pixel must keep alpha 128.
                Assert.Equal(128, ends.GetPixel(1, 0).A);
            }
            Bitmap grey = colours(new Settings { Saturation = 0 });
            // Saturation 0 turns (10,200,30) grey, so red equals blue.
            Assert.Equal(grey.GetPixel(0, 0).R, grey.GetPixel(0, 0).B);
        }

        [Fact]
        public void HighlightStartsAtItsThreshold()
        {
            Settings settings = new Settings { Highlight = true, HighlightThreshold = 100, HighlightIntensity = 50, HighlightColour = new RGB(0, 0, 0) };
            Bitmap result = ImageOperations.Highlight(Row(Color.FromArgb(100, 100, 100), Color.FromArgb(99, 100, 100)), settings);

            // Intensity 50 toward black halves (100,100,100) to (50,50,50).
            Assert.Equal(Color.FromArgb(50, 50, 50).ToArgb(), result.GetPixel(0, 0).ToArgb());
            // With red one under the threshold of 100, this pixel is left as it was.
            Assert.Equal(Color.FromArgb(99, 100, 100).ToArgb(), result.GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void OutlineGoesFromInsideToOutsidePixelsByAlpha()
        {
            // Going by the row, alpha 128 or more counts as inside and 50 or less as outside. The
            // outlined pixel ends at alpha 255.
            Settings settings = new Settings { OutlineImage = true, OutlineInAlphaThreshold = 128, OutlineOutAlphaThreshold = 50 };
            Color[] row = { Color.FromArgb(50, 0, 0, 0), Color.FromArgb(128, 0, 0, 0), Color.FromArgb(51, 0, 0, 0), Color.FromArgb(127, 0, 0, 0), Color.Transparent };
            Bitmap result = ImageOperations.Outline(Row(row), settings);

            // Only the first pixel is outside (51 is not) and touches an inside one (127 is not)
            Assert.Equal(new[] { 255, 128, 51, 127, 0 }, Enumerable.Range(0, 5).Select(x => (int)result.GetPixel(x, 0).A));
        }

        [Fact]
        public void PaletteFilesAreJascText()
        {
            string path = Path.GetTempFileName();
            // The file holds a header, a version, a count of 2, then two colour lines.
            File.WriteAllText(path, "JASC-PAL\r\n0100\r\n2\r\n1 2 3\r\n255 255 0\r\n");
            Palette palette = new Palette();
            palette.Load(path);

            Assert.Equal(new[] { "1 2 3", "255 255 0" }, palette.Colours.ConvertAll(c => c.ToString()));
            Assert.True(palette.WasLoaded);

            palette.Colours.RemoveAt(0);
            palette.Save(path);
            // Save writes the count of colours now held, which is 1 after the removal.
            Assert.Equal(new[] { "JASC-PAL", "0100", "1", "255 255 0" }, File.ReadAllLines(path));

            File.WriteAllLines(path, new[] { "JASC-PAL", "0100", "2", "1 2 3" });
            // A count of 2 with only one colour line must fail to load.
            Assert.ThrowsAny<System.Exception>(() => palette.Load(path));
            File.Delete(path);
        }
    }
}
