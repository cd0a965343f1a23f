using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CWakeupTriggerResponseDeserialization class

    /// <summary>
    /// Class Contains Dispatcher wakeup-trigger response
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CWakeupTriggerResponseDeserialization
    {
        #region Properties
        
        /// <summary>
        /// Refers version attribute in dispatcher wakeup-trigger response.
        /// </summary>
        [XmlAttribute(AttributeName="version")]
        public string Version { get; set; }
       
        #endregion

        #region Members

        /// <summary>
        /// Instance of class HeaderSerializationDeserialization.Refers dispatcher wakeup-trigger response header element.
        /// </summary>
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// Instance of class CWakeupTriggerResponseBody.Refers wakeup-trigger response body element.
        /// </summary>
        [XmlElement("body")]
        public CWakeupTriggerResponseBody cWakeupTriggerResponseBody = new CWakeupTriggerResponseBody();

        #endregion
    }
    #endregion

    #region CWakeupTriggerResponseBody class

    /// <summary>
    /// Class contains wakeup-trigger response body
    /// </summary>
    public class CWakeupTriggerResponseBody
    {
        #region Members

        /// <summary>
        /// Instance of class CWakeupTriggerRespStatus.Refers wakeup-trigger response status.
        /// </summary>
        [XmlElement("status")]
        public CWakeupTriggerRespStatus cWakeupTriggerRespStatus = new CWakeupTriggerRespStatus();

        #endregion Members
    }
    #endregion

}
