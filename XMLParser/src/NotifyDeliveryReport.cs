/*
 * Maps a delivery report: the body has a status block and a <delivery_report> with a session id
 * and one count per call outcome. The root declares no version attribute, so a version attribute
 * in the XML is not kept by this class.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class BroadcastDeliveryReport
    {
        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public BroadcastDeliveryReportBody Body = new BroadcastDeliveryReportBody();
    }

    public class BroadcastDeliveryReportBody
    {
        [XmlElement("status")]
        public CNotifyDispatcherStatus Status = new CNotifyDispatcherStatus();

        [XmlElement("delivery_report")]
        public DeliveryReportContent Report = new DeliveryReportContent();
    }
    public class DeliveryReportContent
    {
        [XmlElement("session_id")]
        public string SessionID { get; set; }

        /// <summary>
        /// Element names are matched exactly as written, including their spelling, so a sender
        /// using any other name leaves that count null.
        /// </summary>
        [XmlElement("no_of_sucessfull_calls")]
        public string Successfull { get; set; }

        [XmlElement("no_of_offine_member_count")]
        public string Offline { get; set; }

        [XmlElement("no_of_rejected_call_count")]
        public string Rejected { get; set; }

        [XmlElement("no_of_unavailable_call_count")]
        public string UnAvailable { get; set; }

        [XmlElement("no_of_missed_call_count")]
        public string MissedCall { get; set; }

        /// <summary>
        /// Total is read separately from the other counts, and nothing here checks that they add up
        /// to it; all values are strings and must be converted before any sum.
        /// </summary>
        [XmlElement("totalcount")]
        public string Total { get; set; }
    }
}
