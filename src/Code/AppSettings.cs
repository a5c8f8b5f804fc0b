/*
 * Loads the web service's settings from an XML file under the common application data folder,
 * using built-in defaults for any setting that is missing or cannot be parsed. Initialise must run
 * first: it records the start time, lets Refresh resolve each value through GetSetting, then calls
 * Save, which rewrites the file with the full set. GetSetting reads through Document, which keeps
 * the parsed XML after its first successful load. The class also builds the service address, holds
 * a MIME type table keyed by extension, and supplies working directories, some of them created on
 * demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaBrowserWS.Service;
using System.IO;
using System.Xml.Linq;

namespace MediaBrowserWS.Code
{
    internal static class AppSettings
    {
        #region Public Properties

        /// <summary>
        /// Settable at runtime, but Save, which runs only from Initialise, is the only code that
        /// writes it to the file.
        /// </summary>
        public static bool Log { get; set; }

        /// <summary>
        /// Filled by Refresh from the Port setting, which defaults to 40600.
        /// </summary>
        public static int BasePort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [show load success].
        /// </summary>
        /// <value><c>true</c> if [show load success]; otherwise, <c>false</c>.</value>
        public static bool ShowLoadSuccess { get; private set; }

        /// <summary>
        /// Gets the application start time.
        /// </summary>
        /// <value>The application start time.</value>
        public static DateTime ApplicationStartTime { get; set; }

        /// <summary>
        /// Rebuilt on each access, giving &lt;common app
        /// data&gt;\MediaBrowser\MediaBrowserWS\WebServiceSettings.xml.
        /// </summary>
        public static FileInfo FileLocation
        {
            get
            {
                return new FileInfo(Path.Combine(MediaBrowserWsDirectory.FullName, "WebServiceSettings.xml"));
            }
        }

        #endregion

        #region Initialise Method

        /// <summary>
        /// Refresh must fill the properties before Save serialises them, or Save would write 0 and
        /// false. On a first run with no file, every value falls back to its default and Save
        /// creates the file holding those defaults.
        /// </summary>
        public static void Initialise()
        {
            ApplicationStartTime = DateTime.Now;
            Refresh();

            Save();
        }

        #endregion

        #region Set Values

        /// <summary>
        /// Reads from the cached Document, so once a load has succeeded, later calls see the
        /// in-memory XML rather than the file.
        /// </summary>
        public static void Refresh()
        {
            BasePort = GetSetting<int>(AppSettingTypes.Port);
            ShowLoadSuccess = GetSetting<bool>(AppSettingTypes.ShowLoadSuccess);
            Log = GetSetting<bool>(AppSettingTypes.Log);
        }

        #endregion

        #region Save Settings

        /// <summary>
        /// Element names come from the AppSettingTypes member names, the same names GetSetting
        /// looks up, so a saved file reads back unchanged; bools are written as "True" or "False",
        /// which bool.Parse accepts.
        /// </summary>
        private static void Save()
        {
            // start building XML so we can save to the file
            XElement e = new XElement("Settings", 
                new XElement(AppSettingTypes.Port.ToString(), BasePort),
                new XElement(AppSettingTypes.Log.ToString(), Log),
                new XElement(AppSettingTypes.ShowLoadSuccess.ToString(), ShowLoadSuccess));

            // make the XML document
            XDocument d = new XDocument(e);

            // check to see if directory exists and make it
            Service.Extensions.EnsureDirectoryExistance(FileLocation.Directory);
            
            // write a file to the directory
            d.Save(FileLocation.FullName, SaveOptions.None);
        }

        #endregion

        #region Utility Methods

        public static Uri Address(int port)
        {
            // make and return the URI Address
            string URIAddress = string.Format("http://{0}:{1}/MediaBrowserService",Environment.MachineName, port);
            return (new Uri(URIAddress));
        }

        private static Dictionary<string, string> _mimeTypes;
        /// <summary>
        /// Built on first access. Keys are lowercase extensions without the dot, and the default
        /// comparer is case-sensitive, so "JPG" finds no entry.
        /// </summary>
        public static Dictionary<string, string> MimeTypes
        {
            get
            {
                if (_mimeTypes == null)
                {
                    _mimeTypes = new Dictionary<string, string>();
                    _mimeTypes.Add("bmp", "image/bmp");
                    _mimeTypes.Add("css", "text/css");
                    _mimeTypes.Add("gif", "image/gif");
                    _mimeTypes.Add("htm", "text/html");
                    _mimeTypes.Add("html", "text/html");
                    _mimeTypes.Add("jpeg", "image/jpeg");
                    _mimeTypes.Add("jpg", "image/jpeg");
                    _mimeTypes.Add("js", "application/x-javascript");
                    _mimeTypes.Add("manifest", "text/cache-manifest");
                    _mimeTypes.Add("png", "image/png");
                    _mimeTypes.Add("tif", "image/tiff");
                    _mimeTypes.Add("tiff", "image/tiff");
                }

                return _mimeTypes;
            }
        }

        #endregion

        #region Get Settings

        /// <summary>
        /// Single throws when the element is absent or appears more than once, and ParseValue
        /// throws on bad text. Any exception, including a failed file load inside Document, falls
        /// through to the default. For example, &lt;Port&gt;abc&lt;/Port&gt; makes int.Parse throw,
        /// so BasePort becomes 40600.
        /// </summary>
        private static T GetSetting<T>(AppSettingTypes type)
        {
            T returnVal = default(T);

            bool succeeded = false;
            try
            {
                string val = Document.Descendants(type.ToString()).Single().Value;
                returnVal = ParseValue<T>(val);
                succeeded = true;
            }
            // do nothing since we will set a default value
            catch (Exception){ }

            // set the default value
            if (!succeeded)
            {
                string val = GetDefault(type);
                returnVal = ParseValue<T>(val);
            }

            return returnVal;
        }

        /// <summary>
        /// Handles int, bool and List&lt;string&gt;; for a list, "a;b" gives two items. Any other T
        /// throws InvalidCastException.
        /// </summary>
        private static T ParseValue<T>(string value)
        {
            object returnVal = null;

            Type t = typeof(T);
            if (t == typeof(int))
            {
                returnVal = int.Parse(value);
            }
            else if (t == typeof(bool))
            {
                returnVal = bool.Parse(value);
            }
            else if (t == typeof(List<string>))
            {
                // split an array up into a list
                string[] values = value.Split(';');
                returnVal = new List<string>(values);
            }
            else
            {
                throw new InvalidCastException("Unable to parse as type " + t);
            }

            return (T)returnVal;
        }

        /// <summary>
        /// Defaults are kept as text so they go through the same ParseValue as values read from the
        /// file.
        /// </summary>
        private static string GetDefault(AppSettingTypes type)
        {
            string returnVal = string.Empty;

            switch (type)
            {
                case AppSettingTypes.Log:
                    returnVal = bool.FalseString;
                    break;
                case AppSettingTypes.Port:
                    returnVal = "40600";
                    break;
                case AppSettingTypes.ShowLoadSuccess:
                    returnVal = bool.FalseString;
                    break;
                default:
                    break;
            }

            return returnVal;
        }

        private static XDocument _document;
        /// <summary>
        /// Cached after the first successful load; if loading throws, _document stays null and the
        /// next access tries the file again.
        /// </summary>
        private static XDocument Document
        {
            get
            {
                if (_document == null)
                {
                    _document = XDocument.Load(FileLocation.FullName);
                }
                return _document;
            }
        }

        /// <summary>
        /// Member names double as XML element names, so renaming one changes the file format, and
        /// existing files then fall back to the default for that setting.
        /// </summary>
        private enum AppSettingTypes
        {
            Port,
            ShowLoadSuccess,
            Log
        }

        #endregion

        /// <summary>
        /// Not created here; Save ensures it exists before writing the file.
        /// </summary>
        public static DirectoryInfo MediaBrowserWsDirectory
        {
            get
            {
                return new DirectoryInfo(Path.Combine(ProgramDataDirectory.FullName, @"MediaBrowser\MediaBrowserWS"));
            }
        }

        /// <summary>
        /// Created on each access if it is absent.
        /// </summary>
        public static DirectoryInfo WebPageBaseDirectory
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(Path.Combine(MediaBrowserWsDirectory.FullName, "Web"));
                Service.Extensions.EnsureDirectoryExistance(dir);

                return dir;
            }
        }

        private static DirectoryInfo ProgramDataDirectory
        {
            get
            {
                return new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            }
        }

        /// <summary>
        /// Created on each access if it is absent.
        /// </summary>
        public static DirectoryInfo TrailersCacheDirectory
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(Path.Combine(MediaBrowserWsDirectory.FullName, "TrailersCache"));
                Service.Extensions.EnsureDirectoryExistance(dir);

                return dir;
            }
        }
    }
}
