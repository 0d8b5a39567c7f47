/*
 * Holds the feed settings in memory and mirrors them as string values under the current user's
 * registry key. Update reads each value, falling back to a built-in default, and converts booleans
 * from "1"/"0" and the refresh rate from decimal text; Commit writes every property back in the
 * same form. The constructor runs Update and then Commit, so building an instance both loads and
 * persists the settings. CompleteUrl and DeviceCompleteUrl join the stored host with a GetFeed
 * request template, fill in its placeholders and prefix http or https according to IsSecure.
 */
using System;
using Microsoft.Win32;

namespace QuavoRix.Settings
{
    /// <summary>
    /// Class: AppSettings
    /// </summary>
    public class AppSettings
    {
        private const string userRoot = "HKEY_CURRENT_USER";
        private const string subkey = "Software\\QuavoRix";
        /// <summary>
        /// GetValue and SetValue take this full path with the root name first:
        /// "HKEY_CURRENT_USER\Software\QuavoRix".
        /// </summary>
        private const string keyName = userRoot + "\\" + subkey;

        /// <summary>
        /// Defaults that Update falls back to when a value is absent; they are also exposed
        /// read-only through the Default getters.
        /// </summary>
        private const string defaultFeedId = "QuavoRixDemo";
        private const string defaultUrl = "ws.feedservice.example";
        private const int defaultRefreshRateInMinutes = 1440;
        private const bool defaultSecure = false;
        private const bool defaultCategory = false;
        private const bool defaultActivated = false;
        private const bool defaultColored = false;
        private const bool defaultNotify = false;

        /// <summary>
        /// CompleteUrl replaces %feedid% with FeedId verbatim, with no URL encoding.
        /// </summary>
        private const string standardGetRequest = "M/Service.svc/GetFeed?feedId=%feedid%";

        /// <summary>
        /// DeviceCompleteUrl fills all three placeholders verbatim.
        /// </summary>
        private const string userGetRequest = "M/Service.svc/GetFeed?feedId=%feedid%&hardwareId=%hardwareId%&mobileId=%mobileId%";

        private string feedId_;
        private string url_;
        private string harwareID_;
        private string mobileID_;
        private bool isSecure_;
        /// <summary>
        /// Backs IsCategoried, but being public it can also be set directly.
        /// </summary>
        public bool isCategoried_;
        private int refreshRateInMinutes_;
        private bool isActivated_;
        private bool isColored_;
        private bool Notify_;

        public AppSettings()
        {
            // Committing right after reading normalizes stored text, e.g. a secure value of "yes"
            // reads as false and is rewritten as "0".
            Update();
            Commit();
        }

        public string CompleteUrl
        {
            get
            {
                string url = Url;
                if (url.Substring((url.Length - 1), 1) != "/")
                {
                    url += "/";
                }
                url += standardGetRequest;
                url = url.Replace("%feedid%", FeedId);
                if (IsSecure)
                {
                    // The scheme is added last, so Url must hold the host and path without a
                    // scheme.
                    url = "https://" + url;
                }
                else
                {
                    url = "http://" + url;
                }
                return url;
            }
        }

        public string DeviceCompleteUrl
        {
            get
            {
                string url = Url;
                if (url.Substring((url.Length - 1), 1) != "/")
                {
                    url += "/";
                }
                url += userGetRequest;
                url = url.Replace("%feedid%", FeedId);
                // Update and Commit never load or save HardwareID and MobileID, so callers must
                // set them first; a null value makes Replace drop the placeholder and leave an
                // empty parameter.
                url = url.Replace("%hardwareId%", HardwareID);
                url = url.Replace("%mobileId%", MobileID);
                if (IsSecure)
                {
                    url = "https://" + url;
                }
                else
                {
                    url = "http://" + url;
                }
                return url;
            }
        }

        public bool IsSecure
        {
            get
            {
                return isSecure_;
            }
            set
            {
                isSecure_ = value;
            }
        }

        public bool IsCategoried
        {
            get
            {
                return isCategoried_;
            }
            set
            {
                isCategoried_ = value;
            }
        }

        public bool IsActivated
        {
            get
            {
                return isActivated_;
            }
            set
            {
                isActivated_ = value;
            }
        }

        public bool IsColored
        {
            get
            {
                return isColored_;
            }
            set
            {
                isColored_ = value;
            }
        }

        public bool WillNotify
        {
            get
            {
                return Notify_;
            }
            set
            {
                Notify_ = value;
            }
        }

