using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuavoRix.Controls
{
	/// <summary>
	/// This is a TopBar control that packages up all the common hooks that we 
	/// were using for most top bar controls.
	/// </summary>
	public class TopBarControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Object that knows how to draw triangle arrow to indicate
		/// scrolling down or scrolling up.
		/// </summary>
		private SimpleImage imageArrowUp = null;
		private SimpleImage imageArrowDown = null;
		
		/// <summary>
		/// Tells us if the back button is present.
		/// </summary>
		private bool isBackButtonPresent = false;
		
		/// <summary>
		/// Tells us if the refresh button is present.
		/// </summary>
		private bool isRefreshButtonPresent = false;
		
		/// <summary>
		/// Tells us if the options button is present.
		/// </summary>
		private bool isOptionsButtonPresent = false;
		
		/// <summary>
		/// Tells us if the done button is present
		/// </summary>
		private bool isDoneButtonPresent = false;
		
		/// <summary>
		/// Tells us if cancel button is present.
		/// </summary>
		private bool isCancelButtonPresent = false;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// The type of indicator this top bar will have.
		/// </summary>
		public enum ArrowIndicatorType
		{
			/// <summary>
			/// No indicator
			/// </summary>
			None = 0,
			
			///<summary>
			///(+) indicator
			///</summary>
			Up,
			
			///<summary>
			///(-) indicator
			///</summary>
			Down
		};
		
		/// <summary>
		/// The arrow indicator type associated with this TopBar.
		/// </summary>
		private ArrowIndicatorType arrowIndicatorType_ = ArrowIndicatorType.None;

		/// <summary>
		/// This delegate fires when user clicks back Button.
		/// </summary>		
		public delegate void OnButtonClick();
        public event OnButtonClick onBackClick;
        /// <summary>
		/// This delegate fires when user clicks refresh button.
		/// </summary>		
		public event OnButtonClick onRefreshClick;
		
		/// <summary>
		/// This delegate fires when user clicks done button.
		/// </summary>
		public event OnButtonClick onDoneClick;
		
		/// <summary>
		/// This delegate fires when user clicks options button
		/// </summary>
		public event OnButtonClick onOptionsClick;
		
		/// <summary>
		/// This delegate fires when user clicks cancel button
		/// </summary>
		public event OnButtonClick onCancelClick;
		
		/// <summary>
		/// The title of this control.
		/// </summary>
		private string title_;
		
		/// <summary>
		/// The arrow images are loaded once here from embedded resources and only repositioned on
		/// each paint; a missing resource name fails in this constructor, not at draw time.
		/// </summary>
		public TopBarControl()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			title_ = "";
			//using images instead of triangle
			imageArrowUp = new SimpleImage(0,5,"Green_Up.gif");
			// The down image differs in case from the up image; manifest resource names match
			// exactly, so the string must match the embedded file's casing.
			imageArrowDown = new SimpleImage(0,5,"Red_down.gif");
			InitializeComponent();
		}
		
		
		private void cancelButton_onClick()
		{
			// Each click handler raises its event only when a subscriber is attached, so a button
			// with no listener does nothing.
			if(onCancelClick!=null)
			{
				onCancelClick();
			}
		}
		
		
		private void doneButton_onClick()
		{
			if(onDoneClick !=null)
			{
				onDoneClick();
			}
		}
		
		
		private void optionsButton_onClick()
		{
			if(onOptionsClick!=null)
			{
				onOptionsClick();
			}
		}
		
		
		private void refreshButton_onClick()
		{
			if(onRefreshClick !=null)
			{
				onRefreshClick();
			}
		}
		
		
		private void btnBack_Click()
		{
			if(onBackClick!=null)
			{
				onBackClick();
			}
		}
		
		/// <summary>
		/// Sets or retrieves the ArrowIndicator type for this TopBar.
		/// </summary>
		public ArrowIndicatorType ArrowIndicator
		{
			get
			{
				return arrowIndicatorType_;
			}
			set
			{
				// Like Title, setting the arrow queues a repaint, so the new arrow appears at once.
				arrowIndicatorType_ = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Sets/Retrieves title for this top bar.
		/// </summary>
		/// <value>Title of the top bar.</value>
		public string Title
		{
			get
			{
				return title_;
			}
			set
			{
				// Invalidate queues a repaint so the new title, including any truncation, is
				// measured against the current width.
				title_ = value;
				//see if we need to redraw
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Sets or Retrieves the IsBackButtonPresent property.
		/// </summary>
		public bool IsBackButtonPresent
		{
			get
			{
				return isBackButtonPresent;
			}
			set
			{
				isBackButtonPresent = value;
			}
		}
		
		/// <summary>
		/// Determines if the Refresh Button is present.
		/// </summary>
		public bool IsRefreshButtonPresent
		{
			get
			{
				return isRefreshButtonPresent;
			}
			set
			{
				isRefreshButtonPresent = value;
			}
		}
		
		/// <summary>
		/// Determines if the options menu button is present.
		/// </summary>
		/// <returns>True if the button is present.</returns>
		public bool IsOptionsButtonPresent
		{
			get
			{
				return isOptionsButtonPresent;
			}
			set
			{
				isOptionsButtonPresent = value;
			}
		}
		
		/// <summary>
		/// Determines whether the Done button is present
		/// </summary>
		public bool IsDoneButtonPresent
		{
			get
			{
				return isDoneButtonPresent;
			}
			set
			{
				isDoneButtonPresent = value;
			}
		}
		
		/// <summary>
		/// Like the other presence flags, this only stores the value; nothing in this control reads
		/// it when painting.
		/// </summary>
		public bool IsCancelButtonPresent
		{
			get
			{
				return isCancelButtonPresent;
			}
			set
			{
				isCancelButtonPresent = value;
			}
		}
		
		/// <summary>
		/// If we need to show the arrow we will do that when we paint background.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rc = this.ClientRectangle;
			
			//draw background
			QuavoRix.Chart.GraphicsUtil.GradientFill.Fill(g,rc,Color.FromArgb(116,111,103),Color.FromArgb(13,13,13),QuavoRix.Chart.GraphicsUtil.GradientFill.FillDirection.TopToBottom);
			
			//put a line at the bottom
			Pen p = new Pen(Color.FromArgb(56,54,50));
			g.DrawLine(p,rc.X,rc.Bottom-1,rc.Right,rc.Bottom-1);
			p.Dispose();
			
			Font drawFont = new Font("Arial",10.75f,FontStyle.Bold);
			SolidBrush drawBrush = new SolidBrush(Color.FromArgb(252,252,252));
			
			//truncation
			bool bStringTruncated=false;
			// The title may use at most 64% of the width, leaving room for the arrow on the right;
			// on a 240-pixel bar that is 153 pixels.
			int Max_Title_Width = rc.Width*64/100;
			string DisplayText = Title;
			
			// A null Title would fail here, since MeasureString and Substring need a string; the
			// constructor starts it as empty.
			int StringWidth = (int)g.MeasureString(DisplayText,drawFont).Width;

			while(StringWidth>Max_Title_Width)
			{
				// Two characters are dropped per pass. A last character that is still too wide is
				// dropped too, so very narrow bars or very large fonts end with an empty text.
				DisplayText = DisplayText.Substring(0,System.Math.Max(0,DisplayText.Length-2));

				StringWidth = (int)g.MeasureString(DisplayText,drawFont).Width;

				bStringTruncated = true;
			}

			if(bStringTruncated)
			{
				// The ellipsis is added after measuring, so the final drawn text can be slightly
				// wider than the 64% limit, and StringWidth below excludes it.
				DisplayText += "...";
			}

			// Centres using the truncated width before the ellipsis, so a truncated title sits a
			// little right of true centre.
			int Display_Start_X = (rc.Width-StringWidth)/2;
			
			g.DrawString(DisplayText,drawFont,drawBrush,Display_Start_X,(rc.Height/4f)-3);
			drawFont.Dispose();
			drawBrush.Dispose();
			
			if(ArrowIndicator == ArrowIndicatorType.Up)
			{
				imageArrowUp.Y = (rc.Height - imageArrowUp.Height)/2;
				// The arrow's right margin equals its top margin, keeping it inset by the same gap
				// on both sides; for a 30-pixel bar and 20-pixel image, Y is 5 and X is width
				// minus 25.
				imageArrowUp.X = (rc.Width - imageArrowUp.Y - imageArrowUp.Width);
				imageArrowUp.Draw(g);
			}
			else if(ArrowIndicator == ArrowIndicatorType.Down)
			{
				imageArrowDown.Y = (rc.Height - imageArrowDown.Height)/2;
				imageArrowDown.X = (rc.Width - imageArrowDown.Y - imageArrowDown.Width);
				imageArrowDown.Draw(g);
            }
		}
		#region Component Designer generated code
		
		/// <summary>
		/// Clean up any resorces being used by this control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TopBarControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96, 96 );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "TopBarControl";
			this.Size = new System.Drawing.Size( 199, 10 );
			this.ResumeLayout( false );
        }

        #endregion

    }
}
