/*
 * Builds a scrollable about screen whose labels, link labels and pictures are created at fixed
 * positions in InitializeComponent. OnPaint draws a divider line above the purchase text, switches
 * to the smaller images when the measured font height is under 18, sizes the pictures to their
 * images and centers them and several labels across the current width. The host calls Init to
 * record whether it runs on a smartphone, then PreShow and PreHide to reset scrolling and toggle
 * visibility. Clicking a link starts a browser, a mailto handler or a phone call using that link's
 * text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using Microsoft.WindowsMobile.Telephony;

using QuavoRix.Settings;

namespace QuavoRix.Controls
{
    /// <summary>
    /// Build the About Tab Panel
    /// </summary>
    public class AboutPanel : UserControl
    {
        private Label label2;
        private Label label4;
        private Label label5;
        private Label label7;
        private LinkLabel label6;
        private Label label8;
        private Timer timer1;
        private Label label9;
        private PictureBox QuavoRixImage;
        private PictureBox ERImage;
        private LinkLabel phonelab;
        private Label label1;
        private LinkLabel emaillab;
        private PictureBox QuavoRixImageL;
        private PictureBox ERImageL;
        private bool bIsSmartPhone;

        private IContainer components = null;
        private string http = "";
        /// <summary>
        /// Constructing AppSettings reads the registry and writes the values back, so creating this
        /// panel already touches the registry.
        /// </summary>
        private AppSettings set = new AppSettings();
        // Change line color
        private Pen penLine = new Pen(Color.FromArgb(76, 76, 76));

        /// <summary>
        /// Constructor
        /// </summary>
        public AboutPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The pen is owned by this control and is released only on an explicit dispose, not on
            // the finalizer path.
            if (disposing)
                penLine.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutPanel));
            label2 = new Label();
            label4 = new Label();
            label5 = new Label();
            label7 = new Label();
            label6 = new LinkLabel();
            label8 = new Label();
            timer1 = new Timer();
            label9 = new Label();
            QuavoRixImage = new PictureBox();
            ERImage = new PictureBox();
            phonelab = new LinkLabel();
            label1 = new Label();
            emaillab = new LinkLabel();
            QuavoRixImageL = new PictureBox();
            ERImageL = new PictureBox();
            SuspendLayout();
            // 
            // label2
            // 
            label2.ForeColor = Color.White;
            label2.Location = new Point(96, 114);
            label2.Name = "label2";
            label2.Size = new Size(45, 20);
            label2.Text = "by";
            label2.TextAlign = ContentAlignment.TopCenter;
            // 
            // label4
            // 
            label4.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            label4.ForeColor = Color.White;
            label4.Location = new Point(12, 43);
            label4.Name = "label4";
            label4.Size = new Size(215, 20);
            label4.Text = "Personalized Business Intelligence";
            label4.TextAlign = ContentAlignment.TopCenter;
            // 
            // label5
            // 
            label5.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            label5.ForeColor = Color.White;
            label5.Location = new Point(64, 77);
            label5.Name = "label5";
            label5.Size = new Size(100, 20);
            label5.Text = "version 2.0";
            label5.TextAlign = ContentAlignment.TopCenter;
            // 
            // label7
            // 
            label7.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            label7.ForeColor = Color.White;
            label7.Location = new Point(0, 158);
            label7.Name = "label7";
            label7.Size = new Size(225, 39);
            label7.Text = "To find out how to purchase or enhance QuavoRix for your organization, please call us at ";
            // 
            // label6
            // 
            label6.Font = new Font("Tahoma", 9F, FontStyle.Bold | FontStyle.Underline);
            label6.ForeColor = Color.FromArgb(187, 95, 49);
            label6.Location = new Point(47, 60);
            label6.Name = "label6";
            label6.Size = new Size(135, 20);
            label6.TabIndex = 7;
            label6.Text = "www.product.example";
            label6.TextAlign = ContentAlignment.TopCenter;
            label6.Click += new EventHandler(label6_Click);
            // 
            // label8
            // 
            label8.Font = new Font("Tahoma", 8.5F, FontStyle.Bold);
            label8.ForeColor = Color.FromArgb(250, 250, 250);
            label8.Location = new Point(7, 234);
            label8.Name = "label8";
            label8.Size = new Size(227, 25);
            label8.Text = "label8";
            label8.TextAlign = ContentAlignment.TopCenter;
            label8.Visible = false;
            // 
            // timer1
            // 
            timer1.Tick += new EventHandler(timer1_Tick);
            // 
            // label9
            // 
            label9.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            label9.ForeColor = Color.FromArgb(191, 191, 191);
            label9.Location = new Point(4, 232);
            label9.Name = "label9";
            label9.Size = new Size(223, 32);
            label9.Text = "Customize you feed by following this link on your desktop: ";
            label9.Visible = false;
            // 
            // QuavoRixImage
            // 
            QuavoRixImage.Image = (Image)resources.GetObject("QuavoRixImage.Image");
            QuavoRixImage.Location = new Point(64, 17);
            QuavoRixImage.Name = "QuavoRixImage";
            QuavoRixImage.Size = new Size(100, 29);
            // 
            // ERImage
            // 
            ERImage.Image = (Image)resources.GetObject("ERImage.Image");
            ERImage.Location = new Point(64, 139);
            ERImage.Name = "ERImage";
            ERImage.Size = new Size(118, 13);
            // 
            // phonelab
            // 
            phonelab.Font = new Font("Tahoma", 7F, FontStyle.Underline);
            phonelab.ForeColor = Color.FromArgb(187, 95, 49);
            phonelab.Location = new Point(0, 182);
            phonelab.Name = "phonelab";
            phonelab.Size = new Size(76, 15);
            phonelab.TabIndex = 15;
            phonelab.Text = "555-555-0100";
            phonelab.Click += new EventHandler(phonelab_Click);
            // 
            // label1
            // 
            label1.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            label1.ForeColor = Color.White;
            label1.Location = new Point(61, 183);
            label1.Name = "label1";
            label1.Size = new Size(45, 15);
            label1.Text = "or email";
            // 
            // emaillab
            // 
            emaillab.Font = new Font("Tahoma", 7F, FontStyle.Underline);
            emaillab.ForeColor = Color.FromArgb(187, 95, 49);
            emaillab.Location = new Point(0, 195);
            emaillab.Name = "emaillab";
            emaillab.Size = new Size(157, 15);
            emaillab.TabIndex = 17;
            emaillab.Text = "info@vendor.example";
            emaillab.Click += new EventHandler(emaillab_Click);
            // 
            // QuavoRixImageL
            // 
            QuavoRixImageL.Image = (Image)resources.GetObject("QuavoRixImageL.Image");
            QuavoRixImageL.Location = new Point(140, 239);
            QuavoRixImageL.Name = "QuavoRixImageL";
            QuavoRixImageL.Size = new Size(55, 16);
            QuavoRixImageL.Visible = false;
            // 
            // ERImageL
            // 
            ERImageL.Image = (Image)resources.GetObject("ERImageL.Image");
            ERImageL.Location = new Point(122, 255);
            ERImageL.Name = "ERImageL";
            ERImageL.Size = new Size(79, 9);
            ERImageL.Visible = false;
            // 
            // AboutPanel
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = SystemColors.Desktop;
            Controls.Add(ERImageL);
            Controls.Add(QuavoRixImageL);
            Controls.Add(emaillab);
            Controls.Add(label1);
            Controls.Add(phonelab);
            Controls.Add(ERImage);
            Controls.Add(QuavoRixImage);
            Controls.Add(label9);
            Controls.Add(label8);
            Controls.Add(label6);
            Controls.Add(label7);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label2);
            ForeColor = Color.White;
            Name = "AboutPanel";
            Size = new Size(240, 268);
            KeyUp += new KeyEventHandler(AboutPanel_KeyUp);
            ResumeLayout(false);
        }

        /// <summary>
        /// Method: Center a Label on the Control
        /// </summary>
        /// <param name="label"></param>
        private void CenterLabel(Label label)
        {
            // Integer division drops the odd pixel, e.g. a 240-wide panel and a 45-wide label give
            // (240 - 45) / 2 = 97.
            int x_Loc = (Width - label.Width) / 2;
            label.Left = x_Loc;
        }

        /// <summary>
        /// Method: Center Pictures on the Control
        /// </summary>
        private void CenterImage(PictureBox picture)
        {
            int x_Loc = (Width - picture.Width) / 2;
            picture.Left = x_Loc;
        }

        private void AboutPanel_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                // AutoScrollPosition reads back as negative offsets but is set with positive ones,
                // hence the negation; reading (0, -48) sets (0, 32), moving 16 pixels toward the
                // top.
                AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y - 16);
            }
            if (e.KeyCode == Keys.Down)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + 16);
            }
        }

        /// <summary>
        /// Launch a web site
        /// </summary>
        private void label6_Click(object sender, EventArgs e)
        {
            Process.Start("iexplore.exe", "http://www.product.example/");
        }

        /// <summary>
        /// Read Settings: Check for URL changes
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            set.Update();
            if (set.IsSecure)
            {
                http = "https://";
            }
            else
            {
                http = "http://";
            }

            if (set.Url.EndsWith("/"))
            {
                set.Url = set.Url.Substring(0, set.Url.Length - 1);
            }
            label8.Text = http + set.Url + "/Admin";
        }

        private void emaillab_Click(object sender, EventArgs e)
        {
            Email(emaillab.Text);
        }

        private void phonelab_Click(object sender, EventArgs e)
        {
            Call(phonelab.Text);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draw line above the purchase text.
            int iLine = label7.Top - 7;
            e.Graphics.DrawLine(penLine, 0, iLine, Width, iLine);

            // new font approach
            float height = e.Graphics.MeasureString("Dummy", Font).Height;
            // Under 18 pixels the images from the hidden QuavoRixImageL and ERImageL boxes replace
            // the visible ones, and later paints never restore the larger images.
            if (height < 18)
            {
                QuavoRixImage.Image = QuavoRixImageL.Image;
                ERImage.Image = ERImageL.Image;
            }
            // Sizing each picture to its current image makes the centering below use the real
            // image width.
            QuavoRixImage.Size = QuavoRixImage.Image.Size;
            ERImage.Size = ERImage.Image.Size;

            
            // Centering runs on every paint so positions follow the current Width after a resize.
            CenterImage(QuavoRixImage);
            CenterImage(ERImage);
            CenterLabel(label2);
            CenterLabel(label4);
            CenterLabel(label5);
            CenterLabel(label6);
            CenterLabel(label8);
        }

        /// <summary>
        /// Method: Init
        /// </summary>
        public void Init(bool bIsSmartPhone)
        {
            this.bIsSmartPhone = bIsSmartPhone;
        }

        /// <summary>
        /// Method: Pre Show 
        /// Called before control is shown
        /// </summary>
        public void PreShow()
        {
            // Each showing starts scrolled to the top.
            AutoScrollPosition = new Point(0, 0);

            // Make sure the web site link is not in the Tab 
            // list on a desktop.
            if (!bIsSmartPhone)
            {
                label6.TabStop = false;
            }

            // Stretching label7 to the client width lets its wrapped text span the whole panel.
            label7.Width = ClientRectangle.Width;
            Visible = true;
            Focus();
        }

        /// <summary>
        /// Method: Pre Hide 
        /// Called before control is hidden
        /// </summary>
        public void PreHide()
        {
            Visible = false;
        }

        /// <summary>
        /// Method: Call a phone number
        /// </summary>
        public void Call(string phonenumber)
        {
            // A new Phone is created per call and the link text is passed unchanged, dashes
            // included.
            Phone p = new Phone();
            p.Talk(phonenumber, true);
        }

        /// <summary>
        /// Method: Start the mail client to send an email
        /// </summary>
        public void Email(string email)
        {
            // This opens the default mail handler through a mailto URI with the subject preset to
            // QuavoRix.
            Process.Start("mailto:" + email + "?subject=QuavoRix", "");
        }
    }
}
