/*
 * Describes the subscription-status reply as XmlSerializer reads it. Under the kn_poc_dispatcher
 * root sit a header and a body, and the body's status and dispatcher elements fill two pre-created
 * objects.
 */
using System.Xml.Serialization;
using XMLParser;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CGetSubscriptionStatusResponseDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetSubscriptionStatusResponseBody cGetSubReqResponseBody = new CGetSubscriptionStatusResponseBody();
    }
    public class CGetSubscriptionStatusResponseBody
    {
        [XmlElement("status")]
        public CGetSubscriptionRespStatus cDispatcherResponseStatus = new CGetSubscriptionRespStatus();
        [XmlElement("dispatcher")]
        public CDispatcherSubscriptionStatus cDispatcherSubscriptionStatus = new CDispatcherSubscriptionStatus();
    }

    /// <summary>
    /// The status string stays null when the dispatcher element has no subscription-status child,
    /// even though this object itself exists.
    /// </summary>
    public class CDispatcherSubscriptionStatus
    {
        [XmlElement("subscription-status")]
        public string subscriptionStatus { get; set; }
    }
}
