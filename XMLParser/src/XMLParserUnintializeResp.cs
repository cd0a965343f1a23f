using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region class CUnintializeResponse

    /// <summary>
    /// CUnintializeResponse class which facilitate for parsing the  Uninitialize Response xml received from the L5notification service
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CUnintializeResponse
    {

        #region Properties

        /// <summary>
        /// Refers version attribute in dispatcher web notification .
        /// </summary>
        [XmlAttribute(AttributeName = "version")]
        public string Version { get; set; }

        #endregion

        #region Members
        /// <summary>
        /// Instance of class HeaderSerializationDeserialization.Refers header element in notification.
        /// </summary>
        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// Instance of class CUnintializeResponseBody.Refers body element in notification.
        /// </summary>
        [XmlElement("body")]
        public CUnintializeResponseBody tUnintializeResponseBody = new CUnintializeResponseBody();

        #endregion
    }
    #endregion

    #region CUnintializeResponseBody class

    /// <summary>
    /// Class Contains unintialize responce body
    /// </summary>
    public class CUnintializeResponseBody
    {
        
        #region Members

        /// <summary>
        /// Instance of class CUnintializeRespStatus.Refers status element in unintialize responce.
        /// </summary>
        [XmlElement("status")]
        public CUnintializeRespStatus tUnintializeResponseStatus = new CUnintializeRespStatus();

        #endregion
    }

    #endregion
}
