/*
 * Pins down chart, pie, settings, cache, device-id, refresh-rate and value-format behaviour of the
 * program with xUnit facts. Two helpers build charts from bare float values: Range gets grid step
 * and line counts, and Bars renders a bar chart. Several facts start the whole app and pick an
 * item by writing the static QuavoRixStaticConstants.iCurrentIndex. Other facts write lastsync.txt
 * under App.CacheDir, so these tests share state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Charts.Pie;
using Microsoft.Win32;
using QuavoRix.BL;
using QuavoRix.Chart;
using QuavoRix.Controls;
using QuavoRix.Settings;
using QuavoRix.Util;
using Xunit;

namespace QuavoRix.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    [Collection("Program")]
    public class RuleTests
    {
        /// <summary>
        /// Builds unlabeled items from the values and zeroes the outputs before
        /// GetChartInfoWithRange fills in the step and the counts of grid lines above and below
        /// zero.
        /// </summary>
        static void Range(float[] values, int lines, out float step, out int positive, out int negative)
        {
            ChartInfoItems items = new ChartInfoItems();
            foreach (float value in values) items.AddChartInfoItem(new ChartInfoItem("", value));
            step = 0;
            positive = 0;
            negative = 0;
            ChartHelper.GetChartInfoWithRange(lines, ref items, ref step, ref positive, ref negative);
        }

        [Fact]
        public void ChartGridStepsAndLinesFollowTheSignOfTheValues()
        {
            float step;
            int positive, negative;
            // Two positive values over 100 lines give a step of 0.4, and 100 × 0.4 = 40 reaches
            // the maximum of 37; all lines go above zero.
            Range(new[] { 10f, 37f }, 100, out step, out positive, out negative);
            Assert.Equal(0.4f, step, 4);
            Assert.Equal(new[] { 100, 0 }, new[] { positive, negative });

            // A single negative value puts all 10 lines below zero, and 10 × 1500 = 15000 reaches
            // 12340.
            Range(new[] { -12340f }, 10, out step, out positive, out negative);
            Assert.Equal(1500f, step);
            Assert.Equal(new[] { 0, 10 }, new[] { positive, negative });

            // With mixed signs the five lines are split between the sides, and mirroring the
            // values mirrors the split.
            Range(new[] { 70f, -30f }, 5, out step, out positive, out negative);
            Assert.Equal(20f, step);
            Assert.Equal(new[] { 3, 2 }, new[] { positive, negative });

            Range(new[] { 30f, -70f }, 5, out step, out positive, out negative);
            Assert.Equal(new[] { 2, 3 }, new[] { positive, negative });

            // With no values, every line counts as positive.
            Range(new float[0], 5, out step, out positive, out negative);
            Assert.Equal(new[] { 5, 0 }, new[] { positive, negative });
        }

        static Bitmap Bars(float step)
        {
            ChartInfoItems items = new ChartInfoItems();
            // Each value is a fixed multiple of the step, so bar heights in grid units are the
            // same at every scale.
            foreach (float value in new[] { 1.3f, 2.7f }) items.AddChartInfoItem(new ChartInfoItem("", value * step));
            return (Bitmap)new ChartGraphics(items, 200, 150, 5, 0, step).GetImage(ChartGraphics.ChartTypes.Bar);
        }

        [Fact]
        public void AxisLabelsAreScaledWithTheScaleText()
        {
            Ui.Run(() =>
            {
                // Five steps of 200 beside "x1K" and of 2000 beside "x10K" both read 0.2 to 1.0; the
                // scale texts lie below the frame, whose bottom is at 128.
                using (Bitmap small = Bars(200), large = Bars(2000))
                    for (int y = 0; y < 128; y++)
                        for (int x = 0; x < 200; x++)
                            Assert.Equal(large.GetPixel(x, y), small.GetPixel(x, y));
            });
        }

        [Fact]
        public void PieIsAllowedForTwoToTwentyValuesNoneNegative()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    // Revenue (6 values), Cash Flow (a negative one), New Customers (24), Satisfaction (1).
                    bool[] allowed = new[] { 0, 2, 3, 4 }.Select(i =>
                    {
                        // The index is set before each CheckPieChart call so that each call checks
                        // a different item.
                        QuavoRixStaticConstants.iCurrentIndex = i;
                        return app.Logic.CheckPieChart();
                    }).ToArray();
                    Assert.Equal(new[] { true, false, false, false }, allowed);
                }
            });
        }

        [Fact]
        public void PieSlicesShareTheCircleAndEachHoldsItsOwnTaps()
        {
            Ui.Run(() =>
            {
                List<double> values = new List<double> { 1, 1, 2 };
                // The slices come from values 1, 1 and 2, which sum to 4, so the shares are 25, 25
                // and 50 percent.
                List<PieSlice> slices = new PieChart(200).MakePie(50, new Point(100, 100), values);
                Assert.Equal(new[] { 25.0, 25.0, 50.0 }, slices.Select(s => s.SlicePercent));
                // The slice colours are the first three of the palette for three slices, in slice
                // order.
                Assert.Equal(new Colors().ListOfColors(3).Take(3), slices.Select(s => s.PieSliceColor));

                DetailPanel detail = new DetailPanel();
                for (int i = 0; i < slices.Count; i++)
                {
                    Point[] outline = slices[i].SlicePoints;
                    // Takes the middle point of a slice outline as a rim point, then uses the
                    // point halfway between it and the centre (100,100) as a point inside the
                    // slice.
                    Point rim = outline[outline.Length / 2];
                    Point inside = new Point((100 + rim.X) / 2, (100 + rim.Y) / 2);
                    // Exactly one slice, the slice's own, must contain the point, so the slice
                    // outlines do not overlap.
                    Assert.Equal(new[] { i }, Enumerable.Range(0, slices.Count).Where(j => detail.Contains(inside, slices[j].SlicePoints)));
                }
            });
        }

        [Fact]
        public void ContainsFollowsTheEvenOddRule()
        {
            Ui.Run(() =>
            {
                DetailPanel detail = new DetailPanel();
                // A U shape: two arms joined at the bottom.
                Point[] shape = { new Point(0, 0), new Point(10, 0), new Point(10, 20), new Point(20, 20), new Point(20, 0), new Point(30, 0), new Point(30, 30), new Point(0, 30) };
                // The point (5,5) lies in the left arm and (15,25) in the joining base, so both
                // are inside.
                Assert.True(detail.Contains(new Point(5, 5), shape));
                Assert.True(detail.Contains(new Point(15, 25), shape));
                // The point (15,10) is in the gap between the arms and (35,10) is right of the
                // shape, so both are outside.
                Assert.False(detail.Contains(new Point(15, 10), shape));
                Assert.False(detail.Contains(new Point(35, 10), shape));
            });
        }

        [Fact]
        public void FeedUrlsCarryTheSchemeOneSlashAndTheDevice()
        {
            AppSettings settings = new AppSettings();
            // The trailing slash in the url is dropped, so exactly one slash separates host and
            // path.
            settings.Url = "feeds.example/";
            settings.FeedId = "F1";
            settings.IsSecure = false;
            Assert.Equal("http://feeds.example/M/Service.svc/GetFeed?feedId=F1", settings.CompleteUrl);
            settings.Url = "feeds.example";
            // IsSecure selects https instead of http; CompleteUrl stays free of device parameters,
            // which only DeviceCompleteUrl appends.
            settings.IsSecure = true;
            settings.HardwareID = "H1";
            settings.MobileID = "G1";
            Assert.Equal("https://feeds.example/M/Service.svc/GetFeed?feedId=F1", settings.CompleteUrl);
            Assert.Equal("https://feeds.example/M/Service.svc/GetFeed?feedId=F1&hardwareId=H1&mobileId=G1", settings.DeviceCompleteUrl);
        }

        [Fact]
        public void LastSyncTimeFallsBackToAFixedDate()
        {
            CacheStorage cache = new CacheStorage();
            string file = Path.Combine(App.CacheDir, "lastsync.txt");
            DateTime fallback = new DateTime(1999, 12, 31, 23, 59, 59);
            // File.Delete does not throw when the file is absent, so the first read sees a missing
            // file.
            File.Delete(file);
            Assert.Equal(fallback, cache.GetLastSyncTime());
            // Text that does not parse as a date gives the same fallback as a missing file.
            File.WriteAllText(file, "not a date");
            Assert.Equal(fallback, cache.GetLastSyncTime());
            DateTime now = new DateTime(2026, 3, 7, 14, 5, 9);
            // A time written with SetLastSyncTime reads back equal to the second.
            cache.SetLastSyncTime(now);
            Assert.Equal(now, cache.GetLastSyncTime());
        }

        [Fact]
        public void DeviceIdIsTheMachineIdAndHostNameInHex()
        {
            // The machine id is trimmed, and it is empty when the file does not exist.
            string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
            // Each ASCII byte becomes two uppercase hex digits, so "ab" becomes "6162"; the
            // machine part and the host-name part are joined by a hyphen.
            string hex = string.Concat(Encoding.ASCII.GetBytes(machine).Select(b => b.ToString("X2")))
                + "-" + string.Concat(Encoding.ASCII.GetBytes(System.Net.Dns.GetHostName()).Select(b => b.ToString("X2")));
            Assert.Equal(hex, new GetDeviceInfo.DeviceID().ID);
        }

        [Fact]
        public void RefreshRateRoundsUpToTheNextListedStep()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    OptionsPanel options = app.Logic.OptionsPanel;
                    int[] saved = new[] { 0, 10, 30, 200, 300 }.Select(rate =>
                    {
                        options.appSettings.RefreshRateInMinutes = rate;
                        // PreShow(true) loads the rate into the panel before Save writes it back,
                        // and rounding happens on this round trip.
                        options.PreShow(true);
                        options.Save();
                        return options.appSettings.RefreshRateInMinutes;
                    }).ToArray();
                    // Zero is kept, 10 rounds up to 15, 30 to 60, 200 to 240 and 300 to 1440.
                    Assert.Equal(new[] { 0, 15, 60, 240, 1440 }, saved);
                }
            });
        }

        [Fact]
        public void ValuesAreShownInTheirFormat()
        {
            Ui.Run(() =>
            {
                using (App app = new App().Start())
                {
                    // Reads the formatted actual value of the current entry of the feed item with
                    // the given id.
                    Func<int, string> current = i => app.Logic.KPI.FeedItems.GetFeedItemById(i).ItemValues.GetCurrent().SValueActual;
                    // Item 0 shows as currency, item 1 as a percentage and item 3 with two
                    // decimals.
                    Assert.Equal("$184,550.75", current(0));
                    Assert.Equal("34.5%", current(1));
                    Assert.Equal("134.00", current(3));
                }
            });
        }
    }
}
