/*
 * Builds a request whose body has no members, so serializing writes only the version attribute,
 * the shared header and an empty <body /> element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetContactReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetContactReqBody tGetContactReqBody = new CGetContactReqBody();
    }

    public class CGetContactReqBody
    {
    }
}
