using System.Xml;

namespace QuavoRix.Util
{
    class XmlUtils
    {
        /// <summary>
        /// The child must use the "quavorix" prefix mapped in xnsm; missing or empty gives "".
        /// </summary>
        public static string GetNodeStringValue(XmlNode node, string name, XmlNamespaceManager xnsm)
        {
            string sVal = "";
            XmlNode child = node.SelectSingleNode("quavorix:" + name, xnsm);
            if (child != null && child.FirstChild != null)
            {
                sVal = child.FirstChild.InnerText;
            }
            return sVal;
        }
    }
}
