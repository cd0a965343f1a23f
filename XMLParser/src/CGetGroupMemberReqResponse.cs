/*
 * Reads the reply listing a group's members. The body holds a <group> element, which has an id
 * attribute and a members array, plus a status block. Each member keeps uri and phone-number as
 * attributes, and name, privilege, client type and corporation as child elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetGroupMemberReqResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetGroupMemberInfoReqRespBody tGetGroupMemberInfoReqBody =new CGetGroupMemberInfoReqRespBody();
    }

    public class CGetGroupMemberInfoReqRespBody
    {
        /// <summary>
        /// This property has no initializer, so it is null when the reply has no &lt;group&gt;
        /// element, while the status field below always exists.
        /// </summary>
        [XmlElement("group")]
        public CGroupMemberDetailInfo groupInfo { get; set; }

        [XmlElement("status")]
        public CGetGroupMemberInfoReqRespStatus tGetMemberInfoReqRespStatus = new CGetGroupMemberInfoReqRespStatus();
    }

    public class CGroupMemberDetailInfo
    {
        [XmlAttribute("id")]
        public string GroupID { get; set; }

        /// <summary>
        /// Null when &lt;members&gt; is missing; each &lt;member&gt; child becomes one
        /// CMembersInfo.
        /// </summary>
        [XmlArrayItem("member", typeof(CMembersInfo))]
        [XmlArray("members")]
        public CMembersInfo[] groupMemberInfo { get; set; }

    }

    public class CMembersInfo
    {
        [XmlAttribute("uri")]
        public string URI { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlAttribute("phone-number")]
        public string PhoneNumber { get; set; }

        [XmlElement("member-privilege")]
        public string MemberPrivilege { get; set; }

        [XmlElement("client-type")]
        public string ClientType { get; set; }

        [XmlElement("member-corp")]
        public string MemberCorp { get; set; }
    }
}
