using System;
using System.Xml.Serialization;

namespace XMLParser
{
	#region PUBLIC REQUEST
	/// <summary>
	/// Ctructure for serializing and deserializing GET ENGINE CAPABILITY in dispatcher, 
	/// Dispatcher send get capability request to dispatcher.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CGetEngineCapabilitiesReq
	{
		/// <summary>
		/// Constructor for CGetEngineCapabilitiesReq class
		/// </summary>
		public CGetEngineCapabilitiesReq()
		{}
        /// <summary>
        /// Root version attribute. It is left out of the output when null.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }
                #region HEADER FOR GET ENGINE CAPABILITIES

		/// <summary>
		/// Header is initialised so that the request body always serializes under a header.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

		#endregion HEADER FOR GET Engine CAPABILITIES

		#region BODY FOR GET Engine CAPABILITIES

		/// <summary>
		/// Serialized and deserialized element for GET ENGINE CAPABILITIES
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CGetEngineCapabilitiesReqBody cSubscriberDetailsRespBody = new CGetEngineCapabilitiesReqBody();

		#endregion BODY FOR GET Engine CAPABILITIES

	}//End of CGetEngineCapabilitiesReq

	/// <summary>
	/// Get engine capabilities request body stucture
	/// </summary>
	public class CGetEngineCapabilitiesReqBody
	{
		/// <summary>
		/// Constructor for CGetEngineCapabilitiesReqBody
		/// </summary>
		public CGetEngineCapabilitiesReqBody()
		{}

	}//End of CGetEngineCapabilitiesReqBody

	#endregion PUBLIC REQUEST

}
