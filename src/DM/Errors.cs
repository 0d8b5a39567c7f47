/*
 * Holds one error read from an XML node. The constructor copies the quavorix-prefixed ErrorCode
 * and ErrorMessage child texts through XmlUtils, "" when absent or empty; the code stays a string.
 */
using QuavoRix.Util;
using System.Xml;

namespace QuavoRix.DM
{
    public class Errors
    {
        private string strCode;//int
        private string strMessage;//nvarchar

        public Errors(XmlNode root, XmlNamespaceManager xnsm)
        {
            strCode = XmlUtils.GetNodeStringValue(root, "ErrorCode", xnsm);
            strMessage = XmlUtils.GetNodeStringValue(root, "ErrorMessage", xnsm);
        }

        public string Code
        {
            get { return strCode; }
            set { strCode = value; }
        }

        public string ErrorMessage
        {
            get { return strMessage; }
            set { strMessage = value; }
        }
    }
}
