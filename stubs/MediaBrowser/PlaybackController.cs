// Stand-in for the media library's playback controller: it reads and moves what the host's media
// experience plays.
using System;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;

namespace MediaBrowser.Library.RemoteControl
{
    public class PlaybackStateEventArgs : EventArgs
    {
        public string Title { get; set; }
        public long Position { get; set; }
    }

    public class PlaybackController
    {
        public event EventHandler<PlaybackStateEventArgs> OnProgress;

        public MediaExperience MediaExperience
        {
            get { return AddInHost.Current.MediaCenterEnvironment.MediaExperience; }
        }

        /// <summary>
        /// Null until something plays.
        /// </summary>
        public MediaTransport MediaTransport
        {
            get { return MediaExperience.Transport; }
        }

        /// <summary>
        /// Reports the progress of what plays at once, on the calling thread.
        /// </summary>
        public void ReAttach()
        {
            MediaTransport transport = MediaTransport;
            if (transport != null && OnProgress != null)
            {
                OnProgress(this, new PlaybackStateEventArgs { Title = (string)MediaExperience.MediaMetadata["Title"], Position = transport.Position.Ticks });
            }
        }

        public void Seek(long ticks)
        {
            MediaTransport transport = MediaTransport;
            if (transport != null)
            {
                transport.Position = TimeSpan.FromTicks(ticks);
            }
        }
    }
}
