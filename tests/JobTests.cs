/*
 * End-to-end tests of the program's user tasks, each running on the UI thread through Ui.Run and
 * starting the program through App. A test clicks menu items, presses keys, or calls the panels'
 * private mouse handlers with taps at computed points. It then checks the logic controller, the
 * registry, the cache folder, the served data and the message boxes App answered. Taps aim at the
 * middle of a row, bar, slice or tab, and the arithmetic for each point is worked out beside it.
 * Tests that stop the service start it again before the App is disposed, and settings for a later
 * run are written before that run's Start.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using QuavoRix.BL;
using QuavoRix.Chart;
using QuavoRix.Controls;
using QuavoRix.DM;
using QuavoRix.Util;
using Xunit;

namespace QuavoRix.Tests
{
    /// <summary>
    /// One test a job, through the program as a user starts it.
    /// </summary>
    [Collection("Program")]
    public class JobTests
    {
        /// <summary>
        /// The device registration lives under this key, which App clears before each run.
        /// </summary>
        const string DeviceKey = @"HKEY_LOCAL_MACHINE\QuavoRix";

        /// <summary>
        /// A single left-button click at the point, as the panels' mouse handlers receive it.
        /// </summary>
        static MouseEventArgs Tap(int x, int y) { return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0); }

        static MouseEventArgs TapCentre(Control button)
        {
            // Left and Top place the point in the coordinates of the button's parent, the panel
            // whose handler is called.
            return Tap(button.Left + button.Width / 2, button.Top + button.Height / 2);
        }

        /// <summary>
        /// Items are looked up by their position in the served feed, the first one at 0.
        /// </summary>
        static FeedItem Item(App app, int index) { return app.Logic.KPI.FeedItems.GetFeedItemById(index); }

        static void OpenRow(App app, int row)
        {
            KpiPanel list = app.Logic.KpiPanel;
            // The tap lands 5 pixels into the row; with a line height of 30, row 3 gives y = 95.
            App.Call(list, "OnMouseDown", Tap(10, row * (int)App.Get(list, "lineHeight") + 5));
            app.Pump(100);
        }

        [Fact]
        public void StartShowsTheServedFeedAndCachesIt()
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    // The served feed begins with an XML declaration.
                    File.WriteAllText(app.FeedFile("QuavoRixDemo"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + File.ReadAllText(app.FeedFile("QuavoRixDemo")));
                    app.Start();
                    // The served demo feed is expected to hold six items.
                    Assert.Equal(6, app.Logic.KPI.FeedItems.GetCount());
                    Assert.Equal("Monthly Revenue", Item(app, 0).ItemTitle);
                    Assert.Equal("QuavoRix Demo KPIs", app.Logic.TopBarControl.Title);
                    // The last sync time is set by the load during Start, so it is within a minute
                    // of now.
                    Assert.True(DateTime.Now - app.Logic.BottomBarControl.LastSyncTime < TimeSpan.FromMinutes(1));
                    Assert.True(File.Exists(Path.Combine(App.CacheDir, "kpidata.xml")));
                    Assert.True(app.Logic.KpiPanel.Visible);
                    // A successful start raises no message box.
                    Assert.Empty(app.Messages);
                }
            });
        }

        [Fact]
        public void RefreshReadsTheServiceAgainAndReportsAnUnreachableServer()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    // Changes the first item's newest actual value on the server side only; the
                    // program sees it after the refresh.
                    app.EditFeed("QuavoRixDemo", "<valueActual>184550.75</valueActual>", "<valueActual>200000</valueActual>");
                    app.Form.menuItem2.PerformClick();
                    // The refreshed value is shown formatted as currency with two decimals.
                    app.Pump(() => Item(app, 0).ItemValues.GetCurrent().SValueActual == "$200,000.00");

                    // With the server stopped, the refresh cannot connect and reports it in a box
                    // captioned "Connection Error".
                    app.StopServer();
                    app.Form.menuItem2.PerformClick();
                    app.Pump(() => app.Messages.Count > 0);
                    Assert.StartsWith("Connection Error: Could not establish connection", app.Messages[0]);
                    // Started again so the server is running when Dispose stops it.
                    app.StartServer();
                }
            });
        }

        [Fact]
        public void AutoRefreshReadsTheServiceOncePerRefreshPeriod()
        {
            Ui.Run(() =>
            {
                // The first run only fills the cache from the service with a 15-minute refresh
                // rate.
                using (new App(refreshRate: 15).Start())
                {
                }
                string cached = Path.Combine(App.CacheDir, "kpidata.xml");
                File.WriteAllText(cached, File.ReadAllText(cached).Replace("QuavoRix Demo KPIs", "Cached KPIs"));

                // A cache older than the period is read again from the service at start.
                new CacheStorage().SetLastSyncTime(DateTime.Now.AddHours(-1));
                // keepCache stops the constructor from deleting the cache written above.
                using (App app = new App(refreshRate: 15, keepCache: true).Start())
                {
                    Assert.Equal("QuavoRix Demo KPIs", app.Logic.TopBarControl.Title);
                }

                // A fresh cache is shown, and the timer reads the service when it runs out.
                File.WriteAllText(cached, File.ReadAllText(cached).Replace("QuavoRix Demo KPIs", "Cached KPIs"));
                using (App app = new App(refreshRate: 15, keepCache: true).Start())
                {
                    Assert.Equal("Cached KPIs", app.Logic.TopBarControl.Title);
                    Timer timer = (Timer)App.Get(app.Logic, "timerAutoRefresh");
                    Assert.True(timer.Enabled);
                    // The timer waits only for what remains of the period, between 3 minutes and
                    // the full 15.
                    Assert.InRange(timer.Interval, 3 * 60000, 15 * 60000);
                    // Shortening the interval makes the timer fire during the next pump.
                    timer.Interval = 100;
                    app.Pump(() => app.Logic.TopBarControl.Title == "QuavoRix Demo KPIs");
                    // After firing, the timer goes back to the full period: 15 × 60000 = 900000
                    // ms.
                    Assert.Equal(15 * 60000, timer.Interval);
                }
            });
        }

        [Fact]
        public void OfflineStartFallsBackToTheCachedFeed()
        {
            Ui.Run(() =>
            {
                using (new App(refreshRate: 15).Start())
                {
                }
                // The first run leaves six bitmaps in the cache, one for each of the six items.
                Assert.Equal(6, Directory.GetFiles(App.CacheDir, "*.bmp").Length);
                // Two hours ago is past the 15-minute period, so Start tries the service, which is
                // stopped below.
                DateTime lastSync = DateTime.Now.AddHours(-2);
                new CacheStorage().SetLastSyncTime(lastSync);

                using (App app = new App(refreshRate: 15, keepCache: true))
                {
                    app.StopServer();
                    app.Start();
                    // Exactly one connection message is expected, and the cached feed is still
                    // shown afterwards.
                    Assert.StartsWith("Connection Error:", Assert.Single(app.Messages));
                    Assert.Equal(6, app.Logic.KPI.FeedItems.GetCount());
                    Assert.Equal("QuavoRix Demo KPIs", app.Logic.TopBarControl.Title);
                    // The last sync time stays the one stored in the cache, allowing a second
                    // either side.
                    Assert.InRange(app.Logic.BottomBarControl.LastSyncTime, lastSync.AddSeconds(-1), lastSync.AddSeconds(1));
                    // The item image comes from the cached bitmaps, since the service could not be
                    // reached.
                    Assert.Equal(16, Item(app, 0).Image.Width);
                    app.StartServer();
                }
            });
        }

        [Fact]
        public void ListDrawsEveryRowAndOpensTheRowChosenWithTheKeys()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    // Coloured rows are switched on after start; Refresh repaints the list so it
                    // reads the setting.
                    Registry.SetValue(App.SettingsKey, "colored", "1");
                    KpiPanel list = app.Logic.KpiPanel;
                    list.Refresh();
                    Assert.Equal(6, list.numberOfLinesJustDrawing);
                    Assert.True(((RowsHeader)App.Get(list, "rowsHeader")).IsShowText);
                    using (Bitmap shot = new Bitmap(list.Width, list.Height))
                    {
                        list.DrawToBitmap(shot, new Rectangle(0, 0, list.Width, list.Height));
                        int row = (int)App.Get(list, "lineHeight");
                        // The second row's left edge has the row colour and the first row's does
                        // not, so rows alternate.
                        Assert.Equal(Color.FromArgb(47, 43, 42).ToArgb(), shot.GetPixel(3, row + 2).ToArgb());
                        Assert.NotEqual(Color.FromArgb(47, 43, 42).ToArgb(), shot.GetPixel(3, 2).ToArgb());
                    }

                    // Down twice moves from the first row to the third, and Return opens it.
                    app.Press(Keys.Down, Keys.Down, Keys.Return);
                    Assert.Equal("Gross Margin", app.Logic.TopBarControl.Title);
                    Assert.True(app.Logic.DetailPanel.Visible);
                }
            });
        }

        [Fact]
        public void AnEmptyFeedShowsNoRows()
        {
            Ui.Run(() =>
            {
                using (App app = new App())
                {
                    string feed = File.ReadAllText(app.FeedFile("QuavoRixDemo"));
                    // Singleline lets the dot match newlines, and the greedy match runs from the
                    // first opening tag to the last closing tag, leaving an empty item list.
                    File.WriteAllText(app.FeedFile("QuavoRixDemo"), Regex.Replace(feed, "<feedItems>.*</feedItems>", "<feedItems />", RegexOptions.Singleline));
                    app.Start();
                    KpiPanel list = app.Logic.KpiPanel;
                    list.Refresh();
                    // With no items, no rows are drawn and the header shows no text.
                    Assert.Equal(0, list.numberOfLinesJustDrawing);
                    Assert.False(((RowsHeader)App.Get(list, "rowsHeader")).IsShowText);
                }
            });
        }

        [Fact]
        public void DetailShowsTheChartsTheirTappedValuesAndTheGrid()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    OpenRow(app, 0);
                    DetailPanel detail = app.Logic.DetailPanel;
                    ItemValues values = Item(app, 0).ItemValues;
                    Assert.Equal("Monthly Revenue", app.Logic.TopBarControl.Title);
                    Assert.NotNull(detail.PictureImage);
                    Assert.NotNull(detail.PictureImageP);
                    Assert.NotNull(detail.PictureImageL);
                    Assert.Equal(Item(app, 0).ItemDescription, detail.DescriptionText);

                    // The bars run from the oldest value; a tap on the fourth of six shows the third newest.
                    App.Call(detail, "pictureBox_MouseDown", detail.pictureBox, Tap(7 * ChartGraphics.Width / 12, 50));
                    Assert.Equal(values.GetItemValueById(2).SValueActual, ((Label)App.Get(detail, "PressValue")).Text);
                    App.Call(detail, "pictureBox_MouseUp", detail.pictureBox, Tap(0, 0));
                    // After the release, a move with no button held hides the value label again.
                    App.Call(detail, "pictureBox_MouseMove", detail.pictureBox, new MouseEventArgs(MouseButtons.None, 0, 7 * ChartGraphics.Width / 12, 50, 0));
                    Assert.False(((Label)App.Get(detail, "PressValue")).Visible);

                    // Second tab: the pie, whose first slice is the oldest value.
                    App.Call(detail, "DetailPanel_MouseUp", detail, Tap(Screen.PrimaryScreen.Bounds.Width * 3 / 8, 5));
                    Assert.Equal("Pie", QuavoRixStaticConstants.strCurrentControl);
                    Point[] slice = ChartGraphics.PieSlices[0].SlicePoints;
                    Point rim = slice[slice.Length / 2];
                    // The tap aims halfway between the slice outline's first point and its middle
                    // point.
                    App.Call(detail, "pictureBox_MouseDown", detail.pictureBoxP, Tap((slice[0].X + rim.X) / 2, (slice[0].Y + rim.Y) / 2));
                    // The first slice is the oldest of six values, numbered 5 counting from the
                    // newest at 0.
                    Assert.Equal(values.GetItemValueById(5).SValueActual, ((Label)App.Get(detail, "PressValueP")).Text);
                    App.Call(detail, "pictureBox_MouseUp", detail.pictureBoxP, Tap(0, 0));

                    // Fourth tab: the grid paints its rows.
                    App.Call(detail, "DetailPanel_MouseUp", detail, Tap(Screen.PrimaryScreen.Bounds.Width * 7 / 8, 5));
                    app.Pump(200);
                    Assert.True(Grid.IsPainted);
                    Assert.True(Grid.GridBottom > 0);
                    // The flag is cleared and the grid repainted, to show that a repaint sets it
                    // again.
                    Grid.IsPainted = false;
                    QuavoRixStaticConstants.GridControl.Refresh();
                    Assert.True(Grid.IsPainted);

                    // Left leaves the detail and returns to the list, whose left menu item reads
                    // Options again.
                    app.Press(Keys.Left);
                    Assert.True(app.Logic.KpiPanel.Visible);
                    Assert.Equal("Options", app.Form.menuItem1.Text);

                    // An item with 24 values has no pie tab: the second tab is the line, the third
                    // the grid. Its grid runs below the screen, and Down scrolls it up on screen.
                    OpenRow(app, 3);
                    // With three tabs each a third of the screen wide, half the width is the
                    // middle of the second tab.
                    App.Call(detail, "DetailPanel_MouseUp", detail, Tap(Screen.PrimaryScreen.Bounds.Width / 2, 5));
                    Assert.Equal("Line", QuavoRixStaticConstants.strCurrentControl);
                    // 5/6 of the width is the middle of the third tab, the grid.
                    App.Call(detail, "DetailPanel_MouseUp", detail, Tap(Screen.PrimaryScreen.Bounds.Width * 5 / 6, 5));
                    int top = QuavoRixStaticConstants.GridControl.Top;
                    // One Down scrolls the detail by 16 pixels, which moves the grid 16 pixels up.
                    app.Press(Keys.Down);
                    detail.Refresh();
                    Assert.Equal(-16, detail.AutoScrollPosition.Y);
                    Assert.Equal(top - 16, QuavoRixStaticConstants.GridControl.Top);

                    // An item with one value opens too, with no pie tab, though its line has one point.
                    app.Press(Keys.Left);
                    // Row 4 holds the item with a single value.
                    OpenRow(app, 4);
                    Assert.True(detail.Visible);
                    App.Call(detail, "DetailPanel_MouseUp", detail, Tap(Screen.PrimaryScreen.Bounds.Width / 2, 5));
                    Assert.Equal("Line", QuavoRixStaticConstants.strCurrentControl);
                }
            });
        }
    
        [Fact]
        public void OptionsDoneSavesAndReloadsCancelKeepsResetRestores()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    OptionsPanel options = app.Logic.OptionsPanel;
                    // The feed box is private, so it is reached through reflection.
                    TextBox feedId = (TextBox)App.Get(options, "tbFeedId");
                    app.Form.menuItem1.PerformClick();
                    Assert.True(options.Visible);
                    feedId.Text = "SalesEast";
                    ((ComboBox)App.Get(options, "cbRefreshTime")).SelectedIndex = 1;
                    // On the options screen menuItem2 saves the settings to the registry and
                    // reloads the feed.
                    app.Form.menuItem2.PerformClick();
                    Assert.Equal("SalesEast", Registry.GetValue(App.SettingsKey, "feedid", null));
                    Assert.Equal("15", Registry.GetValue(App.SettingsKey, "refreshrate", null));
                    // The new feed's title appears once the reload finishes.
                    app.Pump(() => app.Logic.TopBarControl.Title == "Sales East Region");

                    app.Form.menuItem1.PerformClick();
                    feedId.Text = "QuavoRixDemo";
                    // On the options screen menuItem1 leaves without saving, so the registry keeps
                    // the saved feed.
                    app.Form.menuItem1.PerformClick();
                    Assert.True(app.Logic.KpiPanel.Visible);
                    Assert.Equal("SalesEast", Registry.GetValue(App.SettingsKey, "feedid", null));

                    // Reset lies below the screen: scrolled down, a press and a release on it.
                    app.Form.menuItem1.PerformClick();
                    // Scrolling to the bottom of the display area brings the reset button onto the
                    // screen.
                    options.AutoScrollPosition = new Point(0, options.DisplayRectangle.Height);
                    // The button's centre is read after the scroll, so the click lands where the
                    // button is now drawn.
                    Point reset = TapCentre((Control)App.Get(options, "ResetButton")).Location;
                    app.Click(options, reset.X, reset.Y);
                    // The confirmation is answered Yes by App, and the fields below show the
                    // defaults.
                    Assert.Equal("Reset: Are you sure you want to reset settings?", app.Messages.Single());
                    Assert.Equal("ws.feedservice.example", options.tbUrl.Text);
                    Assert.Equal("QuavoRixDemo", feedId.Text);
                    // The fifth refresh choice is the default.
                    Assert.Equal(4, ((ComboBox)App.Get(options, "cbRefreshTime")).SelectedIndex);
                }
            });
        }

        [Fact]
        public void ActivationSavesTheDeviceAndListsItsFeedsDeactivationUndoesIt()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    OptionsPanel options = app.Logic.OptionsPanel;
                    app.Form.menuItem1.PerformClick();
                    // The panel is painted before the tap, so the activate button's position is
                    // known.
                    options.Refresh();
                    App.Call(options, "OptionsPanel_MouseUp", options, TapCentre(options.ActivateButton));
                    Assert.True(app.Logic.ActivatePanel.Visible);
                    // Activation is sent to the test server rather than the address in the
                    // settings.
                    QuavoRixStaticConstants.Activate_TextServer.Text = "127.0.0.1:" + app.Port;

                    QuavoRixStaticConstants.Activate_Text.Text = "ZZZZZ";
                    app.Form.menuItem2.PerformClick();
                    // The box has no caption, hence the leading colon, and nothing is registered.
                    Assert.Equal(": Invalid activation code", Assert.Single(app.Messages));
                    Assert.Null(Registry.GetValue(DeviceKey, "GUID", null));

                    QuavoRixStaticConstants.Activate_Text.Text = "A1B2C";
                    app.Form.menuItem2.PerformClick();
                    string guid = (string)Registry.GetValue(DeviceKey, "GUID", null);
                    // The service records the GUID it issued in devices.txt in the served data
                    // folder.
                    Assert.Contains(guid, File.ReadAllText(Path.Combine(app.DataDir, "devices.txt")));
                    Assert.Equal(new GetDeviceInfo.DeviceID().ID, Registry.GetValue(DeviceKey, "ID", null));
                    ComboBox feeds = (ComboBox)App.Get(options, "cbFeeds");
                    // After activation the feed choice lists the feeds the service offers.
                    Assert.Equal(new[] { "QuavoRixDemo", "SalesEast" }, feeds.Items.Cast<string>());
                    Assert.True(options.Visible);
                    feeds.SelectedIndex = 1;
                    // Done loads the chosen second feed.
                    app.Form.menuItem2.PerformClick();
                    app.Pump(() => app.Logic.TopBarControl.Title == "Sales East Region");
                    app.Form.menuItem1.PerformClick();

                    options.Refresh();
                    // On an activated device the same button deactivates, after a confirmation
                    // answered Yes.
                    App.Call(options, "OptionsPanel_MouseUp", options, TapCentre(options.ActivateButton));
                    Assert.Equal("Deactivate: Are you sure you want to Deactivate the Device?", app.Messages.Last());
                    Assert.Null(Registry.GetValue(DeviceKey, "GUID", null));
                    // Once deactivated, the service address can be edited again.
                    Assert.True(options.tbUrl.Enabled);
                }

                // An activated device started with the server down: Options shows the saved feed,
                // and Done keeps it.
                using (App app = new App(feedId: "SalesEast"))
                {
                    // Written after the constructor set it to "0" and before Start reads it.
                    Registry.SetValue(App.SettingsKey, "activated", "1");
                    app.StopServer();
                    app.Start();
                    app.Form.menuItem1.PerformClick();
                    // With the service down, the feed list cannot be fetched, so the options show
                    // the feed box instead.
                    Assert.True(((TextBox)App.Get(app.Logic.OptionsPanel, "tbFeedId")).Visible);
                    app.Form.menuItem2.PerformClick();
                    Assert.Equal("SalesEast", Registry.GetValue(App.SettingsKey, "feedid", null));
                    app.StartServer();
                }
            });
        }

        [Fact]
        public void AboutButtonOpensTheInformationScreen()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    BottomBarControl bar = app.Logic.BottomBarControl;
                    // The bar is painted first, so the About image has its position.
                    bar.Refresh();
                    SimpleImage about = ((ImageButton)App.Get(bar, "btnAbout")).SimpleImage;
                    // The tap lands one pixel inside the image's top-left corner.
                    App.Call(bar, "OnMouseDown", Tap(about.X + 1, about.Y + 1));
                    Assert.True(app.Logic.AboutPanel.Visible);
                    Assert.Equal("Information", app.Logic.TopBarControl.Title);
                    // From the information screen menuItem2 returns to the list.
                    app.Form.menuItem2.PerformClick();
                    Assert.True(app.Logic.KpiPanel.Visible);
                }
            });
        }

        [Fact]
        public void AlertNamesTheKpiThatTurnedRed()
        {
            Ui.Run(() =>
            {
                using (App app = new App(feedId: "SalesEast").Start())
                {
                    // Alerts on, and a feed with more KPIs than the last one, which shows all its rows.
                    app.Form.menuItem1.PerformClick();
                    // Alerts are turned on and the feed is switched in one save.
                    app.Logic.OptionsPanel.cbNotify.Checked = true;
                    ((TextBox)App.Get(app.Logic.OptionsPanel, "tbFeedId")).Text = "QuavoRixDemo";
                    app.Form.menuItem2.PerformClick();
                    // Waits until the settings read back with alerts on before the feed is changed
                    // on the server.
                    app.Pump(() => KpiPanel.settings.WillNotify);
                    app.Pump(() => app.Logic.TopBarControl.Title == "QuavoRix Demo KPIs");
                    app.Pump(200);
                    Assert.Equal(6, app.Logic.KpiPanel.numberOfLinesJustDrawing);

                    // Only the first indicator changes from 1 to −1, turning the first KPI red.
                    app.EditFeed("QuavoRixDemo", "<valueIndicator>1</valueIndicator>", "<valueIndicator>-1</valueIndicator>");
                    TextWriter console = Console.Out;
                    StringWriter output = new StringWriter();
                    // The notification writes to standard output, so output is captured while the
                    // refresh runs and restored in the finally block.
                    Console.SetOut(output);
                    try
                    {
                        app.Form.menuItem2.PerformClick();
                        app.Pump(() => output.ToString().Contains("Notification"));
                    }
                    finally
                    {
                        Console.SetOut(console);
                    }
                    // The alert text names the KPI whose indicator turned negative.
                    Assert.Contains("fell below expectations:<br> Revenue</b>", output.ToString());
                }
            });
        }

        [Fact]
        public void ContactShowsTheOwnerOfTheItem()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    OpenRow(app, 1);
                    // The item in row 1 has no owner, so the right menu item is blank; menuItem1
                    // goes back to the list.
                    Assert.Equal("", app.Form.menuItem2.Text);
                    app.Form.menuItem1.PerformClick();

                    OpenRow(app, 0);
                    // The first item has an owner, so the right menu item offers Contact.
                    Assert.Equal("Contact", app.Form.menuItem2.Text);
                    app.Form.menuItem2.PerformClick();
                    Contact contact = app.Logic.ContactPage;
                    Assert.True(contact.Visible);
                    // The page shows the owner's name, phone number and address, in that order.
                    Assert.Equal(new[] { "Dana Miller", "555-0101", "dana.miller@example.com" }, contact.Controls.Cast<Control>().Select(c => c.Text));
                    // menuItem1 closes the contact page and returns to the list.
                    app.Form.menuItem1.PerformClick();
                    Assert.True(app.Logic.KpiPanel.Visible);
                    Assert.False(contact.Visible);
                }
            });
        }

        [Fact]
        public void FeedErrorIsShown()
        {
            Ui.Run(() =>
            {
                using (App app = new App(feedId: "Nope").Start())
                {
                    // The error box has an empty caption, so its entry starts with a colon.
                    Assert.Equal(": Feed Nope not found(2)", app.Messages.Single());
                }
            });
        }

        [Fact]
        public void SmartphoneUsesTheSoftKeyMenuAndActivatesThroughIt()
        {
            Ui.Run(() =>
            {
                // SystemSettings.Platform reads this variable, so it is set before the form is
                // built to get the soft-key menus.
                Environment.SetEnvironmentVariable("WINCE_PLATFORM", "Smartphone");
                try
                {
                    using (App app = new App().Start())
                    {
                        Menu.MenuItemCollection keys = app.Form.Menu.MenuItems;
                        Assert.Equal(new[] { "OK", "Menu" }, keys.Cast<MenuItem>().Select(m => m.Text));
                        // Options is the third item of the Menu key.
                        Assert.Equal(new[] { "Home", "About", "Options", "Refresh", "Tabs", "Quit" }, keys[1].MenuItems.Cast<MenuItem>().Select(m => m.Text));
                        // The Tabs submenu names the detail tabs.
                        Assert.Equal(new[] { "Bar", "Pie", "Line", "Grid", "News", "Owner" }, keys[1].MenuItems[4].MenuItems.Cast<MenuItem>().Select(m => m.Text));

                        keys[1].MenuItems[2].PerformClick();
                        // Activate is found by its text, not by its position, once the options
                        // screen is open.
                        MenuItem activate = app.Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Activate");
                        activate.PerformClick();
                        Assert.True(app.Logic.ActivatePanel.Visible);
                        QuavoRixStaticConstants.Activate_Text.Text = "A1B2C";
                        QuavoRixStaticConstants.Activate_TextServer.Text = "127.0.0.1:" + app.Port;
                        // The Activate item is looked up again by its text and clicked to send the
                        // code.
                        app.Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Activate").PerformClick();
                        Assert.NotNull(Registry.GetValue(DeviceKey, "GUID", null));
                    }
                }
                finally
                {
                    // Cleared in finally so later tests run as a PocketPC even when this one
                    // fails.
                    Environment.SetEnvironmentVariable("WINCE_PLATFORM", null);
                }
            });
        }
    }
}
