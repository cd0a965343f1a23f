/*
 * Request envelope that identifies a call in its body by <session-id> and <group-id>. SessionInfo
 * separately maps an id attribute.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class ParticipantsOnCallRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public ParticipantsOnCallRequestBody Body = new ParticipantsOnCallRequestBody();
    }

    public class ParticipantsOnCallRequestBody
    {
        [XmlElement("session-id")]
        public string SessionId { get; set; }

        /// <summary>
        /// Written as &lt;group-id&gt; with a hyphen, whereas CallDetails reads &lt;groupid&gt;;
        /// the two element names do not match each other.
        /// </summary>
        [XmlElement("group-id")]
        public string GroupId { get; set; }
    }
   
    /// <summary>
    /// Holds an id read from an attribute, not from element text.
    /// </summary>
    public class SessionInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
    }
}
