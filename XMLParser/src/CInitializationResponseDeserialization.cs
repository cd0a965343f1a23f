/*
 * Describes the initialization reply: a kn_poc_dispatcher root with a version attribute, a
 * msg-type and txn-id header, and a body whose single status element fills a pre-created
 * CInitializationRespStatus.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CInitializationResponseDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CInitializationResponseBody cloginResponseBody = new CInitializationResponseBody();
    }

    public class CInitializationResponseBody
    {
        [XmlElement("status")]
        public CInitializationRespStatus cDispatcherStatus = new CInitializationRespStatus();
    }
}
