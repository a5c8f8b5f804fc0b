/*
 * Playback states reported to clients; an unset field is zero and so reads as Stopped, not
 * Undefined.
 */
using System.Runtime.Serialization;
namespace MediaBrowserWS.Service.Enums
{
    [DataContract(Name = "PlayState")]
    public enum PlayState
    {
        [EnumMember] Stopped = 0,
        [EnumMember] Paused = 1,
        [EnumMember] Playing = 2,
        [EnumMember] Buffering = 3,
        [EnumMember] Finished = 4,
        [EnumMember] Undefined = 5
    }
}
