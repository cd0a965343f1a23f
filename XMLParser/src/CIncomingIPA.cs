/*
 * Describes an incoming IPA notification read under the kn_poc_dispatcher root: a notify header
 * with only msg-type, then body, ipa and orig elements nested three deep. Each level is
 * pre-created, so reaching the orig content through a missing element does not meet a null object.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    #region Notify
    /// <summary>
    /// CIncomingIPA
    /// </summary>
       [XmlRootAttribute("kn_poc_dispatcher")]
    public class CIncomingIPA
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization cHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CIncomingIPANotifyBody tIncomingIPABody = new CIncomingIPANotifyBody();
    }

    public class CIncomingIPANotifyBody
    {
        [XmlElement("ipa")]
        public CIPABody tDispatcherBody = new CIPABody();
    }

    public class CIPABody
    {
        [XmlElement("orig")]
        public CIPAContent tDispatcherContent = new CIPAContent();
    }
    #endregion
}
