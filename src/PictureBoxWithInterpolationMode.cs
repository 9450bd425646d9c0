using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms
{
    /// <summary>
    /// A picture box that draws its image with the given interpolation mode, and its label over
    /// the image's top-left corner.
    /// </summary>
    public class PictureBoxWithInterpolationMode : PictureBox
    {
        public InterpolationMode InterpolationMode { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// The label's font; the control's Font when null.
        /// </summary>
        public Font LabelFont { get; set; }

        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            paintEventArgs.Graphics.InterpolationMode = InterpolationMode;
            // Without a half-pixel offset, nearest neighbour shifts the zoomed pixels by half
            paintEventArgs.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            base.OnPaint(paintEventArgs);

            if (Image == null || Label == null)
                return;

            // The image is zoomed to fit and centred, as SizeMode Zoom draws it
            float scale = Math.Min((float)ClientSize.Width / Image.Width, (float)ClientSize.Height / Image.Height);
            PointF corner = new PointF((ClientSize.Width - Image.Width * scale) / 2, (ClientSize.Height - Image.Height * scale) / 2);

            using (Brush brush = new SolidBrush(ForeColor))
            {
                paintEventArgs.Graphics.DrawString(Label, LabelFont ?? Font, brush, corner);
            }
        }
    }
}
