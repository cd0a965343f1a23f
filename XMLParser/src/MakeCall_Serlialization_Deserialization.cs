/*
 * Describes a make call request for XmlSerializer: a call element that may name a group, a call
 * type, a member count and a terminators list of term entries.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CMakeCallReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CMakeCallReqBody tMakeCallBody = new CMakeCallReqBody();
    }

    public class CMakeCallReqBody
    {
        [XmlElement("call")]
        public CMakeCallContents tMakeCallContents = new CMakeCallContents();
    }

    public class CMakeCallContents
    {
        /// <summary>
        /// Not initialized, so the group element is written only when the caller assigns it.
        /// </summary>
        [XmlElement("group")]
        public CGroupTerm tGroupContents;

        [XmlElement("type")]
        public string CallType { get; set; }

        /// <summary>
        /// Sent as text and not derived from tTERM; with three terms the caller sets "3" itself.
        /// </summary>
        [XmlElement("term-uri-count")]
        public string MemberCount { get; set; }

        /// <summary>
        /// A null array leaves out terminators entirely, while an empty array writes an empty
        /// terminators element.
        /// </summary>
        [XmlArray("terminators")]
        [XmlArrayItem("term", typeof(CTerm))]
        public CTerm[] tTERM { get; set; }
    }

    public class CGroupTerm
    {
        [XmlAttribute("id")]
        public string GroupID { get; set; }

        [XmlElement("name")]
        public string GroupName { get; set; }        
    }

    public class CTerm
    {
        [XmlAttribute("uri")]
        public string MemberURI { get; set; }

        [XmlElement("name")]
        public string MemberName { get; set; } 
    }
}
