/*
 * Maps a log upload message with its own header containing only msg-type, and a body whose
 * <log_upload_wait_duration> is kept as text.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class LogUploadServerRequest
    {
        [XmlAttribute("version")]        
        public string Version { get; set; }

        [XmlElement("header")]
        public LogUploadServerRequestHdr Header = new LogUploadServerRequestHdr();

        [XmlElement("body")]
        public LogUploadServerRequestBdy Body = new LogUploadServerRequestBdy();       
    }
    public class LogUploadServerRequestHdr
    {        
        [XmlElement("msg-type")]
        public string MsgType { get; set; }
    }

    public class LogUploadServerRequestBdy
    {
        /// <summary>
        /// No unit or number format is fixed here; the caller parses the string, which is null when
        /// the element is missing.
        /// </summary>
        [XmlElement("log_upload_wait_duration")]
        public string Duration { get; set; }
    }
}
