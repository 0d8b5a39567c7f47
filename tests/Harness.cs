/*
 * Drives the whole program inside the test process. Ui queues each test body onto one background
 * STA thread and rethrows any failure on the calling thread. UserState is shared by the "Program"
 * collection: it records the user's settings and the device's registry values and moves the cache
 * folder aside before the first test, then puts both back after the last. App prepares each run by
 * copying the data folder, serving it on a free loopback port, writing settings and resetting
 * static state; Start then shows the main form. Tests drive that form through Press, Click, Pump,
 * Get and Call, and Dispose hides the form, stops the server and deletes the copied data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using FeedService;
using Microsoft.Win32;
using QuavoRix.BL;
using QuavoRix.Controls;
using QuavoRix.DM;
using Xunit;

namespace QuavoRix.Tests
{
    /// <summary>
    /// Runs test code on one long-lived UI thread, where all Windows Forms state lives.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Actions run in the order they were added, one at a time, on the single consumer thread
        /// started below.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            // GetConsumingEnumerable blocks while the queue is empty, so this loop runs for the
            // life of the process.
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            // As a background thread, it does not keep the test process alive once the tests end.
            thread.IsBackground = true;
            // Windows Forms controls and clipboard-style COM calls need a single-threaded
            // apartment, which must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // The wrapper always sets done, even when the action throws, so the caller below
                // cannot wait forever on a failed test.
                work.Add(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            // ExceptionDispatchInfo rethrows the original exception with its stack trace, so the
            // test runner reports where it actually failed.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    /// <summary>
    /// Every test runs in this collection, one at a time; the user's settings, device
    /// registration and cache are put back when the tests end.
    /// </summary>
    [CollectionDefinition("Program")]
    public sealed class UserState : IDisposable, ICollectionFixture<UserState>
    {
        /// <summary>
        /// Field initializers run before the constructor body, so both registry snapshots are taken
        /// before the cache is moved or any test writes settings.
        /// </summary>
        readonly Dictionary<string, object> settings = Snapshot(Registry.CurrentUser, @"Software\QuavoRix");
        readonly Dictionary<string, object> device = Snapshot(Registry.LocalMachine, "QuavoRix");
        /// <summary>
        /// The real cache is parked under this sibling name while tests run, and moved back in
        /// Dispose.
        /// </summary>
        readonly string savedCache = App.CacheDir + ".saved-by-tests";

        public UserState()
        {
            if (Directory.Exists(App.CacheDir)) Directory.Move(App.CacheDir, savedCache);
        }

        public void Dispose()
        {
            // Restore first clears the key and then writes back the snapshot, so values added by
            // tests are removed too.
            Restore(Registry.CurrentUser, @"Software\QuavoRix", settings);
            Restore(Registry.LocalMachine, "QuavoRix", device);
            // The cache the tests left behind is deleted first, because Directory.Move fails when
            // the target folder exists.
            if (Directory.Exists(App.CacheDir)) Directory.Delete(App.CacheDir, true);
            if (Directory.Exists(savedCache)) Directory.Move(savedCache, App.CacheDir);
        }

        static Dictionary<string, object> Snapshot(RegistryKey root, string path)
        {
            // A key that did not exist gives an empty snapshot, and restoring that later leaves an
            // existing but empty key.
            using (RegistryKey key = root.OpenSubKey(path))
                return key == null ? new Dictionary<string, object>() : key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
        }

        static void Restore(RegistryKey root, string path, Dictionary<string, object> values)
        {
            // CreateSubKey opens the key, or creates it if tests or the snapshot left none, so the
            // loops below always have a key.
            using (RegistryKey key = root.CreateSubKey(path))
            {
                foreach (string name in key.GetValueNames()) key.DeleteValue(name);
                foreach (KeyValuePair<string, object> value in values) key.SetValue(value.Key, value.Value);
            }
        }
    }

    /// <summary>
    /// The program as a user starts it: the feed service stand-in on a free loopback port, the
    /// settings pointing at it, a fresh copy of its data, and message boxes answered Yes and
    /// recorded. Construct and use it on the UI thread (Ui.Run).
    /// </summary>
    sealed class App : IDisposable
    {
        public const string SettingsKey = @"HKEY_CURRENT_USER\Software\QuavoRix";
        /// <summary>
        /// Path.GetTempPath ends with a separator, so plain concatenation gives a folder directly
        /// under the temp folder.
        /// </summary>
        public static readonly string CacheDir = Path.GetTempPath() + "pushbistorage";
        /// <summary>
        /// A new GUID per App gives each run its own copy of the data, so edits made by one test
        /// never reach another.
        /// </summary>
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "quavorix-tests-" + Guid.NewGuid());
        public readonly int Port;
        /// <summary>
        /// Each entry reads "caption: text"; a box with an empty caption gives an entry such as ":
        /// Invalid activation code".
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        public MainForm Form;
        FeedServer server;
        readonly System.Windows.Forms.Timer messageBoxes = new System.Windows.Forms.Timer();

        public App(int refreshRate = 1440, string feedId = "QuavoRixDemo", bool notify = false, bool keepCache = false)
        {
            // The copy, not the original data folder, is served, so EditFeed and the service's own
            // writes stay within this run.
            CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), DataDir);
            // Binding to port 0 makes the system pick a free port; the listener is stopped at once
            // so the feed server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            StartServer();

            Registry.SetValue(SettingsKey, "url", "127.0.0.1:" + Port);
            Registry.SetValue(SettingsKey, "feedid", feedId);
            Registry.SetValue(SettingsKey, "refreshrate", refreshRate.ToString());
            Registry.SetValue(SettingsKey, "notify", notify ? "1" : "0");
            // These flags are all reset to "0", so a test that needs one on sets it after
            // construction.
            foreach (string name in new[] { "secure", "activated", "colored", "category" })
                Registry.SetValue(SettingsKey, name, "0");
            using (RegistryKey device = Registry.LocalMachine.CreateSubKey("QuavoRix"))
            {
                // Passing false makes DeleteValue skip a missing value instead of throwing,
                // leaving the device unregistered for every run.
                device.DeleteValue("GUID", false);
                device.DeleteValue("ID", false);
            }
            // With keepCache, a cache written by an earlier App in the same test survives, which
            // is how the offline and auto-refresh tests get a cache.
            if (!keepCache && Directory.Exists(CacheDir)) Directory.Delete(CacheDir, true);

            // What a new process starts with.
            ItemValues.ListofItemLists.Clear();
            QuavoRixStaticConstants.bActivated = false;
            // Static settings are re-read here, after the registry writes above, so the program
            // starts from this run's values.
            KpiPanel.settings.Update();

            messageBoxes.Interval = 100;
            // A Windows Forms timer ticks only while the UI thread pumps messages, which includes
            // a modal box's own message loop and the Pump methods.
            messageBoxes.Tick += delegate
            {
                // The box is found by its type's name; ToList copies the open forms first, since
                // answering a box can change Application.OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Messages.Add(box.Text + ": " + Get(box, "msgbox_text"));
                    box.DialogResult = DialogResult.Yes;
                }
            };
            messageBoxes.Start();
        }

        /// <summary>
        /// The controller is held in a static field of MainForm, so it belongs to the last form
        /// created.
        /// </summary>
        public QuavoRixLogicController Logic { get { return MainForm.quavoRixLogic; } }

        public string FeedFile(string feedId) { return Path.Combine(DataDir, "feeds", feedId + ".xml"); }

        public void StartServer() { server = new FeedServer(DataDir); server.Start(Port); }

        public void StopServer() { server.Stop(); }

        /// <summary>Starts the program as Program.Main does, up to its first screen.</summary>
        public App Start()
        {
            // Construction is expected to load the feed and build the panels; the form is shown
            // and pumped so the first screen finishes loading.
            Form = new MainForm();
            Form.Show();
            Pump(300);
            return this;
        }

        public void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Messages are pumped for a fixed time, with 10 ms sleeps so the loop does not spin
            // the processor.
            while (watch.ElapsedMilliseconds < milliseconds) { Application.DoEvents(); Thread.Sleep(10); }
        }

        public void Pump(Func<bool> until, int timeoutMilliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                // A wait that never succeeds fails the test after the timeout, 15 seconds by
                // default, instead of hanging the run.
                if (watch.ElapsedMilliseconds > timeoutMilliseconds) throw new TimeoutException("the program did not get there");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Presses keys as the message loop hands them on: each message goes to the focused control
        /// through the form's key handling, then to the control itself unless that handling took it.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                // 0x100 is WM_KEYDOWN. The focused control is looked up again before each message,
                // because a key may move focus or open another panel.
                Send(Focused(Form) ?? Form, 0x100, (IntPtr)key, IntPtr.Zero);
                // Return also sends WM_CHAR (0x102) with a carriage return, which controls expect
                // between key down and key up.
                if (key == Keys.Return) Send(Focused(Form) ?? Form, 0x102, (IntPtr)'\r', IntPtr.Zero);
                // 0x101 is WM_KEYUP.
                Send(Focused(Form) ?? Form, 0x101, (IntPtr)key, IntPtr.Zero);
            }
        }

        /// <summary>A press and a release of the left button at a point of the control.</summary>
        public void Click(Control target, int x, int y)
        {
            // The point is packed as in a mouse message: x in the low 16 bits, y in the high 16; x
            // = 10, y = 20 gives 0x0014000A.
            IntPtr at = (IntPtr)((y << 16) | (x & 0xFFFF));
            // 0x201 is WM_LBUTTONDOWN, with wParam 1 marking the left button held; 0x202 is the
            // release with no buttons held.
            Send(target, 0x201, (IntPtr)1, at);
            Send(target, 0x202, IntPtr.Zero, at);
        }

        static void Send(Control target, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message message = Message.Create(target.Handle, msg, wParam, lParam);
            // WndProc is protected, so it is called through reflection; Invoke dispatches
            // virtually, so the control's own override handles the message.
            if (target.PreProcessControlMessage(ref message) != PreProcessControlState.MessageProcessed)
                typeof(Control).GetMethod("WndProc", Any).Invoke(target, new object[] { message });
            // Pumping after each message lets anything the message posted, such as a repaint or a
            // panel change, happen before the next one.
            Application.DoEvents();
        }

        static Control Focused(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // Depth-first: a control's own children are searched before its later siblings,
                // and the first focused control found wins.
                Control focused = child.Focused ? child : Focused(child);
                if (focused != null) return focused;
            }
            return null;
        }

        /// <summary>Replaces text in a served feed file, as an editor of the feed would.</summary>
        public void EditFeed(string feedId, string oldText, string newText)
        {
            string text = File.ReadAllText(FeedFile(feedId));
            // A missing text is an error, so a test whose edit did not apply fails here instead of
            // waiting on a change that never comes.
            if (!text.Contains(oldText)) throw new ArgumentException(oldText);
            File.WriteAllText(FeedFile(feedId), ReplaceFirst(text, oldText, newText));
        }

        static string ReplaceFirst(string text, string oldText, string newText)
        {
            // Only the first occurrence, matched ordinally, is replaced; other occurrences of the
            // same text stay as they were.
            int at = text.IndexOf(oldText, StringComparison.Ordinal);
            return text.Substring(0, at) + newText + text.Substring(at + oldText.Length);
        }

        public void Dispose()
        {
            messageBoxes.Stop();
            // The panels share static controls, so a form is hidden, never disposed.
            if (Form != null) Form.Hide();
            StopServer();
            // The copied data is deleted after the server stops, so the server has finished
            // serving files from it first.
            Directory.Delete(DataDir, true);
        }

        static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            // File.Copy does not overwrite, which is fine because DataDir is a new folder for each
            // App.
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from)) CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A field of an object, public or not.</summary>
        public static object Get(object target, string field)
        {
            // GetField does not return private fields declared in base classes, so each type up
            // the chain is searched in turn.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Any);
                if (info != null) return info.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Calls a method of an object, public or not, as the event it handles would.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                // The first method whose name and argument count match, and whose parameters
                // accept each argument, is chosen; a null argument matches any parameter.
                MethodInfo info = type.GetMethods(Any).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length
                    && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
                if (info != null)
                {
                    // The TargetInvocationException from Invoke is unwrapped, so the test sees the
                    // exception the handler itself threw.
                    try { return info.Invoke(target, args); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }
    }
}
