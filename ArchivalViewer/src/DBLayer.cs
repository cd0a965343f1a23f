/*
 * Runs a local PostgreSQL server through pg_ctl and its command-line tools, and reads archived
 * alert, call, audit and dispatcher rows into reusable DataTables for display. One lazily created
 * instance owns a single Npgsql connection, which each query opens through OpenConnection and
 * closes again in a finally block. It also owns DataTables built in the constructor, which every
 * fetch clears and refills. GetTableValues adds paging and dispatches on the filter's type: a
 * Construct*Filter helper builds the date, type and direction clauses, and the matching
 * Get*TableValue fills rows, then copies in the images that SetResources loaded earlier.
 * StartDBServer and StopDB drive pg_ctl, and the server status comes from pg_ctl output captured
 * into the shared _output and _error fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using DispatcherShared;
using Npgsql;
namespace ArchivalViewer
{
    public class DbLayer
    {
        private Logger _logger;
        /// <summary>
        /// Postgres binary and data directories.
        /// </summary>      

        private string _postgresBinDir = string.Empty;
        /// <summary>
        /// The constructor sets both from the parent of SharedProperties.PostgresBinPath. Every
        /// pg_ctl call passes the data directory with -D.
        /// </summary>
        private string _postgresDataDir = string.Empty;
        /// <summary>
        /// This variable is used to wait till the postgres database process
        /// is started or stopped
        /// </summary>      
        private int waitTime = 60 * 1000; // One minute

        /// <summary>
        /// Standard error and output collected from the postgres status command.
        /// </summary>      
        private string _error = string.Empty;
        /// <summary>
        /// GetPostgresStatus resets both at the start of each check. They are then appended line by
        /// line from the process's asynchronous read events, with no separator between lines.
        /// CheckIfServerIsRunning reads them only after the process has exited.
        /// </summary>
        private string _output = string.Empty;

        /// <summary>    
        /// Database singaltone object
        /// </summary>
        private static DbLayer _dbInstance;

        /// <summary>
        /// Within this class only OpenConnection writes this field, and only to set it false when
        /// opening the connection fails.
        /// </summary>
        public bool isDbStarted = false;
        /// <summary>
        /// Set true only when StartDBServer launched pg_ctl itself and the status check then
        /// reported the server running. It stays false when a postgres process already existed,
        /// because that path returns before launching anything.
        /// </summary>
        public bool isServerStartedHere = false;
        #region DataTables
        /// <summary>
        /// Each table is created once in the constructor and then reused. Every fetch clears its
        /// rows and refills the same instance, which is also the object the public methods return,
        /// so a DataTable a caller received earlier changes on the next fetch of that kind.
        /// </summary>
        private DataTable m_tAlertsDataTable = null;
        private DataTable m_tCallDataTable = null;
        private DataTable m_tAuditDataTable = null;
        private DataTable m_tDispInfoDataTable = null;
        #endregion DataTables
        #region Images
        /// <summary>
        /// These stay null until SetResources loads them. Rows filled before that get no image in
        /// their image cells, because the fetch methods copy these fields as they are.
        /// </summary>
        private Image m_imgDirectionIncoming = null;
        private Image m_imgDirectionOutgoing = null;

        private Image m_imgAlertTypeIPA = null;
        private Image m_ImgOneToOneMissCall = null;
        private Image m_ImgAdhocMissCall = null;
        private Image m_ImgGroupMisscall = null;
        private Image m_ImgBCGMisscall = null;

        private Image m_imgAlertStatusParkedImage = null;
        private Image m_imgAlertStatusattendedImage = null;
        private Image m_imgAlertStatusUnattendedImage = null;
        private Image m_imgAlertStatusCompletedImage = null;

        private Image m_imgOneToOneCall = null;
        private Image m_imgAdhocCall = null;
        private Image m_imgGroupCall = null;
        private Image _imgBroadcastCall = null;

        private Image m_imgAuditTypeLocalEvent = null;
        private Image m_imgAuditTypeServerEvent = null;
        private Image m_imgAuditTypeNetworkEvent = null;
        #endregion Images
        #region Database connection
        /// <summary>
        /// One connection serves every query in the class. Queries normally call OpenConnection
        /// first and close the connection in a finally block, so between calls it is closed.
        /// GetRecordingFile instead relies on the adapter's Fill, which opens a closed connection
        /// and closes it again itself.
        /// </summary>
        private NpgsqlConnection npgTempDBSqlCon = null;
        /// <summary>
        /// The four adapters are reused across calls, and each fetch replaces SelectCommand before
        /// filling. GetcallLogsSchema also swaps daCalls' command, so after a call-log fetch
        /// daCalls holds the schema query.
        /// </summary>
        private NpgsqlDataAdapter daAlerts;
        private NpgsqlDataAdapter daCalls;
        private NpgsqlDataAdapter daAudits;
        private NpgsqlDataAdapter daDispInfo;

        #endregion Database connection

        /// <summary>
        /// Private constructor.
        /// Creates SQL Connection object without opening it.
        /// </summary>
        string appRunningPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// dispBaseDirectory is the parent of the folder holding the running assembly, and
        /// dispInstalledDirectory is a "Dispatch Console UI" folder beside that folder.
        /// </summary>
        string dispBaseDirectory = string.Empty;
        string dispInstalledDirectory = string.Empty;
        string strPostgresPath = string.Empty;
        /// <summary>
        /// Runs once, from DbInstance. PrepapreRecordingDetailsReader must come after
        /// npgTempDBSqlCon is assigned, because it binds its command to that connection. The empty
        /// tables get their display-only columns here, so the first Fill adds the database columns
        /// next to them.
        /// </summary>
        private DbLayer()
        {
            _logger = Logger.Instance;

            dispBaseDirectory = Directory.GetParent(appRunningPath).FullName;
            dispInstalledDirectory = Path.Combine(dispBaseDirectory, "Dispatch Console UI");
            // With PostgresBinPath "<root>\bin", strPostgresPath is "<root>", which gives
            // "<root>\bin" and "<root>\data". A trailing separator on the setting makes GetParent
            // return the bin folder itself, which shifts both results one level down.
            strPostgresPath = Directory.GetParent(SharedProperties.PostgresBinPath).FullName;

            _postgresBinDir = Path.Combine(strPostgresPath, "bin");
            _postgresDataDir = Path.Combine(strPostgresPath, "data");
            npgTempDBSqlCon = new NpgsqlConnection(Utility.strConnTempDbPGSql);
            PrepareAlertLogsDt();
            PrepareCallLogsDt();
            PrepareActivityLogsDt();
            PrepareDispInfoDt();
            PrepapreRecordingDetailsReader();

            daAlerts = new NpgsqlDataAdapter();
            daCalls = new NpgsqlDataAdapter();
            daAudits = new NpgsqlDataAdapter();
            daDispInfo = new NpgsqlDataAdapter();
            _logger.WriteLog(eLogMesssageType.INFO, "Database Initialization completed.");
        }



        /// <summary>
        /// This method returns the singleton instance of the <c>Database</c> class.
        /// </summary>
        /// <param></param>
        /// <returns>Instance of Database class.</returns>
        public static DbLayer DbInstance
        {
            // Creation happens inside the lock, so concurrent first callers share one instance. If
            // the constructor throws, _dbInstance stays null and the next access tries again.
            get
            {
                lock (syncRoot)
                {
                    if (_dbInstance == null)
                    {
                        _dbInstance = new DbLayer();
                    }
                }
                return _dbInstance;
            }
        }
        /// <summary>
        /// Static initializers run before any static member is first used, so this exists before
        /// DbInstance locks on it, even though it is declared after the property.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// This method open SQL connection if it not already open.
        /// </summary>
        /// <param></param>
        /// <returns>0 on success, -1 on failure.</returns>
        private int OpenConnection()
        {
            try
            {
                // Broken is included so that a connection left unusable by an earlier failure gets
                // another Open call. A connection that is Open, Connecting or busy is left as it
                // is.
                if ((npgTempDBSqlCon.State == System.Data.ConnectionState.Closed) || (npgTempDBSqlCon.State == System.Data.ConnectionState.Broken))
                {
                    npgTempDBSqlCon.Open();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported only through the return value. Every caller in
                // this class ignores that value, so a failed open shows up as the exception thrown
                // by the command that follows.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                isDbStarted = false;
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Returns the earliest local timestamp across alerts, call logs and audit events 41 to 43.
        /// The emptiness test reads the in-memory tables from the last fetches, not the database:
        /// if all three are empty, it returns DateTime.MaxValue without querying.
        /// </summary>
        public DateTime GetStartDate()
        {
            if ((m_tAlertsDataTable.Rows.Count == 0) && (m_tCallDataTable.Rows.Count == 0) && (m_tAuditDataTable.Rows.Count == 0))
            {
                return DateTime.MaxValue; // no selection is true
            }
            else
            {
                // Each source starts at DateTime.MaxValue. A table with no rows, or a failed query
                // (ExecuteQuery then gives null), therefore sorts last and cannot win.
                DateTime selStartDate = DateTime.MaxValue;
                object objalertstarttime = ExecuteQuery(@"SELECT ""AlertTimeStamp"" FROM ""Alerts"" order by ""AlertTimeStamp"" asc limit 1");
                if (objalertstarttime != null)
                {
                    // ToLocalTime treats a value whose Kind is Unspecified as UTC, so stored times
                    // are shifted into local time.
                    DateTime utcDateTime = Convert.ToDateTime(objalertstarttime);
                    selStartDate = utcDateTime.ToLocalTime();
                }

                DateTime callstarttime = DateTime.MaxValue;

                object objcallstarttime = ExecuteQuery(@"SELECT ""CallTimeStamp"" FROM ""CallLogs"" order by ""CallTimeStamp"" asc limit 1");
                if (objcallstarttime != null)
                {
                    DateTime utcDateTime = Convert.ToDateTime(objcallstarttime);
                    callstarttime = utcDateTime.ToLocalTime();
                }

                DateTime auditstarttime = DateTime.MaxValue;
                object objauditstarttime = ExecuteQuery(@"SELECT ""Timestamp"" FROM ""AUDIT"" where ""EventID"" in (41,42,43) order by ""Timestamp"" asc limit 1");
                if (objauditstarttime != null)
                {
                    auditstarttime = Convert.ToDateTime(objauditstarttime).ToLocalTime();
                }

                // Example: alerts earliest at 09:00, calls at 08:30 and no audit row (MaxValue)
                // sort to 08:30, which is returned. If all three stayed MaxValue, MaxValue comes
                // back.
                DateTime pickstartdate = DateTime.MaxValue;
                List<DateTime> dTimeList = new List<DateTime>() { selStartDate, callstarttime, auditstarttime };
                pickstartdate = (from x in dTimeList
                                 orderby x
                                 select x).FirstOrDefault();

                return pickstartdate;


            }

        }
        /// <summary>
        /// Mirrors GetStartDate for the latest timestamp. It orders each source descending and uses
        /// DateTime.MinValue both for empty sources and when all three in-memory tables are empty.
        /// </summary>
        public DateTime GetEndDate()
        {
            if ((m_tAlertsDataTable.Rows.Count == 0) && (m_tCallDataTable.Rows.Count == 0) && (m_tAuditDataTable.Rows.Count == 0))
            {
                return DateTime.MinValue; // no selection is true
            }
            else
            {
                DateTime selEndDate = DateTime.MinValue;
                object objEndtime = ExecuteQuery(@"SELECT ""AlertTimeStamp"" FROM ""Alerts"" order by ""AlertTimeStamp"" desc limit 1");
                if (objEndtime != null)
                {
                    DateTime utcDateTime = Convert.ToDateTime(objEndtime);
                    selEndDate = utcDateTime.ToLocalTime();
                }

                DateTime callEndtime = DateTime.MinValue;
                object objCalltime = ExecuteQuery(@"SELECT ""CallTimeStamp"" FROM ""CallLogs"" order by ""CallTimeStamp"" desc limit 1");
                if (objCalltime != null)
                {
                    DateTime utcDateTime = Convert.ToDateTime(objCalltime);
                    callEndtime = utcDateTime.ToLocalTime();
                }

                DateTime auditEndtime = DateTime.MinValue;
                object objAudittime = ExecuteQuery(@"SELECT ""Timestamp"" FROM ""AUDIT"" where ""EventID"" in (41,42,43) order by ""Timestamp"" desc limit 1");
                if (objAudittime != null)
                {
                    auditEndtime = Convert.ToDateTime(objAudittime).ToLocalTime();
                }

                // Example: alerts latest at 17:00, calls at 18:15 and no audit row (MinValue) give
                // 18:15 from the descending order.
                DateTime pickEndDate = DateTime.MinValue;
                List<DateTime> dTimeList = new List<DateTime>() { selEndDate, callEndtime, auditEndtime };
                pickEndDate = (from x in dTimeList
                               orderby x descending
                               select x).FirstOrDefault();

                return pickEndDate;


            }

        }

        /// <summary>
        /// Runs a scalar query on the shared connection and returns the first column of the first
        /// row, or null when there are no rows. Any exception is swallowed and also gives null, and
        /// the finally block closes the connection either way. A failed query and an empty result
        /// therefore look the same to the date methods.
        /// </summary>
        private object ExecuteQuery(string query)
        {
            object objAudittime = null;
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(query, npgTempDBSqlCon);
                OpenConnection();
                objAudittime = cmd.ExecuteScalar();
            }
            catch (Exception)
            {
                return objAudittime;
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }

            return objAudittime;
        }
        /// <summary>
        /// This Method sets all Images.
        /// </summary>
        /// <param name="_resourceManager">resource manager holding the images</param>
        /// <returns>void</returns>
        public void SetResources(ResourceManager _resourceManager)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                m_imgAlertTypeIPA = ((Image)(_resourceManager.GetObject("IPA")));
                m_ImgOneToOneMissCall = ((Image)(_resourceManager.GetObject("CallAlert")));
                m_ImgAdhocMissCall = ((Image)(_resourceManager.GetObject("AdhocGroupMissedCallIcon")));
                m_ImgGroupMisscall = ((Image)(_resourceManager.GetObject("GroupMissedCallIcon")));
                m_ImgBCGMisscall = ((Image)(_resourceManager.GetObject("imgBroadcastGroupMissedCallIcon")));

                m_imgDirectionIncoming = ((Image)(_resourceManager.GetObject("Incoming")));
                m_imgDirectionOutgoing = ((Image)(_resourceManager.GetObject("Outgoing")));
                m_imgAlertStatusUnattendedImage = ((Image)(_resourceManager.GetObject("Unattended")));
                m_imgAlertStatusCompletedImage = ((Image)(_resourceManager.GetObject("Completed")));
                m_imgAlertStatusParkedImage = ((Image)(_resourceManager.GetObject("parked")));
                m_imgAlertStatusattendedImage = ((Image)(_resourceManager.GetObject("attended")));
                m_imgOneToOneCall = ((Image)(_resourceManager.GetObject("onetoonecall")));
                m_imgAdhocCall = ((Image)(_resourceManager.GetObject("AdhocCall")));
                m_imgGroupCall = ((Image)(_resourceManager.GetObject("GroupCall")));
                _imgBroadcastCall = ((Image)(_resourceManager.GetObject("imgBroadcastCall")));

                m_imgAuditTypeLocalEvent = ((Image)(_resourceManager.GetObject("imgAuditFilterLocalEvents")));
                m_imgAuditTypeServerEvent = ((Image)(_resourceManager.GetObject("imgAuditFilterServerEvents")));
                m_imgAuditTypeNetworkEvent = ((Image)(_resourceManager.GetObject("imgAuditFilterNetworkEvents")));
                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.INFO, ex.ToString());
            }

        }

        /// <summary>
        /// Starts the server with pg_ctl unless a process named "postgres" is already running, in
        /// which case it returns 0 at once. Otherwise it returns 0 only when the later status check
        /// reports the server running. A not-running report, an unreadable status or any exception
        /// gives -1.
        /// </summary>
        public int StartDBServer()
        {
            int retResult = -1;
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Create instance of the system/shell to run commands
                _logger.WriteLog(eLogMesssageType.INFO, "Starting Postgres database server....");

                if (IsProcessOpen("postgres"))
                {
                    _logger.WriteLog(eLogMesssageType.INFO, "Postgres database server already running...");
                    return 0;
                }

                // Set on this process's environment so that the pg_ctl child inherits it. The
                // variable stays set after the call.
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);


                // Now create a new process instance and 
                System.Diagnostics.ProcessStartInfo oProcessInfo = new System.Diagnostics.ProcessStartInfo();
                oProcessInfo.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                // -w makes pg_ctl wait until startup completes. -o passes "-F -p <port>" to the
                // server, which turns off fsync and binds Utility.Port. With Utility.Port 5433 the
                // arguments read: -D "<data dir>" -w -o "-F -p 5433" start.
                oProcessInfo.Arguments = "-D \"" + _postgresDataDir + "\" -w -o \"-F -p " + Utility.Port + "\" start";

                oProcessInfo.CreateNoWindow = true;
                oProcessInfo.UseShellExecute = false;

                System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
                oProcess.StartInfo = oProcessInfo;
                oProcess.Start();// and start it

                //Waiting till the start process is done
                if (!oProcess.WaitForExit(waitTime))
                {
                    // If pg_ctl has not exited after waitTime (60 seconds), it is killed. The
                    // status check below still decides the result.
                    oProcess.Kill();
                }
                //Check if server started..
                System.Threading.Thread.Sleep(1000);

                // The one-second sleep above gives the server time to come up. A null result
                // (stderr had text) leaves HasValue false, so retResult stays -1 and nothing is
                // logged.
                bool? isServerRunning = GetPostgresStatus(_postgresBinDir, _postgresDataDir);

                if (isServerRunning.HasValue)
                {
                    if (isServerRunning == true && isServerRunning != null)
                    {
                        _logger.WriteLog(eLogMesssageType.INFO, "Postgres Database Started Successfully.");
                        retResult = 0;
                        isServerStartedHere = true;
                    }
                    else if (isServerRunning == false && isServerRunning != null)
                    {
                        _logger.WriteLog(eLogMesssageType.WARN, "POSTGRES DID NOT START...");
                    }
                    else
                    {
                        _logger.WriteLog(eLogMesssageType.ERROR, "UNABLE TO GET POSTGRES STATUS...");
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return retResult;

        }

        /// <summary>
        /// Returns -1 without stopping anything while a process named "AppLauncher" is running.
        /// Otherwise it asks pg_ctl for a fast shutdown, waits, and then force-terminates any
        /// postgres.exe still alive through TerminateProcess. A non-zero pg_ctl exit code is only
        /// logged. The -1 result comes from exceptions, including TerminateProcess finding
        /// processes that survived.
        /// </summary>
        public int StopDB()
        {
            int retResult = 0;
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Create instance of the system/shell to run commands
                _logger.WriteLog(eLogMesssageType.INFO, "Stopping postgres database server......");

                if (IsProcessOpen("AppLauncher"))
                {
                    _logger.WriteLog(eLogMesssageType.INFO, "Don't stop the postgres database server due to Applauncher is running.");
                    return -1;// No Kill running.
                }

                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                try
                {

                    // Now create a new process instance and 
                    System.Diagnostics.ProcessStartInfo oProcessInfo = new System.Diagnostics.ProcessStartInfo();
                    oProcessInfo.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                    // Fast mode disconnects clients and rolls back their open transactions instead
                    // of waiting for sessions to end.
                    oProcessInfo.Arguments = "-D \"" + _postgresDataDir + "\" stop -m fast";

                    oProcessInfo.CreateNoWindow = true;
                    oProcessInfo.UseShellExecute = false;

                    Console.WriteLine(oProcessInfo.FileName);
                    Console.WriteLine(oProcessInfo.Arguments);
                    System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
                    oProcess.StartInfo = oProcessInfo;
                    oProcess.Start();// and start it

                    //Waiting till the stop complete process is done
                    if (!oProcess.WaitForExit(waitTime))
                    {
                        oProcess.Kill();
                    }

                    _logger.WriteLog(eLogMesssageType.INFO, "Postgres Stop command executed : " + oProcess.ExitCode.ToString());

                }
                catch (Exception ex)
                {
                    _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                    retResult = -1;
                }

                //Force killing the postgres database service regardless of the user name.
                System.Threading.Thread.Sleep(2000);
                // The pause before gives pg_ctl's shutdown time to finish before the forced
                // termination. The pause after gives terminated processes time to go before StopDB
                // returns.
                TerminateProcess();
                System.Threading.Thread.Sleep(2000);

            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                retResult = -1;
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return retResult;

        }

        /// <summary>
        /// Queries WMI for every process named postgres.exe, calls Terminate on each one, then runs
        /// the same query again. If any process is still listed, it throws. The outer catch logs
        /// and rethrows, so StopDB sees the failure and returns -1. A Terminate failure on one
        /// process is logged and the loop moves on to the next.
        /// </summary>
        private void TerminateProcess()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int runningPostgrappcount = 0;
            try
            {
                string strWMIQuery = "SELECT * FROM Win32_Process WHERE Name = 'postgres.exe'";

                ManagementObjectSearcher objMOS =
                        new ManagementObjectSearcher(@"root\CIMV2", strWMIQuery);


                ManagementObjectCollection objs;
                objs = objMOS.Get();

                runningPostgrappcount = objs.Count;

                _logger.WriteLog(eLogMesssageType.INFO, "Total Postgres process available: " + runningPostgrappcount);

                if (runningPostgrappcount > 0)
                {
                    try
                    {
                        foreach (ManagementObject mo in objs)
                        {
                            try
                            {
                                mo.InvokeMethod("Terminate", null);
                            }
                            catch (Exception ex)
                            {
                                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    // Get() runs the WMI query again, so this count reflects processes alive after
                    // the Terminate calls, not the earlier collection.
                    objs = objMOS.Get();
                    runningPostgrappcount = objs.Count;
                    _logger.WriteLog(eLogMesssageType.INFO, "Total Postgres process available after force termination: " + runningPostgrappcount);
                    if (runningPostgrappcount > 0)
                    {
                        throw new Exception("Unable to access data. Please restart the PC or log off other active user accounts.");
                    }

                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                throw;
            }
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);


        }

        /// <summary>
        /// Runs "pg_ctl status -D &lt;data&gt;" with both streams redirected and read
        /// asynchronously into _output and _error, then takes its answer from
        /// CheckIfServerIsRunning. Any failure while launching or waiting is logged and replaced by
        /// a plain "Unable to get status" exception, which StartDBServer catches.
        /// </summary>
        private bool? GetPostgresStatus(string binPath, string dataPath)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {

                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                System.Diagnostics.ProcessStartInfo oProcessInfo = new System.Diagnostics.ProcessStartInfo();
                oProcessInfo.FileName = SharedProperties.GetPostgresTool("pg_ctl");
                oProcessInfo.Arguments = "status -D \"" + dataPath + "\"";
                oProcessInfo.CreateNoWindow = false;
                oProcessInfo.UseShellExecute = false;
                oProcessInfo.CreateNoWindow = true;
                oProcessInfo.RedirectStandardOutput = true;
                oProcessInfo.RedirectStandardError = true;
                oProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // Cleared before the run because the handlers append to these shared fields. Text
                // left over from an earlier check would change the result.
                _error = string.Empty;
                _output = string.Empty;
                using (Process process = new Process())
                {
                    process.OutputDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);
                    process.ErrorDataReceived += new DataReceivedEventHandler(proc_ErrorDataReceived);
                    process.StartInfo = oProcessInfo;
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // The parameterless WaitForExit also waits for the asynchronous output and
                    // error readers to finish, so both fields are complete when
                    // CheckIfServerIsRunning reads them.
                    process.WaitForExit();
                    int exitCode = process.ExitCode;

                }

            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
                throw new Exception("Unable to get status");
            }


            bool? _isServerRunning = CheckIfServerIsRunning();
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return _isServerRunning;


        }

        /// <summary>
        /// Appends each stdout line without a separator. The final event carries null Data, and
        /// concatenating null adds nothing. Exceptions are logged inside the handler so they do not
        /// escape the event.
        /// </summary>
        private void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                _output += e.Data;
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }
        /// <summary>
        /// Same pattern for stderr, logged at INFO. Any non-empty text collected here makes
        /// CheckIfServerIsRunning return null.
        /// </summary>
        private void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                _error += e.Data;
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.INFO, ex.ToString());
            }
        }

        /// <summary>
        /// Gives a three-way result: null when anything arrived on stderr, otherwise true if stdout
        /// contains Utility.Port and false if not. The test is a plain text search: with
        /// Utility.Port "5433", any stdout containing "5433" anywhere counts as running.
        /// </summary>
        private bool? CheckIfServerIsRunning()
        {
            if (string.IsNullOrEmpty(_error))
            {
                if (_output.Contains(Utility.Port))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches processes by name without the .exe extension. The early true return skips the
        /// EXIT log line.
        /// </summary>
        private bool IsProcessOpen(string processName)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (Process.GetProcessesByName(processName).Length > 0)
                return true;
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return false;
        }

        /// <summary>
        /// Does a service exist?
        /// </summary>
        /// <param name="serviceName">Name of the service to check</param>
        /// <returns>True if the service is found, otherwise false.</returns>
        private bool DoesServiceExist(string serviceName)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            bool found = false;
            try
            {

                ServiceController[] services = ServiceController.GetServices(".");
                var service = services.FirstOrDefault(s => s.ServiceName == serviceName);

                if (service != null)
                {
                    found = true;
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }

            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return found;

        }


        /// <summary>
        /// This method restores the DB from a given datbase file.
        /// </summary>
        /// <param name="strDataBaseName">database name.</param>
        /// <param name="strBackupPath">Actual database backup file path.</param>
        /// <returns>Exit code of the restore utility.</returns>
        public int RestoreDatabase(string strDataBaseName, string strBackupPath)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int nErrorCode = -1;
            try
            {
                string strArguments = "-h localhost -p " + Utility.Port + " -U postgres -d " + strDataBaseName + " \"" + strBackupPath + "\"";
                nErrorCode = RunPostgreUtility("pg_restore", strArguments);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Error. Restore Db. DataBaseName {0}, BackupPath : {1}, errorCode : {2}, Error Msg : {3}", strDataBaseName, strBackupPath, nErrorCode, ex.Message));
                throw;
            }

            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nErrorCode;
        }

        /// <summary>
        /// This method drop existing connection on database.
        /// Terminate backend session.
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        private int DropExistingConnections(string dbName)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int nErrorCode = -1;
            try
            {
                // EscapeSqlLiteral doubles single quotes, so a name such as ab'c stays inside the
                // quoted datname literal as ab''c.
                string strArguments = "-h localhost -p " + Utility.Port + " -U postgres -c \"SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname='" + EscapeSqlLiteral(dbName) + "';\";";

                nErrorCode = RunPostgreUtility("psql", strArguments);
                if (nErrorCode != 0)
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("errorCode : {0}, Query : {1}", nErrorCode, strArguments));
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Drop Existing Connections. DataBaseName {0}, errorCode : {1}, Error Msg : {2}", dbName, nErrorCode, ex.Message));
                return nErrorCode;
            }

            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return nErrorCode;
        }

        /// <summary>
        /// This method checks whether the given database exists.
        /// </summary>
        /// <param name="dbName">database name.</param>
        /// <param name="port">postgres port.</param>
        /// <returns>True if the database exists.</returns>
        public bool CheckDatabaseExist(string dbName, string port)
        {
            int nErrorCode = -1;
            bool isDbExist = false;
            try
            {

                string strArguments = @"-h localhost -p " + port + " -U postgres -c \"select count(*) from pg_catalog.pg_database where datname = '" + EscapeSqlLiteral(dbName) + "'\" -d " + dbName;

                nErrorCode = RunPostgreUtility("psql", strArguments);
                isDbExist = (nErrorCode == 2 ? false : true);

                if (isDbExist)
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Database already exist. Db Name : {0}, Port number : {1}", Utility.TempDbName, SharedProperties.PgPortNumber));
                }
                else
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Database not exist. Db Name : {0}, Port number : {1}", Utility.TempDbName, SharedProperties.PgPortNumber));
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Check Database Exist. Name {0}, errorCode : {1}, Error Msg : {2}", dbName, nErrorCode, ex.Message));
                throw;
            }
            return isDbExist;
        }

        /// <summary>
        /// This creates new database with given name.
        /// </summary>
        /// <param name="dbName">database name.</param>
        /// <returns>Exit code of the createdb utility.</returns>
        public int CreateDatabase(string dbName)
        {
            int nErrorCode = -1;

            try
            {

                string strArguments = @"-e -h localhost -p " + Utility.Port + " -U postgres -E \"UTF8\" -O postgres " + dbName;

                nErrorCode = RunPostgreUtility("createdb", strArguments);
                if (nErrorCode == 0)
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Database Created Successfully. Db Name : {0}, Port number : {1}", dbName, SharedProperties.PgPortNumber));
                }

            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Create Db. Name {0}, Error Msg : {1}", dbName, ex.Message));
                throw;
            }
            return nErrorCode;
        }

        /// <summary>
        /// This method deletes given database.
        /// </summary>
        /// <param name="dbName">database name.</param>
        public int DeleteDataBase(string dbName)
        {
            int nErrorCode = -1;
            try
            {
                DropExistingConnections(Utility.TempDbName);

                string strArguments = @"-e -h localhost -U postgres -p " + Utility.Port + " " + dbName;


                nErrorCode = RunPostgreUtility("dropdb", strArguments);
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Database Deleted successfully. Db Name : {0}, Port number : {1}", dbName, SharedProperties.PgPortNumber));
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Delete Db. Name {0}, Error Msg : {1}", dbName, ex.Message));
                throw;
            }
            return nErrorCode;
        }


        /// <summary>
        /// This method running postgres utilities like create db , restore db etc
        /// </summary>
        /// <param name="utilityName">utility name</param>
        /// <param name="strArguments">variable arguments.</param>
        /// <returns>Error Code</returns>
        private int RunPostgreUtility(string utilityName, string strArguments = "")
        {
            int nErrorCode = -1;
            try
            {
                // The child process inherits this environment variable, so the "-U postgres" tools
                // authenticate without a password prompt.
                Environment.SetEnvironmentVariable("PGPASSWORD", DispatcherShared.SharedProperties.PGPassword);

                // Now create a new process instance and 
                System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
                // Utilities always run from the PostgreSQL tool folder setting, never from PATH.
                processInfo.FileName = SharedProperties.GetPostgresTool(utilityName);
                // An empty string, which is the parameter's default, leaves Arguments unset.
                if (!string.IsNullOrEmpty(strArguments))
                {
                    processInfo.Arguments = strArguments;
                }
                processInfo.CreateNoWindow = false;
                processInfo.UseShellExecute = false;
                processInfo.CreateNoWindow = true;
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;

                using (Process process = new System.Diagnostics.Process())
                {
                    process.StartInfo = processInfo;
                    process.Start();
                    process.WaitForExit();
                    //exit code: 0 - success; otherwise error
                    nErrorCode = process.ExitCode;
                }

                if (nErrorCode != 0)
                {
                    _logger.WriteLog(eLogMesssageType.ERROR, string.Format("executing Utility. UtilityName : {0}, Arguments : {1}, exitCode : {2}, ", utilityName, strArguments, nErrorCode));
                }

            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, String.Format("Error while executing process. UtilityName : {0}, Arguments : {1}, exitCode : {2}, Error Msg : {3}", utilityName, strArguments, nErrorCode, ex.Message));
                throw;
            }
            return nErrorCode;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal: ab'c becomes
        /// ab''c. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles double quotes so the value can sit inside a "..." identifier, the way the ORDER
        /// BY clauses wrap SortColumn: a"b becomes a""b. Null passes through as null.
        /// </summary>
        private static string EscapeIdentifier(string value)
        {
            return value == null ? null : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Builds the paging suffix, then dispatches on the filter's runtime type to the matching
        /// filter builder and fetch. A null filter or a filter of any other type gives null.
        /// </summary>
        public DataTable GetTableValues(LogsFilterPrams logsFilterPrams)
        {
            if (logsFilterPrams == null)
            {
                return null;
            }

            string strQuery = "";
            if (logsFilterPrams.EndIndex == 0 && logsFilterPrams.StartIndex == 0)
            {
                strQuery = "";
            }
            else
            {
                // Example: StartIndex 20 and EndIndex 40 give " LIMIT 20 OFFSET 20", which is rows
                // 21 to 40 of the ordered result. When both are zero there is no LIMIT, so every
                // matching row is loaded.
                strQuery = " LIMIT " + (logsFilterPrams.EndIndex - logsFilterPrams.StartIndex) + " OFFSET " + logsFilterPrams.StartIndex + "";
            }


            if (logsFilterPrams is AlertLogsFilterParams)
            {
                return GetAlertsTableValue(ConstructAlertsFilter(logsFilterPrams as AlertLogsFilterParams), strQuery, logsFilterPrams);
            }
            if (logsFilterPrams is CallLogsFilterParams)
            {
                return GetCallLogsTableValue(ConstructCallFilter(logsFilterPrams as CallLogsFilterParams), strQuery, logsFilterPrams);
            }
            if (logsFilterPrams is AuditLogsFilterParams)
            {

                return GetAuditTableValue(ConstructAuditFilter(logsFilterPrams as AuditLogsFilterParams), strQuery, logsFilterPrams);
            }
            return null;
        }
        #region CallRecordingsCode
        NpgsqlDataAdapter m_OdbcDataAdapterDynamicCallRecordings = null;
        public void PrepapreRecordingDetailsReader()
        {
            try
            {
                string strDynamicQuery = "SELECT \"RecorderID\", \"EndTimeStamp\", \"RecordingFileName\", \"StartTimeStamp\", \"CallIndex\",\"RecordingContent\" FROM \"CallRecordings\" WHERE \"CallIndex\" = @CallIndex";

                m_OdbcDataAdapterDynamicCallRecordings = new NpgsqlDataAdapter();
                m_OdbcDataAdapterDynamicCallRecordings.SelectCommand = new NpgsqlCommand(strDynamicQuery, npgTempDBSqlCon);
                m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters.Add("@CallIndex", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters["@CallIndex"].SourceColumn = "CallIndex";
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime().ToString() + " " + ex.ToString());
            }
        }
        /// <summary>
        /// Fills a fresh DataTable with every recording row of the call and returns it, or null
        /// when there are none or the query fails. The shared connection is closed in finally
        /// whatever happens.
        /// </summary>
        public DataTable GetRecordingDetails(long nCallIndex)
        {
            try
            {
                m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters["@CallIndex"].Value = nCallIndex;
                DataTable m_CallRecordingDataTable = new DataTable("CallRecordings");
                OpenConnection();
                m_OdbcDataAdapterDynamicCallRecordings.Fill(m_CallRecordingDataTable);
                //The adapter is kept alive; disposing it here causes disposed-object errors on later loads.
                if (m_CallRecordingDataTable != null && m_CallRecordingDataTable.Rows.Count > 0)
                {
                    return m_CallRecordingDataTable;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime().ToString() + " " + ex.ToString());
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }
            return null;
        }

        /// <summary>
        /// Searches only the rows now held in m_tCallDataTable, which is the last page fetched, not
        /// the database. Returns null when no row matches.
        /// </summary>
        public DataRow GetCallLog(long callIndex)
        {
            DataRow foundRow =
                m_tCallDataTable.AsEnumerable()
                    .Where(r => r.Field<long>("CallIndex") == callIndex)
                    .FirstOrDefault();
            return foundRow;
        }


        /// <summary>
        /// Loads RecordingContent for one call and recorder into a throwaway table and returns the
        /// first row's value. It returns null when there is no row, the value is DB null, or an
        /// error occurs. There is no OpenConnection call here: Fill opens the closed connection and
        /// closes it again itself.
        /// </summary>
        public object GetRecordingFile(long nCallIndex, long nRecorderID)
        {
            try
            {
                string strDynamicQuery = @"SELECT ""RecordingContent"" FROM ""CallRecordings"" WHERE ""CallIndex"" = " + nCallIndex + @" AND ""RecorderID"" = " + nRecorderID + "";


                DataTable m_CallRecordingDataTable = new DataTable("CallRecordings");

                using (var m_OdbcDataAdapterDynamicCallRecordings = new NpgsqlDataAdapter())
                {
                    m_OdbcDataAdapterDynamicCallRecordings.SelectCommand = new NpgsqlCommand(strDynamicQuery, npgTempDBSqlCon);
                    m_OdbcDataAdapterDynamicCallRecordings.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    m_OdbcDataAdapterDynamicCallRecordings.Fill(m_CallRecordingDataTable);
                }




                if (m_CallRecordingDataTable != null && m_CallRecordingDataTable.Rows.Count > 0 && m_CallRecordingDataTable.Rows[0]["RecordingContent"] != System.DBNull.Value)
                {
                    return m_CallRecordingDataTable.Rows[0]["RecordingContent"];
                }


                return null;


            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime().ToString() + " " + ex.ToString());
            }

            return null;
        }
        #endregion CallRecordingsCode
        /// <summary>
        /// "where 1=0" matches no rows, so Fill produces an empty table that carries only the
        /// CallLogs columns, which callers test for a GroupName column. It reuses daCalls and
        /// replaces its SelectCommand. On error the table comes back with no columns, which reads
        /// as having no GroupName.
        /// </summary>
        private DataTable GetcallLogsSchema()
        {
            DataTable dt = new DataTable();

            string query = "";


            query = @"select * from ""CallLogs"" where 1=0";

            daCalls.SelectCommand = new NpgsqlCommand(query, npgTempDBSqlCon);
            daCalls.SelectCommand.Parameters.Clear();
            try
            {
                OpenConnection();
                daCalls.Fill(dt);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }

            return dt;
        }
        /// <summary>
        /// Counts the rows the matching fetch would return before paging, using the same WHERE text
        /// and ILIKE parameters, so the pager's total agrees with the pages it loads. Any error is
        /// logged and gives 0.
        /// </summary>
        public int GetRowsCount(LogsFilterPrams logsFilterPrams)
        {
            try
            {
                int rowsCount = 0;
                string strQuery = "";
                string filterQuery = string.Empty;
                if (logsFilterPrams is AlertLogsFilterParams)
                {
                    filterQuery = ConstructAlertsFilter(logsFilterPrams as AlertLogsFilterParams);
                    strQuery = @"SELECT COUNT (*) FROM ""Alerts"" WHERE ""PeerName"" ILIKE @PeerName AND ""PeerMDN"" ILIKE @PeerMDN " + filterQuery;

                }
                else if (logsFilterPrams is CallLogsFilterParams)
                {

                    filterQuery = ConstructCallFilter(logsFilterPrams as CallLogsFilterParams);

                    DataTable dtSchema = GetcallLogsSchema();
                    if (dtSchema.Columns.Contains("GroupName"))
                    {
                        strQuery = @"SELECT COUNT (*) FROM ""CallLogs"" WHERE (CASE WHEN ""CallType""=3 THEN ""PeerName"" ILIKE @PeerName ELSE ""PeerName"" ILIKE @PeerName END) AND ""PeerMDN"" ILIKE @PeerMDN " + filterQuery;
                    }
                    else
                    {
                        // Counts the rows GetCallLogsTableValue fetches: the name test is on PeerName for every call type.
                        strQuery = @"SELECT COUNT (*) FROM ""CallLogs"" WHERE (CASE WHEN ""CallType""=3 THEN ""PeerName"" ILIKE @PeerName ELSE ""PeerName"" ILIKE @PeerName END) AND ""PeerMDN"" ILIKE @PeerMDN " + filterQuery;
                    }

                }
                else if (logsFilterPrams is AuditLogsFilterParams)
                {

                    filterQuery = ConstructAuditFilter(logsFilterPrams as AuditLogsFilterParams);
                    strQuery = @"SELECT COUNT (*) FROM ""AUDIT"" WHERE ""Message"" ILIKE @Message " + filterQuery; ;

                }

                NpgsqlCommand cmd = new NpgsqlCommand(strQuery, npgTempDBSqlCon);
                cmd.Parameters.Clear();
                // Audit counts match on Description, and the other kinds match on Name and Mdn.
                // Each value is wrapped as %value%, so empty text matches every non-null column
                // value, while NULL columns never match ILIKE.
                if (logsFilterPrams is AuditLogsFilterParams)
                {
                    cmd.Parameters.Add("@Message", NpgsqlTypes.NpgsqlDbType.Varchar).Value = string.Format("%{0}%", logsFilterPrams.Description);
                }
                else
                {
                    cmd.Parameters.Add("@PeerName", NpgsqlTypes.NpgsqlDbType.Varchar).Value = string.Format("%{0}%", logsFilterPrams.Name);
                    cmd.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar).Value = string.Format("%{0}%", logsFilterPrams.Mdn);
                }


                OpenConnection();
                rowsCount = Convert.ToInt32(cmd.ExecuteScalar());
                return rowsCount;
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime().ToString() + " " + ex.ToString());
                return 0;
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }
        }
        #region PrepareDataTableValue
        /// <summary>
        /// Clears the shared alerts table and refills it for the filter. It then sets three image
        /// columns on each row from AlertType, IsIncoming and ActionStatus. Unlike the call and
        /// audit fetches, a fill error is rethrown to the caller once the connection is closed.
        /// </summary>
        private DataTable GetAlertsTableValue(string filterQuery, string strQuery, LogsFilterPrams logsFilterPrams)
        {
            m_tAlertsDataTable.Rows.Clear();
            string query = "";
           
            string peerName = logsFilterPrams.Name;
            string peerMdn = logsFilterPrams.Mdn;
            string strOrder = logsFilterPrams.IsDescending ? "DESC" : "ASC";

           // ConstructAlertsFilter's text always ends with a space, which keeps it apart from
           // ORDER BY. Example: descending on SortColumn AlertTimeStamp with StartIndex 0 and
           // EndIndex 50 appends ORDER BY "AlertTimeStamp" DESC LIMIT 50 OFFSET 0.
           query= @"SELECT ""AlertID"", ""AlertType"", ""ActionStatus"", ""IsIncoming"", ""PeerMDN"", ""PeerName"", ""DispatcherID"", ""AlertTimeStamp"", ""IsHistory"" FROM ""Alerts"" WHERE ""PeerName"" ILIKE @PeerName AND ""PeerMDN"" ILIKE @PeerMDN " + filterQuery + @"ORDER BY """ + EscapeIdentifier(logsFilterPrams.SortColumn) + @""" " + strOrder + strQuery;

            daAlerts.SelectCommand = new NpgsqlCommand(query, npgTempDBSqlCon);

            daAlerts.SelectCommand.Parameters.Clear();
            daAlerts.SelectCommand.Parameters.Add("@PeerName", NpgsqlTypes.NpgsqlDbType.Varchar).Value = string.Format("%{0}%", peerName);
            daAlerts.SelectCommand.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar).Value = string.Format("%{0}%", peerMdn);

            // AddWithKey brings the database's column definitions and primary key into the table
            // during the fill, alongside the image columns that PrepareAlertLogsDt added.
            daAlerts.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            try
            {
                OpenConnection();
                daAlerts.Fill(m_tAlertsDataTable);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }
            // A row whose AlertType or ActionStatus matches none of the tested values is left
            // without an image in that column. ActionStatus 0 is tested by its number and shown as
            // unattended.
            foreach (DataRow dr in m_tAlertsDataTable.Rows)
            {

                if ((AlertTypes)dr["AlertType"] == AlertTypes.IpaAlert)
                {
                    dr["AlertTypeImage"] = (Image)(m_imgAlertTypeIPA);
                }
                else if ((AlertTypes)dr["AlertType"] == AlertTypes.OneToOneMissedCallAlert)
                {
                    dr["AlertTypeImage"] = (Image)(m_ImgOneToOneMissCall);
                }
                else if ((AlertTypes)dr["AlertType"] == AlertTypes.AdhocGroupMissedCall)
                {
                    dr["AlertTypeImage"] = (Image)(m_ImgAdhocMissCall);
                }
                else if ((AlertTypes)dr["AlertType"] == AlertTypes.PreArrangedGroupMissedCallAlert)
                {
                    dr["AlertTypeImage"] = (Image)(m_ImgGroupMisscall);
                }
                else if ((AlertTypes)dr["AlertType"] == AlertTypes.BroadcastMissedCallAlert)
                {
                    dr["AlertTypeImage"] = (Image)(m_ImgBCGMisscall);
                }


                if (Convert.ToBoolean(dr["IsIncoming"]))
                {
                    dr["DirectionImage"] = (Image)(m_imgDirectionIncoming);
                }
                else
                {
                    dr["DirectionImage"] = (Image)(m_imgDirectionOutgoing);
                }

                if ((int)((ActionStatus)dr["ActionStatus"]) == 0)
                {
                    dr["AlertStatusImage"] = (Image)(m_imgAlertStatusUnattendedImage);
                }
                else if ((ActionStatus)dr["ActionStatus"] == ActionStatus.Parked)
                {
                    dr["AlertStatusImage"] = (Image)(m_imgAlertStatusParkedImage);
                }
                else if ((ActionStatus)dr["ActionStatus"] == ActionStatus.Attended)
                {
                    dr["AlertStatusImage"] = (Image)(m_imgAlertStatusattendedImage);
                }
                else if ((ActionStatus)dr["ActionStatus"] == ActionStatus.Completed)
                {
                    dr["AlertStatusImage"] = (Image)(m_imgAlertStatusCompletedImage);
                }
            }

            return m_tAlertsDataTable;
        }

        /// <summary>
        /// Refills the shared call table with SELECT * for the filter. Fill errors are logged, not
        /// thrown. It then sets the direction and call-type images and DisplayName on each row. The
        /// GroupName check runs after the fill, so GetcallLogsSchema replacing daCalls' command
        /// does not disturb this fetch.
        /// </summary>
        private DataTable GetCallLogsTableValue(string filterQuery, string strQuery, LogsFilterPrams logsFilterPrams)
        {
            m_tCallDataTable.Rows.Clear();
            bool IsgroupNameColumn = false;

            string query = "";
            string peerName = logsFilterPrams.Name;
            string peerMdn = logsFilterPrams.Mdn;

            string strOrder = logsFilterPrams.IsDescending ? "DESC" : "ASC";

            query = @"SELECT * FROM ""CallLogs"" WHERE (CASE WHEN ""CallType""=3 AND ""PeerName"" IS NOT NULL THEN ""PeerName"" ILIKE @DisplayName ELSE ""PeerName"" ILIKE @DisplayName " +
                           "END) AND \"PeerMDN\" ILIKE @PeerMDN " + filterQuery + @" ORDER BY """ + EscapeIdentifier(logsFilterPrams.SortColumn) + @""" " + strOrder + strQuery;

            daCalls.SelectCommand = new NpgsqlCommand(query, npgTempDBSqlCon);

            daCalls.SelectCommand.Parameters.Clear();
            // @DisplayName carries the Name filter, wrapped as %name%. An empty name matches every
            // non-null PeerName.
            daCalls.SelectCommand.Parameters.Add("@DisplayName", NpgsqlTypes.NpgsqlDbType.Varchar).Value = "%" + peerName + "%";
            daCalls.SelectCommand.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar).Value = "%" + peerMdn + "%";
            try
            {
                OpenConnection();
                daCalls.Fill(m_tCallDataTable);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.Message);
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }

            DataTable dtSchema = GetcallLogsSchema();
            if (dtSchema.Columns.Contains("GroupName"))
            {
                IsgroupNameColumn = true;
            }


            foreach (DataRow dr in m_tCallDataTable.Rows)
            {
                if (Convert.ToBoolean(dr["IsIncoming"]) == false)
                {
                    dr["DirectionImage"] = (Image)(m_imgDirectionOutgoing);
                }
                else
                {
                    dr["DirectionImage"] = (Image)(m_imgDirectionIncoming);
                }

                if ((CallTypes)dr["CallType"] == CallTypes.OneToOneCall)
                {
                    dr["CallTypeImage"] = (Image)(m_imgOneToOneCall);
                }
                else if ((CallTypes)dr["CallType"] == CallTypes.AdhocCall)
                {
                    dr["CallTypeImage"] = (Image)(m_imgAdhocCall);
                }
                else if ((CallTypes)dr["CallType"] == CallTypes.PreArrangedCall)
                {
                    dr["CallTypeImage"] = (Image)(m_imgGroupCall);
                }
                else if ((CallTypes)dr["CallType"] == CallTypes.BroadcastCall)
                {
                    dr["CallTypeImage"] = (Image)(_imgBroadcastCall);
                }
                // For pre-arranged calls, DisplayName takes GroupName when the database has that
                // column. Every other row shows PeerName.
                if (dr["CallType"] != System.DBNull.Value && ((CallTypes)dr["CallType"] == CallTypes.PreArrangedCall))
                {
                    if (IsgroupNameColumn == true)
                    {
                        dr["DisplayName"] = dr["GroupName"];
                    }
                    else
                    {
                        dr["DisplayName"] = dr["PeerName"];
                    }
                }
                else
                {
                    dr["DisplayName"] = dr["PeerName"];
                }
            }

            return m_tCallDataTable;
        }
        /// <summary>
        /// Empties the alerts, calls and audit tables but not the dispatcher table. Until the next
        /// fetch, GetStartDate and GetEndDate then return their MaxValue and MinValue results
        /// without querying.
        /// </summary>
        public void ClearDataFromTbls()
        {
            if (m_tAlertsDataTable != null && m_tAlertsDataTable.Rows.Count > 0)
            {
                m_tAlertsDataTable.Rows.Clear();
            }
            if (m_tCallDataTable != null && m_tCallDataTable.Rows.Count > 0)
            {
                m_tCallDataTable.Rows.Clear();
            }
            if (m_tAuditDataTable != null && m_tAuditDataTable.Rows.Count > 0)
            {
                m_tAuditDataTable.Rows.Clear();
            }
        }
        #endregion PrepareDataTableValue
        #region PrepareForEachLoad

        /// <summary>
        /// Defines only the three writable Image columns. The database columns arrive with the
        /// first Fill.
        /// </summary>
        private void PrepareAlertLogsDt()
        {
            m_tAlertsDataTable = new DataTable("Alerts");
            DataColumn directionImage = new DataColumn("DirectionImage", typeof(System.Drawing.Image));
            directionImage.ReadOnly = false;
            m_tAlertsDataTable.Columns.Add(directionImage);
            directionImage = new DataColumn("AlertTypeImage", typeof(System.Drawing.Image));
            directionImage.ReadOnly = false;
            m_tAlertsDataTable.Columns.Add(directionImage);
            directionImage = new DataColumn("AlertStatusImage", typeof(System.Drawing.Image));
            directionImage.ReadOnly = false;
            m_tAlertsDataTable.Columns.Add(directionImage);
        }
        /// <summary>
        /// DirectionImage and CallTypeImage receive icons, and DisplayName is filled on each row by
        /// GetCallLogsTableValue. Fill adds the CallLogs columns after these.
        /// </summary>
        private void PrepareCallLogsDt()
        {

            m_tCallDataTable = new DataTable("CallLogs");
            DataColumn callDirectionImage = new DataColumn("DirectionImage", typeof(System.Drawing.Image));
            m_tCallDataTable.Columns.Add(callDirectionImage);
            callDirectionImage = new DataColumn("CallTypeImage", typeof(System.Drawing.Image));
            m_tCallDataTable.Columns.Add(callDirectionImage);
            callDirectionImage = new DataColumn("DisplayName", typeof(System.String));
            m_tCallDataTable.Columns.Add(callDirectionImage);
        }
        /// <summary>
        /// Despite its name, ActionName is an Image column. It holds the event-type icon that
        /// GetAuditTableValue picks from EventID.
        /// </summary>
        private void PrepareActivityLogsDt()
        {

            m_tAuditDataTable = new DataTable("Audit");
            DataColumn directionImage = new DataColumn("ActionName", typeof(System.Drawing.Image));
            m_tAuditDataTable.Columns.Add(directionImage);
        }
        /// <summary>
        /// Typed as strings so that GetDispDetails' (string) casts match. Fill maps the query's
        /// columns onto them by name.
        /// </summary>
        private void PrepareDispInfoDt()
        {

            m_tDispInfoDataTable = new DataTable("DispatcherInfo");
            DataColumn dispMDN = new DataColumn("DispatcherMDN", typeof(System.String));
            DataColumn dispName = new DataColumn("DispatcherDisplayName", typeof(System.String));
            m_tDispInfoDataTable.Columns.Add(dispMDN);
            m_tDispInfoDataTable.Columns.Add(dispName);
        }
        #endregion PrepareForEachLoad
        #region GetDataTable
        /// <summary>
        /// Reads the DispatcherInfo table and builds a DispatcherInfo from its first row only.
        /// Returns null when the table has no rows or reading fails.
        /// </summary>
        public DispatcherInfo GetDispDetails()
        {
            DispatcherInfo dispInfo = null;
            try
            {
                m_tDispInfoDataTable.Rows.Clear();
                string query = "SELECT \"DispatcherMDN\", \"DispatcherDisplayName\" FROM \"DispatcherInfo\"";
                daDispInfo.SelectCommand = new NpgsqlCommand(query, npgTempDBSqlCon);
                OpenConnection();
                daDispInfo.Fill(m_tDispInfoDataTable);
                if (m_tDispInfoDataTable.Rows.Count > 0)
                {
                    dispInfo = new DispatcherInfo();
                    dispInfo.MDN = (string)m_tDispInfoDataTable.Rows[0]["DispatcherMDN"];
                    dispInfo.Name = (string)m_tDispInfoDataTable.Rows[0]["DispatcherDisplayName"];
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.Message);
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }
            return dispInfo;
        }

        /// <summary>
        /// Refills the shared audit table. For each row with an EventID it sets the icon (41 local,
        /// 42 server, 43 network) and rewrites Timestamp in local time. AcceptChanges then marks
        /// those edits as unchanged, so the table reports no pending modifications. Errors are
        /// logged, and the table is returned as far as it was filled.
        /// </summary>
        private DataTable GetAuditTableValue(string filterQuery, string strQuery, LogsFilterPrams logsFilterPrams)
        {
            m_tAuditDataTable.Rows.Clear();

            string query = "";

            string strOrder = logsFilterPrams.IsDescending ? "DESC" : "ASC";

            query = @"SELECT ""AuditID"", ""EventID"", ""Timestamp"", ""Message"", ""DispatcherUserName"" FROM ""AUDIT"" WHERE ""Message"" ILIKE @Message " + filterQuery + @"ORDER BY """ + EscapeIdentifier(logsFilterPrams.SortColumn) + @""" " + strOrder + strQuery;



            daAudits.SelectCommand = new NpgsqlCommand(query, npgTempDBSqlCon);

            daAudits.SelectCommand.Parameters.Clear();
            // The description is trimmed before being wrapped, so " login " becomes "%login%".
            daAudits.SelectCommand.Parameters.Add("@Message", NpgsqlTypes.NpgsqlDbType.Varchar).Value = "%" + logsFilterPrams.Description.Trim() + "%";

            try
            {
                OpenConnection();
                daAudits.Fill(m_tAuditDataTable);

                foreach (DataRow drRow in m_tAuditDataTable.Rows)
                {
                    if (drRow["EventID"] != DBNull.Value && drRow["EventID"] != null)
                    {
                        switch ((int)drRow["EventID"])
                        {
                            case 41:
                                drRow["ActionName"] = (Image)(m_imgAuditTypeLocalEvent);
                                break;
                            case 42:
                                drRow["ActionName"] = (Image)(m_imgAuditTypeServerEvent);
                                break;
                            case 43:
                                drRow["ActionName"] = (Image)(m_imgAuditTypeNetworkEvent);
                                break;
                            default:
                                drRow["ActionName"] = null;
                                break;
                        }

                        if (drRow["Timestamp"] != DBNull.Value && drRow["Timestamp"] != null)
                        {
                            drRow["Timestamp"] = GetLocalTime((DateTime)drRow["Timestamp"]).ToString();
                        }
                    }
                }
                m_tAuditDataTable.AcceptChanges();
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.Message);
            }
            finally
            {
                npgTempDBSqlCon.Close();
            }
            return m_tAuditDataTable;
        }
        /// <summary>
        /// Round-trips the value through ToString and TryParse. The parsed copy has Kind
        /// Unspecified, so ToLocalTime treats it as UTC and shifts it. If parsing fails, localTime
        /// is DateTime.MinValue and the original value is returned unconverted. A genuine value in
        /// year 1 is returned unconverted too.
        /// </summary>
        private DateTime GetLocalTime(DateTime utcTime)
        {
            DateTime localTime;
            DateTime tempTime = utcTime;
            DateTime.TryParse(utcTime.ToString(), out localTime);

            if (localTime.Year != DateTime.MinValue.Year)
            {
                tempTime = localTime.ToLocalTime();
            }

            return tempTime;
        }
        #endregion GetDataTable
        #region Filter for Alerts, Activity, Calls
        /// <summary>
        /// Always starts by keeping only rows with IsHistory true or ActionStatus 3, then adds
        /// optional inclusive time bounds, a type clause and a direction clause, each ending in a
        /// space. Example: OneToOneMissedCallAlert, Incoming and no dates give the history clause
        /// followed by AND "AlertType" = 2 AND "IsIncoming" = 'true' .
        /// </summary>
        private string ConstructAlertsFilter(AlertLogsFilterParams alertLogsFilterParams)
        {
            string filterQuery = string.Empty;
            filterQuery = "AND (\"IsHistory\"='true' OR \"ActionStatus\" = 3) ";

            if (alertLogsFilterParams.FromDate != null)
            {
                // Bounds are written as literals in 24-hour form, so a time of 2:05 p.m. appears
                // as 14:05:00 after the date part.
                filterQuery = filterQuery + "AND \"AlertTimeStamp\" >= '" + alertLogsFilterParams.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' " ;
            }

            if (alertLogsFilterParams.ToDate != null)
            {
                filterQuery = filterQuery + "AND \"AlertTimeStamp\" <= '" + alertLogsFilterParams.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            // AlertType 0 adds no type clause. The five named members map to the codes 1 to 5
            // written below, and any other value adds nothing.
            if ((int)alertLogsFilterParams.AlertType != 0)
            {
                if (alertLogsFilterParams.AlertType == AlertTypes.IpaAlert)
                {
                    filterQuery += "AND \"AlertType\" = 1 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.OneToOneMissedCallAlert)
                {
                    filterQuery += "AND \"AlertType\" = 2 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.AdhocGroupMissedCall)
                {
                    filterQuery += "AND \"AlertType\" = 3 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.PreArrangedGroupMissedCallAlert)
                {
                    filterQuery += "AND \"AlertType\" = 4 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.BroadcastMissedCallAlert)
                {
                    filterQuery += "AND \"AlertType\" = 5 ";
                }


            }
            // Direction 0 keeps both directions. Incoming and Outgoing compare IsIncoming with
            // 'true' and 'false'.
            if ((int)alertLogsFilterParams.Direction != 0)
            {
                if (alertLogsFilterParams.Direction == Direction.Incoming)
                {
                    filterQuery += "AND \"IsIncoming\" = 'true' ";
                }
                else if (alertLogsFilterParams.Direction == Direction.Outgoing)
                {
                    filterQuery += "AND \"IsIncoming\" = 'false' ";
                }
            }
            return filterQuery;
        }


        /// <summary>
        /// Builds optional inclusive bounds on Timestamp, then the event clause. AuditType 0 keeps
        /// EventID 41, 42 and 43, the same set the date-range queries use. Each named type keeps a
        /// single ID. Any other AuditType adds no event clause at all.
        /// </summary>
        private string ConstructAuditFilter(AuditLogsFilterParams auditLogsFilterParams)
        {
            string filterQuery = string.Empty;
            if (auditLogsFilterParams.FromDate != null)
            {

                filterQuery = "AND \"Timestamp\" >= '" + auditLogsFilterParams.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";

            }
            if (auditLogsFilterParams.ToDate != null)
            {
                filterQuery = filterQuery + "AND \"Timestamp\" <= '" + auditLogsFilterParams.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }

            if ((int)auditLogsFilterParams.AuditType == 0)
            {
                filterQuery += @"AND ""EventID"" IN (41, 42, 43) ";
            }
            else if (auditLogsFilterParams.AuditType == AuditTypes.DispatcherOperation)
            {
                filterQuery += "AND \"EventID\" = 41 ";
            }
            else if (auditLogsFilterParams.AuditType == AuditTypes.ServerOperation)
            {
                filterQuery += "AND \"EventID\" = 42 ";
            }
            else if (auditLogsFilterParams.AuditType == AuditTypes.NetworkOperations)
            {
                filterQuery += "AND \"EventID\" = 43 ";
            }
            return filterQuery;
        }

        /// <summary>
        /// Builds inclusive bounds on CallTimeStamp, then CallType codes 1, 2, 3 and 5 (there is no
        /// 4), then direction. Example: PreArrangedCall and Outgoing with no dates give AND
        /// "CallType" = 3 AND "IsIncoming" = 'false' . The trailing space lets ORDER BY follow
        /// directly.
        /// </summary>
        private string ConstructCallFilter(CallLogsFilterParams callLogsFilterParams)
        {
            string filterQuery = string.Empty;

            if (callLogsFilterParams.FromDate != null)
            {
                filterQuery = "AND \"CallTimeStamp\" >= '" + callLogsFilterParams.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            if (callLogsFilterParams.ToDate != null)
            {
                filterQuery = filterQuery + "AND \"CallTimeStamp\" <= '" + callLogsFilterParams.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            if ((int)callLogsFilterParams.CallType != 0)
            {
                if (callLogsFilterParams.CallType == CallTypes.OneToOneCall)
                {
                    filterQuery += "AND \"CallType\" = 1 ";
                }
                else if (callLogsFilterParams.CallType == CallTypes.AdhocCall)
                {
                    filterQuery += "AND \"CallType\" = 2 ";
                }
                else if (callLogsFilterParams.CallType == CallTypes.PreArrangedCall)
                {
                    filterQuery += "AND \"CallType\" = 3 ";
                }
                else if (callLogsFilterParams.CallType == CallTypes.BroadcastCall)
                {
                    filterQuery += "AND \"CallType\" = 5 ";
                }
            }
            if ((int)callLogsFilterParams.Direction != 0)
            {
                if (callLogsFilterParams.Direction == Direction.Incoming)
                {
                    filterQuery += "AND \"IsIncoming\" = 'true' ";
                }
                else if (callLogsFilterParams.Direction == Direction.Outgoing)
                {
                    filterQuery += "AND \"IsIncoming\" = 'false' ";
                }
            }
            return filterQuery;
        }
        #endregion Filter for Alerts, Activity, Calls
    }

}
