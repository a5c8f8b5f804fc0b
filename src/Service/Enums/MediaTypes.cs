/*
 * Kinds of library item; DefaultValue names Unkown as the default, and Unkown is also the zero
 * that an unset field holds.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MediaBrowserWS.Service.Enums
{
    [DataContract(Name = "MediaTypes")]
    [DefaultValue(MediaTypes.Unkown)]
    public enum MediaTypes
    {
        [EnumMember] Unkown = 0,
        [EnumMember] Movie = 1,
        [EnumMember] Folder = 2,
        [EnumMember] Series = 3,
        [EnumMember] Season = 4,
        [EnumMember] Episode = 5
    }
}
