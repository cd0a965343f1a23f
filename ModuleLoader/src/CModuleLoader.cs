/*
 * Wires the dispatcher's layers together through one shared loader. It fetches the engine, DB,
 * TCP, HTTP, heartbeat, timer and logger singletons, initializes each one with this loader as its
 * host, starts them, and later tears them down. The calls must run in order. LoadLogger and
 * LoadModules fill the layer fields. InitializeModuleLoader sets up ZMQ and the external-timer
 * queue sender, and it initializes the DB layer before GetTimerParams reads duration parameters
 * from it. StartProcessing then starts the layers and the recurring audit timers. Every Start/Stop
 * timer method sends an AuditTimer.TimerMessage through the shared _timerSenderWrapper. The loader
 * also provides shared helpers: a list of client types read from config, audit strings and
 * messages, and phone-number display formatting based on the stored dial plan.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Configuration;
using LoggerLayerDLL;
using DravaVel;
using System.Linq;
using Dispatcher_Queue;



namespace ModuleLoader
{
    /// <summary>
    /// Implements IModuleLoader so that each layer it initializes can call back into it for the
    /// other layers' interfaces, timers and helpers. The constructor is private, so GetModuleLoader
    /// is the only way to get an instance.
    /// </summary>
    public class CModuleLoader : IModuleLoader
    {
        /// <summary>
        /// Holds the single instance. It is created on the first GetModuleLoader call and kept for
        /// the life of the process.
        /// </summary>
        private static CModuleLoader m_cModuleLoader = null;
        private EngineLayerDLL.IEngineLayerInterface m_intfEngineLayer = null;
        /// <summary>
        /// Unlike the other layers, this one is created with new in LoadModules rather than taken
        /// from a singleton accessor.
        /// </summary>
        private CGenericLayer m_intfGenericLayer = null;
        /// <summary>
        /// Stays null until LoadLogger runs. InitializeModuleLoader and UnInitializeModuleLoader
        /// call into it directly, so LoadLogger must come first.
        /// </summary>
        private LoggerLayerDLL.ILoggerLayerInterface m_intfLoggerLayer;
        private IHBInterface _heartBeat = null;
        private DBLayerDLL.IDBlayerInterafce m_intfDBLayer = null;
        private DravaVel.IUIInterface m_intfUIInterface = null;
        private TCPClient.ITCPClientInterface m_intfTCPInterface = null;
        private HTTPClient.IHTTPClientInterface m_intfHTTPInterface = null;
        private CommonInterfaceInfrastructure.ITimerHandler m_TimerHandler = null;
        private Dictionary<string, object> _formInstance = new Dictionary<string, object>();
        /// <summary>
        /// Lists the commands for which CanContinueOnTimeOut answers true. The constructor fills
        /// it, and nothing else in this class changes it.
        /// </summary>
        private List<Command> _canContinueOnTimeOut = new List<Command>();
        /// <summary>
        /// Sender for the EXTERNALTIMER queue. It is created in InitializeModuleLoader, so every
        /// Start/Stop timer method depends on that call having run first.
        /// </summary>
        private Dispatcher_Queue.Disp_QueueWrapper _timerSenderWrapper = null;

        private const int AlertTimerExpiry = 15;
        private const int GPSTimerExpiry = 5;
        private const int m_nODLValidityExpiry = 30;
        private const int strAlertRemfreq = 5;
        /// <summary>
        /// Sent as the AppSpecific value on every "Timer" queue message, so the receiving side can
        /// tell timer requests apart from other traffic on the queue.
        /// </summary>
        private const int AuditTimerAppSpecific = 7;
        private System.Threading.Timer odlOnetimeTimer = null;

        /// <summary>
        /// Maps each audit command to its message template and event ID. PopulateAuditDetails fills
        /// it, and GetAuditDetails hands out this same instance.
        /// </summary>
        Dictionary<AuditCommands, AuditDetails> Audit_Details = new Dictionary<AuditCommands, AuditDetails>();


        /// <summary>
        /// Dial-plan values set by SetDispatcherDialPlanInformation. Only the country code is read
        /// in this class, by DisplayPhoneNumberNormalization, which needs it set first.
        /// </summary>
        private string _contryCode = string.Empty;
        private string _internationalDialCode = string.Empty;
        private string _natialDialCode = string.Empty;

        /// <summary>
        /// Stores the dispatcher's dial plan for later number formatting. The catch only rethrows,
        /// so plain field assignment is all that happens.
        /// </summary>
        public void SetDispatcherDialPlanInformation(string countryCode, string intDialCode, string natDialCode)
        {
            try
            {
                _contryCode = countryCode;
                _internationalDialCode = intDialCode;
                _natialDialCode = natDialCode;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The field resets repeat their initial nulls. The step that matters is filling the
        /// continue-on-timeout list before anyone can query it.
        /// </summary>
        private CModuleLoader()
        {
            m_intfEngineLayer = null;
            m_intfGenericLayer = null;
            m_intfLoggerLayer = null;
            _heartBeat = null;
            m_intfDBLayer = null;
            m_intfTCPInterface = null;
            m_intfHTTPInterface = null;
            m_TimerHandler = null;

            CommandsCanContinueOnTimeOut();
        }
        /// <summary>
        /// Registers the commands allowed to continue after their timer expires. At present only
        /// DISPATCHDISMISSREACHEDTIMEREXPIRY is added, and adding the same command twice would not
        /// change the answer.
        /// </summary>
        private  void CommandsCanContinueOnTimeOut()
        {
            _canContinueOnTimeOut.Add(Command.DISPATCHDISMISSREACHEDTIMEREXPIRY);
        }

        /// <summary>
        /// Returns true only when the command appears in _canContinueOnTimeOut. Any other command,
        /// including any other timer expiry, gets false.
        /// </summary>
        public bool CanContinueOnTimeOut(Command command)
        {
            if (!_canContinueOnTimeOut.Contains(command))
                return false;

            return true;
        }

        /// <summary>
        /// Lazily creates the instance on first use. Later calls return the same object, so all
        /// layers share one set of interface references.
        /// </summary>
        public static CModuleLoader GetModuleLoader()
        {
            if (m_cModuleLoader == null)
            {
                m_cModuleLoader = new CModuleLoader();
            }

            return m_cModuleLoader;
        }

        /// <summary>
        /// Must run before InitializeModuleLoader, which calls InitilaizeLoggerInterface on the
        /// field set here. LoadModules does not fetch the logger.
        /// </summary>
        public void LoadLogger()
        {
            m_intfLoggerLayer = LoggerLayerDLL.CLogger.GetLogger();
        }

        /// <summary>
        /// Builds the list of client types that cannot be located. It reads a comma-separated list
        /// of ClientType names from the "UnLocatable_Clients" app setting in the shared server
        /// configuration.
        /// </summary>
        public List<ClientType> GetUnLocatableClients()
        {
            string clients = string.Empty;

            Configuration serverConfig = DispatcherShared.SharedProperties.ServerConfiguraion;

            clients = serverConfig.AppSettings.Settings["UnLocatable_Clients"].Value;
            // Default result when the setting is empty: 14 ClientType values, from Client through
            // Other.
            List<ClientType> lstClients = new List<ClientType>() { ClientType.Client, ClientType.RadioID, ClientType.KML, ClientType.KGB, ClientType.CDPD, ClientType.PDT, ClientType.Brinetec, ClientType.KTrax, ClientType.Spectrum4, ClientType.DSPPCR, ClientType.KGB_2, ClientType.Dispatcher, ClientType.KTrax_2, ClientType.Other };
            // A non-empty setting replaces the default list entirely rather than adding to it. For
            // example, "KML,PDT" yields exactly [KML, PDT].
            if (!string.IsNullOrEmpty(clients))
            {
                lstClients = new List<ClientType>();
                clients = clients.Trim();
                string[] existingClients = clients.Split(',');
                // Each piece after the split is parsed by Enum.Parse, which is case-sensitive by
                // default. A name that is not a ClientType member throws an ArgumentException out
                // of this method.
                lstClients = existingClients.Select(x => (ClientType)(Enum.Parse(typeof(ClientType), x.ToString()))).ToList();  // Convert string to enum
            }
            return lstClients;

        }
        //This method will load all the modules 
        public int LoadModules()
        {
            int nRetValue = 0;// 0 signifies success
            try
            {
                _heartBeat = HeartBeatDLL.CHeartBeat.GetHeartBeatInterface();
                m_intfEngineLayer = EngineLayerDLL.CEngineLayer.GetEngineLayer();
                m_intfDBLayer = DBLayerDLL.CDBLayer.GetDBLayer();
                m_intfTCPInterface = TCPClient.CTCPClient.GetTCPInterface();
                m_intfHTTPInterface = HTTPClient.CHttpClient.GetHTTPInterface();
                m_TimerHandler = AuditTimer.TimerHandler.GetTimerHandler();
                m_intfGenericLayer = new CGenericLayer();
                
                nRetValue = 0;// 0 signifies success
                // Hands the engine layer the current value of the static UIFormInstances, so that
                // property should be set before LoadModules runs.
                EngineLayerDLL.CEngineLayer.UIFormInstances = UIFormInstances;


            }
            catch (Exception)
            {
                nRetValue = -1;// -1 signifies Failure
            }
            return nRetValue;
        }

        /// <summary>
        /// Unlike the Start/Stop methods, this updates the timer handler directly instead of going
        /// through the timer queue. It only needs LoadModules to have run.
        /// </summary>
        public void ResetExpiryTimer(  CommonInterfaceInfrastructure.TimerInfo timerInfo)
        {
            m_TimerHandler.UpdateTimerInfo(timerInfo);
        }

        /// <summary>
        /// Joins the four parts with commas and escapes nothing. For example, ("DB", type, dir,
        /// "a,b") gives "DB,&lt;type&gt;,&lt;dir&gt;,a,b", so a message containing commas produces
        /// more than four fields.
        /// </summary>
        public string GetAuditString(string moduleName, AuditType auditType, Direction direction, string message)
        {
            string strMessage = string.Format("{0},{1},{2},{3}", moduleName, auditType.ToString(), direction.ToString(), message);

            return strMessage;

        }
        /// <summary>
        /// Static dictionary of UI form objects. LoadModules passes its value to the engine layer.
        /// </summary>
        public static Dictionary<string, object> UIFormInstances { get; set; }
     
        /// <summary>
        /// Initializes the loaded layers in a fixed order and returns -1 if any layer reports -1,
        /// otherwise 0. LoadLogger and LoadModules must have run first, because every layer field
        /// is used here without a null check. The HTTP layer's result is not checked, and return
        /// codes other than -1 do not count as failures.
        /// </summary>
        public int InitializeModuleLoader(DravaVel.IUIInterface intfUIInterface)
        {
            int nRetValue = 0; //0 signifies success

            #region V ZMQ initializer
            

            // ZMQ setup for each layer runs before any layer's Initilaize call, so the messaging
            // is ready when the layers start using it.
            m_intfTCPInterface.ZMQInitialization();
            m_intfEngineLayer.InitializeZMQ();
            m_intfDBLayer.ZMQInitialize();
            m_TimerHandler.ZMQInitialize();
            _heartBeat.ZMQInitialization();
            m_intfHTTPInterface.InitializeZMQ();
            #endregion

            //Initializing Interprocess communicator
            InterProcessCommunicator.Instance.Initialize();

            // Creates the external-timer queue sender used by every Start/Stop timer method in
            // this class.
            _timerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.EXTERNALTIMER),false);

            m_intfUIInterface = intfUIInterface;

            // The DB layer is initialized before the timer handler because GetTimerParams,
            // evaluated as an argument below, reads NETWORKDOWNTIMER, WAKEUPTRIGGER and
            // MAPRETRYINTERVAL through it. Convert.ToInt32 throws if any of them is not an
            // integer, and that exception is not caught here.
            int nDBRetVal = m_intfDBLayer.InitializeDBLayer(this);

            int nRetVal = m_intfLoggerLayer.InitilaizeLoggerInterface(this);

            // GetTimerParams registers the timer commands with their durations. A command not
            // registered there (a request's time-out) runs TimerParams.DefaultExpiryDuration (60 s).
            int nTimerRetVal = m_TimerHandler.Initialize(this, GetTimerParams());

            int nHBRetValue = _heartBeat.InitalizeHBInterface(this);

            int nEngineRetVal = m_intfEngineLayer.InitilaizeEngineLayer(this);

            int nTCPRetVal = m_intfTCPInterface.InitilaizeTCPInterface(this);

            m_intfHTTPInterface.InitilaizeHTTPInterface(this);

            int nGenericLayerRetVal = m_intfGenericLayer.InitilaizeGenericLayer(this);

            // Any single layer reporting -1 makes the whole initialization report failure. The
            // remaining layers are still initialized before this check.
            if ( (nRetVal == -1) || (nHBRetValue == -1) || (nTCPRetVal == -1) || (nEngineRetVal == -1) || (nDBRetVal == -1) || (nTimerRetVal == -1) || (nGenericLayerRetVal == -1) )
            {
                nRetValue = -1;//-1 signifies failure
            }

            return nRetValue;
        }

        /// <summary>
        /// Forwards the message to the inter-process communicator, which InitializeModuleLoader
        /// initializes, so this only works after that call.
        /// </summary>
        public void PostToIPC(Dispatcher_Queue.Disp_QueueMessage ipcMessage)
        {
            InterProcessCommunicator.Instance.PostToProcess(ipcMessage);
        }

        /// <summary>
        /// Starts the four recurring audit timers. Their durations come from the TimerParams given
        /// to the handler during initialization. StartProcessing calls this only after the timer
        /// handler has started.
        /// </summary>
        private void StartAuditTimers()
        {
            StartCallAlertTimer();
            StartIPATimer();
            StartGPSTimer();
            StartWakeupTriggerTimer();
        }

        /// <summary>
        /// Asks the timer handler for a one-shot timer for the given command, using the duration
        /// registered in GetTimerParams. isGenericTimeOut defaults to true and is passed through
        /// unchanged in the message.
        /// </summary>
        public void StartCommandTimer(Command command,bool isGenericTimeOut = true)
        {
            AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
            // False requests a one-shot timer. The audit timers below set true so that they
            // repeat.
            timerMessage.IsRecursive = false;
            timerMessage.TimerCommand = command;
            timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;
            timerMessage.IsGenericTimeOut = isGenericTimeOut;

            Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
            // The "Timer" label together with AppSpecific 7 identifies this as a timer request on
            // the external-timer queue. The same pair is used by every Start/Stop method here.
            ipcMessage.QueueMessageFormat.Label = "Timer";
            ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
            ipcMessage.QueueMessageFormat.Body = timerMessage;
            _timerSenderWrapper.SendMessage(ipcMessage);


        }

        /// <summary>
        /// Sends a STOP for the command's timer. The request goes through the same queue as the
        /// START, so it follows any START that this instance sent earlier.
        /// </summary>
        public void StopCommandTimer(Command command)
        {
            AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
            timerMessage.IsRecursive = false;
            timerMessage.TimerCommand = command;
            timerMessage.TimerMessageType = AuditTimer.TimerMessageType.STOP;

            Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
            ipcMessage.QueueMessageFormat.Label = "Timer";
            ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
            ipcMessage.QueueMessageFormat.Body = timerMessage;
            _timerSenderWrapper.SendMessage(ipcMessage);

        }

        /// <summary>
        /// Starts the repeating CALLALERT_EXPIRY timer. GetTimerParams gives it 300 seconds.
        /// </summary>
        private void StartCallAlertTimer()
        {
            AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
            timerMessage.IsRecursive = true;
            timerMessage.TimerCommand = Command.CALLALERT_EXPIRY;
            timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

            Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
            ipcMessage.QueueMessageFormat.Label = "Timer";
            ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
            ipcMessage.QueueMessageFormat.Body = timerMessage;
            _timerSenderWrapper.SendMessage(ipcMessage);

        }

        /// <summary>
        /// Starts the repeating IPA_EXPIRY timer. GetTimerParams gives it 900 seconds.
        /// </summary>
        private void StartIPATimer()
        {
            AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
            timerMessage.IsRecursive = true;
            timerMessage.TimerCommand = Command.IPA_EXPIRY;
            timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

            Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
            ipcMessage.QueueMessageFormat.Label = "Timer";
            ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
            ipcMessage.QueueMessageFormat.Body = timerMessage;
            _timerSenderWrapper.SendMessage(ipcMessage);

        }

        /// <summary>
        /// Starts the repeating GPS_EXPIRY timer. GetTimerParams gives it 300 seconds.
        /// </summary>
        private void StartGPSTimer()
        {
            AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
            timerMessage.IsRecursive = true;
            timerMessage.TimerCommand = Command.GPS_EXPIRY;
            timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

            Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
            ipcMessage.QueueMessageFormat.Label = "Timer";
            ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
            ipcMessage.QueueMessageFormat.Body = timerMessage;
            _timerSenderWrapper.SendMessage(ipcMessage);
        }

        /// <summary>
        /// Starts the repeating WAKEUPTRIGGER_EXPIRY timer. Its period is the WAKEUPTRIGGER DB
        /// parameter, used as-is.
        /// </summary>
        private void StartWakeupTriggerTimer()
        {
            AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
            timerMessage.IsRecursive = true;
            timerMessage.TimerCommand = Command.WAKEUPTRIGGER_EXPIRY;
            timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

            Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
            ipcMessage.QueueMessageFormat.Label = "Timer";
            ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
            ipcMessage.QueueMessageFormat.Body = timerMessage;
            _timerSenderWrapper.SendMessage(ipcMessage);
        }

        /// <summary>
        /// Starts the repeating MAPSERVICEPROVIDERCHECK timer, whose period is the MAPRETRYINTERVAL
        /// DB parameter. Send failures propagate unchanged through the rethrow.
        /// </summary>
        public void StartMapServiceCheckTimer()
        {
            try
            {
                AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
                timerMessage.IsRecursive = true;
                timerMessage.TimerCommand = Command.MAPSERVICEPROVIDERCHECK;
                timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

                Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
                ipcMessage.QueueMessageFormat.Label = "Timer";
                ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
                ipcMessage.QueueMessageFormat.Body = timerMessage;
                _timerSenderWrapper.SendMessage(ipcMessage);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a STOP for the repeating map-service check started by StartMapServiceCheckTimer.
        /// </summary>
        public void StopMapServiceCheckTimer()
        {
            try
            {
                AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
                timerMessage.IsRecursive = true;
                timerMessage.TimerCommand = Command.MAPSERVICEPROVIDERCHECK;
                timerMessage.TimerMessageType = AuditTimer.TimerMessageType.STOP;

                Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
                ipcMessage.QueueMessageFormat.Label = "Timer";
                ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
                ipcMessage.QueueMessageFormat.Body = timerMessage;
                _timerSenderWrapper.SendMessage(ipcMessage);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Starts a one-shot NETWORKDOWNTIMEREXPIRY timer. Its duration is the NETWORKDOWNTIMER
        /// parameter in minutes, multiplied by 60 in NetworkDownTimer.
        /// </summary>
        public void StartNetworkDownTimer()
        {
            try
            {
                AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
                timerMessage.IsRecursive = false;
                timerMessage.TimerCommand = Command.NETWORKDOWNTIMEREXPIRY;
                timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

                Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
                ipcMessage.QueueMessageFormat.Label = "Timer";
                ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
                ipcMessage.QueueMessageFormat.Body = timerMessage;
                _timerSenderWrapper.SendMessage(ipcMessage);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a STOP for NETWORKDOWNTIMEREXPIRY through the same queue as the start.
        /// </summary>
        public void StopNetworkDownTimer()
        {
            try
            {
                AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
                timerMessage.IsRecursive = true;
                timerMessage.TimerCommand = Command.NETWORKDOWNTIMEREXPIRY;
                timerMessage.TimerMessageType = AuditTimer.TimerMessageType.STOP;

                Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
                ipcMessage.QueueMessageFormat.Label = "Timer";
                ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
                ipcMessage.QueueMessageFormat.Body = timerMessage;
                _timerSenderWrapper.SendMessage(ipcMessage);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Starts a one-shot TRANSPORTIMER timer, whose duration is set by TransportTimer.
        /// </summary>
        public void StartTransportTimer()
        {
            try
            {
                AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
                timerMessage.IsRecursive = false;
                timerMessage.TimerCommand = Command.TRANSPORTIMER;
                timerMessage.TimerMessageType = AuditTimer.TimerMessageType.START;

                Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
                ipcMessage.QueueMessageFormat.Label = "Timer";
                ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
                ipcMessage.QueueMessageFormat.Body = timerMessage;
                _timerSenderWrapper.SendMessage(ipcMessage);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a STOP for TRANSPORTIMER through the same queue as the start.
        /// </summary>
        public void StopTransportTimer()
        {
            try
            {
                AuditTimer.TimerMessage timerMessage = new AuditTimer.TimerMessage();
                timerMessage.IsRecursive = true;
                timerMessage.TimerCommand = Command.TRANSPORTIMER;
                timerMessage.TimerMessageType = AuditTimer.TimerMessageType.STOP;

                Dispatcher_Queue.Disp_QueueMessage ipcMessage = new Dispatcher_Queue.Disp_QueueMessage();
                ipcMessage.QueueMessageFormat.Label = "Timer";
                ipcMessage.QueueMessageFormat.AppSpecific = AuditTimerAppSpecific;
                ipcMessage.QueueMessageFormat.Body = timerMessage;
                _timerSenderWrapper.SendMessage(ipcMessage);
            }
            catch
            {
                throw;
            }
        }

        private void FillExpiryCommands()
        {
        }

        /// <summary>
        /// Builds the full set of timer commands and durations handed to the timer handler at
        /// initialization. The hard-coded values match the "5 min" comments for 300, so durations
        /// are in seconds. It reads DB parameters, so it must run after InitializeDBLayer.
        /// </summary>
        private CommonInterfaceInfrastructure.TimerParams GetTimerParams()
        {
            CommonInterfaceInfrastructure.TimerParams objTimerParams = new CommonInterfaceInfrastructure.TimerParams();

            #region V Audit Timers
            // Audit timers first: three fixed durations (300, 900, 300) followed by four computed
            // from DB parameters.
            CommonInterfaceInfrastructure.TimerInfo objCallAlertTimerInfo = CreateCallAlertTimer();
            objTimerParams.Timers.Add(objCallAlertTimerInfo);

            CommonInterfaceInfrastructure.TimerInfo objIpaTimerInfo = CreateIPATimer();
            objTimerParams.Timers.Add(objIpaTimerInfo);

            CommonInterfaceInfrastructure.TimerInfo objGPSTimerInfo = CreateGPSTimer();
            objTimerParams.Timers.Add(objGPSTimerInfo);

            CommonInterfaceInfrastructure.TimerInfo objWakeupTriggerTimerInfo = CreateWakeupTriggerTimer();
            objTimerParams.Timers.Add(objWakeupTriggerTimerInfo);

            CommonInterfaceInfrastructure.TimerInfo objMapServiceCheckTimerInfo = CreateMapServiceCheckTimer();
            objTimerParams.Timers.Add(objMapServiceCheckTimerInfo);

            CommonInterfaceInfrastructure.TimerInfo objNetworkDownTimerInfo = NetworkDownTimer();
            objTimerParams.Timers.Add(objNetworkDownTimerInfo);

            CommonInterfaceInfrastructure.TimerInfo objTransportTimerInfo = TransportTimer();
            objTimerParams.Timers.Add(objTransportTimerInfo);

            #endregion 

            #region V Status and Seq_Num timers
            // Fixed durations for the notification, retry and sequence timers. Most are 60
            // seconds. The notification timers use 180, SMS retry uses 300, and group sync retry
            // uses 600.
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.STATUSNOTIFICATIONTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.DEVICEDISPATCHTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 180, TimerCommand = Command.AVAILABILITYNOTIFEXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 180, TimerCommand =  Command.STATUSNOTIFICATION_VCTIMEREXPIRY});
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 180, TimerCommand = Command.WEATHERNOTIFICATIONTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.INTERFACELOSSTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.DISPATCHDISMISSREACHEDTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.DISPATCHDISMISSNOTCLOSEDTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.SSRIRRELEVANCETIMER });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.DATTACHNOTIFICATION });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.EXPORTCALLSDELETERETRYTIMEREXPIRY });

            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 600, TimerCommand = Command.GROUPSYNCRETRYTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.REQUESTCELLSITEINFOTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.SMSSTATUSTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 300, TimerCommand = Command.SMSRETRYTIMERTIMEREXPIRY });

            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.CIOSRETRYTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.SENDTEXTTIMERTIMEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.BROADCASTRETRYTIMEEREXPIRY });
            objTimerParams.Timers.Add(new CommonInterfaceInfrastructure.TimerInfo() { ExpiryDuration = 60, TimerCommand = Command.BROADCASTINTERVALTIMEREXPIRY });
            #endregion

            return objTimerParams;
        }

        private CommonInterfaceInfrastructure.TimerInfo CreateAlertReminderExpiryTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            objTimerInfo.TimerCommand = Command.ALERT_REMAINDER_EXPIRY;
            objTimerInfo.ExpiryDuration = 300;  //Initially 5min timer
            return objTimerInfo;
        }
       
        /// <summary>
        /// Reads NETWORKDOWNTIMER as whole minutes and converts it to seconds. For example, a
        /// stored "5" gives 5 * 60 = 300.
        /// </summary>
        private CommonInterfaceInfrastructure.TimerInfo NetworkDownTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            int nnetworkdowntimer = Convert.ToInt32(m_intfDBLayer.GetParamValue("NETWORKDOWNTIMER").ToString());
            objTimerInfo.ExpiryDuration = nnetworkdowntimer * 60;//introducing parameter time
            objTimerInfo.TimerCommand = Command.NETWORKDOWNTIMEREXPIRY;
            return objTimerInfo;
        }

        /// <summary>
        /// Reads the same NETWORKDOWNTIMER parameter as NetworkDownTimer, so TRANSPORTIMER always
        /// gets the same duration, in seconds. For example, "2" gives 120.
        /// </summary>
        private CommonInterfaceInfrastructure.TimerInfo TransportTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            int nTransporttimer = Convert.ToInt32(m_intfDBLayer.GetParamValue("NETWORKDOWNTIMER").ToString());
            objTimerInfo.ExpiryDuration = nTransporttimer * 60;//introducing parameter time
            objTimerInfo.TimerCommand = Command.TRANSPORTIMER;
            return objTimerInfo;
        }

        private CommonInterfaceInfrastructure.TimerInfo CreateCallAlertTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            objTimerInfo.ExpiryDuration = 300;   //5 min timer
            objTimerInfo.TimerCommand = Command.CALLALERT_EXPIRY;
            return objTimerInfo;
        }

        private CommonInterfaceInfrastructure.TimerInfo CreateIPATimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            objTimerInfo.ExpiryDuration = 900; //15 min timer
            objTimerInfo.TimerCommand = Command.IPA_EXPIRY;
            return objTimerInfo;
        }

        private CommonInterfaceInfrastructure.TimerInfo CreateGPSTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            objTimerInfo.ExpiryDuration = 300; //5 min timer
            objTimerInfo.TimerCommand = Command.GPS_EXPIRY;
            return objTimerInfo;
        }

        /// <summary>
        /// Uses WAKEUPTRIGGER as the duration directly, with no minute-to-second scaling.
        /// </summary>
        private CommonInterfaceInfrastructure.TimerInfo CreateWakeupTriggerTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            int nwakeuptriggertimer = Convert.ToInt32(m_intfDBLayer.GetParamValue("WAKEUPTRIGGER").ToString());
            objTimerInfo.ExpiryDuration = nwakeuptriggertimer;
            objTimerInfo.TimerCommand = Command.WAKEUPTRIGGER_EXPIRY;
            return objTimerInfo;
        }

        /// <summary>
        /// Uses MAPRETRYINTERVAL as the duration directly, with no scaling.
        /// </summary>
        private CommonInterfaceInfrastructure.TimerInfo CreateMapServiceCheckTimer()
        {
            CommonInterfaceInfrastructure.TimerInfo objTimerInfo = new CommonInterfaceInfrastructure.TimerInfo();
            int mapretryinterval = Convert.ToInt32(m_intfDBLayer.GetParamValue("MAPRETRYINTERVAL").ToString());
            objTimerInfo.ExpiryDuration = mapretryinterval;
            objTimerInfo.TimerCommand = Command.MAPSERVICEPROVIDERCHECK;
            return objTimerInfo;
        }

        /// <summary>
        /// Starts the heartbeat, DB, HTTP and timer layers, then the audit timers. The timer
        /// handler must be processing before StartAuditTimers queues its START requests. The engine
        /// and TCP layers are not started here. Exceptions propagate to the caller, and the method
        /// returns 0 otherwise.
        /// </summary>
        public int StartProcessing(System.Resources.ResourceManager tResourceManager)
        {
            try
            {
                _heartBeat.StartProcessing();

                m_intfDBLayer.StartProcessing(tResourceManager);

                m_intfHTTPInterface.StartProcessing();

                m_TimerHandler.StartProcessing();

                StartAuditTimers();
            }
            catch
            {
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Uninitializes the logger first, then the heartbeat, DB, engine, TCP, HTTP and timer
        /// handler, in that order. It always returns 0.
        /// </summary>
        public int UnInitializeModuleLoader()
        {
            m_intfLoggerLayer.UninitializeLoggerInterface();

            _heartBeat.UnInitializeHBInterface();

            m_intfDBLayer.UnInitalizeDBLayer();

            m_intfEngineLayer.UninitializeEngineLayer();

            m_intfTCPInterface.UninitializeTCPInterface();

            m_intfHTTPInterface.UninitializeHTTPInterface();

            m_TimerHandler.UnInitialize();
            return 0;
        }

        /// <summary>
        /// Returns null until InitializeModuleLoader stores the UI interface.
        /// </summary>
        public DravaVel.IUIInterface GetUIInterface()
        {
            return m_intfUIInterface;
        }

        public DBLayerDLL.IDBlayerInterafce GetDBInterface()
        {
            return m_intfDBLayer;
        }

        public TCPClient.ITCPClientInterface GetTCPInterface()
        {
            return m_intfTCPInterface;
        }

        public EngineLayerDLL.IEngineLayerInterface GetEngineInterface()
        {
            return m_intfEngineLayer;
        }

        public HTTPClient.IHTTPClientInterface GetHTTPInterface()
        {
            return m_intfHTTPInterface;
        }

        public IHBInterface GetHeartBeatInterface()
        {
            return _heartBeat;
        }

        /// <summary>
        /// Formats a number for display. It removes "tel:" and "+", strips a leading country code,
        /// and adds dashes when the country code is "1". SetDispatcherDialPlanInformation must have
        /// run first. Any exception, such as a number shorter than the country code or a null
        /// input, makes it return the input unchanged.
        /// </summary>
        public string DisplayPhoneNumberNormalization(string mdn, bool isDispatcherMDN = false)
        {
            string strMDN = string.Empty;
            try
            {
                strMDN = mdn.Replace("tel:", "");
                strMDN = strMDN.Replace("+", "");
                // Worked case with country code "1": "tel:+15551234567" becomes "15551234567"
                // after the replaces, matches the leading "1", and becomes "5551234567" before
                // formatting.
                if (strMDN.Substring(0, _contryCode.Length) == _contryCode)
                {
                    strMDN = strMDN.Substring(_contryCode.Length);             
                    if (_contryCode == "1")
                    {
                        if (strMDN.Length >= 7)
                        {
                            // The dash at index 6 is inserted before the one at index 3, so the
                            // earlier insert does not shift the later position. "5551234567"
                            // becomes "555123-4567" and then "555-123-4567".
                            strMDN = strMDN.Insert(6, "-");
                            strMDN = strMDN.Insert(3, "-");
                        }
                        else if (strMDN.Length >= 4)
                        {
                            // Numbers of 4 to 6 digits get one dash: "5551" becomes "555-1".
                            // Shorter numbers are left as they are.
                            strMDN = strMDN.Insert(3, "-");
                        }
                        
                    }
                   
                }
                else
                {
                    // Numbers that do not start with the country code are shown with a leading
                    // "+", for example "441234" becomes "+441234".
                    strMDN = "+" + strMDN;
                }

                // For dispatcher numbers outside country code "1", the country code is put back in
                // front of the result built above.
                if (isDispatcherMDN && _contryCode != "1")
                {
                    strMDN = _contryCode + strMDN;//Dispatcher_ Mdn starts with country code
                }
            }
            catch (Exception)
            {
                strMDN = mdn;
            }
            return strMDN;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so it is empty until PopulateAuditDetails runs.
        /// </summary>
        public Dictionary<AuditCommands, AuditDetails> GetAuditDetails()
        {
            return Audit_Details;
        }

        /// <summary>
        /// Fills the audit-message table from the resource file and falls back to the built-in
        /// English text when a lookup returns null. Dictionary.Add throws on a duplicate key, so a
        /// second call throws an ArgumentException on the first entry.
        /// </summary>
        public void PopulateAuditDetails(System.Resources.ResourceManager resourceFile)
        {
            // Event ID 0 is used only for the unknown-format entry. The entries that follow use
            // 41.
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATUNKNOWN, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatUnknown") != null) ? resourceFile.GetString("txtAuditFormatUnknown") : "Unknown", EventID = 0 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOGINDONE, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLoggedIn") != null) ? resourceFile.GetString("txtAuditFormatLoggedIn") : "Logged in", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOGINFAIL, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLoggedInErr") != null) ? resourceFile.GetString("txtAuditFormatLoggedInErr") : "Login Failure", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOGOUTDONE, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLoggedOut") != null) ? resourceFile.GetString("txtAuditFormatLoggedOut") : "Logged out", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATPRESENCECHANGED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDispatcherOresenceChanged") != null) ? resourceFile.GetString("txtAuditFormatDispatcherOresenceChanged") : "Dispatcher presence changed to {0} (Previous presence: {1})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATAPPLICATIONUPGRADE, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatApplicatioUpgrade") != null) ? resourceFile.GetString("txtAuditFormatApplicatioUpgrade") : "Dispatcher upgraded to {0} (MDN: {1}, Name: {2}, Previous version: {3})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATBACKUPSUCCESS, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDataBackupSuccessful") != null) ? resourceFile.GetString("txtAuditFormatDataBackupSuccessful") : "Backup Successful", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATBACKUPFAIL, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDataBackupFailed") != null) ? resourceFile.GetString("txtAuditFormatDataBackupFailed") : "Backup Failed", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATARCHIVESUCCESS, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDataArchivalSuccessful") != null) ? resourceFile.GetString("txtAuditFormatDataArchivalSuccessful") : "Archival Successful", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATARCHIVEFAIL, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDataArchivalFailed") != null) ? resourceFile.GetString("txtAuditFormatDataArchivalFailed") : "Archival Failed", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOCALGROUPMEMBERADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLocalGroupMembersAdded") != null) ? resourceFile.GetString("txtAuditFormatLocalGroupMembersAdded") : "Local group members added (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOCALGROUPMEMBERDELETED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLocalGroupMembersDeleted") != null) ? resourceFile.GetString("txtAuditFormatLocalGroupMembersDeleted") : "Local group members deleted (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOCALGROUPADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLocalGroupCreated") != null) ? resourceFile.GetString("txtAuditFormatLocalGroupCreated") : "Local group created (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOCALGROUPDELETED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLocalGroupDeleted") != null) ? resourceFile.GetString("txtAuditFormatLocalGroupDeleted") : "Local group deleted (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOCALGROUPRENAMED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatLocalGroupRenamed") != null) ? resourceFile.GetString("txtAuditFormatLocalGroupRenamed") : "Local group renamed (New name: {0}, Old name: {1})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATTGSCMODEENABLED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGScModeEnabled") != null) ? resourceFile.GetString("txtAuditFormatGScModeEnabled") : "TGSc mode enabled", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATTGSCMODEDISABLED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatTGScModeDisabled") != null) ? resourceFile.GetString("txtAuditFormatTGScModeDisabled") : "TGSc mode disabled", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATTGSCGROUPADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatTGScGroupAdded") != null) ? resourceFile.GetString("txtAuditFormatTGScGroupAdded") : "TGSc group added (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATTGSCGROUPREMOVED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatTGScGroupRemoved") != null) ? resourceFile.GetString("txtAuditFormatTGScGroupRemoved") : "TGSc group removed (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATTGSCPRIORITYGROUPCHANGED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatTGScGroupPriorityChanged") != null) ? resourceFile.GetString("txtAuditFormatTGScGroupPriorityChanged") : "TGSc group priority changed (Group name: {0}, New priority: {1}, Old priority: {2})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATMONITORGROUPADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatMonitorGroupAdded") != null) ? resourceFile.GetString("txtAuditFormatMonitorGroupAdded") : "Monitor group added (Group name: {0})", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATMONITORGROUPREMOVED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatMonitorGroupRemoved") != null) ? resourceFile.GetString("txtAuditFormatMonitorGroupRemoved") : "Monitor group removed (Group name: {0})", EventID = 41 });
            // The only entry with no resource lookup. Its message is always empty.
            Audit_Details.Add(AuditCommands.TXTUSHAFORMAT, new AuditDetails() { Message = string.Empty, EventID = 41 });

            // Contact, group and dispatcher-profile changes use event ID 42. The log-upload
            // entries inside this block use 41.
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATCONTACTADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatContactAdded") != null) ? resourceFile.GetString("txtAuditFormatContactAdded") : "Contact added (MDN: {0}, Name: {1})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATCONTACTDELETED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatContactDeleted") != null) ? resourceFile.GetString("txtAuditFormatContactDeleted") : "Contact deleted (MDN: {0}, Name: {1})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATCONTACTRENAMED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatContactRenamed") != null) ? resourceFile.GetString("txtAuditFormatContactRenamed") : "Contact renamed (MDN: {0}, New name: {1}, Old name: {2})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATGROUPADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGroupAdded") != null) ? resourceFile.GetString("txtAuditFormatGroupAdded") : "Group added (Name: {0})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATGROUPDELETED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGroupDeleted") != null) ? resourceFile.GetString("txtAuditFormatGroupDeleted") : "Group deleted (Group name: {0})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATGROUPRENAMED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGroupRenamed") != null) ? resourceFile.GetString("txtAuditFormatGroupRenamed") : "Group renamed (New name: {0}, Old name: {1})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATGROUPMEMBERADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGroupMemberAdded") != null) ? resourceFile.GetString("txtAuditFormatGroupMemberAdded") : "Group member added (Group name: {0}, MDN: {1}, Name: {2})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATGROUPMEMBERDELETED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGroupMemberDeleted") != null) ? resourceFile.GetString("txtAuditFormatGroupMemberDeleted") : "Group member deleted (Group name: {0}, MDN: {1}, Name: {2})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATGROUPMEMBERRENAMED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatGroupMemnerRenamed") != null) ? resourceFile.GetString("txtAuditFormatGroupMemnerRenamed") : "Group member renamed (Group name: {0}, Member MDN: {1}, New name: {2}, Old name: {3})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATBROADCASTGROUPADDED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatBroadcastGroupAdded") != null) ? resourceFile.GetString("txtAuditFormatBroadcastGroupAdded") : "Broadcast group added (Group name: {0})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATBROADCASTGROUPDELETED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatBroadcastGroupDeleted") != null) ? resourceFile.GetString("txtAuditFormatBroadcastGroupDeleted") : "Broadcast group deleted (Group name: {0})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATBROADCASTGROUPRENAMED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatBroadcastGroupRenamed") != null) ? resourceFile.GetString("txtAuditFormatBroadcastGroupRenamed") : "Broadcast group renamed (New name: {0}, Old name: {1})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATBROADCASTGROUPMEMBERCOUNTCHANGED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatBroadcastGroupMemberCountChanged") != null) ? resourceFile.GetString("txtAuditFormatBroadcastGroupMemberCountChanged") : "Broadcast group member count changed (Group name: {0}, Previous member count: {1}, Current member count: {2})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATDISPATCHERACTIVATED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDispatcherActivated") != null) ? resourceFile.GetString("txtAuditFormatDispatcherActivated") : "Dispatcher activated", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATDISPATCHERDEACTIVATED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDispatcherDeactivated") != null) ? resourceFile.GetString("txtAuditFormatDispatcherDeactivated") : "Dispatcher deactivated", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATDISPATCHERNAMECHANGED, new AuditDetails() { Message = (resourceFile.GetString("DispatcherNameChanged") != null) ? resourceFile.GetString("DispatcherNameChanged") : "Dispatcher name changed (MDN: {0}, New name: {1}, Old name: {2})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATDISPATCHERMDNCHANGED, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatDispatcherMDNChanged") != null) ? resourceFile.GetString("txtAuditFormatDispatcherMDNChanged") : "Dispatcher MDN changed (Name: {0}, Old MDN: {1})", EventID = 42 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOGUPLOADSUCCESS, new AuditDetails() { Message = (resourceFile.GetString("txtUIAuditLogUploadRLSSuccess") != null) ? resourceFile.GetString("txtUIAuditLogUploadRLSSuccess") : "Log Upload Success", EventID = 41 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATLOGUPLOADFAILED, new AuditDetails() { Message = (resourceFile.GetString("txtUIAuditLogUploadRLSFailed") != null) ? resourceFile.GetString("txtUIAuditLogUploadRLSFailed") : "Log Upload Failed", EventID = 41 });

            // Network and service availability changes use event ID 43. Their templates take no
            // placeholders.
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATNETWORKUP, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatNetworkUp") != null) ? resourceFile.GetString("txtAuditFormatNetworkUp") : "Network up", EventID = 43 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATNETWORKDOWN, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatNetworkDown") != null) ? resourceFile.GetString("txtAuditFormatNetworkDown") : "Network down", EventID = 43 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATMAPSERVICEUP, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatMapServiceUp") != null) ? resourceFile.GetString("txtAuditFormatMapServiceUp") : "Map service up", EventID = 43 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATMAPSERVICEDOWN, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatMapServiceDown") != null) ? resourceFile.GetString("txtAuditFormatMapServiceDown") : "Map service down", EventID = 43 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATPARTIALSERVICEDOWN, new AuditDetails() { Message = (resourceFile.GetString("txtAuditFormatPartialServiceDown") != null) ? resourceFile.GetString("txtAuditFormatPartialServiceDown") : "Partial service down", EventID = 43 });
            // These two entries use IsNullOrEmpty, so an empty resource string also falls back to
            // the default. Entries above fall back only on null.
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATMAPSERVICEPROVIDERUP, new AuditDetails() { Message = (!string.IsNullOrEmpty(resourceFile.GetString("txtAuditFormatMapServiceProviderUp"))) ? resourceFile.GetString("txtAuditFormatMapServiceProviderUp") : "Map service provider reachable", EventID = 43 });
            Audit_Details.Add(AuditCommands.TXTAUDITFORMATMAPSERVICEPROVIDERDOWN, new AuditDetails() { Message = (!string.IsNullOrEmpty(resourceFile.GetString("txtAuditFormatMapServiceProviderDown"))) ? resourceFile.GetString("txtAuditFormatMapServiceProviderDown") : "Map service provider not reachable", EventID = 43 });
        }

        public class ExpiryCommand
        {
            public ExpiryCommand()
            {
            }

            public Command Command { get; set; }
            public bool CanContunueOnExpiry { get; set; }
            public int ExpiryDuration { get; set; }
        }
    }
}
