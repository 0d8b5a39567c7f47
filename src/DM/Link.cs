/*
 * Reads linkTitle and linkUri from a link node and exposes the URI. FeedHeader and FeedItem build
 * one for their feedLink and itemImageUri nodes.
 */
namespace QuavoRix.DM {
    using System.Windows.Forms;
    using QuavoRix.Util;
    using System;
    using System.Xml;

    public class Link
    {
        private string title;
        private string uri;

        public Link(XmlNode root, XmlNamespaceManager xnsm)
        {
            title = XmlUtils.GetNodeStringValue(root, "linkTitle", xnsm);
            uri = XmlUtils.GetNodeStringValue(root, "linkUri", xnsm);
        }

        public string Uri
        {
            get
            {
                return uri;
            }
        }
    }
}
