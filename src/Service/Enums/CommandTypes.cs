/*
 * Lists the remote-control buttons a client can send through the command endpoint. Each value is
 * fixed explicitly, and EnumMember puts each member into the serialized contract under its name.
 */
using System.Runtime.Serialization;

namespace MediaBrowserWS.Service.Enums
{
    [DataContract(Name = "CommandTypes")]
    public enum CommandTypes
    {
         [EnumMember] FastForward = 0,
         [EnumMember] Rewind = 1,
         [EnumMember] SkipForward = 2,
         [EnumMember] SkipBack = 3,
         [EnumMember] Pause = 4,
         [EnumMember] Play = 5,
         [EnumMember] Stop = 6,
         [EnumMember] Record = 7,
         [EnumMember] Left = 8,
         [EnumMember] Up = 9,
         [EnumMember] Right = 10,
         [EnumMember] Down = 11,
         [EnumMember] Ok = 12,
         [EnumMember] Back = 13,
         [EnumMember] Info = 14,
         [EnumMember] ChannelUp = 15,
         [EnumMember] ChannelDown = 16,
         [EnumMember] DvdMenu = 17,
         [EnumMember] DvdAudio = 18,
         [EnumMember] DvdSubtitle = 19,
         [EnumMember] Cc = 20,
         [EnumMember] Zoom = 21,
         /// <summary>
         /// The digits run contiguously from 22 to 31, so digit n is Num0 + n; for example, 7 gives
         /// 22 + 7 = 29, which is Num7.
         /// </summary>
         [EnumMember] Num0 = 22,
         [EnumMember] Num1 = 23,
         [EnumMember] Num2 = 24,
         [EnumMember] Num3 = 25,
         [EnumMember] Num4 = 26,
         [EnumMember] Num5 = 27,
         [EnumMember] Num6 = 28,
         [EnumMember] Num7 = 29,
         [EnumMember] Num8 = 30,
         [EnumMember] Num9 = 31,
         [EnumMember] Star = 32,
         [EnumMember] Clear = 33,
         /// <summary>
         /// A new button needs the next unused value, 36, because renumbering existing members
         /// would change what clients send.
         /// </summary>
         [EnumMember] VolUp = 34,
         [EnumMember] VolDown = 35
    }
}
