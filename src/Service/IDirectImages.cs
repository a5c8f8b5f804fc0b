/*
 * WCF REST contract that returns an item's image as a stream, chosen by id, image type, and
 * maximum height and width taken from query string parameters.
 */
using System;
using System.IO;
using MediaBrowserWS.Service.Enums;
using System.ServiceModel;
using System.ServiceModel.Web;


namespace MediaBrowserWS.Service
{
    [ServiceContract]
    public interface IDirectImages
    {
        [OperationContract]
        [WebGet(UriTemplate = "?id={id}&imagetype={imageType}&maxheight={maxHeight}&maxwidth={maxWidth}")]
        Stream GetDirectImage(Guid id, ImageTypes imageType, int maxHeight, int maxWidth);

    }
}
