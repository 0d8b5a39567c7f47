using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Charts.Pie;
using QuavoRix;

namespace QuavoRix.Chart
{
    /// <summary>
    /// Renders ChartInfoItems as a bar, line or pie chart into a bitmap. Size and bar geometry are
    /// static, so every instance shares them and the last render wins.
    /// </summary>
    public class ChartGraphics
    {
        /// <summary>
        /// Set by each constructor and by the static Width and Height, so a later instance changes
        /// the size an earlier one's GetImage uses.
        /// </summary>
        private static int width_;
        private static int height_;
        private ChartInfoItems chartInfoItems_;
        public List<double> YValues = new List<double>();
        /// <summary>
        /// Refilled on every Render with one entry per item, in item order. They are cleared first,
        /// so they only describe the most recent chart.
        /// </summary>
        private static List<int> BarYValues = new List<int>();
        private static List<int> BarXValues = new List<int>();
        private static List<int> BarHeights = new List<int>();
        /// <summary>
        /// Replaced with the slices of the latest pie render.
        /// </summary>
        public static List<PieSlice> PieSlices = new List<PieSlice>(); 
        static int iBarwidth;
        public Point Center;
        public int iRadius;
        public enum ChartTypes { Bar, Pie, Line};
        public struct Default
        {
            public static int Width = 100;
            public static int Height = 100;
        }

        /// <summary>
        /// The value of one grid step: labels advance by it, and the axis spans it times the total
        /// number of lines.
        /// </summary>
        float scaleStep_;
        int numberOfHLinesP_;
        int numberOfHLinesN_;

        /// <summary>
        /// numberOfHLinesP and numberOfHLinesN count grid steps above and below zero. At least one
        /// must be nonzero and the item list nonempty, or Render divides by zero.
        /// </summary>
        public ChartGraphics(ChartInfoItems chartInfoItems, int width, int height, int numberOfHLinesP, int numberOfHLinesN, float scaleStep)
        {
            width_ = width;
            height_ = height;
            chartInfoItems_ = chartInfoItems;
            for (int i = 0; i < chartInfoItems_.Count; i++)
            {
                YValues.Add(chartInfoItems_.GetChartInfoItem(i).YValue);
            }
            scaleStep_ = scaleStep;
            numberOfHLinesP_ = numberOfHLinesP;
            numberOfHLinesN_ = numberOfHLinesN;
        }

        static public List<int> BarHeight
        {
            get
            {
                return BarHeights;
            }
        }

        static public int BarWidth
        {
            get
            {
                return iBarwidth;
            }
        }

        static public List<int> BarX
        {
            get
            {
                return BarXValues;
            }
        }

        static public List<int> BarY
        {
            get
            {
                return BarYValues;
            }
        }

        static public int Width
        {
            get
            {
                return width_;
            }
            set
            {
                width_ = value;
            }
        }

        static public int Height
        {
            get
            {
                return height_;
            }
            set
            {
                height_ = value;
            }
        }

        // Return the width of the y-axis text for 0.
        private int CalcYAxisTextWidth(Graphics gr, Font font)
        {
            int textWidth;

            // The width of "0.0" plus 2 px is the left margin where the frame starts.
            textWidth = (int)gr.MeasureString("0.0", font).Width;
            textWidth += 2;
            return textWidth;
        }

