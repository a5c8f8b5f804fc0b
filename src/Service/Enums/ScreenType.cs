/*
 * Destinations that GoToScreen can navigate to, chosen by the screen query parameter; its params
 * value travels alongside as extraInfo.
 */
using System.Runtime.Serialization;
namespace MediaBrowserWS.Service.Enums {
    [DataContract(Name = "ScreenType")]
    public enum ScreenType
    {
        /// <summary>
        /// Members appear in alphabetical order, and the values rise by one in that same order.
        /// </summary>
        [EnumMember]
        ExtensibilityUrl = 0,
        [EnumMember]
        FMRadio = 1,
        [EnumMember]
        InternetRadio = 2,
        [EnumMember]
        LiveTV = 3,
        [EnumMember]
        ManageDisks = 4,
        [EnumMember]
        MovieLibrary = 5,
        [EnumMember]
        MorePrograms = 6,
        [EnumMember]
        MusicAlbums = 7,
        [EnumMember]
        MusicArtists = 8,
        [EnumMember]
        MusicSongs = 9,
        [EnumMember]
        MyMusic = 10,
        [EnumMember]
        MyPictures = 11,
        [EnumMember]
        MyTV = 12,
        [EnumMember]
        MyVideos = 13,
        [EnumMember]
        PhotoDetails = 14,
        [EnumMember]
        RecordedTV = 15,
        [EnumMember]
        RecorderStorageSettings = 16,
        [EnumMember]
        ScheduledTVRecordings = 17,
        [EnumMember]
        Slideshow = 18,
        [EnumMember]
        SlideshowSettings = 19,
        [EnumMember]
        Start = 20,
        [EnumMember]
        TVGuide = 21,
        [EnumMember]
        Visualizations = 22,
        /// <summary>
        /// The values are explicit, so a member added in its alphabetical place still needs the
        /// next unused number, 24, to leave existing values unchanged.
        /// </summary>
        [EnumMember]
        WebAddIn = 23
    }
}
