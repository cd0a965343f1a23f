/*
 * Keeps in-memory state for broadcast groups and active calls, and removes contacts, on-demand
 * entries and groups from their data tables. Broadcast-group methods read and change the shared
 * _allBroadcastGroups list only while holding broadcastLock, and each one logs an ENTER/EXIT pair
 * around its work. Active-call methods work on the dtActiveCallList table. PrepareActiveCallList
 * must give that table its columns before any row is added or looked up. Calls are soft-deleted
 * with a flag and are removed from the table by id. Contact and on-demand deletions push deleted
 * rows to the database through their adapters, each under its own mutex, and
 * ValidaSelectedContacts turns the checked contacts into a numeric result code.
 */
using System;
using System.Linq;
using System.Data;
using Npgsql;
using System.Reflection;
using ModuleLoader;
using Dispatcher.Exception;

namespace DBLayerDLL
{
    public partial class CDBLayer :IDBlayerInterafce
    {
        private struct CompositeKey
        {
            public int ClientType;
            public int Presence;
        }
        /// <summary>
        /// Clears the selection on every group, then selects the group whose GroupID matches when
        /// isSelected is true, so this method leaves at most one group selected. Passing false only
        /// clears. A match is selected only if exactly one group has the ID; zero or duplicate
        /// matches leave nothing selected. Deleted groups are not filtered out here, so a deleted
        /// group can end up selected, and GetSelecctedBroadCastGroup then returns null for it.
        /// </summary>
        public void SelectUnselectBroadcastGroup(string groupID, bool isSelected)
        {
            // The mutex is taken before the try and released in the finally, so every path that
            // acquired it releases it. ReleaseMutex must run on the thread that acquired the
            // mutex, which holds because the whole method runs synchronously.
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                var previouslySelectedBroadcastGroups = _allBroadcastGroups.Where(obj => obj.IsSelected).ToList();
                if (previouslySelectedBroadcastGroups.Count > 0)
                {
                    foreach (var v in previouslySelectedBroadcastGroups)
                    {
                        v.IsSelected = false;
                    }
                }
                if (isSelected)
                {
                    var result = _allBroadcastGroups.Where(obj => obj.GroupID == groupID).ToList();
                    if (result.Count == 1)
                    {
                        result[0].IsSelected = true;
                    }
                }

            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
        }
        /// <summary>
        /// Returns the one group that is selected and not deleted, or null. If more than one such
        /// group exists, SingleOrDefault throws, the catch logs it and null is returned, so callers
        /// see the same result as when nothing is selected.
        /// </summary>
        public BroadcastGroup GetSelecctedBroadCastGroup()
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                var selectedBroadcastGroups = _allBroadcastGroups.Where(obj => obj.IsSelected && !obj.IsDeleted).SingleOrDefault();
                if (selectedBroadcastGroups != null)
                {
                    return selectedBroadcastGroups;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                return null;
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
        }
        /// <summary>
        /// Counts only groups not flagged as deleted. Flagged groups stay in the list until
        /// ClearDeletedBroadcastGroups removes them. Returns 0 if the query throws.
        /// </summary>
        public int GetBroadcastGroupCount()
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int totalCount = 0;
            try
            {
               var totalBroadCastGroups = _allBroadcastGroups.Where(obj=> !obj.IsDeleted).ToList();
               totalCount = totalBroadCastGroups.Count;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
            return totalCount;
        }
        /// <summary>
        /// Returns String.Empty when no non-deleted group has the ID. It also returns String.Empty
        /// when more than one does, because SingleOrDefault throws and the catch logs it.
        /// </summary>
        public string GetBroadcastGroupName(string groupID)
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            string groupName = String.Empty;
            try
            {
                var result = _allBroadcastGroups.Where(obj => obj.GroupID == groupID && !obj.IsDeleted).SingleOrDefault();
                
                if (result!=null)
                {
                        groupName = result.GroupName;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
            return groupName;
        }
        /// <summary>
        /// Does the same lookup as GetBroadcastGroupName but returns the object itself, which is
        /// the same instance held in the list, so changes made through it are seen by the other
        /// methods. Returns null when the group is not found or the match is ambiguous.
        /// </summary>
        public BroadcastGroup GetBroadcastGroup(string groupID)
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            BroadcastGroup broadcastGroup = null;
            try
            {
                var result = _allBroadcastGroups.Where(obj => obj.GroupID == groupID && !obj.IsDeleted).SingleOrDefault();
                broadcastGroup = result;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
            return broadcastGroup;
        }
        /// <summary>
        /// Physically removes groups flagged IsDeleted. Until this runs, the lookups above skip
        /// them by filtering on the flag.
        /// </summary>
        public void ClearDeletedBroadcastGroups()
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                _allBroadcastGroups.RemoveAll(obj => obj.IsDeleted);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
        }
        /// <summary>
        /// Adds the three columns, named by the fields ID, Name and IsMarkAsDeleted, that every
        /// active-call lookup reads. It must run before any other active-call method, since
        /// Field&lt;String&gt;(ID) throws on a table without that column. A second call throws
        /// DuplicateNameException because the column names already exist.
        /// </summary>
        private void PrepareActiveCallList()
        {
            DataColumn dtColId = new DataColumn(ID, typeof(string));
            DataColumn dtColName = new DataColumn(Name, typeof(string));
            DataColumn dtColIsMarkAsDeleted = new DataColumn(IsMarkAsDeleted, typeof(bool));

            dtActiveCallList.Columns.Add(dtColId);
            dtActiveCallList.Columns.Add(dtColName);
            dtActiveCallList.Columns.Add(dtColIsMarkAsDeleted);
        }
        /// <summary>
        /// Adds a row with the flag set to false only when no row has this id, and returns 0. An
        /// existing row is left untouched and -1 is returned, as on any error; for example,
        /// inserting "A" twice returns 0 and then -1.
        /// </summary>
        public int InsertCallInfointoActiveCallList(string id, string name)
        {
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, string.Format("Id : {0} , Req to insert active call details to ActiveCallList Data table.", id));
            int nRetVal = -1;
            try
            {
                DataRow rowFound = dtActiveCallList.AsEnumerable().Where(row => row.Field<String>(ID) == id).FirstOrDefault();
                if (rowFound == null)
                {
                    DataRow dataRow = dtActiveCallList.NewRow();
                    dataRow[ID] = id;
                    dataRow[Name] = name;
                    dataRow[IsMarkAsDeleted] = false;

                    dtActiveCallList.Rows.Add(dataRow);
                    // Commits the added row so the table holds no pending changes.
                    dtActiveCallList.AcceptChanges();
                    nRetVal = 0;
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, string.Format("Id : {0} , INSERTED active call details to ActiveCallList Data table", id));
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, string.Format("Id : {0} , Already Inserted active call details to ActiveCallList Data table. So Update IsMarkAsDeleted to FALSE;  id : ", id));
                }

            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, string.Format("Id : {0}, Error : {1}", id ,  Ex.ToString()));
            }
            return nRetVal;
        }

        /// <summary>
        /// Counts every row, including those flagged by MarkActiveCallToDelete, since flagging does
        /// not remove a row.
        /// </summary>
        public int GetActiveCallCount()
        {
            return dtActiveCallList.Rows.Count;
        }
        /// <summary>
        /// Removes all rows at once; the return value is -1 on every path.
        /// </summary>
        public int DeleteALlActiveCallRecords( )
        {
            postLoggertNotification(eLogMesssageType.REALTIME_LOG, "Req to delete all records from ActiveCallList Data table");
            int nRetVal = -1;
            try
            {
                dtActiveCallList.Rows.Clear();       
                
            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
            }
            return nRetVal;
        }
        /// <summary>
        /// Returns 0 when the row existed and was removed, and -1 when it is absent or on error.
        /// </summary>
        public int DeleteCallInfoFromActiveCallList(string id)
        {
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Req to Delete active call details from ActiveCallList Data table. id : " + id);
            int nRetVal = -1;
            try
            {
                DataRow rowFound = dtActiveCallList.AsEnumerable().Where(row => row.Field<String>(ID) == id).FirstOrDefault();
                if (rowFound != null)
                {
                    // Delete only marks the row as Deleted; AcceptChanges then removes it from
                    // Rows. Without that call the row would stay in the table, and the next
                    // lookup's Field<String>(ID) on it would throw
                    // DeletedRowInaccessibleException, so every later lookup would fail.
                    rowFound.Delete();                     
                    dtActiveCallList.AcceptChanges();
                    nRetVal = 0;
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Deleted active call details from ActiveCallList Data table. id : " + id);
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "No record found to Delete active call details from ActiveCallList Data table. id : " + id);
                }
            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG,  Ex.ToString());
            }
            return nRetVal;
        }
        /// <summary>
        /// Clears the soft-delete flag on an existing row, undoing MarkActiveCallToDelete. Returns
        /// 0 when the row is found and -1 when it is absent or on error. A missing row is not
        /// created.
        /// </summary>
        public int UpdateContactGroupDeleteFlagToFalse(string id)
        {
            int nRetVal = -1;
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Req to Update Contact or group Isdeletd flag set to true if ActiveCallList Data table exists the record. id : " + id);
            try
            {
                DataRow rowFound = dtActiveCallList.AsEnumerable().Where(row => row.Field<String>(ID) == id).FirstOrDefault();
                if (rowFound != null)
                {
                    rowFound[IsMarkAsDeleted] = false;
                    dtActiveCallList.AcceptChanges();
                    nRetVal = 0;
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Updated Isdeletd flag to false in ActiveCallList Data table. id : " + id);
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "No record found to update Isdeleted flag to false in ActiveCallList Data table. id : " + id);
                }
            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
            }
            return nRetVal;
        }

        /// <summary>
        /// Soft delete: sets the flag but keeps the row, so IsContactGroupInActiveCallList still
        /// finds it and GetActiveCallCount still counts it. DeleteCallInfoFromActiveCallList is
        /// what removes it.
        /// </summary>
        public int MarkActiveCallToDelete(string id)
        { 
            int nRetVal = -1;
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Req to Mark active call details record to delete in ActiveCallList Data table. id : " + id);
            try
            {
                DataRow rowFound = dtActiveCallList.AsEnumerable().Where(row => row.Field<String>(ID) == id).FirstOrDefault();
                if (rowFound != null)
                {
                    rowFound[IsMarkAsDeleted] = true;
                    dtActiveCallList.AcceptChanges();
                    nRetVal = 0;
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Marked to delete active call details record in ActiveCallList Data table. id : " + id);
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "No record found to Mark active call details record to delete in ActiveCallList Data table. id : " + id);
                }
            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
            }
            return nRetVal;
        }

        /// <summary>
        /// Returns 0 only when the row exists and its flag is true. An unflagged row and a missing
        /// row both give -1, so callers cannot tell them apart from the result.
        /// </summary>
        public int IsActiveCallMarkAsDeleted(string id)
        {
            int nRetVal = -1;
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Req to Check Is Active Call Mark As Deleted. id : " + id);
            try
            {
                DataRow rowFound = dtActiveCallList.AsEnumerable().Where(row => row.Field<String>(ID) == id).FirstOrDefault();
                if (rowFound != null)
                {
                    // The cast expects a bool in the flag column; InsertCallInfointoActiveCallList
                    // always writes false there, so rows it adds never hold DBNull.
                    if ((Boolean)rowFound[IsMarkAsDeleted])
                    {
                        nRetVal = 0;
                        postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Update Active Call Mark As Deleted. id : " + id);
                    }
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "No record found to Check Active Call Mark As Deleted. id : " + id);
                }
            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
            }
            return nRetVal;
        }
        /// <summary>
        /// Returns 0 when a row with the id exists, whatever its flag, and -1 otherwise.
        /// </summary>
        public int IsContactGroupInActiveCallList(string id)
        {
            int nRetVal = -1;
            try
            { 
                DataRow rowFound = dtActiveCallList.AsEnumerable().Where(row => row.Field<String>(ID) == id).FirstOrDefault();
                if (rowFound != null)
                {
                    nRetVal = 0;
                }                 
            }
            catch (System.Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
            }
            return nRetVal;
        }
        /// <summary>
        /// Deletes the contact row found by its primary key and saves the deletion through the
        /// adapter under m_tMutexContactRetreiver. If the MDN is in m_dictAllContacts, its entry is
        /// unchecked and m_nTotalContacts drops by one, but the entry stays in the dictionary.
        /// Returns 0 on every path, including errors and a missing row.
        /// </summary>
        public int DeleteContact(string peerMDN)
        {
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Req to delete contact. mdn : " + peerMDN);
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                // Rows.Find matches peerMDN against the primary key of ContactTable. If no row is
                // found, nothing is changed.
                DataRow dr = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(peerMDN);
                if (dr != null)
                {
                    if (m_dictAllContacts.ContainsKey(dr["ContactMDN"].ToString()))
                    {
                        CContactParams ContactParams = m_dictAllContacts[dr["ContactMDN"].ToString()];
                        ContactParams.bIsContactChecked = false;
                        m_nTotalContacts--;
                    }


                    dr.Delete();
                    // Order matters here: the row is deleted first, then only the deleted rows are
                    // passed to the adapter's Update, and AcceptChanges runs last. Calling
                    // AcceptChanges before Update would drop the pending delete, and nothing would
                    // reach the database.
                    m_OdbcDataAdapterContacts.Update(m_ContactInfoDataSet.Tables["ContactTable"].GetChanges(DataRowState.Deleted));
                    m_ContactInfoDataSet.Tables["ContactTable"].AcceptChanges();
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "contact deleted from contacts. mdn : " + peerMDN);
                }
            }
            catch (DBConcurrencyException DBConcurrencyException)
            {

                // The adapter raises DBConcurrencyException when its delete command affects no
                // row; this path logs the exception and calls PrepareContactHandling.
                postLoggertNotification(eLogMesssageType.ERROR_LOG, "DBConcurrencyException while deleting contact. Call to PrepareContactHandling()" + DBConcurrencyException.ToString());
                PrepareContactHandling();

            }
            catch (Exception exception)
            {
                // Other exceptions are logged and also shown through ExceptionManager. The mutex
                // is still released in the finally.
                postLoggertNotification(eLogMesssageType.ERROR_LOG, exception.ToString());
                //Process exception and inform user.
                ExceptionManager.Instance.Display(exception.Message, exception);
            }

            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
                
            }
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }
        /// <summary>
        /// Applies the same delete, Update and AcceptChanges order as DeleteContact to the
        /// on-demand table, under m_tMutexODL. Errors are only logged, and nothing is returned.
        /// </summary>
        public void DeleteContactFromOndemandDT(string peerMDN)
        {
            postLoggertNotification(eLogMesssageType.DEBUG_LOG,"ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            try
            {
                // Matches only a row whose PeerMDN equals this MDN exactly, and only the first
                // such row is deleted.
                DataRow rowFound = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => row.Field<String>("PeerMDN") == peerMDN).FirstOrDefault();
                if (rowFound != null)
                {
                    rowFound.Delete();
                    // Only the deleted row's change is sent, through m_OdbcDataAdapterOnDemand.
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Deleted));
                    m_OdbcDataTableOnDemand.AcceptChanges();
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "contact deleted from on-demand data table. mdn : " + peerMDN);
                }
            }
            catch (Exception Ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, Ex.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
                
            }
            postLoggertNotification(eLogMesssageType.DEBUG_LOG,"EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Removes the group row found by its primary key from PreArrangedGroup, under
        /// m_tMutexGroupsDataRetriver. Returns -1 only when an exception occurs; a missing group
        /// also returns 0.
        /// </summary>
        public int DeleteGroupInfo(string groupID)
        {
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Req to delete group. groupID : " + groupID);
            int nRetVal = 0;
            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow dr = m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(groupID);
                if (dr != null)
                {

                    dr.Delete();
                    // AcceptChanges on the whole dataset removes the deleted row and clears the
                    // pending changes of every table in m_GroupInfoDataSet. No adapter Update is
                    // called here, so this deletion changes only the in-memory data.
                    m_GroupInfoDataSet.AcceptChanges();
                    postLoggertNotification(eLogMesssageType.DEBUG_LOG, "Group deleted. groupID : " + groupID);
                }
            }
            catch (Exception exception)
            {
                nRetVal = -1;
               postLoggertNotification(eLogMesssageType.ERROR_LOG, exception.ToString());
                //Process exception and inform user.
                ExceptionManager.Instance.Display(exception.Message, exception);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
                
            }
            postLoggertNotification(eLogMesssageType.DEBUG_LOG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nRetVal;
        }
        /// <summary>
        /// Checks the current contact selection and returns a code, where the first matching rule
        /// wins, in this order: 1 when nothing is selected; 7 in UPDATE mode when
        /// m_DataTableAdhocGroupsInfo is empty; 3 in NORMAL mode with 30 or more ad hoc groups; 4
        /// when every selected contact has ClientType 7; 5 for a mix of ClientType 7 and other
        /// contacts; 6 for more other contacts than GetMaxAdhocGroupSize; 2 in NORMAL mode with
        /// exactly one other contact; 0 otherwise.
        /// </summary>
        public int ValidaSelectedContacts(enumLocalGroupModes enumModes = default(enumLocalGroupModes))
        {
            int nRetCode = 0;
            int nMaxContacts = m_intfModuleLoader.GetEngineInterface().GetMaxAdhocGroupSize();

            // A contact counts as selected only when its MDN is a key in m_dictAllContacts whose
            // value is checked. Table rows without a dictionary entry and dictionary entries
            // without a row are both ignored. The query is deferred, so each Count below runs the
            // join again. Field<int>("ClientType") throws on a null value, and nothing in this
            // method catches it.
            var SelectedContactsCount = from allContacts in m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable()
                                        join selectedContacts in m_dictAllContacts.AsEnumerable()
                                        on allContacts.Field<string>("ContactMDN") equals selectedContacts.Key
                                        where selectedContacts.Value.bIsContactChecked
                                        select new {
                                            ContactMDN = allContacts.Field<string>("ContactMDN"),
                                            ClientType = allContacts.Field<int>("ClientType")
                                        };

            int nTotalNoOfSelectedContacts = SelectedContactsCount.Count ();

            // Contacts with ClientType 7 are counted in emergencyContactsCount, and all others
            // count as regular.
            int emergencyContactsCount = SelectedContactsCount.Where (x => x.ClientType == 7).Count();

            int nTotalNOofRegularContacts = nTotalNoOfSelectedContacts - emergencyContactsCount;

            if (nTotalNoOfSelectedContacts == 0)
            {
                nRetCode = 1;
            }
            else if(enumModes == enumLocalGroupModes.UPDATE && m_DataTableAdhocGroupsInfo.Rows.Count == 0)
            {
                nRetCode = 7;
            }
            else if (enumModes == enumLocalGroupModes.NORMAL && m_intfModuleLoader.GetDBInterface().RetrieveAdhocGroupCount() >= 30)
            {
                nRetCode = 3;
            }
            else if (nTotalNoOfSelectedContacts ==emergencyContactsCount)
            {
                nRetCode = 4;
            }
            else if (nTotalNOofRegularContacts > 0 && emergencyContactsCount >0)
            {
                // For example, 3 regular contacts plus 1 with ClientType 7 give code 5.
                nRetCode = 5;
            }
            else if (nTotalNOofRegularContacts > nMaxContacts)
            {
                // Codes 4 and 5 leave only selections with no ClientType 7 contact, so this
                // compares the whole selection with the maximum; for example, 9 selected with a
                // maximum of 8 gives 6.
                nRetCode = 6;
            }
            else if(enumModes == enumLocalGroupModes.NORMAL && nTotalNOofRegularContacts ==1)
            {
                // In UPDATE mode a single regular contact passes with code 0.
                nRetCode = 2;
            }
            return nRetCode;
        }
    }
}
