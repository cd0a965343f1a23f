/*
 * Creates, restores and upgrades the PostgreSQL database DispatchConsoleUTF, partly by running the
 * PostgreSQL command-line tools as child processes and partly through one Npgsql connection and
 * one shared command. CheckDBExists drives the main path: it reads the installer config, probes
 * the database with psql, rebuilds it from SQL files or fills in missing parts, reads the stored
 * schema version, runs numbered steps in one transaction, then writes config values into
 * DispatcherSettings. Tool runs share _utilityName, _command and _exitCode, and all SQL shares
 * _odbcCommand with its parameters and transaction, so calls must run one at a time. ReadRegistry
 * must come first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using DispatcherShared;
using System.Collections.Generic;
using Npgsql;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;

namespace DBUpgrade
{
    public class DatabaseEngine
    {
        #region Constructor
        /// <summary>
        /// Binds one NpgsqlCommand to one NpgsqlConnection built from the shared connection string.
        /// The connection is not opened here; the methods open it when they need it.
        /// _CurrentDirectory is the folder of the running assembly, which is the base for the SQL
        /// files and for DispatchInstaller.config.
        /// </summary>
        public DatabaseEngine()
        {
            _lock = new Mutex();
            _CurrentDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            _connectionString = SharedProperties.PGConnectionString;
            _odbcCommand = new NpgsqlCommand();
            _odbcConnection = new NpgsqlConnection();
            _odbcConnection.ConnectionString = _connectionString;
            _odbcCommand.Connection = _odbcConnection;
        }
        #endregion
        #region Require Members

        /// <summary>
        /// _utilityName and _command are the inputs of RunCommand. Each caller sets the tool name
        /// and its argument line right before the call, so two tool runs cannot overlap on one
        /// engine.
        /// </summary>
        public string _utilityName;
        public string _command;
        public string m_strPostgresPath;
        /// <summary>
        /// Read from the shared settings when the engine is built, and handed to every tool through
        /// the PGPASSWORD environment variable in RunCommand.
        /// </summary>
        public string m_strPostgresPassword = SharedProperties.PGPassword;
        public Microsoft.Win32.RegistryKey m_objRegistryKey;
        /// <summary>
        /// Exit code of the last tool run, stored by RunCommand before it checks the code. Callers
        /// that pass ignoreExitCode read it afterwards, as StopPostgres and CheckDBExists do.
        /// </summary>
        public int _exitCode;

        public string _dbVersion;
        /// <summary>
        /// Schema version stored under DBSCHEMAVERSION, read once by RetriveDBVersion. DBUpgrade
        /// compares every step set with this value. It does not change during the upgrade, even
        /// after UpdateDBVersion has written a newer number.
        /// </summary>
        public int _previousDbVersion;

        public string _connectionString;
        public NpgsqlConnection _odbcConnection;
        /// <summary>
        /// The one command behind all SQL in this class. Upgrade steps, checks and setting updates
        /// overwrite its CommandText and parameters in turn, and BeginOdbcTransaction attaches the
        /// current transaction to it. RetriveDBVersion replaces it with a new command on the same
        /// connection.
        /// </summary>
        public NpgsqlCommand _odbcCommand;
        public NpgsqlTransaction _odbcTransaction;

        /// <summary>
        /// Step tables keyed by version number; each value runs one step's SQL on _odbcCommand. The
        /// keys in a set must be consecutive integers, because ExecuteUpgradeFunctions reaches them
        /// by counting rather than by enumerating the keys.
        /// </summary>
        public Dictionary<int, Func<int>> _dic_7_2_VersionToUpgrade;
        public Dictionary<int, Func<int>> _dic_7_4_VersionToUpgrade;
        /// <summary>
        /// Step sets in the order DBUpgrade runs them. PrepareDictionary appends to this list and
        /// nothing clears it.
        /// </summary>
        private List<Dictionary<int, Func<int>>> _allUpgradeVersions = new List<Dictionary<int, Func<int>>>();
        
        /// <summary>
        /// Folder of the running assembly. The three restore SQL files and the installer config are
        /// looked up here.
        /// </summary>
        private string _CurrentDirectory = string.Empty;
        private string _installationConfig = "DispatchInstaller.config";
        private Dictionary<string, string> _backupConfiguration = new Dictionary<string, string>();

        public string m_strPostgresPort;

        public string m_strBackupPath;
        public string m_strTargetSpace;
        public int m_nBackupInterval;

        // Keys in DispatchInstaller.Config file
        private string TargetBackUpPath = "TARGETBACKUPDIRECTORY";
        private string TargetBackUpSpace = "BACKUP_SPACE";
        private string ProductVersion = "PRODUCTVERSION";
        private string MapVersion = "MAPVERSION";
        private string Language = "LANGUAGE";
        private string DeleteDB = "DELETEDATABASE";

        // Values connfig file
        private string TargetBackUpPath_config = string.Empty;
        /// <summary>
        /// The *_config fields are filled by UpdateConfigDetails. All of them stay empty when
        /// DispatchInstaller.config is absent, and UpdateInfoToDB then throws at the first required
        /// value it finds empty.
        /// </summary>
        private string TargetBackUpSpace_config = string.Empty;
        private string ProductVersion_config = string.Empty;
        private string MapVersion_config = string.Empty;
        private string Language_config = string.Empty;
        private string DeleteDB_config = string.Empty;

        // Values in DB
        private string TargetBackUpPath_DB = string.Empty;
        /// <summary>
        /// The *_DB fields are filled by UpdateDBDetails from the matching DispatcherSettings rows.
        /// A NULL ParamValue arrives here as an empty string.
        /// </summary>
        private string TargetBackUpSpace_DB = string.Empty;
        private string ProductVersion_DB = string.Empty;
        private string MapVersion_DB = string.Empty;
        private string Language_DB = string.Empty;
        private string DeleteDB_DB = string.Empty;

        Mutex _lock;

        public string _applivationVersion;
        public string _mapVersion;
        public string _languageID;
        /// <summary>
        /// Set by ReadRegistry. StopPostgres builds the data folder from this path.
        /// </summary>
        private string _postgresInstallationPath;
        private Configuration _configuration;
        /// <summary>
        /// Number of milliseconds RunCommand waits for a tool before it kills the tool.
        /// </summary>
        private int WaitTime = 180000;
        #endregion

        #region Methods

        /// <summary>
        /// Reads the stored schema version and builds the step sets, both of which DBUpgrade needs.
        /// RetriveDBVersion opens the connection without checking its state, so this must run while
        /// the connection is closed. Both branches of CheckDBExists make sure it is.
        /// </summary>
        public void ConnectToDb()
        {
            // Query db for data
            Console.WriteLine("Getting current data");
            RetriveDBVersion();
            PrepareDictionary();
        }

        /// <summary>
        /// Takes the port and the PostgreSQL tool folder from the shared settings; the installation
        /// (data) folder is &lt;app&gt;\pgsql one folder above the executable.
        /// </summary>
        public void ReadRegistry()
        {
            // GetParent steps one folder up from the assembly folder. For example, with the
            // executable in <app>\bin, the installation folder becomes <app>\pgsql.
            string appFolder = Directory.GetParent(_CurrentDirectory).FullName;
            // The port is concatenated into every psql, createdb and dropdb argument line, so this
            // method must run before any of them.
            m_strPostgresPort = SharedProperties.PgPortNumber;
            _postgresInstallationPath = Path.Combine(appFolder, "pgsql");
            m_strPostgresPath = SharedProperties.PostgresBinPath;
        }

        /// <summary>
        /// Builds the database from scratch. createdb comes first because the three psql runs that
        /// follow connect with -d DispatchConsoleUTF and would fail if the database did not exist.
        /// Each step throws on a non-zero tool exit, which stops the remaining steps.
        /// </summary>
        public void RestoreDB()
        {
            CreateDatabase();
            CreateSchemaForTheFirstTime();
            CreateActionTablesBAckup();

            CreateDispatcherSetting();
        }

        /// <summary>
        /// Runs the PostgreSQL tool named by _utilityName with the argument line in _command, and
        /// stores its exit code. A timeout after WaitTime kills the tool and throws even when
        /// ignoreExitCode is true. With ignoreExitCode false, any non-zero exit throws. Every
        /// failure is printed and then rethrown unchanged.
        /// </summary>
        public void RunCommand(bool ignoreExitCode = false, bool isHidden = false)
        {
            try
            {
                // Set on this process's own environment. With UseShellExecute false, the child
                // starts with a copy of that environment, and the PostgreSQL tools take the
                // password from PGPASSWORD instead of prompting for it. The variable stays set
                // after the tool exits.
                System.Environment.SetEnvironmentVariable("PGPASSWORD", m_strPostgresPassword);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = SharedProperties.GetPostgresTool(_utilityName);
                startInfo.Arguments = _command;
                // isHidden only decides whether a console window is created. Standard output is
                // not redirected, so the tool's normal output goes to the inherited console.
                startInfo.CreateNoWindow = isHidden;
                startInfo.UseShellExecute = false;
                // Error lines are read asynchronously, but no ErrorDataReceived handler is
                // attached, so the tool's error text does not reach this console.
                startInfo.RedirectStandardError = true;
                Console.WriteLine(startInfo.FileName);
                Console.WriteLine(startInfo.Arguments);
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();
                // Standard error is read off as it comes, so that a full pipe never stops the tool.
                process.BeginErrorReadLine();
                // Wait for 3 minutes, if the db process not exit, unable to process it.
                if (!process.WaitForExit(WaitTime))
                {
                    process.Kill();
                    throw new InvalidOperationException("Unable to process transaction: " + _command);
                }
                // Read only after WaitForExit has returned true, when the process has exited and
                // ExitCode is available.
                _exitCode = process.ExitCode;
                if (!ignoreExitCode && _exitCode != 0)
                {
                    throw new InvalidOperationException(_exitCode + " : Invalid Exit code for Utility: " + startInfo.FileName);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("DB Operatin Failed. " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Stops the server in two stages. First comes a fast pg_ctl stop. Then every process still
        /// named postgres or pg_ctl is asked to close, and is killed if it has not exited within
        /// 5000 ms. Errors are caught in both stages, for example access denied or a process that
        /// exited meanwhile, so the caller is not interrupted.
        /// </summary>
        public void ForceExitProcesses()
        {
            StopPostgres();
            try
            {
                List<string> processes = new List<string> { "postgres", "pg_ctl" };
                if (processes != null)
                {
                    foreach (string processName in processes)
                    {
                        Process[] processlist = Process.GetProcessesByName(processName);
                        foreach (Process process in processlist)
                        {
                            process.CloseMainWindow();
                            if (!process.WaitForExit(5000))
                                process.Kill();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignore.
            }
        }

        /// <summary>
        /// Runs pg_ctl stop -m fast on &lt;installation&gt;\data. A non-zero exit, such as the one
        /// pg_ctl gives when no server is running, is only printed. Exceptions are printed too,
        /// including the ArgumentNullException from Path.Combine when ReadRegistry has not set the
        /// installation path, so the caller carries on.
        /// </summary>
        private void StopPostgres()
        {
            try
            {
                Console.WriteLine("Stoping Data");
                string postgressql = _postgresInstallationPath;
                string dataLocation = Path.Combine(postgressql, "data");
                _utilityName = "pg_ctl";
                _command = "-D \"" + dataLocation + "\" stop -m fast";
                RunCommand(true);
                if (_exitCode == 0)
                {
                    Console.WriteLine("Stopped");
                }
                else
                {
                    Console.WriteLine("Exit : " + _exitCode);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Loads TableDispatcherSettingsBackupFile.sql from the assembly folder into
        /// DispatchConsoleUTF with psql -f. A non-zero psql exit throws through RunCommand.
        /// </summary>
        public void CreateDispatcherSetting()
        {
            Console.WriteLine("Coniguring settings");
            _utilityName = "psql";
            _command = "-h localhost -p " + m_strPostgresPort + " -U postgres -d DispatchConsoleUTF -f \"" + Path.Combine(_CurrentDirectory, "TableDispatcherSettingsBackupFile.sql") + "\"";
            RunCommand();
        }

        /// <summary>
        /// Loads TableActionsBackupFile.sql from the assembly folder into DispatchConsoleUTF with
        /// psql -f, in the same way as CreateDispatcherSetting.
        /// </summary>
        public void CreateActionTablesBAckup()
        {
            Console.WriteLine("Adding actions");
            _utilityName = "psql";
            _command = "-h localhost -p " + m_strPostgresPort + " -U postgres -d DispatchConsoleUTF -f \"" + Path.Combine(_CurrentDirectory, "TableActionsBackupFile.sql") + "\"";
            RunCommand();
        }

        /// <summary>
        /// Loads SchemaDispatchConsoleUTFBackupFile.sql from the assembly folder. RestoreDB runs it
        /// right after createdb, and RestoreDBSchema runs it when no AUDIT relation exists.
        /// </summary>
        public void CreateSchemaForTheFirstTime()
        {
            Console.WriteLine("Creating first schema");
            _utilityName = "psql";
            // psql runs without -v ON_ERROR_STOP=1. An error in one statement of the file is
            // therefore printed while the rest of the file still runs, and RunCommand only throws
            // when psql itself fails, for example when it cannot connect or cannot open the file.
            _command = "-h localhost -p " + m_strPostgresPort + " -U postgres -d DispatchConsoleUTF -f \"" + Path.Combine(_CurrentDirectory, "SchemaDispatchConsoleUTFBackupFile.sql") + "\"";
            Console.WriteLine(_command);
            RunCommand();
        }

        /// <summary>
        /// The -e option makes createdb echo the SQL it sends. The database gets UTF8 encoding and
        /// the postgres role as owner. createdb fails when the database already exists, so
        /// CheckDBExists drops it first in the DELETEDATABASE case.
        /// </summary>
        public void CreateDatabase()
        {
            _utilityName = "createdb";
            _command = "-e -h localhost -p " + m_strPostgresPort + " -U postgres -E \"UTF8\" -O postgres DispatchConsoleUTF";
            RunCommand();
        }

        /// <summary>
        /// The 7_2 set is added before the 7_4 set, and DBUpgrade runs them in list order, so every
        /// 1xxx step runs before every 2xxx step.
        /// </summary>
        public void PrepareDictionary()
        {
            Prepare_7_2_Dictionary();
            Prepare_7_4_Dictionary();
            _allUpgradeVersions.Add(_dic_7_2_VersionToUpgrade);
            _allUpgradeVersions.Add(_dic_7_4_VersionToUpgrade);
        }

        /// <summary>
        /// Keys run from 2001 to 2013 without gaps. Steps are registered by key, so the order of
        /// the step methods in the class has no effect: Upgrade_2006 and Upgrade_2007, written
        /// last, still run sixth and seventh.
        /// </summary>
        private void Prepare_7_4_Dictionary()
        {
            _dic_7_4_VersionToUpgrade = new Dictionary<int, Func<int>>();
            _dic_7_4_VersionToUpgrade.Add(2001, Upgrade_2001);
            _dic_7_4_VersionToUpgrade.Add(2002, Upgrade_2002);
            _dic_7_4_VersionToUpgrade.Add(2003, Upgrade_2003);
            _dic_7_4_VersionToUpgrade.Add(2004, Upgrade_2004);
            _dic_7_4_VersionToUpgrade.Add(2005, Upgrade_2005);
            _dic_7_4_VersionToUpgrade.Add(2006, Upgrade_2006);
            _dic_7_4_VersionToUpgrade.Add(2007, Upgrade_2007);
            _dic_7_4_VersionToUpgrade.Add(2008, Upgrade_2008);
            _dic_7_4_VersionToUpgrade.Add(2009, Upgrade_2009);
            _dic_7_4_VersionToUpgrade.Add(2010, Upgrade_2010);
            _dic_7_4_VersionToUpgrade.Add(2011, Upgrade_2011);
            _dic_7_4_VersionToUpgrade.Add(2012, Upgrade_2012);
            _dic_7_4_VersionToUpgrade.Add(2013, Upgrade_2013);
        }

        /// <summary>
        /// Keys run from 1001 to 1025 without gaps. A new step must take the next number, because
        /// ExecuteUpgradeFunctions looks up every integer between its start and the last key. A
        /// missing key throws KeyNotFoundException and rolls back the whole upgrade.
        /// </summary>
        private void Prepare_7_2_Dictionary()
        {
            _dic_7_2_VersionToUpgrade = new Dictionary<int, Func<int>>();
            _dic_7_2_VersionToUpgrade.Add(1001, Upgrade_1001);
            _dic_7_2_VersionToUpgrade.Add(1002, Upgrade_1002);
            _dic_7_2_VersionToUpgrade.Add(1003, Upgrade_1003);
            _dic_7_2_VersionToUpgrade.Add(1004, Upgrade_1004);
            _dic_7_2_VersionToUpgrade.Add(1005, Upgrade_1005);
            _dic_7_2_VersionToUpgrade.Add(1006, Upgrade_1006);
            _dic_7_2_VersionToUpgrade.Add(1007, Upgrade_1007);
            _dic_7_2_VersionToUpgrade.Add(1008, Upgrade_1008);
            _dic_7_2_VersionToUpgrade.Add(1009, Upgrade_1009);
            _dic_7_2_VersionToUpgrade.Add(1010, Upgrade_1010);
            _dic_7_2_VersionToUpgrade.Add(1011, Upgrade_1011);
            _dic_7_2_VersionToUpgrade.Add(1012, Upgrade_1012);
            _dic_7_2_VersionToUpgrade.Add(1013, Upgrade_1013);
            _dic_7_2_VersionToUpgrade.Add(1014, Upgrade_1014);
            _dic_7_2_VersionToUpgrade.Add(1015, Upgrade_1015);
            _dic_7_2_VersionToUpgrade.Add(1016, Upgrade_1016);
            _dic_7_2_VersionToUpgrade.Add(1017, Upgrade_1017);
            _dic_7_2_VersionToUpgrade.Add(1018, Upgrade_1018);
            _dic_7_2_VersionToUpgrade.Add(1019, Upgrade_1019);
            _dic_7_2_VersionToUpgrade.Add(1020, Upgrade_1020);
            _dic_7_2_VersionToUpgrade.Add(1021, Upgrade_1021);
            _dic_7_2_VersionToUpgrade.Add(1022, Upgrade_1022);
            _dic_7_2_VersionToUpgrade.Add(1023, Upgrade_1023);
            _dic_7_2_VersionToUpgrade.Add(1024, Upgrade_1024);
            _dic_7_2_VersionToUpgrade.Add(1025, Upgrade_1025);
        }

        /// <summary>
        /// Main entry for restore and upgrade. The psql probe connects to DispatchConsoleUTF
        /// itself, so its query output is never read and only the exit code counts. psql exits with
        /// 2 when the connection fails, which covers a missing database, and that leads to a full
        /// rebuild. Any other exit code, 1 included, counts as an existing database. That database
        /// is dropped and recreated when DELETEDATABASE is True, then patched. Both branches then
        /// read the version, run the steps, and finish with UpdateInfoToDB.
        /// </summary>
        public void CheckDBExists()
        {
            try
            {
                // The config is read first because DeleteDB_config chooses the branch below, and
                // UpdateInfoToDB at the end uses the other config values.
                UpdateConfigDetails();
                _utilityName = "psql";
                _command = "-h localhost -p " + m_strPostgresPort + " -U postgres -c \"select count(*) from pg_catalog.pg_database where datname = 'DispatchConsoleUTF'\" -d DispatchConsoleUTF";
                RunCommand(true);
                if (_exitCode == 2)
                {
                    RestoreDB();
                    ConnectToDb();
                    this.DBUpgrade();
                }
                else
                {
                    //DB exists.
                    if (DeleteDB_config == "True")
                    {
                        // Only the exact, case-sensitive text True reaches this point; true, TRUE
                        // or an empty value keep the existing data. The recreated database is
                        // empty, so RestoreDBSchema below finds no AUDIT relation and loads the
                        // schema file.
                        DropDB();
                        CreateDatabase();
                    }
                    RestoreDBSchema();
                    ConnectToDb();
                    this.DBUpgrade();
                }
                // Runs after DBUpgrade has committed, on the connection DBUpgrade left open. A
                // failure here rolls back only these setting updates, not the schema steps.
                UpdateInfoToDB();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// dropdb removes DispatchConsoleUTF. It fails, and RunCommand throws, while other sessions
        /// are connected to that database. At its call in CheckDBExists, the engine's own
        /// connection has not been opened yet.
        /// </summary>
        private void DropDB()
        {
            _utilityName = "dropdb";
            _command = "-e -h localhost -p " + m_strPostgresPort + " -U postgres DispatchConsoleUTF";
            RunCommand();
        }

        /// <summary>
        /// Reads the six installer keys from DispatchInstaller.config next to the assembly, opened
        /// as a mapped exe config so that its appSettings section is available. A missing file
        /// leaves every *_config value empty without any error. A file missing one key throws with
        /// that key's name, and values read before it stay set. The AllKeys.Contains check is
        /// case-sensitive.
        /// </summary>
        public void UpdateConfigDetails()
        {
            if (File.Exists(Path.Combine(_CurrentDirectory, _installationConfig)))
            {
                String exeConfigPath = Path.Combine(_CurrentDirectory, _installationConfig);
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = exeConfigPath;
                _configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                KeyValueConfigurationCollection settings = _configuration.AppSettings.Settings;

                // Target backup path.
                if (!settings.AllKeys.Contains(TargetBackUpPath))
                {
                    throw new Exception("Target backup path key not found in config.");
                }
                TargetBackUpPath_config = settings[TargetBackUpPath].Value;

                // Target backup space.
                if (!settings.AllKeys.Contains(TargetBackUpSpace))
                {
                    throw new Exception("Target backup space key not found in config.");
                }
                TargetBackUpSpace_config = settings[TargetBackUpSpace].Value;

                // Product version.
                if (!settings.AllKeys.Contains(ProductVersion))
                {
                    throw new Exception("Product version key not found in config.");
                }
                ProductVersion_config = settings[ProductVersion].Value;

                // Map version.
                if (!settings.AllKeys.Contains(MapVersion))
                {
                    throw new Exception("Map version key not found in config.");
                }
                MapVersion_config = settings[MapVersion].Value;

                // Language.
                if (!settings.AllKeys.Contains(Language))
                {
                    throw new Exception("Language key not found in config.");
                }
                Language_config = settings[Language].Value;

                // Delete DB.
                if (!settings.AllKeys.Contains(DeleteDB))
                {
                    throw new Exception("Delete data key not found in config.");
                }
                DeleteDB_config = settings[DeleteDB].Value;
            }
        }
        /// <summary>
        /// Copies five DispatcherSettings values into the *_DB fields. The dictionary indexer
        /// throws KeyNotFoundException when a row is absent. Upgrade steps insert these rows: 1004
        /// adds BACKUPPATH and BACKUPSTORAGESPACE, 1006 adds CURRENTAPPLICATIONVERSION, 1020 adds
        /// MAPVERSION and 1021 adds LANGUAGEID.
        /// </summary>
        private void UpdateDBDetails()
        {
            _backupConfiguration = GetDispatchersSettingsInfoarmation();

            // Target backup path.
            TargetBackUpPath_DB = _backupConfiguration["BACKUPPATH"];

            // Target backup space.
            TargetBackUpSpace_DB = _backupConfiguration["BACKUPSTORAGESPACE"];

            // Product version.
            ProductVersion_DB = _backupConfiguration["CURRENTAPPLICATIONVERSION"];

            // Map version.
            MapVersion_DB = _backupConfiguration["MAPVERSION"];

            // Language.
            Language_DB = _backupConfiguration["LANGUAGEID"];
        }

        /// <summary>
        /// Writes the installer values into DispatcherSettings in one transaction. Backup path and
        /// space are written only when the stored value is empty, so a value already in the
        /// database wins over the config. Language, product version and map version are overwritten
        /// from the config on every successful run. An empty required value throws, and the catch
        /// rolls back every update made here. For example, with no config file, the Language check
        /// throws even when the backup rows already hold values.
        /// </summary>
        private void UpdateInfoToDB()
        {
            UpdateDBDetails();

            if (_odbcConnection.State != ConnectionState.Open)
            {
                _odbcConnection.Open();
            }
            BeginOdbcTransaction();
            try
            {
                if (string.IsNullOrEmpty(TargetBackUpPath_DB))
                {
                    if (!string.IsNullOrEmpty(TargetBackUpPath_config))
                    {
                        // Example: a config value of C:\Data is stored as
                        // C:\Data\DispatcherFullBackup. Path.Combine adds the separator.
                        string backupPath = Path.Combine(TargetBackUpPath_config,"DispatcherFullBackup");
                        Console.WriteLine("Backup Path: " + backupPath);
                        _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='BACKUPPATH'";
                        // Parameters are cleared before each statement because the shared command
                        // may still carry a @value from an earlier check or update.
                        _odbcCommand.Parameters.Clear();
                        _odbcCommand.Parameters.AddWithValue("@value", backupPath);
                        _odbcCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        throw new Exception("TargetBackUpPath is empty in both config and DB");
                    }
                }
                if (string.IsNullOrEmpty(TargetBackUpSpace_DB))
                {
                    if (!string.IsNullOrEmpty(TargetBackUpSpace_config))
                    {
                        _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='BACKUPSTORAGESPACE'";
                        _odbcCommand.Parameters.Clear();
                        _odbcCommand.Parameters.AddWithValue("@value", TargetBackUpSpace_config);
                        _odbcCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        throw new Exception("TargetBackUpSpace is empty in both config and DB");
                    }
                }
                if (!string.IsNullOrEmpty(Language_config))
                {
                    _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='LANGUAGEID'";
                    _odbcCommand.Parameters.Clear();
                    _odbcCommand.Parameters.AddWithValue("@value", Language_config);
                    _odbcCommand.ExecuteNonQuery();
                }
                else
                {
                    throw new Exception("Language is empty in config");
                }

                if (!string.IsNullOrEmpty(ProductVersion_config))
                {
                    _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='CURRENTAPPLICATIONVERSION'";
                    _odbcCommand.Parameters.Clear();
                    _odbcCommand.Parameters.AddWithValue("@value", ProductVersion_config);
                    _odbcCommand.ExecuteNonQuery();
                }
                else
                {
                    throw new Exception("ProductVersion is empty in config");
                }

                if (!string.IsNullOrEmpty(MapVersion_config))
                {
                    _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='MAPVERSION'";
                    _odbcCommand.Parameters.Clear();
                    _odbcCommand.Parameters.AddWithValue("@value", MapVersion_config);
                    _odbcCommand.ExecuteNonQuery();
                }
                else
                {
                    throw new Exception("MapVersion is empty in config");
                }

                CommitTransaction();
            }
            catch
            {
                RollBackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Maps ParamName to ParamValue for the five rows that GetDispatchersSettings selects,
        /// opening the connection first if it is closed. NULL values become empty strings, so
        /// callers test them with IsNullOrEmpty. Dictionary.Add throws if two rows share a
        /// ParamName. No matching rows gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetDispatchersSettingsInfoarmation()
        {
            Dictionary<string, string> paramValues = new Dictionary<string, string>();
            try
            {
                if (_odbcConnection.State == ConnectionState.Closed)
                {
                    _odbcConnection.Open();
                }
                // The reader is disposed before the method returns. Npgsql allows only one open
                // reader per connection, so any later command on this connection would fail while
                // the reader stayed open.
                using (NpgsqlDataReader dr = GetDispatchersSettings())
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            string s = dr["ParamName"].ToString();
                            string t = string.Empty;
                            if (dr["ParamValue"] != null && dr["ParamValue"] != DBNull.Value)
                            {
                                t = dr["ParamValue"].ToString();
                            }
                            paramValues.Add(s, t);
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return paramValues;
        }

        /// <summary>
        /// Runs on the shared command. The caller owns the returned reader and must dispose it
        /// before the next command runs on this connection.
        /// </summary>
        private NpgsqlDataReader GetDispatchersSettings()
        {
            NpgsqlDataReader dataReader = null;
            _odbcCommand.CommandText = "SELECT * FROM \"DispatcherSettings\" WHERE \"ParamName\" IN ('BACKUPPATH','BACKUPSTORAGESPACE','MAPVERSION','LANGUAGEID','CURRENTAPPLICATIONVERSION');";
            dataReader = _odbcCommand.ExecuteReader();
            return dataReader;
        }

        /// <summary>
        /// Closes the connection if needed, then disposes it together with whichever command
        /// _odbcCommand holds at the time. After RetriveDBVersion, that is the command created
        /// there.
        /// </summary>
        public void DisposeObjects()
        {
            if (_odbcConnection.State != ConnectionState.Closed)
            {
                _odbcConnection.Close();
            }
            _odbcConnection.Dispose();
            _odbcCommand.Dispose();
        }

        /// <summary>
        /// Builds a new command for the version query on the existing connection, and keeps it as
        /// _odbcCommand for all later SQL. When no DBSCHEMAVERSION row exists, ExecuteScalar
        /// returns null and Convert.ToInt32 turns that into 0, so every step set runs from its
        /// first key. Stored text such as 1025 parses to 1025. A NULL or non-numeric value throws.
        /// </summary>
        public void RetriveDBVersion()
        {
            String versionQuery = "SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\"='DBSCHEMAVERSION'";
            _odbcCommand = new NpgsqlCommand(versionQuery, _odbcConnection);

            // The connection is opened without a state check, and this throws if it is already
            // open. RestoreDBSchema closes the connection in its finally block for this reason.
            _odbcCommand.Connection.Open();

            _previousDbVersion = Convert.ToInt32(_odbcCommand.ExecuteScalar());

            Console.WriteLine("DBSchema version before upgrade {0}", _previousDbVersion);
        }

        /// <summary>
        /// Starts a Read Committed transaction and attaches it to the current _odbcCommand, so
        /// every later statement on that command joins it until commit or rollback. It needs an
        /// open connection. It must also run after RetriveDBVersion, because that method replaces
        /// the command, and a transaction attached to the old command would not carry over.
        /// </summary>
        public void BeginOdbcTransaction()
        {
            _odbcTransaction = _odbcConnection.BeginTransaction(IsolationLevel.ReadCommitted);
            _odbcCommand.Transaction = _odbcTransaction;
        }

        /// <summary>
        /// Prints the success message for every caller, including the settings-only updates in
        /// UpdateInfoToDB, UpdateBackupDetails and UpdateExportRecordedDefaultFilePath.
        /// </summary>
        public void CommitTransaction()
        {
            _odbcTransaction.Commit();
            Console.WriteLine("Database Have Been Upgraded Successfully");
        }

        /// <summary>
        /// Undoes every statement in the current transaction. PostgreSQL DDL is transactional, so
        /// ALTER TABLE and CREATE TABLE steps are undone too.
        /// </summary>
        public void RollBackTransaction()
        {
            _odbcTransaction.Rollback();
        }

        /// <summary>
        /// Runs all pending steps of all sets in one transaction, committed only after the last
        /// set. Example with stored version 1010: set 1001–1025 is in between, so 1011–1025 run and
        /// the version becomes 1025. Set 2001–2013 is still new because the comparison uses the
        /// stored 1010, so 2001–2013 run and the version becomes 2013. With stored 2013, both sets
        /// are skipped and an empty transaction commits. A failed step rolls back everything,
        /// including the first set's version update.
        /// </summary>
        public void DBUpgrade()
        {
            BeginOdbcTransaction();
            Console.WriteLine("Upgrading begins.");
            foreach (Dictionary<int, Func<int>> dictionary in _allUpgradeVersions)
            {
                Console.WriteLine(@"------------------------------------");
                List<int> dictionaryKeys = new List<int>(dictionary.Keys);
                dictionaryKeys.Sort();
                // The sorted keys give the set's range as their first and last entries. A set with
                // no keys would throw here, so each set needs at least one step.
                ExecutionSequence result = ParseMethod(_previousDbVersion, dictionaryKeys[0], dictionaryKeys[dictionaryKeys.Count - 1]);

                switch (result)
                {
                    case ExecutionSequence.ExecuteCurrent:
                        // Resumes after the stored version. For example, a stored 1010 starts at
                        // 1011.
                        ExecuteUpgradeFunctions(dictionary, _previousDbVersion + 1, dictionaryKeys);
                        break;
                    case ExecutionSequence.NewDictionary:
                        // This set has not been reached yet (the stored version is below its
                        // first key), so it runs from its first key. For example, a stored 1025
                        // runs steps 2001 through 2013.
                        ExecuteUpgradeFunctions(dictionary, dictionaryKeys[0], dictionaryKeys);
                        break;
                    case ExecutionSequence.GotoNextDictionary:
                        break;
                    default:
                        break;
                }
            }
            CommitTransaction();
        }

        /// <summary>
        /// Invokes the steps from beginCount up to the last key in numeric order. On success it
        /// stores the last key as the new schema version. On failure it rolls back the shared
        /// transaction, prints the last step that succeeded, and rethrows.
        /// </summary>
        private void ExecuteUpgradeFunctions(Dictionary<int, Func<int>> dictionary, int beginCount, List<int> dictionaryKeys)
        {
            int lastExecutedStep = 0;
            try
            {
                // The loop counts integers instead of enumerating the keys. A gap in the keys
                // therefore throws KeyNotFoundException, which the catch turns into a rollback.
                for (int i = beginCount; i <= dictionaryKeys[dictionaryKeys.Count - 1]; i++)
                {
                    // Step return values are ignored. A step reports failure only by throwing, for
                    // example an Npgsql exception from ExecuteNonQuery.
                    dictionary[i].Invoke();
                    lastExecutedStep = i;
                    Console.Write(i.ToString() + ";");
                }

                // This is true in both cases that call the method: ExecuteCurrent requires the
                // stored version to be below the last key, and NewDictionary requires it to be
                // below the first key.
                if (_previousDbVersion < dictionaryKeys[dictionaryKeys.Count - 1])
                {
                    UpdateDBVersion(dictionaryKeys[dictionaryKeys.Count - 1]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                RollBackTransaction();
                // Prints 0 when the first step of this call failed, because lastExecutedStep is
                // set only after a step returns.
                Console.WriteLine(lastExecutedStep);
                throw;
            }
        }

        /// <summary>
        /// Classifies the stored version against one set's first and last keys. With the 1001–1025
        /// set, 1001 or 1010 gives ExecuteCurrent, 1025 or 1500 gives GotoNextDictionary, and 0 or
        /// 999 gives NewDictionary.
        /// </summary>
        private ExecutionSequence ParseMethod(int previousVersion, int dictionaryFirstItem, int dictionaryLastItem)
        {
            // A version equal to the first key means that step is done, so the set resumes after it.
            if (previousVersion >= dictionaryFirstItem && previousVersion < dictionaryLastItem)
            {
                return ExecutionSequence.ExecuteCurrent; // In between
            }
            else if (previousVersion >= dictionaryLastItem)
            {
                return ExecutionSequence.GotoNextDictionary;
            }
            else
            {
                return ExecutionSequence.NewDictionary; // New dictionary    
            }
        }

        /// <summary>
        /// Adds three DispatcherSettings rows with fixed values. Like every 1xxx step, it inserts
        /// without checking for an existing row, while most 2xxx steps check first with
        /// CheckIfValuesExist.
        /// </summary>
        public int Upgrade_1001()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('WYUPDATEEXPIRYINTERVAL', '86400')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('WYUPDATESERVERPATH', 'http://192.168.5.80:8080/poc-client-upgrade/win-dispatch-client/wyserver.wys')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('WYUPDATEUPGRADEPATH', 'http://192.168.5.80:8080/poc-client-upgrade/win-dispatch-client')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1002()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('WAKEUPTRIGGER', '300')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// GroupState is dropped and added again, so its old values are lost. ADD COLUMN without a
        /// default leaves existing rows NULL, and the default of 1 set afterwards applies only to
        /// rows inserted later. MonitoredGroups is emptied, then CallNotificationID is recreated as
        /// bigserial NOT NULL, so new rows take values from its sequence. The LocalGroupMembers
        /// primary key fails if duplicate pairs exist, which aborts the whole upgrade.
        /// </summary>
        public int Upgrade_1003()
        {
            _odbcCommand.CommandText = "ALTER TABLE \"LocalGroupMembers\" ADD PRIMARY KEY (\"ADGroupID\", \"GroupMember\");";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"LocalGroup\" DROP COLUMN \"GroupState\";";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"LocalGroup\" ADD COLUMN \"GroupState\" integer;";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"LocalGroup\" ALTER COLUMN \"GroupState\" SET DEFAULT 1;";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "DELETE FROM \"MonitoredGroups\";";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"MonitoredGroups\" DROP COLUMN \"CallNotificationID\";";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"MonitoredGroups\" ADD COLUMN \"CallNotificationID\" bigserial NOT NULL;";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = 'MM/dd/yy' WHERE \"ParamName\" = 'DATEFORMAT';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// BACKUPPATH and BACKUPSTORAGESPACE are inserted without a ParamValue. When that value is
        /// NULL, GetDispatchersSettingsInfoarmation reads it as empty and UpdateInfoToDB fills it
        /// from the config. The two time settings use UTC in ddMMyyyy form, eight digits with no
        /// separators; step 1008 rewrites them with hours and minutes. BackupLogs is created here
        /// with BackupID as its primary key.
        /// </summary>
        public int Upgrade_1004()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('PAGESIZE', '100')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\") VALUES ('BACKUPPATH')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\") VALUES ('BACKUPSTORAGESPACE')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LASTBACKUPTIME', '" + DateTime.UtcNow.ToString("ddMMyyyy") + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ARCHIVALINTERVAL', '7')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('BACKUPTIMEOFTHEDAY', '0')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LASTARCHIVALTIME', '" + DateTime.UtcNow.ToString("ddMMyyyy") + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "CREATE TABLE \"BackupLogs\" (\"BackupID\" character varying CONSTRAINT \"PrimaryKey_BackupID\" PRIMARY KEY, \"BackupTime\" timestamp without time zone NOT NULL, \"BackupLocation\" character varying, \"BackupType\" integer, \"Sequence\" integer, \"Version\" integer);";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1005()
        {
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (27,'GETSUBSCRIBERCONFIGURATION')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (28,'MAXMEMBERFORADHOCCALL')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (29,'ENGINECAPABILITIES')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (30,'WAKEUPTRIGGER')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '900' WHERE \"ParamName\" = 'GPSEXPIRY';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// CURRENTAPPLICATIONVERSION starts empty here; step 1008 sets it and UpdateInfoToDB
        /// overwrites it from the config. BackupLogs.Version becomes text so that step 1007 can
        /// insert '0' as a string. AuditID and RecorderID are widened to bigint.
        /// </summary>
        public int Upgrade_1006()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('CURRENTAPPLICATIONVERSION', '')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('BACKEDUPAPPLICATIONVERSION', '')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"BackupLogs\" ALTER COLUMN \"Version\" TYPE character varying;";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"AUDIT\" ALTER COLUMN \"AuditID\" TYPE bigint;";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"CallRecordings\" ALTER COLUMN \"RecorderID\" TYPE bigint;";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Seeds one BackupLogs row for each BackupType 0, 1 and 2, with fixed BackupIDs, Sequence
        /// 0 and Version '0'. BackupID is the primary key from step 1004, so each ID can be
        /// inserted only once. The UTC time is written as yyyy-MM-dd HH:mm:ss text, which
        /// PostgreSQL casts to the timestamp column. The step also adds actions 31 to 37 and the
        /// IsCamped column.
        /// </summary>
        int Upgrade_1007()
        {
            string res = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            _odbcCommand.CommandText = "INSERT INTO \"BackupLogs\" (\"BackupID\", \"BackupType\", \"Sequence\", \"Version\", \"BackupTime\") VALUES ('00989EA5-BD4C-4C37-A9F8-CABD8148613A', 0, 0, '0', '" + res + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"BackupLogs\" (\"BackupID\", \"BackupType\", \"Sequence\", \"Version\", \"BackupTime\") VALUES ('0844217C-3FA3-452E-8594-E2A71DAA3A17', 1, 0, '0', '" + res + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"BackupLogs\" (\"BackupID\", \"BackupType\", \"Sequence\", \"Version\", \"BackupTime\") VALUES ('CECF3C16-9B60-4CF8-9686-A3DFF26C8324', 2, 0, '0', '" + res + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (31,'CALLALERTNOTIFICATION')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (32,'GPSEXPIRY')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (33,'ALERTEXPIRY')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (34,'MONITORGROUP')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (35,'CAMPEDGROUP')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (36,'BACKUP')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (37,'ARCHIVAL')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"MonitoredGroups\" ADD COLUMN \"IsCamped\" boolean;";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Both time settings become ddMMyyyyHHmm, twelve digits, replacing the eight-digit form
        /// from step 1004. DateTime.UtcNow is read separately for each one, so the two values can
        /// differ across a minute boundary. CURRENTAPPLICATIONVERSION gets a fixed value that
        /// UpdateInfoToDB later replaces from the config.
        /// </summary>
        public int Upgrade_1008()
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '0' WHERE \"ParamName\" = 'BACKEDUPAPPLICATIONVERSION';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '1' WHERE \"ParamName\" = 'BACKUPINTERVAL';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '1.6' WHERE \"ParamName\" = 'CURRENTAPPLICATIONVERSION';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '" + DateTime.UtcNow.ToString("ddMMyyyyHHmm") + "' WHERE \"ParamName\" = 'LASTARCHIVALTIME';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '" + DateTime.UtcNow.ToString("ddMMyyyyHHmm") + "' WHERE \"ParamName\" = 'LASTBACKUPTIME';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Widens the audit, alert, call-log and notification text columns to 9000 characters;
        /// changing to a longer varchar keeps existing data. The false default for IsCamped applies
        /// only to rows inserted afterwards, so rows that already exist keep NULL.
        /// </summary>
        public int Upgrade_1009()
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '12' WHERE \"ParamName\" = 'ALERTEXPIRY';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"AUDIT\" ALTER COLUMN \"Message\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"Alerts\" ALTER COLUMN \"PeerMDN\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"Alerts\" ALTER COLUMN \"PeerName\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"CallLogs\" ALTER COLUMN \"PeerName\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"CallLogs\" ALTER COLUMN \"PeerMDN\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"CallNotifications\" ALTER COLUMN \"PeerName\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"CallNotifications\" ALTER COLUMN \"PeerMDN\" TYPE character varying(9000);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"MonitoredGroups\" ALTER COLUMN \"IsCamped\" SET DEFAULT 'false'";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Inserts the two font settings and changes MAPRETRYINTERVAL. If that row does not exist,
        /// the UPDATE matches nothing and raises no error.
        /// </summary>
        public int Upgrade_1010()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('APPLICATIONFONT', 'Microsoft Sans Serif, 8.5pt')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('HEADERFONT', 'Microsoft Sans Serif, 8.5pt')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '120' WHERE \"ParamName\" = 'MAPRETRYINTERVAL';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Registers action 38 and lowers PAGESIZE from the 100 set in step 1004 to 50.
        /// </summary>
        public int Upgrade_1011()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ISMAPLICENCED', '1')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('PARTIALSERVICE', 'false')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (38,'PARTIALSERVICE')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '50' WHERE \"ParamName\" = 'PAGESIZE';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// LASTREPORTINGTIME is yesterday's UTC date at midnight. Because .Date drops the time of
        /// day, the ddMMyyyyHHmm text ends in 0000 on every run.
        /// </summary>
        public int Upgrade_1012()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('REPORTFORMAT', '00')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('REPORTINTERVAL', '1')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LASTREPORTINGTIME', '" + DateTime.UtcNow.AddDays(-1).Date.ToString("ddMMyyyyHHmm") + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('REPORTINGTIMEOFTHEDAY', '00')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Creates the LogsBackup table and starts LASTLOGBACKUPTIME at the current UTC time in
        /// ddMMyyyyHHmm form, with LOGBACKUPINTERVAL at 120.
        /// </summary>
        public int Upgrade_1013()
        {
            string res = DateTime.UtcNow.ToString("ddMMyyyyHHmm");
            _odbcCommand.CommandText = "CREATE TABLE \"LogsBackup\" (\"ID\" character varying CONSTRAINT \"PrimaryKey_ID\" PRIMARY KEY, \"Time\" timestamp without time zone NOT NULL, \"Type\" integer, \"Status\" integer, \"Module\" integer, \"FileName\" character varying);";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LASTLOGBACKUPTIME', '" + res + "')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LOGBACKUPINTERVAL', '120')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Adds action 39 together with the two expiry settings, without existence checks.
        /// </summary>
        public int Upgrade_1014()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('CONTACTDELETIONEXPIRY', '60')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (39,'DELETECONTACTEXPIRY')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('MAPSERVICELOADEXPIRY', '30')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1015()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('SCHEDULEDREPORTTYPE', '0')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('PUSHTOTALK', '1')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1016()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('SHOWEXCEPTION', '1')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1017()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ENABLEPERIODICLOGBACKUP', '0')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Changes GPSEXPIRY from the 900 set in step 1005 to 15.
        /// </summary>
        public int Upgrade_1018()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('NETWORKDOWNTIMER', '5')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '15' WHERE \"ParamName\" = 'GPSEXPIRY';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// IsGroup is added with its default in the same statement, so PostgreSQL fills existing
        /// LastMapMembers rows with false. Steps 1003 and 1009 set the default in a separate
        /// statement, which leaves existing rows NULL.
        /// </summary>
        public int Upgrade_1019()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LOGLEVEL', '2')";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "ALTER TABLE \"LastMapMembers\" ADD COLUMN \"IsGroup\" boolean default 'false';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Renames the ENABLEPERIODICLOGBACKUP row from step 1017 by changing its ParamName, then
        /// sets the value under the new name; the two updates must stay in this order. MAPVERSION
        /// is inserted without a value for UpdateInfoToDB to fill.
        /// </summary>
        public int Upgrade_1020()
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamName\" = 'LOGBACKUPSERVICEMODE' WHERE \"ParamName\" = 'ENABLEPERIODICLOGBACKUP';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '0' WHERE \"ParamName\" = 'LOGBACKUPSERVICEMODE';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\") VALUES ('MAPVERSION');";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// LANGUAGEID is inserted empty. UpdateDBDetails needs this row to exist, and
        /// UpdateInfoToDB writes the config language into it.
        /// </summary>
        public int Upgrade_1021()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\") VALUES ('LANGUAGEID');";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1022()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('PRESENCELOCATIONUPDATEINTERVAL', '15')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Step 2001 repeats this update, which leaves the same value when both steps run.
        /// </summary>
        public int Upgrade_1023()
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = 'False' WHERE \"ParamName\" = 'AUTOTRACK';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        public int Upgrade_1024()
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '64.2276' WHERE \"ParamName\" = 'DEFAULTLATITUDE';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '0.27174' WHERE \"ParamName\" = 'DEFAULTLONGITUDE';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '2' WHERE \"ParamName\" = 'DEFAULTZOOM';";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Step 2002 inserts the same row only when it is missing, so a database that has passed
        /// 1025 does not get a second one.
        /// </summary>
        public int Upgrade_1025()
        {
            _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ENABLETONES', '1|1|1')";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Unlike the 1xxx steps, these inserts run only when CheckIfValuesExist counts no matching
        /// row, so rows that are already present are not duplicated. EventID is compared as text,
        /// so the string "40" matches the integer 40.
        /// </summary>
        public int Upgrade_2001()
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = 'False' WHERE \"ParamName\" = 'AUTOTRACK';";
            _odbcCommand.ExecuteNonQuery();
            if (CheckIfValuesExist("Actions", "EventID", "40") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (40,'AUDIODEVICEINFO')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "PRESENCELOCATIONUPDATEINTERVAL") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('PRESENCELOCATIONUPDATEINTERVAL', '15')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        public int Upgrade_2002()
        {
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ENABLETONES") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ENABLETONES', '1|1|1')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        /// <summary>
        /// CheckIfTableExist compares the exact, case-sensitive relation name. The quoted CREATE
        /// TABLE stores MapColorSettings with its capitals, so the check and the create agree.
        /// </summary>
        public int Upgrade_2003()
        {
            if (CheckIfTableExist("MapColorSettings") == 0)
            {
                _odbcCommand.CommandText = "Create table \"MapColorSettings\" (\"Id\" character varying, \"Color\" character varying, \"Type\" int,\"DispatcherId\" character varying);";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        public int Upgrade_2004()
        {
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "EXPORTRECORDFILEPATH") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\") VALUES ('EXPORTRECORDFILEPATH')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "EXPORTRECORDFILETYPE") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('EXPORTRECORDFILETYPE', '1')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        public int Upgrade_2005()
        {
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "IPATONENAME") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('IPATONENAME', 'SET')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "MCATONENAME") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('MCATONENAME', 'SET')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "CALLTONE") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('CALLTONE', 'TRUE')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "OTHERTONE") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('OTHERTONE', 'TRUE')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        /// <summary>
        /// Adds GroupName with no existence check, so this step throws if the column already
        /// exists. Step 2009 relies on this column.
        /// </summary>
        public int Upgrade_2008()
        {
            _odbcCommand.CommandText = "ALTER TABLE \"CallLogs\" ADD COLUMN \"GroupName\" varchar(100);";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// DeliveryReport is added together with its default, so existing CallLogs rows get 'Not
        /// Available'. Rows with CallType 3 and a NULL or empty GroupName are then set to
        /// 'Unknown'.
        /// </summary>
        public int Upgrade_2009()
        {
            _odbcCommand.CommandText = "ALTER TABLE \"CallLogs\" ADD COLUMN \"DeliveryReport\" character varying DEFAULT 'Not Available';";
            _odbcCommand.ExecuteNonQuery();
            _odbcCommand.CommandText = "UPDATE \"CallLogs\" SET \"GroupName\" = 'Unknown' WHERE \"CallType\" = 3 and (\"GroupName\" IS NULL OR \"GroupName\" = '');";
            _odbcCommand.ExecuteNonQuery();
            return 0;
        }

        /// <summary>
        /// Inserts three device settings, each with a fixed braced value and a ParamDescription,
        /// and each only when the row is missing.
        /// </summary>
        public int Upgrade_2010()
        {
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "DEVICE_AUDIO_INPUT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\",\"ParamDescription\") VALUES ('DEVICE_AUDIO_INPUT', '{0000000-0000000-00000-00000000}','Audio Input Device Guid')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "DEVICE_AUDIO_OUTPUT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\",\"ParamDescription\") VALUES ('DEVICE_AUDIO_OUTPUT', '{0000000-0000000-00000-00000000}','Audio Output Device Guid')";
                _odbcCommand.ExecuteNonQuery();
            }
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "DEVICE_HID_PTT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\",\"ParamDescription\") VALUES ('DEVICE_HID_PTT', '{0000000-0000000-00000-00000000}','PTT device Vendor and Product Id')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        /// <summary>
        /// Flips EXPORTRECORDFILETYPE between 0 and 1: a stored 0 becomes 1 and any other number
        /// becomes 0, so the 1 inserted by step 2004 ends up as 0. A missing row gives null, which
        /// converts to 0, and the update then matches nothing. An empty or non-numeric value makes
        /// Convert.ToInt32 throw, which rolls back the upgrade.
        /// </summary>
        public int Upgrade_2011()
        {
            _odbcCommand.CommandText = "SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\"='EXPORTRECORDFILETYPE'";
            if (Convert.ToInt32(_odbcCommand.ExecuteScalar()) == 0)
            {
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" =\'1\' WHERE \"ParamName\" = 'EXPORTRECORDFILETYPE'";
                _odbcCommand.ExecuteNonQuery();
            }
            else
            {
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\" =\'0\' WHERE \"ParamName\" = 'EXPORTRECORDFILETYPE'";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        public int Upgrade_2012()
        {
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "MAPRADIUSTYPE") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('MAPRADIUSTYPE',  '1')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        /// <summary>
        /// Each setting and action here is added only when absent, so the step can meet a database
        /// that already holds some of them and still add the rest.
        /// </summary>
        public int Upgrade_2013()
        {

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "TONES_ON_CALL") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('TONES_ON_CALL', '0')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "TOAST_MESSAGE_ENABLED") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('TOAST_MESSAGE_ENABLED', '1')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("Actions", "EventID", "41") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (41,'LOCAL_OPERATIONS')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("Actions", "EventID", "42") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (42,'SERVER_OPERATIONS')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("Actions", "EventID", "43") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"Actions\" (\"EventID\",\"ActionName\") VALUES (43,'NETWORK_OPERATIONS')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ISALERTREMINDERENABLED") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ISALERTREMINDERENABLED', '1')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ALERTREMINDERDURATION") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ALERTREMINDERDURATION',  '20')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ALERTREMINDERFREQUENCY") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ALERTREMINDERFREQUENCY',  '20')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ALERTREMINDERREPEATCOUNT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ALERTREMINDERREPEATCOUNT',  '1')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "LcmsFlag") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LcmsFlag', '0')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "LcmsUpgradePath") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LcmsUpgradePath', '0')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "LcmsDontShwDeviceMsgFlag") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LcmsDontShwDeviceMsgFlag', '0')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "LcmsDontShwClientMsgFlag") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LcmsDontShwClientMsgFlag', '0')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "LcmsDontShwUpdateAvailMsgFlag") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('LcmsDontShwUpdateAvailMsgFlag', '0')";
                _odbcCommand.ExecuteNonQuery();
            }
            return 0;
        }

        /// <summary>
        /// Returns the number of rows inserted, 1 or 0, where the other steps return 0.
        /// ExecuteUpgradeFunctions ignores the value.
        /// </summary>
        public int Upgrade_2007()
        {
            int res = 0;
            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ALERTFILTERTYPE") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ALERTFILTERTYPE', '1')";
                res = _odbcCommand.ExecuteNonQuery();
            }
            return res;
        }

        /// <summary>
        /// The table command holds two SQL statements, CREATE TABLE and ALTER TABLE … OWNER TO
        /// postgres, sent in one ExecuteNonQuery. Both are skipped when any relation named
        /// OnDemandLocationMembers already exists.
        /// </summary>
        public int Upgrade_2006()
        {
            if (CheckIfTableExist("OnDemandLocationMembers") == 0)
            {
                _odbcCommand.CommandText = "CREATE TABLE \"OnDemandLocationMembers\"( \"ID\" bigint, \"DispatcherId\" integer,  \"PeerMDN\" character varying, \"PeerName\" character varying, \"StartDateTime\" timestamp without time zone, \"EndDateTime\" timestamp without time zone, \"Interval\" integer, \"Duration\" integer, \"IsHistory\" boolean, \"Type\" integer,CONSTRAINT \"ID_PRIMARY_KEY\" PRIMARY KEY (\"ID\" ))WITH (  OIDS=FALSE);ALTER TABLE \"OnDemandLocationMembers\"  OWNER TO postgres;";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ONDEMANDDURATION") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ONDEMANDDURATION', '3600')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ONDEMANDINTERVAL") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ONDEMANDINTERVAL', '300')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ODLMAXCONTINIOUSCOUNT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ODLMAXCONTINIOUSCOUNT', '100')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ODLMAXSNAPSHOTCOUNT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ODLMAXSNAPSHOTCOUNT', '100')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ODLMAXMEMBERCOUNT") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ODLMAXMEMBERCOUNT', '20')";
                _odbcCommand.ExecuteNonQuery();
            }

            if (CheckIfValuesExist("DispatcherSettings", "ParamName", "ONDEMANDGUARDTIME") == 0)
            {
                _odbcCommand.CommandText = "INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES ('ONDEMANDGUARDTIME', '180')";
                _odbcCommand.ExecuteNonQuery();
            }

            return 0;
        }

        /// <summary>
        /// Fills in what an existing database lacks. It loads the schema file when no AUDIT
        /// relation exists, then the actions file or the settings file when that table is empty.
        /// The files run through psql on its own connection, and each check here runs after the
        /// previous load, so freshly loaded tables are seen. CheckTableRows selects from the table
        /// directly, so a missing Actions or DispatcherSettings table raises an error instead of
        /// counting 0.
        /// </summary>
        private void RestoreDBSchema()
        {
            try
            {
                if (_odbcConnection.State == ConnectionState.Closed)
                {
                    _odbcConnection.Open();
                }

                if (CheckIfTableExist("AUDIT") == 0)
                {
                    CreateSchemaForTheFirstTime();
                }

                if (CheckTableRows("Actions") == 0)
                {
                    CreateActionTablesBAckup();
                }

                if (CheckTableRows("DispatcherSettings") == 0)
                {
                    CreateDispatcherSetting();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Closed here because ConnectToDb, the next call in CheckDBExists, opens the
                // connection without checking whether it is already open.
                if (_odbcConnection.State == ConnectionState.Open)
                {
                    _odbcConnection.Close();
                }
            }
        }

        /// <summary>
        /// The table name goes inside double quotes, so it must match the stored case exactly.
        /// COUNT returns bigint, which is parsed from its text form into int.
        /// </summary>
        private int CheckTableRows(string tableName)
        {
            _odbcCommand.CommandText = "SELECT COUNT (*) FROM \"" + tableName + "\";";
            int rows = int.Parse(_odbcCommand.ExecuteScalar().ToString());
            return rows;
        }

        public int CheckIfValuesExist(string tableName, string columnName, string columnValue)
        {
            _odbcCommand.CommandText = "SELECT COUNT (*) FROM \"" + tableName + "\" WHERE \"" + columnName + "\"::text = @value;";
            _odbcCommand.Parameters.Clear();
            _odbcCommand.Parameters.AddWithValue("@value", columnValue ?? string.Empty);
            int rows = int.Parse(_odbcCommand.ExecuteScalar().ToString());
            return rows;
        }

        /// <summary>
        /// Counts pg_class entries with exactly this name. That includes relations of every kind,
        /// such as indexes and sequences, in every schema, so the count can exceed 1; callers only
        /// compare it with 0.
        /// </summary>
        public int CheckIfTableExist(string tableName)
        {
            _odbcCommand.CommandText = "SELECT COUNT (relname) FROM pg_class WHERE relname = @tableName;";
            _odbcCommand.Parameters.Clear();
            _odbcCommand.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);
            int count = int.Parse(_odbcCommand.ExecuteScalar().ToString());
            return count;
        }

        /// <summary>
        /// Counts information_schema.columns rows for the table and column pair, across every
        /// schema visible to the connected user. Both names are compared exactly.
        /// </summary>
        public int CheckIfColumnExists(string tableName, string columnName)
        {
            _odbcCommand.CommandText = "SELECT COUNT (*) FROM information_schema.columns WHERE table_name=@tableName and column_name=@columnName;";
            _odbcCommand.Parameters.Clear();
            _odbcCommand.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);
            _odbcCommand.Parameters.AddWithValue("@columnName", columnName ?? string.Empty);
            int count = int.Parse(_odbcCommand.ExecuteScalar().ToString());
            return count;
        }

        /// <summary>
        /// Runs on the shared command inside DBUpgrade's transaction, so the new version is
        /// committed or rolled back together with the steps. In the stored-1010 example, the value
        /// becomes 1025 and then 2013 before the commit.
        /// </summary>
        private void UpdateDBVersion(int currentVersion)
        {
            _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"='" + currentVersion + "' WHERE \"ParamName\"='DBSCHEMAVERSION'";
            _odbcCommand.ExecuteNonQuery();
            Console.WriteLine("\nDBSchema version after upgrade {0}", currentVersion);
        }

        /// <summary>
        /// Writes m_strBackupPath and m_strTargetSpace, which the caller sets first, into
        /// BACKUPPATH and BACKUPSTORAGESPACE in one transaction. Null fields are written as empty
        /// strings. Returns 0 when both updates commit; any failure rolls back and rethrows, so no
        /// other value is returned.
        /// </summary>
        public int UpdateBackupDetails()
        {
            if (_odbcConnection.State != ConnectionState.Open)
            {
                _odbcConnection.Open();
            }
            BeginOdbcTransaction();
            try
            {
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='BACKUPPATH'";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@value", m_strBackupPath ?? string.Empty);
                _odbcCommand.ExecuteNonQuery();
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='BACKUPSTORAGESPACE'";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@value", m_strTargetSpace ?? string.Empty);
                _odbcCommand.ExecuteNonQuery();
                CommitTransaction();
                return 0;
            }
            catch
            {
                RollBackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Takes its value from m_strBackupPath, the same field that UpdateBackupDetails writes as
        /// BACKUPPATH, so the export folder has to be placed in that field before the call. Runs in
        /// its own transaction and returns 0 on commit.
        /// </summary>
        public int UpdateExportRecordedDefaultFilePath()
        {
            if (_odbcConnection.State != ConnectionState.Open)
            {
                _odbcConnection.Open();
            }
            BeginOdbcTransaction();
            try
            {
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='EXPORTRECORDFILEPATH'";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@value", m_strBackupPath ?? string.Empty);
                _odbcCommand.ExecuteNonQuery();
                CommitTransaction();
                return 0;
            }
            catch
            {
                RollBackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Sends both UPDATE statements in one command text, with _applivationVersion and
        /// _mapVersion as parameters and null written as an empty string. It starts no transaction
        /// of its own. If a row does not exist, the UPDATE matches nothing and raises no error, so
        /// that value is simply not stored.
        /// </summary>
        public void AddApplicationAndMapVersion()
        {
            try
            {
                if (_odbcConnection.State != ConnectionState.Open)
                {
                    _odbcConnection.Open();
                }

                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@appVersion WHERE \"ParamName\"='CURRENTAPPLICATIONVERSION'; " +
                                            "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@mapVersion WHERE \"ParamName\"='MAPVERSION'; ";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@appVersion", _applivationVersion ?? string.Empty);
                _odbcCommand.Parameters.AddWithValue("@mapVersion", _mapVersion ?? string.Empty);
                _odbcCommand.ExecuteNonQuery();

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Writes _languageID into LANGUAGEID, opening the connection first if needed. Step 1021
        /// creates that row; without it, nothing changes and no error is raised.
        /// </summary>
        public void AddLanguageID()
        {
            try
            {
                if (_odbcConnection.State != ConnectionState.Open)
                {
                    _odbcConnection.Open();
                }

                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"=@value WHERE \"ParamName\"='LANGUAGEID';";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@value", _languageID ?? string.Empty);
                _odbcCommand.ExecuteNonQuery();

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
