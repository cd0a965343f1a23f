/*
 * Request envelope with an empty body held in the field named cSubscriberDetailsRespBody, which
 * serializes as <body />; only Version and the shared header carry values.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CMaxAdhocGrpSizeReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader =new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CMaxAdhocGrpSizeReqBody cSubscriberDetailsRespBody = new CMaxAdhocGrpSizeReqBody();
    }

    public class CMaxAdhocGrpSizeReqBody
    {
    }
}
