namespace DispatcherUI
{
    /// <summary>
    /// Fixed strings of the console's log lines and server answers.
    /// </summary>
    public static class CommonConstants
    {
        public const string EMPTY = "";
        public const string CHARACTER_DOT = ".";
        public const string CHARACTER_PIPE = "|";
        public const string DIGIT_ONE = "1";
        /// <summary>
        /// Progress key of the login and sync phase of the start chain.
        /// </summary>
        public const string LOGIN_SYNC = "LoginSync";
        /// <summary>
        /// Module, audit type, direction, message: the layout of ModuleLoader's GetAuditString.
        /// </summary>
        public const string AUDIT_LOG_FORMAT = "{0},{1},{2},{3}";
        public const string AUDIT_LOG_INDIVIDUAL_PA_ADDED_TO_ALERTS_GRID = "Individual personal alert added to the alerts grid";
        public const string AUDIT_LOG_MISSED_CALL_ADDED_TO_ALERTS_GRID = "Missed call alert added to the alerts grid";
        public const string IS_DISPATCHER_IN_BACKGROUND = "Dispatcher is in the background, showing a toast: ";
        public const string FLOOR_TAKEN_IGNORING_MAP_SERVICE_CHECK = "Floor taken: the map service check is skipped.";
    }

    public static class CommonOperations
    {
        public const string COMMON_ENTER = "ENTER::";
        public const string COMMON_EXIT = "EXIT::";
        public const string GENERIC_BEGIN = "ENTER::";
        public const string GENERIC_EXIT = "EXIT::";
    }

    /// <summary>
    /// Resource keys of texts the main window shows.
    /// </summary>
    public static class GenericTextConst
    {
        public const string RETRY = "txtGenericRetry";
        public const string FAILED = "txtGenericFailed";
        public const string REQ_TRYING = "txtGenericReqTrying";
        public const string INCOMING_ALERT_FORMAT = "txtIncomingAlertFormat";
        public const string ACTION_NAME_SUBSCRIBERDETAILS = "txtGenericActionNameSubscriberDetails";
        public const string ACTION_ENGINE_CAPABILITIES = "txtGenericActionNameEngineCapabilities";
        public const string ACTION_NAME_CAPABILITIES = "txtGenericActionNameCapabilities";
        public const string ACTION_NAME_CONTACTS = "txtGenericActionNameContacts";
        public const string ACTION_GROUP_MEMBER_FETCHING = "txtGenericActionNameGroupMembers";
        public const string RE_SYNC_INPROGRESS = "txtReSyncInProgress";
        public const string RE_SYNC_INPROGRESS_TMSGHEADER = "txtReSyncInProgressToastHeader";
        public const string RE_SYNC_INPROGRESS_TMSGCONTENT = "txtReSyncInProgressToastContent";
        public const string PBAR_SET_CLIENT_CAPABILITIES = "txtGenericActionNameSetClientCapabilities";
        public const string PBAR_SET_CLIENT_CAPABILITIES_FAILED_MSG = "txtSetClientCapabilitiesFailed";
        public const string MESSAGEBOX_SELF_PRESENCEFAILED = "txtMessageBoxSelfPresenceFailed";
        public const string MESSAGEBOX_CAPTION_SELF_PRESENCEFAILED = "txtMessageBoxCaptionSelfPresence";
        public const string MESSAGEBOX_CAPTION_SUBSCRIBERDETAILS = "txtMessageBoxCaptionSubscriberDetails";
        public const string MESSAGEBOX_CAPTION_GROUPDETAILS = "txtMessageBoxCaptionGroupDetails";
        public const string MESSAGEBOX_CAPTION_ENGINECAPABILITES = "txtMessageBoxCaptionEngineCapabilities";
        public const string MESSAGEBOX_CAPTION_CONTACTDETAILS = "txtMessageBoxCaptionContactDetails";
        public const string IPA_TOASTHEADER = "txtTaskNotifierIncomingIPA";
        public const string MCA_TOASTHEADER = "txtTaskNotifierMissedCall";
        public const string CONNECTING_CDE_FAILED = "txtConnectingToServerFailed";
    }

