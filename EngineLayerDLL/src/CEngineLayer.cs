using System;
using System.Collections.Generic;
using System.IO;
using System.Messaging;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DBLayerDLL;
using Dispatcher_Queue;
using DispatcherShared;
using ModuleLoader;
using Npgsql;
using XMLParser;

namespace EngineLayerDLL
{
    /// <summary>
    /// The engine layer: owns the handlers, takes every message from the engine queue (UI commands,
    /// server responses and notifies from the TCP layer, timer expiries, HTTP answers) and hands it
    /// to the handler that serves its command. Handlers send through it to the TCP, DB and logger
    /// queues, and raise UI events on the UI thread through the main form in UIFormInstances.
    /// </summary>
    public class CEngineLayer : IEngineLayerInterface
    {
        private static CEngineLayer m_cEngineLayer = null;

        /// <summary>
        /// The UI's forms by name; "dispatchermainform" is the form UI events are marshalled onto.
        /// </summary>
        public static Dictionary<string, object> UIFormInstances { get; set; }

        public IModuleLoader ModuleLoader { get; private set; }
        public CDispatchXMLEncoderSerializer m_DispatchXMLEncoderSerializer;
        public CDispatchXMLDecoder m_DispatchXMLDecoder;
        public CDispatcherInfo m_DispatcherInfo = new CDispatcherInfo();
        public string m_strRecordingPath = string.Empty;
        public string m_strRelativeRecordingPath = string.Empty;
        public int _recordingType;

        public CInitializationHandler m_tIntializationHandler;
        public CLoginHandler m_tLoginHandler;
        public CGenericHandler m_tGenericHandler;
        public CCallHandler m_tCallHandler;
        private CActivationHandler m_tActivationHandler;
        private CGetSubscriptionStatusHandler m_tSubscriptionStatusHandler;
        private CGetSubscriberDetailsHandler m_tSubscriberDetailsHandler;
        private CGetEngCapabilitiesHandler m_tEngCapabilitiesHandler;
        private CGetCapabilitiesHandler m_tCapabilitiesHandler;
        private CClientCapabilitiesHandler m_tClientCapabilitiesHandler;
        private CGetMaxAdhocGrpSizeHandler m_tMaxAdhocGrpSizeHandler;
        private CWakeupTriggerHandler m_tWakeupTriggerHandler;
        private CTrackAppEventHandler m_tTrackAppEventHandler;
        private CContactHandler m_tContactHandler;
        private CIPAHandler m_tIPAHandler;
        private CODLHandler m_tODLHandler;
        private CIPConnectivityHandler m_tIPConnectivityHandler;
        private DeviceHandler m_tDeviceHandler;
        private LCMSHandler m_tLCMSHandler;
        private LogUploadHandler m_tLogUploadHandler;
        private SubscriptionConfigurationHandler m_tSubscriptionConfigurationHandler;
        private TGSHandler m_tTGSHandler;
        private CommandExpiryHandler m_tCommandExpiryHandler;

        /// <summary>
        /// Which handler serves a command; filled from each handler's case names.
        /// </summary>
        private Dictionary<Command, CHandler> m_mapOfCommandToHandler = new Dictionary<Command, CHandler>();

        private Disp_QueueWrapper _engineReceiverWrapper;
        private Disp_QueueWrapper _tcpSenderWrapper;
        private Disp_QueueWrapper _dbSenderWrapper;
        private Disp_QueueWrapper _loggerSenderWrapper;
        private Thread _engineThread;
        private volatile bool _isProcessing;
        /// <summary>
        /// Seeded with the current time in milliseconds (ticks since year 1 divided by 10,000 ticks
        /// per millisecond), so a new run starts above the IDs of an earlier run as long as that
        /// run issued fewer IDs than milliseconds have passed since it started.
        /// </summary>
        private long _lastTransactionID = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
        private DateTime _loginTime;
        private NetworkStatus _currentNetworkStatus = NetworkStatus.NETWORK_UP;

