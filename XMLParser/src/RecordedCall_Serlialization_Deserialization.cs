/*
 * Describes a recorded call notification for XmlSerializer. Its body holds a call element and a
 * status element. CRecordedDetails describes a recording path, a record count, a partial flag and
 * a list of file names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CCallRecordedNotify Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CRecordedCallNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CRecordedCallResponseBody tCallStatusResponseBody = new CRecordedCallResponseBody();
    }

    public class CRecordedCallResponseBody
    {
        [XmlElement("call")]
        public CRecordedCallDetails tRecordedCallDetails = new CRecordedCallDetails();

        [XmlElement("status")]
        public CStartRecordResponseStatus tStartRecordResponseStatus = new CStartRecordResponseStatus();        
    }

    public class CRecordedDetails
    {
        [XmlElement("path")]
        public string PATH { get; set; }

        /// <summary>
        /// The count and the partial flag stay strings and are not checked against the number of
        /// file items.
        /// </summary>
        [XmlElement("file-records-count")]
        public string RecordCount { get; set; }

        [XmlElement("partial")]
        public string Partial { get; set; }

        [XmlArray("file-records")]
        [XmlArrayItem("file", typeof(CRecordedFileName))]
        public CRecordedFileName[] File { get; set; }
    }
    public class CRecordedFileName
    {
        [XmlAttribute("name")]
        public string FILENAME { get; set; }
    }

    #endregion
}
