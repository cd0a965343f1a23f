/*
 * Maps the logout exchange onto XmlSerializer classes: a request that is written out, and a
 * response and a notification that are read back. Each is rooted at kn_poc_dispatcher, with a
 * version attribute, a header element and a body element. The three root types share one root
 * name, so the caller must pick the class before deserializing. Header and body members start as
 * fresh instances, so a missing element leaves empty objects rather than null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region C logout Message serialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class CLogOutRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CLogOutBody tLogOutBody = new CLogOutBody();
    }

    /// <summary>
    /// Has no members, so the request always serializes an empty body element.
    /// </summary>
    public class CLogOutBody
    {
    }
    #endregion
    #region C Logout Message deserialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class CLogOutResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CLogOutResponseBody tloginResponseBody = new CLogOutResponseBody();
    }

    public class CLogOutResponseBody
    {
        [XmlElement("status")]
        public CLogOutRespStatus tLogOutRespStatus = new CLogOutRespStatus();
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CLogOutNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CLogOutNotifyBody tloginNotifyBody = new CLogOutNotifyBody();
    }

    public class CLogOutNotifyBody
    {
        [XmlElement("status")]
        public CLogOutRespNotifyStatus tLogOutRespNotifyStatus = new CLogOutRespNotifyStatus();
    }
    #endregion
}
