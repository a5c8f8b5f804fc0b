// Stand-in for the media-center host program's SDK. The host itself can't be had here: this keeps what
// the add-in asks of it (dialogs, media played and queued, volume, pages) so it can be read back, and
// prints each request on the console.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Microsoft.MediaCenter.Hosting
{
    public interface IAddInModule
    {
        void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo);
        void Uninitialize();
    }

    public interface IAddInEntryPoint
    {
        void Launch(AddInHost host);
    }

    public class AddInHost
    {
        /// <summary>
        /// The host that loaded the add-in; set by whoever plays the host's part.
        /// </summary>
        public static AddInHost Current { get; set; }

        public MediaCenterEnvironment MediaCenterEnvironment { get; } = new MediaCenterEnvironment();
        public ApplicationContext ApplicationContext { get; } = new ApplicationContext();
    }

    public class ApplicationContext
    {
        public bool SingleInstance { get; set; }
    }
}

namespace Microsoft.MediaCenter.UI
{
    public class ModelItem
    {
    }
}

namespace Microsoft.MediaCenter
{
    public enum DialogButtons { Ok = 1 }

    public enum MediaType { Video }

    public enum PlayState { Undefined, Stopped, Paused, Playing, Buffering, Finished }

    public class MediaCollectionItem
    {
        public object Media { get; set; }
    }

    public class MediaCollection : List<MediaCollectionItem>
    {
    }

    public class MediaCenterEnvironment
    {
        public MediaExperience MediaExperience { get; } = new MediaExperience();
        public AudioMixer AudioMixer { get; } = new AudioMixer();
        /// <summary>
        /// Each dialog shown, as "caption: text".
        /// </summary>
        public List<string> Dialogs { get; } = new List<string>();
        public object Page { get; private set; }
        public object PageInfo { get; private set; }

        public void Dialog(string text, string caption, DialogButtons[] buttons, int timeout, bool modal, string image, Action<DialogButtons> callback)
        {
            Dialogs.Add(caption + ": " + text);
            Host.Say("dialog {0}: {1}", caption, text);
            callback(buttons[0]);
        }

        public bool PlayMedia(MediaType type, string media, bool addToQueue)
        {
            return MediaExperience.Play(media, addToQueue);
        }

        public void NavigateToPage(object page, object extraInfo)
        {
            Page = page;
            PageInfo = extraInfo;
            Host.Say("go to page {0} ({1})", page, extraInfo);
        }
    }

    public class MediaExperience
    {
        public bool IsFullScreen { get; private set; }
        /// <summary>
        /// Null until something plays.
        /// </summary>
        public MediaTransport Transport { get; private set; }
        /// <summary>
        /// Keys Title and Uri of what plays.
        /// </summary>
        public IDictionary<string, object> MediaMetadata { get; private set; }
        /// <summary>
        /// What plays, then what is queued after it.
        /// </summary>
        public List<string> Playlist { get; } = new List<string>();

        public void GoToFullScreen()
        {
            IsFullScreen = true;
            Host.Say("full screen");
        }

        internal bool Play(string media, bool addToQueue)
        {
            if (addToQueue && Transport != null)
            {
                Playlist.Add(media);
                Host.Say("queued {0}", media);
                return true;
            }
            Playlist.Clear();
            Playlist.Add(media);
            MediaMetadata = new Dictionary<string, object> { { "Title", Path.GetFileNameWithoutExtension(media) }, { "Uri", media } };
            Transport = new MediaTransport();
            Host.Say("playing {0}", media);
            return true;
        }
    }

    public class MediaTransport
    {
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private TimeSpan start;

        public PlayState PlayState { get { return PlayState.Playing; } }

        /// <summary>
        /// Moves with the clock from where playing started or was last set.
        /// </summary>
        public TimeSpan Position
        {
            get { return start + clock.Elapsed; }
            set
            {
                start = value;
                clock.Restart();
                Host.Say("position {0}", value);
            }
        }
    }

    public class AudioMixer
    {
        public int Volume { get; private set; } = 50;

        public void VolumeUp()
        {
            Host.Say("volume {0}", ++Volume);
        }

        public void VolumeDown()
        {
            Host.Say("volume {0}", --Volume);
        }
    }

    internal static class Host
    {
        internal static void Say(string format, params object[] args)
        {
            Console.WriteLine("[host] " + format, args);
        }
    }
}
