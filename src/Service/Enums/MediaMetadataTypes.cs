/*
 * This enum has no contract attributes and is internal, so it stays out of the service's public
 * contract.
 */
using System;

namespace MediaBrowserWS.Service.Enums
{
    enum MediaMetadataTypes
    {
        Title = 0,
        Name = 1,
        Duration = 2,
        Uri = 3
    }
}
