using System;
using System.Xml.Serialization;


namespace XMLParser
{
	#region PUBLIC NOTIFY 

	/// <summary>
	/// Ctructure for serializing and deserializing CALLCHANGE in dispatcher, 
	/// Dispatcher send call change notify to dispatcher with individual id.Dispatcher send notify to 
	/// clients with the help of engine.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CCallChangeNotify
	{
		/// <summary>
		/// Constructor for CCallChangeNotify class
		/// </summary>
		public CCallChangeNotify()
		{}

        /// <summary>
        /// Version of the call change notification. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }
        
        #region HEADER FOR CALLCHANGE 

		/// <summary>
		/// Notifications use the notify header type, not the request and response header. Swapping
		/// the two would change which header children are read.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderNotifySerializationDeserialization tHeader = new HeaderNotifySerializationDeserialization();

		#endregion CALLCHANGE 

		#region BODY FOR CALLCHANGE 

		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CCallChangeBody tCallChangeInfoBody = new CCallChangeBody();

		#endregion CALLCHANGE 

	}//End of CCallChangeNotify

	/// <summary>
	/// Structure of body for call change
	/// </summary>
	public class CCallChangeBody
	{
		/// <summary>
		/// Constructor of CCallChangeBody
		/// </summary>
		public CCallChangeBody()
		{}

		/// <summary>
		/// to calc element
		/// </summary>
		[XmlElement(ElementName = "call")]
		public CCallChangeDetails tCallChangeDetails = new CCallChangeDetails();

	}//End of CCallChangeBody

	/// <summary>
	/// Structure of talker details
	/// </summary>
	public class CTalkerDetails
	{
		/// <summary>
		/// Constructor of CTalkerDetails
		/// </summary>
		public CTalkerDetails()
		{}

		/// <summary>
		/// Attribute for URI
		/// </summary>
		[XmlAttribute("uri")] 
		public string URI { get; set; }

		/// <summary>
		/// element for talker name
		/// </summary>
		[XmlElement(ElementName = "name")]
		public string NAME { get; set; }

	}//End of CTalkerDetails

	#endregion
}
