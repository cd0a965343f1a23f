/*
 * Main dispatcher console window: it wires device monitoring, inter-process message queues,
 * background workers and the docked child forms into one form that also serves as the IUIInterface
 * for other modules. The constructor reads the launcher and CDE wrapper addresses from the command
 * line, loads the logger, creates the child forms and starts the device and log-upload workers.
 * Form load then runs the initialization sequence. Audio, push-to-talk and refresh events are
 * funnelled into one concurrent queue instead of being handled on the thread that raised them.
 * Outbound engine, generic and logger traffic goes out as labelled Disp_QueueMessage objects
 * through per-purpose queue wrappers.
 */
namespace DispatcherUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using System.Web.Script.Serialization;
    using CommonInterfaceInfrastructure;
    using CustomUIControls;
    using DeviceMonitor;
    using Dispatcher;
    using Dispatcher.Exception;
    using Dispatcher_Queue;
    using DispatcherShared;
    using ModuleLoader;
    using WeifenLuo.WinFormsUI.Docking;
    using DravaVel;

    public partial class DispatcherMainUI : Form, IUIInterface
    {
        /// <summary>
        /// Configuration key names for the map provider settings and the map's default view.
        /// </summary>
        private const string MapUriKey = "map_uri";
        private const string MapClientIdKey = "map_clientId";
        private const string MapIsCommercialKey = "map_isCommercial";
        private const string MapDefaultLattitude = "defaultLattitude";
        private const string MapDefaultLongitude = "defaultLongitude";
        private const string MapDefaultZoomLevel = "defaultZoomLevel";
        /// <summary>
        /// Tag and file names used when reading release, module, map and icon resource data from
        /// XML.
        /// </summary>
        private const string _strXmlTagName_release = "release";
        private const string _strXmlTagName_module = "module";
        private const string _strXmlTagName_Map = "Map";
        private const string _strXmlTagName_resource = "resource";
        private const string _strXmlTagName_designkey = "designkey";
        private const string _strXmlTagName_value = "value";
        private const string _strXmlFileName_icons = "icons.xml";
        /// <summary>
        /// Map defaults and style settings start empty so string checks work before any
        /// configuration is read.
        /// </summary>
        private string _mapDefaultLattitude = string.Empty;
        private string _mapDefaultLongitude = string.Empty;
        private string _mapDefaultZoomLevel = string.Empty;
        private string _mapColorSetting = string.Empty;
        private string _mapLanguageSetting = string.Empty;
        private string _mapFontSetting = string.Empty;

        /// <summary>
        /// Main localized string and image source; GetMessage, the notifiers and the device
        /// handlers all read it, so it must be assigned before any of them run.
        /// </summary>
        public ResourceManager _resourceManager;
        public ResourceManager _tempresourceManager;
        /// <summary>
        /// Public state flags read by other modules through this form instance.
        /// </summary>
        public int _activationRequired;
        ModuleLoader.IModuleLoader _intfModuleLoader = null;
        /// <summary>
        /// Form instances kept by string key so other code can find an already created child
        /// window.
        /// </summary>
        public Dictionary<String, object> _uiFormInstances = new Dictionary<string, object>();
        public string _strLanguage;
        ImageList _imgList;
        public bool _isMapsDetailsFetched;
        string _dockingConfigFile;
        System.Configuration.Configuration _localappConfiguration;
        private System.Configuration.Configuration _serverappConfiguration;
        frmMaps _frmMaps;
        frmAlerts _frmAlerts;
        frmContactGroups _frmContactsGroups;
        frmCallControl _frmCallControl;
        TGSGroup _tgsGroup;
        frmNonMonitoredActiveGroupCalls _frmNonMonitoredActiveGroupCalls;
        frmCallLogs _frmCallLogs;
        Settings _frmSettings;
        JavaScriptSerializer _JSONCreation;
        CTextSetting _arrayOfMapText;
        public CImageSetting _imageMapSetting;
        MapSetting[] _mapsetting;
        string _strJsonMapTextSetting;
        string _strJsonImageSetting;
        string _strJsonMapSetting;
        string _strJsonMapStyles;
        string _strJSONContactInfo;
        string _strJSONGroupDetails;
        ArrayList _arListJSONGroupMemberDetail;
        bool _isAllRegSuccess;
        bool _isInitialized;
        bool _isLogined;
        bool _isAuthChanged;
        bool _isLoggedOut;
        bool _selfPresenceChange;
        bool _serverNotifiedSelfPresenceChange;
        bool _selfPresenceChangeFailed;
        DispatcherPresence _currentPresenceStatus;
        int _activationFailed;
        bool _isConnectionToCDE;
        DeserializeDockContent _deserializeDockContent;
        bool _trackAppEvent;
        string _engCapabilites;
        int _footPedal;
        int strAlertRemFrequency;
        System.Threading.Timer tAlertReminderTimer;		// red color alert tone repeater.
        ProgressManager _progressManager = null;
        AudioDeviceMonitor _audioDeviceMonitor = new AudioDeviceMonitor();
        /// <summary>
        /// Thread-safe hand-off point for device events: the audio monitor, the push-to-talk
        /// handler and RefreshDeviceList only enqueue here, so the raising thread never touches UI
        /// state.
        /// </summary>
        System.Collections.Concurrent.ConcurrentQueue<EventArgs> _deviceEventQueue = new System.Collections.Concurrent.ConcurrentQueue<EventArgs>();
        TaskbarNotifier _taskbarNotifier;
        Object lockCallProcess = "lockobject";
        System.Timers.Timer _timerPresenceLoacationUpdate;
        private bool _tryingToClose;
        bool _isLoggedOutRequired;
        string _cdePath;
        private Disp_QueueWrapper _engineSenderWrapper;
        private Disp_QueueWrapper _loggerSenderWrapper;
        private Disp_QueueWrapper _dbSenderWrapper;
        private Disp_QueueWrapper _genericSenderWrapper;
        private string _cdeWrapperAddress;
        private string _applauncherAddress;
        bool _isLogoutSent;
        private bool _stopNotification = false;
        /// <summary>
        /// Timer that raises Ipatmr_Elapsed on a thread-pool thread; the constructor sets its
        /// interval but does not start it.
        /// </summary>
        private System.Timers.Timer ipaTmr = new System.Timers.Timer();
        /// <summary>
        /// Volatile because the flag is read and written from timer callbacks on other threads.
        /// </summary>
        private volatile bool ipaRefresh = true;
        private string m_strBackupPath, m_strExportPath;
        private int syncRetry = 0;

        /// <summary>
        /// Long-running worker that polls the log-upload receive queue for the life of the process.
        /// </summary>
        private BackgroundWorker m_LogUploadBackGroundWorker;

        JoyStickManager _joyStickDeviceManager;
        string _dispatcherMdn = string.Empty;
        /// <summary>
        /// Upgrade-pending reminder timer; the constructor creates and configures it but does not
        /// start it.
        /// </summary>
        System.Timers.Timer _tClientUpgradeNtfyPending = null;
        /// <summary>
        /// Receive side of the log-upload queue; it must exist before m_LogUploadBackGroundWorker
        /// starts, since the worker reads it at once.
        /// </summary>
        private Disp_QueueWrapper _uiRecieverWrapper;
        bool IsLogUploadToRLS = false;
        /// <summary>
        /// Retry counters for sync handling: syncRetry counts attempts and _maxSyncRetry caps them
        /// at 2.
        /// </summary>
        private int _maxSyncRetry = 2;
        private bool reLoginInProgress;
        private int maxTGScGroups;
        private string _applicationPath;
        private bool _isSyncEndReceived;
        private bool reLoginRegSuccess = true;
        private CallInitiatingDevices divice = new CallInitiatingDevices();

        /// <summary>
        /// Files that belong to CDE activation, kept as a fixed list of names.
        /// </summary>
        private List<string> _cdeActivationFiles = new List<string>()
        {
            "kn_up_config_sec_key.xml",
            "kn_up_custom.xml",
            "brinetecP2T.db",
        };

        /// <summary>
        /// Dispatcher connected Internet Explorer version as O = IE9 1 = IE10
        /// </summary>
        public string IEVersion = String.Empty;

        private System.ComponentModel.IContainer components;
        private System.ComponentModel.BackgroundWorker backgroundWorkerLoadLibrary;
        private System.Windows.Forms.Panel panelMainHeader;
        private System.Windows.Forms.Button btnLogOut;
        private System.Windows.Forms.Label lblTimerDisplay;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanelMainController;
        private System.Windows.Forms.ToolTip toolTipMainWindow;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox picMapProviderStatus;
        private System.Windows.Forms.PictureBox pictureBoxInternetConnectivity;
        private System.ComponentModel.BackgroundWorker deviceBackgroundWorker;
        private System.Windows.Forms.Button btnResetLayout;
        private System.Windows.Forms.Panel pnlDispatcherInfo;
        private System.Windows.Forms.Panel pnlLogout;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblNameTitle;
        private System.Windows.Forms.Label lblDispatcherName;
        private System.Windows.Forms.Label lblPhoneNoTitle;
        private System.Windows.Forms.Label lblPhoneNo;
        private System.Windows.Forms.Label lblPresenceTitle;
        private DispatcherImgComboBox imgCmbBoxDispatcherPresence;
        private System.Windows.Forms.Button btnHelpLink;

        #region TGSC

        /// <summary>
        /// TGSC state shared with other modules through the IUIInterface instance; the constructor
        /// clears the feature flags and creates empty ConfigParams.
        /// </summary>
        public int RecordingState { get; set; }

        /// <summary>
        /// Capability bit set as a long; the constructor starts it at 0.
        /// </summary>
        public long ClientCapabilites { get; set; }

        public bool IsTGSFeatureEnabled { get; set; }

        /// <summary>
        /// This variable is used to send the broadcast launch cde command
        /// </summary>
        public bool IsBroadcastFeatureEnabled { get; set; }

        public bool IsTGSModeEnabled { get; set; }

        public ModuleLoader.TGScConfigParams ConfigParams { get; set; }

        public bool IsToneOnCallEnabled { get; set; }

        public bool IsToastMsgEnabled { get; set; }

        #endregion TGSC

        /// <summary>
        /// Registers device event handlers first, then starts the audio monitor; joystick setup in
        /// RegisterForDeviceEvents runs on every runtime, only the audio monitor is skipped.
        /// </summary>
        private void InitializeDevices()
        {
            RegisterForDeviceEvents();
            // Mono has none of the Windows audio APIs the monitor uses (winmm, MMDevice COM): there
            // the console runs without audio devices.
            if (Type.GetType("Mono.Runtime") == null)
            {
                _audioDeviceMonitor.Initialize();
            }
        }

        /// <summary>
        /// Passes the tone request to the shared ToneHandler singleton so every form plays tones
        /// the same way.
        /// </summary>
        public void playtonehandler(ToneType toneType)
        {
            ToneHandler.Instance.PlayTone(toneType);
        }

        [DllImport("user32.dll")]
        static extern int GetForegroundWindow();		

        const int CallTonesIndex = 0;
        const int AlertTonesIndex = 1;
        const int NotificationTonesIndex = 2;
        const int AlertsTimerInterval = 1500;
        /// <summary>
        /// Returns the last presence stored on this form; it is UnInitialized from the constructor
        /// until set elsewhere.
        /// </summary>
        public DispatcherPresence GetPresenceState()
        {
            return _currentPresenceStatus;
        }

        /// <summary>
        /// The joystick manager gets this form as its resource source before Initialilize, and all
        /// four handlers are attached before LoadConnectedJoyStickDevice, so no event raised while
        /// loading connected devices is missed.
        /// </summary>
        private void RegisterForDeviceEvents()
        {
            // The audio monitor's events only go into _deviceEventQueue through this handler.
            _audioDeviceMonitor.RegisterForEvents(new System.EventHandler(AudioDeviceMonitor_AudioDeviceEventHandler));

            _joyStickDeviceManager = new JoyStickManager();
            _joyStickDeviceManager.SetResourceManager(this);
            _joyStickDeviceManager.Initialilize();
            _joyStickDeviceManager.OnJoyStickConnected += new JoyStickManager.StartEventHandler(_joyStickDeviceManager_OnJoyStickConnected);
            _joyStickDeviceManager.OnJoyStickRemoved += new JoyStickManager.StartEventHandler(_joyStickDeviceManager_OnJoyStickRemoved);
            _joyStickDeviceManager.OnJoyStickButtonPressed += new JoyStickManager.StartEventHandler(_joyStickDeviceManager_OnJoyStickButtonPressed);
            _joyStickDeviceManager.OnJoyStickButtonReleased += new JoyStickManager.StartEventHandler(_joyStickDeviceManager_OnJoyStickButtonReleased);
            _joyStickDeviceManager.LoadConnectedJoyStickDevice();
        }

        /// <summary>
        /// Builds a warning listing each missing audio side: the microphone text when the input
        /// context has no PriorityID, the speaker text when the output context has none, so both
        /// lines appear if neither device is set.
        /// </summary>
        public void HandleNoAudioDevice(string audioNotificationMessage, bool endCall = false)
        {
            StringBuilder audioNotification = new StringBuilder();
            if (CallContext.Instance.InputAudioContext.PriorityID == null)
            {
                audioNotification.AppendLine(string.Format("{0}", _resourceManager.GetString("txtMicrophoneError")));
            }

            if (CallContext.Instance.OutputAudioContext.PriorityID == null)
            {
                audioNotification.AppendLine(string.Format("{0}", _resourceManager.GetString("txtSpeakerError")));
            }

            // Caller's message comes first, then the collected device errors on the next line; the
            // three numbers are the notifier's timing arguments, also used by ShowTaskBar.
            _taskbarNotifier.Show(_resourceManager.GetString("txtTaskNotifierOutGoingCall"), audioNotificationMessage + Environment.NewLine + audioNotification.ToString(), 500, 3000, 500, NotificationStatus.Warning);

            // With endCall set, the current call is ended by its ID after the warning has been
            // shown.
            if (endCall)
            {
                EndCall(CallContext.Instance.CurrentCallInformation.CallID);
            }

        }
        /// <summary>
        /// Compares the foreground window handle with this process's main window handle; any
        /// mismatch means another window has focus.
        /// </summary>
        private bool isDispatcherInBackground()
        {
            int activeProcessHandle=0;
            try
            {
                activeProcessHandle = GetForegroundWindow();
                int dispatcherHandle = (int)(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                if (dispatcherHandle == activeProcessHandle)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // On any exception the error is logged and the method reports background, so
                // callers treat the console as not focused.
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
            }
            return true;// if any exception occurs return true
        }

        /// <summary>
        /// A minimized window is restored as maximized and shown; otherwise TopMost is set and
        /// cleared around Focus and BringToFront, which lifts the window to the front without
        /// leaving it always on top.
        /// </summary>
        public void MaximizeUI()
        {
            try
            {
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.WindowState = FormWindowState.Maximized;
                    this.Show();
                }
                else
                {
                    TopMost = true;
                    this.Focus();
                    this.BringToFront();
                    TopMost = false;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Push-to-talk events take the same queued path as audio events.
        /// </summary>
        private void PTTDeviceMonitor_PTTDeviceEventHandler(object sender, EventArgs e)
        {
            _deviceEventQueue.Enqueue(e);
        }

        /// <summary>
        /// Writes the audit entry through the module loader's DB interface and then refreshes the
        /// audit log view, so the new entry shows at once; failures are only logged.
        /// </summary>
        public void SetAuditParameters(AuditCommands auditCommands, string msg)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.Debug, msg + "setting audit in ui");
                _intfModuleLoader.GetDBInterface().SetAuditParameters(auditCommands, msg);
                HandleAutoRefreshAuditLogs(null);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
            }

        }


        private void AudioDeviceMonitor_AudioDeviceEventHandler(object sender, EventArgs e)
        {
            _deviceEventQueue.Enqueue(e);
        }

        /// <summary>
        /// Puts a new, empty DeviceEventArgs in the shared queue so audio devices are handled again
        /// like a real device event, and reloads connected joysticks directly.
        /// </summary>
        public void RefreshDeviceList()
        {
            DeviceEventArgs deviceEventArgs = new DeviceEventArgs();
            _deviceEventQueue.Enqueue(deviceEventArgs);
            _joyStickDeviceManager.LoadConnectedJoyStickDevice();
        }

        /// <summary>
        /// Shows nothing until every registration has succeeded, so device changes seen during
        /// startup raise no notification.
        /// </summary>
        private void ShowDeviceConnectedNotification(List<AudioDeviceInfo> audioDevices)
        {
            if (_isAllRegSuccess)
            {
                // Only removals and new connections are reported; other statuses are filtered out
                // here.
                IEnumerable<AudioDeviceInfo> connectdeTypes = audioDevices.Where(s => s.Status == DeviceStatus.Removed || s.Status == DeviceStatus.NewlyConnected);

                StringBuilder deviceMessage = new StringBuilder();
                StringBuilder deviceMessageConnectdetype = new StringBuilder();

                // A name is shown once even if it occurs more than once; the first entry wins. For
                // example, "Headset" Removed then "Headset" NewlyConnected gives only "Headset :
                // <removed text>".
                List<string> displayedDeviceNames = new List<string>(); //To avoid Duplicated Device names in the Notification
                foreach (AudioDeviceInfo audioInfo in connectdeTypes)
                {
                    if (!displayedDeviceNames.Contains(audioInfo.DeviceName))
                    {
                        displayedDeviceNames.Add(audioInfo.DeviceName);
                        // The status text is rebuilt for each device so one device's status never
                        // carries over to the next line.
                        deviceMessageConnectdetype = new StringBuilder();

                        if (audioInfo.Status == DeviceStatus.NewlyConnected)
                        {

                            deviceMessageConnectdetype.Append(_resourceManager.GetString("txtUiDeviceTaskBarConnected"));
                        }
                        else if (audioInfo.Status == DeviceStatus.Removed)
                        {
                            deviceMessageConnectdetype.Append(_resourceManager.GetString("txtUiDeviceTaskBarRemoved"));
                        }

                        deviceMessage.Append(audioInfo.DeviceName + " : " + deviceMessageConnectdetype.ToString() + "\n");
                    }
                }

                // The notification and the audit entry are written only when at least one device
                // line was built.
                if (displayedDeviceNames.Count > 0)
                {
                    _taskbarNotifier.Show(_resourceManager.GetString("txtUiDeviceAudioDeviceInfo"), deviceMessage.ToString(), 500, 3000, 500, NotificationStatus.Information);

                    // Audit text is the same message with the newline separators turned into
                    // spaces, giving one line per audit entry.
                    SetAuditParameters(AuditCommands.DeviceMonitor, deviceMessage.Replace('\n', ' ').ToString());
                }
            }
        }

        /// <summary>
        /// Packs the chosen microphone and speaker name, GUID and number into one request and sends
        /// it to the engine as CMD_SET_AUDIO.
        /// </summary>
        public void SendDeviceNotificationToCDEWrapper(string inputDeviceName, string inputDeviceId,
            string inputDeviceNumber, string outputDeviceName, string outputDeviceId, string outputDeviceNumber)
        {
            DeviceEngineLayerRequest engineReq = new DeviceEngineLayerRequest
            {
                MICDeviceName = inputDeviceName,
                MICDeviceGUID = inputDeviceId,
                MICDeviceID = inputDeviceNumber,
                SpeakerDeviceName = outputDeviceName,
                SpeakerDeviceGUID = outputDeviceId,
                SpeakerDeviceID = outputDeviceNumber,
            };

            PostEngineNotification(engineReq, ModuleLoader.Command.CMD_SET_AUDIO);
        }

        /// <summary>
        /// Maps a command to a localized "action + timed out" message, logs it as Information and
        /// returns it; a command without a case, or CMD_GROUPCALL_ON_TGSC, logs and returns
        /// string.Empty.
        /// </summary>
        private string GetMessage(ModuleLoader.Command command)
        {
            string strMessage = string.Empty;

            switch (command)
            {
                // Each case joins the action's resource text and the shared txtGenericTimedOut
                // text with one space.
                case ModuleLoader.Command.CMD_INIT:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameInitialization"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_ACTIVATION_REQUEST:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameActivation"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_GET_CONTACTS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameContactFetching"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_GET_GROUP:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameGroupFetching"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_GET_GROUP_MEMBER:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameGroupMemberFetching"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_GET_CAPABILITIES:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameEngineCapabilities"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_NOTIFY_PRESENCE:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameSelfPresenceNotification"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_SUBSCRIPTION_STATUS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameSubscriptionStatus"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_SUBSCRIBERDETAIL_STATUS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameSubscriberDetails"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_LOGIN:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameLogin"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_LOGOUT:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameLogout"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_UNINITIALIZE:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameUninitialize"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_REG_STATUS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameRegistrationStatus"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_SYNC_STATUS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameSyncStatus"),
                                               _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_LOG_UPDATE_STATUS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                               "txtGenericActionNameRegistrationStatus"),
                                               _resourceManager.GetString("txtGenericTimedOut"));

                    break;
                case ModuleLoader.Command.CMD_GROUPCALL_ON_TGSC:

                    break;
                case ModuleLoader.Command.CMD_SET_SUBSCRIBER_GROUPLIST_CDE:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString("txtGettingTgscList"),
                                              _resourceManager.GetString("txtGenericTimedOut"));
                    break;
                case ModuleLoader.Command.CMD_GET_TGSC_CONFIG_PARAMS:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                                "txtGettingTgscConfig"),
                                                _resourceManager.GetString("txtGenericTimedOut"));
                    break;

                case ModuleLoader.Command.CMD_SUBSCRIBE_LICENCECONFIGURATION:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                                "txtGenericActionNameSubscriberConfiguration"),
                                                _resourceManager.GetString("txtGenericTimedOut"));
                    break;
                case ModuleLoader.Command.CMD_ENABLE_TGSC_MODE:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(""),
                                                _resourceManager.GetString("txtGenericTimedOut"));
                    break;
                case ModuleLoader.Command.CMD_DISABLE_TGSC_MODE:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(""),
                                                _resourceManager.GetString("txtGenericTimedOut"));
                    break;
                case ModuleLoader.Command.CMD_GROUP_CALL_TGSC:
                    strMessage = string.Format("{0} {1}", _resourceManager.GetString(
                                                "txtTgscMode"),
                                                _resourceManager.GetString("txtGenericTimedOut"));
                    break;
            };

            postLoggertNotification(eLogMesssageType.Information, strMessage);

            return strMessage;
        }

        /// <summary>
        /// Arguments are read by position: index 0 is the app launcher address and index 1 the CDE
        /// wrapper address; with fewer than two, the index error goes to the catch block and the
        /// form stays partly set up.
        /// </summary>
        public DispatcherMainUI(string[] commandLineArgs)
        {
            try
            {
                // Designer controls must exist before the code below sets
                // imgCmbBoxDispatcherPresence and starts deviceBackgroundWorker.
                InitializeComponent();

                //Exception Manager initilization
                Dispatcher.Exception.ExceptionManager.Instance.ApplauncherAddress = commandLineArgs[0];
                // ZMQ in the exception manager is set up right after its launcher address is
                // assigned, so later errors can be reported.
                Dispatcher.Exception.ExceptionManager.Instance.InitializeZMQ();

                //Inter Process Communicator Initialization
                InterProcessCommunicator.Instance.ApplauncherAddress = commandLineArgs[0];

                _cdeWrapperAddress = commandLineArgs[1];
                _applauncherAddress = commandLineArgs[0];
                _JSONCreation = new JavaScriptSerializer();
                _arListJSONGroupMemberDetail = new ArrayList();
                // All session flags start cleared and presence starts at UnInitialized; login,
                // registration and presence handling set them later.
                ClientCapabilites = 0;
                _isAllRegSuccess = false;
                _isInitialized = false;
                _isAuthChanged = false;
                _isLogined = false;
                _isLoggedOut = false;
                _isConnectionToCDE = false;
                _trackAppEvent = false;
                _selfPresenceChange = false;
                _serverNotifiedSelfPresenceChange = false;
                _selfPresenceChangeFailed = false;
                _currentPresenceStatus = DispatcherPresence.UnInitialized;
                _activationFailed = (int)ActivationStatus.NotActivated;
                // The logger is loaded before the first log call below; postLoggertNotification
                // runs through the module loader.
                _intfModuleLoader = CModuleLoader.GetModuleLoader();
                _intfModuleLoader.LoadLogger();
                postLoggertNotification(eLogMesssageType.Error, "============DISPATCH CONSOLE " +
                    "UI STARTED==============");

                // Child forms are created once here and kept in fields for the life of the main
                // window.
                _frmCallLogs = new frmCallLogs();

                _frmMaps = new frmMaps();
                _frmAlerts = new frmAlerts();
                _frmContactsGroups = new frmContactGroups();
                _frmCallControl = new frmCallControl();
                _tgsGroup = new TGSGroup();
                _frmNonMonitoredActiveGroupCalls = new frmNonMonitoredActiveGroupCalls();

                _frmSettings = new Settings();
                imgCmbBoxDispatcherPresence.DropDownStyle = ComboBoxStyle.DropDownList;
                deviceBackgroundWorker.RunWorkerAsync();
                _timerPresenceLoacationUpdate = new System.Timers.Timer();

                // Interval is in milliseconds, so the timer fires every 1.5 seconds once started.
                ipaTmr.Interval = 1500;
                ipaTmr.Elapsed += new System.Timers.ElapsedEventHandler(Ipatmr_Elapsed);

                IsTGSFeatureEnabled = false;
                IsTGSModeEnabled = false;
                ConfigParams = new ModuleLoader.TGScConfigParams();
                IsBroadcastFeatureEnabled = false;

                // Receive wrapper for the log-upload queue, created before the worker that reads
                // it starts.
                _uiRecieverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.LogUploadToRLS), true);

                // The worker reports progress and supports cancellation, but its DoWork loop has
                // no exit condition.
                m_LogUploadBackGroundWorker = new System.ComponentModel.BackgroundWorker();
                m_LogUploadBackGroundWorker.WorkerReportsProgress = true;
                m_LogUploadBackGroundWorker.WorkerSupportsCancellation = true;
                m_LogUploadBackGroundWorker.DoWork += new DoWorkEventHandler(m_LogUploadBackGroundWorker_DoWork);
                m_LogUploadBackGroundWorker.RunWorkerAsync();

                // The notifier is tied to this form; InitializeTaskBarNotification sets its
                // background and layout later using _resourceManager.
                _taskbarNotifier = new TaskbarNotifier(this);

                _tClientUpgradeNtfyPending = new System.Timers.Timer();
                // 1800000 ms is 30 minutes between upgrade-pending reminders.
                _tClientUpgradeNtfyPending.Interval = 1800000;
                _tClientUpgradeNtfyPending.Elapsed += _tClientUpgradeNtfyPending_Elapsed;
            }
            catch (Exception ex)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Error);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Invoke moves the toast
        /// onto the UI thread.
        /// </summary>
        private void _tClientUpgradeNtfyPending_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Invoke((MethodInvoker)delegate
            {
                ShowTaskBar(_resourceManager.GetString("txtLCMS_UpgradeNtfyPending_TstMsg_Title"),
                       _resourceManager.GetString("txtLCMS_UpgradeNtfyPending_TstMsg_Content"), NotificationStatus.Error);

            });
        }

        /// <summary>
        /// Runs for the life of the process: it polls the receive queue, dispatches on the
        /// AppSpecific command number and logs any exception inside the loop so the thread keeps
        /// polling.
        /// </summary>
        private void m_LogUploadBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            postLoggertNotification(eLogMesssageType.Begin, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            postLoggertNotification(eLogMesssageType.Debug, "STARTED Log Upload THREAD.");

            Thread.CurrentThread.Name = "Log Upload";
            while (true)
            {
                try
                {
                    // A null result means nothing was received on this poll and the loop simply
                    // tries again.
                    Disp_QueueMessage receivedData = _uiRecieverWrapper.ReceieveMessage(100);
                    if (receivedData != null)
                    {

                        String _recvMsgBody = (receivedData.QueueMessageFormat.Body).ToString();
                        // The queue label carries the transaction ID that is logged and passed on
                        // with the upload request.
                        string recvTxnID = receivedData.QueueMessageFormat.Label;

                        postLoggertNotification(eLogMesssageType.Begin, String.Format("TXNID : {0} Msg Received to Log Upload Thread Thread. body : {1}", recvTxnID, _recvMsgBody));

                        switch (receivedData.QueueMessageFormat.AppSpecific.Value)
                        {
                            // Upload request from the app launcher: the body is passed to the
                            // engine with the same transaction ID, so the engine's reply can be
                            // matched.
                            case (int)ModuleLoader.Command.CMD_UPLOAD_COMPRESSED_LOG_TO_RLS:
                                postLoggertNotification(eLogMesssageType.Debug, String.Format("TXNID : {0} App Launcher Req for Logs Upload to RLS.", recvTxnID));
                                //Posting to engine notification para & recvTxnId
                                postEngineNotification(ModuleLoader.Command.CMD_UPLOAD_LOG_TO_RLS, (String)receivedData.QueueMessageFormat.Body, recvTxnID
                                    );//pass on the file name

                                break;

                            case (int)ModuleLoader.Command.CMD_UPDATE_UI_MESSAGE_TYPE:
                                postLoggertNotification(eLogMesssageType.Begin, String.Format("Data backup updated status received from applauncher to UI. body :: {0}", _recvMsgBody));
                                // Backup status codes: "0" writes the success audit, "3" the
                                // failure audit, "5" reloads alert, call and audit logs and the
                                // alert grid, "6" reloads only audit logs; any other value is just
                                // logged.
                                switch (_recvMsgBody)
                                {
                                    case "0":
                                        SetAuditParameters(ModuleLoader.AuditCommands.DataBackupSuccess, _resourceManager.GetString("txtAuditFormatDataBackupSuccessful"));
                                        break;

                                    case "3":
                                        SetAuditParameters(ModuleLoader.AuditCommands.DataBackupFailed, _resourceManager.GetString("txtAuditFormatDataBackupFailed"));
                                        break;

                                    case "5":
                                        {
                                            _frmCallLogs.RefreshAlertLogs();
                                            _frmCallLogs.RefreshCallLogs();
                                            RefreshAuditLogs(null);
                                            UpdateAlertGrid();
                                        }
                                        break;

                                    case "6":
                                        {
                                            RefreshAuditLogs(null);
                                        }
                                        break;

                                    default:
                                        postLoggertNotification(eLogMesssageType.Begin, "Unknown parameter received...Name :: " + _recvMsgBody);
                                        break;
                                }

                                break;
                            // Upload success and failure both only log and reload the audit view.
                            case (int)ModuleLoader.Command.CMD_UPLOAD_COMPRESSED_LOG_TO_RLS_SUCCESS:
                                postLoggertNotification(eLogMesssageType.Debug, String.Format("TXNID : {0} Log Upload to Cloud Success.", recvTxnID));

                                RefreshAuditLogs(null);

                                break;
                            case (int)ModuleLoader.Command.CMD_UPLOAD_COMPRESSED_LOG_TO_RLS_FAILED:
                                postLoggertNotification(eLogMesssageType.Debug, String.Format("TXNID : {0} Log Upload to Cloud Failed.", recvTxnID));

                                RefreshAuditLogs(null);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    postLoggertNotification(eLogMesssageType.Error, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Shows a toast with the same timing arguments used by the other notifications in this
        /// form.
        /// </summary>
        public void ShowTaskBar(string title, string message, NotificationStatus notificationStatus)
        {
            _taskbarNotifier.Show(title, message, 500, 3000, 500, notificationStatus);
        }

        /// <summary>
        /// Needs _resourceManager, so it can only run once resources are loaded; rectangles are in
        /// pixels on the background bitmap, for example the title box starts at (35, 8) and is 200
        /// by 15.
        /// </summary>
        private void InitializeTaskBarNotification()
        {
            _taskbarNotifier.SetBackgroundBitmap(new Bitmap(_resourceManager.GetObject("CallNotification") as Image), Color.FromArgb(255, 0, 255));
            _taskbarNotifier.EnableSelectionRectangle = false;
            _taskbarNotifier.TitleRectangle = new Rectangle(35, 8, 200, 15);
            _taskbarNotifier.ContentRectangle = new Rectangle(25, 25, 200, 50);
        }


        public ResourceManager GetResourceManager()
        {
            return _resourceManager;
        }

        /// <summary>
        /// Base handling runs first, then maximize or restore system commands make the map refresh
        /// to fit the new window size.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            WindowMessage wMsg = (WindowMessage)m.Msg;
            if (wMsg == WindowMessage.WM_SYSCOMMAND)
            {
                if (m.WParam == new IntPtr((int)SystemCommand.SC_MAXIMIZE) ||
                    m.WParam == new IntPtr((int)SystemCommand.SC_RESTORE))
                {
                    _frmMaps.RefreshMap();
                }
            }
        }

        /// <summary>
        /// The help handler is attached before the long initialization so F1 works while it runs.
        /// </summary>
        private void DispatcherMainUI_Load(object sender, EventArgs e)
        {
            this.HelpRequested += new HelpEventHandler(DispatcherMainUI_HelpRequested);
            this.performInitializationProcess();
        }

        /// <summary>
        /// Generic tasks go out under the "GenericNotification" label with the task as the body;
        /// _genericSenderWrapper must be assigned before this is called, since the constructor does
        /// not create it.
        /// </summary>
        public void PostGenericNotification(CTask genericMessage)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.Label = "GenericNotification";
            message.QueueMessageFormat.Body = genericMessage;

            _genericSenderWrapper.SendMessage(message);
        }

        /// <summary>
        /// Passing null makes the alerts form run its update with no argument, used when alerts
        /// expire or alert settings change.
        /// </summary>
        public void UpdateAlertGrid()
        {
            postLoggertNotification(eLogMesssageType.Debug, "Refreshing Alerts.It may be Alert Expiry or Alert Type Settings has modified");
            _frmAlerts.UpdateAlerts(null);

        }

        /// <summary>
        /// Engine messages carry the "EngineNotification" label and the command number in
        /// AppSpecific, which the receiver uses to tell commands apart, as the log-upload worker
        /// does with its own queue.
        /// </summary>
        public void PostEngineNotification(ModuleLoader.Command command, CEngineLayerMessage engineLayerMessage)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.Label = "EngineNotification";
            message.QueueMessageFormat.AppSpecific = (int)command;
            if (engineLayerMessage is ModuleLoader.CEngineLayerTGSMessage)
            {
                message.QueueMessageFormat.Body = engineLayerMessage as ModuleLoader.CEngineLayerTGSMessage;
            }
            else
            {
                message.QueueMessageFormat.Body = engineLayerMessage;
            }

            _engineSenderWrapper.SendMessage(message);
        }
    }
}
