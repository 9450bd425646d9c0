using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Gecko;
using Pixelizer.Helpers;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pixelizer.Tests
{
    /// <summary>
    /// Drives a FormMain as a person does: menu clicks, the page's messages through the Gecko
    /// stand-in, and answers to the dialogs that they open.
    /// </summary>
    class Ui : IDisposable
    {
        public readonly FormMain Form = new FormMain();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pixelizer-tests-" + Guid.NewGuid());
        /// <summary>
        /// Each dialog answered, in order: its caption, then its buttons.
        /// </summary>
        public readonly List<string> Dialogs = new List<string>();

        // Each answer is a file name (or null) and the button to press
        readonly Queue<string[]> Answers = new Queue<string[]>();
        readonly Timer Answerer = new Timer();

        public Ui()
        {
            Directory.CreateDirectory(Folder);
            Answerer.Interval = 50;
            Answerer.Tick += (sender, e) => Answer();
            Answerer.Start();
            Form.Show();
            Pump(() => Log.Contains("fadeIn"));
        }

        public GeckoWebBrowser Browser { get { return Field<GeckoWebBrowser>("Browser"); } }
        public MainFormHelper Helper { get { return Field<MainFormHelper>("Helper"); } }
        public Settings Settings { get { return Field<Settings>("Settings"); } }
        public Bitmap After { get { return (Bitmap)Field<PictureBox>("pictureBoxWithInterpolationModeTransformed").Image; } }
        public string Log { get { return Browser.Controls.OfType<TextBox>().First(t => t.ReadOnly).Text; } }

        public T Field<T>(string name)
        {
            return (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>
        /// A copy of image saved in the test's folder under name.
        /// </summary>
        public string Save(Bitmap image, string name)
        {
            string path = Path.Combine(Folder, name);
            image.Save(path, name.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }

        /// <summary>
        /// Clicks the menu item, answering the dialogs it opens in order: a file name for a file
        /// dialog (null for none), then the button to press.
        /// </summary>
        public void Click(string menuItem, params string[] answers)
        {
            Expect(answers);
            Field<ToolStripMenuItem>(menuItem).PerformClick();
            Idle();
        }

        /// <summary>
        /// Sends the page's message, answering the dialogs it opens as Click does.
        /// </summary>
        public void Send(string name, string value = "", params string[] answers)
        {
            Expect(answers);
            Browser.SendMessage(name, value);
            Idle();
        }

        /// <summary>
        /// Opens the image, saying Yes to the unsaved-changes question when it comes.
        /// </summary>
        public void Open(string path, params string[] answers)
        {
            string[] unsaved = Helper.HasMadeChanges ? new[] { null, "Yes" } : new string[0];
            Click("openToolStripMenuItem", unsaved.Concat(new[] { path, "Open" }).Concat(answers).ToArray());
        }

        void Expect(string[] answers)
        {
            for (int i = 0; i < answers.Length; i += 2)
                Answers.Enqueue(new[] { answers[i], answers[i + 1] });
        }

        /// <summary>
        /// Waits for every expected dialog to be answered and the run under way to end.
        /// </summary>
        void Idle()
        {
            Pump(() => Answers.Count == 0 && !Helper.Worker.IsBusy && Browser.Enabled);
        }

        void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("still waiting; dialogs so far: " + string.Join(" | ", Dialogs));
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            Application.DoEvents();
        }

        void Answer()
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is FormMain) && f.Visible);
            if (dialog == null)
                return;

            List<Control> controls = All(dialog).ToList();
            Button[] buttons = controls.OfType<Button>().Where(b => b.Visible).ToArray();
            Dialogs.Add(dialog.Text + ": " + string.Join(" ", buttons.Select(b => b.Text.Replace("&", ""))));

            // An unexpected dialog, or one that is not the file dialog expected, is closed
            string[] answer = Answers.Count > 0 ? Answers.Dequeue() : new[] { null, "Cancel" };
            ComboBox fileName = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            Button button = buttons.FirstOrDefault(b => b.Text.Replace("&", "") == answer[1]);
            if (answer[0] != null && fileName != null)
                fileName.Text = answer[0];
            if (button == null || (answer[0] != null && fileName == null))
                dialog.Close();
            else
                button.PerformClick();
        }

        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c))
                    yield return child;
            }
        }

        public void Dispose()
        {
            Answerer.Dispose();
            Form.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
