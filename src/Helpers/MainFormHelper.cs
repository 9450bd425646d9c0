using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Gecko;

namespace Pixelizer.Helpers
{
    /// <summary>
    /// Runs the operation groups over the opened image on a background worker, and shows the
    /// result in the After picture box.
    /// </summary>
    public class MainFormHelper
    {
        #region Variables

        /// <summary>
        /// True while a worker run is under way.
        /// </summary>
        public static bool Busy = false;
        /// <summary>
        /// A run stops early when it finds this set between operations. A new run clears it.
        /// </summary>
        public static bool CancelOperations = false;

        public Bitmap Original = null;
        public Bitmap WorkerBitmap = null;
        /// <summary>
        /// The OperationLists.SettingsIndex group that the next run starts at, or -1 for all.
        /// </summary>
        public int WorkerOperationIndex = -1;
        public BackgroundWorker Worker = new BackgroundWorker();
        /// <summary>
        /// The result of the last run, or of the last DoOperations call.
        /// </summary>
        public Bitmap BackgroundImage = null;
        public bool HasMadeChanges = false;

        Settings Settings;
        GeckoWebBrowser Browser;
        PictureBoxWithInterpolationMode PictureBox;

        /// <summary>
        /// The image after each group of the worker's last run, indexed by SettingsIndex.
        /// </summary>
        Bitmap[] Kept = new Bitmap[OperationLists.Operations.Length];

        #endregion

        /// <summary>
        /// The third argument is not used; FormMain passes null.
        /// </summary>
        public MainFormHelper(Settings settings, GeckoWebBrowser browser, Control unused, PictureBoxWithInterpolationMode pictureBox)
        {
            Settings = settings;
            Browser = browser;
            PictureBox = pictureBox;

            Worker.WorkerReportsProgress = true;
            Worker.DoWork += Worker_DoWork;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs every group on a copy of image and leaves the result in BackgroundImage. What the
        /// worker kept for the open image is left alone.
        /// </summary>
        public void DoOperations(Bitmap image)
        {
            BackgroundImage = RunGroups((Bitmap)image.Clone(), 0, SupportsBackground(Original), false);
        }

        public int GetResizeHeightFromWidth()
        {
            return Math.Max(1, (int)Math.Round(Settings.ResizeWidth * (double)Original.Height / Original.Width));
        }

        public int GetResizeWidthFromHeight()
        {
            return Math.Max(1, (int)Math.Round(Settings.ResizeHeight * (double)Original.Width / Original.Height));
        }

        #region Worker

        /// <summary>
        /// Background removal is for images without an alpha of their own, as FormMain decides
        /// when it enables the page's checkbox.
        /// </summary>
        static bool SupportsBackground(Bitmap image)
        {
            return image != null && image.PixelFormat != PixelFormat.Format32bppArgb;
        }

        /// <summary>
        /// Runs the groups from first on over image, which it changes or disposes. For the worker,
        /// it keeps a copy of the image after each group and, with Live Preview on, shows it.
        /// Returns null when CancelOperations stops it.
        /// </summary>
        Bitmap RunGroups(Bitmap image, int first, bool backgroundSupport, bool worker)
        {
            for (int group = first; group < OperationLists.Operations.Length; group++)
            {
                // An image with its own alpha keeps it
                if (group != (int)OperationLists.SettingsIndex.Background || backgroundSupport)
                {
                    foreach (Func<Bitmap, Settings, Bitmap> operation in OperationLists.Operations[group])
                    {
                        if (CancelOperations)
                        {
                            image.Dispose();
                            return null;
                        }

                        Bitmap result = operation(image, Settings);
                        if (result != image)
                            image.Dispose();
                        image = result;
                    }
                }

                if (worker)
                {
                    Kept[group] = (Bitmap)image.Clone();

                    if (Settings.LivePreview)
                        Worker.ReportProgress(group, image.Clone());
                }
            }

            return image;
        }

        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Busy = true;
            CancelOperations = false;

            try
            {
                // A named group starts from what the group before it left, when that is kept
                int first = WorkerOperationIndex;
                Bitmap start = WorkerBitmap;
                if (first > 0 && Kept[first - 1] != null)
                    start = Kept[first - 1];
                else
                    first = 0;

                // What this run recomputes is stale until it is kept again
                for (int group = first; group < Kept.Length; group++)
                {
                    if (Kept[group] != null)
                        Kept[group].Dispose();
                    Kept[group] = null;
                }

                e.Result = RunGroups((Bitmap)start.Clone(), first, SupportsBackground(WorkerBitmap), true);
            }
            finally
            {
                Busy = false;
            }
        }

        void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            PictureBox.Image = (Bitmap)e.UserState;
        }

        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && e.Result != null)
                BackgroundImage = (Bitmap)e.Result;

            PictureBox.Image = BackgroundImage;
            Browser.Enabled = true;

            // Opening an image runs every group (-1), which is not a change to save
            if (WorkerOperationIndex != -1)
                HasMadeChanges = true;
        }

        #endregion
    }
}
