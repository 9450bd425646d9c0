/*
 * Main window of an image pixelation tool. An HTML settings page runs in an embedded Gecko browser
 * and sends named messages; each handler writes the new value into the shared Settings object and
 * calls ApplyOperations, which hands a fresh copy of the opened image to MainFormHelper's
 * background worker. C# pushes state back into the page through EvaluateScript, using the page's
 * own functions and element ids. The same Settings also drive saving and loading of .pxl settings
 * files and palettes, and the synchronous batch conversion. FormMain_Load creates Browser and
 * Helper, and every other handler relies on both existing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Web.Script.Serialization;
using Gecko;
using Pixelizer.Helpers;

namespace Pixelizer
{
    public partial class FormMain : Form
    {
        #region Variables

        /// <summary>
        /// Used both as the window's base title and as the caption of every message box here;
        /// opening an image appends " [path]" to it for the window title.
        /// </summary>
        string TITLE = "Pixelizer";
        /// <summary>
        /// Full path of the image last opened, set only in openToolStripMenuItem_Click; Save writes
        /// back to this path and Save As leaves it unchanged.
        /// </summary>
        string Filename = null;

        // Interface data
        Settings Settings = new Settings();
        /// <summary>
        /// Stays null until FormMain_Load runs, and the menu handlers and ApplyOperations
        /// dereference it without a check, so they depend on Load having completed.
        /// </summary>
        MainFormHelper Helper = null;

        // Browser
        GeckoWebBrowser Browser = null;

        #endregion

        #region Init / UI

        /// <summary>
        /// Only builds the designer controls; the browser, the helper and all message listeners are
        /// created later in FormMain_Load.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Starts one processing run on the worker. Browser.Enabled acts as the gate: a call made
        /// while it is false returns at once and the change is not queued, so the run in progress
        /// finishes with the values it started with. The default index of -1 is what new images,
        /// loaded settings, cleared settings and loaded palettes use, while slider handlers pass an
        /// OperationLists.SettingsIndex value.
        /// </summary>
        void ApplyOperations(int index = -1)
        {
            // Abort if there's no image loaded yet
            if (Helper.Original == null)
                return;

            // Wait for current operation to finish
            if (!Browser.Enabled)
                return;

            // Cancel anything that's currently happening
            MainFormHelper.CancelOperations = MainFormHelper.Busy;

            // Disable Gecko whilst image processing takes place
            Browser.Enabled = false;

            // Update the worker
            if (Helper.WorkerBitmap != null)
                Helper.WorkerBitmap.Dispose();

            // Each run starts from its own clone, so the operations never touch Helper.Original;
            // the previous WorkerBitmap is disposed just above, before this reference is replaced.
            Helper.WorkerBitmap = (Bitmap)Helper.Original.Clone();
            Helper.WorkerOperationIndex = index;
            // The index must be stored before the worker starts, since the worker reads it from
            // Helper rather than taking an argument here.
            Helper.Worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs a JavaScript string in the page's window. It needs Browser to exist, so it may only
        /// be called after FormMain_Load; the command is built by string concatenation at each call
        /// site.
        /// </summary>
        void EvaluateScript(string command)
        {
            using (var jsctx = new AutoJSContext(Browser.Window))
            {
                // The DomWindow is passed as the scope, so names like updateSettings, pollRangers,
                // ignoreEvents and $ resolve against the loaded page.
                jsctx.EvaluateScript(command, this.Browser.Window.DomWindow);
            }
        }

        /// <summary>
        /// The format an image is saved in, from its file's extension: BMP, JPEG, or PNG for any
        /// other.
        /// </summary>
        ImageFormat FormatOf(string filename)
        {
            // Lowercasing makes the match case-blind, so "photo.JPG" gives ".jpg" and maps to
            // JPEG, while ".tiff" or a name with no extension falls through to PNG.
            string extension = Path.GetExtension(filename).ToLowerInvariant();

            if (extension == ".bmp")
                return ImageFormat.Bmp;
            if (extension == ".jpg" || extension == ".jpeg")
                return ImageFormat.Jpeg;

            return ImageFormat.Png;
        }

        /// <summary>
        /// Resets every Settings value shown in the page to fixed defaults and pushes them to the
        /// page; it does not start processing itself, since the clearSettings listener calls
        /// ApplyOperations after it. LoadedPalette and LivePreview are not touched.
        /// </summary>
        void ClearSettings()
        {
            // Clear the interface, then apply it to the image
            Settings.Highlight = false;
            // Both colours are reset to new RGB instances rather than a shared one, so changing
            // one later cannot change the other.
            Settings.HighlightColour = new RGB(RGB.White);
            Settings.HighlightIntensity = 50f;
            Settings.HighlightThreshold = 250;
            Settings.Blur = false;
            Settings.BlurPasses = 1;

            Settings.Hue = 50;
            Settings.Saturation = 50;
            Settings.Brightness = 50;
            Settings.Contrast = 50;
            Settings.Gamma = 50;

            Settings.RemoveBackground = true;
            Settings.RemoveGlobal = false;
            // Same scale as the changeThreshold listener, where a slider value of 8 becomes 8 /
            // 100f = 0.08.
            Settings.RemoveThreshold = 0.08f;

            // A new empty Palette replaces the old one, so any loaded palette is dropped along
            // with its colours.
            Settings.palette = new Palette();
            Settings.NumberOfColours = 20;
            Settings.DitherStrength = 25;

            Settings.PixelSizeH = 4;
            Settings.PixelSizeV = 4;

            Settings.MaintainAspectRatio = true;
            Settings.ResizeImage = false;
            Settings.ResizeWidth = 64;
            Settings.ResizeHeight = 64;

            Settings.OutlineImage = false;
            Settings.OutlineColour = new RGB(RGB.White);
            Settings.OutlineInAlphaThreshold = 128;
            Settings.OutlineOutAlphaThreshold = 0;
            Settings.OutlineOnDiagonals = false;
            Settings.OutlineWidth = 1;

            // Sends the defaults to the page; without this the sliders would keep showing the old
            // values while Settings holds the new ones.
            UpdateSettings();
        }

        /// <summary>
        /// Writes a .pxl file as one value per line, with booleans as 1 or 0 and the palette as a
        /// count line followed by one line per colour. The order of lines is the whole format:
        /// LoadSettings reads them back strictly by position, so any line added, removed or moved
        /// here must be changed there in the same place.
        /// </summary>
        void SaveSettings()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "PXL files|*.pxl";

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(sfd.FileName))
                    {
                        // Each value is written with its default ToString, and LoadSettings parses
                        // with the matching int.Parse or float.Parse, so the two sides must keep
                        // the same types.
                        sw.WriteLine(Settings.Highlight ? 1 : 0);
                        sw.WriteLine(Settings.HighlightColour.ToString());
                        sw.WriteLine(Settings.HighlightIntensity);
                        sw.WriteLine(Settings.HighlightThreshold);
                        sw.WriteLine(Settings.Blur ? 1 : 0);
                        sw.WriteLine(Settings.BlurPasses);

                        sw.WriteLine(Settings.Hue);
                        sw.WriteLine(Settings.Saturation);
                        sw.WriteLine(Settings.Brightness);
                        sw.WriteLine(Settings.Contrast);
                        sw.WriteLine(Settings.Gamma);

                        sw.WriteLine(Settings.RemoveBackground ? 1 : 0);
                        sw.WriteLine(Settings.RemoveGlobal ? 1 : 0);
                        sw.WriteLine(Settings.RemoveThreshold);

                        // The count line tells LoadSettings how many colour lines follow; an empty
                        // palette writes 0 and no colour lines.
                        sw.WriteLine(Settings.palette.Colours.Count);
                        foreach (RGB r in Settings.palette.Colours)
                        {
                            sw.WriteLine(r.ToString());
                        }

                        sw.WriteLine(Settings.NumberOfColours);
                        sw.WriteLine(Settings.DitherStrength);

                        sw.WriteLine(Settings.PixelSizeH);
                        sw.WriteLine(Settings.PixelSizeV);

                        sw.WriteLine(Settings.MaintainAspectRatio ? 1 : 0);
                        sw.WriteLine(Settings.ResizeImage ? 1 : 0);
                        sw.WriteLine(Settings.ResizeWidth);
                        sw.WriteLine(Settings.ResizeHeight);

                        sw.WriteLine(Settings.OutlineImage ? 1 : 0);
                        sw.WriteLine(Settings.OutlineColour.ToString());
                        sw.WriteLine(Settings.OutlineInAlphaThreshold);
                        sw.WriteLine(Settings.OutlineOutAlphaThreshold);
                        sw.WriteLine(Settings.OutlineOnDiagonals ? 1 : 0);
                        sw.WriteLine(Settings.OutlineWidth);
                    }
                }
                catch (Exception ex)
                {
                    // Any I/O error is reported and swallowed; a file partly written before the
                    // error is left on disk.
                    MessageBox.Show("Could not save settings - " + ex.Message, TITLE);
                }
            }
        }

        /// <summary>
        /// Reads a .pxl file in the exact order SaveSettings writes it. A missing line gives null,
        /// which reads as false for the flags and makes int.Parse or float.Parse throw; on any
        /// throw the values already read keep their new contents, UpdateSettings is skipped and a
        /// message box is shown. Cancelling the dialog changes nothing here, though the
        /// loadSettings listener still calls ApplyOperations afterwards.
        /// </summary>
        void LoadSettings()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "PXL files|*.pxl";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(ofd.FileName))
                    {
                        // Only the exact text "1" counts as true; "0", "true" or an empty line all
                        // give false.
                        Settings.Highlight = sr.ReadLine() == "1";
                        Settings.HighlightColour = new RGB(sr.ReadLine());
                        Settings.HighlightIntensity = float.Parse(sr.ReadLine());
                        Settings.HighlightThreshold = int.Parse(sr.ReadLine());
                        Settings.Blur = sr.ReadLine() == "1";
                        Settings.BlurPasses = int.Parse(sr.ReadLine());

                        Settings.Hue = int.Parse(sr.ReadLine());
                        Settings.Saturation = int.Parse(sr.ReadLine());
                        Settings.Brightness = int.Parse(sr.ReadLine());
                        Settings.Contrast = int.Parse(sr.ReadLine());
                        Settings.Gamma = int.Parse(sr.ReadLine());

                        Settings.RemoveBackground = sr.ReadLine() == "1";
                        Settings.RemoveGlobal = sr.ReadLine() == "1";
                        Settings.RemoveThreshold = float.Parse(sr.ReadLine());

                        // Sets how many of the following lines are colours; with a count of 3, the
                        // next three lines become palette entries and NumberOfColours is read from
                        // the fourth.
                        int length = int.Parse(sr.ReadLine());
                        // A new Palette is built here, so a failure partway through the colour
                        // lines leaves Settings.palette holding only the colours read so far.
                        Settings.palette = new Palette();
                        for (int i = 0; i < length; i++)
                        {
                            Settings.palette.Colours.Add(new RGB(sr.ReadLine()));
                        }

                        Settings.NumberOfColours = int.Parse(sr.ReadLine());
                        Settings.DitherStrength = int.Parse(sr.ReadLine());

                        Settings.PixelSizeH = int.Parse(sr.ReadLine());
                        Settings.PixelSizeV = int.Parse(sr.ReadLine());

                        Settings.MaintainAspectRatio = sr.ReadLine() == "1";
                        Settings.ResizeImage = sr.ReadLine() == "1";
                        Settings.ResizeWidth = int.Parse(sr.ReadLine());
                        Settings.ResizeHeight = int.Parse(sr.ReadLine());

                        Settings.OutlineImage = sr.ReadLine() == "1";
                        Settings.OutlineColour = new RGB(sr.ReadLine());
                        Settings.OutlineInAlphaThreshold = int.Parse(sr.ReadLine());
                        Settings.OutlineOutAlphaThreshold = int.Parse(sr.ReadLine());
                        Settings.OutlineOnDiagonals = sr.ReadLine() == "1";
                        Settings.OutlineWidth = int.Parse(sr.ReadLine());
                    }

                    // Update the interface
                    UpdateSettings();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not load settings - " + ex.Message, TITLE);
                }
            }
        }

        /// <summary>
        /// Pushes all Settings values into the page in one call to the page's updateSettings
        /// function. The property names of the anonymous object are the keys that function
        /// receives, so renaming one here breaks the page side.
        /// </summary>
        void UpdateSettings()
        {
            // Send everything back to the interface
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // The palette's colours are not sent, only NumberOfColours under the key colours.
            var settings = new
            {
                highlight = Settings.Highlight,
                highlightColour = Settings.HighlightColour.ToString(),
                highlightIntensity = Settings.HighlightIntensity,
                highlightThreshold = Settings.HighlightThreshold,
                blur = Settings.Blur,
                blurPasses = Settings.BlurPasses,
                hue = Settings.Hue,
                saturation = Settings.Saturation,
                brightness = Settings.Brightness,
                contrast = Settings.Contrast,
                gamma = Settings.Gamma,
                removeBackground = Settings.RemoveBackground,
                removeGlobal = Settings.RemoveGlobal,
                removeThreshold = Settings.RemoveThreshold,
                colours = Settings.NumberOfColours,
                ditherStrength = Settings.DitherStrength,
                pixelH = Settings.PixelSizeH,
                pixelV = Settings.PixelSizeV,
                maintainAspectRatio = Settings.MaintainAspectRatio,
                resizeImage = Settings.ResizeImage,
                resizeWidth = Settings.ResizeWidth,
                resizeHeight = Settings.ResizeHeight,
                outline = Settings.OutlineImage,
                outlineColour = Settings.OutlineColour.ToString(),
                outlineAlphaIn = Settings.OutlineInAlphaThreshold,
                outlineAlphaOut = Settings.OutlineOutAlphaThreshold,
                outlineEdges = Settings.OutlineOnDiagonals,
                outlineThickness = Settings.OutlineWidth
            };

            // JavaScriptSerializer turns the booleans into true/false, the colours into their
            // string form and the numbers into JSON numbers, so the result can be pasted straight
            // into the script call.
            string json = serializer.Serialize(settings);
            EvaluateScript("updateSettings(" + json + ");");
        }

        /// <summary>
        /// Empties the palette, resets the colour count to 20 and clears LoadedPalette, then moves
        /// the page's colour slider to match. Processing is started by the clearPalette listener,
        /// not here.
        /// </summary>
        void ClearPalette()
        {
            // Clear the palette and colours
            Settings.palette.Clear();
            Settings.NumberOfColours = 20;
            Settings.LoadedPalette = false;

            // Sets the slider value directly and then calls pollRangers, without the ignoreEvents
            // wrapper used by LoadPalette and the pixel size update.
            EvaluateScript("$('#rangeColours').val(" + Settings.NumberOfColours + "); pollRangers();");
        }

        /// <summary>
        /// Loads a .pal or .jasc file into a new Palette first and assigns it only after Load
        /// returns, so a file that fails to load leaves the current palette and colour count as
        /// they were.
        /// </summary>
        void LoadPalette()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "PAL files|*.pal|JASC files|*.jasc";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Palette pal = new Palette();
                    pal.Load(ofd.FileName);

                    Settings.palette = pal;
                    // The colour count follows the file, so a palette of 16 entries sets
                    // NumberOfColours to 16 and the page slider is moved to 16.
                    Settings.NumberOfColours = Settings.palette.Colours.Count;
                    Settings.LoadedPalette = true;

                    // The slider update is wrapped in ignoreEvents = true / false, the same
                    // pattern used when the pixel sizes are changed from C#.
                    EvaluateScript("ignoreEvents = true; $('#rangeColours').val(" + Settings.NumberOfColours + "); pollRangers(); ignoreEvents = false;");
                    // Runs the full operation list, since the listener for loadPalette does not
                    // start processing itself.
                    ApplyOperations();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not load palette - " + ex.Message, TITLE);
                }
            }
        }

        /// <summary>
        /// Writes the current palette through Palette.Save; errors are reported in a message box
        /// and otherwise ignored.
        /// </summary>
        void SavePalette()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "PAL files|*.pal";

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Settings.palette.Save(sfd.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not save palette - " + ex.Message, TITLE);
                }
            }
        }

        #endregion

        #region Form Events

        /// <summary>
        /// Opens an image and resets everything that depends on it: title, Filename, palette, page
        /// state, pixel sizes and resize fields, and then starts a full run. Nothing changes if the
        /// user declines the unsaved changes prompt, cancels the dialog, or the file is not a
        /// readable image.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a new image
            if (Helper.HasMadeChanges)
            {
                DialogResult dr = MessageBox.Show("You have unsaved changes. Are you sure you want to open a new image?", TITLE, MessageBoxButtons.YesNo);

                if (dr == DialogResult.No)
                {
                    return;
                }
            }

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "PNG files|*.png|BMP files|*.bmp|JPEG files|*.jpg";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Load the image first, so a file that is not an image is refused before anything
                // changes
                Bitmap bmp;
                try
                {
                    // Loading into a local first means a bad file is refused before
                    // Helper.Original, the title or Filename are touched.
                    bmp = new Bitmap(ofd.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not open image - " + ex.Message, TITLE);
                    return;
                }

                // Update the title
                this.Text = TITLE + " [" + ofd.FileName + "]";
                // Save later writes back to this path, which is why the Save item is only enabled
                // further down.
                Filename = ofd.FileName;

                // If a palette file wasn't loaded, initialize it to a blank new one
                if (Settings.palette == null || !Settings.palette.WasLoaded)
                    Settings.palette = new Palette();

                // Remove disabled form state
                EvaluateScript("document.getElementById('form').disabled = false;");
                EvaluateScript("document.getElementById('form').classList.remove('disabled');");

                // Dispose of the previous image
                if (Helper.Original != null)
                    Helper.Original.Dispose();

                // Helper.Original comes from ApplyResize at the image's own size, and the loaded
                // bitmap is disposed right after; GDI+ keeps the source file locked while a Bitmap
                // built from a path is alive, and releasing it lets Save overwrite that file.
                Helper.Original = ImageOperations.ApplyResize(bmp, bmp.Width, bmp.Height);
                bmp.Dispose();
                
                // Check if the image has background managment support
                bool BackgroundSupport = Helper.Original.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb;

                // Update the UI
                saveToolStripMenuItem.Enabled = true;
                // Both save items start disabled in the designer and are enabled only here, which
                // is what guarantees Filename and the transformed image exist when they run.
                saveAsToolStripMenuItem.Enabled = true;
                pictureBoxWithInterpolationModeOriginal.Label = "Before";
                pictureBoxWithInterpolationModeTransformed.Label = "After";

                // Update the picture boxes
                if (pictureBoxWithInterpolationModeOriginal.Image != null)
                    pictureBoxWithInterpolationModeOriginal.Image.Dispose();

                // The original picture box shows Helper.Original itself rather than a copy.
                pictureBoxWithInterpolationModeOriginal.Image = Helper.Original;

                // Set the current width / height
                Settings.ResizeWidth = Helper.Original.Width;
                // The resize fields start at the image's own size, so turning resizing on does not
                // change the image until a size slider is moved.
                Settings.ResizeHeight = Helper.Original.Height;

                // Check if the pixel size is acceptable
                int pixelH = Settings.PixelSizeH;
                // Works on local copies so Settings only changes if the user accepts the
                // suggestion below.
                int pixelV = Settings.PixelSizeV;

                // Grows both pixel sizes together until each axis gives at most 160 cells, using
                // integer division. Example: a 1000x800 image at 4x4 gives 250 cells, then 200 at
                // 5 and 166 at 6, and stops at 7 with 142 and 114, suggesting 7x7. Both sizes rise
                // by the same step, so an uneven pair like 4x6 stays uneven.
                while (Settings.ResizeWidth / pixelH > 160 || Settings.ResizeHeight / pixelV > 160)
                {
                    // The check below runs after the increment, so the loop can end at 20; an 8000
                    // px wide image reaches 19 (421 cells), steps to 20 and then breaks while
                    // still over 160.
                    pixelH++;
                    pixelV++;

                    // Cap off the max pixel size to 20
                    if (pixelH > 19 || pixelV > 19)
                        break;
                }

                // The prompt only appears when the loop changed a size, so images already within
                // 160 cells per axis open without a question.
                if (pixelH != Settings.PixelSizeH ||
                    pixelV != Settings.PixelSizeV)
                {
                    if (MessageBox.Show("You're trying to process a big image. We suggest bigger pixel sizes (" + pixelH + "x" + pixelV + ") to speed things up. Accept the changes?", TITLE, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        Settings.PixelSizeH = pixelH;
                        Settings.PixelSizeV = pixelV;

                        // Update interface
                        EvaluateScript("ignoreEvents = true; $('#rangePixelationH').val(" + Settings.PixelSizeH + "); pollRangers(); ignoreEvents = false;");
                        // Each slider is set in its own script call, both wrapped in the
                        // ignoreEvents pattern used elsewhere when C# moves a slider.
                        EvaluateScript("ignoreEvents = true; $('#rangePixelationV').val(" + Settings.PixelSizeV + "); pollRangers(); ignoreEvents = false;");
                    }
                }
                
                // Apply the current settings
                EvaluateScript("document.getElementById('rangeWidth').value = " + Helper.Original.Width + ";");
                // These write the DOM values directly, with no pollRangers call and no
                // ignoreEvents wrapper.
                EvaluateScript("document.getElementById('rangeHeight').value = " + Helper.Original.Height + ";");

                // Starts a full run with the settings as they now stand, including any accepted
                // pixel sizes.
                ApplyOperations();

                // Re-enable the set background button
                EvaluateScript("document.getElementById('setBackground').disabled = " + (BackgroundSupport ? "false" : "true") + ";");

                // Cleared last, so the state just set up for the new image does not count as
                // unsaved.
                Helper.HasMadeChanges = false;
            }
        }

        private void FormMain_SizeChanged(object sender, EventArgs e)
        {
            // Leaves 380 px at the right for the browser panel. With the minimum form width of
            // 800, the splitter sits at 420. A minimized window reports a smaller width, so the
            // splitter stays where it is until the window is restored.
            if (this.WindowState == FormWindowState.Minimized)
                return;

            // A form width of 1000 puts the splitter at 620, leaving 380 px for the browser panel.
            splitContainerMain.SplitterDistance = this.Size.Width - 380;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Set the position of the splitter
            FormMain_SizeChanged(sender, e);

            // Load the Gecko WebBrowser
            string initialUrl = Application.StartupPath + "\\html\\index.html";

            // Must run before any GeckoWebBrowser is constructed; the matching Xpcom.Shutdown is
            // registered below for application exit.
            Xpcom.Initialize("Firefox");

            Browser = new GeckoWebBrowser();
            Browser.Dock = DockStyle.Fill;

            panelBrowser.Controls.Add(Browser);
            // Navigation runs asynchronously, so the DOMContentLoaded handler attached after this
            // line is still in place when the page finishes loading.
            Browser.Navigate(initialUrl);

            Browser.DOMContentLoaded += (loadedSender, loadedEvent) =>
            {
                // Show the footer
                EvaluateScript("$('#footer').fadeIn();");
                EvaluateScript("$('#form').css('padding-bottom', '60px')");
            };

            Application.ApplicationExit += (exitSender, exitEvent) =>
            {
                // Shuts Gecko down once, when the whole application exits rather than when this
                // form closes.
                Xpcom.Shutdown();
            };

            // Add the helper
            Helper = new MainFormHelper(Settings, Browser, null, pictureBoxWithInterpolationModeTransformed);

            #region Gecko Events

            // Background Events
            HookupBackgroundEvents();

            // Noise Events
            HookupNoiseEvents();

            // Colours Events
            HookupColourEvents();

            // Highlight Events
            HookupHighlightEvents();

            // Palette Events
            HookupPaletteEvents();

            // Settings Events
            HookupSettingsEvents();

            // Resize Events
            HookupResizeEvents();

            // Edge Events
            HookupOutlineEvents();

            #endregion
        }

        #endregion

        #region Gecko Function Hooks

        /// <summary>
        /// Every listener name in the Hookup methods must match the message name the page sends,
        /// and each handler receives the message text as its only argument. Numeric payloads go
        /// through int.Parse, so text that is not a whole number throws inside the handler before
        /// Settings is changed.
        /// </summary>
        void HookupBackgroundEvents()
        {
            Browser.AddMessageEventListener("changeThreshold", (string action) =>
            {
                // The page sends whole percentages, so "8" becomes 0.08.
                Settings.RemoveThreshold = int.Parse(action) / 100f;
                ApplyOperations((int)OperationLists.SettingsIndex.Background);
            });
            Browser.AddMessageEventListener("changeGlobalSelect", (string action) =>
            {
                // Flags from the page are compared to the literal "true"; any other text,
                // including "True", gives false.
                Settings.RemoveGlobal = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Background);
            });
            Browser.AddMessageEventListener("changeRemoveBackground", (string action) =>
            {
                Settings.RemoveBackground = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Background);
            });
        }

        void HookupNoiseEvents()
        {
            Browser.AddMessageEventListener("changeBlurPasses", (string action) =>
            {
                Settings.BlurPasses = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Noise);
            });
            Browser.AddMessageEventListener("changeBlur", (string action) =>
            {
                Settings.Blur = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Noise);
            });
        }

        void HookupColourEvents()
        {
            Browser.AddMessageEventListener("changeHue", (string action) =>
            {
                Settings.Hue = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeSaturation", (string action) =>
            {
                Settings.Saturation = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeBrightness", (string action) =>
            {
                Settings.Brightness = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeContrast", (string action) =>
            {
                Settings.Contrast = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeGamma", (string action) =>
            {
                Settings.Gamma = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
        }

        void HookupHighlightEvents()
        {
            Browser.AddMessageEventListener("changeHighlight", (string action) =>
            {
                Settings.Highlight = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeHighlightThreshold", (string action) =>
            {
                Settings.HighlightThreshold = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeHighlightIntensity", (string action) =>
            {
                // HighlightIntensity is a float, but the payload is read with int.Parse, so a
                // fractional value such as "50.5" throws.
                Settings.HighlightIntensity = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeHighlightColour", (string action) =>
            {
                string[] colour = action.Split(',');
                // The three comma-separated parts are passed to RGB in reverse order; a payload
                // with fewer than three parts throws IndexOutOfRangeException before the colour is
                // changed.
                Settings.HighlightColour = new RGB(int.Parse(colour[2]), int.Parse(colour[1]), int.Parse(colour[0]));
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
        }

        /// <summary>
        /// Handlers for the settings file buttons; save does not trigger processing, while clear
        /// and load both run the full operation list afterwards.
        /// </summary>
        void HookupSettingsEvents()
        {
            Browser.AddMessageEventListener("clearSettings", (string action) =>
            {
                ClearSettings();
                ApplyOperations();
            });
            Browser.AddMessageEventListener("saveSettings", (string action) =>
            {
                SaveSettings();
            });
            Browser.AddMessageEventListener("loadSettings", (string action) =>
            {
                LoadSettings();
                // Runs even when the dialog was cancelled or the file failed to load, so the image
                // is processed again with whatever Settings now hold.
                ApplyOperations();
            });
        }

        void HookupPaletteEvents()
        {
            // Handlers for the colour count, dithering and palette file buttons. These slider
            // changes pass SettingsIndex.Noise as the index.
            Browser.AddMessageEventListener("changeColours", (string action) =>
            {
                Settings.NumberOfColours = int.Parse(action);
                // Empties the palette whenever the colour count changes, so a loaded palette is
                // dropped, though LoadedPalette itself is not reset here.
                Settings.palette.Clear();
                ApplyOperations((int)OperationLists.SettingsIndex.Noise);
            });
            Browser.AddMessageEventListener("changeDitherStrength", (string action) =>
            {
                Settings.DitherStrength = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Noise);
            });
            Browser.AddMessageEventListener("savePalette", (string action) =>
            {
                SavePalette();
            });
            Browser.AddMessageEventListener("loadPalette", (string action) =>
            {
                // No ApplyOperations here because LoadPalette runs it itself after a successful
                // load.
                LoadPalette();
            });
            Browser.AddMessageEventListener("clearPalette", (string action) =>
            {
                ClearPalette();
                ApplyOperations((int)OperationLists.SettingsIndex.Noise);
            });
        }

        /// <summary>
        /// Handlers for resizing and pixel sizes; all of them pass SettingsIndex.Size as the index.
        /// </summary>
        void HookupResizeEvents()
        {
            Browser.AddMessageEventListener("changeResize", (string action) =>
            {
                Settings.ResizeImage = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Size);
            });
            Browser.AddMessageEventListener("changeMaintainAspectRatio", (string action) =>
            {
                Settings.MaintainAspectRatio = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Size);
            });
            Browser.AddMessageEventListener("changeResizeWidth", (string action) =>
            {
                Settings.ResizeWidth = int.Parse(action);

                if (Settings.MaintainAspectRatio)
                {
                    // With aspect ratio kept, the other dimension is recomputed by Helper from the
                    // new width and written straight into the page's height field, so the two stay
                    // paired before the run starts.
                    Settings.ResizeHeight = Helper.GetResizeHeightFromWidth();
                    EvaluateScript("document.getElementById('rangeHeight').value = " + Settings.ResizeHeight + ";");
                }

                ApplyOperations((int)OperationLists.SettingsIndex.Size);
            });
            Browser.AddMessageEventListener("changeResizeHeight", (string action) =>
            {
                Settings.ResizeHeight = int.Parse(action);

                if (Settings.MaintainAspectRatio)
                {
                    Settings.ResizeWidth = Helper.GetResizeWidthFromHeight();
                    EvaluateScript("document.getElementById('rangeWidth').value = " + Settings.ResizeWidth + ";");
                }

                ApplyOperations((int)OperationLists.SettingsIndex.Size);
            });
            Browser.AddMessageEventListener("changePixelationH", (string action) =>
            {
                Settings.PixelSizeH = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Size);
            });
            Browser.AddMessageEventListener("changePixelationV", (string action) =>
            {
                Settings.PixelSizeV = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Size);
            });
        }

        /// <summary>
        /// Outline handlers use SettingsIndex.Colours as the index, the same as the colour and
        /// highlight handlers.
        /// </summary>
        void HookupOutlineEvents()
        {
            Browser.AddMessageEventListener("changeOutline", (string action) =>
            {
                Settings.OutlineImage = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeOutlineEdges", (string action) =>
            {
                Settings.OutlineOnDiagonals = action == "true";
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeInThreshold", (string action) =>
            {
                Settings.OutlineInAlphaThreshold = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeOutThreshold", (string action) =>
            {
                Settings.OutlineOutAlphaThreshold = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeOutlineColour", (string action) =>
            {
                string[] colour = action.Split(',');
                // As with the highlight colour, the parts are passed to RGB in reverse order and
                // fewer than three parts throws.
                Settings.OutlineColour = new RGB(int.Parse(colour[2]), int.Parse(colour[1]), int.Parse(colour[0]));
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
            Browser.AddMessageEventListener("changeOutlineThickness", (string action) =>
            {
                Settings.OutlineWidth = int.Parse(action);
                ApplyOperations((int)OperationLists.SettingsIndex.Colours);
            });
        }

        #endregion

        #region Menu

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Save the current image state
            try
            {
                // Save stays disabled until an image is opened, so Filename is set by the time
                // this runs. The image is written beside it first, so a failed save leaves the
                // opened file as it was.
                pictureBoxWithInterpolationModeTransformed.Image.Save(Filename + ".saving", FormatOf(Filename));

                // File.Move throws when the destination exists, so the opened file is deleted
                // first and the finished .saving copy then takes its name.
                if (File.Exists(Filename))
                    File.Delete(Filename);

                File.Move(Filename + ".saving", Filename);

                // Only reached when the save and the move both succeed, so a failed save keeps the
                // unsaved changes flag.
                Helper.HasMadeChanges = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not save image - " + ex.Message, TITLE);
            }
        }

        /// <summary>
        /// Writes the transformed image to a chosen path in the format its extension implies.
        /// Filename is not updated, so a later Save still writes to the opened file.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Save the current image state to a filename
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.Filter = "PNG files|*.png|BMP files|*.bmp|JPEG files|*.jpg";

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // FormatOf goes by the typed name, so choosing the PNG filter but typing
                    // "out.bmp" writes a BMP.
                    pictureBoxWithInterpolationModeTransformed.Image.Save(sfd.FileName, FormatOf(sfd.FileName));

                    Helper.HasMadeChanges = false;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not save image - " + ex.Message, TITLE);
                }
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm af = new AboutForm();
            af.ShowDialog();
        }

        private void livePreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only stores the menu's check state in Settings; nothing in this form reads it.
            Settings.LivePreview = livePreviewToolStripMenuItem.Checked;
        }

        private void originalImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Row 1 keeps its 50 percent, so with row 0 at 0 the whole height goes to the
            // transformed image.
            tablePanelImages.RowStyles[0].Height = originalImageToolStripMenuItem.Checked ? 50: 0;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Helper.HasMadeChanges)
            {
                DialogResult dr = MessageBox.Show("You have unsaved changes. Are you sure you want to exit?", TITLE, MessageBoxButtons.YesNo);

                if (dr == DialogResult.No)
                {
                    return;
                }
            }

            // The unsaved changes prompt is only shown on this menu path, before Close is called.
            this.Close();
        }

        /// <summary>
        /// Converts several files in place with the current Settings. Each file is run through
        /// Helper.DoOperations synchronously, and the original is renamed to a .bak beside it
        /// before the result is saved under the original name.
        /// </summary>
        private void batchConvertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Batches a group of files to the currently set settings
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "PNG files|*.png|BMP files|*.bmp|JPEG files|*.jpg";
            ofd.Multiselect = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                foreach (string f in ofd.FileNames)
                {
                    try
                    {
                        Bitmap img;

                        using (Bitmap bmp = new Bitmap(f))
                        {
                            // Copying inside the using block releases GDI+'s lock on the source
                            // file, which the File.Move below needs.
                            img = new Bitmap(bmp);
                        }

                        // The result is read afterwards from Helper.BackgroundImage, not from img,
                        // so img can be disposed before saving.
                        Helper.DoOperations(img);

                        // File.Move fails when the target exists, so a .bak left by an earlier
                        // conversion is deleted first and replaced.
                        if (File.Exists(f + ".bak"))
                            File.Delete(f + ".bak");

                        if (img != null)
                            img.Dispose();

                        // Any exception skips just that file and says so. A failure before the move
                        // leaves the source untouched. A failure in Save after the move leaves
                        // only the .bak copy.
                        File.Move(f, f + ".bak");
                        // The format comes from the file's own extension, so each file keeps its
                        // original format.
                        Helper.BackgroundImage.Save(f, FormatOf(f));
                    }
                    catch (Exception ex)
                    {
                        // One message box is shown per failing file, and the loop then moves on to
                        // the next file.
                        MessageBox.Show("Could not convert " + f + " - " + ex.Message, TITLE);
                    }
                }
            }
        }

        #endregion
    }
}