    /// <summary>
    /// Status codes the engine passes on from the PTT server in CUIEvent.m_strCode.
    /// </summary>
    public static class ResponseCode
    {
        public const string ResponseCode100 = "100";
        public const string ResponseCode200 = "200";
        public const string ResponseCode202 = "202";
        public const string ResponseCode400 = "400";
        public const string ResponseCode408 = "408";
        public const string ResponseCode412 = "412";
        public const string ResponseCode500 = "500";
        public const string ResponseCode503 = "503";
    }

    public static class DBParamsConst
    {
        public const string ALERT_FILTER_TYPE = "ALERTFILTERTYPE";
        public const string ENABLE_TONES = "ENABLETONES";
    }

    /// <summary>
    /// The dispatcher's own presence as the server names it.
    /// </summary>
    public static class ConstantNotification
    {
        public const string PRESENCEAVAILABLE = "AVAILABLE";
        public const string PRESENCEDND = "DND";
    }

    /// <summary>
    /// Position of a flag in the ENABLETONES parameter.
    /// </summary>
    /// <summary>
    /// GPSStatus of a contact row, as the DB layer stores ModuleLoader.LocationTypes.
    /// </summary>
    public enum GPSStatus
    {
        NO_GPS_AVAILABLE = (int)ModuleLoader.LocationTypes.None,
        GPS_LOCATION = (int)ModuleLoader.LocationTypes.GPS,
        CELL_REFINED_GPS_AVAILABLE = (int)ModuleLoader.LocationTypes.CellInfo,
        GPS_EXPIRED = (int)ModuleLoader.LocationTypes.OldLocation
    }

    /// <summary>
    /// CallType column of the call logs.
    /// </summary>
    public enum CallType
    {
        CALL_1X1 = 1,
        CALL_ADHOC = 2,
        CALL_GROUP = 3,
        CALL_BROADCAST = 5
    }

    public enum TonePlayIndex
    {
        ON_CALL = 0,
        OTHER = 1,
        ON_DEMAND = 2
    }

    public enum AuditModuleType
    {
        Alerts,
        Calls,
        Contacts,
        Maps
    }

    /// <summary>
    /// Why the server refused a call; each is the call error code the contacts panel shows.
    /// </summary>
    public enum FailReason
    {
        DisabledUser = (int)DravaVel.Constants.Call_Error_Codes.FEATURE_NOT_SUPPORTED,
        MaximumGroupLimit = (int)DravaVel.Constants.Call_Error_Codes.MAX_CALL_LIMIT_REACHED,
        AllMemberOffline = (int)DravaVel.Constants.Call_Error_Codes.MEMBER_OFFLINE,
        AllMemberDND = (int)DravaVel.Constants.Call_Error_Codes.MEMBER_DND,
        Other = (int)DravaVel.Constants.Call_Error_Codes.BAD_REQUEST
    }

    /// <summary>
    /// Why an ad hoc call was not placed; each is the call error code the contacts panel shows.
    /// </summary>
    public enum CallFailedReason
    {
        MembersLimitExceeded = (int)DravaVel.Constants.Call_Error_Codes.ADHOC_MEMBERS_MORE_THAN_MAX,
        InsufficentMembers = (int)DravaVel.Constants.Call_Error_Codes.SCG_MEMBERS_ATLEAST_TWO
    }

    /// <summary>
    /// CurrentCallInfo.CallStatus values: 0 no call, 1 being set up, 2 connected.
    /// </summary>
    public enum DispatcherCallStatus
    {
        Idle = 0,
        Initiated = 1,
        Connected = 2,
        InputAudioNotAvail = 3
    }

    public enum DispatcherCallType
    {
        OneToOne = 1,
        Adhoc = 2,
        Group = 3,
        Broadcast = 5
    }

    /// <summary>
    /// Load state of the map page (frmMaps.LoadStatus) and of its scripts (frmMaps.ScriptStatus).
    /// </summary>
    public enum GeoBootStatus
    {
        NotLoaded = 0,
        Loading = 1,
        Failed = 2,
        Loaded = 3
    }

    public enum GeoScriptStatus
    {
        NotLoaded = 0,
        Loading = 1,
        Failed = 2,
        Loaded = 3
    }

    /// <summary>
    /// _activationFailed values: the activation dialog is shown again while it is NotActivated.
    /// </summary>
    public enum ActivationStatus
    {
        Activated = 0,
        NotActivated = 1
    }

    public enum WindowMessage
    {
        WM_SYSCOMMAND = 0x0112
    }

