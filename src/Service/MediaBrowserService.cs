/*
 * Serves one shared object over WCF web endpoints so a remote client can browse the media library,
 * fetch metadata and images, control Media Center playback and navigation, and find trailers.
 * Initialise must run first: it opens one host over this instance, with a JSONP endpoint at the
 * base address and plain web endpoints for static pages and raw images. Item lookups by id go
 * through the kernel's item repository, and the item is then wrapped in a transfer type. Most
 * public calls catch and log every exception and return null, false or nothing. Trailers come from
 * a per-item XML cache, or else from an IMDb mobile scrape plus local trailer files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.Ajax.Samples;
using MediaBrowser;
using MediaBrowser.Library;
using MediaBrowser.LibraryManagement;
using MediaBrowser.Library.Entities;
using MediaBrowserWS.Logging;
using MediaBrowserWS.Service.Enums;
using MediaBrowserWS.Service.Classes;
using MediaBrowserWS.Code;
using System.Xml.Linq;
using System.Net;

namespace MediaBrowserWS.Service
{
    /// <summary>
    /// One instance serves every call, which WebServiceHost requires when Initialise hands it this
    /// object; the fields below are therefore shared by all concurrent requests.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    [ServiceKnownType(typeof(MetadataItem))]
    [ServiceKnownType(typeof(BasicCollectionItem))]
    public class MediaBrowserService : IMediaBrowserService, IWebPageService, IDirectImages
    {
        /// <summary>
        /// Set only by Initialise; holds the opened host with all three endpoints.
        /// </summary>
        WebServiceHost _host;

        WebServicePlaybackController _controller;
        /// <summary>
        /// Built on first use if a call arrives before Initialise has assigned one; Initialise then
        /// replaces it with a new controller after the host opens.
        /// </summary>
        WebServicePlaybackController Controller
        {
            get
            {
                if (_controller == null)
                {
                    _controller = new WebServicePlaybackController();
                }

                return _controller;
            }
        }

        /// <summary>
        /// Returns null when the id is unknown or the picture can't be built, after logging the
        /// error; on success the response content type comes from the picture's file extension, or
        /// is empty when that extension has no entry in AppSettings.MimeTypes.
        /// </summary>
        public PictureItem GetImage(Guid id, ImageTypes imageType, int maxHeight, int maxWidth)
        {
            PictureItem pic = null;

            try
            {
                BaseItem mbItem = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                pic = new PictureItem(mbItem, imageType, maxWidth, maxHeight);
                WebOperationContext.Current.OutgoingResponse.ContentType = GetContentType(pic.FileExtension);
            }
            catch (Exception ex)
            {
                LogMessage("Error Retrieving Image for id:'{0}'  :'{1}' ERROR:'{2}'", id, imageType, ex.Message);
            }

            return pic;
        }

        /// <summary>
        /// Null on an unknown id or any failure; the error is logged rather than sent to the
        /// client.
        /// </summary>
        public MetadataItem GetMetadata(Guid id)
        {
            MetadataItem metaItem = null;
            try
            {
                BaseItem mbItem = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                metaItem = new MetadataItem(mbItem);
            }
            catch (Exception ex)
            {
                LogMessage("Error getting item '{0}'; ERROR:'{1}'", id, ex.Message);
            }

            return metaItem;
        }

        /// <summary>
        /// A directory item plays every video file directly inside it, and a file item plays just
        /// that file. The result reflects only the first PlayMedia call, so it stays false when a
        /// directory holds no videos or the path can't be read, and full screen is then not forced.
        /// </summary>
        public bool PlayItem(Guid id)
        {
            LogMessage("Attempting to play Id '{0}'", id.ToString());
            bool success = false;
            try
            {
                BaseItem mbItem = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                // Throws for a missing path, which the catch below turns into a false result.
                FileAttributes attr = File.GetAttributes(mbItem.Path);

                MediaCollection collection;
                if ((attr & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
                {
                    collection = GetCollectionFromDirectory(mbItem.Path);
                }
                else
                {
                    collection = GetCollectionFromFile(mbItem.Path);
                }

                bool isFirst = true;
                foreach (MediaCollectionItem item in collection)
                {
                    //first time through we want to replace current media - otherwise enqueue
                    if (isFirst)
                    {
                        success = AddInHost.Current.MediaCenterEnvironment.PlayMedia(MediaType.Video, item.Media.ToString(), false);
                        isFirst = false;                        
                    }
                    else
                    {
                        AddInHost.Current.MediaCenterEnvironment.PlayMedia(MediaType.Video, item.Media.ToString(), true);                        
                    }
                }

                // Full screen is requested only when playback started and Media Center isn't
                // already full screen.
                if (success && !AddInHost.Current.MediaCenterEnvironment.MediaExperience.IsFullScreen)
                {
                    Thread.Sleep(200);
                    AddInHost.Current.MediaCenterEnvironment.MediaExperience.GoToFullScreen();
                }
            }
            catch (Exception ex)
            {
                LogMessage("Error playing file {0}; ERROR: {1}", id, ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Passes straight to the shared playback controller, creating it if Initialise hasn't yet.
        /// </summary>
        public NowPlayingItem GetNowPlaying(bool waitForUpdate)
        {
            return Controller.GetNowPlaying(waitForUpdate);
        }

        /// <summary>
        /// Folders become BasicCollectionItem and everything else MetadataItem; both are registered
        /// as known types on the class so the serializer can send either through the BasicItem
        /// return type.
        /// </summary>
        public BasicItem GetItem(Guid id)
        {
            BasicItem item = null;
            try
            {
                BaseItem mbItem = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                if (mbItem is Folder)
                {
                    item = new BasicCollectionItem(mbItem);
                }
                else
                {
                    item = new MetadataItem(mbItem);
                }
            }
            catch (Exception ex)
            {
                LogMessage("Error getting item '{0}'; ERROR:'{1}'", id, ex.Message);
            }

            return item;
        }

        /// <summary>
        /// Wraps the kernel's aggregate root folder as the starting point for browsing; null if
        /// that fails.
        /// </summary>
        public BasicCollectionItem GetStartUpFolders()
        {
            BasicCollectionItem item = null;
            try
            {
                AggregateFolder mbItem = MediaBrowser.Library.Kernel.Instance.RootFolder;
                item = new BasicCollectionItem(mbItem);
            }
            catch (Exception ex)
            {
                LogMessage("Error getting start up folders ERROR:'{0}'", ex.Message);
            }

            return item;
        }

        /// <summary>
        /// Wraps any found item, folder or not, as a collection; an unknown id gives null.
        /// </summary>
        public BasicCollectionItem GetCollection(Guid id)
        {
            BasicCollectionItem item = null;
            try
            {
                BaseItem mbItem = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                if (mbItem != null)
                {
                    item = new BasicCollectionItem(mbItem);
                }
            }
            catch (Exception ex)
            {
                LogMessage("Error getting collection '{0}'; ERROR:'{1}'", id, ex.Message);
            }

            return item;
        }

        /// <summary>
        /// Volume up and down go to the Media Center audio mixer; every other command is passed to
        /// SendKeyCommander.
        /// </summary>
        public void SendCommand(CommandTypes command)
        {
            try
            {
                LogMessage("Received command '{0}'", command.ToString());
                switch (command)
                {
                    case CommandTypes.VolDown:
                        AddInHost.Current.MediaCenterEnvironment.AudioMixer.VolumeDown();
                        break;
                    case CommandTypes.VolUp:
                        AddInHost.Current.MediaCenterEnvironment.AudioMixer.VolumeUp();
                        break;
                    default:
                        SendKeyCommander.SendCommand(command);
                        break;
                }
            }
            catch (Exception ex)
            {
                MediaBrowserWS.Logging.Logger.Instance.LogMessage("Error sending command {0}; ERROR: {1}", command, ex.Message);
            }
        }

        /// <summary>
        /// Converts whole seconds to ticks for the controller: at ten million ticks per second, 90
        /// seconds becomes 900,000,000 ticks.
        /// </summary>
        public void Seek(int seconds)
        {
            Logger.Instance.LogMessage("Seeking to {0}", seconds);

            try
            {
                TimeSpan time = TimeSpan.FromSeconds(seconds);
                Controller.Seek(time.Ticks);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage("Error seeking to time {0}; ERROR: {1}", seconds, ex.Message);
            }
        }

        public void GoToScreen(ScreenType screenType, string extraInfo)
        {
            try
            {
                AddInHost.Current.MediaCenterEnvironment.NavigateToPage(screenType, extraInfo);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage("Error navigating to screen{0}; ERROR: {1}", screenType, ex.Message);
            }
        }

        /// <summary>
        /// A cached file is used only when exactly one file name starts with the id; if none or
        /// several match, or the cached list is empty, trailers are gathered afresh and the cache
        /// rewritten. Because an empty list is cached too, an item without trailers is looked up
        /// again on every call. Exceptions from the cache directory or from saving are not caught
        /// here and reach the caller.
        /// </summary>
        public TrailerInfo[] GetTrailers(Guid id)
        {
            List<TrailerInfo> trailers = new List<TrailerInfo>();

            FileInfo[] files = AppSettings.TrailersCacheDirectory.GetFiles(string.Format("{0}*", id));
            if (files.Length == 1)
            {
                trailers.AddRange(ParseTrailerCacheFile(files[0]));
            }

            if (trailers.Count == 0)
            {
                BaseItem item = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                if (item != null)
                {
                    MetadataItem mediaInfo = new MetadataItem(item);
                    if (!String.IsNullOrEmpty(mediaInfo.ImdbId))
                    {
                        // IMDb results come first in the returned array, local trailers after
                        // them.
                        trailers.AddRange(ScrapeImdbMobile(mediaInfo.ImdbId));
                    }
                    trailers.AddRange(GetLocalTrailers(item));
                }

                // Written even when the id matched no item, which leaves an empty cache file.
                CacheTrailers(id, trailers);
            }

            return trailers.ToArray();
        }

        /// <summary>
        /// Reads back the layout written by CacheTrailers. Missing child elements or unreadable XML
        /// are logged rather than thrown; an empty result makes GetTrailers fetch trailers again.
        /// </summary>
        private IEnumerable<TrailerInfo> ParseTrailerCacheFile(FileInfo fileInfo)
        {
            List<TrailerInfo> trailers = new List<TrailerInfo>();

            try
            {
                XDocument doc = XDocument.Load(fileInfo.FullName);
                IEnumerable<TrailerInfo> items = doc.Descendants("TrailerInfo").Select(element => new TrailerInfo()
                {
                    format = element.Element("format").Value,
                    resolution = element.Element("resolution").Value,
                    source = element.Element("source").Value,
                    url = element.Element("url").Value
                });
                trailers.AddRange(items);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage("Error parsing trailer file {0}; ERROR: {1}", fileInfo.FullName, ex.Message);
            }

            return trailers;
        }

        /// <summary>
        /// Overwrites id.xml in the trailers cache directory with a Trailers root holding one
        /// TrailerInfo element per trailer. Null fields, such as the format and resolution of local
        /// trailers, become empty elements and so read back as empty strings, not null.
        /// </summary>
        private void CacheTrailers(Guid id, List<TrailerInfo> trailers)
        {
            XElement xmlTrailers = new XElement("Trailers", trailers.Select(trailer => new XElement("TrailerInfo",
                new XElement("format", trailer.format),
                new XElement("resolution", trailer.resolution),
                new XElement("source", trailer.source),
                new XElement("url", trailer.url))));
            XDocument doc = new XDocument(xmlTrailers);
            string fileName = Path.Combine(AppSettings.TrailersCacheDirectory.FullName, string.Format("{0}.xml", id));
            doc.Save(fileName);
        }

        /// <summary>
        /// Local trailers carry an url of the form id_name built by GetLocalTrailers: the id part
        /// is parsed back to a Guid, and the name is matched against the movie's trailer files
        /// without extension. Any other trailer with an url is played as given. A null trailer or
        /// an empty url does nothing, and so does a local url with nothing after the underscore:
        /// 'abc_' splits into one part and is skipped.
        /// </summary>
        public void PlayTrailer(TrailerInfo trailer)
        {
            try
            {
                //special case for local trailers hosted by mb library
                if (trailer != null)
                {
                    if (trailer.source == _localTrailerSource && !String.IsNullOrEmpty(trailer.url) && trailer.url.Contains("_"))
                    {
                        // Split at the first underscore only: the trailer's name may hold more.
                        string[] urls = trailer.url.Split(new string[] { "_" }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (urls.Length == 2)
                        {
                            // A malformed id part throws FormatException, which is logged below.
                            Guid id = new Guid(urls[0]);
                            BaseItem item = MediaBrowser.Library.Kernel.Instance.ItemRepository.RetrieveItem(id);
                            if (item != null && item is Movie)
                            {
                                Movie mbItem = item as Movie;
                                // The comparison is exact, so the name must equal the file name
                                // without its extension, case included.
                                string url = mbItem.TrailerFiles.FirstOrDefault(o => Path.GetFileNameWithoutExtension(o) == urls[1]);
                                if (!String.IsNullOrEmpty(url))
                                {
                                    AddInHost.Current.MediaCenterEnvironment.PlayMedia(MediaType.Video, url, false);
                                }
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(trailer.url))
                    {
                        AddInHost.Current.MediaCenterEnvironment.PlayMedia(MediaType.Video, trailer.url, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // trailer is never null here, since every throwing call sits inside the null
                // check.
                Logger.Instance.LogMessage("Error trying to play trailer: {0},{1}; ERROR: {2}", trailer.source, trailer.url, ex.Message);
            }
        }

        /// <summary>
        /// Only the fixed name 'test' and names ending in '.html' (case-sensitive) are served here,
        /// from the root of the web page directory; any other name gives a null stream.
        /// </summary>
        public Stream GetWebFile(string filename)
        {
            Stream retVal = null;
            if (filename == "test")
            {
                retVal = Test();
            }
            else if (filename.EndsWith(".html"))
            {
                retVal = GetWebFileInDir(string.Empty, filename);
            }

            return retVal;
        }

        /// <summary>
        /// The extension, without its dot, must have an entry in AppSettings.MimeTypes or nothing
        /// is served. A non-empty filetype is a subfolder: filetype 'css' with 'site.css' resolves
        /// to css\site.css under the web page base directory. A null filename makes the extension
        /// null, so Replace throws and the error is logged, giving null.
        /// </summary>
        public Stream GetWebFileInDir(string filetype, string filename)
        {
            Stream retVal = null;

            try
            {
                string extension = Path.GetExtension(filename).Replace(".", string.Empty);

                if (!string.IsNullOrEmpty(filename))
                {
                    if (AppSettings.MimeTypes.ContainsKey(extension))
                    {
                        if (!string.IsNullOrEmpty(filetype))
                        {
                            filetype += "\\";
                        }

                        string baseDirectory = AppSettings.WebPageBaseDirectory.FullName;
                        FileInfo file = new FileInfo(Path.Combine(baseDirectory, string.Format("{0}{1}", filetype, filename)));
                        // Rejects names whose resolved path leaves the base directory, such as
                        // '..\secret.html', as well as files that don't exist.
                        if (IsWithinDirectory(file.FullName, baseDirectory) && File.Exists(file.FullName))
                        {
                            retVal = new FileStream(file.FullName, FileMode.Open, FileAccess.Read);
                        }
                        else if (extension == "html")
                        {
                            retVal = GetWebPageAsStream("Invalid file path", string.Format("ERROR <br /><br />Sorry, could not find the file you requested, ensure the file '{0}' exists", file.FullName));
                        }
                    }

                    // Set whenever the name is non-empty, even when no stream is returned; unknown
                    // extensions give an empty content type.
                    WebOperationContext.Current.OutgoingResponse.ContentType = GetContentType(extension);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage("Error getting web file {0},{1}; ERROR: {2}", filetype, filename, ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Fixed status page for checking that the host answers.
        /// </summary>
        public Stream Test()
        {
            Stream retVal = GetWebPageAsStream("Test Page", "Service is running successfully.<br /> <br />Version: 0.8 beta9 (Though this is potentiallyy not very reliable...)");

            WebOperationContext.Current.OutgoingResponse.ContentType = GetContentType("html");
            return retVal;
        }

        /// <summary>
        /// Returns the image bytes as the raw response body instead of a serialized PictureItem.
        /// </summary>
        public Stream GetDirectImage(Guid id, ImageTypes imageType, int maxHeight, int maxWidth)
        {
            PictureItem pic = GetImage(id, imageType, maxHeight, maxWidth);
            if (pic == null || pic.PictureStream == null)
            {
                // An unknown id, or no image that could be loaded: an empty reply.
                return null;
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = GetContentType(pic.FileExtension);
            return pic.PictureStream;
        }

        /// <summary>
        /// Must be called before any request is served; passing this object makes the host use it
        /// as the single instance.
        /// </summary>
        public void Initialise(Uri uri)
        {
            _host = new WebServiceHost(this, uri);

            //web pages and images as simple web services
            //added before the base address's endpoint: under Mono an endpoint below one that is
            //already open shares its listener, and that endpoint then answers for both
            _host.AddServiceEndpoint(typeof(IWebPageService), new WebHttpBinding(), "web").Behaviors.Add(new WebHttpBehavior());
            _host.AddServiceEndpoint(typeof(IDirectImages), new WebHttpBinding(), "directimage").Behaviors.Add(new WebHttpBehavior());

            //custom binding with JSONP
            //usage: http://localhost:8080/?callback=your_js_func_name
            JSONPBindingElement jsonpBindingElement = new JSONPBindingElement();
            // WebHttpBehavior rejects a custom binding whose HTTP transport doesn't use manual
            // addressing.
            CustomBinding jsonpCustomBinding = new CustomBinding(jsonpBindingElement, new HttpTransportBindingElement() { ManualAddressing = true });
            _host.AddServiceEndpoint(typeof(IMediaBrowserService), jsonpCustomBinding, string.Empty).Behaviors.Add(new WebHttpBehavior());

            _host.Open();
            // Replaces any controller created lazily before this point.
            _controller = new WebServicePlaybackController();
        }

        //Helpers
        MediaCollection GetCollectionFromFile(string path)
        {
            MediaCollection collection = new MediaCollection();
            collection.Add(new MediaCollectionItem() { Media = path });

            return collection;
        }

        /// <summary>
        /// Takes only files directly in the folder, not in subfolders, and only those
        /// Helper.IsVideo accepts; the order is whatever GetFiles returns, which isn't guaranteed
        /// to be sorted.
        /// </summary>
        MediaCollection GetCollectionFromDirectory(string path)
        {
            MediaCollection collection = new MediaCollection();

            DirectoryInfo dir = new DirectoryInfo(path);
            FileInfo[] files = dir.GetFiles();

            IEnumerable<FileInfo> filteredFiles = files.Where(o => Helper.IsVideo(o.FullName));

            foreach (FileInfo item in filteredFiles)
            {
                collection.Add(new MediaCollectionItem() { Media = item.FullName });
            }

            return collection;
        }

        /// <summary>
        /// GetFullPath resolves '..' segments before the check, and case is ignored. The trailing
        /// separator stops a sibling with a longer name from matching: with root C:\web,
        /// C:\webextra\a.html fails because C:\web\ is not its prefix.
        /// </summary>
        private static bool IsWithinDirectory(string path, string directory)
        {
            string root = Path.GetFullPath(directory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        void LogMessage(string message, params Object[] stringFormatArgs)
        {
            Logger.Instance.LogMessage(message, stringFormatArgs);
        }

        /// <summary>
        /// Keys are extensions without the dot, such as 'html'; an unknown key yields an empty
        /// string rather than an exception.
        /// </summary>
        string GetContentType(string type)
        {
            string retVal = string.Empty;
            if (AppSettings.MimeTypes.ContainsKey(type))
            {
                retVal = AppSettings.MimeTypes[type];
            }

            return retVal;
        }

        /// <summary>
        /// ASCII encoding turns any non-ASCII character in title or content into '?'.
        /// </summary>
        Stream GetWebPageAsStream(string title, string content)
        {
            string fullPage = string.Format("<html><head><title>{0}</title></head><body>{1}</body></html>", title, content);
            byte[] pageByteArray = Encoding.ASCII.GetBytes(fullPage);
            MemoryStream ms = new MemoryStream(pageByteArray);

            return ms;
        }

        /// <summary>
        /// Marker text that comes before the trailers JSON array in the scraped page.
        /// </summary>
        static readonly string _imdbMobileTrailersVar = "var trailers = ";
        /// <summary>
        /// Downloads the mobile title page and reads the JSON array that follows the marker, up to
        /// the first semicolon after it. The marker must not sit at index 0, and a missing
        /// semicolon makes Substring throw. Any failure is logged, and the trailers collected so
        /// far are returned.
        /// </summary>
        IEnumerable<TrailerInfo> ScrapeImdbMobile(string imdbId)
        {
            List<TrailerInfo> retVal = new List<TrailerInfo>();
            string mobileUrl = string.Format("http://m.imdb.com/title/{0}", imdbId);
            string page = string.Empty;
            try
            {
                WebRequest request = HttpWebRequest.Create(mobileUrl);
                using (WebResponse response = request.GetResponse())
                {
                    if (response != null)
                    {
                        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            page = reader.ReadToEnd();
                            reader.Close();
                        }

                        int start = page.IndexOf(_imdbMobileTrailersVar);
                        if (start > 0)
                        {
                            start += _imdbMobileTrailersVar.Length;

                            string tempString = page.Substring(start);
                            int end = tempString.IndexOf(';');

                            string trailersJson = tempString.Substring(0, end);

                            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(TrailerInfo[]));
                            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(trailersJson));
                            var obj = deserializer.ReadObject(ms);
                            if (obj is TrailerInfo[])
                            {
                                TrailerInfo[] trailers = obj as TrailerInfo[];
                                foreach (TrailerInfo item in trailers)
                                {
                                    // The format is expected as container and resolution separated
                                    // by a space, so 'MP4 480p' becomes format 'MP4' and
                                    // resolution '480p'; a format with no space throws at temp[1].
                                    string[] temp = item.format.Split(' ');
                                    string format = temp[0];
                                    string resolution = temp[1];

                                    TrailerInfo info = new TrailerInfo() { format = format, resolution = resolution, url = item.url, source = "IMDB-Mobile" };
                                    retVal.Add(info);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage("Error scraping imdb for Id: {0}; ERROR: {1}", imdbId, ex.Message);
            }

            return retVal;
        }

        private static readonly string _localTrailerSource = "LOCAL";
        /// <summary>
        /// Yields one entry per trailer file of a Movie that reports trailers, lazily as the caller
        /// enumerates. The url joins the movie id and the file name without extension with an
        /// underscore, the form PlayTrailer splits at its first underscore; format and resolution
        /// stay unset.
        /// </summary>
        IEnumerable<TrailerInfo> GetLocalTrailers(BaseItem mbItem)
        {
            if (mbItem is Movie)
            {
                Movie mbMediaItem = mbItem as Movie;
                if (mbMediaItem.ContainsTrailers)
                {
                    foreach (string item in mbMediaItem.TrailerFiles)
                    {
                        TrailerInfo localTrailer = new TrailerInfo();
                        localTrailer.source = _localTrailerSource;
                        localTrailer.url = string.Format("{0}_{1}", mbMediaItem.Id, Path.GetFileNameWithoutExtension(item));
                        yield return localTrailer;
                    }
                }
            }
        }
    }
}
