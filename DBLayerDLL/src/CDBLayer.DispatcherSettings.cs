/*
 * Keeps in-memory copies of database tables for ad hoc groups and their members, dispatcher
 * settings, call notifications and call recordings, and writes edits back to PostgreSQL through
 * Npgsql data adapters. Setup methods must run before the methods that read their state.
 * PrepareRelationOnAdhocGroupsAndMembers links the two ad hoc tables that the insert and delete
 * methods walk, and PrepareDispatcherSettings fills and keys the settings table behind the
 * parameter getters and UpdateParamValues. One of the two Prepapre...Reader methods sets the
 * shared recording adapter that GetRecordingDetails fills from. Most public methods catch their
 * exceptions, usually show them through ExceptionManager with a retry alert, and fall back to
 * null, 0 or -1; InsertIntoAdhocGroups rethrows instead.
 */
namespace DBLayerDLL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Odbc;
    using System.Data.SqlClient;
    using System.Linq;
    using Dispatcher.Exception;
    using Npgsql;
    using ModuleLoader;
    using Dispatcher_Queue;
    using System.Resources;
    using System.Windows.Forms;
    using NpgsqlTypes;

    public partial class CDBLayer : IDBlayerInterafce
    {
        #region IDBLayerInterafce

        /// <summary>
        /// Removes an ad hoc group and its members from both the in-memory dataset and the
        /// database, returning 0 on success and -1 if any step throws. The exception is swallowed
        /// without being shown or logged.
        /// </summary>
        public int DeleteAdhocGroupAndMembers(AdhocParams adhocParams)
        {
            try
            {
                int nDeleteStatus = 0;

                // Rows.Find works only because LocalGroup has a primary key on the group ID, which
                // the caller passes in AdhocGroupID.
                DataRow tGroupsParent = m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].Rows.Find(adhocParams.AdhocGroupID);
                // The child rows come through the AdhocParentChild relation built in
                // PrepareRelationOnAdhocGroupsAndMembers, so that method must have run first. The
                // result is an array snapshot, so deleting rows while looping over it is allowed.
                DataRow[] TableRow = tGroupsParent.GetChildRows("AdhocParentChild");
                // Members are deleted and pushed to the database one at a time, before the parent
                // group row. After each pass no deleted rows remain pending in the members table.
                foreach (DataRow rDelMemby in TableRow)
                {
                    rDelMemby.Delete();
                    // GetChanges(Deleted) picks up only the rows marked by Delete, so the adapter
                    // issues DELETE statements for them and nothing else.
                    m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].GetChanges(DataRowState.Deleted));
                    // AcceptChanges removes the deleted row from the table for good. Without it,
                    // the next iteration's GetChanges would send the same DELETE again.
                    m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].AcceptChanges();
                }

                if (tGroupsParent != null)
                {
                    tGroupsParent.Delete();
                    m_OdbcDataAdapterAdhocGroupsInfo.Update(m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].GetChanges(DataRowState.Deleted));
                    // This accepts changes on the whole dataset, not only on LocalGroup, so any
                    // other pending edit in either ad hoc table is also marked as saved.
                    m_DatasetAdhocGroupsAndMembers.AcceptChanges();
                }
                return nDeleteStatus;
            }
            catch (System.Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the shared dataset itself rather than a copy. Any change a caller makes shows up
        /// in the data that the insert and delete methods work on.
        /// </summary>
        public DataSet GetAdhocGroups()
        {
            try
            {
                return m_DatasetAdhocGroupsAndMembers ;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
                return null;
            }
        }

        /// <summary>
        /// Adds the group and member tables to the shared dataset and links them on ADGroupID under
        /// the name AdhocParentChild. The tables are then reached by their names LocalGroup and
        /// LocalGroupMembers.
        /// </summary>
        private void PrepareRelationOnAdhocGroupsAndMembers()
        {
            try
            {
                m_DatasetAdhocGroupsAndMembers.Tables.Add(m_DataTableAdhocGroupsInfo);
                m_DatasetAdhocGroupsAndMembers.Tables.Add(m_DataTableAdhocGroupMemberInfo);

                DataColumn parentColumn = m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].Columns["ADGroupID"];
                DataColumn childColumn = m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].Columns["ADGroupID"];
                // Building the relation this way also creates the matching unique and foreign-key
                // constraints. A member row whose ADGroupID has no parent group is therefore
                // rejected by the dataset.
                m_DatasetAdhocGroupsAndMembers.Relations.Add(new DataRelation("AdhocParentChild", parentColumn, childColumn));
            }
            catch (System.Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
            }
        }

        /// <summary>
        /// Counts contacts by scanning ContactTable in memory; no database query is made. It
        /// returns 0 when the table is missing or the scan throws.
        /// </summary>
        public int GetContactsCount()
        {
            postLoggertNotification(eLogMesssageType.VERBOSE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            int nnoOfContacts = 0;
            try
            {
                // A row counts only when IsActivated converts to the text "1". A DBNull value
                // converts to an empty string and is therefore not counted.
                nnoOfContacts = this.m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(row => row["IsActivated"].ToString() == "1").Count();
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.RetryAlert);
            }
            postLoggertNotification(eLogMesssageType.VERBOSE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nnoOfContacts;
        }

        /// <summary>
        /// Counts pre-arranged groups in memory in the same way as GetContactsCount, but matches on
        /// different text.
        /// </summary>
        public int GetGroupsCount()
        {
            postLoggertNotification(eLogMesssageType.VERBOSE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            int nnoOfGroups = 0;

            try
            {
                // A value matches when its text is exactly "True", which is what a boolean true
                // converts to. The values 1, "true" and DBNull do not match.
                nnoOfGroups = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where(row => row["IsActivated"].ToString() == "True").Count();
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR,ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.RetryAlert);
            }
            postLoggertNotification(eLogMesssageType.VERBOSE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nnoOfGroups;
        }

        /// <summary>
        /// Creates a new ad hoc group, then adds its members, and saves each row to the database as
        /// it is added. If another group already has the requested name, nothing is written and
        /// ADHOC_GROUP_ALREADY_EXISTS is returned.
        /// </summary>
        public LocalGroupResult InsertIntoAdhocGroups(CDBAdhocInfoMessage tDBAdhocInfoMessage)
        {
            LocalGroupResult eLocalGroupResult = LocalGroupResult.ADHOC_GROUP_ADDED_SUCCESSFULLY;
            try
            {
                if (IsUniqueGrpName(tDBAdhocInfoMessage.m_strADGroupName))
                {
                    // The new ID is kept in m_nAdGroupId so that every member row below points at
                    // the same parent.
                    this.m_nAdGroupId = GenerateId();
                    DataRow DrGroupInfo = this.m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].NewRow();
                    DrGroupInfo["ADGroupName"] = tDBAdhocInfoMessage.m_strADGroupName;
                    DrGroupInfo["DispatcherID"] = m_intfModuleLoader.GetEngineInterface().GetDispatcherID();
                    DrGroupInfo["ADGroupID"] = this.m_nAdGroupId;
                    DrGroupInfo["GroupState"] = 1;
                    m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].Rows.Add(DrGroupInfo);
                    // The group row is saved before any member row. The member rows reference it
                    // through the relation's foreign key.
                    this.m_OdbcDataAdapterAdhocGroupsInfo.Update(this.m_DatasetAdhocGroupsAndMembers, "LocalGroup");
                    // Accepting changes here marks the group row as unchanged, so the member-table
                    // updates below do not insert it a second time.
                    this.m_DatasetAdhocGroupsAndMembers.AcceptChanges();

                    foreach (CSelectedMember Members in tDBAdhocInfoMessage.Contacts.ContactMembers)
                    {
                        DataRow dr = this.m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].NewRow();
                        dr["ADGroupID"] = this.m_nAdGroupId;
                        dr["GroupMember"] = Members.MEMBER;
                        dr["MemberDisplayName"] = Members.NAME;
                        // ClientType and ContactType are copied from the first contact whose
                        // ContactMDN equals the member's number. FirstOrDefault gives null when no
                        // contact matches.
                        dr["ClientType"] = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(row => row["ContactMDN"].ToString() == Members.MEMBER).Select(row => row["ClientType"]).FirstOrDefault();
                        dr["ContactType"] = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(row => row["ContactMDN"].ToString() == Members.MEMBER).Select(row => row["ContactType"]).FirstOrDefault();
                        m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].Rows.Add(dr);
                        // Each member is inserted and accepted on its own. If a later member
                        // fails, the group and the members before it stay in the database.
                        this.m_OdbcDataAdapterAdhocGroupMemberInfo.Update(this.m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"]);
                        this.m_DatasetAdhocGroupsAndMembers.AcceptChanges();
                    }
                    eLocalGroupResult = LocalGroupResult.ADHOC_GROUP_ADDED_SUCCESSFULLY;
                }
                else
                {
                    eLocalGroupResult = LocalGroupResult.ADHOC_GROUP_ALREADY_EXISTS;
                }

            }
            catch (Exception)
            {
                throw;
            }
            return eLocalGroupResult;
        }
        /// <summary>
        /// Builds the DispatcherSettings table and its adapter, loads every row, and makes
        /// ParamName the primary key. The parameter getters and UpdateParamValues depend on this
        /// method having run.
        /// </summary>
        public void PrepareDispatcherSettings()
        {
            try
            {
                this.m_DataTableDispSettings = new DataTable("DispatcherSettings");
                this.m_OdbcConnectionDispSettings = new NpgsqlConnection(m_strConnectionString);
                this.m_OdbcDataAdapterDispSettings = new NpgsqlDataAdapter();
                // The adapter has insert, select and update commands. Each named parameter is
                // bound to the DataRow column of the same name through SourceColumn.
                this.m_OdbcDataAdapterDispSettings.InsertCommand = new NpgsqlCommand("INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\",\"ParamDescription\") " +
                                                                   "VALUES (@ParamName, @ParamValue,@ParamDescription)", m_OdbcConnectionDispSettings);

                this.m_OdbcDataAdapterDispSettings.InsertCommand.Parameters.Add("@ParamName", NpgsqlDbType.Varchar);
                this.m_OdbcDataAdapterDispSettings.InsertCommand.Parameters.Add("@ParamValue", NpgsqlDbType.Varchar);
                this.m_OdbcDataAdapterDispSettings.InsertCommand.Parameters.Add("@ParamDescription", NpgsqlDbType.Varchar);

                this.m_OdbcDataAdapterDispSettings.InsertCommand.Parameters["@ParamName"].SourceColumn = "ParamName";
                this.m_OdbcDataAdapterDispSettings.InsertCommand.Parameters["@ParamValue"].SourceColumn = "ParamValue";
                this.m_OdbcDataAdapterDispSettings.InsertCommand.Parameters["@ParamDescription"].SourceColumn = "ParamDescription";


                this.m_OdbcDataAdapterDispSettings.SelectCommand = new NpgsqlCommand("SELECT \"ParamName\", \"ParamValue\",\"ParamDescription\" FROM \"DispatcherSettings\"", m_OdbcConnectionDispSettings);

                this.m_OdbcDataAdapterDispSettings.UpdateCommand = new NpgsqlCommand("UPDATE \"DispatcherSettings\" SET " +
                                                                    "\"ParamValue\" = @ParamValue, \"ParamDescription\" = @ParamDescription WHERE \"ParamName\" = @ParamName", m_OdbcConnectionDispSettings);


                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters.Add("@ParamValue", NpgsqlDbType.Varchar);
                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters.Add("@ParamName", NpgsqlDbType.Varchar);
                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters.Add("@ParamDescription", NpgsqlDbType.Varchar);



                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters["@ParamValue"].SourceColumn = "ParamValue";
                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters["@ParamName"].SourceColumn = "ParamName";
                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters["@ParamDescription"].SourceColumn = "ParamDescription";

                // The WHERE clause uses the row's original ParamName. If a row's name were edited
                // in memory, the update would still find the database row under its old name.
                this.m_OdbcDataAdapterDispSettings.UpdateCommand.Parameters["@ParamName"].SourceVersion = DataRowVersion.Original;
                // UpdatedRowSource.Both lets the adapter copy back any output parameters or
                // returned row values into the DataRow after the update.
                this.m_OdbcDataAdapterDispSettings.UpdateCommand.UpdatedRowSource = UpdateRowSource.Both;


                // MissingSchemaAction.Add makes Fill create the three selected columns, because
                // the new DataTable starts without any.
                m_OdbcDataAdapterDispSettings.MissingSchemaAction = MissingSchemaAction.Add;
                // Fill opens the closed connection itself and closes it again afterwards.
                m_OdbcDataAdapterDispSettings.Fill(m_DataTableDispSettings);

                DataColumn[] PrimaryKeyColumns = new DataColumn[1];
                PrimaryKeyColumns[0] = m_DataTableDispSettings.Columns["ParamName"];
                // The key is set after Fill because the ParamName column exists only once Fill has
                // created it. Rows.Find in GetParamValue and UpdateParamValues needs this key.
                m_DataTableDispSettings.PrimaryKey = PrimaryKeyColumns;
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
            }
        }

        /// <summary>
        /// Looks up a setting by its primary key and returns its raw ParamValue object. It returns
        /// null for an unknown name, and also when the table has not been prepared, because that
        /// lookup throws and the error is shown in an alert.
        /// </summary>
        public Object GetParamValue(string strParamName)
        {

            try
            {
                if (m_DataTableDispSettings.Rows.Find(strParamName) != null)
                {
                    DataRow dRow = m_DataTableDispSettings.Rows.Find(strParamName);
                    return dRow["ParamValue"];
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
                return null;

            }
        }

        public Object GetParamDescription(string strParamName)
        {
            try
            {
                // A linear scan, comparing the name as text. Because ParamName is the primary key,
                // at most one row can match, so SingleOrDefault gives that row or null.
                DataRow Row = m_DataTableDispSettings.AsEnumerable().Where(x => x["ParamName"].ToString() == strParamName).SingleOrDefault();

                if (Row != null)
                {
                    return Row["ParamDescription"];
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
                return null;

            }
        }

        /// <summary>
        /// Return codes: 0 means the value was changed, saved and audited; -2 means the stored
        /// value already equals strParamValue; -1 means an error, such as an unknown name, for
        /// which Find returns null and the next line throws.
        /// </summary>
        public int UpdateParamValues(string strParamName, string strParamValue, string strParamDescription = null)
        {
            try
            {
                DataRow drUpdateRow;
                drUpdateRow = m_DataTableDispSettings.Rows.Find(strParamName);
                // Only the value decides whether an update happens. A call that changes only the
                // description, with the same value, returns -2 and saves nothing.
                if (drUpdateRow["ParamValue"].ToString() != strParamValue)
                {
                    drUpdateRow["ParamValue"] = strParamValue;
                    drUpdateRow["ParamDescription"] = strParamDescription;
                    // Only modified rows are passed to the adapter, so the UPDATE command is the
                    // only one run.
                    m_OdbcDataAdapterDispSettings.Update(m_DataTableDispSettings.GetChanges(DataRowState.Modified));
                    m_DataTableDispSettings.AcceptChanges();
                    // The audit text is the upper-cased parameter name followed by a fixed suffix;
                    // for example, "volume" gives "VOLUME VALUE CHANGED".
                    postAuditMessage("DISPATCHERSETTINGSCHANGED", strParamName.ToUpper() + " VALUE CHANGED", 0, "");
                    return 0;//Changed value
                }
                else
                {
                    return -2;//No need to Update the Details
                }

            }
            catch (System.Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
                return -1; //Fail to update the  detail in to Data set
            }
        }

        /// <summary>
        /// Wraps an audit record, stamped with this dispatcher's ID and the current UTC time, into
        /// a queue message and sends it through _dbSenderWrapper. The method has no try block, so a
        /// send failure goes back to the caller.
        /// </summary>
        private void postAuditMessage(string strActionStatus, string strMessage, long nTransactionKey, string strStatus)
        {
            CAuditDBMessage trCAuditDBMessage = new CAuditDBMessage();
            trCAuditDBMessage.m_nDispatcherID = m_intfModuleLoader.GetEngineInterface().GetDispatcherID();
            trCAuditDBMessage.m_byteTimeStamp = DateTime.Now.ToUniversalTime();
            trCAuditDBMessage.m_nTransactionKey = nTransactionKey;
            trCAuditDBMessage.m_strStatus = strStatus;
            trCAuditDBMessage.m_strMessage = strMessage;
            trCAuditDBMessage.m_strActionStatus = strActionStatus;

            Disp_QueueMessage dipcQueueMessage = new Disp_QueueMessage();
            dipcQueueMessage.QueueMessageFormat.Label = "DBTransportMessage";
            // AppSpecific is set to the DB-layer identifier, next to the message label.
            dipcQueueMessage.QueueMessageFormat.AppSpecific = (int)eAppSpecificID.eDBLayer;
            dipcQueueMessage.QueueMessageFormat.Body = trCAuditDBMessage;
            this._dbSenderWrapper.SendMessage(dipcQueueMessage);
        }


        #endregion IDBLayerInterafce

        #region public

        /// <summary>
        /// Fills the GroupName column of every call notification row. Rows with CallType 2 get a
        /// localized resource string. Other rows get the display name of the group found by
        /// CDEGroupID, or the SessionID when no such group exists.
        /// </summary>
        public void PopulateGroupNames()
        {
            try
            {
                foreach (DataRow Dr in this.m_OdbcDataTableCallNotification.Rows)
                {

                    // The cast needs CallType to be stored as an int. Any other stored type
                    // throws, and the loop then stops for all remaining rows.
                    if (Dr["CallType"] != DBNull.Value && (int)Dr["CallType"] == 2)
                    {
                        Dr["GroupName"] = this.m_tResourceManager.GetString("txtNonMonitorAdhocGropName");
                    }
                    else if (Dr["CDEGroupID"] != DBNull.Value)
                    {
                        // Rows.Find needs the groups table to have a primary key on the group ID
                        // column.
                        DataRow GroupRow = this.m_OdbcDataTableGroupsInfo.Rows.Find(Dr["CDEGroupID"]);
                        if (GroupRow != null)
                        {

                            Dr["GroupName"] = (string)GroupRow["GroupDisplayName"].ToString();
                        }
                        else
                        {
                            // If the group ID is not found, the session ID is used as the name so
                            // that the column is not left empty.
                            Dr["GroupName"] = (string)Dr["SessionID"].ToString();
                        }
                    }
                    // Accepting changes after each row keeps the filled names from showing up as
                    // pending edits. Rows with no CallType 2 and no CDEGroupID keep whatever
                    // GroupName they already had.
                    this.m_OdbcDataTableCallNotification.AcceptChanges();
                }
            }

            catch (Exception Expn)
            {
                ExceptionManager.Instance.Display(Expn.Message, Expn, FormDisplayType.RetryAlert);
            }
        }

        public DataTable GetCallNotificationsInfo()
        {
            return this.m_OdbcDataTableCallNotification;
        }


        /// <summary>
        /// Runs SELECT * on a single table, filtered by an AND of column = value pairs. It returns
        /// the filled table, or null when no row matches or the query fails.
        /// </summary>
        public DataTable GetValues(string TableName, Dictionary<string, CPrimaryKyeInfo> tDicPimaryKeyToValue)
        {
            try
            {
                int nCount = 0;
                // Both the table name and the column names pass through QuoteIdentifier.
                string strQuary = "SELECT * FROM " + QuoteIdentifier(TableName) + " WHERE ";

                foreach (KeyValuePair<string, CPrimaryKyeInfo> tkeyValue in tDicPimaryKeyToValue)
                {
                    // Each value is written as a single-quoted SQL literal with its inner quotes
                    // doubled; a null value becomes ''. For example, O'Neil becomes 'O''Neil', and
                    // a key pair Id = 5 on table Users gives SELECT * FROM "Users" WHERE "Id"='5'.
                    string strLiteral = "'" + (tkeyValue.Value.strValue ?? string.Empty).Replace("'", "''") + "'";
                    if (tkeyValue.Value.eDataType == DBDatatypes.Int || tkeyValue.Value.eDataType == DBDatatypes.Varchar)
                    {
                        tkeyValue.Value.strValue = strLiteral;

                    }

                    // The first pair follows WHERE directly, and each later pair is joined with
                    // AND.
                    if (nCount == 0)
                    {
                        strQuary += QuoteIdentifier(tkeyValue.Key) + "=" + strLiteral;
                    }
                    else
                    {
                        strQuary += " AND " + QuoteIdentifier(tkeyValue.Key) + "=" + strLiteral;
                    }
                    nCount++;
                }

                NpgsqlConnection tODBCConnection = new NpgsqlConnection(m_strConnectionString);
                NpgsqlDataAdapter tOdbcDataAdapter = new NpgsqlDataAdapter();
                DataTable tTable = new DataTable(TableName);
                tOdbcDataAdapter.SelectCommand = new NpgsqlCommand(strQuary, tODBCConnection);
                // AddWithKey also loads the table's primary key, so the returned table supports
                // Rows.Find.
                tOdbcDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                tOdbcDataAdapter.Fill(tTable);
                if (tTable != null && tTable.Rows.Count > 0)
                {
                    return tTable;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.RetryAlert);
            }
            return null;
        }

        /// <summary>
        /// Double-quotes a PostgreSQL identifier and doubles any quote inside it. For example,
        /// my"tab becomes "my""tab", and null becomes an empty quoted name.
        /// </summary>
        private static string QuoteIdentifier(string strIdentifier)
        {
            return "\"" + (strIdentifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Opens a long-lived connection and readies the shared recording adapter to list the
        /// recordings of one call. PrepapreRecordingFileReader overwrites the same two fields, so
        /// whichever of the two ran last decides what GetRecordingDetails selects.
        /// </summary>
        public void PrepapreRecordingDetailsReader()
        {
            try
            {
                string strGetCallRecodingDetailsQuery =
                    "SELECT \"RecorderID\", \"EndTimeStamp\", \"RecordingFileName\", \"StartTimeStamp\", \"CallIndex\" " +
                    "FROM \"CallRecordings\" WHERE \"CallIndex\" = @CallIndex";

                // Any earlier recording connection is disposed before it is replaced, so only one
                // is held at a time.
                if (m_OdbcRecordingConnection != null)
                {
                    m_OdbcRecordingConnection.Dispose();
                }
                m_OdbcRecordingConnection = new NpgsqlConnection(m_strConnectionString);
                // The connection is opened here and kept open. Fill then leaves it open across
                // calls instead of reopening it each time.
                m_OdbcRecordingConnection.Open();

                this.m_OdbcDataAdapterDynamicCallRecordings = new NpgsqlDataAdapter();
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand = new NpgsqlCommand(strGetCallRecodingDetailsQuery, m_OdbcRecordingConnection);
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters.Add("@CallIndex", NpgsqlDbType.Bigint);
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters["@CallIndex"].SourceColumn = "CallIndex";
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR,e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
            }
        }

        /// <summary>
        /// Same setup as PrepapreRecordingDetailsReader, but the query selects only the recording
        /// content for one call and recorder, with a second Bigint parameter for the recorder.
        /// </summary>
        public void PrepapreRecordingFileReader()
        {
            try
            {
                string strGetCallRecodingFileDetailsQuery = "SELECT \"RecordingContent\" FROM \"CallRecordings\" " +
                "WHERE \"CallIndex\" = @CallIndex AND \"RecorderID\" = @RecorderID";

                if (m_OdbcRecordingConnection != null)
                {
                    m_OdbcRecordingConnection.Dispose();
                }
                m_OdbcRecordingConnection = new NpgsqlConnection(m_strConnectionString);
                m_OdbcRecordingConnection.Open();

                this.m_OdbcDataAdapterDynamicCallRecordings = new NpgsqlDataAdapter();
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand = new NpgsqlCommand(strGetCallRecodingFileDetailsQuery, m_OdbcRecordingConnection);
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters.Add("@CallIndex", NpgsqlDbType.Bigint);
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters["@CallIndex"].SourceColumn = "CallIndex";
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters.Add("@RecorderID", NpgsqlDbType.Bigint);
                this.m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters["@RecorderID"].SourceColumn = "RecorderID";
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.RetryAlert);
            }
        }

        public DataTable GetRecordingDetails(long nCallIndex)
        {
            try
            {
                m_OdbcDataAdapterDynamicCallRecordings.SelectCommand.Parameters["@CallIndex"].Value = nCallIndex;
                DataTable tOdbcDataTableCallRecodingsInfo = new DataTable("CallRecordings");

                m_OdbcDataAdapterDynamicCallRecordings.Fill(tOdbcDataTableCallRecodingsInfo);
                if (tOdbcDataTableCallRecodingsInfo != null && tOdbcDataTableCallRecodingsInfo.Rows.Count > 0)
                {
                    return tOdbcDataTableCallRecodingsInfo;
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.RetryAlert);
            }
            return null;
        }

        /// <summary>
        /// Reads one recording's content over its own short-lived connection, independent of the
        /// shared adapter. It returns the first row's RecordingContent, or null when no row exists
        /// or the value is DBNull.
        /// </summary>
        public Object GetRecordingFile(long nCallIndex, long nRecorderID)
        {
            try
            {
                // Both IDs are long values, so only digits and an optional sign end up in the SQL
                // text.
                string strGetCallRecodingFileDetailsQuery = "SELECT \"RecordingContent\" FROM \"CallRecordings\" WHERE \"CallIndex\" = " + nCallIndex + " AND \"RecorderID\" = " + nRecorderID;
                DataTable tOdbcDatatable = new DataTable("CallRecordings");
                // The using blocks close and dispose the connection and adapter right after Fill,
                // before the result is read.
                using (NpgsqlConnection NpgsqlConnection = new NpgsqlConnection(m_strConnectionString))
                using (NpgsqlDataAdapter tOdbcDataAdapter = new NpgsqlDataAdapter())
                {
                    tOdbcDataAdapter.SelectCommand = new NpgsqlCommand(strGetCallRecodingFileDetailsQuery, NpgsqlConnection);

                    tOdbcDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    tOdbcDataAdapter.Fill(tOdbcDatatable);
                }
                if (tOdbcDatatable != null && tOdbcDatatable.Rows.Count > 0 && tOdbcDatatable.Rows[0]["RecordingContent"] != null && tOdbcDatatable.Rows[0]["RecordingContent"] != DBNull.Value)
                {
                    return tOdbcDatatable.Rows[0]["RecordingContent"];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.RetryAlert);
            }
            return null;
        }

        #endregion

        #region Logs

        /// <summary>
        /// Chooses the log query by the runtime type of the filter object and passes it the built
        /// filter, the paging clause and the original filter. It returns null for a null filter or
        /// an unrecognized filter type.
        /// </summary>
        public DataTable GetTableValues(LogsFilterPrams logsFilterPrams)
        {
            if (logsFilterPrams == null)
            {
                return null;
            }
            string offsetFilter;

            // StartIndex and EndIndex both at 0 means no paging. Otherwise the page holds EndIndex
            // minus StartIndex rows, starting at StartIndex: for example, 20 and 40 give " LIMIT
            // 20 OFFSET 20".
            if (logsFilterPrams.EndIndex == 0 && logsFilterPrams.StartIndex == 0)         //For getting all records
                offsetFilter = "";
            else
                offsetFilter = " LIMIT " + (logsFilterPrams.EndIndex - logsFilterPrams.StartIndex) + " OFFSET " + logsFilterPrams.StartIndex;
                                                                                            //For getting pagewise
            if (logsFilterPrams is AlertLogsFilterParams)
            {
                return GetAlertsTableValue(ConstructAlertsFilter(logsFilterPrams as AlertLogsFilterParams), offsetFilter, logsFilterPrams);
            }
            if (logsFilterPrams is CallLogsFilterParams)
            {
                return GetCallLogsTableValue(ConstructCallFilter(logsFilterPrams as CallLogsFilterParams), offsetFilter, logsFilterPrams);
            }
            if (logsFilterPrams is AuditLogsFilterParams)
            {
                return GetAuditTableValue(ConstructAuditFilter(logsFilterPrams as AuditLogsFilterParams), offsetFilter, logsFilterPrams);
            }
            return null;
        }

        /// <summary>
        /// Builds a run of SQL conditions from an audit filter. Every clause starts with AND and
        /// ends with a space, so the result can be placed after an existing condition; with no
        /// dates and no listed audit type it is an empty string.
        /// </summary>
        private string ConstructAuditFilter(AuditLogsFilterParams auditLogsFilterParams)
        {
            string filter = string.Empty;
            if (auditLogsFilterParams.FromDate != null)
            {
                // Dates are written as quoted text in the fixed form year-month-day
                // hour:minute:second, using 24-hour time. Each bound is inclusive.
                filter = "AND \"Timestamp\" >= '" + auditLogsFilterParams.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            if (auditLogsFilterParams.ToDate != null)
            {
                filter += "AND \"Timestamp\" <= '" + auditLogsFilterParams.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            // ALERT_REL covers all three event IDs, while ACK, MENUAL_REL and AUTO_REL each select
            // one of them. Any other audit type adds no event condition.
            if (auditLogsFilterParams.AuditType == AuditTypes.ALERT_REL)
            {
                filter += "AND \"EventID\" IN (41, 42, 43) ";
            }
            else if (auditLogsFilterParams.AuditType == AuditTypes.ACK)
            {
                filter += "AND \"EventID\" = 41 ";
            }
            else if (auditLogsFilterParams.AuditType == AuditTypes.MENUAL_REL)
            {
                filter += "AND \"EventID\" = 42 ";
            }
            else if (auditLogsFilterParams.AuditType == AuditTypes.AUTO_REL)
            {
                filter += "AND \"EventID\" = 43 ";
            }
            return filter;
        }

        #endregion
    }//end of class CDBLayer
}//end of namespace DBLayerDLL
