/*
 * Loads several PostgreSQL tables into in-memory DataTables through NpgsqlDataAdapter objects and
 * keeps those caches in step with the database. The Prepare methods build each table's columns,
 * SQL commands and primary key, fill it, and then adjust local state. PrepareGroupMonitoredList
 * resets session and deleted flags for monitored groups. PrepareActionsData loads a name-to-event
 * map. PrepareContactHandling marks activated contacts offline and grades their GPS age. The
 * public methods read from or write through these cached tables, so each Prepare method must run
 * before the methods that use its table.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using Dispatcher.Exception;
using System.Collections;
using System.Data.SqlTypes;
using System.Security.Cryptography;
using System.Drawing;
using ModuleLoader;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region GroupsMonitorList

        /// <summary>
        /// Defines four columns that none of the SQL commands read or write. Fill then adds the
        /// database columns, so these four stay local to memory. The primary key is set only after
        /// Fill. If the loaded rows hold a duplicate or null PositionIndex, assigning the key
        /// throws.
        /// </summary>
        private void PrepareGroupMonitoredList()
        {
            DataColumn _dcLocal;

            // This adapter gets its own connection built from m_strConnectionString. Every other
            // adapter in this file uses m_OdbcCommonDataConnection.
            m_OdbcDataAdapterMonitoredList = new NpgsqlDataAdapter();
            m_OdbcConnectionMonitoredList = new NpgsqlConnection(m_strConnectionString);

            m_dtMonitoredGroups = new DataTable("MonitoredGroups");
            // Has no command parameter, so values set here are never written to the database.
            _dcLocal = new DataColumn("IsSessionActive", typeof(int));
            _dcLocal.ReadOnly = false;
            m_dtMonitoredGroups.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("ActiveSessionID", typeof(string));
            _dcLocal.ReadOnly = false;
            m_dtMonitoredGroups.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("IsGroupDeleted", typeof(int));
            _dcLocal.ReadOnly = false;
            m_dtMonitoredGroups.Columns.Add(_dcLocal);

            // Index in group look/UP/DOWN button
            _dcLocal = new DataColumn("Priority", typeof(int));
            _dcLocal.ReadOnly = false;
            // The default of 0 applies to every row that Fill adds, because the column exists
            // before Fill runs.
            _dcLocal.DefaultValue = 0;
            m_dtMonitoredGroups.Columns.Add(_dcLocal);

            // INSERT command.
            m_OdbcDataAdapterMonitoredList.InsertCommand = new NpgsqlCommand("INSERT INTO \"MonitoredGroups\"(\"DispatcherID\", \"CDEGroupID\", \"GroupType\", \"PositionIndex\", \"GroupDisplayName\", \"IsCamped\") VALUES (@DispatcherID, @CDEGroupID, @GroupType, @PositionIndex, @GroupDisplayName, @IsCamped)",
                                                                                m_OdbcConnectionMonitoredList);

            // SourceColumn binds each parameter to the same-named column of the row being
            // inserted. The adapter fills the parameters per row when Update runs.
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters.Add("@CDEGroupID", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters.Add("@GroupType", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters.Add("@PositionIndex", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters.Add("@GroupDisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters.Add("@IsCamped", NpgsqlTypes.NpgsqlDbType.Boolean);

            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters["@CDEGroupID"].SourceColumn = "CDEGroupID";
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters["@GroupType"].SourceColumn = "GroupType";
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters["@PositionIndex"].SourceColumn = "PositionIndex";
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters["@GroupDisplayName"].SourceColumn = "GroupDisplayName";
            m_OdbcDataAdapterMonitoredList.InsertCommand.Parameters["@IsCamped"].SourceColumn = "IsCamped";

            // UPDATE Command.
            m_OdbcDataAdapterMonitoredList.UpdateCommand = new NpgsqlCommand("UPDATE \"MonitoredGroups\" SET \"DispatcherID\"=@DispatcherID, \"CDEGroupID\"=@CDEGroupID, \"GroupType\"=@GroupType, \"GroupDisplayName\"=@GroupDisplayName, \"IsCamped\"=@IsCamped WHERE \"PositionIndex\"= @PositionIndex",
                                                                             m_OdbcConnectionMonitoredList);

            // There is no PositionIndex in the SET list. PositionIndex only locates the row, so
            // this command never changes it in the database.
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters.Add("@CDEGroupID", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters.Add("@GroupType", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters.Add("@GroupDisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters.Add("@IsCamped", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters.Add("@PositionIndex", NpgsqlTypes.NpgsqlDbType.Integer);


            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@CDEGroupID"].SourceColumn = "CDEGroupID";
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@GroupType"].SourceColumn = "GroupType";
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@GroupDisplayName"].SourceColumn = "GroupDisplayName";
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@IsCamped"].SourceColumn = "IsCamped";
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@PositionIndex"].SourceColumn = "PositionIndex";
            // The Original version makes the WHERE match the row as it was loaded or last
            // accepted. For example, a row loaded with PositionIndex 3 and edited to 5 still
            // updates the database row with index 3.
            m_OdbcDataAdapterMonitoredList.UpdateCommand.Parameters["@PositionIndex"].SourceVersion = DataRowVersion.Original;

            // DELETE Command.
            m_OdbcDataAdapterMonitoredList.DeleteCommand = new NpgsqlCommand("DELETE FROM \"MonitoredGroups\" WHERE \"PositionIndex\"=@PositionIndex",
                                                                                m_OdbcConnectionMonitoredList);

            // A row marked Deleted has no Current version. The key therefore has to come from the
            // Original values.
            m_OdbcDataAdapterMonitoredList.DeleteCommand.Parameters.Add("@PositionIndex", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterMonitoredList.DeleteCommand.Parameters["@PositionIndex"].SourceColumn = "PositionIndex";
            // The SELECT also reads CallNotificationID and CallIndex. Neither has a parameter in
            // INSERT or UPDATE, so they are loaded but never written back.
            m_OdbcDataAdapterMonitoredList.DeleteCommand.Parameters["@PositionIndex"].SourceVersion = DataRowVersion.Original;

            // SELECT Command.
            m_OdbcDataAdapterMonitoredList.SelectCommand = new NpgsqlCommand("SELECT \"DispatcherID\", \"CDEGroupID\", \"GroupType\", \"PositionIndex\", \"CallNotificationID\", \"CallIndex\", \"GroupDisplayName\", \"IsCamped\" FROM \"MonitoredGroups\"",
                                                                                m_OdbcConnectionMonitoredList);

            // Fill data tale
            m_OdbcDataAdapterMonitoredList.Fill(m_dtMonitoredGroups);

            // Let's set the Primary Key column.                                                                   
            DataColumn[] dcPkColumn = new DataColumn[1];
            // PositionIndex becomes the key used by Rows.Find and by the uniqueness check on rows
            // added later.
            dcPkColumn[0] = m_dtMonitoredGroups.Columns["PositionIndex"];
            m_dtMonitoredGroups.PrimaryKey = dcPkColumn;

            // Initialy set all state for sessions and deleted group flag to "not active".
            foreach (DataRow drIterator in m_dtMonitoredGroups.Rows)
            {
                // No group is deleted.
                drIterator["IsGroupDeleted"] = 0;

                // Any nonzero result counts as active. For example, a result of 2 stores 1 and a
                // result of 0 stores 0.
                if (0 == IsGroupMonitoredSessionActive(drIterator["CDEGroupID"].ToString()))
                {
                    drIterator["IsSessionActive"] = 0;
                }
                else
                {
                    drIterator["IsSessionActive"] = 1;
                }
                // Accepting after each row keeps these local flag edits from appearing as Modified
                // rows. Otherwise a later adapter Update would send them as UPDATE statements.
                // Each call accepts the whole table, not just the current row.
                m_dtMonitoredGroups.AcceptChanges();
            }
        }
        #endregion

        #region ActionsData

        /// <summary>
        /// Reads the Actions table through the common connection into a temporary table that the
        /// using block disposes. Each row is copied into _auditActionNameEventId, keyed by
        /// ActionName with EventID as the value. The (int) cast throws if EventID is null or is not
        /// a 32-bit integer.
        /// </summary>
        private void PrepareActionsData()
        {
            try
            {
                using (DataTable dataTable = new DataTable("Actions"))
                {
                    NpgsqlDataAdapter da = new NpgsqlDataAdapter();
                    da.SelectCommand = new NpgsqlCommand("SELECT \"EventID\", \"ActionName\" FROM \"Actions\"",
                                                                                    m_OdbcCommonDataConnection);
                    da.Fill(dataTable);

                    foreach (DataRow dr in dataTable.Rows)
                    {
                        _auditActionNameEventId.Add(dr["ActionName"].ToString(), (int)dr["EventID"]);
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so any load failure reaches the caller
                // of this method.
                throw;
            }
        }
        #endregion

        #region LastMapMembersTable

        /// <summary>
        /// Sets up only SELECT, INSERT and DELETE for LastMapMembers. Without an UpdateCommand,
        /// rows edited in place cannot be pushed with Update. Only added and deleted rows can be
        /// written back.
        /// </summary>
        private void PrepareLastMapMembers()
        {
            m_OdbcDataAdapterLastMapMembers = new NpgsqlDataAdapter();
            m_OdbcDataTableLastMapMembers = new DataTable("LastMapMembers");

            m_OdbcDataAdapterLastMapMembers.SelectCommand = new NpgsqlCommand("SELECT \"DispatcherID\", \"MemberMDN\", \"IsGroup\"  FROM \"LastMapMembers\"",
                                                                                m_OdbcCommonDataConnection);

            m_OdbcDataAdapterLastMapMembers.InsertCommand = new NpgsqlCommand("INSERT INTO \"LastMapMembers\"(\"DispatcherID\", \"MemberMDN\", \"IsGroup\") VALUES (@DispatcherID, @MemberMDN, @IsGroup)",
                                                                                m_OdbcCommonDataConnection);

            m_OdbcDataAdapterLastMapMembers.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterLastMapMembers.InsertCommand.Parameters.Add("@MemberMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterLastMapMembers.InsertCommand.Parameters.Add("@IsGroup", NpgsqlTypes.NpgsqlDbType.Boolean);
            m_OdbcDataAdapterLastMapMembers.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
            m_OdbcDataAdapterLastMapMembers.InsertCommand.Parameters["@MemberMDN"].SourceColumn = "MemberMDN";
            m_OdbcDataAdapterLastMapMembers.InsertCommand.Parameters["@IsGroup"].SourceColumn = "IsGroup";

            // Has no WHERE clause, so one execution removes every row in the LastMapMembers table,
            // whatever row triggered it.
            m_OdbcDataAdapterLastMapMembers.DeleteCommand = new NpgsqlCommand("DELETE FROM \"LastMapMembers\"",
                                                                                m_OdbcCommonDataConnection);
            m_OdbcDataAdapterLastMapMembers.Fill(m_OdbcDataTableLastMapMembers);
        }

        /// <summary>
        /// Reads only the cached table and queries nothing. A row counts as a member when IsGroup
        /// is null or false. Trailing whitespace is trimmed, so "ab12  " is returned as "ab12". On
        /// an error the failure is logged and shown, and the rows collected so far are returned.
        /// </summary>
        public ArrayList GetLastMapMembers()
        {
            ArrayList alMdns = new ArrayList();
            try
            {
                for (int i = 0; i < m_OdbcDataTableLastMapMembers.Rows.Count; i++)
                {
                    DataRow dr = ((DataTable)m_OdbcDataTableLastMapMembers).Rows[i];
                    // The DBNull test runs first, so the Boolean cast is only reached for non-null
                    // values.
                    if ((dr["IsGroup"] == DBNull.Value) || ((Boolean)dr["IsGroup"] == false))
                    {
                        alMdns.Add(dr["MemberMDN"].ToString().TrimEnd());
                    }
                }
            }
            catch (Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.Error, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Error);
            }

            return alMdns;
        }

        /// <summary>
        /// Returns rows whose IsGroup is true, keeping only those for which GetGroupName gives a
        /// non-empty name. A group whose name lookup yields null or "" is left out. Errors are
        /// logged and shown, and the partial list is returned.
        /// </summary>
        public ArrayList GetLastMapLocatedGroups()
        {

            ArrayList alMdns = new ArrayList();
            try
            {
                for (int i = 0; i < m_OdbcDataTableLastMapMembers.Rows.Count; i++)
                {
                    DataRow dr = ((DataTable)m_OdbcDataTableLastMapMembers).Rows[i];
                    if ((dr["IsGroup"] != DBNull.Value) && ((Boolean)dr["IsGroup"] == true))
                    {
                        // The lookup receives the untrimmed MemberMDN, while the value added to
                        // the list is trimmed.
                        string groupName = GetGroupName(dr["MemberMDN"].ToString());
                        if (null != groupName && "" != groupName)
                        {
                            alMdns.Add(dr["MemberMDN"].ToString().TrimEnd());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.Error, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Error);
            }

            return alMdns;
        }

        public void DeleteFromLastMapMembers()
        {
            try
            {
                // Each row is marked Deleted. The DeleteCommand has no WHERE clause and empties the
                // whole table in one run, so only the first deleted row is sent to it; a second
                // run would affect no row and throw DBConcurrencyException.
                for (int i = m_OdbcDataTableLastMapMembers.Rows.Count - 1; i >= 0; i--)
                {
                    // Walking backward keeps the indices valid. Deleting a row that is still in
                    // the Added state removes it from Rows at once instead of just marking it.
                    m_OdbcDataTableLastMapMembers.Rows[i].Delete();
                }
                // Picks out only the rows now in the Deleted state. These include rows loaded from
                // the database or accepted after an earlier insert.
                DataRow[] deletedRows = m_OdbcDataTableLastMapMembers.Select(null, null, DataViewRowState.Deleted);
                // When the cache is empty no DELETE is sent, even if the database table still
                // holds rows.
                if (deletedRows.Length > 0)
                {
                    m_OdbcDataAdapterLastMapMembers.Update(new DataRow[] { deletedRows[0] });
                }
                // Removes every Deleted row from memory, including the rows that were never passed
                // to Update. If Update throws, this line is skipped and the rows stay marked
                // Deleted.
                m_OdbcDataTableLastMapMembers.AcceptChanges();
            }
            catch(Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.Error, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Error);
            }
        }

        /// <summary>
        /// Builds one row per entry in m_strContactMDN, each sharing the same DispatcherID and
        /// IsGroup. All the rows are then sent in one Update. For example, three MDNs produce three
        /// Added rows and three INSERT executions. An empty list sends nothing.
        /// </summary>
        public void InsertIntoLastMapMembers(CDBLastMapMembers tDBLastMapMembers)
        {
            int iPklistLen = 0;

            try
            {
                for (int i = 0; i < tDBLastMapMembers.m_strContactMDN.Count; i++)
                {
                    System.Data.DataRow _dr = m_OdbcDataTableLastMapMembers.NewRow();
                    _dr["DispatcherID"] = tDBLastMapMembers.m_nDispatcherID;
                    _dr["MemberMDN"] = tDBLastMapMembers.m_strContactMDN[i].ToString();
                    _dr["IsGroup"] = tDBLastMapMembers.m_IsGroup;
                    m_OdbcDataTableLastMapMembers.Rows.Add(_dr);
                    iPklistLen++;
                }
                if (iPklistLen > 0)
                {
                    // GetChanges returns a copy of the Added rows, and the adapter updates that
                    // copy. The originals therefore keep their Added state until the AcceptChanges
                    // call below. If Update throws, they stay Added and are sent again by the next
                    // successful call.
                    m_OdbcDataAdapterLastMapMembers.Update(((DataTable)m_OdbcDataTableLastMapMembers).GetChanges(DataRowState.Added));
                    m_OdbcDataTableLastMapMembers.AcceptChanges();
                }
            }
            catch (Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.Error, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Error);
            }

        }

        #endregion

        #region MonitoredGroupsTable

        /// <summary>
        /// Defines all fifteen columns and the ContactMDN key before Fill. Fill therefore merges
        /// any database rows with a matching key instead of adding duplicates. Six of the columns
        /// are local only: the two images, PresenceCode, IsLocationReceived, ClientType and
        /// ContactType. The table is placed in m_ContactInfoDataSet, which the later AcceptChanges
        /// calls act on.
        /// </summary>
        private void PrepareContactHandling()
        {
            m_OdbcDataTableContactsInfo = new DataTable("ContactTable");
            DataColumn _dcLocal;

            // Holds System.Drawing.Image objects, which no SQL command reads or writes.
            _dcLocal = new DataColumn("ImgGPS", typeof(System.Drawing.Image));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("ImgPresence", typeof(System.Drawing.Image));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("PresenceCode", typeof(string));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("GPSStatus", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("PresenceStatus", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("DisplayName", typeof(string));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("ContactMDN", typeof(string));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("LastValidlatitude", typeof(string));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("LastValidLongitude", typeof(string));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("IsActivated", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("DispatcherID", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("LastGPSTime", typeof(DateTime));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("IsLocationReceived", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("ClientType", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            _dcLocal = new DataColumn("ContactType", typeof(int));
            _dcLocal.ReadOnly = false;
            m_OdbcDataTableContactsInfo.Columns.Add(_dcLocal);

            // Make ContactMDN column be primary key.
            m_OdbcDataTableContactsInfo.PrimaryKey = new DataColumn[] { m_OdbcDataTableContactsInfo.Columns["ContactMDN"] };

            // Later code reaches the table through this DataSet by the name "ContactTable". The
            // table name set above must therefore stay the same.
            m_ContactInfoDataSet = new DataSet();
            m_ContactInfoDataSet.Tables.Add(m_OdbcDataTableContactsInfo);

            // Init. the Data Adapter, the command, and the connection.
            m_OdbcDataAdapterContacts = new NpgsqlDataAdapter();

            // SELECT Command.
            m_OdbcDataAdapterContacts.SelectCommand = new NpgsqlCommand("SELECT \"IsActivated\",\"ContactMDN\",\"DisplayName\",\"GPSStatus\",\"PresenceStatus\",\"LastValidlatitude\",\"LastValidLongitude\",\"LastGPSTime\",\"DispatcherID\" FROM \"ContactTable\"",
                                                                                m_OdbcCommonDataConnection);

            // INSERT command.
            m_OdbcDataAdapterContacts.InsertCommand = new NpgsqlCommand("INSERT INTO \"ContactTable\"(\"IsActivated\",\"ContactMDN\",\"DisplayName\",\"GPSStatus\",\"PresenceStatus\",\"LastValidlatitude\",\"LastValidLongitude\",\"LastGPSTime\",\"DispatcherID\") VALUES (@IsActivated, @ContactMDN, @DisplayName, @GPSStatus, @PresenceStatus, @LastValidlatitude, @LastValidLongitude, @LastGPSTime, @DispatcherID)",
                                                                                m_OdbcCommonDataConnection);

            // Parameter names match the INSERT text, and each is bound to the same-named column.
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@IsActivated", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@ContactMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@DisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@GPSStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@PresenceStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@LastValidlatitude", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@LastValidLongitude", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@LastGPSTime", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterContacts.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);

            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@IsActivated"].SourceColumn = "IsActivated";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@ContactMDN"].SourceColumn = "ContactMDN";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@DisplayName"].SourceColumn = "DisplayName";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@GPSStatus"].SourceColumn = "GPSStatus";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@PresenceStatus"].SourceColumn = "PresenceStatus";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@LastValidlatitude"].SourceColumn = "LastValidlatitude";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@LastValidLongitude"].SourceColumn = "LastValidLongitude";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@LastGPSTime"].SourceColumn = "LastGPSTime";
            m_OdbcDataAdapterContacts.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";


            // UPDATE Command.
            m_OdbcDataAdapterContacts.UpdateCommand = new NpgsqlCommand("UPDATE \"ContactTable\" SET \"IsActivated\"=@IsActivated,\"DisplayName\"=@DisplayName,\"GPSStatus\"=@GPSStatus,\"PresenceStatus\"=@PresenceStatus,\"LastValidlatitude\"=@LastValidlatitude,\"LastValidLongitude\"=@LastValidLongitude,\"LastGPSTime\"=@LastGPSTime WHERE \"ContactMDN\"=@ContactMDN",
                                                                             m_OdbcCommonDataConnection);

            // DispatcherID is not part of the UPDATE, so a changed DispatcherID in memory is never
            // saved. No SourceVersion is set, so the WHERE uses the row's current ContactMDN.
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@IsActivated", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@DisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@GPSStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@PresenceStatus", NpgsqlTypes.NpgsqlDbType.Integer);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@LastValidlatitude", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@LastValidLongitude", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@LastGPSTime", NpgsqlTypes.NpgsqlDbType.Timestamp);
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters.Add("@ContactMDN",NpgsqlTypes.NpgsqlDbType.Varchar);

            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@IsActivated"].SourceColumn = "IsActivated";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@DisplayName"].SourceColumn = "DisplayName";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@GPSStatus"].SourceColumn = "GPSStatus";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@PresenceStatus"].SourceColumn = "PresenceStatus";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@LastValidlatitude"].SourceColumn = "LastValidlatitude";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@LastValidLongitude"].SourceColumn = "LastValidLongitude";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@LastGPSTime"].SourceColumn = "LastGPSTime";
            m_OdbcDataAdapterContacts.UpdateCommand.Parameters["@ContactMDN"].SourceColumn = "ContactMDN";

            // DELETE Command.
            m_OdbcDataAdapterContacts.DeleteCommand = new NpgsqlCommand("DELETE FROM \"ContactTable\" WHERE \"ContactMDN\"=@ContactMDN",
                                                                                m_OdbcCommonDataConnection);

            // The DELETE locates rows only by ContactMDN.
            m_OdbcDataAdapterContacts.DeleteCommand.Parameters.Add("@ContactMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
            m_OdbcDataAdapterContacts.DeleteCommand.Parameters["@ContactMDN"].SourceColumn = "ContactMDN";

            m_OdbcDataAdapterContacts.Fill(m_OdbcDataTableContactsInfo);
            // Applies after Fill, so string comparisons in Select and Find on this table ignore
            // letter case from this point on.
            m_OdbcDataTableContactsInfo.CaseSensitive = false;

            // A null parameter converts to 0, which makes every stored GPS time not in the future
            // count as old. A non-numeric value throws FormatException.
            int _iGpsExpiry = Convert.ToInt32(GetParamValue("GPSEXPIRY"));
            for (int i = 0; i < m_ContactInfoDataSet.Tables["ContactTable"].Rows.Count; i++)
            {
                DataRow drIterator = m_ContactInfoDataSet.Tables["ContactTable"].Rows[i];
                // Only activated contacts are adjusted. Other rows keep the database
                // PresenceStatus and leave the local columns null. The cast throws if IsActivated
                // is null.
                if ((int)drIterator["IsActivated"] == 1)
                {
                    // Every activated contact starts as offline with no location received,
                    // whatever PresenceStatus was stored.
                    drIterator["PresenceStatus"] = (int)PresenceState.STATE_OFFLINE;
                    drIterator["PresenceCode"] = "OFFLINE";
                    drIterator["IsLocationReceived"] = 0;
                    
                    if (drIterator["LastGPSTime"] != DBNull.Value)
                    {
                        DateTime _dLastSeenGpsTime =  drIterator.Field<DateTime>("LastGPSTime");

                        // For example, with an expiry of 30 and a last fix at 10:00, a current
                        // time of 10:31 gives 10:30 <= 10:31, so the status is GPS_OLD. At 10:20
                        // it gives GPS_OK. Because UtcNow is already UTC, ToUniversalTime returns
                        // it unchanged.
                        if (_dLastSeenGpsTime.AddMinutes(_iGpsExpiry) <= DateTime.UtcNow.ToUniversalTime())
                        {
                            drIterator["GPSStatus"] = (int)GpsStatus.GPS_OLD;
                        }
                        else
                        {
                            drIterator["GPSStatus"] = (int)GpsStatus.GPS_OK;
                        }
                    }
                    else
                    {
                        // A contact that has never sent a GPS time is marked GPS_NA rather than
                        // old.
                        drIterator["GPSStatus"] = (int)GpsStatus.GPS_NA;
                    }

                    if (drIterator["LastValidlatitude"] != DBNull.Value && drIterator["LastValidlatitude"].ToString().Contains(','))
                    {
                        // Every comma becomes a dot, so "45,5" is stored as "45.5".
                        drIterator["LastValidlatitude"] = drIterator["LastValidlatitude"].ToString().Replace(',', '.');
                    }
                    if (drIterator["LastValidLongitude"] != DBNull.Value && drIterator["LastValidLongitude"].ToString().Contains(','))
                    {
                        drIterator["LastValidLongitude"] = drIterator["LastValidLongitude"].ToString().Replace(',', '.');
                    }

                    // Accepting here clears the startup edits, so the adapter will not send them
                    // as updates. The call covers the whole DataSet and runs once per activated
                    // row.
                    m_ContactInfoDataSet.AcceptChanges();
                }
            }

            // Maps each column name to its ordinal, which follows the order the columns were
            // defined above. For example, ImgGPS is 0 and ContactMDN is 6. Add is called on
            // _contactsColumnIndex once for every column.
            foreach (System.Data.DataColumn col in m_ContactInfoDataSet.Tables["ContactTable"].Columns)
                this._contactsColumnIndex.Add(col.ColumnName, col.Ordinal);
        }

        /// <summary>
        /// Scans m_DataTableAdhocGroupsInfo row by row for a matching ADGroupID and returns true on
        /// the first match. Field&lt;long&gt; throws if ADGroupID holds a null or a non-Int64
        /// value. Any exception is logged and the method returns false.
        /// </summary>
        public bool IsLocalGroupAvailable(long groupID)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.Information, "Checking group ID: " + groupID.ToString());
                DataRow dr = (from row in m_DataTableAdhocGroupsInfo.AsEnumerable()
                              where (row.Field<long>("ADGroupID") == groupID)
                              select row)
                               .FirstOrDefault();   
                if (dr == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Returns true only for a contact that is both present and activated (IsActivated equal to
        /// 1). The LINQ == comparison is case sensitive, unlike Select and Find on this table. A
        /// null IsActivated throws inside Field&lt;int&gt;, which is logged and reported as false.
        /// </summary>
        public bool IsContactAvailable(string contactMDN)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.Information, "Checking contact: " + contactMDN);

                DataRow[] drs = (from DataRow row in m_OdbcDataTableContactsInfo.AsEnumerable()
                                                 where row.Field<string>("ContactMDN") == contactMDN && 
                                                       row.Field<int>("IsActivated") == 1
                                                 select row ).ToArray();
                if (drs.Length == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
                return false;
            }
        }

        #endregion
    }
}
