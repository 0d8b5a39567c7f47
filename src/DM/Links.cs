namespace QuavoRix.DM
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// The links of a feed item, read from itemLinks/Link.
    /// </summary>
    public class Links
    {
        private List<Link> linkList_;

        public Links(XmlNode root, XmlNamespaceManager xnsm)
        {
            XmlNodeList nl = root.SelectNodes("quavorix:itemLinks/quavorix:Link", xnsm);

            linkList_ = new List<Link>(nl.Count);
            foreach (XmlNode n in nl)
            {
                linkList_.Add(new Link(n, xnsm));
            }
        }
    }
}
