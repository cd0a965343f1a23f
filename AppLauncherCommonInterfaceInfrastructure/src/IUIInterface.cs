using LoggerLayer;

namespace AppLauncherCommonInterfaceInfrastructure
{
    /// <summary>
    /// What the process monitor asks of the launcher's window (FrmAppLauncher): its log.
    /// </summary>
    public interface IUIInterface
    {
        void postLoggertNotification(eLogMesssageType MsgType, string transactionID, string strLogMessage);
    }

    /// <summary>
    /// Hands a notification to the launcher (ProcessMonitor.postAsyncEvent); raised on any thread.
    /// </summary>
    public delegate void PostAsyncDelegate(CUIParams cuiParams);

    /// <summary>
    /// One notification for the launcher: Code is the case of FrmAppLauncher.InvokedNotification.
    /// </summary>
    public class CUIParams
    {
        public int Code { get; set; }
        public int SubCode { get; set; }
        public int UpgradeCode { get; set; }
        public bool UpgradeRequired { get; set; }
        public string FilePath { get; set; }
        public string ApplicationName { get; set; }
    }
}
