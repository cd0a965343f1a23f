/*
 * Reads the reply to the contact request: a version attribute, a header, and a body holding a
 * members array plus a status block. Each member has the same fields as the presence/location
 * notification's member, plus a phone-number attribute, a privilege, a client type and a
 * corporation. CLocationInfo is reused for position.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetContactReqResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetContactReqRespBody tDispatcherBody = new CGetContactReqRespBody();
    }

    public class CGetContactReqRespBody
    {
        /// <summary>
        /// Each &lt;member&gt; inside &lt;members&gt; becomes one CMember; the array is null after
        /// reading if &lt;members&gt; is absent.
        /// </summary>
        [XmlArrayItem("member", typeof(CMember))]
        [XmlArray("members")]
        public CMember[] Member { get; set; }

        [XmlElement("status")]
        public CGetContactReqRespStatus tDispatcherStatus = new CGetContactReqRespStatus();
    }

    public class CMember
    {
        [XmlAttribute("uri")]
        public string MemberURI { get; set; }

        [XmlAttribute("phone-number")]
        public string PhoneNumber { get; set; }

        [XmlElement("name")]
        public string MemberName { get; set; }

        [XmlElement("presence")]
        public string PresenceStatus { get; set; }

        [XmlElement("memtype")]
        public string MemberType { get; set; }

        [XmlElement("member-privilege")]
        public string MemberPrivilege{ get; set; }

        [XmlElement("client-type")]
        public string ClientType { get; set; }

        [XmlElement("member-corp")]
        public string MemberCorp { get; set; }

        /// <summary>
        /// Unlike CMemberInfo, this field has no initializer, so it is null when a member has no
        /// &lt;locationinfo&gt; and must be checked before use; when it is null, nothing is written
        /// for it.
        /// </summary>
        [XmlElement("locationinfo")]
        public CLocationInfo LocationInfo;
    }
}
