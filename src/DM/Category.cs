/*
 * Holds one category read from an XML node. The constructor copies the quavorix-prefixed
 * categoryId and categoryTitle child texts through XmlUtils, with "" for a missing or empty child;
 * both stay strings.
 */
using QuavoRix.Util;
using System.Xml;

namespace QuavoRix.DM
{
    public class Category
    {
        private string categoryID;//int
        private string categoryTitle;//nvarchar

        public Category(XmlNode root, XmlNamespaceManager xnsm)
        {
            categoryID = XmlUtils.GetNodeStringValue(root, "categoryId", xnsm);
            categoryTitle = XmlUtils.GetNodeStringValue(root, "categoryTitle", xnsm);
        }

        public string CategoryId
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        public string CategoryTitle
        {
            get { return categoryTitle; }
            set { categoryTitle = value; }
        }
    }
}
