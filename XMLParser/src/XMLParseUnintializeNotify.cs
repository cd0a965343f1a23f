using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CUnintializeNotify

    /// <summary>
    /// Class Contains Dispatcher Unintialize notification
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]

    public class CUnintializeNotify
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

        public CUnintializeResponseBody tUnintializeNotifyBody = new CUnintializeResponseBody();

        #endregion
    }

    #endregion

    #region CUnintializeNotifyBody

    /// <summary>
    /// Class Contains Body elements.
    /// </summary>
    public class CUnintializeNotifyBody
    {

        #region Members

        /// <summary>
        /// Instance of class CUnintializeNotifyStatus.Refers Status element
        /// </summary>
        [XmlElement("status")]
        public CUnintializeNotifyStatus tUninitNotifyStatus = new CUnintializeNotifyStatus();

        #endregion
    }
    #endregion

}
