/*
 * Holds the string keys the launcher uses to look up menu texts, icons, splash-screen texts,
 * notification and error messages, and message-box button captions. Each member is a public static
 * string field, not const or readonly, so it is set when the class is first used and any code may
 * reassign it, changing the key for every later reader. A lookup uses the value of a field, not
 * its name, and several names differ from the values they hold.
 */
namespace AppLauncher
{
    public class CResourceKeys
    {
       /// <summary>
       /// Keys for the captions of the main menu's relaunch and exit items.
       /// </summary>
       public static  string mainMenuRelaunchText = "mainMenuRelaunchText";
       public static string mainMenuExitText = "mainMenuExitText";   
       /// <summary>
       /// Unlike most keys here, this value has no prefix and does not repeat the field name; the
       /// value is what must match.
       /// </summary>
       public static string strAppIconName = "AppIcon";       
       public static  string strWaitForProcessExitMsg = "waitForProcessExitMsg";
       public static  string strApplauncherInitFailed = "txtApplauncherInitFailed";
       public static string strUpgradeRequired = "upgraderequired";
       public static string strUpdationFailed = "updationFailed";
       public static string strUpgrade = "txtUpgradeNotify";
       /// <summary>
       /// Three notification-icon keys for information, failed upgrade and available upgrade, each
       /// written in lower case.
       /// </summary>
       public static  string strNotificationIconInformation = "notificationdispatcherinformation";
       public static string strNotificationIconUpgradeFailed = "notificationupgradefailure";
       public static string strNotificationIconUpgradeAvailable = "notificationupgradeavailable";
       /// <summary>
       /// Icon keys that carry neither a txt nor an img prefix.
       /// </summary>
       public static string strIconUpgrade = "upgradeIcon";
       public static string strIconClose = "closeIcon";
       public static string strIconRelaunch = "launchIcon";
       public static string strIconApplication = "applicationIcon";
       public static string strIconService = "serviceIcon";
       /// <summary>
       /// Backup failure keys; each value is its field name without the str prefix.
       /// </summary>
       public static string strBackupFailed = "backupFailed";
       public static string strBackupLowDiskSpace = "backupLowDiskSpace";
       public static  string strBackupTargetSpaceFull = "backupTargetSpaceFull";

       public static string strMainMenuTakeLogBackupText = "mainMenuTakeLogBackupText";
       public static string strIconTakeLogBackup = "takeLogBackup";

       /// <summary>
       /// Keys for the three stages of fetching a configuration file: in progress, succeeded and
       /// failed.
       /// </summary>
       public static   string strDownloadingConfigFile = "downloadingConfigFile";
       public static  string strSuccessfullyDownloadedConfigFile = "successfullyDownloadedConfigFile";
       public static  string strFailedToDownloadConfigFile = "failedToDownloadConfigFile";
       /// <summary>
       /// Log-backup failure keys, one per cause; strLogFailedInvakidKey holds
       /// logBackUpFailed_InvalidKey, so search by the value when matching entries.
       /// </summary>
       public static  string strLogFailedInvakidKey = "logBackUpFailed_InvalidKey";
       public static  string strLogFailedTimeDiff = "logBackUpFailed_TimeDifference";
       public static  string strLogFailedGenericException = "logBackUpFailed_GenericException";
       public static  string strDBSchemaMisMatch = "DBSchemaMisMatch";

       public static string strPostgresFailedToLaunch = "PostgresFailedToLaunch";
       public static string strGenericExceptioninConfig = "ConfigGenericException";
       public static string strOdbcException = "OdbcException";


       public static string SplashImage = "Splash";
       public static string splashHeader = "txtGenericApplicationName";
       public static string appLauncherTooltip = "txtAppLauncherTooltip";
       public static string splashVersion = "SplashScreenDispatcherVersion";
       public static string splashCopyWrite = "SplashScreenDispatcherCopywrite";
       public static string validatingPrerequisites = "SplashScreenValidatingPrerequisites";
       public static string checkingMapConfig = "SplashScreenCheckingMapConfig";
       public static string launchingDispatchConsoleModules = "SplashScreenLoadingModules";

       /// <summary>
       /// Keys for a service-address timeout, a recovery failure and the ways the dispatcher UI can
       /// stop.
       /// </summary>
       public static string strServiceAddressTimeout = "txtServiceAddressTimeout";
       public static string strFailedToRecover = "txtFailedToRecover";
       public static string strFailedToUploadLogsForRecovery = "txtFailedToUploadLogsForRecovery";
       public static string strDispatcherUICrashed = "txtDispatcherUICrashed";
       public static string strDispatcherUILoggedOut = "txtDispatcherUILoggedOut";
       public static string strDispatcherUIForcedLoggedOut = "txtDispatcherUIForcedLoggedOut";

       /// <summary>
       /// Recovery keys and the three refusals shown when a relaunch is asked for during exit,
       /// recovery or logout.
       /// </summary>
       public static string strRecoveryRequired = "txtRecoveryRequired";
       public static string strRecoverySuccessfull = "txtRecoverySuccessfull";
       public static string strCannotRelaunchWhileExiting = "txtCannotRelaunchWhileExiting";
       public static string strCannotRelaunchWhileRecovering = "txtCannotRelaunchWhileRecovering";
       public static string strCannotRelaunchWhileLoggingOut = "txtCannotRelaunchWhileLoggingOut";

