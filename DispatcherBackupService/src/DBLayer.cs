/*
 * Reads and writes a dispatcher's backup records in a PostgreSQL database through Npgsql. It uses
 * three tables: named settings rows in DispatcherSettings keyed by ParamName, one row per backup
 * in BackupLogs, and the dispatcher identity in DispatcherInfo. The constructor creates one
 * connection and one reusable command; each public method opens the connection, sets CommandText,
 * runs it and closes the connection in a finally block, so calls must run one after another.
 * Values are spliced into the SQL text, with strings passed through EscapeSqlLiteral and times
 * written in UTC.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Npgsql;
using BackupRestoreLibrary;

namespace DispatcherBackupService
{
    public class DBLayer
    {
        private string _connectionString;
        /// <summary>
        /// One connection is shared by every method, and each method opens it on entry. Opening a
        /// connection that is already open fails, so a call must finish before the next one starts.
        /// </summary>
        public NpgsqlConnection _odbcConnection;
        /// <summary>
        /// Reused by most methods, which only swap CommandText. GetDispatcherInfoCount replaces it
        /// with a new command on the same connection, and later calls then run through that one.
        /// </summary>
        private NpgsqlCommand _odbcCommand;
        private NpgsqlTransaction _odbcTransaction;
        /// <summary>
        /// These three stay null until SetDispatcherNameMDNAndID finds a row with all three columns
        /// non-empty.
        /// </summary>
        private string _dispatcherId;
        private string _dispatcherName;
        private string _dispatcherMDN;

        public DBLayer(string connectionString)
        {
            _connectionString = connectionString;
            _odbcConnection = new NpgsqlConnection(_connectionString);
            _odbcCommand = new NpgsqlCommand();
            _odbcCommand.Connection = _odbcConnection;
        }

        public string DispatcherId
        {
            get
            {
                return _dispatcherId;
            }
        }
        public string DispatcherName
        {
            get
            {
                return _dispatcherName;
            }
        }
        public string DispatcherMDN
        {
            get
            {
                return _dispatcherMDN;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. A null input is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private NpgsqlDataReader GetDispatchersBackupConfiguration()
        {
            NpgsqlDataReader result = null;
            // Only the listed keys are read. A key with no row is simply absent from the result,
            // so callers must check for it before reading.
            _odbcCommand.CommandText = "SELECT * FROM \"DispatcherSettings\" WHERE \"ParamName\" IN ('BACKUPPATH', 'BACKUPINTERVAL','BACKUPSTORAGESPACE'," +
                                        "'CURRENTAPPLICATIONVERSION', 'BACKEDUPAPPLICATIONVERSION', 'DBSCHEMAVERSION'," +
                                        " 'LASTBACKUPTIME', 'ARCHIVALINTERVAL', 'BACKUPTIMEOFTHEDAY', 'LASTARCHIVALTIME'," +
                                        "'REPORTFORMAT','REPORTINGTIMEOFTHEDAY','REPORTINTERVAL','LASTREPORTINGTIME','SCHEDULEDREPORTTYPE');";

            result = _odbcCommand.ExecuteReader();
            return result;
        }

        public Dictionary<string, string> GetDispatcherBackUpInfoarmation()
        {
            Dictionary<string, string> dispatcherDetail = new Dictionary<string, string>();
            try
            {
                _odbcConnection.Open();
                using (NpgsqlDataReader reader = GetDispatchersBackupConfiguration())
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            string key = reader["ParamName"].ToString();
                            string value = reader["ParamValue"].ToString();
                            // Dictionary.Add throws on a second row with the same ParamName, and
                            // the catch passes that on. A NULL ParamValue arrives as DBNull, whose
                            // ToString gives an empty string.
                            dispatcherDetail.Add(key, value);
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
            return dispatcherDetail;
        }

        public void InsertBackupInfo(Guid id, int type, int sequenceNumber, string strBackupLocation, string version)
        {
            try
            {
                _odbcConnection.Open();
                string dt;
                var timestamp = DateTime.UtcNow;
                // This is a 24-hour UTC text timestamp such as 2000-01-01 13:05:00, written into
                // the BackupTime column.
                dt = timestamp.ToString("yyyy-MM-dd HH:mm:ss");
                // The Guid is written in its default hyphenated form, and type and sequence are
                // quoted as text for the database to convert. Archival rows use type 3, which
                // GetMaximumSequence and GetDispatchersBackupDetails filter on.
                _odbcCommand.CommandText = "INSERT INTO \"BackupLogs\" (\"BackupID\", \"BackupTime\",\"BackupLocation\",\"BackupType\",\"Sequence\",\"Version\") VALUES ('" + id + "', '" + dt + "', '" + EscapeSqlLiteral(strBackupLocation) + "', '" + type + "', '" + sequenceNumber + "', '" + EscapeSqlLiteral(version) + "')";
                _odbcCommand.ExecuteNonQuery();
            }
            finally
            {
                _odbcConnection.Close();
            }
        }

        public void UpdateBackupInfo(string id, string strBackupLocation,string version)
        {
            try
            {
                _odbcConnection.Open();
                string dt;
                var timestamp = DateTime.UtcNow;
                dt = timestamp.ToString("yyyy-MM-dd HH:mm:ss");
                // Rows are matched on the text form of BackupID. If no row matches, nothing
                // changes and no error is raised.
                _odbcCommand.CommandText = "UPDATE \"BackupLogs\" SET \"BackupTime\"='" + dt + "', \"BackupLocation\"='" + EscapeSqlLiteral(strBackupLocation) + "', \"Version\"='" + EscapeSqlLiteral(version) + "'  WHERE \"BackupID\"='" + EscapeSqlLiteral(id) + "'";
                _odbcCommand.ExecuteNonQuery();
            }            
            finally
            {
                _odbcConnection.Close();
            }
        }

        public bool IsDispatcherConsoleActivated()
        {
            // Returns true when DispatcherInfo holds at least one row, whatever its contents.
            if (GetDispatcherInfoCount() > 0)
                return true;

            return false;
        }

        private Int64 GetDispatcherInfoCount()
        {
            Int64 noOfRows = 0;
            try
            {
                _odbcConnection.Open();
                string queryStr = "Select Count(*) from \"DispatcherInfo\"";
                // This assignment replaces the shared command field, so any Transaction set
                // earlier on the old command no longer applies to later calls.
                _odbcCommand = new NpgsqlCommand(queryStr, _odbcConnection);
                noOfRows = Convert.ToInt64(_odbcCommand.ExecuteScalar());
            }
            finally
            {
                _odbcConnection.Close();
            }
            return noOfRows;
        }

        public void UpdateDBVersion(string version)
        {
            try
            {
                _odbcConnection.Open();
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"='" + EscapeSqlLiteral(version) + "' WHERE \"ParamName\"='BACKEDUPAPPLICATIONVERSION'";
                _odbcCommand.ExecuteNonQuery();
            }
            finally
            {
                _odbcConnection.Close();
            }
        }
        
        public void UpdateLastBackupTime()
        {
            try
            {
                _odbcConnection.Open();
                // Stored as twelve digits: day, month, four-digit year, hour and minute, in UTC.
                // Seconds are dropped.
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"='" + DateTime.UtcNow.ToString("ddMMyyyyHHmm") + "' WHERE \"ParamName\"='LASTBACKUPTIME'";
                _odbcCommand.ExecuteNonQuery();
            }
            finally
            {
                _odbcConnection.Close();
            }
        }

        public void UpdateLastArchivalTime()
        {
            try
            {
                _odbcConnection.Open();
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"='" + DateTime.UtcNow.ToString("ddMMyyyyHHmm") + "' WHERE \"ParamName\"='LASTARCHIVALTIME'";
                _odbcCommand.ExecuteNonQuery();
            }
            finally
            {
                _odbcConnection.Close();
            }
        }
        
        public void SetDispatcherNameMDNAndID()
        {
            try
            {
                _odbcConnection.Open();
                // Rows come in descending DispatcherID order. The first row whose three columns
                // are all non-empty wins, and NULL columns read as empty, so incomplete rows are
                // skipped. If no row qualifies, the fields keep their earlier values.
                _odbcCommand.CommandText = "SELECT \"DispatcherID\", \"DispatcherDisplayName\", \"DispatcherMDN\" FROM \"DispatcherInfo\" ORDER BY \"DispatcherID\" DESC;";
                using (NpgsqlDataReader myReader = _odbcCommand.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        if (!string.IsNullOrEmpty(myReader["DispatcherID"].ToString()) && !string.IsNullOrEmpty(myReader["DispatcherDisplayName"].ToString()) && !string.IsNullOrEmpty(myReader["DispatcherMDN"].ToString()))
                        {
                            _dispatcherId = myReader["DispatcherID"].ToString();
                            _dispatcherMDN = myReader["DispatcherMDN"].ToString();
                            _dispatcherName = myReader["DispatcherDisplayName"].ToString();
                            break;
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
        }

        public void UpdateLastReportingTime(DateTime lastReportingTime)
        {
            try
            {
                _odbcConnection.Open();
                // ToUniversalTime converts Local and Unspecified values from local time and leaves
                // Utc values unchanged. The result uses the same twelve-digit format as
                // LASTBACKUPTIME.
                _odbcCommand.CommandText = "UPDATE \"DispatcherSettings\" SET \"ParamValue\"='" + lastReportingTime.ToUniversalTime().ToString("ddMMyyyyHHmm") + "' WHERE \"ParamName\"='LASTREPORTINGTIME'";
                _odbcCommand.ExecuteNonQuery();
            }
            finally
            {
                _odbcConnection.Close();
            }
        }

        //Fetch maximum sequence number from the Backup Log table so that next sequence number can be inserted in the DB
        public int GetMaximumSequence()
        {
            int maximumSequenceNumber = 0;
            try
            {
                _odbcConnection.Open();
                // Only type 3 rows count. A caller can add one to the result to get the next
                // sequence number.
                _odbcCommand.CommandText = " SELECT MAX(\"Sequence\") FROM \"BackupLogs\"  WHERE \"BackupType\" = 3";
                object result = _odbcCommand.ExecuteScalar();
                // MAX over no matching rows returns NULL, which arrives as DBNull and becomes 0.
                // For sequences 1, 2 and 5 the result is 5.
                maximumSequenceNumber = result == System.DBNull.Value ? 0 : Convert.ToInt32(result);
            }
            finally
            {
                _odbcConnection.Close();
            }
            return maximumSequenceNumber;
        }

        public List<BackupDetail> GetBackupDetails(bool isArchival = false)
        {
            List<BackupDetail> backUpLogs = new List<BackupDetail>();
            try
            {
                // GetDispatchersBackupDetails opens the connection and leaves it open for the
                // reader. The finally block below is what closes it.
                using (NpgsqlDataReader myReader = GetDispatchersBackupDetails(isArchival))
                {
                    while (myReader.Read())
                    {
                        BackupDetail log = new BackupDetail();
                        // The Guid is rebuilt from the column's text, so a value that is not a
                        // valid Guid string throws, and the catch passes that on.
                        log.Id = new Guid(myReader["BackupID"].ToString());
                        log.Location = myReader["BackupLocation"].ToString();
                        // The cast needs BackupTime to come back as a DateTime; a NULL or other
                        // type throws here.
                        log.Timestamp = GetLocalTime((DateTime)myReader["BackupTime"]);                        
                        backUpLogs.Add(log);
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
            return backUpLogs;
        }

        private DateTime GetLocalTime(DateTime utcTime)
        {
            DateTime localTime=utcTime;

            DateTime databaseTime;
            // The value is round-tripped through text. When TryParse fails it sets databaseTime to
            // DateTime.MinValue.
            DateTime.TryParse(utcTime.ToString(), out databaseTime);

            // A year-1 result means the parse failed (or the time really was year 1), and the
            // input is returned unchanged. Otherwise the parsed value has Unspecified kind, which
            // ToLocalTime treats as UTC.
            if (databaseTime.Year != DateTime.MinValue.Year)
            {
                localTime = databaseTime.ToLocalTime();
            }
            return localTime;
        }

        public NpgsqlDataReader GetDispatchersBackupDetails(bool isArchival)
        {
            NpgsqlDataReader result = null;
            try
            {
                // The connection is not closed here because the returned reader needs it. The
                // caller owns both the reader and the open connection.
                _odbcConnection.Open();
                // Archival rows come newest sequence first. Other backups come in no set order.
                _odbcCommand.CommandText = isArchival ? "SELECT * FROM \"BackupLogs\" WHERE \"BackupType\" = 3 order by \"Sequence\" desc;" : "SELECT * FROM \"BackupLogs\" WHERE \"BackupType\" <> 3;";
                result = _odbcCommand.ExecuteReader();
            }
            catch
            {
                throw;
            }

            return result;
        }

        public void DeleteBackupInfoFromDB(BackupDetail backupDetail)
        {
            // Cleared so that the catch rolls back only a transaction begun in this call.
            _odbcTransaction = null;
            try
            {
                _odbcConnection.Open();
                BeginOdbcTransaction();
                _odbcCommand.CommandText = "DELETE FROM \"BackupLogs\" WHERE \"BackupID\" = '" + backupDetail.Id.ToString() + "';";
                // The shared command may carry parameters from an earlier use; they are cleared so
                // none go out with this statement.
                _odbcCommand.Parameters.Clear();
                _odbcCommand.ExecuteNonQuery();
                CommitTransaction();
            }
            catch
            {
                // A failure is rolled back when a transaction was started, and it is not passed to
                // the caller. Deleting an Id with no row succeeds and changes nothing.
                if (_odbcTransaction != null)
                {
                    RollBackTransaction();
                }
            }
            finally
            {
                // The connection is closed only when it is not already closed, so a failure inside
                // Open does not lead to a second error here.
                if (_odbcConnection.State != ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
            }
        }

        /// <summary>
        /// Begins ODBC Transaction
        /// </summary>
        public void BeginOdbcTransaction()
        {
            // Requires an open connection. The command is bound to the new transaction so that
            // later statements on it run inside it.
            _odbcTransaction = _odbcConnection.BeginTransaction(IsolationLevel.ReadCommitted);
            _odbcCommand.Transaction = _odbcTransaction;
        }
        
        /// <summary>
        /// Commits ODBC Transaction
        /// </summary>
        public void CommitTransaction()
        {
            // Valid only after BeginOdbcTransaction; before that the field is null.
            _odbcTransaction.Commit();
        }
        
        /// <summary>
        /// Rolls back ODBC Transaction
        /// </summary>
        public void RollBackTransaction()
        {
            _odbcTransaction.Rollback();
        }
    }
}
