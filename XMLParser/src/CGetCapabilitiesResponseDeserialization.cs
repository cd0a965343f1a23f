using System;
using System.Xml.Serialization;
using XMLParser;

namespace XMLParser
{
    #region PUBLIC RESPONSE

    /// <summary>
    /// Ctructure for serializing and deserializing GET CAPABILITIES RESPONSE in dispatcher, 
    /// Dispatcher rcvs capability set response.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetCapabilitesResponseDeserialization
    {
        /// <summary>
        /// Constructor for CGetCapabilitesResponseDeserialization class
        /// </summary>
        public CGetCapabilitesResponseDeserialization()
        { }

        /// <summary>
        /// Version of the capabilities response. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        #region HEADER FOR get capabilitiesResponse

        /// <summary>
        /// header for get capabilitiesResponse response. Field should be initialised since referred later else exception will come.
        /// </summary>
        [XmlElement(ElementName = "header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        #endregion HEADER FOR GET CAPABILITIESRESPONSE

        #region BODY FOR GET CAPABILITIESRESPONSE

        /// <summary>
        /// Serialized and deserialized element for GET CAPABILITIES RESPONSE
        /// </summary>
        [XmlElement(ElementName = "body")]
        public CGetCapabilitesResponseBody cGetSubDetReqResponseBody = new CGetCapabilitesResponseBody();

        #endregion BODY FOR GET CAPABILITIESRESPONSE

    }//End of GET CAPABILITIESRESPONSE

    /// <summary>
    /// Structure of body for GET CAPABILITIESRESPONSE
    /// </summary>
    public class CGetCapabilitesResponseBody
    {
        /// <summary>
        /// Constructor for CGetCapabilitesResponseBody
        /// </summary>
        public CGetCapabilitesResponseBody()
        { }

		/// <summary>
		/// Serialized and deserialized element for client capabilities
		/// </summary>
		[XmlElement(ElementName="client-capabilities")]
		public string Capabilities
		{
			// Client capabilities arrive as one string and are not parsed here.
			get;
			// Setter is needed for deserialization to fill the value.
			set;
		}

        /// <summary>
        /// status of response
        /// </summary>
        [XmlElement(ElementName = "status")]
        public CGetCapRespStatus cGetCapRespStatus = new CGetCapRespStatus(); 

    }//End of CGetCapabilitesResponseBody

    #endregion PUBLIC RESPONSE

}
