/*
 * Keeps an in-memory table of pending incoming alerts in sync with the "Alerts" PostgreSQL table,
 * prepares audit and location commands, and runs a background loop that turns queued messages into
 * database writes. PrepareIPADBHandling builds the alert adapter and fills the table. It then runs
 * UpdateIPAExpiry to move expired alerts into history, and either advances reminder state or
 * resets it, depending on a parameter. Audit rows come from the worker loop and from
 * SetAuditParameters; both fill the one prepared m_DBAuditCommand under _auditMutex. The location
 * insert and update commands must be created, and their shared connection opened, before the loop
 * handles a contact message. GetDBLayer creates one shared instance on first use.
 */
using System;
using System.Data;
using Npgsql;
using System.ComponentModel;
using ModuleLoader;
using System.Threading;
using Dispatcher_Queue;
using System.Security.Principal;
using System.Linq;
using System.Reflection;

namespace DBLayerDLL
{
    public partial class CDBLayer:IDBlayerInterafce
    {
        /// <summary>
        /// Builds the alert connection, adapter and table, loads pending alerts, and then applies
        /// expiry and reminder rules to the loaded rows. The connection is left open so later
        /// Update calls can reuse it.
        /// </summary>
        private void PrepareIPADBHandling()
        {
            m_OdbcConnectionIPA = new NpgsqlConnection(m_strConnectionString);
            m_OdbcDataAdapterIPA = new NpgsqlDataAdapter();
            // Errors raised while Fill converts rows are passed to m_OdbcDataAdapterIPA_FillError.
            m_OdbcDataAdapterIPA.FillError += new FillErrorEventHandler(m_OdbcDataAdapterIPA_FillError);
            m_OdbcDataTableIPA = new DataTable("Alerts");
            
            // The three image columns exist only in memory; no adapter command names them, so
            // their values are never written to the database.
            DataColumn tColumnDirectionImage = new DataColumn("DirectionImage", typeof(System.Drawing.Image));
            tColumnDirectionImage.ReadOnly = false;
            m_OdbcDataTableIPA.Columns.Add(tColumnDirectionImage);

            DataColumn tColumnAlertTypeImage = new DataColumn("AlertTypeImage", typeof(System.Drawing.Image));
            tColumnAlertTypeImage.ReadOnly = false;
            m_OdbcDataTableIPA.Columns.Add(tColumnAlertTypeImage);

            DataColumn tColumnAlertStatusImage = new DataColumn("AlertStatusImage", typeof(System.Drawing.Image));
            tColumnAlertStatusImage.ReadOnly = false;
            m_OdbcDataTableIPA.Columns.Add(tColumnAlertStatusImage);

            // Each parameter takes its value from the DataRow column of the same name through
            // SourceColumn. Columns added only in memory are not part of the insert.
            m_OdbcDataAdapterIPA.InsertCommand = new NpgsqlCommand("INSERT INTO \"Alerts\" (\"AlertID\", \"AlertType\", \"IsIncoming\", \"PeerMDN\", \"PeerName\", \"DispatcherID\", \"ActionStatus\", \"IsHistory\", \"AlertTimeStamp\") VALUES (@AlertID, @AlertType, @IsIncoming, @PeerMDN, @PeerName, @DispatcherID, @ActionStatus, @IsHistory, @AlertTimeStamp)", m_OdbcConnectionIPA);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@AlertID", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@AlertType", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@IsIncoming", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@PeerName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@ActionStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@IsHistory", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters.Add("@AlertTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@AlertID"].SourceColumn = "AlertID";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@AlertType"].SourceColumn = "AlertType";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@IsIncoming"].SourceColumn = "IsIncoming";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@PeerMDN"].SourceColumn = "PeerMDN";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@PeerName"].SourceColumn = "PeerName";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@ActionStatus"].SourceColumn = "ActionStatus";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@IsHistory"].SourceColumn = "IsHistory";
            m_OdbcDataAdapterIPA.InsertCommand.Parameters["@AlertTimeStamp"].SourceColumn = "AlertTimeStamp";

            // Both lets output parameters or a returned row be copied back into the DataRow after
            // the command runs during Update.
            m_OdbcDataAdapterIPA.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;
            // Only ActionStatus and IsHistory are written back; edits to any other column of a
            // loaded row stay in memory.
            m_OdbcDataAdapterIPA.UpdateCommand = new NpgsqlCommand("UPDATE \"Alerts\" SET \"ActionStatus\"=@ActionStatus, \"IsHistory\"= @IsHistory WHERE \"AlertID\"=@AlertID", m_OdbcConnectionIPA);
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters.Add("@ActionStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters.Add("@IsHistory", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters.Add("@AlertID", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters["@ActionStatus"].SourceColumn = "ActionStatus";
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters["@IsHistory"].SourceColumn = "IsHistory";
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters["@AlertID"].SourceColumn = "AlertID";
            // The key is matched on the row's original AlertID, so the right database row is
            // updated even if AlertID was changed in memory.
            m_OdbcDataAdapterIPA.UpdateCommand.Parameters["@AlertID"].SourceVersion = DataRowVersion.Original;
            m_OdbcDataAdapterIPA.UpdateCommand.UpdatedRowSource = UpdateRowSource.Both;
            // The WHERE clause is sent exactly as written. SQL evaluates AND before OR, so the
            // ActionStatus alternatives are grouped and IsHistory and IsIncoming apply to each.
            m_OdbcDataAdapterIPA.SelectCommand = new NpgsqlCommand("SELECT \"AlertID\", \"AlertType\", \"ActionStatus\", \"IsIncoming\", \"PeerMDN\", \"PeerName\", \"DispatcherID\", \"AlertTimeStamp\", \"IsHistory\" FROM \"Alerts\" WHERE \"IsHistory\"='false' and \"IsIncoming\"='true' and (\"ActionStatus\"=0 or \"ActionStatus\"=1 or \"ActionStatus\"=2  or \"ActionStatus\"=4  or \"ActionStatus\"=5)", m_OdbcConnectionIPA);
            m_OdbcDataAdapterIPA.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Filled rows are accepted at once, so later GetChanges(DataRowState.Modified) calls
            // return only rows edited after the load.
            m_OdbcDataAdapterIPA.AcceptChangesDuringUpdate = true;
            m_OdbcDataAdapterIPA.AcceptChangesDuringFill = true;
            m_OdbcConnectionIPA.Open();
            m_OdbcDataAdapterIPA.Fill(m_OdbcDataTableIPA);
            // Setting AlertID as the primary key lets rows be found and matched by that id.
            DataColumn[] t = new DataColumn[1];
            t[0] = m_OdbcDataTableIPA.Columns["AlertID"];
            m_OdbcDataTableIPA.PrimaryKey = t;

            // These two columns are added after Fill, so the database never supplies them;
            // RepeatCount has a default of 0.
            DataColumn tColumnAlertTimestampFormat = new DataColumn("AlertTimeStampFormat", typeof(DateTime));
            tColumnAlertTimestampFormat.ReadOnly = false;
            m_OdbcDataTableIPA.Columns.Add(tColumnAlertTimestampFormat);

            DataColumn tColumnRepeatCount = new DataColumn("RepeatCount", typeof(int));
            tColumnRepeatCount.ReadOnly = false;
            tColumnRepeatCount.DefaultValue = 0;
            m_OdbcDataTableIPA.Columns.Add(tColumnRepeatCount);
            //update ipa expiry
            UpdateIPAExpiry();
            foreach (DataRow tRow in m_OdbcDataTableIPA.Rows)
            {
                if (tRow["AlertTimeStamp"] != DBNull.Value)
                {
                    // ToLocalTime treats an Unspecified-kind value as UTC. For example, a stored
                    // 10:00 becomes 15:30 at a +05:30 offset. The reminder code compares this
                    // local copy with DateTime.Now, while expiry compares the raw value with
                    // UtcNow.
                    tRow["AlertTimeStampFormat"] = Convert.ToDateTime(tRow["AlertTimeStamp"]).ToLocalTime();
                }
            }
            // A value of 1 runs the reminder calculation, 0 resets reminder states, and any other
            // value leaves statuses as loaded.
            int isAlertReminderEnabled = Convert.ToInt32(GetParamValue("ISALERTREMINDERENABLED"));
            if (isAlertReminderEnabled == 1)
            {
                UpdateRepeatCountValue();
            }
            else if (isAlertReminderEnabled == 0)
            {
                moveAlertsToUnattended();
            }
            // Marks every row, including the newly set AlertTimeStampFormat values, as unchanged,
            // so later GetChanges calls do not pick up these local-only edits.
            m_OdbcDataTableIPA.AcceptChanges();
      }

        #region "IPA Reminder Functionality"
        /// <summary>
        /// Moves eCreated and eRemainderRepeat rows through a reminder window that starts
        /// ALERTREMINDERDURATION seconds after the alert and lasts ALERTREMINDERFREQUENCY ×
        /// ALERTREMINDERREPEATCOUNT seconds. Example: duration 60, frequency 30 and count 4 give
        /// start = ts+60 and end = ts+180. At ts+125 the row becomes eRemainderRepeat with
        /// RepeatCount 2. At ts+180 or later it becomes eReminderOver. Before ts+60 it is left
        /// alone.
        /// </summary>
        public void UpdateRepeatCountValue()
        {
            postLoggertNotification(eLogMesssageType.eVerbose, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // These reads sit outside the try, so a value that cannot convert to an int throws to
            // the caller instead of being logged here.
            int alertDurationValue = Convert.ToInt32(GetParamValue("ALERTREMINDERDURATION"));
            int repeatAlertFrequency = Convert.ToInt32(GetParamValue("ALERTREMINDERFREQUENCY"));
            int totalRepeatCount = Convert.ToInt32(GetParamValue("ALERTREMINDERREPEATCOUNT"));

            bool needsUpdation = false;
            try
            {
                ActionStatus OldStatus;
                foreach (DataRow tRow in m_OdbcDataTableIPA.Rows)
                {
                    OldStatus = ((ActionStatus)tRow["ActionStatus"]);
                  if (OldStatus == ActionStatus.eCreated || OldStatus == ActionStatus.eRemainderRepeat)
                    {
                        // The local AlertTimeStampFormat is used because it is compared with
                        // DateTime.Now below.
                        DateTime alertTimeStamp = Convert.ToDateTime(tRow["AlertTimeStampFormat"]);
                        DateTime reminderStartTime = alertTimeStamp.AddSeconds(alertDurationValue);
                        DateTime reminderEndTime = reminderStartTime.AddSeconds(repeatAlertFrequency * totalRepeatCount);
                        DateTime currentTime = DateTime.Now;

                        if (currentTime >= reminderEndTime)
                        {
                            tRow["ActionStatus"] = ActionStatus.eReminderOver;
                            needsUpdation = true;
                        }
                       else if (currentTime >= reminderStartTime)
                        {
                            //Calculate repeat count based on repeat frequency
                            TimeSpan tSpan = currentTime - reminderStartTime;
                            // Convert.ToInt32 rounds the seconds to the nearest whole number, and
                            // the division then truncates. A frequency of 0 throws
                            // DivideByZeroException, which the catch logs, and no rows are saved.
                            int totalseconds = Convert.ToInt32(tSpan.TotalSeconds);
                            int repeatCountValue = (int)totalseconds / repeatAlertFrequency;
                            // RepeatCount is not in UpdateCommand, so only the status change
                            // reaches the database.
                            tRow["RepeatCount"] = repeatCountValue;
                            tRow["ActionStatus"] = ActionStatus.eRemainderRepeat;
                            needsUpdation = true;
                        }
                    }
                }
                if (needsUpdation)
                {
                    // Sends only the edited rows, then accepts them so the same changes are not
                    // sent again on the next pass.
                    m_OdbcDataAdapterIPA.Update(m_OdbcDataTableIPA.GetChanges(DataRowState.Modified));
                    m_OdbcDataTableIPA.AcceptChanges();
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.eError, e.ToString());
            }
            postLoggertNotification(eLogMesssageType.eVerbose, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Used when reminders are disabled: every row in eRemainderRepeat or eReminderOver goes
        /// back to eCreated, and the change is saved through UpdateCommand.
        /// </summary>
        public void moveAlertsToUnattended()
        {
            postLoggertNotification(eLogMesssageType.eVerbose, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            bool needsUpdation = false;
            try
            {
                ActionStatus tstatus;
                foreach (DataRow tRow in m_OdbcDataTableIPA.Rows)
                {
                    tstatus = ((ActionStatus)tRow["ActionStatus"]);
                    if ((tstatus == ActionStatus.eRemainderRepeat) || (tstatus == ActionStatus.eReminderOver))
                    {
                        tRow["ActionStatus"] = ActionStatus.eCreated;
                        needsUpdation = true;
                    }
                }
                if (needsUpdation)
                {
                    m_OdbcDataAdapterIPA.Update(m_OdbcDataTableIPA.GetChanges(DataRowState.Modified));
                    m_OdbcDataTableIPA.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }
            postLoggertNotification(eLogMesssageType.eVerbose, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        #endregion "IPA Reminder Functionality"

        /// <summary>
        /// Marks alerts as history once ALERTEXPIRY hours have passed since AlertTimeStamp, unless
        /// they are attended, and returns how many were moved. Errors are logged and give 0.
        /// m_tMutexIPA is held for the whole scan and save.
        /// </summary>
        public int UpdateIPAExpiry()
        {
            postLoggertNotification(eLogMesssageType.eVerbose, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // Taken before the try so the finally releases it only after it has been acquired.
            m_tMutexIPA.WaitOne();
            int rowCount = 0;
            try
            {
                try
                {
                    // Hours are turned into whole seconds: 1.5 gives 5400. Convert.ToInt32 rounds,
                    // so 0.0001 hours (0.36 s) becomes 0.
                    int ipaExpiry = Convert.ToInt32(Convert.ToDouble(GetParamValue("ALERTEXPIRY")) * 60 * 60);
                    DataRow[] rows;
                    // The raw AlertTimeStamp is compared with UtcNow, so stored times are treated
                    // as UTC. Field<T> throws if a column holds DBNull or a different type, and
                    // the catch then logs it.
                    rows = m_OdbcDataTableIPA.AsEnumerable().Where(row => row.Field<bool>("IsHistory") == false && row.Field<int>("ActionStatus") != Convert.ToInt16(ActionStatus.eAttended) && row.Field<DateTime>("AlertTimeStamp").AddSeconds(ipaExpiry) <= DateTime.UtcNow).Select(row => row).ToArray();
                    if (rows.Length > 0)
                    {
                        rowCount = rows.Length;
                        foreach (DataRow temp in rows)
                        {
                            temp["IsHistory"] = true;
                        }
                        // The rows are still Modified here, so this UPDATE writes IsHistory =
                        // true. Deleting them afterwards and calling AcceptChanges removes them
                        // from memory without sending a DELETE, so the database keeps them as
                        // history.
                        m_OdbcDataAdapterIPA.Update(m_OdbcDataTableIPA.GetChanges(DataRowState.Modified));
                        foreach (DataRow temp in rows)
                        {
                            temp.Delete();
                        }
                        m_OdbcDataTableIPA.AcceptChanges();
                        // The audit string reports how many alerts were moved.
                        postLoggertNotification(eLogMesssageType.eInfo, m_intfModuleLoader.GetAuditString("DB", AuditType.eOutGoing, Direction.eOut, "IPAs updated as expired. Total IPAs moved to logs: " + rows.Length));
                    }
                }
                catch (Exception e)
                {
                    postLoggertNotification(eLogMesssageType.eError, e.ToString());
                }
            }
            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.eVerbose, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return rowCount;
        }

        /// <summary>
        /// Opens a dedicated connection and prepares the audit insert once. Callers then set every
        /// parameter before each ExecuteNonQuery, so the shared command must not be filled by two
        /// threads at once.
        /// </summary>
        private void PrepareDBAudit()
        {
            m_DBAuditConnection = new NpgsqlConnection(m_strConnectionString);
            m_DBAuditCommand = new NpgsqlCommand(CQuery.GetQuery(QueryID.eDBInsertAuditQuery), m_DBAuditConnection);
            m_DBAuditCommand.Parameters.Add("@AuditID", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_DBAuditCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_DBAuditCommand.Parameters.Add("@EventID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_DBAuditCommand.Parameters.Add("@Status", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBAuditCommand.Parameters.Add("@Timestamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_DBAuditCommand.Parameters.Add("@Message", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBAuditCommand.Parameters.Add("@TransactionKey", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_DBAuditCommand.Parameters.Add("@DispatcherUserName", NpgsqlTypes.NpgsqlDbType.Varchar);

            this.m_DBAuditConnection.Open();
            this.m_DBAuditCommand.Prepare();
        }

        /// <summary>
        /// Opens a dedicated connection and prepares the LocationData insert used for unconverted
        /// location reports. The update command below reuses this connection.
        /// </summary>
        private void PrepareLocationAudit()
        {
            m_DBPresenceLocationConnection = new NpgsqlConnection(m_strConnectionString);
            m_DBPresenceLocationCommand = new NpgsqlCommand("INSERT INTO \"LocationData\"(\"ContactMDN\", \"ContactDisplayName\", \"LATITUDE\", \"LONGITUDE\", \"LocTimeStamp\", \"MCC\", \"MNC\", \"LAC\", \"CellID\", \"PresenceStatus\", \"DispatcherID\") VALUES (@ContactMDN, @ContactDisplayName, @LATITUDE, @LONGITUDE, @LocTimeStamp, @MCC, @MNC, @LAC, @CellID, @PresenceStatus, @DispatcherID)", m_DBPresenceLocationConnection);
            m_DBPresenceLocationCommand.Parameters.Add("@ContactMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBPresenceLocationCommand.Parameters.Add("@ContactDisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBPresenceLocationCommand.Parameters.Add("@LATITUDE", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBPresenceLocationCommand.Parameters.Add("@LONGITUDE", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBPresenceLocationCommand.Parameters.Add("@LocTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_DBPresenceLocationCommand.Parameters.Add("@MCC", NpgsqlTypes.NpgsqlDbType.Integer);
            m_DBPresenceLocationCommand.Parameters.Add("@MNC", NpgsqlTypes.NpgsqlDbType.Integer);
            m_DBPresenceLocationCommand.Parameters.Add("@LAC", NpgsqlTypes.NpgsqlDbType.Integer);
            m_DBPresenceLocationCommand.Parameters.Add("@CellID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_DBPresenceLocationCommand.Parameters.Add("@PresenceStatus", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_DBPresenceLocationCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            this.m_DBPresenceLocationConnection.Open();
            this.m_DBPresenceLocationCommand.Prepare();
        }

        /// <summary>
        /// Builds the LocationData update on the location connection, so PrepareLocationAudit must
        /// have opened that connection first. Any exception here is ignored.
        /// </summary>
        private void UpdateConvertedLocationInfo()
        {
            try
            {
                m_DBUpdateLocationCommand = new NpgsqlCommand("UPDATE \"LocationData\" SET \"LATITUDE\"=@LATITUDE, \"LONGITUDE\"=@LONGITUDE WHERE \"ContactMDN\"=@ContactMDN AND \"LocTimeStamp\"=@LocTimeStamp AND \"DispatcherID\"=@DispatcherID", m_DBPresenceLocationConnection);
                m_DBUpdateLocationCommand.Parameters.Add("@LATITUDE", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_DBUpdateLocationCommand.Parameters.Add("@LONGITUDE", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_DBUpdateLocationCommand.Parameters.Add("@ContactMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_DBUpdateLocationCommand.Parameters.Add("@LocTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
                m_DBUpdateLocationCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
                this.m_DBUpdateLocationCommand.Prepare();
            }
            catch (Exception)
            {
            }
            
        }

      
        /// <summary>
        /// Rows.Find needs a primary key on ContactTable; here the MDN is used as that key. A
        /// missing row, a missing table or key, or any other exception gives false.
        /// </summary>
        public bool IsDispatcherContact(string membermdn)
        {            
            bool BisContact = false;
            try
            {
                DataRow contactRow = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(membermdn);
                
                if (contactRow != null)
                {
                    BisContact = true;
                }
            }
            catch (Exception)
            {

            }

            return BisContact;
        }

        /// <summary>
        /// Updates the cached contact info first; that call takes the message by ref and reports
        /// what changed. Fleet members are notified only if presence, GPS status or location
        /// changed. The message is then written either as an update to an existing LocationData row
        /// or as a new row.
        /// </summary>
        private void setPresenceLocationParams(CDBContactMessage tContactMessage)
        {
            MdnInfoChangedStatus tMdnStatus = UpdateContactInfo(ref tContactMessage);
            if(tMdnStatus._isPresenceChanged || tMdnStatus._isGpsStatusChanged || tMdnStatus._isLocationChanged)
            {
                SetFleetMembersUpdatedLocation(tMdnStatus, tContactMessage.m_strMDN);
            }
            //if IsConvertedLocation is true execute this command else execute DBPresenceLocationCommand 
            if (tContactMessage.m_IsConvertedLocation == true)
            {
                // This UPDATE matches a row only when MDN, timestamp and dispatcher id all equal
                // those of a row inserted earlier; if none match, nothing changes.
                m_DBUpdateLocationCommand.Parameters["@ContactMDN"].Value = tContactMessage.m_strMDN;
                m_DBUpdateLocationCommand.Parameters["@LATITUDE"].Value = tContactMessage.m_strLAT;
                m_DBUpdateLocationCommand.Parameters["@LONGITUDE"].Value = tContactMessage.m_strLONG;
                m_DBUpdateLocationCommand.Parameters["@LocTimeStamp"].Value = tContactMessage.m_dtDateTime;
                m_DBUpdateLocationCommand.Parameters["@DispatcherID"].Value = tContactMessage.m_nDispatcherID;
                this.m_DBUpdateLocationCommand.ExecuteNonQuery();
            }
            else
            {
                // DateTime.MinValue means the message carries no location time, so no LocationData
                // row is inserted.
                if (tContactMessage.m_dtDateTime != DateTime.MinValue)
                {
                    m_DBPresenceLocationCommand.Parameters["@ContactMDN"].Value = tContactMessage.m_strMDN;
                    // A null name falls back to GetPeerName for the MDN.
                    m_DBPresenceLocationCommand.Parameters["@ContactDisplayName"].Value = tContactMessage.m_strName ?? GetPeerName(tContactMessage.m_strMDN);
                    m_DBPresenceLocationCommand.Parameters["@LATITUDE"].Value = tContactMessage.m_strLAT;
                    m_DBPresenceLocationCommand.Parameters["@LONGITUDE"].Value = tContactMessage.m_strLONG;
                    m_DBPresenceLocationCommand.Parameters["@LocTimeStamp"].Value = tContactMessage.m_dtDateTime;
                    m_DBPresenceLocationCommand.Parameters["@MCC"].Value = tContactMessage.m_nMCC;
                    m_DBPresenceLocationCommand.Parameters["@MNC"].Value = tContactMessage.m_nMNC;
                    m_DBPresenceLocationCommand.Parameters["@LAC"].Value = tContactMessage.m_nLAC;
                    m_DBPresenceLocationCommand.Parameters["@CellID"].Value = tContactMessage.m_nCellID;
                    m_DBPresenceLocationCommand.Parameters["@PresenceStatus"].Value = tContactMessage.m_strPresenceStatus;
                    m_DBPresenceLocationCommand.Parameters["@DispatcherID"].Value = tContactMessage.m_nDispatcherID;
                    this.m_DBPresenceLocationCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Writes one audit row from a queued message. The caller must hold _auditMutex. An action
        /// status that maps to -1 writes nothing but still returns 0. Only NpgsqlException is
        /// caught here, returning -1; other exceptions go to the caller.
        /// </summary>
        private int setAuditParameters(CAuditDBMessage cAuditMessage)
        {
            try
            {
                // The event id comes from the message's action status text.
                int actionid = GetActionID(cAuditMessage.m_strActionStatus); 
                if (actionid != -1)
                {
                    m_DBAuditCommand.Parameters["@EventID"].Value = actionid;
                    m_DBAuditCommand.Parameters["@AuditID"].Value = GenerateId();
                    m_DBAuditCommand.Parameters["@DispatcherID"].Value = cAuditMessage.m_nDispatcherID; ;
                    m_DBAuditCommand.Parameters["@Status"].Value = cAuditMessage.m_strStatus;
                    m_DBAuditCommand.Parameters["@Timestamp"].Value = cAuditMessage.m_byteTimeStamp;
                    m_DBAuditCommand.Parameters["@TransactionKey"].Value = cAuditMessage.m_nTransactionKey;
                    // The senders leave the user name unset; the audit is made in this process,
                    // so it carries this process's user, as SetAuditParameters does.
                    m_DBAuditCommand.Parameters["@DispatcherUserName"].Value = cAuditMessage.m_strWindowsUserName ?? WindowsIdentity.GetCurrent().Name;
                    // Messages of 9000 characters or more are cut to 8980 characters plus "...",
                    // 8983 in total.
                    if (cAuditMessage.m_strMessage != null && cAuditMessage.m_strMessage.Length >= 9000)
                    {
                        m_DBAuditCommand.Parameters["@Message"].Value = cAuditMessage.m_strMessage.Substring(0, 8980) + "...";

                    }
                    else
                    {
                        m_DBAuditCommand.Parameters["@Message"].Value = cAuditMessage.m_strMessage;
                    }

                    this.m_DBAuditCommand.ExecuteNonQuery();
                }
            }
            catch (NpgsqlException ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
                System.Console.WriteLine(ex.ToString());
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Writes an audit row for a command raised in this process. The dispatcher info table is
        /// filled once, on the first call, before the mutex is taken. An EventID of -1 skips the
        /// write. Any failure, including a command missing from Audit_Details, is logged and
        /// returns -1.
        /// </summary>
        public int SetAuditParameters(AuditCommands command, string message)
        {
            bool isMutexAcquired = false;
            try
            {
                if (this.isDispatcherInfoPopulated == false)
                {
                    this.m_OdbcDataAdapterDispatcherInfo.Fill(this.m_dtDispatcherInfo);
                    this.isDispatcherInfoPopulated = true;
                }

                postLoggertNotification(eLogMesssageType.eDebug, message + " : Waiting for mutex");
                _auditMutex.WaitOne();
                // Set only after WaitOne returns, so the finally releases the mutex only when this
                // call holds it.
                isMutexAcquired = true;
                postLoggertNotification(eLogMesssageType.eDebug, message + " : mutex acquired");
                if (this.Audit_Details[command].EventID != -1)
                {
                    m_DBAuditCommand.Parameters["@EventID"].Value = this.Audit_Details[command].EventID;
                    m_DBAuditCommand.Parameters["@AuditID"].Value = GenerateId();
                    m_DBAuditCommand.Parameters["@DispatcherID"].Value = GetDispatcherID();
                    m_DBAuditCommand.Parameters["@Status"].Value = "";
                    // Status is empty, TransactionKey is 0 and the time is UTC, since these audits
                    // belong to no transaction.
                    m_DBAuditCommand.Parameters["@Timestamp"].Value = DateTime.Now.ToUniversalTime();
                    m_DBAuditCommand.Parameters["@TransactionKey"].Value = 0;
                    m_DBAuditCommand.Parameters["@DispatcherUserName"].Value = WindowsIdentity.GetCurrent().Name;
                    m_DBAuditCommand.Parameters["@Message"].Value = message;
                    this.m_DBAuditCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, "Command: " + command.ToString() + "--->>" +ex.ToString());
                return -1;   
            }
            finally
            {
                if (isMutexAcquired)
                {
                    _auditMutex.ReleaseMutex();
                    postLoggertNotification(eLogMesssageType.eDebug, message + " : mutex released");
                }
            }

            return 0;
        }

        /// <summary>
        /// Does no cleanup and always returns 0.
        /// </summary>
        public int UnInitalizeDBLayer()
        {
            return 0;
        }

        /// <summary>
        /// Creates the instance on the first call and returns the same object afterwards.
        /// </summary>
        public static IDBlayerInterafce GetDBLayer()
        {
            if (m_DBLayer == null)
            {
                m_DBLayer = new CDBLayer();
            }
            return m_DBLayer;
        }

        /// <summary>
        /// Worker loop: it names and registers its thread with the heartbeat monitor, then polls
        /// the receiver. Messages are handled only when AppSpecific equals eDBLayer; others are
        /// read and dropped. Errors are logged and the loop goes on.
        /// </summary>
        private void DBLayerBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            postLoggertNotification(eLogMesssageType.eDebug, "DB THREAD STARTED.");
            Thread.CurrentThread.Name = "DB Layer";
            m_intfModuleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor(Thread.CurrentThread.Name, Thread.CurrentThread));
            for (; ; )
            {
                try
                {
                    Disp_QueueMessage queueMessage = this._dbReceiverWrapper.ReceieveMessage(100);
                    if (queueMessage == null)
                    {
                        // No message arrived within the receive call, so the loop polls again.
                        continue;
                    }
                    if (queueMessage.QueueMessageFormat.AppSpecific.Value == (int)eAppSpecificID.eDBLayer)
                    {
                        try
                        {
                            // Cancellation is checked only here, so the loop ends only once a
                            // DB-layer message arrives after CancelAsync.
                            if (m_DBLayerBackGroundWorker.CancellationPending)
                            {
                                break;
                            }
                            if (queueMessage.QueueMessageFormat.Body is CAuditDBMessage)
                            {
                                try
                                {
                                    CAuditDBMessage tAuditMessage;
                                    try
                                    {
                                        // Held because SetAuditParameters fills the same
                                        // m_DBAuditCommand from other threads. The empty catch
                                        // drops any exception that setAuditParameters passes
                                        // through, and the finally releases the mutex.
                                        this._auditMutex.WaitOne();
                                        tAuditMessage = queueMessage.QueueMessageFormat.Body as CAuditDBMessage;
                                        this.setAuditParameters(tAuditMessage);
                                    }
                                    catch
                                    {
                                    }
                                }
                                finally
                                {
                                    this._auditMutex.ReleaseMutex();
                                }
                            }
                            else if (queueMessage.QueueMessageFormat.Body is CDBContactMessage)
                            {
                                CDBContactMessage tContactMessage = queueMessage.QueueMessageFormat.Body as CDBContactMessage;
                                // Contact messages run without _auditMutex; they use the separate
                                // location commands and connection.
                                setPresenceLocationParams(tContactMessage);
                            }
                        }
                        catch (NpgsqlException ex)
                        {
                            // Database errors from contact handling are logged here; anything else
                            // reaches the outer catch, so no exception stops the loop.
                            postLoggertNotification(eLogMesssageType.eError, ex.ToString()); 
                        }
                    }
                }
                catch (Exception e1)
                {
                    postLoggertNotification(eLogMesssageType.eError, e1.ToString());
                }
            }
        }

        private void DBLayerBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void DBLayerBackGroundWorker_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Requests cancellation and waits one second, but does not wait for the worker to finish.
        /// The worker sees the request only when it handles its next DB-layer message.
        /// </summary>
        public void StopProcessing()
        {
            try
            {
                m_DBLayerBackGroundWorker.CancelAsync();
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eError, ex.ToString());
            }
        }
    }
}
