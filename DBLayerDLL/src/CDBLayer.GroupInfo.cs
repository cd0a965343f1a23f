/*
 * Keeps pre-arranged group and member records, alert reminder state and contact rows in in-memory
 * DataSets, and offers lookup, insert, modify and delete operations on them. Group methods
 * serialize through m_tMutexGroupsDataRetriver and contact methods through
 * m_tMutexContactRetreiver, each released in a finally block. ModifyGroupMemberInfo marks the
 * members it touches as modified, and DeleteGroupMemberInfo later removes the unmarked ones.
 * UpdateExpiredAlert takes the rows chosen by getExpiringAlerts, raises their repeat counters and
 * writes the modified rows through the IPA adapter. Most failures are logged, shown through
 * ExceptionManager, and turned into a status code, null or empty result.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Web;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using ModuleLoader;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        /// <summary>
        /// Removes one group row found by the primary key of "PreArrangedGroup". Returns 0 both
        /// when the row was deleted and when no row matched; only a caught exception gives -1.
        /// </summary>
        public int DeleteGroupInfo(ref ModuleLoader.CDBGroupMessage tDBGroupMessage)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            int nRetVal = 0;
            // Blocks until this thread owns the group mutex, so no other thread reads or edits the
            // group tables in the middle of the delete.
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                // Rows.Find needs a primary key on "PreArrangedGroup"; without one it throws, and
                // the catch block turns that into -1.
                DataRow tDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(tDBGroupMessage.m_strGroupID);
                if(tDataRow != null)
                {
                    tDataRow.Delete();
                    // Delete only marks an unchanged row as Deleted; AcceptChanges then takes it
                    // out of the table, so later Find calls no longer see it. Only the in-memory
                    // DataSet changes here, and no adapter is called.
                    this.m_GroupInfoDataSet.AcceptChanges();
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, string.Format("Pre-arranged group deleted from Db. Name : {0}", tDBGroupMessage.m_strGroupName));
                }
                else
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, string.Format("Pre-arranged group does not exist in Db. Name : {0}", tDBGroupMessage.m_strGroupName));
                }
            }
            catch (Exception ex)
            {
                // A caught exception sets -1, but the mutex is still released in finally and the
                // exit trace is still written.
                nRetVal = -1;
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
            }
            finally
            {
                // Runs on every path, including the exception path, so the mutex never stays held
                // by this thread after the method returns.
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetVal;
        }

        /// <summary>
        /// Reports the "IsActivated" flag of one group. Both an unknown group ID and a caught
        /// exception give false, so a false result does not tell the caller that the group exists.
        /// </summary>
        public bool IsGroupActive(string strGroupID)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow tDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(strGroupID);
                if (tDataRow != null)
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // The return inside try still runs the finally block, which releases the
                    // mutex. A DBNull in "IsActivated" makes the bool cast throw, and the catch
                    // then returns false.
                    return (bool)tDataRow["IsActivated"];
                }
                else
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return false;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns the "PeerName" text of the call-log row found by GetCallLog for this index. Null
        /// is returned when there is no row, when the column is DBNull, or when an exception is
        /// caught. The group mutex is not taken here.
        /// </summary>
        public string GetGroupMembers(long nCallIndex)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                DataRow tDataRow = GetCallLog(nCallIndex);
                if (tDataRow != null)
                {
                    // Compared against DBNull.Value before the string cast, because casting DBNull
                    // to string would throw.
                    if (tDataRow["PeerName"] != DBNull.Value)
                    {
                        return (string)tDataRow["PeerName"];
                    }
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                return null;
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return null;
        }

        /// <summary>
        /// Looks up a group's display name by group ID. It has three distinguishable results: the
        /// trimmed name, an empty string for an unknown ID, and null after a caught exception.
        /// </summary>
        public string GetGroupName(string strGroupID)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow tDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(strGroupID);
                if (tDataRow != null)
                {
                    string strGroupName = (string)tDataRow["GroupDisplayName"];
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // Trim removes surrounding whitespace. For example, a stored "Alpha   " is
                    // returned as "Alpha".
                    return strGroupName.Trim();
                }
                else
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return "";
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                // Null here, unlike the empty string for a missing group, lets callers tell an
                // error apart from an unknown ID.
                return null;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Lists the display names of a group's members. Returns null when the group ID is unknown
        /// or an exception is caught, and an empty list when the group exists but has no child
        /// rows.
        /// </summary>
        public ArrayList GetGroupMembersName(string strGroupID)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow tDataRowParent = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(strGroupID);
                if (tDataRowParent == null)
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Group with ID::" + strGroupID + " Does Not Exists");
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return null;
                }
                else
                {
                    ArrayList tGroupMembersName = new ArrayList();
                    // Follows the "ParentChild" relation from the group row to its member rows;
                    // the group row is looked up a second time instead of reusing tDataRowParent,
                    // which was found under the same lock.
                    DataRow[] tChildDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(strGroupID).GetChildRows("ParentChild");
                    foreach (DataRow tEachDataRow in tChildDataRow)
                    {
                        // The raw column value is added as an object, so a DBNull display name
                        // goes into the list as DBNull rather than as a string.
                        tGroupMembersName.Add(tEachDataRow["GroupMemberDisplayName"]);
                    }

                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return tGroupMembersName;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return null;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Looks up a member's display name by URI across every group. Returns string.Empty when no
        /// row matches or an exception is caught.
        /// </summary>
        public string GetGroupMemberName(string memberUri)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            string memberDisplayName = string.Empty;
            try
            {
                // Linear scan over all member rows using an ordinal, case-sensitive string
                // comparison. If the same URI belongs to several groups, the first row in table
                // order wins.
                DataRow element = this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AsEnumerable().Where(obj => obj["GroupMemberURI"].ToString() == memberUri).ElementAtOrDefault(0);
                if (element != null)
                {
                    memberDisplayName = element["GroupMemberDisplayName"].ToString();
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return memberDisplayName;
        }

        /// <summary>
        /// Same lookup as GetGroupMembersName but collects "GroupMemberURI" values: null for an
        /// unknown group or an exception, and an empty list for a group with no members.
        /// </summary>
        public ArrayList GetGroupMembersUri(string strGroupID)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow tDataRowParent = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(strGroupID);
                if (tDataRowParent == null)
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Group with ID::" + strGroupID + " Does Not Exists");
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return null;
                }
                else
                {
                    ArrayList tGroupMembersName = new ArrayList();
                    DataRow[] tChildDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(strGroupID).GetChildRows("ParentChild");
                    foreach (DataRow tEachDataRow in tChildDataRow)
                    {
                        tGroupMembersName.Add(tEachDataRow["GroupMemberURI"]);
                    }

                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return tGroupMembersName;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return null;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds one member row to "PreArrangedGroupMembers" under the group mutex. It can be called
        /// on its own or, already holding that mutex, from ModifyGroupMemberInfo. A Mutex is
        /// re-entrant for the thread that owns it, and this method's finally releases only its own
        /// acquisition.
        /// </summary>
        public int InsertGroupMemberInfoDB(ref ModuleLoader.CDBGroupMessage tDBGroupMessage)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                // Both the member URI and the group ID must be non-empty. Otherwise nothing is
                // added, yet the method still reaches the Successful return below.
                if (!string.IsNullOrEmpty(tDBGroupMessage.m_strGroupMemberURI) && !string.IsNullOrEmpty(tDBGroupMessage.m_strGroupID))
                {
                    DataRow tDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].NewRow();
                    tDataRow["GroupID"] = tDBGroupMessage.m_strGroupID;
                    tDataRow["GroupMemberURI"] = tDBGroupMessage.m_strGroupMemberURI;
                    tDataRow["ClientType"] = (int)tDBGroupMessage.clientType;
                    tDataRow["ContactType"] = (int)tDBGroupMessage.memberCorp;

                    // An empty member name falls back to the URI as the display name. A null name
                    // makes CompareTo throw, which returns Failed.
                    if (tDBGroupMessage.m_strGroupMemberName.CompareTo(string.Empty) == 0)
                    {
                        tDataRow["GroupMemberDisplayName"] = tDBGroupMessage.m_strGroupMemberURI;
                    }
                    else
                    {
                        tDataRow["GroupMemberDisplayName"] = tDBGroupMessage.m_strGroupMemberName;
                    }

                    // Rows inserted as dynamic additions start with IsModified true, so the next
                    // DeleteGroupMemberInfo sweep keeps them.
                    if (tDBGroupMessage.m_nDynamicAddition == (int)ModuleLoader.GroupDataStatus.DynamicAddition)
                    {
                        tDataRow["IsModified"] = true;
                    }
                    else
                    {
                        tDataRow["IsModified"] = false;
                    }
                    // If the table's key constraint rejects a row, for example a group ID and URI
                    // pair that already exists, Rows.Add throws and Failed is returned.
                    this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Rows.Add(tDataRow);
                    this.m_GroupInfoDataSet.AcceptChanges();
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                // Reached both after a successful insert and when the precondition above skipped
                // the insert.
                return (int)ModuleLoader.GroupDataStatus.Successful;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return (int)ModuleLoader.GroupDataStatus.Failed;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Advances the reminder state of every alert that getExpiringAlerts selects and persists
        /// the changes. Returns how many alerts were processed, or 0 when none qualified or an
        /// exception was caught. No mutex is taken here.
        /// </summary>
        public int UpdateExpiredAlert()
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Reminder: ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            int expAlertCount = 0;
            // This read and conversion sit outside the try, so a missing or non-numeric
            // ALERTREMINDERREPEATCOUNT propagates to the caller instead of being logged.
            int alertRepeatCount = Convert.ToInt32(GetParamValue("ALERTREMINDERREPEATCOUNT"));

            try
            {
                // A null result (filter type NONE, an unknown filter type, or an error in the
                // selection) and an empty array both end in the early return of 0.
                DataRow[] selectedRows = getExpiringAlerts();
                if (selectedRows == null || selectedRows.Length <= 0)
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFO, "Reminder: Expired Alert count:0");
                    return 0;
                }

                foreach (DataRow row in selectedRows)
                {
                    // Worked example with alertRepeatCount 3: the first pass sets the counter from
                    // 0 to 1 and marks the alert REMINDED, the second pass sets it to 2 and leaves
                    // it REMINDED, and the third pass sets it to 3 and marks it AUTO_REMOVED.
                    row["RepeatCount"] = Convert.ToInt32(row["RepeatCount"]) + 1;
                    if (Convert.ToInt32(row["RepeatCount"]) == 1)
                    {
                        row["ActionStatus"] = ModuleLoader.ActionStatus.ACTION_STATUS_REMINDED;
                    }
                    if (Convert.ToInt32(row["RepeatCount"]) >= alertRepeatCount)
                    {
                        // This check runs after the REMINDED check, so with a limit of 1 the first
                        // pass ends as AUTO_REMOVED. An auto-removed alert no longer matches the
                        // PENDING/REMINDED filter and drops out of later passes.
                        row["ActionStatus"] = ModuleLoader.ActionStatus.ACTION_STATUS_AUTO_REMOVED;
                    }
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, string.Format("Reminder: Alert ID: {0} Alert type: {1} RepeatCount: {2}", row["AlertID"], row["AlertType"], row["RepeatCount"]));
                }
                //Update ipa file once all Expiring alerts are updated
                m_OdbcDataAdapterIPA.Update(this.m_OdbcDataTableIPA.GetChanges(DataRowState.Modified));
                // GetChanges(Modified) above must run before AcceptChanges. AcceptChanges resets
                // the row states to Unchanged, after which no modified rows would be left to
                // write.
                this.m_OdbcDataTableIPA.AcceptChanges();

                // The count is of the rows selected in this pass, not of the rows the adapter
                // reported as written.
                expAlertCount = selectedRows.Count();
                postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Reminder: Expiring Alert count:" + expAlertCount.ToString());
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, "Reminder: Exception occured. Error Msg : " + ex.Message);
            }

            // The audit entry is posted on every path that gets past the parameter read, including
            // after a caught exception, when it reports the count still at 0.
            postLoggertNotification(ModuleLoader.eLogMesssageType.CRITICAL, m_intfModuleLoader.GetAuditString("DB", ModuleLoader.AuditType.SYSTEM, ModuleLoader.Direction.LOCAL, "Reminder: Reminder for alerts :" + expAlertCount));
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Reminder: EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return expAlertCount;
        }

        /// <summary>
        /// Selects alerts from m_OdbcDataTableIPA that are not history, are PENDING or REMINDED,
        /// and whose timestamp plus ALERTREMINDERDURATION seconds is at or before now. The
        /// ALERTFILTERTYPE parameter narrows the alert types. Null is returned for NONE, for any
        /// filter value not handled below, or when an exception is caught.
        /// </summary>
        public DataRow[] getExpiringAlerts()
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Reminder: ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);


            // The numeric parameter is cast straight to DisplayAlertType, so a value that matches
            // none of the branches below leaves selectedRows null.
            ModuleLoader.DisplayAlertType alertType = (ModuleLoader.DisplayAlertType)Convert.ToInt32(GetParamValue("ALERTFILTERTYPE"));

            int duration = Convert.ToInt32(GetParamValue("ALERTREMINDERDURATION"));
            int alertRepeatCount = Convert.ToInt32(GetParamValue("ALERTREMINDERREPEATCOUNT"));

            DataRow[] selectedRows = null;
            try
            {
                // ALL applies no alert-type test. Field<bool> and Field<int> throw on DBNull, and
                // such an exception is caught below with selectedRows still null.
                if (alertType == ModuleLoader.DisplayAlertType.ALERT_TYPE_ALL)
                {
                    selectedRows = m_OdbcDataTableIPA.AsEnumerable().Where(row => 
                    {
                        if (!row.Field<bool>("IsHistory"))
                        {
                            if (row.Field<int>("ActionStatus") == Convert.ToInt32(ModuleLoader.ActionStatus.ACTION_STATUS_PENDING)
                                || row.Field<int>("ActionStatus") == Convert.ToInt32(ModuleLoader.ActionStatus.ACTION_STATUS_REMINDED))
                            {
                                //check the duration elapsed
                                DateTime actTime = row.Field<DateTime>("AlertTimeStamp");
                                // The stored timestamp is converted to local time before the
                                // comparison with DateTime.Now. For example, with a duration of
                                // 300 an alert stamped 10:00:00 local becomes eligible from
                                // 10:05:00.
                                if (actTime.ToLocalTime().AddSeconds(duration) <= DateTime.Now)
                                {
                                    return true;
                                }                            
                            }
                        }
                        return false;
                    }).ToArray();
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFO, "Reminder: Display Alert Type is ALL");
                }
                else if (alertType == ModuleLoader.DisplayAlertType.ALERT_TYPE_IPA
                         && (alertType != ModuleLoader.DisplayAlertType.ALERT_TYPE_MCA))
                {
                    // The IPA filter adds a match on AlertTypes.ALERT_IPA to the same history,
                    // status and elapsed-time tests.
                    selectedRows = m_OdbcDataTableIPA.AsEnumerable().Where(row =>
                    {
                        if (!row.Field<bool>("IsHistory")
                            && row.Field<int>("AlertType") == Convert.ToInt32(ModuleLoader.AlertTypes.ALERT_IPA))
                        {
                            if (row.Field<int>("ActionStatus") == Convert.ToInt32(ModuleLoader.ActionStatus.ACTION_STATUS_PENDING)
                                || row.Field<int>("ActionStatus") == Convert.ToInt32(ModuleLoader.ActionStatus.ACTION_STATUS_REMINDED))
                            {
                                //check the duration elapsed
                                DateTime actTime = row.Field<DateTime>("AlertTimeStamp");
                                if (actTime.ToLocalTime().AddSeconds(duration) <= DateTime.Now)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }).ToArray();
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFO, "Reminder: Display Alert Type is IPA");
                }
                else if (alertType != ModuleLoader.DisplayAlertType.ALERT_TYPE_IPA
                         && alertType == ModuleLoader.DisplayAlertType.ALERT_TYPE_MCA)
                {
                    // The MCA filter accepts only the three conference alert types: invite, user
                    // joined and user left.
                    selectedRows = m_OdbcDataTableIPA.AsEnumerable().Where(row =>
                    {
                        if (!row.Field<bool>("IsHistory"))
                        {
                            if (row.Field<int>("AlertType") == Convert.ToInt32(ModuleLoader.AlertTypes.ALERT_CONFERENCE_INVITE)
                                || row.Field<int>("AlertType") == Convert.ToInt32(ModuleLoader.AlertTypes.ALERT_CONFERENCE_USER_JOINED)
                                || row.Field<int>("AlertType") == Convert.ToInt32(ModuleLoader.AlertTypes.ALERT_CONFERENCE_USER_LEFT))
                            {
                                if (row.Field<int>("ActionStatus") == Convert.ToInt32(ModuleLoader.ActionStatus.ACTION_STATUS_PENDING)
                                     || row.Field<int>("ActionStatus") == Convert.ToInt32(ModuleLoader.ActionStatus.ACTION_STATUS_REMINDED))
                                {
                                    //check the duration elapsed
                                    DateTime actTime = row.Field<DateTime>("AlertTimeStamp");
                                    if (actTime.ToLocalTime().AddSeconds(duration) <= DateTime.Now)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        return false;
                    }).ToArray();
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFO, "Reminder: Display Alert Type is MCA");
                }
                else if (alertType == ModuleLoader.DisplayAlertType.ALERT_TYPE_NONE)
                {
                    // NONE returns the still-null array early, and UpdateExpiredAlert treats null
                    // the same as no alerts.
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFO, "Reminder: Display Alert Type is NONE. So no alerts to remind");
                    return selectedRows;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
            }

            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Reminder: EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Reached after any of the type branches, after an unhandled filter value (returns
            // null) or after a caught exception (also null, since ToArray never assigned).
            return selectedRows;
        }

        /// <summary>
        /// Updates a member row found by its (GroupID, GroupMemberURI) key, or inserts it when
        /// missing. Either way the member ends up with IsModified true, so it survives the next
        /// DeleteGroupMemberInfo sweep.
        /// </summary>
        public int ModifyGroupMemberInfo(ref ModuleLoader.CDBGroupMessage tDBGroupMessage)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                // The key values must be given in the order of the table's primary key columns for
                // Rows.Find with an object array to match.
                object[] objPrimaryKey = new Object[2] { tDBGroupMessage.m_strGroupID, tDBGroupMessage.m_strGroupMemberURI };
                
                System.Data.DataRow tDataRow = this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Rows.Find(objPrimaryKey);
                if (tDataRow != null)
                {
                    tDataRow["GroupID"] = tDBGroupMessage.m_strGroupID;
                    if (tDBGroupMessage.m_strGroupMemberName.CompareTo(string.Empty) != 0)
                    {
                        tDataRow["GroupMemberDisplayName"] = tDBGroupMessage.m_strGroupMemberName;
                    }
                    else
                    {
                        tDataRow["GroupMemberDisplayName"] = tDBGroupMessage.m_strGroupMemberURI;
                    }
                    tDataRow["ClientType"] = (int)tDBGroupMessage.clientType;
                    tDataRow["ContactType"] = (int)tDBGroupMessage.memberCorp;
                    // Marks the member as touched since the last sweep; DeleteGroupMemberInfo
                    // removes only rows where this flag is false.
                    tDataRow["IsModified"] = true;
                    this.m_GroupInfoDataSet.AcceptChanges();
                }
                else
                {
                    //Insert the record with IsModified Flag as true;
                    tDBGroupMessage.m_nDynamicAddition = (int)ModuleLoader.GroupDataStatus.DynamicAddition;
                    // Setting the DynamicAddition status first makes the inserted row start with
                    // IsModified true. Because the message is passed by ref, the caller also sees
                    // the changed m_nDynamicAddition.
                    InsertGroupMemberInfoDB(ref tDBGroupMessage);
                }

                postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return (int)ModuleLoader.GroupDataStatus.Successful;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return (int)ModuleLoader.GroupDataStatus.Failed;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Removes every member of the group whose IsModified flag is false, then clears the flag
        /// on the members that are left, ready for the next round of ModifyGroupMemberInfo calls.
        /// Example: a group holds A, B and C, and A and C were modified; B is deleted, ["B"] is
        /// returned, and A and C go back to false.
        /// </summary>
        public ArrayList DeleteGroupMemberInfo(ref ModuleLoader.CDBGroupMessage tDBGroupMessage)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ArrayList deletedMembers = null;
            this.m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                // Single quotes in the group ID are doubled so the DataTable filter expression
                // stays well formed; a null ID becomes an empty literal.
                string selectByFilterCondition = "IsModified = false AND GroupID = '" + (tDBGroupMessage.m_strGroupID ?? string.Empty).Replace("'", "''") + "'";
                System.Data.DataRow[] tTemp = this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select(selectByFilterCondition);
                if (tTemp.Length > 0)
                {
                    deletedMembers = new ArrayList();
                    for (int nInitVal = 0; nInitVal < tTemp.Length; nInitVal++)
                    {
                        deletedMembers.Add(tTemp[nInitVal]["GroupMemberURI"].ToString());
                        // The URI is read before Delete is called, because a row's values can no
                        // longer be read in the normal way once it is deleted and accepted.
                        tTemp[nInitVal].Delete();
                    }
                }
                this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AcceptChanges();

                // The second pass runs after the deleted rows were accepted away, so it sees only
                // the surviving members of the group.
                selectByFilterCondition = "GroupID = '" + (tDBGroupMessage.m_strGroupID ?? string.Empty).Replace("'", "''") + "'";
                System.Data.DataRow[] tModified = this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select(selectByFilterCondition);
                if (tModified.Length > 0)
                {
                    for (int nInitVal = 0; nInitVal < tModified.Length; nInitVal++)
                    {
                        tModified[nInitVal]["IsModified"] = false;
                    }
                }
                this.m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AcceptChanges();
                postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Deletd members are::" + deletedMembers);
                postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Returns null rather than an empty list when no member was deleted, and also
                // after an exception that happened before the list was created.
                return deletedMembers;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return deletedMembers;
            }
            finally
            {
                this.m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }
        /// <summary>
        /// Returns the shared DataSet itself without taking the group mutex, so any changes made
        /// through it act on the same tables the locked methods use.
        /// </summary>
        public DataSet GetGroupDataSet()
        {
            return this.m_GroupInfoDataSet;
        }

        /// <summary>
        /// Looks up the contact by MDN and sends it to the insert or update path, while holding the
        /// contact mutex for the whole nested call.
        /// </summary>
        public int ModifyContactInfoAtDB(ref ModuleLoader.CDBContactMessage tContactMessage)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                // The MDN is the primary key value of "ContactTable"; a missing row means the
                // contact is new.
                DataRow tDataRow = this.m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(tContactMessage.m_strMDN);
                if (tDataRow == null)
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // The exit trace is written before the nested call runs, and the nested
                    // method's status is passed straight back.
                    return this.InsertContactInfoIntoDB(ref tContactMessage);
                }
                else
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return this.UpdateContactInfoIntoDB(ref tContactMessage);
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
                return (int)ModuleLoader.ContactInfoDataStatus.Failed;
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Builds a new contact row from the message, registers the contact in m_dictAllContacts,
        /// and writes added rows through the Npgsql adapter. It takes no lock itself;
        /// ModifyContactInfoAtDB calls it while holding m_tMutexContactRetreiver.
        /// </summary>
        public int InsertContactInfoIntoDB(ref ModuleLoader.CDBContactMessage tContactMessage)
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                DataRow tDataRow = this.m_ContactInfoDataSet.Tables["ContactTable"].NewRow();

                // A new contact starts with no GPS fix and no received location.
                tDataRow["GPSStatus"] = 0;
                tDataRow["IsLocationReceived"] = 0;

                tDataRow["ClientType"] = (int)tContactMessage.clientType;
                tDataRow["ContactType"] = (int)tContactMessage.memberCorp;

                // The presence text is matched case-sensitively: AVAILABLE gives 2, DND gives 1,
                // and OFFLINE gives 0. For example, "available" or "BUSY" falls to the default
                // case.
                switch (tContactMessage.m_strPresenceStatus)
                {
                    case "AVAILABLE":
                        tDataRow["PresenceStatus"] = 2;
                        tDataRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                        break;
                    case "OFFLINE":
                        tDataRow["PresenceStatus"] = 0;
                        tDataRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                        break;

                    case "DND":
                        tDataRow["PresenceStatus"] = 1;
                        tDataRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                        break;
                    case "INVALID":
                        tDataRow["PresenceStatus"] = 0;
                        tDataRow["PresenceCode"] = "OFFLINE";
                        break;
                    // INVALID, unknown values and null all store status 0 with the code "OFFLINE",
                    // never the original text.
                    default:
                        tDataRow["PresenceStatus"] = 0;
                        tDataRow["PresenceCode"] = "OFFLINE";
                        break;
                }



                tDataRow["ContactMDN"] = tContactMessage.m_strMDN;
                tDataRow["DispatcherID"] = tContactMessage.m_nDispatcherID;
                // An empty name falls back to the MDN as the display name; a null name makes
                // CompareTo throw, which is handled by the general catch.
                if (tContactMessage.m_strName.CompareTo(string.Empty) == 0)
                {
                    tDataRow["DisplayName"] = tContactMessage.m_strMDN;
                }
                else
                {
                    tDataRow["DisplayName"] = tContactMessage.m_strName;
                }

                tDataRow["IsActivated"] = tContactMessage.m_IsActivated;

                this.m_ContactInfoDataSet.Tables["ContactTable"].Rows.Add(tDataRow);

                // A contact already present in the dictionary is left as it is, so its name there
                // is not refreshed from this row.
                if (!m_dictAllContacts.ContainsKey(tContactMessage.m_strMDN))
                {
                        ModuleLoader.CContactParams tContact = new ModuleLoader.CContactParams();
                        tContact.strContactName = tDataRow["DisplayName"].ToString();
                        tContact.bIsContactChecked = false;
                        m_dictAllContacts.Add(tContactMessage.m_strMDN, tContact);

                }
                // The counter rises for each row added here, even when the dictionary already held
                // the MDN. It is not incremented when Rows.Add throws.
                ++m_nTotalContacts;

                

                // When the row carries a last GPS time, the latitude, longitude and local-time
                // stamp formatted with MapDateTimeFormat are copied back into the caller's message
                // through the ref parameter.
                if (tDataRow["LastGPSTime"] != System.DBNull.Value)
                {
                    tContactMessage.m_strLAT = tDataRow.Field<string>("LastValidlatitude");
                    tContactMessage.m_strLONG = tDataRow.Field<string>("LastValidLongitude");
                    DateTime tGPSTime = tDataRow.Field<DateTime>("LastGPSTime");
                    tContactMessage._localTimeStamp = tGPSTime.ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);

                }

                ((NpgsqlDataAdapter)this.m_OdbcDataAdapterContacts).Update(this.m_OdbcDataTableContactsInfo.GetChanges(DataRowState.Added));
                // AcceptChanges comes only after the adapter Update, because accepting first would
                // clear the Added state and leave GetChanges nothing to send.
                this.m_ContactInfoDataSet.AcceptChanges();
            }
            catch (DBConcurrencyException ex)
            {
                // A concurrency conflict from the adapter is logged and handled by
                // PrepareContactHandling instead of being shown to the user.
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, "DBConcurrencyException while InsertContactInfoIntoDB " + ex.ToString());
                PrepareContactHandling();
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.NonModalStackable);
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Every path reaches this return, including both catch blocks, so callers get
            // Successful even after a caught exception.
            return (int)ModuleLoader.ContactInfoDataStatus.Successful;
        }

    }
}
