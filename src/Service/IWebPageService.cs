/*
 * Serves static web files as raw streams. The two templates differ in their number of path
 * segments, so /a/b is routed to GetWebFileInDir with type "a", while /b goes to GetWebFile.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System;
using System.IO;

namespace MediaBrowserWS.Service {
    [ServiceContract]
    public interface IWebPageService {

        [OperationContract]
        [WebGet(UriTemplate = "/{type}/{filename}")]
        Stream GetWebFileInDir(string type, string filename);

        [OperationContract]
        [WebGet(UriTemplate = "/{filename}")]
        Stream GetWebFile(string filename);
    }
}
