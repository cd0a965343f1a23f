/*
 * Request envelope with an empty body: serializing writes the version attribute, the shared header
 * and <body />, so the header fields are the only values to set.
 */
using System.Xml;
using System.Xml.Serialization;
using System;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class GetODLConfigRequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization headerMessage = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public GetODLConfigRequestBody getODLConfigRequestBody = new GetODLConfigRequestBody();

    }

    public class GetODLConfigRequestBody
    {
    }
}
