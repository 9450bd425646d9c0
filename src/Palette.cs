using System.Collections.Generic;
using System.IO;

namespace Pixelizer
{
    /// <summary>
    /// A list of colours, read and written as JASC-PAL text: "JASC-PAL", "0100", the colour count,
    /// then one "R G B" line a colour.
    /// </summary>
    public class Palette
    {
        public List<RGB> Colours = new List<RGB>();
        /// <summary>
        /// True when the colours came from a palette file rather than from the image.
        /// </summary>
        public bool WasLoaded = false;

        public void Clear()
        {
            Colours.Clear();
            WasLoaded = false;
        }

        public void Load(string path)
        {
            string[] lines = File.ReadAllLines(path);

            if (lines.Length < 3 || lines[0].Trim() != "JASC-PAL")
                throw new InvalidDataException("the file is not a JASC palette");

            int count = int.Parse(lines[2]);
            Colours.Clear();
            for (int i = 0; i < count; i++)
            {
                Colours.Add(new RGB(lines[3 + i]));
            }

            WasLoaded = true;
        }

        public void Save(string path)
        {
            List<string> lines = new List<string> { "JASC-PAL", "0100", Colours.Count.ToString() };
            foreach (RGB colour in Colours)
            {
                lines.Add(colour.ToString());
            }

            File.WriteAllLines(path, lines);
        }
    }
}
