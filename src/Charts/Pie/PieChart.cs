using System;
using System.Collections.Generic;
using System.Drawing;

namespace Charts.Pie
{
    /// <summary>
    /// Builds pie slices as polygons: the centre followed by the slice's run of points on the
    /// circle's outline, starting at the top and going clockwise.
    /// </summary>
    public class PieChart
    {
        private int iOutlinePoints_;
        private Colors colors_ = new Colors();

        /// <summary>
        /// iOutlinePoints is the number of points on the whole circle's outline.
        /// </summary>
        public PieChart(int iOutlinePoints)
        {
            iOutlinePoints_ = iOutlinePoints;
        }

        /// <summary>
        /// One slice per value, in the order of the values. Each slice runs from the outline point
        /// where the previous one ended to the point where its share of the total ends, both
        /// included, so neighbouring slices share an edge.
        /// </summary>
        public List<PieSlice> MakePie(int iRadius, Point center, List<double> values)
        {
            double total = 0;
            foreach (double value in values)
            {
                total += value;
            }
            List<Color> colors = colors_.ListOfColors(values.Count);
            List<PieSlice> slices = new List<PieSlice>(values.Count);

            double sum = 0;
            int iStart = 0;
            for (int i = 0; i < values.Count; i++)
            {
                sum += values[i];
                int iEnd = (int)Math.Round(sum / total * iOutlinePoints_);

                List<Point> points = new List<Point>();
                points.Add(center);
                for (int p = iStart; p <= iEnd; p++)
                {
                    double angle = 2 * Math.PI * p / iOutlinePoints_ - Math.PI / 2;
                    points.Add(new Point(center.X + (int)Math.Round(iRadius * Math.Cos(angle)),
                                         center.Y + (int)Math.Round(iRadius * Math.Sin(angle))));
                }

                PieSlice slice = new PieSlice();
                slice.SlicePercent = values[i] / total * 100;
                slice.PieSliceColor = colors[i];
                slice.SlicePoints = points.ToArray();
                slices.Add(slice);
                iStart = iEnd;
            }
            return slices;
        }

        public void RenderPie(Graphics gr, List<PieSlice> slices)
        {
            foreach (PieSlice slice in slices)
            {
                gr.FillPolygon(new SolidBrush(slice.PieSliceColor), slice.SlicePoints);
            }
        }
    }
}
