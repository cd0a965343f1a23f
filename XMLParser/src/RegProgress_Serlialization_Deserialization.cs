/*
 * Describes a registration progress notification for XmlSerializer. It uses the notify header type
 * and a body with no members, so any children of body are ignored on read.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CRegProgress Message format
    [XmlRoot("kn_poc_dispatcher")]
    public class CRegProgress
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization cHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CRegProgressNotifyBody tSynchNotifyBody = new CRegProgressNotifyBody();
    }

    public class CRegProgressNotifyBody
    {
    }
    #endregion
}
