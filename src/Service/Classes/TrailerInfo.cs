/*
 * Plain data contract for one trailer; the lower-case property names become the serialized member
 * names, since DataMember sets no Name.
 */
using System;
using System.Runtime.Serialization;

namespace MediaBrowserWS.Service.Classes
{
    [DataContract]
    public class TrailerInfo
    {
        [DataMember]
        public String format { get; set; }
        [DataMember]
        public String resolution { get; set; }
        [DataMember]
        public String url { get; set; }
        [DataMember]
        public String source { get; set; }
    }
}
