/*
 * Defines the HTTP contract for remote control and browsing. Most operations are GET requests
 * whose query-string values bind to method parameters through UriTemplate, and they return JSON
 * for items, collections, metadata, images, now-playing state and trailers. SendCommand, Seek and
 * GoToScreen return nothing, so they produce no body. Every operation carries the JSONPBehavior
 * attribute with callback "method". PlayTrailer is the only operation that takes a POST body.
 */
using System;
using System.Security.Cryptography;
using MediaBrowser;
using MediaBrowserWS.Service.Classes;
using Microsoft.Ajax.Samples;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using MediaBrowserWS.Service.Enums;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.UI;
using Microsoft.MediaCenter.Hosting;
using MediaBrowserWS;

namespace MediaBrowserWS.Service {
    /// <summary>
    /// The known types are required because operations declare BasicItem as their result but may
    /// return these derived classes, which the data contract serializer would otherwise reject.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof (Classes.MetadataItem))]
    [ServiceKnownType(typeof (Classes.BasicCollectionItem))]
    public interface IMediaBrowserService {
        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/item?id={id}", ResponseFormat = WebMessageFormat.Json)]
        BasicItem GetItem(Guid id);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/startup", ResponseFormat = WebMessageFormat.Json)]
        BasicCollectionItem GetStartUpFolders();

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/collection?id={id}", ResponseFormat = WebMessageFormat.Json)]
        BasicCollectionItem GetCollection(Guid id);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/metadata?id={id}", ResponseFormat = WebMessageFormat.Json)]
        MetadataItem GetMetadata(Guid id);

        /// <summary>
        /// Starting playback is reachable by a plain GET, so a bare URL request with an item id is
        /// enough to trigger it.
        /// </summary>
        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/play?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool PlayItem(Guid id);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/nowplaying?wait={waitForUpdate}", ResponseFormat = WebMessageFormat.Json)]
        NowPlayingItem GetNowPlaying(bool waitForUpdate);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/image?id={id}&imagetype={imageType}&maxheight={maxHeight}&maxwidth={maxWidth}", ResponseFormat = WebMessageFormat.Json)]
        PictureItem GetImage(Guid id, ImageTypes imageType, Int32 maxHeight, Int32 maxWidth);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/command?type={command}")]
        void SendCommand(CommandTypes command);

        /// <summary>
        /// The query key is duration, but it binds to the seconds parameter because the template
        /// names the variable {seconds}.
        /// </summary>
        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/seek?duration={seconds}")]
        void Seek(Int32 seconds);
        
        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/screen?type={screenType}&params={extraInfo}")]
        void GoToScreen(ScreenType screenType, String extraInfo);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebGet(UriTemplate = "/trailers?id={id}", ResponseFormat = WebMessageFormat.Json)]
        TrailerInfo[] GetTrailers(Guid id);

        [OperationContract]
        [JSONPBehavior(callback = "method")]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, UriTemplate = "/playtrailer")]
        void PlayTrailer(TrailerInfo trailer);
    }
}
