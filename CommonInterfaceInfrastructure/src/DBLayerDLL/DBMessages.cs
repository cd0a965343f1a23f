using System;
using System.Collections.Generic;
using System.Drawing;

namespace ModuleLoader
{
    /// <summary>
    /// Binary serialization keys on field names, so renaming or retyping a field of these messages
    /// stops data serialized with the earlier shape from reading back.
    /// </summary>
    [Serializable]
    public class CIPADBMessage : CMessage
    {
        public int m_nDispatcherID;
        public string m_strPeerMDN;
        public string m_strPeerName;
        public DateTime m_dtAlertTimeStamp;
        public int m_nAlertType;
        public int m_nActionStatus;
        public bool m_bIsIncoming;
        public bool m_bIsHistory;
    }

    [Serializable]
    public class CDBGroupMessage : CMessage
    {
        public string m_strGroupID;
        public string m_strGroupName;
        public string m_strGroupType;
        public string m_strGroupMemberURI;
        public string m_strGroupMemberName;
        public int m_nDynamicAddition;
        public ClientType clientType;
        public MemberCorp memberCorp;
    }

    /// <summary>
    /// A contact with its presence and last location; also posted to the DB queue as a location
    /// update.
    /// </summary>
    [Serializable]
    public class CDBContactMessage : CMessage
    {
        public int m_nDispatcherID;
        public string m_strMDN;
        public string m_strName;
        public string m_strPresenceStatus;
        public int m_IsActivated;
        public string m_strLAT;
        public string m_strLONG;
        public int m_nLAC;
        public int m_nCellID;
        public int m_nMCC;
        public int m_nMNC;
        public int m_nGPSStatus;
        public DateTime m_dtDateTime;
        public string _localTimeStamp;
        public bool m_IsConvertedLocation;
        public ClientType clientType;
        public MemberCorp memberCorp;

        /// <summary>
        /// Clears the location: no coordinates, no cell, no time.
        /// </summary>
        public void setDefault()
        {
            // Cleared coordinates are empty strings, not null.
            m_strLAT = string.Empty;
            m_strLONG = string.Empty;
            m_nLAC = 0;
            m_nCellID = 0;
            m_nMCC = 0;
            m_nMNC = 0;
            m_nGPSStatus = 0;
            // DateTime.MinValue stands for no location time.
            m_dtDateTime = DateTime.MinValue;
            _localTimeStamp = string.Empty;
            m_IsConvertedLocation = false;
        }
    }

    [Serializable]
    public class CDBMonitorGroupMessage : CMessage
    {
        public int DispatcherID { get; set; }
        public string CDEGroupID { get; set; }
        public int GroupType { get; set; }
        public int PositionIndex { get; set; }
        public string GroupDisplayName { get; set; }
        public int IsSessionActive { get; set; }
        public int IsGroupDeleted { get; set; }
        public string ActiveSessionID { get; set; }
        public bool IsCamped { get; set; }
        public string AgRejAttach { get; set; }
        public int Priority { get; set; }
        public bool HasDispJoined { get; set; }
    }

    [Serializable]
    public class CSelectedMember
    {
        public string MEMBER { get; set; }
        public string NAME { get; set; }
        public bool IsSelected { get; set; }
    }

    [Serializable]
    public class CSelectedMembers
    {
        /// <summary>
        /// Starts as an empty list, so a new instance can be added to without a null check.
        /// </summary>
        public List<CSelectedMember> ContactMembers { get; set; } = new List<CSelectedMember>();
    }

    [Serializable]
    public class CDBAdhocInfoMessage : CMessage
    {
        public long m_strADGroupID;
        public string m_strADGroupName;
        /// <summary>
        /// Starts with an empty member list.
        /// </summary>
        public CSelectedMembers Contacts = new CSelectedMembers();
    }

    [Serializable]
    public class CDBCallInfoMessage : CMessage
    {
        public int m_nDispatcherID;
        public int m_nLegID;
        public string m_strSessionID;
        public string m_strPeerMDN;
        public string m_strPeerName;
        public string m_strGroupID;
        public string m_strGroupName;
        public CallTypes m_nCallType;
        public CallSatus m_nCallStatus;
        public bool m_bIsIncoming;
        public DateTime m_dtCallTimeStamp;
        public double m_nCallDuration;
    }

    [Serializable]
    public class CRecordingInfoMessage : CMessage
    {
        public string m_strRecordingFileName;
        public DateTime m_dtCallTimeStamp;
        public DateTime m_dtRecordingStartTimeStamp;
        public DateTime m_dtRecordingEndTimeStamp;
    }

