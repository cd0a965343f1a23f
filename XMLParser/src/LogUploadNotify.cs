/*
 * Maps a log upload notification: a header with only msg-type, and a body with the log file path
 * and name plus a status block. The header, body and status start as empty instances, while the
 * path and name strings are null until they are read or set.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class LogUploadNotify
    {
        [XmlAttribute("version")]        
        public string Version { get; set; }

        [XmlElement("header")]
        public LogUploadNtfyHdr Header = new LogUploadNtfyHdr();

        [XmlElement("body")]
        public LogUploadNtfyBdy Body = new LogUploadNtfyBdy();       
    }

    public class LogUploadNtfyHdr
    {
        [XmlElement("msg-type")]
        public string MsgType { get; set; }       
    }
    public class LogUploadNtfyBdy
    {
        [XmlElement("log_file_path")]
        public string FilePath { get; set; }

        [XmlElement("log_file_name")]
        public string FileName { get; set; }

        [XmlElement("status")]
        public LogUploadNtfyBdyStatus Status = new LogUploadNtfyBdyStatus();
    }
}
