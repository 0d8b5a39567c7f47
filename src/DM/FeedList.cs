/*
 * Collects the text of each FeedId under userFeed below the given node, in document order.
 * ListofFeeds returns that same list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QuavoRix.DM
{
    class FeedList
    {

        public FeedList(XmlNode root, XmlNamespaceManager xnsm)
        {
            // The quavorix prefix must be registered in xnsm. If nothing matches, the result is an
            // empty list.
            XmlNodeList feedItemNodeList = 
                root.SelectNodes("quavorix:userFeed/quavorix:FeedId", xnsm);
            feedlist_ = new List<string>(feedItemNodeList.Count);

            foreach (XmlNode fcNode in feedItemNodeList)
            {
                feedlist_.Add(fcNode.InnerText);
            }
        }
        public List<string> ListofFeeds
        {
            get
            {
                return (feedlist_);
            }
        }

        List<string> feedlist_;
    }
}
