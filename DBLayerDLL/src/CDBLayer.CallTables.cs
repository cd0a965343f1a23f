/*
 * Sets up in-memory DataTables and Npgsql data adapters for three PostgreSQL tables: call logs,
 * call notifications and call recordings. Each Prepare method builds its adapter's insert, update
 * and select commands, binds every parameter to the DataTable column of the same name, and makes a
 * timestamp column the table's primary key, so rows are looked up and updated by timestamp. The
 * call log and recording tables start empty, with a schema read from the database. The
 * notification table gets its columns by hand, including image and UI-state columns the database
 * does not store; it is then filled with unexpired rows, and the loading loop marks those rows
 * expired in the database and removes them from the table. PopulateCallNotificationImages fills
 * the image columns of the rows that remain, and PrepareCallInfo must run before
 * PrepareCallRecordings because the recordings adapter reuses its connection.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using CommonInterfaceInfrastructure;
using System.Drawing;
using System.Data.Odbc;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        /// <summary>
        /// Builds the CallLogs adapter and an empty table that has only a schema. Insert writes
        /// twelve columns, update writes only CallDuration, and select reads thirteen columns and
        /// supplies that schema. The m_OdbcConnectionCallInfo connection is opened here and left
        /// open, and PrepareCallRecordings relies on it.
        /// </summary>
        private void PrepareCallInfo()
        {
            m_OdbcConnectionCallInfo = new NpgsqlConnection(m_strConnectionString);
            m_OdbcDataAdapterCallInfo = new NpgsqlDataAdapter();

            m_OdbcDataTableCallInfo = new System.Data.DataTable("CallLogs");

            m_OdbcDataAdapterCallInfo.InsertCommand = new NpgsqlCommand(
                  "INSERT INTO \"CallLogs\"(\"LegID\", \"DispatcherID\", \"CallTimeStamp\", \"SessionID\", \"IsIncoming\", \"PeerName\", \"PeerMDN\", \"CallStatus\", \"CallType\", \"CDEGroupID\", \"CallIndex\", \"GroupName\") VALUES (@LegID, @DispatcherID, @CallTimeStamp, @SessionID, @IsIncoming, @PeerName, @PeerMDN, @CallStatus, @CallType, @CDEGroupID, @CallIndex, @GroupName)", m_OdbcConnectionIPA);
            // Each parameter name matches a placeholder in the SQL, and its NpgsqlDbType sets how
            // the value is sent. The SourceColumn assignments below tell the adapter which column
            // of each added DataRow supplies the value during Update.
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@LegID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@CallTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@SessionID", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@IsIncoming", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@PeerName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@CallStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@CallType", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@CDEGroupID", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@CallIndex", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters.Add("@GroupName", NpgsqlTypes.NpgsqlDbType.Varchar);

            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@LegID"].SourceColumn = "LegID";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@CallTimeStamp"].SourceColumn = "CallTimeStamp";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@SessionID"].SourceColumn = "SessionID";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@IsIncoming"].SourceColumn = "IsIncoming";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@PeerName"].SourceColumn = "PeerName";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@PeerMDN"].SourceColumn = "PeerMDN";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@CallStatus"].SourceColumn = "CallStatus";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@CallType"].SourceColumn = "CallType";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@CDEGroupID"].SourceColumn = "CDEGroupID";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@CallIndex"].SourceColumn = "CallIndex";
            m_OdbcDataAdapterCallInfo.InsertCommand.Parameters["@GroupName"].SourceColumn = "GroupName";
            // With UpdateRowSource.Both, after each insert the adapter copies any output
            // parameters and the first returned record, if there is one, back into the inserted
            // DataRow.
            m_OdbcDataAdapterCallInfo.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;

            // Only CallDuration is written back. The row is located by CallTimeStamp alone, so the
            // timestamp acts as the row's identity in the database as well as in the DataTable key
            // set below.
            m_OdbcDataAdapterCallInfo.UpdateCommand = new NpgsqlCommand(
                "UPDATE \"CallLogs\" SET \"CallDuration\"=@CallDuration WHERE \"CallTimeStamp\"=@CallTimeStamp", m_OdbcConnectionCallInfo);

            m_OdbcDataAdapterCallInfo.UpdateCommand.Parameters.Add("@CallDuration", NpgsqlTypes.NpgsqlDbType.Double);
            m_OdbcDataAdapterCallInfo.UpdateCommand.Parameters.Add("@CallTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);

            m_OdbcDataAdapterCallInfo.UpdateCommand.Parameters["@CallDuration"].SourceColumn = "CallDuration";
            m_OdbcDataAdapterCallInfo.UpdateCommand.Parameters["@CallTimeStamp"].SourceColumn = "CallTimeStamp";
            // The Original version makes the WHERE clause use the timestamp as it was loaded or
            // last accepted, so the update still finds the stored row even if CallTimeStamp has
            // been edited in memory.
            m_OdbcDataAdapterCallInfo.UpdateCommand.Parameters["@CallTimeStamp"].SourceVersion = DataRowVersion.Original;

            m_OdbcDataAdapterCallInfo.SelectCommand = new NpgsqlCommand("SELECT \"LegID\", \"DispatcherID\", \"CallTimeStamp\", \"SessionID\", \"IsIncoming\", \"PeerName\", \"PeerMDN\", \"CallDuration\", \"CallStatus\", \"CallIndex\", \"CallType\", \"CDEGroupID\", \"GroupName\" FROM \"CallLogs\"", m_OdbcConnectionCallInfo);
            // AddWithKey lets FillSchema create a column for each column in the select list,
            // together with the key information the result metadata provides.
            m_OdbcDataAdapterCallInfo.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            m_OdbcConnectionCallInfo.Open();
            // FillSchema reads column metadata only and loads no rows, so the table starts empty
            // with the thirteen selected columns. SchemaType.Mapped applies the adapter's table
            // mappings to the names.
            m_OdbcDataAdapterCallInfo.FillSchema(m_OdbcDataTableCallInfo, SchemaType.Mapped);
            m_OdbcDataTableCallInfo.AcceptChanges();

            // The key is set explicitly on CallTimeStamp, replacing any key FillSchema derived.
            // Rows.Find then takes a timestamp, and adding a second row with an equal
            // CallTimeStamp throws ConstraintException.
            m_OdbcDataTableCallInfo.PrimaryKey = new DataColumn[] { m_OdbcDataTableCallInfo.Columns["CallTimeStamp"] };

        }
        /// <summary>
        /// Builds the notification table by hand because it carries columns the database never
        /// stores: three Image columns, BlinkStartTime, HasDispJoined and four participant-list
        /// fields. None of these appear in the insert or update commands below, so they stay in
        /// memory.
        /// </summary>
        private void PrepareCallNotifications()
        {
            m_OdbcConnectionCallNotification = new NpgsqlConnection(m_strConnectionString);
            m_OdbcDataAdapterCallNotification = new NpgsqlDataAdapter();

            m_OdbcDataTableCallNotification = new DataTable("CallNotifications");
            // The columns are declared before Fill, so Fill maps the selected columns onto them by
            // name. This fixes their .NET types here (for example CallType as int and
            // CallNotificationID as Int64) instead of letting the reader's types decide.
            DataColumn objTempCol = new DataColumn("CallTypeImage", typeof(Image));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("DirectionImage", typeof(Image));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("ActionStatusImage", typeof(Image));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("GroupName", typeof(String));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("PeerName", typeof(String));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("PeerMDN", typeof(String));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("CallType", typeof(int));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("CallTimeStamp", typeof(DateTime));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("CallDuration", typeof(Double));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("SessionID", typeof(String));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("CallStatus", typeof(int));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("CDEGroupID", typeof(String));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("ActionStatus", typeof(int));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("IsExpired", typeof(bool));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("CallNotificationID", typeof(Int64));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("DispatcherID", typeof(Int32));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("IsIncoming", typeof(bool));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("BlinkStartTime", typeof(System.DateTime));
            objTempCol.DefaultValue = null;
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("HasDispJoined", typeof(System.Boolean));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("PartcpntLstReqTime", typeof(System.DateTime));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("PartcpntLstReqStatus", typeof(Int32));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("PartcpntLstReqData", typeof(String));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            objTempCol = new DataColumn("PartcpntLstUpdateTime", typeof(System.DateTime));
            m_OdbcDataTableCallNotification.Columns.Add(objTempCol);

            // The caller supplies CallNotificationID. CallDuration is not inserted; it reaches the
            // database only through the update command.
            m_OdbcDataAdapterCallNotification.InsertCommand = new NpgsqlCommand(
                "INSERT INTO \"CallNotifications\"(\"CallNotificationID\", \"PeerName\", \"PeerMDN\", \"CallType\", \"CallTimeStamp\", \"SessionID\", \"CallStatus\", \"CDEGroupID\", \"ActionStatus\", \"IsExpired\", \"DispatcherID\",\"IsIncoming\") VALUES (@CallNotificationID,@PeerName, @PeerMDN, @CallType, @CallTimeStamp, @SessionID, @CallStatus, @CDEGroupID, @ActionStatus, @IsExpired, @DispatcherID, @IsIncoming)", m_OdbcConnectionCallNotification);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@CallNotificationID", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@PeerName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@CallType", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@CallTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@SessionID", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@CallStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@CDEGroupID", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@ActionStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@IsExpired", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters.Add("@IsIncoming", NpgsqlTypes.NpgsqlDbType.Boolean);


            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@CallNotificationID"].SourceColumn = "CallNotificationID";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@PeerName"].SourceColumn = "PeerName";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@PeerMDN"].SourceColumn = "PeerMDN";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@CallType"].SourceColumn = "CallType";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@CallTimeStamp"].SourceColumn = "CallTimeStamp";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@SessionID"].SourceColumn = "SessionID";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@CallStatus"].SourceColumn = "CallStatus";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@CDEGroupID"].SourceColumn = "CDEGroupID";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@ActionStatus"].SourceColumn = "ActionStatus";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@IsExpired"].SourceColumn = "IsExpired";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
            m_OdbcDataAdapterCallNotification.InsertCommand.Parameters["@IsIncoming"].SourceColumn = "IsIncoming";
            m_OdbcDataAdapterCallNotification.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;

            // The update writes CallDuration, IsExpired and ActionStatus and, like the call log
            // update, finds the row by its original CallTimeStamp.
            m_OdbcDataAdapterCallNotification.UpdateCommand = new NpgsqlCommand(
                "UPDATE \"CallNotifications\" SET \"CallDuration\"=@CallDuration, \"IsExpired\"=@IsExpired, \"ActionStatus\"=@ActionStatus WHERE \"CallTimeStamp\"=@CallTimeStamp", m_OdbcConnectionCallNotification);

            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters.Add("@CallDuration", NpgsqlTypes.NpgsqlDbType.Double);
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters.Add("@IsExpired", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters.Add("@ActionStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters.Add("@CallTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);

            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters["@CallDuration"].SourceColumn = "CallDuration";
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters["@IsExpired"].SourceColumn = "IsExpired";
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters["@ActionStatus"].SourceColumn = "ActionStatus";
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters["@CallTimeStamp"].SourceColumn = "CallTimeStamp";
            m_OdbcDataAdapterCallNotification.UpdateCommand.Parameters["@CallTimeStamp"].SourceVersion = DataRowVersion.Original;

            // Only rows whose IsExpired is false are loaded.
            m_OdbcDataAdapterCallNotification.SelectCommand = new NpgsqlCommand("SELECT \"PeerName\", \"PeerMDN\", \"CallType\", \"CallTimeStamp\", \"CallDuration\", \"SessionID\", \"CallStatus\", \"CDEGroupID\", \"ActionStatus\", \"IsExpired\", \"CallNotificationID\", \"DispatcherID\", \"IsIncoming\" FROM \"CallNotifications\" WHERE \"IsExpired\"='false'", m_OdbcConnectionCallNotification);
            m_OdbcDataAdapterCallNotification.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            m_OdbcConnectionCallNotification.Open();
            // Fill loads the unexpired rows into the predefined columns. The memory-only columns
            // such as the images and participant-list fields stay DBNull.
            m_OdbcDataAdapterCallNotification.Fill(m_OdbcDataTableCallNotification);
            Int32 expiryDuration = Convert.ToInt32(GetParamValue("CALLALERTEXPIRY"));
            // The loop uses an index instead of foreach because rows are removed from the
            // collection while it runs.
            for (int idx = 0; idx < m_OdbcDataTableCallNotification.Rows.Count; idx++)
            {
                DataRow objDataRow = m_OdbcDataTableCallNotification.Rows[idx];
                if (!((bool)objDataRow["IsExpired"]))
                {
                    // The order of these steps matters. The row is sent while its state is still
                    // Modified, because GetChanges(DataRowState.Modified) only picks up such rows
                    // and the adapter has no delete command. Delete followed by AcceptChanges then
                    // drops the row from the table without deleting it from the database.
                    objDataRow["IsExpired"] = true;
                    m_OdbcDataAdapterCallNotification.Update(m_OdbcDataTableCallNotification.GetChanges(DataRowState.Modified));
                    objDataRow.Delete();
                    m_OdbcDataTableCallNotification.AcceptChanges();
                    // Removing a row moves every later row down by one, so the index is stepped
                    // back so that the same position is checked again. Example: with rows A and B
                    // at 0 and 1, removing A moves B to 0; idx goes 0, then -1, then back to 0
                    // after the loop increment, so B is checked next.
                    --idx;
                }
                // HasDispJoined is set to false instead of being left DBNull.
                objDataRow["HasDispJoined"] = false;
            }
            
            // The key is set only after the loop, so it applies to the rows that are left.
            // Duplicate CallTimeStamp values among those rows would make this assignment throw.
            m_OdbcDataTableCallNotification.PrimaryKey = new DataColumn[] { m_OdbcDataTableCallNotification.Columns["CallTimeStamp"] };
        }

        /// <summary>
        /// Fills the display columns of each unexpired notification row from its stored values. A
        /// DBNull value, or a value that matches none of the compared enum members, leaves the
        /// matching image column unchanged.
        /// </summary>
        private void PopulateCallNotificationImages()
        {
            for (int index = 0; index < m_OdbcDataTableCallNotification.Rows.Count; index++)
            {
                DataRow objDataRow = m_OdbcDataTableCallNotification.Rows[index];
                if (!((bool)objDataRow["IsExpired"]))
                {
                    if (objDataRow["CallType"] != System.DBNull.Value)
                    {
                        // The stored int is cast to ModuleLoader.CallTypes. A CallType outside the
                        // three members compared here gets no call-type image.
                        if ((ModuleLoader.CallTypes)objDataRow["CallType"] == ModuleLoader.CallTypes.ONETOONE)
                        {
                            objDataRow["CallTypeImage"] = m_imgOneToOneCall;
                        }
                        else if ((ModuleLoader.CallTypes)objDataRow["CallType"] == ModuleLoader.CallTypes.ADHOC)
                        {
                            objDataRow["CallTypeImage"] = m_imgAdhocCall;
                        }
                        else if ((ModuleLoader.CallTypes)objDataRow["CallType"] == ModuleLoader.CallTypes.GROUPALERT)
                        {
                            objDataRow["CallTypeImage"] = m_imgGroupCall;
                        }
                    }

                    if (objDataRow["IsIncoming"] != System.DBNull.Value)
                    {
                        // DBNull was ruled out just above, so one of the two direction images is
                        // always assigned for these rows.
                        if (!((bool)objDataRow["IsIncoming"]))
                        {
                            objDataRow["DirectionImage"] = m_imgDirectionOutgoing;
                        }
                        else if (((bool)objDataRow["IsIncoming"]))
                        {
                            objDataRow["DirectionImage"] = m_imgDirectionIncoming;
                        }
                    }

                    if (objDataRow["ActionStatus"] != System.DBNull.Value)
                    {
                        // Only UNATTENDED and ATTENDED get an image; any other ActionStatus value
                        // leaves ActionStatusImage as it was.
                        if ((ModuleLoader.ActionStatus)objDataRow["ActionStatus"] == ModuleLoader.ActionStatus.UNATTENDED)
                        {
                            objDataRow["ActionStatusImage"] = m_imgAlertStatusUnattendedImage;
                        }
                        else if ((ModuleLoader.ActionStatus)objDataRow["ActionStatus"] == ModuleLoader.ActionStatus.ATTENDED)
                        {
                            objDataRow["ActionStatusImage"] = m_imgAlertStatusattendedImage;
                        }
                    }
                    // Blinking is timed from the call's own timestamp, not from when this method
                    // runs.
                    objDataRow["BlinkStartTime"] = objDataRow["CallTimeStamp"];
                    // AcceptChanges runs for the whole table after each processed row, so the
                    // image and blink edits become the baseline. These display-only values
                    // therefore do not mark rows as Modified, and a later Update through the
                    // notification adapter does not send them.
                    m_OdbcDataTableCallNotification.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Builds the CallRecordings adapter and an empty table with only a schema. This method
        /// neither creates nor opens a connection; every command uses m_OdbcConnectionCallInfo, so
        /// PrepareCallInfo must run first. A recording is inserted with its call index, start time
        /// and recorder ID, and its end time, file name and content are written later by the
        /// update.
        /// </summary>
        private void PrepareCallRecordings()
        {
            m_OdbcDataAdapterCallRecordings = new NpgsqlDataAdapter();
            m_OdbcDataTableCallRecordings = new System.Data.DataTable("CallRecordings");

            m_OdbcDataAdapterCallRecordings.InsertCommand = new NpgsqlCommand(
                "INSERT INTO \"CallRecordings\"(\"CallIndex\", \"StartTimeStamp\", \"RecorderID\") VALUES (@CallIndex, @StartTimeStamp, @RecorderID)", m_OdbcConnectionCallInfo);
            m_OdbcDataAdapterCallRecordings.InsertCommand.Parameters.Add("@CallIndex", NpgsqlTypes.NpgsqlDbType.Bigint);
            m_OdbcDataAdapterCallRecordings.InsertCommand.Parameters.Add("@StartTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterCallRecordings.InsertCommand.Parameters.Add("@RecorderID", NpgsqlTypes.NpgsqlDbType.Bigint);


            m_OdbcDataAdapterCallRecordings.InsertCommand.Parameters["@CallIndex"].SourceColumn = "CallIndex";
            m_OdbcDataAdapterCallRecordings.InsertCommand.Parameters["@StartTimeStamp"].SourceColumn = "StartTimeStamp";
            m_OdbcDataAdapterCallRecordings.InsertCommand.Parameters["@RecorderID"].SourceColumn = "RecorderID";
            m_OdbcDataAdapterCallRecordings.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;

            // The update fills in the end time, file name and content of a recording. It finds the
            // row by StartTimeStamp, taking the Original version so that an in-memory edit of the
            // start time still targets the stored row.
            m_OdbcDataAdapterCallRecordings.UpdateCommand = new NpgsqlCommand(
                "UPDATE \"CallRecordings\" SET \"EndTimeStamp\"=@EndTimeStamp, \"RecordingFileName\"=@RecordingFileName, \"RecordingContent\"=@RecordingContent WHERE \"StartTimeStamp\"=@StartTimeStamp", m_OdbcConnectionCallInfo);

            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters.Add("@EndTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters.Add("@RecordingFileName", NpgsqlTypes.NpgsqlDbType.Varchar);
            // Bytea carries the recording as binary data, so the RecordingContent column holds
            // byte[] values.
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters.Add("@RecordingContent", NpgsqlTypes.NpgsqlDbType.Bytea);
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters.Add("@StartTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp);

            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters["@EndTimeStamp"].SourceColumn = "EndTimeStamp";
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters["@RecordingFileName"].SourceColumn = "RecordingFileName";
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters["@RecordingContent"].SourceColumn = "RecordingContent";
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters["@StartTimeStamp"].SourceColumn = "StartTimeStamp";
            m_OdbcDataAdapterCallRecordings.UpdateCommand.Parameters["@StartTimeStamp"].SourceVersion = System.Data.DataRowVersion.Original;

            m_OdbcDataAdapterCallRecordings.SelectCommand = new NpgsqlCommand(
                "SELECT \"CallIndex\", \"RecorderID\", \"StartTimeStamp\", \"EndTimeStamp\", \"RecordingFileName\", \"RecordingContent\" FROM \"CallRecordings\"", m_OdbcConnectionCallInfo);
            // Filled values come back as the plain CLR types: the recording rows are written and
            // found by DateTime (InsertRecordingData, UpdateRecordingData).
            m_OdbcDataAdapterCallRecordings.ReturnProviderSpecificTypes = false;
            // AddWithKey lets FillSchema build the columns from the six selected columns together
            // with the available key information.
            m_OdbcDataAdapterCallRecordings.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            // Only the schema is read, and no rows are loaded, so the table starts empty.
            m_OdbcDataAdapterCallRecordings.FillSchema(m_OdbcDataTableCallRecordings, SchemaType.Mapped);
            m_OdbcDataTableCallRecordings.AcceptChanges();
            // StartTimeStamp becomes the key, which replaces any key FillSchema set. Rows.Find
            // takes a start time, and two recordings that start at the same timestamp cannot both
            // be held in the table.
            m_OdbcDataTableCallRecordings.PrimaryKey = new DataColumn[] { m_OdbcDataTableCallRecordings.Columns["StartTimeStamp"] };

        }
    }
}
