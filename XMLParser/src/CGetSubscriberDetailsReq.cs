/*
 * Maps a subscriber-details request onto a kn_poc_dispatcher root that carries a version
 * attribute, a header and a body. The body class has no members.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CGetSubscriberDetailsReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetSubscriberDetailsRespBody cSubscriberDetailsRespBody = new CGetSubscriberDetailsRespBody();
    }
    public class CGetSubscriberDetailsRespBody
    {

    }
}
