/*
 * Each member is a single bit, so modifiers can be combined: Control | Shift is 1 + 4 = 5.
 */
using System;

namespace MediaBrowserWS.Service.Enums
{
    [Flags]
    public enum SpecialKeys
    {
        None = 0,
        Control = 1,
        Alt = 2,
        Shift = 4,
        Windows = 8
    }
}