        /// <summary>
        /// The handlers exist from construction on, because the module loader calls InitializeZMQ
        /// before InitilaizeEngineLayer.
        /// </summary>
        private CEngineLayer()
        {
            m_tIntializationHandler = new CInitializationHandler(this);
            m_tLoginHandler = new CLoginHandler(this);
            m_tGenericHandler = new CGenericHandler(this);
            m_tCallHandler = new CCallHandler(this);
            m_tActivationHandler = new CActivationHandler(this);
            m_tSubscriptionStatusHandler = new CGetSubscriptionStatusHandler(this);
            m_tSubscriberDetailsHandler = new CGetSubscriberDetailsHandler(this);
            m_tEngCapabilitiesHandler = new CGetEngCapabilitiesHandler(this);
            m_tCapabilitiesHandler = new CGetCapabilitiesHandler(this);
            m_tClientCapabilitiesHandler = new CClientCapabilitiesHandler(this);
            m_tMaxAdhocGrpSizeHandler = new CGetMaxAdhocGrpSizeHandler(this);
            m_tWakeupTriggerHandler = new CWakeupTriggerHandler(this);
            m_tTrackAppEventHandler = new CTrackAppEventHandler(this);
            m_tContactHandler = new CContactHandler(this);
            m_tIPAHandler = new CIPAHandler(this);
            m_tODLHandler = new CODLHandler(this);
            m_tIPConnectivityHandler = new CIPConnectivityHandler(this);
            m_tDeviceHandler = new DeviceHandler(this);
            m_tLogUploadHandler = new LogUploadHandler(this);
            m_tTGSHandler = new TGSHandler(this);
            m_tCommandExpiryHandler = new CommandExpiryHandler(this);

            Route(m_tIntializationHandler, Command.INITIALIZATION_START, Command.REQUEST_INITIALIZATION_RESPONSE, Command.REQUEST_INITIALIZATION_NOTIFY,
                Command.REQUEST_UNINITIALIZE, Command.UNINTIALIZE_RES, Command.UNINTIALIZE_NOTIFY);
            Route(m_tSubscriptionStatusHandler, Command.GET_SUBSCRIPTION_STATUS, Command.GET_SUBSCRIPTION_STATUS_RESPONSE, Command.SUBSCRIPTION_STATUS_NOTIFY);
            Route(m_tActivationHandler, Command.COMMAND_MTS2DISP_ACTIVATION_REQ, Command.COMMAND_DISP2MTS_ACTIVATION_RESP, Command.COMMAND_DISP2MTS_ACTIVATION_NOTIFY);
            Route(m_tLoginHandler, Command.CMD_STARTUP_LOGIN_REQ, Command.CMD_STARTUP_LOGIN_RESP, Command.CMD_STARTUP_LOGIN_NOTIFY,
                Command.CMD_LOGOUT_REQ, Command.CMD_LOGOUT_RESP, Command.CMD_LOGOUT_NOTIFY);
            Route(m_tSubscriberDetailsHandler, Command.CMD_GET_DISPATCHER_DETAILS_REQ, Command.CMD_GET_DISPATCHER_DETAILS_RESP, Command.CMD_SELF_PRESENCE_CHANGE_REQ,
                Command.CMD_SELF_PRESNCE_CHANGE_RESP, Command.CMD_SELF_PRESENCE_CHANGE_NOTIFY, Command.CMD_DISPATCHER_NAME_CHANGE_NOTIFY);
            Route(m_tEngCapabilitiesHandler, Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_REQ, Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_RESP);
            Route(m_tCapabilitiesHandler, Command.CMD_DISPATCHER_CONTROLLING_CONSOLE_GET_CAPABILITIES_REQ, Command.CMD_DISPATCHER_CONTROLLING_CONSOLE_GET_CAPABILITIES_RESP);
            Route(m_tClientCapabilitiesHandler, Command.E_CAPABILITIES_REQUEST_FROM_UI, Command.E_SETCAPABILITIES_RESPONSE_FROM_TL, Command.E_SETCAPABILITIES_NOTIFY_FROM_TL);
            Route(m_tMaxAdhocGrpSizeHandler, Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_REQ, Command.CMD_CE_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_RESP);
            Route(m_tWakeupTriggerHandler, Command.CMD_WAKEUP_TRIGGER_REQ, Command.CMD_WAKEUP_TRIGGER_RESP);
            Route(m_tTrackAppEventHandler, Command.CMD_TRACKAPP_EVENT, Command.CMD_TRACKAPP_EVENT_RESPONSE);
            Route(m_tContactHandler, Command.CMD_GET_ALL_CONTACTS_DETAILS_REQ, Command.CMD_GET_ALL_CONTACTS_DETAILS_RESP, Command.CMD_GET_ALL_GROUPS_REQ,
                Command.CMD_GET_ALL_GROUPS_RESP, Command.CMD_GET_GROUPMEMBER_REQ, Command.CMD_GET_GROUPMEMBER_RESP, Command.CMD_PRESENCE_LOCATION_ASYNC_UPDATE,
                Command.CMD_SIMULATOR_GPS_EXPIRY, Command.CMD_MAP_SERVICE_CHECK_EXPIRY, Command.CMD_HTTP_CLIENT_RESPONSE, Command.CMD_CONTACT_MODIFIED, Command.CMD_GROUP_MODIFIED);
            Route(m_tGenericHandler, Command.ECMD_SET_PARTIAL_SERVICE_REQ, Command.ECMD_SET_PARTIAL_SERVICE_NOTIFY, Command.ECMD_SET_LOG_LEVEL_REQ,
                Command.ECMD_SET_AUDIO_TONES_REQ, Command.ECMD_SET_AUDIO_TONES_RESP, Command.ECMD_PLAY_AUDIO_TONE_REQ, Command.ECMD_CHANGE_MDN_NOTIFY,
                Command.ECMD_SYNCH_END, Command.ECMD_REG_ALL_USER_SUCCESS);
            Route(m_tDeviceHandler, Command.ECMD_SET_DEVICE_INFO_REQ, Command.ECMD_SET_DEVICE_INFO_RESP);
            Route(m_tIPAHandler, Command.E_HANDLE_INCOMING_IPA, Command.E_HANDLE_IPA_REQUEST_FROM_UI, Command.E_HANDLE_IPA_RESPONSE_FROM_TRANSPORT,
                Command.E_HANDLE_IPA_NOTIFY_FROM_TRANSPORT, Command.E_HANDLE_IPA_EXPIRY_TIMEOUT, Command.E_HANDLE_ALERT_REMINDER_EXPIRY);
            Route(m_tIPConnectivityHandler, Command.E_DATA_SESSION_NOTIFY, Command.E_NETWOKR_DOWN_TIMER_EXPIRY, Command.E_TRANSPORT_TIMER_EXPIRY);
            Route(m_tODLHandler, Command.ONDEMAND_REQUEST, Command.ONDEMAND_RESPONSE, Command.ONDEMAND_NOTIFY, Command.ODL_CONFIG_REQUEST,
                Command.ODL_CONFIG_RESPONSE, Command.ODL_LOC_EXPIRY);
            Route(m_tCallHandler, Command.CMD_MAKECALLREQ, Command.CMD_MAKE_ADHOC_CALL_REQ, Command.CMD_MAKE_GROUP_CALL_REQ, Command.CMD_JOIN_GROUP_CALL_REQ,
                Command.CMD_MAKE_BROADCASTGROUP_CALL_REQ, Command.CMD_MAKECALLRESP, Command.CMD_CALLSTATUSNOTIFY, Command.CMD_TERMINATECALLREQ,
                Command.CMD_TERMINATECALLRESP, Command.CMD_STARTRECORD_REQ, Command.CMD_STARTRECORD_RESP, Command.CMD_RECORDING_NOTIFY, Command.CMD_STOP_RECORD_REQ,
                Command.CMD_STOP_RECORD_RESP, Command.CMD_ACQUIRE_FLOOR_REQ, Command.CMD_ACQUIRE_FLOOR_RESP, Command.CMD_RELEASE_FLOOR_REQ,
                Command.CMD_RELEASE_FLOOR_RESP, Command.CMD_CALLCHANGEINFONOTIFY, Command.CMD_MISSED_CALL_NOTIFY, Command.CMD_BLINK_ALERT_EXPIRY,
                Command.CMD_INCOMING_CALL_NOTIFY, Command.CMD_GET_PARTICIPANTS_ON_CALL_REQ, Command.CMD_GET_PARTICIPANTS_ON_CALL_RESP,
                Command.CMD_PARTICIPANTS_LIST_UPDATE_NOTIFY, Command.CMD_PARTICIPANT_LIST_NOTIFY, Command.CMD_PARTICIPANT_UPDATE_NOTIFY,
                Command.CMD_GET_MULDISP_CONFIG_REQ, Command.CMD_GET_MULDISP_CONFIG_RESP, Command.CMD_BROADCAST_DELIVERY_REPORT);
            Route(m_tLogUploadHandler, Command.LOG_UPLOAD_SERVER_REQ, Command.LOG_UPLOAD_REQ, Command.LOG_UPLOAD_RES, Command.LOG_UPLOAD_NTFY);
            Route(m_tTGSHandler, Command.COMMAND_GET_TGSC_CONFIG_INFO_REQ, Command.COMMAND_GET_TGSC_CONFIG_INFO_RESPONSE, Command.COMMAND_GET_TGSC_MODE_REQ,
                Command.COMMAND_GET_TGSC_MODE_RESPONSE, Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_REQ, Command.COMMAND_GET_NUMBER_OF_TGSC_LIST_RESP,
                Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_REQ, Command.COMMAND_GET_NUMBER_OF_GROUPS_IN_TGSC_LIST_RESP, Command.COMMAND_GET_TGSC_LIST_REQ,
                Command.COMMAND_GET_TGSC_LIST_RESP, Command.COMMAND_GET_ALL_TGSC_LIST_REQ, Command.COMMAND_GET_ALL_TGSC_LIST_RESP, Command.COMMAND_SETTGSCMODE_REQ,
                Command.COMMAND_SETTGSCMODE_RESP, Command.COMMAND_SETTGSCMODE_NOTIFY, Command.COMMAND_CREATE_NEW_TGSC_LIST_RESP,
                Command.COMMAND_CREATE_NEW_TGSC_LIST_NOTIFY, Command.COMMAND_DELETE_TGSC_LIST_RESP, Command.COMMAND_DELETE_TGSC_LIST_NOTIFY,
                Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_REQ, Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_RESP, Command.COMMAND_ADD_GROUP_TO_TGSC_LIST_NOTIFY,
                Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_REQ, Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_RESP, Command.COMMAND_UPDATE_GROUP_TO_TGSC_LIST_NOTIFY,
                Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_REQ, Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_RESP, Command.COMMAND_REMOVE_GROUP_FROM_TGSC_LIST_NOTIFY);
            Route(m_tCommandExpiryHandler, Command.TIMER_GENERIC);
        }

