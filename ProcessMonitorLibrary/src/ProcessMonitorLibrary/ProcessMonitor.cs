using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AppLauncherCommonInterfaceInfrastructure;
using BackupRestoreLibrary;
using DispatcherShared;
using Dispatcher_Queue;
using log4net;
using log4net.Repository.Hierarchy;
using LoggerLayer;

namespace ProcessMonitorLibrary.ProcessMonitorComponent
{
    /// <summary>
    /// The launcher's process monitor: starts the registered components in order (PostgreSQL, the PTT
    /// server side, the console), watches and restarts them, receives the other programs' messages on
    /// the launcher's queue and hands their codes to the launcher (postAsyncEvent), runs the upgrade
    /// check and sends backup requests to the backup services.
    /// </summary>
    public static class ProcessMonitor
    {
        /// <summary>
        /// A component that ends without being stopped is started again this many times; the next
        /// end stops the launcher (code 420).
        /// </summary>
        private const int MaxRecoveryCount = 3;
        private const int MonitorInterval = 1000;
        private const string LogBackupAddressKey = "LogBackupAddress";

        private static IUIInterface _uiInterface;
        private static readonly List<ComponentDetail> _components = new List<ComponentDetail>();
        private static Disp_QueueWrapper _receiver;
        private static Disp_QueueWrapper _dbBackupSender;
        private static Disp_QueueWrapper _logBackupSender;
        private static volatile bool _isMonitoring;
        private static System.Timers.Timer _upgradeTimer;

        public static event PostAsyncDelegate postAsyncEvent;

        /// <summary>
        /// The address of the launcher's queue.
        /// </summary>
        public static string Address { get; private set; }
        public static bool IsFullyLoaded { get; private set; }
        public static bool IsRelaunchInitiated { get; set; }
        public static bool IsrecoveryInprogress { get; private set; }
        public static bool LogoutInProgress { get; private set; }

