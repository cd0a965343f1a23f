using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region Class CTrackAppEventResponse

    /// <summary>
    /// Class Contains Dispatcher notification response
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CTrackAppEventResponse 
    {

        #region Properties

        /// <summary>
        /// Refers version attribute in dispatcher response.
        /// </summary>
        [XmlAttribute(AttributeName = "version")]
        public string Version { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Instance of class HeaderSerializationDeserialization.Refers Dispatcher response Header element.
        /// </summary>
        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// Instance of class CTrackAppEventResponseBody.Refers Dispatcher response Body elemnet.
        /// </summary>
        [XmlElement("body")]
        public CTrackAppEventResponseBody tTrackAppEventResponseBody = new CTrackAppEventResponseBody();

        #endregion

    }

    #endregion

    #region CTrackAppEventResponseBody class

    /// <summary>
    /// CTrackAppEventResponseBody class
    /// </summary>
    public class CTrackAppEventResponseBody
    {

        #region Members

        /// <summary>
        /// Instance of class CTrackAppEventRespStatus.Refers status element in Dispatcher response body.
        /// </summary>
        [XmlElement("status")]
        public CTrackAppEventRespStatus tTrackAppEventRespStatus = new CTrackAppEventRespStatus();

        #endregion
    }

    #endregion
}
