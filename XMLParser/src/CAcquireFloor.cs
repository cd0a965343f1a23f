using System;
using System.Xml.Serialization;
using XMLParser;

namespace XMLParser
{
	#region PUBLIC REQUEST
	/// <summary>
	/// Ctructure for serializing and deserializing CAQUIRE FLOOR in dispatcher, 
	/// Dispatcher used this message to Check and dequeue the dispatcher from engine and to aquire floor.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CAcquireFloor
	{
		/// <summary>
		/// Constructor for CAcquireFloor class
		/// </summary>
		public CAcquireFloor()
		{}

        /// <summary>
        /// Every message class shares the root name kn_poc_dispatcher, so the target type passed to
        /// the decoder, not the root element, decides which class is built. The version attribute
        /// stays null when the incoming root has none.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }
		#region HEADER FOR ACQUIRE_FLOOR

		/// <summary>
		/// Initialised here so a request built in code always writes a header element. The
		/// serializer replaces this instance when the XML has a header and leaves it as created
		/// when the element is absent.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

		#endregion HEADER FOR ACQUIRE_FLOOR

		#region BODY FOR ACQUIRE_FLOOR

		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CAcquireFloorBody tAcquireFloorBody = new CAcquireFloorBody();

		#endregion ACQUIRE_FLOOR REQUEST

	}//End of CAcquireFloor

	/// <summary>
	/// Structure of body for acquire floor
	/// </summary>
	public class CAcquireFloorBody
	{
		/// <summary>
		/// Constructor of CAcquireFloorBody
		/// </summary>
		public CAcquireFloorBody()
		{}

		/// <summary>
		/// to clalc element
		/// </summary>
		[XmlElement(ElementName = "call")]
		public CAcquireFloorDetails tAcquireFloorDetails = new CAcquireFloorDetails();

	}//End of CAcquireFloorBody

	/// <summary>
	/// Structure of calc
	/// </summary>
	public class CAcquireFloorDetails
	{
		/// <summary>
		/// Constructor of CAcquireFloorDetails
		/// </summary>
		public CAcquireFloorDetails()
		{}

		/// <summary>
		/// Attribute for ID
		/// </summary>
		[XmlAttribute("id")] 
		public string ID { get; set; }

	}//End of CAcquireFloorDetails

	#endregion


	#region PUBLIC RESPONSE
	/// <summary>
	/// Ctructure for serializing and deserializing CAQUIRE FLOOR RESPONSE in dispatcher,
	/// Dispatcher rcvs a response for acquirefloor request from Dispatcher indicating whether the request was 
	/// Sucessfully processed or not.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CAcquireFloorResponse
	{
		/// <summary>
		/// Constructor for CAcquireFloorResponse class
		/// </summary>
		public CAcquireFloorResponse()
		{}
	        /// <summary>
	        /// Same root name as the request, so a response is read as this type only when the
	        /// caller asks for it. Version stays null when the attribute is absent.
	        /// </summary>
	        [XmlAttribute("version")]
        public string Version { get; set; }
                    #region HEADER FOR ACQUIRE_FLOOR RESPONSE

		/// <summary>
		/// Header element for the response. When the XML has no header, this default instance stays
		/// in place, so reading it never meets a null.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

		#endregion ACQUIRE_FLOOR RESPONSE

		#region BODY FOR ACQUIRE_FLOOR RESPONSE

		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CAcquireFloorResponseBody tAcquireFloorResponseBody = new CAcquireFloorResponseBody();

		#endregion ACQUIRE_FLOOR RESPONSE

	}//End of CAcquireFloorResponse

	/// <summary>
	/// Structure of body for acquire floor response
	/// </summary>
	public class CAcquireFloorResponseBody
	{
		/// <summary>
		/// Constructor of CAcquireFloorResponseBody
		/// </summary>
		public CAcquireFloorResponseBody()
		{}

		/// <summary>
		/// status element
		/// </summary>
		[XmlElement(ElementName = "status")]
		public CAcquireFloorResponseStatus tAcquireFloorResponseStatus = new CAcquireFloorResponseStatus();

		/// <summary>
		/// to calc element
		/// </summary>
		[XmlElement(ElementName = "call")]
		public CAcquireFloorResponseDetails tAcquireFloorResponseDetails = new CAcquireFloorResponseDetails();

	}//End of CAcquireFloorResponseBody

	/// <summary>
	/// Structure of calc
	/// </summary>
	public class CAcquireFloorResponseDetails
	{
		/// <summary>
		/// Constructor of CAcquireFloorResponseDetails
		/// </summary>
		public CAcquireFloorResponseDetails()
		{}

		/// <summary>
		/// Attribute for ID
		/// </summary>
		[XmlAttribute("id")] 
		public string ID { get; set; }

	}//End of CAcquireFloorResponseDetails
		#endregion	
}
