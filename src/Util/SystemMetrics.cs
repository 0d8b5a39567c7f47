/*
 * Gives the system's vertical scroll bar width in pixels.
 */
using System.Windows.Forms;

namespace QuavoRix.Util
{
    class SystemMetrics
    {
        public static int GetVerticalScrollBarWidth()
        {
            return SystemInformation.VerticalScrollBarWidth;
        }
    }
}
