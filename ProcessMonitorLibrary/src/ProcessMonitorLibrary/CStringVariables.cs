/*
 * Holds fixed message texts for the launcher-crashed and launcher-closed conditions as static
 * strings.
 */
namespace ProcessMonitorLibrary
{
    internal class CStringVariables
    {
        #region ErrorNames
        public static string strAppLuncherCrashMsg = "Applicatio Launcher Has Crashed";

        public static string strAppLauncherClosedMsg = "Application Launcher Is Closed";
        #endregion
    }
}
