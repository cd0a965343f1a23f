/*
 * Keeps an in-memory DataTable of on-demand location members loaded from a PostgreSQL table, and
 * offers helpers that compare monitored-group lists. PrepareOnDemandDBHandling has to run first.
 * It builds the connection, the NpgsqlDataAdapter with its insert, update, delete and select
 * commands, and the table with two local columns for a state code and a last-updated time, and
 * then fills the table. Most mutating methods hold m_tMutexODL while they edit rows. Some write
 * deletions to the database through the adapter before AcceptChanges, while others commit only in
 * memory. The row column Type picks the rows a call touches: 1 for one-time members and 2 for
 * periodic members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Npgsql;
using System.Reflection;
using System.Web.Script.Serialization;
using ModuleLoader;

namespace DBLayerDLL
{
    public partial class CDBLayer:IDBlayerInterafce
    {
        /// <summary>
        /// Builds all on-demand database objects and loads the active rows, so it must run before
        /// any other method here reads m_OdbcDataTableOnDemand or uses the adapter.
        /// </summary>
        private void PrepareOnDemandDBHandling()
        {
            try
            {
                // Captured once, so every row that Fill loads gets this same preparation time as
                // its default last-updated value.
                DateTime DTNow = DateTime.Now;
                m_OdbcConnectionOnDemand = new NpgsqlConnection(m_strConnectionString);
                m_OdbcDataAdapterOnDemand = new NpgsqlDataAdapter();
                // The table is created empty; Fill later adds the database columns next to the two
                // local columns defined below.
                m_OdbcDataTableOnDemand = new DataTable(DBLayerConstantValue.OnDemandLocationMembersTable);

                // Local-only state column: the INSERT, UPDATE and SELECT commands never name it,
                // so its value lives only in memory and starts at RESET for every row.
                DataColumn colPeerState = new DataColumn(DBLayerConstantValue.MapOnDemandState, typeof(Int32));
                colPeerState.ReadOnly = false;
                colPeerState.DefaultValue = DBOndemandStatusUpdateToMap.RESET;
                m_OdbcDataTableOnDemand.Columns.Add(colPeerState);

                // Local-only last-updated column; UpdateOndemandStatusAndLocaltime overwrites it
                // for periodic rows.
                DataColumn colPeerRetriveningTime = new DataColumn(DBLayerConstantValue.MapOnDemandLastUpdatedList, typeof(DateTime));
                colPeerRetriveningTime.ReadOnly = false;
                colPeerRetriveningTime.DefaultValue = DTNow;
                m_OdbcDataTableOnDemand.Columns.Add(colPeerRetriveningTime);

                //Create the Odbc Command For Command.InsertCommand;
                m_OdbcDataAdapterOnDemand.InsertCommand = new NpgsqlCommand("INSERT INTO \"" + DBLayerConstantValue.OnDemandLocationMembersTable + "\"" + "(\"" + ID + "\",\"DispatcherId\", \"PeerMDN\", \"PeerName\",\"StartDateTime\", \"EndDateTime\", \"Interval\", \"Duration\", \"IsHistory\", \"Type\") VALUES(@ID, @DispatcherId,@PeerMDN, @PeerName, @StartDateTime,@EndDateTime, @Interval,@Duration, @IsHistory,@Type)", m_OdbcConnectionOnDemand);

                //Create the Odbc Parameter For Command.InsertCommand;
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@ID", NpgsqlTypes.NpgsqlDbType.Bigint);
                // Each parameter type matches the column it feeds: ID is a 64-bit integer,
                // timestamps use Timestamp, and IsHistory is a boolean.
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@DispatcherId", NpgsqlTypes.NpgsqlDbType.Integer);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@PeerMDN", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@PeerName", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@StartDateTime", NpgsqlTypes.NpgsqlDbType.Timestamp);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@EndDateTime", NpgsqlTypes.NpgsqlDbType.Timestamp);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@Interval", NpgsqlTypes.NpgsqlDbType.Integer);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@Duration", NpgsqlTypes.NpgsqlDbType.Integer);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@IsHistory", NpgsqlTypes.NpgsqlDbType.Boolean);
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Integer);

                //Set sourceColumn for all parameters;
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@ID"].SourceColumn = ID;
                // SourceColumn binds each parameter to the DataRow column the adapter reads when
                // it inserts an added row.
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@DispatcherId"].SourceColumn = "DispatcherId";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@PeerMDN"].SourceColumn = "PeerMDN";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@PeerName"].SourceColumn = "PeerName";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@StartDateTime"].SourceColumn = "StartDateTime";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@EndDateTime"].SourceColumn = "EndDateTime";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@Interval"].SourceColumn = "Interval";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@Duration"].SourceColumn = "Duration";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@IsHistory"].SourceColumn = "IsHistory";
                m_OdbcDataAdapterOnDemand.InsertCommand.Parameters["@Type"].SourceColumn = "Type";


                // Both means output parameters and the first returned row are copied back into the
                // inserted DataRow after the insert.
                m_OdbcDataAdapterOnDemand.InsertCommand.UpdatedRowSource = UpdateRowSource.Both;
                

                //Create Odbc Command For Command.UpdateCommand;
                m_OdbcDataAdapterOnDemand.UpdateCommand = new NpgsqlCommand("UPDATE \"" + DBLayerConstantValue.OnDemandLocationMembersTable + "\" SET \"EndDateTime\"=@EndDateTime, \"IsHistory\"= @IsHistory WHERE \"ID\"=@ID", m_OdbcConnectionOnDemand);

                //Create Odbc Parameter For Command.UpdateCommand;
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters.Add("@EndDateTime", NpgsqlTypes.NpgsqlDbType.Timestamp);
                // Only EndDateTime and IsHistory are written on update; other edited columns stay
                // unsaved.
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters.Add("@IsHistory", NpgsqlTypes.NpgsqlDbType.Boolean);
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters.Add("@ID", NpgsqlTypes.NpgsqlDbType.Bigint);

                //SourceColumn for Odbc Parameter For Command.UpdateCommand;
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters["@EndDateTime"].SourceColumn = "EndDateTime";
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters["@IsHistory"].SourceColumn = "IsHistory";
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters["@ID"].SourceColumn = ID;
                // The Original row version is used, so the WHERE clause still targets the stored
                // row even if ID was changed in memory.
                m_OdbcDataAdapterOnDemand.UpdateCommand.Parameters["@ID"].SourceVersion = DataRowVersion.Original;

                // The update command returns no rows, so Both has nothing to copy back unless the
                // server returns a result.
                m_OdbcDataAdapterOnDemand.UpdateCommand.UpdatedRowSource = UpdateRowSource.Both;
            
                //Create Odbc Command For Command.DeleteCommand;
                m_OdbcDataAdapterOnDemand.DeleteCommand = new NpgsqlCommand("DELETE FROM \"" + DBLayerConstantValue.OnDemandLocationMembersTable + "\" WHERE \"ID\"=@ID", m_OdbcConnectionOnDemand);
                // Deletes are keyed only by ID, which the adapter reads from each deleted row's
                // Original version.
                m_OdbcDataAdapterOnDemand.DeleteCommand.Parameters.Add("@ID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterOnDemand.DeleteCommand.Parameters["@ID"].SourceColumn = ID;
                // A deleted row has no Current version, so Original is the version that can still
                // supply the key.
                m_OdbcDataAdapterOnDemand.DeleteCommand.Parameters["@ID"].SourceVersion = DataRowVersion.Original;

                // Loads only rows whose IsHistory is false; rows already marked as history never
                // enter the in-memory table.
                m_OdbcDataAdapterOnDemand.SelectCommand = new NpgsqlCommand("SELECT \"" + ID + "\",\"DispatcherId\", \"PeerMDN\",  \"PeerName\",\"StartDateTime\",\"EndDateTime\", \"Interval\", \"Duration\", \"IsHistory\" , \"Type\" FROM \"" + DBLayerConstantValue.OnDemandLocationMembersTable + "\" WHERE \""
                                                                    + "IsHistory" + "\"='false'", m_OdbcConnectionOnDemand);

                // AddWithKey also brings primary-key information from the result, so rows can
                // later be found and merged by key.
                m_OdbcDataAdapterOnDemand.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                // After a successful Update or Fill the affected rows become Unchanged, so a later
                // Update does not send them again.
                m_OdbcDataAdapterOnDemand.AcceptChangesDuringUpdate = true;
                m_OdbcDataAdapterOnDemand.AcceptChangesDuringFill = true;

                // The connection is opened explicitly and stays open for the commands that later
                // share it.
                m_OdbcConnectionOnDemand.Open();

                // Fill fills the database columns, while the two local columns take their defaults
                // for each loaded row.
                m_OdbcDataAdapterOnDemand.Fill(m_OdbcDataTableOnDemand);
                //Remove the duration time elapsed ondemand members from db.
                RemoveDurationElapsedOnDemandMembers();
            }
            catch (Exception)
            {
                // Any failure above reaches the caller as this ApplicationException with a fixed
                // message.
                throw new ApplicationException("Exception while Prepare OnDemand DB Handling");    
            }    
        }

        #region Ondemand Datatable Manipulation

        /// <summary>
        /// Returns the Priority value of each monitored-group row except 0 and 99, keeping order
        /// and duplicates; for example 0, 3, 99, 5, 3 gives 3, 5, 3. It takes no mutex, and it
        /// returns null after logging if a Priority value fails to read.
        /// </summary>
        public List<int> GetUsedPriorities()
        {
            try
            {
                postLoggertNotification(eLogMesssageType.emDebug, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                // The cast to int throws for a null or non-integer Priority, which sends control
                // to the catch block.
                var priorityList = m_dtMonitoredGroups.AsEnumerable().Where(datarow => (((int)datarow["Priority"] != 0) && ((int)datarow["Priority"] != 99))).Select(datarow => (int)datarow["Priority"]).ToList();
                postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return priorityList;
            }
            catch (Exception dbuEx)
            {
                postLoggertNotification(eLogMesssageType.emException, dbuEx.ToString());
                return null;
            }
        }

        #endregion Ondemand Datatable Manipulation

        #region Ondemand Monitorgroup Datatable Manipulation
        /// <summary>
        /// Returns the groups of the stored list with the same TGScListID that are missing from the
        /// received list, matched by CDEGroupID; for example stored 1, 2, 3 and received 2, 3, 4
        /// give group 1. It returns null when no stored list matches, or when an exception is
        /// caught.
        /// </summary>
        public List<CDBMonitorGroupMessage> CompareTGScListForDeletedGrps(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.emDebug, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                List<CDBMonitorGroupMessage> tDeletedGroups = new List<CDBMonitorGroupMessage>();
                // SingleOrDefault throws if two stored lists share the ID, and the catch block
                // then returns null.
                TgscList tOldTgsc = _allTGScLists.Where(obj => obj.TGScListID == rcvdTgscList.TGScListID).SingleOrDefault();
                if (tOldTgsc != null)
                {
                    foreach (CDBMonitorGroupMessage group in tOldTgsc.TGScListMonitoredGroups)
                    {
                        // A duplicate CDEGroupID in the received list makes SingleOrDefault throw
                        // as well.
                        if (rcvdTgscList.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == group.CDEGroupID).SingleOrDefault() == null)
                        {
                            tDeletedGroups.Add(group);
                        }
                    }
                    postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                    // An empty list means the stored list exists and no group was removed, which
                    // callers can tell apart from the null results.
                    return tDeletedGroups;
                }
                postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return null;
            }
            catch (Exception dbuEx)
            {
                postLoggertNotification(eLogMesssageType.emException, dbuEx.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the received groups whose CDEGroupID is also in the stored list but with a
        /// different Priority. For example, stored group 2 at priority 5 and received group 2 at
        /// priority 7 give that received group. A received group new to the list is not returned.
        /// </summary>
        public List<CDBMonitorGroupMessage> CompareTGScListForUpdatedGrps(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.emDebug, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                List<CDBMonitorGroupMessage> tUpdatedGroups = new List<CDBMonitorGroupMessage>();
                TgscList tOldTgsc = _allTGScLists.Where(obj => obj.TGScListID == rcvdTgscList.TGScListID).SingleOrDefault();
                if (tOldTgsc != null)
                {
                    // The loop runs over the received groups, so the returned objects carry the
                    // new priorities.
                    foreach (CDBMonitorGroupMessage group in rcvdTgscList.TGScListMonitoredGroups)
                    {
                        CDBMonitorGroupMessage tOldGroup = tOldTgsc.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == group.CDEGroupID).SingleOrDefault();
                        if (tOldGroup != null && tOldGroup.Priority != group.Priority)
                        {
                            tUpdatedGroups.Add(group);
                        }
                    }
                    postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                    return tUpdatedGroups;
                }
                postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                // When no stored list matches, every received group counts as updated and the
                // received list object is returned as it is.
                return rcvdTgscList.TGScListMonitoredGroups;
            }
            catch (Exception dbuEx)
            {
                postLoggertNotification(eLogMesssageType.emException, dbuEx.ToString());
                return null;
            }
        }
        #endregion Ondemand Monitorgroup Datatable Manipulation
        
        /// <summary>
        /// Deletes from the on-demand table, and then from the database, the first live row whose
        /// PeerMDN equals each contact's MDN. It holds m_tMutexODL for the whole edit.
        /// </summary>
        public void DeleteContactInfoFromOndemandDB(List<CDBContactMessage> tContactMessages)
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            // The mutex is taken before the try, so the finally block releases it on every path
            // that got this far.
            m_tMutexODL.WaitOne();
            int deleteCount = 0;
            try
            {
                // An empty list returns here; finally still releases the mutex, but the EXIT log
                // below is skipped.
                if (tContactMessages.Count <= 0)
                {
                    return;
                }
                DataRow dr;
                foreach (CDBContactMessage item in tContactMessages)
                {
                    // Only the first row whose PeerMDN equals the MDN is deleted for each contact.
                    dr = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("PeerMDN") == item.m_strMDN).FirstOrDefault();
                    if (dr != null)
                    {
                        dr.Delete();
                        deleteCount++;
                        postLoggertNotification(eLogMesssageType.emDebug, "Contact deleted from On demand data table. Mdn :: " + item.m_strMDN);
                    }
                }

                // GetChanges returns null when nothing changed, so the count guards the adapter
                // call.
                if (deleteCount > 0)
                {
                    // The adapter runs DeleteCommand for each row in the copy of deleted rows,
                    // keyed by Original ID.
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Deleted));
                    // AcceptChanges then removes the deleted rows from the main table, so the
                    // in-memory table matches the database.
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Update the status as error(1) for errored mdns.
        /// </summary>
        /// <param name="timedOutMDNS"></param>
        private void UpdateOndemandStatus(List<ODLErrorCodeParams> timedOutMDNS)
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER ::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int updateCount = 0;
            try
            {
                
                foreach (ODLErrorCodeParams item in timedOutMDNS)
                {
                    // Contains is a substring test, so an MDN matches any PeerMDN that includes
                    // it; rows whose State column is 1 are skipped.
                    DataRow dr = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => row.Field<string>("PeerMDN").Contains(item.MDN) && row.Field<int>("State") != 1).FirstOrDefault();
                    if (dr != null)
                    {
                        dr[DBLayerConstantValue.MapOnDemandState] = DBOndemandStatusUpdateToMap.ERROR;
                        updateCount++;
                    }
                }

                if (updateCount > 0)
                {
                    // AcceptChanges commits the new state in memory only; the adapter is not
                    // called and no database command runs.
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT ::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// For each row whose PeerMDN is in the given list, a Type 1 row is deleted, and a Type 2
        /// row gets its state reset and its last-updated time set to the time of this call. Rows of
        /// other types are left unchanged.
        /// </summary>
        public void UpdateOndemandStatusAndLocaltime(List<string> ondemandLocUpdateMDNs)
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int resetCount = 0;
            int deleteCount = 0;
            // Taken once before the loop, so every Type 2 row touched in this call gets the same
            // timestamp.
            DateTime Now = DateTime.Now;
            try
            {
                // An empty table returns early; finally still releases the mutex.
                if (m_OdbcDataTableOnDemand.Rows.Count < 1)
                {
                    return;
                }
                // The join uses exact string equality on PeerMDN; an MDN listed twice yields the
                // matching row twice.
                var result = from odlDT in m_OdbcDataTableOnDemand.AsEnumerable()
                             join odlList in ondemandLocUpdateMDNs on odlDT.Field<string>("PeerMDN") equals odlList
                             select odlDT;



                foreach (DataRow dr in result)
                {
                    if (dr.Field<int>("Type") == 1)
                    {
                        dr.Delete();
                        deleteCount++;
                    }
                    else if (dr.Field<int>("Type") == 2)
                    {
                        dr[DBLayerConstantValue.MapOnDemandState] = DBOndemandStatusUpdateToMap.RESET;
                        dr[DBLayerConstantValue.MapOnDemandLastUpdatedList] = Now;
                        resetCount++;
                    }
                }

                if (resetCount > 0 || deleteCount > 0)
                {
                    // The deletions and resets are committed only in memory; deleted Type 1 rows
                    // drop out of the table without a database delete.
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }
              
        /// <summary>
        /// Deletes every on-demand row whose MDN has no row in the contact table, or whose contact
        /// row has IsActivated other than 1. It then writes those deletions to the database.
        /// </summary>
        public void OnDemandValidateforActiveContacts()
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int deletCount = 0;
            try
            {
                if (m_OdbcDataTableOnDemand.Rows.Count <= 0)
                {
                    return;
                }
                foreach (DataRow drOndemand in m_OdbcDataTableOnDemand.Rows)
                {
                    // Each row does a linear search of the contact table, so the cost grows with
                    // on-demand rows times contacts.
                    DataRow drContactTable = m_ContactInfoDataSet.Tables[DBLayerConstantValue.ContactTable].AsEnumerable().Where(r => r.Field<string>(DBLayerConstantValue.ContactMDN) == drOndemand[DBLayerConstantValue.MapOnDemandPeerMdn].ToString()).FirstOrDefault();

                    //If not an Active user,then remove that user.
                    if (drContactTable == null || (int)drContactTable[DBLayerConstantValue.IsActivated] != 1)
                    { 
                        drOndemand.Delete();
                        deletCount++;
                    }
                }
                    
                if (deletCount > 0)
                {
                    // DeleteCommand runs for the deleted rows before AcceptChanges removes them
                    // from the table.
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Deleted));
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Serializes every row of the on-demand table into one JSON Start, Periodic request and
        /// returns it. It returns an empty string when the table is empty or an exception is
        /// caught. It does not take m_tMutexODL.
        /// </summary>
        public string LastOndemandLocatedMembersInfo()
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER ::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            string rawDataStr = string.Empty;
            try
            {
                if (m_OdbcDataTableOnDemand.Rows.Count == 0)
                {
                    return rawDataStr;
                }
                ODLStatusParams reqParams = new ODLStatusParams();
                reqParams.RetriveingMDNS = new List<ODLMemberReqParams>();

                // All members go into one request with a Start parameter and the Periodic type,
                // whatever each row's Type is.
                reqParams.reqParam = MapOnDemandReqParams.Start;
                reqParams.reqType = MapOnDemandReqType.Periodic;
                //Update to MAP Started About the Members.
                foreach (DataRow dr in m_OdbcDataTableOnDemand.Rows)
                {
                    ODLMemberReqParams mdnsParams = new ODLMemberReqParams();
                    mdnsParams.MDN = Convert.ToString(dr[DBLayerConstantValue.MapOnDemandPeerMdn]);
                    mdnsParams.Duration = Convert.ToInt32(dr["Duration"]);
                    mdnsParams.Interval = Convert.ToInt32(dr["Interval"]);

                    DateTime dtStart = Convert.ToDateTime(dr["StartDateTime"]);
                    // ToLocalTime treats a value whose Kind is not Local as UTC before converting
                    // it.
                    mdnsParams.StartTime = dtStart.ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);
                    // EndTime is the local start plus Duration seconds; for example start 10:00:00
                    // and Duration 3600 give end 11:00:00.
                    mdnsParams.EndTime = dtStart.ToLocalTime().AddSeconds(mdnsParams.Duration).ToString(DBLayerConstantValue.MapDateTimeFormat);
                    reqParams.RetriveingMDNS.Add(mdnsParams);
                }

                // The table was found non-empty above, so this holds unless every row failed to
                // read, in which case the catch block has already run.
                if (reqParams.RetriveingMDNS.Count > 0)
                {
                    rawDataStr = m_tJSONSerializer.Serialize(reqParams);
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return rawDataStr;
        }

        /// <summary>
        /// Deletes, in memory and in the database, every Type 2 row whose PeerMDN exactly equals an
        /// entry in mdnsList.
        /// </summary>
        public void DeleteODLPeriodicMembers(List<string> mdnsList)
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER ::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int deleteCount = 0;
            try
            {
                // ToArray collects the matches before any Delete, so the deletions do not change
                // the sequence being looped over.
                var result = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => mdnsList.Contains(row.Field<string>("PeerMDN")) && row.Field<int>("Type") == 2).ToArray();

                // No match returns early; finally still releases the mutex.
                if (result.Length == 0)
                {
                    return;
                }

                foreach (DataRow dr in result)
                {
                    dr.Delete();
                    deleteCount++;
                }

                if (deleteCount > 0)
                {
                    // Deletions reach the database first; AcceptChanges runs only if Update does
                    // not throw.
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Deleted));
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
                // On failure RejectChanges brings back the deleted rows, and also undoes any other
                // uncommitted edits in the table.
                m_OdbcDataTableOnDemand.RejectChanges();
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Deletes every Type 1 row whose PeerMDN is in mdnsList from the in-memory table only. A
        /// failure is logged and pending deletions are not rolled back.
        /// </summary>
        public void DeleteODLOnetimeMembers(List<string> mdnsList)
        {
            postLoggertNotification(eLogMesssageType.emDebug, "ENTER ::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int deleteCount = 0;
            try
            {
                // Matches are collected with ToArray before the deletions, as in
                // DeleteODLPeriodicMembers.
                var result = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => mdnsList.Contains(row.Field<string>("PeerMDN")) && row.Field<int>("Type") == 1).ToArray();

                if (result.Length == 0)
                {
                    return;
                }

                foreach (DataRow dr in result)
                {
                    dr.Delete();
                    deleteCount++;
                }

                if (deleteCount > 0)
                {
                    // AcceptChanges removes the rows without calling the adapter, so the database
                    // rows remain.
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception framEx)
            {
                postLoggertNotification(eLogMesssageType.emException, framEx.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.emDebug, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }
    }
}
