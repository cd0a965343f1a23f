/*
 * Reads a configuration reply whose body holds a status block and a <multi_disp_config> element
 * with an integer throttling time. Unlike Header, Body and its children have no initializer and
 * are null when their elements are absent.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class GetMulDispConfigResp
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization Header = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public GetMulDispConfigRespBody Body { get; set; }
    }
    public class GetMulDispConfigRespBody
    {
        [XmlElement("status")]
        public Status Status { get; set; }

        [XmlElement("multi_disp_config")]
        public MulDispConfig MulDispConfig { get; set; }
    }

    public class MulDispConfig
    {
        /// <summary>
        /// A missing element gives 0, and non-integer text makes deserialization throw.
        /// </summary>
        [XmlElement("throttling_time")]
        public Int32 ThrottlingTime { get; set; }
    }
}
