/*
 * Maps a reply whose body holds a status block and a <call> element, whose <max-members-allowed>
 * text is read into MaxGrpSize. All nested objects start as empty instances, so
 * cGetMaxAdhocGrpSizeResponseBody.cGetMaxAdhocGrpSizeCall is non-null even when <call> is absent.
 */
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class CGetMaxAdhocGrpSizeResponseDeserialization
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization cHeader =new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CGetMaxAdhocGrpSizeResponseBody cGetMaxAdhocGrpSizeResponseBody = new CGetMaxAdhocGrpSizeResponseBody();
    }

    public class CGetMaxAdhocGrpSizeResponseBody
    {
        [XmlElement("status")]
        public CGetMaxAdhocGrpSizeRespStatus cGetMaxAdhocGrpSizeRespStatus = new CGetMaxAdhocGrpSizeRespStatus();

        [XmlElement("call")]
        public CGetMaxAdhocGrpSizeRespCall cGetMaxAdhocGrpSizeCall = new CGetMaxAdhocGrpSizeRespCall();
    }

    public class CGetMaxAdhocGrpSizeRespCall
    {
        /// <summary>
        /// Kept as a string that callers must parse; it is null when the element is missing.
        /// </summary>
        [XmlElement("max-members-allowed")]
        public string MaxGrpSize { get; set; }

        
    }
}
