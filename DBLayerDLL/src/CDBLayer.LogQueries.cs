/*
 * Loads call, contact, recording, notification, alert and audit rows from PostgreSQL into
 * DataTables and adds image columns that the code fills from each row's type, direction or status.
 * Each loader builds its SELECT text, appends the caller's filter and tail fragments as raw SQL,
 * and fills the table through an NpgsqlDataAdapter on a new connection. The call log, alert and
 * audit loaders dispose and replace shared table fields, so GetCallLog only sees rows from the
 * most recent GetCallLogsTableValue call. AlertsDataReteriver instead answers one grid cell at a
 * time from the in-memory m_OdbcDataTableIPA, holding m_tMutexIPA while it reads.
 */
namespace DBLayerDLL
{
    using System;
    using System.Data;
    using System.Data.Odbc;
    using System.Linq;
    using Npgsql;

    using NpgsqlTypes;
    using Dispatcher.Exception;
    using System.Drawing;
    using ModuleLoader;

    /// <summary>
    /// CDBLayer
    /// </summary>
    public partial class CDBLayer : IDBlayerInterafce
    {
        /// <summary>
        /// Escapes a quoted SQL identifier
        /// </summary>
        /// <param name="identifier">identifier</param>
        /// <returns>string</returns>
        private static string EscapeIdentifier(string identifier)
        {
            // Doubling each double quote keeps the name a single identifier once it is wrapped in
            // quotes, so a"b becomes a""b. Null comes back as null, and string concatenation in
            // the ORDER BY builders then turns it into an empty string.
            return identifier == null ? null : identifier.Replace("\"", "\"\"");
        }

        /// <summary>
        /// GetContactTableValue
        /// </summary>
        /// <param name="strQuery">strQuery</param>
        /// <returns>DataTable</returns>
        private DataTable GetContactTableValue(string strQuery)
        {
            // strQuery is added after the table name with only a space between them, so it has to
            // be a complete clause such as a WHERE or ORDER BY, or it has to be empty.
            string a_strSelect = "SELECT \"IsActivated\",\"ContactMDN\",\"DisplayName\",\"GPSStatus\",\"PresenceStatus\",\"LastValidlatitude\",\"LastValidLongitude\",\"LastGPSTime\",\"DispatcherID\" FROM \"ContactTable\" " + strQuery;
            // The connection is never opened here. DataAdapter.Fill opens a closed connection
            // itself and closes it again when it finishes.
            NpgsqlConnection m_clientConnection = new NpgsqlConnection(this.m_strConnectionString);
            NpgsqlDataAdapter clientAdapter = new NpgsqlDataAdapter();
            DataTable a_odbcDataTable = new DataTable("ContactTable");
            // The columns are declared before Fill, so Fill maps the result columns onto them by
            // name. ImgGPS, ImgPresence, PresenceCode and IsLocationReceived are not in the
            // SELECT, so they stay null until other code sets them.
            DataColumn clmPresenceImage = new DataColumn("ImgGPS", typeof(Image));
            clmPresenceImage.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmPresenceImage);
            clmPresenceImage = new DataColumn("ImgPresence", typeof(Image));
            clmPresenceImage.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmPresenceImage);

