/*
 * Plain data holders: an XML notify body carrying members, each with presence and last location;
 * flags for which of presence, location and GPS status changed; and alert fields.
 */
using System;
using System.Xml.Serialization;
namespace DBLayerDLL
{
    public class ContactPresenceLocationNotifyBody 
    {
        /// <summary>
        /// Each array item is written as a repeated member element directly inside the body, with
        /// no wrapping element.
        /// </summary>
        [XmlElement("member")]
        public MemberInfo[] Member {get; set;}
    }

    public class MdnInfoChangedStatus
    {
        public bool _isPresenceChanged;
        public bool _isLocationChanged;
        public bool _isGpsStatusChanged;

        public MdnInfoChangedStatus()
        {
            _isPresenceChanged = false;
            _isLocationChanged = false;
            _isGpsStatusChanged = false;
        }


    }

    public class MemberInfo
    {
        public string MemberURI {get; set;}
        public string MemberName {get; set;}
        public string PresenceStatus {get; set;}

        public string MemberType { get; set; }
        /// <summary>
        /// Initialized inline, so a newly constructed member always has a location object whose
        /// Type is 0.
        /// </summary>
        public LastLocationInfo LocationInfo = new LastLocationInfo();
    }

    public class LastLocationInfo
    {
        public string LAT { get; set; }
        public string LON { get; set; }
        public string LAC { get; set; }
        public string CellID { get; set; }
        public string MCC { get; set; }
        public string MNC { get; set; }
        public string TimeStamp { get; set; }

        public int Type { get; set; }
        public LastLocationInfo()
        {
            Type = 0;
        }
    }

    public class AlertInfo
    {
        public int AlertType;
        public string PeerName;
        public string PeerMDN;
        public string CDEGroupID;
        public string DispatcherID;
    }

}
