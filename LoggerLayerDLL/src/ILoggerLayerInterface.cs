/*
 * Declares the logger layer contract: initialize with a module loader, shut down, start
 * processing, and post log messages.
 */
using ModuleLoader;


namespace LoggerLayerDLL
{
    public interface ILoggerLayerInterface
    {
        int InitilaizeLoggerInterface(IModuleLoader intfModuleLoader);
        int UninitializeLoggerInterface();
        int StartProcessing();
        void postLoggertNotification(eLogMesssageType MsgType, string strTransactionID, string strLogMessage);
    }
}
