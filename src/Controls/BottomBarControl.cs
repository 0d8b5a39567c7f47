/*
 * Paints a dark bottom bar with a title, a credit line, an optional last-sync stamp and an About
 * image button, and passes clicks on that button on to subscribers. All drawing happens in OnPaint
 * from the control's own fields. Setting LastSyncTime stores the time, marks it as set and
 * invalidates the control, so the stamp appears on the next paint. Mouse-downs go to the button's
 * hit test, and the button's click callback raises onAboutClick.
 */
namespace QuavoRix.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using static QuavoRix.Chart.GraphicsUtil;

    public class BottomBarControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Only meaningful once bLastSyncDateSet is true; until then OnPaint draws no stamp, so the
        /// default DateTime value never shows.
        /// </summary>
        private DateTime lastSyncDate_;
        public delegate void OnButtonClick();
        public event OnButtonClick onAboutClick;
        /// <summary>
        /// A DateTime field cannot be null, so this flag records whether LastSyncTime has ever been
        /// assigned.
        /// </summary>
        private bool bLastSyncDateSet = false;
        private System.ComponentModel.IContainer components = null;

        private ImageButton btnAbout;


        public BottomBarControl()
        {
            InitializeComponent();
            // The button is never added to Controls; it is drawn inside OnPaint and hit-tested in
            // OnMouseDown, so its position exists only as the rectangle passed to Draw.
            btnAbout = new ImageButton(null, "About2.gif");
            // Routing the button's click through btnAbout_Click keeps the null check for
            // onAboutClick in one place.
            btnAbout.onClick += new ImageButton.OnClick(btnAbout_Click);

        }

        public DateTime LastSyncTime
        {
            get
            {
                return lastSyncDate_;
            }
            set
            {
                lastSyncDate_ = value;
                // Invalidate queues a repaint, so the new stamp appears without waiting for some
                // other paint trigger.
                bLastSyncDateSet = true;
                Invalidate();
            }
        }



        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rect = this.ClientRectangle;
            Rectangle originalRectangle = rect;

            // The full-area gradient goes first because the one-pixel bands painted after it
            // overwrite its top and bottom rows.
            GradientFill.Fill(g, rect, Color.FromArgb(54, 51, 47), Color.FromArgb(0, 0, 0), GradientFill.FillDirection.LeftToRight);
            Pen p = new Pen(Color.FromArgb(84, 80, 74));
            g.DrawLine(p, originalRectangle.X, originalRectangle.Bottom - 1, originalRectangle.Right, originalRectangle.Bottom - 1);
            p.Dispose();

            // The same one-pixel rectangle is reused, first on the top row and then moved to
            // Bottom - 1 for a matching bottom band.
            Rectangle topBorder = rect;
            topBorder.Height = 1;
            GradientFill.Fill(g, topBorder, Color.FromArgb(72, 68, 63), Color.FromArgb(39, 37, 34), GradientFill.FillDirection.LeftToRight);

            topBorder.Y = rect.Bottom - 1;
            topBorder.Height = 1;
            GradientFill.Fill(g, topBorder, Color.FromArgb(72, 68, 63), Color.FromArgb(39, 37, 34), GradientFill.FillDirection.LeftToRight);


            Font f = new Font("Arial", 7, FontStyle.Bold);
            Brush b = new SolidBrush(Color.FromArgb(204, 105, 46));

            string title = "QuavoRix";
            g.DrawString(title, f, b, originalRectangle.X + 1, originalRectangle.Y + 3);

            // Measuring the title with a trailing space makes the credit text start one
            // space-width after the title.
            int width = (int)g.MeasureString(title + " ", f).Width;

            string title1 = "by Harbor Metrics ";
            // The bold font and the first brush are disposed here because the same variables are
            // about to be reassigned.
            f.Dispose();
            b.Dispose();
            f = new Font("Arial", 7, FontStyle.Regular);
            b = new SolidBrush(Color.FromArgb(147, 141, 130));
            g.DrawString(title1, f, b, originalRectangle.X + 1 + width, originalRectangle.Y + 4);

            int width1 = (int)g.MeasureString(title1, f).Width;

            if (bLastSyncDateSet)
            {
                // Prints month/day then hour:minute, with hh giving a 12-hour-clock hour; for
                // example, day 7 of month 3 at 14:05 prints "Last sync: 03/07 02:05".
                string lastsync = String.Format("Last sync: {0:MM}/{0:dd} {0:hh}:{0:mm}", lastSyncDate_);
                int width2 = (int)g.MeasureString(lastsync, f).Width;
                // Right-aligned by placing the text at the client width minus its measured width.
                g.DrawString(lastsync, f, b, originalRectangle.Width - width2, originalRectangle.Y + 4);
            }
            f.Dispose();
            b.Dispose();


            int iw = btnAbout.SimpleImage.Width;
            int ih = btnAbout.SimpleImage.Height;
            // Centres the button horizontally; for example, a 293-pixel bar and a 21-pixel image
            // give (293 - 21) / 2 = 136.
            int xpos = (originalRectangle.Width - iw) / 2;

            // Keeps the button clear of the title and credit text: if they end at X + 1 + width +
            // width1 = 151, the button moves from 136 to 151. The vertical position stays centred.
            if (xpos < originalRectangle.X + 1 + width + width1) xpos = originalRectangle.X + 1 + width + width1;
            btnAbout.Draw(g, new Rectangle(xpos, (originalRectangle.Height - ih) / 2, iw, ih));
        }

        public void btnAbout_Click()
        {
            // No handler may be attached, and invoking a null event would throw
            // NullReferenceException.
            if (onAboutClick != null)
            {
                onAboutClick();
            }
        }


        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            bool bRepaintRequired = false;

            // Only the About button is hit-tested. When Test reports true for the press point, the
            // bar is invalidated so the button is redrawn; presses elsewhere do nothing.
            if (btnAbout.Test(new System.Drawing.Point(e.X, e.Y)))
            {
                bRepaintRequired = true;
            }
            if(bRepaintRequired)
                Invalidate();
        }





        protected override void Dispose(bool disposing)
        {
            // This is the designer pattern: the container is released only on explicit disposal
            // and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Sets DPI autoscaling against a 96-DPI baseline and a default size of 293 by 54 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BottomBarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "BottomBarControl";
            this.Size = new System.Drawing.Size(293, 54);
            this.ResumeLayout(false);

        }
    }
}
