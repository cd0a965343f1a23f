/*
 * Describes the initialization notification read under the kn_poc_dispatcher root, using the full
 * header with msg-type and txn-id and a body that holds one status element. Header, body and
 * status are pre-created, so a missing element leaves an empty object rather than null.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    #region Notify
    /// <summary>
    /// CInintializationNotifyResponse
    /// </summary>
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CInitializationNotifyDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CInitializationNotifyBody cloginResponseBody = new CInitializationNotifyBody();
    }
    public class CInitializationNotifyBody
    {
        [XmlElement("status")]
        public CInitializationNotifyStatus cDispatcherStatus = new CInitializationNotifyStatus();
    }
    #endregion
}