        /*This function renders the barchart onto gr, inside rect.
         The centre of the bar chart is at the centre of rect.*/
        private void Render(ref Graphics gr, Rectangle rect, ChartTypes ChartType)
        {
            Point[] LinePoints = new Point[chartInfoItems_.Count];

            int barwidth = 0;
            //Define the font faces and brushes that are needed.
            Font fontAxisText = new Font("Arial", 8, FontStyle.Regular);
            Brush brushAxisText = new SolidBrush(Color.FromArgb(240, 240, 240));
            Brush brushGraphBackground = new SolidBrush(Color.FromArgb(0, 0, 0));
            Pen penGrid = new Pen(Color.FromArgb(90, 90, 90));

            //Get the height of the axis text
            float fLabelHeight = gr.MeasureString("Dummy", fontAxisText).Height;

            int sizeWidth = CalcYAxisTextWidth(gr, fontAxisText);

            //Calculate 4 points that shape the frame inside which the axis will
            //be drawn.
            Point p1 = new Point(sizeWidth, rect.Height * 75 / 1000);
            Point p2 = new Point(rect.Width * 960 / 1000, rect.Height * 75 / 1000);
            Point p3 = new Point(rect.Width * 960 / 1000, rect.Height * 856 / 1000);
            Point p4 = new Point(sizeWidth, rect.Height * 856 / 1000);

            // The pie radius follows the screen width, not rect: 240 px wide gives 64.
            iRadius = (int)(Screen.PrimaryScreen.Bounds.Width / 3.75);

            // Pixels above the zero line, in proportion to the positive steps. A frame 249 px high
            // with 3 positive and 1 negative step gives h = 186, so zero sits at p1.Y + 186.
            int h = (p3.Y - p2.Y) * numberOfHLinesP_ / (numberOfHLinesP_ + numberOfHLinesN_);
            //Point for labels of the bar
            Point p2_ = new Point(p2.X, p2.Y + h);
            //Shortened left axis to make room for the bottom axis
            Point p1_ = new Point(p1.X, p1.Y + h);

            // These are cleared for pies too, because the loop below still fills them.
            BarXValues.Clear();
            BarYValues.Clear();

            if (ChartType != ChartTypes.Pie)
            {
                // Draw rect

                gr.FillRectangle(brushGraphBackground, new Rectangle(p1.X,
                                                      p1.Y,
                                                      p2.X - p1.X,
                                                      p4.Y - p1.Y));
                gr.DrawRectangle(penGrid, new Rectangle(p1.X, p1.Y, p2.X - p1.X, p4.Y - p1.Y));

                // draw positive horizontal grid lines 
            }

            // Line i=0 lies on zero and the lines climb toward the top; the top edge is left to
            // the frame rectangle.
            for (int i = 0; i < numberOfHLinesP_; i++)
            {
                int iLine = p1_.Y - (p1_.Y - p2.Y) * i / numberOfHLinesP_;
                if (ChartType != ChartTypes.Pie)
                {
                    // A second line one pixel lower makes each grid line 2 px thick.
                    gr.DrawLine(penGrid, p1_.X, iLine, p2_.X, iLine);
                    gr.DrawLine(penGrid, p1_.X, iLine + 1, p2.X, iLine + 1);
                }
            }
            // draw negative horizontal grid lines
            for (int i = 0; i < numberOfHLinesN_; i++)
            {
                // Same spacing, going down from zero toward the bottom edge.
                int iLine = p1_.Y + (p4.Y - p1_.Y) * i / numberOfHLinesN_;
                if (ChartType != ChartTypes.Pie)
                {
                    gr.DrawLine(penGrid, p1_.X, iLine, p2_.X, iLine);
                    gr.DrawLine(penGrid, p1_.X, iLine + 1, p2_.X, iLine + 1);
                }
            }

            // Calculate the scale factor that will allow easier to read numbers.
            // Multiply the scale factor by the axis values to get the scaled values
            float fScaleFactor = CalcScaleFactor();

            // start with 0 in the middle

            float fCurrentValue = 0.0f;

            // if we have subdivisions on the Y, work on those
            if (numberOfHLinesP_ > 0)
            {
                // Labels run from 0 at the zero line upward, one scaleStep_ each, including
                // the top edge.
                for (int i = 0; i <= numberOfHLinesP_; i++)
                {
                    int iCurrentHeight = p1_.Y - (p1_.Y - p1.Y) * i / numberOfHLinesP_;

                    string sYAxisText;
                    // Every label is shown scaled while a scale text is drawn, that is for factors
                    // below 0.01. With a step of 5000 and 2 positive lines the factor is 0.0001, so
                    // 5000 reads "0.5", 10000 reads "1.0", and the scale text is "x10K"; with four
                    // steps of 250, 250 reads "0.3" beside "x1K".
                    if (fScaleFactor * 1000 < 10)
                        sYAxisText = stringAxisYForValue(fCurrentValue * fScaleFactor);
                    else
                        sYAxisText = fCurrentValue.ToString();

                    int textWidth = (int)gr.MeasureString(sYAxisText, fontAxisText).Width;
                    if (ChartType != ChartTypes.Pie)
                        gr.DrawString(sYAxisText, fontAxisText, brushAxisText, p1_.X - 2 - textWidth, iCurrentHeight - 8);

                    // The scale text is drawn once, after the top label, and only when there is no
                    // negative part; otherwise the negative loop draws it.
                    if (i == numberOfHLinesP_ && numberOfHLinesN_ == 0)
                    {
                        // Change scale on scaleable numbers
                        string sScale;
                        // fScaleFactor is a power of ten; multiplying by the matching power lands
                        // in [1, 10). A factor of 1 or more gives no text.
                        if (fScaleFactor * 1000 >= 1 && fScaleFactor * 1000 < 10)
                            sScale = "x1K";
                        else if (fScaleFactor * 10000 >= 1 && fScaleFactor * 10000 < 10)
                            sScale = "x10K";
                        else if (fScaleFactor * 100000 >= 1 && fScaleFactor * 100000 < 10)
                            sScale = "x100K";
                        else if (fScaleFactor * 1000000 >= 1 && fScaleFactor * 1000000 < 10)
                            sScale = "x1M";
                        else if (fScaleFactor * 10000000 >= 1 && fScaleFactor * 10000000 < 10)
                            sScale = "x10M";
                        else if (fScaleFactor * 100000000 >= 1 && fScaleFactor * 100000000 < 10)
                            sScale = "x100M";
                        else if (fScaleFactor * 1000000000 >= 1 && fScaleFactor * 1000000000 < 10)
                            sScale = "x1G";
                        else if (fScaleFactor * 10000000000 >= 1 && fScaleFactor * 10000000000 < 10)
                            sScale = "x10G";
                        else if (fScaleFactor * 100000000000 >= 1 && fScaleFactor * 100000000000 < 10)
                            sScale = "x100G";
                        else
                            sScale = "";

                        if (ChartType != ChartTypes.Pie)
                            gr.DrawString(sScale, fontAxisText, brushAxisText, p1_.X - 2 - textWidth, p1_.Y + 8);
                    }
                    fCurrentValue += scaleStep_;

                }
            }


            // Restart at zero for the labels below the line.
            fCurrentValue = 0.0f;

            // if we have subdivisions on the Y, work on those
            if (numberOfHLinesN_ > 0)
            {
                for (int i = 0; i <= numberOfHLinesN_; i++)
                {
                    // Labels descend from 0 at the zero line, one step lower each.
                    int iCurrentHeight = p1_.Y + (p4.Y - p1_.Y) * i / numberOfHLinesN_;

                    string sYAxisText;
                    if (fScaleFactor * 1000 < 10)
                        sYAxisText = stringAxisYForValue(fCurrentValue * fScaleFactor);
                    else
                        sYAxisText = fCurrentValue.ToString();

                    int textWidth = (int)gr.MeasureString(sYAxisText, fontAxisText).Width;
                    if (ChartType != ChartTypes.Pie)
                    {
                        gr.DrawString(sYAxisText, fontAxisText, brushAxisText, p1_.X - 2 - textWidth, iCurrentHeight - 8);

                        // The scale text goes just under the zero line, offset by the width of the
                        // bottom label.
                        if (i == numberOfHLinesN_)
                        {
                            // Change scale on scaleable numbers
                            string sScale;
                            if (fScaleFactor * 1000 >= 1 && fScaleFactor * 1000 < 10)
                                sScale = "x1K";
                            else if (fScaleFactor * 10000 >= 1 && fScaleFactor * 10000 < 10)
                                sScale = "x10K";
                            else if (fScaleFactor * 100000 >= 1 && fScaleFactor * 100000 < 10)
                                sScale = "x100K";
                            else if (fScaleFactor * 1000000 >= 1 && fScaleFactor * 1000000 < 10)
                                sScale = "x1M";
                            else if (fScaleFactor * 10000000 >= 1 && fScaleFactor * 10000000 < 10)
                                sScale = "x10M";
                            else if (fScaleFactor * 100000000 >= 1 && fScaleFactor * 100000000 < 10)
                                sScale = "x100M";
                            else if (fScaleFactor * 1000000000 >= 1 && fScaleFactor * 1000000000 < 10)
                                sScale = "x1G";
                            else if (fScaleFactor * 10000000000 >= 1 && fScaleFactor * 10000000000 < 10)
                                sScale = "x10G";
                            else if (fScaleFactor * 100000000000 >= 1 && fScaleFactor * 100000000000 < 10)
                                sScale = "x100G";
                            else
                                sScale = "";

                            gr.DrawString(sScale, fontAxisText, brushAxisText, p1_.X - 2 - textWidth, p1_.Y + 8);
                        }

                    }

                    fCurrentValue -= scaleStep_;

                }
            }
            //Get scale vector and offset point.
            int n = chartInfoItems_.Count;
            // Slot width per item; n must be above zero.
            int wB = (p3.X - p4.X) / n;
            // Only every si-th x label is drawn. With 20 items that is every 4th; with 7 or fewer,
            // all of them.
            int si = chartInfoItems_.Count / 5;
            if (chartInfoItems_.Count <= 7) si = 1;

            for (int i = 0; i < n; i += si)
            {
                int x = p4.X + (p3.X - p4.X) * i / n;
                // Calculate and draw the text for the x-axis
                string sValue = chartInfoItems_.GetChartInfoItem(i).XLabel;
                int textWidth = (int)gr.MeasureString(sValue, fontAxisText).Width;
                if (ChartType != ChartTypes.Pie)
                {
                    // Each label is centred in its slot, 5 px below the frame.
                    gr.DrawString(sValue, fontAxisText, brushAxisText, x + (wB - textWidth) / 2, p4.Y + 5);
                }
            }

            // Bars take 80% of a slot, capped at 40 px. A 40 px slot gives 32, and Offsetx then
            // centres the bar with 4 px on each side.
            barwidth = ((p3.X - p4.X) * 40 / n) / 50;
            if (barwidth > 40)
            {
                barwidth = 40;
            }

            int Offsetx = (((p3.X - p4.X) / n) - barwidth) / 2;

            // The value range the frame spans, all steps together
            float ScaleRange = scaleStep_ * (numberOfHLinesP_ + numberOfHLinesN_);

            // Number of pixels across per value of the Y-axis
            float PixelsForYValue = (float)(p4.Y - p1.Y) / ScaleRange;

            BarHeights.Clear();

            for (int i = 0; i < n; i++)
            {
                // This x matches the label slots, since p1_.X and p2_.X equal p4.X and p3.X.
                int x = p1_.X + (p2_.X - p1_.X) * i / n;
                float fYValue = chartInfoItems_.GetChartInfoItem(i).YValue;
                // PixelsForYValue is frame height over the full value range. 249 px over 4 steps
                // of 2500 is about 0.025 px per unit, so 5000 gives a 124 px bar. Negative values
                // give negative heights, which drawBarGradient draws below the zero line.
                int barHeight = (int)(fYValue * PixelsForYValue);
                BarYValues.Add(p1_.Y - barHeight);
                BarXValues.Add(x + Offsetx);
                BarHeights.Add(barHeight);

                Rectangle barRect = new Rectangle(x + Offsetx, p1_.Y - barHeight, barwidth, barHeight);
                iBarwidth = barwidth;
                if (ChartType == ChartTypes.Bar)
                    GraphicsUtil.drawBarGradient(gr, barRect, Color.FromArgb(47, 66, 42), Color.FromArgb(116, 155, 108));

                // Line chart points are each bar's top-left corner, not its centre.
                LinePoints[i] = new Point(x + Offsetx, p1_.Y - barHeight);
            }
            int topTextHeight = 0;
            if (ChartType == ChartTypes.Pie)
            {
                // With an axis font taller than 18 px, the pie moves up 10 px.
                if (fLabelHeight > 18)
                    topTextHeight = 10;


                PieChart myChart = new PieChart(200);
                // The pie uses screen coordinates, not rect: it is centred horizontally on the
                // screen, and its top sits at the detail picture box's top.
                Center = new Point(Screen.PrimaryScreen.Bounds.Width/2,
                        MainForm.quavoRixLogic.DetailPanel.pictureBoxP.Top + iRadius - topTextHeight);
                List<PieSlice> newSlices = myChart.MakePie(iRadius, Center, YValues);

                PieSlices = newSlices;

                myChart.RenderPie(gr, newSlices);
            }

            //Draw the line itself and the ellipses
            //for line charts
            else if (ChartType == ChartTypes.Line)
            {
                Pen penLine = new Pen(Color.FromArgb(116, 155, 108), 2);
                Brush brushPoint = new SolidBrush(Color.FromArgb(116, 155, 108));
                Brush brushPointCentre = new SolidBrush(Color.Black);
                //Draw the line itself; GDI+ here refuses a line of one point, which the device drew as nothing
                if (LinePoints.Length > 1)
                    gr.DrawLines(penLine, LinePoints);

                //Plot the individual points with ellipses, each a black centre on a green dot
                for (int i = 0; i < LinePoints.Length; i++)
                {
                    gr.FillEllipse(brushPoint, LinePoints[i].X - 4, LinePoints[i].Y - 4, 8, 8);
                    gr.FillEllipse(brushPointCentre, LinePoints[i].X - 2, LinePoints[i].Y - 3, 6, 6);
                }
                penLine.Dispose();
                brushPoint.Dispose();
                brushPointCentre.Dispose();
            }

            fontAxisText.Dispose();
            brushAxisText.Dispose();
            brushGraphBackground.Dispose();
            penGrid.Dispose();
        }