            DataColumn clmPresenceStatus = new DataColumn("PresenceCode", typeof(string));
            clmPresenceStatus.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmPresenceStatus);
            DataColumn clmGPSStatus = new DataColumn("GPSStatus", typeof(Int32));
            clmGPSStatus.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmGPSStatus);
            DataColumn clmPresenceStatus1 = new DataColumn("PresenceStatus", typeof(Int32));
            clmPresenceStatus1.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmPresenceStatus1);
            DataColumn clmDisplayName = new DataColumn("DisplayName", typeof(string));
            clmDisplayName.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmDisplayName);
            DataColumn clmContactMdn = new DataColumn("ContactMDN", typeof(string));
            clmContactMdn.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmContactMdn);
            DataColumn clmlastknownLatitude = new DataColumn("LastValidlatitude", typeof(string));
            clmlastknownLatitude.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmlastknownLatitude);
            DataColumn clmlastknownLongitude = new DataColumn("LastValidLongitude", typeof(string));
            clmlastknownLongitude.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmlastknownLongitude);
            DataColumn clmIsActivated = new DataColumn("IsActivated", typeof(Int32));
            clmIsActivated.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmIsActivated);
            DataColumn clmDispatcherID = new DataColumn("DispatcherID", typeof(Int32));
            clmDispatcherID.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmDispatcherID);
            DataColumn clmLastonlinetime = new DataColumn("LastGPSTime", typeof(DateTime));
            clmLastonlinetime.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmLastonlinetime);
            DataColumn clmIsLocationReceived = new DataColumn("IsLocationReceived", typeof(Int32));
            clmIsLocationReceived.ReadOnly = false;
            a_odbcDataTable.Columns.Add(clmIsLocationReceived);
            clientAdapter.SelectCommand = new NpgsqlCommand(a_strSelect, m_clientConnection);
            // With ContactMDN as the primary key, Fill merges rows that share an MDN into one row
            // instead of adding duplicates. Setting the key also makes a later lookup by MDN
            // possible through Rows.Find.
            a_odbcDataTable.PrimaryKey = new DataColumn[] { a_odbcDataTable.Columns["ContactMDN"] };
            clientAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            clientAdapter.Fill(a_odbcDataTable);

            return a_odbcDataTable;
        }

        /// <summary>
        /// GetCallRecordingsTableValue
        /// </summary>
        /// <param name="strQuery">strQuery</param>
        /// <returns>DataTable</returns>
        private DataTable GetCallRecordingsTableValue(string strQuery)
        {
            // Every column's schema, including its key information through AddWithKey, comes from
            // the query, because nothing is declared before Fill. strQuery follows the table name,
            // so it has to be a whole clause or empty.
            string a_strSelect = "SELECT \"CallIndex\", \"RecorderID\", \"StartTimeStamp\", \"EndTimeStamp\", \"RecordingFileName\", \"RecordingContent\" FROM \"CallRecordings\" " + strQuery;
            NpgsqlConnection m_clientConnection = new NpgsqlConnection(this.m_strConnectionString);
            NpgsqlDataAdapter clientAdapter = new NpgsqlDataAdapter();
            DataTable a_odbcDataTable = new DataTable("CallRecordings");
            clientAdapter.SelectCommand = new NpgsqlCommand(a_strSelect, m_clientConnection);
            clientAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            clientAdapter.Fill(a_odbcDataTable);
            return a_odbcDataTable;
        }

        /// <summary>
        /// Gets CallNotificationsTableValue
        /// </summary>
        /// <param name="strQuery">strQuery</param>
        /// <returns>DataTable</returns>
        private DataTable GetCallNotificationsTableValue(string strQuery)
        {
            // The query already has a WHERE clause that keeps only rows that have not expired. Any
            // strQuery therefore has to continue that clause, for example starting with AND, or
            // hold a later clause such as ORDER BY.
            string a_strSelect = "SELECT \"PeerName\", \"PeerMDN\", \"CallType\", \"CallTimeStamp\", \"CallDuration\", \"SessionID\", \"CallStatus\", \"CDEGroupID\", \"ActionStatus\", \"IsExpired\", \"CallNotificationID\", \"DispatcherID\", \"IsIncoming\" FROM \"CallNotifications\" WHERE \"IsExpired\"='false' " + strQuery;
            NpgsqlConnection m_clientConnection = new NpgsqlConnection(this.m_strConnectionString);
            NpgsqlDataAdapter clientAdapter = new NpgsqlDataAdapter();
            DataTable a_odbcDataTable = new DataTable("CallNotifications");
            DataColumn clmCallTypeImg;
            DataColumn clmDirectionImage;
            DataColumn clmActionStatusImage;
            DataColumn clmGroupName;
            // The three image columns and GroupName are added empty. This method does not fill
            // them, so whoever receives the table sets them.
            clmCallTypeImg = new DataColumn("CallTypeImage", typeof(Image));
            a_odbcDataTable.Columns.Add(clmCallTypeImg);
            clmDirectionImage = new DataColumn("DirectionImage", typeof(Image));
            a_odbcDataTable.Columns.Add(clmDirectionImage);
            clmActionStatusImage = new DataColumn("ActionStatusImage", typeof(Image));
            a_odbcDataTable.Columns.Add(clmActionStatusImage);
            clmGroupName = new DataColumn("GroupName", typeof(string));
            a_odbcDataTable.Columns.Add(clmGroupName);
            clientAdapter.SelectCommand = new NpgsqlCommand(a_strSelect, m_clientConnection);
            clientAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            clientAdapter.Fill(a_odbcDataTable);
            return a_odbcDataTable;
        }
        /// <summary>
        /// Gets CallLogsTableValue
        /// </summary>
        /// <param name="strQuery">strQuery</param>
        /// <returns>DataTable</returns>
        private DataTable GetCallLogsTableValue(string filterQuery, string strQuery,LogsFilterPrams logsFilterPrams)
        {
            // The previous result is disposed and replaced, so any reference a caller still holds
            // to the old table points at a disposed table. GetCallLog searches this new table.
            m_tCallLogsDataTable.Dispose();
            m_tCallLogsDataTable = new DataTable("CallLogs");

            string a_strSelect = "";
            string name = logsFilterPrams.Name;
            string mdn = logsFilterPrams.Mdn;
            // Only the direction keyword is chosen from a flag, so the SQL can only ever get DESC
            // or ASC here. The sort column is a caller value that is quoted as an identifier.
            string direction = logsFilterPrams.IsDescending ? "DESC" : "ASC";            
            // The SQL CASE picks GroupName as DisplayName for CallType 3 rows. The name filter
            // uses the same choice, but only when GroupName is not null. filterQuery goes straight
            // after the PeerMDN condition, so it has to begin with something like AND. strQuery is
            // appended after the sort direction.
            a_strSelect = "SELECT CASE WHEN \"CallType\"= 3 THEN \"GroupName\" ELSE \"PeerName\" END AS \"DisplayName\",\"LegID\", \"DispatcherID\", \"CallTimeStamp\", \"SessionID\", \"IsIncoming\", \"PeerName\", \"PeerMDN\", \"CallDuration\", \"CallStatus\", \"CallIndex\", \"CallType\", \"CDEGroupID\" , \"GroupName\" , \"DeliveryReport\" "+
                        "FROM \"CallLogs\" WHERE (CASE WHEN \"CallType\"=3 AND \"GroupName\" IS NOT NULL THEN \"GroupName\" ILIKE @DisplayName ELSE \"PeerName\" ILIKE @DisplayName END) AND \"PeerMDN\" ILIKE @PeerMDN " + filterQuery + " ORDER BY \"" + EscapeIdentifier(logsFilterPrams.SortColumn) + "\" "+direction +strQuery;
            NpgsqlConnection m_clientConnection = new NpgsqlConnection(this.m_strConnectionString);
            NpgsqlDataAdapter clientAdapter = new NpgsqlDataAdapter();
            
            DataColumn clmDrctn = new DataColumn("DirectionImage", typeof(Image));
            m_tCallLogsDataTable.Columns.Add(clmDrctn);
            DataColumn clmImg = new DataColumn("CallTypeImage", typeof(Image));
            m_tCallLogsDataTable.Columns.Add(clmImg);
            clientAdapter.SelectCommand = new NpgsqlCommand(a_strSelect, m_clientConnection);
            clientAdapter.SelectCommand.Parameters.Clear();
            // Wrapping the value in % makes ILIKE a case-insensitive substring match, so the name
            // "bob" becomes "%bob%" and matches "Bobby". A null or empty name gives "%%", which
            // matches every non-null value.
            clientAdapter.SelectCommand.Parameters.Add("@DisplayName", NpgsqlDbType.Varchar).Value = "%" + name + "%";
            clientAdapter.SelectCommand.Parameters.Add("@PeerMDN", NpgsqlDbType.Varchar).Value = "%" + mdn + "%";
            // A failure to open or fill is only logged. The method then goes on and returns
            // whatever rows were loaded, which can be none.
            try
            {
                if (m_clientConnection.State == ConnectionState.Closed) { m_clientConnection.Open(); }
                clientAdapter.Fill(m_tCallLogsDataTable);

            }
            catch (Exception ex) { postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.Message); }
            finally
            {
                if (m_clientConnection.State == ConnectionState.Open) { m_clientConnection.Close(); }
            }
            // DisplayName is worked out again in C# from the CallTypes enum, and this result
            // replaces the value the query computed. An ADHOC_GROUPCALL row with a null or empty
            // GroupName shows "Unknown", and every other row shows PeerName.
            foreach (DataRow row in m_tCallLogsDataTable.Rows)
            {
                if (row["CallType"] != DBNull.Value && (CallTypes)row["CallType"] == CallTypes.ADHOC_GROUPCALL)
                {
                    if (row["GroupName"] != DBNull.Value && !string.IsNullOrEmpty(row["GroupName"].ToString()))
                    {
                        row["DisplayName"] = row["GroupName"];
                    }
                    else
                    {
                        row["DisplayName"] = "Unknown";
                    }
                }
                else
                {
                    row["DisplayName"] = row["PeerName"];
                }
                // IsIncoming is cast straight to bool, so the column has to come back from the
                // database as a non-null boolean.
                if (!(bool)row["IsIncoming"])
                {
                    row["DirectionImage"] = m_imgDirectionOutgoing;
                }
                else
                {
                    row["DirectionImage"] = m_imgDirectionIncoming;
                }
                // A call type that matches none of the four branches leaves CallTypeImage null.
                if ((CallTypes)row["CallType"] == CallTypes.ONETOONE)
                {
                    row["CallTypeImage"] = m_imgOneToOneCall;
                }
                else if ((CallTypes)row["CallType"] == CallTypes.ADHOC_1To1GROUP)
                {
                    row["CallTypeImage"] = m_imgAdhocCall;
                }
                else if ((CallTypes)row["CallType"] == CallTypes.ADHOC_GROUPCALL)
                {
                    row["CallTypeImage"] = m_imgGroupCall;
                }
                else if ((CallTypes)row["CallType"] == CallTypes.BROADCASTGROUPCALL)
                {
                    row["CallTypeImage"] = _imgBroadcastCall;
                }
            }

            return m_tCallLogsDataTable;
        }
        public DataRow GetCallLog(long callIndex)
        {
            // This searches the cached table from the last GetCallLogsTableValue call, not the
            // database. It returns null when no row has the index, or when the last load failed
            // and the table is empty.
            DataRow DevRow = m_tCallLogsDataTable.AsEnumerable().
            Where(r => r.Field<long>("CallIndex") == callIndex).FirstOrDefault();
            return DevRow;
        }
        /// <summary>
        /// GetAlertsTableValue
        /// </summary>
        /// <param name="strQuery">strQuery</param>
        /// <returns>DataTable</returns>
        private DataTable GetAlertsTableValue(string filterQuery, string strQuery,LogsFilterPrams logsFilterPrams)
        {
            string a_strSelect = "";
            string name = logsFilterPrams.Name;
            string mdn = logsFilterPrams.Mdn;
            // The query uses the same sort handling as the call log query. A non-empty filterQuery
            // is placed directly before "ORDER BY" with no separator, so it has to start with an
            // AND-style condition and end with whitespace.
            string direction = logsFilterPrams.IsDescending ? "DESC" : "ASC";

            // The history view keeps rows that are marked as history or that have ActionStatus 3,
            // and it also requires a match on both name and MDN. AlertsDataReteriver leaves out
            // exactly the ActionStatus 3 rows, so a row with that status shows up here and not
            // there.
            a_strSelect = "SELECT \"AlertID\", \"AlertType\", \"ActionStatus\", \"IsIncoming\", \"PeerMDN\", \"PeerName\", \"DispatcherID\", \"AlertTimeStamp\", \"IsHistory\" FROM \"Alerts\" WHERE \"PeerName\" ILIKE @PeerName AND \"PeerMDN\" ILIKE @PeerMDN AND (\"IsHistory\"='true' OR \"ActionStatus\" = 3) " + filterQuery + "ORDER BY \"" + EscapeIdentifier(logsFilterPrams.SortColumn) + "\" " + direction + strQuery;

            NpgsqlConnection m_clientConnection = new NpgsqlConnection(this.m_strConnectionString);
            NpgsqlDataAdapter clientAdapter = new NpgsqlDataAdapter();
            // As with call logs, the shared alerts table is disposed and rebuilt on every call, so
            // earlier references to it go stale.
            m_tAlertsDataTable.Dispose();
            m_tAlertsDataTable = new DataTable("Alerts");
            DataColumn clmDirectionImage = new DataColumn("DirectionImage", typeof(Image));
            clmDirectionImage.ReadOnly = false;
            m_tAlertsDataTable.Columns.Add(clmDirectionImage);
            DataColumn clm = new DataColumn("AlertTypeImage", typeof(Image));
            clm.ReadOnly = false;
            m_tAlertsDataTable.Columns.Add(clm);
            DataColumn clm1 = new DataColumn("AlertStatusImage", typeof(Image));
            clm1.ReadOnly = false;
            m_tAlertsDataTable.Columns.Add(clm1);
            clientAdapter.SelectCommand = new NpgsqlCommand(a_strSelect, m_clientConnection);
            clientAdapter.SelectCommand.Parameters.Clear();
            clientAdapter.SelectCommand.Parameters.Add("@PeerName", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", name);
            clientAdapter.SelectCommand.Parameters.Add("@PeerMDN", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", mdn);
            clientAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Open and Fill errors are logged, and an empty table is returned. Close in finally
            // is harmless even when Open failed.
            try
            {
                m_clientConnection.Open();
                clientAdapter.Fill(m_tAlertsDataTable);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.Message);
            }
            finally
            {
                m_clientConnection.Close();
            }
            foreach (DataRow row in m_tAlertsDataTable.Rows)
            {
                // An AlertType that matches none of the branches leaves AlertTypeImage null.
                if ((AlertTypes)row["AlertType"] == AlertTypes.IPA_ALERT)
                {
                    row["AlertTypeImage"] = m_imgAlertTypeIPA;
                }
                else if ((AlertTypes)row["AlertType"] == AlertTypes.ONETOONECALLSTATUS)
                {
                    row["AlertTypeImage"] = m_ImgOneToOneMissCall;
                }
                else if ((AlertTypes)row["AlertType"] == AlertTypes.ADHOC_1TO1GROUPCALLSTATUS)
                {
                    row["AlertTypeImage"] = m_ImgAdhocMissCall;
                }
                else if ((AlertTypes)row["AlertType"] == AlertTypes.ADHOC_GROUPCALLSTATUS)
                {
                    row["AlertTypeImage"] = m_ImgGroupMisscall;
                }
                else if ((AlertTypes)row["AlertType"] == AlertTypes.BROADCAST_GROUPCALLSTATUS)
                {
                    row["AlertTypeImage"] = m_ImgBroadcastGroupMisscall;
                }

                if ((bool)row["IsIncoming"])
                {
                    row["DirectionImage"] = m_imgDirectionIncoming;
                }
                else
                {
                    row["DirectionImage"] = m_imgDirectionOutgoing;
                }
                // In this history view, rows that are expiring or expired share the unattended
                // image. AlertsDataReteriver gives those two states their own images.
                if ((ActionStatus)row["ActionStatus"] == ActionStatus.UNATTENDED || (ActionStatus)row["ActionStatus"] == ActionStatus.ALERTEXPIRING || (ActionStatus)row["ActionStatus"] == ActionStatus.ALERTEXPIRED)
                {
                    row["AlertStatusImage"] = m_imgAlertStatusUnattendedImage;
                }
                else if ((ActionStatus)row["ActionStatus"] == ActionStatus.PARKED)
                {
                    row["AlertStatusImage"] = m_imgAlertStatusParkedImage;
                }
                else if ((ActionStatus)row["ActionStatus"] == ActionStatus.ATTENDED)
                {
                    row["AlertStatusImage"] = m_imgAlertStatusattendedImage;
                }
            }

            return m_tAlertsDataTable;
        }

        private DataTable GetAuditTableValue(string filterQuery, string strQuery, LogsFilterPrams logsFilterPrams)
        {
            // The shared audit table is disposed and replaced, just like the call log and alert
            // caches.
            AuditTable.Dispose();
            AuditTable = new DataTable("AUDIT");

            string a_strSelect = "";
            string description = logsFilterPrams.Description;
            string direction = logsFilterPrams.IsDescending ? "DESC" : "ASC";
            // A non-empty filterQuery has to begin with a condition joiner and end with
            // whitespace, because "ORDER BY" is appended right after it.
            a_strSelect = "SELECT \"AuditID\", \"EventID\", \"Timestamp\", \"Message\", \"DispatcherUserName\" FROM \"AUDIT\" WHERE \"Message\" ILIKE @Message " + filterQuery + "ORDER BY \"" + EscapeIdentifier(logsFilterPrams.SortColumn) + "\" " + direction + strQuery;
            NpgsqlConnection m_clientConnection = new NpgsqlConnection(this.m_strConnectionString);
            NpgsqlDataAdapter clientAdapter = new NpgsqlDataAdapter();
            DataColumn clmActionImg = new DataColumn("ActionName", typeof(Image));
            AuditTable.Columns.Add(clmActionImg);
            clientAdapter.SelectCommand = new NpgsqlCommand(a_strSelect, m_clientConnection);
            clientAdapter.SelectCommand.Parameters.Clear();


            // Trim runs before the try block, so Description must not be null. A null here would
            // throw to the caller instead of being logged. Trimming means " login " searches for
            // "%login%".
            clientAdapter.SelectCommand.Parameters.Add("@Message", NpgsqlDbType.Varchar).Value = "%" + description.Trim() + "%";
            try
            {
                if (m_clientConnection.State == ConnectionState.Closed) { m_clientConnection.Open(); }
                clientAdapter.Fill(AuditTable);
            }
            catch (Exception ex) { postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.Message); }
            finally
            {
                if (m_clientConnection.State == ConnectionState.Open) { m_clientConnection.Close(); }
            }
            // Rows whose EventID is null are skipped completely, so they get no action image and
            // keep their raw Timestamp.
            foreach (DataRow row in AuditTable.Rows)
            {
                if (row["EventID"] != DBNull.Value && row["EventID"] != null)
                {
                    switch ((int)row["EventID"])
                    {
                        case (int)ModuleLoader.AppTypeUtils.DBConstants.CSEventID.LOCALEVENT:
                           row["ActionName"] = m_imgAuditTypeLocalEvent;
                            break;

                        case (int)ModuleLoader.AppTypeUtils.DBConstants.CSEventID.SERVEREVENT:
                            row["ActionName"] = m_imgAuditTypeServerEvent;
                              break;

                        case (int)ModuleLoader.AppTypeUtils.DBConstants.CSEventID.NETWORKEVENT:
                             row["ActionName"] = m_imgAuditTypeNetworkEvent;
                              break;

                        // Event IDs outside the three known kinds leave the image column empty.
                        default:
                            row["ActionName"] = null;
                            break;
                    }
                    if (row["Timestamp"] != DBNull.Value && row["Timestamp"] != null)
                    {
                        // The timestamp is converted to local time through GetLocalTime, turned
                        // into text, and written back into the same column in place of the stored
                        // value.
                        row["Timestamp"] = this.GetLocalTime((DateTime)row["Timestamp"]).ToString();
                    }

                }
            }
            // AcceptChanges marks the edits made in the loop as the rows' original values, so the
            // table does not report them as pending modifications.
            AuditTable.AcceptChanges();
            return AuditTable;
        }
        /// <summary>
        /// Gets IPAAlertsDataReteriver 
        /// </summary>
        /// <param name="nRowIndex">nRowIndex</param>
        /// <param name="nColumnIndex">nColumnIndex</param>
        /// <returns>Object</returns>
        public object AlertsDataReteriver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder, DisplayAlertType alertType)
        {
            Object objReturn = null;
            // The mutex serialises access to m_OdbcDataTableIPA. It is released in finally, so the
            // early return when no row is found and the error path both release it as well.
            m_tMutexIPA.WaitOne();
           
          
            try
            {
                
                // The bound is checked against all rows, not the filtered rows. A row index past
                // the filtered count leaves foundAlertRows empty, and null is returned.
                if (nRowIndex <= (m_OdbcDataTableIPA.Rows.Count - 1))
                {
                    DataRow[] foundAlertRows;
                    // The comparison with "ASC" is case-sensitive, so "asc" or any other value
                    // sorts descending.
                    if (strSortOrder == "ASC")
                    {
                        // Every branch keeps only incoming alerts that are not history and whose
                        // ActionStatus is not 3. OnetoOneCall then narrows to AlertType 1,
                        // GroupCall to AlertTypes 2, 3 and 4, and any other display type keeps all
                        // of them.
                        if (alertType == DisplayAlertType.OnetoOneCall)
                        {
                            // OrderBy compares the raw column values as objects. Skip and Take
                            // then pick the single row at the requested position.
                            foundAlertRows = m_OdbcDataTableIPA.AsEnumerable().Where(obj => (obj.Field<Boolean>("IsHistory") == false) && (obj.Field<Boolean>("IsIncoming") == true)
                           && (obj.Field<Int32>("ActionStatus") != 3)
                           && (obj.Field<Int32>("AlertType") == 1)
                           ).OrderBy(row => row[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                          
                        }
                        else if (alertType == DisplayAlertType.GroupCall)
                        {
                            foundAlertRows = m_OdbcDataTableIPA.AsEnumerable().Where(obj => (obj.Field<Boolean>("IsHistory") == false) && (obj.Field<Boolean>("IsIncoming") == true)
                           && (obj.Field<Int32>("ActionStatus") != 3)
                               && (obj.Field<Int32>("AlertType") == 2 || obj.Field<Int32>("AlertType") == 3 || obj.Field<Int32>("AlertType") == 4)
                           ).OrderBy(row => row[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                         
                        }
                        else
                        {
                            foundAlertRows = m_OdbcDataTableIPA.AsEnumerable().Where(obj => (obj.Field<Boolean>("IsHistory") == false) && (obj.Field<Boolean>("IsIncoming") == true)
                          && (obj.Field<Int32>("ActionStatus") != 3)

                          ).OrderBy(row => row[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                           

                        }

                    }
                    else
                    {
                        if (alertType == DisplayAlertType.OnetoOneCall)
                        {
                            foundAlertRows = m_OdbcDataTableIPA.AsEnumerable().Where(obj => (obj.Field<Boolean>("IsHistory") == false) && (obj.Field<Boolean>("IsIncoming") == true)
                           && (obj.Field<Int32>("ActionStatus") != 3)
                           && (obj.Field<Int32>("AlertType") == 1)
                           ).OrderByDescending(row => row[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                           
                        }
                        else if (alertType == DisplayAlertType.GroupCall)
                        {
                            foundAlertRows = m_OdbcDataTableIPA.AsEnumerable().Where(obj => (obj.Field<Boolean>("IsHistory") == false) && (obj.Field<Boolean>("IsIncoming") == true)
                           && (obj.Field<Int32>("ActionStatus") != 3)
                                  && (obj.Field<Int32>("AlertType") == 2 || obj.Field<Int32>("AlertType") == 3 || obj.Field<Int32>("AlertType") == 4)
                           ).OrderByDescending(row => row[strColumnName]).Skip(nRowIndex).Take(1).ToArray();

                        }
                        else
                        {
                            foundAlertRows = m_OdbcDataTableIPA.AsEnumerable().Where(obj => (obj.Field<Boolean>("IsHistory") == false) && (obj.Field<Boolean>("IsIncoming") == true)
                          && (obj.Field<Int32>("ActionStatus") != 3)

                          ).OrderByDescending(row => row[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                           

                        }

                    }
                    if (foundAlertRows.Length == 0)
                    {
                        return null;
                    }
                    // Columns 0 to 2 are virtual image columns that are worked out from the row.
                    // Any other index returns the raw value stored at that position in the row.
                    if (nColumnIndex == 0)
                    {
                        if ((bool)foundAlertRows[0][m_OdbcDataTableIPA.Columns["IsIncoming"].Ordinal])
                        {
                            objReturn = m_imgDirectionIncoming;
                        }
                        else
                        {
                            objReturn = m_imgDirectionOutgoing;
                        }
                    }
                    else if (nColumnIndex == 1)
                    {
                        // An AlertType that matches none of the branches returns null for this
                        // cell.
                        if ((AlertTypes)foundAlertRows[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == AlertTypes.IPA_ALERT)
                        {
                            objReturn = m_imgAlertTypeIPA;
                        }
                        else if ((AlertTypes)foundAlertRows[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == AlertTypes.ONETOONECALLSTATUS)
                        {
                            objReturn = m_ImgOneToOneMissCall;
                        }
                        else if ((AlertTypes)foundAlertRows[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == AlertTypes.ADHOC_1TO1GROUPCALLSTATUS)
                        {
                            objReturn = m_ImgAdhocMissCall;
                        }
                        else if ((AlertTypes)foundAlertRows[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == AlertTypes.ADHOC_GROUPCALLSTATUS)
                        {
                            objReturn = m_ImgGroupMisscall;
                        }
                        else if ((AlertTypes)foundAlertRows[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == AlertTypes.BROADCAST_GROUPCALLSTATUS)
                        {
                            objReturn = m_ImgBroadcastGroupMisscall;
                        }
                    }
                    else if (nColumnIndex == 2)
                    {
                        // An ActionStatus that matches none of the branches returns null for this
                        // cell.
                        if ((ActionStatus)foundAlertRows[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ActionStatus.UNATTENDED)
                        {
                            objReturn = m_imgAlertStatusUnattendedImage;
                        }
                        else if ((ActionStatus)foundAlertRows[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ActionStatus.PARKED)
                        {
                            objReturn = m_imgAlertStatusParkedImage;
                        }
                        else if ((ActionStatus)foundAlertRows[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ActionStatus.ATTENDED)
                        {
                            objReturn = m_imgAlertStatusattendedImage;
                        }
                        else if ((ActionStatus)foundAlertRows[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ActionStatus.ALERTEXPIRING)
                        {
                            objReturn = m_imgAlertStatusExpiringImage;
                        }
                        else if ((ActionStatus)foundAlertRows[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ActionStatus.ALERTEXPIRED)
                        {
                            objReturn = m_imgAlertStatusExpiredImage;
                        }
                    }
                    else
                    {
                        // The index is used directly as a column ordinal of the table, so it has
                        // to be less than the number of columns. A larger index throws and ends up
                        // in the catch below.
                        objReturn = foundAlertRows[0][nColumnIndex];
                    }
                }
                else
                {
                    objReturn = null;
                }

                return objReturn;
            }
            catch (Exception Ex)
            {
                // Any failure, such as a null boolean field or a column name that does not exist,
                // is logged with its full stack trace, shown to the user as an emergency error,
                // and returned as a null cell.
                objReturn = null;

                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(Ex.Message, Ex, FormDisplayType.EMERGENCY_ERROR);

                return objReturn;
                
            }finally
            {
                m_tMutexIPA.ReleaseMutex();
            }
        }
    }
}
