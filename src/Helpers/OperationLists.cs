using System;
using System.Drawing;

namespace Pixelizer.Helpers
{
    /// <summary>
    /// The groups of image operations. A settings change restarts processing at its group.
    /// </summary>
    public static class OperationLists
    {
        /// <summary>
        /// The groups, in the order they run.
        /// </summary>
        public enum SettingsIndex
        {
            Size,
            Background,
            Noise,
            Colours
        }

        /// <summary>
        /// Each group's operations in the order they run, indexed by SettingsIndex. An operation
        /// returns the image it was given, changed, or a new one.
        /// </summary>
        public static readonly Func<Bitmap, Settings, Bitmap>[][] Operations =
        {
            new Func<Bitmap, Settings, Bitmap>[] { ImageOperations.Resize, ImageOperations.Pixelate },
            new Func<Bitmap, Settings, Bitmap>[] { ImageOperations.RemoveBackground },
            new Func<Bitmap, Settings, Bitmap>[] { ImageOperations.Blur, ImageOperations.MapToPalette },
            new Func<Bitmap, Settings, Bitmap>[]
            {
                ImageOperations.Hue, ImageOperations.Saturation, ImageOperations.Brightness, ImageOperations.Contrast,
                ImageOperations.Gamma, ImageOperations.Highlight, ImageOperations.Outline
            }
        };
    }
}
