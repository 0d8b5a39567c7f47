/*
 * Draws a scrolling table of KPI feed items, one row per item: an optional image, a title cut to
 * fit, the current value, the change value coloured by its indicator, and an arrow image. Column
 * widths are percentages of the control width, and the scrollbar's Value is the index of the first
 * visible item. Up and Down keys move a highlighted row, and Enter or a tap passes the item index
 * to onRowClick. Init must run before SetKPI, PreShow or PreHide because they use the row header.
 * Each SetKPI compares indicators with the previous data and can raise a Windows CE notification
 * listing items that newly turned red.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;
using QuavoRix.DM;
using static QuavoRix.Chart.GraphicsUtil;
using QuavoRix.Settings;

namespace QuavoRix.Controls {
	public partial class KpiPanel:UserControl {

		/// <summary>
		/// Static, so every panel shares one settings object; OnPaint refreshes it and rereads
		/// IsColored on each paint.
		/// </summary>
		public static AppSettings settings = new AppSettings();

		/// <summary>
		/// Indicator of each item by position, as of the last SetKPI; Notify reads it before SetKPI
		/// overwrites it.
		/// </summary>
		public List<ItemValue.ValueIndicatorType> listofpreviousindicators = new List<ItemValue.ValueIndicatorType>();
		/// <summary>
		/// Titles queued during one Notify call; emptied at the end of that call.
		/// </summary>
		private List<string> listtonotify = new List<string>();

		/// <summary>
		/// Short titles already announced; Notify removes a title once its item is green, yellow or
		/// unchanged from the snapshot.
		/// </summary>
		public List<string> listofnotifies = new List<string>();

		/// <summary>
		/// Receives the absolute item index (first visible index plus row on screen), not the
		/// screen row.
		/// </summary>
		public delegate void OnRowClickCallback(int number);
		public OnRowClickCallback onRowClick;

		const int shiftBeginX = 2;
		const int shiftBeginXinternal = 2;
		/// <summary>
		/// OnPaint resets this to false at the start of every paint; the category branches in
		/// OnPaint, ColorRow and DrawInfoBar depend on it.
		/// </summary>
		bool bCategoryOnOff = false;
		bool bColorsOnOff = settings.IsColored;
		bool bLastKPI = false;
		bool bSameCategory = false;
		bool bUseImage = false;
		/// <summary>
		/// bSelectedRowShow says whether the highlight is shown; bPreventHideSelectedRow lets one
		/// scrollbar change pass without hiding it; bSelectedRow is set per row during paint so
		/// DrawInfoBar adds the selected arrow.
		/// </summary>
		bool bSelectedRowShow = false;
		bool bPreventHideSelectedRow = false;
		bool bSelectedRow = false;
		/// <summary>
		/// The constructor replaces this with 2.3 times the font height; shiftY centres a 16-pixel
		/// image in that height. Example: font height 13 gives lineHeight 299 / 10 = 29 and shiftY
		/// (29 - 13) / 2 = 8.
		/// </summary>
		int lineHeight = 30;
		int shiftY = 0;

		/// <summary>
		/// Rows drawn in the last paint; taps below them are ignored and DoKeyDown scrolls once the
		/// highlight passes them.
		/// </summary>
		public int numberOfLinesJustDrawing = 0;
		int category = 0;
		/// <summary>
		/// Position of the highlight among the visible rows (0 is the top visible row), not an item
		/// index.
		/// </summary>
		int selectedRowScreenPos = 0;
		/// <summary>
		/// The FirstLineIdx getter reads the scrollbar, so the scrollbar value, not this field, is
		/// the current first line.
		/// </summary>
		int firstLineIdx = 0;

		/// <summary>
		/// Percentages of the total width. Example at width 240 with a 13-pixel scrollbar and no
		/// image: arrow 24, change 48, current 72, and the title gets 240 - 72 - 48 - 24 - 13 = 83.
		/// </summary>
		public static int WIDTH_PERCENT_ARROW = 10;
		public static int WIDTH_PERCENT_VAR = 20;
		public static int WIDTH_PERCENT_CURRENT = 30;
		public static int SHIFTX = 4;
		int wImg = 0, wTitle = 0, wCurrent = 0, wVar = 0, wArrow = 0, wScrollBar = 0;
		const int imgWidth = 16;
		const int imgHeight = 16;

		Font font = new Font("Arial", 8, FontStyle.Regular);

		Brush brushWhite = new SolidBrush(Color.FromArgb(238, 238, 238));
		Brush brushRed = new SolidBrush(Color.FromArgb(163, 82, 82));
		Brush brushGreen = new SolidBrush(Color.FromArgb(117, 156, 109));
		Brush brushYellow = new SolidBrush(Color.FromArgb(203, 197, 134));
		Pen pen = new Pen(Color.FromArgb(64, 61, 56));

		int shiftBeginY = 0;

		KPI kpi = null;
		/// <summary>
		/// Only KpiPanel_Paint writes this field; the constructor, DrawCategories and DrawInfoBar
		/// use locals of the same name.
		/// </summary>
		public static int vfont;
		public int CurrentY = 0;
		int countCharsInName = 0;

		/// <summary>
		/// With no KPI yet, CalcVScrollBar sees zero lines and hides the scrollbar; the column
		/// widths stay zero until a Resize or SetKPI.
		/// </summary>
		public KpiPanel() {
			InitializeComponent();
			Graphics gr = this.CreateGraphics();
			int vfont = (int)gr.MeasureString("Dummy", font).Height;
			lineHeight = (vfont * 23) / 10;
			shiftY = (lineHeight - vfont) / 2;
			gr.Dispose();

			FirstLineIdx = 0;
			CalcVScrollBar();
		}

		public int widthArrow {
			get {
				return wArrow;
			}
		}
		public int widthVar {
			get {
				return wVar;
			}
		}
		public int widthCurrent {
			get {
				return wCurrent;
			}
		}
		public int widthTitle {
			get {
				return wTitle;
			}
		}

		/// <summary>
		/// A user scroll hides the highlight, because selectedRowScreenPos is relative to the view
		/// and would then mark a different item; a scroll made through the FirstLineIdx setter
		/// consumes the flag instead.
		/// </summary>
		private void vScrollBar_ValueChanged(object sender, EventArgs e) {
			if (bPreventHideSelectedRow)
				bPreventHideSelectedRow = false;
			else
				bSelectedRowShow = false;

			Invalidate();
		}

		/// <summary>
		/// Measures twenty 'o' characters and scales to the title width. Example: 20 characters 100
		/// pixels wide and wTitle 83 give 20 * 83 / 100 = 16 characters.
		/// </summary>
		private void CalcCountCharsInName(Graphics gr) {
			int nCount = 20;
			StringBuilder db = new StringBuilder(nCount);
			for (int ii = 0; ii < nCount; ii++)
				db.Append('o');
			int width = (int)gr.MeasureString(db.ToString(), font).Width;
			countCharsInName = (nCount * wTitle) / width;
		}
		private void CalcFieldsDimension(int widthTotal) {
			if (bUseImage)
				wImg = imgWidth + 4;
			else
				wImg = 0;
			wArrow = (widthTotal * WIDTH_PERCENT_ARROW) / 100;
			wVar = (widthTotal * WIDTH_PERCENT_VAR) / 100;
			wCurrent = (widthTotal * WIDTH_PERCENT_CURRENT) / 100;

			wTitle = widthTotal - wImg - wCurrent - wVar - wArrow - wScrollBar;
		}

		/// <summary>
		/// CalcFieldsDimension reads the wScrollBar set here, so callers run this first.
		/// </summary>
		private void CalcVScrollBar() {
			vScrollBar.Minimum = 0;
			vScrollBar.Maximum = NumberOfLinesTotal;
			vScrollBar.LargeChange = NumberOfVisibleLines;
			vScrollBar.Top = 0;
			vScrollBar.Height = this.Height;
			// When every item fits, the bar is hidden and its width goes to the title column.
			if (NumberOfLinesTotal <= NumberOfVisibleLines) {
				vScrollBar.Visible = false;
				wScrollBar = 0;
			} else {
				vScrollBar.Visible = true;
				wScrollBar = vScrollBar.Width;
			}
		}

		/// <summary>
		/// base.OnPaint raises Paint, so KpiPanel_Paint runs before the rows are drawn.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			int numberOfVisibleLines = NumberOfVisibleLines;
			bSameCategory = false;

			settings.Update();
			bCategoryOnOff = false;
			bColorsOnOff = settings.IsColored;
			// Example: 3 items with room for 7 rows draws only 3.
			if(numberOfVisibleLines > NumberOfLinesTotal)
				numberOfVisibleLines = NumberOfLinesTotal;
			// With no KPI the total is 0, so the else branch draws no rows and the panel stays
			// blank.
			if (kpi != null && numberOfVisibleLines == 0) {
				Font f = new Font("Arial", 20, FontStyle.Bold);
				Brush brush = new SolidBrush(Color.White);
				e.Graphics.DrawString("No KPI Data", f, brush, 20, 20);
			} else {
				CalcCountCharsInName(e.Graphics);
				numberOfLinesJustDrawing = 0;
				for (int ii = 0; ii < numberOfVisibleLines; ii++) {
					int idx = ii + FirstLineIdx;
					if (idx >= NumberOfLinesTotal)
						break;
					if (bCategoryOnOff)
						shiftBeginY = 8;
					else
						shiftBeginY = 0;
					CurrentY = shiftBeginY + lineHeight * ii;
					Rectangle rect = new Rectangle(shiftBeginX, CurrentY, Width - shiftBeginX, lineHeight);


					// Comparing with the neighbouring items tells whether this row continues or
					// ends a category group; DrawInfoBar shifts the text from these flags.
					if (idx >= 1 && bCategoryOnOff) {
						if (kpi.FeedItems.GetFeedItemById(idx - 1).Category == kpi.FeedItems.GetFeedItemById(idx).Category)
							bSameCategory = true;
						else
							bSameCategory = false;
					}
					if (idx < NumberOfLinesTotal - 1 && bCategoryOnOff) {
						if (kpi.FeedItems.GetFeedItemById(idx + 1).Category == kpi.FeedItems.GetFeedItemById(idx).Category)
							bLastKPI = false;
						else
							bLastKPI = true;
					}
					if (bColorsOnOff)
						ColorRow(e.Graphics, rect, idx, bSameCategory);

					// The highlight is filled before the row content so the text and arrow draw
					// over it.
					if (bSelectedRowShow == true && ii == selectedRowScreenPos) {
						bSelectedRow = true;
						Brush brush = new SolidBrush(Color.FromArgb(80, 41, 20));
						e.Graphics.FillRectangle(brush, rect.X + 2, rect.Y, rect.Width - 4, rect.Height);
						brush.Dispose();
					} else {
						bSelectedRow = false;
					}

					category = 0;
					CurrentY += category;

					// An exception while drawing one row is swallowed, so the rest of the rows are
					// still drawn and counted.
					try {
						DrawInfoBar(e.Graphics, rect, idx);
					} catch {
					}


					numberOfLinesJustDrawing++;
				}

				category = 0;
			}
		}

		/// <summary>
		/// Draws a gradient band starting 7 pixels above CurrentY with the item's first category
		/// title; the text sits higher or lower depending on whether the font is taller than 15
		/// pixels.
		/// </summary>
		private int DrawCategories(Graphics gr, Rectangle rect, int index) {
			int vfont = (int)gr.MeasureString("Dummy", font).Height;
			if (index != 0) CurrentY += category;

			int yoffset = Convert.ToInt32(font.Size);
			int y = CurrentY - 7;
			Brush brush1 = new SolidBrush(Color.FromArgb(81, 81, 81));
			string title = kpi.FeedItems.GetFeedItemById(index).Category[0].CategoryTitle;
			GradientFill.Fill(gr, new Rectangle(0, y, Width, vfont + 2), Color.FromArgb(37, 37, 37), Color.FromArgb(24, 24, 24), GradientFill.FillDirection.TopToBottom);
			
			if (vfont > 15)
				gr.DrawString(title, font, new SolidBrush(Color.FromArgb(187, 95, 49)), 0, CurrentY - vfont / 2 + 2);
			else
				gr.DrawString(title, font, new SolidBrush(Color.FromArgb(187, 95, 49)), 0, CurrentY - vfont / 2 - 2);

			return yoffset + category;
		}

		private void ColorRow(Graphics gr, Rectangle rect, int index, bool sameCat) {
			int yoffset = Convert.ToInt32(font.Size);
			Brush brush1 = new SolidBrush(Color.FromArgb(47, 43, 42));
			// Uses the item index, not the screen row, so the stripes stay with their items when
			// the list scrolls.
			if (index % 2 == 1) {
				if (sameCat || !bCategoryOnOff) {
					gr.FillRectangle(brush1, rect.X, CurrentY, rect.Width, rect.Height);
				} else
					gr.FillRectangle(brush1, 0, CurrentY, Width, rect.Bottom - CurrentY);

			}
			brush1.Dispose();
		}

		/// <summary>
		/// The columns are laid out left to right by moving x across each width; the values are
		/// right-aligned by subtracting their measured width from the column's right edge. Example
		/// with the widths above: the title starts at 4, the current value ends at 159 and the
		/// change ends at 207, and the arrow is centred in 207..231.
		/// </summary>
		private void DrawInfoBar(Graphics gr, Rectangle rect, int idx) {

			int vfont = (int)gr.MeasureString("Dummy", font).Height;
			FeedItem item = kpi.FeedItems.GetFeedItemById(idx);
			ItemValues itemvalues = item.ItemValues;
			ItemValue firstitemvalue = itemvalues.GetCurrent();
			int y = CurrentY + shiftY;
			int x = rect.X + shiftBeginX;

			if (bUseImage) {
				Image bmp = item.Image;

				gr.DrawImage(bmp, new Rectangle(x, y, imgWidth, imgHeight),
					 0, 0, bmp.Width, bmp.Height,
					 GraphicsUnit.Pixel, new System.Drawing.Imaging.ImageAttributes());

				x += wImg;
			}
			string titleshort;
			titleshort = item.ItemTitle;
			// Example: with 16 characters allowed, a 20-character title becomes its first 16
			// characters plus "...".
			if (titleshort.Length > countCharsInName) {
				titleshort = titleshort.Substring(0, countCharsInName) + "...";
			}

			gr.DrawLine(pen, rect.X, rect.Bottom - 1, rect.Right, rect.Bottom - 1);

			// Centres the text in the row: with lineHeight 29, font height 13 and CurrentY at the
			// row top, the text starts at top + 14 - 6 = top + 8.
			int dvert = rect.Top + (rect.Bottom - CurrentY) / 2 - vfont / 2;
			if (!bSameCategory && bCategoryOnOff)
				dvert += vfont / 2;
			if (bLastKPI && bCategoryOnOff)
				dvert -= vfont / 3;

			gr.DrawString(titleshort, font, brushWhite, x, dvert);
			x += wTitle;
			int width = (int)gr.MeasureString(firstitemvalue.SValueActual, font).Width;
			x += wCurrent;
			gr.DrawString(firstitemvalue.SValueActual, font, brushWhite, x - width, dvert);

			Brush vb = CalculateBrush(firstitemvalue);
			int widthb = (int)gr.MeasureString(firstitemvalue.SValueChange, font).Width;

			x += wVar;
			gr.DrawString(firstitemvalue.SValueChange, font, vb, x - widthb, dvert);

			Image greyarrowimage = greyarrow.Image;
			Image brownarrowimage = brownarrow.Image;
			Image blackarrowimage = blackarrow.Image;
			// Fonts taller than 18 pixels use the 21-pixel arrows; the centring offset still uses
			// the width of the 12-pixel boxes.
			if (vfont > 18) {
				greyarrowimage = greyarrowH.Image;
				brownarrowimage = brownarrowH.Image;
				blackarrowimage = blackarrowH.Image;
			}
			if (bColorsOnOff && (idx % 2) == 1)
				gr.DrawImage(greyarrowimage, x + (wArrow - greyarrow.Width) / 2, dvert + 2);
			else
				if (bColorsOnOff && idx % 2 == 0 || !bColorsOnOff)
					gr.DrawImage(blackarrowimage, x + (wArrow - blackarrow.Width) / 2, dvert + 2);
			if (bSelectedRow)
				gr.DrawImage(brownarrowimage, x + (wArrow - brownarrow.Width) / 2, dvert + 2);

			gr.DrawLine(pen, rect.X, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
		}

		/// <summary>
		/// Returns one of the panel's own brushes, so callers must not dispose it.
		/// </summary>
		private Brush CalculateBrush(ItemValue firstitemvalue) {
			if (firstitemvalue.ValueIndicator == ItemValue.ValueIndicatorType.GreenFront) {
				return brushGreen;
			} else if (firstitemvalue.ValueIndicator == ItemValue.ValueIndicatorType.RedFront) {
				return brushRed;
			} else if (firstitemvalue.ValueIndicator == ItemValue.ValueIndicatorType.YellowFont) {
				return brushYellow;
			} else
				return brushWhite;
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			if (e.Y < shiftBeginY)
				return;

			// Example: lineHeight 29 and a tap at y 70 give screen row 2.
			int ypos = (e.Y - shiftBeginY) / lineHeight;
			if (ypos >= numberOfLinesJustDrawing)
				return;
			int currentIdx = FirstLineIdx + ypos;

			// A tap moves the highlight only while a selection is already visible, and repaints
			// it there; the row callback fires either way.
			if (bSelectedRowShow) {
				selectedRowScreenPos = ypos;
				Invalidate();
			}

			if (onRowClick != null)
				onRowClick(currentIdx);
		}
		/// <summary>
		/// Enter reports the highlighted item only while the highlight is shown and its index is
		/// within the items.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			base.OnKeyPress(e);
			if (e.KeyChar == '\r') {
				if (bSelectedRowShow) {
					int currentIdx = selectedRowScreenPos + FirstLineIdx;
					if (currentIdx >= 0 && currentIdx < NumberOfLinesTotal) {
						if (onRowClick != null)
							onRowClick(currentIdx);
					}
				}
			}
		}
		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);
			if (e.KeyCode == System.Windows.Forms.Keys.Down) {
				DoKeyDown();
			}
			if (e.KeyCode == System.Windows.Forms.Keys.Up) {
				DoKeyUp();
			}
		}

		/// <summary>
		/// The first press only shows the highlight on the top visible row. Later presses move it
		/// up, scroll one line when it passes the top, and stop at item 0.
		/// </summary>
		private void DoKeyUp() {
			if (bSelectedRowShow == false) {
				if (NumberOfLinesTotal > 0) {
					selectedRowScreenPos = 0;
					bSelectedRowShow = true;
					Invalidate();
				}
			} else {
				if ((selectedRowScreenPos + FirstLineIdx) > 0) {
					selectedRowScreenPos--;
					if (selectedRowScreenPos < 0) {
						FirstLineIdx--;
						selectedRowScreenPos = 0;
					}
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Scrolling depends on numberOfLinesJustDrawing, so it follows the rows counted in the
		/// last paint; it stops at the last item.
		/// </summary>
		private void DoKeyDown() {
			if (bSelectedRowShow == false) {
				if (NumberOfLinesTotal > 0) {
					selectedRowScreenPos = 0;
					bSelectedRowShow = true;
					Invalidate();
				}
			} else {
				if ((selectedRowScreenPos + FirstLineIdx) < NumberOfLinesTotal - 1) {
					selectedRowScreenPos++;
					if (selectedRowScreenPos >= numberOfLinesJustDrawing) {
						selectedRowScreenPos--;
						FirstLineIdx++;
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Integer division drops a partly visible bottom row. Example: height 214 and lineHeight
		/// 29 give 7 rows.
		/// </summary>
		int NumberOfVisibleLines {
			get {
				return (ClientRectangle.Height - shiftBeginY) / lineHeight;
			}
		}
		int NumberOfLinesTotal {
			get {
				if (kpi != null)
					return kpi.FeedItems.GetCount();
				else
					return 0;
			}
		}
		int FirstLineIdx {
			get {
				return vScrollBar.Value;
			}
			set {
				// Set before the scrollbar changes so the resulting ValueChanged does not hide the
				// highlight.
				bPreventHideSelectedRow = true;
				firstLineIdx = value;
				vScrollBar.Value = firstLineIdx;
			}
		}

		private void KpiPanel_Resize(object sender, EventArgs e) {
			// Order matters: the scrollbar width must be known before the title width is computed.
			CalcVScrollBar();
			CalcFieldsDimension(Width);
			vScrollBar.LargeChange = NumberOfVisibleLines;
		}

		private void Notification_ResponseSubmitted(object sender, ResponseSubmittedEventArgs e) {
			Process notifyl = new Process();
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);
			// Answering the notice starts QuavoRix.exe from the Programs folder and hides the
			// notice.
			notifyl.StartInfo.FileName = path + "\\QuavoRix.exe";
			notifyl.Start();
			Notification.Visible = false;
		}

		private void KpiPanel_Paint(object sender, PaintEventArgs e) {
			// Measures with the control's Font, not the panel's Arial font used for drawing.
			vfont = (int)e.Graphics.MeasureString("Dummy", this.Font).Height;
		}

		/// <summary>
		/// Set by Init; PreShow, PreHide and SetKPI dereference it.
		/// </summary>
		RowsHeader rowsHeader;

		public void Init(RowsHeader rowsHeader) {
			this.rowsHeader = rowsHeader;
		}

		public void PreShow() {
			rowsHeader.Visible = true;
			Visible = true;
			// Taking focus lets the panel receive the arrow and Enter keys.
			Focus();
		}

		public void PreHide() {
			rowsHeader.Visible = false;
			Visible = false;
		}

		/// <summary>
		/// Expects a non-null KPI. It does not change the scroll position; ShowFromBegin does that.
		/// </summary>
		public void SetKPI(KPI kpi) {
			this.kpi = kpi;
			rowsHeader.IsShowText = kpi.FeedItems.GetCount() > 0;
			rowsHeader.Invalidate();
			// Notify compares the new indicators against the snapshot of the data shown before. On
			// the first call the list is empty, so Notify returns early and nothing is reported.
			if (settings.WillNotify == true) { 
				Notify();
			} 
			try {
				// Snapshots the indicators now shown for the next call. The items are shared by
				// every KPI and already replaced when this runs, so the snapshot cannot wait until
				// the next call.
				listofpreviousindicators.Clear();
				for (int i = 0; i < this.kpi.FeedItems.GetCount(); i++) {
					listofpreviousindicators.Add(this.kpi.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().ValueIndicator);
				}
			} catch {
			}
			CalcVScrollBar();
			CalcFieldsDimension(Width);
			Invalidate();
		}

		/// <summary>
		/// Hides the highlight before scrolling, so scrolling to the top leaves no row marked.
		/// </summary>
		public void ShowFromBegin() {
			bSelectedRowShow = false;
			FirstLineIdx = 0;
		}

		public void Notify() {

			string titles = "";
			StringBuilder sb = new StringBuilder();

			if (listofpreviousindicators.Count < 1)
				return;
			for (int i = 0; i < kpi.FeedItems.GetCount() && i < listofpreviousindicators.Count; i++) {
				// A KPI is queued only when it is red now, was not red in the previous snapshot,
				// and is not already in listofnotifies, so a KPI that stays red raises no second
				// notice. Items are compared by position; those past the end of a shorter
				// snapshot have no previous indicator and are not compared.
				if (kpi.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().ValueIndicator == ItemValue.ValueIndicatorType.RedFront && kpi.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().ValueIndicator != listofpreviousindicators[i] && !listofnotifies.Contains(kpi.FeedItems.GetFeedItemById(i).ItemShortTitle)) {
					listtonotify.Add(kpi.FeedItems.GetFeedItemById(i).ItemShortTitle);

				}
				// An announced title is freed for future notices once its item turns green or
				// yellow or keeps the indicator it had in the snapshot.
				if (((kpi.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().ValueIndicator == ItemValue.ValueIndicatorType.GreenFront) || (kpi.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().ValueIndicator == ItemValue.ValueIndicatorType.YellowFont) || (kpi.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().ValueIndicator == listofpreviousindicators[i])) && listofnotifies.Contains(kpi.FeedItems.GetFeedItemById(i).ItemShortTitle)) {
					listofnotifies.Remove(kpi.FeedItems.GetFeedItemById(i).ItemShortTitle);
				}
			}

			// Joins the titles with ", " and drops the final separator, so A and B become "A, B".
			// Submitting the form raises ResponseSubmitted, which Notification_ResponseSubmitted
			// handles.
			if (listtonotify.Count > 0) {
				for (int i = 0; i < listtonotify.Count; i++) {
					titles += listtonotify[i];
					titles += ", ";
				}
				Notification.Visible = true;
				titles = titles.Substring(0, titles.Length - 2);
				sb.Append("<html><body>");
				sb.Append("<font color=\"#0000FF\"><b>KPI(s) that fell below expectations:<br> " + titles + "</b></font>");
				sb.Append("<br><form method=\"GET\" action=notify>");
				sb.Append("<br><input type=button name='cmd:2' value='Close'>");
				sb.Append("<input type='submit' value='View'>");
				sb.Append("</body></html>");
				Notification.Text = sb.ToString();
			}

			// Records every announced title so it is not queued again while it stays in
			// listofnotifies.
			for (int i = 0; i < listtonotify.Count; i++) {
				listofnotifies.Add(listtonotify[i]);
			}
			listtonotify.Clear();
		}
	}
}
