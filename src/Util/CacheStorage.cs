/*
 * Keeps cached data as files in a pushbistorage directory under the temp path: the KPI XML
 * document, images, and a last-sync time text file. The constructor creates the directory if
 * needed, and every method builds its path from GetStorageDirName. The sync time is written and
 * read in en-US format, so a saved value parses back the same way. If it can't be read, the fixed
 * fallback date comes back.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;


namespace QuavoRix.Util
{
    public class CacheStorage
    {
        const String defaultWrongDateTime = "1999-12-31 23:59:59";
        const String defaultDateTimeCulture = "en-US";
        String kpiFName = "kpidata.xml";
        String lastSyncTimeFName = "lastsync.txt";
        ImageFormat defaultImageFormat = ImageFormat.Bmp;
        String defaultImageExtension = ".bmp";
        public CacheStorage()
        {
            String sDir = GetStorageDirName();
            if(Directory.Exists(sDir) == false)
            {
                Directory.CreateDirectory(sDir);
            }
        }

        // Changed to get the temporary path for the CF
        protected String GetStorageDirName()
        {
            return System.IO.Path.GetTempPath()+"pushbistorage";
            
            
        }

        public bool IsKPIAvailable()
        {
            string sFName = Path.Combine(GetStorageDirName(), kpiFName);
            return (File.Exists(sFName));
        }

        public XmlDocument LoadKPI()
        {
            string sFName = Path.Combine(GetStorageDirName(), kpiFName);
            FileStream fs = File.OpenRead(sFName);
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load fetches no external resources such as DTDs while parsing.
            doc.XmlResolver = null;
            // The file is closed even when it can't be parsed, so later saves can replace it.
            try
            {
                doc.Load(fs);
            }
            finally
            {
                fs.Close();
            }
            return doc;
        }

        public void SaveKPI(XmlDocument doc)
        {
            string sFName = Path.Combine(GetStorageDirName(), kpiFName);
            // File.Create overwrites any earlier KPI file.
            FileStream fs = File.Create(sFName);
            doc.Save(fs);
            fs.Close();
        }

        public void SaveImgIfNotExist(string fileName, Image img)
        {
            string sTempFName = Path.Combine(GetStorageDirName(), fileName);
            // An existing file is never replaced, so a new image saved under an old name leaves
            // the old file in place.
            if (!File.Exists(sTempFName))
            {
                // Images are always written as BMP whatever name is given; callers can take the
                // matching extension from GetDefaultImageExtension.
                img.Save(sTempFName, defaultImageFormat);
            }
        }

        public string GetDefaultImageExtension()
        {
            return defaultImageExtension;
        }

        public Image LoadImageFromFile(String fileName)
        {
            String sTempFName = Path.Combine(GetStorageDirName(), fileName);
            Image img = null;
            try
            {
                // Only FileNotFoundException is turned into a null result; any other error from
                // Bitmap reaches the caller.
                img = new Bitmap(sTempFName);
            }
            catch (FileNotFoundException)
            {
            }
            return img;
        }

        public void SetLastSyncTime(DateTime date)
        {
            String sFName = Path.Combine(GetStorageDirName(), lastSyncTimeFName);
            try
            {
                TextWriter tw = File.CreateText(sFName);

                // Passing false makes the culture ignore user overrides, so the written format
                // stays fixed and GetLastSyncTime can parse it with the same culture.
                CultureInfo myCI = new CultureInfo(defaultDateTimeCulture, false);
                string sDate = date.ToString(myCI);

                tw.WriteLine(sDate);
                tw.Close();
            }
            catch (Exception e)
            {
                // A failed write is reported in a message box and not rethrown, so callers go on
                // as if it succeeded.
                MessageBox.Show("Unable to set last sync time"+e.Message,"Error");
            }
        }

        public DateTime GetLastSyncTime()
        {
            DateTime date;
            try
            {
                String sFName = Path.Combine(GetStorageDirName(), lastSyncTimeFName);
                TextReader tr = File.OpenText(sFName);
                string sDate = tr.ReadLine();
                tr.Close();
                CultureInfo myCI = new CultureInfo(defaultDateTimeCulture, false);

                date = DateTime.Parse(sDate, myCI);
            }
            catch (Exception)
            {
                // Any failure lands here, such as a missing file, an empty file whose ReadLine
                // gives null, or bad text. The fallback is parsed with the current culture.
                date = DateTime.Parse(defaultWrongDateTime);
            }
            return date ;
        }
    }
}