       public static string strRelaunchInProgress = "txtRelaunchInProgress";
       public static string strRelaunchedSuccessfully = "txtRelaunchedSuccessfully";
       public static string strDispatcherIsAlreadyRunning = "txtDispatcherIsAlreadyRunning";
       public static string strMonitoringStopped = "txtMonitoringStopped";
       public static string strMaxCrashReached = "txtMaxCrashReached";

       public static string strBackupSpaceCritical = "txtBackupSpaceCritical";

       /// <summary>
       /// The value spells Manual in full although the field name does not.
       /// </summary>
       public static  string strMaualLogBackUpSuccess = "txtManualLogBackupSuccess";

       /// <summary>
       /// Keys for the manual database backup flow: progress, duplicate request, success,
       /// confirmation, header, menu icon and path.
       /// </summary>
       public static string strManualDBBcpInProcess = "txtManualDBBackupInProcess";
       public static string strManualDBBcpAlreadyInProcess = "txtManualDBBackupAlreadyInProcess";
       /// <summary>
       /// Same value as strManualLogBcpProcessingIcon, so both backup flows resolve to one image
       /// entry.
       /// </summary>
       public static string strManualDBBcpProcessingIcon = "imgProcessing";
       public static string strManualDBBcpSuccess = "txtManualDBBackupSuccess";
       public static string strManualDBBcpConfirmMsg = "txtManualDBBcpConfirmMsg";
       /// <summary>
       /// Despite Log in its name, this field holds the key for the database-backup header text.
       /// </summary>
       public static string strMainMenuTakeLogBackupHdrText = "txtMainMenuTakeDBBackupHdrText";
       public static string strToolStripMenuTakeDBBackupIcon = "imgTakeDBBackup";       
       /// <summary>
       /// Path text key for a manual database backup; the next field covers a scheduled data backup
       /// already running.
       /// </summary>
       public static string strManualDbBcpPath ="txtManualDBBcpPath";
        public static string strScheduleDataBackupInprocess = "txtScheduleDataBackupInprocess";

       public static  string strManualLogBcpAlreadyInProcess = "txtManualLogBackupAlreadyInProcess";
       public static  string strManualLogBcpConfirmMsg = "txtManualLogBackupConfirmMsg";
       public static  string strManualLogBcpPopuphdr = "txtManualLogBackupPopuphdr";
       public static  string strManualLogBcpInProcess = "txtManualLogBackupInProcess";
       public static string strManualLogBcpProcessingIcon = "imgProcessing";
       public static  string strManualLogBcpPath="txtManualLogBcpPath";

       /// <summary>
       /// Caption key for the menu entry that starts a database backup;
       /// strToolStripMenuTakeDBBackupIcon holds its image.
       /// </summary>
       public static  string strToolStripMenuTakeDBBackupText = "txtToolStripMenuTakeDBBackupText";

       /// <summary>
       /// Launcher keys for missing application or config files, a missing, empty or malformed web
       /// URI key, database start failure and each log upload outcome.
       /// </summary>
       public static  string strALAppFilenotFound = "txtALAppFilenotFound";
       public static  string strALAppConfigFileNotFound = "txtALAppConfigFileNotFound";
       public static  string strALwebcarduriKeyNotFound = "txtALwebcarduriKeyNotFound";
       public static  string strALwebcarduriEmpty = "txtALwebcarduriEmpty";
       public static  string strALwebcarduriewrongformat = "txtALwebcarduriewrongformat";
       public static  string strALPostgreFailedtoStart = "txtALPostgreFailedtoStart";
       public static  string strALLoguploadFailedUINotRunning = "txtALLoguploadFailedUINotRunning";
       public static  string strALLogUploadToCloudSuccess = "txtALLogUploadToCloudSuccess";
       public static  string strALLogUploadToCloudFailed = "txtALLogUploadToCloudFailed";
       public static  string strALLogUploadToRLSSuccess = "txtALLogUploadToRLSSuccess";
       public static  string strALLogUploadToRLSFailed = "txtALLogUploadToRLSFailed";
       public static  string strALLogUploadFailedPath = "txtALLogUploadFailedPath";
       /// <summary>
       /// Captions for message-box buttons, one key per standard button.
       /// </summary>
       public static string strMessageBoxAbortButton = "txtMessageBoxAbortButton";
       public static string strMessageBoxIgnoreButton = "txtMessageBoxIgnoreButton";
       public static string strMessageBoxCancelButton = "txtMessageBoxCancelButton";

       public static string strMessageBoxNoButton = "txtMessageBoxNoButton";
       public static string strMessageBoxOKButton = "txtMessageBoxOKButton";
       public static string strMessageBoxRetryButton = "txtMessageBoxRetryButton";
       public static string strMessageBoxYesButton = "txtMessageBoxYesButton";
       /// <summary>
       /// The value names a drive while the field names a path; match entries by the value.
       /// </summary>
       public static string strBackupPathInvalid = "txtBackup_DriveInvalid";
       public static string strlogBackupFailedDispNotActivated = "txtlogBkpFailedDispNotActivated";
       public static string strRecvryInPgrsTryLtr = "txtRecvryInPgrsTryLtr";


    }
}
