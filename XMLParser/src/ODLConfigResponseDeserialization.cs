/*
 * Describes the ODL configuration reply read under the kn_poc_dispatcher root: a header, then a
 * body with a status element and a configuration element of integer limits. Body, status and
 * configuration are pre-created. A reply without a configuration element therefore yields an
 * object whose limits all read 0.
 */
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRootAttribute("kn_poc_dispatcher")]
    public class ODLConfigResponseDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("header")] public HeaderSerializationDeserialization cHeader = new HeaderSerializationDeserialization();
        [XmlElement("body")] public ODLConfigResponseBodyDeserialization odlConfigRespBody = new ODLConfigResponseBodyDeserialization();
    }
    public class ODLConfigResponseBodyDeserialization
    {
        [XmlElement("status")] public ODLConfigResponseBodyStatusDeserialization odlConfigRespBodyStatus = new ODLConfigResponseBodyStatusDeserialization();
        [XmlElement("configuration")] public ODLConfigResponseBodyConfigDeserialization odlConfigRespBodyConfig = new ODLConfigResponseBodyConfigDeserialization();
    }
    /// <summary>
    /// Each value is parsed as an int. A missing element leaves 0, while empty or non-integer text
    /// makes Deserialize throw InvalidOperationException. The element names must match the reply
    /// character for character.
    /// </summary>
    public class ODLConfigResponseBodyConfigDeserialization
    {
        [XmlElement("on_dmnd_loc_max_interval")]
        public int MaxInterval { get; set; }
        [XmlElement("on_dmnd_loc_min_interval")]
        public int MinInterval { get; set; }
        [XmlElement("on_dmnd_loc_max_duration")]
        public int MaxDuration { get; set; }
        [XmlElement("on_dmnd_loc_min_duration")]
        public int MinDuration { get; set; }
        [XmlElement("on_dmnd_loc_max_continious_mem_count")]
        public int MaxContiniousMemberCount { get; set; }
        [XmlElement("on_dmnd_loc_max_snapshot_mem_count")]
        public int MaxOnetimeMemberCount { get; set; }
        [XmlElement("on_dmnd_loc_gaurd_timer")]
        public int GaurdTimer { get; set; }
        [XmlElement("on_dmnd_loc_req_max_mem_count")]
        public int MaxMemberCount { get; set; }
    }
}
