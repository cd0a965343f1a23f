/*
 * Declares shared constants: int-based enums for alert, call, audit, filter, media, notification
 * and log-message values, plus ParamName, a static class of string keys for configuration
 * parameters together with a few integer bounds and status codes. Most enum members carry explicit
 * numbers, so their values do not depend on declaration order; ExportFileType and eLogMesssageType
 * are the exceptions and are numbered implicitly from 0. Nothing here holds state or runs code.
 */
using System.Windows.Forms;

namespace ArchivalViewer
{
    /// <summary>
    /// Zero is UnAttended, so a field of this type that was never assigned reads as UnAttended; the
    /// values run from 0 to 5 without gaps.
    /// </summary>
    public enum ActionStatus : int
    {
        UnAttended = 0,
        Parked = 1,
        Attended = 2,
        Completed = 3,
        Expiring = 4,
        Expired = 5
    }

    /// <summary>
    /// Any takes 0, which is also the default of an unassigned AlertTypes value, and the five
    /// concrete kinds take 1 to 5.
    /// </summary>
    public enum AlertTypes : int
    {
        Any = 0,
        IpaAlert = 1,
        OneToOneMissedCallAlert = 2,
        AdhocGroupMissedCall = 3,
        PreArrangedGroupMissedCallAlert = 4,
        BroadcastMissedCallAlert = 5,
    }

    /// <summary>
    /// As with AlertTypes, Any takes 0, which leaves 1 to 3 for the concrete audit sources.
    /// </summary>
    public enum AuditTypes : int
    {
        Any = 0,
        DispatcherOperation = 1,
        ServerOperation = 2,
        NetworkOperations = 3,
    }

    /// <summary>
    /// Disconnected is 0, so a CallSatus that was never set reads as Disconnected rather than
    /// Active.
    /// </summary>
    public enum CallSatus : int
    {
        Disconnected = 0,
        Active = 1,
    }

    /// <summary>
    /// Any sits at 0, ahead of five concrete call kinds numbered 1 to 5.
    /// </summary>
    public enum CallTypes : int
    {
        Any = 0,
        OneToOneCall = 1,
        AdhocCall = 2,
        PreArrangedCall = 3,
        JoinGroupCall = 4,
        BroadcastCall = 5,
    }

    /// <summary>
    /// Any is again 0, so an unset Direction matches neither Incoming nor Outgoing.
    /// </summary>
    public enum Direction : int
    {
        Any = 0,
        Incoming = 1,
        Outgoing = 2,
    }

    /// <summary>
    /// With no explicit values, WAV gets 0 and AMR gets 1 from declaration order, so inserting a
    /// member before AMR would change its number.
    /// </summary>
    public enum ExportFileType : int
    {
        WAV,
        AMR
    }

    /// <summary>
    /// Unlike the alert, audit and call enums, this one has no Any member, so 0 means Alerts.
    /// </summary>
    public enum FilterType : int
    {
        Alerts = 0,
        CallLogs = 1,
        AuditLogs = 2,
    }

    /// <summary>
    /// Success is 0, the default for an unassigned MediaStatus.
    /// </summary>
    public enum MediaStatus : int
    {
        Success = 0,
        Failure = 1,
    }

    /// <summary>
    /// Uses the same 0 for Success and 1 for Failure as MediaStatus, then adds Info, CallSuspended
    /// and SuccessWithoutTone as 2 to 4.
    /// </summary>
    public enum NotificationStatus : int
    {
        Success = 0,
        Failure = 1,
        Info = 2,
        CallSuspended = 3,
        SuccessWithoutTone = 4,
    }

