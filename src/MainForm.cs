using System;
using System.Drawing;
using System.Windows.Forms;
using QuavoRix.BL;
using QuavoRix.Controls;
using QuavoRix.Util;

namespace QuavoRix
{
    /// <summary>
    /// The main window: top bar, column headers, the panel that shows one screen at a time, the
    /// bottom bar and two soft keys. The controller decides what each screen shows.
    /// </summary>
    public class MainForm : Form
    {
        public static QuavoRixLogicController quavoRixLogic;

        public MenuItem menuItem1;
        public MenuItem menuItem2;
        /// <summary>
        /// Height of a line of text in the form's font.
        /// </summary>
        public float hfont;

        private Contact contact;

        public MainForm()
        {
            Text = "QuavoRix";
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.WorkingArea;
            BackColor = Color.Black;
            using (Graphics gr = CreateGraphics())
            {
                hfont = gr.MeasureString("Dummy", Font).Height;
            }

            menuItem1 = new MenuItem();
            menuItem1.Click += new EventHandler(menuItem1_Click);
            menuItem2 = new MenuItem();
            menuItem2.Click += new EventHandler(menuItem2_Click);
            Menu = new MainMenu(new MenuItem[] { menuItem1, menuItem2 });

            TopBarControl topBar = new TopBarControl();
            topBar.Dock = DockStyle.Top;
            topBar.Height = (int)hfont * 2;
            KpiPanel kpiPanel = new KpiPanel();
            RowsHeader rowsHeader = new RowsHeader(kpiPanel);
            rowsHeader.Dock = DockStyle.Top;
            rowsHeader.Height = (int)hfont + 4;
            BottomBarControl bottomBar = new BottomBarControl();
            bottomBar.Dock = DockStyle.Bottom;
            bottomBar.Height = (int)hfont + 8;
            DetailPanel detailPanel = new DetailPanel();
            AboutPanel aboutPanel = new AboutPanel();
            OptionsPanel optionsPanel = new OptionsPanel();
            Activate activate = new Activate();
            contact = new Contact();

            Panel infoPanel = new Panel();
            infoPanel.Dock = DockStyle.Fill;
            foreach (Control panel in new Control[] { kpiPanel, detailPanel, aboutPanel, optionsPanel, activate, contact })
            {
                panel.Dock = DockStyle.Fill;
                infoPanel.Controls.Add(panel);
            }
            // Docking goes from the last control added to the first, so the bars take their edges
            // before the info panel fills the rest.
            Controls.Add(infoPanel);
            Controls.Add(rowsHeader);
            Controls.Add(topBar);
            Controls.Add(bottomBar);

            kpiPanel.Init(rowsHeader);
            optionsPanel.Init(IsSmartPhone);
            aboutPanel.Init(IsSmartPhone);

            quavoRixLogic = new QuavoRixLogicController(this);
            quavoRixLogic.TopBarControl = topBar;
            quavoRixLogic.BottomBarControl = bottomBar;
            quavoRixLogic.InfoPanel = infoPanel;
            quavoRixLogic.KpiPanel = kpiPanel;
            quavoRixLogic.DetailPanel = detailPanel;
            quavoRixLogic.AboutPanel = aboutPanel;
            quavoRixLogic.OptionsPanel = optionsPanel;
            quavoRixLogic.ActivatePanel = activate;
            quavoRixLogic.ContactPage = contact;
            detailPanel.onBackClick = new DetailPanel.OnBackCallback(quavoRixLogic.OnBackClick);
        }

        public bool IsSmartPhone
        {
            get { return new DevCap().Lvl == DevCapLvl.Smartphone; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            quavoRixLogic.Start();
        }

        /// <summary>
        /// The device's forms have no dialog-key step for the arrow keys: they reach the focused
        /// control, where the list and the detail view read them.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (quavoRixLogic != null)
            {
                quavoRixLogic.UpdateClientRectangle();
            }
        }

        /// <summary>
        /// The left soft key does what the controller last wrote on it.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            switch (menuItem1.Text)
            {
                case "Options":
                    quavoRixLogic.Home_onOptionsClick();
                    break;
                case "Cancel":
                    quavoRixLogic.TopBarControl_onCancelClick();
                    break;
                case "Back":
                    quavoRixLogic.OnBackClick();
                    break;
            }
        }

        /// <summary>
        /// The right soft key. The activation screen keeps the options screen's texts, so Done
        /// activates while that screen is up.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            switch (menuItem2.Text)
            {
                case "Refresh":
                    quavoRixLogic.TopBarControl_onRefreshClick();
                    break;
                case "Done":
                    if (quavoRixLogic.currentPanel == QuavoRixLogicController.CurrentPanel.Activation && quavoRixLogic.ActivatePanel.Visible)
                        quavoRixLogic.ActivateDevice();
                    else
                        quavoRixLogic.TopBarControl_onDoneClick();
                    break;
                case "Contact":
                    quavoRixLogic.HideOtherAndShow(contact);
                    contact.PreShow();
                    quavoRixLogic.currentPanel = QuavoRixLogicController.CurrentPanel.Contact;
                    break;
            }
        }
    }
}
