using System;
using System.Xml.Serialization;
using XMLParser;


namespace XMLParser
{
    #region PUBLIC REQUEST
    /// <summary>
    /// Ctructure for serializing and deserializing ACTIVATION in dispatcher, Dispatcher informs the
    /// Dispatcher that activation process has to start by send an activation request to Dispatcher.
    /// </summary>
    [XmlRoot("kn_poc_dispatcher")]
    public class CActivation
    {

        /// <summary>
        /// Constructor for CActivation class
        /// </summary>
        public CActivation()
        { }

        /// <summary>
        /// Written as the version attribute on the root element. A null value leaves the attribute
        /// out of the output.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        #region HEADER FOR ACTIVATION

        /// <summary>
        /// header for activation request. Field should be initialised since referred later else exception will come.
        /// </summary>
        [XmlElement(ElementName = "header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        #endregion HEADER FOR ACTIVATION REQUEST

        #region BODY FOR ACTIVATION

        /// <summary>
        /// Serialized and deserialized element for DISPATCHER ACTIVATION
        /// </summary>
        [XmlElement(ElementName = "body")]
        public CDispatcherActivationBody cDispatcherBody = new CDispatcherActivationBody(); 

        #endregion ACTIVATION BODY

    }//End of CActivation

    /// <summary>
    /// Structure of body for activation request
    /// </summary>
    public class CDispatcherActivationBody
    {
        /// <summary>
        /// Constructor for CDispatcherActivationBody
        /// </summary>
        public CDispatcherActivationBody()
        { }

        /// <summary>
        /// Serialized and deserialized element for activationkey
        /// </summary>
        [XmlElement(ElementName = "activation-key")]
        public string activationkey
        {
            // The activation key is sent as element text. A null value leaves the element out when
            // serializing.
            get;
            // Setter is required for XmlSerializer to include the property in reading and writing.
            set;
        }

    }//End of CDispatcherActivationBody

    /// <summary>
    /// Structure of dispatcher settings
    /// </summary>
    public class CDispatcherSettings
    {
        /// <summary>
        /// Constructor for CDispatcherSettings
        /// </summary>
        public CDispatcherSettings()
        { }

    }//End of CDispatcherSettings

    #endregion PUBLIC REQUEST

}
