/*
 * Draws a four-column table of date, actual, target and variance for the feed item chosen by the
 * shared QuavoRixStaticConstants.iCurrentIndex. ChartData calls SetData, which reads that item's
 * values from KPI.feedItems into parallel lists. ChartData then lays out one rectangle per row
 * just above DetailPanel.iTop, paints shading, lines and text, and empties the lists again. The
 * static GridBottom and IsPainted are written on each successful draw and are shared by every Grid
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuavoRix.DM;
using QuavoRix.BL;
using QuavoRix.Controls;
using System.Drawing;
using QuavoRix;

namespace QuavoRix.Chart
{
    public class Grid : UserControl
    {
        /// <summary>
        /// Only the vertical-line loop reads this, so j runs 1 to 3 and draws three separators.
        /// </summary>
        private const int Columns=4;
        /// <summary>
        /// Taken from ItemValues.ListofItemLists, not from the loop count in SetData. It sets how
        /// many data-row rectangles ChartData builds.
        /// </summary>
        private int Rows;
        private int CurrentIdx;
       

        /// <summary>
        /// Set only while drawing the header row, so data rows use the value computed in the same
        /// call.
        /// </summary>
        private float columnWidth;

        private List<string> Dates = new List<string>();
        private List<string> ActualValues = new List<string>();
        private List<string> Variance = new List<string>();
        private List<string> Target = new List<string>();
        /// <summary>
        /// The header row holds Unknown at index 0, so Indicator[i] lines up with the string lists.
        /// </summary>
        private List<QuavoRix.DM.ItemValue.ValueIndicatorType> Indicator = new List<QuavoRix.DM.ItemValue.ValueIndicatorType>();
        /// <summary>
        /// Index 0 is the header rectangle and index i+1 is data row i. ChartData appends to it
        /// without clearing first and clears it at the end.
        /// </summary>
        private List<Rectangle> RowRectangles = new List<Rectangle>();
        public static bool IsPainted=false;
        

        
        /// <summary>
        /// Height of all rows together, without the DetailPanel.iTop offset. It is written by
        /// ChartData for code outside this class.
        /// </summary>
        public static int GridBottom;
        
        
        
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Grid
            // 
                        
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "Grid";
            this.ResumeLayout(false);
        
        }


        public Grid()
        {
        }
        /// <summary>
        /// Builds parallel lists whose index 0 is the header row, so index i+1 holds item value i.
        /// The lists are cleared first, so entries left by a call that failed partway are not
        /// drawn again.
        /// </summary>
        public void SetData()
        {
            Dates.Clear();
            ActualValues.Clear();
            Variance.Clear();
            Target.Clear();
            Indicator.Clear();
          

            CurrentIdx = QuavoRixStaticConstants.iCurrentIndex;
            Dates.Add("Date");
            ActualValues.Add("Actual");
            Variance.Add("Variance");
            Target.Add("Target");
            
            // Unknown falls through to the white brush, so the header never takes a variance
            // colour.
            Indicator.Add(ItemValue.ValueIndicatorType.Unknown);
            
            // Each pass looks the feed item up again by id and adds one entry to each of the five
            // lists, giving all of them Count = values + 1.
            for(int i=0; i < QuavoRix.DM.KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetCount();i++)
            {
                
                Indicator.Add(QuavoRix.DM.KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(i).ValueIndicator);  
                // ToShortDateString follows the current culture, so the date width varies with the
                // device settings.
                Dates.Add(QuavoRix.DM.KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(i).ValueDate.ToShortDateString());
                ActualValues.Add(QuavoRix.DM.KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(i).SValueActual);
                Target.Add(QuavoRix.DM.KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(i).SValueTarget);
                Variance.Add(QuavoRix.DM.KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(i).SValueChange);

            }
            

            // ChartData reads RowRectangles[i] for every Dates entry, so this count has to be at
            // least the item's value count.
            Rows = QuavoRix.DM.ItemValues.ListofItemLists[CurrentIdx].Count;
        }
        public void ChartData(System.Drawing.Graphics graphics)
        {
            // Replaced by a 7pt font on every loop pass before first use; the vertical-line loop
            // then uses the last one assigned.
            Font Fnt_NormalFont = new Font(FontFamily.GenericSansSerif, 6, FontStyle.Regular);

            // Despite its name, this 6pt bold font draws the Actual and Target values of data
            // rows, not the header.
            Font Fnt_HeaderFont = new Font(FontFamily.GenericSansSerif, 6, FontStyle.Bold);

            Brush brushVariance = new SolidBrush(Color.White);

            Brush Brush_HeaderColor = new SolidBrush(Color.White);

            Pen Pen_GridColor = new Pen(Color.FromArgb(76, 76, 76));
            
            Brush brushRed = new SolidBrush(Color.FromArgb(163, 82, 82));
          
            Brush brushgreen = new SolidBrush(Color.FromArgb(117, 156, 109));

            Brush brushyellow = new SolidBrush(Color.FromArgb(203, 197, 134));

            // Reserved from the usable width so the four columns fit beside a vertical scroll bar.
            int Scroll_Bar_Width = QuavoRix.Util.SystemMetrics.GetVerticalScrollBarWidth();

            // The row height is the control font's text height plus 5 pixels of padding.
            int iRowDrawingHeight = (int)graphics.MeasureString("Dummy",this.Font).Height;

            
                try
                {
                    // Any failure reading the data ends the draw with a message box; the next
                    // call clears the entries already appended.
                    SetData();
                }
                catch
                {
                    MessageBox.Show("Can't Display Grid");
                    return;
                }
              
                // Data rows start one row height below the header rectangle.
                int iCurrentRowStart = iRowDrawingHeight+5;
                
                // The header row sits 5 pixels above DetailPanel.iTop and spans the full screen
                // width, not the control width.
                Rectangle RowRectangle = new Rectangle(0,DetailPanel.iTop-5,Screen.PrimaryScreen.Bounds.Width,iRowDrawingHeight+5);

                RowRectangles.Add(RowRectangle); 
               
                for(int i=0;i<Rows;i++)
                {
                    // Data row i starts at iTop-5+(i+1)*(h+5). With h=12, the header is at iTop-5,
                    // the first data row at iTop+12 and the second at iTop+29.
                    Rectangle RowRect = new Rectangle(0,DetailPanel.iTop-5+iCurrentRowStart,Screen.PrimaryScreen.Bounds.Width,iRowDrawingHeight+5);
                    
                    RowRectangles.Add(RowRect);

                    iCurrentRowStart += iRowDrawingHeight+5;
                }
                
                for(int i=0;i<Dates.Count;i++)
                {
                    if(i<1)
                    {
                        Fnt_NormalFont = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold);
                        // Integer division happens before the float assignment. With a 240-pixel
                        // screen and a 13-pixel scroll bar, (240-10-13)/4 = 217/4 = 54.
                        columnWidth=(Screen.PrimaryScreen.Bounds.Width-10-Scroll_Bar_Width)/4;
                    }
                    else
                    {
                        Fnt_NormalFont = new Font(FontFamily.GenericSansSerif, 7,FontStyle.Regular);
                    }
                   

                    // Only the variance text takes this colour: green, red or yellow by the
                    // value's indicator, and white otherwise.
                    if (Indicator[i] == QuavoRix.DM.ItemValue.ValueIndicatorType.GreenFront)
                    {
                        brushVariance = brushgreen;
                    }
                    else if (Indicator[i] == QuavoRix.DM.ItemValue.ValueIndicatorType.RedFront)
                    {
                        brushVariance = brushRed;
                    }
                    else if (Indicator[i] == QuavoRix.DM.ItemValue.ValueIndicatorType.YellowFont)
                    {
                        brushVariance = brushyellow;
                    }
                    else
                    {
                        brushVariance = new SolidBrush(Color.White);
                    }

                    // Shades odd indices, which are the first, third and fifth data rows; the
                    // header at index 0 stays unshaded.
                    if (i % 2 == 1)
                    {
                        graphics.FillRectangle(new SolidBrush(Color.FromArgb(47, 43, 42)), new Rectangle(0,RowRectangles[i].Y,Screen.PrimaryScreen.Bounds.Width,RowRectangles[i].Height));
                    }
                  
                    // The separator under each row runs 50 pixels past the screen edge.
                    graphics.DrawLine(Pen_GridColor,0,RowRectangles[i].Bottom-1,Screen.PrimaryScreen.Bounds.Width+50,RowRectangles[i].Bottom-1);
                    


                    if (i == 0)
                    {
                        graphics.DrawString(Dates[i], Fnt_NormalFont, new SolidBrush(Color.FromArgb(187, 95, 49)), RowRectangles[i].X, RowRectangles[i].Y + 2);
                        // Header labels are placed from their own measured widths. Actual is
                        // offset by a quarter of the row width minus 1.5 times its width; Target
                        // and Variance are offset by two thirds of their widths.
                        graphics.DrawString(ActualValues[i], Fnt_NormalFont, new SolidBrush(Color.FromArgb(187, 95, 49)), RowRectangles[i].X + (int)(columnWidth * 1) + (RowRectangles[i].Width/4-(int)(graphics.MeasureString(ActualValues[i],Fnt_NormalFont).Width*1.5)),RowRectangles[i].Y + 2);
                        graphics.DrawString(Target[i], Fnt_NormalFont, new SolidBrush(Color.FromArgb(187, 95, 49)), RowRectangles[i].X + (int)(columnWidth * 2) + (int)(graphics.MeasureString(Target[i], Fnt_NormalFont).Width/1.5), RowRectangles[i].Y + 2);
                        graphics.DrawString(Variance[i], Fnt_NormalFont, new SolidBrush(Color.FromArgb(187, 95, 49)), RowRectangles[i].X + (int)(columnWidth * 3) + (int)(graphics.MeasureString(Variance[i], Fnt_NormalFont).Width/1.5), RowRectangles[i].Y + 2);
                     

                    }
                    else
                    {
                        // A fixed offset equal to one column plus 5 minus the width of a sample
                        // date. With columnWidth 54 and a sample width of 40, it is 19, and it is
                        // added to the Target position.
                        int targetShift = RowRectangles[i].X + 5 + (int)columnWidth - (int)graphics.MeasureString(" 22/22/22 ",Fnt_NormalFont).Width;
                        // Drops the last three characters when a '.' appears after the first
                        // character and there is no '%'. For example, "12.50" becomes "12", while
                        // "45%" and ".5" are kept.
                        if (ActualValues[i].IndexOf(".") <= 0 || ActualValues[i].IndexOf("%") >= 0)
                        {
                        }
                        else
                        {
                            ActualValues[i] = ActualValues[i].Substring(0, ActualValues[i].Length-3);
                        }
                        // The date is left-aligned and Actual is right-aligned at 2 columns.
                        // Target is right-aligned at 3 columns and then moved by targetShift;
                        // Variance is centred on the 4-column mark.
                        graphics.DrawString(Dates[i], Fnt_NormalFont, Brush_HeaderColor, RowRectangles[i].X, RowRectangles[i].Y + 2);
                        graphics.DrawString(ActualValues[i], Fnt_HeaderFont, Brush_HeaderColor, RowRectangles[i].X + columnWidth * 2 - (int)graphics.MeasureString(ActualValues[i], Fnt_HeaderFont).Width, RowRectangles[i].Y + 2);
                        graphics.DrawString(Target[i], Fnt_HeaderFont, Brush_HeaderColor, RowRectangles[i].X + columnWidth*3-(int)graphics.MeasureString(Target[i], Fnt_HeaderFont).Width + targetShift, RowRectangles[i].Y + 2);
                        graphics.DrawString(Variance[i], Fnt_NormalFont, brushVariance, RowRectangles[i].X + columnWidth * 4 - (int)graphics.MeasureString(Variance[i], Fnt_NormalFont).Width / 2, RowRectangles[i].Y + 2);
                    }
                    
                    
                }
                
                // Vertical lines are drawn only between data rows, starting at the first data row,
                // with the first and third lines placed by sample text widths rather than the
                // column width. An item with no values has no data row and gets none.
                for(int j=1;j<Columns && RowRectangles.Count > 1;j++)
                {
                    // The first separator follows the width of a sample date rather than
                    // columnWidth.
                    if (j == 1)
                    {
                        graphics.DrawLine(Pen_GridColor, RowRectangles[0].X + (int)graphics.MeasureString("22/22/22 ",Fnt_NormalFont).Width, RowRectangles[1].Top, RowRectangles[0].X + (int)graphics.MeasureString("22/22/22 ",Fnt_NormalFont).Width, RowRectangles[RowRectangles.Count - 1].Bottom-1);
                    }
                    else if (j == 3)
                    {
                        // The last separator is measured back from the screen's right edge by a
                        // sample string's width.
                        graphics.DrawLine(Pen_GridColor, Screen.PrimaryScreen.Bounds.Width-(int)graphics.MeasureString(" 22/22/22 $$", Fnt_NormalFont).Width, RowRectangles[1].Top, Screen.PrimaryScreen.Bounds.Width-(int)graphics.MeasureString(" 22/22/22 $$", Fnt_NormalFont).Width, RowRectangles[RowRectangles.Count - 1].Bottom-1);

                    
                    }
                    else
                    {
                        // The middle separator sits 5 pixels right of two column widths.
                        graphics.DrawLine(Pen_GridColor, RowRectangles[0].X + (int)(columnWidth*j)+5, RowRectangles[1].Top, RowRectangles[0].X + (int)(columnWidth*j)+5, RowRectangles[RowRectangles.Count - 1].Bottom-1);
                            

                    }
                    
                }
            
            // With h=12 and five data rows, this is 6 * 17 = 102.
            GridBottom = RowRectangles.Count * (iRowDrawingHeight + 5);

            Dates.Clear();
            ActualValues.Clear();
            Variance.Clear();
            Indicator.Clear();
            Target.Clear();
            // Clearing the rectangles here keeps them from piling up across draws, since the
            // layout code only appends.
            RowRectangles.Clear();
            IsPainted = true;
        }
    }
}
