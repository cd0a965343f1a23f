/*
 * Describes the login request, the login response and the login notification for XmlSerializer.
 * The request body is empty, the response body wraps a status element, and the notification uses
 * the notify header type in place of the plain header. All three roots are named
 * kn_poc_dispatcher, so XmlSerializer cannot tell them apart by the root, and the caller must
 * choose the type to deserialize with.
 */
using System;
using System.Xml.Serialization;


namespace XMLParser
{
    #region C login Message serialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class CLogin
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CLoginBody cLoginBody = new CLoginBody();
    }

    /// <summary>
    /// Has no members, so a serialized login body is an empty element.
    /// </summary>
    public class CLoginBody
    {
    }

    /// <summary>
    /// Maps presence, location, wake-up and missed-call-alert as string child elements; each null
    /// property is left out when written.
    /// </summary>
    public class CLoginSettings
    {
        [XmlElement("presence")]
        public string presence { get; set; }

        [XmlElement("location")]
        public string location { get; set; }

        [XmlElement("wake-up")]
        public string WakeUp { get; set; }

        [XmlElement("missed-call-alert")]
        public string MissedCallAlert { get; set; }        
    }
    #endregion
    #region C Login Message deserialization format
    [XmlRoot("kn_poc_dispatcher")]
    public class CLoginResponseDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CLoginResponseBody cloginResponseBody = new CLoginResponseBody();
    }

    public class CLoginResponseBody
    {
        [XmlElement("status")]
        public CLoginRespStatus cDispatcherStatus = new CLoginRespStatus();
    }

    [XmlRoot("kn_poc_dispatcher")]
    public class CLoginNotifyDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization cHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CLoginNotifyBody cloginNotifyBody = new CLoginNotifyBody();
    }

    public class CLoginNotifyBody
    {
        [XmlElement("status")]
        public CLoginNotifyStatus cDispatcherStatus = new CLoginNotifyStatus();        
    }
    #endregion
}
