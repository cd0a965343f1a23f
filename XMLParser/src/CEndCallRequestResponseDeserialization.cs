using System;
using System.Xml.Serialization;
using XMLParser;

namespace XMLParser
{
	#region PUBLIC RESPONSE
	/// <summary>
	/// Ctructure for serializing and deserializing ENDCALL ACCEPTED in dispatcher,
	/// Dispatcher  rcvs response for endcall request.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CEndCallRequestResponse
	{
		/// <summary>
		/// Constructor for CEndCallRequestResponse class
		/// </summary>
		public CEndCallRequestResponse()
		{}

        /// <summary>
        /// Version of the end call response. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

             #region HEADER FOR ENDCALL

		/// <summary>
		/// Header of the end call response. The default instance remains when the element is
		/// missing.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

		#endregion HEADER FOR ENDCALL

		#region BODY FOR ENDCALL

		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CEndCallRequestResponseBody tEndCallRequestResponseBody = new CEndCallRequestResponseBody();

		#endregion ENDCALL ACCEPTED

	}//End of CEndCallRequestResponse

	/// <summary>
	/// Structure of body for end call
	/// </summary>
	public class CEndCallRequestResponseBody
	{
		/// <summary>
		/// Constructor of CEndCallRequestResponseBody
		/// </summary>
		public CEndCallRequestResponseBody()
		{}

		/// <summary>
		/// status element
		/// </summary>
		[XmlElement(ElementName = "status")]
		public CEndCallRequestResponseStatus tEndCallRequestResponseStatus = new CEndCallRequestResponseStatus();

		/// <summary>
		/// to calc element
		/// </summary>
		[XmlElement(ElementName = "call")]
		public CEndCallReqResponseDetails tEndCallRequestResponseDetails = new CEndCallReqResponseDetails();

	}//End of CEndCallRequestResponseBody

	/// <summary>
	/// Structure of calc
	/// </summary>
	public class CEndCallReqResponseDetails
	{
		/// <summary>
		/// Constructor of CEndCallReqResponseDetails
		/// </summary>
		public CEndCallReqResponseDetails()
		{}

		/// <summary>
		/// Attribute for ID
		/// </summary>
		[XmlAttribute("id")] 
		public string ID { get; set; }

	}//End of CEndCallReqResponseDetails
		#endregion	
}
