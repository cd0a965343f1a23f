using System;
using System.Xml.Serialization;


namespace XMLParser
{
	#region PUBLIC REQUEST
	/// <summary>
	/// Ctructure for serializing and deserializing END CALL in dispatcher,
	/// Dispatcher  uses this message to notify the Engine that tthe current user has ended a call.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CEndCall
	{
		/// <summary>
		/// Constructor for CEndCall class
		/// </summary>
		public CEndCall()
		{}
	    /// <summary>
	    /// Written as the root version attribute. It is left out of the output when null.
	    /// </summary>
	    [XmlAttribute("version")]
        public string Version { get; set; }
        
                #region HEADER FOR END CALL 

		/// <summary>
		/// Request header. It is created up front so that a new request always writes a header
		/// element.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

		#endregion END CALL 

		#region BODY FOR END CALL 

		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CEndCallBody tEndCallBody = new CEndCallBody();

		#endregion ENDCALL REQUEST

	}//End of CEndCall

	/// <summary>
	/// Structure of body for endcall
	/// </summary>
	public class CEndCallBody
	{
		/// <summary>
		/// Constructor of CEndCallBody
		/// </summary>
		public CEndCallBody()
		{}

		/// <summary>
		/// to calc element
		/// </summary>
		[XmlElement(ElementName = "call")]
		public CEndCallDetails tEndCallDetails = new CEndCallDetails();

	}//End of CEndCallBody

	/// <summary>
	/// Structure of calc
	/// </summary>
	public class CEndCallDetails
	{
		/// <summary>
		/// Constructor of CEndCallDetails
		/// </summary>
		public CEndCallDetails()
		{}

		/// <summary>
		/// Attribute for ID
		/// </summary>
		[XmlAttribute("id")] 
		public string ID { get; set; }

	}//End of CEndCallDetails

	#endregion
}