    [Serializable]
    public class CDBLastMapMembers : CMessage
    {
        public int m_nDispatcherID;
        public List<object> m_strContactMDN;
        public bool m_IsGroup;
    }

    [Serializable]
    public class CDBCallNotificationMessage : CMessage
    {
        public int m_nDispatcherID;
        public string m_strSessionID;
        public string m_strGroupID;
        public string m_strPeerMDN;
        public string m_strPeerName;
        public int m_nCallType;
        public int m_nCallStatus;
        public int m_nActionStatus;
        public bool m_IsIncoming;
        public bool m_IsExpired;
        public bool m_IsReqToGenerateMCA;
        public DateTime m_dtCallTimeStamp;
        public double m_nCallDuration;
    }

    /// <summary>
    /// Paging, sorting and common filters of the alert, call and audit log grids.
    /// </summary>
    [Serializable]
    public class LogsFilterPrams
    {
        public LogsFilterPrams()
        {
            // Defaults are any direction, a descending sort, and empty text filters rather than
            // null. SortColumn and both dates stay null.
            Direction = Direction.Any;
            IsDescending = true;
            Mdn = String.Empty;
            Name = String.Empty;
            Description = String.Empty;
        }

        public string SortColumn { get; set; }
        public bool IsDescending { get; set; }
        public string Name { get; set; }
        public string Mdn { get; set; }
        /// <summary>
        /// The row window is set independently of CurrentPage, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public int CurrentPage { get; set; }
        public Direction Direction { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime? FromDate { get; set; }
        public string Description { get; set; }
    }

    [Serializable]
    public class AlertLogsFilterParams : LogsFilterPrams
    {
        public AlertTypes AlertType { get; set; }
    }

    [Serializable]
    public class CallLogsFilterParams : LogsFilterPrams
    {
        public CallTypes CallType { get; set; }
    }

    [Serializable]
    public class AuditLogsFilterParams : LogsFilterPrams
    {
        public AuditTypes AuditType { get; set; }
    }

    public class CPrimaryKyeInfo
    {
        public DBLayerDLL.DBDatatypes eDataType { get; set; }
        public string strValue { get; set; }
    }

    public class CContactParams
    {
        public string strContactName { get; set; }
        public bool bIsContactChecked { get; set; }
    }

    public class AdhocParams
    {
        public long AdhocGroupID { get; set; }
    }

    /// <summary>
    /// Serializable but not a CMessage, so it cannot be passed where a CMessage is expected.
    /// </summary>
    [Serializable]
    public class GroupMemberMessage
    {
        public string URI { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Presence { get; set; }
        public string MemType { get; set; }
        public string MemPrivilage { get; set; }
        public ClientType ClientType { get; set; }
        public MemberCorp MemberCorp { get; set; }
        public GroupMemberState MemberState { get; set; }
    }

    /// <summary>
    /// Not marked [Serializable], so binary serialization rejects it, also when it is nested in a
    /// message.
    /// </summary>
    public class TrackContact
    {
        public TrackContact()
        {
            // Starts empty, so a contact without a track has no points rather than a null list.
            ContactCoorinates = new List<Coordinates>();
        }

        public string Name { get; set; }
        public string MDN { get; set; }
        public List<Coordinates> ContactCoorinates { get; set; }
    }

    public class Coordinates
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string TimeStamp { get; set; }
        public string PresenceStatus { get; set; }
        public string LocationType { get; set; }
    }

