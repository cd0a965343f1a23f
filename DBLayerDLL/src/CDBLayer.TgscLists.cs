/*
 * Keeps an in-memory collection of TgscList objects, each holding monitored groups keyed by
 * CDEGroupID, and edits it in place: AddAllTGSCLists installs the collection and the other methods
 * read or change it. Lists are added, deleted or pruned when empty, and groups are merged,
 * re-prioritised or removed by CDEGroupID. The "active" list is always the first one whose
 * TGScListIsActive equals 1, and several queries and comparisons work from it. ModifyScanList
 * works on a separate DataTable of monitored groups and sends row deletions through a data
 * adapter. Most methods log ENTER and EXIT and catch exceptions, logging them and returning a
 * default value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using ModuleLoader;
using Npgsql;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        /// <summary>
        /// Stores the caller's list reference itself, so later changes made through this class also
        /// show in the caller's list. When the collection is non-empty, the first active list's
        /// groups are passed to UpdateScanListInMonitorGroups. Returns 1 on every path, including
        /// after a logged exception.
        /// </summary>
        public int AddAllTGSCLists(List<TgscList> allTgscLists)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                _allTGScLists = allTgscLists;
                if (_allTGScLists != null && _allTGScLists.Count > 0)
                {
                    // Only the first list flagged 1 counts; if lists 3 and 5 are both flagged, the
                    // one earlier in the collection drives the update.
                    var activeTgsclist =
                        _allTGScLists.Where(tgsclist => tgsclist.TGScListIsActive == 1)
                            .FirstOrDefault();
                    // A null or empty group list skips the call, so UpdateScanListInMonitorGroups
                    // never receives an empty list from here.
                    if (activeTgsclist != null && activeTgsclist.TGScListMonitoredGroups != null &&
                        activeTgsclist.TGScListMonitoredGroups.Count > 0)
                    {
                        UpdateScanListInMonitorGroups(activeTgsclist.TGScListMonitoredGroups);
                    }

                }
                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());

            }
            return 1;
        }
        
        /// <summary>
        /// Merges groups into the stored list with the same TGScListID by appending each received
        /// group whose CDEGroupID is not already present. Groups already stored keep their values,
        /// including Priority. An unknown list ID changes nothing. Received group objects are added
        /// by reference.
        /// </summary>
        public void AddGroupToTGSCList(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                
                var tgscListToFind =
                    _allTGScLists.Where(x => x.TGScListID == rcvdTgscList.TGScListID).FirstOrDefault();

                if (tgscListToFind != null)
                {
                    foreach (var group in rcvdTgscList.TGScListMonitoredGroups)
                    {
                        // The check runs against the stored list as it grows, so a repeated ID in
                        // the input is added once; received A, B, A against stored [A] adds only
                        // B.
                        var grouptoFind = tgscListToFind.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == group.CDEGroupID).FirstOrDefault();

                        if (grouptoFind == null)
                        {
                            tgscListToFind.TGScListMonitoredGroups.Add(group);
                        }
                    }
                }
                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);


            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());


            }

        }

        /// <summary>
        /// Copies only Priority from each received group onto the stored group with the same
        /// CDEGroupID. Received groups not already stored are ignored rather than added.
        /// </summary>
        public void UpdateGroupInTGScList(TgscList rcvdTgscList)
        {

            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                var tgscListToFind =
                    _allTGScLists.Where(x => x.TGScListID == rcvdTgscList.TGScListID).
                        FirstOrDefault();

                if (tgscListToFind != null)
                {
                    if (tgscListToFind.TGScListMonitoredGroups.Count > 0)
                    {
                        foreach (var group in rcvdTgscList.TGScListMonitoredGroups)
                        {
                            var grouptoFind = tgscListToFind.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == group.CDEGroupID).FirstOrDefault();

                            if (grouptoFind != null)
                            {
                                grouptoFind.Priority = group.Priority;
                            }
                        }

                    }

                }

                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
            }
        }

        /// <summary>
        /// Has no try/catch, so failures reach the caller: a NullReferenceException when no list is
        /// active, and an InvalidOperationException from SingleOrDefault when the active list holds
        /// the ID twice.
        /// </summary>
        public CDBMonitorGroupMessage GetTGScGroupDetails(string groupID)
        {
            var tgscList = GetActiveTGSClistDetails();
            var monitoreGroup =
                tgscList.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == groupID).SingleOrDefault();
            return monitoreGroup;
        }

        /// <summary>
        /// Removes from the stored list every group whose CDEGroupID appears in the received list.
        /// Returns 0 both on success and after a logged exception.
        /// </summary>
        public int RemoveGroupGromTGScList(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                int returnValue = 0;
                var tgscListToFind =
                    _allTGScLists.Where(x => x.TGScListID == rcvdTgscList.TGScListID).FirstOrDefault();

                if (tgscListToFind != null)
                {
                    if (tgscListToFind.TGScListMonitoredGroups.Count > 0)
                    {
                        foreach (var group in rcvdTgscList.TGScListMonitoredGroups)
                        {
                            var groupToRemove = tgscListToFind.TGScListMonitoredGroups.
                                Where(obj => obj.CDEGroupID == group.CDEGroupID).
                                FirstOrDefault();

                            // RemoveAll drops every entry with that ID, not only the one that was
                            // found.
                            if (groupToRemove != null)
                            {
                                //remove entry
                                tgscListToFind.TGScListMonitoredGroups.RemoveAll(obj => obj.CDEGroupID == groupToRemove.CDEGroupID);
                            }
                        }
                    }
                }

                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return returnValue;

            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
                return 0;

            }
        }

        /// <summary>
        /// Adds a list only when no stored list has its ID. The stored object is CopyObject's
        /// result with its groups reset, so a received list with 3 groups is stored with 0 groups
        /// and TGScListGroupCount 0. Groups can then be added through AddGroupToTGSCList. Returns 0
        /// in all cases.
        /// </summary>
        public int AddNewTGScList(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                int returnValue = 0;
                var tgscListToFind =
                    _allTGScLists.Where(obj => obj.TGScListID == rcvdTgscList.TGScListID).
                        FirstOrDefault();
                if(tgscListToFind ==null)
                {
                    var tgscListObj = CopyObject(rcvdTgscList);
                    tgscListObj.TGScListMonitoredGroups = new List<CDBMonitorGroupMessage>();
                    tgscListObj.TGScListGroupCount = 0;
                    _allTGScLists.Add(tgscListObj);
                }
                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return returnValue;
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
                return 0;
            }
        }
        
        // Return true when a tgsc list was deleted
        public bool DeleteTGScListIfEmpty()
        {
            bool tgscListDeleted = false;
            try
            {
                // The result depends only on the active list: it is true when the first list
                // flagged 1 has no groups.
                var activeTGScList = _allTGScLists.Where(obj => obj.TGScListIsActive == 1 && obj.TGScListMonitoredGroups.Count == 0).FirstOrDefault();
                if (activeTGScList != null)
                {
                    tgscListDeleted = true;
                }
                // ENTER is logged after the active-list check, so an exception in that check is
                // logged without a preceding ENTER line.
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Removes every empty list, active or not. With an active list of 2 groups and an
                // empty inactive list, the inactive list is removed and false is returned.
                _allTGScLists.RemoveAll(obj => obj.TGScListMonitoredGroups.Count == 0);                                
                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
            }
            return tgscListDeleted;
        }

        /// <summary>
        /// Removes groupID from every stored list. Returns true only when it was found in a list
        /// flagged active. On an exception it returns false, even if some lists were already
        /// changed.
        /// </summary>
        public bool DeleteGroupFromAllTGScLists(string groupID)
        {
            bool retval = false;   
            try
            {
                foreach (var list in _allTGScLists)
                {
                    var groupToRemove = list.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == groupID).FirstOrDefault();
                    if (groupToRemove != null)
                    {
                        //remove entry
                        list.TGScListMonitoredGroups.RemoveAll(obj => obj.CDEGroupID == groupID);
                        if(list.TGScListIsActive ==1)
                        {
                            retval = true;
                        }
                        
                    }
                }

            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
                return false;
            }

            return retval;
        }

        /// <summary>
        /// Counts all stored lists, regardless of their active flag or number of groups.
        /// </summary>
        public int GetTGSCListCount()
        {
            int returnValue = 0;
            postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            returnValue = _allTGScLists.Count;
            postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return returnValue;
        }

        /// <summary>
        /// Returns 0 both when no list is active and when the active list has no groups.
        /// </summary>
        public int GetTGScGroupCount()
        {
            int returnValue =0;
            postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            //Get the active TGSC List and get the number of monitored group in it.
            var activeTgsclist = _allTGScLists.Where(tgsclist => tgsclist.TGScListIsActive == 1).FirstOrDefault();
            if (activeTgsclist != null)
            {
                returnValue = activeTgsclist.TGScListMonitoredGroups.Count;
            }
            postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return returnValue;
        }

        /// <summary>
        /// Removes every stored list with the received ID; the Count check only skips the call on
        /// an empty collection.
        /// </summary>
        public void DeleteTgscList(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                if (_allTGScLists.Count > 0)
                {
                    _allTGScLists.RemoveAll(x => x.TGScListID == rcvdTgscList.TGScListID);
                }

                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
            }
        }
        
        /// <summary>
        /// Returns null when no list is flagged 1. Both ENTER and EXIT are logged before the lookup
        /// runs.
        /// </summary>
        public TgscList GetActiveTGSClistDetails()
        {
            postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return _allTGScLists.Where(x=>x.TGScListIsActive ==1).FirstOrDefault();
        }

        /// <summary>
        /// Changes the DataTable m_dtMonitoredGroups instead of the in-memory lists. By default it
        /// sets Priority on the row with the matching CDEGroupID. With removedFromMonitored true,
        /// it deletes that row and sends the deletion through m_OdbcDataAdapterMonitoredList. If no
        /// row matches, First throws, and the exception is logged.
        /// </summary>
        public void ModifyScanList(TGSGroupActions action, CDBMonitorGroupMessage monitorGroupDetals, bool removedFromMonitored = false)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);


                if (!removedFromMonitored)
                {
                    //Modify Existing
                    var monitorGroupToModify = m_dtMonitoredGroups.AsEnumerable().
                                       Where(datarow => (string)datarow["CDEGroupID"] == monitorGroupDetals.CDEGroupID).
                                       Select(dataRow => dataRow).First();

                    monitorGroupToModify["Priority"] = monitorGroupDetals.Priority;
                    // AcceptChanges marks the edited row Unchanged without an adapter Update, so a
                    // later Update on this table will not send this priority change.
                    m_dtMonitoredGroups.AcceptChanges();
                }
                else
                {

                    var monitorGroupToRemove = m_dtMonitoredGroups.AsEnumerable().
                                       Where(datarow => (string)datarow["CDEGroupID"] == monitorGroupDetals.CDEGroupID).
                                       Select(dataRow => dataRow).First();

                    monitorGroupToRemove.Delete();
                    // GetChanges(Deleted) yields only the deleted rows, so the adapter sends just
                    // the delete. AcceptChanges must follow Update: run first, it would detach the
                    // deleted row, and GetChanges would return null.
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Deleted));
                    m_dtMonitoredGroups.AcceptChanges();
                }
                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
            }
        }

        /// <summary>
        /// Finds the stored list with the received ID, builds dictionaries keyed by CDEGroupID for
        /// both the stored and received groups, and unions their keys with stored keys first. For
        /// each key it creates a new message whose Priority and ID come from the received group if
        /// present, otherwise from the stored one. Only the first result is returned: with keys
        /// enumerated in insertion order, stored [A(1), B(2)] and received [B(5), C(3)] give keys
        /// A, B, C and return A with priority 1.
        /// </summary>
        public  CDBMonitorGroupMessage CompareTGScList(TgscList rcvdTgscList, string comparisonProp = "CDEGroupID")
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
               var allTgscObjBefore =
                   (from obj in _allTGScLists where obj.TGScListID == rcvdTgscList.TGScListID select obj).FirstOrDefault();
               if (allTgscObjBefore != null)
               {
                   if (allTgscObjBefore.TGScListMonitoredGroups.Count > 0)
                   {
                       
                       // ToDictionary throws ArgumentException when either list repeats a
                       // CDEGroupID; the catch logs it and returns null.
                       var beforeListById = allTgscObjBefore.TGScListMonitoredGroups.ToDictionary(item => item.CDEGroupID);
                       var afterListById = rcvdTgscList.TGScListMonitoredGroups.ToDictionary(item => item.CDEGroupID);
                       var diffById = from id in beforeListById.Keys.Union(afterListById.Keys)
                           select new
                           {
                               before = beforeListById.ContainsKey(id) ? beforeListById[id] : null,
                               after = afterListById.ContainsKey(id) ? afterListById[id] : null,
                           } into e
                           select new  CDBMonitorGroupMessage() { Priority = (e.after ?? e.before).Priority, CDEGroupID = (e.after ?? e.before).CDEGroupID };

                       postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                       return diffById.ToList()[0];
                   }

                   postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                   // When the stored list is empty, returns the first received group. If the
                   // received list is also empty, the index throws and the method returns null.
                   return rcvdTgscList.TGScListMonitoredGroups[0];
               }

                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                // No stored list has the received ID.
                return null;
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns, in received order, the received group objects whose CDEGroupID is absent from
        /// the stored list with the same ID. SingleOrDefault throws when an ID repeats in the
        /// stored collection or group list, and the method then returns null.
        /// </summary>
        public  List<CDBMonitorGroupMessage> CompareTGScListForAddedGrps(TgscList rcvdTgscList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.success, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                var retval = new List<CDBMonitorGroupMessage>();
                var allTGScList = _allTGScLists.Where(obj => obj.TGScListID == rcvdTgscList.TGScListID).SingleOrDefault();
                if (allTGScList != null)
                {
                    foreach (CDBMonitorGroupMessage group in rcvdTgscList.TGScListMonitoredGroups)
                    {
                        var groupInDb = allTGScList.TGScListMonitoredGroups.Where(obj => obj.CDEGroupID == group.CDEGroupID).SingleOrDefault();
                        if (groupInDb == null)
                        {
                            retval.Add(group);
                        }
                    }
                    postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return retval;
                }

                postLoggertNotification(eLogMesssageType.success, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                // With no stored list for this ID, every received group counts as added, and the
                // received list object itself is returned.
                return rcvdTgscList.TGScListMonitoredGroups;
            }
            catch (Exception error)
            {
                postLoggertNotification(eLogMesssageType.error, error.ToString());
                return null;
            }
        }               
    }
}
