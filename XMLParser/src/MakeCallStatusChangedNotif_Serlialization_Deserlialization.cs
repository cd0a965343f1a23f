/*
 * Describes the make call response for XmlSerializer. Its body carries a status element and a call
 * element whose id attribute holds the call id.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CMakeCallRequestResponse Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CMakeCallRequestResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CMakeCallRequestResponseBody tMakeCallRequestResponseBody = new CMakeCallRequestResponseBody();
    }

    public class CMakeCallRequestResponseBody
    {
        [XmlElement("status")]
        public CMakeCallRequestResponseStatus tMakeCallRequestResponseStatus = new CMakeCallRequestResponseStatus();

        [XmlElement("call")]
        public CMakeCallReqResponseDetails tMakeCallRequestResponseDetails = new CMakeCallReqResponseDetails();
    }

    /// <summary>
    /// Only the id attribute is mapped; XmlSerializer skips any child elements of call that it does
    /// not know.
    /// </summary>
    public class CMakeCallReqResponseDetails
    {
         [XmlAttribute("id")]
        public string ID { get; set; }
    }

    #endregion
}
