/*
 * Shows a fixed-size dialog with the product name, version and description, closed by OK.
 */
using System;
using System.Windows.Forms;

namespace Pixelizer
{
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();

            // Overwrites the designer's plain name, so it must follow InitializeComponent, which
            // creates the label.
            labelName.Text = Application.ProductName + " " + Application.ProductVersion;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
