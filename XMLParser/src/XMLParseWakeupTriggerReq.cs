using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region WakeupTriggerReq

    /// <summary>
    /// Class Contains Dispatcher wakeup-trigger request
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CWakeupTriggerReq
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
        /// Instance of class HeaderSerializationDeserialization.Refers Dispatcher request header elemnet.
        /// </summary>
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// Instance of class CWakeupTriggerReqBody.Refers Dispatcher request body elemnet.
        /// </summary>
        [XmlElement("body")]
        public CWakeupTriggerReqBody cWakeupTriggerReqBody = new CWakeupTriggerReqBody();

        #endregion
    }
    #endregion

    #region CWakeupTriggerReqBody class

    /// <summary>
    /// CWakeupTriggerReqBody class
    /// </summary>
    public class CWakeupTriggerReqBody
    {

        #region Members

        /// <summary>
        /// Instance of class CWakeupTriggerReqUserAction.Refers User-Action element
        /// </summary>
        [XmlElement("user-action")]
        public CWakeupTriggerReqUserAction cWakeupTriggerReqUserAction = new CWakeupTriggerReqUserAction();

        #endregion
    }
    #endregion

    #region CWakeupTriggerReqUserAction class

    /// <summary>
    /// Class Contains user-action elements
    /// </summary>
    public class CWakeupTriggerReqUserAction
    {

        #region Properties

        /// <summary>
        /// Refers ui-component element in user-action
        /// </summary>
        [XmlElement("ui-component")]
        public string UiComponent
        {
            // The value stays null when the user-action element has no ui-component child. An
            // empty <ui-component/> element reads back as an empty string, not null.
            get;
            // The setter must stay public, because XmlSerializer only fills and writes public
            // read-write members.
            set;
        }

        /// <summary>
        /// Refers ui-event element in user-action
        /// </summary>
        [XmlElement("ui-event")]
        public string UiEvent
        {
            // The value stays null when the user-action element has no ui-event child. A null
            // value makes XmlSerializer leave the ui-event element out of the written request.
            get;
            // The setter must stay public for the same reason, or ui-event would be neither read
            // nor written.
            set;
        }

        #endregion

    }
    #endregion
}
