using System.Drawing;
using System.IO;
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

            Assert.Equal(new Size(3, 1), result.Size);
            Assert.Equal(Color.FromArgb(255, 128, 0, 128), result.GetPixel(0, 0));
            // Transparent pixels lower the alpha and leave the colour alone
            Assert.Equal(Color.FromArgb(128, 255, 255, 255), result.GetPixel(1, 0));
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
                Assert.Equal(new Size(30, 23), ui.After.Size);

                ui.Send("changePixelationV", "4");
                Assert.Equal(new Size(15, 23), ui.After.Size);
            }
        }

        [Fact]
        public void PaletteFilesAreJascText()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "JASC-PAL\r\n0100\r\n2\r\n1 2 3\r\n255 255 0\r\n");
            Palette palette = new Palette();
            palette.Load(path);

            Assert.Equal(new[] { "1 2 3", "255 255 0" }, palette.Colours.ConvertAll(c => c.ToString()));
            Assert.True(palette.WasLoaded);

            palette.Colours.RemoveAt(0);
            palette.Save(path);
            Assert.Equal(new[] { "JASC-PAL", "0100", "1", "255 255 0" }, File.ReadAllLines(path));

            File.WriteAllLines(path, new[] { "JASC-PAL", "0100", "2", "1 2 3" });
            Assert.ThrowsAny<System.Exception>(() => palette.Load(path));
            File.Delete(path);
        }
    }
}
