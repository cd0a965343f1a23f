/*
 * Defines named constants. Most are the text keys for application settings, such as expiry timers,
 * fonts, tones, audio devices, on-demand location limits and update paths. A few are integer or
 * string codes for log upload, backup and archival outcomes. All members are `const`, so their
 * values are copied into each assembly that uses them at compile time, and changing a value needs
 * those assemblies rebuilt. Most keys are all uppercase, but some are mixed case, so a
 * case-sensitive lookup must use the exact text.
 */
using System.Windows.Forms;


namespace ModuleLoader
{
    /// <summary>
    /// Static, so it cannot be instantiated and holds only compile-time constants.
    /// </summary>
    public static class ParamName
    {
        public const string strCallAlertExpiry = "CALLALERTEXPIRY";
        public const string strAlertExpiry = "ALERTEXPIRY";
        public const string strGpsExpiry = "GPSEXPIRY";
        public const string strNetworkExpiry = "NETWORKDOWNTIMER";
        /// <summary>
        /// The constant is named for map service checks, but its text is MAPRETRYINTERVAL, so
        /// lookups match on that text, not on the constant's name.
        /// </summary>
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
        public const string strSel_Opacity="SEL_OPACITY";
        public const string strSett_BgCol = "SETT_BGCOL";
        public const string strSett_FSize = "SETT_FSIZE";
        public const string strSett_Opacity = "SETT_OPACITY";
        public const string strTimeFormat = "TIMEFORMAT";
        public const string strTotalTlvSize = "TOTALTLVSIZE";

        /// <summary>
        /// The key text is DBDATASETNAME, unlike the constant's name, so it is the value that must
        /// match the stored setting.
        /// </summary>
        public const string strDSNName ="DBDATASETNAME";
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
        /// Shares the value CURRENTAPPLICATIONVERSION with strApplicationVersion, so both constants
        /// read and write the same setting.
        /// </summary>
        public const string strCurrentAppVersion = "CURRENTAPPLICATIONVERSION";
        public const string strAppVersionAtServer = "APPLICATIONVERSIONATSERVER";
        public const string strContactDeletionExpiry = "CONTACTDELETIONEXPIRY";
        //Scheduled Report Generation
        public const string strReportFormat = "REPORTFORMAT";
        public const string strReportingInterval = "REPORTINTERVAL";
        public const string strReportingTimeOfTheDay = "REPORTINGTIMEOFTHEDAY";
        public const string strScheduledReportType = "SCHEDULEDREPORTTYPE";
        /// <summary>
        /// Same text as strCurrentAppVersion, so either constant reaches one stored entry.
        /// </summary>
        public const string strApplicationVersion = "CURRENTAPPLICATIONVERSION";
        public const string strDatabaseVersion = "DBSCHEMAVERSION";       

        public const string strPushAndHold = "PUSHTOTALK";
        public const string strShowExceptionDialog = "SHOWEXCEPTION";
        public const string strLogLevel = "LOGLEVEL";
        public const string strLogBackupUploadMode = "LOGBACKUPSERVICEMODE";
        public const string strLanguageID = "LANGUAGEID";

        // added for presence
        public const string strPresenceLocationUpdateInterval = "PRESENCELOCATIONUPDATEINTERVAL";
        public const string strMapVersion = "MAPVERSION";

        public const string strEnableTones = "ENABLETONES";
        public const string strBackupPath = "BACKUPPATH";
        public const string strExportRecordFilePath = "EXPORTRECORDFILEPATH";
        public const string strExportRecordFileType = "EXPORTRECORDFILETYPE";
        /// <summary>
        /// Mixed-case "Temp" breaks the uppercase pattern of the other keys, so a case-sensitive
        /// match needs exactly this spelling.
        /// </summary>
        public const string strDispatcherTempPath = "Temp";


        public const string strIpaToneName    = "IPATONENAME";
        public const string strMcaToneName    = "MCATONENAME";
        public const string strCallTone       = "CALLTONE";
        public const string strOtherTone      = "OTHERTONE";

        public const string strODLSelectedDuration = "ONDEMANDDURATION";

        public const string strODLSelectedInterval = "ONDEMANDINTERVAL";        
        public const string strODLGuardTime = "ONDEMANDGUARDTIME";

