// Stand-in for the device's Microsoft.WindowsCE.Forms library, which only exists on Windows
// Mobile: the notification bubble, the system settings and the on-screen keyboard.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation { Angle0, Angle90 }

    public enum WinCEPlatform { PocketPC, Smartphone }

    public static class SystemSettings
    {
        /// <summary>Angle0 while the primary screen is taller than wide.</summary>
        public static ScreenOrientation ScreenOrientation
        {
            get
            {
                System.Drawing.Rectangle bounds = Screen.PrimaryScreen.Bounds;
                return bounds.Height > bounds.Width ? ScreenOrientation.Angle0 : ScreenOrientation.Angle90;
            }
        }

        /// <summary>Smartphone when the environment variable WINCE_PLATFORM says so.</summary>
        public static WinCEPlatform Platform
        {
            get
            {
                return Environment.GetEnvironmentVariable("WINCE_PLATFORM") == "Smartphone"
                    ? WinCEPlatform.Smartphone : WinCEPlatform.PocketPC;
            }
        }
    }

    public class ResponseSubmittedEventArgs : EventArgs
    {
    }

    public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);

    /// <summary>
    /// The notification bubble: while visible, it writes its caption and text to standard output
    /// each time it turns visible or its text changes. Nothing raises ResponseSubmitted here.
    /// </summary>
    public class Notification
    {
        private string text;
        private bool visible;

        public event ResponseSubmittedEventHandler ResponseSubmitted;

        public string Caption { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; Show(); }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                bool turnsVisible = value && !visible;
                visible = value;
                if (turnsVisible) Show();
            }
        }

        private void Show()
        {
            if (visible) Console.WriteLine("Notification: " + Caption + ": " + text);
        }
    }

    /// <summary>The on-screen keyboard: a plain holder.</summary>
    public class InputPanel
    {
        public bool Enabled { get; set; }
    }
}
