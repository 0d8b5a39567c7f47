/*
 * Builds a color list for a pie chart by repeating a fixed cycle of seven colors. The method
 * refills and returns the same list field on every call, so a list returned earlier is cleared and
 * changed by the next call.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Charts.Pie
{
    public class Colors
    {

        private Color Brown = Color.FromArgb(113, 90, 84);
        private Color Red = Color.FromArgb(163, 82, 82);
        private Color Orange = Color.FromArgb(204, 145, 67);
        private Color Yellow = Color.FromArgb(203, 197, 134);
        private Color Green = Color.FromArgb(116, 155, 108);
        private Color Blue = Color.FromArgb(109, 128, 156);
        private Color Purple = Color.FromArgb(137, 109, 156);

        private List<Color> colors_ = new List<Color>();


        public List<Color> ListOfColors(int count)
        {

            colors_.Clear();

            // The loop adds colors in blocks of seven, so the count is rounded up to a multiple of
            // seven. A count of 8 gives 14 colors, and a count of 0 or less gives an empty list.
            for (int i = 0; i < count; i = i + 7 )
            {
                colors_.Add(Green);
                colors_.Add(Blue);
                colors_.Add(Red);
                colors_.Add(Yellow);
                colors_.Add(Orange);
                colors_.Add(Purple);
                colors_.Add(Brown);
            }

            return colors_;
        }
    }
}
