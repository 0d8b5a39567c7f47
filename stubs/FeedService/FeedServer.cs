// Stand-in for the dashboard's feed web service, which can't be had here.
// A small HttpListener server that answers the few GET calls the dashboard makes,
// from the files in a data folder:
//   data/feeds/<feedId>.xml  one feed each, read from disk on every request
//   data/codes.txt           "CODE feedId feedId ..." one code a line
//   data/devices.txt         "mobileId<TAB>hardwareId<TAB>feedId feedId ..." written on activation
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace FeedService
{
    public class FeedServer
    {
        private const string Ns = "urn:quavorix:feed";
        private const string ServicePath = "/M/Service.svc/";

        private readonly string dataFolder;
        private readonly object devicesLock = new object();
        private HttpListener listener;
        private Thread thread;

        public FeedServer(string dataFolder)
        {
            if (dataFolder == null) throw new ArgumentNullException("dataFolder");
            this.dataFolder = dataFolder;
        }

        /// <summary>Starts listening on http://127.0.0.1:port/ and returns; requests are served one at a time on a background thread.</summary>
        public void Start(int port)
        {
            if (listener != null) throw new InvalidOperationException("FeedServer is already started.");

            HttpListener l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listener = l;

            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Name = "FeedServer";
            thread.Start();
        }

        /// <summary>Stops listening and waits for the serving thread to end.</summary>
        public void Stop()
        {
            HttpListener l = listener;
            if (l == null) return;
            listener = null;
            try { l.Close(); } catch (Exception) { }
            if (thread != null)
            {
                thread.Join(5000);
                thread = null;
            }
        }

        private void Serve()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    break; // listener closed by Stop()
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try { Send(context, 500, "text/plain; charset=utf-8", "Server error: " + e.Message); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (request.HttpMethod != "GET")
            {
                Send(context, 405, "text/plain; charset=utf-8", "Only GET is supported");
                return;
            }

            string path = request.Url.AbsolutePath;
            Dictionary<string, string> query = ParseQuery(request.Url.Query);
            string xml;

            if (string.Equals(path, ServicePath + "GetFeed", StringComparison.OrdinalIgnoreCase))
                xml = GetFeed(Get(query, "feedId"), query.ContainsKey("mobileId"), Get(query, "mobileId"));
            else if (string.Equals(path, ServicePath + "ActivateDevice", StringComparison.OrdinalIgnoreCase))
                xml = ActivateDevice(Get(query, "code"), Get(query, "hardwareId"));
            else if (string.Equals(path, ServicePath + "GetMyFeeds", StringComparison.OrdinalIgnoreCase))
                xml = GetMyFeeds(Get(query, "MobileID"));
            else
            {
                Send(context, 404, "text/plain; charset=utf-8", "Not found");
                return;
            }

            Send(context, 200, "text/xml; charset=utf-8", xml);
        }

        // ---- the calls ----

        private string GetFeed(string feedId, bool forDevice, string mobileId)
        {
            if (forDevice && FindDevice(mobileId) == null)
                return Error("feed", 3, "Device not activated");

            string file = FeedFile(feedId);
            if (file == null || !File.Exists(file))
                return Error("feed", 2, "Feed " + feedId + " not found");

            return File.ReadAllText(file, Encoding.UTF8);
        }

        private string ActivateDevice(string code, string hardwareId)
        {
            string[] feeds = FindCode(code);
            if (feeds == null)
                return Error("activation", 4, "Invalid activation code");

            string mobileId = Guid.NewGuid().ToString();
            string line = mobileId + "\t" + Clean(hardwareId) + "\t" + string.Join(" ", feeds) + Environment.NewLine;
            lock (devicesLock)
            {
                File.AppendAllText(Path.Combine(dataFolder, "devices.txt"), line, new UTF8Encoding(false));
            }

            return Build("activation", delegate(XmlWriter w)
            {
                w.WriteElementString("mobileId", Ns, mobileId);
            });
        }

        private string GetMyFeeds(string mobileId)
        {
            string[] feeds = FindDevice(mobileId);
            if (feeds == null)
                return Error("userFeeds", 3, "Device not activated");

            return Build("userFeeds", delegate(XmlWriter w)
            {
                foreach (string feed in feeds)
                {
                    w.WriteStartElement("userFeed", Ns);
                    w.WriteElementString("FeedId", Ns, feed);
                    w.WriteEndElement();
                }
            });
        }

        // ---- data files ----

        /// <summary>Path of the feed file, or null for an id that is not a plain name.</summary>
        private string FeedFile(string feedId)
        {
            if (string.IsNullOrEmpty(feedId)) return null;
            foreach (char c in feedId)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '-')) return null;
            }
            return Path.Combine(Path.Combine(dataFolder, "feeds"), feedId + ".xml");
        }

        /// <summary>Feed ids granted by the code, or null for an empty or unknown code.</summary>
        private string[] FindCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            foreach (string[] fields in ReadLines("codes.txt", ' '))
            {
                if (fields[0] == code)
                    return Words(fields, 1);
            }
            return null;
        }

        /// <summary>Feed ids granted to the device, or null when it is not activated.</summary>
        private string[] FindDevice(string mobileId)
        {
            if (string.IsNullOrEmpty(mobileId)) return null;
            lock (devicesLock)
            {
                foreach (string[] fields in ReadLines("devices.txt", '\t'))
                {
                    if (string.Equals(fields[0], mobileId, StringComparison.OrdinalIgnoreCase))
                        return fields.Length > 2 ? Words(fields[2].Split(' '), 0) : new string[0];
                }
            }
            return null;
        }

        /// <summary>Non-empty, non-# lines of a data file split on the separator; nothing when the file is missing.</summary>
        private List<string[]> ReadLines(string fileName, char separator)
        {
            List<string[]> result = new List<string[]>();
            string file = Path.Combine(dataFolder, fileName);
            if (!File.Exists(file)) return result;
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                result.Add(line.Split(separator));
            }
            return result;
        }

        private static string[] Words(string[] fields, int start)
        {
            List<string> words = new List<string>();
            for (int i = start; i < fields.Length; i++)
            {
                if (fields[i].Trim().Length > 0) words.Add(fields[i].Trim());
            }
            return words.ToArray();
        }

        private static string Clean(string s)
        {
            if (s == null) return "";
            return s.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        // ---- XML and HTTP helpers ----

        private delegate void Body(XmlWriter w);

        /// <summary>Root element in the feed namespace, with no XML declaration.</summary>
        private static string Build(string root, Body body)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                w.WriteStartElement(root, Ns);
                body(w);
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        private static string Error(string root, int code, string message)
        {
            return Build(root, delegate(XmlWriter w)
            {
                w.WriteStartElement("feedErrors", Ns);
                w.WriteStartElement("Error", Ns);
                w.WriteElementString("ErrorCode", Ns, code.ToString());
                w.WriteElementString("ErrorMessage", Ns, message);
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(query)) return result;
            foreach (string pair in query.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
                if (!result.ContainsKey(name)) result[name] = value;
            }
            return result;
        }

        private static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        private static string Get(Dictionary<string, string> query, string name)
        {
            string value;
            return query.TryGetValue(name, out value) ? value : "";
        }

        private static void Send(HttpListenerContext context, int status, string contentType, string body)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(body);
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
            response.Close();
        }
    }
}
