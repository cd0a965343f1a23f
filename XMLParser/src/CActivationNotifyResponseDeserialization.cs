using System;
using System.Xml.Serialization;
using XMLParser;



namespace XMLParser
{
	#region PUBLIC RESPONSE

	/// <summary>
	/// Ctructure for serializing and deserializing ACTIVATION in dispatcher, Dispatcher rcvs a activation message from Dispatcher indicating whether the request was 
	/// Sucessfully processed or not. It is a notification.
	/// </summary>
	[XmlRoot("kn_poc_dispatcher")] 
	public class CActivationNotifyResponseDeserialization
	{
        /// <summary>
		/// Constructor for CActivationNotifyResponseDeserialization class
		/// </summary>
		public CActivationNotifyResponseDeserialization()
		{}

        /// <summary>
        /// Version of the notification. It stays null when the incoming root carries no version
        /// attribute.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }
        
        #region HEADER FOR ACTIVATION RESPONSE

		/// <summary>
		/// header for activation notify response. Field should be initialised since referred later else exception will come.
		/// </summary>
		[XmlElement(ElementName = "header")]
		public HeaderNotifySerializationDeserialization cHeader = new HeaderNotifySerializationDeserialization();

		#endregion HEADER FOR ACTIVATION RESPONSE

		#region BODY FOR ACTIVATION RESPONSE

        /// <summary>
        /// Serialized and deserialized element for DISPATCHER RESPONSE
        /// </summary>
        [XmlElement(ElementName = "body")]
        public CDispatcherNotifyActivationRespBody cDispatcherBody = new CDispatcherNotifyActivationRespBody(); 

		#endregion BODY FOR ACTIVATION RESPONSE
        
	}//End of CActivationNotifyResponseDeserialization

    /// <summary>
    /// Structure of body for activation response
    /// </summary>
	public class CDispatcherNotifyActivationRespBody
    {
        /// <summary>
        /// Constructor for CDispatcherNotifyActivationRespBody
        /// </summary>
        public CDispatcherNotifyActivationRespBody()
        { }

        /// <summary>
        /// Serialized and deserialized element for DISPATCHER RESPONSE
        /// </summary>
        [XmlElement(ElementName="client-capabilities")]
        public string ClientCapabilities
        {
            // Element text is read as one plain string. An absent element leaves the property
            // null, while an empty element gives an empty string.
            get;
            // Setter is needed for XmlSerializer to fill the property on read.
            set;
        }


        /// <summary>
        /// Serialized and deserialized element for DISPATCHER RESPONSE
        /// </summary>
        [XmlElement(ElementName = "status")]
         public CNotifyDispatcherStatus cDispatcherStatus = new CNotifyDispatcherStatus(); 

        
    }//End of CDispatcherNotifyActivationRespBody

	#endregion PUBLIC RESPONSE


}
