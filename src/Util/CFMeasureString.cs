using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavoRix.Util
{
    class CFMeasureString
    {
        /// <summary>
        /// The size text takes in the default control font, wrapped to rect's width unless noWrap
        /// is set.
        /// </summary>
        public static Size MeasureString(Graphics g, string text, Rectangle rect, bool noWrap)
        {
            SizeF size;
            if (noWrap)
                size = g.MeasureString(text, Control.DefaultFont);
            else
                size = g.MeasureString(text, Control.DefaultFont, rect.Width);
            return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
        }
    }
}
