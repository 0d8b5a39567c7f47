/*
 * Shows the name, phone number and e-mail address of the current item's owner. A tapped number or
 * address is passed to the about panel's Call or Email. The labels get their size only in PreShow,
 * which fits them to the control's width and the form's line height and then stacks them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavoRix.Controls
{
    /// <summary>
    /// The owner's contact page for the item on the detail view.
    /// </summary>
    public class Contact : UserControl
    {
        private Label lbName;
        private LinkLabel lbPhone;
        private LinkLabel lbEmail;

        public Contact()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            lbName = new Label();
            lbName.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            lbName.Location = new Point(10, 10);
            lbPhone = new LinkLabel();
            lbPhone.LinkColor = Color.FromArgb(187, 95, 49);
            lbPhone.Click += new EventHandler(lbPhone_Click);
            lbEmail = new LinkLabel();
            lbEmail.LinkColor = Color.FromArgb(187, 95, 49);
            lbEmail.Click += new EventHandler(lbEmail_Click);
            Controls.Add(lbName);
            Controls.Add(lbPhone);
            Controls.Add(lbEmail);
        }

        /// <summary>
        /// Shows the owner that DetailPanel.PreShow stored for the current item.
        /// </summary>
        public void PreShow()
        {
            DetailPanel detailPanel = MainForm.quavoRixLogic.DetailPanel;
            lbName.Text = detailPanel.OwnersName;
            lbPhone.Text = detailPanel.PhoneNumber;
            lbEmail.Text = detailPanel.EmailAdress;
            foreach (Control label in Controls)
            {
                // This leaves 10 pixels on each side, matching the x of 10 that all three labels
                // use.
                label.Width = ClientRectangle.Width - 20;
                // This loop must run before the placing below, since each Bottom depends on this
                // height. With hfont 13 each label is 19 high: the name spans 10 to 29, the phone
                // 39 to 58, and the e-mail starts at 63.
                label.Height = (int)MainForm.quavoRixLogic.MainForm.hfont + 6;
            }
            lbPhone.Location = new Point(10, lbName.Bottom + 10);
            lbEmail.Location = new Point(10, lbPhone.Bottom + 5);
            Visible = true;
            Focus();
        }

        private void lbPhone_Click(object sender, EventArgs e)
        {
            // The label's text is passed as shown on screen.
            MainForm.quavoRixLogic.AboutPanel.Call(lbPhone.Text);
        }

        private void lbEmail_Click(object sender, EventArgs e)
        {
            MainForm.quavoRixLogic.AboutPanel.Email(lbEmail.Text);
        }
    }
}
