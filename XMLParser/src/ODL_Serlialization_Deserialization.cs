/*
 * Describes three messages for XmlSerializer: an ODL notification that is read, an ODL request
 * that is written, and an ODL response that is read. The notification has its own header type
 * holding only msg-type, while the request and the response use the shared header type. The
 * request and notification bodies carry an integer interval, and the request adds a duration, a
 * member count and a terminators list of term entries. The response body pairs a status element
 * with a request element that carries an id attribute.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region ODL Notify Message deserialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class ODLNotifyDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public ODLNotifyHeader notifyHeader = new ODLNotifyHeader();

        [XmlElement("body")]
        public ODLNotifyBody notifyBody = new ODLNotifyBody();
    }

    public class ODLNotifyHeader
    {
        [XmlElement("msg-type")]
        public string MsgType { get; set; }
    }

    public class ODLNotifyBody
    {
        /// <summary>
        /// An int, so a missing interval element reads as 0, and non-numeric text makes Deserialize
        /// throw.
        /// </summary>
        [XmlElement("interval")]
        public int Interval { get; set; }

        [XmlElement("status")]
        public ODLNotifyStatus notifyStatus = new ODLNotifyStatus();

        [XmlElement("request")]
        public ODLNotifyRequest notifyRequest = new ODLNotifyRequest();
    }
    public class ODLNotifyRequest
    {
        [XmlAttribute("id")]
        public string RequestID { get; set; }        
    }
    #endregion

    #region ODL Request Message seialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class ODLRequestSerialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization headerMessage = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public ODLRequestBodySerialization odlReqBody = new ODLRequestBodySerialization();
    }

    public class ODLRequestBodySerialization
    {
        /// <summary>
        /// Value types are always written, so interval, duration and term-uri-count appear even
        /// when they are left at 0.
        /// </summary>
        [XmlElement("interval")]
        public int Interval { get; set; }

        [XmlElement("duration")]
        public int Duration { get; set; }

        /// <summary>
        /// Not computed from tTERM; with four terms the caller sets 4 itself.
        /// </summary>
        [XmlElement("term-uri-count")]
        public int MemberCount { get; set; }

        [XmlArray("terminators")]
        [XmlArrayItem("term", typeof(CTerm))]
        public CTerm [] tTERM { get; set; }
    }
    /// <summary>
    /// Maps only a uri attribute, with no name element, unlike CTerm.
    /// </summary>
    public class Members
    {
        [XmlAttribute("uri")]
        public string MemberURI { get; set; }
    }
    #endregion
    #region ODL Response Message deserialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class ODLResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization HeaderMessage = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public ODLResponseBody ODLRespBody = new ODLResponseBody();
    }
    public class ODLResponseBody
    {
        [XmlElement("status")]
        public ODLRespBodyStatusDeserialization ODLRespBodyStatus = new ODLRespBodyStatusDeserialization();

        [XmlElement("request")]
        public ODLResponseRequest ODLRespReq = new ODLResponseRequest();
    }
    public class ODLResponseRequest
    {
        [XmlAttribute("id")]
        public string RequestID { get; set; }

    }
    #endregion
}
