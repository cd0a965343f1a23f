using ModuleLoader;

namespace DBLayerDLL
{
    /// <summary>
    /// Client types of the contacts' icon map as ints (CompositeKey holds ints), one for each
    /// ModuleLoader.ClientType in the same order.
    /// </summary>
    public static class ClientTypes
    {
        public const int UNASSIGNED = (int)ClientType.HANDSET_CLIENT;
        public const int DESKTOP_APP = (int)ClientType.DESKTOP_CLIENT;
        public const int DISPATCH_CLIENT = (int)ClientType.DISPATCH_CLIENT;
        public const int MOBILE_APP = (int)ClientType.PDR_CLIENT;
        public const int INTEROP_CLIENT = (int)ClientType.INTROP_CLIENT;
        public const int DISP_ONWIFI = (int)ClientType.WIFI_ONLY_CLIENT;
        public const int PGW_SERVER_MEMBER = (int)ClientType.THIRD_PARTY_POC_CLIENT;
        public const int NNI_SERVER_MEMBER = (int)ClientType.NNI_ALIAS_MDN_CLIENT;
        public const int NNI_SERVER_GROUP = (int)ClientType.NNI_GROUP_MDN_CLIENT;
        public const int PGW_MOBILE = (int)ClientType.THIRD_PARTY_MOBILE_CLIENT;
        public const int PGW_CROS_CARRIER_MEMBER = (int)ClientType.CROSS_CARRIER_CLIENT;
        public const int PGW_RESERVED_MEMBER = (int)ClientType.RESERVED_CLIENT;
        public const int PGW_INVALID_MEMBER = (int)ClientType.INVALID_CLIENT_TYPE;
        public const int PGW_DISPATCH_ENABLED_MEMBER = (int)ClientType.THIRD_PARTY_DISPATCHER_CLIENT;
        public const int PGW_RESERVED = (int)ClientType.RESERVED_CLIENT1;
    }

    /// <summary>
    /// Presence of the icon map as ints; the values of PresenceStatusStatus (UNASSIGNED = unknown).
    /// </summary>
    public static class eUserPresenceState
    {
        public const int OFFLINE = (int)PresenceStatusStatus.OFFLINE;
        public const int DND = (int)PresenceStatusStatus.DND;
        public const int ONLINE = (int)PresenceStatusStatus.ONLINE;
        public const int UNASSIGNED = (int)PresenceStatusStatus.eUnKnown;
    }

    /// <summary>
    /// ContactTable GPSStatus, in the LocationTypes numbering the engine and the UI use.
    /// </summary>
    public enum GpsStatus
    {
        GPS_NA = LocationTypes.None,
        GPS_OK = LocationTypes.GPS,
        GPS_OLD = LocationTypes.OldLocation
    }

    /// <summary>
    /// ContactTable PresenceStatus written at start-up.
    /// </summary>
    public enum PresenceState
    {
        STATE_OFFLINE = PresenceStatusStatus.OFFLINE
    }

    /// <summary>
    /// ContactTable IsActivated.
    /// </summary>
    public enum CIPAStatus
    {
        IPA_DEACTIVATED = 0,
        IPA_ACTIVATED = 1
    }

    /// <summary>
    /// Call notification CallType of a manual call alert.
    /// </summary>
    public enum CallType
    {
        CDE_DIRECT_MANUAL = CallTypes.OneToOneCall,
        CDE_DISP_CALL = CallTypes.AdhocCall,
        CDE_GROUP_MANUAL = CallTypes.PreArrangedCall
    }

    /// <summary>
    /// Alerts AlertType of a manual call alert.
    /// </summary>
    public enum AlertType
    {
        SINGLE_CALL = AlertTypes.OneToOneMissedCallAlert,
        GROUP_CALL = AlertTypes.PreArrangedGroupMissedCallAlert
    }

    /// <summary>
    /// Call notification PartcpntLstReqStatus before any participant-list request.
    /// </summary>
    public enum ListRequstStatus
    {
        NO_REQUEST = ParticipantListReqStatus.None
    }

    /// <summary>
    /// ErrorCode of an on-demand location member whose interval or response time ran out (0 is a
    /// refused request).
    /// </summary>
    public enum ODLErrCodes
    {
        BgTimeElapsed = 1,
        ODLResponseTimeElapsed = 2
    }
}

namespace ModuleLoader
{
    /// <summary>
    /// ContactTable PresenceStatus: OFFLINE 0, DND 1, AVAILABLE 2.
    /// </summary>
    public enum PresenceStatus
    {
        PRESENCE_OFFLINE = PresenceStatusStatus.OFFLINE,
        PRESENCE_DND = PresenceStatusStatus.DND,
        PRESENCE_AVAILABLE = PresenceStatusStatus.ONLINE
    }

    public enum GPS_STATUS
    {
        GPS_NOT_SET = LocationTypes.None
    }

    /// <summary>
    /// Results of the group and contact writes (0 success, -1 failure); DynamicAddition marks a
    /// member added by a change notification.
    /// </summary>
    public enum GroupDataStatus
    {
        Failed = -1,
        Successful = 0,
        DynamicAddition = 1
    }

    public enum ContactInfoDataStatus
    {
        Failed = -1,
        Successful = 0
    }

    namespace AppTypeUtils
    {
        public static class DBConstants
        {
            /// <summary>
            /// Actions EventIDs of the audit filter: local, server and network operations.
            /// </summary>
            public enum CSEventID
            {
                LOCALEVENT = 41,
                SERVEREVENT = 42,
                NETWORKEVENT = 43
            }
        }
    }
}
