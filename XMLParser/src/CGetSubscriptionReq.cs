/*
 * Maps the subscription request onto a kn_poc_dispatcher root with a version attribute, a header
 * and a body. The body field is typed CDispatcherActivationBody, and CGetSubscriptionReqBody has
 * no members.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CGetSubscriptionReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CDispatcherActivationBody cDispatcherBody = new CDispatcherActivationBody();

    }
    public class CGetSubscriptionReqBody
    {
    }
}
