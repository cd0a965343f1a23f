/*
 * Declares the module-loader contract, through which modules are loaded and timers for the map
 * service, network-down state, transport and per-command timeouts are started and stopped. The
 * loader also posts messages to IPC and hands out the UI, database, TCP, engine, HTTP and
 * IHBInterface interfaces. IHBInterface in turn takes the loader in its own initializer.
 */
namespace ModuleLoader
{
    using System.Collections.Generic;
    using CommonInterfaceInfrastructure;
    using DBLayerDLL;
    using Dispatcher_Queue;
    using EngineLayerDLL;
    using HTTPClient;
    using DravaVel;
    using System.Resources;
    using TCPClient;

    public interface IModuleLoader
    {
        int LoadModules();
        void LoadLogger();
        /// <summary>
        /// Takes the UI-side interface, which in turn declares GetModuleLoader, so each side can
        /// reach the other.
        /// </summary>
        int InitializeModuleLoader(IUIInterface intfUIInterface);
        int StartProcessing(ResourceManager tResourceManager);
        void StartMapServiceCheckTimer();
        void StopMapServiceCheckTimer();
        void StartNetworkDownTimer();
        void StopNetworkDownTimer();
        void StartTransportTimer();
        void StopTransportTimer();
        int UnInitializeModuleLoader();
        bool CanContinueOnTimeOut(Command command);
        void StopCommandTimer(Command command);
        /// <summary>
        /// isGenericTimeOut defaults to true, and as an interface default it applies at call sites
        /// that go through IModuleLoader.
        /// </summary>
        void StartCommandTimer(Command command, bool isGenericTimeOut = true);
        void PostToIPC(Disp_QueueMessage ipcMessage);
        IUIInterface GetUIInterface();
        IDBlayerInterafce GetDBInterface();
        ITCPClientInterface GetTCPInterface();
        IEngineLayerInterface GetEngineInterface();
        IHTTPClientInterface GetHTTPInterface();
        IHBInterface GetHeartBeatInterface();
        string GetAuditString(string moduleName, AuditType auditType, Direction direction, string message);
        string DisplayPhoneNumberNormalization(string mdn, bool isDispatcherMDN = false);
        void SetDispatcherDialPlanInformation(string countryCode, string intDialCode, string natDialCode);
        void ResetExpiryTimer(TimerInfo timerInfo);
        void PopulateAuditDetails(System.Resources.ResourceManager resourceFile = null);
        Dictionary<AuditCommands, AuditDetails> GetAuditDetails();
        List<ClientType> GetUnLocatableClients();
    }

    public interface IHBInterface
    {
        int InitalizeHBInterface(IModuleLoader intfModuleHandler);
        int UnInitializeHBInterface();
        int StartProcessing();
        void RegisterThread(ThreadMonitor threadMonitor);
        void ZMQInitialization();
    }
}
