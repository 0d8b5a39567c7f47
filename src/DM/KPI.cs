/*
 * Gets a KPI XML feed over HTTP or from cache storage and parses it into errors, a header and
 * items. Each load path sets doc first, then runs ManageXMLNamespace, then UpdateFeedInfo, because
 * the parsers need the root element and the namespace manager that those steps produce. Saving
 * writes the current XML, the sync time and each item's image back to the cache. The image file
 * names are built the same way as when loading.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Drawing;
using QuavoRix.Util;

namespace QuavoRix.DM
{
    public class KPI
    {

        const int ConnectionTimeoutInMilliseconds = 60000;

        private FeedHeader feedHeader;
        /// <summary>
        /// This field is static, so every KPI instance and the FeedItems setter share one item
        /// list. The latest UpdateFeedInfo call on any instance replaces it.
        /// </summary>
        public static FeedItems feedItems;
        private FeedErrors errors;

        private QuavoRix.Settings.AppSettings settings;
        private XmlDocument doc;
        private XmlNamespaceManager xnsm;

        private CacheStorage cachestorage = null;
        public KPI(QuavoRix.Settings.AppSettings settings, CacheStorage cachestorage)
        {
            this.settings = settings;
            this.cachestorage = cachestorage;
        }
        public FeedHeader FeedHeader
        {
            get { return feedHeader; }
        }
        public FeedItems FeedItems
        {
            get { return feedItems; }
            set { feedItems = value; } 

        }
        public FeedErrors Errors
        {
            get { return errors; }
        }
        public XmlDocument XML
        {
            get { return doc; }
        }

        /// <summary>
        /// Maps the prefix "quavorix" to the root's default namespace so prefixed XPath queries
        /// match. It must run after doc is loaded and before UpdateFeedInfo uses xnsm.
        /// </summary>
        private void ManageXMLNamespace()
        {
            xnsm = new XmlNamespaceManager(doc.NameTable);
            // This is the fallback mapping when the root has no xmlns attribute. A default
            // namespace declared on the root replaces it below.
            xnsm.AddNamespace("quavorix", "");
            // Only the root element's attributes are read, so a default namespace declared lower
            // in the document is not mapped.
            foreach (XmlAttribute attr in doc.SelectSingleNode("/*").Attributes)
            {
                if (attr.LocalName == "xmlns")
                {
                    xnsm.AddNamespace("quavorix", attr.Value);
                }
            }
        }

        public void LoadKPIFromCacheStorage()
        {
            doc = cachestorage.LoadKPI();
            ManageXMLNamespace();
            UpdateFeedInfo();
            foreach (FeedItem item in this.FeedItems)
            {

                // The file name is built the same way as in SaveKPIToCacheStorage, so a change to
                // either method must be made in both.
                string imgFileName = item.GetFileNameForImageStore() + cachestorage.GetDefaultImageExtension();
                Image image = cachestorage.LoadImageFromFile(imgFileName);
                item.Image = image;
            }
        }

        public void SaveKPIToCacheStorage()
        {
            cachestorage.SaveKPI(this.XML);
            // The sync time is local clock time, taken after the XML is saved.
            cachestorage.SetLastSyncTime(System.DateTime.Now);
            foreach (FeedItem item in this.FeedItems)
            {
                string imgFileName = item.GetFileNameForImageStore() + cachestorage.GetDefaultImageExtension();
                cachestorage.SaveImgIfNotExist(imgFileName, item.Image);

            }

        }

        public void LoadKpiFromRemoteService(string guid, string hardwareID)
        {
            // These values are written into the shared settings object and stay there for later
            // calls.
            settings.HardwareID = hardwareID;
            settings.MobileID = guid;
            LoadKpiFromRemoteService();
        }

        public void LoadKpiFromRemoteService()
        {
            // This policy is set for the whole process through ServicePointManager, so it applies
            // to other web requests as well.
            ServicePointManager.CertificatePolicy = new MyCertificateValidation();
            string url = "";
            // Activated devices use the device URL, and all others use the general URL.
            if (settings.IsActivated) url = settings.DeviceCompleteUrl; else url = settings.CompleteUrl;
            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
            httpReq.Timeout = ConnectionTimeoutInMilliseconds;
            httpReq.Credentials = CredentialCache.DefaultCredentials;
            // If a failure happens anywhere up to the end of the read, doc and the feed parsed by
            // the previous load stay in place, because doc is only replaced after the read.
            HttpWebResponse webResponse = (HttpWebResponse)httpReq.GetResponse();
            string responseXML;
            // The response is closed even when reading its body fails.
            try
            {
                Stream responseStream = webResponse.GetResponseStream();
                StreamReader stream = new StreamReader(responseStream);
                responseXML = stream.ReadToEnd();
                stream.Close();
                responseStream.Close();
            }
            finally
            {
                webResponse.Close();
            }

            doc = new XmlDocument();
            doc.LoadXml(responseXML);
            ManageXMLNamespace();
            UpdateFeedInfo();
        }

        /// <summary>
        /// Errors are checked before the header and items are built from the same root, the
        /// document element, which an XML declaration may precede.
        /// </summary>
        public void UpdateFeedInfo()
        {
            XmlNode root = doc.DocumentElement;
            errors = new FeedErrors(root, xnsm);
            errors.CheckForErrors();

            feedHeader = new FeedHeader(root, xnsm);
            feedItems = new FeedItems(root, xnsm);
        }


    }   
}