    /// <summary>
    /// Mostly uppercase string keys for configuration parameters, followed by integer bounds for
    /// the on-demand settings and numeric status codes; because these are const, their values are
    /// embedded at compile time in any code that uses them.
    /// </summary>
    public static class ParamName
    {
        public const string strCallAlertExpiry = "CALLALERTEXPIRY";
        public const string strAlertExpiry = "ALERTEXPIRY";
        public const string strGpsExpiry = "GPSEXPIRY";
        public const string strNetworkExpiry = "NETWORKDOWNTIMER";
        public const string strMapServiceCheckExpiry = "MAPRETRYINTERVAL";
        public const string strWakeupTrigger = "WAKEUPTRIGGER";
        public const string strAutoRecording = "AUTORECORDING";
        public const string strAutoTrack = "AUTOTRACK";
        public const string strBackupInterval = "BACKUPINTERVAL";
        public const string strConnectionReattempts = "CONNECTIONREATTEMPTS";
        public const string strDateFormat = "DATEFORMAT";
        public const string strDBPassword = "DBPASSWORD";
        public const string strDBUsername = "DBUSERNAME";
        public const string strHeartBeatPingMilli = "HEARTBEATPINGMILLI";
        public const string strHeartBeatPingSec = "HEARTBEATPINGSEC";
        public const string strLanguage = "LANGUAGE";
        public const string strMapLanguage = "MAPLANGUAGE";
        public const string strPayLoadSizePosition = "PAYLOADSIZEPOSITION";
        public const string strPersistanceStorageInterval = "PERSISTANCESTORAGEINTERVAL";
        public const string strReConnectionInterval = "RECONNECTIONINTERVAL";
        public const string strRecordingPath = "RECORDINGPATH";
        public const string strSel_BgCol = "SEL_BGCOL";
        public const string strSel_FSize = "SEL_FSIZE";
        public const string strSel_Opacity = "SEL_OPACITY";
        public const string strSett_BgCol = "SETT_BGCOL";
        public const string strSett_FSize = "SETT_FSIZE";
        public const string strSett_Opacity = "SETT_OPACITY";
        public const string strTimeFormat = "TIMEFORMAT";
        public const string strTotalTlvSize = "TOTALTLVSIZE";
        public const string strDSNName = "DBDATASETNAME";
        public const string strHeartBeatCheck = "HBCHECK";
        public const string strHeartBeatThreshold = "HBTHRESHOLD";
        public const string strDefaultlat = "DEFAULTLATITUDE";
        public const string strDefaultlong = "DEFAULTLONGITUDE";
        public const string strDefaultZoom = "DEFAULTZOOM";
        public const string strLocationUpdateInterval = "LOCATIONUPDATEINTERVAL";
        public const string strRecordingInDB = "RECORDINDB";
        public const string strDeleteRecordedFileAfterStoring = "DELETERECORDEDFILE";
        public const string strWyUpdateExpiryInterval = "WYUPDATEEXPIRYINTERVAL";
        public const string strWyUpdateServerPath = "WYUPDATESERVERPATH";
        public const string strWyUpdateUpgradePath = "WYUPDATEUPGRADEPATH";
        public const string strBackupTimeOfTheDay = "BACKUPTIMEOFTHEDAY";
        public const string strArchivalInterval = "ARCHIVALINTERVAL";
        public const string strApplicationFont = "APPLICATIONFONT";
        public const string strHeaderFont = "HEADERFONT";
        public const string strIsMapLicensed = "ISMAPLICENCED";
        public const string strIsPartialService = "PARTIALSERVICE";
        /// <summary>
        /// strApplicationVersion further down holds this same string, so the two names are
        /// interchangeable.
        /// </summary>
        public const string strCurrentAppVersion = "CURRENTAPPLICATIONVERSION";
        public const string strAppVersionAtServer = "APPLICATIONVERSIONATSERVER";
        public const string strContactDeletionExpiry = "CONTACTDELETIONEXPIRY";

