/*
 * Reads feed-level fields from one XML node into read-only properties. Each string comes from a
 * quavorix child through XmlUtils.GetNodeStringValue with the supplied namespace manager. The
 * publish date is converted with Convert.ToDateTime, and the feedLink child is wrapped in a Link.
 */
namespace QuavoRix.DM {
    using System.Windows.Forms;
    using System;
    using System.Xml;
    using QuavoRix.Util;

    /// <summary>
    /// Feed-level metadata parsed from the quavorix namespace.
    /// </summary>
    public class FeedHeader
    {
        private string feedTitle;
        private DateTime feedPublishDate;
        private string feedID;
        private DateTime feedExpirationDate;
        /// <summary>
        /// Built from the feedLink child; callers read its address through FeedLink.Uri.
        /// </summary>
        private Link feedLink;
        private string feedMeta;
        private string feedDisplayType;

        /// <summary>
        /// The namespace manager is passed unchanged to every lookup and to Link, so one manager
        /// must serve the whole header.
        /// </summary>
        public FeedHeader(XmlNode root, XmlNamespaceManager xnsm)
        {
            feedDisplayType = XmlUtils.GetNodeStringValue(root, "feedDisplayType", xnsm);
            feedID = XmlUtils.GetNodeStringValue(root, "feedId", xnsm);
            feedTitle = XmlUtils.GetNodeStringValue(root, "feedTitle", xnsm);
            // Convert.ToDateTime parses with the current culture and throws FormatException for
            // text that is not a date, so a malformed feedPublishDate aborts construction of the
            // whole header.
            feedPublishDate = Convert.ToDateTime(XmlUtils.GetNodeStringValue(root, "feedPublishDate", xnsm));
            feedMeta = XmlUtils.GetNodeStringValue(root, "feedMeta", xnsm);
            // The link child is looked up with the quavorix prefix, so the namespace manager must
            // map it.
            feedLink = new Link(root.SelectSingleNode("quavorix:feedLink", xnsm), xnsm);
        }

        public string FeedTitle
        {
            get
            {
                return feedTitle;
            }
        }

        public DateTime FeedPublishDate
        {
            get
            {
                return feedPublishDate;
            }
        }

        public string FeedID
        {
            get
            {
                return feedID;
            }
        }

        public DateTime FeedExpirationDate
        {
            get
            {
                return feedExpirationDate;
            }
        }

        public Link FeedLink
        {
            get
            {
                return feedLink;
            }
        }

        public string FeedMeta
        {
            get
            {
                return feedMeta;
            }
        }


        public string FeedDisplayType
        {
            get
            {
                return feedDisplayType;
            }
        }
    }
}