        /// <summary>
        /// Width and Height here are the static values, which another instance may have set. The
        /// image is 32 bits a pixel: Mono draws no 24-bit image on screen.
        /// </summary>
        public Image GetImage(ChartTypes ChartType)
        {
            Image img = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics gr = Graphics.FromImage(img);

            // The black background matches the frame fill, so pies get the same backdrop.
            Brush brushBackground = new SolidBrush(Color.FromArgb(0, 0, 0));
            gr.FillRectangle(brushBackground, new Rectangle(0, 0, Width, Height));
            brushBackground.Dispose();

            Rectangle rect = new Rectangle(0, 0, Width, Height);
            Render(ref gr, rect, ChartType);
            gr.Dispose();
            return img;
        }


        // Determine the scaling factor to make the axis look better in labels
        // 1, 10, 100, 1000, etc....
        public float CalcScaleFactor()
        {
            // Full span of the larger side, in value units.
            float fSpan = scaleStep_ * Math.Max(numberOfHLinesP_, numberOfHLinesN_);
            float fresult = 1;
            float fDelta = 0.0001f;

            // A zero step gives factor 0, which later yields no scale text.
            if (fSpan == 0)
                return 0;

            // Divide down until the span is at most about 10: 10000 reaches 1 after four steps,
            // giving factor 0.0001.
            if (fSpan > 10 - fDelta)
            {
                while (fSpan > 10 - fDelta)
                {
                    fresult *= 0.1f;
                    fSpan /= 10;
                }
            }
            else if (fSpan < 1 + fDelta)
            {
                // Small spans are multiplied up past about 1: 0.5 becomes 5, giving factor 10.
                while (fSpan < 1 + fDelta)
                {
                    fresult *= 10;
                    fSpan *= 10;
                }
            }
            return fresult;
        }

        //Return the string representation of the given float value.
        //Do not display '-0', instead just display '0'
        public string stringAxisYForValue(float fVal)
        {
            // One decimal place, so 0.04 shows as "0".
            string sVal = String.Format("{0:0.0}", fVal);
            if (sVal == "0.0") return "0";
            return sVal;
        }
    }
}
