/*
 * Extends PlaybackController to report what Media Center is playing as a NowPlayingItem, linked to
 * a library item where possible. A static cache from media file path to item id is built once from
 * the kernel's root folder. The constructor starts that build on a pool thread; otherwise the
 * first use builds it under a lock. GetNowPlayingItem reads the transport state and metadata,
 * keeps the shared static _nowPlaying while the title is unchanged, and looks the file up in the
 * cache when the title changes. GetNowPlaying can first block until a progress event sets the
 * shared updated flag or 20 seconds pass.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Linq;
using MediaBrowser;
using MediaBrowser.Library;
using System.Collections.Generic;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.RemoteControl;
using System.Xml.Linq;

namespace MediaBrowserWS.Service.Classes
{
    public class WebServicePlaybackController : PlaybackController
    {
        /// <summary>
        /// volatile, so the unlocked read in InitDirCache sees the fully built dictionary once it
        /// is published.
        /// </summary>
        private static volatile Dictionary<string, Guid> _dirCache;
        private static Dictionary<string, Guid> DirCache
        {
            get
            {
                // The first caller may block here while the whole library tree is walked.
                InitDirCache();
                return _dirCache;
            }
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the cache is built, and the
        /// inner check stops two threads from both building it.
        /// </summary>
        private static void InitDirCache()
        {
            if (_dirCache == null)
            {
                lock (_dirCacheLockObj)
                {
                    if (_dirCache == null)
                    {
                        // Filled before it is published, so a reader never sees it half built.
                        var dirCache = new Dictionary<string, Guid>();
                        var rootFolder = Kernel.Instance.RootFolder;
                        ItemCacheRecursive(rootFolder, dirCache);
                        _dirCache = dirCache;
                    }
                }
            }
        }

        public WebServicePlaybackController()
        {
            // Starts the cache build off the calling thread, so the first lookup is less likely to
            // wait for it.
            ThreadPool.QueueUserWorkItem(_ => InitDirCache());
            base.OnProgress += WebServicePlaybackController_OnProgress;
        }

        private void WebServicePlaybackController_OnProgress(object sender, PlaybackStateEventArgs e)
        {
            // Progress events only set the flag; the item itself is rebuilt from the transport
            // when it is read.
            Console.WriteLine("{0} - {1}", e.Title, e.Position);
            updated = true;
        }

        private static NowPlayingItem _nowPlaying = new NowPlayingItem();
        private static readonly object _nowPlayingLockObj = new object();
        private static readonly object _dirCacheLockObj = new object();

        /// <summary>
        /// Shared by all threads: progress events set it on the player's thread.
        /// </summary>
        static volatile bool updated = false;

        /// <summary>
        /// With waitForUpdate, the method clears the flag, calls ReAttach, then polls every 10 ms
        /// until a progress event sets the flag or 20 seconds pass. A timeout is not reported, and
        /// the current item is returned anyway.
        /// </summary>
        public NowPlayingItem GetNowPlaying(bool waitForUpdate)
        {
            NowPlayingItem nowPlaying = null;

            if (waitForUpdate)
            {
                //This lets us wait until there has been a status update or until we hit our timeout
                //This helps ensure that new connections get immediate status
                var start = DateTime.Now;
                updated = false;

                ReAttach();

                while (!updated && (DateTime.Now - start) < TimeSpan.FromSeconds(20))
                {
                    Thread.Sleep(10);
                }

                // Cleared again so the next waiting caller starts from a fresh flag.
                updated = false;

                nowPlaying = GetNowPlayingItem();
            }
            else
            {
                nowPlaying = GetNowPlayingItem();
            }

            return nowPlaying;

        }

        public NowPlayingItem GetNowPlayingItem()
        {
            NowPlayingItem returnVal = null;

            // A null transport makes the method return null rather than a stopped item.
            var mXport = MediaTransport;

            var state = Microsoft.MediaCenter.PlayState.Stopped;
            if (mXport != null)
            {
                state = mXport.PlayState;

                var pos = mXport.Position.Ticks;

                string title = GetMetadata<string>(Enums.MediaMetadataTypes.Title);

                // _nowPlaying is static and shared by every instance and caller, so both reading
                // and replacing it happen under this lock.
                lock (_nowPlayingLockObj)
                {
                    // With an empty title, the previous item is kept and only its play state is
                    // updated.
                    if (!title.IsNullOrEmpty())
                    {
                        // Work is done only when the title or the position has changed.
                        if (title != _nowPlaying.Title || _nowPlaying.ElapsedTime.Ticks != pos)
                        {
                            // A different title starts a fresh item; otherwise only the elapsed
                            // time is updated below.
                            if (title != _nowPlaying.Name)
                            {
                                _nowPlaying = new NowPlayingItem();
                                _nowPlaying.Name = title;
                                _nowPlaying.Title = title;

                                var uri = GetMetadata<string>(Enums.MediaMetadataTypes.Uri);

                                if (!uri.IsNullOrEmpty())
                                {
                                    uri = uri.Replace("file:///", string.Empty);

                                    if (uri.Contains(".wpl"))
                                    {
                                        // For a playlist, use the path of the entry whose file
                                        // name matches the title; with none, no item is looked up.
                                        uri = GetFileLocationFromWpl(uri, title) ?? string.Empty;
                                    }

                                    uri = uri.Replace("/", "\\");

                                    // The lookup is exact and case-sensitive, because the cache
                                    // uses the default string comparer.
                                    if (DirCache.ContainsKey(uri))
                                    {
                                        var item = Kernel.Instance.ItemRepository.RetrieveItem(DirCache[uri]);
                                        _nowPlaying.Id = item.Id;
                                        _nowPlaying.Name = item.Name;
                                    }
                                }

                                // GetMetadata returns TimeSpan.Zero on any failure, so Total stays
                                // null when no duration is available.
                                var duration = GetMetadata<TimeSpan>(Enums.MediaMetadataTypes.Duration);
                                if (duration > TimeSpan.Zero)
                                {
                                    _nowPlaying.Total = duration;
                                }
                            }
                            // Applied both to a freshly built item and to an existing one whose
                            // position has moved.
                            _nowPlaying.ElapsedTime = TimeSpan.FromTicks(pos);
                        }
                    }

                    // Runs on every call that has a transport, even when the title is empty.
                    _nowPlaying.PlayState = state;
                }

                returnVal = _nowPlaying;
            }

            return returnVal;
        }

        /// <summary>
        /// Scans the playlist's media elements whose src contains the title and keeps the last one
        /// whose file name without extension equals the title exactly. For example, "Song" matches
        /// "C:\Music\Song.mp3" but not "Song2.mp3". Returns null if the file is missing or nothing
        /// matches, and exceptions raised while querying are swallowed.
        /// </summary>
        private static string GetFileLocationFromWpl(string fileLocation, string title)
        {
            string path = null;

            var file = new FileInfo(fileLocation);

            if (File.Exists(file.FullName))
            {
                //Make an XDocument on the file
                var xml = XDocument.Load(file.FullName);

                try
                {
                    var selection = from media in xml.Descendants("media")
                                    where
                                        media.Attribute("src")
                                            .Value.Contains(title)
                                    select media;

                    foreach (var item in selection)
                    {
                        var foundPath = item.Attribute("src").Value;

                        if (Path.GetFileNameWithoutExtension(foundPath) == title)
                        {
                            path = foundPath;
                        }
                    }
                }
                catch
                {
                }
            }

            return path;
        }

        /// <summary>
        /// Looks the value up in MediaExperience.MediaMetadata by the enum member's name; a
        /// TimeSpan is parsed from the value's string form. A missing key, a failed cast or a parse
        /// error is logged, and default(T) is returned: null for a string, TimeSpan.Zero for a
        /// TimeSpan.
        /// </summary>
        private T GetMetadata<T>(Enums.MediaMetadataTypes metadataType)
        {
            T returnVal = default(T);

            try
            {
                var dict = (Dictionary<string, object>)(MediaExperience.MediaMetadata);
                var val = dict[metadataType.ToString()];

                if (typeof(T) == typeof(TimeSpan))
                {
                    object t = TimeSpan.Parse(val.ToString());
                    returnVal = (T)t;
                }
                else returnVal = (T)val;
            }
            catch (Exception ex)
            {
                // log the error
                Logging.Logger.Instance.LogMessage("Error getting metadata value {0}; ERROR: {1}", metadataType, ex.Message);
            }

            return returnVal;
        }

        /// <summary>
        /// Walks the folder tree depth first and records each file of each Media item against that
        /// item's id; a file listed again later overwrites the earlier entry. A null folder adds
        /// nothing.
        /// </summary>
        private static BaseItem ItemCacheRecursive(Folder folder, Dictionary<string, Guid> dirCache)
        {
            BaseItem retVal = null;

            if (folder != null)
            {
                foreach (BaseItem item in folder.Children)
                {
                    if (item is Media)
                    {
                        var media = item as Media;
                        foreach (string file in media.Files)
                        {
                            dirCache[file] = media.Id;
                        }
                    }

                    if (item is Folder)
                    {
                        retVal = ItemCacheRecursive(item as Folder, dirCache);
                        if (retVal != null)
                        {
                            break;
                        }
                    }
                }
            }

            return retVal;
        } 
    }
}
