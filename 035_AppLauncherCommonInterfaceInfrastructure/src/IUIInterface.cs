using LoggerLayer;

namespace AppLauncherCommonInterfaceInfrastructure
{
    /// <summary>
    /// What the process monitor asks of the launcher's window (FrmAppLauncher).
    /// </summary>
    public interface IUIInterface
    {
        /// <summary>
        /// Hands a notification code to the launcher; may be called from any thread.
        /// </summary>
        void PostNotification(CUIParams tCUIParams);

        void postLoggertNotification(eLogMesssageType MsgType, string transactionID, string strLogMessage);
    }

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
