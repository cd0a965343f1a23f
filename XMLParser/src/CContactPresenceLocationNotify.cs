/*
 * Maps a kn_poc_dispatcher notification onto objects for XmlSerializer. The root has a version
 * attribute, a header and a body. The body holds a members array, and each member carries a name,
 * a presence, a member type and a locationinfo block. The header and body fields start as empty
 * instances, so they are non-null after reading even when the XML leaves them out.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CContactPresenceLocationNotify
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderNotifySerializationDeserialization tHeader = new HeaderNotifySerializationDeserialization();

        [XmlElement("body")]
        public CContactPresenceLocationNotifyBody tContactPresenceLocationBody = new CContactPresenceLocationNotifyBody();
    }

    public class CContactPresenceLocationNotifyBody
    {
        /// <summary>
        /// Serializes as a &lt;members&gt; wrapper with one &lt;member&gt; child per entry; if
        /// &lt;members&gt; is absent on read, Member stays null.
        /// </summary>
        [XmlArray("members")]
        [XmlArrayItem("member", typeof(CMemberInfo))]
        public CMemberInfo[] Member { get; set; }
    }

    public class CMemberInfo
    {
        [XmlAttribute("uri")]
        public string MemberURI { get; set; }

        [XmlElement("name")]
        public string MemberName { get; set; }

        [XmlElement("presence")]
        public string PresenceStatus { get; set; }

        [XmlElement("memtype")]
        public string MemberType { get; set; }

        /// <summary>
        /// Because this starts as an empty instance, writing a member always emits
        /// &lt;locationinfo&gt; with at least &lt;type&gt;0&lt;/type&gt;, since Type is a
        /// non-nullable int.
        /// </summary>
        [XmlElement("locationinfo")]
        public CLocationInfo LocationInfo = new CLocationInfo();
    }

    public class CLocationInfo
    {
        /// <summary>
        /// Coordinates stay strings, so no numeric format is checked while parsing.
        /// </summary>
        [XmlElement("lat")]
        public string LAT { get; set; }

        [XmlElement("long")]
        public string LON { get; set; }

        [XmlElement("lac")]
        public string LAC { get; set; }

        [XmlElement("cell-id")]
        public string CellID { get; set; }

        [XmlElement("mcc")]
        public string MCC { get; set; }

        [XmlElement("mnc")]
        public string MNC { get; set; }

        [XmlElement("ts")]
        public string TimeStamp { get; set; }

        /// <summary>
        /// A missing &lt;type&gt; leaves 0, and text that is not an integer makes deserialization
        /// throw.
        /// </summary>
        [XmlElement("type")]
        public int Type { get; set; }
    }
}