        private void Route(CHandler handler, params Command[] commands)
        {
            foreach (Command command in commands)
            {
                // Indexer assignment rather than Add, so a command routed twice goes to the
                // handler routed last instead of throwing. The receive thread reads this map
                // without a lock, so every route has to be in place before StartProcessing runs.
                m_mapOfCommandToHandler[command] = handler;
            }
        }

        public static IEngineLayerInterface GetEngineLayer()
        {
            if (m_cEngineLayer == null)
            {
                // Created on first request. Because the constructor builds the handlers, they
                // exist before any queue or DB setup runs.
                m_cEngineLayer = new CEngineLayer();
            }
            return m_cEngineLayer;
        }

        public void InitializeZMQ()
        {
            // The engine queue is the only one this layer reads from; it only sends to the TCP, DB
            // and logger queues.
            _engineReceiverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeGenericEngine), false);
            _tcpSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeTcp), false);
            _dbSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeDBManager), false);
            _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeLogger), false);
            m_tContactHandler.InitializeZMQ();
        }

        /// <summary>
        /// Returns 0, or -1 when a handler fails to set up; the receive loop starts in both cases.
        /// </summary>
        public int InitilaizeEngineLayer(IModuleLoader intfModuleHandler)
        {
            int nRetVal = 0;
            try
            {
                ModuleLoader = intfModuleHandler;
                m_DispatchXMLEncoderSerializer = new CDispatchXMLEncoderSerializer(intfModuleHandler);
                m_DispatchXMLDecoder = new CDispatchXMLDecoder();
                m_tLCMSHandler = new LCMSHandler(this, intfModuleHandler);
                m_tSubscriptionConfigurationHandler = new SubscriptionConfigurationHandler(this, intfModuleHandler);
                // The LCMS handlers need the module loader, so they are built and routed here
                // rather than in the constructor; this still happens before StartProcessing starts
                // the reader.
                Route(m_tLCMSHandler, Command.LCMS_FEATURE_SET_REQ, Command.LCMS_FEATURE_SET_RESP, Command.LCMS_NTFY);
                Route(m_tSubscriptionConfigurationHandler, Command.LCMS_Subscription_Configuration_Req, Command.LCMS_Subscription_Configuration_Res,
                    Command.LCMS_Software_Update_Info_Change_Notify, Command.LCMS_Subscription_Configuration_Ext_Status_Notify);

                // Recordings are stored under the application folder; the DB keeps the relative name.
                string strRecordingFolder = Convert.ToString(intfModuleHandler.GetDBInterface().GetParamValue(ParamName.strRecordingPath));
                // An empty or missing DB value falls back to "Recordings" plus a separator, e.g.
                // "Recordings\" on Windows.
                m_strRelativeRecordingPath = string.IsNullOrEmpty(strRecordingFolder) ? "Recordings" + Path.DirectorySeparatorChar : strRecordingFolder;
                // Path.Combine returns the second part unchanged when it is rooted, so an absolute
                // folder from the DB replaces the application folder. Example: with the assembly
                // in C:\App and the default setting, recordings go to C:\App\Recordings\.
                m_strRecordingPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), m_strRelativeRecordingPath);

                // The array initializer runs every handler's setup in order, so one failing
                // handler does not stop the rest from initializing.
                int[] results =
                {
                    m_tIntializationHandler.InitializeInitializationHandler(), m_tLoginHandler.InitializeLoginHandler(),
                    m_tGenericHandler.InitializeGenericHandler(), m_tCallHandler.InitializeMakeCallHandler(),
                    m_tActivationHandler.InitializeActivationHandler(), m_tSubscriptionStatusHandler.InitializeGetSubscriptionStatusHandler(),
                    m_tSubscriberDetailsHandler.InitializeGetSubscriberDetailsHandler(), m_tEngCapabilitiesHandler.InitializeGetEngCapabilitiesHandler(),
                    m_tCapabilitiesHandler.InitializeGetCapabilitiesHandler(), m_tClientCapabilitiesHandler.InitializeClientCapabilitiesHandler(),
                    m_tMaxAdhocGrpSizeHandler.InitializeGetMaxAdhocGrpSizeHandler(), m_tWakeupTriggerHandler.InitializeWakeupTriggerHandler(),
                    m_tTrackAppEventHandler.InitializeTrackAppEventHandler(), m_tContactHandler.InitializeContactHandler(),
                    m_tIPAHandler.InitializeIPAHandler(), m_tODLHandler.InitializeOnDemandHandler(),
                    m_tIPConnectivityHandler.InitializeDataSessionHandler(), m_tDeviceHandler.InitializeDeviceHandler(),
                    m_tLCMSHandler.InitLCMSHandler(), m_tSubscriptionConfigurationHandler.InitializeSubscriptionConfigurationHandler(),
                    m_tTGSHandler.InitializeTGSHandler(), m_tCommandExpiryHandler.InitializeCommandExpiryHandler()
                };
                // Only an exact -1 marks a failure; any other value, including other negatives,
                // counts as success.
                if (Array.IndexOf(results, -1) >= 0)
                {
                    nRetVal = -1;
                }
            }
            catch (Exception e)
            {
                nRetVal = -1;
                postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
            }
            // Sits outside the try, so the loop also starts after an exception above, with nRetVal
            // already -1.
            StartProcessing();
            return nRetVal;
        }

        public int StartProcessing()
        {
            // A second call while a thread exists does nothing, and the method always returns 0.
            if (_engineThread == null)
            {
                _isProcessing = true;
                _engineThread = new Thread(EngineLayerThread);
                _engineThread.Name = "Engine Layer";
                // A background thread does not keep the process alive after the UI exits.
                _engineThread.IsBackground = true;
                _engineThread.Start();
            }
            return 0;
        }

        public int UninitializeEngineLayer()
        {
            _isProcessing = false;
            // A handler on the engine thread can call this; joining itself would only wait out the
            // timeout. In that case clearing the flag ends the loop once the handler returns.
            if (_engineThread != null && _engineThread != Thread.CurrentThread)
            {
                // Waits at most one second; if the thread is still busy in a handler, it is left
                // running and the reference is cleared anyway.
                _engineThread.Join(1000);
            }
            _engineThread = null;
            return 0;
        }

        /// <summary>
        /// Receive loop: the command travels in AppSpecific, the CEngineLayerMessage in Body.
        /// A command no handler serves is logged and dropped.
        /// </summary>
        private void EngineLayerThread()
        {
            // Registered under the thread's name with the heartbeat monitor, so a stuck loop shows
            // up there.
            ModuleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor(_engineThread.Name, Thread.CurrentThread));
            while (_isProcessing)
            {
                try
                {
                    // The 100 ms timeout makes an idle loop re-check _isProcessing at least that
                    // often, so shutdown takes effect within about that time plus any running
                    // handler.
                    Disp_QueueMessage queueMessage = _engineReceiverWrapper.ReceieveMessage(100);
                    // Messages without AppSpecific are skipped without a log line, unlike unknown
                    // commands.
                    if (queueMessage == null || queueMessage.QueueMessageFormat.AppSpecific == null)
                    {
                        continue;
                    }
                    // The enum cast does not validate the value; an unknown number simply finds no
                    // handler and is logged below.
                    Command command = (Command)queueMessage.QueueMessageFormat.AppSpecific.Value;
                    // A body that is not a CMessage is treated like a command with no handler and
                    // is logged.
                    CMessage message = queueMessage.QueueMessageFormat.Body as CMessage;
                    CHandler handler;
                    if (message != null && m_mapOfCommandToHandler.TryGetValue(command, out handler))
                    {
                        // The handler may replace the message through ref; the replacement is not
                        // used after this call.
                        handler.HandleMessages(command, ref message);
                    }
                    else
                    {
                        postLoggertNotification(eLogMesssageType.INFO, "NO HANDLER FOR " + queueMessage.QueueMessageFormat.Label + " COMMAND " + command);
                    }
                }
                catch (Exception e)
                {
                    // An exception in one handler is logged and the loop goes on with the next
                    // message; the failed message is not retried.
                    postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
                }
            }
        }

        public long GenerateId()
        {
            // Interlocked keeps IDs unique when several threads ask at once; the first ID returned
            // is the seed plus one.
            return Interlocked.Increment(ref _lastTransactionID);
        }

        public void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            postLoggertNotification(MsgType, "", strLogMessage);
        }

        public void postLoggertNotification(eLogMesssageType MsgType, string strTransactionID, string strLogMessage)
        {
            try
            {
                Disp_QueueMessage queueMessage = new Disp_QueueMessage();
                queueMessage.QueueMessageFormat.Label = "Log";
                // The logger reads the level from AppSpecific and the text from the body.
                queueMessage.QueueMessageFormat.AppSpecific = (int)MsgType;
                // A null log text throws in Trim. That exception, like a send before InitializeZMQ
                // has created the logger queue, ends up only on the console.
                queueMessage.QueueMessageFormat.Body = "ENGNLAYER \t\tTXNID : " + strTransactionID + " " + strLogMessage.Trim();
                _loggerSenderWrapper.SendMessage(queueMessage);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.ToString());
            }
        }

        public void postLoggertNotification(Priority priority, string strLogMessage)
        {
            // Converts by numeric value, so Priority and eLogMesssageType have to keep matching
            // numbers for the log level to come out right.
            postLoggertNotification((eLogMesssageType)priority, "", strLogMessage);
        }

        public void postLoggertNotification(Priority priority, string strTransactionID, string strLogMessage)
        {
            postLoggertNotification((eLogMesssageType)priority, strTransactionID, strLogMessage);
        }

        public void postAuditMessage(string strActionStatus, string strMessage)
        {
            // Without a transaction key or status, the row gets key 0 and an empty status.
            postAuditMessage(strActionStatus, strMessage, 0, "");
        }

        public void postAuditMessage(string strActionStatus, string strMessage, long nTransactionKey)
        {
            postAuditMessage(strActionStatus, strMessage, nTransactionKey, "");
        }

        /// <summary>
        /// The audit row is written by the DB layer's thread.
        /// </summary>
        public void postAuditMessage(string strActionStatus, string strMessage, long nTransactionKey, string strStatus)
        {
            CAuditDBMessage auditMessage = new CAuditDBMessage();
            auditMessage.m_nDispatcherID = m_DispatcherInfo.m_nDispatcherID;
            // Stored in UTC, the same as the login and logout times written below.
            auditMessage.m_byteTimeStamp = DateTime.Now.ToUniversalTime();
            auditMessage.m_nTransactionKey = nTransactionKey;
            auditMessage.m_strStatus = strStatus;
            auditMessage.m_strMessage = strMessage;
            auditMessage.m_strActionStatus = strActionStatus;
            auditMessage.m_strWindowsUserName = Environment.UserName;
            PostToDBLayer(auditMessage);
        }

        public void postLocationMessage(CDBContactMessage tContactMessage)
        {
            PostToDBLayer(tContactMessage);
        }

        private void PostToDBLayer(CMessage message)
        {
            Disp_QueueMessage queueMessage = new Disp_QueueMessage();
            queueMessage.QueueMessageFormat.Label = "DBTransportMessage";
            queueMessage.QueueMessageFormat.AppSpecific = (int)eAppSpecificID.eDBLayer;
            queueMessage.QueueMessageFormat.Body = message;
            _dbSenderWrapper.SendMessage(queueMessage);
        }

        /// <summary>
        /// The TCP sender reads the send priority from AppSpecific and the frame from the body.
        /// </summary>
        public void postTransportNotification(Command nTask, byte[] byteMessage, long nTransactionID)
        {
            CTransportlayerMessage transportMessage = new CTransportlayerMessage();
            transportMessage.m_byteTransportContent = byteMessage;
            transportMessage.m_nTransactionID = nTransactionID;
            transportMessage.m_nTask = nTask;
            Disp_QueueMessage queueMessage = new Disp_QueueMessage();
            queueMessage.QueueMessageFormat.Label = "TransportNotification";
            // Transport messages always go at normal priority; the command and transaction ID ride
            // inside the body.
            queueMessage.QueueMessageFormat.AppSpecific = (int)MessagePriority.Normal;
            queueMessage.QueueMessageFormat.Body = transportMessage;
            _tcpSenderWrapper.SendMessage(queueMessage);
        }

        public void SendUINotification(UINotificationEvent nEvent, string strCode, string strStatusString)
        {
            CUIEvent uiEvent = new CUIEvent();
            uiEvent.m_nEvent = nEvent;
            uiEvent.m_strCode = strCode;
            uiEvent.m_strStatusString = strStatusString;
            SendUINotification(uiEvent);
        }

        /// <summary>
        /// The UI's postNotification does no marshalling, so the event is posted onto the main
        /// form's thread when that form has a window; otherwise it is delivered directly.
        /// </summary>
        public void SendUINotification(CUIEvent tUIEvent)
        {
            DravaVel.IUIInterface uiInterface = ModuleLoader.GetUIInterface();
            object form = null;
            Dictionary<string, object> forms = UIFormInstances;
            if (forms != null)
            {
                // A missing "dispatchermainform" entry leaves form null, which leads to direct
                // delivery below.
                forms.TryGetValue("dispatchermainform", out form);
            }
            Control mainForm = form as Control;
            // BeginInvoke returns at once and queues the call on the UI thread, so events posted
            // through it keep their order among themselves. Without a created window handle the
            // event is delivered on the calling thread instead.
            if (mainForm != null && mainForm.IsHandleCreated)
            {
                mainForm.BeginInvoke(new Action(() => uiInterface.postNotification(tUIEvent)));
            }
            else if (uiInterface != null)
            {
                // With neither a main form nor a UI interface, the event is dropped.
                uiInterface.postNotification(tUIEvent);
            }
        }

        public int SetAuditParameters(AuditCommands command, string strMessage)
        {
            return ModuleLoader.GetDBInterface().SetAuditParameters(command, strMessage);
        }

        /// <summary>
        /// Dispatcher-row and Windows-user-session writes, through the DB layer's one-time
        /// commands. Returns the dispatcher ID for the dispatcher queries, otherwise the result of
        /// the command.
        /// </summary>
        public object executeAsyncDBOperation(QueryID nQueryID)
        {
            IDBlayerInterafce dbInterface = ModuleLoader.GetDBInterface();
            // These two queries never reach the one-time command path; only the dispatcher ID is
            // returned.
            if (nQueryID == QueryID.DBQUERY_ADD_NEW_DISPATCHER || nQueryID == QueryID.DBQUERY_GET_NEW_DISPATCHER_ID)
            {
                // The DB layer adds this workstation's dispatcher row when it has none.
                return dbInterface.GetDispatcherID();
            }
            if (nQueryID == QueryID.CMD_SEND_LOGS_DETAILS)
            {
                // Only this query stamps the login time. Every other query sends the stored value,
                // which is DateTime.MinValue until this has run once.
                _loginTime = DateTime.Now.ToUniversalTime();
                // Round-trip "o" format; the time is UTC, so the text ends in "Z".
                m_DispatcherInfo.m_dtLoginTime = _loginTime.ToString("o");
            }
            NpgsqlCommand dbCommand = dbInterface.GetOneTimeCommand(dbInterface.GetOneTimeQuery(nQueryID));
            // Every one-time query gets the same seven parameters, whichever of them its text
            // actually uses.
            dbCommand.Parameters.AddWithValue("@DispatcherID", m_DispatcherInfo.m_nDispatcherID);
            dbCommand.Parameters.AddWithValue("@DispatcherMDN", m_DispatcherInfo.m_strDispatcherMDN);
            dbCommand.Parameters.AddWithValue("@DispatcherDisplayName", m_DispatcherInfo.m_strDispatcherName);
            dbCommand.Parameters.AddWithValue("@PresenceStatus", m_DispatcherInfo.m_strDispatcherPresenceStatus);
            dbCommand.Parameters.AddWithValue("@WindowsUserName", Environment.UserName);
            dbCommand.Parameters.AddWithValue("@LoginTime", _loginTime);
            dbCommand.Parameters.AddWithValue("@LogoutTime", DateTime.Now.ToUniversalTime());
            // Every query goes through as an INSERT, and its result is passed back to the caller
            // as it is.
            object result = dbInterface.ExecuteOneTimeCommand(dbCommand, QueryType.INSERT);
            dbInterface.DestroyOneTimeCommand(dbCommand);
            return result;
        }

        public int GetDispatcherID()
        {
            return m_DispatcherInfo.m_nDispatcherID;
        }

        public string GetDispatcherName()
        {
            return m_DispatcherInfo.m_strDispatcherName;
        }

        public void SetDispatcherName(string strDispatcherName)
        {
            m_DispatcherInfo.m_strDispatcherName = strDispatcherName;
        }

        public string GetDispatcherMDN
        {
            get { return m_DispatcherInfo.m_strDispatcherMDN; }
            set { m_DispatcherInfo.m_strDispatcherMDN = value; }
        }

        public string GetDispatcherUiVersion()
        {
            return SharedProperties.DispatcherVersion;
        }

        public string GetRecordingPath()
        {
            return m_strRecordingPath;
        }

        public int GetMaxAdhocGroupSize()
        {
            return m_DispatcherInfo.m_nMaxAdhocGrpSize;
        }

        public NetworkStatus CurrentNetworkStatus
        {
            get { return _currentNetworkStatus; }
            set { _currentNetworkStatus = value; }
        }
    }
}
