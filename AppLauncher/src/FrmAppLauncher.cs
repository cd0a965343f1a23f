/*
 * Runs a hidden form whose only visible part is a system tray icon, and uses it to supervise the
 * dispatch console. Startup builds logging and database access, shows a splash screen while it
 * checks files and settings, downloads the server configuration, then registers and starts a
 * database, a wrapper service and the console UI process through ProcessMonitor. ProcessMonitor
 * posts numbered notifications from other threads. PostNotification moves them to the window
 * thread, and InvokedNotification acts on each code: it queues balloon tips, updates backup state
 * or shuts everything down. The backup, relaunch and exit menu handlers refuse to act while
 * recovery is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using DispatcherShared;
using Dispatcher_Queue;
using System.IO;
using AppLauncherCommonInterfaceInfrastructure;
using ProcessMonitorLibrary.ProcessMonitorComponent;
using ProcessMonitorLibrary;
using ProcessMonitorLibrary.EmbeddedDatabase;
using System.Configuration;
using System.ServiceProcess;
using System.Data;
using System.Threading;
using System.Reflection;
using System.Management;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using LoggerLayer;
using System.Timers;
using Ionic.Zip;
using System.Drawing;
using System.Resources;

namespace AppLauncher
{
    public partial class FrmAppLauncher : Form, IUIInterface
    {
        #region attributes

        /// <summary>
        /// Display time passed with upgrade balloons in UpgradeHandler. Zero is the same value the
        /// other ShowNotificationMsg callers pass.
        /// </summary>
        private const int UpgradeDisplayInterval = 0;
        /// <summary>
        /// Timestamp prefix used by the short postLoggertNotification overload. A message "X"
        /// becomes the current local time in this pattern, then " : X".
        /// </summary>
        private const string strLogFileDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        // Language code    Language Name
        //-----------------------------------------------
        // 1033            English (US)
        // 3081            English (Australia)
        //-----------------------------------------------
        private const string DefaultLanguageCode = "1033"; // Default language English (US)

        /// <summary>
        /// Registry paths read under the local machine hive by CheckRegistryForIEandMedia. The
        /// Wow6432Node forms are the 32-bit registry view on a 64-bit system.
        /// </summary>
        private const string IE8Registry32 = @"SOFTWARE\Microsoft\Internet Explorer\Version Vector";
        private const string IE8Registry64 = @"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\Version Vector";

        private const string MediaPlayer32 = @"Software\Microsoft\MediaPlayer\Objects";
        private const string MediaPlayer64 = @"SOFTWARE\Wow6432Node\Microsoft\MediaPlayer\Objects";

        /// <summary>
        /// Both names are resolved against Helper.CurrentPath in LoadInitialComponents, and startup
        /// throws if either file is absent.
        /// </summary>
        private const string DispatcherExeName = "DispatcherUI.exe";
        private const string DispatcherExeConfigName = "dispatcher.config";
        /// <summary>
        /// App setting key whose value is the base URI of the server copy of dispatcher.config. The
        /// value must be present, non-empty and an absolute URI, or startup stops.
        /// </summary>
        private const string DispatcherWebcardUri = "dispatcher_webcarduri";
        private const string Mtu = "MTU";
        /// <summary>
        /// File name appended to the web card URI path. It is also the local file that the download
        /// overwrites and that CheckCloudCredentials reads.
        /// </summary>
        private const string DispatcherConfig = "dispatcher.config";
        private const string DispatcherPinningRegistry = "Applications";
        /// <summary>
        /// App setting key copied into _ignoreSSL. Only a present, non-empty value replaces the
        /// default.
        /// </summary>
        private const string IgnoreSSL = "IgnoreSSL";

        /// <summary>
        /// Resource file path handed to ResourceManagerExt. It comes from
        /// SharedProperties.ResourcePath, or from the default resource file when the database
        /// cannot be read.
        /// </summary>
        private string _resourcesPath = string.Empty;

        /// <summary>
        /// Created in LoadInitialComponents and attached to the designer's context menu. It is the
        /// only UI the user sees, since the form hides itself on load.
        /// </summary>
        private NotifyIcon m_SystemTrayNotifyIcon;
        
        private static Process m_processHolder;
        private static ServiceController m_serviceHolder;
        private static bool m_showSubMenuForProcessesAndServices = false;

        private bool m_confirmProcessKill = false;
        private DialogResult m_confirmKill;
        /// <summary>
        /// Filled by RelaunchApplauncher. When the console UI is already running, the window of its
        /// first entry is brought to the front.
        /// </summary>
        private Process[] findDispatchUI;
        /// <summary>
        /// Drives whether the Upgrade menu item is enabled, through SetCommandAccess. Set from code
        /// 180 notifications or forced true for code 181, and the upgrade click only upgrades while
        /// it is true.
        /// </summary>
        private bool _upgradeRequired = false;
        /// <summary>
        /// True only after a code 181 notification. It is passed unchanged to
        /// DispatcherUpgrade.UpgradeDispatchConsole.
        /// </summary>
        private bool _lcmsupgradeRequired = false;

        /// <summary>
        /// Raw text of the IgnoreSSL app setting. IgnoringSSL turns it into a bool.
        /// </summary>
        private string _ignoreSSL = "False";

        private AutoResetEvent tResetEvent;
        /// <summary>
        /// Logger obtained and initialized in the constructor, handed to ProcessMonitor.Initialize,
        /// and released in Uninitialize.
        /// </summary>
        private ILoggerLayerInterface tInterface;
        /// <summary>
        /// Active resource set for menu texts, icons and messages, replaced by each
        /// LoadResourceManager call. Any GetResourceString or GetResourceObject call made before
        /// the first load throws.
        /// </summary>
        public ResourceManager m_resourceVariables;
        public ResourceManager m_tempresourceManager;
        public string m_strLanguage;
        private string resourcesPath;
        /// <summary>
        /// Full URI of the server copy of dispatcher.config. It is built from the web card path in
        /// LoadInitialComponents and used by the downloader in FrmAppLauncher_Load.
        /// </summary>
        private Uri _configUri;
        private Configuration _configuration;
        private string _dispatcherExePath;
        /// <summary>
        /// Web card base path read from app settings. It is made to end in '/' before it is
        /// validated.
        /// </summary>
        private string _dispatchWebCardPath;
        private int _dispatcherMTUSize = 2000;
        /// <summary>
        /// Static database access built from the Postgres connection string. Every settings read
        /// goes through it: log level, language, backup path and the logged version details.
        /// </summary>
        private static DBLayer _dbLayer;
        /// <summary>
        /// Snapshot of the settings table, keyed by column name. PopulateSettings refreshes it, and
        /// the constructor path needs its LOGLEVEL entry.
        /// </summary>
        private Dictionary<string, string> _dispSettings = new Dictionary<string, string>();
        /// <summary>
        /// Set only when Exit is chosen, directly or through code 182. While it is set, a code 10
        /// logout shuts the launcher down and relaunch requests are refused.
        /// </summary>
        private bool _taskbarInitiatedExit = false;
        /// <summary>
        /// Runs the splash screen. It is a background thread, so it does not keep the process alive
        /// after the application exits.
        /// </summary>
        private Thread _splashScreenThread;
        /// <summary>
        /// Queue sender for AppLauncherLogger messages, used by both postLoggertNotification
        /// overloads. Uninitialize closes it only after the final log lines have been sent.
        /// </summary>
        private Disp_QueueWrapper _loggerSenderWrapper;

        /// <summary>
        /// Pending balloon tips. FrmAppLauncher_eShowBalloon shows them one at a time, in arrival
        /// order.
        /// </summary>
        private Queue<BalloonMessage> balloonMsgQueue = new Queue<BalloonMessage>();
        /// <summary>
        /// True while no balloon is on screen. It starts true, so the first queued message is shown
        /// at once.
        /// </summary>
        private bool _isClosed = true;
        /// <summary>
        /// Flag to indicate whether we can in the process of manual log backup
        /// </summary>
        private bool isLogBackUpInprocess = false;
        /// <summary>
        /// Flag to indicate whether or not manual DB backup is inprocess
        /// </summary>
        private bool isDBBackUpInprocess = false;
        /// <summary>
        /// Set while the log backup confirmation dialog is open, so a second menu click returns
        /// without opening another one. Every path through the click handler clears it.
        /// </summary>
        private bool isLogBackupConfirmMsgOpened = false;
        /// <summary>
        /// Same guard for the database backup confirmation dialog, cleared on every path through
        /// tsmItemTakeDBBackup_Click.
        /// </summary>
        private bool isDBBackupConfirmMsgOpened = false;
        /// <summary>
        /// Timer to handle manual logbackup failure notification. If the UI is sucessfully upploaded the logs to RLS,
        /// it wont raise any notification even though online log upload failed. The timer can be stopped in such case.
        /// </summary>
        private System.Timers.Timer tLogBckCheck = new System.Timers.Timer();


        /// <summary>
        /// The constructor subscribes FrmAppLauncher_eShowBalloon to this event. The balloon code
        /// in this class calls that handler directly.
        /// </summary>
        public event EventHandler eShowBalloon;
        
        /// <summary>
        /// Will tell whether UI can continue on Applauncher
        /// </summary>
        public bool CanContinue
        {
            // Set to true only at the end of LoadInitialComponents, after every file and
            // configuration check has passed.
            get;
            private set;
        }

        public bool IgnoringSSL
        {
            get
            {
                // The comparison is case-sensitive: "True" gives true, while "true", "TRUE" or
                // "False" give false.
                if (_ignoreSSL == "True")
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Default balloon title used when ShowNotificationMsg gets no title. It is reloaded along
        /// with the menu texts.
        /// </summary>
        private string _dispatcherInfoTitle;

        /// <summary>
        /// Set by LoadResourceManager when the resource path could not be read from the database.
        /// FrmAppLauncher_Load and RelaunchApplauncher then reload resources and clear it.
        /// </summary>
        private bool _isPostgresDown = false;
        /// <summary>
        /// True while RelaunchApplauncher runs. Codes 330 and 450 check it to pick a message box
        /// over the splash screen, and code 430 checks it to leave the splash alone.
        /// </summary>
        private bool _isRelaunching = false;
        /// <summary>
        /// Set once the splash thread has started. From then on, constructor failures are shown on
        /// the splash screen and followed by a delayed exit instead of a plain message box.
        /// </summary>
        private bool _isSplash;
        private bool IsCreated;

        #endregion
        #region constructor
        /// <summary>
        /// The designer controls must exist before LoadInitialComponents attaches the tray icon to
        /// the menu. The logger is initialized before ProcessMonitor.Initialize receives it. Any
        /// exception ends the application, and a Postgres accessibility failure is handled the same
        /// way as every other failure.
        /// </summary>
        public FrmAppLauncher()
        {
            try
            {
                InitializeComponent();
                //Create Logger Object
                tInterface = LoggerLayer.CLogger.GetLogger();
                tInterface.InitilaizeLoggerInterface();
                //Create Logger Object
                ProcessMonitor.Initialize(this, tInterface);
                // The wrapper is created before the startup path makes its logging calls. Calls
                // made without it fail inside the logging try block and are lost.
                _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat
                                    (false, QueueType.AppLauncherLogger), false);
                // The instance is not kept; only the work done by its constructor is needed. That
                // constructor runs before LoadInitialComponents opens DBLayer.
                new DataBaseInitializer(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _loggerSenderWrapper);

                // If this throws, the statements below never run, so the balloon handlers and the
                // log backup timer stay unwired.
                LoadInitialComponents();
                this.m_SystemTrayNotifyIcon.BalloonTipClosed += new EventHandler(m_SystemTrayNotifyIcon_BalloonTipClosed);
                this.eShowBalloon += new EventHandler(FrmAppLauncher_eShowBalloon);

                this.tLogBckCheck.Elapsed += new System.Timers.ElapsedEventHandler(tLogBckCheck_Elapsed);
                // 10 * 60 * 1000 = 600000 ms. A manual log backup that gets no result within ten
                // minutes is therefore treated as failed.
                this.tLogBckCheck.Interval = 10 * 60 * 1000; // In Milliseconds
                // Fires once per Start. SetManualLogBackupParams starts the timer when a backup
                // request goes out and stops it when any result arrives.
                this.tLogBckCheck.AutoReset = false;
                // Elapsed changes the menu, so it is raised on the window's thread.
                this.tLogBckCheck.SynchronizingObject = this;
            }
            catch (PostgresAccessibilityException pgex)
            {
                // _isSplash becomes true only after the splash thread starts. A failure earlier in
                // LoadInitialComponents, such as in the database or resources, therefore takes the
                // message box branch.
                if (_isSplash)
                {
                    ShowMessageOnSplashScreen(pgex.Message, SplashStatus.ErrorBlock, SplashScreenControl.Status);
                    // ExitingApplication waits ten seconds by default, so the error stays readable
                    // on the splash screen.
                    ExitingApplication();
                }
                else
                {
                    MessageBox.Show(pgex.Message);
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                if (_isSplash)
                {
                    ShowMessageOnSplashScreen(ex.Message, SplashStatus.ErrorBlock, SplashScreenControl.Status);
                    ExitingApplication();
                }
                else
                {
                    MessageBox.Show(ex.Message);
                    Application.Exit();
                }
            }
        }
        #endregion
        /// <summary>
        /// This method gets called when m_ShowBallon is set to true
        /// Dequeue Here and then actually show balloon. This way you can ensure that the balloon will be shown only in order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmAppLauncher_eShowBalloon(object sender, EventArgs e)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // With nothing queued, the method only marks the balloon area free, so the next
                // enqueued message is shown at once.
                if (this.balloonMsgQueue.Count > 0)
                {
                    // The message is dequeued before it is shown, so a failure in ShowBalloonTip
                    // drops that message instead of retrying it.
                    BalloonMessage tBallon = this.balloonMsgQueue.Dequeue();
                    if (tBallon != null)
                    {
                        postLoggertNotification(eLogMesssageType.InformationLog, String.Format("Balloon Message dequeued: {0} Message: {1}", this.balloonMsgQueue.Count, tBallon.Text));
                        m_SystemTrayNotifyIcon.ShowBalloonTip(tBallon.DisplayDuration, tBallon.Title, tBallon.Text, ToolTipIcon.Info);
                        // Marks a balloon as on screen. ShowNotificationMsg then holds new
                        // messages until BalloonTipClosed fires, unless three or more are waiting.
                        _isClosed = false;
                    }
                }
                else
                    _isClosed = true;
            }
            catch (Exception exc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, exc.ToString());
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Event called when the balloon message is closed
        /// Here you indicate that the balloon is not shown anymore to allow the UI to raise eShowBallon Event again
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_SystemTrayNotifyIcon_BalloonTipClosed(object sender, EventArgs e)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Clearing the flag before calling the show handler lets the next queued message
                // appear. With an empty queue, the handler leaves the flag true.
                this._isClosed = true;
                this.FrmAppLauncher_eShowBalloon(this, new EventArgs());
            }
            catch (Exception tExc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, tExc.ToString());
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        
        /// <summary>
        /// Loads the initial compornents after the constructor.
        /// </summary>
        private void LoadInitialComponents()
        {
            string postgresConnectionString = SharedProperties.PGConnectionString;

            // Built before PopulateSettings, which reads through it. A database failure here
            // reaches the constructor's exception handlers.
            _dbLayer = new DBLayer(postgresConnectionString);

            PopulateSettings();
            // If the settings table has no LOGLEVEL key, the lookup throws KeyNotFoundException,
            // and startup ends through the constructor's catch.
            ProcessMonitor.ApplyLogLevelChange(GetLogLevel(_dispSettings["LOGLEVEL"]));
            // Resources must be loaded before any GetResourceString call below, including the
            // splash header and the version text.
            LoadResourceManager();

            _dispatcherInfoTitle = GetResourceString(CResourceKeys.strNotificationIconInformation).ToString();

            // The splash needs the resources loaded above for its image, header and version text.
            StartSplashScreen();
            _isSplash = true;
            ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.validatingPrerequisites), SplashStatus.Info, SplashScreenControl.Status);

            if (ValidatePreRequisites())
            {
                // The Upgrade item starts disabled, because _upgradeRequired stays false until an
                // upgrade notification arrives.
                SetCommandAccess();
                //Initialized ResourceManager
                //IE default initialized as English.
                m_strLanguage = "English";
                resourcesPath = Helper.CurrentPath + "\\AppLauncherResources";

                string dispatcherExePath = Path.Combine(Helper.CurrentPath, DispatcherExeName);
                string dispatcherExeConfigPath = Path.Combine(Helper.CurrentPath, DispatcherExeConfigName);

                // The executable is checked before its config file, so when both are missing the
                // error names the executable.
                if (!File.Exists(dispatcherExePath))
                {
                    throw new Exception(GetResourceString(CResourceKeys.strALAppFilenotFound));
                }
                else if (!File.Exists(dispatcherExeConfigPath))
                {
                    throw new Exception(GetResourceString(CResourceKeys.strALAppConfigFileNotFound));
                }

                ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.checkingMapConfig), SplashStatus.Info, SplashScreenControl.Status);

                // load dispatcher.config and check for webcard uri, for downloading configuration file
                this._configuration = SharedProperties.LocalConfiguraion;
                KeyValueConfigurationCollection appSettings = _configuration.AppSettings.Settings;

                this._dispatchWebCardPath = string.Empty;

                if (!appSettings.AllKeys.Contains(DispatcherWebcardUri))
                {
                    throw new Exception(GetResourceString(CResourceKeys.strALwebcarduriKeyNotFound));
                }
                else
                {
                    this._dispatchWebCardPath = appSettings[DispatcherWebcardUri].Value.ToString();

                    if (string.IsNullOrEmpty(this._dispatchWebCardPath))
                    {
                        throw new Exception(GetResourceString(CResourceKeys.strALwebcarduriEmpty));
                    }
                    postLoggertNotification(eLogMesssageType.InformationLog, "DISPATCHER WEB CARD PATH" + this._dispatchWebCardPath);
                    // The appended '/' keeps the last segment whole. A path "/app" becomes
                    // "/app/", and adding dispatcher.config below yields "/app/dispatcher.config"
                    // rather than "/appdispatcher.config".
                    if (!this._dispatchWebCardPath.EndsWith("/"))
                    {
                        this._dispatchWebCardPath += '/';
                    }
                    // Checked after the slash is added. A relative value such as "folder/" fails
                    // here and stops startup.
                    if (!Uri.IsWellFormedUriString(this._dispatchWebCardPath, UriKind.Absolute))
                    {
                        postLoggertNotification(eLogMesssageType.InformationLog, this._dispatchWebCardPath);
                        throw new Exception(GetResourceString(CResourceKeys.strALwebcarduriewrongformat));
                    }
                    else
                    {
                        this._configUri = new Uri(this._dispatchWebCardPath);
                        string dispatchConfigFileName = DispatcherConfig;
                        // UriBuilder keeps the scheme, host and port of the web card URI and
                        // extends only its path.
                        UriBuilder uriBuilder = new UriBuilder(this._configUri);
                        uriBuilder.Path += dispatchConfigFileName;
                        this._configUri = new Uri(uriBuilder.Uri.ToString());
                        postLoggertNotification(eLogMesssageType.InformationLog, "DISPATCHER WEB CARD CONFIG PATH" + this._configUri.AbsoluteUri);
                    }
                }

                // IgnoreSSL
                if (appSettings.AllKeys.Contains(IgnoreSSL) && (!string.IsNullOrEmpty(appSettings[IgnoreSSL].Value.ToString())))
                {
                    // Only a present, non-empty IgnoreSSL setting overrides the default "False".
                    this._ignoreSSL = appSettings[IgnoreSSL].Value.ToString();
                }
                tResetEvent = new AutoResetEvent(false);
                // The icon is added to the designer's components container, so the form's Dispose
                // disposes it too.
                m_SystemTrayNotifyIcon = new NotifyIcon(components);
                m_SystemTrayNotifyIcon.ContextMenuStrip = CnxtMenuAppLauncher;
                // The Opening handler recomputes whether Relaunch is enabled each time the tray
                // menu opens.
                m_SystemTrayNotifyIcon.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
                m_SystemTrayNotifyIcon.Text = m_resourceVariables.GetString(CResourceKeys.appLauncherTooltip);
                this.AccessibleName = m_SystemTrayNotifyIcon.Text;
                this.AccessibleDescription = "System tray icon";

                // ProcessMonitor raises this event from its own threads. The handler forwards each
                // event to PostNotification, which marshals it to the window thread.
                ProcessMonitor.postAsyncEvent += new PostAsyncDelegate(ProcessMonitor_postAsyncEvent);
                this.CanContinue = true;
            }
        }

        /// <summary>
        /// Maps the numeric LOGLEVEL setting to a level name: "0" gives DEBUG, "1" INFO and "2"
        /// ERROR. Any other value, including null or "3", logs an error and falls back to ERROR.
        /// </summary>
        private string GetLogLevel(string nlogLevel)
        {
            switch (nlogLevel)
            {
                case "0":
                    return "DEBUG";
                case "1":
                    return "INFO";
                case "2":
                    return "ERROR";
                default:
                    postLoggertNotification(eLogMesssageType.ErrorLog, "Unknown Parameter received while Send Log mode to CDEWrapper. Sending Default Mode(ERROR Mode).");
                    return "ERROR";
            }
        }
        /// <summary>
        /// Restricting relaunch when dispatcher ui is running
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        void ContextMenuStrip_Opening(object sender, EventArgs e)
        {
            try
            {
                // Relaunch is offered only while no console UI process exists. With one running,
                // RelaunchApplauncher would only bring it to the front.
                System.Diagnostics.Process[] DispatchUI = Helper.GetProcessesByName(DispatcherShared.DispatcherPackageManager.DispatchUIProcessName);

                if (DispatchUI.Length == 0)
                {
                    relaunchToolStripMenuItem.Enabled = true;
                }
                else
                {
                    relaunchToolStripMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, ex.Message);
            }
        }

        void ProcessMonitor_postAsyncEvent(CUIParams cuiparams)
        {
            this.PostNotification(cuiparams);
        }

        private void StartSplashScreen()
        {
            string version = string.Format(GetResourceString(CResourceKeys.splashVersion), Regex.Split(SharedProperties.DispatcherVersion.ToString(), @"(\d+\.\d+\.\d+)").Where(s => s != string.Empty).ToList()[0]);
            // The image and header lookups inside the lambda run on the splash thread when it
            // starts.
            this._splashScreenThread = new Thread(new ThreadStart(() => SplashScreen.ShowSplashScreen((Image)GetResourceObject(CResourceKeys.SplashImage), GetResourceString(CResourceKeys.splashHeader), version)));
            this._splashScreenThread.IsBackground = true;
            this._splashScreenThread.Start();
            // Gives the splash thread one second to start before the first status text is sent to
            // it.
            Thread.Sleep(1000);
            ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.splashCopyWrite), SplashStatus.Info, SplashScreenControl.CopyWrite);
        }
        private void ShowMessageOnSplashScreen(string message, SplashStatus status = SplashStatus.Info, SplashScreenControl splashScreenControl = SplashScreenControl.Status)
        {
            SplashScreen.UdpateStatusText(message, status, splashScreenControl);
            // Short pause after each status update, so every splash message adds 10 ms to startup.
            Thread.Sleep(10);
        }
        private bool ValidatePreRequisites()
        {
            return true;
        }
        /// <summary>
        /// Opens two registry keys read-only and returns false if either key is missing or the
        /// browser version read from the first is below 8.0. Both checks run even when the first
        /// one fails.
        /// </summary>
        private bool CheckRegistryForIEandMedia(string ieRegistry, string mediaPlayerRegistry)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            RegistryKey tKeyHandle;

            StringBuilder errMsg = new StringBuilder();
            bool success = true;

            //Software\\Microsoft\\Internet Explorer\\Version Vector
            //64-bit: SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\Version Vector
            tKeyHandle = Registry.LocalMachine.OpenSubKey(ieRegistry, false);
            if (tKeyHandle == null)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, "Failed to check IE version from registry");
                success = false;
            }
            else
            {
                Double dIEVer = Double.Parse(tKeyHandle.GetValue("IE").ToString());
                postLoggertNotification(eLogMesssageType.InformationLog, "IE version::: " + dIEVer);
                if (dIEVer < 8.0)
                {
                    postLoggertNotification(eLogMesssageType.ErrorLog, "Minimum IE version(v8.0) is not available");
                    success = false;
                }
            }

            tKeyHandle = Registry.LocalMachine.OpenSubKey(mediaPlayerRegistry, false);
            if (tKeyHandle == null)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, "Media Player ::: Not Installed. Registry path");
                success = false;
            }

            if (success == false)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, errMsg.ToString());
                ShowMessageOnSplashScreen(errMsg.ToString());
            }

            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return success;
        }
        /// <summary>
        /// Restores .resources files into the folder of the requested file when that file is
        /// missing. Files already there with the same name are overwritten.
        /// </summary>
        private void CheckResourceFiles(string resourceFilePath)
        {
            if (!File.Exists(resourceFilePath))
            {
                DirectoryInfo ResourceDirInfo = new DirectoryInfo(AppLauncherCommonInterfaceInfrastructure.Helper.DispatcherResourceRestorePath);
                List<string> Resourcesfiles = new List<string>();
                Resourcesfiles = ResourceDirInfo.GetFiles().Where(file => file.Extension == ".resources").Select(file => file.FullName).ToList();

                //Check whether the requested folder exists or not , if not create new directory and copy the resources to it.
                if (!Directory.Exists(Path.GetDirectoryName(resourceFilePath)))
                {
                    // File.Copy needs the target directory to exist, so it is created first when
                    // absent.
                    Directory.CreateDirectory(Path.GetDirectoryName(resourceFilePath));
                }

                if (Resourcesfiles.Count > 1)
                {
                    foreach (string filename in Resourcesfiles)
                    {
                        File.Copy(filename, Path.Combine(Path.GetDirectoryName(resourceFilePath), Path.GetFileName(filename)), true);
                    }
                }
            }
        }
        /// <summary>
        /// This method load all the dispatch console modules.
        /// </summary>
        public void LoadDispatcherApplications()
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Components are started, then monitored, then initialized. On any failure
                // everything is stopped along the exit path, with a balloon and monitoring
                // stopped, and the exception is rethrown to FrmAppLauncher_Load, which shows it
                // and exits.
                ProcessMonitor.StartAllComponents();
                ProcessMonitor.StartMonitoringComponents();
                ProcessMonitor.InitializeDispatcherComponents();
                LogAppDetails();
            }
            catch (Exception ex)
            {
                StopAllProcessAndServices(true);
                postLoggertNotification(eLogMesssageType.ErrorLog, ex.ToString());
                throw;
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// This event is fired when the form is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmAppLauncher_Load(object sender, EventArgs e)
        {
            try
            {
                // The form is never shown; the tray icon serves as the user interface.
                this.Hide();
                LoadAppLauncherIcon();

                // A running restore process aborts startup before any component is registered.
                if (CheckForRestoreExe())
                {
                    ExitingApplication();
                    return;
                }

                // Components must be registered before StopInvalidComponents runs and before
                // LoadDispatcherApplications starts them.
                CreateSetProcessesAndService();

                IsCreated = true;
                ProcessMonitor.StopInvalidComponents(false); 

                try
                {
                    // A failed download is not fatal: the catch falls back to the local
                    // dispatcher.config, and startup exits only if that file is missing too.
                    ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.strDownloadingConfigFile), SplashStatus.Info, SplashScreenControl.Status);
                    postLoggertNotification(eLogMesssageType.InformationLog, "Config file download start");
                    var downloader = new ConfigDownloader();
                    downloader.InitializeDownloader(_configUri, IgnoringSSL);
                    // The download overwrites dispatcher.config next to the executable, the same
                    // file CheckCloudCredentials reads later.
                    downloader.GetConfigFile(System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DispatcherConfig));
                    // Runs only after a successful download.
                    SharedProperties.SetServerConfiguration();
                    ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.strSuccessfullyDownloadedConfigFile), SplashStatus.Info, SplashScreenControl.Status);
                    postLoggertNotification(eLogMesssageType.InformationLog, "Config file download completed successfully");
                }
                catch (Exception)
                {
                    postLoggertNotification(eLogMesssageType.ErrorLog, "Error while downloading configuraion file from server. So using local configuration file.");
                    CheckConfigFile();
                }

                ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.launchingDispatchConsoleModules), SplashStatus.Info, SplashScreenControl.Status);
                LoadDispatcherApplications();

                // Runs after the config file question is settled, so the credential check sees
                // either the downloaded copy or the local one.
                CheckCloudCredentials();

                // If resources came from the default file because the database was down, they are
                // loaded again now and the menu texts are reapplied.
                if (_isPostgresDown)
                {
                    LoadResourceManager();
                    LoadMenuWithResources();
                    _isPostgresDown = false;
                }
            }
            catch (Exception exc)
            {
                // The full exception text, stack included, goes to the splash screen before the
                // delayed exit.
                ShowMessageOnSplashScreen(exc.ToString(), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                ExitingApplication();
            }
            finally
            {
                // Runs on every path, including after ExitingApplication has already closed the
                // splash.
                SplashScreen.CloseSplashScreen();
            }
        }

        /// <summary>
        /// Checks for cloud credentials from Dispatcher.Config file
        /// </summary>
        private void CheckCloudCredentials()
        {
            postLoggertNotification(eLogMesssageType.DebugLog, "Checking Cloud credential from dispatcher.config file.");
            try
            {
                // Opens the file as a standalone configuration, so the values on disk after the
                // download are read rather than the running application's settings.
                string configFilepath = System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DispatcherConfig);
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = configFilepath;
                Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                var configKey = "access_key";
                string deployedURI = GetConfigValue(configKey, configuration);
                configKey = "secret_key";
                string modelUri = GetConfigValue(configKey, configuration);
                configKey = "bucket_name";
                string netapxBlobURI = GetConfigValue(configKey, configuration);

                // If any of the three values is blank, the log backup menu item is disabled.
                // GetConfigValue returns "" for a missing key, so a missing key also disables the
                // item.
                if (string.IsNullOrEmpty(deployedURI.Trim()) || string.IsNullOrEmpty(modelUri.Trim()) || string.IsNullOrEmpty(netapxBlobURI.Trim()))
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, "Cloud credentials are null. Disable the Send Debug Logs option.");
                    takeLogBackupToolStripMenuItem.Enabled = false;//disable the context menu item
                }
            }
            catch (Exception exc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, exc.ToString());
            }
        }
        /// <summary>
        /// Returns "" for an empty key, a null configuration or an absent setting, and returns the
        /// stored value otherwise.
        /// </summary>
        private string GetConfigValue(string key, Configuration configuration)
        {
            string value = string.Empty;

            if (!string.IsNullOrEmpty(key))
            {
                if (configuration != null && configuration.AppSettings.Settings[key] != null)
                {
                    value = configuration.AppSettings.Settings[key].Value;
                }
            }
            return value;
        }

        /// <summary>
        /// Looks for a process named RestoreDispatcher. When one is running, the splash shows the
        /// txtCloseRestore message, and returning true makes FrmAppLauncher_Load exit.
        /// </summary>
        private bool CheckForRestoreExe()
        {
            Process[] RestoreProcess = Helper.GetProcessesByName("RestoreDispatcher");
            if (RestoreProcess.Length > 0)
            {
                SplashScreen.UdpateStatusText(m_resourceVariables.GetString("txtCloseRestore"), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called only after the download has failed. Without a local dispatcher.config the
        /// launcher cannot continue, so it shows the failure on the splash and exits.
        /// </summary>
        private void CheckConfigFile()
        {
            postLoggertNotification(eLogMesssageType.DebugLog, "Checking Local config file");
            if (!File.Exists(System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DispatcherConfig)))
            {
                postLoggertNotification(eLogMesssageType.DebugLog, "Config file not found");
                SplashScreen.UdpateStatusText(GetResourceString(CResourceKeys.strFailedToDownloadConfigFile), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                ExitingApplication();
            }
            else
            {
                postLoggertNotification(eLogMesssageType.DebugLog, "Using Local config file");
            }
        }

        /// <summary>
        /// Uninitializes first, then keeps the splash on screen for sleepTime milliseconds (10000,
        /// or 10 s, by default) so its last message can be read. It then closes the splash and ends
        /// the message loop, and any exception is swallowed.
        /// </summary>
        private void ExitingApplication(int sleepTime = 10000)
        {
            try
            {
                Uninitialize();
                System.Threading.Thread.Sleep(sleepTime);
                SplashScreen.CloseSplashScreen();
                Application.Exit();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logs the details of the application
        /// </summary>
        private void LogAppDetails()
        {
            try
            {
                // Settings are read again, so the logged versions reflect the table after the
                // components have started.
                PopulateSettings();

                StringBuilder logMessage = new StringBuilder(string.Empty);
                logMessage.AppendLine("************ LOG APPLICATION DETAILS START ************");

                logMessage.AppendLine("Operation System Information");
                logMessage.AppendLine("----------------------------");
                logMessage.AppendLine(string.Format("Name = {0}", OSVersionInfo.Name));
                logMessage.AppendLine(string.Format("Edition = {0}", OSVersionInfo.Edition));
                // An empty service pack is logged as "None".
                if (OSVersionInfo.ServicePack != string.Empty)
                    logMessage.AppendLine(string.Format("Service Pack = {0}", OSVersionInfo.ServicePack));
                else
                    logMessage.AppendLine("Service Pack = None"); 
                logMessage.AppendLine(string.Format("Version = {0}", OSVersionInfo.VersionString));
                logMessage.AppendLine(string.Format("ProcessorBits = {0}", OSVersionInfo.ProcessorBits));

                logMessage.AppendLine(Environment.NewLine + "Browser Details");
                logMessage.AppendLine("----------------------------");
                // A new WebBrowser control reports the version of the browser engine installed on
                // the machine.
                string browserVersion = (new WebBrowser()).Version.ToString();
                logMessage.AppendLine(string.Format("IE Version = {0}", browserVersion));

                logMessage.AppendLine(Environment.NewLine + ".Net Version Details");
                logMessage.AppendLine("----------------------------");
                // Reports the version of the referenced System.Core assembly as the .NET version.
                // If no such reference exists, First throws and the catch logs the error.
                string assemblyversion = Assembly.GetExecutingAssembly().GetReferencedAssemblies().Where(x => x.Name == "System.Core").First().Version.ToString();
                logMessage.AppendLine(string.Format(".Net Version = {0}", assemblyversion));
         
                logMessage.AppendLine(Environment.NewLine + "Dispatcher Application Details");
                logMessage.AppendLine("----------------------------");
                // GetSettingsInfo supplies "Empty" for any missing or blank setting, so a line
                // never breaks on absent data.
                logMessage.AppendLine(string.Format("Current Application Version = {0}", GetSettingsInfo("CURRENTAPPLICATIONVERSION")));
                logMessage.AppendLine(string.Format("Map Version = {0}", GetSettingsInfo("MAPVERSION")));
                logMessage.AppendLine(string.Format("DB Schema Version = {0}", GetSettingsInfo("DBSCHEMAVERSION")));
                logMessage.AppendLine(string.Format("Backed-up Version = {0}", GetSettingsInfo("BACKEDUPAPPLICATIONVERSION")));
                logMessage.AppendLine(string.Format("LanguageID = {0}", GetSettingsInfo("LANGUAGEID")));

                logMessage.AppendLine("************* LOG APPLICATION DETAILS END ************");
                postLoggertNotification(eLogMesssageType.InformationLog, logMessage.ToString());
            }
            catch (Exception e)
            {
                postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, "Error while LogAppDetails. Error Message :: " + e.ToString());
            }

        }

        /// <summary>
        /// Gets the details from the database settings table
        /// </summary>
        private void PopulateSettings()
        {
            // Replaces the whole dictionary, so keys dropped from the table also disappear from
            // _dispSettings.
            _dispSettings = _dbLayer.GetDispatchersSettingsInfoarmation();
        }
        /// <summary>
        /// Gets the key value from the dictionary 
        /// </summary>
        /// <param name="key">key is the column name of the settings table in the database </param>
        /// <returns></returns>
        private string GetSettingsInfo(string key)
        {
            // If there is no value populate "Empty"
            string value = "Empty";

            // Try reading the corresponding key value
            if ((_dispSettings.ContainsKey(key)) && (!string.IsNullOrEmpty(_dispSettings[key])))
            {
                value = _dbLayer.GetDispatchersSettingsInfoarmation()[key].ToString();
            }

            return value;
        }

        /// <summary>
        /// This method creates the processes/services and sets into the sys tray menu.
        /// </summary>
        private void CreateSetProcessesAndService()
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Start Time :  " + System.DateTime.Now.ToString());

            // Start and stop both run pg_ctl, only with different arguments.
            BatchFileDetails postgreSRL = new BatchFileDetails();

            string PostgresData = Helper.PostgresDataPath;

            postgreSRL.StartBatchPath = SharedProperties.GetPostgresTool("pg_ctl");
            postgreSRL.StopBatchPath = SharedProperties.GetPostgresTool("pg_ctl");
            // With data path D and port 5432, the start arguments are -D "D" -w -o "-F -p 5432"
            // start. Here -w waits for startup to finish, and -o passes -F (fsync off) and the
            // port to the server.
            postgreSRL.StartArgs = "-D \"" + PostgresData + "\" -w -o \"-F -p " + SharedProperties.PgPortNumber + "\" start";
            // Fast mode stops the server without waiting for client sessions to disconnect.
            postgreSRL.StopArgs = "-D \"" + PostgresData + "\" stop -m fast";
            postgreSRL.DependentProcessNames = new List<string>() { "postgres", "pg_ctl" };

            // Three components are registered, in this order: the database, the wrapper service
            // and the console UI process.
            ProcessMonitor.AddComponent(new ComponentDetail("postgresql-9.1", string.Empty,
                                            Helper.Postgres_DisplayName, null, null,
                                            ComponentTypes.Service, postgreSRL));

            ProcessMonitor.AddComponent(new ComponentDetail(Helper.CDEWrapper_ServiceName, 
                                            Helper.CDEWrapperPath, Helper.CDEWrapper_DisplayName, 
                                            new List<string>() { "d"}, new List<QueueType>() { QueueType.CDEWrapperInput }));

            ProcessMonitor.AddComponent(new ComponentDetail(Helper.DispatchConsole_ProcessName, 
                                            Helper.DispatcherUIPath, Helper.DispatchConsole_DisplayName,
                                            null, new List<QueueType> { QueueType.CDEWrapperInput, QueueType.DispLogSender }, 
                                            ComponentTypes.Process, null, true));
        }
        /// <summary>
        /// With isExit true, the user gets a wait balloon and monitoring stops before the
        /// components do. With false, only the components are stopped.
        /// </summary>
        private void StopAllProcessAndServices(bool isExit)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (isExit)
            {
                ShowNotificationMsg(GetResourceString(CResourceKeys.strWaitForProcessExitMsg), 0);
                ProcessMonitor.StopMonitoringComponents(true);
                Thread.Sleep(2000); //Monitoring thread and stop component are running parallel
            }
            ProcessMonitor.StopAllComponents();
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Refused while recovery runs. Otherwise it marks the exit as tray-initiated, stops
        /// monitoring and components, uninitializes and exits; Application.Exit sits outside the
        /// try, so it runs even if stopping fails.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                if (ProcessMonitor.IsrecoveryInprogress)
                {
                    HandleOperationsDuringRecovery();
                    postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return;
                }
                // Set before the components stop, so a code 10 logout raised while they stop
                // closes the form, and a concurrent relaunch is refused.
                this._taskbarInitiatedExit = true;
                StopAllProcessAndServices(true);
                postLoggertNotification(eLogMesssageType.DebugLog, "Applauncher Exit Time :::" + System.DateTime.Now.ToString());
                postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                Uninitialize();
            }
            catch (Exception)
            {
            }
            Application.Exit();
        }

        /// <summary>
        /// This method loads the applauncher to sys tray menu.
        /// </summary>
        public void LoadAppLauncherIcon()
        {
            try
            {
                postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // m_SystemTrayNotifyIcon is created in LoadInitialComponents. If startup failed
                // before that point, this line throws and the failure is only logged.
                this.m_SystemTrayNotifyIcon.Visible = true;
                LoadMenuWithResources();

                postLoggertNotification(eLogMesssageType.DebugLog, "Applauncher Initialised");

                processToolStripMenuItem.Visible = false;
                serviceToolStripMenuItem.Visible = false;
                this.ShowInTaskbar = false;
            }
            catch (Exception ex)
            {
                postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, ex.Message.ToString());
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Copies _upgradeRequired onto the Upgrade item. It is called after the flag changes, in
        /// UpgradeHandler and in the upgrade click.
        /// </summary>
        private void SetCommandAccess()
        {
            this.upgradeToolStripMenuItem.Enabled = _upgradeRequired;
        }

        #region notification
        /// <summary>
        /// Post a notification string from thread
        /// </summary>
        /// <param name="tCUIParams">notification parameters</param>
        public void PostNotification(CUIParams tCUIParams)
        {
            MethodInvoker methodInvokerDelegate = null;
            try
            {
                //Running in different thread
                if (this.InvokeRequired)
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, "Contro Invoked by different thread");
                    if (methodInvokerDelegate == null)
                    {
                        methodInvokerDelegate = (MethodInvoker)(delegate()
                        {
                            InvokedNotification(tCUIParams);
                        });
                    }
                    // Invoke blocks the posting thread until InvokedNotification has finished on
                    // the window thread, so the window thread handles notifications one at a time.
                    this.Invoke(methodInvokerDelegate);
                }
                else //Same thread
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, "Contro Invoked by different thread");
                    InvokedNotification(tCUIParams);
                }
            }
            catch (Exception tExc)
            {
                // Failures, including a failed marshal, are logged at information level and the
                // notification is dropped.
                postLoggertNotification(eLogMesssageType.InformationLog, tExc.ToString());
            }

        }

        /// <summary>
        /// Hnadle Notifications which are posted from other threads
        /// </summary>
        /// <param name="tCUIParams"></param>
        public void InvokedNotification(CUIParams tCUIParams)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.InformationLog, "Error Code: " + tCUIParams.Code);

            // Set by the codes that shut down, so if one of them throws part-way, the catch still
            // exits.
            bool close = false;
            try
            {
                DialogResult result;
                switch (tCUIParams.Code)
                {
                    case 10:
                        // A logout ends the launcher only after the user chose Exit; otherwise it
                        // is just logged.
                        if (this._taskbarInitiatedExit)
                        {
                            StopAllProcessAndServices(true);

                            postLoggertNotification(eLogMesssageType.ErrorLog, "Dispatcher UI logged out");

                            MethodInvoker closeMethodInvoker = null;
                            // When called off the window thread, Close is marshalled so the form
                            // closes on the thread that owns it.
                            if (this.InvokeRequired)
                            {
                                if (closeMethodInvoker == null)
                                {
                                    closeMethodInvoker = (MethodInvoker)(delegate()
                                                        {
                                                            this.Close();
                                                        });
                                }
                                this.Invoke(closeMethodInvoker);
                            }
                            else
                            {
                                this.Close();
                            }
                        }
                        else
                        {
                            postLoggertNotification(eLogMesssageType.ErrorLog, "Dispatcher UI logged out");
                        }
                        break;
                    // Codes 50, 70 and 90 are fatal startup failures: components are stopped and
                    // the launcher exits after the ten-second delay.
                    case 50://DISP_CodeApplauncherProcessInitializationFailed
                        close = true;
                        postLoggertNotification(eLogMesssageType.ErrorLog, "Applauncher processes initialization failed");
                        ShowMessageOnSplashScreen(tCUIParams.ApplicationName + " : " + GetResourceString(CResourceKeys.strApplauncherInitFailed), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;

                    case 70://DISP_CodeApplauncherSendLogInitializationFailed
                        close = true;
                        postLoggertNotification(eLogMesssageType.ErrorLog, "Applauncher services initialization failed");
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;

                    case 90://DISP_CodeApplauncherServicesInitializationFailed
                        close = true;
                        postLoggertNotification(eLogMesssageType.ErrorLog, "Applauncher services initialization failed");
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;                    

                    case 170://DISP_CodeUnHandledException
                        postLoggertNotification(eLogMesssageType.ErrorLog, "Unhandled Exception");
                        break;
                    // Code 180 announces an upgrade, or a failed one. Code 181 forces an upgrade
                    // at once, and 182 exits as if Exit had been chosen.
                    case 180://DISP_CodeUpgradeAvailable
                        UpgradeHandler(tCUIParams);

                        break;
                    case 181:// LCMS Client Upgrade
                        HandleLcmsClientUpgrade(tCUIParams);
                        break;
                    case 182:// Exit AppLauncher
                        HandleExitAppLauncher();
                        break;

                    #region backup_variables
                    // Any database backup result first clears the in-process state, so the menu
                    // item accepts a new request whatever the subcode. A subcode with no branch
                    // below does only that.
                    case 190:
                        SetManualDBBackupParams(false);
                        if (tCUIParams.SubCode == 0)//Success
                        {
                            postLoggertNotification(eLogMesssageType.InformationLog, "Back up successful");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strManualDBBcpSuccess), 0);
                        }
                        else if (tCUIParams.SubCode == 1) //Low Drive Space
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strBackupLowDiskSpace), 0);
                        }
                        else if (tCUIParams.SubCode == 2) //Low Target Space
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strBackupTargetSpaceFull), 0);
                        }
                        else if (tCUIParams.SubCode == 3)//Exception Case
                        {
                            postLoggertNotification(eLogMesssageType.ErrorLog, "Back up failed generic exception");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strBackupFailed), 0);
                        }
                        else if (tCUIParams.SubCode == 4) // Dispatch not activated
                        {
                            postLoggertNotification(eLogMesssageType.ErrorLog, "Dispatch Console Has Not Been Activated.");
                        }
                        else if (tCUIParams.SubCode == 7)
                        {
                            postLoggertNotification(eLogMesssageType.DebugLog, "Backup Space reached 90%");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strBackupSpaceCritical), 0);
                        }
                        else if (tCUIParams.SubCode == 8)
                        {
                            postLoggertNotification(eLogMesssageType.DebugLog, "Schedule Data Backup Inprogress.");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strScheduleDataBackupInprocess), 0);
                        }
                        else if (tCUIParams.SubCode == 9)
                        {
                            postLoggertNotification(eLogMesssageType.DebugLog, "Backup Drive does not exist");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strBackupPathInvalid), 0);
                        }
                        else if (tCUIParams.SubCode == 8)
                        {
                            postLoggertNotification(eLogMesssageType.DebugLog, "Manual back up in process");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strManualDBBcpInProcess), 0);
                        }
                        break;

                    // Codes 220 to 241 are log backup failures. Each clears the log backup state,
                    // which also stops the ten-minute timer, and writes an activity log entry; for
                    // 220 to 240, a file path in the notification adds the path text and the path
                    // on a new line.
                    case 220://Incorrect Encryption Key
                        postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, "Log Back up failed invalid key");
                        if (string.IsNullOrEmpty(tCUIParams.FilePath))
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedInvakidKey), 0);
                        }
                        else
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedInvakidKey) + GetResourceString(CResourceKeys.strALLogUploadFailedPath) + "\n" + tCUIParams.FilePath, 0);
                        }
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtUIAuditLogUploadCloudFailed"));
                        break;

                    case 230://Incorrect Time Diff
                        postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, "Log Back up failed due to Time Difference");
                        if (string.IsNullOrEmpty(tCUIParams.FilePath))
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedTimeDiff), 0);
                        }
                        else
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedTimeDiff) + GetResourceString(CResourceKeys.strALLogUploadFailedPath) + "\n" + tCUIParams.FilePath, 0);
                        }
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtUIAuditLogUploadCloudFailed"));
                        break;

                    case 240:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Log Back up failed (generic exception)");
                        if (string.IsNullOrEmpty(tCUIParams.FilePath))
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedGenericException), 0);
                        }
                        else
                        {
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedGenericException) + GetResourceString(CResourceKeys.strALLogUploadFailedPath) + "\n" + tCUIParams.FilePath, 0);
                        }
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtALLoguploadFailedGenericError"));
                        break;
                    case 241:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.WarningLog, "Request for log backup without activating dispatcher.");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strlogBackupFailedDispNotActivated), 0);
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtALLoguploadFailedGenericError"));
                        break;
                    #endregion

                    // Recovery requested from the UI goes through the same relaunch as the tray
                    // menu, with all of its guards.
                    case 250://Relaunch Handle App-Launcher for recovery from UI
                        RelaunchApplauncher();
                        break;
                    // Fatal codes 260 to 290 show their error and exit. Only 260 stops the
                    // components first, and it uses a message box rather than the splash.
                    case 260://DISP_CodePostgresProcessInitializationFailed
                        close = true;
                        System.Windows.Forms.MessageBox.Show(GetResourceString(CResourceKeys.strPostgresFailedToLaunch));
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;
                    case 270://DISP_CodePostgresDataBaseVersionMisMatch
                        close = true;                        
                        ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.strDBSchemaMisMatch), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                        ExitingApplication();
                        break;
                    case 280://RAD4.0.5 -RAUI-RAUPDATE 
                        close = true;
                        ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.strGenericExceptioninConfig), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                        ExitingApplication();
                        break;
                    case 290:
                        close = true;
                        ShowMessageOnSplashScreen(GetResourceString(CResourceKeys.strOdbcException), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                        ExitingApplication();
                        break;
                    // During a relaunch the error appears in a message box; at startup it goes to
                    // the splash screen. Either way the components are stopped and the launcher
                    // exits.
                    case 330://RAD5.0- Showing Service Timeout error in splash screen if Login is not successful and saying close the application
                        close = true;
                        if (_isRelaunching)
                        {
                            System.Windows.Forms.MessageBox.Show(String.Format(GetResourceString(CResourceKeys.strServiceAddressTimeout), tCUIParams.ApplicationName));
                        }
                        else
                        {
                            ShowMessageOnSplashScreen(String.Format(GetResourceString(CResourceKeys.strServiceAddressTimeout), tCUIParams.ApplicationName), SplashStatus.ErrorBlock, SplashScreenControl.Status);
                        }
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;
                    // Codes 340 and 420 both queue a balloon, pause 2 s, then stop everything and
                    // exit.
                    case 340:
                        close = true;
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strFailedToRecover), 0);
                        System.Threading.Thread.Sleep(2000);
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;
                    // Codes 350 and 360, like the monitoring codes 370 to 410, only queue a
                    // balloon. Code 410 adds the application name to its message.
                    case 350:
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strFailedToUploadLogsForRecovery), 0);
                        break;
                    case 360:
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strDispatcherUICrashed), 0);
                        break;

                    #region Process monitoring Messages
                    case 370://RAD5.0- Showing log out message when Dispatcher UI has recieved the log out success ut not logged on to dispatcher
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strDispatcherUILoggedOut), 0);
                        break;
                    case 380://RAD5.0- Showing log out message when Dispatcher UI has received the log out success and dispatcher is log out state
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strDispatcherUIForcedLoggedOut), 0);
                        break;
                    case 390://RAD5.0- Showing Recovery message when the services are crashed for the first time.
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strRecoveryRequired), 0);
                        break;
                    case 400://RAD5.0- Showing recovery completed message after the services are recovered successfully
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strRecoverySuccessfull), 0);
                        break;
                    case 410://RAD5.0- Showing monitoring stopped message after 3 unsuccussful recovery attempts.
                        ShowNotificationMsg(String.Format(GetResourceString(CResourceKeys.strMonitoringStopped), tCUIParams.ApplicationName), 0);
                        break;
                    case 420://RAD5.0- Showing max recovery attempts reached after the fourth crash
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strMaxCrashReached), 0);
                        System.Threading.Thread.Sleep(2000);
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;
                    #endregion

                    // Yes restarts Windows through Restart; No stops everything and exits. Outside
                    // a relaunch the splash is closed before the question is asked.
                    case 430:
                        if (!_isRelaunching)
                        {
                            SplashScreen.CloseSplashScreen();
                        }

                        result = System.Windows.Forms.MessageBox.Show("Windows Restart Required For Postgres To Work. Do You Want To Restart?",
                                                            "Restart Required.",
                                                            System.Windows.Forms.MessageBoxButtons.YesNo,
                                                            System.Windows.Forms.MessageBoxIcon.Asterisk);

                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            Restart();
                        }
                        else
                        {
                            StopAllProcessAndServices(true);
                            ExitingApplication();
                        }
                        break;

                    case 440:
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strMaualLogBackUpSuccess), 0);
                        break;
                        // Pg failed to launch
                    case 450:
                        // Like code 330, this uses a message box during a relaunch and a balloon
                        // otherwise, then stops everything and exits.
                        close = true;
                        // Show message box if Pg failed to launch after reboot
                        if(_isRelaunching)
                        {
                            postLoggertNotification(eLogMesssageType.DebugLog, "Showing postgres recovery failure in messagebox");
                            System.Windows.Forms.MessageBox.Show(GetResourceString(CResourceKeys.strPostgresFailedToLaunch));
                        }
                        else // Show splashscreen if Pg failed to launch
                        {
                            postLoggertNotification(eLogMesssageType.DebugLog, "Showing postgres recovery failure in splash screen");
                            ShowNotificationMsg(GetResourceString(CResourceKeys.strALPostgreFailedtoStart), 0);
                        }
                        StopAllProcessAndServices(true);
                        ExitingApplication();
                        break;
                    case 500:
                        postLoggertNotification(eLogMesssageType.ErrorLog, 500.ToString());
                        break;

                    // Upload results 504 to 508 each clear the log backup state, which also stops
                    // the timer. Codes 504 and 505 write no activity log entry.
                    case 508:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Log Upload to RLS Failed. Dispatch Client is not running.");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strALLoguploadFailedUINotRunning), 0);
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtUIAuditLogUploadRLSFailed"));
                        break;

                    // Logger Online sender sends this case for upload success
                    case 504:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Log Upload to RLS Success.");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strALLogUploadToRLSSuccess), 0);
                        SetManualLogBackupParams(false);
                        break;

                    // Logger online Sender sends this case for upload failure

                    case 505:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Log Upload to RLS Failed.");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strALLogUploadToRLSFailed) + GetResourceString(CResourceKeys.strALLogUploadFailedPath) + "\n" + tCUIParams.FilePath, 0);
                        SetManualLogBackupParams(false);
                        break;
                    case 506:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Log Upload to Cloud Success.");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strALLogUploadToCloudSuccess), 0);
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtUIAuditLogUploadCloudSuccess"));
                        break;
                    // Failure due to generic exception
                    case 507:
                        postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Log Upload to Cloud Failed.");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strALLogUploadToCloudFailed) + GetResourceString(CResourceKeys.strALLogUploadFailedPath) + "\n" + tCUIParams.FilePath, 0);
                        SetManualLogBackupParams(false);
                        ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtUIAuditLogUploadCloudFailed"));
                        break;
                }
            }
            catch (Exception tExc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, tExc.ToString());

                if (close)
                {
                    ExitingApplication();
                }
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Reaching here means no log backup result arrived within the interval, so it is handled
        /// like a generic upload failure. Elapsed is raised on the window's thread (SynchronizingObject).
        /// </summary>
        void tLogBckCheck_Elapsed(object sender, ElapsedEventArgs e)
        {
            postLoggertNotification(eLogMesssageType.DebugLog, "Log Backup Timer elapsed. Interval in Millisecs : " + this.tLogBckCheck.Interval);

            // Clearing the state here lets a new request be made. A result that arrives later
            // still clears the state again and shows its own balloon.
            SetManualLogBackupParams(false);
            ShowNotificationMsg(GetResourceString(CResourceKeys.strLogFailedGenericException), 0);
            ProcessMonitor.CreateActivityLog(41, m_resourceVariables.GetString("txtALLoguploadFailedGenericError"));
           
        }
        /// <summary>
        /// With true, starts the ten-minute failure timer and sets the in-process flag and the busy
        /// icon. With false, stops the timer and restores the normal icon and an empty tooltip;
        /// every log backup result and the timer itself call it with false.
        /// </summary>
        private void SetManualLogBackupParams(bool isStarted)
        {
            if (isStarted)
            {
                tLogBckCheck.Start();
                isLogBackUpInprocess = isStarted;
                takeLogBackupToolStripMenuItem.ToolTipText = GetResourceString(CResourceKeys.strManualLogBcpInProcess);
                takeLogBackupToolStripMenuItem.Image = (Image)GetResourceObject(CResourceKeys.strManualLogBcpProcessingIcon);
            }
            else
            {
                tLogBckCheck.Stop();
                isLogBackUpInprocess = isStarted;
                takeLogBackupToolStripMenuItem.ToolTipText = "";
                takeLogBackupToolStripMenuItem.Image = (Image)GetResourceObject(CResourceKeys.strIconTakeLogBackup);
            }
        }

        /// <summary>
        /// Same state switch for the database backup, but without a timer, so only a code 190
        /// result clears it.
        /// </summary>
        private void SetManualDBBackupParams(bool isStarted)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (isStarted)
                {
                    isDBBackUpInprocess = isStarted;
                    tsmItemTakeDBBackup.ToolTipText = GetResourceString(CResourceKeys.strManualDBBcpInProcess);
                    tsmItemTakeDBBackup.Image = (Image)GetResourceObject(CResourceKeys.strManualDBBcpProcessingIcon);
                }
                else
                {
                    isDBBackUpInprocess = isStarted;
                    tsmItemTakeDBBackup.ToolTipText = "";
                    tsmItemTakeDBBackup.Image = (Image)GetResourceObject(CResourceKeys.strToolStripMenuTakeDBBackupIcon);
                }
            }
            catch (Exception exc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, " Error in SetManualDBBackupParams. Error : " + exc.Message);
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Runs "shutdown -f -r -t 5" in a hidden cmd window, which force-closes programs and
        /// reboots after 5 seconds. The process object is disposed as soon as it has started,
        /// without waiting for the reboot.
        /// </summary>
        private void Restart()
        {
            using (System.Diagnostics.Process Sys = new System.Diagnostics.Process())
            {
                Sys.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                Sys.StartInfo.FileName = "cmd";
                Sys.StartInfo.Arguments = "/C shutdown -f -r -t 5";
                Sys.Start();
            }
        }
        /// <summary>
        /// Client Upgrade goes as input to Dispatch.
        /// Closes all the components and re-launches the Applauncher
        /// </summary>
        /// <param name="uiParams"></param>
        private void HandleLcmsClientUpgrade(CUIParams uiParams)
        {
            postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "LCMS Client Upgrade Ntfy received to App-launcher");
            // Both flags are set before the click handler is called, because that handler does
            // nothing unless _upgradeRequired is true. The handler always uninitializes and exits
            // afterwards.
            this._upgradeRequired = true;
            this._lcmsupgradeRequired = true;
            this.upgradeToolStripMenuItem_Click(null, null);
        }
        /// <summary>
        /// Handle Exit AppLauncher 
        /// </summary>
        private void HandleExitAppLauncher()
        {
            postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Exit App-Launcher in progress.");
            this.exitToolStripMenuItem_Click(null, null);
        }
        private void UpgradeHandler(CUIParams uiParams)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // The flag follows the notification, so a later notification with UpgradeRequired
            // false disables the menu again through SetCommandAccess below.
            this._upgradeRequired = uiParams.UpgradeRequired;

            //Notification message
            string title = string.Empty;
            string notificationMsg = string.Empty;
            // UpgradeCode 1 shows a failure balloon with an error icon, and 2 shows an
            // available-upgrade balloon with a warning icon. Other codes show nothing and only
            // update the flag.
            if (uiParams.UpgradeCode == 1)//Upgrade Failed
            {
                title = GetResourceString(CResourceKeys.strNotificationIconUpgradeFailed);
                postLoggertNotification(eLogMesssageType.ErrorLog, "Upgrade Failed");
                notificationMsg = GetResourceString(CResourceKeys.strUpdationFailed);
                ShowNotificationMsg(notificationMsg, UpgradeDisplayInterval, title, ToolTipIcon.Error);
            }
            else if (uiParams.UpgradeCode == 2)//Upgrade Found
            {
                title = GetResourceString(CResourceKeys.strNotificationIconUpgradeAvailable);
                notificationMsg = GetResourceString(CResourceKeys.strUpgradeRequired);
                ShowNotificationMsg(notificationMsg, UpgradeDisplayInterval, title, ToolTipIcon.Warning);
            }

            SetCommandAccess();
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Gets the resource strings
        /// </summary>
        private void LoadMenuWithResources()
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            //App Launcher exe file icon normal resource
            m_SystemTrayNotifyIcon.Icon = (System.Drawing.Icon)GetResourceObject(CResourceKeys.strAppIconName);
            m_SystemTrayNotifyIcon.Text = m_resourceVariables.GetString(CResourceKeys.appLauncherTooltip);
            takeLogBackupToolStripMenuItem.Text = GetResourceString(CResourceKeys.strMainMenuTakeLogBackupText);
            takeLogBackupToolStripMenuItem.Image = (Image)GetResourceObject(CResourceKeys.strIconTakeLogBackup);
            tsmItemTakeDBBackup.Text = GetResourceString(CResourceKeys.strToolStripMenuTakeDBBackupText);
            tsmItemTakeDBBackup.Image = (Image)GetResourceObject(CResourceKeys.strToolStripMenuTakeDBBackupIcon);
            this.relaunchToolStripMenuItem.Text = GetResourceString(CResourceKeys.mainMenuRelaunchText);
            this.relaunchToolStripMenuItem.Image = (Image)GetResourceObject(CResourceKeys.strIconRelaunch);
            exitToolStripMenuItem.Text = GetResourceString(CResourceKeys.mainMenuExitText);
            exitToolStripMenuItem.Image = (Image)GetResourceObject(CResourceKeys.strIconClose);
            this._dispatcherInfoTitle = GetResourceString(CResourceKeys.strNotificationIconInformation).ToString();
            upgradeToolStripMenuItem.Text = GetResourceString(CResourceKeys.strUpgrade);
            upgradeToolStripMenuItem.Image = (Image)GetResourceObject(CResourceKeys.strIconUpgrade);


            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// This method relaunchs the same appLauncher.
        /// It kills processes which are running.
        /// </summary>
        private void relaunchToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Refused while ProcessMonitor reports recovery. RelaunchApplauncher repeats this
            // check with its own message.
            if (ProcessMonitor.IsrecoveryInprogress)
            {
                HandleOperationsDuringRecovery();
                postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return;
            }
            else
            {
                postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch was done from System tray");
                RelaunchApplauncher();
            }
        }

        public void RelaunchApplauncher()
        {
            try
            {
                // The guards run in order, and each one returns without relaunching: the console
                // not fully loaded (silently), an exit underway, recovery, logout, or a relaunch
                // already running.
                if (ProcessMonitor.IsFullyLoaded == false)
                {
                    postLoggertNotification(eLogMesssageType.InformationLog, "Dispatcher not fully loaded yet");
                    return;
                }
                if (this._taskbarInitiatedExit)
                {
                    postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch stopped because exit was initiated from system tray");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strCannotRelaunchWhileExiting), 0);
                    return;
                }
                if (ProcessMonitor.IsrecoveryInprogress)
                {
                    postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch stopped because recovery is in progress");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strCannotRelaunchWhileRecovering), 0);
                    return;
                }
                if (ProcessMonitor.LogoutInProgress)
                {
                    postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch stopped because Dispatch Console UI is logging out. Can be relaunched once logout is complete");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strCannotRelaunchWhileLoggingOut), 0);
                    return;
                }
                if (_isRelaunching)
                {
                    postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch stopped because relaunch is already in progress");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strRelaunchInProgress), 0);
                    return;
                }
                _isRelaunching = true;
                postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                // Resources are reloaded, so a language change in the database takes effect in
                // menus and balloons.
                LoadResourceManager();
                LoadMenuWithResources();
                findDispatchUI = Helper.GetProcessesByName(DispatcherPackageManager.DispatchUIProcessName);

                // Components are restarted only when the console UI is not running; otherwise the
                // running UI is brought to the front.
                if (findDispatchUI.Length <= 0)
                {
                    // Recovery is checked again, because it may have started since the first
                    // guard.
                    if (ProcessMonitor.IsrecoveryInprogress)
                    {
                        postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch stopped because recovery is in progress");
                        ShowNotificationMsg(GetResourceString(CResourceKeys.strCannotRelaunchWhileRecovering), 0);
                        return;
                    }
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strRelaunchInProgress), 0);
                    postLoggertNotification(eLogMesssageType.DebugLog, "Please wait while CDEWrapper restarts");
                    postLoggertNotification(eLogMesssageType.DebugLog, "Monitoring Services");
                    // Monitoring is stopped before the components are stopped and restarted, and
                    // resumed afterwards.
                    ProcessMonitor.StopMonitoringComponents();
                    postLoggertNotification(eLogMesssageType.DebugLog, "Monitoring services started");
                    postLoggertNotification(eLogMesssageType.DebugLog, "Restarting Services");
                    ProcessMonitor.StopAllComponents();
                    ProcessMonitor.StartAllComponents();
                    postLoggertNotification(eLogMesssageType.DebugLog, "Restart services complete");
                    postLoggertNotification(eLogMesssageType.DebugLog, "Monitoring Services");
                    ProcessMonitor.StartMonitoringComponents();
                    postLoggertNotification(eLogMesssageType.DebugLog, "Monitoring services started");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strRelaunchedSuccessfully), 0);
                    postLoggertNotification(eLogMesssageType.InformationLog, "Relaunch complete");
                }
                else
                {
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strDispatcherIsAlreadyRunning), 0);
                    SetForeground.Instance.BringToFront(findDispatchUI[0].MainWindowHandle);
                    postLoggertNotification(eLogMesssageType.DebugLog, "Dispatch UI is brought to foreground");
                }
                if (_isPostgresDown)
                {
                    LoadResourceManager();
                    LoadMenuWithResources();
                    _isPostgresDown = false;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
            finally
            {
                // Runs however the try block ends, including the returns after the flag was set.
                // It also clears ProcessMonitor's relaunch flag.
                _isRelaunching = false;
                ProcessMonitor.IsRelaunchInitiated = false;
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Shows balloon message shows the notification in the form of small baloon which fades away with respect to time
        /// </summary>
        /// <param name="strMessage">message to shown</param>
        /// <param name="nTime">time for which message need to be displayed on baloon</param>
        public void ShowNotificationMsg(string strMessage, int nTime, string title = null, ToolTipIcon toolTipIcon = ToolTipIcon.None)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // A null or empty title falls back to _dispatcherInfoTitle, and ToolTipIcon.None
                // becomes Info.
                this.balloonMsgQueue.Enqueue(new BalloonMessage(string.IsNullOrEmpty(title) ? _dispatcherInfoTitle : title, strMessage,
                    toolTipIcon == ToolTipIcon.None ? ToolTipIcon.Info : toolTipIcon, nTime));
                postLoggertNotification(LoggerLayer.eLogMesssageType.InformationLog, String.Format("Balloon Message enqueued: Queue Count after enqueue: {0} isClosed Flag: {1} Mesg: {2}",
                        this.balloonMsgQueue.Count, this._isClosed.ToString(), strMessage));
                // The message is shown now if nothing is on screen and it is the only one queued,
                // or if three or more are waiting. Example: when idle, a message arrives, the
                // count is 1 and _isClosed is true, so it shows at once. A second message arriving
                // during display waits for BalloonTipClosed. If three pile up, the next one shows
                // at once and replaces the current balloon.
                if (((this._isClosed == true) && (this.balloonMsgQueue.Count == 1)) || (this.balloonMsgQueue.Count >= 3))
                {
                    this.FrmAppLauncher_eShowBalloon(this, new EventArgs());
                }
            }
            catch (Exception tExc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, tExc.ToString());
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Set the language for Message box.
        /// </summary>
        private void SetMsgBoxResources()
        {
            // Unregistering first means each call, made on every resource reload, starts from an
            // unregistered state before the translated button captions are set.
            MessageBoxManager.Unregister();
            MessageBoxManager.Abort = GetResourceString(CResourceKeys.strMessageBoxAbortButton).ToString();
            MessageBoxManager.Ignore = GetResourceString(CResourceKeys.strMessageBoxIgnoreButton).ToString();
            MessageBoxManager.Cancel = GetResourceString(CResourceKeys.strMessageBoxCancelButton).ToString();
            MessageBoxManager.No = GetResourceString(CResourceKeys.strMessageBoxNoButton).ToString();
            MessageBoxManager.OK = GetResourceString(CResourceKeys.strMessageBoxOKButton).ToString();
            MessageBoxManager.Retry = GetResourceString(CResourceKeys.strMessageBoxRetryButton).ToString();
            MessageBoxManager.Yes = GetResourceString(CResourceKeys.strMessageBoxYesButton).ToString();
            MessageBoxManager.Register();
        }

        /// <summary>
        /// Load Resource Manager.
        /// load the resources based on value retrieved from SharedState Table. 
        /// make sure that while setting language, applauncher should knows about all the valid languages. 
        /// So include the language resource files in applauncher package
        /// </summary>
        private int LoadResourceManager()
        {
            try
            {
                // Reading the resource path queries the database. Only an Npgsql exception is
                // caught here; any other failure reaches the caller.
                _resourcesPath = SharedProperties.ResourcePath;
            }
            catch (Npgsql.NpgsqlException ex)
            {
                // Records the fallback, so FrmAppLauncher_Load or RelaunchApplauncher reloads the
                // resources later.
                this._isPostgresDown = true;
                _resourcesPath = SharedProperties.DefaultResourceFile;
                SplashScreen.UdpateStatusText(ex.ToString(), SplashStatus.ErrorBlock, SplashScreenControl.Status);
            }
            
            try
            {
                // A failure here is logged in full and replaced by a generic exception, which ends
                // startup when the call comes from LoadInitialComponents.
                m_resourceVariables = new ResourceManagerExt(_resourcesPath);

                SetMsgBoxResources();
            }
            catch (Exception e1)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, "Error While loading Resources. " + e1.ToString());
                throw new Exception("Error While Loading Resources.");
            }
            
            return 0;
        }

        /// <summary>
        /// Disable/Enable the upgrade menu based on _upgradeRequired flag
        /// 
        /// This method is called for both HDP upgrade and LCMS client upgrade.
        /// </summary>
        private void upgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                // Without _upgradeRequired nothing is upgraded, but the finally block below still
                // uninitializes and exits. SetCommandAccess keeps the menu item disabled in that
                // state.
                if (this._upgradeRequired)
                {
                    postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "APPLAUNCHER IS UPGRADING DISPATCH CONSOLE" + System.DateTime.Now.ToString());
                    // If the updater file is missing, the method returns early and the finally
                    // block still exits the launcher without upgrading.
                    if (!File.Exists(DispatcherUpgrade.WyUpdateFilePath))
                    {
                        postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, "UNABLE TO LOCATE WYUPDATE CLIENT FILE. ");
                        return;
                    }

                    SetCommandAccess();

                    ProcessMonitor.UnInitializeUpgradeTimer();

                    // The language is read before the components stop, while the database
                    // component is still running.
                    String selectedLanguage = GetLanguageFromDB();

                    StopAllProcessAndServices(true);

                    postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "Request to Upgrade Dispatch Console. _lcmsupgradeRequired: " + _lcmsupgradeRequired);

                    // A status of 0 counts as success; any other value is logged as a failure.
                    int uStatus = DispatcherUpgrade.UpgradeDispatchConsole(selectedLanguage, _lcmsupgradeRequired);

                    if (uStatus == 0)
                    {
                        // Waits 20 s before the finally block exits the launcher.
                        Thread.Sleep(20000);
                    }
                    else
                    {
                        postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, "UNABLE TO UPGRADE, AS COULD NOT FIND OR COPY THE WYUPDATE FILES" + System.DateTime.Now.ToString());
                    }
                }
            }
            catch (Exception exSystem)
            {
                postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, exSystem.Message + System.DateTime.Now.ToString());
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                Uninitialize();

                Application.Exit();
            }
        }

        /// <summary>
        /// Tears down in this order: message box captions, dispatcher components, final log lines,
        /// then the log queue and the logger. Every failure is swallowed, so the exit paths can
        /// carry on.
        /// </summary>
        private void Uninitialize()
        {
            try
            {
                MessageBoxManager.Unregister();

                ProcessMonitor.UnInitializeDispatcherComponents();

                postLoggertNotification(LoggerLayer.eLogMesssageType.DebugLog, "UnInitializing Logger Module");
                postLoggertNotification(LoggerLayer.eLogMesssageType.ErrorLog, "============ APPLAUNCHER ENDED ==============");
                // The last log lines are sent before the wrapper closes. Any later
                // postLoggertNotification call fails inside its own try block.
                _loggerSenderWrapper.Uninitialize(true);
                this.tInterface.UninitializeLoggerInterface();
                // The tray icon (and its balloon) goes while the window system is still there.
                this.m_SystemTrayNotifyIcon.Visible = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the Language code from database row.
        /// Returns the Code as string.
        /// </summary>
        /// <returns>Returns the language code</returns>
        private string GetLanguageFromDB()
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            Dictionary<string, string> dispatchersSettings = new Dictionary<string, string>();
            dispatchersSettings = _dbLayer.GetDispatchersSettingsInfoarmation();

            // Default language
            string language = DefaultLanguageCode;

            // Try reading the corresponding key value
            if ((dispatchersSettings.ContainsKey("LANGUAGEID")) && (!string.IsNullOrEmpty(dispatchersSettings["LANGUAGEID"])))
            {
                // Returns the stored LANGUAGEID text, for example "3081". A missing or empty value
                // keeps "1033".
                language = _dbLayer.GetDispatchersSettingsInfoarmation()["LANGUAGEID"].ToString();
            }

            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return language;
        }

        #endregion

        /// <summary>
        /// Asks for confirmation, then sends the request to ProcessMonitor and marks a backup as in
        /// process. The result arrives later as a notification code, or the ten-minute timer
        /// reports a failure.
        /// </summary>
        private void takeLogBackupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (ProcessMonitor.IsrecoveryInprogress)
            {
                HandleOperationsDuringRecovery();
                postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return;
            }

            string guId = string.Empty;
            try
            {
                // The id ties together the log lines of this request and is passed on with the
                // service request.
                guId = GenerateId().ToString();
                postLoggertNotification(eLogMesssageType.DebugLog, guId, "START :: Request to send debug logs.");
                // A second click while the dialog is open returns silently. A click while a backup
                // is running shows a balloon instead.
                if (this.isLogBackupConfirmMsgOpened)
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, guId, "END :: Already Send Debud logs confirmation message box opened.");
                    return;
                }
                if (this.isLogBackUpInprocess)
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, guId, "END :: Already Send Debud logs is in processing.");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strManualLogBcpAlreadyInProcess), 0);
                    return;
                }
                this.isLogBackupConfirmMsgOpened = true;
                // With no BACKUPPATH setting, GetSettingsInfo returns "Empty", so the dialog shows
                // "Empty\Debug Logs".
                string manualbackUp = Path.Combine(GetSettingsInfo("BACKUPPATH"), "Debug Logs");
                this.BringToFront();
                if (DialogResult.Yes == MessageBox.Show(GetResourceString(CResourceKeys.strManualLogBcpConfirmMsg) + Environment.NewLine + Environment.NewLine + GetResourceString(CResourceKeys.strManualLogBcpPath) + Environment.NewLine + manualbackUp,
                    GetResourceString(CResourceKeys.strManualLogBcpPopuphdr), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    // The notice and the busy state follow the request. The dialog flag is cleared
                    // on each branch and in the catch.
                    ProcessMonitor.NotifyLogBackupService("Request for Manual Logs", guId);
                    postLoggertNotification(eLogMesssageType.DebugLog, guId, "Sent Debug Logs Request to ProcessMonitor.");
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strManualLogBcpInProcess), 0);
                    SetManualLogBackupParams(true);
                    this.isLogBackupConfirmMsgOpened = false;
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, guId, "END :: Send Debug logs confirmation message option choosed NO.");
                    this.isLogBackupConfirmMsgOpened = false;
                }
            }
            catch (Exception exc)
            {
                this.isLogBackupConfirmMsgOpened = false;
                postLoggertNotification(eLogMesssageType.ErrorLog, guId, exc.ToString());
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Generate Guid.
        /// </summary>
        /// <returns></returns>
        public long GenerateId()
        {
            // Takes the first eight bytes of a new GUID as a 64-bit integer, so the id may be
            // negative. 0 is returned only if that conversion fails.
            try
            {

                // Creates random Guid byte array.
                byte[] tempGuId = Guid.NewGuid().ToByteArray();
                //Returns the value of a 64-bit signed integer converted from eight bytes at a specified position in a byte array.
                return BitConverter.ToInt64(tempGuId, 0);
            }
            catch (Exception exc)
            {
                postLoggertNotification(eLogMesssageType.DebugLog, "Error while Generating GuID." + exc.Message);
            }
            return 0;
        }

        /// <summary>
        /// Handles operations when recovery is in progress. Operations like new logon and relaunch
        /// </summary>
        private void HandleOperationsDuringRecovery()
        {
            ShowNotificationMsg(GetResourceString(CResourceKeys.strRecvryInPgrsTryLtr), 0);
            postLoggertNotification(eLogMesssageType.InformationLog, "Recovery in progress returning control");
        }

        /// <summary>
        /// Sends a interprocess request to backup service to take database backup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmItemTakeDBBackup_Click(object sender, EventArgs e)
        {
            // Same flow as the log backup, except that the backup path (BACKUPPATH plus "Data
            // Backup") is sent to the service and no timer watches for the result.
            postLoggertNotification(eLogMesssageType.InformationLog, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (ProcessMonitor.IsrecoveryInprogress)
            {
                HandleOperationsDuringRecovery();
                postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return;
            }
            try
            {
                if (this.isDBBackupConfirmMsgOpened)
                {
                    return;
                }
                
                if (this.isDBBackUpInprocess)
                {
                    ShowNotificationMsg(GetResourceString(CResourceKeys.strManualDBBcpAlreadyInProcess), 0);
                    return;
                }
                string manualBackUp = Path.Combine(GetSettingsInfo("BACKUPPATH"), "Data Backup");
                this.isDBBackupConfirmMsgOpened = true;
                this.BringToFront();
                if (DialogResult.Yes == MessageBox.Show(GetResourceString(CResourceKeys.strManualDBBcpConfirmMsg) + Environment.NewLine + Environment.NewLine + GetResourceString(CResourceKeys.strManualDbBcpPath) + Environment.NewLine + manualBackUp, GetResourceString(CResourceKeys.strMainMenuTakeLogBackupHdrText), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    postLoggertNotification(eLogMesssageType.DebugLog, "Request To Take Manual Databse Backup");
                    SetManualDBBackupParams(true);
                    ProcessMonitor.NotifyDBBackupService(manualBackUp);
                    this.isDBBackupConfirmMsgOpened = false;
                }
                else
                {
                    this.isDBBackupConfirmMsgOpened = false;
                }
            }
            catch (Exception ex)
            {
                this.isDBBackupConfirmMsgOpened = false;
                postLoggertNotification(eLogMesssageType.ErrorLog, ex.ToString());
            }
            postLoggertNotification(eLogMesssageType.InformationLog, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// This method handles all the builds resources are going to read using this method
        /// </summary>
        /// <param name="resourceKey">resource Key</param>
        /// <returns>returns resource object</returns>
        private object GetResourceObject(string resourceKey)
        {
            // A lookup failure is logged and rethrown, so callers such as menu loading fail rather
            // than receive an empty object.
            object tGetResourceObject = string.Empty;
            try
            {
                tGetResourceObject = m_resourceVariables.GetObject(resourceKey);
            }
            catch (Exception exc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, exc.ToString());
                throw exc;
            }
            return tGetResourceObject;
        }

        /// <summary>
        /// Gets the resource string for the specified key.
        /// </summary>
        /// <param name="resourceKey">resource Key</param>
        /// <returns>returns resource string</returns>
        private string GetResourceString(string resourceKey)
        {
            string tGetResourceString = string.Empty;
            try
            {
                // Failures are logged and rethrown, so a missing resource set stops the caller.
                tGetResourceString = m_resourceVariables.GetString(resourceKey);
            }
            catch (Exception exc)
            {
                postLoggertNotification(eLogMesssageType.ErrorLog, exc.ToString());
                throw;
            }
            return tGetResourceString;
        }
        /// <summary>
        /// Wraps the text in a queue message labelled "Log", with the numeric level in AppSpecific
        /// and a body that starts with the local time. Every exception is swallowed, so logging
        /// never interrupts the caller.
        /// </summary>
        private void postLoggertNotification(LoggerLayer.eLogMesssageType MsgType, string strLogMessage)
        {
            try
            {
                Disp_QueueMessage tempLoggerQueueMessage = new Disp_QueueMessage();
                tempLoggerQueueMessage.QueueMessageFormat.Label = "Log";
                tempLoggerQueueMessage.QueueMessageFormat.AppSpecific = (int)MsgType;
                tempLoggerQueueMessage.QueueMessageFormat.Body = DateTime.Now.ToString(strLogFileDateTimeFormat) + " : " + strLogMessage;
                _loggerSenderWrapper.SendMessage(tempLoggerQueueMessage);

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// The body is "TXNID : " plus the id, then the message, with no timestamp; for id 42 it
        /// starts "TXNID : 42 ". Exceptions are swallowed here as well.
        /// </summary>
        public void postLoggertNotification(LoggerLayer.eLogMesssageType MsgType, string transactionID, string strLogMessage)
        {
            try
            {
                Disp_QueueMessage tempLoggerQueueMessage = new Disp_QueueMessage();
                tempLoggerQueueMessage.QueueMessageFormat.Label = "Log";
                tempLoggerQueueMessage.QueueMessageFormat.AppSpecific = (int)MsgType;
                tempLoggerQueueMessage.QueueMessageFormat.Body = "TXNID : " + transactionID + " " + strLogMessage;
                _loggerSenderWrapper.SendMessage(tempLoggerQueueMessage);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only a Windows shutdown stops monitoring and components here. Other close reasons leave
        /// that to the exit paths that call StopAllProcessAndServices.
        /// </summary>
        private void FrmAppLauncher_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {

                if (e.CloseReason == CloseReason.WindowsShutDown)
                {
                    ProcessMonitor.StopMonitoringComponents(true);
                    ProcessMonitor.StopAllComponents();
                }
            }
            catch (Exception)
            {

            }
        }


    }
}