        public const string strODLMaxContiniousCount = "ODLMAXCONTINIOUSCOUNT";
        public const string strODLMaxSnapshotCount = "ODLMAXSNAPSHOTCOUNT";
        public const string strODLMaxMembersCount = "ODLMAXMEMBERCOUNT";

        /// <summary>
        /// The defaults fall inside the limits below: interval 300 lies within 60..3600, and
        /// duration 3600 lies within 60..86400.
        /// </summary>
        public const int m_nOndemandDefaultInterval = 300;
        public const int m_nOndemandDefaultDuration = 3600;

        public const int m_nOndemandMinDuration = 60;
        /// <summary>
        /// 24 * 3600 is folded at compile time to 86400, which is 24 times the default duration.
        /// </summary>
        public const int m_nOndemandMaxDuration = 24 * 3600;
        public const int m_nOndemandMinInterval = 60;
        public const int m_nOndemandMaxInterval = 3600;


        public const string strDisplayAlertType = "ALERTFILTERTYPE";

        public const string MaxMonitorGroups = "MAXMONITORGROUPS";
        /// <summary>
        /// The three device keys share the DEVICE_ prefix, which sets them apart from the other
        /// settings keys.
        /// </summary>
        public const string AUDIO_INPUT = "DEVICE_AUDIO_INPUT";
        public const string AUDIO_OUTPUT = "DEVICE_AUDIO_OUTPUT";
        public const string HID_PTT = "DEVICE_HID_PTT";

        public const string strBackStorageSpace = "BACKUPSTORAGESPACE";
        public const string strTonesOnCall = "TONES_ON_CALL";
        public const string strToastMsg = "TOAST_MESSAGE_ENABLED";

        /*Alert Reminder Tone*/
        public const string bIsAlertReminderEnabled = "ISALERTREMINDERENABLED";
        /// <summary>
        /// bIsAlertReminderEnabled, despite its prefix, is a string key like its neighbours, not a
        /// bool.
        /// </summary>
        public const string strAlertReminderDuration = "ALERTREMINDERDURATION";
        public const string strAlertReminderFrequency = "ALERTREMINDERFREQUENCY";
        public const string strAlertReminderRepeatCount = "ALERTREMINDERREPEATCOUNT";

        //Log Backup/Upload Serveice Modes
        public const int SetLogUploadRLSFlag = 501;
        /// <summary>
        /// With SetLogUploadRLSFlag these form the contiguous codes 501..507, held as int, unlike
        /// the string keys around them.
        /// </summary>
        public const int LogUploadReqByServer = 502;
        public const int LogUploadReqByLauncher = 503;
        public const int LogUploadRespSuccess = 504;
        public const int LogUploadRespFailure = 505;
        public const int LogUploadToCloudSuccess = 506;
        public const int LogUploadToCloudFailure = 507;

        /// <summary>
        /// An int code, while the backup outcomes just below are strings "0" and "3", so those
        /// outcomes compare as text, not numbers.
        /// </summary>
        public const int DataBackupStatus = 190;
        public const string strDataBackupSuccess = "0";
        public const string strDataBackupFailure = "3";

        // Cold Storeage / Archival
        public const string strArchivalSuccess = "5";
        /// <summary>
        /// Archival outcomes "5" and "6" do not overlap the backup outcomes "0" and "3", so one
        /// status string tells the two kinds apart.
        /// </summary>
        public const string strArchivalFailed = "6"; 

        public const string strMapRadiusType   = "MAPRADIUSTYPE";

        //Common LCMS constants
        public const string strLcmsDontShwClientMsg = "LcmsDontShwClientMsgFlag";
        /// <summary>
        /// These keys are mixed case, unlike most keys here, so a case-sensitive lookup must match
        /// this spelling exactly.
        /// </summary>
        public const string strLcmsDontShwDeviceMsg = "LcmsDontShwDeviceMsgFlag";
        public const string strLcmsDontShwUpdateAvailMsg = "LcmsDontShwUpdateAvailMsgFlag";
        public const string strLCMS_wyuPath = "LcmsUpgradePath";        
        public const string strLCMS_FeatureSetFlag = "LcmsFlag";       
        
       
    }
}
