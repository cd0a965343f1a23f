/*
 * Defines two header shapes: the full one carries msg-type and txn-id, and the notify variant
 * carries msg-type only.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    public class HeaderSerializationDeserialization
    {
        [XmlElement("msg-type")]
        public string Event { get; set; }
        [XmlElement("txn-id")]
        public string TransactionID { get; set; }
    }

    public class HeaderNotifySerializationDeserialization
    {
        [XmlElement("msg-type")]
        public string Event { get; set; }
    }
}
