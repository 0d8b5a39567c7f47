using System;
using System.Collections.Generic;
using System.Xml;


namespace QuavoRix.DM
{
    /// <summary>
    /// To get Owner Information from feed
    /// </summary>
    public class OwnerInfo
    {
        List<Owner> owner;
        /// <summary>
        /// To Generate OwnerInformation
        /// </summary>
        /// <param name="root"></param>
        /// <param name="xnsm"></param>
        public OwnerInfo(XmlNode root, XmlNamespaceManager xnsm)
        {
            // The XPath is relative and matches only direct ItemOwner children of root, in
            // document order; xnsm must map the "quavorix" prefix or SelectNodes throws.
            XmlNodeList ownerList = root.SelectNodes("quavorix:ItemOwner", xnsm);
            // Capacity matches the node count, so the list never regrows; with no matching nodes
            // the list is empty, never null.
            owner = new List<Owner>(ownerList.Count);
            foreach (XmlNode node in ownerList)
            {
                owner.Add(new Owner(node, xnsm));
            }
        }
        /// <summary>
        /// To get Owner Information
        /// </summary>
        public List<Owner> OwnerInformation
        {
            get { return owner; }
        }
    }

    public class KPIObject
    {
        ObjectType KPIObjectType;
        string strTitle;
        FeedItem kpi;
        /// <summary>
        /// Create KPI / Folder Object, For Folder KPIs would be null
        /// </summary>
        /// <param name="objectType"> Type of Object(KPI/FOLDER)</param>
        /// <param name="Title">Title</param>
        public KPIObject(ObjectType objectType, string Title)
        {
            // This constructor always leaves kpi null, so callers showing a folder must not read
            // KPIs.
            KPIObjectType = objectType;
            strTitle = Title;
            kpi = null;
        }

        /// <summary>
        /// Create KPI Object
        /// </summary>
        /// <param name="objectType">Type of Object(KPI/FOLDER)</param>
        /// <param name="kpis">KPI Feeds</param>
        public KPIObject(ObjectType objectType, FeedItem kpis)
        {
            KPIObjectType = objectType;
            // A KPI object built from a feed item gets an empty title, not null; its display text
            // has to come from the feed item.
            strTitle = string.Empty;
            kpi = kpis;
        }

        /// <summary>
        /// Type:KPI/FOLDER
        /// </summary>
        public ObjectType KPIType
        {
            get { return KPIObjectType; }
        }
        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return strTitle; }
        }
        /// <summary>
        /// Contains KPI Feeds
        /// </summary>
        public FeedItem KPIs
        {
            get { return kpi; }
        }
    }

    public class KPIList
    {
        FeedItem kpi;
        /// <summary>
        /// Create a KPI Object out of FeedItem
        /// </summary>
        /// <param name="kpis"></param>
        public KPIList(FeedItem kpis)
        {
            kpi = kpis;
        }

        public FeedItem Kpi
        {
            get { return kpi; }
        }
    }
    /// <summary>
    /// To Get ItemCategories from feed
    /// </summary>
    internal class Categories
    {
        List<Category> itemCategory;
        public Categories(XmlNode root, XmlNamespaceManager xnsm)
        {
            // Only Category elements nested under an itemCategories child are read; categories
            // placed directly under root are not picked up.
            XmlNodeList categoryList = root.SelectNodes("quavorix:itemCategories/quavorix:Category", xnsm);
            // With no matching nodes the list is empty, never null.
            itemCategory = new List<Category>(categoryList.Count);
            foreach (XmlNode node in categoryList)
            {
                itemCategory.Add(new Category(node, xnsm));
            }
        }
        /// <summary>
        /// Gets ItemCategories
        /// </summary>
        public List<Category> ItemCategories
        {
            get
            {
                try
                {
                    return itemCategory;
                }
                catch { return null; }
            }
        }
    }
}
