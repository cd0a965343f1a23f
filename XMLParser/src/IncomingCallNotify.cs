using System.Xml.Serialization;

namespace XMLParser
{
    /// <summary>
    /// Incoming call notification.
    /// </summary>
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class IncomingCallNotify
    {
        [XmlAttribute("version")]
        public string _version { get; set; }
        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization _header = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public IncomingCallBody _incomingCallBody = new IncomingCallBody();
    }

    public class IncomingCallBody
    {
        [XmlElement("call")]
        public IncomingCallDetails _incomingDetails = new IncomingCallDetails();
    }
    /// <summary>
    /// Id, session id and key come as attributes, the rest as child elements.
    /// </summary>
    public class IncomingCallDetails
    {
        [XmlAttribute("id")]
        public string _id { get; set; }
        [XmlAttribute("session-id")]
        public string _sessionID { get; set; }
        [XmlAttribute("key")]
        public string _key { get; set; }
        [XmlElement("displayname")]
        public string DisplayName { get; set; }
        [XmlElement("type")]
        public string _type { get; set; }
        /// <summary>
        /// Kept as a string; it is not parsed into a bool here.
        /// </summary>
        [XmlElement("auto-accept")]
        public string _autoAccept { get; set; }
        /// <summary>
        /// "orig" is the call originator, held in a TerminatorDetails object.
        /// </summary>
        [XmlElement("orig")]
        public TerminatorDetails _talkerDetails = new TerminatorDetails();
        [XmlElement("group")]
        public GroupDetails _groupDetails = new GroupDetails();
    }
    public class TerminatorDetails
    {
        [XmlAttribute("uri")]
        public string _uri { get; set; }
        [XmlElement("name")]
        public string _name { get; set; }
    }
}
