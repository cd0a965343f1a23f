/*
 * Brings up the launcher's local PostgreSQL server and applies any pending database work recorded
 * in the installer config. The constructor reads four settings from DispatchInstaller.config with
 * GetDetails. Validate then re-extracts missing tools from pgsql.zip, runs initdb when the data
 * folder is absent, stops any running server and starts it again, and runs a restore and an
 * upgrade when their flags are set. Each step that finishes writes its flag back as false and
 * saves the config, so the next launch skips it. Failures are logged through the message queue and
 * rethrown, mostly as PostgresAccessibilityException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using AppLauncherCommonInterfaceInfrastructure;
using DispatcherShared;
using Ionic.Zip;
using Npgsql;
using LoggerLayer;
using Dispatcher_Queue;


namespace AppLauncher
{
    /// <summary>
    /// All the setup runs in the constructor. After it returns, RestoreDataBase, StartPostgresDB,
    /// RunCommand, CheckIfTableExist and ForceExitProcesses can also be called directly against the
    /// running server.
    /// </summary>
    public class DataBaseInitializer
    {
        /// <summary>
        /// These are keys in the installer config's appSettings, and GetDetails throws when any of
        /// the four is missing. The three boolean ones must hold text that Convert.ToBoolean
        /// accepts ("true" or "false", in any case), or a FormatException stops construction.
        /// </summary>
        private const string UpgradeDatabaseParam = "UPGRADE_DATABASE";
        private const string RestoreDatabaseParam = "RESTORE_REQUIRED";
        private const string RestoreDatabaseFilePathParam = "BACKUP_FILE_PATH";
        private const string InitializeDatabaseParam = "INITIALIZE_DATABASE";
        /// <summary>
        /// PostgreSQL's lock file in the data folder. UnzipPostgresFolder deletes it before
        /// extracting, so a file left behind by an earlier server is gone before the next pg_ctl
        /// start.
        /// </summary>
        private const string Postmaster = "postmaster.pid";

        private string _currentDirectory;
        /// <summary>
        /// Opened by GetDetails. Save on it writes changed settings back to
        /// DispatchInstaller.config. Validate, InitializeDB, StartDBUpgrde and RestoreDataBase all
        /// write through _istallerSettings, so GetDetails must have run first.
        /// </summary>
        private Configuration _InstallerConfiguration;
        private KeyValueConfigurationCollection _istallerSettings;
        /// <summary>
        /// All three flags are loaded by GetDetails. Validate then replaces
        /// _isInitializationRequired with whether the data folder exists, so the stored
        /// initialization value is read but not used for the decision.
        /// </summary>
        private bool _isUpgradeRequired = false;
        private bool _isRestoreRequired = false;
        private bool _isInitializationRequired = false;

        /// <summary>
        /// Set by GetDetails. dataPath comes from Helper.PostgresDataPath and is the folder handed
        /// to both initdb and pg_ctl.
        /// </summary>
        private string requiredFilePath, dataPath, passPath, logPath;

        /// <summary>
        /// Read from BACKUP_FILE_PATH and passed to pg_restore by RestoreDataBase.
        /// </summary>
        private string _backupFilePath = string.Empty;
        /// <summary>
        /// Timeout in milliseconds for every child process started here; 180000 ms is three
        /// minutes. A process still running after it is killed.
        /// </summary>
        private int upgradeTime = 180000;
        /// <summary>
        /// Text collected from pg_ctl status by the two DataReceived handlers. It is cleared before
        /// each status call and read by CheckIfServerIsRunning.
        /// </summary>
        private string _error = string.Empty;
        private string _output = string.Empty;

        private Disp_QueueWrapper _loggerSenderWrapper;

        /// <summary>
        /// Reset at the start of each extraction and raised once per ZipError event.
        /// </summary>
        private int _zipErrorFilesCount = 0;

        /// <summary>
        /// File names of the six tools that Validate checks. The extension is stripped before each
        /// name is passed to SharedProperties.GetPostgresTool.
        /// </summary>
        private List<string> postgresExes;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="currentPath"></param>
        /// <param name="loggerSenderWrapper"></param>
        public DataBaseInitializer(string currentPath, Disp_QueueWrapper loggerSenderWrapper)
        {
            try
            {
                // The wrapper is stored first so that failures in the steps below can already be
                // logged.
                _loggerSenderWrapper = loggerSenderWrapper;
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                postgresExes = new List<string>() { "pg_ctl.exe", "initdb.exe", "createdb.exe", "psql.exe", "pg_restore.exe", "dropdb.exe" };
                _currentDirectory = currentPath;
                // The server writes its log beside its data folder, where it may write.
                logPath = Path.Combine(Path.GetDirectoryName(Helper.PostgresDataPath), "postgreslog.txt");
                // GetDetails must run before Validate, because Validate writes through the
                // settings collection and configuration object that GetDetails opens. A missing
                // key or config file throws here, so Validate never runs on incomplete settings.
                GetDetails();
                Validate();
            }
            catch (Exception ex)
            {
                // Every failure is logged and rethrown. An instance is therefore only constructed
                // once the server passed the start check and any required restore and upgrade
                // succeeded.
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// This is the common funtion for posting log messages into the queue through the logger interface file
        /// </summary>
        /// <param name="MsgType">eLogMesssageType type of the message to be logged</param>
        /// <param name="strLogMessage">string message string which is to be logged</param>
        private void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            try
            {
                // The reader of the queue gets the label "Log", the message type in AppSpecific,
                // and a body prefixed with a local timestamp in yyyy-MM-dd HH:mm:ss form.
                Disp_QueueMessage msgLog = new Disp_QueueMessage();
                msgLog.QueueMessageFormat.Label = "Log";
                msgLog.QueueMessageFormat.AppSpecific = (int)MsgType;
                msgLog.QueueMessageFormat.Body = DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss") + " : " + strLogMessage;
                // Send failures are swallowed, so logging never throws into a caller's own error
                // handling.
                _loggerSenderWrapper.SendMessage(msgLog);
            }
            catch (Exception)
            {
            }
        }

        private void LogMessage(string message)
        {
        }

        /// <summary>
        /// Read the installer config
        /// </summary>
        public void GetDetails()
        {
            try
            {
                // passPath and requiredFilePath name the same file, shipped with the launcher. It is
                // passed to initdb as the superuser password file.
                passPath = Path.Combine(_currentDirectory, "postgres.txt");
                // Helper.PostgresDataPath is also the base that the constructor uses for logPath.
                dataPath = Helper.PostgresDataPath;
                requiredFilePath = passPath;

                // Without this file none of the flags can be read, so construction fails at the
                // else branch below.
                if (File.Exists(Path.Combine(_currentDirectory, "DispatchInstaller.config")))
                {
                    var configFile = Path.Combine(_currentDirectory, "DispatchInstaller.config");

                    var configMap = new ExeConfigurationFileMap { ExeConfigFilename = configFile };
                    _InstallerConfiguration = ConfigurationManager.OpenMappedExeConfiguration(configMap,ConfigurationUserLevel.None);
                    _istallerSettings = _InstallerConfiguration.AppSettings.Settings;

                    if (_istallerSettings.AllKeys.Contains(UpgradeDatabaseParam))
                    {
                        _isUpgradeRequired = Convert.ToBoolean(_istallerSettings[UpgradeDatabaseParam].Value);
                    }
                    else
                    {
                        throw new Exception("Data upgrade details not found.");
                    }

                    if (_istallerSettings.AllKeys.Contains(InitializeDatabaseParam))
                    {
                        _isInitializationRequired = Convert.ToBoolean(_istallerSettings[InitializeDatabaseParam].Value);
                    }
                    else
                    {
                        throw new Exception("Data initialization details not found.");
                    }

                    if (_istallerSettings.AllKeys.Contains(RestoreDatabaseParam))
                    {
                        _isRestoreRequired = Convert.ToBoolean(_istallerSettings[RestoreDatabaseParam].Value);
                    }
                    else
                    {
                        throw new Exception("Data restore details not found.");
                    }

                    if (_istallerSettings.AllKeys.Contains(RestoreDatabaseFilePathParam))
                    {
                        // The path is stored even when RESTORE_REQUIRED is false; it is only used
                        // if a restore runs.
                        _backupFilePath = Convert.ToString(_istallerSettings[RestoreDatabaseFilePathParam].Value);
                        postLoggertNotification(eLogMesssageType.eInformation, "Restore file path: " + _backupFilePath.ToString());
                    }
                    else
                    {
                        throw new Exception("Data restore file details not found.");
                    }
                }
                else
                {
                    throw new Exception("Installer configuration can not be found.");
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Stops postgres with timeout
        /// </summary>
        private void StopPostgresDB()
        {
            try
            {
                try
                {
                    // Stops the named service first when it exists. Then pg_ctl is asked to stop
                    // any server still running on dataPath.
                    StopPostgresService();
                    
                    postLoggertNotification(eLogMesssageType.eDebug, "Stopping postgres");
                    Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                    ProcessStartInfo start = new ProcessStartInfo();
                    start.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                    // Fast mode disconnects clients and rolls back their open transactions instead
                    // of waiting for the sessions to end.
                    start.Arguments = @"-D " + "\"" + dataPath + "\" stop -m fast";
                    start.CreateNoWindow = true;
                    start.UseShellExecute = false;

                    // Helper.RunAsPostgresUser adjusts the start info before launch, as for every
                    // pg_ctl and initdb run here. RunCommand does not do this.
                    Helper.RunAsPostgresUser(start);
                    Console.WriteLine(start.FileName);
                    Console.WriteLine(start.Arguments);

                    Process UpgradeProcess = new Process();
                    UpgradeProcess.StartInfo = start;
                    UpgradeProcess.Start();
                    // If pg_ctl stop has not returned within upgradeTime, the pg_ctl process
                    // itself is killed, not the server.
                    if (!UpgradeProcess.WaitForExit(upgradeTime))
                    {
                        UpgradeProcess.Kill();
                    }
                }
                catch (Exception ex)
                {
                    // A failed stop is only logged. TerminateProcess below decides whether
                    // stopping succeeded.
                    postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                }

                // TerminateProcess sits between two-second pauses and throws if postgres processes
                // remain after its forced termination. That exception is rethrown to Validate and
                // ends construction.
                Thread.Sleep(2000);
                TerminateProcess();
                Thread.Sleep(2000);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw;
            }
        }

        private void StopPostgresService()
        {
            try
            {
                // Only the service with this exact name is handled. If it is absent, the method
                // does nothing.
                if (!DoesServiceExist("postgresql-9.1"))
                {
                    return;
                }
                ServiceController pSc = new ServiceController();
                
                pSc.MachineName = ".";
                pSc.ServiceName = "postgresql-9.1";

                // Stop is skipped when the service is already stopped or stopping. In every case
                // the wait below still runs.
                if (pSc.Status != ServiceControllerStatus.Stopped && pSc.Status != ServiceControllerStatus.StopPending)
                {
                    pSc.Stop();
                }
                // WaitForStatus throws a timeout exception after 30 seconds. That and every other
                // error is only logged, so StopPostgresDB carries on.
                pSc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }
        }

        private bool DoesServiceExist(string serviceName)
        {
            // Mono has no service list: on Linux a service has its script in /etc/init.d.
            if (Type.GetType("Mono.Runtime") != null)
            {
                return File.Exists(Path.Combine("/etc/init.d", serviceName));
            }
            // On Windows, every service on the local machine is listed and matched by an exact,
            // case-sensitive comparison of the name.
            ServiceController[] services = ServiceController.GetServices(".");
            //here we are using a LINQ query to see if the service exists


            var service = services.FirstOrDefault(s => s.ServiceName == serviceName);
            return service != null;
        }

        private void TerminateProcess()
        {
            int processCount = 0;
            // Mono has no WMI. There the launcher's servers are the postgres processes started on its
            // data folder; other PostgreSQL servers of the machine are left alone.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // The lookup is kept as a function so the same filter can be run again after the
                // kills to count the servers that survived.
                Func<Process[]> findServers = () => Process.GetProcessesByName("postgres").Where(p => Helper.CommandLine(p).Contains(dataPath)).ToArray();
                foreach (Process server in findServers())
                {
                    server.Kill();
                }
                // After a one-second pause, any matching server still present makes the method
                // throw.
                Thread.Sleep(1000);
                if (findServers().Length > 0)
                {
                    throw new PostgresAccessibilityException("Unable to access data. Please restart the PC or log off other active user accounts.");
                }
                return;
            }
            try
            {
                // On Windows, every postgres.exe on the machine is matched, whatever data folder
                // or user it belongs to, unlike the Mono branch.
                string strQuery = "SELECT * FROM Win32_Process WHERE Name = 'postgres.exe'";
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", strQuery);

                ManagementObjectCollection collection = searcher.Get();
                // Count enumerates the query results. The searcher is run again below to get a
                // fresh count after termination.
                processCount = collection.Count;
                postLoggertNotification(eLogMesssageType.eDebug, "Total Postgres process available: " + processCount);
                if (processCount > 0)
                {
                    try
                    {
                        foreach (ManagementObject obj in collection)
                        {
                            try
                            {
                                // Terminate is the WMI Win32_Process method. A failure for one
                                // process is logged and the loop moves on to the next.
                                obj.InvokeMethod("Terminate", null);
                            }
                            catch (Exception ex)
                            {
                                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    collection = searcher.Get();
                    processCount = collection.Count;
                    postLoggertNotification(eLogMesssageType.eDebug, "Total Postgres process available after force termination: " + processCount);
                    // Any process still listed makes the whole stop fail. For example, if two
                    // postgres.exe are found and one resists termination, the recount gives 1 and
                    // the exception is thrown.
                    if (processCount > 0)
                    {
                        throw new PostgresAccessibilityException("Unable to access data. Please restart the PC or log off other active user accounts.");
                    }
                }
            }
            catch (Exception ex)
            {

                // Both that exception and WMI failures are logged and rethrown to StopPostgresDB.
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Ends every postgres and pg_ctl process on the machine by name. Each gets a close
        /// request, five seconds to exit, and then Kill. Errors for one name are logged, the other
        /// name is still handled, and nothing is thrown.
        /// </summary>
        public void ForceExitProcesses()
        {
            try
            {
                List<string> processNameList = new List<string>() {"postgres", "pg_ctl"};
                Process[] processes;
                foreach (string processName in processNameList)
                {
                    try
                    {
                        processes = Process.GetProcessesByName(processName);
                        foreach (var process in processes)
                        {
                            process.CloseMainWindow();
                            if (!process.WaitForExit(5000))
                            {
                                process.Kill();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs pg_ctl status on dataPath and turns its output into the three-state result of
        /// CheckIfServerIsRunning. Any failure to run pg_ctl becomes
        /// PostgresAccessibilityException, which StartPostgresDB catches and turns into -1.
        /// </summary>
        private bool? GetPostgresStatus(string binPath, string dataPath)
        {

            try
            {
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                start.Arguments = @"status -D " + "\"" + dataPath + "\"";
                start.CreateNoWindow = false;
                start.UseShellExecute = false;
                start.CreateNoWindow = true;

                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                start.WindowStyle = ProcessWindowStyle.Hidden;
                Helper.RunAsPostgresUser(start);
                // The shared buffers are cleared so that text from an earlier call cannot affect
                // this result.
                _error = string.Empty;
                _output = string.Empty;
                using (Process exeProcess = new Process())
                {

                    exeProcess.OutputDataReceived += proc_OutputDataReceived;
                    exeProcess.ErrorDataReceived += proc_ErrorDataReceived;
                    exeProcess.StartInfo = start;
                    exeProcess.Start();
                    // The handlers below read output asynchronously into _output and _error.
                    // WaitForExit without a timeout also waits until both redirected streams reach
                    // their end, so the buffers are complete before CheckIfServerIsRunning reads
                    // them.
                    exeProcess.BeginOutputReadLine();
                    exeProcess.BeginErrorReadLine();
                    exeProcess.WaitForExit();
                    int exitcode = exeProcess.ExitCode;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw new PostgresAccessibilityException("Unable to get status");
            }

            return CheckIfServerIsRunning();
        }

        void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                // Lines are appended with no separator. At end of stream Data is null, and
                // appending null adds nothing.
                _error += e.Data;
            }
            catch (Exception ex)
            {
            }
        }

        void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                _output += e.Data;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The result has three states. Any stderr text gives null (unknown), stdout containing
        /// the configured port gives true, and anything else gives false.
        /// </summary>
        private bool? CheckIfServerIsRunning()
        {
            if (!String.IsNullOrEmpty(_error))
            {
                return null;
            }
            else if (_output.Contains(SharedProperties.PgPortNumber))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Starts postgress
        /// </summary>
        /// <returns></returns>
        public int StartPostgresDB()
        {
            int exitCode = -1;
            try
            {
                postLoggertNotification(eLogMesssageType.eDebug, "Starting Postgres");
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                // -w makes pg_ctl wait for startup to finish, and -l sends server output to
                // logPath. -o passes "-F -p port" to the server, which turns off fsync and sets
                // the port. That port appears in the server command line printed by pg_ctl status,
                // which CheckIfServerIsRunning searches for.
                start.Arguments = @"-D " + "\"" + dataPath + @""" -l """ + logPath + @""" -w -o ""-F -p " + SharedProperties.PgPortNumber + @""" start";
                start.CreateNoWindow = true;
                start.UseShellExecute = false;

                Helper.RunAsPostgresUser(start);
                Console.WriteLine(start.FileName);
                Console.WriteLine(start.Arguments);

                Process process = new Process();
                process.StartInfo = start;
                process.Start();
                // If pg_ctl has not returned within upgradeTime it is killed, and the status check
                // below still decides the result.
                if (!process.WaitForExit(upgradeTime))
                {
                    process.Kill();
                }
                // After a two-second pause the status check decides the result. Only true gives 0;
                // false, null or any exception leave -1.
                Thread.Sleep(2000);
                bool? isRunning = GetPostgresStatus(Helper.PostgrsPath, dataPath);
                if (isRunning != null)
                {
                    if (isRunning.GetValueOrDefault() && isRunning.HasValue)
                    {
                        postLoggertNotification(eLogMesssageType.eDebug, "Postgres Started");
                        exitCode = 0;
                    }
                    else if (!isRunning.GetValueOrDefault() && isRunning.HasValue)
                    {
                        postLoggertNotification(eLogMesssageType.eError, "Postgres didnot start");
                    }
                    else
                    {
                        postLoggertNotification(eLogMesssageType.eError, "Unable to get Postgres status");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown. callPostgresExes sees -1, extracts the tools and
                // tries once more.
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }
            return exitCode;
        }

        /// <summary>
        /// starts the upgrade with timeout
        /// </summary>
        private void StartDBUpgrde()
        {
            try
            {
                postLoggertNotification(eLogMesssageType.eDebug, "Starting Upgrade");
                Process UpgradeProcess = new Process();
                // DbRestore.exe is taken from the launcher's own folder and run with a fixed
                // argument and a visible window.
                UpgradeProcess.StartInfo.FileName = Path.Combine(_currentDirectory, "DbRestore.exe");
                UpgradeProcess.StartInfo.CreateNoWindow = false;
                UpgradeProcess.StartInfo.UseShellExecute = false;
                UpgradeProcess.StartInfo.Arguments = "2013";
                UpgradeProcess.Start();
                if (!UpgradeProcess.WaitForExit(upgradeTime))
                {
                    UpgradeProcess.Kill();
                }
                postLoggertNotification(eLogMesssageType.eDebug, "Upgrade complete with code : " + UpgradeProcess.ExitCode.ToString());

                // A non-zero exit fails construction through Validate, so UPGRADE_DATABASE is only
                // cleared after success.
                if (UpgradeProcess.ExitCode != 0)
                {
                    throw new PostgresAccessibilityException("Failed to update data");
                }

                // reset the installer config
                _istallerSettings[UpgradeDatabaseParam].Value = false.ToString();
                _InstallerConfiguration.Save();
                postLoggertNotification(eLogMesssageType.eDebug, "Upgrade successfull");
            }
            catch (Exception ex)
            {
                // Logged at debug level, unlike the other handlers, then rethrown.
                postLoggertNotification(eLogMesssageType.eDebug, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Validates the postgres exes (unzipping them if missing), prepares the data folder,
        /// starts postgres and runs the restore and upgrade when required
        /// </summary>
        private void Validate()
        {
            try
            {
                // A single missing tool out of the six is enough to extract the whole archive.
                bool arePgsqlExesPresent = true;
                string postgresExeFile;
                foreach (string postgresExe in postgresExes)
                {
                    postgresExeFile = SharedProperties.GetPostgresTool(Path.GetFileNameWithoutExtension(postgresExe));
                    if (!File.Exists(postgresExeFile))
                    {
                        arePgsqlExesPresent = false;
                    }
                }

                if (!arePgsqlExesPresent)
                {
                    UnzipPostgresFolder();
                }

                // Whether the data folder exists replaces the INITIALIZE_DATABASE value read by
                // GetDetails, and the new value is saved at once. For example, a stored false with
                // no data folder becomes true, and initdb runs.
                if (Directory.Exists(dataPath))
                {
                    _isInitializationRequired = false;
                    _istallerSettings[InitializeDatabaseParam].Value = false.ToString();
                    _InstallerConfiguration.Save();

                }
                else
                {
                    _isInitializationRequired = true;
                    _istallerSettings[InitializeDatabaseParam].Value = true.ToString();
                    _InstallerConfiguration.Save();
                }
                // initdb runs through callPostgresExes, so a failed attempt extracts the tools
                // again and retries once.
                if (_isInitializationRequired && callPostgresExes(InitializeDB) != 0)
                {
                    throw new PostgresAccessibilityException("Unable to start data.");
                }
                // Any running server is stopped and leftover postgres processes are terminated
                // before a fresh start. A server that cannot be stopped throws from here.
                StopPostgresDB();
                if (callPostgresExes(StartPostgresDB) != 0)
                {
                    throw new PostgresAccessibilityException("Unable to start data.");
                }
                // The restore runs before the upgrade, so DbRestore.exe works on the restored
                // database.
                if (_isRestoreRequired)
                {
                    RestoreDataBase(SharedProperties.PGDatabaseName, SharedProperties.PGPassword);
                }
                if (_isUpgradeRequired)
                {
                    StartDBUpgrde();
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Runs a step at most twice. exeCount starts at 0 and retryCount is 1. After a failing
        /// first call the tools are extracted, the test 0 &lt; 1 passes and the step runs again.
        /// After a second failure the tools are extracted once more, 1 &lt; 1 fails, and that
        /// failing code is returned. A zero code ends the loop at once.
        /// </summary>
        private int callPostgresExes(Func<int> postgresFunc)
        {
            // postgresFunc.Method names the delegate's target method, so the log shows which step
            // ran.
            postLoggertNotification(eLogMesssageType.eDebug, "Executing postgres action" + postgresFunc.Method);
            int exeCount = 0;
            int retryCount = 1;
            
            int funcReturnCode;
            do
            {
                funcReturnCode = postgresFunc.Invoke();

                postLoggertNotification(eLogMesssageType.eDebug, string.Format("Execution Count {0} Return Code {1}", exeCount, funcReturnCode));
                if (funcReturnCode != 0)
                {
                    UnzipPostgresFolder();
                }
            } while (exeCount++ < retryCount && funcReturnCode != 0);
            return funcReturnCode;
        }

        /// <summary>
        /// Unipzing the Installation
        /// </summary>
        /// <returns></returns>
        private int UnzipPostgresFolder()
        {
            postLoggertNotification(eLogMesssageType.eDebug, "Unzipping postgres Start");
            int exitCode = -1;
            try
            {
                _zipErrorFilesCount = 0;
                // The archive is looked for two levels above Helper.PostgrsPath and extracted
                // there, overwriting existing files. The lock file is looked for in the data
                // folder under PostgrsPath's parent. For example, with PostgrsPath C:\A\pgsql\bin
                // the archive is C:\A\pgsql.zip, extraction goes into C:\A, and
                // C:\A\pgsql\data\postmaster.pid is deleted.
                DirectoryInfo dir = new DirectoryInfo(Helper.PostgrsPath);
                string dir1 = dir.Parent.Parent.FullName;
                postLoggertNotification(eLogMesssageType.eInformation, "Dispatcher path" + dir1);
                var fileToUnzip = Path.Combine(dir1,"pgsql.zip");
                postLoggertNotification(eLogMesssageType.eInformation, "Postgres path" + fileToUnzip);

                string deleteExe = Path.Combine(dir.Parent.FullName, Path.Combine("data", Postmaster));
                if (File.Exists(deleteExe))
                {
                    File.Delete(deleteExe);
                    postLoggertNotification(eLogMesssageType.eInformation, deleteExe + ": Deleted");
                }

                // A missing archive is not an error: nothing is extracted and the method still
                // returns.
                if (System.IO.File.Exists(fileToUnzip))
                {
                    using (ZipFile zip1 = ZipFile.Read(fileToUnzip))
                    {
                        zip1.ZipError += zip1_ZipError;
                        zip1.ExtractAll(dir1, ExtractExistingFileAction.OverwriteSilently);
                        Thread.Sleep(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown. exitCode stays -1 on every path, and callers do
                // not use the result.
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }
            postLoggertNotification(eLogMesssageType.eDebug, "Unzipping postgres END");
            return exitCode;
        }

        /// <summary>
        /// Each ZipError event is logged and counted in _zipErrorFilesCount.
        /// </summary>
        void zip1_ZipError(object sender, ZipErrorEventArgs e)
        {
            postLoggertNotification(eLogMesssageType.eError, e.ToString());
            ++_zipErrorFilesCount;
        }

        /// <summary>
        /// Checks if database exist
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool CheckDatabaseExist(string name)
        {
            int exitCode = -1;

            string serverPort = SharedProperties.PgPortNumber;
            // psql connects to the database being checked and runs a count query. Single quotes in
            // the name are doubled for the SQL literal, while the -d argument is passed as given.
            // Only the exit code decides the result, not the count printed.
            string strDropDBCommand = "-h localhost -p " + serverPort + " -U postgres -c \"select count(*) from pg_catalog.pg_database where datname = '" + (name ?? string.Empty).Replace("'", "''") + "'\" -d " + name;

            // ignoreExitCode is true, so a non-zero exit returns instead of throwing. Every code
            // other than 2, including 0 and 1, counts as the database existing.
            exitCode = RunCommand("psql",strDropDBCommand,true,false,5000);
            // 2 is Error_Code for database doesnot exists

            return (exitCode == 2 ? false : true);
        }

        /// <summary>
        /// rename database
        /// </summary>
        /// <param name="newName"></param>
        /// <param name="oldName"></param>
        /// <returns></returns>
        private int RenameDatabase(string newName, string oldName)
        {

            // Sessions on the old database are ended first, because PostgreSQL refuses to rename a
            // database that other sessions are connected to.
            DropExistingConnections(oldName);
            int exitCode = -1;
            // The backslash-escaped quotes reach psql as double quotes around both names, making
            // them quoted identifiers. The GUID temp name needs this, since its hyphens are not
            // allowed in an unquoted identifier.
            string strDropDBCommand = @"-e -h localhost -U postgres -p " + SharedProperties.PgPortNumber + " -c \"ALTER DATABASE \\\"" + oldName + "\\\" RENAME TO \\\"" + newName + "\\\"\"";
            // ignoreExitCode is left false, so a non-zero psql exit makes RunCommand throw
            // InvalidOperationException, which propagates to the caller.
            exitCode = RunCommand("psql", strDropDBCommand);
            exitCode = (exitCode == 0 ? exitCode : 103);
            return exitCode;
        }

        /// <summary>
        /// DRops the specified DB.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int DeleteDataBase(string name)
        {
            DropExistingConnections(name);
            int exitCode = -1;
            // dropdb runs with ignoreExitCode true, so a failure returns 102 instead of throwing.
            // The name is passed unquoted on the command line.
            string strDropDBCommand = "-e -h localhost -U postgres -p " + SharedProperties.PgPortNumber + " " + name;
            exitCode = RunCommand("dropdb",strDropDBCommand,true);
            exitCode = (exitCode == 0 ? exitCode : 102);
            return exitCode;
        }

        private void DropExistingConnections(string name)
        {
            try
            {
                // Ends every session on the named database with pg_terminate_backend, with the
                // name escaped for the SQL literal. Any error, including a non-zero psql exit, is
                // swallowed, so a problem only shows up in the following drop or rename.
                string strConnQuery = "-h localhost -p " + SharedProperties.PgPortNumber + " -U postgres -c \"SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname='" + (name ?? string.Empty).Replace("'", "''") + "';\";";

                RunCommand("psql",strConnQuery);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Creates the database.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int CreateDatabase(string name)
        {
            int exitCode = -1;
            string serverPort = SharedProperties.PgPortNumber;
            // Creates the database with UTF8 encoding and postgres as owner. Each helper here maps
            // failure to its own code: 100 create, 101 restore, 102 drop, 103 rename.
            string strDropDBCommand = "-e -h localhost -p " + serverPort + " -U postgres -E \"UTF8\" -O postgres " + name;
            exitCode = RunCommand("createdb",strDropDBCommand,true);
            exitCode = (exitCode == 0 ? exitCode : 100);
            return exitCode;
        }

        /// <summary>
        /// Restores the database.
        /// </summary>
        /// <param name="strDataBaseName"></param>
        /// <param name="strBackupPath"></param>
        /// <returns></returns>
        private int RestoreDB(string strDataBaseName, string strBackupPath)
        {
            int exitCode = -1;
            string serverPort = SharedProperties.PgPortNumber;
            // The backup path is quoted so it may contain spaces. Any non-zero pg_restore exit
            // maps to 101.
            string strRestoreDBCommand = "-h localhost -p " + serverPort + " -U postgres -d " + strDataBaseName + " \"" + strBackupPath + "\"";
            exitCode = RunCommand("pg_restore",strRestoreDBCommand,true);
            exitCode = (exitCode == 0 ? exitCode : 101);
            return exitCode;
        }

        /// <summary>
        /// Restores the backup file into a new database. When the database already exists the backup is
        /// restored into a temporary database, the existing one is dropped and the temporary one renamed.
        /// </summary>
        public void RestoreDataBase(string strDataBaseName, string strPassword)
        {
            int exitCode = -1;
            // A fresh GUID cannot clash with the target name. The GUID name is only used when the
            // target already exists.
            string tempDBName = Guid.NewGuid().ToString();

            #region DataBase Operations

            postLoggertNotification(eLogMesssageType.eDebug, "Checking if database exists");
            bool doesDBExit = CheckDatabaseExist(strDataBaseName);
            postLoggertNotification(eLogMesssageType.eDebug, "Checking if database exists completed");

            // When the target does not exist, the backup goes straight into a database of that
            // name, and the drop and rename below are skipped.
            if (!doesDBExit)
            {
                tempDBName = strDataBaseName;
            }

            postLoggertNotification(eLogMesssageType.eInformation, "Creating datbase " + tempDBName);

            // Create and restore failures throw PostgresAccessibilityException at once, before any
            // existing database is touched.
            exitCode = CreateDatabase(tempDBName);
            if (exitCode != 0)
            {
                throw new PostgresAccessibilityException("Failed to Create DB:: " + tempDBName);
            }
            else
            {
                postLoggertNotification(eLogMesssageType.eInformation, "Succesfully created DB:" + tempDBName);
            }

            // Restoring Database

            postLoggertNotification(eLogMesssageType.eDebug, "Restoring database");

            exitCode = RestoreDB(tempDBName, _backupFilePath);
            if (exitCode != 0)
            {
                throw new PostgresAccessibilityException("Failed to Add Data to newly created Temp DB:: " + tempDBName);
            }

            postLoggertNotification(eLogMesssageType.eDebug, "Restoring database. Completed successfully. Error Code::" + exitCode);

            // Example: with target X already present, the backup is restored into a GUID-named
            // database, X is dropped, and the GUID database is renamed to X. If dropping X fails,
            // the GUID database is dropped instead and X stays as it was.
            if (doesDBExit)
            {
                // Delete existing database
                postLoggertNotification(eLogMesssageType.eDebug, "Deleting Dispatch Console UTF");
                exitCode = DeleteDataBase(strDataBaseName);
                postLoggertNotification(eLogMesssageType.eDebug, "Deleting Dispatch Console UTF. Completed Error Code::" + exitCode);

                if (exitCode != 0)
                {
                    postLoggertNotification(eLogMesssageType.eDebug, "Deleting temp database.");
                    DeleteDataBase(tempDBName);
                    postLoggertNotification(eLogMesssageType.eDebug, "Deleting temp database. Completed Error Code::" + exitCode);
                    throw new PostgresAccessibilityException("Failed to delete data" + tempDBName);
                }

                // Rename Temp DB to Actual DB
                postLoggertNotification(eLogMesssageType.eDebug, "Renaming temp database to Dispatch Console UTF.");
                exitCode = RenameDatabase(strDataBaseName, tempDBName);
                postLoggertNotification(eLogMesssageType.eDebug, "Renaming temp database to Dispatch Console UTF. Completed:: Error Code::" + exitCode);
                if (exitCode != 0)
                {
                    postLoggertNotification(eLogMesssageType.eDebug, "Deleting Dispatch Console UTF. Completed");
                    DeleteDataBase(tempDBName);
                    postLoggertNotification(eLogMesssageType.eDebug, "Deleting Dispatch Console UTF. Completed");
                    throw new PostgresAccessibilityException("Failed to rename data" + tempDBName);
                }
            }
            #endregion


            // reset the installer config
            _istallerSettings[RestoreDatabaseParam].Value = false.ToString();
            _InstallerConfiguration.Save();
        }

        /// <summary>
        /// Counts pg_class rows whose relname equals the name. This covers every schema and every
        /// relation kind, including indexes, sequences and views, so the result can exceed 1. The
        /// name is passed as a query parameter.
        /// </summary>
        public int CheckIfTableExist(string tableName)
        {
            int tableCount = 0;
            NpgsqlConnection pgConnection = new NpgsqlConnection();
            try
            {
            NpgsqlCommand pgCommand = new NpgsqlCommand();
            pgConnection.ConnectionString = SharedProperties.PGConnectionString;
            pgCommand.Connection = pgConnection;
            pgCommand.CommandText = "SELECT COUNT (relname) FROM pg_class WHERE relname = @tableName;";
            pgCommand.Parameters.AddWithValue("@tableName", (object)tableName ?? string.Empty);
                if (pgConnection.State == System.Data.ConnectionState.Closed)
                {
                    pgConnection.Open();    
                }
            tableCount = int.Parse(pgCommand.ExecuteScalar().ToString());
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // The connection is closed in finally, whether the query succeeded or threw.
                if (pgConnection.State == System.Data.ConnectionState.Open)
                {
                    pgConnection.Close();
                }
            }
            return tableCount;
        }

        /// <summary>
        /// Starts a tool from Helper.PostgrsPath by name and waits up to upgradeTime, killing it
        /// after that. Unlike the pg_ctl and initdb launches, it does not go through
        /// Helper.RunAsPostgresUser.
        /// </summary>
        public int RunCommand(string _utilityName, string _command, bool ignoreExitCode = false, bool isHidden = false, int exitTime = 5000)
        {
            int exitCode = -1;

            try
            {
                // PGPASSWORD is set on the launcher's own environment and inherited by the child,
                // so psql, createdb, dropdb and pg_restore authenticate without a prompt.
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = Path.Combine(Helper.PostgrsPath, _utilityName);
                start.Arguments = _command;
                // isHidden maps to CreateNoWindow, so the default false shows a console window.
                start.CreateNoWindow = isHidden;
                start.UseShellExecute = false;

                Process process = new Process();
                process.StartInfo = start;
                process.Start();
                if (!process.WaitForExit(upgradeTime))
                {
                    process.Kill();
                }
                exitCode = process.ExitCode;
                postLoggertNotification(eLogMesssageType.eDebug, "Exit Code: " + process.ExitCode);

                // With ignoreExitCode false, a non-zero exit throws. Either way the failure is
                // logged and rethrown by the catch below.
                if (!ignoreExitCode && exitCode != 0)
                {
                    throw new InvalidOperationException(exitCode + " : Invalid Exit code for Utility: " + start.FileName);
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, "DB Operatin Failed. " + ex.ToString());
                throw;
            }
            return exitCode;
        }

        /// <summary>
        /// It is the actual run command that initializes the postgress folder
        /// </summary>
        /// <returns></returns>
        private int InitializeDB()
        {
            int exitCode = -1;
            try
            {
                postLoggertNotification(eLogMesssageType.eDebug, "Initializing data");
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = SharedProperties.GetPostgresTool("initdb");
                // initdb creates the postgres superuser and the UTF8 encoding. -A password makes
                // every connection authenticate by password, which is why each tool run here gets
                // PGPASSWORD. initdb only succeeds on a data folder that is missing or empty.
                start.Arguments = @"-U postgres -A password -E utf8 --pwfile """ + passPath + @""" -D """ + dataPath + @"""";
                start.CreateNoWindow = false;
                start.UseShellExecute = false;

                Helper.RunAsPostgresUser(start);
                Console.WriteLine(start.FileName);
                Console.WriteLine(start.Arguments);

                Process InitdbProcess = new Process();
                InitdbProcess.StartInfo = start;
                InitdbProcess.Start();
                // Uses the same upgradeTime limit and kill as the other tools; a killed run is
                // then judged by its exit code below.
                if (!InitdbProcess.WaitForExit(upgradeTime))
                {
                    postLoggertNotification(eLogMesssageType.eDebug, "Trying to kill INITDB");
                    InitdbProcess.Kill();
                }
                postLoggertNotification(eLogMesssageType.eDebug, "Data initialization completed with exit code :" + InitdbProcess.ExitCode.ToString());
                // initdb gives exit code 1 for every failure, also when the folder already holds a
                // database. Only that case, seen by its PG_VERSION file, is treated as success. Any
                // other non-zero code sets the flag back to true so initialization is tried again.
                if (InitdbProcess.ExitCode == 0)
                {
                    _istallerSettings[InitializeDatabaseParam].Value = false.ToString();
                    _InstallerConfiguration.Save();
                    exitCode = 0;
                }
                else if (InitdbProcess.ExitCode == 1 && File.Exists(Path.Combine(dataPath, "PG_VERSION")))
                {
                    postLoggertNotification(eLogMesssageType.eDebug, "Data directory has already been created.");
                    _istallerSettings[InitializeDatabaseParam].Value = false.ToString();
                    _InstallerConfiguration.Save();
                    exitCode = 0;
                }
                else
                {
                    _istallerSettings[InitializeDatabaseParam].Value = true.ToString();
                    _InstallerConfiguration.Save();
                    exitCode = -1;
                }

                postLoggertNotification(eLogMesssageType.eDebug, "Data initialized successfully");
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                throw;
            }
            return exitCode;
        }
    }
}
