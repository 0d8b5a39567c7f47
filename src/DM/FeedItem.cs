/*
 * Turns one feed item XML node into an object that holds its text fields, publish date, links,
 * categories, owner data and value series, and supplies an image for display. The constructor
 * hands each nested part to its own parser class with the same namespace manager. The image is an
 * embedded stub until a caller sets one. GetFileNameForImageStore derives an image-store file name
 * from the image URI, and the same URI always maps to the same name.
 */
namespace QuavoRix.DM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Windows.Forms;
    using System.Drawing;
    using QuavoRix.Util;
    using System.Security.Cryptography;
    using System.Reflection;

    public class FeedItem
    {
        private string itemTitle;
        private string itemShortTitle;
        private DateTime pubdate;
        private Links itemLinks;
        private string itemMeta;
        private string itemDescription;
        private Link itemImageUri;
        private Categories itemCategories;
        private Image img;
        private OwnerInfo ownerInfo;
        ItemValues itemValues;



        public FeedItem(XmlNode root, XmlNamespaceManager xnsm)
        {
            itemTitle = XmlUtils.GetNodeStringValue(root, "itemTitle", xnsm);
            itemShortTitle = XmlUtils.GetNodeStringValue(root, "itemShortTitle", xnsm);
            // A publish date that is not a date makes Convert.ToDateTime throw, so the item cannot
            // be built at all.
            pubdate = Convert.ToDateTime(XmlUtils.GetNodeStringValue(root, "itemPublishDate", xnsm));
            itemLinks = new Links(root, xnsm);
            itemMeta = XmlUtils.GetNodeStringValue(root, "itemMeta", xnsm);
            itemDescription = XmlUtils.GetNodeStringValue(root, "itemDescription", xnsm);
            itemImageUri = new Link(root.SelectSingleNode("quavorix:itemImageUri", xnsm), xnsm);
            itemCategories = new Categories(root, xnsm); 
            ownerInfo = new OwnerInfo(root, xnsm);
            // ItemValues also appends its list to the static ItemValues.ListofItemLists, so each
            // item constructed adds one entry there.
            itemValues = new ItemValues(root, xnsm);

        }

        public Image Image
        {
            get
            {
                // if we have no image set, use default one
                if (img == null)
                {
                    // Manifest resource names are namespace-qualified. The bitmap is loaded only
                    // on the first read with no image set and cached in img, so later reads return
                    // the same Image. Assigning null makes the next read load the stub again.
                    string path = "QuavoRix.Images.kpistub.gif";
                    img = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(path));
                }
                return img;
            }
            set
            {
                img = value;
            }
        }

        public string ItemTitle
        {
            get
            {
                return itemTitle;
            }
        }

        public string ItemShortTitle
        {
            get
            {
                return itemShortTitle;
            }
        }

        public DateTime PubDate
        {
            get
            {
                return pubdate;
            }
        }

        public Links ItemLinks
        {
            get
            {
                return itemLinks;
            }
        }
        public string ItemMeta
        {
            get
            {
                return itemMeta;
            }
        }

        public string ItemDescription
        {
            get
            {
                return itemDescription;
            }
        }

        public Link ItemImage
        {
            get
            {
                return itemImageUri;
            }
        }

        public ItemValues ItemValues
        {
            get
            {
                return itemValues;
            }
        }

        /// <summary>
        /// Hands back the list held by the Categories parser rather than building a new one on each
        /// read.
        /// </summary>
        public List<Category> Category
        {
            get
            {
                return itemCategories.ItemCategories;
            }
        }

        public OwnerInfo OwnerInformation
        {
            get
            {
                return ownerInfo;
            }
        }

        public string GetFileNameForImageStore()
        {
            MD5 md5Hasher = MD5.Create();
            // Encoding.Default, reached through ASCIIEncoding, turns the URI text into bytes, and
            // MD5 then yields 16 bytes.
            byte[] data = md5Hasher.ComputeHash(ASCIIEncoding.Default.GetBytes(itemImageUri.Uri));

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so 10 becomes "0a" and every
                // name is exactly 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
    }
}
