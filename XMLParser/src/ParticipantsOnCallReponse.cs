/*
 * Reads the reply listing participants on a call, and declares CallDetails, the call block that
 * both participant notifications also use. CallDetails carries session, request and group ids, a
 * partial-info flag, a participant count, the participant list and a join/left value.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class ParticipantsOnCallResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public ParticipantsOnCallRespBody Body = new ParticipantsOnCallRespBody();
    }

    public class ParticipantsOnCallRespBody
    {
        [XmlElement("status")]
        public Status Status = new Status();

        [XmlElement("call")]
        public CallDetails Call = new CallDetails();
      
    }

    public class CallDetails
    {
        [XmlElement("session-id")]
        public string SessionId { get; set; }

        [XmlElement("requestid")]
        public string RequestId { get; set; }

        [XmlElement("groupid")]
        public string GroupID { get; set; }

        [XmlElement("ispartialinfo")]
        public string IsPartialInfo { get; set; }

        /// <summary>
        /// Read independently of ParticipantList, and nothing here keeps the count equal to the
        /// list length; a missing element gives 0.
        /// </summary>
        [XmlElement("participantcount")]
        public int ParticipantCount { get; set; }

        /// <summary>
        /// Each &lt;participant&gt; text becomes one string, e.g.
        /// &lt;participant_list&gt;&lt;participant&gt;a&lt;/participant&gt;&lt;participant&gt;b&lt;/participant&gt;&lt;/participant_list&gt;
        /// gives a two-element array; the array is null when &lt;participant_list&gt; is absent.
        /// </summary>
        [XmlArray("participant_list")]
        [XmlArrayItem("participant", typeof(string))]
        public string[] ParticipantList { get; set; }

        /// <summary>
        /// An integer read from &lt;join_left&gt;; text that is not an integer makes
        /// deserialization throw.
        /// </summary>
        [XmlElement("join_left")]
        public int Joined { get; set; }
    }
}
