/*
 * Holds path and service-name strings, each computed once when the class is first used.
 */
using System;
using System.IO;

namespace AppLauncher
{
    public  class CStrVariables
    {
        /// <summary>
        /// When BaseDirectory ends in a separator, as in C:\App\, GetDirectoryName drops only that
        /// separator, giving C:\App, so DispatcherUI.exe is resolved beside the launcher.
        /// </summary>
        public static   string strDispatchConaoleProcessPath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "DispatcherUI.exe");
        public static  string strPostgresServiceName = "postgresql-9.1";
        public static string strCDEServiceName = "CDEWrapper";
        public static string resourceFilePath = "AppLauncher.Properties.Resources";
        public static string dispatcherService = "Dispatch Console Service";
        public static string logBackupService = "Dispatch Console LogBackup Service";


    }

}
