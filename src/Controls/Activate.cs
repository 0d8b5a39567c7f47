/*
 * Activates the device with the feed service and records the result in the registry. HardwareID,
 * OS, PushBIV and DeviceName must be set before ActivateDevice is called. The GUID it returns is
 * what SaveRegistry stores beside the hardware id, and DeactivateDevice removes those same two
 * values. The secure check box picks https or http for the request. The focus handlers show the
 * on-screen keyboard while one of the controller's boxes has focus.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using QuavoRix.BL;
using QuavoRix.DM;
using QuavoRix.Util;

namespace QuavoRix.Controls
{
    /// <summary>
    /// The activation screen. The controller adds the code and server boxes
    /// (QuavoRixStaticConstants.Activate_Text and Activate_TextServer) below label1 and label2.
    /// </summary>
    public class Activate : UserControl
    {
        /// <summary>
        /// This is the full key path that Registry.SetValue takes, and SetValue creates the key if
        /// it is missing. DeactivateDevice reaches the same key as the QuavoRix subkey of
        /// Registry.LocalMachine.
        /// </summary>
        private const string registryKey = "HKEY_LOCAL_MACHINE\\QuavoRix";

        public Label label1;
        public Label label2;
        public CheckBox cbSecure;
        private InputPanel inputPanel1 = new InputPanel();
        private Color tmpColor = default(Color);

        public Activate()
        {
            label1 = new Label();
            label1.Location = new Point(25, 20);
            label1.Size = new Size(198, 20);
            label1.Text = "Activation code";
            label2 = new Label();
            label2.Location = new Point(25, 118);
            label2.Size = new Size(198, 20);
            label2.Text = "Server";
            cbSecure = new CheckBox();
            cbSecure.Location = new Point(25, 170);
            cbSecure.Size = new Size(198, 20);
            cbSecure.Text = "Use Secure Connection";
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(cbSecure);
            BackColor = Color.FromArgb(68, 68, 68);
            ForeColor = Color.White;
        }

        /// <summary>
        /// All four go into the query string; Uri.EscapeDataString throws on null, so each must be
        /// set first.
        /// </summary>
        public string HardwareID { get; set; }
        public string OS { get; set; }
        public string PushBIV { get; set; }
        public string DeviceName { get; set; }

        /// <summary>
        /// Asks the service to activate this device with the code and returns the device's GUID. A
        /// reported error is thrown with its message, which the controller shows.
        /// </summary>
        public string ActivateDevice(string server, string code)
        {
            // Every value is percent-escaped, so a code "A B&C" is sent as A%20B%26C and cannot
            // split the query. The server text is inserted as it stands.
            string url = (cbSecure.Checked ? "https://" : "http://") + server
                + "/M/Service.svc/ActivateDevice?code=" + Uri.EscapeDataString(code)
                + "&hardwareId=" + Uri.EscapeDataString(HardwareID)
                + "&os=" + Uri.EscapeDataString(OS)
                + "&version=" + Uri.EscapeDataString(PushBIV)
                + "&deviceName=" + Uri.EscapeDataString(DeviceName);
            WebRequest webRequest = WebRequest.Create(url);
            // This is 20 seconds in milliseconds. GetResponse throws a WebException on timeout or
            // an error status, and the exception reaches the caller.
            webRequest.Timeout = 20000;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            string strReturn;
            using (WebResponse webResponse = webRequest.GetResponse())
            using (StreamReader srd = new StreamReader(webResponse.GetResponseStream()))
                strReturn = srd.ReadToEnd();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strReturn);
            XmlNamespaceManager xnsm = new XmlNamespaceManager(doc.NameTable);
            // The quavorix prefix is bound to whatever namespace the response root uses, so XPath
            // lookups written with that prefix match it.
            xnsm.AddNamespace("quavorix", doc.DocumentElement.NamespaceURI);
            XmlNode root = doc.DocumentElement;
            FeedErrors errors = new FeedErrors(root, xnsm);
            // Codes "1" and empty are passed over; the first other code throws, so mobileId is
            // read only from a response without such an error.
            foreach (Errors error in errors.feedErrors)
            {
                if (error.Code != "1" && error.Code != "")
                    throw new Exception(error.ErrorMessage);
            }
            return XmlUtils.GetNodeStringValue(root, "mobileId", xnsm);
        }

        /// <summary>
        /// Keeps the device's GUID and hardware id where the controller's LoadRegistryGuid and
        /// LoadRegistryHardwareID read them.
        /// </summary>
        public void SaveRegistry(string guid)
        {
            Registry.SetValue(registryKey, "GUID", guid);
            Registry.SetValue(registryKey, "ID", HardwareID);
        }

        public void DeactivateDevice()
        {
            // OpenSubKey gives null when the key was never created, and DeleteValue with false
            // ignores a missing value, so deactivating twice does nothing.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("QuavoRix", true))
            {
                if (key != null)
                {
                    key.DeleteValue("GUID", false);
                    key.DeleteValue("ID", false);
                }
            }
        }

        public void Preshow()
        {
            Visible = true;
            QuavoRixStaticConstants.Activate_Text.Focus();
        }

        public void PreHide()
        {
            Visible = false;
        }

        public void Activate_Text_GotFocus(object sender, EventArgs e)
        {
            // Enabling the input panel raises the on-screen keyboard. The sender is cast to
            // TextBox, so these handlers suit text boxes only.
            inputPanel1.Enabled = true;
            ((TextBox)sender).BackColor = Color.Beige;
        }

        public void Activate_Text_LostFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = false;
            ((TextBox)sender).BackColor = tmpColor;
        }
    }
}
