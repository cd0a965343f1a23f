/*
 * Maps a participants notification whose body reuses Status and the CallDetails type declared
 * alongside ParticipantsOnCallResponse. As a result, this notification, that response and
 * ParticipantsUpdatedNotify share one call layout.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class ParticipantsOnCallNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public ParticipantsOnCallNtfyBody Body = new ParticipantsOnCallNtfyBody();
    }

    public class ParticipantsOnCallNtfyBody
    {        
        [XmlElement("status")]
        public Status Status = new Status();

        [XmlElement("call")]
        public CallDetails Call = new CallDetails();
    }
}
