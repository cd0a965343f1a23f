using System;
using System.Xml.Serialization;

namespace XMLParser
{
	#region PUBLIC NOTIFY

	/// <summary>
	/// Ctructure for serializing and deserializing DATASESSION in dispatcher, Dispatcher send you data session type for displaying details.
	/// Dispatcher informs message that it is comming from which data session and with id.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CDataSessionNotify
	{
		/// <summary>
		/// Constructor for CDataSessionNotify class
		/// </summary>
		public CDataSessionNotify()
		{}

        /// <summary>
        /// Version of the data session notification. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }
                
        #region HEADER FOR DATASESSION 

		/// <summary>
		/// Notify header. The default instance stays when the element is missing, so callers can
		/// read it without a null check.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderNotifySerializationDeserialization tHeader = new HeaderNotifySerializationDeserialization();

		#endregion DATASESSION 

		#region BODY FOR DATASESSION 

		/// <summary>
		/// details to body.
		/// </summary>
		[XmlElement(ElementName = "body")]
		public CDataSession tDispatcherBody = new CDataSession();

		#endregion DATASESSION 

	}//End of CDataSessionNotify

	/// <summary>
	/// Structure of body for data session
	/// </summary>
	public class CDataSession
	{
		/// <summary>
		/// Constructor of CDataSession
		/// </summary>
		public CDataSession()
		{}

        /// <summary>
        /// Session text is kept as a raw string. It is null when the data-session element is
        /// absent.
        /// </summary>
        [XmlElement(ElementName = "data-session")] 
        public string DataSession { get; set; }
 
	}//End of CDataSession

	#endregion
}
