/*
 * Request envelope with a version attribute, the shared header and an empty body, so apart from
 * the version only the header carries data.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]       
    public class CGetGroupInfo
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetGroupInfoReqBody tGetGroupInfoReqBody = new CGetGroupInfoReqBody();
    }

    public class CGetGroupInfoReqBody
    {      
    }
}