        public string Url
        {
            get
            {
                return url_;
            }
            set
            {
                url_ = value;
            }
        }

        public string HardwareID
        {
            get
            {
                return harwareID_;
            }
            set
            {
                harwareID_ = value;
            }
        }

        public string MobileID
        {
            get
            {
                return mobileID_;
            }
            set
            {
                mobileID_ = value;
            }
        }

        public string DefaultUrl
        {
            get
            {
                return defaultUrl;
            }
        }

        public string DefaultFeefId
        {
            get
            {
                return defaultFeedId;
            }
        }

        public bool DefaultSecure
        {
            get
            {
                return defaultSecure;
            }
        }

        public bool DefaultCategory
        {
            get
            {
                return defaultCategory;
            }
        }

        public bool DefaultActivated
        {
            get
            {
                return defaultActivated;
            }
        }

        public bool DefaultColored
        {
            get
            {
                return defaultColored;
            }
        }

        public bool DefaultNotify
        {
            get
            {
                return defaultNotify;
            }
        }

        public int DefaulRefreshRateInMinutes
        {
            get
            {
                return defaultRefreshRateInMinutes;
            }
        }

        public string FeedId
        {
            get
            {
                return feedId_;
            }
            set
            {
                feedId_ = value;
            }
        }

        public int RefreshRateInMinutes
        {
            get
            {
                return refreshRateInMinutes_;
            }
            set
            {
                refreshRateInMinutes_ = value;
            }
        }

        private string GetKeyValueEx(string keyName, string valueName, string defaultName)
        {
            // Registry.GetValue returns null only when the key itself is missing; if the key
            // exists but the value does not, it returns defaultName without writing anything. So
            // on a first run the initial read creates the key, and the later defaults are
            // persisted by Commit.
            object v = Registry.GetValue(keyName, valueName, defaultName);
            string result;
            if(v != null)
            {
				// Non-string registry data such as a DWORD becomes text here, e.g. 1 becomes "1".
				result = Convert.ToString(v);
            }
            else
            {
                result = defaultName;
                Registry.SetValue(keyName, valueName, result);
            }
            return result;
        }

        private bool GetBoolKeyValue(string keyName, string valueName, bool defaultvalue)
        {
            // Only the exact text "1" counts as true; "true", "0" or anything else reads as false.
            return s2b(GetKeyValueEx(keyName, valueName, b2s(defaultvalue)));
        }

        private int GetIntKeyValue(string keyName, string valueName, int defaultvalue)
        {
            // Convert.ToInt32 throws FormatException on non-numeric text such as "abc" and
            // OverflowException on values beyond the int range.
            return s2i(GetKeyValueEx(keyName, valueName, i2s(defaultvalue)));
        }

        private string b2s(bool val)
        {
            if (val)
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }

        private bool s2b(string val)
        {
            if (val == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private string i2s(int val)
        {
            return string.Format("{0}", val);
        }

        private int s2i(string val)
        {
            return Convert.ToInt32(val);
        }

        public void Update()
        {
            // The read order matters only on a first run, because this first call is the one that
            // creates the key.
            FeedId = GetKeyValueEx(keyName, "feedid", defaultFeedId);
            Url = GetKeyValueEx(keyName, "url", defaultUrl);
            IsSecure = GetBoolKeyValue(keyName, "secure", defaultSecure);
            RefreshRateInMinutes = GetIntKeyValue(keyName, "refreshrate", defaultRefreshRateInMinutes);
            IsCategoried = GetBoolKeyValue(keyName, "category", defaultCategory);
            IsActivated = GetBoolKeyValue(keyName, "activated", defaultActivated);
            IsColored = GetBoolKeyValue(keyName, "colored", defaultColored);
            WillNotify = GetBoolKeyValue(keyName, "notify", defaultNotify);
        }

        public void Commit()
        {
            // Every value is written as a string, including the numbers and booleans, so Update's
            // text conversions can read them back.
            Registry.SetValue(keyName, "feedid", FeedId);
            Registry.SetValue(keyName, "url", Url);
            Registry.SetValue(keyName, "secure", b2s(IsSecure));
            Registry.SetValue(keyName, "refreshrate", i2s(RefreshRateInMinutes));
            Registry.SetValue(keyName, "category", b2s(IsCategoried));
            Registry.SetValue(keyName, "activated", b2s(IsActivated));
            Registry.SetValue(keyName, "colored", b2s(IsColored));
            Registry.SetValue(keyName, "notify", b2s(WillNotify));
        }
    }
}
