using System;

namespace Pixelizer
{
    /// <summary>
    /// A colour without alpha. Its text form is "R G B" in decimal, as a line of a JASC palette,
    /// so palette files and .pxl settings files share it.
    /// </summary>
    public class RGB
    {
        public static readonly RGB White = new RGB(255, 255, 255);

        public int R;
        public int G;
        public int B;

        public RGB(int r, int g, int b)
        {
            R = r;
            G = g;
            B = b;
        }

        public RGB(RGB other) : this(other.R, other.G, other.B)
        {
        }

        /// <summary>
        /// Reads the "R G B" form written by ToString.
        /// </summary>
        public RGB(string text)
        {
            string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            R = int.Parse(parts[0]);
            G = int.Parse(parts[1]);
            B = int.Parse(parts[2]);
        }

        public override string ToString()
        {
            return R + " " + G + " " + B;
        }
    }
}
