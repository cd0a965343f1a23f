/*
 * Maps the LCMS notification. The header, body, status and event-detail types are nested inside
 * LCMSNtfy, so outside code names them as LCMSNtfy.CBody.CStatus and so on. The body carries a
 * status block (event, result, code and description) and an event block (event type, show flag,
 * message, more-info and upgrade fields). All nested objects start as empty instances.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class LCMSNtfy
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public CHeader Header = new CHeader();

        [XmlElement("body")]
        public CBody Body = new CBody();

        public class CHeader
        {
            [XmlElement("msg-type")]
            public string MsgType { get; set; }
        }
        public class CBody
        {
            [XmlElement("status")]
            public CStatus Status = new CStatus();

            [XmlElement("lcmsevent")]
            public CEventDetails EventDetails = new CEventDetails();

            public class CStatus
            {
                [XmlElement("event")]
                public string Event { get; set; }

                [XmlElement("result")]
                public string Result { get; set; }

                /// <summary>
                /// The code stays a string, so a value with leading zeros or letters is kept
                /// unchanged.
                /// </summary>
                [XmlElement("code")]
                public string Code { get; set; }

                [XmlElement("description")]
                public string Description { get; set; }
            }

            public class CEventDetails
            {
                /// <summary>
                /// This element sits inside the &lt;lcmsevent&gt; element mapped by EventDetails,
                /// so its XML path is body/lcmsevent/lcmsevent.
                /// </summary>
                [XmlElement("lcmsevent")]
                public string EventType { get; set; }

                [XmlElement("show_message")]
                public string ShowMsg { get; set; }

                [XmlElement("message")]
                public string Message { get; set; }

                [XmlElement("more_info")]
                public string MoreInfoUrl { get; set; }

                [XmlElement("upgrade_url")]
                public string UpdatePath { get; set; }
            }
        }

    }
}
