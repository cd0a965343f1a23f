/*
 * Defines the data shapes for report requests and results: a filter definition, location tracks
 * with their query parameters, contact names, and the enums and presence strings that filter
 * fields take. A ReportDefination carries optional date bounds and enum filters. Any enum property
 * left unset keeps the value 0, which is a named member in some enums and not in others.
 * TrackContact groups a contact's coordinate samples.
 */
using System;
using System.Collections.Generic;

namespace ReportsCommonInterfaceInfrastructure
{
    /// <summary>
    /// Unset properties take their defaults: ReportType Audit (0), Direction Any (0) and
    /// ActionStatus UnAttended (0). AlertType and CallType become 0, which names no member in
    /// either enum, so Any (-1) must be set explicitly.
    /// </summary>
    public class ReportDefination
    {
        public bool IsDynamic { get; set; }
        public ReportType ReportType { get; set; }
        public string Name { get; set; }
        public string MDN { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string ActionName { get; set; }
        public Direction Direction { get; set; }
        public CallTypes CallType { get; set; }
        public AlertTypes AlertType { get; set; }
        public ActionStatus ActionStatus { get; set; }
        public float CallDuration { get; set; }
        public string CDEGroupID { get; set; }
        public string PresenceStatus { get; set; }
        public string SortColumn { get; set; }
        public string SortOrder { get; set; }
    }
    public class TrackContact
    {
        public string Name { get; set; }
        public string MDN { get; set; }
        public List<Coordinates> ContactCoorinates { get; set; }

        /// <summary>
        /// Starts with an empty list, so coordinates can be added straight away without a null
        /// check.
        /// </summary>
        public TrackContact()
        {
            ContactCoorinates = new List<Coordinates>();
        }
    }
    public class Coordinates
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public String TimeStamp { get; set; }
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
    public enum ReportType
    {
        Audit = 0,
        Alerts,
        Calls,
        Location,
        Alert = Alerts,
        Call = Calls,
        ALERTREPORT = Alerts,
        AUDITREPORT = Audit,
        CALLREPORT = Calls,
        LOCATIONREPORT = Location
    }
    public enum ActionStatus
    {
        /// <summary>
        /// Any is -1, so UnAttended becomes 0 and is also the default; ATTENTED is a second
        /// spelling of Attended (2).
        /// </summary>
        Any = -1,
        UnAttended,
        Parked,
        Attended,
        Completed,
        Unattended = UnAttended,
        None = Any,
        NONE = Any,
        ATTENTED = Attended,
        COMPLETED = Completed,
        PARKED = Parked,
        UNATTENDED = UnAttended
    }

    public enum AlertTypes
    {
        /// <summary>
        /// Members are numbered from 1 with Any at -1; None and ALL both equal -1, and MISSED_GROUP
        /// maps to the prearranged group alert (4).
        /// </summary>
        Any = -1,
        IpaAlert = 1,
        OneToOneMissedCallAlert = 2,
        AdhocGroupMissedCall = 3,
        PreArrangedGroupMissedCallAlert = 4,
        BroadcastMissedCallAlert = 5,
        OneToOneMissedCall = OneToOneMissedCallAlert,
        PrearrangedGroupMissedCall = PreArrangedGroupMissedCallAlert,
        BroadcastMissedCall = BroadcastMissedCallAlert,
        None = Any,
        ALL = Any,
        IPA = IpaAlert,
        MISSED_GROUP = PreArrangedGroupMissedCallAlert,
        MISSED_ONE_TO_ONE = OneToOneMissedCallAlert,
        MISSED_ADHOC = AdhocGroupMissedCall
    }

    /// <summary>
    /// JoinCall (4) and BroadcastCall (5) have no uppercase alias; ONETOMANY maps to the
    /// prearranged call (3).
    /// </summary>
    public enum CallTypes
    {
        Any = -1,
        OneToOneCall = 1,
        AdhocCall,
        PreArrangedCall,
        JoinCall, 
        BroadcastCall,
        PrearrangedCall = PreArrangedCall,
        NONE = Any,
        ONETOMANY = PreArrangedCall,
        ONETOONE = OneToOneCall,
        ADHOC = AdhocCall
    }

    /// <summary>
    /// Unlike the other filter enums, Any here is 0, so an unset Direction already equals Any.
    /// </summary>
    public enum Direction
    {
        Any = 0,
        Incoming,
        Outgoing,
        All = Any,
        NONE = Any,
        INCOMING = Incoming,
        OUTGOING = Outgoing,
    }

    public static class PresenceStatus
    {
        public const string m_strAny = "";
        public const string m_strOffline = "OFFLINE";
        public const string m_strOnline = "AVAILABLE";
        public const string m_strDND = "DND";
        public const string m_strInvalid = "INVALID";
    }
}
