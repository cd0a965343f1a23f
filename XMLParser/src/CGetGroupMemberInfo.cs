/*
 * Request envelope whose body holds a single <group> element, with the group named by its id
 * attribute, e.g. <body><group id="7"/></body>.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetGroupMemberInfo
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetGroupMemberInfoReqBody tGetGroupMemberInfoReqBody =new CGetGroupMemberInfoReqBody();
    }

    public class CGetGroupMemberInfoReqBody
    {
        /// <summary>
        /// Created in advance so callers can set tGroupMemberInfo.GroupID directly without
        /// allocating the nested object.
        /// </summary>
        [XmlElement("group")]
        public CGroupMemberInfo tGroupMemberInfo = new CGroupMemberInfo();       
    }

    public class CGroupMemberInfo
    {
        [XmlAttribute("id")]
        public string GroupID { get; set; }
    }
}