    public class TrackParams
    {
        public string MDN { get; set; }
        public string Name { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    public class ContactNames
    {
        public string Name { get; set; }
        public string MDN { get; set; }
    }

    /// <summary>
    /// Colour of one group on the map; the three default entries use the MapColorConstantValue
    /// ids.
    /// </summary>
    [Serializable]
    public class MapColorSettings
    {
        /// <summary>
        /// Sort key of the colour grid: 1 sorts by group name, anything else by colour.
        /// </summary>
        public static int _sortByGroup = 1;

        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string DispatcherId { get; set; }
        public Color Color { get; set; }
        public MapColorSettingType Type { get; set; }
        public bool IsModified { get; set; }
        public bool SortOrder { get; set; }

        public bool CompareColor(Color color)
        {
            // Compares ARGB values only. Color's own equality also compares the name, so a named
            // colour and an unnamed one with the same ARGB would differ.
            return Color.ToArgb() == color.ToArgb();
        }
    }

    public static class MapColorConstantValue
    {
        public const string DefaultGroupsColorID = "DefaultGroupsColor";
        public const string DefaultContactsColorID = "DefaultContactsColor";
        public const string DefaultCommonMemberColorID = "DefaultCommonMemberColor";
    }

    /// <summary>
    /// Table and column names of the DB layer's in-memory tables and the time format of map
    /// locations.
    /// </summary>
    public static class DBLayerConstantValue
    {
        public const string ContactTable = "ContactTable";
        public const string ContactMDN = "ContactMDN";
        public const string IsActivated = "IsActivated";
        public const string OnDemandLocationMembersTable = "OnDemandLocationMembers";
        public const string MapOnDemandPeerMdn = "PeerMDN";
        public const string MapOnDemandState = "State";
        public const string MapOnDemandLastUpdatedList = "LastUpdatedLocalTime";
        /// <summary>
        /// Month first, with a 24-hour clock. In a custom format, '/' and ':' become the current
        /// culture's separators unless an invariant culture is passed, so writing and parsing must
        /// use the same culture.
        /// </summary>
        public const string MapDateTimeFormat = "MM/dd/yyyy HH:mm:ss";

        /// <summary>
        /// Copied once when the class initializes. A later change to the shared connection string
        /// is not seen here unless this field is reassigned.
        /// </summary>
        public static string m_strConnectionString = DispatcherShared.SharedProperties.PGConnectionString;
    }

    public enum MapOnDemandReqParams
    {
        /// <summary>
        /// Start is 0, so an unset reqParam reads as Start.
        /// </summary>
        Start,
        Stop,
        AllStop
    }

    public enum MapOnDemandReqType
    {
        /// <summary>
        /// Values start at 1, so an unset reqType is 0, which names no member.
        /// </summary>
        Onetime = 1,
        Periodic = 2
    }

    /// <summary>
    /// On-demand location request from the map page (JSON) to the engine and the DB.
    /// </summary>
    [Serializable]
    public class ODLReqParams
    {
        /// <summary>
        /// Null until set; no list is created here.
        /// </summary>
        public List<string> MDNS { get; set; }
        public int Interval { get; set; }
        public int Duration { get; set; }
        public MapOnDemandReqParams reqParam { get; set; }
        /// <summary>
        /// reqType picks one-time or periodic. Interval and Duration get no unit or range check
        /// here.
        /// </summary>
        public MapOnDemandReqType reqType { get; set; }
    }

    [Serializable]
    public class ODLErrorCodeParams
    {
        public string MDN { get; set; }
        public int ErrorCode { get; set; }
        public MapOnDemandReqType reqType { get; set; }
    }

    /// <summary>
    /// Progress of on-demand location requests, sent to the map page as JSON.
    /// </summary>
    [Serializable]
    public class ODLStatusParams
    {
        public MapOnDemandReqParams reqParam { get; set; }
        public MapOnDemandReqType reqType { get; set; }
        /// <summary>
        /// None of these lists is created here; each is null until set.
        /// </summary>
        public List<ODLMemberReqParams> RetriveingMDNS { get; set; }
        public List<string> RetriveingCompletedMDNS { get; set; }
        public List<ODLErrorCodeParams> RetriveingErrorMDNS { get; set; }
        public List<string> ValidatedMDNS { get; set; }
    }

    [Serializable]
    public class ODLMemberReqParams
    {
        public string MDN { get; set; }
        public int Interval { get; set; }
        public int Duration { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }

    /// <summary>
    /// One scan list and its monitored groups.
    /// </summary>
    [Serializable]
    public class TgscList
    {
        public TgscList()
        {
            // Starts empty. TGScListGroupCount is set separately and is not derived from this
            // list.
            TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>();
        }

        public string TGScListID { get; set; }
        public string TGScListName { get; set; }
        public int TGScListIsActive { get; set; }
        public int TGScListGroupCount { get; set; }
        public List<CDBMonitorGroupMessage> TGScListMonitoredGroups { get; set; }
    }

    [Serializable]
    public class BroadcastGroup
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public int MemberCount { get; set; }
        public bool IsSelected { get; set; }
        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// Last request for the dispatchers on a call session and its result.
    /// </summary>
    [Serializable]
    public class ParticipantListReqDetails
    {
        public string SessionId { get; set; }
        /// <summary>
        /// Unset times stay DateTime.MinValue.
        /// </summary>
        public DateTime LastReqTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public ParticipantListReqStatus LastReqSatus { get; set; }
        public List<string> LastReqData { get; set; }
        public ParticipantListReqUpdateType UpdateType { get; set; }
    }
}

namespace DBLayerDLL
{
    public class GroupDetails
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
    }
}
