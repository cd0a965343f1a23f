/*
 * Request envelope with its own minimal header of msg-type and txn-id, in place of the shared
 * header class, plus an empty body that serializes as <body />.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class GetActiveFeaturesReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public Header Hdr = new Header();

        [XmlElement("body")]
        public Body Bdy = new Body();
    }

       
    /// <summary>
    /// Both values are strings and are null until set; a null one is left out of the XML.
    /// </summary>
    public class Header
    {
        [XmlElement("msg-type")]
        public string MsgType { get; set; }

        [XmlElement("txn-id")]
        public string TxnId { get; set; }
    }

    public class Body
    {
    }
}
