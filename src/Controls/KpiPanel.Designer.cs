namespace QuavoRix.Controls {
	partial class KpiPanel {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KpiPanel));
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.brownarrow = new System.Windows.Forms.PictureBox();
			this.blackarrow = new System.Windows.Forms.PictureBox();
			this.greyarrow = new System.Windows.Forms.PictureBox();
			try {
				this.Notification = new Microsoft.WindowsCE.Forms.Notification();
			} catch {
			}
			this.greyarrowH = new System.Windows.Forms.PictureBox();
			this.blackarrowH = new System.Windows.Forms.PictureBox();
			this.brownarrowH = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// vScrollBar
			// 
			this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar.Location = new System.Drawing.Point(227, 0);
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(13, 214);
			this.vScrollBar.TabIndex = 1;
			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			// 
			// brownarrow
			// 
			this.brownarrow.Image = ((System.Drawing.Image)(resources.GetObject("brownarrow.Image")));
			this.brownarrow.Location = new System.Drawing.Point(60, 100);
			this.brownarrow.Name = "brownarrow";
			this.brownarrow.Size = new System.Drawing.Size(12, 12);
			this.brownarrow.Visible = false;
			// 
			// blackarrow
			// 
			this.blackarrow.Image = ((System.Drawing.Image)(resources.GetObject("blackarrow.Image")));
			this.blackarrow.Location = new System.Drawing.Point(96, 100);
			this.blackarrow.Name = "blackarrow";
			this.blackarrow.Size = new System.Drawing.Size(12, 12);
			this.blackarrow.Visible = false;
			// 
			// greyarrow
			// 
			this.greyarrow.Image = ((System.Drawing.Image)(resources.GetObject("greyarrow.Image")));
			this.greyarrow.Location = new System.Drawing.Point(78, 100);
			this.greyarrow.Name = "greyarrow";
			this.greyarrow.Size = new System.Drawing.Size(12, 12);
			this.greyarrow.Visible = false;
			// 
			// Notification
			// 
			try {
				this.Notification.Caption = "QuavoRix";
				this.Notification.Text = "notification1";
				this.Notification.ResponseSubmitted += new Microsoft.WindowsCE.Forms.ResponseSubmittedEventHandler(this.Notification_ResponseSubmitted);
			} catch {
			}
			// 
			// greyarrowH
			// 
			this.greyarrowH.Image = ((System.Drawing.Image)(resources.GetObject("greyarrowH.Image")));
			this.greyarrowH.Location = new System.Drawing.Point(82, 122);
			this.greyarrowH.Name = "greyarrowH";
			this.greyarrowH.Size = new System.Drawing.Size(21, 21);
			this.greyarrowH.Visible = false;
			// 
			// blackarrowH
			// 
			this.blackarrowH.Image = ((System.Drawing.Image)(resources.GetObject("blackarrowH.Image")));
			this.blackarrowH.Location = new System.Drawing.Point(104, 122);
			this.blackarrowH.Name = "blackarrowH";
			this.blackarrowH.Size = new System.Drawing.Size(21, 21);
			this.blackarrowH.Visible = false;
			// 
			// brownarrowH
			// 
			this.brownarrowH.Image = ((System.Drawing.Image)(resources.GetObject("brownarrowH.Image")));
			this.brownarrowH.Location = new System.Drawing.Point(60, 122);
			this.brownarrowH.Name = "brownarrowH";
			this.brownarrowH.Size = new System.Drawing.Size(21, 21);
			this.brownarrowH.Visible = false;
			// 
			// KpiPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(13, 13, 13);
			this.Controls.Add(this.greyarrowH);
			this.Controls.Add(this.blackarrowH);
			this.Controls.Add(this.brownarrowH);
			this.Controls.Add(this.greyarrow);
			this.Controls.Add(this.blackarrow);
			this.Controls.Add(this.brownarrow);
			this.Controls.Add(this.vScrollBar);
			this.Name = "KpiPanel";
			this.Size = new System.Drawing.Size(240, 214);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.KpiPanel_Paint);
			this.Resize += new System.EventHandler(this.KpiPanel_Resize);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.VScrollBar vScrollBar;
		private Microsoft.WindowsCE.Forms.Notification Notification;
		private System.Windows.Forms.PictureBox brownarrow;
		private System.Windows.Forms.PictureBox blackarrow;
		private System.Windows.Forms.PictureBox greyarrow;
		private System.Windows.Forms.PictureBox greyarrowH;
		private System.Windows.Forms.PictureBox blackarrowH;
		private System.Windows.Forms.PictureBox brownarrowH;
	}
}
