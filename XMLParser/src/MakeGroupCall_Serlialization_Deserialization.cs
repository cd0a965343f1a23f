/*
 * Describes a group call request for XmlSerializer, whose call element holds a type, a group, a
 * session and a display name.
 */
using System;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CMakeGroupCallReq
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CMakeGroupCallReqBody tMakeCallBody = new CMakeGroupCallReqBody();
    }

    public class CMakeGroupCallReqBody
    {
        [XmlElement("call")]
        public CMakeGroupCallContents tMakeCallContents = new CMakeGroupCallContents();
    }

    public class CMakeGroupCallContents
    {
        /// <summary>
        /// The Order values fix the written sequence as type, group, session, displayname, even
        /// though displayname is declared second. Once one element uses Order, XmlSerializer
        /// requires it on every element member of the class.
        /// </summary>
        [XmlElement("type", Order=1)]
        public string CallType { get; set; }

        [XmlElement("displayname", Order = 4)]
        public string GroupDisplayName { get; set; }

        [XmlElement("group", Order=2)]
        public CGroupTerm tGroupContents = new CGroupTerm();

        [XmlElement("session", Order=3)]
        public CSessionTerm Session = new CSessionTerm();
    }

    public class CSessionTerm
    {
        [XmlAttribute("id")]
        public string ID { get; set; }

        public CSessionTerm()
        {
            // Starting from an empty string keeps the id attribute in the output as id="", which a
            // null string would drop.
            ID = string.Empty;
        }
    }
}
