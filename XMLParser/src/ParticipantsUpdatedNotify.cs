/*
 * Maps a participants-updated notification whose body has the same status and CallDetails layout
 * as ParticipantsOnCallNotify; both nested objects start as empty instances.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class ParticipantsUpdatedNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public ParticipantsUpdatedNotifyBody Body = new ParticipantsUpdatedNotifyBody();
    }
    public class ParticipantsUpdatedNotifyBody
    {
        [XmlElement("status")]
        public Status Status = new Status();

        [XmlElement("call")]
        public CallDetails Call = new CallDetails();
    }
}
