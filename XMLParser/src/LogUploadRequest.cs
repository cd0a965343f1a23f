/*
 * Request envelope using the shared header and a body that names the log file by <log_file_path>
 * and <log_file_name>; a null path or name is left out of the serialized body.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class LogUploadRequest
    {
        [XmlAttribute("version")]        
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public LogUploadReqBdy Body = new LogUploadReqBdy();       
    }
    public class LogUploadReqBdy
    {
        [XmlElement("log_file_path")]
        public string FilePath { get; set; }

        [XmlElement("log_file_name")]
        public string FileName { get; set; }
    }
}
