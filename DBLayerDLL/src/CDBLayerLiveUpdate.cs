/*
 * Keeps two in-memory stores for the rest of the CDBLayer class: a table of on-demand location
 * requests, and a list of broadcast groups. The request table is guarded by m_tMutexODL and the
 * group list by broadcastLock; each public method takes its mutex before touching the data and
 * releases it in a finally block. Periodic request rows are written to the database through
 * m_OdbcDataAdapterOnDemand, while one-time rows are only added to or removed from the table. A
 * polling caller is expected to call GetOnDemandIntervalElapsedContacts and
 * RemoveDurationElapsedOnDemandMembers to report and expire stale requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using ModuleLoader;
using System.Data;
using System.Reflection;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {      
        /// <summary>
        /// Empties the on-demand table in two passes: periodic rows first, with their deletion
        /// written to the database, then one-time rows, which are dropped from the table only. It
        /// does nothing if the table is empty.
        /// </summary>
        public void ClearAllOndemandMembers()
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            // The mutex is taken before the try block, so the finally block releases it only after
            // it has really been acquired, including on the early return below.
            m_tMutexODL.WaitOne();
            int deletedCount = 0;
            try
            {
                if (m_OdbcDataTableOnDemand.Rows.Count == 0)
                {
                    return;
                }
                // Delete only marks an unchanged row as Deleted and leaves it in Rows, so the loop
                // can keep going while rows are flagged.
                foreach (DataRow dr in m_OdbcDataTableOnDemand.Rows)
                {
                    if (dr.Field<int>("Type") == (int)ModuleLoader.MapOnDemandReqType.Periodic)
                    {
                        dr.Delete();
                        deletedCount++;
                    }

                }
                if (deletedCount > 0)
                {
                    // GetChanges(Deleted) gives a copy holding just the flagged rows, and the
                    // adapter sends the deletes from that copy. The count check matters because
                    // GetChanges returns null when nothing changed.
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Deleted));
                    // AcceptChanges purges the deleted rows from the live table. Without it, the
                    // second loop would read Type from Deleted rows, and reading a deleted row's
                    // field throws.
                    m_OdbcDataTableOnDemand.AcceptChanges();                   
                }
                deletedCount = 0;
                foreach (DataRow dr in m_OdbcDataTableOnDemand.Rows)
                {
                    if (dr.Field<int>("Type") == (int)ModuleLoader.MapOnDemandReqType.Onetime)
                    {
                        dr.Delete();
                        deletedCount++;
                    }
                }
                if (deletedCount > 0)
                {
                    // One-time deletions are only accepted in memory; no adapter update is made
                    // for them.
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception retVal)
            {
                postLoggertNotification(eLogMesssageType.error, retVal.ToString());
                // Undoes any deletions still pending in memory after a failure. Rows already
                // accepted in the first pass stay removed.
                m_OdbcDataTableOnDemand.RejectChanges();
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }
        
        /// <summary>
        /// Looks up the display name for an MDN in ContactTable. Rows.Find needs a primary key on
        /// that table and matches the MDN against it. Both a missing contact and any exception give
        /// an empty string, so callers cannot tell the two apart.
        /// </summary>
        private string GetPeerName(String strPeerMDN)
        {
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                DataRow foundRow = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(strPeerMDN);
                if (foundRow != null)
                {
                    string strPeerName = foundRow["DisplayName"].ToString();
                    return strPeerName;
                 }
                return string.Empty;
            }
            catch (Exception exception)
            {
                return string.Empty;
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds one row per MDN in the request, all sharing the request's type, interval and
        /// duration. It returns at once, without taking the mutex, when the MDN list is null or
        /// empty.
        /// </summary>
        public void InsertOnDemandLocationMember(ODLReqParams onDemandLocationMember)
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            if ((onDemandLocationMember.MDNS == null) || (onDemandLocationMember.MDNS.Count == 0))
            {
                return;
            }

            m_tMutexODL.WaitOne();
            try
            {
                foreach (String mdn in onDemandLocationMember.MDNS)
                {
                    if (onDemandLocationMember.reqType == ModuleLoader.MapOnDemandReqType.Onetime)
                    {
                        // A one-time request is skipped for an MDN that already has a one-time
                        // row, so each MDN holds at most one. SingleOrDefault throws if two such
                        // rows exist; the catch block then logs the error and the remaining MDNs
                        // are not processed.
                        DataRow retVal = m_OdbcDataTableOnDemand.AsEnumerable().Where(r => r.Field<String>("PeerMDN") == mdn && r.Field<int>("Type") == (int)ModuleLoader.MapOnDemandReqType.Onetime).SingleOrDefault();
                        if (retVal != null)
                        {
                            continue;
                        }
                    }
                    DataRow dr = m_OdbcDataTableOnDemand.NewRow();
                    // One local timestamp feeds both the UTC StartDateTime and the local
                    // LastUpdatedLocalTime, so the two columns describe the same instant.
                    DateTime now = DateTime.Now;
                    dr[ID] = GenerateId();
                    dr["DispatcherId"] = GetDispatcherID();
                    dr["PeerMDN"] = mdn;
                    dr["PeerName"] = GetPeerName(mdn);
                    dr["StartDateTime"] = now.ToUniversalTime();
                    // EndDateTime is start plus Duration seconds; for example, a Duration of 600
                    // gives an end ten minutes after the start.
                    dr["EndDateTime"] = DateTime.UtcNow.AddSeconds(onDemandLocationMember.Duration);
                    dr["Interval"] = onDemandLocationMember.Interval;
                    dr["Duration"] = onDemandLocationMember.Duration;
                    dr["IsHistory"] = false;
                    // Type is stored as 1 for one-time and 2 for any other request type, and is
                    // written as the plain literal rather than the enum.
                    dr["Type"] = onDemandLocationMember.reqType == ModuleLoader.MapOnDemandReqType.Onetime ? 1 : 2;
                    dr["State"] = DBOndemandStatusUpdateToMap.UpdateStart;
                    dr["LastUpdatedLocalTime"] = now;
                    m_OdbcDataTableOnDemand.Rows.Add(dr);
                    postLoggertNotification(eLogMesssageType.debugging, string.Format("Insert ODL. Mdn {0} Type {1}", mdn, onDemandLocationMember.reqType));
                }
                // Only periodic rows are written to the database. For a one-time request,
                // AcceptChanges below marks the new rows Unchanged, so they live in the table
                // alone.
                if (onDemandLocationMember.reqType == ModuleLoader.MapOnDemandReqType.Periodic)
                {
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Added));
                }
                m_OdbcDataTableOnDemand.AcceptChanges();
            }
            catch (Exception retVal)
            {
                postLoggertNotification(eLogMesssageType.error, " ODL ERROR WHILE INSERTING :: " + retVal.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }
        
        /// <summary>
        /// Counts rows by caller kind: AppLoad counts one-time rows, ThreadRequest counts periodic
        /// rows, and UIRequest counts all rows. It returns 0 for an empty table or an unmatched
        /// kind, and -1 on an exception.
        /// </summary>
        public int GetOnDemandLocMembersCount(ODLReqType odReqType)
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int nOdLocMemberCnt = 0;
            try
            {
                postLoggertNotification(eLogMesssageType.information, "GetOnDemandLocMembersCount : " + m_OdbcDataTableOnDemand.Rows.Count);
                // This early return goes through finally, so the mutex is released, but the EXIT
                // log line is skipped.
                if (m_OdbcDataTableOnDemand.Rows.Count <= 0)
                {
                    return nOdLocMemberCnt;
                }

                switch (odReqType)
                {
                    case ODLReqType.AppLoad:
                        {
                            nOdLocMemberCnt = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => row.Field<int>("Type") == (int)MapOnDemandReqType.Onetime).ToArray().Length;
                        }
                        break;
                    case ODLReqType.ThreadRequest:
                        {
                            nOdLocMemberCnt = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => row.Field<int>("Type") == (int)MapOnDemandReqType.Periodic).ToArray().Length;
                        }
                        break;
                    case ODLReqType.UIRequest:
                        {
                            nOdLocMemberCnt = m_OdbcDataTableOnDemand.Rows.Count;
                        }
                        break;
                }

            }
            catch (Exception exception)
            {
                postLoggertNotification(eLogMesssageType.error, "ERROR WHILE GETTING OnDemandLocMembersCount : " + exception.Message);
                return -1;
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return nOdLocMemberCnt;
        }

        /// <summary>
        /// Works like the other overload, but counts only rows whose StartDateTime lies within the
        /// last timeInsecs seconds. For example, with timeInsecs 30, a row started 20 s ago is
        /// counted and one started 40 s ago is not.
        /// </summary>
        public int GetOnDemandLocMembersCount(ODLReqType odReqType, int timeInsecs)
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            int nOdLocMemberCnt = 0;
            try
            {
                postLoggertNotification(eLogMesssageType.information, "GetOnDemandLocMembersCount : " + m_OdbcDataTableOnDemand.Rows.Count);
                if (m_OdbcDataTableOnDemand.Rows.Count <= 0)
                {
                    return nOdLocMemberCnt;
                }

                switch (odReqType)
                {
                    case ODLReqType.AppLoad:
                        {
                            nOdLocMemberCnt = m_OdbcDataTableOnDemand.AsEnumerable().Where(row =>
                            {
                                if (row.Field<int>("Type") == (int)MapOnDemandReqType.Onetime)
                                {
                                    DateTime datetime = row.Field<DateTime>("StartDateTime");
                                    // StartDateTime holds UTC. ToLocalTime converts it, and treats
                                    // a value of unspecified kind as UTC, so the comparison is
                                    // made in local time on both sides.
                                    DateTime localDt = datetime.ToLocalTime();
                                    if ((localDt.AddSeconds(timeInsecs) >= DateTime.Now.ToLocalTime()))
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            }
                            ).ToArray().Length;
                        }
                        break;
                    case ODLReqType.ThreadRequest:
                        {
                            nOdLocMemberCnt = m_OdbcDataTableOnDemand.AsEnumerable().Where(row =>
                            {
                                if (row.Field<int>("Type") == (int)MapOnDemandReqType.Periodic)
                                {
                                    DateTime datetime = row.Field<DateTime>("StartDateTime");
                                    DateTime localDt = datetime.ToLocalTime();
                                    if ((localDt.AddSeconds(timeInsecs) >= DateTime.Now.ToLocalTime()))
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            }
                                ).ToArray().Length;
                        }
                        break;
                    case ODLReqType.UIRequest:
                        {
                            // For UIRequest, only the time window applies; the row type is not
                            // checked.
                            nOdLocMemberCnt = m_OdbcDataTableOnDemand.AsEnumerable().Where(row =>
                            {
                                DateTime datetime = row.Field<DateTime>("StartDateTime");
                                DateTime localDt = datetime.ToLocalTime();
                                if ((localDt.AddSeconds(timeInsecs) >= DateTime.Now.ToLocalTime()))
                                {
                                    return true;
                                }
                                return false;

                            }
                            ).ToArray().Length;
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                postLoggertNotification(eLogMesssageType.error, "GetOnDemandLocMembersCount : " + exception.Message);
                return -1;
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return nOdLocMemberCnt;
        }
              
        /// <summary>
        /// Returns the given MDNs minus those that already have a pending one-time row, which tells
        /// the caller which MDNs can get a new one-time request. If an exception occurs, whatever
        /// the list holds at that point is returned.
        /// </summary>
        public List<String> GetNonProcessingODLList(List<String> mdnsList)
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            List<String> retNonProcessingList = new List<string>();
            try
            {
                // The input is copied so that the caller's list is left unchanged.
                foreach (string strMdn in mdnsList)
                {
                    retNonProcessingList.Add(strMdn);
                }
                DataRow[] arrRemovedEntries = m_OdbcDataTableOnDemand.AsEnumerable().Where(r => mdnsList.Contains(r.Field<String>("PeerMDN")) && r.Field<int>("Type") == (int)ModuleLoader.MapOnDemandReqType.Onetime).ToArray();
                foreach (DataRow odEntry in arrRemovedEntries)
                {
                    if (odEntry != null)
                    {
                        // List.Remove drops only the first match, so if an MDN appears twice in
                        // the input, one copy stays in the result.
                        retNonProcessingList.Remove((string)odEntry["PeerMDN"]);
                    }
                }
            }
            catch (Exception retVal)
            {
                postLoggertNotification(eLogMesssageType.error, "GetOndemandProcessingList : " + retVal.Message);
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return retNonProcessingList;
        }

        /// <summary>
        /// Scans every row for requests that have gone silent and returns an error entry for each.
        /// A stale periodic row is only reported, with BgTimeElapsed. A stale one-time row is
        /// reported with ODLResponseTimeElapsed and also deleted from the table. The list is then
        /// passed to UpdateOndemandStatus.
        /// </summary>
        public List<ODLErrorCodeParams> GetOnDemandIntervalElapsedContacts()
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();
            List<ODLErrorCodeParams> odlIntervalElspdList = new List<ODLErrorCodeParams>();
            int nDeleteCount = 0;
            try
            {
                if (m_OdbcDataTableOnDemand.Rows.Count <= 0)
                {
                    return odlIntervalElspdList;
                }
                // If either parameter is not a number, Convert throws and the catch block returns
                // the still-empty list.
                int nOnDemandGuardTime = Convert.ToInt32(GetParamValue("ONDEMANDGUARDTIME"));
                int nOnDemandInterval = Convert.ToInt32(GetParamValue("ONDEMANDINTERVAL"));
                // For example, with an interval of 60 and a guard time of 15, a periodic row is
                // overdue after 75 s without an update, and a one-time row after 15 s.
                int nOnDemandTotalInterval = nOnDemandInterval + nOnDemandGuardTime;
                foreach (DataRow odEntry in m_OdbcDataTableOnDemand.Rows)
                {
                    ODLErrorCodeParams odlErrCodeParam = new ODLErrorCodeParams();                   
                    DateTime lastUpdateLocalTime = odEntry.Field<DateTime>("LastUpdatedLocalTime");
                    DateTime startTime = odEntry.Field<DateTime>("StartDateTime");
                    startTime = startTime.ToLocalTime();
                    // Both checks measure from LastUpdatedLocalTime, which is set to local time
                    // when a row is inserted, so they compare against the local DateTime.Now.
                    if ((Convert.ToInt32(odEntry["Type"]) == (int)MapOnDemandReqType.Periodic) && (lastUpdateLocalTime.AddSeconds(nOnDemandTotalInterval) < DateTime.Now))
                    {   
                        odlErrCodeParam.MDN = odEntry.Field<string>("PeerMDN");
                        odlErrCodeParam.ErrorCode = (int)ODLErrCodes.BgTimeElapsed;
                        odlErrCodeParam.reqType = ModuleLoader.MapOnDemandReqType.Periodic;
                        odlIntervalElspdList.Add(odlErrCodeParam);
                    }
                    else if ((Convert.ToInt32(odEntry["Type"]) == (int)MapOnDemandReqType.Onetime) && (lastUpdateLocalTime.AddSeconds(nOnDemandGuardTime) < DateTime.Now))
                    {                         
                        odlErrCodeParam.MDN = odEntry.Field<string>("PeerMDN");
                        odlErrCodeParam.ErrorCode = (int)ODLErrCodes.ODLResponseTimeElapsed;
                        odlErrCodeParam.reqType = ModuleLoader.MapOnDemandReqType.Onetime;
                        odlIntervalElspdList.Add(odlErrCodeParam);                         
                        nDeleteCount++;
                        // The one-time row is only flagged as deleted during the loop.
                        // AcceptChanges below removes it from memory, and the database is not
                        // touched.
                        odEntry.Delete();
                    }

                }
                if (nDeleteCount > 0)
                {
                    m_OdbcDataTableOnDemand.AcceptChanges();                   
                }
                // UpdateOndemandStatus runs while m_tMutexODL is still held.
                if (odlIntervalElspdList.Count > 0)
                {
                    UpdateOndemandStatus(odlIntervalElspdList);
                }
            }
            catch (Exception retVal)
            {
                postLoggertNotification(eLogMesssageType.error, retVal.ToString());
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return odlIntervalElspdList;
        }
        
        /// <summary>
        /// Removes periodic rows whose Duration has run out and returns their MDNs. For example, a
        /// row with a start of 10:00:00 UTC and a Duration of 300 is removed on any call after
        /// 10:05:00 UTC. One-time rows past their duration are left in place.
        /// </summary>
        public List<string> RemoveDurationElapsedOnDemandMembers()
        {
            postLoggertNotification(eLogMesssageType.debugging, "ENTER ::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexODL.WaitOne();

            List<string> removedMDNs = new List<string>();

            try
            {
                if (m_OdbcDataTableOnDemand.Rows.Count <= 0)
                {
                    return removedMDNs;
                }
                // The matches are copied to an array first, so deleting rows afterwards does not
                // disturb the query. StartDateTime is UTC and is compared with UtcNow.
                DataRow[] arrDurationElapsedOdEntries = m_OdbcDataTableOnDemand.AsEnumerable().Where(row => row.Field<DateTime>("StartDateTime").AddSeconds(row.Field<int>("Duration")) < DateTime.UtcNow).Select(row => row).ToArray();

                foreach (DataRow odEntry in arrDurationElapsedOdEntries)
                {
                    if (Convert.ToInt32(odEntry["Type"]) == (int)MapOnDemandReqType.Periodic)
                    {
                        removedMDNs.Add(odEntry["PeerMDN"].ToString());
                        odEntry.Delete();
                    }
                }
                if (removedMDNs.Count > 0)
                {
                    // The deletes are sent from the changes-only copy, and AcceptChanges then
                    // purges the rows from the live table. This runs only when something was
                    // removed, because GetChanges would otherwise return null.
                    m_OdbcDataAdapterOnDemand.Update(m_OdbcDataTableOnDemand.GetChanges(DataRowState.Deleted));
                    m_OdbcDataTableOnDemand.AcceptChanges();
                }
            }
            catch (Exception retVal)
            {
                postLoggertNotification(eLogMesssageType.error, retVal.ToString());
                // On failure, the pending deletions are restored in memory, although the MDNs
                // already collected are still returned.
                m_OdbcDataTableOnDemand.RejectChanges();
            }
            finally
            {
                m_tMutexODL.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return removedMDNs;
        }
        
        
        #region BroadcastDB operation
        /// <summary>
        /// Replaces the whole group list with the caller's list object; it is not copied, so later
        /// changes made through either reference affect both. It returns 0.
        /// </summary>
        public int SetBroadcastGroups(List<BroadcastGroup> allBroadcastGroups)
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.debugging, "ENTER::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            try
            {
                _allBroadcastGroups = allBroadcastGroups;
             }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.error, e.ToString());
                return -1;
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }

            return 0;
        }

        /// <summary>
        /// Inserts a group, or updates the one with the same GroupID. Returns 0 on success, and -1
        /// if the list is null or holds duplicate IDs, because SingleOrDefault then throws.
        /// </summary>
        public int AddBroadcastGroup(BroadcastGroup broadcastGroup)
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.debugging, "ENTER::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                var retBroadcast = _allBroadcastGroups.Where(obj => obj.GroupID == broadcastGroup.GroupID).SingleOrDefault();
                if (retBroadcast != null)  
                {
                    // An existing entry keeps its object identity: its name and member count are
                    // refreshed, and it is reset to not deleted and not selected.
                    retBroadcast.GroupName = broadcastGroup.GroupName;
                    retBroadcast.IsDeleted = false;
                    retBroadcast.IsSelected = false;
                    retBroadcast.MemberCount = broadcastGroup.MemberCount;
                }
                else
                {
                    // The caller's object itself is stored, so any later change to it shows up in
                    // the list.
                    _allBroadcastGroups.Add(broadcastGroup);
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.error, e.ToString());
                return -1;
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }

            return 0;
        }

        /// <summary>
        /// Renames a group that is not flagged IsDeleted. A missing or flagged group is only
        /// logged, and the method still returns 0.
        /// </summary>
        public int RenameBroadcastGroup(BroadcastGroup broadcastGroup)
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.debugging, "ENTER::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            try
            {
                var retBroadcast = _allBroadcastGroups.Where(obj => obj.GroupID == broadcastGroup.GroupID && obj.IsDeleted == false).SingleOrDefault();
                if (retBroadcast != null) // If new main broadcast group entry exists update entry
                {
                    retBroadcast.GroupName = broadcastGroup.GroupName;
                    // A negative MemberCount means the count is left as it is and only the name
                    // changes.
                    if (broadcastGroup.MemberCount >= 0)
                    {
                        retBroadcast.MemberCount = broadcastGroup.MemberCount;
                    }                    

                }
                else   // If new main broadcast group entry does not exist an error must have occured earlier
                {
                    postLoggertNotification(eLogMesssageType.debugging, "Group does not exist  (action rename): " + broadcastGroup.GroupID + "--> " + broadcastGroup.GroupName);
                }               

            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.error, e.ToString());
                return -1;
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }

            return 0;
        }

        /// <summary>
        /// Removes the group with the matching GroupID from the list entirely, not by setting
        /// IsDeleted. A missing group is logged and the method still returns 0; -1 is returned only
        /// on an exception.
        /// </summary>
        public int DeleteBroadcastGroup(BroadcastGroup broadcastGroup)
        {
            broadcastLock.WaitOne();
            postLoggertNotification(eLogMesssageType.debugging, "ENTER::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            try
            {
                var retBroadcast = _allBroadcastGroups.Where(obj => obj.GroupID == broadcastGroup.GroupID).SingleOrDefault();             
                if (retBroadcast != null)
                {
                    _allBroadcastGroups.Remove(retBroadcast);
                    postLoggertNotification(eLogMesssageType.debugging, string.Format("BG group deleted from Db. Id : {0}", broadcastGroup.GroupID));
                }
                else   // If new main broadcast group entry does not exist an error must have occured earlier
                {
                    postLoggertNotification(eLogMesssageType.debugging, "Group does not exist (action delete): " + broadcastGroup.GroupID + " --> " + broadcastGroup.GroupName);
                }

            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.error, e.ToString());
                return -1;
            }
            finally
            {
                postLoggertNotification(eLogMesssageType.debugging, "EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                broadcastLock.ReleaseMutex();
            }
            return 0;
        }

        /// <summary>
        /// Returns a single cell for a grid view. The groups are filtered by a case-insensitive
        /// substring of the name, sorted by name, and the row at nRowIndex is picked, with
        /// nColumnIndex choosing the field: 0 IsSelected, 1 GroupName, 2 GroupID, 3 MemberCount, 4
        /// IsDeleted. An out-of-range row or column, or an exception, gives null.
        /// </summary>
        public Object BroadcastGroupDataRetriver(int nRowIndex, int nColumnIndex, bool isAscending, string strFilterText)
        {
          
            broadcastLock.WaitOne();
            Object retValue = null;

            try
            {
                BroadcastGroup retBroadcast = null;
                if(isAscending)
                { 
                    // For example, for the groups Alpha, beta and Gamma, the filter "ET" leaves
                    // only beta at row 0. An empty filter matches every group, because
                    // Contains("") is true. Sorting uses GroupName as stored, while filtering uses
                    // the lowercased name.
                    retBroadcast = _allBroadcastGroups.Where(obj => obj.GroupName.ToLower().Contains(strFilterText.ToLower())).OrderBy(obj => obj.GroupName).Skip(nRowIndex).Take(1).SingleOrDefault();
                }
                else
                { 
                    retBroadcast = _allBroadcastGroups.Where(obj => obj.GroupName.ToLower().Contains(strFilterText.ToLower())).OrderByDescending(obj => obj.GroupName).Skip(nRowIndex).Take(1).SingleOrDefault();
                }
  
                if (retBroadcast != null)
                {
                    switch (nColumnIndex)
                    {
                        case 0:
                            retValue = retBroadcast.IsSelected;
                            break;
                        case 1:
                            retValue = retBroadcast.GroupName;
                            break;
                        case 2:
                            retValue = retBroadcast.GroupID;
                            break;
                        case 3:
                            retValue = retBroadcast.MemberCount;
                            break;
                        case 4:
                            retValue = retBroadcast.IsDeleted;
                            break;
                    }                    
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.error, e.ToString());
            }
            finally
            {
                broadcastLock.ReleaseMutex();
            }

            return retValue;
        }

        /// <summary>
        /// Counts the groups that match the same filter as BroadcastGroupDataRetriver, so row
        /// indexes 0 to count-1 there return a group. It returns 0 on an exception, for example
        /// when strFilterText is null.
        /// </summary>
        public int BroadcastGroupDataRetriverCount(string strFilterText)
        {
            broadcastLock.WaitOne();
            int retValue = 0;

            try
            {
              retValue = _allBroadcastGroups.Where(obj => obj.GroupName.ToLower().Contains(strFilterText.ToLower())).ToList().Count;                
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.error, e.ToString());
            }
            finally
            {
                broadcastLock.ReleaseMutex();
            }

            return retValue;
        }

#endregion
    }
}