        /// <summary>
        /// Binds the launcher's queue, saves its address where the other programs read it and starts
        /// receiving.
        /// </summary>
        public static void Initialize(IUIInterface uiInterface, ILoggerLayerInterface loggerInterface)
        {
            _uiInterface = uiInterface;
            _receiver = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeAppLauncher), true);
            Address = _receiver.Address;
            Configuration configuration = SharedProperties.LocalConfiguraion;
            configuration.AppSettings.Settings.Remove(Helper.AppLauncherAppSettingsKey);
            configuration.AppSettings.Settings.Add(Helper.AppLauncherAppSettingsKey, Address);
            configuration.Save();
            new Thread(ReceiveMessages) { IsBackground = true }.Start();
        }

        public static void AddComponent(ComponentDetail componentDetail)
        {
            _components.RemoveAll(component => component.Name == componentDetail.Name);
            _components.Add(componentDetail);
        }

        public static void StartAllComponents()
        {
            foreach (ComponentDetail component in _components)
            {
                StartComponent(component);
            }
        }

        /// <summary>
        /// Stops the components in reverse order (the console first, the database last).
        /// </summary>
        public static void StopAllComponents(bool isImmidiate = false)
        {
            for (int i = _components.Count - 1; i >= 0; i--)
            {
                try
                {
                    StopComponent(_components[i], isImmidiate);
                }
                catch (Exception ex)
                {
                    Log(eLogMesssageType.ErrorLog, "Stopping " + _components[i].DisplayName + " failed: " + ex);
                }
            }
        }

        /// <summary>
        /// Stops copies of the registered programs that this launcher did not start (left from an
        /// earlier run).
        /// </summary>
        public static void StopInvalidComponents(bool isImmediate)
        {
            foreach (ComponentDetail component in _components.Where(c => c.BatchFileDetails == null))
            {
                foreach (Process process in Helper.GetProcessesByName(component.Name))
                {
                    string commandLine = Helper.CommandLine(process);
                    if ((component.RunningProcess == null || component.RunningProcess.Id != process.Id)
                        && (commandLine == string.Empty || commandLine.Contains(component.Path)))
                    {
                        Log(eLogMesssageType.InformationLog, "Stopping earlier " + component.DisplayName + " " + process.Id);
                        StopProcess(process, isImmediate);
                    }
                }
            }
        }

        public static void StartMonitoringComponents()
        {
            if (_isMonitoring)
            {
                return;
            }
            _isMonitoring = true;
            new Thread(MonitorComponents) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops watching; on exit the upgrade check stops too.
        /// </summary>
        public static void StopMonitoringComponents(bool isExiting = false)
        {
            _isMonitoring = false;
            if (isExiting)
            {
                UnInitializeUpgradeTimer();
            }
        }

        public static void InitializeDispatcherComponents()
        {
            IsFullyLoaded = true;
        }

        public static void UnInitializeDispatcherComponents()
        {
            IsFullyLoaded = false;
            UnInitializeUpgradeTimer();
            Disp_QueueWrapper receiver = _receiver;
            _receiver = null;
            if (receiver != null)
            {
                receiver.Uninitialize(true);
            }
        }

        public static void UnInitializeUpgradeTimer()
        {
            if (_upgradeTimer != null)
            {
                _upgradeTimer.Stop();
                _upgradeTimer.Dispose();
                _upgradeTimer = null;
            }
        }

        /// <summary>
        /// Sets the level of the launcher's log (DEBUG, INFO or ERROR).
        /// </summary>
        public static void ApplyLogLevelChange(string logLevel)
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Root.Level = hierarchy.LevelMap[logLevel] ?? log4net.Core.Level.Error;
            hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Writes an AUDIT row; like the backup service it audits only an activated console.
        /// </summary>
        public static void CreateActivityLog(int eventId, string message)
        {
            try
            {
                BackupRestore backupRestore = new BackupRestore();
                if (backupRestore.CanAudit)
                {
                    backupRestore.CreateAudit(eventId, message);
                }
            }
            catch (Exception ex)
            {
                Log(eLogMesssageType.ErrorLog, "Activity log failed: " + ex);
            }
        }

        /// <summary>
        /// Asks the backup service for a database backup into the given folder; its answer comes back
        /// as code 190.
        /// </summary>
        public static void NotifyDBBackupService(string backupPath)
        {
            if (_dbBackupSender == null)
            {
                string address;
                Disp_QueueHelper.GetQueueAndAddress(QueueType.eQueueTypeDispatcherService, out address);
                _dbBackupSender = CreateSender(QueueType.eQueueTypeDispatcherService, address);
            }
            _dbBackupSender.SendMessage(CreateRequest(QueueType.eQueueTypeDispatcherService, "ManualDBBackup", 190, backupPath));
        }

        /// <summary>
        /// Asks the log backup program to send the debug logs; its answer comes back as 440, 220-241
        /// or 504-508.
        /// </summary>
        public static void NotifyLogBackupService(string message, string transactionId)
        {
            // The log backup program saves the address of its queue in the local configuration.
            KeyValueConfigurationElement address = SharedProperties.LocalConfiguraion.AppSettings.Settings[LogBackupAddressKey];
            if (_logBackupSender == null || _logBackupSender.Address != address.Value)
            {
                _logBackupSender = CreateSender(QueueType.eQueueTypeLoggerBackup, address.Value);
            }
            _logBackupSender.SendMessage(CreateRequest(QueueType.eQueueTypeLoggerBackup, transactionId, 440, message));
        }

        private static Disp_QueueWrapper CreateSender(QueueType destination, string address)
        {
            return new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, destination) { Address = address }, true);
        }

        private static Disp_QueueMessage CreateRequest(QueueType destination, string label, int code, string body)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.Source = QueueType.eQueueTypeAppLauncher;
            message.Destination = destination;
            message.FullAddress = Address;
            message.QueueMessageFormat.Label = label;
            message.QueueMessageFormat.AppSpecific = code;
            message.QueueMessageFormat.Body = body;
            return message;
        }

        private static void ReceiveMessages()
        {
            Disp_QueueWrapper receiver;
            while ((receiver = _receiver) != null)
            {
                try
                {
                    Disp_QueueMessage message = receiver.ReceieveMessage(MonitorInterval);
                    if (message != null && message.QueueMessageFormat != null)
                    {
                        HandleMessage(message.QueueMessageFormat);
                    }
                }
                catch (Exception ex)
                {
                    Log(eLogMesssageType.ErrorLog, "Launcher queue: " + ex);
                }
            }
        }

        /// <summary>
        /// AppSpecific is the launcher's code; an int body is its sub code, a string body a file path.
        /// "WyUpdate" settings (interval|server|path) start the upgrade check, "Log Level Change" sets
        /// the log level.
        /// </summary>
        private static void HandleMessage(Disp_QueueMessageFormat format)
        {
            int code = format.AppSpecific ?? 0;
            Log(eLogMesssageType.DebugLog, "Launcher queue message: " + format.Label + " " + code);
            if (format.Label == "WyUpdate" && code != 181 && code != 182)
            {
                InitializeUpgradeTimer(format.Body as string);
                return;
            }
            if (format.Label == "Log Level Change")
            {
                ApplyLogLevelChange(format.Body as string);
                return;
            }
            // Log lines of the report generator (Label = level).
            if (code == 460)
            {
                Log(format.Label == "ERROR" ? eLogMesssageType.ErrorLog : format.Label == "INFO" ? eLogMesssageType.InformationLog : eLogMesssageType.DebugLog, format.Body as string);
                return;
            }
            // The server asks for the debug logs (Label = transaction id).
            if (code == 502)
            {
                NotifyLogBackupService(format.Body as string, format.Label);
                return;
            }
            if (code == (int)MessageType.LOGOUT)
            {
                LogoutInProgress = true;
            }
            else if (code == 250)
            {
                IsRelaunchInitiated = true;
            }
            Post(new CUIParams { Code = code, SubCode = format.Body is int ? (int)format.Body : 0, FilePath = format.Body as string });
        }

        private static void InitializeUpgradeTimer(string parameters)
        {
            string[] values = parameters.Split('|');
            DispatcherUpgrade.ServerPath = values[1];
            DispatcherUpgrade.UpdatePath = values[2];
            UnInitializeUpgradeTimer();
            double seconds;
            if (double.TryParse(values[0], out seconds) && seconds > 0)
            {
                _upgradeTimer = new System.Timers.Timer(seconds * 1000);
                _upgradeTimer.Elapsed += (sender, e) => CheckForUpgrade();
                _upgradeTimer.Start();
            }
            CheckForUpgrade();
        }

        /// <summary>
        /// wyUpdate answers /justcheck with 0 (up to date), 1 (check failed) or 2 (upgrade found).
        /// </summary>
        private static void CheckForUpgrade()
        {
            try
            {
                int result = DispatcherUpgrade.CheckForDispatcherUpgrades();
                Post(new CUIParams { Code = 180, UpgradeCode = result, UpgradeRequired = result == 2 });
            }
            catch (Exception ex)
            {
                Log(eLogMesssageType.ErrorLog, "Upgrade check failed: " + ex);
            }
        }

        private static void StartComponent(ComponentDetail component)
        {
            BatchFileDetails batch = component.BatchFileDetails;
            if (batch != null)
            {
                // pg_ctl start fails when the server runs already, which is fine.
                if (RunBatch(batch.StartBatchPath, batch.StartArgs) != 0
                    && !batch.DependentProcessNames.Any(name => Helper.GetProcessesByName(name).Length > 0))
                {
                    throw new InvalidOperationException(component.DisplayName + " could not be started.");
                }
                return;
            }
            if (component.RunningProcess != null && !component.RunningProcess.HasExited)
            {
                return;
            }
            // The console gets the launcher's queue address and the PTT server side's address.
            string arguments = component.IsUI ? Address + " " + CDEWrapperAddress : string.Join(" ", component.Arguments);
            Log(eLogMesssageType.InformationLog, "Starting " + component.Path + " " + arguments);
            ProcessStartInfo start = new ProcessStartInfo(component.Path, arguments);
            start.UseShellExecute = false;
            start.WorkingDirectory = Path.GetDirectoryName(component.Path);
            component.RunningProcess = Process.Start(start);
        }

        /// <summary>
        /// tcp://127.0.0.1:port of the PTT server side, its port from its config (CDEWrapperPort).
        /// </summary>
        private static string CDEWrapperAddress
        {
            get { return "tcp://127.0.0.1:" + ConfigurationManager.OpenExeConfiguration(Helper.CDEWrapperPath).AppSettings.Settings["CDEWrapperPort"].Value; }
        }

        private static void StopComponent(ComponentDetail component, bool isImmediate)
        {
            if (component.BatchFileDetails != null)
            {
                RunBatch(component.BatchFileDetails.StopBatchPath, component.BatchFileDetails.StopArgs);
                // The launcher's pooled connections to the stopped server are dead: its later queries open new ones.
                Npgsql.NpgsqlConnection.ClearAllPools();
                return;
            }
            Process process = component.RunningProcess;
            component.RunningProcess = null;
            if (process != null)
            {
                StopProcess(process, isImmediate);
            }
        }

        /// <summary>
        /// A window is asked to close first (the console then logs out) and killed after 5 seconds.
        /// </summary>
        private static void StopProcess(Process process, bool isImmediate)
        {
            if (process.HasExited)
            {
                return;
            }
            if (isImmediate || !process.CloseMainWindow() || !process.WaitForExit(5000))
            {
                process.Kill();
            }
            process.WaitForExit();
        }

        private static int RunBatch(string path, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(path, arguments);
            start.UseShellExecute = false;
            start.CreateNoWindow = true;
            Helper.RunAsPostgresUser(start);
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static void MonitorComponents()
        {
            while (_isMonitoring)
            {
                Thread.Sleep(MonitorInterval);
                foreach (ComponentDetail component in _components.ToList())
                {
                    Process process = component.RunningProcess;
                    if (!_isMonitoring || IsRelaunchInitiated || process == null || !process.HasExited)
                    {
                        continue;
                    }
                    component.RunningProcess = null;
                    // A console that logged out is not started again; Relaunch starts it.
                    if (component.IsUI && LogoutInProgress)
                    {
                        LogoutInProgress = false;
                        Post(new CUIParams { Code = 370, ApplicationName = component.DisplayName });
                        continue;
                    }
                    Recover(component);
                }
            }
        }

        private static void Recover(ComponentDetail component)
        {
            Log(eLogMesssageType.ErrorLog, component.DisplayName + " ended unexpectedly.");
            IsrecoveryInprogress = true;
            try
            {
                if (++component.CrashCount > MaxRecoveryCount)
                {
                    Post(new CUIParams { Code = 420, ApplicationName = component.DisplayName });
                    return;
                }
                if (component.IsUI)
                {
                    Post(new CUIParams { Code = 360, ApplicationName = component.DisplayName });
                }
                Post(new CUIParams { Code = 390, ApplicationName = component.DisplayName });
                StartComponent(component);
                Post(new CUIParams { Code = 400, ApplicationName = component.DisplayName });
            }
            catch (Exception ex)
            {
                Log(eLogMesssageType.ErrorLog, "Recovery of " + component.DisplayName + " failed: " + ex);
                Post(new CUIParams { Code = 340, ApplicationName = component.DisplayName });
            }
            finally
            {
                IsrecoveryInprogress = false;
            }
        }

        private static void Post(CUIParams cuiParams)
        {
            PostAsyncDelegate handler = postAsyncEvent;
            if (handler != null)
            {
                handler(cuiParams);
            }
        }

        private static void Log(eLogMesssageType type, string message)
        {
            if (_uiInterface != null)
            {
                _uiInterface.postLoggertNotification(type, string.Empty, message);
            }
        }
    }
}
