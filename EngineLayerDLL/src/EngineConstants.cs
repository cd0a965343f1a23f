using System;
using ModuleLoader;

namespace EngineLayerDLL
{
    /// <summary>
    /// Call status texts as the server writes them in call_status_change_ntfy.
    /// </summary>
    public static class CALLSTATUSMES
    {
        public const string IDLE = "IDLE";
        public const string RINGING = "RINGING";
        public const string CONNECTED = "CONNECTED";
        public const string FLOOR_CHANGE = "FLOOR_CHANGE";
        public const string DISCONNECTED = "DISCONNECTED";
        public const string RECONNECTING_CALL = "RECONNECTING_CALL";
        public const string RECONNECTING_CALL_PARTICIPANT = "RECONNECTING_CALL_PARTICIPANT";
    }

    /// <summary>
    /// Log priority of some handlers; each is the log level it is written at.
    /// </summary>
    public enum Priority
    {
        PRIORITY_LOW = (int)eLogMesssageType.DEBUG,
        PRIORITY_MEDIUM = (int)eLogMesssageType.INFO,
        PRIORITY_HIGH = (int)eLogMesssageType.WARN,
        PRIORITY_CRITICAL = (int)eLogMesssageType.ERROR
    }

    public enum ProcessingResult
    {
        SUCCESS = 0,
        FAILURE = -1
    }

    public enum eCommonConstants
    {
        SUCCESS = 0,
        FAILURE = -1
    }

    /// <summary>
    /// Values stored in the ActionStatus columns; they follow ModuleLoader.ActionStatus.
    /// </summary>
    public enum AlertActionStatus
    {
        NotAttended = (int)ActionStatus.UnAttended
    }

    public enum CallActionStatus
    {
        Not_Attended = (int)ActionStatus.UnAttended,
        Attended = (int)ActionStatus.Attended
    }

    public static class ActionTypes
    {
        public const int ACTION_UNATTENDED = (int)ActionStatus.UnAttended;
        public const int ACTION_SUCCESS = (int)ActionStatus.Attended;
    }

    /// <summary>
    /// AlertType column of a missed-call alert the engine stores (ModuleLoader.AlertTypes).
    /// </summary>
    public enum AlertType
    {
        MCA = AlertTypes.OneToOneMissedCallAlert,
        BGCA = AlertTypes.BroadcastMissedCallAlert
    }

    public enum CallAlertStatus
    {
        MissedCall = 1
    }

    /// <summary>
    /// AlertType column value of an IPA row (ModuleLoader.AlertTypes.IpaAlert).
    /// </summary>
    public static class DBMessageTypes
    {
        public const int IPAMESSAGE = (int)AlertTypes.IpaAlert;
    }

    /// <summary>
    /// IsActivated column of ContactTable.
    /// </summary>
    public enum eContactConstant
    {
        CONTACT_NOT_ACTIVE = 0,
        CONTACT_ACTIVE = 1
    }

    /// <summary>
    /// AppSpecific of a cell-location request to the HTTP client.
    /// </summary>
    public enum eInterNotification
    {
        HTTP_MAP_SERVICE_UPDATE_REQUEST = 1
    }

    /// <summary>
    /// GPSStatus column of ContactTable: how the stored location was obtained.
    /// </summary>
    public enum eLocationFixType
    {
        NO_GPS = 0,
        LOCATION_UPDATED_WITH_GPS = 1,
        HTTPS_MAP_CHECK = 2
    }
}

namespace EngineLayerDLL
{
    /// <summary>
    /// An END call alert parked until the MISSED alert of its session arrives.
    /// </summary>
    public class EndCallInformation
    {
        public string SessionID { get; set; }
        public string XMLFormat { get; set; }
        public DateTime ReceivedTime { get; set; }
    }
}

namespace EngineLayerDLL
{
    /// <summary>
    /// A changed group and its changed members, sent to the map page as JSON.
    /// </summary>
    public class JasonGroupMemDetails
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public System.Collections.Generic.List<GroupMemberMessage> groupMemberDetails = new System.Collections.Generic.List<GroupMemberMessage>();
    }
}
