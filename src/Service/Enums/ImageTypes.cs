/*
 * Selects which picture of an item the image endpoint returns; Unkown is zero, the value of an
 * unset field.
 */
using System.Runtime.Serialization;

namespace MediaBrowserWS.Service.Enums
{
    [DataContract(Name = "ImageTypes")]
    public enum ImageTypes
    {
        [EnumMember] Unkown = 0,
        [EnumMember] PrimaryImage = 1,
        [EnumMember] SecondaryImage = 2,
        [EnumMember] BackdropImage = 3,
        [EnumMember] BannerImage = 4
    }
}
