/*
 * Shapes the initialization request that XmlSerializer writes under the kn_poc_dispatcher root. It
 * holds a version attribute, a msg-type and txn-id header, and a body that wraps a
 * dispatcher-settings element of device and client strings. Header, body and settings are
 * pre-created, so the serialized document contains those elements even when nothing was set on
 * them.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class CInitialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")] public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();
        [XmlElement("body")] public CInitializationBody cIntializationBody = new CInitializationBody();
    }
    public class CInitializationBody
    {
        [XmlElement("dispatcher-settings")] public CDispSettings tDispatcherSettings = new CDispSettings();
    }
    /// <summary>
    /// XmlSerializer leaves a null string out of the output instead of writing an empty element.
    /// </summary>
    public class CDispSettings
    {
        [XmlElement("deviceUA")] public string deviceUA { get; set; }
        [XmlElement("manufacturer")] public string manufacturer { get; set; }
        [XmlElement("model")] public string model { get; set; }
        [XmlElement("buildInfo")] public string buildInfo { get; set; }
        [XmlElement("uiVersion")] public string uiVersion { get; set; }
        [XmlElement("IEVersion")] public string IEVersion { get; set; }
        [XmlElement("culture")] public string UICultureName { get; set; }
        [XmlElement("lcmsAuthKey")] public string LCMSAuthKey { get; set; }
        [XmlElement("machineSerialNo")] public string MachineSerialNo { get; set; }
    }
}
