namespace Pixelizer
{
    /// <summary>
    /// Every value the settings page controls. Each starts at the value FormMain.ClearSettings
    /// gives it.
    /// </summary>
    public class Settings
    {
        #region Colours

        public bool Highlight = false;
        public RGB HighlightColour = new RGB(RGB.White);
        public float HighlightIntensity = 50f;
        public int HighlightThreshold = 250;

        public int Hue = 50;
        public int Saturation = 50;
        public int Brightness = 50;
        public int Contrast = 50;
        public int Gamma = 50;

        #endregion

        #region Noise

        public bool Blur = false;
        public int BlurPasses = 1;

        public Palette palette = new Palette();
        public int NumberOfColours = 20;
        public int DitherStrength = 25;

        /// <summary>
        /// The same value as palette.WasLoaded.
        /// </summary>
        public bool LoadedPalette
        {
            get { return palette.WasLoaded; }
            set { palette.WasLoaded = value; }
        }

        #endregion

        #region Background

        public bool RemoveBackground = true;
        public bool RemoveGlobal = false;
        /// <summary>
        /// A fraction of the largest RGB distance.
        /// </summary>
        public float RemoveThreshold = 0.08f;

        #endregion

        #region Size

        public int PixelSizeH = 4;
        public int PixelSizeV = 4;

        public bool MaintainAspectRatio = true;
        public bool ResizeImage = false;
        public int ResizeWidth = 64;
        public int ResizeHeight = 64;

        #endregion

        #region Outline

        public bool OutlineImage = false;
        public RGB OutlineColour = new RGB(RGB.White);
        public int OutlineInAlphaThreshold = 128;
        public int OutlineOutAlphaThreshold = 0;
        public bool OutlineOnDiagonals = false;
        public int OutlineWidth = 1;

        #endregion

        /// <summary>
        /// Shows the image after each group of a run, as View > Live Preview says.
        /// </summary>
        public bool LivePreview = true;
    }
}
