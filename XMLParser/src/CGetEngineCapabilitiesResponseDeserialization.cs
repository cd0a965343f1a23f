using System;
using System.Xml.Serialization;
using XMLParser;

namespace XMLParser
{
	#region PUBLIC RESPONSE

	/// <summary>
	/// Ctructure for serializing and deserializing GET ENGINE CAPABILITIES RESPONSE in dispatcher, 
	/// Dispatcher rcvs capability set response.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CGetEngineCapabilitesResponseDeserialization
	{
		/// <summary>
		/// Constructor for CGetEngineCapabilitesResponseDeserialization class
		/// </summary>
		public CGetEngineCapabilitesResponseDeserialization()
		{}

        /// <summary>
        /// Version of the engine capabilities response. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

		#region HEADER FOR get Engine capabilitiesResponse

		/// <summary>
		/// header for get Engine capabilitiesResponse response. Field should be initialised since referred later else exception will come.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

		#endregion HEADER FOR GET Engine CAPABILITIES RESPONSE

		#region BODY FOR GET Engine CAPABILITIES RESPONSE
		/// <summary>
		/// Serialized and deserialized element for GET ENGINE CAPABILITIES RESPONSE
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CGetEngineCapabilitesResponseBody cGetSubDetReqResponseBody = new CGetEngineCapabilitesResponseBody();

		#endregion BODY FOR GET Engine CAPABILITIES RESPONSE

	}//End of GET ENGINE CAPABILITIES RESPONSE

	/// <summary>
	/// Structure of body for GET Engine CAPABILITIES RESPONSE
	/// </summary>
	public class CGetEngineCapabilitesResponseBody
	{
		/// <summary>
		/// Constructor for CGetEngineCapabilitesResponseBody
		/// </summary>
		public CGetEngineCapabilitesResponseBody()
		{}

		/// <summary>
		/// Serialized and deserialized element for client capabilities
		/// </summary>
		[XmlElement(ElementName="client-capabilities")]
		public string Capabilities
		{
			// Even the engine response uses the client-capabilities element name. Renaming it
			// would stop the value from being read.
			get;
			// Setter is needed for deserialization to fill the value.
			set;
		}

		/// <summary>
		/// Serialized and deserialized element for STATUS
		/// </summary>
		[XmlElement(ElementName = "status")]
		public CGetEngCapRespStatus cGetDispatcherDetRespStatus = new CGetEngCapRespStatus(); 

	}//End of CGetEngineCapabilitesResponseBody

	#endregion PUBLIC RESPONSE

}
