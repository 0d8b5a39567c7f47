/*
 * Wraps the Item elements under feedItems as FeedItem objects, built once in the constructor and
 * then read by position or by enumeration. Both XPath steps use the quavorix prefix, so xnsm must
 * map it.
 */
namespace QuavoRix.DM
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// The items of a feed, read from feedItems/Item in document order.
    /// </summary>
    public class FeedItems : IEnumerable
    {
        private List<FeedItem> feedItemList_;

        public FeedItems(XmlNode root, XmlNamespaceManager xnsm)
        {
            XmlNodeList nl = root.SelectNodes("quavorix:feedItems/quavorix:Item", xnsm);

            feedItemList_ = new List<FeedItem>(nl.Count);
            foreach (XmlNode n in nl)
            {
                feedItemList_.Add(new FeedItem(n, xnsm));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return feedItemList_.GetEnumerator();
        }

        public FeedItem GetFeedItemById(int idx)
        {
            // idx is a position in document order, from 0 to GetCount() - 1; any other value
            // throws ArgumentOutOfRangeException.
            return feedItemList_[idx];
        }

        public int GetCount()
        {
            return feedItemList_.Count;
        }
    }
}
