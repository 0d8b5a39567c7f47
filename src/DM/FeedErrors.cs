/*
 * Collects the Error elements under feedErrors and reports the first real error to the user. Each
 * Error node is wrapped in an Errors object in document order, and CheckForErrors scans that list.
 */
namespace QuavoRix.DM {
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System;
    using System.Xml;

    public class FeedErrors
    {
        private List<Errors> errorList;
        
        public FeedErrors(XmlNode root, XmlNamespaceManager xnsm)
        {
            XmlNodeList nl = root.SelectNodes("quavorix:feedErrors/quavorix:Error", xnsm);

            errorList = new List<Errors>(nl.Count);
            foreach (XmlNode n in nl)
            {
                errorList.Add(new Errors(n, xnsm));
            }
        }

        public List<Errors> feedErrors
        {
            get
            {
                return errorList;
            }
        }

        public bool CheckForErrors()
        {
            for (int i = 0; i < errorList.Count; i++)
            {
                // Codes "1" and empty count as no error. The first other code shows its message
                // with the code in parentheses, such as "Timeout(42)", and stops the scan,
                // returning false.
                if (errorList[i].Code != "1" && errorList[i].Code != "")
                {
                    MessageBox.Show(errorList[i].ErrorMessage + "(" + errorList[i].Code + ")");
                    return false;
                    
                }
            }
            return true;
        }

    }
}
