using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace QuavoRix.Util
{
    /// <summary>
    /// Capabilities of the device the program runs on.
    /// </summary>
    class DevCap
    {
        /// <summary>
        /// High on a screen whose shorter side is 480 pixels or more.
        /// </summary>
        public ResLvl Res
        {
            get
            {
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                if (Math.Min(bounds.Width, bounds.Height) >= 480)
                    return ResLvl.High;
                return ResLvl.Normal;
            }
        }

        /// <summary>
        /// The device class, from the platform the system reports.
        /// </summary>
        public DevCapLvl Lvl
        {
            get
            {
                if (SystemSettings.Platform == WinCEPlatform.Smartphone)
                    return DevCapLvl.Smartphone;
                if (SystemSettings.Platform == WinCEPlatform.PocketPC)
                    return DevCapLvl.PocketPc;
                return DevCapLvl.Desktop;
            }
        }
    }
}
