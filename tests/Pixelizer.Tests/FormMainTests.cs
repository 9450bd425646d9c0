/*
 * Drives the main window end to end through the Ui helper: menu clicks, opened and saved files,
 * and page messages. Each test then checks the window title, picture boxes, menu state, files on
 * disk, Settings and the browser log. Most size checks follow from the default pixel size of 4. A
 * 120x90 image becomes 30x23, because a partial last block still gives a pixel. Plain and SizeOf
 * are also used by the other test classes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Pixelizer.Helpers;
using Xunit;

namespace Pixelizer.Tests
{
    /// <summary>
    /// The main window's jobs, run through its menu and the page's messages.
    /// </summary>
    public class FormMainTests
    {
        /// <summary>
        /// A 120x90 image without alpha: a blue ground, a white square near the top left.
        /// </summary>
        internal static Bitmap Plain(int width = 120, int height = 90)
        {
            // The 24bpp format gives the file no alpha channel. GroupTests shows that only such
            // images have their background removed when opened.
            Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(image))
            {
                // HighlightTurnsOnlyTheBrightPixels asserts this exact ground colour, 48,96,192,
                // back in After, so changing it breaks that test.
                g.Clear(Color.FromArgb(48, 96, 192));
                // The square covers 8 to 23 on both axes, which becomes After pixels 2 to 5 at
                // pixel size 4. GroupTests reads (3,3) as part of the square and (10,10) as
                // ground.
                g.FillRectangle(Brushes.White, 8, 8, 16, 16);
            }
            return image;
        }

        internal static Size SizeOf(string path)
        {
            // The Bitmap is disposed before returning so the file is not held open; later steps in
            // the same test write over that path.
            using (Bitmap image = new Bitmap(path))
                return image.Size;
        }

        [Fact]
        public void StartsWithThePageLoaded()
        {
            using (Ui ui = new Ui())
            {
                // The browser log holds every script the form evaluates, so this fade-in line
                // shows the form reacted to the page's load event.
                Assert.Contains("$('#footer').fadeIn();", ui.Log);
            }
        }

        [Fact]
        public void OpenShowsBeforeAndThePixelatedAfter()
        {
            using (Ui ui = new Ui())
            {
                string path = ui.Save(Plain(), "plain.png");
                ui.Open(path);

                Assert.Equal("Pixelizer [" + path + "]", ui.Form.Text);
                Assert.Equal(new Size(120, 90), ui.Field<PictureBox>("pictureBoxWithInterpolationModeOriginal").Image.Size);
                // The width is 120/4 = 30. The height is 90/4 = 22.5, rounded up to 23 because the
                // partial bottom block is kept.
                Assert.Equal(new Size(30, 23), ui.After.Size);
                Assert.True(ui.Field<ToolStripMenuItem>("saveToolStripMenuItem").Enabled);
                Assert.True(ui.Field<ToolStripMenuItem>("saveAsToolStripMenuItem").Enabled);
                // An image without alpha enables the page's background control; GroupTests expects
                // it disabled for an image with alpha of its own.
                Assert.Contains("document.getElementById('setBackground').disabled = false;", ui.Log);
            }
        }

        [Fact]
        public void OpeningABigImageOffersBiggerPixels()
        {
            using (Ui ui = new Ui())
            {
                // A 1280x720 image is expected to bring a yes/no question. Answering Yes raises
                // the pixel size to 8, giving 1280/8 = 160 by 720/8 = 90.
                ui.Open(ui.Save(Plain(1280, 720), "big.png"), null, "Yes");

                Assert.Equal("Pixelizer: Yes No", ui.Dialogs[1]);
                Assert.Equal(8, ui.Settings.PixelSizeH);
                Assert.Equal(new Size(160, 90), ui.After.Size);
            }
        }

        [Fact]
        public void SaveWritesOverTheOpenedFileAndSaveAsWhereTheDialogSays()
        {
            using (Ui ui = new Ui())
            {
                string path = ui.Save(Plain(), "plain.png");
                string other = Path.Combine(ui.Folder, "other.png");
                ToolStripMenuItem save = ui.Field<ToolStripMenuItem>("saveToolStripMenuItem");

                // Save while the first run is under way, before the After box has an image, fails
                // and keeps the opened file
                ui.Click("livePreviewToolStripMenuItem");
                // DoWork runs off the UI thread, so the Save click is marshalled back with Invoke
                // and lands while the run is still going.
                ui.Helper.Worker.DoWork += (sender, e) => ui.Form.Invoke((Action)save.PerformClick);
                ui.Open(path, null, "OK");
                Assert.Equal("Pixelizer: OK", ui.Dialogs[1]);
                // The refused save must leave the opened file at its source size of 120x90.
                Assert.Equal(new Size(120, 90), SizeOf(path));

                ui.Click("saveToolStripMenuItem");
                ui.Click("saveAsToolStripMenuItem", other, "Save");

                // Once the run has finished, both Save and Save As write the 30x23 result.
                Assert.Equal(new Size(30, 23), SizeOf(path));
                Assert.Equal(new Size(30, 23), SizeOf(other));
            }
        }

        [Fact]
        public void BatchConvertConvertsEachFileAndKeepsItsSource()
        {
            using (Ui ui = new Ui())
            {
                string first = ui.Save(Plain(), "first.png");
                string second = ui.Save(Plain(40, 40), "second.png");
                // Both names arrive as one string of quoted, space-separated paths.
                ui.Click("batchConvertToolStripMenuItem", "\"" + first + "\" \"" + second + "\"", "Open");

                Assert.Equal(new Size(30, 23), SizeOf(first));
                // The 40x40 image at pixel size 4 becomes 10x10, while the .bak copy beside it
                // keeps the source size.
                Assert.Equal(new Size(10, 10), SizeOf(second));
                Assert.Equal(new Size(40, 40), SizeOf(second + ".bak"));
            }
        }

        [Fact]
        public void ExitAsksAboutUnsavedChangesOnlyAfterAChange()
        {
            using (Ui ui = new Ui())
            {
                ui.Open(ui.Save(Plain(), "plain.png"));
                ui.Send("changePixelationH", "8");
                // After a settings change, Exit asks a yes/no question; answering No must keep the
                // window open.
                ui.Click("exitToolStripMenuItem", null, "No");

                Assert.Equal("Pixelizer: Yes No", ui.Dialogs[1]);
                Assert.True(ui.Form.Visible);

                // A fresh open leaves no unsaved change, so this Exit is expected to close and
                // dispose the form without a further question.
                ui.Open(ui.Save(Plain(), "again.png"));
                ui.Click("exitToolStripMenuItem");

                Assert.Equal(4, ui.Dialogs.Count);
                Assert.True(ui.Form.IsDisposed);
            }
        }

        [Fact]
        public void LivePreviewShowsEachGroupOnlyWhenOn()
        {
            using (Ui ui = new Ui())
            {
                int previews = 0;
                ui.Open(ui.Save(Plain(), "plain.png"));
                // The counter is attached after the first open, so the run made by that open is
                // not counted.
                ui.Helper.Worker.ProgressChanged += (sender, e) => previews++;

                ui.Send("changePixelationH", "8");
                // With live preview on, one pixel-size change gives one progress report per entry
                // of OperationLists.Operations.
                Assert.Equal(OperationLists.Operations.Length, previews);

                ui.Click("livePreviewToolStripMenuItem");
                ui.Send("changePixelationH", "6");
                // With live preview off, no further reports arrive.
                Assert.Equal(OperationLists.Operations.Length, previews);
                // The result still updates: 120/6 = 20 wide, and the height stays 23.
                Assert.Equal(new Size(20, 23), ui.After.Size);
            }
        }

        [Fact]
        public void OriginalImageHidesAndShowsTheBeforeRow()
        {
            using (Ui ui = new Ui())
            {
                // Row 0 of the image panel is the Before row. The menu item toggles its height
                // between 0 and 50.
                RowStyle before = ui.Field<TableLayoutPanel>("tablePanelImages").RowStyles[0];
                ui.Click("originalImageToolStripMenuItem");
                Assert.Equal(0, before.Height);
                ui.Click("originalImageToolStripMenuItem");
                Assert.Equal(50, before.Height);
            }
        }

        [Fact]
        public void AboutShowsAndCloses()
        {
            using (Ui ui = new Ui())
            {
                ui.Click("aboutToolStripMenuItem", null, "OK");
                // The about box is expected as the first dialog, with a single OK.
                Assert.Equal("About Pixelizer: OK", ui.Dialogs[0]);
            }
        }

        [Fact]
        public void PixelationMessagesChangeTheAfterSize()
        {
            using (Ui ui = new Ui())
            {
                ui.Open(ui.Save(Plain(), "plain.png"));
                ui.Send("changePixelationH", "8");
                ui.Send("changePixelationV", "8");

                // With 8x8 blocks, 120/8 = 15 and 90/8 = 11.25, which rounds up to 12.
                Assert.Equal(new Size(15, 12), ui.After.Size);
            }
        }

        [Fact]
        public void ResizeKeepsTheAspectRatioWhenAsked()
        {
            using (Ui ui = new Ui())
            {
                ui.Open(ui.Save(Plain(), "plain.png"));
                ui.Send("changeMaintainAspectRatio", "false");
                ui.Send("changeResize", "true");
                ui.Send("changeResizeWidth", "60");
                // With the aspect ratio off, only the width follows the 60, giving 60/4 = 15. The
                // 23 is still 90/4 rounded up, so the height stays at 90.
                Assert.Equal(new Size(15, 23), ui.After.Size);

                ui.Send("changeMaintainAspectRatio", "true");
                ui.Send("changeResizeWidth", "40");
                // With the aspect ratio kept, a width of 40 gives a height of 40 x 90 / 120 = 30.
                // That value is pushed to the page's height slider and pixelates to 10 x 8, since
                // 30/4 = 7.5 rounds up.
                Assert.Equal(30, ui.Settings.ResizeHeight);
                Assert.Contains("document.getElementById('rangeHeight').value = 30;", ui.Log);
                Assert.Equal(new Size(10, 8), ui.After.Size);
            }
        }

        [Fact]
        public void SettingsSurviveSaveClearAndLoad()
        {
            using (Ui ui = new Ui())
            {
                string path = Path.Combine(ui.Folder, "settings.pxl");
                ui.Send("changePixelationH", "7");
                ui.Send("changeHighlightColour", "10,20,30");
                ui.Send("saveSettings", "", path, "Save");
                ui.Send("clearSettings");
                // Clearing restores the default pixel size of 4.
                Assert.Equal(4, ui.Settings.PixelSizeH);

                ui.Send("loadSettings", "", path, "Open");
                Assert.Equal(7, ui.Settings.PixelSizeH);
                // The page's colour "10,20,30" is stored in reverse order, so it reads back as 30
                // 20 10.
                Assert.Equal("30 20 10", ui.Settings.HighlightColour.ToString());
                // After loading, the settings are sent back to the page as JSON text, with pixelH
                // among them.
                Assert.Contains("\"pixelH\":7", ui.Log);
            }
        }

        [Fact]
        public void PaletteLoadsSavesAndClears()
        {
            using (Ui ui = new Ui())
            {
                string path = Path.Combine(ui.Folder, "three.pal");
                string saved = Path.Combine(ui.Folder, "saved.pal");
                // A JASC palette is a header, a version, a count, then one R G B line per colour.
                File.WriteAllLines(path, new[] { "JASC-PAL", "0100", "3", "0 0 0", "255 0 0", "10 200 30" });
                ui.Send("loadPalette", "", path, "Open");
                // Loading sets the colour count to the palette's 3 and marks it as loaded.
                Assert.Equal(3, ui.Settings.NumberOfColours);
                Assert.True(ui.Settings.LoadedPalette);

                ui.Send("savePalette", "", saved, "Save");
                // The saved file must match the source line for line, header and count included.
                Assert.Equal(File.ReadAllLines(path), File.ReadAllLines(saved));

                ui.Send("clearPalette");
                Assert.Empty(ui.Settings.palette.Colours);
                // Clearing empties the colours and restores the default count of 20.
                Assert.Equal(20, ui.Settings.NumberOfColours);
            }
        }

        [Fact]
        public void FilesOfTheWrongKindAreRefused()
        {
            using (Ui ui = new Ui())
            {
                string path = Path.Combine(ui.Folder, "notes.pal");
                File.WriteAllText(path, "not a palette");
                File.Copy(path, Path.Combine(ui.Folder, "notes.pxl"));
                // The same plain text is offered as a palette, as settings and as an image. Each
                // is expected to be refused with an OK message.
                ui.Send("loadPalette", "", path, "Open", null, "OK");
                ui.Send("loadSettings", "", Path.ChangeExtension(path, ".pxl"), "Open", null, "OK");
                File.Copy(path, Path.Combine(ui.Folder, "notes.png"));
                ui.Open(Path.ChangeExtension(path, ".png"), null, "OK");

                Assert.Equal("Pixelizer: OK", ui.Dialogs[1]);
                Assert.Equal("Pixelizer: OK", ui.Dialogs[3]);
                Assert.Equal("Pixelizer: OK", ui.Dialogs[5]);
                Assert.False(ui.Settings.LoadedPalette);
                // The failed open leaves the title without a path.
                Assert.Equal("Pixelizer", ui.Form.Text);
            }
        }
    }
}
