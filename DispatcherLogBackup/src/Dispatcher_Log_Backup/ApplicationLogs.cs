/*
 * Holds the fixed names of the log sources (dispatch console, app launcher, wrapper, POC app logs,
 * core dumps) as public static strings.
 */
using Logs;

namespace Dispatcher_Log_Backup
{
    public class ApplicationLogs
    {
        public static string DispatchConsoleLogs = "DispatchConsole";
        public static string AppLauncherLogs = "AppLauncher";
        public static string CDEWrapperLogs = "CDEWrapper";
        public static string PocAppLogs = "poc_app_logs";
        public static string CoreDumpLogs = "COREDUMP";
    }
}
