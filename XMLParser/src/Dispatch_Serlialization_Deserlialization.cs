/*
 * Describes a request that carries one ipa term and the response that reports its status and an
 * ipa id, both for XmlSerializer. The request nests body, ipa and term elements, each created up
 * front, so a caller can set MemberURI and MemberName directly without building the chain. The
 * response body holds a status element and an ipa element whose id attribute is read back.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CIPARequest Message  format 
    [XmlRoot("kn_poc_dispatcher")]
    public class CIPARequest
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CIPARequestBody tIPARequestBody = new CIPARequestBody();
    }

    public class CIPARequestBody
    {
        [XmlElement("ipa")]
        public CIPATermContents tIPARequestTermContent = new CIPATermContents();
    }

    /// <summary>
    /// Holds a single term rather than an array, so one request names exactly one member.
    /// </summary>
    public class CIPATermContents
    {
        [XmlElement("term")]
        public CIPATermDetails tIPARequestTermDetails = new CIPATermDetails();        
    }

    public class CIPATermDetails
    {
        /// <summary>
        /// Written as an attribute of term while the name becomes a child element, for example
        /// &lt;term uri="x"&gt;&lt;name&gt;y&lt;/name&gt;&lt;/term&gt;.
        /// </summary>
        [XmlAttribute("uri")]
        public string MemberURI { get; set; }

        [XmlElement("name")]
        public string MemberName { get; set; }  
    }

    #endregion

    #region CIPARequestResponse Message format
    //<kn_poc_dispatcher version ="1.0">
    //   <header>
    //  <transactionid></transactionid>
    //   <requestorid></requestorid>
    //   </header>
    //   <body> 
    //   <status>
    //   <code></code>
    //   <reason></reason>
    //   </status>
    //   <ipa id="">
    //   </ipa>
    //    </body>
    //</kn_poc_dispatcher> 


    [XmlRoot("kn_poc_dispatcher")]
    public class CIPARequestResponse
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("header")]
        public HeaderSerializationDeserialization tHeader = new HeaderSerializationDeserialization();

        [XmlElement("body")]
        public CIPARequestResponseBody tIPARequestResponseBody = new CIPARequestResponseBody();
    }

    public class CIPARequestResponseBody
    {
        [XmlElement("status")]
        public CIPARequestResponseStatus tIPARequestResponseStatus = new CIPARequestResponseStatus();

        [XmlElement("ipa")]
        public CIPAReqResponseDetails tIPARequestResponseDetails = new CIPAReqResponseDetails();
    }

    public class CIPAReqResponseDetails
    {
        [XmlAttribute("id")]
        public string ID { get; set; }
    }
    #endregion
}
