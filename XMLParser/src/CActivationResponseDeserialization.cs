using System;
using System.Xml.Serialization;
using XMLParser;

namespace XMLParser
{
    #region PUBLIC RESPONSE

    /// <summary>
    /// Ctructure for serializing and deserializing ACTIVATION in dispatcher, Dispatcher rcvs a response for activation request from Dispatcher indicating whether the request was 
    /// Sucessfully processed or not.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CActivationResponseDeserialization
    {
        /// <summary>
        /// Constructor for CActivationResponseDeserialization class
        /// </summary>
        public CActivationResponseDeserialization()
        { }

        /// <summary>
        /// Version of the activation response. It stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        #region HEADER FOR ACTIVATION RESPONSE

        /// <summary>
        /// header for activation response. Field should be initialised since referred later else exception will come.
        /// </summary>
        [XmlElement(ElementName = "header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        #endregion HEADER FOR ACTIVATION RESPONSE

        #region BODY FOR ACTIVATION RESPONSE

        /// <summary>
        /// Serialized and deserialized element for DISPATCHER RESPONSE
        /// </summary>
        [XmlElement(ElementName = "body")]
        public CDispatcherBody cDispatcherBody = new CDispatcherBody(); 

        #endregion BODY FOR ACTIVATION RESPONSE

    }//End of CActivationResponseDeserialization

    /// <summary>
    /// Structure of body for activation response
    /// </summary>
    public class CDispatcherBody
    {
        /// <summary>
        /// Constructor for CDispatcherBody
        /// </summary>
        public CDispatcherBody()
        { }


        /// <summary>
        /// Serialized and deserialized element for DISPATCHER RESPONSE
        /// </summary>
        [XmlElement(ElementName = "status")]
        public CDispatcherStatus cDispatcherStatus = new CDispatcherStatus(); 
  
    }//End of CDispatcherBody

    #endregion PUBLIC RESPONSE


}
