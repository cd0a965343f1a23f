/*
 * Describes the ipa request notification for XmlSerializer. It uses the notify header type and a
 * body with a status element and an ipa element that carries an id attribute.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CIPARequestNotify Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CIPARequestNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization tHeader = new HeaderNotifySerializationDeserialization();

        /// <summary>
        /// Created up front, so a notification without a body still yields non-null body, status
        /// and details objects.
        /// </summary>
        [XmlElement("body")]
        public CIPARequestNotifyBody tIPARequestNotifyBody = new CIPARequestNotifyBody();
    }

    public class CIPARequestNotifyBody
    {
        [XmlElement("status")]
        public CIPARequestNotifyStatus tIPARequestNotifyStatus = new CIPARequestNotifyStatus();

        [XmlElement("ipa")]
        public CIPAReqNotifyDetails tIPARequestNotifyDetails = new CIPAReqNotifyDetails();
    }

    public class CIPAReqNotifyDetails
    {
         [XmlAttribute("id")]
        public string ID { get; set; }
    }
    #endregion
}
