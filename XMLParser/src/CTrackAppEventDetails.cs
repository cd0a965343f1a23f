using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace XMLParser
{
    #region CTrackAppEventDetails class

    /// <summary>
    /// CTrackAppEventDetails class which facilitate for track-app-event details in the request
    /// </summary>
    public class CTrackAppEventDetails
    {
        #region Properties

        /// <summary>
        /// Refers attribute type in track-app-event 
        /// </summary>
        [XmlAttribute("type")]
        public string EventType { get; set; }

        #endregion
    }
    #endregion
}
