namespace LoggerLayer
{
    /// <summary>
    /// The logger of the AppLauncher-side processes (launcher, backup service, report generator).
    /// </summary>
    public interface ILoggerLayerInterface
    {
        int InitilaizeLoggerInterface();
        int UninitializeLoggerInterface();
    }

    /// <summary>
    /// The level a log line is written at; senders put it in AppSpecific.
    /// </summary>
    public enum LogType
    {
        LT_DEBUG,
        LT_INFORMATION,
        LT_ERROR,
        LT_WARNING,
    }

    /// <summary>
    /// The level names the senders use; each equals its LogType value.
    /// </summary>
    public enum eLogMesssageType
    {
        DebugLog = LogType.LT_DEBUG,
        InformationLog = LogType.LT_INFORMATION,
        ErrorLog = LogType.LT_ERROR,
        WarningLog = LogType.LT_WARNING,
        eDebug = DebugLog,
        eInformation = InformationLog,
        eError = ErrorLog,
        Debug = DebugLog,
        Inform = InformationLog,
        Error = ErrorLog,
        DEBUG = DebugLog,
        INFO = InformationLog,
        ERROR = ErrorLog,
    }

    public sealed class LoggerLayerConstantValue
    {
        /// <summary>The log4net configuration file beside the assemblies.</summary>
        public static string strLogName = "log4Net.config";
    }
}
