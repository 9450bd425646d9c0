// Stand-in for the GeckoFX browser, which cannot be had here. It holds only the members that
// Pixelizer calls. It runs no script and renders no page: it checks that the page is there, logs
// every script it is given, and has a box where a person types the messages the page would send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Gecko
{
    /// <summary>
    /// Stand-in for the engine's start and end. There is no engine, so both do nothing.
    /// </summary>
    public static class Xpcom
    {
        public static void Initialize(string profile)
        {
        }

        public static void Shutdown()
        {
        }
    }

    /// <summary>
    /// Stand-in for the page's script result. Scripts are not run, so it holds nothing.
    /// </summary>
    public struct JsVal
    {
    }

    /// <summary>
    /// Stand-in for the page's window: it leads back to the control that logs its scripts.
    /// </summary>
    public class GeckoWindow
    {
        internal readonly GeckoWebBrowser Browser;

        internal GeckoWindow(GeckoWebBrowser browser)
        {
            Browser = browser;
        }

        public object DomWindow
        {
            get { return this; }
        }
    }

    /// <summary>
    /// Stand-in for a script context on a window. Each script evaluated is written to the log.
    /// </summary>
    public class AutoJSContext : IDisposable
    {
        GeckoWindow Window;

        public AutoJSContext(GeckoWindow window)
        {
            Window = window;
        }

        public JsVal EvaluateScript(string script, object thisObject)
        {
            Window.Browser.WriteLog(script);
            return new JsVal();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Stand-in for the browser control: a read-only log above a one-line message box. Typing
    /// "name value" (or "name" alone) and pressing Enter hands value to the listener registered
    /// under name, as the page's message event would.
    /// </summary>
    public class GeckoWebBrowser : Control
    {
        Dictionary<string, Action<string>> Listeners = new Dictionary<string, Action<string>>();
        TextBox LogBox = new TextBox();
        TextBox MessageLine = new TextBox();

        public GeckoWindow Window { get; private set; }

        public event EventHandler DOMContentLoaded;

        public GeckoWebBrowser()
        {
            Window = new GeckoWindow(this);

            LogBox.Multiline = true;
            LogBox.ReadOnly = true;
            LogBox.ScrollBars = ScrollBars.Vertical;
            LogBox.Dock = DockStyle.Fill;

            MessageLine.Dock = DockStyle.Bottom;
            MessageLine.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.Enter)
                    return;

                string[] message = MessageLine.Text.Trim().Split(new[] { ' ' }, 2);
                MessageLine.Clear();
                e.SuppressKeyPress = true;
                SendMessage(message[0], message.Length > 1 ? message[1] : "");
            };

            Controls.Add(LogBox);
            Controls.Add(MessageLine);
        }

        /// <summary>
        /// Loads the page file at path (backslashes as separators). When it is there,
        /// DOMContentLoaded is raised later on the UI thread; when it is not, the log says so.
        /// </summary>
        public void Navigate(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);

            if (!File.Exists(path))
            {
                WriteLog("The page could not be loaded: " + path);
                return;
            }

            WriteLog("Loaded " + path + " (" + File.ReadAllText(path).Length + " characters)");

            Timer loaded = new Timer();
            loaded.Interval = 1;
            loaded.Tick += (sender, e) =>
            {
                loaded.Dispose();
                if (DOMContentLoaded != null)
                    DOMContentLoaded(this, EventArgs.Empty);
            };
            loaded.Start();
        }

        public void AddMessageEventListener(string name, Action<string> listener)
        {
            Listeners[name] = listener;
        }

        /// <summary>
        /// Hands value to the listener registered under name, as the page's message would.
        /// </summary>
        public void SendMessage(string name, string value)
        {
            WriteLog("> " + name + " " + value);

            if (Listeners.ContainsKey(name))
                Listeners[name](value);
            else
                WriteLog(name + " is not listened for");
        }

        internal void WriteLog(string line)
        {
            LogBox.AppendText(line + Environment.NewLine);
        }
    }
}
