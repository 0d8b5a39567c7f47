/*
 * Shows the detail screen for one KPI item. A painted tab strip (Bar, an optional Pie, Line and
 * Grid) switches between chart views that are shared through QuavoRixStaticConstants. PreShow has
 * to run before the panel is shown. It loads the owner's contact fields, moves the picture boxes
 * and value labels into those views, sizes them, and sets bFirstTap so the next Paint resizes the
 * views. Pressing or dragging on a chart sets iBarIndex and bMousePressed, which the picture-box
 * paint handlers and the floating value/date labels read, and releasing hides them again. Paint
 * also moves the views below the tabs and re-lays them out when the screen orientation changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Telephony;

using QuavoRix.BL;
using QuavoRix.DM;


using QuavoRix.Chart;
using static QuavoRix.Chart.ChartInfoItems;
using static QuavoRix.Chart.GraphicsUtil;


using QuavoRix.Util;

namespace QuavoRix.Controls
{
	/// <summary>
	/// Summary description for DetailPanel.
	/// </summary>
	public class DetailPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Signature of the callback that OnKeyUp runs when the Left key is released.
        /// </summary>
        public delegate void OnBackCallback();

        /// <summary>
        /// A single static instance created at type load and shared by every DetailPanel.
        /// </summary>
        public static Grid grid = new Grid();
        /// <summary>
        /// Called only on a Left key release, and only when it is not null.
        /// </summary>
        public OnBackCallback onBackClick;
        /// <summary>
        /// PreShow fills these from the first owner entry of the current KPI, and resets all three
        /// to empty strings if that lookup throws.
        /// </summary>
        private string phonenumber = "", name = "", email = "";
        /// <summary>
        /// CalcLayout subtracts this width so the chart picture box fits beside the vertical scroll
        /// bar.
        /// </summary>
        private int wScrollBar =Util.SystemMetrics.GetVerticalScrollBarWidth();
        /// <summary>
        /// Column of the selected tab. MouseUp sets it, PreShow resets it to 0, and DrawTabs
        /// highlights that column.
        /// </summary>
        private int icurrentTabIndex = 0;
        /// <summary>
        /// Index of the tapped bar, line point or pie slice, kept between taps. A pie tap that hits
        /// no slice leaves it at -1.
        /// </summary>
        private int iBarIndex;
        /// <summary>
        /// Set by MouseDown or a pressed MouseMove and cleared by MouseUp. The picture-box paint
        /// handlers draw the highlight only while it is set.
        /// </summary>
        private bool bMousePressed = false;
        /// <summary>
        /// Screen orientation as a string when the panel was created or last re-laid out. Paint
        /// compares it with the current value to detect a rotation.
        /// </summary>
        public string strOrientation = Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation.ToString();
        /// <summary>
        /// Static flag set by PreShow and cleared by the first Paint that follows, so the bottom
        /// anchor and view sizes are recomputed once after each show.
        /// </summary>
        public static bool bFirstTap;
        /// <summary>
        /// Static copy of this panel's Top, taken in PreShow.
        /// </summary>
        public static int iTop;
        private PictureBox TabinActive;
        private PictureBox TabActive;
        /// <summary>
        /// Label whose Top marks the bottom of the content. Paint passes it as the height to
        /// ChangeControls, and CalcLayout gives its text the background colour.
        /// </summary>
        public Label lbBottomAnchor;
        /// <summary>
        /// Bar chart image. AddControls moves it into ChartControl, pictureBoxP into PieControl and
        /// pictureBoxL into LineControl.
        /// </summary>
        public PictureBox pictureBox;
        public PictureBox pictureBoxP;
        public PictureBox pictureBoxL;
        private PictureBox TabActiveH;
        private PictureBox TabinActiveH;
        /// <summary>
        /// Description text that AddControls moves into NewsControl. PreShow sizes it to the
        /// measured height of its wrapped text.
        /// </summary>
        public Label lableText;
        /// <summary>
        /// Value and date labels shown while a chart is pressed. The plain pair goes into
        /// ChartControl, the P pair into PieControl and the L pair into LineControl.
        /// </summary>
        private Label PressValue;
        private Label PressDate;
        private Label PressDateL;
        private Label PressValueL;
        private Label PressDateP;
        private Label PressValueP;
        #region Accessors
        public string DescriptionText
        {
            get { return lableText.Text; }
            set { lableText.Text = value; }
        }
        /// <summary>
        /// PreShow copies this image's height to pictureBox.
        /// </summary>
        public Image PictureImage
        {
            get { return pictureBox.Image; }
            set { pictureBox.Image = value; }
        }
        public Image PictureImageP
        {
            get { return pictureBoxP.Image; }
            set { pictureBoxP.Image = value; }
        }
        public Image PictureImageL
        {
            get { return pictureBoxL.Image; }
            set { pictureBoxL.Image = value; }
        }
        /// <summary>
        /// PreShow overwrites this with the owner's phone number each time the panel is shown.
        /// </summary>
        public string PhoneNumber
        {
            get { return phonenumber; }
            set { phonenumber = value; }
        }
        #endregion
        private System.ComponentModel.IContainer components = null;

		public DetailPanel()
		{
			InitializeComponent();
            
		}

        
        public string EmailAdress
        {
            get { return email; }
            set { email = value; }
        }
        public string OwnersName
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// One step of a ray-casting test. It returns true when edge point1–point2 straddles
        /// point.X and meets that vertical line below the point (screen Y grows downward). The
        /// straddle test is half-open (one end &lt; X, the other &gt;= X), so a vertex shared by
        /// two edges is counted once and x1 never equals x2 in the division. Example: point (5,5)
        /// and edge (0,10)–(10,10) gives y = 10 &gt; 5, so the result is true.
        /// </summary>
        private bool DoesIntersect(Point point, Point point1, Point point2)
        {
            float x1 = point2.X, y1 = point2.Y;
            float x2 = point1.X, y2 = point1.Y;

            if ((x1 < point.X && x2 >= point.X) || (x1 >= point.X && x2 < point.X))
            {
                float y = (y1 - y2) / (x1 - x2) * (point.X - x2) + y2;
                return y > point.Y;
            }
            return false;
        }
        /// <summary>
        /// Scales the raw value by the chart's current scale factor, then formats it the same way
        /// the Y axis labels are formatted.
        /// </summary>
        private string CalcValue(float Value)
        {
            float scaleFactor = QuavoRixStaticConstants.chartGraphics.CalcScaleFactor();
            return QuavoRixStaticConstants.chartGraphics.stringAxisYForValue(Value * scaleFactor);
        }

        #region Paint
        private void DetailPanel_Paint(object sender, PaintEventArgs e)
        {
            if (!QuavoRixLogicController.bIsSmartPhone)
            {
                DrawTabs(e.Graphics);

                // The tab strip is two text lines high, measured from sample text in the current
                // font, and every chart view is pushed below it. On smartphones no tabs are drawn
                // and the views start at the top. Either place is lifted by the scroll offset, so the
                // views scroll with the panel.
                float testHeight = e.Graphics.MeasureString("Dummy", this.Font).Height;

                // The height is cast to int before doubling, so 13.6 becomes 13 and the views
                // start at 26 plus the scroll offset.
                QuavoRixStaticConstants.GridControl.Top = (int)testHeight * 2 + AutoScrollPosition.Y;
                QuavoRixStaticConstants.NewsControl.Top = (int)testHeight * 2 + AutoScrollPosition.Y;
                QuavoRixStaticConstants.ChartControl.Top = (int)testHeight * 2 + AutoScrollPosition.Y;
                QuavoRixStaticConstants.ContactControl.Top = (int)testHeight * 2 + AutoScrollPosition.Y;
                QuavoRixStaticConstants.PieControl.Top = (int)testHeight * 2 + AutoScrollPosition.Y;
                QuavoRixStaticConstants.LineControl.Top = (int)testHeight * 2 + AutoScrollPosition.Y;
            }
            else
            {
                QuavoRixStaticConstants.GridControl.Top = AutoScrollPosition.Y;
                QuavoRixStaticConstants.NewsControl.Top = AutoScrollPosition.Y;
                QuavoRixStaticConstants.ChartControl.Top = AutoScrollPosition.Y;
                QuavoRixStaticConstants.ContactControl.Top = AutoScrollPosition.Y;
                QuavoRixStaticConstants.PieControl.Top = AutoScrollPosition.Y;
                QuavoRixStaticConstants.LineControl.Top = AutoScrollPosition.Y;
            }
            // After a rotation the panel recomputes the bottom anchor, re-runs the row click for
            // the current KPI, and resizes the views to the new screen width. It then stores the
            // new orientation so this runs once per rotation.
            if (strOrientation != Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation.ToString())
            {
                lbBottomAnchor.Top = MainForm.quavoRixLogic.CalculateBottom();
                MainForm.quavoRixLogic.OnRowClick(QuavoRixStaticConstants.iCurrentIndex);
                QuavoRixLogicController.ChangeControls(new Size(Screen.PrimaryScreen.Bounds.Width, lbBottomAnchor.Top));
                strOrientation = Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation.ToString();
            }
            // The first paint after PreShow recomputes the bottom anchor and view sizes without
            // re-running the row click.
            if (bFirstTap)
            {
                lbBottomAnchor.Top = MainForm.quavoRixLogic.CalculateBottom();
                QuavoRixLogicController.ChangeControls(new Size(Screen.PrimaryScreen.Bounds.Width, lbBottomAnchor.Top));
                bFirstTap = false;
            }
        }

        /// <summary>
        /// Draws the tab strip: a dark gradient two text lines high across the screen, then a
        /// darker gradient over the selected column. tabNumbers is 4 when a pie chart is available
        /// and 3 otherwise, and tabIndex is the Line column, with Grid one column after it. Each
        /// label is indented from its column's left edge by the width of a word. Example: on a
        /// 240-pixel screen with 4 tabs, the columns are 60 wide and "Line" starts at 120 plus its
        /// own width.
        /// </summary>
        private void DrawTabs(Graphics gr)
        {
            Brush brush = new SolidBrush(Color.White);
            GradientFill.Fill(gr, new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, (int)gr.MeasureString("Dummy", this.Font).Height * 2),
                Color.FromArgb(51, 51, 51), Color.FromArgb(82, 82, 82), GradientFill.FillDirection.TopToBottom);
            int tabNumbers = 4, tabIndex = 2;

            if (!MainForm.quavoRixLogic.CheckPieChart())
            {
                tabNumbers--;
                tabIndex = 1;
            }
            GradientFill.Fill(gr, new Rectangle(Screen.PrimaryScreen.Bounds.Width / tabNumbers * icurrentTabIndex, 0,
            Screen.PrimaryScreen.Bounds.Width / tabNumbers, (int)gr.MeasureString("Dummy", this.Font).Height * 2),
                Color.FromArgb(0, 0, 0), Color.FromArgb(82, 82, 82), GradientFill.FillDirection.TopToBottom);
            // The label's Y is half a line height, truncated to whole pixels, which roughly
            // centres it vertically in the two-line strip.
            gr.DrawString("Bar", this.Font, brush, 0 + gr.MeasureString("Bar", this.Font).Width,
                                            (float)((int)gr.MeasureString("Dummy", this.Font).Height / 2));
            if (MainForm.quavoRixLogic.CheckPieChart())
                gr.DrawString("Pie", this.Font, brush, Screen.PrimaryScreen.Bounds.Width / tabNumbers
                    + gr.MeasureString("Line", this.Font).Width,
                                            (float)((int)gr.MeasureString("Dummy", this.Font).Height / 2));
            Pen penTab = new Pen(Color.Black);
            // The loop draws a black separator at the left edge of each column, including x = 0.
            for (int i = 0; i < tabNumbers; i++)
            {
                gr.DrawLine(penTab, Screen.PrimaryScreen.Bounds.Width / tabNumbers * i, 0, Screen.PrimaryScreen.Bounds.Width / tabNumbers * i, (int)gr.MeasureString("Dummy", this.Font).Height * 2);
            }
            penTab.Dispose();

            gr.DrawString("Line", this.Font, brush, Screen.PrimaryScreen.Bounds.Width / tabNumbers * tabIndex
                + gr.MeasureString("Line", this.Font).Width,
                                        (float)((int)gr.MeasureString("Dummy", this.Font).Height / 2));
            gr.DrawString("Grid", this.Font, brush, Screen.PrimaryScreen.Bounds.Width / tabNumbers
                * (tabIndex + 1) + gr.MeasureString("Grid", this.Font).Width,
                                            (float)((int)gr.MeasureString("Dummy", this.Font).Height / 2));
            // A grey line along the bottom of the strip separates it from the views.
            using (Pen penLine = new Pen(Color.FromArgb(66, 66, 66)))
                gr.DrawLine(penLine, 0, (int)gr.MeasureString("Dummy", this.Font).Height * 2,
                                                        Screen.PrimaryScreen.Bounds.Width,
                                                        (int)gr.MeasureString("Dummy", this.Font).Height * 2);
            brush.Dispose();
        }
        #endregion
        /// <summary>
        /// While pressed, fills the tapped bar's rectangle in green over the bar image, using
        /// ChartGraphics.BarX, BarY and BarHeight at iBarIndex.
        /// </summary>
        private void pictureBox_Paint(object sender, PaintEventArgs e)
        {
            if (bMousePressed)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(99, 182, 81)), new Rectangle(ChartGraphics.BarX[iBarIndex], ChartGraphics.BarY[iBarIndex],
                                                                    ChartGraphics.BarWidth, ChartGraphics.BarHeight[iBarIndex]));
            }
        }
        /// <summary>
        /// While pressed, draws a 10-pixel green dot centred on the tapped line point.
        /// </summary>
        private void pictureBoxL_Paint(object sender, PaintEventArgs e)
        {
            if (bMousePressed)
            {
                e.Graphics.FillEllipse(new SolidBrush(Color.FromArgb(100, 184, 82)), ChartGraphics.BarX[iBarIndex] - 5, ChartGraphics.BarY[iBarIndex] - 5, 10, 10);
            }
        }
        /// <summary>
        /// Maps a tap on the tab strip to a view. With a pie chart the columns are 0 Bar, 1 Pie, 2
        /// Line and 3 Grid; without one they are 0 Bar, 1 Line and 2 Grid. Example: a 240-pixel
        /// screen with no pie gives 80-pixel columns, so X = 170 selects column 2, which is Grid.
        /// Refresh runs before the switch so the highlight moves at once. Errors from showing the
        /// grid are reported in a message box.
        /// </summary>
        private void DetailPanel_MouseUp(object sender, MouseEventArgs e)
        {
            int tabNumbers = 4;
            if (!MainForm.quavoRixLogic.CheckPieChart())
                tabNumbers = 3;
            if (e.Y > QuavoRixStaticConstants.ChartControl.Top)
                return;
            // The tab strip is split into equal columns, three when no pie tab is drawn and four
            // otherwise, so the tap's X maps to a column. The index is stored after the Y check,
            // so a tap below the strip leaves the highlight on the shown view.
            icurrentTabIndex = e.X / (Screen.PrimaryScreen.Bounds.Width / tabNumbers);
            Refresh();

            if (icurrentTabIndex == 0)
                QuavoRixLogicController.BarControlShow();
            else
                if (icurrentTabIndex == 1 && MainForm.quavoRixLogic.CheckPieChart())
                    QuavoRixLogicController.PieControlShow();
                else
                    if (icurrentTabIndex == 1 && !MainForm.quavoRixLogic.CheckPieChart())
                        QuavoRixLogicController.LineControlShow();
                    else
                        if (icurrentTabIndex == 2 && MainForm.quavoRixLogic.CheckPieChart())
                            QuavoRixLogicController.LineControlShow();
                        else
                            if (icurrentTabIndex == 2 && !MainForm.quavoRixLogic.CheckPieChart())
                            {
                                try
                                {
                                    QuavoRixLogicController.GridControlShow();
                                    QuavoRixStaticConstants.GridControl.Refresh();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                            else
                                if (icurrentTabIndex == 3)
                                {
                                    try
                                    {
                                        QuavoRixLogicController.GridControlShow();
                                        QuavoRixStaticConstants.GridControl.Refresh();
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.Message);
                                    }
                                }
        }
        /// <summary>
        /// Recomputes the layout on every resize so the chart boxes follow the screen width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize (e);
            CalcLayout ();
        }
        /// <summary>
        /// Shared by all three chart picture boxes (see InitializeComponent). It starts the press
        /// and shows the value under the finger.
        /// </summary>
        private void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            bMousePressed = true;
            ShowTapValue(e);
        }
        private void pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            // A touch screen reports moves only while pressed; a mouse moving with no button down
            // is not a tap.
            if (e.Button == MouseButtons.None)
                return;
            bMousePressed = true;
            ShowTapValue(e);
        }
        /// <summary>
        /// Finds the item under the tap and shows its labels. Bar and line charts pick the item by
        /// its X column. Any other view hit-tests each pie slice's polygon, and the first slice
        /// that contains the point wins. The labels are then placed at the bar's X, or at the
        /// screen centre for the pie. valueY stays 0, so the labels sit at the top of their view.
        /// Any exception is swallowed, and the picture boxes are then not refreshed.
        /// </summary>
        private void ShowTapValue(MouseEventArgs e)
        {
            int iPrevIndex = iBarIndex;
            int offset = 0;
            int valueY = 0;
            if (QuavoRixStaticConstants.strCurrentControl == "Bar" || QuavoRixStaticConstants.strCurrentControl == "Line")
                iBarIndex = GetIndexofBar(e.X);
            else
                {
                    // This array is replaced on every pass. The loop sets iBarIndex to -1 after
                    // each miss, so it ends at -1 when no slice contains the tap.
                    Point[] arrPoints = new Point[ChartGraphics.PieSlices[0].SlicePoints.Length];
                    for (int i = 0; i < ChartInfolist.Count; ++i)
                    {
                        arrPoints = ChartGraphics.PieSlices[i].SlicePoints;
                        if (Contains(new Point(e.X, e.Y),  arrPoints))
                        {
                            iBarIndex = i;
                            break;
                        }
                        iBarIndex = -1;
                    }
                }
            try
            {
                if (QuavoRixStaticConstants.strCurrentControl == "Bar")
                    offset = ChartGraphics.BarX[iBarIndex];
                else
                    if (QuavoRixStaticConstants.strCurrentControl == "Line")
                       offset = ChartGraphics.BarX[iBarIndex];
                    else
                        if (QuavoRixStaticConstants.strCurrentControl == "Pie")
                        {
                            offset = Screen.PrimaryScreen.Bounds.Width/2;
                        }
                InitPressControls(offset, valueY);
                pictureBox.Refresh();
                pictureBoxL.Refresh();
            }
            catch { }
        }
        /// <summary>
        /// Fills and shows all six value/date labels for iBarIndex. Values are looked up in reverse
        /// order: with count 5 and iBarIndex 1, the value id is 5 - 1 - 1 = 3. Left offsets use
        /// PressValue's width (a third of it, or a half for the pie pair), and each date goes under
        /// PressValue's bottom. Each pair lives in its own view after AddControls.
        /// </summary>
        private void InitPressControls(int x, int y)
        {
            int count = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetCount();
            PressValue.Text = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(count - iBarIndex - 1).SValueActual;
            PressValue.Left = x - PressValue.Width/3;
            PressValue.Top = y;
            PressDate.Text = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(count - iBarIndex - 1).ValueDate.ToShortDateString();
            PressDate.Left = x - PressValue.Width/3;
            PressDate.Top = PressValue.Bottom;

            // The pie labels take the tapped slice's value and colour; a miss (-1) has already
            // thrown above.
            if (iBarIndex >= 0)
            {   
                PressValueP.ForeColor = ChartGraphics.PieSlices[iBarIndex].PieSliceColor;
                PressDateP.ForeColor = ChartGraphics.PieSlices[iBarIndex].PieSliceColor;
                PressValueP.Text = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(count - iBarIndex - 1).SValueActual;
                PressValueP.Left = x - PressValue.Width / 2;
                PressValueP.Top = y;
                PressDateP.Text = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(count - iBarIndex - 1).ValueDate.ToShortDateString();
                PressDateP.Left = x - PressValue.Width / 2;
                PressDateP.Top = PressValue.Bottom;

            }
            PressValueL.Text = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(count - iBarIndex - 1).SValueActual;
            PressValueL.Left = x - PressValue.Width / 3;
            PressValueL.Top = y;
            PressDateL.Text = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).ItemValues.GetItemValueById(count - iBarIndex - 1).ValueDate.ToShortDateString();
            PressDateL.Left = x - PressValue.Width / 3;
            PressDateL.Top = PressValue.Bottom;

            PressValue.Visible = true;
            PressDate.Visible = true;
            PressValueP.Visible = true;
            PressDateP.Visible = true;
            PressValueL.Visible = true;
            PressDateL.Visible = true;
        }
        /// <summary>
        /// Splits ChartGraphics.Width into equal columns, one per chart item. Example: a width of
        /// 200 with 5 items gives 40-pixel columns, so X = 95 maps to 2. An empty list returns 0. A
        /// width smaller than the item count makes itemWidth 0, and the catch then returns 0. An X
        /// past the width yields an index at or beyond the item count.
        /// </summary>
        private int GetIndexofBar(int X)
        {
            int ChartInfoItemsCount = ChartInfolist.Count;
            if (ChartInfoItemsCount == 0)
                return 0;
            int itemWidth = ChartGraphics.Width / ChartInfoItemsCount;
            try
            {
                return X / itemWidth;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Ends the press: hides all six labels and repaints the bar and line boxes to remove the
        /// highlight.
        /// </summary>
        private void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            bMousePressed = false;
            PressValue.Visible = false;
            PressDate.Visible = false;
            PressValueP.Visible = false;
            PressDateP.Visible = false;
            PressValueL.Visible = false;
            PressDateL.Visible = false;
            pictureBox.Refresh();
            pictureBoxL.Refresh();
        }
        /// <summary>
        /// Moves the chart picture boxes, the description label and the press labels from this
        /// panel into their chart views. lableText is first added back to this panel so the loop
        /// can find it. The controls are copied into an array offset by one, so array slot =
        /// collection index + 1, which is why each view index gets +1. The loop walks that copy
        /// because adding a control to another parent removes it from this collection. The views
        /// must already be children of this panel; otherwise IndexOf gives -1 and the index lands
        /// on the empty slot 0.
        /// </summary>
        private void AddControls()
        {
            Controls.Add(lableText);
            Control.ControlCollection ctrlCollection = new Control.ControlCollection(this);
            Array ctrlArray = new Control[Controls.Count + 1];
            Controls.CopyTo(ctrlArray, 1);
            int ChartIndex = Controls.IndexOf(QuavoRixStaticConstants.ChartControl) + 1; 
            int NewsIndex = Controls.IndexOf(QuavoRixStaticConstants.NewsControl) + 1;
            int PieIndex= Controls.IndexOf(QuavoRixStaticConstants.PieControl) + 1;
            int LineIndex = Controls.IndexOf(QuavoRixStaticConstants.LineControl) + 1;
            for (int i = 1; i < ctrlArray.Length; ++i)
            {
                if ((Control)ctrlArray.GetValue(i) == pictureBox) ((Control)ctrlArray.GetValue(ChartIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == pictureBoxP) ((Control)ctrlArray.GetValue(PieIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == pictureBoxL) ((Control)ctrlArray.GetValue(LineIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == lableText) ((Control)ctrlArray.GetValue(NewsIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == PressValue) ((Control)ctrlArray.GetValue(ChartIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == PressDate) ((Control)ctrlArray.GetValue(ChartIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == PressValueP) ((Control)ctrlArray.GetValue(PieIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == PressDateP) ((Control)ctrlArray.GetValue(PieIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == PressValueL) ((Control)ctrlArray.GetValue(LineIndex)).Controls.Add((Control)ctrlArray.GetValue(i));
                if ((Control)ctrlArray.GetValue(i) == PressDateL) ((Control)ctrlArray.GetValue(LineIndex)).Controls.Add((Control)ctrlArray.GetValue(i));

            }
        }
        /// <summary>
        /// Left runs the back callback. Up and Down scroll by 16 pixels. AutoScrollPosition reads
        /// back as negative offsets but is set with positive ones, hence the negation. Example:
        /// when scrolled 32 down it reads -32, and Down sets 48.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Left)
            {
                if (onBackClick != null)
                {
                    onBackClick();
                }
            }

            if (e.KeyCode == Keys.Up)
            {
                this.AutoScrollPosition = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y - 16);
            }

            if (e.KeyCode == Keys.Down)
            {
                this.AutoScrollPosition = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y + 16);
            }
        }
        
        /// <summary>
        /// Runs CalcLayout first so the size returned matches the current screen.
        /// </summary>
        public System.Drawing.Size GetImageSize()
        {
            CalcLayout();
            return new Size(this.pictureBox.Width, this.pictureBox.Height);
        }

        /// <summary>
        /// The chart box width is the screen width minus 12 and the scroll bar, capped at 260, or
        /// at 500 on high-resolution devices. Its height is (int)(screenWidth / 3.25) * 2. Example:
        /// a 240-pixel screen with a 13-pixel scroll bar gives width 215 and height 73 * 2 = 146.
        /// The boxes start under the press labels, and the pie box is raised by 15.
        /// </summary>
        public void CalcLayout()
        {
            int width = Screen.PrimaryScreen.Bounds.Width - 12 - this.wScrollBar;
            int size = width;
            PressValue.Top = 0;
            PressDate.Top = PressValue.Bottom;
            int size2 = 260;
            Util.DevCap devCap = new Util.DevCap();
            if (devCap.Res == QuavoRix.Util.ResLvl.High)
                size2 = 500;
            if (size > size2)
                size = size2;
            
                int nT = PressDate.Bottom;
            pictureBox.Top = nT;
            pictureBox.Left = 10;
            pictureBox.Width = size;
            pictureBox.Height = (int)((float)Screen.PrimaryScreen.Bounds.Width/3.25f) * 2;
            this.pictureBoxL.Location = this.pictureBox.Location;
            this.pictureBoxL.Size = this.pictureBox.Size;
            this.pictureBoxP.Size = this.pictureBox.Size;
            this.pictureBoxP.Top = nT - 15;
            this.pictureBoxP.Height = (int)((float)Screen.PrimaryScreen.Bounds.Width / 3.25f) * 2;
            lbBottomAnchor.ForeColor = lbBottomAnchor.BackColor;
        }

        /// <summary>
        /// Prepares the panel for the KPI at QuavoRixStaticConstants.iCurrentIndex. It must run
        /// before the panel is shown, because it resets the tab, the contact data and the layout.
        /// </summary>
        public void PreShow()
        {
            icurrentTabIndex = 0;

            try
            {
                // Uses only the first owner entry. A missing entry or any other failure blanks all
                // three fields in the catch.
                email = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).OwnerInformation.OwnerInformation[0].Email;
                name = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).OwnerInformation.OwnerInformation[0].Name;
                phonenumber = KPI.feedItems.GetFeedItemById(QuavoRixStaticConstants.iCurrentIndex).OwnerInformation.OwnerInformation[0].Phone;

            }
            catch
            {
                email = "";
                name = "";
                phonenumber = "";
            }
            // The menu item reads "Contact" only when at least one contact field is non-empty, and
            // is blank otherwise.
            if(email != "" || phonenumber != "" || name != "")
            {
                MainForm.quavoRixLogic.MainForm.menuItem2.Text = "Contact";
            }else
            {
                MainForm.quavoRixLogic.MainForm.menuItem2.Text = "";
            }
            // These three lines record the panel top, flag the first paint and scroll back to the
            // top before the controls are rearranged.
            iTop = Top;
            bFirstTap = true;
            AutoScrollPosition = new Point(0, 0);
            // AddControls runs before ResetControls, so the reset acts on views that already hold
            // the picture boxes and labels.
            AddControls();
            QuavoRixStaticConstants.Hfont = MainForm.quavoRixLogic.MainForm.hfont;
            QuavoRixLogicController.ResetControls();
            if (PictureImage != null)
            {
                pictureBox.Height = PictureImage.Height;
            }
            if (PictureImageP != null)
            {
                pictureBoxP.Height = (int)((float)Screen.PrimaryScreen.Bounds.Width / 3.25f) * 2;
            }
            if (PictureImageL != null)
            {
                pictureBoxL.Height = PictureImageL.Height;
            }
            int nT = 5;

            lableText.Top = pictureBox.Top + nT;
            Graphics gr = CreateGraphics();
            // The label's height becomes the measured height of its text wrapped to its client
            // width.
            int height = QuavoRix.Util.CFMeasureString.MeasureString(gr, lableText.Text, lableText.ClientRectangle, false).Height;
            gr.Dispose();
            lableText.Height = height;

             MainForm.quavoRixLogic.KPI.UpdateFeedInfo();
            try
            {
                // Grid height is a row of vfont + 5 pixels for each item plus one, with 20 added.
                // Example: vfont 12 and 10 items give 17 * 11 + 20 = 207. A failed lookup leaves
                // GridBottom unchanged.
                Grid.GridBottom = (KpiPanel.vfont + 5) * (ItemValues.ListofItemLists[QuavoRixStaticConstants.iCurrentIndex].Count + 1) + 20;
            }
            catch { }
            this.pictureBoxP.BackColor = Color.Black;
            lbBottomAnchor.Top = MainForm.quavoRixLogic.CalculateBottom();
            // On smartphones no tab strip is drawn, so the chart boxes and text start at the top
            // of their views.
            if (QuavoRixLogicController.bIsSmartPhone)
            {
                pictureBox.Top = 0;
                pictureBoxP.Top = 0;
                pictureBoxL.Top = 0;
                lableText.Top = 0;
            }
            // The bottom is computed again after the smartphone repositioning, just before the
            // panel is shown and focused.
            lbBottomAnchor.Top = MainForm.quavoRixLogic.CalculateBottom();
            Visible = true;
            Focus();
        }


        /// <summary>
        /// Only hides the panel. Contact data, tab index and layout stay until the next PreShow.
        /// </summary>
        public void PreHide()
        {
            Visible = false;
        }

        /// <summary>
        /// Even-odd point-in-polygon test. It counts the edges that cross a vertical ray going down
        /// from the point, including the closing edge from the last corner back to the first, and
        /// an odd count means inside. Example: the square (0,0),(10,0),(10,10),(0,10) and point
        /// (5,5) give one crossing, at the bottom edge, so the result is true. cornerPoints must
        /// not be empty.
        /// </summary>
        public bool Contains(Point point, Point[] cornerPoints)
        {
            int cnt = 0;

            for (int i = 1; i < cornerPoints.Length; i++)
            {
                if (DoesIntersect(point, cornerPoints[i], cornerPoints[i - 1]))
                    cnt++;
            }
            if (DoesIntersect(point, cornerPoints[cornerPoints.Length - 1], cornerPoints[0]))
                cnt++;
            return cnt % 2 != 0;
        }

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
                components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// All three chart boxes share the mouse handlers. Paint handlers are attached to
        /// pictureBox and pictureBoxL only, so a pie tap shows labels but no shape highlight. The
        /// panel has AutoScroll on, which the Up/Down keys and the scroll offset used in Paint
        /// depend on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailPanel));
            this.lableText = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.lbBottomAnchor = new System.Windows.Forms.Label();
            this.TabinActive = new System.Windows.Forms.PictureBox();
            this.TabActive = new System.Windows.Forms.PictureBox();
            this.pictureBoxP = new System.Windows.Forms.PictureBox();
            this.pictureBoxL = new System.Windows.Forms.PictureBox();
            this.TabActiveH = new System.Windows.Forms.PictureBox();
            this.TabinActiveH = new System.Windows.Forms.PictureBox();
            this.PressValue = new System.Windows.Forms.Label();
            this.PressDate = new System.Windows.Forms.Label();
            this.PressDateP = new System.Windows.Forms.Label();
            this.PressValueP = new System.Windows.Forms.Label();
            this.PressDateL = new System.Windows.Forms.Label();
            this.PressValueL = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lableText
            // 
            this.lableText.BackColor = System.Drawing.Color.Black;
            this.lableText.ForeColor = System.Drawing.Color.White;
            this.lableText.Location = new System.Drawing.Point(3, 57);
            this.lableText.Name = "lableText";
            this.lableText.Size = new System.Drawing.Size(234, 25);
            this.lableText.Text = "Text text text text text text";
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = this.BackColor;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(240, 82);
            this.pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
            this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
            this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint);
            this.pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseUp);
            // 
            // lbBottomAnchor
            // 
            this.lbBottomAnchor.ForeColor = System.Drawing.Color.White;
            this.lbBottomAnchor.Location = new System.Drawing.Point(13, 175);
            this.lbBottomAnchor.Name = "lbBottomAnchor";
            this.lbBottomAnchor.Size = new System.Drawing.Size(100, 20);
            this.lbBottomAnchor.Text = "UnvisibleAnchor";
            // 
            // TabinActive
            // 
            this.TabinActive.Enabled = false;
            this.TabinActive.Image = ((System.Drawing.Image)(resources.GetObject("TabinActive.Image")));
            this.TabinActive.Location = new System.Drawing.Point(0, 0);
            this.TabinActive.Name = "TabinActive";
            this.TabinActive.Size = new System.Drawing.Size(38, 25);
            this.TabinActive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.TabinActive.Visible = false;
            // 
            // TabActive
            // 
            this.TabActive.Enabled = false;
            this.TabActive.Image = ((System.Drawing.Image)(resources.GetObject("TabActive.Image")));
            this.TabActive.Location = new System.Drawing.Point(0, 16);
            this.TabActive.Name = "TabActive";
            this.TabActive.Size = new System.Drawing.Size(38, 25);
            this.TabActive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.TabActive.Visible = false;
            // 
            // pictureBoxP
            // 
            this.pictureBoxP.BackColor = this.BackColor;
            this.pictureBoxP.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxP.Name = "pictureBoxP";
            this.pictureBoxP.Size = new System.Drawing.Size(240, 82);
            this.pictureBoxP.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
            this.pictureBoxP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
            this.pictureBoxP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseUp);
            // 
            // pictureBoxL
            // 
            this.pictureBoxL.BackColor = this.BackColor;
            this.pictureBoxL.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxL.Name = "pictureBoxL";
            this.pictureBoxL.Size = new System.Drawing.Size(240, 82);
            this.pictureBoxL.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
            this.pictureBoxL.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
            this.pictureBoxL.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxL_Paint);
            this.pictureBoxL.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseUp);
            // 
            // TabActiveH
            // 
            this.TabActiveH.Enabled = false;
            this.TabActiveH.Image = ((System.Drawing.Image)(resources.GetObject("TabActiveH.Image")));
            this.TabActiveH.Location = new System.Drawing.Point(2, 55);
            this.TabActiveH.Name = "TabActiveH";
            this.TabActiveH.Size = new System.Drawing.Size(75, 30);
            this.TabActiveH.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.TabActiveH.Visible = false;
            // 
            // TabinActiveH
            // 
            this.TabinActiveH.Enabled = false;
            this.TabinActiveH.Image = ((System.Drawing.Image)(resources.GetObject("TabinActiveH.Image")));
            this.TabinActiveH.Location = new System.Drawing.Point(2, 39);
            this.TabinActiveH.Name = "TabinActiveH";
            this.TabinActiveH.Size = new System.Drawing.Size(75, 30);
            this.TabinActiveH.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.TabinActiveH.Visible = false;
            // 
            // PressValue
            // 
            this.PressValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.PressValue.ForeColor = System.Drawing.Color.FromArgb(99, 182, 81);
            this.PressValue.Location = new System.Drawing.Point(202, 88);
            this.PressValue.Name = "PressValue";
            this.PressValue.Size = new System.Drawing.Size(100, 15);
            this.PressValue.Text = "label1";
            this.PressValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.PressValue.Visible = false;
            // 
            // PressDate
            // 
            this.PressDate.ForeColor = System.Drawing.Color.FromArgb(99, 182, 81);
            this.PressDate.Location = new System.Drawing.Point(202, 103);
            this.PressDate.Name = "PressDate";
            this.PressDate.Size = new System.Drawing.Size(100, 15);
            this.PressDate.Text = "label1";
            this.PressDate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.PressDate.Visible = false;
            // 
            // PressDateP
            // 
            this.PressDateP.ForeColor = System.Drawing.Color.FromArgb(99, 182, 81);
            this.PressDateP.Location = new System.Drawing.Point(162, 117);
            this.PressDateP.Name = "PressDateP";
            this.PressDateP.Size = new System.Drawing.Size(100, 15);
            this.PressDateP.Text = "label1";
            this.PressDateP.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.PressDateP.Visible = false;
            // 
            // PressValueP
            // 
            this.PressValueP.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.PressValueP.ForeColor = System.Drawing.Color.FromArgb(99, 182, 81);
            this.PressValueP.Location = new System.Drawing.Point(162, 102);
            this.PressValueP.Name = "PressValueP";
            this.PressValueP.Size = new System.Drawing.Size(100, 15);
            this.PressValueP.Text = "label1";
            this.PressValueP.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.PressValueP.Visible = false;
            // 
            // PressDateL
            // 
            this.PressDateL.ForeColor = System.Drawing.Color.FromArgb(99, 182, 81);
            this.PressDateL.Location = new System.Drawing.Point(140, 117);
            this.PressDateL.Name = "PressDateL";
            this.PressDateL.Size = new System.Drawing.Size(100, 15);
            this.PressDateL.Text = "label1";
            this.PressDateL.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.PressDateL.Visible = false;
            // 
            // PressValueL
            // 
            this.PressValueL.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.PressValueL.ForeColor = System.Drawing.Color.FromArgb(99, 182, 81);
            this.PressValueL.Location = new System.Drawing.Point(140, 102);
            this.PressValueL.Name = "PressValueL";
            this.PressValueL.Size = new System.Drawing.Size(100, 15);
            this.PressValueL.Text = "label1";
            this.PressValueL.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.PressValueL.Visible = false;
            // 
            // DetailPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.PressDateL);
            this.Controls.Add(this.PressValueL);
            this.Controls.Add(this.PressDateP);
            this.Controls.Add(this.PressValueP);
            this.Controls.Add(this.PressDate);
            this.Controls.Add(this.PressValue);
            this.Controls.Add(this.TabActiveH);
            this.Controls.Add(this.TabinActiveH);
            this.Controls.Add(this.TabActive);
            this.Controls.Add(this.TabinActive);
            this.Controls.Add(this.lableText);
            this.Controls.Add(this.lbBottomAnchor);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.pictureBoxL);
            this.Controls.Add(this.pictureBoxP);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "DetailPanel";
            this.Size = new System.Drawing.Size(307, 233);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DetailPanel_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DetailPanel_MouseUp);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
