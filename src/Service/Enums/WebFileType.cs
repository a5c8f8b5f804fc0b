/*
 * Defines five file categories, each pinned to an explicit integer value.
 */
namespace MediaBrowserWS.Service.Enums
{
    public enum WebFileType
    {
        /// <summary>
        /// Explicit numbers keep each member's integer value fixed if members are reordered.
        /// </summary>
        Pages=0, Css=1, Js=2, Image=3, Other=4
    }
}