    public enum SystemCommand
    {
        SC_MAXIMIZE = 0xF030,
        SC_RESTORE = 0xF120
    }

    /// <summary>
    /// frmMonitoredGroups: result of a drop, the LED picture of a slot and where a dragged group
    /// comes from (CMonitoredGroup.nSourceForm).
    /// </summary>
    public enum eEventResult
    {
        EVENT_OK = 0,
        EVENT_FAILURE = 1
    }

    public enum eLedImage
    {
        LED = 0,
        LED_SEND_RECEIVED = 1,
        LED_SEND_RECEIVED_CAMPED_LISTENING = 2
    }

    public enum eMonitoredDragSource
    {
        HISTORYVIEW = 1,
        NOTMONITOREDVIEW = 2
    }
}

namespace DravaVel
{
    /// <summary>
    /// DispatcherSettings parameter names and values the console reads and writes, and the call
    /// error codes the contacts panel shows.
    /// </summary>
    public static class Constants
    {
        public const string TRUE = "true";
        public const string FALSE = "false";
        public const string TRUE_KEY = "TRUE";
        public const string FALSE_KEY = "FALSE";
        public const string VALUE_0 = "0";
        public const string VALUE_1 = "1";
        public const int ZERO = 0;
        public const string EMPTY = "";
        public const string COMMA_SEPARATOR = ", ";

        public const string ALERTEXPIRY = "ALERTEXPIRY";
        public const string ALERTFILTERTYPE = "ALERTFILTERTYPE";
        public const string ALERTREMINDERDURATION = "ALERTREMINDERDURATION";
        public const string ALERTREMINDERFREQUENCY = "ALERTREMINDERFREQUENCY";
        public const string ALERTREMINDERREPEATCOUNT = "ALERTREMINDERREPEATCOUNT";
        public const string APPLICATIONFONT = "APPLICATIONFONT";
        public const string AUTORECORDING = "AUTORECORDING";
        public const string BACKUPINTERVAL = "BACKUPINTERVAL";
        public const string BACKUPPATH = "BACKUPPATH";
        public const string BACKUPSTORAGESPACE = "BACKUPSTORAGESPACE";
        public const string BACKUPTIMEOFTHEDAY = "BACKUPTIMEOFTHEDAY";
        public const string DATEFORMAT = "DATEFORMAT";
        public const string DEVICE_AUDIO_INPUT = "DEVICE_AUDIO_INPUT";
        public const string DEVICE_AUDIO_OUTPUT = "DEVICE_AUDIO_OUTPUT";
        public const string DEVICE_HID_PTT = "DEVICE_HID_PTT";
        public const string EXPORTRECORDFILEPATH = "EXPORTRECORDFILEPATH";
        public const string EXPORTRECORDFILETYPE = "EXPORTRECORDFILETYPE";
        public const string GPSEXPIRY = "GPSEXPIRY";
        public const string HEADERFONT = "HEADERFONT";
        public const string ISALERTREMINDERENABLED = "ISALERTREMINDERENABLED";
        public const string LOGBACKUPSERVICEMODE = "LOGBACKUPSERVICEMODE";
        public const string LOGLEVEL = "LOGLEVEL";
        public const string ONDEMANDDURATION = "ONDEMANDDURATION";
        public const string ONDEMANDINTERVAL = "ONDEMANDINTERVAL";
        public const string REPORTFORMAT = "REPORTFORMAT";
        public const string REPORTINGTIMEOFTHEDAY = "REPORTINGTIMEOFTHEDAY";
        public const string REPORTINTERVAL = "REPORTINTERVAL";
        public const string SCHEDULEDREPORTTYPE = "SCHEDULEDREPORTTYPE";
        public const string SHOWEXCEPTION = "SHOWEXCEPTION";
        public const string TIMEFORMAT = "TIMEFORMAT";
        public const string TONES_ON_CALL = "TONES_ON_CALL";

        public enum Call_Error_Codes
        {
            ADHOC_MEMBERS_MORE_THAN_MAX = 1,
            FEATURE_NOT_SUPPORTED = 2,
            MAX_CALL_LIMIT_REACHED = 3,
            MEMBER_OFFLINE = 4,
            MEMBER_DND = 5,
            BAD_REQUEST = 6,
            SCG_MEMBERS_ATLEAST_TWO = 7
        }
    }
}
