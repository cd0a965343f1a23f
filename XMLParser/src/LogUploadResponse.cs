/*
 * Reads a reply whose body holds only a status block; the header, body and status are created in
 * advance, so Body.Status is non-null even if the reply omits it.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class LogUploadResponse
    {
        [XmlAttribute("version")]        
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public LogUploadRespBody Body = new LogUploadRespBody();       
    }
    public class LogUploadRespBody
    {
        [XmlElement("status")]
        public LogUploadRespBodyStatus Status = new LogUploadRespBodyStatus();
    }
}
