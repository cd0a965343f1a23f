/*
 * Runs the PostgreSQL command-line tools (createdb, dropdb, pg_dump, pg_restore, psql) and a
 * shared Npgsql connection to back up, restore and archive the application database, and to write
 * audit rows. ArchiveDB drives archiving as a fixed chain: create a temporary database, copy the
 * live schema and the Actions and DispatcherInfo rows into it, build a select and delete query per
 * archived table for rows older than a cutoff, copy those rows across with server-side COPY
 * through a shared file, dump the temporary database to the archive file, delete the same rows
 * from live in one psql call, and finally drop the temporary database. Every tool call goes
 * through RunPostgresUtility, which reads the password field, so each public entry point that runs
 * a tool stores the password before its first call. Each archive step maps a nonzero exit code to
 * its own fixed code in _errorCode and throws FailedToArchiveException with the command text as
 * detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Diagnostics;
using System.IO;
using System.Management;
using Npgsql;

using System.Data.Odbc;
using Microsoft.Win32;
using System.Reflection;
using System.Xml;

namespace BackupRestoreLibrary
{   
    public class BackupRestore
    {
        #region Constants
        /// <summary>
        /// Set in the constructor from the shared bin path; ArchiveDB takes its parent folder to
        /// locate the sibling data folder.
        /// </summary>
        public string PostgresPath { get { return this._postgresPath; } }

        /// <summary>
        /// Both registry paths hold the same subkey text, so the 32/64-bit choice in the
        /// constructor yields the same key under HKEY_CURRENT_USER either way.
        /// </summary>
        private const string DispatchConsoleApplicationPath32 = @"SOFTWARE\Brinetec Networks\Dispatch Console";
        private const string DispatchConsoleApplicationPath64 = @"SOFTWARE\Brinetec Networks\Dispatch Console";
        /// <summary>
        /// These three keys are written into the appSettings section of the installer config by
        /// RestoreCompleteDataBase.
        /// </summary>
        private const string UpgradeDatabaseParam = "UPGRADE_DATABASE";
        private const string RestoreDatabaseParam = "RESTORE_REQUIRED";
        private const string DatabaseBackupPathParam = "BACKUP_FILE_PATH";

        #endregion

        #region Fields
        private string _connectionString;

        /// <summary>
        /// Despite the names these are Npgsql objects; one connection and one command are shared by
        /// every SQL method here, and each method opens and closes the connection itself.
        /// </summary>
        private NpgsqlConnection _odbcConnection;
        private NpgsqlCommand _odbcCommand;
        private NpgsqlTransaction _odbcTransaction;

        private RegistryKey _objRegistryKey;

        /// <summary>
        /// Copied into PGPASSWORD before each tool run; the constructor does not set it, so it
        /// stays null until a public entry point stores the caller's password.
        /// </summary>
        private string _postgresPassword;
        /// <summary>
        /// Filled by GetPostgresDetailsFromRegistry from the shared port setting and inserted into
        /// most tool command lines.
        /// </summary>
        private string _postgresPort;
        private string _postgresPath;

        private bool _is64BitOperatingSystem;
        /// <summary>
        /// Static cache for CurrentPath, so it is shared by all instances.
        /// </summary>
        static private string _currentPath;
        private string _tempDatabaseName;
        /// <summary>
        /// Folder for the intermediate dispatchtemp.backup and dispatchtemp.sql files; chosen once
        /// per ArchiveDB run.
        /// </summary>
        private string _tempFilePath;
        private string _dispatcherRegistery = string.Empty;

        /// <summary>
        /// Filled lazily by GetDispatcherID; stays empty when DispatcherInfo has no row with a
        /// non-empty id.
        /// </summary>
        private string _dispatcherId = string.Empty;
        /// <summary>
        /// Set only by CanAudit, which falls back to the current Windows account name; CreateAudit
        /// writes whatever it holds.
        /// </summary>
        private string _dispatcherName = string.Empty;

        /// <summary>
        /// Result of the last tool step: 0 on success, otherwise the step's own code (100 to 109 in
        /// the archive path).
        /// </summary>
        private int _errorCode;
        /// <summary>
        /// Rebuilt on every ArchiveDB call; cleared first so a second run on the same instance does
        /// not copy or delete a table twice.
        /// </summary>
        private List<ArchivalTable> _archivalTables = new List<ArchivalTable>();
        #endregion

        #region Constructor
        /// <summary>
        /// The port is read first because the later fields do not depend on it but every tool
        /// command does; the connection is created here but not opened.
        /// </summary>
        public BackupRestore()
        {
            GetPostgresDetailsFromRegistry();
            this._connectionString = DispatcherShared.SharedProperties.PGConnectionString;
            this._odbcConnection = new NpgsqlConnection(this._connectionString);
            this._odbcCommand = new NpgsqlCommand();
            this._odbcCommand.Connection = this._odbcConnection;
            _is64BitOperatingSystem = DispatcherShared.OsVersionHelper.Is64BitOperatingSystem();
            _dispatcherRegistery = (_is64BitOperatingSystem == false ? DispatchConsoleApplicationPath32 : DispatchConsoleApplicationPath64);
            _postgresPath = DispatcherShared.SharedProperties.PostgresBinPath;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Each read queries DispatcherInfo through the shared connection; the result is true only
        /// when a non-empty DispatcherID was found, and the display name is filled as a side
        /// effect.
        /// </summary>
        public bool CanAudit
        {
            get
            {
                GetDispatcherID(FetchMACID());
                if (string.IsNullOrEmpty(this._dispatcherName))
                {
                    this._dispatcherName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                }

                if (string.IsNullOrEmpty(this._dispatcherId))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Caches the folder of the executing assembly on first read; the setter has no body, so
        /// assignments have no effect.
        /// </summary>
        public static string CurrentPath
        {
            get
            {
                if (string.IsNullOrEmpty(_currentPath))
                {                    
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    _currentPath = path;
                    return _currentPath;
                }
                return _currentPath;
            }
            set { }
        }

        /// <summary>
        /// Set by ArchiveDB from the shared database name and used as the source of the schema and
        /// prerequisite dumps.
        /// </summary>
        public string LiveDatabaseName { get; set; }
        #endregion


        /// <summary>
        /// Data-only (-a) restore of the six archived tables from a custom-format archive into
        /// dbName; a tool failure does not throw but returns 109, while a failure to start the tool
        /// propagates.
        /// </summary>
        public int RestoreArchivalFile(string tempArchivalFile, string dbName, string strPassword)
        {
            try
            {
                this._postgresPassword = strPassword;

                // The archive also carries DispatcherInfo (for the archival viewer); only the archived tables go back,
                // the live database has its own DispatcherInfo row.
                string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c -a -v -t AUDIT -t Alerts -t CallNotifications -t LocationData -t CallLogs -t CallRecordings -d " + dbName + " " + "\"" + tempArchivalFile + "\"";
                int exitCode = this.RunPostgresUtility("pg_restore", strArguments);
                this._errorCode = exitCode == 0 ? exitCode : 109;
            }
            catch (Exception)
            {
                throw;
            }

            return this._errorCode;
        }

        /// <summary>
        /// The steps must run in this order: the schema restore needs the database, the
        /// prerequisite dump overwrites the same dispatchtemp.backup file the schema step used, and
        /// the archived rows are copied only after the schema exists. Returns _errorCode, which is
        /// 0 after a full run.
        /// </summary>
        public int ArchiveDB(string tempDBName,string archivalPath,string strPassword, string endDate,string fileName)
        {
            try
            {
                _postgresPassword = strPassword;
                _tempDatabaseName = tempDBName;
                _archivalTables.Clear();                

                // For a bin path such as C:\pg\bin the intermediate folder becomes C:\pg\data.
                DirectoryInfo objDirInfo = new DirectoryInfo(_postgresPath);
                _tempFilePath = Path.Combine(objDirInfo.Parent.FullName, "data");
                // The server writes and reads the COPY file itself, so without the bundled data folder a folder
                // both the server and this program reach is used.
                if (!Directory.Exists(_tempFilePath))
                {
                    _tempFilePath = Path.GetTempPath();
                }
                                
                // Read here rather than in the constructor, so each run uses the current shared
                // database name.
                LiveDatabaseName = DispatcherShared.SharedProperties.PGDatabaseName;
                CreateTempDB();
                RestoreTempDBSchema(); 
                DumpPrerequisitesTables();
                RestorePrerequisitesTables();
                CreateTablesToBeArchived(endDate);
                TakeArchival(archivalPath,fileName);
            }
            catch (FailedToArchiveException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The temporary database is dropped on success and on failure; an exception thrown
                // by the drop replaces any exception already propagating from the steps above.
                try
                {
                    DropTempDatabase();
                }                
                catch
                {
                    throw;
                }
            }
            return this._errorCode;
        }

        #region Archive

        /// <summary>
        /// Creates the temporary database with UTF8 encoding and owner postgres; a nonzero exit
        /// becomes 100 and throws, which stops the chain before any data is touched.
        /// </summary>
        private void CreateTempDB()
        {
            string strArguments = "-e -h localhost -p " + _postgresPort + " -U postgres -E " + "\"" + "UTF8" + "\"" + " -O postgres " + _tempDatabaseName;
            int exitCode = this.RunPostgresUtility("createdb", strArguments);
            this._errorCode = exitCode == 0 ? exitCode : 100;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Database creation failed", _errorCode, strArguments);
            }
        }

        /// <summary>
        /// The schema backup and restore share one file path; the next step reuses and overwrites
        /// that same file.
        /// </summary>
        private void RestoreTempDBSchema()
        {
            string strBackupPath = Path.Combine(_tempFilePath, "dispatchtemp.backup");
            BackupLiveDBSchema(strBackupPath);
            CopyLiveDBSchemaToTempDB(strBackupPath);

        }

        /// <summary>
        /// -s dumps definitions only and -F c writes the custom format that pg_restore requires; a
        /// failure becomes 101.
        /// </summary>
        private void BackupLiveDBSchema(string tempBackupFile)
        {
            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c -s -v -f "+ "\"" + tempBackupFile +"\"" + " " +LiveDatabaseName;
            int exitCode = this.RunPostgresUtility("pg_dump", strArguments);
            this._errorCode = exitCode == 0 ? exitCode : 101;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Dumping live database schema failed", _errorCode, strArguments);
            }
        }

        /// <summary>
        /// Loads only the definitions into the empty temporary database, so the data-only restores
        /// that follow find their tables; a failure becomes 102.
        /// </summary>
        private void CopyLiveDBSchemaToTempDB(string tempBackupFile)
        {
            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c -s -v -d " +_tempDatabaseName+ " " + "\"" + tempBackupFile +"\"";
            int exitCode = this.RunPostgresUtility("pg_restore", strArguments);
            this._errorCode = exitCode == 0 ? exitCode : 102;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Restoring live database schema into temporary database failed", _errorCode, strArguments);
            }
        }

        /// <summary>
        /// The \" sequences reach pg_dump as real double quotes around the table names, which keeps
        /// their mixed case instead of folding it to lower case; schema and data of both tables are
        /// dumped, and a failure becomes 103.
        /// </summary>
        private void DumpPrerequisitesTables()
        {
            string backPath = Path.Combine(_tempFilePath, "dispatchtemp.backup");
            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c" + @" -t \"""+"Actions"+@"\"""+ @" -t \"""+"DispatcherInfo"+@"\"""+" -v -f " + "\"" + backPath +"\"" + " " + LiveDatabaseName;
            int exitCode = this.RunPostgresUtility("pg_dump", strArguments);
            this._errorCode = exitCode == 0 ? exitCode : 103;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Dumping Actions and DispatcherInfo Table Failed", _errorCode, strArguments);
            }
        }

        /// <summary>
        /// -a restores rows only, because the schema step already created the tables; a failure
        /// becomes 104.
        /// </summary>
        private void RestorePrerequisitesTables()
        {
            string backPath = Path.Combine(_tempFilePath, "dispatchtemp.backup");
            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c -a -v -d "+_tempDatabaseName+ " "+"\"" + backPath+"\"";
            int exitCode = this.RunPostgresUtility("pg_restore", strArguments);
            this._errorCode = exitCode == 0 ? exitCode : 104;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Restoring Actions and DispatcherInfo Into Temporary Database Faile", _errorCode, strArguments);
            }
        }


        /// TAKE ARCHIVAL
        private void CreateTablesToBeArchived(string endDate)
        {
            PrepareAuditTable(1, endDate);
            PrepareAlertsTable(2, endDate);
            PrepareCallNotificationTable(3, endDate);
            PrepareLocationDataTable(4, endDate);
            PrepareCallLogsDataTable(5, endDate);
            PrepareCallRecordingsDataTable(6,endDate);
        }

        /// <summary>
        /// Rows are copied and the archive file is written before anything is deleted, so a failure
        /// in either throws before the live rows are removed.
        /// </summary>
        private void TakeArchival(string archivalPath,string fileName)
        {
            ArchivalTable_SortAscendingOrder objArchivalTable_SortAscendingOrder = new ArchivalTable_SortAscendingOrder();
            _archivalTables.Sort(objArchivalTable_SortAscendingOrder);
            // A single file is reused for every table; each COPY TO overwrites the previous
            // table's rows.
            string backPath = Path.Combine(_tempFilePath, "dispatchtemp.sql");
            ExecuteSelectCommand(backPath);
            CreateArchivalFile(archivalPath,fileName);
            ArchivalTable_SortDecendingOrder objArchivalTable_SortDecendingOrder = new ArchivalTable_SortDecendingOrder();
            // The CallRecordings delete finds its rows through a subquery on CallLogs, so in the
            // joined statement it must run before the CallLogs delete or it matches nothing; this
            // sort sets that order.
            _archivalTables.Sort(objArchivalTable_SortDecendingOrder);
            ExecuteDeleteCommand();
        }

        /// <summary>
        /// Sessions on the temporary database are ended first because dropdb fails while
        /// connections remain; a failure becomes 108.
        /// </summary>
        private void DropTempDatabase()
        {
            this.DropExistingConnections(this._tempDatabaseName);
            string arguments = "-e -h localhost -U postgres -p " + DispatcherShared.SharedProperties.PgPortNumber + " " + this._tempDatabaseName;            
            int exitCode = this.RunPostgresUtility("dropdb", arguments);
            this._errorCode = exitCode == 0 ? exitCode : 108;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Droping Temporary Database Failed", _errorCode, arguments);
            }
        }

        /// <summary>
        /// Every DeleteQuery begins with a double quote and ends with a semicolon, so the pieces
        /// join into one -c argument of the form BEGIN;DELETE ...;DELETE ...;COMMIT; and all
        /// deletes commit or fail together.
        /// </summary>
        private void ExecuteDeleteCommand()
        {
            string deleteQuery = "-h localhost -p " + _postgresPort + " -U postgres -d " + DispatcherShared.SharedProperties.PGDatabaseName+ " -c \"BEGIN\";{0}\"COMMIT\";";
            StringBuilder objStringBuilder = new StringBuilder();
            
            foreach(ArchivalTable objArchivalTable in _archivalTables)
            {
                objStringBuilder.Append(objArchivalTable.DeleteQuery);
            }
            
            {
                string deleteQueryFinal = string.Format(deleteQuery, objStringBuilder.ToString());
                {

                    // A nonzero psql exit becomes 107; the argument text goes into the exception
                    // as detail.
                    int exitCode = this.RunPostgresUtility("psql", deleteQueryFinal);
                    this._errorCode = exitCode == 0 ? exitCode : 107;
                    if (this._errorCode != 0)
                    {
                        throw new FailedToArchiveException("Deleting From Live Database Failed", _errorCode, deleteQueryFinal);
                    }
                }
            }
        }

        /// <summary>
        /// For each table, a server-side COPY writes the matching live rows to the shared file,
        /// then a second COPY loads that file into the same-named table of the temporary database.
        /// The log text collects each command and is used only as the exception detail.
        /// </summary>
        private void ExecuteSelectCommand(string backupPath)
        {
            StringBuilder objStringBuilder = new StringBuilder();
            objStringBuilder.AppendLine("INSIDE THE ExecuteSelectCommand BLOCK");
            foreach (ArchivalTable objArchivalTable in _archivalTables)
            {                
                // Example for AUDIT: COPY(SELECT * FROM "AUDIT" WHERE "Timestamp" < E'...') TO the
                // shared file in UTF8, run against the live database.
                string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -d "
                    + DispatcherShared.SharedProperties.PGDatabaseName + " -c \"COPY(" + objArchivalTable.SelectQuery
                    + ") TO '" + backupPath + "' WITH ENCODING 'UTF8'\"";
                objStringBuilder.AppendLine("COPY TO TEMP DB COMMAND: "+strArguments);
                int exitCode = this.RunPostgresUtility("psql", strArguments);
                // The load into the temporary database runs only if the export succeeded; a
                // nonzero exit from either command ends as 105.
                if (exitCode == 0)
                {
                    objStringBuilder.AppendLine("COPY COMMAND SUCCESS ");
                    strArguments = "-h localhost -p " + _postgresPort + " -U postgres -d "
                        + _tempDatabaseName + " -c \"COPY " +@"\"""+ objArchivalTable.TableName+ @"\""" + " FROM '" + backupPath + "'  WITH ENCODING 'UTF8'\"";
                    objStringBuilder.AppendLine("COPY TO MAIN DB "+strArguments);
                    exitCode = this.RunPostgresUtility("psql", strArguments);
                }
                this._errorCode = exitCode == 0 ? exitCode : 105;
                if (this._errorCode == 0)
                    objStringBuilder.AppendLine("COPY TO MAIN DB SUCCESSFUL");
                else
                {
                    throw new FailedToArchiveException("Inserting Into Temporary Database Failed", _errorCode, objStringBuilder.ToString());
                }
            }

        }

        /// <summary>
        /// Writes schema and data of the six archived tables plus DispatcherInfo from the temporary
        /// database to archivalPath\fileName.backup in custom format; RestoreArchivalFile later
        /// reads back only the six tables. A failure becomes 106.
        /// </summary>
        private void CreateArchivalFile(string archivalPath,string filename)
        {
            string backupPath = Path.Combine(archivalPath, filename+".backup");

            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c"+ @" -t \"""+"AUDIT"+@"\"""+ @" -t \"""+"Alerts"+@"\"""+@" -t \"""+"CallNotifications"+@"\"""+@" -t \"""+"LocationData"+@"\"""+@" -t \"""+"CallLogs"+@"\"""+@" -t \"""+"CallRecordings"+@"\"""+@" -t \"""+"DispatcherInfo"+@"\"""+" -v -f " + "\"" + backupPath +"\"" + " " + this._tempDatabaseName;
            int exitCode = this.RunPostgresUtility("pg_dump", strArguments);
            this._errorCode = exitCode == 0 ? exitCode : 106;
            if (this._errorCode != 0)
            {
                throw new FailedToArchiveException("Dumping Temporary Database failed", _errorCode, strArguments);
            }
        }

        /// <summary>
        /// The select and the delete use the same predicate, so the rows removed from live are the
        /// rows that were copied. The select is embedded later inside a quoted -c argument, hence
        /// the \" around identifiers; the delete is wrapped in quotes and ends with a semicolon for
        /// joining.
        /// </summary>
        private void PrepareAuditTable(int sequence , string dateTime)
        {
            ArchivalTable objArchivalTable = new ArchivalTable();
            objArchivalTable.TableName = "AUDIT";
            objArchivalTable.IsDependent = false;
            objArchivalTable.Sequence = sequence;
            string strArguments;
            string dateLiteral = ToCommandLineSqlLiteral(dateTime);
            strArguments = "SELECT * FROM " + @"\"""+"AUDIT"+@"\""" + " WHERE " + @"\"""+"Timestamp"+@"\""" + " < " + dateLiteral;
            objArchivalTable.SelectQuery = strArguments;
            strArguments = @"""" + @"DELETE FROM " + @"\"""+"AUDIT"+@"\""" + " WHERE " + @"\"""+"Timestamp"+@"\""" + " < " + dateLiteral + @""";";
            objArchivalTable.DeleteQuery = strArguments;
            this._archivalTables.Add(objArchivalTable);

        }

        /// <summary>
        /// Only alerts older than the cutoff whose ActionStatus is not 1 are archived; rows with
        /// ActionStatus 1 stay regardless of age, and rows with a NULL ActionStatus also stay
        /// because != 1 is not true for NULL.
        /// </summary>
        private void PrepareAlertsTable(int sequence, string dateTime)
        {
            ArchivalTable objArchivalTable = new ArchivalTable();
            objArchivalTable.TableName = "Alerts";
            objArchivalTable.IsDependent = false;
            objArchivalTable.Sequence = sequence;
            string strArguments;
            string dateLiteral = ToCommandLineSqlLiteral(dateTime);
            strArguments = "SELECT * FROM " + @"\"""+"Alerts"+@"\""" + " WHERE " + @"\"""+"AlertTimeStamp"+@"\""" + " < " + dateLiteral + " AND " + @"\"""+"ActionStatus"+@"\""" + " != 1";
            objArchivalTable.SelectQuery = strArguments;
            strArguments = @"""" + @"DELETE FROM " + @"\"""+"Alerts"+@"\""" + " WHERE " + @"\"""+"AlertTimeStamp"+@"\""" + " < " + dateLiteral + " AND " + @"\"""+"ActionStatus"+@"\""" + " != 1" + @""";";
            objArchivalTable.DeleteQuery = strArguments;
            this._archivalTables.Add(objArchivalTable);

        }

        /// <summary>
        /// Archives call notifications by their CallTimeStamp column against the cutoff.
        /// </summary>
        private void PrepareCallNotificationTable(int sequence, string dateTime)
        {
            ArchivalTable objArchivalTable = new ArchivalTable();
            objArchivalTable.TableName = "CallNotifications";
            objArchivalTable.IsDependent = false;
            objArchivalTable.Sequence = sequence;
            string strArguments;
            string dateLiteral = ToCommandLineSqlLiteral(dateTime);
            strArguments = "SELECT * FROM " + @"\"""+"CallNotifications"+@"\""" + " WHERE " + @"\"""+"CallTimeStamp"+@"\""" + " < " + dateLiteral;
            objArchivalTable.SelectQuery = strArguments;
            strArguments = @"""" + @"DELETE FROM " + @"\"""+"CallNotifications"+@"\""" + " WHERE " + @"\"""+"CallTimeStamp"+@"\""" + " < " + dateLiteral + @""";";
            objArchivalTable.DeleteQuery = strArguments;
            this._archivalTables.Add(objArchivalTable);

        }

        /// <summary>
        /// Archives location rows by their LocTimeStamp column against the cutoff.
        /// </summary>
        private void PrepareLocationDataTable(int sequence, string dateTime)
        {
            ArchivalTable objArchivalTable = new ArchivalTable();
            objArchivalTable.TableName = "LocationData";
            objArchivalTable.IsDependent = false;
            objArchivalTable.Sequence = sequence;
            string strArguments;
            string dateLiteral = ToCommandLineSqlLiteral(dateTime);
            strArguments = "SELECT * FROM " + @"\"""+"LocationData"+@"\""" + " WHERE " + @"\"""+"LocTimeStamp"+@"\""" + " < " + dateLiteral;
            objArchivalTable.SelectQuery = strArguments;
            strArguments = @"""" + @"DELETE FROM " + @"\"""+"LocationData"+ @"\"""+ " WHERE " + @"\"""+"LocTimeStamp"+@"\""" + " < " + dateLiteral + @""";";
            objArchivalTable.DeleteQuery = strArguments;
            this._archivalTables.Add(objArchivalTable);
        }

        /// <summary>
        /// Archives call logs by CallTimeStamp; the CallRecordings entry uses the same condition on
        /// CallLogs to pick its rows.
        /// </summary>
        private void PrepareCallLogsDataTable(int sequence, string dateTime)
        {
            ArchivalTable objArchivalTable = new ArchivalTable();
            objArchivalTable.TableName = "CallLogs";
            objArchivalTable.IsDependent = false;
            objArchivalTable.Sequence = sequence;
            string strArguments;
            string dateLiteral = ToCommandLineSqlLiteral(dateTime);
            strArguments = "SELECT * FROM " + @"\"""+"CallLogs"+@"\""" + " WHERE " + @"\"""+"CallTimeStamp"+@"\""" + " < " + dateLiteral;
            objArchivalTable.SelectQuery = strArguments;
            strArguments = @"""" + @"DELETE FROM " + @"\"""+"CallLogs"+ @"\"""+ " WHERE " + @"\"""+"CallTimeStamp"+@"\""" + " < " + dateLiteral + @""";";
            objArchivalTable.DeleteQuery = strArguments;
            this._archivalTables.Add(objArchivalTable);
        }

        /// <summary>
        /// Recordings are chosen not by their own time but by CallIndex values of CallLogs rows
        /// older than the cutoff, read from the database the command runs against.
        /// </summary>
        private void PrepareCallRecordingsDataTable(int sequence, string dateTime)
        {
            ArchivalTable objArchivalTable = new ArchivalTable();
            objArchivalTable.TableName = "CallRecordings";
            objArchivalTable.IsDependent = false;
            objArchivalTable.Sequence = sequence;
            string strSubQuery,strArguments;
            string dateLiteral = ToCommandLineSqlLiteral(dateTime);
            strSubQuery = "SELECT " + @"\"""+"CallIndex"+@"\""" 
                + " FROM " + @"\"""+"CallLogs"+@"\""" 
                + " WHERE " + @"\"""+"CallTimeStamp"+@"\""" 
                + " < " + dateLiteral;
            strArguments = "SELECT * FROM " + @"\"""+"CallRecordings"+@"\""" + " WHERE " + @"\"""+"CallIndex"+@"\""" + " IN (" + strSubQuery + ")";
            objArchivalTable.SelectQuery = strArguments;
            strArguments = @"""" + @"DELETE FROM " +@"\"""+"CallRecordings"+@"\""" + " WHERE " + @"\"""+"CallIndex"+@"\""" + " IN (" + strSubQuery + @")"";";
            objArchivalTable.DeleteQuery = strArguments;
            this._archivalTables.Add(objArchivalTable);
        }

        /// <summary>
        /// Applies two escaping layers. First it makes a PostgreSQL E'' string, doubling
        /// backslashes and single quotes; then it escapes for the Windows argument parser, where a
        /// run of n backslashes before a double quote becomes 2n+1 backslashes and the quote, and
        /// other backslashes pass unchanged. A null value gives E''.
        /// </summary>
        private static string ToCommandLineSqlLiteral(string value)
        {
            // Examples: 2020-01-01 stays E'2020-01-01'; a\b becomes E'a\\b' and keeps both
            // backslashes after the second layer; x"y becomes E'x\"y'.
            string literal = "E'" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
            StringBuilder objStringBuilder = new StringBuilder();
            int backslashes = 0;
            foreach (char c in literal)
            {
                // Backslashes are counted, not written, until the next character shows whether
                // they precede a quote; the literal always ends with a single quote, so no count
                // is left over after the loop.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                objStringBuilder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                objStringBuilder.Append(c);
                backslashes = 0;
            }
            return objStringBuilder.ToString();
        }

        #endregion

        /// <summary>
        /// The query output is never read: psql connects with -d name, so exit code 2, its code for
        /// a failed connection, gives false, and every other exit code gives true.
        /// </summary>
        private bool CheckDatabaseExist(string name)
        {
            int result = -1;
            string strPortNumber = DispatcherShared.SharedProperties.PgPortNumber;
            string strArguments = @"-h localhost -p " + strPortNumber + @" -U postgres -c ""select count(*) from pg_catalog.pg_database where datname = '" + name + @"'"" -d " + name;
            result = RunPostgresUtility("psql", strArguments);
            bool bCheck = result == 2 ? false : true;
            return bCheck;
        }

        /// <summary>
        /// ALTER DATABASE cannot rename a database with open sessions, so those are ended first;
        /// without -d psql connects to its default database. A failure becomes 103, a number the
        /// archive path uses for another step.
        /// </summary>
        private int RenameDatabase(string newName, string oldName)
        {
            this.DropExistingConnections(oldName);
            int result = -1;
            string arguments = @"-e -h localhost -U postgres -p " + DispatcherShared.SharedProperties.PgPortNumber + @" -c ""ALTER DATABASE "+ @"\"""+oldName+ @"\"""+" RENAME TO " + @"\"""+newName + @"\"""+ @"""";
            result = RunPostgresUtility("psql", arguments);
            result = result == 0 ? result : 103;
            return result;
        }

        /// <summary>
        /// Ends open sessions first so dropdb can proceed; a failure becomes 102.
        /// </summary>
        private int DeleteDataBase(string name)
        {
            this.DropExistingConnections(name);
            int result = -1;
            string arguments = "-e -h localhost -U postgres -p " + DispatcherShared.SharedProperties.PgPortNumber + " " + name;
            result = RunPostgresUtility("dropdb", arguments);
            result = result == 0 ? result : 102;
            return result;
        }

        /// <summary>
        /// The psql exit code is ignored and any exception while starting it is swallowed, so
        /// callers proceed even if no session was ended.
        /// </summary>
        private void DropExistingConnections(string name)
        {
            try
            {
                string arguments = @"-h localhost -p " + DispatcherShared.SharedProperties.PgPortNumber + @" -U postgres -c ""SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname='" + name + @"';"";";
            
                RunPostgresUtility("psql", arguments);
            }
            catch (Exception)
            {
       
            }
        }

        /// <summary>
        /// Same command as CreateTempDB, but returns 100 on failure instead of throwing.
        /// </summary>
        private int CreateDatabase(string name)
        {
            int result = -1;
            string arguments = "-e -h localhost -p " + _postgresPort + " -U postgres -E " + "\"" + "UTF8" + "\"" + " -O postgres " + name;
            result = RunPostgresUtility("createdb", arguments);
            result = result == 0 ? result : 100;
            return result;
        }

        /// <summary>
        /// Without -a or -s, pg_restore loads schema and data; a failure becomes 101.
        /// </summary>
        private int RestoreDatabase(string strDataBaseName, string strBackupPath)
        {
            int result = -1;
            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -d " + strDataBaseName + " " + "\"" + strBackupPath + "\"";
            result = RunPostgresUtility("pg_restore", strArguments);
            result = result == 0 ? result : 101;
            return result;
        }

        /// <summary>
        /// Returns the parent of the assembly folder; an assembly in C:\App\Lib gives C:\App.
        /// </summary>
        public string GetApplicationPath()
        {
            string result = string.Empty;

            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DirectoryInfo ObjDirectory = new DirectoryInfo(path);
            result = ObjDirectory.Parent.FullName;

            return result;
        }

        /// <summary>
        /// A missing Version key yields a null setting, so reading Value throws and the exception
        /// is passed on.
        /// </summary>
        public string GetApplicationVersion()
        {
            string strReleaseId = "";
            try
            {
                var config = DispatcherShared.SharedProperties.LocalConfiguraion;
                strReleaseId = config.AppSettings.Settings["Version"].Value;
            }
            catch
            {
                throw;
            }
            return strReleaseId;
        }

        /// <summary>
        /// Only copies the shared port setting into _postgresPort and always returns 0.
        /// </summary>
        public int GetPostgresDetailsFromRegistry()
        {
            _postgresPort = DispatcherShared.SharedProperties.PgPortNumber;
            return 0;
        }

        /// <summary>
        /// PGPASSWORD is set on this process's environment, which the child inherits because
        /// UseShellExecute is false. The call blocks until the tool exits, with no timeout and no
        /// output capture, and returns its exit code; a failure to start the tool throws.
        /// </summary>
        private int RunPostgresUtility(string utilityName, string strArguments)
        {

            int result = -1;
            Environment.SetEnvironmentVariable("PGPASSWORD", _postgresPassword);

            ProcessStartInfo objProcessInfo = new ProcessStartInfo();
            objProcessInfo.FileName = DispatcherShared.SharedProperties.GetPostgresTool(utilityName);
            objProcessInfo.Arguments = strArguments;
            objProcessInfo.CreateNoWindow = false;
            objProcessInfo.UseShellExecute = false;
            objProcessInfo.CreateNoWindow = true;
            objProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;

            using (Process ObjProcess = new Process())
            {
                ObjProcess.StartInfo = objProcessInfo;
                ObjProcess.Start();
                ObjProcess.WaitForExit();

                result = ObjProcess.ExitCode;
            }

            return result;
        }

        /// <summary>
        /// -C adds the CREATE DATABASE command to the dump; unlike the archive steps the raw
        /// pg_dump exit code is returned unmapped.
        /// </summary>
        public int TakeCompleteDBBackup(string strDataBaseName, string strBackupPath, string strPassword)
        {
            int result = -1;

            this._postgresPassword = strPassword;

            string strArguments = "-h localhost -p " + _postgresPort + " -U postgres -F c -C -v -f " + "\"" + strBackupPath + "\"" + " " + strDataBaseName;
            result = this.RunPostgresUtility("pg_dump", strArguments);

            return result;
        }

        /// <summary>
        /// Performs no restore itself; it writes three flags, including the backup path, into the
        /// installer config. Returns 0 only if the file exists and all three writes succeed,
        /// otherwise -1 with any exception swallowed; each write saves the file, so earlier flags
        /// stay set if a later one fails.
        /// </summary>
        public int RestoreCompleteDataBase(string strDataBaseName, string strBackupPath, string strPassword)
        {
            int result = -1;

            if (File.Exists(Path.Combine(Path.Combine(GetApplicationPath(), "Dispatch Console UI"), "DispatchInstaller.config")))
            {
                try
                {
                    UpdateConfigrationFlag(Path.Combine(Path.Combine(GetApplicationPath(), "Dispatch Console UI"), "DispatchInstaller.config"), "appSettings", UpgradeDatabaseParam, "TRUE");
                    UpdateConfigrationFlag(Path.Combine(Path.Combine(GetApplicationPath(), "Dispatch Console UI"), "DispatchInstaller.config"), "appSettings", RestoreDatabaseParam, "TRUE");
                    UpdateConfigrationFlag(Path.Combine(Path.Combine(GetApplicationPath(), "Dispatch Console UI"), "DispatchInstaller.config"), "appSettings", DatabaseBackupPathParam, strBackupPath);
                    result = 0;
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Matches entries by position, not by attribute name: the first attribute must be the key
        /// and the second the value. Every direct child of the root and of the section must be an
        /// element with at least two attributes. The file is saved even when no key matched.
        /// </summary>
        public void UpdateConfigrationFlag(string path, string nodeToUpdate, string flagKey, string flagValue)
        {

            XmlDocument objXmlDocument = new XmlDocument();
            objXmlDocument.Load(path);

            foreach (XmlElement xElement in objXmlDocument.DocumentElement)
            {
                if (xElement.Name.Equals(nodeToUpdate))
                {
                    foreach (XmlNode xNode in xElement.ChildNodes)
                    {
                        if (xNode.Attributes[0].Value.Equals(flagKey))
                        {
                            xNode.Attributes[1].Value = flagValue;
                            break;
                        }
                    }
                }
            }

            objXmlDocument.Save(path);
        }

        /// <summary>
        /// Leaves the shared connection open for the returned reader; the caller must read it and
        /// then call CloseConnection, since any other method that opens the connection first fails
        /// while it is still open. BackupType 3 marks archive rows, listed with the highest
        /// Sequence first.
        /// </summary>
        public NpgsqlDataReader GetDispatchersBackupDetails(bool isArchival)
        {
            NpgsqlDataReader result = null;
            try
            {
                _odbcConnection.Open();

                if (!isArchival)
                {
                    _odbcCommand.CommandText = @"SELECT * FROM " + @"""BackupLogs""" + " WHERE " + @"""BackupType""" + " <> 3;";
                }
                else
                {
                    _odbcCommand.CommandText = "SELECT * FROM \"BackupLogs\" WHERE \"BackupType\" = 3 order by \"Sequence\" desc;";
                }
                result = _odbcCommand.ExecuteReader();
            }
            catch
            {
                throw;
            }
            return result;
        }

        public void DeleteArchivalInfo(Guid id)
        {
            try
            {
                _odbcConnection.Open();
                // The id comes from Guid.ToString, which yields only hex digits and hyphens inside
                // the quoted literal.
                _odbcCommand.CommandText = "DELETE FROM \"BackupLogs\" WHERE \"BackupID\" = '" + id.ToString() + "';";
                _odbcCommand.ExecuteScalar();
                _odbcConnection.Close();
            }
            catch
            {
                throw;
            }
        }

        public void CloseConnection()
        {
            _odbcConnection.Close();
        }

        /// <summary>
        /// Writes each pair as a string value under the current user's subkey, creating the subkey
        /// if absent and overwriting values with the same name.
        /// </summary>
        public void RestoreDispatcherRegistry(Dictionary<string, string> registryInfo)
        {
            try
            {
                RegistryKey subKey = Registry.CurrentUser.CreateSubKey(_dispatcherRegistery);
                foreach (string key in registryInfo.Keys)
                {
                    subKey.SetValue(key, registryInfo[key], RegistryValueKind.String);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The id lookup runs before Open because GetDispatcherID opens and closes the shared
        /// connection itself. If DispatcherInfo has no usable row, _dispatcherId stays empty and
        /// the statement has an empty first value, so ExecuteNonQuery throws.
        /// </summary>
        public void CreateAudit(int eventId, string message)
        {
            try
            {
                if (string.IsNullOrEmpty(this._dispatcherId))
                {
                    GetDispatcherID(FetchMACID());
                }
                byte[] buffer;
                Guid guid = Guid.NewGuid();
                buffer = guid.ToByteArray();
                // AuditID is the first 8 bytes of a fresh GUID read as a 64-bit integer, so it can
                // be negative.
                long p = BitConverter.ToInt64(buffer, 0);

                // The timestamp is UTC with no zone suffix; message and user name go in as
                // parameters, while the numeric values are placed in the text.
                string strQuery = "INSERT INTO " + "\"" + "AUDIT" + "\" (" + "\"DispatcherID\", \"AuditID\", \"EventID\", \"Timestamp\""
                                    + @",  ""Message"" ,  ""TransactionKey"" ,  ""DispatcherUserName"") VALUES (" + this._dispatcherId + ", " + p.ToString()
                                    + ", " + eventId.ToString() + ", '" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + @"', :message, 0 , :dispatcherUserName);";

                _odbcConnection.Open();
                _odbcCommand.CommandText = strQuery;
                // The command is shared, so parameters from an earlier call are removed before
                // these are added and cleared again afterwards.
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("message", (object)message ?? DBNull.Value);
                _odbcCommand.Parameters.AddWithValue("dispatcherUserName", (object)this._dispatcherName ?? DBNull.Value);
                _odbcCommand.ExecuteNonQuery();
                _odbcCommand.Parameters.Clear();

            }
            catch
            {
                throw;
            }
            finally
            {
                _odbcConnection.Close();
            }
        }

        /// <summary>
        /// Takes the first row whose DispatcherID is non-empty; the hardwareID argument does not
        /// take part in the query. With no such row the previous value is kept, and the reader ends
        /// when the connection closes.
        /// </summary>
        private void GetDispatcherID(string hardwareID)
        {
            try
            {
                _odbcConnection.Open();
                _odbcCommand.CommandText = "SELECT \"DispatcherID\", \"DispatcherDisplayName\" FROM \"DispatcherInfo\";";
                NpgsqlDataReader dataReader = _odbcCommand.ExecuteReader();

                while (dataReader.Read())
                {
                    if (!string.IsNullOrEmpty(dataReader["DispatcherID"].ToString()))
                    {
                        this._dispatcherId = dataReader["DispatcherID"].ToString();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _odbcConnection.Close();
            }
        }

        /// <summary>
        /// Queries the local WMI namespace for network adapters and returns the MACAddress of the
        /// first adapter, in enumeration order, that has one; returns an empty string when none
        /// does. Only NotImplementedException leads to the fallback; other exceptions propagate.
        /// </summary>
        private string FetchMACID()
        {
            ManagementScope objManagementScope = new ManagementScope(@"\\" + Environment.MachineName + @"\root\cimv2");

            StringBuilder objStringBuilder = new StringBuilder();
            objStringBuilder.Append("SELECT * FROM Win32_NetworkAdapter");

            ObjectQuery objObjectQuery = new ObjectQuery(objStringBuilder.ToString());
            ManagementObjectCollection objManagementObjectCollection;
            try
            {
                ManagementObjectSearcher objManagementObjectSearcher = new ManagementObjectSearcher(objManagementScope, objObjectQuery);

                objManagementObjectCollection = objManagementObjectSearcher.Get();
            }
            catch (NotImplementedException)
            {
                // No WMI (Mono): the network interfaces give the same first adapter address.
                return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(mac => mac != string.Empty) ?? "";
            }
            foreach (ManagementObject obj in objManagementObjectCollection)
            {
                if (obj["MACAddress"] != null)
                {
                    string macID = obj["MACAddress"].ToString();
                    return macID;
                }
            }

            return "";

        }
    }
}
