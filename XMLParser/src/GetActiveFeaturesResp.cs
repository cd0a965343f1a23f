/*
 * Maps a reply with a header holding msg-type and txn-id, and a body holding a status block and a
 * <featureset> with <lcms> and <rls> text values. The header, body, status and featureset are all
 * created in advance, so reading a reply that lacks one leaves an empty object rather than null.
 */
using System.Xml;
using System.Xml.Serialization;
namespace XMLParser
{
    [XmlRoot("kn_poc_dispatcher")]
    public class GetActiveFeaturesResp
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public GetActiveFeaturesRespHdr Header = new GetActiveFeaturesRespHdr();

        [XmlElement("body")]
        public GetActiveFeaturesRespBody Body = new GetActiveFeaturesRespBody();
    }

    public class GetActiveFeaturesRespHdr
    {
        [XmlElement("msg-type")]
        public string MsgType { get; set; }

        [XmlElement("txn-id")]
        public string TxnId { get; set; }
    }

    public class GetActiveFeaturesRespBody
    {
        [XmlElement("status")]
        public GetActiveFeaturesRespBodyStatus Status = new GetActiveFeaturesRespBodyStatus();

        [XmlElement("featureset")]
        public ActiveFeaturesets ActiveFeatureSets = new ActiveFeaturesets();
    }

    public class ActiveFeaturesets
    {
        /// <summary>
        /// Kept as raw strings that are null when the element is absent, so interpreting them is up
        /// to the caller.
        /// </summary>
        [XmlElement("lcms")]
        public string LCMS { get; set; }

        [XmlElement("rls")]
        public string RLS { get; set; }
    }
}
