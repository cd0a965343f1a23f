/*
 * Wraps one Npgsql connection and one reusable command to read dispatcher identity, manage rows in
 * the LogsBackup table, and read or stamp log-backup settings in DispatcherSettings. Each method
 * overwrites the shared command's text, and most open and close the connection themselves, so
 * calls on one instance must not overlap. Reads and the settings query rethrow exceptions after
 * closing the connection. Insert and update instead return -1, and delete swallows the exception.
 * UpdateLastLogTime neither opens nor closes the connection, so its caller must have opened it
 * first.
 */
using Dispatcher_Log_Backup;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Resources;
using Npgsql;

namespace Logs
{
    public class DBLayer
    {
        /// <summary>
        /// These four ParamName values are queried from DispatcherSettings and become the keys of
        /// the dictionary returned by GetDispatcherLogBackUpSettings.
        /// </summary>
        public const string LogBackupInterval = "LOGBACKUPINTERVAL";
        public const string LastLogBackupTime = "LASTLOGBACKUPTIME";
        public const string LogBackupMode = "LOGBACKUPSERVICEMODE";
        public const string BackupPath = "BACKUPPATH";

        string _connectionString;
        public NpgsqlConnection _odbcConnection;
        /// <summary>
        /// This one command is shared by every query; methods that bind parameters clear Parameters
        /// first so values from a previous call do not linger.
        /// </summary>
        NpgsqlCommand _odbcCommand;
        /// <summary>
        /// Set by BeginOdbcTransaction and attached to the shared command; DeleteLogsBackupInfo
        /// nulls it first so its catch only rolls back a transaction it started.
        /// </summary>
        NpgsqlTransaction _odbcTransaction;
        private string m_strPostgresPassword;

        #region Constructor

        /// <summary>
        /// The connection is created here but not opened; each method handles opening it.
        /// </summary>
        public DBLayer(string connectionString)
        {
            this._connectionString = connectionString;
            _odbcConnection = new NpgsqlConnection(_connectionString);
            _odbcCommand = new NpgsqlCommand();
            _odbcCommand.Connection = _odbcConnection;
        }
        #endregion;

        #region Product

        
        public string DispatcherId { get; private set; }
        public string DispatcherMDN { get; private set; }
        public string DispatcherName { get; private set; }

