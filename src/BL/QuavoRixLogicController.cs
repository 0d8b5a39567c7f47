/*
 * Drives the screens of a mobile KPI viewer. It loads KPI figures from a remote service or a local
 * cache, pushes them into the top bar, bottom bar and KPI list, and switches between the list,
 * detail, options, about and activation panels. The panel and bar properties are assigned first,
 * and then Start runs once: it creates the cache, settings and KPI objects, wires the bar and row
 * events, builds smartphone soft-key menus or touch buttons, arms auto-refresh and shows the home
 * list. Screens change through HideOtherAndShow followed by the panel's PreShow, and doneTask
 * decides what the Done button does. Every refresh goes through UpdateKpi, started by the
 * auto-refresh timer, by a short one-shot timer after Refresh, or by a delayed timer after a
 * changed options save.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using QuavoRix.Settings;
using QuavoRix.Util;

using QuavoRix.Controls;

using QuavoRix.DM;
using Microsoft.WindowsMobile.Utilities;

namespace QuavoRix.BL
{
    /// <summary>
    /// The static members used below, such as ChartControl, bRedrawgrid, bActivated, iCurrentIndex
    /// and the Activate_ text boxes, are inherited from QuavoRixStaticConstants and shared by every
    /// instance and by the static methods at the end.
    /// </summary>
    public class QuavoRixLogicController : QuavoRixStaticConstants
    {
        /// <summary>
        /// Static, so it is shared by every controller; it stays false until Start copies
        /// MainForm.IsSmartPhone. True selects soft-key menus, false selects the touch
        /// Activate_Button.
        /// </summary>
        public static bool bIsSmartPhone = false;

        private Timer updatecheck = new Timer();

        #region Members for Constants
        #endregion Members for Constants

        #region Private Members
        /// <summary>
        /// Records the panel on screen; other code reads it through MainForm.quavoRixLogic.
        /// </summary>
        public enum CurrentPanel
        {
            Options,
            Activation,
            KPI,
            Detail,
            Contact
        }
        /// <summary>
        /// Set to Detail by OnRowClick and to Options by the two options screens; no other value is
        /// assigned in this class.
        /// </summary>
        public CurrentPanel currentPanel = CurrentPanel.Options;

        /// <summary>
        /// Selects what the top bar's Done button does in TopBarControl_onDoneClick: GoHome on the
        /// About screen, OptionsSave on the options screens. None, the field's default, makes Done
        /// do nothing.
        /// </summary>
        private enum DoneTask
        {
            None,
            OptionsSave,
            GoHome
        }
        private DoneTask doneTask;
        
        /// <summary>
        /// Delay before the forced reload that follows a saved options change; by the time this
        /// timer starts, OnHomeClick has already run.
        /// </summary>
        private const int PendingAutoRefreshStartLogicDelayInMilliseconds = 600;
        /// <summary>
        /// Converts a refresh rate kept in minutes to a Timer interval in milliseconds: a rate of
        /// 15 gives 900000.
        /// </summary>
        private const int MillisecondsInMinute = 60000;

        /// <summary>
        /// Created in Start together with the settings and cache; holds the feed header and items
        /// that UpdateKpi loads and OnRowClick reads.
        /// </summary>
        private KPI kpi;
        private Panel infoPanel_;
        private BottomBarControl bottomBarControl_;
        private TopBarControl topBarControl_;
        private KpiPanel kpiPanel_;
        private AppSettings settings;
        private MainForm mainForm;
        private Rectangle clientRectangle;


        private DetailPanel detailPanel;
        private AboutPanel aboutPanel;
        private Contact contactPanel;
        private Activate activatePanel;
        /// <summary>
        /// Created in Start; its last sync time and its KPI-available test decide between cache and
        /// remote reads.
        /// </summary>
        private CacheStorage cachestorage;

        /// <summary>
        /// Home soft-key menu, built only on smartphones. It stays null on touch devices, and
        /// ActivateMainMenu and ActivateOptionsPanelMenu use that null to skip menu work.
        /// </summary>
        private MainMenu mainMenu;

        /// <summary>
        /// Static, so the OptionsPanel property reads and writes one value shared by every
        /// controller; MakeButtons reads its button image.
        /// </summary>
        public static OptionsPanel optionsPanel;

        /// <summary>
        /// Device GUID. UpdateKpi reads it from the registry on each remote load, and a successful
        /// activation sets it too; exposed as MobileID.
        /// </summary>
        private string strGuid;
        /// <summary>
        /// Read from the registry on each remote load, or taken from the device info during
        /// activation.
        /// </summary>
        private string strHardwareId;


        /// <summary>
        /// Kept as fields so they outlive a single menu build. miTabs is enabled only while the
        /// detail screen is up, and miActivate's text is what ActivateinOptions(int) branches on.
        /// </summary>
        MenuItem miTabs = new MenuItem();
        MenuItem miBar = new MenuItem();
        MenuItem miPie = new MenuItem();
        MenuItem miLine = new MenuItem();
        MenuItem miGrid = new MenuItem();
        MenuItem miNews = new MenuItem();
        MenuItem miOwner = new MenuItem();
        MenuItem miActivate = new MenuItem();

        /// <summary>
        /// timerDelayUpdate and timerPendingAutoRefreshStartLogic are replaced by a new Timer on
        /// each use; timerAutoRefresh is created once in Start.
        /// </summary>
        Timer timerDelayUpdate;
        Timer timerAutoRefresh;
        Timer timerPendingAutoRefreshStartLogic;

        #endregion Private Members

        #region Constructors
        /// <summary>
        /// Leaves mainForm null, so Start and every method that touches the form need the other
        /// constructor.
        /// </summary>
        public QuavoRixLogicController()
        {
        }
        /// <summary>
        /// Keeps the form and a copy of its client rectangle as it is at this moment;
        /// UpdateClientRectangle takes a fresh copy later.
        /// </summary>
        public QuavoRixLogicController(MainForm mainForm)
        {
            this.mainForm = mainForm;
            this.clientRectangle = mainForm.ClientRectangle;

            updatecheck.Enabled = false;
        }
        #endregion Constructors

        #region Public Properties
        public bool IsSmartPhone
        {
            get
            {
                return bIsSmartPhone;
            }
        }
        /// <summary>
        /// Returns the copy taken in the constructor or in the last UpdateClientRectangle call, not
        /// the form's live value.
        /// </summary>
        public Rectangle MainFormClientRectangle
        {
            get
            {
                return this.clientRectangle;
            }
        }
        public KpiPanel KpiPanel
        {
            get { return kpiPanel_; }
            set { kpiPanel_ = value; }
        }

        public AboutPanel AboutPanel
        {
            get { return aboutPanel; }
            set { aboutPanel = value; }
        }
        public OptionsPanel OptionsPanel
        {
            get { return optionsPanel; }
            set { optionsPanel = value; }
        }
        public Activate ActivatePanel
        {
            get { return activatePanel; }
            set { activatePanel = value; }
        }
        public MainForm MainForm
        {
            get { return mainForm; }
        }
        public KPI KPI
        {
            get { return this.kpi; }
        }
        public Panel InfoPanel
        {
            get { return infoPanel_; }
            set { infoPanel_ = value; }
        }
        public DetailPanel DetailPanel
        {
            get { return detailPanel; }
            set { detailPanel = value; }
        }
        public BottomBarControl BottomBarControl
        {
            get { return bottomBarControl_; }
            set { bottomBarControl_ = value; }
        }

        public TopBarControl TopBarControl
        {
            get { return topBarControl_; }
            set { topBarControl_ = value; }
        }
        public Contact ContactPage
        {
            get { return contactPanel; }
            set { contactPanel = value; }
        }
        /// <summary>
        /// Null until UpdateKpi reads the registry or an activation succeeds; it holds "" if the
        /// registry read failed.
        /// </summary>
        public string MobileID
        {
            get { return this.strGuid; }
        }

        #endregion Public Properties


        #region Private Methods

        /// <summary>
        /// Arms timerAutoRefresh from the refresh rate and the cache's last sync time, then loads
        /// the KPI once. A rate of 0 turns auto-refresh off. When the next read is already due, the
        /// timer gets the full rate and the load is forced remote. When it is not yet due, the
        /// timer gets the minutes left, truncated and raised to at least 3, and bForceRemoteService
        /// is passed through.
        /// </summary>
        private void AutoRefreshStartLogic(bool bForceRemoteService)
        {
            // this method should be called only when settings are complete & correct
            int RefreshRate = this.settings.RefreshRateInMinutes;
            if (RefreshRate == 0)
            {
                this.timerAutoRefresh.Enabled = false;
                this.UpdateKpi(bForceRemoteService);
            }
            else
            {

                // With a rate of 15 and a last sync at 10:00, the next read is due at 10:15.
                TimeSpan intervalInFuture = new TimeSpan(0, RefreshRate, 0);
                DateTime lastSyncTime = this.cachestorage.GetLastSyncTime();
                DateTime nextTimeToReadRemoteService = lastSyncTime.Add(intervalInFuture);
                TimeSpan timeToNextReadRemoteService = nextTimeToReadRemoteService.Subtract(DateTime.Now);
                // At 10:20 the difference is -5 minutes, so this branch runs: the interval becomes
                // 900000 ms and the read is forced.
                if (timeToNextReadRemoteService.TotalSeconds <= 0.0)
                {
                    this.timerAutoRefresh.Interval = RefreshRate * QuavoRixLogicController.MillisecondsInMinute;
                    this.timerAutoRefresh.Enabled = true;
                    this.UpdateKpi(true);
                }
                else
                {
                    // At 10:07 the 8 minutes left give 480000 ms. At 10:13:30 the 1.5 minutes left
                    // truncate to 1 and are raised to 3, so the first tick comes at 10:16:30.
                    int IntervalToSetInMinutes = (int)(timeToNextReadRemoteService.TotalMinutes);
                    if (IntervalToSetInMinutes < 3)
                    {
                        IntervalToSetInMinutes = 3;
                    }
                    this.timerAutoRefresh.Interval = IntervalToSetInMinutes * QuavoRixLogicController.MillisecondsInMinute;
                    this.timerAutoRefresh.Enabled = true;
                    // Not yet due, so the cache is used unless the caller forces the remote read;
                    // Start passes false.
                    this.UpdateKpi(bForceRemoteService);
                }
            }
        }

        /// <summary>
        /// Schedules AutoRefreshStartLogic(true) 600 ms later on a fresh one-shot timer, so the
        /// caller's OnHomeClick finishes and the list is shown before the forced read starts.
        /// </summary>
        private void PendingChangeRefreshRateAndUpdate()
        {
            this.timerPendingAutoRefreshStartLogic = new Timer();
            this.timerPendingAutoRefreshStartLogic.Tick += new EventHandler(timerPendingAutoRefreshStartLogic_Tick);
            this.timerPendingAutoRefreshStartLogic.Interval = QuavoRixLogicController.PendingAutoRefreshStartLogicDelayInMilliseconds;
            this.timerPendingAutoRefreshStartLogic.Enabled = true;
        }




        private void timerPendingAutoRefreshStartLogic_Tick(object sender, EventArgs e)
        {
            // Disabled first so that this timer fires only once; the next options change creates a
            // new timer.
            this.timerPendingAutoRefreshStartLogic.Enabled = false ;
            this.AutoRefreshStartLogic(true);
        }
        /// <summary>
        /// Builds the smartphone soft keys: a disabled OK on the left, and on the right a Menu
        /// holding Home, About, Options, Refresh, a Tabs submenu and Quit. The Tabs items are
        /// fields that gain a Click handler on every call, so this must run once; Start calls it
        /// only on smartphones.
        /// </summary>
        private void PrepareMainMenu()
        {
            this.mainMenu = new MainMenu();
            this.mainMenu.MenuItems.Clear();

            MenuItem mItemOK = new MenuItem();
            mItemOK.Text = "OK";
            mItemOK.Enabled = false;
            this.mainMenu.MenuItems.Add(mItemOK);

            MenuItem mItemMenu = new MenuItem();
            mItemMenu.Text = "Menu";
            this.mainMenu.MenuItems.Add(mItemMenu);

            MenuItem mItemHome = new MenuItem();
            mItemHome.Text = "Home";
            mItemHome.Click += new EventHandler(miHome_Click);
            mItemMenu.MenuItems.Add(mItemHome);

            MenuItem mItemAbout = new MenuItem();
            mItemAbout.Text = "About";
            mItemAbout.Click += new EventHandler(miAbout_Click);
            mItemMenu.MenuItems.Add(mItemAbout);

            MenuItem mItemOptions = new MenuItem();
            mItemOptions.Text = "Options";
            mItemOptions.Click += new EventHandler(miOptions_Click);
            mItemMenu.MenuItems.Add(mItemOptions);

            MenuItem mItemRefresh = new MenuItem();
            mItemRefresh.Text = "Refresh";
            mItemRefresh.Click += new EventHandler(miRefresh_Click);
            mItemMenu.MenuItems.Add(mItemRefresh);


            miTabs.Text = "Tabs";
            // Disabled until OnRowClick opens the detail screen; OnHomeClick disables it again.
            miTabs.Enabled = false;
            mItemMenu.MenuItems.Add(miTabs);

            miBar.Text = "Bar";
            miBar.Click += new EventHandler(miBar_Click);
            miTabs.MenuItems.Add(miBar);

            this.miPie.Text = "Pie";
            this.miPie.Click += new EventHandler(this.miPie_Click);
            miTabs.MenuItems.Add(this.miPie);

            this.miLine.Text = "Line";
            this.miLine.Click += new EventHandler(this.miLine_Click);
            this.miTabs.MenuItems.Add(this.miLine);

            this.miGrid.Text = "Grid";
            this.miGrid.Click += new EventHandler(this.miGrid_Click);
            this.miTabs.MenuItems.Add(this.miGrid);

            this.miNews.Text = "News";
            this.miNews.Click += new EventHandler(this.miNews_Click);
            this.miTabs.MenuItems.Add(this.miNews);

            this.miOwner.Text = "Owner";
            this.miOwner.Click += new EventHandler(this.miOwner_Click);
            this.miTabs.MenuItems.Add(this.miOwner);

            MenuItem mItemQuit = new MenuItem();
            mItemQuit.Text = "Quit";
            mItemQuit.Click += new EventHandler(miQuit_Click);
            mItemMenu.MenuItems.Add(mItemQuit);
        }

        /// <summary>
        /// Only records "Owner" as the current view; OwnerControlShow brings no control to the
        /// front.
        /// </summary>
        private void miOwner_Click(object sender, EventArgs e)
        {
            OwnerControlShow();
        }

        private void miNews_Click(object sender, EventArgs e)
        {
            NewsControlShow();
        }

        private void miGrid_Click(object sender, EventArgs e)
        {
            GridControlShow();
        }

        private void miLine_Click(object sender, EventArgs e)
        {
            LineControlShow();
        }

        private void miPie_Click(object sender, EventArgs e)
        {
            PieControlShow();
        }

        private void miBar_Click(object sender, EventArgs e)
        {
            BarControlShow();
        }

        private void miHome_Click(object sender, EventArgs e)
        {
            this.OnHomeClick();
        }
        /// <summary>
        /// Uses the same 50 ms delayed refresh as the top bar's Refresh button.
        /// </summary>
        private void miRefresh_Click(object sender, EventArgs e)
        {
            this.TopBarControl_onRefreshClick();
        }
        /// <summary>
        /// Opens the options screen, which replaces mainForm.Menu with the options soft keys.
        /// </summary>
        private void miOptions_Click(object sender, EventArgs e)
        {
            this.Home_onOptionsClick();
        }
        private void miAbout_Click(object sender, EventArgs e)
        {
            this.OnAboutClick();
        }
        private void miQuit_Click(object sender, EventArgs e)
        {
            this.MainForm.Close();
        }

        /// <summary>
        /// Sets the interval back to the full rate after each tick, because AutoRefreshStartLogic
        /// may have set a shorter first interval: for a rate of 15 that gives 8 minutes, then 15,
        /// 15 and so on. Rates under 3, including 0, are raised to 3, giving 180000 ms. Every tick
        /// forces a remote read.
        /// </summary>
        private void timerAutoRefresh_Tick(object sender, EventArgs e)
        {
            int RefreshRate = this.settings.RefreshRateInMinutes;
            if (RefreshRate < 3)
            {
                RefreshRate = 3;
            }
            this.timerAutoRefresh.Interval = RefreshRate * QuavoRixLogicController.MillisecondsInMinute;
            this.UpdateKpi(true);
        }
        /// <summary>
        /// Runs once per Refresh click: disposing the timer stops it before the forced remote read.
        /// </summary>
        private void timerDelayUpdate_Tick(object sender, EventArgs e)
        {
            // The timer that ticked, which a second click may already have replaced in the field.
            ((Timer)sender).Dispose();
            this.UpdateKpi(true);
        }

        /// <summary>
        /// Reads HKLM\QuavoRix\GUID. Any failure, including a value that is not a string, returns
        /// "".
        /// </summary>
        private string LoadRegistryGuid()
        {

           
            try
            {
                IntPtr HKLM = Registry.GetRootKey(Registry.HKey.LOCAL_MACHINE);
                return (string)Registry.GetValue(HKLM, "QuavoRix", "GUID");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads HKLM\QuavoRix\ID. It returns "" on any failure, in the same way as
        /// LoadRegistryGuid.
        /// </summary>
        private string LoadRegistryHardwareID()
        {


            try
            {
                IntPtr HKLM = Registry.GetRootKey(Registry.HKey.LOCAL_MACHINE);
                return (string)Registry.GetValue(HKLM, "QuavoRix", "ID");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Loads the KPI figures and pushes them to the top bar, bottom bar and KPI panel. The
        /// remote service is used when the cache has no KPI or when forced; otherwise the cache is
        /// used. A read of the service that fails on the network falls back to the cache after the
        /// connection message; any other failure, such as a feed that can't be parsed, falls back to
        /// it too. The wait cursor is set on entry and reset at the end, because every exception is
        /// caught inside.
        /// </summary>
        private void UpdateKpi(bool bForceRemoteService)
        {
            // Set by either catch so that the second block reloads from the cache; it stays false
            // after a successful load.
            bool fallbackToCache = false;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // A remote read happens when the cache has no KPI yet or when the caller forces
                // it; after a successful read the KPI is saved to the cache before the bars are
                // updated.
                if (!cachestorage.IsKPIAvailable() || bForceRemoteService)
                {
               
                    // Cleared before every remote read, so the load starts from empty item lists.
                    QuavoRix.DM.ItemValues.ListofItemLists.Clear();
                    // Read again for each remote read, so strGuid and strHardwareId follow what
                    // activation last saved in the registry; a failed read passes "" to the
                    // service.
                    strGuid = LoadRegistryGuid();
                    strHardwareId = LoadRegistryHardwareID();
                    kpi.LoadKpiFromRemoteService(strGuid,strHardwareId);
                    kpi.SaveKPIToCacheStorage();
                }
                else
                {
                    kpi.LoadKPIFromCacheStorage();
                }
                // Any exception from here on, including one from the bar and panel updates, also
                // goes to the catch blocks and the cache path.
                topBarControl_.Title = kpi.FeedHeader.FeedTitle;

                bottomBarControl_.LastSyncTime = cachestorage.GetLastSyncTime();
                bottomBarControl_.Invalidate();
                kpiPanel_.SetKPI(kpi);

            }
            catch (System.Net.WebException ex)
            {
                fallbackToCache = true;
                string StatusDescription = "";

                // ConnectFailure and Timeout get fixed texts; any other status adds its numeric
                // value in parentheses to the connection message.
                if (ex.Status == System.Net.WebExceptionStatus.ConnectFailure)
                {
                    StatusDescription = "Could not establish connection to network.";
                }
                else
                {
                    if (ex.Status == System.Net.WebExceptionStatus.Timeout)
                    {
                        StatusDescription = "The operation has timed-out.";
                    }
                    else
                    {
                        StatusDescription = string.Format("Could not establish connection to network.({0})", (int)ex.Status);
                    }
                }
                // Modal; the cache fallback below runs only after the user closes this message.
                MessageBox.Show(StatusDescription, "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

            }
            catch (Exception)
            {
                fallbackToCache = true;
            }

            try
            {
                // With no cached KPI nothing is redrawn and the previous display stays; the
                // connection message, if any, is the only feedback.
                if (fallbackToCache && cachestorage.IsKPIAvailable())
                {
                    
                    kpi.LoadKPIFromCacheStorage();
                    topBarControl_.Title = kpi.FeedHeader.FeedTitle;
                    bottomBarControl_.LastSyncTime = cachestorage.GetLastSyncTime();
                    bottomBarControl_.Invalidate();
                    kpiPanel_.SetKPI(kpi);
                }
            }
           catch (Exception)
            {
                // Only a failure while reading or showing the cache reaches this point.
                MessageBox.Show("Could Not Load Cache Data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }




            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Lays out the detail screen's shared views: the bottom anchor goes below the lower of the
        /// picture box and the grid, and every view is given the screen width and that height at
        /// left 0. OnRowClick runs it on each row click, after the images are set and before the
        /// panel is shown.
        /// </summary>
        private void Tabs()
        {
            DetailPanel.lbBottomAnchor.Top = CalculateBottom();

            // pictureBoxP gets the anchor's top as its height, the same height the shared views
            // get next.
            DetailPanel.pictureBoxP.Height = DetailPanel.lbBottomAnchor.Top;

            ChangeControls(new Size(Screen.PrimaryScreen.Bounds.Width, DetailPanel.lbBottomAnchor.Top));

            ChartControl.BackColor = Color.Black;
            DetailPanel.Controls.Add(ChartControl);

            NewsControl.BackColor = Color.Black;
            DetailPanel.Controls.Add(NewsControl);

            GridControl.BackColor = Color.Black;
            // Tabs runs on every row click, so the handler is removed before it is added again.
            GridControl.Paint -= new PaintEventHandler(GridControl_Paint);
            GridControl.Paint += new PaintEventHandler(GridControl_Paint);
            DetailPanel.Controls.Add(GridControl);

            ContactControl.BackColor = Color.Black;
            DetailPanel.Controls.Add(ContactControl);

            PieControl.BackColor = Color.Black;
            DetailPanel.Controls.Add(PieControl);


            LineControl.BackColor = Color.Black;
            DetailPanel.Controls.Add(LineControl);
        }

        /// <summary>
        /// Shared by the touch Activate_Button and the smartphone miActivate item;
        /// ActivateinOptions then chooses between activating and deactivating from miActivate's
        /// text.
        /// </summary>
        private void Activate_Button_Click(object sender, EventArgs e)
        {
            ActivateinOptions(1);
        }

        /// <summary>
        /// The grid is repainted only while bRedrawgrid is set, that is while the grid view is in
        /// front. Each paint clears the control, so every paint draws the grid again.
        /// </summary>
        private void GridControl_Paint(object sender, PaintEventArgs e)
        {

            if (bRedrawgrid)
            {
                DetailPanel.grid.ChartData(e.Graphics);
            }
        }

        /// <summary>
        /// Touch devices only. Places Activate_Button 15 px from the left and 2 px below the
        /// options panel's cbNotify box, and adds it to the options panel hidden. Activate_Button
        /// must already exist, which MakeButtons in Start provides on touch devices.
        /// </summary>
        private void InitializeActivateMenu()
        {
            Activate_Button.Visible = false;
            Activate_Button.Location = new Point(15, (optionsPanel.cbNotify.Bottom + 2));
            // Called on every visit to Options, so the handler is removed before it is added again.
            Activate_Button.Click -= new EventHandler(Activate_Button_Click);
            Activate_Button.Click += new EventHandler(Activate_Button_Click);
            OptionsPanel.Controls.Add(Activate_Button);
        }


        /// <summary>
        /// Toggles activation from miActivate's current text. "Activate" opens the activation
        /// screen and clears bActivated so that ActivateDevice tries again. Any other text
        /// deactivates the device, clears the stored flag, updates the options panel and sets the
        /// text back to "Activate". A failure shows a message, and the text changes only after
        /// every earlier step has succeeded.
        /// </summary>
        private void ActivateinOptions(int Determinant)
        {
            if (miActivate.Text == "Activate")
            {
                try
                {

                    ActivateMenu();
                    bActivated = false;
                }
                catch
                {
                    MessageBox.Show("Couldn't Activate");
                }

            }
            else
            {
                try
                {
                    ActivatePanel.DeactivateDevice();
                    settings.IsActivated = false;
                    OptionsPanel.deActivated();
                    OptionsPanel.Refresh();
                    miActivate.Text = "Activate";

                }
                catch
                {
                    MessageBox.Show("Couldn't Deactivate. Try Again");
                }
            }
        }

        /// <summary>
        /// Smartphone Activate soft key from ActivateScreen.
        /// </summary>
        private void Activate_mButton_Click(object sender, EventArgs e)
        {
            ActivateDevice(1);
        }

        /// <summary>
        /// Registers the device with the server typed in Activate_TextServer, using the code in
        /// Activate_Text. The returned GUID is written to the registry, where UpdateKpi reads it.
        /// Activation is then recorded in the settings and the options panel before returning to
        /// the options screen. Nothing is attempted when bActivated is already set.
        /// </summary>
        private void ActivateDevice(int Determinant)
        {

            miActivate.Text = "DeActivate";
            GetDeviceInfo.DeviceID device = new GetDeviceInfo.DeviceID();
            strHardwareId = device.ID;
            if (!bActivated)
            {
                    try
                    {
                        activatePanel.HardwareID = strHardwareId;
                        activatePanel.OS = device.OS;
                        activatePanel.PushBIV = device.Version;
                        activatePanel.DeviceName = device.Name;
                        this.strGuid = ActivatePanel.ActivateDevice(Activate_TextServer.Text, Activate_Text.Text);
                        ActivatePanel.SaveRegistry(strGuid);
                        settings.IsActivated = true;
                        optionsPanel.isActivated(Activate_TextServer.Text);
                        this.activatePanel.Hide();
                        QuavoRixLogicController.bActivated = true;
                        this.Activate_onOptionsClick();
                    }
                    catch (Exception ex)
                    {

                        // The message appears only while bActivated is still false, so a failure
                        // after bActivated is set, inside Activate_onOptionsClick, shows nothing.
                        if (!(bActivated))
                        {
                            MessageBox.Show(ex.Message);
                            bActivated = false;
                        }
                    }
            }
        }

        /// <summary>
        /// Replaces the options screen with the activation panel. The top bar keeps only Cancel,
        /// the server and code text boxes are laid out under label2 and label1, and on smartphones
        /// the activation soft keys are installed.
        /// </summary>
        private void ActivateMenu()
        {

            this.HideAllTopBarButtons();
            this.TopBarControl.IsCancelButtonPresent = true;
            this.TopBarControl.Title = "Activate";

            this.OptionsPanel.Hide();
            Activate_TextServer.Size = new Size(198, 21);
            Activate_TextServer.Location = new Point(activatePanel.label1.Left, 140);
            // Each call removes the focus handlers before adding them, so the same boxes keep one
            // handler each however often the screen is shown.
            Activate_TextServer.Name = "textBox2";
            Activate_TextServer.TabIndex = 2;
            Activate_TextServer.Visible = true;
            Activate_TextServer.GotFocus -= new EventHandler(activatePanel.Activate_Text_GotFocus);
            Activate_TextServer.LostFocus -= new EventHandler(activatePanel.Activate_Text_LostFocus);
            Activate_TextServer.GotFocus += new EventHandler(activatePanel.Activate_Text_GotFocus);
            Activate_TextServer.LostFocus += new EventHandler(activatePanel.Activate_Text_LostFocus);
            // Top overrides the Y given by Location above, so the box sits 2 px below label2; only
            // Location's X, label1's left, remains.
            Activate_TextServer.Top = activatePanel.label2.Bottom + 2;
            ActivatePanel.Controls.Add(Activate_TextServer);

            Activate_Text.Size = new Size(198, 21);
            Activate_Text.Location = new Point(activatePanel.label1.Left, 42);
            // The activation code box accepts at most 5 characters.
            Activate_Text.MaxLength = 5;
            Activate_Text.Name = "textBox1";
            Activate_Text.TabIndex = 0;
            Activate_Text.Visible = true;
            Activate_Text.GotFocus -= new EventHandler(activatePanel.Activate_Text_GotFocus);
            Activate_Text.LostFocus -= new EventHandler(activatePanel.Activate_Text_LostFocus);
            Activate_Text.GotFocus += new EventHandler(activatePanel.Activate_Text_GotFocus);
            Activate_Text.LostFocus += new EventHandler(activatePanel.Activate_Text_LostFocus);
            Activate_Text.Top = activatePanel.label1.Bottom + 2;
            ActivatePanel.Controls.Add(Activate_Text);


            if (IsSmartPhone)
                ActivateScreen();

            ActivatePanel.Show();
        }

        /// <summary>
        /// Top bar for the KPI list: Refresh and Options only. The title comes from the loaded
        /// feed, or is "" while no feed header exists, such as before the first successful load.
        /// </summary>
        private void ShowTopBarControlForHomeView()
        {
            this.HideAllTopBarButtons();
            this.TopBarControl.IsRefreshButtonPresent = true;
            this.TopBarControl.IsOptionsButtonPresent = true;
            this.TopBarControl.ArrowIndicator = TopBarControl.ArrowIndicatorType.None;
            if (this.kpi.FeedHeader != null)
            {
                this.topBarControl_.Title = this.kpi.FeedHeader.FeedTitle;
            }
            else
            {
                this.topBarControl_.Title = "";
            }
        }
        /// <summary>
        /// Resets every top-bar button and the arrow; callers then turn on only the buttons their
        /// screen needs.
        /// </summary>
        private void HideAllTopBarButtons()
        {
            this.TopBarControl.ArrowIndicator = TopBarControl.ArrowIndicatorType.None;
            this.TopBarControl.IsRefreshButtonPresent = false;
            this.TopBarControl.IsOptionsButtonPresent = false;
            this.TopBarControl.IsDoneButtonPresent = false;
            this.TopBarControl.IsCancelButtonPresent = false;
            this.TopBarControl.IsBackButtonPresent = false;
        }
        /// <summary>
        /// Sets miActivate's label from the stored activation state, then builds the Done/Menu
        /// soft-key menu for the options screen. The menu is not built when mainMenu is null, and
        /// mainMenu is built only on smartphones in Start().
        /// </summary>
        private void ActivateOptionsPanelMenu()
        {
            // The label follows the stored activation state. ActivateinOptions(int) branches on
            // this text, on touch devices too, where the item is in no menu.
            if (settings.IsActivated)
                this.miActivate.Text = "DeActivate";
            else
                this.miActivate.Text = "Activate";
            if (mainMenu == null)
            {
                return;
            }
            // A new menu is built on every visit. Only miActivate is reused, so its handler is
            // removed before it is added again, keeping exactly one.
            MainMenu MainMenu = new MainMenu();

            MenuItem miOptions = new MenuItem();
            miOptions.Text = "Done";
            miOptions.Click += new EventHandler(miOptionsOK_Click);
            miOptions.Enabled = true;
            MainMenu.MenuItems.Add(miOptions);

            MenuItem miMenu = new MenuItem();
            miMenu.Text = "Menu";
            MainMenu.MenuItems.Add(miMenu);

            MenuItem miHome = new MenuItem();
            miHome.Text = "Cancel";
            miHome.Click += new EventHandler(this.miOptionsHome_Click );
            miMenu.MenuItems.Add(miHome);


            this.miActivate.Click -= new EventHandler(Activate_Button_Click);
            this.miActivate.Click += new EventHandler(Activate_Button_Click);
            miMenu.MenuItems.Add(this.miActivate);


            MenuItem miReset = new MenuItem();
            miReset.Text = "Reset";
            miReset.Click += new EventHandler(miOptionsResetURL_Click);
            miMenu.MenuItems.Add(miReset);

            mainForm.Menu = MainMenu;            
        }

        /// <summary>
        /// Smartphone soft keys for the activation panel: Done runs the options save, Cancel
        /// returns to the options screen, and Activate starts ActivateDevice. The top bar's Done
        /// button is hidden while the left soft key carries Done.
        /// </summary>
        private void ActivateScreen()
        {
            topBarControl_.Title = "Activate";
            TopBarControl.IsDoneButtonPresent = false;
            MainMenu mMenu = new MainMenu();
            MenuItem mMenuOptions = new MenuItem();
            mMenuOptions.Text = "Done";
            mMenuOptions.Click += new EventHandler(miOptionsOK_Click);
            mMenuOptions.Enabled = true;
            mMenu.MenuItems.Add(mMenuOptions);
            MenuItem mMenuMenu = new MenuItem();
            mMenuMenu.Text = "Menu";
            mMenu.MenuItems.Add(mMenuMenu);
            MenuItem mMenuHome = new MenuItem();
            mMenuHome.Text = "Cancel";
            mMenuHome.Click += new EventHandler(miOptions_Click);
            mMenuMenu.MenuItems.Add(mMenuHome);
            MenuItem mMenuActivate = new MenuItem();
            mMenuActivate.Text = "Activate";
            mMenuActivate.Click += new EventHandler(Activate_mButton_Click);
            mMenuMenu.MenuItems.Add(mMenuActivate);

            mainForm.Menu = mMenu;          
        }

        /// <summary>
        /// Restores the home soft-key menu on smartphones; on touch devices mainMenu is null and
        /// the form's menu is left as it is.
        /// </summary>
        private void ActivateMainMenu()
        {
            if (mainMenu == null)
            {
            }
            else
                mainForm.Menu = this.mainMenu;
        }

        /// <summary>
        /// Options Cancel: restores the home menu and goes home without saving.
        /// </summary>
        private void miOptionsHome_Click(object sender, EventArgs e)
        {
            this.ActivateMainMenu();
            this.OnHomeClick();
        }

        /// <summary>
        /// Options Done: after a failed save nothing changes and the options screen stays. After a
        /// successful save it goes home first, then schedules the delayed reload only if some
        /// setting changed, so that a new refresh rate is applied.
        /// </summary>
        private void miOptionsOK_Click(object sender, EventArgs e)
        {
            this.OptionsPanel.Save();
            if (this.OptionsPanel.IsLastSaveResultSuccess)
            {
                this.ActivateMainMenu();
                this.OnHomeClick();
                if (this.OptionsPanel.IsAnyParameterChanged)
                {
                    this.PendingChangeRefreshRateAndUpdate();
                }
            }
        }
        private void miOptionsResetURL_Click(object sender, EventArgs e)
        {
            this.OptionsPanel.ResetAllSettings();
        }
        /// <summary>
        /// Touch devices only, called from Start: builds Activate_Button with the options panel's
        /// activate image, so optionsPanel must be set before Start.
        /// </summary>
        private void MakeButtons()
        {
            Activate_Button = new PictureBox();
            Activate_Button.Image = optionsPanel.ActivateButton.Image;
        }


        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Call when the form's client area changes, so that MainFormClientRectangle returns
        /// current bounds.
        /// </summary>
        public void UpdateClientRectangle()
        {
            this.clientRectangle = mainForm.ClientRectangle;
        }
        /// <summary>
        /// Call once, after the bar and panel properties are set, because each call adds another
        /// set of event handlers. The cache, settings and KPI come first because everything below
        /// reads them, and timerAutoRefresh must exist before AutoRefreshStartLogic runs. Null bars
        /// and panels are skipped here, but OnHomeClick uses KpiPanel, DetailPanel and AboutPanel
        /// without checks.
        /// </summary>
        public void Start()
        {
            this.cachestorage = new CacheStorage();
            this.settings = new AppSettings();
            this.kpi = new KPI(this.settings,this.cachestorage);

            if (this.BottomBarControl != null)
            {
                this.BottomBarControl.onAboutClick += new BottomBarControl.OnButtonClick(this.OnAboutClick);
            }


            if (this.TopBarControl != null)
            {
                this.TopBarControl.onBackClick += new TopBarControl.OnButtonClick(this.OnBackClick);
                this.TopBarControl.onRefreshClick += new TopBarControl.OnButtonClick(this.TopBarControl_onRefreshClick);
                this.TopBarControl.onOptionsClick += new TopBarControl.OnButtonClick(this.Home_onOptionsClick);
                this.TopBarControl.onDoneClick += new TopBarControl.OnButtonClick(this.TopBarControl_onDoneClick);
                this.TopBarControl.onCancelClick += new TopBarControl.OnButtonClick(this.TopBarControl_onCancelClick);
            }


            if (this.KpiPanel != null)
            {
                this.KpiPanel.onRowClick += new KpiPanel.OnRowClickCallback(OnRowClick);
            }

            if (this.OptionsPanel != null)
            {
                this.OptionsPanel.SetApplicationSettings(this.settings);
            }

            this.timerAutoRefresh = new Timer();
            this.timerAutoRefresh.Tick += new EventHandler(timerAutoRefresh_Tick);

            // Must be set before the menu choice below and before any options screen opens, since
            // both test IsSmartPhone.
            bIsSmartPhone = this.MainForm.IsSmartPhone;
            if (IsSmartPhone)
            {
                this.PrepareMainMenu();
                this.ActivateMainMenu();
            }
            else
                this.MakeButtons();

            // Loads from the cache when it has data and a read is not yet due, otherwise from the
            // remote service, and then shows the list.
            this.AutoRefreshStartLogic(false);
            this.OnHomeClick();

        }
        /// <summary>
        /// A new one-shot timer is created for each click and disposed when it ticks. The 50 ms
        /// delay lets the click return before the blocking remote read starts.
        /// </summary>
        public void TopBarControl_onRefreshClick()
        {
            this.timerDelayUpdate = new Timer();
            timerDelayUpdate.Interval = 50;
            timerDelayUpdate.Tick += new EventHandler(timerDelayUpdate_Tick);
            this.timerDelayUpdate.Enabled = true;
        }



        /// <summary>
        /// Opens the detail screen for the feed item with id iIdx. It switches the soft keys and
        /// top bar to Back and remembers iIdx in iCurrentIndex for CheckPieChart. It then builds
        /// bar, pie and line images of one chart sized to the detail panel's image area, lays out
        /// the shared views with Tabs and shows the panel. Any exception returns to the KPI list
        /// instead.
        /// </summary>
        public void OnRowClick(int iIdx)
        {
            try
            {
                mainForm.menuItem1.Text = "Back";
                mainForm.menuItem2.Text = "";
                currentPanel = CurrentPanel.Detail;
                miTabs.Enabled = true;
                iCurrentIndex = iIdx;
                FeedItem currentFeedItem = kpi.FeedItems.GetFeedItemById(iIdx);
                TopBarControl.Title = currentFeedItem.ItemTitle;
                this.HideAllTopBarButtons();
                this.TopBarControl.IsBackButtonPresent = true;
                this.TopBarControl.ArrowIndicator = TopBarControl.ArrowIndicatorType.None;
                ItemValue iv = currentFeedItem.ItemValues.GetCurrent();
                ItemValue pv = currentFeedItem.ItemValues.GetPrevious();
                DetailPanel.DescriptionText = currentFeedItem.ItemDescription;

                float fScaleStep = 0.0F;
                // Passed to GetChartInfoWithRange as the number of grid lines. The helper returns
                // the lines above and below zero and the value of one step through the ref
                // arguments.
                int iNumberOfLines = 6;
                int iLinesP = 0;
                int iLinesN = 0;
                QuavoRix.Chart.ChartInfoItems ChartDetail = new QuavoRix.Chart.ChartInfoItems();
                QuavoRix.Chart.ChartHelper.GetChartInfoWithRange(currentFeedItem, iNumberOfLines, ref ChartDetail, ref fScaleStep, ref iLinesP, ref iLinesN);
                Size ChartSize = DetailPanel.GetImageSize();
                // Kept in the shared chartGraphics field; all three images below are drawn from
                // this one chart.
                chartGraphics = new QuavoRix.Chart.ChartGraphics(ChartDetail, ChartSize.Width, ChartSize.Height, iLinesP, iLinesN, fScaleStep);

                Image ImgBar = chartGraphics.GetImage(QuavoRix.Chart.ChartGraphics.ChartTypes.Bar);

                Image ImgPie = chartGraphics.GetImage(QuavoRix.Chart.ChartGraphics.ChartTypes.Pie);
                Image ImgLine = chartGraphics.GetImage(QuavoRix.Chart.ChartGraphics.ChartTypes.Line);
               

                DetailPanel.PictureImage = ImgBar;
                DetailPanel.PictureImageP = ImgPie;
                DetailPanel.PictureImageL = ImgLine;
                Tabs();
                this.HideOtherAndShow(DetailPanel);
                DetailPanel.PreShow();
            }
            catch
            {
                this.HideOtherAndShow(KpiPanel);
            }
        }

        /// <summary>
        /// Two pixels below the lower of the detail picture box and the grid's bottom edge. Bottoms
        /// of 180 and 200 give 202; bottoms of 220 and 200 give 222.
        /// </summary>
        public int CalculateBottom()
        {
            if (DetailPanel.pictureBox.Bottom >= Chart.Grid.GridBottom)
                return DetailPanel.pictureBox.Bottom + 2;
            else
                return Chart.Grid.GridBottom + 2;
        }

        /// <summary>
        /// Opens the options screen for editing, makes Done save, and shows the wait cursor while
        /// the screen is built; nothing happens when no options panel was assigned. It differs from
        /// Activate_onOptionsClick only in the wait cursor and in passing true to PreShow.
        /// </summary>
        public void Home_onOptionsClick()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (this.OptionsPanel != null)
            {
                this.doneTask = DoneTask.OptionsSave;

                QuavoRix.MainForm.quavoRixLogic.currentPanel = CurrentPanel.Options;

                this.TopBarControl.Title = "Configuration";
                this.HideAllTopBarButtons();
                this.TopBarControl.IsDoneButtonPresent = true;
                this.TopBarControl.IsCancelButtonPresent = true;
                if(!IsSmartPhone)
                this.InitializeActivateMenu();

                this.ActivateOptionsPanelMenu();
                this.HideOtherAndShow(OptionsPanel);
                OptionsPanel.PreShow(true);

                mainForm.menuItem1.Text = "Cancel";
                mainForm.menuItem2.Text = "Done";
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Reached after a successful activation, to return to the options screen.
        /// </summary>
        public void Activate_onOptionsClick()
        {
            if (this.OptionsPanel != null)
            {
                this.doneTask = DoneTask.OptionsSave;

                QuavoRix.MainForm.quavoRixLogic.currentPanel = CurrentPanel.Options;

                this.TopBarControl.Title = "Configuration";
                this.HideAllTopBarButtons();
                this.TopBarControl.IsDoneButtonPresent = true;
                this.TopBarControl.IsCancelButtonPresent = true;
                if (!IsSmartPhone)
                    this.InitializeActivateMenu();

                this.ActivateOptionsPanelMenu();
                this.HideOtherAndShow(OptionsPanel);
                OptionsPanel.PreShow(false);

                mainForm.menuItem1.Text = "Cancel";
                mainForm.menuItem2.Text = "Done";
            }
        }

        /// <summary>
        /// The same toggle as the private overload, but chosen by Action instead of miActivate's
        /// text; its deactivate path does not refresh the options panel or change miActivate's
        /// text.
        /// </summary>
        public void ActivateinOptions(string Action)
        {
            if (Action == "Activate")
            {
                try
                {

                    ActivateMenu();
                    bActivated = false;
                }
                catch
                {
                    MessageBox.Show("Couldn't Activate");
                }

            }
            else
            {
                try
                {
                    ActivatePanel.DeactivateDevice();
                    settings.IsActivated = false;
                    OptionsPanel.deActivated();

                }
                catch
                {
                    MessageBox.Show("Couldn't Deactivate. Try Again");
                }
            }
        }        

        /// <summary>
        /// The same activation as the private overload, except that miActivate's text is not
        /// changed here.
        /// </summary>
        public void ActivateDevice()
        {
            GetDeviceInfo.DeviceID device = new GetDeviceInfo.DeviceID();
            strHardwareId = device.ID;
            if (!bActivated)
            {
                    try
                    {
                        activatePanel.HardwareID = strHardwareId;
                        activatePanel.OS = device.OS;
                        activatePanel.PushBIV = device.Version;
                        activatePanel.DeviceName = device.Name;
                        this.strGuid = ActivatePanel.ActivateDevice(Activate_TextServer.Text, Activate_Text.Text);
                        ActivatePanel.SaveRegistry(strGuid);
                        settings.IsActivated = true;
                        optionsPanel.isActivated(Activate_TextServer.Text);
                        this.activatePanel.Hide();
                        QuavoRixLogicController.bActivated = true;
                        this.Activate_onOptionsClick();
                    }
                    catch (Exception ex)
                    {

                        if (!(bActivated))
                        {
                            MessageBox.Show(ex.Message);
                            bActivated = false;
                        }
                    }           
            }
        }



        /// <summary>
        /// Goes home without saving anything.
        /// </summary>
        public void TopBarControl_onCancelClick()
        {
            this.OnHomeClick();
        }
        /// <summary>
        /// Routes Done by doneTask. The two tests are separate, but doneTask holds one value, so at
        /// most one branch runs, and with None neither does.
        /// </summary>
        public void TopBarControl_onDoneClick()
        {
            if (this.doneTask == DoneTask.GoHome)
            {
                this.OnHomeClick();
            }
            if (this.doneTask == DoneTask.OptionsSave)
            {
                // Matches the Done soft key: the screen stays on options after a failed save;
                // after a successful save it goes home and reloads 600 ms later if anything
                // changed.
                this.OptionsPanel.Save();
                if (this.OptionsPanel.IsLastSaveResultSuccess)
                {
                    this.OnHomeClick();
                    if (this.OptionsPanel.IsAnyParameterChanged)
                    {
                        this.PendingChangeRefreshRateAndUpdate();
                    }
                }
            }
        }
        /// <summary>
        /// Offers only Done: the right soft key reads Done, the left one is blank, and doneTask
        /// sends the top-bar Done home.
        /// </summary>
        public void OnAboutClick()
        {
            mainForm.menuItem2.Text = "Done";
            mainForm.menuItem1.Text = "";
            this.HideAllTopBarButtons();
            this.TopBarControl.IsDoneButtonPresent = true;
            this.TopBarControl.Title = "Information";
            this.doneTask = DoneTask.GoHome;
            this.HideOtherAndShow(AboutPanel);
            this.AboutPanel.PreShow();
        }
        /// <summary>
        /// Returns from the detail screen to the list. Unlike OnHomeClick, it does not call
        /// ShowFromBegin, clear menuItem2's sub-items or disable the Tabs menu.
        /// </summary>
        public void OnBackClick()
        {
            mainForm.menuItem1.Text = "Options";
            mainForm.menuItem2.Text = "Refresh";
            this.HideOtherAndShow(KpiPanel);
            this.KpiPanel.PreShow();
            this.ShowTopBarControlForHomeView();
        }
        /// <summary>
        /// Common return to the KPI list, used by Start, Cancel, Done and the Home menu item. It
        /// clears menuItem2's sub-items, resets the soft-key labels, disables Tabs and shows the
        /// list from its start with the home top bar.
        /// </summary>
        public void OnHomeClick()
        {
            mainForm.menuItem2.MenuItems.Clear();
            mainForm.menuItem1.Text = "Options";
            mainForm.menuItem2.Text = "Refresh";
            this.HideOtherAndShow(KpiPanel);
            this.miTabs.Enabled = false;
            this.KpiPanel.PreShow();
            this.KpiPanel.ShowFromBegin();
            this.ShowTopBarControlForHomeView();
        }
        /// <summary>
        /// Calls PreHide on every panel except control (Hide for the contact page) but does not
        /// show control itself; callers follow with its PreShow or Show. KpiPanel, DetailPanel and
        /// AboutPanel are not null-checked and must be assigned; the others are skipped when null.
        /// </summary>
        public void HideOtherAndShow(Control control)
        {
            if (KpiPanel != control)
            {
                this.KpiPanel.PreHide();
            }
            if (this.DetailPanel != control)
            {
                this.DetailPanel.PreHide();
            }

            if (this.AboutPanel != control)
            {
                this.AboutPanel.PreHide();
            }
            if ((this.OptionsPanel != null) && (this.OptionsPanel != control))
            {
                this.OptionsPanel.PreHide();
            }
            if ((this.ActivatePanel != null) && (this.ActivatePanel != control))
            {
                this.ActivatePanel.PreHide();
            }
            if ((this.ContactPage != null) && (this.ContactPage != control))
            {
                this.ContactPage.Hide();
            }

        }

        /// <summary>
        /// Reports whether the item last opened in OnRowClick, found through iCurrentIndex, suits a
        /// pie chart: no negative value, and a count that is neither 1 nor above 20. Values 3, 5, 0
        /// give true; 4, -1 give false; one value or 21 values give false. An item with no values
        /// passes the loop and both count tests, so it gives true.
        /// </summary>
        public bool CheckPieChart()
        {

                for (int iCount = 0; iCount < kpi.FeedItems.GetFeedItemById(iCurrentIndex).ItemValues.GetCount(); iCount++)
                {
                    if (kpi.FeedItems.GetFeedItemById(iCurrentIndex).ItemValues.GetItemValueById(iCount).Value < 0)
                        return false;
                }
                if (kpi.FeedItems.GetFeedItemById(iCurrentIndex).ItemValues.GetCount() > 20)
                    return false;
                else if (kpi.FeedItems.GetFeedItemById(iCurrentIndex).ItemValues.GetCount() == 1)
                    return false;
                return true;
        }

        /// <summary>
        /// Gives all six shared detail views the same size and puts them at the left edge; Tabs
        /// calls it with the screen width and the anchor's top.
        /// </summary>
        public static void ChangeControls(Size csize)
        {
            ChartControl.Size = csize;
            ChartControl.Left = 0;
            NewsControl.Size = csize;
            NewsControl.Left = 0;
            GridControl.Size = csize;
            GridControl.Left = 0;
            ContactControl.Size = csize;
            ContactControl.Left = 0;
            PieControl.Size = csize;
            PieControl.Left = 0;
            LineControl.Size = csize;
            LineControl.Left = 0;
        }



        /// <summary>
        /// Each of these Show methods records the view name in strCurrentControl and brings that
        /// view in front of the others. All of them except GridControlShow clear bRedrawgrid, which
        /// stops grid painting.
        /// </summary>
        public static void BarControlShow()
        {
            strCurrentControl = "Bar";
            bRedrawgrid = false;
            ChartControl.Show();
            ChartControl.BringToFront();
        }

        public static void PieControlShow()
        {
            strCurrentControl = "Pie";
            bRedrawgrid = false;
            PieControl.Show();
            PieControl.BringToFront();
        }

        public static void LineControlShow()
        {
            strCurrentControl = "Line";
            bRedrawgrid = false;
            LineControl.Show();
            LineControl.BringToFront();
        }

        /// <summary>
        /// Marks the grid unpainted and turns on bRedrawgrid, so GridControl_Paint draws it on the
        /// next paint; DetailPanel.bFirstTap is set as well.
        /// </summary>
        public static void GridControlShow()
        {

            Chart.Grid.IsPainted = false;
            strCurrentControl = "Grid";
            bRedrawgrid = true;
            DetailPanel.bFirstTap = true;

            GridControl.Show();
            GridControl.BringToFront();
        }

        public static void NewsControlShow()
        {
            strCurrentControl = "News";
            bRedrawgrid = false;

            NewsControl.Show();
            NewsControl.BringToFront();
        }

        public static void OwnerControlShow()
        {
            strCurrentControl = "Owner";
        }

        /// <summary>
        /// Puts the bar chart in front and records "Bar" without changing bRedrawgrid.
        /// </summary>
        public static void ResetControls()
        {

            strCurrentControl = "Bar";

            ChartControl.Show();
            ChartControl.BringToFront();

        }



        #endregion Public Methods
    }
}
