using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CUninitializeRequest

    /// <summary>
    /// Class Contains Dispatcher uninitialize request
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CUninitializeRequest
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
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        /// <summary>
        /// Instance of class CUninitializeReqBody.Refers Dispatcher request body elemnet.
        /// </summary>
        [XmlElement("body")]
        public CUninitializeReqBody tUninitializeReqBody = new CUninitializeReqBody();
        #endregion
    }
    #endregion

    #region CUninitializeReqBody class

    /// <summary>
    /// CUninitializeReqBody class
    /// </summary>
    public class CUninitializeReqBody
    {
        #region Members
        #endregion Members
    
    }

    #endregion
}
