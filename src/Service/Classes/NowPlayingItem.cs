/*
 * Describes the item currently playing, for sending to clients, with times serialised as HH:mm:ss
 * strings. ElapsedTime and Total hold the TimeSpan values, and Elapsed and TotalTime are their
 * serialised string forms. The write-only PlayState setter maps a Media Center play state onto the
 * service's own PlayState enum through its name.
 */
using System;
using System.Runtime.Serialization;
using MediaBrowserWS.Service;
using Microsoft.MediaCenter;
using MediaBrowserWS.Service.Enums;

namespace MediaBrowserWS.Service.Classes
{
    [DataContract]
    public class NowPlayingItem : BasicItem
    {
        /// <summary>
        /// Not a data member; only its string form, Elapsed, is serialised.
        /// </summary>
        public TimeSpan ElapsedTime { get; set; }

        #region Properties

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the elapsed.
        /// </summary>
        /// <value>The elapsed.</value>
        [DataMember]
        public string Elapsed 
        {
            get
            {
                return ElapsedTime.ToStringHHmmss();
            }
            set
            {
                ElapsedTime = TimeSpan.Parse(value);
            }
        }
        [DataMember]
        public string TotalTime
        {
            get
            {
                string returnVal = null;
                // Total stays null until a duration is known, so TotalTime serialises as null
                // rather than as zero.
                if (Total != null)
                {
                    returnVal = Total.Value.ToStringHHmmss();
                }
                return returnVal;
            }
            set
            {
                Total = TimeSpan.Parse(value);
            }
        }
        [DataMember]
        public Service.Enums.PlayState State { get; private set; }

        #endregion

        /// <summary>
        /// Guid.Empty marks an item not yet matched to a library entry.
        /// </summary>
        public NowPlayingItem()
        {
            Id = Guid.Empty;
            Type = MediaTypes.Unkown;
        }

        private TimeSpan? _total;
        public TimeSpan? Total
        {
            get { return _total; }
            set { _total = value; }
        }

        public Microsoft.MediaCenter.PlayState PlayState
        {
            set
            {
                // The value is matched by its ToString name, so the service enum needs a member
                // with the same name as each Media Center state.
                State = value.ToString().ToEnum<Service.Enums.PlayState>();
            }
        }

    }
}