        /// <summary>
        /// Takes the first row, in descending DispatcherID order, whose DispatcherID is non-empty.
        /// For IDs 3 and 7 (numeric column) it picks 7. If no row qualifies, the three properties
        /// keep their previous values, null on a fresh instance.
        /// </summary>
        public void GetDispatcherDetails()
        {
            try
            {
                // Opening only when not already open lets a caller that has opened the connection
                // reuse it, though the finally closes it either way.
                if (_odbcConnection.State != System.Data.ConnectionState.Open)
                {
                    _odbcConnection.Open();
                }
                _odbcCommand.CommandText = "SELECT \"DispatcherID\", \"DispatcherDisplayName\", \"DispatcherMDN\"  FROM \"DispatcherInfo\" ORDER BY \"DispatcherID\" DESC;";
                NpgsqlDataReader odbcDataReader = _odbcCommand.ExecuteReader();
                while (odbcDataReader.Read())
                {
                    // A DBNull ID turns into an empty string through ToString, so such rows are
                    // skipped rather than chosen.
                    if (!string.IsNullOrEmpty(odbcDataReader["DispatcherID"].ToString()))
                    {
                        this.DispatcherId = odbcDataReader["DispatcherID"].ToString();
                        this.DispatcherMDN = odbcDataReader["DispatcherMDN"].ToString();
                        this.DispatcherName = odbcDataReader["DispatcherDisplayName"].ToString();
                        break;
                    }
                }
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
        #endregion

        #region Log Backup Info Publish
        /// <summary>
        /// Returns every LogsBackup row, unfiltered and unordered, or an empty list for an empty
        /// table. Open is called unconditionally here, so the connection must be closed on entry.
        /// </summary>
        public List<LogBackupInfo> GetDispatcherBackUpInfoarmation()
        {
            try
            {
                List<LogBackupInfo> logBackupInfoLst = new List<LogBackupInfo>();
                _odbcCommand.CommandText = "SELECT \"ID\", \"Time\",\"Type\", \"Status\", \"Module\", \"FileName\" FROM \"LogsBackup\"";
                _odbcCommand.Parameters.Clear();

                _odbcConnection.Open();
                using (var odbcDataReader = _odbcCommand.ExecuteReader())
                {
                    logBackupInfoLst = GetLogBackupBusinessObject(odbcDataReader);
                }
                return logBackupInfoLst;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
            }
        }

        /// <summary>
        /// Each row becomes a LogBackupInfo. Type, Module and Status are unboxed straight to enums,
        /// so those columns must come back as 32-bit integers; for example, a stored Type of 2 maps
        /// to RequestType.Error. A smallint or bigint value would throw InvalidCastException, as
        /// would a Time that is not a DateTime.
        /// </summary>
        private List<LogBackupInfo> GetLogBackupBusinessObject(NpgsqlDataReader odbcDataReader)
        {
            List<LogBackupInfo> logBackupInfoLst = new List<LogBackupInfo>();
            while (odbcDataReader.Read())
            {
                LogBackupInfo logBackupInfo = new LogBackupInfo();
                logBackupInfo.ID = odbcDataReader["ID"].ToString();
                logBackupInfo.Type = (RequestType)odbcDataReader["Type"];
                logBackupInfo.Time = (DateTime)odbcDataReader["Time"];
                logBackupInfo.Module = (Module)odbcDataReader["Module"];
                logBackupInfo.Status = (Status)odbcDataReader["Status"];

                logBackupInfo.FileName = odbcDataReader["FileName"].ToString();

                logBackupInfoLst.Add(logBackupInfo);
            }

            return logBackupInfoLst;
        }

        /// <summary>
        /// Inserts one row and returns the affected count (1 on success), or -1 if anything throws,
        /// including a null ID or FileName. Time is written into the SQL text as "yyyy-MM-dd
        /// HH:mm:ss", which drops fractional seconds. Enums are written as integers, so
        /// Status.Zipped becomes 1.
        /// </summary>
        public int AddLogsBackupInfoToDB(LogBackupInfo logBackupInfo)
        {
            int rowsAffected = -1;
            try
            {
                _odbcCommand.CommandText = "INSERT INTO \"LogsBackup\" " +
                    "(\"ID\", \"Time\", \"Type\", \"Status\", \"Module\", \"FileName\") " +
                    "VALUES (@id, " +
                    "'" + logBackupInfo.Time.ToString("yyyy-MM-dd HH:mm:ss") + "', " +
                    (int)logBackupInfo.Type + ", " +
                    (int)logBackupInfo.Status + ", " +
                    (int)logBackupInfo.Module + ", " +
                    "@fileName)";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@id", logBackupInfo.ID.ToString());
                _odbcCommand.Parameters.AddWithValue("@fileName", logBackupInfo.FileName.ToString());

                // Opening an already open connection throws, which the catch turns into a -1
                // return.
                _odbcConnection.Open();
                rowsAffected = _odbcCommand.ExecuteNonQuery();                
                return rowsAffected;
            }
            catch
            {
                return rowsAffected;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
            }
        }

        /// <summary>
        /// Changes only Status for the matching ID. It returns 0 when no row has that ID and -1 on
        /// any exception.
        /// </summary>
        public int UpdateLogsBackupStatusToDB(LogBackupInfo logBackupInfo)
        {
            int rowsAffected = -1;
            try
            {
                _odbcCommand.CommandText = "UPDATE \"LogsBackup\"" +
                                           " SET \"Status\" = " + (int)logBackupInfo.Status +
                                           " WHERE \"ID\" = @id;";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@id", logBackupInfo.ID.ToString());

                _odbcConnection.Open();
                rowsAffected = _odbcCommand.ExecuteNonQuery();                
                return rowsAffected;
            }
            catch
            {                
                return rowsAffected;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
            }
        }

        /// <summary>
        /// Needs an already open connection; the transaction uses ReadCommitted isolation and is
        /// attached to the shared command.
        /// </summary>
        public void BeginOdbcTransaction()
        {
            _odbcTransaction = _odbcConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
            _odbcCommand.Transaction = _odbcTransaction;
        }

        /// <summary>
        /// Commits first, then writes a console message, which also prints after log-row deletes.
        /// </summary>
        public void CommitTransaction()
        {
            _odbcTransaction.Commit();
            Console.WriteLine("Database Have Been Upgraded Successfully");
        }

        public void RollBackTransaction()
        {
            _odbcTransaction.Rollback();
        }

        /// <summary>
        /// If the delete fails, it is rolled back and the exception is swallowed, so callers are
        /// not told. If Open itself fails, no transaction exists yet and no rollback runs.
        /// </summary>
        public void DeleteLogsBackupInfo(LogBackupInfo logBackupInfo)
        {
            try
            {
                // The reset keeps a transaction left over from an earlier call from being rolled
                // back here when Open or BeginTransaction fails.
                _odbcTransaction = null;
                _odbcConnection.Open();
                BeginOdbcTransaction();
                _odbcCommand.CommandText = "DELETE FROM \"LogsBackup\"" +
                                           " WHERE \"ID\" = @id;";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("@id", logBackupInfo.ID.ToString());

                _odbcCommand.ExecuteNonQuery();

                CommitTransaction();
            }
            catch
            {
                if (_odbcTransaction != null)
                {
                    RollBackTransaction();
                }
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a ParamName to ParamValue map limited to the four setting names, empty if none
        /// exist. A ParamName appearing twice makes Add throw ArgumentException, which is rethrown
        /// after the connection closes.
        /// </summary>
        public Dictionary<string, string> GetDispatcherLogBackUpSettings()
        {
            Dictionary<string, string> dispatcherLogBackUpSettings = new Dictionary<string, string>();
            try
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Open)
                {
                    _odbcConnection.Open();
                }
                // The using disposes the reader before finally closes the connection.
                using (NpgsqlDataReader dispatcherLogBackUpSettingData = GetDispatchersLogBackupConfiguration())
                {
                    if (dispatcherLogBackUpSettingData != null && dispatcherLogBackUpSettingData.HasRows)
                    {
                        while (dispatcherLogBackUpSettingData.Read())
                        {
                            string Key = dispatcherLogBackUpSettingData["ParamName"].ToString();
                            string Value = dispatcherLogBackUpSettingData["ParamValue"].ToString();
                            dispatcherLogBackUpSettings.Add(Key, Value);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                _odbcConnection.Close();
            }
            return dispatcherLogBackUpSettings;
        }

        /// <summary>
        /// Needs an open connection and returns a live reader that the caller must dispose. The
        /// setting names are constants interpolated into the text, and only ParamName and
        /// ParamValue are read from the selected columns.
        /// </summary>
        private NpgsqlDataReader GetDispatchersLogBackupConfiguration()
        {
            NpgsqlDataReader odbcLogBackUpSettingsDataReader = null;
            _odbcCommand.CommandText = $"SELECT * FROM \"DispatcherSettings\" WHERE \"ParamName\" IN ('{LogBackupInterval}', '{LastLogBackupTime}', '{DBLayer.LogBackupMode}', '{DBLayer.BackupPath}');";
            odbcLogBackUpSettingsDataReader = _odbcCommand.ExecuteReader();
            return odbcLogBackUpSettingsDataReader;
        }

        /// <summary>
        /// Stamps LASTLOGBACKUPTIME with the current UTC time as twelve digits: day, month,
        /// four-digit year, hour and minute. This differs from the format used for LogsBackup
        /// times. It affects no rows if that setting does not exist, and it never inserts one.
        /// </summary>
        public void UpdateLastLogTime()
        {
            // No Parameters.Clear here, but the query has no placeholders, so leftover parameters
            // are not referenced.
            _odbcCommand.CommandText = string.Format("UPDATE \"DispatcherSettings\" SET \"ParamValue\"='" + DateTime.UtcNow.ToString("ddMMyyyyHHmm") + "' WHERE \"ParamName\"='{0}'", LastLogBackupTime);
            _odbcCommand.ExecuteNonQuery();
        }
    }
    
}
