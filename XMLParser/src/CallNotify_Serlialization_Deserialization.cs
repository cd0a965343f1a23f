/*
 * Describes a call status notification for XmlSerializer. Its body holds one call element whose
 * id, session-id and key are attributes, and whose status, floor state, floor reason and user type
 * are child text elements. Every value stays a string, so any parsing of them is left to the
 * caller.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CCallNotify Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CCallStatusNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CCallStatusResponseBody tCallStatusResponseBody = new CCallStatusResponseBody();
    }

    public class CCallStatusResponseBody
    {
        [XmlElement("call")]
        public CCallStatusDetails tCallStatusDetails = new CCallStatusDetails();
    }

    public class CCallStatusDetails
    {
        /// <summary>
        /// A null attribute is left out when written and stays null when it is absent on read.
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("session-id")]
        public string SESSIONID { get; set; }

        [XmlAttribute("key")]
        public string KEY { get; set; }

        [XmlElement("status")]
        public string STATUS { get; set; }

        [XmlElement("floor-status")]
        public string FloorStatus { get; set; }

        [XmlElement("floor-reason")]
        public string FloorReason { get; set; }

        [XmlElement("user-type")]
        public string UserType { get; set; }
    }
    #endregion
}
