/*
 * Stores alerts, call records and call notifications in PostgreSQL through Npgsql, and runs ad-hoc
 * SQL. Most methods follow one pattern: build a row in a cached DataTable, send its pending
 * changes through the matching data adapter, then accept or reject them locally. This keeps the
 * cache and the database aligned. m_tMutexIPA guards the alert table and m_tMutexCallNotification
 * guards the notification table. InsertCallNotification takes the IPA mutex while still holding
 * the notification mutex. Errors are mostly caught, logged through a queue-based logger and shown
 * via ExceptionManager, and the method returns a sentinel value instead of throwing. One-time
 * commands get their own connection and follow a create, set parameters, execute, destroy
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using Npgsql;
using ModuleLoader;
using Dispatcher.Exception;
using System.Data.Common;
using Dispatcher_Queue;

namespace DBLayerDLL
{
    #region DBLayer
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region Public Methods

        #region IDBlayerInterafce Members

        /// <summary>
        /// Runs SQL text as given, with no parameters, on the shared m_DBConnection and returns the
        /// affected-row count. The connection is opened for this call and closed in finally, so it
        /// must be closed on entry because Open is called unconditionally. On an NpgsqlException
        /// the error is logged and displayed and 0 is returned, so 0 means either no rows touched
        /// or a database error.
        /// </summary>
        public int ExecuteSync(eDBMessageType msgType, string strQuery)
        {
            int nResult = 0;

            // The query is logged before execution so that a failing statement still appears in
            // the log next to its error entry.
            postLoggertNotification(eLogMesssageType.LOG, "DBOperation:" + strQuery);

            try
            {
                NpgsqlCommand odbcCommand = new NpgsqlCommand(strQuery,
                    m_DBConnection);

                odbcCommand.CommandType = CommandType.Text;

                // Open Database connection
                m_DBConnection.Open();

                // Execute Command
                nResult = odbcCommand.ExecuteNonQuery();

                postLoggertNotification(eLogMesssageType.LOG, "DBOperation:" + strQuery);
            }
            catch (NpgsqlException e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }
            finally
            {
                // Closing in finally returns the shared connection to the closed state the next
                // call expects, even when the command threw.
                m_DBConnection.Close();
            }

            return nResult;
        }

        /// <summary>
        /// Gets One time query
        /// </summary>
        /// <param name="nQueryID"></param>
        /// <returns></returns>
        public string GetOneTimeQuery(QueryID nQueryID)
        {
            // A plain lookup into CQuery; no database access and no error handling happen here.
            return CQuery.GetQuery(nQueryID);
        }

        /// <summary>
        /// Gets One time connection
        /// </summary>
        /// <returns></returns>
        public NpgsqlConnection GetOneTimeConnection()
        {
            try
            {
                // Each call builds a new, unopened connection from m_strConnectionString, so
                // one-time commands never share m_DBConnection. The caller owns it until
                // DestroyOneTimeCommand disposes it. Null is returned only if construction throws,
                // for example on a malformed connection string, after logging and display.
                NpgsqlConnection connection = new NpgsqlConnection(m_strConnectionString);

                return connection;
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return null;
        }

        /// <summary>
        /// Gets One Time COmmand
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public NpgsqlCommand GetOneTimeCommand(String cmdText)
        {
            try
            {
                // The command is bound to its own fresh connection. The expected sequence is
                // GetOneTimeCommand, SetParams for each placeholder, ExecuteOneTimeCommand, then
                // DestroyOneTimeCommand to release both the command and its connection.
                NpgsqlCommand command = new NpgsqlCommand(cmdText,
                                            GetOneTimeConnection())
                {
                    CommandType = CommandType.Text
                };

                return command;
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return null;
        }

        /// <summary>
        /// Set parameter for the command
        /// </summary>
        /// <param name="dbCommand"></param>
        /// <param name="strParamName"></param>
        /// <param name="strParamvalue"></param>
        /// <returns></returns>
        public int SetParams(NpgsqlCommand dbCommand, string strParamName, string strParamvalue)
        {
            try
            {
                // AddWithValue lets Npgsql infer the parameter type from the string value. The
                // name must match a placeholder in the command text, for example "@id" for "...
                // WHERE x = @id". The return value is 0 whether or not adding succeeded; failures
                // show only in the log and the error display.
                dbCommand.Parameters.AddWithValue(strParamName, strParamvalue);
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return 0;
        }

        /// <summary>
        /// Set Paramters
        /// </summary>
        /// <param name="dbCommand"></param>
        /// <param name="strParamName"></param>
        /// <param name="nParamvalue"></param>
        /// <returns></returns>
        public int SetParams(NpgsqlCommand dbCommand, string strParamName, int nParamvalue)
        {
            try
            {
                // Same as the string overload, but the int value maps to an integer parameter; it
                // also returns 0 in every case.
                dbCommand.Parameters.AddWithValue(strParamName, nParamvalue);
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return 0;
        }

        /// <summary>
        /// Set Parameters
        /// </summary>
        /// <param name="dbCommand"></param>
        /// <param name="strParamName"></param>
        /// <param name="nParamvalue"></param>
        /// <returns></returns>
        public int SetParams(NpgsqlCommand dbCommand, string strParamName, object nParamvalue)
        {
            try
            {
                // Accepts any value, including DBNull.Value for SQL NULL; Npgsql infers the type
                // from the runtime type of the object passed.
                dbCommand.Parameters.AddWithValue(strParamName, nParamvalue);
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return 0;
        }

        /// <summary>
        /// Execute One Time Query
        /// </summary>
        /// <param name="dbCommand"></param>
        /// <param name="nQueryType"></param>
        /// <returns></returns>
        public object ExecuteOneTimeCommand(NpgsqlCommand dbCommand, QueryType nQueryType)
        {
            // Starts at 0 so that an INSERT, whose ExecuteNonQuery row count is discarded, reports
            // 0 on success.
            object nResult = 0;

            try
            {
                // The command's own connection is opened here and closed after execution but not
                // disposed; disposal is left to DestroyOneTimeCommand.
                NpgsqlConnection connection = dbCommand.Connection;

                // Open Database connection
                connection.Open();

                postLoggertNotification(eLogMesssageType.LOG, dbCommand.CommandText);

                // Execute Command
                if (nQueryType == QueryType.INSERT)
                {
                    dbCommand.ExecuteNonQuery();
                }
                else
                {
                    // For non-INSERT types, the first column of the first row is returned.
                    // ExecuteScalar yields null when there is no row and DBNull.Value when the
                    // value is SQL NULL; DBNull passes the null check below unchanged.
                    nResult = dbCommand.ExecuteScalar();
                }

                connection.Close();
            }
            catch (NpgsqlException e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                // Database errors reach the caller as -1 rather than being shown to the user;
                // exception types other than NpgsqlException are not caught here.
                nResult = -1;
            }

            // Maps "no row returned" to -1 as well. For example, a SELECT of an id with no
            // matching row yields null and thus -1, the same value as a database error.
            if (nResult == null)
            {
                nResult = -1;
            }

            return nResult;
        }

        /// <summary>
        /// Destroy One Time Command
        /// </summary>
        /// <param name="dbCommand"></param>
        /// <returns></returns>
        public int DestroyOneTimeCommand(NpgsqlCommand dbCommand)
        {
            try
            {
                // The connection is read before the command is disposed so that it can still be
                // disposed afterwards. This releases the pair created by GetOneTimeCommand. The
                // method returns 0 in all cases.
                NpgsqlConnection connection = dbCommand.Connection;

                dbCommand.Dispose();

                connection.Dispose();
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return 0;
        }

        #endregion

        /// <summary>
        /// Post Logger notification
        /// </summary>
        /// <param name="MsgType"></param>
        /// <param name="strLogMessage"></param>
        private void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            // Wraps a log line in a queue message. Label marks it as a log entry and AppSpecific
            // carries the log type as its integer value, so the receiver can tell the types apart.
            // The message is sent through _loggerSenderWrapper.
            Disp_QueueMessage message = new Disp_QueueMessage();

            message.QueueMessageFormat.Label = "Log";

            message.QueueMessageFormat.AppSpecific = (Int32)MsgType;

            string msg = string.Empty;

            // Audit strings arrive preformatted from GetAuditString, so they are sent without the
            // module prefix. Any other type gets it; for example, LOG with text "x " becomes
            // "DBLAYER   \t\tx" after Trim.
            if (MsgType != eLogMesssageType.LOGGER_MONITOR_AUDIT)
            {
                msg = "DBLAYER   \t\t";
            }
            msg += strLogMessage.Trim();
            message.QueueMessageFormat.Body = msg;

            _loggerSenderWrapper.SendMessage(message);
        }

        #region Action operations

        /// <summary>
        /// Get ActionId for the relavent actionname from ActionDB
        /// </summary>
        /// <param name="ActionName"></param>
        /// <returns></returns>
        public int GetActionID(string ActionName)
        {
            // Resolves the id from the in-memory _auditActionNameEventId dictionary, not from a
            // query. It returns -1 for a null or empty name, and for a name missing from the
            // dictionary, which also logs a major warning.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            int actionId = -1;

            try
            {
                postLoggertNotification(eLogMesssageType.LOG, "ActionName:" + ActionName);

                string strCondition = String.Format("ActionName = '{0}'", ActionName);

                if (!string.IsNullOrEmpty(ActionName))
                {
                    if (_auditActionNameEventId.ContainsKey(ActionName))
                    {
                        actionId = _auditActionNameEventId[ActionName];
                    }
                    else
                    {
                        postLoggertNotification(eLogMesssageType.WARNING_MAJOR,
                            "ACTION table does not contain EventID for the Action " + ActionName);
                    }
                }

            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return actionId;
        }

        #endregion

        #region IPA operations

        /// <summary>
        /// Inserts unanswered alerts of IPA
        /// </summary>
        /// <param name="dataAlertRow"></param>
        /// <returns></returns>
        public int InsertUnAttentedAlertIPA(DataRow dataAlertRow)
        {
            // Builds an incoming, not-attended alert from a call-notification row and writes it
            // through the IPA adapter while holding m_tMutexIPA. The source row must provide
            // CallType as an int plus DispatcherID, PeerName, PeerMDN and CDEGroupID columns. The
            // method returns 0 in all cases; failures are logged and displayed.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            Console.WriteLine("IPA DB Opeartion Start: " + DateTime.Now.ToUniversalTime() + DateTime.Now.ToUniversalTime().Millisecond);

            // Serializes access to m_OdbcDataTableIPA and its adapter with ExecuteIPAMessage and
            // UpdateAlertsActionStatus. The release in finally means an exception cannot leave the
            // mutex held.
            m_tMutexIPA.WaitOne();

            try
            {
                DataRow manualCallAlert = m_OdbcDataTableIPA.NewRow();

                // Set columns with values
                manualCallAlert["AlertID"] = GenerateId();
                // The cast requires CallType to hold a boxed int. CDE_DISP_CALL, and any value not
                // listed, leaves AlertType, PeerName and PeerMDN unset on the new row.
                switch ((int)dataAlertRow["CallType"])
                {
                    case (int)CallType.CDE_DIRECT_MANUAL:
                        manualCallAlert["AlertType"] = (int)AlertType.SINGLE_CALL;
                        manualCallAlert["PeerName"] = dataAlertRow["PeerName"];
                        manualCallAlert["PeerMDN"] = dataAlertRow["PeerMDN"];
                        break;

                    case (int)CallType.CDE_GROUP_MANUAL:
                        manualCallAlert["AlertType"] = (int)AlertType.GROUP_CALL;
                        // The display name is looked up by primary key in the cached groups table.
                        // The string cast means a DBNull group ID throws here, and the alert is
                        // then not inserted.
                        DataRow groupInfoRow = m_OdbcDataTableGroupsInfo.Rows.Find((string)dataAlertRow["CDEGroupID"]);
                        manualCallAlert["PeerMDN"] = dataAlertRow["CDEGroupID"];
                        // Example: group "G1" found with display name "Ops" gives PeerName "Ops".
                        // Not found with PeerName DBNull gives "G1". Not found with PeerName
                        // "Team" gives "Team". PeerMDN is the group ID in every group case.
                        if (groupInfoRow != null)
                        {
                            manualCallAlert["PeerName"] = groupInfoRow["GroupDisplayName"];
                        }
                        else
                        {
                            manualCallAlert["PeerName"] = dataAlertRow["CDEGroupID"];

                            if (dataAlertRow["PeerName"] != DBNull.Value)
                            {
                                manualCallAlert["PeerName"] = dataAlertRow["PeerName"];
                            }
                        }
                        break;

                    case (int)CallType.CDE_DISP_CALL:
                        break;
                }

                // A single clock reading feeds both timestamp columns, so the UTC value and the
                // local value describe the same instant.
                DateTime timeNow = DateTime.Now;

                manualCallAlert["IsIncoming"] = true;
                manualCallAlert["DispatcherID"] = dataAlertRow["DispatcherID"];
                manualCallAlert["ActionStatus"] = (int)ActionStatus.ALERT_NOT_ATTTENTED;
                manualCallAlert["IsHistory"] = false;
                manualCallAlert["AlertTimeStamp"] = timeNow.ToUniversalTime();
                manualCallAlert["AlertTimeStampFormat"] = timeNow;
                manualCallAlert["RepeatCount"] = 0;

                // Add row to the local table
                m_OdbcDataTableIPA.Rows.Add(manualCallAlert);

                // Insert into the DB
                m_OdbcDataAdapterIPA.Update(m_OdbcDataTableIPA.GetChanges(DataRowState.Added));
                // ManageMaxDBAlerts
                HandleExceddedIPA();

                // The audit text reads the values just set on the new row, so unset columns for
                // other call types appear as empty.
                postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                    , m_intfModuleLoader.GetAuditString("DB",
                    AuditType.ADD,
                    Direction.INSIDE,
                    string.Format("Missed call alert Type: {0} From: {1} {2} inserted",
                    manualCallAlert["AlertType"],
                    manualCallAlert["PeerName"],
                    manualCallAlert["PeerMDN"]
                    )));

                // GetChanges returned a copy, so the new row stayed in Added state until now.
                // Accepting here stops the next GetChanges(Added) from sending it again. It also
                // removes rows that HandleExceddedIPA marked deleted.
                m_OdbcDataTableIPA.AcceptChanges();
            }

            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }
            finally
            {
                // Milliseconds are appended separately because the default DateTime string carries
                // only whole seconds.
                postLoggertNotification(eLogMesssageType.LOG, "IPA DB Opeartion Stop: "
                        + DateTime.Now.ToUniversalTime().ToString() + " "
                        + DateTime.Now.ToUniversalTime().Millisecond);
                m_tMutexIPA.ReleaseMutex();
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Executes IPA message
        /// </summary>
        /// <param name="dbIPAMessage"></param>
        /// <returns></returns>
        public int ExecuteIPAMessage(CIPADBMessage dbIPAMessage)
        {
            // Inserts an alert built from a CIPADBMessage under m_tMutexIPA. Incoming alerts stay
            // in the local table and trigger trimming to MaxAlerts. Outgoing alerts are written to
            // the database and then dropped from the local table. The method returns 0 in all
            // cases.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            Console.WriteLine("IPA DB Opeartion Start: " + DateTime.Now.ToUniversalTime() + DateTime.Now.ToUniversalTime().Millisecond);

            // Wait for the mutex to become free before operating with the DB
            m_tMutexIPA.WaitOne();

            try
            {
                DataRow tmpRow = m_OdbcDataTableIPA.NewRow();

                // Set columns with values
                tmpRow["AlertID"] = GenerateId();
                tmpRow["AlertType"] = dbIPAMessage.m_nAlertType;
                tmpRow["IsIncoming"] = dbIPAMessage.m_bIsIncoming;
                tmpRow["PeerMDN"] = dbIPAMessage.m_strPeerMDN;
                tmpRow["PeerName"] = dbIPAMessage.m_strPeerName;
                tmpRow["DispatcherID"] = dbIPAMessage.m_nDispatcherID;
                tmpRow["ActionStatus"] = dbIPAMessage.m_nActionStatus;
                tmpRow["IsHistory"] = dbIPAMessage.m_bIsHistory;
                tmpRow["AlertTimeStamp"] = dbIPAMessage.m_dtAlertTimeStamp;
                // AlertTimeStamp is stored as received, and the Format column as its local-time
                // conversion; a value of Unspecified kind is treated as UTC by ToLocalTime.
                tmpRow["AlertTimeStampFormat"] = dbIPAMessage.m_dtAlertTimeStamp.ToLocalTime();
                tmpRow["RepeatCount"] = 0;

                // Add row to the local table
                m_OdbcDataTableIPA.Rows.Add(tmpRow);

                // Insert into the DB
                m_OdbcDataAdapterIPA.Update(m_OdbcDataTableIPA.GetChanges(DataRowState.Added));

                if (dbIPAMessage.m_bIsIncoming)
                {
                    // ManageMaxDBAlerts
                    HandleExceddedIPA();

                    // Accepting commits the new row locally, plus any rows trimmed by
                    // HandleExceddedIPA, so later GetChanges(Added) calls skip it.
                    m_OdbcDataTableIPA.AcceptChanges();
                    postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                        , m_intfModuleLoader.GetAuditString("DB",
                        AuditType.ADD,
                        Direction.INSIDE,
                        string.Format("IPA from MDN: {0} Name:{1} inserted in to DB",
                        dbIPAMessage.m_strPeerMDN,
                        dbIPAMessage.m_strPeerName)));
                }
                else
                {
                    // RejectChanges removes every local row still in Added state and reverts other
                    // pending local edits. The outgoing row was already inserted above, so after
                    // this it exists only in the database.
                    m_OdbcDataTableIPA.RejectChanges();
                }

                postLoggertNotification(eLogMesssageType.LOG, "IPA DB Opeartion Stop: "
                        + DateTime.Now.ToUniversalTime().ToString() + " "
                        + DateTime.Now.ToUniversalTime().Millisecond);
            }

            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Handle execeded IPA's
        /// </summary>
        private void HandleExceddedIPA()
        {
            // Keeps the local alert table at MaxAlerts rows. Rows are ordered newest first by
            // AlertTimeStamp, and every row past the first MaxAlerts is flagged IsHistory in the
            // database and deleted locally. Example: with MaxAlerts 50 and 53 rows, the 3 oldest
            // are processed. Both callers hold m_tMutexIPA and call AcceptChanges afterwards to
            // finalize the deletions.
            try
            {
                if (m_OdbcDataTableIPA.Rows.Count > MaxAlerts)
                {
                    IEnumerable<DataRow> rows
                        = m_OdbcDataTableIPA
                        .AsEnumerable()
                        .OrderByDescending(row => row["AlertTimeStamp"]).Skip(MaxAlerts);

                    foreach (DataRow row in rows)
                    {
                        row["IsHistory"] = true;
                        // The IsHistory change is sent before the row is deleted. Once deleted,
                        // the row's state is Deleted, so the next iteration's GetChanges(Modified)
                        // does not resend it, and the row is never sent as a database delete here.
                        m_OdbcDataAdapterIPA.Update(m_OdbcDataTableIPA.GetChanges(DataRowState.Modified));
                        row.Delete();
                    }
                }
            }
            catch (DBConcurrencyException)
            {
                // On a concurrency conflict, a minor warning is logged and PrepareIPADBHandling is
                // invoked. Other errors are only logged, with no user display.
                postLoggertNotification(eLogMesssageType.WARNING_MINOR, " Alerts DBConcurrency");
                PrepareIPADBHandling();
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, ex.ToString());
            }
        }

        /// <summary>
        /// Generates Id
        /// </summary>
        /// <returns></returns>
        public long GenerateId()
        {
            try
            {
                // Uses the first 8 of a new GUID's 16 bytes as a signed 64-bit id, so values can
                // be negative. Uniqueness is probabilistic and is not checked against existing
                // keys. The method returns 0 only if this throws.
                byte[] buffer = Guid.NewGuid().ToByteArray();

                return BitConverter.ToInt64(buffer, 0);
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            return 0;
        }

        #endregion

        #region IPA DataExchange

        /// <summary>
        /// Gets all IPA records
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllIPARecords()
        {
            try
            {
                // Clear followed by AcceptChanges empties the shared table so Fill loads fresh
                // rows instead of merging into old ones; the final AcceptChanges marks the loaded
                // rows Unchanged.
                m_OdbcDataTableAllIPA.Clear();
                m_OdbcDataTableAllIPA.AcceptChanges();
                m_OdbcDataAdapterAllIPA.Fill(m_OdbcDataTableAllIPA);
                m_OdbcDataTableAllIPA.AcceptChanges();
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            // Returns empty table if any exception occured
            return m_OdbcDataTableAllIPA;
        }

        /// <summary>
        /// Save Call Report for Broad cast calls
        /// </summary>
        /// <param name="sessionID"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        public int SaveBroadcastDeliveryReport(string sessionID, string report)
        {
            // Writes a delivery report onto a session's outgoing call-log rows with CallType 5,
            // using its own short-lived connection. It returns the number of updated rows: 0 means
            // no row matched and -1 means the update failed.
            int status = -1;

            try
            {
                string update = "UPDATE \"CallLogs\" "
                                    + "SET \"DeliveryReport\"=@report "
                                    + "WHERE (\"SessionID\"=@sessionID "
                                    + "AND \"CallType\" = 5 "
                                    + "AND \"IsIncoming\" = 'false');";


                NpgsqlConnection dbConnection =
                    new NpgsqlConnection(m_strConnectionString);

                NpgsqlCommand odbcCommand = new NpgsqlCommand(update, dbConnection);

                // Null inputs become empty strings so both parameters always carry a value; a null
                // session ID therefore matches only rows whose SessionID is empty.
                odbcCommand.Parameters.AddWithValue("@report", report ?? string.Empty);
                odbcCommand.Parameters.AddWithValue("@sessionID", sessionID ?? string.Empty);

                try
                {
                    // The connection was just created and is closed; the state check avoids
                    // calling Open on one that is already open.
                    if (dbConnection.State == ConnectionState.Closed)
                    {
                        dbConnection.Open();
                    }

                    status = odbcCommand.ExecuteNonQuery();

                    postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                    , m_intfModuleLoader.GetAuditString("DB",
                    AuditType.ADD,
                    Direction.INSIDE,
                    string.Format("Broadcast delivery report saved Session id: {0} Report {1}",
                    sessionID,
                    report)));

                }
                catch (System.Exception e)
                {  // if there is an exception
                    // Inner failures are logged by message only and leave status at -1; the
                    // finally block still closes the connection.
                    postLoggertNotification(eLogMesssageType.ERROR_PROD, e.Message);

                }
                finally
                {
                    // command executed ...
                    if (dbConnection.State == ConnectionState.Open)
                    {// check if the connection has been closed               
                        dbConnection.Close();
                    }
                }

            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
            }

            return status;
        }

        #endregion

        /// <summary>
        /// Update Alerts with Action Status as attended.
        /// </summary>
        /// <param name="peerMDN"></param>
        /// <returns></returns>
        public int UpdateAlertsActionStatus(string peerMDN)
        {
            // Marks every cached alert for a peer MDN that is not yet attended as attended. It
            // sends the modifications through the IPA adapter and accepts them locally, all under
            // m_tMutexIPA. It returns 0 on success or when nothing matches, and -1 on any failure.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName 
                + "." + MethodBase.GetCurrentMethod().Name);

            int returnCode = -1;

            //Wait for the time required the free mutex
            m_tMutexIPA.WaitOne();
            try
            {
                DataRow[] foundRows;

                // Query over the Updated datable, we will find all the rows 
                // which has same peerMDN and actionStatus.
                foundRows = m_OdbcDataTableIPA.AsEnumerable()
                    .Where(row => 
                            ((peerMDN.Trim() == (row.Field<string>("PeerMDN") ?? string.Empty).Trim()) &&
                            (row.Field<int>("ActionStatus") != (int)ActionStatus.ACTION_ATTTENDED))
                        )
                    .ToArray();

                if (foundRows != null && foundRows.Length < 1)
                {
                    // Returning inside try still runs the finally, so the mutex is released; only
                    // the EXIT log line is skipped on this path.
                    return 0; // No record was fount therefore not an error condition!
                }

                foreach (DataRow row in foundRows)
                {
                    // Update the record as attended.
                    row["ActionStatus"] = ActionStatus.ACTION_ATTTENDED;
                }

                // GetChanges(Modified) picks up every local row still in Modified state, which
                // includes the rows just changed above.
                m_OdbcDataAdapterIPA.Update(
                    m_OdbcDataTableIPA.GetChanges(
                                            DataRowState.Modified));

                m_OdbcDataTableIPA.AcceptChanges();

                postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                    , m_intfModuleLoader.GetAuditString("DB",
                    AuditType.MODIFY,
                    Direction.INSIDE,
                    string.Format("Alert updated to attended"
                    )));

                returnCode = 0;
            }

            catch (DBConcurrencyException)
            {
                // A concurrency conflict is logged at LOG level rather than as an error, and
                // returnCode stays -1.
                postLoggertNotification(eLogMesssageType.LOG, " Alerts DBConcurrency "
                    + "while MarkAlertsToAttendedState. peerMDN :: " + peerMDN);

                PrepareIPADBHandling();
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }
            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + 
                MethodBase.GetCurrentMethod().Name);
            return returnCode;
        }

        #region Call InfoDB

        /// <summary>
        /// Inserts Call record into the DB
        /// </summary>
        /// <param name="tCallInfoMessage"></param>
        /// <returns></returns>
        public int InsertCallRecord(CDBCallInfoMessage tCallInfoMessage)
        {
            // Adds one call row to the in-memory call-info table, inserts it through its adapter
            // and accepts it locally. The row stays cached until UpdateCallRecord finds it by
            // timestamp, sets the duration and removes it. No mutex is taken, and the method
            // returns 0 in all cases.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                DataRow dr = m_OdbcDataTableCallInfo.NewRow();

                // Generating call index
                dr["CallIndex"] = GenerateId();

                dr["LegID"] = tCallInfoMessage.m_nLegID;
                dr["DispatcherID"] = tCallInfoMessage.m_nDispatcherID;
                dr["CallTimeStamp"] = tCallInfoMessage.m_dtCallTimeStamp;
                dr["SessionID"] = tCallInfoMessage.m_strSessionID;
                dr["IsIncoming"] = tCallInfoMessage.m_bIsIncoming;

                // A null or empty name is stored as "Unknown" instead of DBNull. Otherwise
                // trailing commas are trimmed, so "A,B,," becomes "A,B"; the MDN below follows the
                // same rule.
                if (string.IsNullOrEmpty(tCallInfoMessage.m_strPeerName))
                {
                    dr["PeerName"] = ("Unknown"); // Not to set as DBNull but "Unknown"
                }
                else
                {
                dr["PeerName"] = tCallInfoMessage.m_strPeerName.TrimEnd(',');
                }

                if (string.IsNullOrEmpty(tCallInfoMessage.m_strPeerMDN))
                {
                    dr["PeerMDN"] = ("Unknown"); // Not to set as DBNull but "Unknown"
                }
                else
                {
                dr["PeerMDN"] = tCallInfoMessage.m_strPeerMDN.TrimEnd(',');
                }

                dr["CallStatus"] = tCallInfoMessage.m_nCallStatus;
                dr["CallType"] = tCallInfoMessage.m_nCallType;

                dr["GroupName"] = tCallInfoMessage.m_strGroupName;
                dr["CDEGroupID"] = tCallInfoMessage.m_strGroupID;

                m_OdbcDataTableCallInfo.Rows.Add(dr);
                m_OdbcDataAdapterCallInfo.Update(m_OdbcDataTableCallInfo.GetChanges(DataRowState.Added));

                m_OdbcDataTableCallInfo.AcceptChanges();

                postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                    , m_intfModuleLoader.GetAuditString("DB",
                    AuditType.ADD,
                    Direction.OUTSIDE,
                    string.Format("Call record inserted Type: {0} SessionId:{1}", dr["CallType"], dr["SessionID"])));
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        #endregion Call InfoDB

        #region Call Notification

        /// <summary>
        /// Insert Call Notification
        /// </summary>
        /// <param name="tCallNotificationMessage"></param>
        /// <returns></returns>
        public int InsertCallNotification(CDBCallNotificationMessage tCallNotificationMessage)
        {
            // Creates a notification row under m_tMutexCallNotification and fills defaults: not
            // expired, dispatcher not joined, no participant-list request. It resolves the group
            // name and inserts the row through the adapter. When m_IsReqToGenerateMCA is set, it
            // also builds a missed-call alert from the same row. The method returns 0 in all
            // cases.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Wait for the mutex to become free before operating with the DB
            m_tMutexCallNotification.WaitOne();

            try
            {
                DataRow tmpRow = m_OdbcDataTableCallNotification.NewRow();

                // Generates call notification ID
                tmpRow["CallNotificationID"] = GenerateId();

                tmpRow["PeerName"] = tCallNotificationMessage.m_strPeerName;
                tmpRow["PeerMDN"] = tCallNotificationMessage.m_strPeerMDN;

                tmpRow["CallType"] = tCallNotificationMessage.m_nCallType;

                tmpRow["CallTimeStamp"] = tCallNotificationMessage.m_dtCallTimeStamp;
                tmpRow["SessionID"] = tCallNotificationMessage.m_strSessionID;
                tmpRow["CallStatus"] = tCallNotificationMessage.m_nCallStatus;
                // BlinkStartTime starts equal to the call timestamp, and UpdateBlinkStartTime
                // later locates the row by this value.
                tmpRow["BlinkStartTime"] = tCallNotificationMessage.m_dtCallTimeStamp;
                tmpRow["HasDispJoined"] = false;

                // A null group ID is stored as DBNull, which also skips the group-name lookup
                // below.
                if (tCallNotificationMessage.m_strGroupID == null)
                {
                    tmpRow["CDEGroupID"] = DBNull.Value;
                }
                else
                {
                    tmpRow["CDEGroupID"] = tCallNotificationMessage.m_strGroupID;
                }

                tmpRow["ActionStatus"] = tCallNotificationMessage.m_nActionStatus;

                tmpRow["IsExpired"] = false;

                tmpRow["DispatcherID"] = tCallNotificationMessage.m_nDispatcherID;

                tmpRow["IsIncoming"] = tCallNotificationMessage.m_IsIncoming;

                // DateTime.Today is midnight of the current local date and serves as the initial
                // value of both participant-list time fields.
                tmpRow["PartcpntLstReqTime"] = DateTime.Today;

                tmpRow["PartcpntLstReqStatus"] = (int)ListRequstStatus.NO_REQUEST;

                tmpRow["PartcpntLstReqData"] = string.Empty;

                tmpRow["PartcpntLstUpdateTime"] = DateTime.Today;

                if (tmpRow["CDEGroupID"] != DBNull.Value)
                {
                    // For group calls, the name comes from GetGroupName, using the stored ID
                    // converted to a string.
                    string strGroupName = GetGroupName(tmpRow["CDEGroupID"].ToString());
                    tmpRow["GroupName"] = strGroupName;

                    if (strGroupName.CompareTo(String.Empty) == 0)
                    {
                        bool bIsIncoming = (bool)tmpRow["IsIncoming"];
                    }
                }

                m_OdbcDataTableCallNotification.Rows.Add(tmpRow);
                m_OdbcDataAdapterCallNotification.Update(m_OdbcDataTableCallNotification.GetChanges(DataRowState.Added));
                // Accepting after the insert keeps this row out of the next GetChanges(Added). The
                // accepted row is later read by InsertUnAttentedAlertIPA for CallType, PeerName,
                // PeerMDN, CDEGroupID and DispatcherID.
                m_OdbcDataTableCallNotification.AcceptChanges();

                postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                    , m_intfModuleLoader.GetAuditString("DB",
                    AuditType.ADD,
                    Direction.OUTSIDE,
                    string.Format("Call record inserted Type: {0} SessionId:{1}",
                    tmpRow["CallType"],
                    tmpRow["SessionID"])));

                // Call Alert table
                if (tCallNotificationMessage.m_IsReqToGenerateMCA)
                {
                    // Runs while m_tMutexCallNotification is still held and acquires m_tMutexIPA
                    // inside it, so the lock order is notification first, then IPA. The alert
                    // insert catches its own errors, so a failed alert leaves the notification in
                    // place.
                    InsertUnAttentedAlertIPA(tmpRow);
                }
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Update BlinkStartTime
        /// </summary>
        /// <param name="callTimeStamp"></param>
        public void UpdateBlinkStartTime(DateTime callTimeStamp)
        {
            // Finds the single notification whose BlinkStartTime equals the given value and resets
            // it to the current UTC time. The change is accepted only in the local table; no
            // adapter update is issued. With no match nothing changes. With several matches,
            // SingleOrDefault throws and the error is only logged.
            DataRow userRow;

            try
            {
                m_tMutexCallNotification.WaitOne();

                userRow =
                    (
                    from obj in m_OdbcDataTableCallNotification.AsEnumerable()
                    where (obj.Field<DateTime>("BlinkStartTime") == callTimeStamp)
                    select obj
                    ).SingleOrDefault();

                if (userRow != null)
                {
                    userRow["BlinkStartTime"] = DateTime.Now.ToUniversalTime();
                    m_OdbcDataTableCallNotification.AcceptChanges();
                }
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
        }

        /// <summary>
        /// Removing stale call from call notification
        /// </summary>
        /// <returns></returns>
        public int RemoveInvalidCallNotification(string strGroupID, ref ArrayList staleSessions)
        {
            // Expires every unexpired cached notification of a group. Each row is flagged
            // IsExpired in the database, its SessionID is appended to staleSessions, and it is
            // deleted locally. A null group ID does nothing. returnCode stays -1 on every path, so
            // results reach the caller only through staleSessions.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            int returnCode = -1;

            {

                if (strGroupID != null)
                {
                    // Wait for the mutex to become free before operating with the DB
                    m_tMutexCallNotification.WaitOne();

                    try
                    {
                        List<DataRow> eligibleRows = new List<DataRow>();

                        DataRow[] rowsToUpdate;

                        // Select runs against the local cache, not the database, so only
                        // notifications still held in memory are expired.
                        rowsToUpdate = m_OdbcDataTableCallNotification.Select
                            ("CDEGroupID = '" + strGroupID + "' AND IsExpired = 'false'");

                        // if there is such row or rows, update and delete them from the table
                        foreach (DataRow row in rowsToUpdate)
                        {
                            row["IsExpired"] = true;
                            staleSessions.Add(row["SessionID"].ToString());

                            // Each row's IsExpired change is sent before the row is deleted; after
                            // AcceptChanges below, the deleted row leaves the table without ever
                            // being sent as a database delete.
                            m_OdbcDataAdapterCallNotification.Update(
                                m_OdbcDataTableCallNotification.GetChanges(DataRowState.Modified));

                            row.Delete();

                            postLoggertNotification(eLogMesssageType.LOGGER_MONITOR_AUDIT
                            , m_intfModuleLoader.GetAuditString("DB",
                            AuditType.ADD,
                            Direction.OUTSIDE,
                            string.Format("Expired call notifications deleted")));
                            // Accepting inside the loop means each GetChanges(Modified) carries
                            // only the current row.
                            m_OdbcDataTableCallNotification.AcceptChanges();
                        }

                        // The mutex is released separately on the success path and in the catch,
                        // so both paths free it.
                        m_tMutexCallNotification.ReleaseMutex();
                    }
                    catch (System.Exception e)
                    {
                        m_tMutexCallNotification.ReleaseMutex();
                        postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                        ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
                    }
                }
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return returnCode;
        }

        /// <summary>
        /// Renamed from "UpdateCallLogNotification", to accomadate different persistence/
        /// framework.
        /// </summary>
        /// <param name="tCallInfoMessage"></param>
        /// <returns></returns>
        public int UpdateCallRecord(CDBCallInfoMessage tCallInfoMessage, ref long callIndex)
        {
            // Completes a call started by InsertCallRecord. It finds the cached row by primary key
            // using the call timestamp, writes the duration and returns the row's CallIndex
            // through callIndex, then deletes the row locally. If no row matches, nothing is
            // written and callIndex keeps its input value. The method returns 0 in all cases.
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                // Rows.Find needs a primary key on the call-info table whose value equals
                // m_dtCallTimeStamp exactly, so this timestamp must match the one given to
                // InsertCallRecord.
                DataRow tmpRow = m_OdbcDataTableCallInfo.Rows.Find(tCallInfoMessage.m_dtCallTimeStamp);

                if (tmpRow != null)
                {
                    // set field to update
                    tmpRow["CallDuration"] = tCallInfoMessage.m_nCallDuration;
                    callIndex = (long)tmpRow["CallIndex"];

                    // Selects every row in ModifiedCurrent state, which includes the row just
                    // changed, and sends them all as updates before the local delete.
                    DataRow[] dataRows = m_OdbcDataTableCallInfo.Select(null, null, System.Data.DataViewRowState.ModifiedCurrent);

                    // Issue update
                    m_OdbcDataAdapterCallInfo.Update(dataRows);

                    // Delete record from local table
                    tmpRow.Delete();

                    // Update local table - apply changes
                    m_OdbcDataTableCallInfo.AcceptChanges();
                }
            }
            catch (System.Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.OkCancel);
            }

            postLoggertNotification(eLogMesssageType.LOG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        #endregion Call Notification

        #endregion
    }
    #endregion
}