        public const string strReportFormat = "REPORTFORMAT";
        public const string strReportingInterval = "REPORTINTERVAL";
        public const string strReportingTimeOfTheDay = "REPORTINGTIMEOFTHEDAY";
        public const string strScheduledReportType = "SCHEDULEDREPORTTYPE";
        /// <summary>
        /// Same value as strCurrentAppVersion.
        /// </summary>
        public const string strApplicationVersion = "CURRENTAPPLICATIONVERSION";
        public const string strDatabaseVersion = "DBSCHEMAVERSION";
        public const string strPushAndHold = "PUSHTOTALK";
        public const string strShowExceptionDialog = "SHOWEXCEPTION";
        public const string strLogLevel = "LOGLEVEL";
        public const string strLogBackupUploadMode = "LOGBACKUPSERVICEMODE";
        public const string strLanguageID = "LANGUAGEID";
        public const string strPresenceLocationUpdateInterval = "PRESENCELOCATIONUPDATEINTERVAL";
        public const string strMapVersion = "MAPVERSION";
        public const string strEnableTones = "ENABLETONES";
        public const string strBackupPath = "BACKUPPATH";
        public const string strExportRecordFilePath = "EXPORTRECORDFILEPATH";
        public const string strExportRecordFileType = "EXPORTRECORDFILETYPE";
        /// <summary>
        /// This value is mixed case, unlike the uppercase keys around it.
        /// </summary>
        public const string strDispatcherTempPath = "ArchivalTempFiles";
        public const string strIpaToneName = "IPATONENAME";
        public const string strMcaToneName = "MCATONENAME";
        public const string strCallTone = "CALLTONE";
        public const string strOtherTone = "OTHERTONE";
        public const string strODLSelectedDuration = "ONDEMANDDURATION";
        public const string strODLSelectedInterval = "ONDEMANDINTERVAL";
        public const string strODLGuardTime = "ONDEMANDGUARDTIME";
        public const string strODLMaxContiniousCount = "ODLMAXCONTINIOUSCOUNT";
        public const string strODLMaxSnapshotCount = "ODLMAXSNAPSHOTCOUNT";
        public const string strODLMaxMembersCount = "ODLMAXMEMBERCOUNT";
        /// <summary>
        /// The default interval of 300 lies inside the range of 60 to 3600 set by
        /// m_nOndemandMinInterval and m_nOndemandMaxInterval.
        /// </summary>
        public const int m_nOndemandDefaultInterval = 300;
        /// <summary>
        /// The default duration of 3600 lies inside the range of 60 to 86400 set by the min and max
        /// duration constants, and it equals the maximum interval.
        /// </summary>
        public const int m_nOndemandDefaultDuration = 3600;
        public const int m_nOndemandMinDuration = 60;
        public const int m_nOndemandMaxDuration = 86400;
        /// <summary>
        /// The minimum interval equals the minimum duration, both 60.
        /// </summary>
        public const int m_nOndemandMinInterval = 60;
        public const int m_nOndemandMaxInterval = 3600;


        public const string strDisplayAlertType = "ALERTFILTERTYPE";
        /// <summary>
        /// This constant has no str prefix, but like most members of this class it is a string key.
        /// </summary>
        public const string MaxMonitorGroups = "MAXMONITORGROUPS";

        public const string AUDIO_INPUT = "DEVICE_AUDIO_INPUT";
        public const string AUDIO_OUTPUT = "DEVICE_AUDIO_OUTPUT";
        public const string HID_PTT = "DEVICE_HID_PTT";
        public const string strBackStorageSpace = "BACKUPSTORAGESPACE";
        public const string strTonesOnCall = "TONES_ON_CALL";
        public const string strToastMsg = "TOAST_MESSAGE_ENABLED";
        /// <summary>
        /// The b prefix suggests a flag, but this is a string key like its neighbours.
        /// </summary>
        public const string bIsAlertReminderEnabled = "ISALERTREMINDERENABLED";
        public const string strAlertReminderDuration = "ALERTREMINDERDURATION";
        public const string strAlertReminderFrequency = "ALERTREMINDERFREQUENCY";
        public const string strAlertReminderRepeatCount = "ALERTREMINDERREPEATCOUNT";

        /// <summary>
        /// Codes 501 to 507 are consecutive, one for each log-upload step or outcome;
        /// DataBackupStatus uses 190, outside that block.
        /// </summary>
        public const int SetLogUploadRLSFlag = 501;
        public const int LogUploadReqByServer = 502;
        public const int LogUploadReqByLauncher = 503;
        public const int LogUploadRespSuccess = 504;
        public const int LogUploadRespFailure = 505;
        public const int LogUploadToCloudSuccess = 506;
        public const int LogUploadToCloudFailure = 507;
        public const int DataBackupStatus = 190;
        /// <summary>
        /// Backup outcomes are stored as strings, not ints: success is "0" and failure is "3".
        /// </summary>
        public const string strDataBackupSuccess = "0";
        public const string strDataBackupFailure = "3";
    }

    /// <summary>
    /// With no explicit values, DEBUG through WARN take 0 to 3 in declaration order, so WARN has a
    /// larger value than ERROR if the levels are compared numerically.
    /// </summary>
    public enum eLogMesssageType
    {
        DEBUG,
        INFO,
        ERROR,
        WARN
    };
}
