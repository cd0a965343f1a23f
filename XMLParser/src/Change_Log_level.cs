/*
 * Describes a log level change request for XmlSerializer: the shared header plus a body that
 * carries one log-level element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region Dispatcher CLogLevelChangeReq Message  format 
    [XmlRoot("kn_poc_dispatcher")]
    public class CLogLevelChangeReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CLogLevelChangeReqBody tDispatcherBody = new CLogLevelChangeReqBody();
    }

    public class CLogLevelChangeReqBody
    {
        /// <summary>
        /// Kept as a string, so any value is written exactly as given; a null Level leaves the
        /// element out.
        /// </summary>
        [XmlElement("log-level")]
        public string Level { get; set; }
    }
    #endregion
} 
