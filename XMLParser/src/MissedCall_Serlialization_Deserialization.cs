/*
 * Describes a missed call notification read through XmlSerializer. The call element carries a
 * session-id attribute, an optional originator and group, type, alert and reason text, two
 * timestamps, a participant count and a participants-info list.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CMissedCallNotify Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CMissedCallNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CMissedCallBody tMissedCallBody = new CMissedCallBody();
    }

    public class CMissedCallBody
    {
        [XmlElement("call")]
        public CMissedCallContents tMissedCallContents = new CMissedCallContents();
    }

    public class CMissedCallContents
    {
        /// <summary>
        /// Stays null when the orig element is absent, so readers must check it before use; the
        /// same holds for tGroupContents.
        /// </summary>
        [XmlElement("orig")]
        public CTerm tOrigContents;

        [XmlElement("group")]
        public CGroupTerm tGroupContents;

        [XmlAttribute("session-id")]
        public string SessionId { get; set; }

        [XmlElement("type")]
        public string CallType { get; set; }

        [XmlElement("alert-type")]
        public string AlertType { get; set; }

        [XmlElement("reason")]
        public string Reason { get; set; }

        [XmlElement("event-timestamp")]
        public string EventTimeStamp { get; set; } // Read event time stamp

        [XmlElement("start-timestamp")]
        public string ReasonTimeStamp { get; set; } // Read Start time stamp

        /// <summary>
        /// Read as text and never checked against the number of member items in tTERM.
        /// </summary>
        [XmlElement("participants-count")]
        public string MemberCount { get; set; } // No of participants

        /// <summary>
        /// Items are named member here, but they reuse CTerm, so each one yields a uri attribute
        /// and a name.
        /// </summary>
        [XmlArray("participants-info")]
        [XmlArrayItem("member", typeof(CTerm))]
        public CTerm[] tTERM { get; set; }
    }
    #endregion
}
