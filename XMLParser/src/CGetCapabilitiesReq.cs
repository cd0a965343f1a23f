using System;
using System.Xml.Serialization;

namespace XMLParser
{
    #region PUBLIC REQUEST

    /// <summary>
    /// Ctructure for serializing and deserializing GET CAPABILITY in dispatcher, 
    /// Dispatcher send get capability request to dispatcher.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetCapabilitiesReq
    {
        /// <summary>
        /// Constructor for CGetCapabilitiesReq class
        /// </summary>
        public CGetCapabilitiesReq()
        { }

        /// <summary>
        /// Root version attribute for the request. It is left out of the output when null.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        #region HEADER FOR GET CAPABILITIES

        /// <summary>
        /// Header is created with the request so serialization always emits it.
        /// </summary>
        [XmlElement(ElementName = "header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        #endregion HEADER FOR GET CAPABILITIES

        #region BODY FOR GET CAPABILITIES

        /// <summary>
        /// Serialized and deserialized element for GET CAPABILITIES
        /// </summary>
        [XmlElement(ElementName = "body")]
        public CGetCapabilitiesReqBody cGetCapabilitiesReqBody = new CGetCapabilitiesReqBody();

		  #endregion BODY FOR GET CAPABILITIES

    }//End of CGetCapabilitiesReq

    /// <summary>
    /// Get capabilities request body stucture
    /// </summary>
    public class CGetCapabilitiesReqBody
    {
        /// <summary>
        /// Constructor for CGetCapabilitiesReqBody
        /// </summary>
        public CGetCapabilitiesReqBody()
        { }

    }//End of CGetCapabilitiesReqBody

    #endregion PUBLIC REQUEST

}
