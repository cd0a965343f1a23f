/*
 * Holds shared report constants: enums for output format and scheduled report category, language
 * names with their resource file names, and uppercase action keywords. The enums declare alias
 * names that share one number, so either spelling parses to the same value, and the static classes
 * expose only const strings, which the compiler copies into each caller.
 */
namespace ReportsCommonInterfaceInfrastructure
{
    /// <summary>
    /// Excel is 0, WinWord 1 and PDF 2; Word is a second name for 1, so parsing "Word" or "WinWord"
    /// gives the same value.
    /// </summary>
    public enum ReportFormats
    {
        Excel = 0,
        WinWord, 
        PDF,
        Word = WinWord
    }
    /// <summary>
    /// Numbered All 0, Alerts 1, Calls 2, Audit 3, Location 4, unlike ReportType where Audit is 0
    /// and Location 3; casting by number from ScheduledReportType.Audit (3) yields
    /// ReportType.Location.
    /// </summary>
    public enum ScheduledReportType
    {
        All = 0,
        Alerts,
        Calls,
        Audit,
        Location,
        Alert = Alerts,
        Call = Calls
    }
    /// <summary>
    /// Language names and resource base names; only English uses the plain Resources name, while
    /// French and Kannada share a MyResource. prefix followed by the language.
    /// </summary>
    public static class ReportsConstantValue {
        public const string DefaultLangauge = "English";
        public const string French = "French";
        public const string Kannada = "Kannada";
        public const string EnglishResourceFileName = "Resources";
        public const string KannadaResourceFileName = "MyResource.Kannada";
        public const string FrenchResourceFileName = "MyResource.French";
    }

    /// <summary>
    /// Action keywords in upper case; matching is done on the string value, not the field name.
    /// </summary>
    public static class ActionNames
    {
        public const string strInitialization = "INITIALIZATION";
        public const string strSubscriptionStatus = "GETSUBSCRIPTIONSTATUS";
        public const string strCapabilities = "CAPABILITIES";
        public const string strActivation = "ACTIVATION";
        public const string strLogin = "LOGIN";
        public const string strEngineCapabilities = "ENGINECAPABILITIES";
        public const string strSubscriberDetails = "GETSUBSCRIBERDETAILS";
        public const string strMaxMemForAdhocCall = "MAXMEMBERFORADHOCCALL";
        public const string strWakeUpTrigger = "WAKEUPTRIGGER";
        public const string strSyncStatus = "SYNCSTATUS";
        public const string strContactFetching = "CONTACTFETCHING";
        public const string strGroupFetching = "GROUPFETCHING";
        public const string strGroupMemberFetching = "GROUPMEMBERFETCHING";
        public const string strContacts = "CONTACTS";
        public const string strGroups = "GROUPS";
        public const string strGroupMembers = "GROUPMEMBERS";
        public const string strAppStart = "APPSTART";
        public const string strSelfPresenceNotification = "SELFPRESENCENOTIFICATION";
        public const string strPresenceLocationNotification = "CONTACTPRESENCELOCATIONNOTIFICATION";
        public const string strRegistartionStatus = "REGISTRATIONSTATUS";
        public const string strIPA = "IPA";
        public const string strCall = "CALL";
        /// <summary>
        /// This value contains a space, unlike the other keywords.
        /// </summary>
        public const string strFloor = "FLOOR TRANSITION";
        public const string strUnint = "UNINITIALIZE";
        public const string strLogOut = "LOGOUT";
        public const string strNewAdhocGroup = "NEWADHOCGROUP";
        public const string strSettingsChanged = "DISPATCHERSETTINGSCHANGED";
        public const string strSubscriberConfiguration = "GETSUBSCRIBERCONFIGURATION";
        public const string strCallAlertNotification ="CALLALERTNOTIFICATION";
        public const string strGPSExpiry ="GPSEXPIRY";
        /// <summary>
        /// The value is ALERTEXPIRY rather than a form of the field name, so text lookups must use
        /// this value.
        /// </summary>
        public const string strIPAExpiry = "ALERTEXPIRY";
        public const string strMonitorGroup = "MONITORGROUP";
        public const string strContactModification = "CONTACTMODIFICATION";
        public const string strLocalGroups = "LOCALGROUPS";
        public const string strCampedGroups = "CAMPEDGROUP";
        public const string strBackup = "BACKUP";
        public const string strArchival = "ARCHIVAL";
        public const string strPartialService = "PARTIALSERVICE";
    }

}
