/*
 * Describes the subscriber-details reply as XmlSerializer reads it: a kn_poc_dispatcher root with
 * a version attribute, a header, and a body that holds a status element and a dispatcher element.
 * Field initializers create every nested object. A reply that lacks header, body, status or
 * dispatcher therefore still deserializes into non-null objects, and their unset strings stay
 * null.
 */
using System.Xml.Serialization;


namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CGetSubscriberDetailsResponseDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetSubscriberDetailsResponseBody cGetSubDetReqResponseBody = new CGetSubscriberDetailsResponseBody();
    }
    public class CGetSubscriberDetailsResponseBody
    {
        [XmlElement("status")]
        public CGetSubscriberDetRespStatus cGetDispatcherDetRespStatus = new CGetSubscriberDetRespStatus();
        [XmlElement("dispatcher")]
        public CDispatcherSubscriberDetialStatus cGetDispatcherDetStatus = new CDispatcherSubscriberDetialStatus();
    }
    /// <summary>
    /// Each string stays null when its element is absent from the reply.
    /// </summary>
    public class CDispatcherSubscriberDetialStatus
    {
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("mdn")]
        public string MDN { get; set; }
        [XmlElement("country_code")]
        public string ContryCode { get; set; }
        [XmlElement("int_dial_code")]
        public string InternationalDialCode { get; set; }
        [XmlElement("nat_dial_code")]
        public string NatialDialCode { get; set; }
        [XmlElement("type")]
        public string TYPE { get; set; }
    }
}
