/*
 * A settings panel for a Windows Mobile client that edits server, feed, secure connection, refresh
 * rate, row colouring and alert options, and copies them to and from an AppSettings object. Call
 * Init, then SetApplicationSettings, then PreShow each time the panel appears; PreShow loads the
 * controls, snapshots the starting values and, when activated, asks the server for the feed list.
 * Save writes the controls back and commits them, and the IsAnyParameterChanged and
 * IsRefreshRateChanged properties compare against the PreShow snapshot. The Activate and Reset
 * buttons are drawn in Paint and hit-tested in MouseUp, which calls into the shared controller on
 * MainForm. Whether tbUrl is enabled is the panel's record of the activation state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Net;
using System.IO;
using System.Xml;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.Utilities;
using QuavoRix.DM;
using QuavoRix.BL;
using QuavoRix.Settings;

namespace QuavoRix.Controls
{
    /// <summary>
    /// A user control whose fields are shared across the methods below, so their order of calls
    /// matters.
    /// </summary>
    public class OptionsPanel : UserControl
    {
        private Label label3;
        private Label label4;
        private ComboBox cbRefreshTime;
        private Label label5;
        private TextBox tbFeedId;
        private CheckBox cbCategory;
        public CheckBox cbColorRows;
        public CheckBox cbNotify;
        private Label label1;
        private PictureBox ResetButton;
        public PictureBox ActivateButton;
        private PictureBox ResetButtonL;
        public PictureBox ActivateButtonL;
        public PictureBox ListView;
        public PictureBox ListViewL;
        private LinkLabel linkLabel1;
        public CheckBox cbSecure;
        public TextBox tbUrl;
        private ComboBox cbFeeds;
        private Label linkdesc;
        private Label adminlink;
        public AppSettings appSettings;
        private bool bLastSaveResultSuccess;
        public bool bIsSmartPhone;
        private InputPanel inputPanel1;
        /// <summary>
        /// Holds -1 from the constructor until PreShow stores the current rate, so
        /// IsRefreshRateChanged reports a change before the first PreShow.
        /// </summary>
        private int savedRefreshRateInMinutes;
        private string strSavedUrl;
        private string strSavedFeedId;
        private bool bSavedSecure;
        private bool bSavedCategory;
        private bool bSavedActivated;
        /// <summary>
        /// Set by PopulateFeeds from cbSecure just before it builds the request URL.
        /// </summary>
        private string strHttp;
        /// <summary>
        /// Built by ManageXMLNamespace for each new document and read by ParseforErrors and
        /// ParseforFeeds, so it must be rebuilt after doc is replaced.
        /// </summary>
        private XmlNamespaceManager xnsm;
        private XmlDocument doc;
        /// <summary>
        /// The feed names from the last successful PopulateFeeds, in the order they were added to
        /// cbFeeds.
        /// </summary>
        private List<string> luserFeeds;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The four PictureBox buttons start hidden and serve as image holders and bounds for Paint
        /// and MouseUp. cbFeeds sits at the same point as tbFeedId, and only one of the two is
        /// shown at a time.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsPanel));
            this.label3 = new System.Windows.Forms.Label();
            this.tbUrl = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbRefreshTime = new System.Windows.Forms.ComboBox();
            this.cbSecure = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbFeedId = new System.Windows.Forms.TextBox();
            this.cbCategory = new System.Windows.Forms.CheckBox();
            this.cbColorRows = new System.Windows.Forms.CheckBox();
            this.cbNotify = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ActivateButton = new System.Windows.Forms.PictureBox();
            this.ResetButton = new System.Windows.Forms.PictureBox();
            this.ResetButtonL = new System.Windows.Forms.PictureBox();
            this.ActivateButtonL = new System.Windows.Forms.PictureBox();
            this.ListView = new System.Windows.Forms.PictureBox();
            this.ListViewL = new System.Windows.Forms.PictureBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.cbFeeds = new System.Windows.Forms.ComboBox();
            this.linkdesc = new System.Windows.Forms.Label();
            this.adminlink = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(25, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 20);
            this.label3.Text = "Server:";
            // 
            // tbUrl
            // 
            this.tbUrl.Location = new System.Drawing.Point(77, 20);
            this.tbUrl.Name = "tbUrl";
            this.tbUrl.Size = new System.Drawing.Size(125, 21);
            this.tbUrl.TabIndex = 1;
            this.tbUrl.Text = "tbUrl";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(27, 130);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(133, 16);
            this.label4.Text = "Data Refresh Rate";
            // 
            // cbRefreshTime
            // 
            this.cbRefreshTime.Location = new System.Drawing.Point(27, 150);
            this.cbRefreshTime.Name = "cbRefreshTime";
            this.cbRefreshTime.Size = new System.Drawing.Size(100, 22);
            this.cbRefreshTime.TabIndex = 4;
            // 
            // cbSecure
            // 
            this.cbSecure.ForeColor = System.Drawing.Color.White;
            this.cbSecure.Location = new System.Drawing.Point(25, 109);
            this.cbSecure.Name = "cbSecure";
            this.cbSecure.Size = new System.Drawing.Size(171, 20);
            this.cbSecure.TabIndex = 3;
            this.cbSecure.Text = "Use Secure Connection";
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(25, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 16);
            this.label5.Text = "Feed ID:";
            // 
            // tbFeedId
            // 
            this.tbFeedId.Location = new System.Drawing.Point(77, 55);
            this.tbFeedId.Name = "tbFeedId";
            this.tbFeedId.Size = new System.Drawing.Size(125, 21);
            this.tbFeedId.TabIndex = 2;
            this.tbFeedId.Text = "tbFeedId";
            // 
            // cbCategory
            // 
            this.cbCategory.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.cbCategory.ForeColor = System.Drawing.Color.White;
            this.cbCategory.Location = new System.Drawing.Point(27, 154);
            this.cbCategory.Name = "cbCategory";
            this.cbCategory.Size = new System.Drawing.Size(225, 20);
            this.cbCategory.TabIndex = 5;
            this.cbCategory.Text = "Show Categories";
            this.cbCategory.Visible = false;
            // 
            // cbColorRows
            // 
            this.cbColorRows.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.cbColorRows.ForeColor = System.Drawing.SystemColors.Window;
            this.cbColorRows.Location = new System.Drawing.Point(27, 178);
            this.cbColorRows.Name = "cbColorRows";
            this.cbColorRows.Size = new System.Drawing.Size(225, 20);
            this.cbColorRows.TabIndex = 6;
            this.cbColorRows.Text = "Alternating Row Colors";
            // 
            // cbNotify
            // 
            this.cbNotify.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.cbNotify.ForeColor = System.Drawing.SystemColors.Window;
            this.cbNotify.Location = new System.Drawing.Point(27, 198);
            this.cbNotify.Name = "cbNotify";
            this.cbNotify.Size = new System.Drawing.Size(225, 20);
            this.cbNotify.TabIndex = 7;
            this.cbNotify.Text = "KPI Alerts";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(25, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(135, 20);
            this.label1.Text = "Configure Data Feed";
            // 
            // ActivateButton
            // 
            this.ActivateButton.Image = ((System.Drawing.Image)(resources.GetObject("ActivateButton.Image")));
            this.ActivateButton.Location = new System.Drawing.Point(27, 221);
            this.ActivateButton.Name = "ActivateButton";
            this.ActivateButton.Size = new System.Drawing.Size(354, 48);
            this.ActivateButton.Visible = false;
            // 
            // ResetButton
            // 
            this.ResetButton.Image = ((System.Drawing.Image)(resources.GetObject("ResetButton.Image")));
            this.ResetButton.Location = new System.Drawing.Point(25, 275);
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.Size = new System.Drawing.Size(354, 48);
            this.ResetButton.Visible = false;
            this.ResetButton.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // ResetButtonL
            // 
            this.ResetButtonL.Image = ((System.Drawing.Image)(resources.GetObject("ResetButtonL.Image")));
            this.ResetButtonL.Location = new System.Drawing.Point(105, 180);
            this.ResetButtonL.Name = "ResetButtonL";
            this.ResetButtonL.Size = new System.Drawing.Size(177, 24);
            this.ResetButtonL.Visible = false;
            // 
            // ActivateButtonL
            // 
            this.ActivateButtonL.Image = ((System.Drawing.Image)(resources.GetObject("ActivateButtonL.Image")));
            this.ActivateButtonL.Location = new System.Drawing.Point(105, 150);
            this.ActivateButtonL.Name = "ActivateButtonL";
            this.ActivateButtonL.Size = new System.Drawing.Size(177, 24);
            this.ActivateButtonL.Visible = false;
            // 
            // ListView
            // 
            this.ListView.Image = ((System.Drawing.Image)(resources.GetObject("ListView.Image")));
            this.ListView.Location = new System.Drawing.Point(25, 210);
            this.ListView.Name = "ListView";
            this.ListView.Size = new System.Drawing.Size(354, 48);
            this.ListView.Visible = false;
            // 
            // ListViewL
            // 
            this.ListViewL.Image = ((System.Drawing.Image)(resources.GetObject("ListViewL.Image")));
            this.ListViewL.Location = new System.Drawing.Point(105, 144);
            this.ListViewL.Name = "ListViewL";
            this.ListViewL.Size = new System.Drawing.Size(177, 24);
            this.ListViewL.Visible = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.linkLabel1.Location = new System.Drawing.Point(27, 321);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(10, 20);
            this.linkLabel1.TabIndex = 8;
            this.linkLabel1.Text = "1";
            // 
            // cbFeeds
            // 
            this.cbFeeds.Location = new System.Drawing.Point(77, 55);
            this.cbFeeds.Name = "cbFeeds";
            this.cbFeeds.Size = new System.Drawing.Size(141, 22);
            this.cbFeeds.TabIndex = 2;
            this.cbFeeds.Visible = false;
            // 
            // linkdesc
            // 
            this.linkdesc.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.linkdesc.ForeColor = System.Drawing.Color.White;
            this.linkdesc.Location = new System.Drawing.Point(25, 79);
            this.linkdesc.Name = "linkdesc";
            this.linkdesc.Size = new System.Drawing.Size(271, 32);
            this.linkdesc.Text = "To configure Feeds and KPI's, type this URL in on your desktop:";
            // 
            // adminlink
            // 
            this.adminlink.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.adminlink.ForeColor = System.Drawing.Color.White;
            this.adminlink.Location = new System.Drawing.Point(27, 93);
            this.adminlink.Name = "adminlink";
            this.adminlink.Size = new System.Drawing.Size(269, 13);
            this.adminlink.Text = "http://";
            // 
            // OptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.Controls.Add(this.cbRefreshTime);
            this.Controls.Add(this.cbFeeds);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.ListViewL);
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.ResetButtonL);
            this.Controls.Add(this.ActivateButtonL);
            this.Controls.Add(this.ResetButton);
            this.Controls.Add(this.ActivateButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbNotify);
            this.Controls.Add(this.cbColorRows);
            this.Controls.Add(this.cbCategory);
            this.Controls.Add(this.cbSecure);
            this.Controls.Add(this.tbUrl);
            this.Controls.Add(this.tbFeedId);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.adminlink);
            this.Controls.Add(this.linkdesc);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "OptionsPanel";
            this.Size = new System.Drawing.Size(307, 331);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OptionsPanel_Paint);
            this.Resize += new System.EventHandler(this.OptionsPanel_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OptionsPanel_MouseUp);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Created only by Init on non-smartphone devices, so it stays null otherwise.
        /// </summary>
        private Button btnReset = null;
        private IContainer components = null;
        /// <summary>
        /// Written by Paint from appSettings.IsActivated and read by MouseUp, so a tap acts on the
        /// label of the last paint.
        /// </summary>
        private string strActivateText = "Activate";
        /// <summary>
        /// Restored as the back colour of the text boxes when they lose focus; nothing shown here
        /// assigns it after construction.
        /// </summary>
        private Color tmpColor = default(Color);
        public OptionsPanel()
        {
            InitializeComponent();
            // As on the device, a tap on the panel does not select it; desktop Windows Forms would,
            // and would select its first box and scroll to it between the press and the release.
            SetStyle(ControlStyles.Selectable, false);
            // The order of these five entries must match the indices used by setCbRefreshTime and
            // getRefreshRateFromCb.
            cbRefreshTime.Items.Add("none");
            cbRefreshTime.Items.Add("15 min");
            cbRefreshTime.Items.Add("1 hour");
            cbRefreshTime.Items.Add("4 hour");
            cbRefreshTime.Items.Add("1 day");
            savedRefreshRateInMinutes = -1;
        }

        /// <summary>
        /// Rounds a minute count up to the next listed step: 0 selects "none", 30 selects "1 hour",
        /// 100 selects "4 hour" and 2000 selects "1 day". Negative values pass the first step test
        /// and select "15 min".
        /// </summary>
        private void setCbRefreshTime(int refreshRateInMinutes)
        {
            if (refreshRateInMinutes == 0)
            {
                cbRefreshTime.SelectedIndex = 0;
                return;
            }
            if (refreshRateInMinutes <= 15)
            {
                cbRefreshTime.SelectedIndex = 1;
                return;
            }
            if (refreshRateInMinutes <= 60)
            {
                cbRefreshTime.SelectedIndex = 2;
                return;
            }
            if (refreshRateInMinutes <= 240)
            {
                cbRefreshTime.SelectedIndex = 3;
                return;
            }
            cbRefreshTime.SelectedIndex = 4;
        }

        /// <summary>
        /// The inverse of setCbRefreshTime for the five listed steps: index 3 gives 240 and index 4
        /// gives 1440. Any other index, including -1 for no selection, gives 0.
        /// </summary>
        private int getRefreshRateFromCb(int selectedIndex)
        {
            int i = 0;
            switch(selectedIndex)
            {
                case 0: i = 0; break;
                case 1: i = 15; break;
                case 2: i = 60; break;
                case 3: i = 60 * 4; break;
                case 4: i = 60 * 24; break;
                default: i = 0; break;
            }
            return i;
        }

        /// <summary>
        /// Swaps the free-text feed box for a combo filled from the server. The text box stays in
        /// front until the combo holds the feeds, so after a failure the saved feed id is shown and
        /// saved. Network, XML and parse failures propagate to the caller; PreShow ignores them and
        /// isActivated shows their message. The scheme comes from cbSecure, not from
        /// appSettings.IsSecure.
        /// </summary>
        private void PopulateFeeds()
        {
            cbFeeds.Visible = false;
            tbFeedId.Visible = true;

            // Keeps the combo aligned with the text box it replaces.
            cbFeeds.Left = tbFeedId.Left;
            cbFeeds.Items.Clear();
            string strURLtoUse;
            if (cbSecure.Checked == false)
                strHttp = "http://";
            else
                strHttp = "https://";
            // The URL is the scheme, the stored server and the service path with the registry id,
            // so the request uses appSettings.Url even if tbUrl has been edited since.
            strURLtoUse = strHttp + appSettings.Url + GenerateURL();

            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(strURLtoUse);
            // The timeout is in milliseconds, so 20000 waits up to 20 seconds.
            webRequest.Timeout = 20000;
            webRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // A failed request throws here, before the try block, and no response exists to close.
            System.Net.WebResponse webResponse = webRequest.GetResponse();
            string strReturn;
            // The response is closed even when reading its body fails.
            try
            {
                Stream stream = webResponse.GetResponseStream();
                StreamReader srd = new StreamReader(stream);
                strReturn = srd.ReadToEnd();
                srd.Close();
                stream.Close();
            }
            finally
            {
                webResponse.Close();
            }
            doc = new XmlDocument();
            doc.LoadXml(strReturn);
            ManageXMLNamespace();
            // If the error check does not report success, the text box stays in front.
            if (!ParseforErrors())
            {
                return;
            }
            luserFeeds = ParseforFeeds();
            for (int i = 0; i < luserFeeds.Count; i++)
            {
                cbFeeds.Items.Add(luserFeeds[i]);
            }
            // An index of 0 and a missing id (-1) both end with the first feed selected. With no
            // feeds, selecting index 0 throws, which leaves the text box in front.
            if (cbFeeds.Items.IndexOf(this.appSettings.FeedId) > 0)
            {
                cbFeeds.SelectedIndex = cbFeeds.Items.IndexOf(this.appSettings.FeedId);
            }
            else
                cbFeeds.SelectedIndex = 0;
            cbFeeds.Visible = true;
            tbFeedId.Visible = false;
        }
        /// <summary>
        /// Returns what FeedErrors.CheckForErrors reports; if that call throws, its message is
        /// shown and false is returned.
        /// </summary>
        private bool ParseforErrors()
        {
            bool bNoErrors = false;
            XmlNode root = doc.DocumentElement;
            FeedErrors fe = new FeedErrors(root, xnsm);
            try
            {
                bNoErrors = fe.CheckForErrors();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return bNoErrors;
            }
            return bNoErrors;
        }

        /// <summary>
        /// Reads the feed names through FeedList, using the namespace manager set up by
        /// ManageXMLNamespace.
        /// </summary>
        private List<string> ParseforFeeds()
        {
            XmlNode root = doc.DocumentElement;
            FeedList fList = new FeedList(root, xnsm);
            return fList.ListofFeeds;
        }

        /// <summary>
        /// Registers the "quavorix" prefix first as the empty namespace. If the root element
        /// declares a default xmlns, the prefix is then rebound to that URI. This lets XPath
        /// queries using "quavorix:" match elements whether or not the feed XML carries a default
        /// namespace.
        /// </summary>
        private void ManageXMLNamespace()
        {
            xnsm = new XmlNamespaceManager(doc.NameTable);
            xnsm.AddNamespace("quavorix", "");
            // Only a default-namespace declaration has the local name "xmlns"; prefixed
            // declarations such as xmlns:x have the prefix as local name and are skipped.
            foreach (XmlAttribute attr in doc.SelectSingleNode("/*").Attributes)
            {
                if (attr.LocalName == "xmlns")
                {
                    xnsm.AddNamespace("quavorix", attr.Value);
                }
            }
        }

        /// <summary>
        /// Reads the GUID value from the QuavoRix key under HKEY_LOCAL_MACHINE. Any failure,
        /// including a value that is not a string, returns an empty string instead of throwing.
        /// </summary>
        private string LoadRegistryGuid()
        {
            try
            {
                Microsoft.WindowsMobile.Utilities.Registry.HKey hkey = Microsoft.WindowsMobile.Utilities.Registry.HKey.LocalMachine;
                IntPtr rootKeyPtr = Microsoft.WindowsMobile.Utilities.Registry.GetRootKey(hkey);
                return (string)Microsoft.WindowsMobile.Utilities.Registry.GetValue(rootKeyPtr, @"QuavoRix", @"GUID");
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Yields the service path and query that PopulateFeeds appends after the server name.
        /// </summary>
        private string GenerateURL()
        {

            return "/M/Service.svc/GetMyFeeds?MobileID=" + LoadRegistryGuid();
        }

        /// <summary>
        /// Narrows any child whose right edge lies past the screen width less 30 pixels, keeping
        /// its left edge. With a 240 pixel screen and a control whose Right is 230, the limit is
        /// 210 and the control loses 20 pixels of width.
        /// </summary>
        private void CheckWidths()
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i].Right > Screen.PrimaryScreen.Bounds.Width - 30)
                {
                    this.Controls[i].Width = this.Controls[i].Width -(this.Controls[i].Right - Screen.PrimaryScreen.Bounds.Width + 30);


                }
            }
        }

        /// <summary>
        /// Wired only by Init on non-smartphone devices, where inputPanel1 is also created; the
        /// soft keyboard opens while the box has focus.
        /// </summary>
        private void tbUrl_GotFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = true;
            tbUrl.BackColor = Color.Beige;
        }

        private void tbUrl_LostFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = false;
            tbUrl.BackColor = tmpColor;
        }

        private void tbFeedId_GotFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = true;
            tbFeedId.BackColor = Color.Beige;
        }

        private void tbFeedId_LostFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = false;
            tbFeedId.BackColor = tmpColor;
        }

        /// <summary>
        /// Handles clicks on ResetButton and on the btnReset created in Init.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetAllSettings();
        }

        /// <summary>
        /// On smartphones the URL box is stretched to end 5 pixels short of the client area's right
        /// edge.
        /// </summary>
        private void OptionsPanel_Resize(object sender, EventArgs e)
        {
            if (bIsSmartPhone)
            {
                tbUrl.Width = ClientRectangle.Width - tbUrl.Left - 5;
            }
        }

        /// <summary>
        /// The Activate/Reset buttons are painted here rather than shown, only on non-smartphone
        /// devices. A sample string taller than 18 pixels selects the large 354x48 images,
        /// otherwise the 177x24 set; the "Activate" state uses the ListView images and the
        /// "Deactivate" state the ActivateButton images.
        /// </summary>
        private void OptionsPanel_Paint(object sender, PaintEventArgs e)
        {
            if (!bIsSmartPhone)
            {
                System.Drawing.Font f = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold);
                int buttonwidth = 280;
                int buttonheight = 38;
                Brush b = new SolidBrush(Color.FromArgb(187, 95, 49));
                if (appSettings.IsActivated)
                {
                    strActivateText = "Deactivate";
                    b = new SolidBrush(Color.White);
                }
                else
                {
                    strActivateText = "Activate";
                    b=  new SolidBrush(Color.FromArgb(187, 95, 49));
                }

                if (e.Graphics.MeasureString("Dummy", f).Height > 18)
                {
                    buttonheight = 48;
                    buttonwidth = 354;
                    if (strActivateText == "Activate")
                        e.Graphics.DrawImage(ListView.Image, ActivateButton.Left, ActivateButton.Top);
                    else
                        e.Graphics.DrawImage(ActivateButton.Image, ActivateButton.Left, ActivateButton.Top);
                    e.Graphics.DrawImage(ResetButton.Image, ResetButton.Left, ResetButton.Top);
                }
                else
                {
                    buttonheight = 24;
                    buttonwidth = 177;
                    if (strActivateText == "Activate")
                        e.Graphics.DrawImage(ListViewL.Image, ActivateButton.Left, ActivateButton.Top);
                    else
                        e.Graphics.DrawImage(ActivateButtonL.Image, ActivateButton.Left, ActivateButton.Top);
                    e.Graphics.DrawImage(ResetButtonL.Image, ResetButton.Left, ResetButton.Top);
                }

                // Centres the label in the drawn button: with the large set, a label 60 pixels
                // wide starts at Left + 177 - 30.
                e.Graphics.DrawString(strActivateText, f,
                                        b,
                                        ActivateButton.Left + buttonwidth / 2 - e.Graphics.MeasureString(strActivateText, new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold)).Width / 2.0f,
                                        ActivateButton.Top + buttonheight / 2 - e.Graphics.MeasureString(strActivateText, new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold)).Height / 2.0f);

                e.Graphics.DrawString("Reset", f,
                                        new SolidBrush(Color.White),
                                        ResetButton.Left + buttonwidth / 2 - e.Graphics.MeasureString("Reset", new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold)).Width / 2.0f,
                                        ResetButton.Top + buttonheight / 2 - e.Graphics.MeasureString("Reset", new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Bold)).Height / 2.0f);
            }
        }

        /// <summary>
        /// Hit tests use strict comparisons, so a tap on a button's border is ignored, and the
        /// areas are the PictureBoxes' full bounds whatever image size Paint chose.
        /// </summary>
        private void OptionsPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.X > ActivateButton.Left && e.X < ActivateButton.Right
               && e.Y > ActivateButton.Top && e.Y < ActivateButton.Bottom)
            {
                if (strActivateText == "Activate")
                {
                    // Activation continues on the activation panel, which becomes the current
                    // panel.
                    MainForm.quavoRixLogic.ActivateinOptions("Activate");
                    MainForm.quavoRixLogic.currentPanel = QuavoRixLogicController.CurrentPanel.Activation;
                    MainForm.quavoRixLogic.ActivatePanel.Preshow();
                }
                else
                {
                    if ((MessageBox.Show("Are you sure you want to Deactivate the Device?",
                        "Deactivate", MessageBoxButtons.YesNo, MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1)) == DialogResult.Yes)
                    {
                        MainForm.quavoRixLogic.ActivateinOptions("Deactivate");
                        this.Refresh();

                    }
                }
            }
            else if (e.X > ResetButton.Left && e.X < ResetButton.Right
               && e.Y > ResetButton.Top && e.Y < ResetButton.Bottom)
            {
                // Reset only changes the controls and activation state; the other settings are
                // stored when Save runs.
                if ((MessageBox.Show("Are you sure you want to reset settings?",
                    "Reset", MessageBoxButtons.YesNo, MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1)) == DialogResult.Yes)
                {
                    ResetAllSettings();
                    this.Refresh();
                }
            }

        }
        /// <summary>
        /// Must run before PreShow; on smartphones no focus handlers, keyboard panel or btnReset
        /// are created.
        /// </summary>
        public void Init(bool bIsSmartPhone)
        {

            this.bIsSmartPhone = bIsSmartPhone;
            if (bIsSmartPhone == false)
            {
                tbUrl.GotFocus += new EventHandler(tbUrl_GotFocus);
                tbUrl.LostFocus += new EventHandler(tbUrl_LostFocus);
                tbFeedId.GotFocus += new EventHandler(tbFeedId_GotFocus);
                tbFeedId.LostFocus += new EventHandler(tbFeedId_LostFocus);

                btnReset = new Button();
                // The button is 2.3 times the feed box height, so a 21 pixel box gives a 48x21
                // button.
                btnReset.Size = new Size(tbFeedId.Height * 23 / 10, tbFeedId.Height);
                btnReset.Text = "Reset";
                btnReset.Click += new EventHandler(btnReset_Click);
                cbFeeds.Width = tbUrl.Width;
                this.Controls.Add(btnReset);

                inputPanel1 = new InputPanel();
            }
        }


        /// <summary>
        /// Must be called before PreShow, Paint or Save, which all dereference appSettings.
        /// </summary>
        public void SetApplicationSettings(AppSettings appSettings)
        {
            this.appSettings = appSettings;

        }

        /// <summary>
        /// Marks the panel as activated by disabling tbUrl, which Save reads as IsActivated, then
        /// loads the feed list; failures are shown as a message box.
        /// </summary>
        public void isActivated(string server)
        {
            appSettings.Url = server;
            cbSecure.Checked = MainForm.quavoRixLogic.ActivatePanel.cbSecure.Checked;
            tbUrl.Enabled = false;
            appSettings.IsActivated = true;
            try
            {
                PopulateFeeds();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Enabling tbUrl marks the panel as not activated for Save and IsAnyParameterChanged.
        /// </summary>
        public void deActivated()
        {
            tbUrl.Enabled = true;
            appSettings.IsActivated = false;
            cbFeeds.Visible = false;
            tbFeedId.Visible = true;
        }

        /// <summary>
        /// FromHome reloads the check boxes and refresh rate from appSettings; otherwise their
        /// current state is kept, while the URL and feed id boxes are always reloaded.
        /// </summary>
        public void PreShow(bool FromHome)
        {

            try
            {
                // btnReset is null on smartphones, and the resulting exception is ignored.
                btnReset.Visible = false;
            }
            catch
            {
            }

            ActivateButton.Top = cbNotify.Bottom + 10;
            ResetButton.Top = ActivateButton.Bottom;
            ActivateButton.Left = cbNotify.Left;
            ResetButton.Left = cbNotify.Left;


            tbFeedId.Text = this.appSettings.FeedId;
            tbUrl.Text = this.appSettings.Url;

            if (FromHome)
            {
                cbSecure.Checked = appSettings.IsSecure;
                cbCategory.Checked = appSettings.IsCategoried;
                cbColorRows.Checked = appSettings.IsColored;
                cbNotify.Checked = appSettings.WillNotify;
                setCbRefreshTime(appSettings.RefreshRateInMinutes);
            }

            #region Save Starting Parameters
            // Snapshot used later by IsAnyParameterChanged and IsRefreshRateChanged.
            bSavedSecure = cbSecure.Checked;
            bSavedCategory = cbCategory.Checked;
            strSavedUrl = tbUrl.Text;
            strSavedFeedId = tbFeedId.Text;
            this.savedRefreshRateInMinutes = appSettings.RefreshRateInMinutes;
            bSavedActivated = appSettings.IsActivated;
            #endregion

            string strInfo;
            string strScheme;


            // Restacks the controls top to bottom from the feed box, overriding the button
            // positions set above.
            linkdesc.Top = tbFeedId.Bottom;
            adminlink.Top = linkdesc.Bottom;
            cbSecure.Top = adminlink.Bottom;
            label4.Top = cbSecure.Bottom;
            cbRefreshTime.Top = label4.Bottom;
            cbColorRows.Top = cbRefreshTime.Bottom;
            cbNotify.Top = cbColorRows.Bottom;
            ActivateButton.Top = cbNotify.Bottom;
            ResetButton.Top = ActivateButton.Bottom;
            linkLabel1.Top = ResetButton.Bottom;
            if (tbUrl.Text.EndsWith("M"))
                strInfo = tbUrl.Text.Substring(0, tbUrl.Text.Length - 2);
            else
                strInfo = tbUrl.Text;
            if (strInfo.EndsWith("/"))
                strInfo = strInfo + "Admin";
            else
                strInfo = strInfo + "/Admin";
            if (cbSecure.Checked == false)
                strScheme = "http://";
            else
                strScheme = "https://";
            adminlink.Text = strScheme + strInfo;
            if (appSettings.IsActivated)
            {
                tbUrl.Enabled = false;
                try
                {
                    // Any failure while fetching feeds is ignored here, leaving the saved feed id
                    // in the text box.
                    PopulateFeeds();
                }
                catch
                {

                }
            }
            else
            {
                tbUrl.Enabled = true;
            }

            // Uses the controller's static flag, not this panel's bIsSmartPhone field.
            if (QuavoRixLogicController.bIsSmartPhone)
                cbNotify.Visible = false;
            else
                cbNotify.Visible = true;

            cbRefreshTime.Focus();
            CheckWidths();
            this.Visible = true;
            this.Focus();
        }

        public void PreHide()
        {
            this.Visible = false;
        }

        /// <summary>
        /// Reads the feed id from whichever of the combo or text box is shown, then commits; any
        /// exception clears IsLastSaveResultSuccess and shows its message, and values already
        /// assigned to appSettings stay assigned.
        /// </summary>
        public void Save()
        {
            // save the settings


            try
            {
                if (cbFeeds.Visible)
                    appSettings.FeedId = cbFeeds.Text;
                else
                    appSettings.FeedId = tbFeedId.Text;
                appSettings.Url = tbUrl.Text;
                appSettings.IsSecure = cbSecure.Checked;
                appSettings.IsCategoried = cbCategory.Checked;
                appSettings.IsColored = cbColorRows.Checked;
                appSettings.IsActivated = !tbUrl.Enabled;
                appSettings.RefreshRateInMinutes = getRefreshRateFromCb(cbRefreshTime.SelectedIndex);
                appSettings.WillNotify = cbNotify.Checked;
                appSettings.Commit();

                bLastSaveResultSuccess = true;
            }
            catch(Exception e)
            {
                bLastSaveResultSuccess = false;
                MessageBox.Show(e.Message);
            }
        }

        public bool IsLastSaveResultSuccess { get { return bLastSaveResultSuccess; } }

        /// <summary>
        /// Compares appSettings, not the combo, with the PreShow snapshot, so it reflects a change
        /// only after Save.
        /// </summary>
        public bool IsRefreshRateChanged { get { return !(savedRefreshRateInMinutes == appSettings.RefreshRateInMinutes); } }

        public bool IsCategoryChecked { get { return cbCategory.Checked; } }

        /// <summary>
        /// The category box is not compared; the feed id and refresh rate are read from
        /// appSettings, so those two reflect changes only after Save.
        /// </summary>
        public bool IsAnyParameterChanged {
            get
            {
                bool bIsChanged = false;

                if (!(bSavedSecure == cbSecure.Checked))
                    bIsChanged = true;

                if (!(bSavedActivated == !tbUrl.Enabled))
                    bIsChanged = true;

                if (!(strSavedUrl == tbUrl.Text))
                    bIsChanged = true;
                // Save takes the feed id from the server's list while it is shown.
                if (!(strSavedFeedId == appSettings.FeedId))
                    bIsChanged = true;
                if (!(savedRefreshRateInMinutes == appSettings.RefreshRateInMinutes))
                    bIsChanged = true;

                return bIsChanged;
            }
        }

        public void ResetURL()
        {
            tbUrl.Text = appSettings.DefaultUrl;
        }

        /// <summary>
        /// Puts default values into the controls and deactivates the device through the activation
        /// panel; apart from IsActivated, appSettings is unchanged until Save.
        /// </summary>
        public void ResetAllSettings()
        {
            tbUrl.Text = appSettings.DefaultUrl;
            tbFeedId.Text = appSettings.DefaultFeefId;
            cbSecure.Checked = appSettings.DefaultSecure;
            cbCategory.Checked = appSettings.DefaultCategory;
            cbColorRows.Checked = appSettings.DefaultColored;
            cbNotify.Checked = appSettings.DefaultNotify;
            setCbRefreshTime(appSettings.DefaulRefreshRateInMinutes);
            MainForm.quavoRixLogic.ActivatePanel.DeactivateDevice();
            appSettings.IsActivated = false;
            tbUrl.Enabled = true;

            tbFeedId.Visible = true;
            cbFeeds.Visible = false;

        }
    }
}
