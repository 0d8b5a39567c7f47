/*
 * Reads an owner's email, name and phone from child elements of an XML node once, in the
 * constructor, and exposes them read-only.
 */
using System.Xml;

namespace QuavoRix.DM
{
	public class Owner
	{
		private string phonenumber;
		private string email;
		private string name;
		/// <summary>
		/// Each element is looked up through the given namespace manager.
		/// </summary>
		public Owner(XmlNode root, XmlNamespaceManager xnsm)
		{
			email = Util.XmlUtils.GetNodeStringValue(root, "OwnerEmail", xnsm);
			
			name = Util.XmlUtils.GetNodeStringValue(root, "OwnerName", xnsm);
		
			phonenumber = Util.XmlUtils.GetNodeStringValue(root, "OwnerPhone", xnsm);

		}
		public string Phone{get{ return phonenumber;}}
		public string Email{get{ return email;}}

		public string Name{get{ return name;}}
	}
}
