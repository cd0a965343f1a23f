/*
 * Describes the release floor request and its response for XmlSerializer. The request body carries
 * a call element whose id attribute selects the call, and the response body pairs a status element
 * with a call element. Both roots are named kn_poc_dispatcher, so the caller must choose the type
 * when reading.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CCallRelaeseFloor Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CReleaseFloor
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CReleaseFloorBody tReleaseFloorBody = new CReleaseFloorBody();
    }

    public class CReleaseFloorBody
    {
        [XmlElement("call")]
        public CReleaseFloorDetails tReleaseFloorDetails = new CReleaseFloorDetails();
    }

    public class CReleaseFloorDetails
    {
        /// <summary>
        /// Null by default, so a request built without setting ID writes a bare call element.
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get; set; }
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CReleaseFloorRequestResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CReleaseFloorRequestResponseBody tReleaseFloorRequestResponseBody = new CReleaseFloorRequestResponseBody();
    }

    public class CReleaseFloorRequestResponseBody
    {
        [XmlElement("status")]
        public CReleaseFloorRequestResponseStatus tReleaseFloorRequestResponseStatus = new CReleaseFloorRequestResponseStatus();

        [XmlElement("call")]
        public CReleaseFloorReqResponseDetails tReleaseFloorRequestResponseDetails = new CReleaseFloorReqResponseDetails();
    }
    #endregion
}
