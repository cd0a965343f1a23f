using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Npgsql;
using ModuleLoader;
using Dispatcher.Exception;

namespace DBLayerDLL
{
    public partial class CDBLayer
    {
        /// <summary>
        /// One cell of the contacts grid: the contacts whose DisplayName contains the filter text,
        /// sorted by strColumnName and strSortOrder (the same rows ContactsDataRetreiverCount
        /// counts). Column -1 is the contact's check state; ImgGPS and ImgPresence are drawn from
        /// GPSStatus and from ClientType with PresenceStatus. Null past the last row or on error.
        /// </summary>
        public Object ContactsDataRetreiver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder, string strFilterText)
        {
            object result = null;
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                string strSort = string.IsNullOrEmpty(strColumnName) ? string.Empty : strColumnName + " " + strSortOrder;
                DataRow[] rows = m_ContactInfoDataSet.Tables["ContactTable"].Select(string.Empty, strSort).Where(row => row.Field<string>("DisplayName").ToLower().Contains((strFilterText ?? string.Empty).ToLower())).ToArray();
                if (nRowIndex < rows.Length)
                {
                    DataRow row = rows[nRowIndex];
                    CContactParams contactParams;
                    if (nColumnIndex == (int)ContactColumnIndex.CheckBoxColumn)
                    {
                        result = m_dictAllContacts.TryGetValue(row["ContactMDN"].ToString(), out contactParams) && contactParams.bIsContactChecked;
                    }
                    else if (row.Table.Columns[nColumnIndex].ColumnName == "ImgGPS")
                    {
                        int gpsStatus = row["GPSStatus"] == DBNull.Value ? (int)GpsStatus.GPS_NA : (int)row["GPSStatus"];
                        result = gpsStatus == (int)GpsStatus.GPS_OK ? m_imgGPSAvailable : gpsStatus == (int)GpsStatus.GPS_OLD ? _imgOldGps : gpsStatus == (int)GpsStatus.GPS_NA ? m_imgGPSUnAvailable : m_imgCellInfoAvailable;
                    }
                    else if (row.Table.Columns[nColumnIndex].ColumnName == "ImgPresence")
                    {
                        int clientType = row["ClientType"] == DBNull.Value ? ClientTypes.UNASSIGNED : (int)row["ClientType"];
                        result = GetClientTypeImage((ClientType)clientType, (PresenceStatusStatus)(int)row["PresenceStatus"]);
                    }
                    else
                    {
                        result = row[nColumnIndex];
                    }
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.ACTIVE);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            return result;
        }

        /// <summary>
        /// Fills the ref message from the monitored group at the position and returns 0, or returns
        /// -1 and leaves the message as it was when the position is empty.
        /// </summary>
        public int FetchMonitoredGroupDetails(int nPositionIndex, ref CDBMonitorGroupMessage tDBMonitorGroupMessage)
        {
            int nRet = -1;
            try
            {
                DataRow drGroup = m_dtMonitoredGroups.Rows.Find(nPositionIndex);
                if (null != drGroup)
                {
                    tDBMonitorGroupMessage = new CDBMonitorGroupMessage();
                    tDBMonitorGroupMessage.DispatcherID = (int)drGroup["DispatcherID"];
                    tDBMonitorGroupMessage.CDEGroupID = drGroup["CDEGroupID"].ToString();
                    tDBMonitorGroupMessage.GroupType = (int)drGroup["GroupType"];
                    tDBMonitorGroupMessage.PositionIndex = (int)drGroup["PositionIndex"];
                    tDBMonitorGroupMessage.GroupDisplayName = drGroup["GroupDisplayName"].ToString();
                    tDBMonitorGroupMessage.IsSessionActive = (int)drGroup["IsSessionActive"];
                    tDBMonitorGroupMessage.IsGroupDeleted = (int)drGroup["IsGroupDeleted"];
                    tDBMonitorGroupMessage.ActiveSessionID = drGroup["ActiveSessionID"].ToString();
                    tDBMonitorGroupMessage.Priority = (int)drGroup["Priority"];
                    if (drGroup["IsCamped"] != System.DBNull.Value)
                    {
                        tDBMonitorGroupMessage.IsCamped = (bool)drGroup["IsCamped"];
                    }
                    nRet = 0;
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.LOG_ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WinForm);
            }
            return nRet;
        }

        /// <summary>
        /// Removes the group at the position from the monitored list and the MonitoredGroups table.
        /// Returns 0 when it was removed and -1 when the position is empty or the delete fails.
        /// </summary>
        public int DeleteFromMonitoredList(int nPositionIndex)
        {
            int nRet = -1;
            try
            {
                DataRow drGroup = m_dtMonitoredGroups.Rows.Find(nPositionIndex);
                if (null != drGroup)
                {
                    drGroup.Delete();
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Deleted));
                    m_dtMonitoredGroups.AcceptChanges();
                    nRet = 0;
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.LOG_ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WinForm);
            }
            return nRet;
        }

        /// <summary>
        /// Sets the in-memory session state of the group at the position: 0 while a call is in
        /// progress, 1 when idle. A null session ID keeps the stored one; "" clears it. Returns 0,
        /// or -1 when the position is empty.
        /// </summary>
        public int UpdateMonitoredListSessionStatus(int nPositionIndex, int nSessionStatus, string strSessionID = null)
        {
            int nRet = -1;
            try
            {
                DataRow drGroup = m_dtMonitoredGroups.Rows.Find(nPositionIndex);
                if (null != drGroup)
                {
                    drGroup["IsSessionActive"] = nSessionStatus;
                    if (strSessionID != null)
                    {
                        drGroup["ActiveSessionID"] = strSessionID;
                    }
                    // Only local columns changed, so there is nothing to write to the database.
                    drGroup.AcceptChanges();
                    nRet = 0;
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.LOG_ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WinForm);
            }
            return nRet;
        }

        /// <summary>
        /// Marks the GPS fix of every activated contact older than GPSEXPIRY minutes as GPS_OLD and
        /// returns their MDNs as a JSON array, or null when no fix expired since the last call.
        /// </summary>
        public String GetGPSExpiredMDNs()
        {
            string strJson = null;
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                DateTime expiryLimit = DateTime.UtcNow.AddMinutes(-Convert.ToInt32(GetParamValue("GPSEXPIRY")));
                DataRow[] expiredRows = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(row => row["IsActivated"] != DBNull.Value && (int)row["IsActivated"] == (int)CIPAStatus.IPA_ACTIVATED
                    && row["LastGPSTime"] != DBNull.Value && row.Field<DateTime>("LastGPSTime") <= expiryLimit
                    && (row["GPSStatus"] == DBNull.Value || (int)row["GPSStatus"] != (int)GpsStatus.GPS_OLD)).ToArray();
                foreach (DataRow row in expiredRows)
                {
                    row["GPSStatus"] = (int)GpsStatus.GPS_OLD;
                }
                // As at start-up, the expired state is kept in memory only.
                m_ContactInfoDataSet.AcceptChanges();
                if (expiredRows.Length > 0)
                {
                    strJson = m_tJSONSerializer.Serialize(expiredRows.Select(row => row["ContactMDN"].ToString()).ToArray());
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, e.ToString());
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            return strJson;
        }

        /// <summary>
        /// Removes the contacts that were deleted while in a call (marked in the active call list)
        /// once their call is over.
        /// </summary>
        public void RemoveDeletedContacts()
        {
            foreach (string mdn in dtActiveCallList.Select(IsMarkAsDeleted + " = true").Select(row => row[ID].ToString()).ToList())
            {
                if (m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(mdn) != null && DeleteContact(mdn) == 0)
                {
                    DeleteCallInfoFromActiveCallList(mdn);
                }
            }
        }

        /// <summary>
        /// Removes the groups that were deleted while in a call (marked in the active call list)
        /// once their call is over.
        /// </summary>
        public void RemoveDeletedGroups()
        {
            foreach (string groupID in dtActiveCallList.Select(IsMarkAsDeleted + " = true").Select(row => row[ID].ToString()).ToList())
            {
                if (m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(groupID) != null && DeleteGroupInfo(groupID) == 0)
                {
                    DeleteCallInfoFromActiveCallList(groupID);
                }
            }
        }

        /// <summary>
        /// Sets the action status (parked, completed, ...) of one alert in memory and in the Alerts
        /// table. Returns 0, or -1 when the alert is unknown or the update fails.
        /// </summary>
        public int UpdateAlerts(long nAlertID, int nActionStatus)
        {
            return UpdateAlerts(new List<long> { nAlertID }, nActionStatus);
        }

        /// <summary>
        /// Sets the same action status on several alerts in one database update. Returns 0, or -1
        /// when an alert is unknown or the update fails.
        /// </summary>
        public int UpdateAlerts(List<long> nAlertID, int nActionStatus)
        {
            int returnCode = -1;
            m_tMutexIPA.WaitOne();
            try
            {
                List<DataRow> rows = nAlertID.Select(id => m_OdbcDataTableIPA.Rows.Find(id)).ToList();
                if (!rows.Contains(null))
                {
                    rows.ForEach(row => row["ActionStatus"] = nActionStatus);
                    DataTable changes = m_OdbcDataTableIPA.GetChanges(DataRowState.Modified);
                    if (changes != null)
                    {
                        m_OdbcDataAdapterIPA.Update(changes);
                    }
                    m_OdbcDataTableIPA.AcceptChanges();
                    returnCode = 0;
                }
            }
            catch (Exception e)
            {
                m_OdbcDataTableIPA.RejectChanges();
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
            }
            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }
            return returnCode;
        }

        /// <summary>
        /// Expires the call alerts that have blinked for blink_expiry_time_in_minutes, except those
        /// of groups with a call in progress (InCallGroupIds). The position of each expired
        /// monitored group goes into tMonitercallAlertExpired, the session of each other expired
        /// alert into tNonMonitercallAlertExpired. Returns the number expired, or -1 on error.
        /// </summary>
        public int UpdateCallAlertExpiry(ref ArrayList tMonitercallAlertExpired, ref ArrayList tNonMonitercallAlertExpired, List<string> InCallGroupIds, BlinkExpiryTypes blinkExpiryItems)
        {
            postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " " + blinkExpiryItems);
            int nRetVal = -1;
            m_tMutexCallNotification.WaitOne();
            try
            {
                DateTime expiryLimit = DateTime.Now.ToUniversalTime().AddMinutes(-CallAlertExpiryTime);
                DataRow[] expiredRows = m_OdbcDataTableCallNotification.Select("IsExpired = false").Where(row => row["BlinkStartTime"] != DBNull.Value
                    && row.Field<DateTime>("BlinkStartTime") <= expiryLimit && !InCallGroupIds.Contains(row["CDEGroupID"].ToString())).ToArray();
                foreach (DataRow row in expiredRows)
                {
                    row["IsExpired"] = true;
                    int nPositionIndex = IsGroupMonitored(row["CDEGroupID"].ToString());
                    if (nPositionIndex != 0)
                    {
                        tMonitercallAlertExpired.Add(nPositionIndex);
                    }
                    else
                    {
                        tNonMonitercallAlertExpired.Add(row["SessionID"].ToString());
                    }
                }
                if (expiredRows.Length > 0)
                {
                    // IsExpired is written to the database, then the rows leave the in-memory table.
                    m_OdbcDataAdapterCallNotification.Update(m_OdbcDataTableCallNotification.GetChanges(DataRowState.Modified));
                    foreach (DataRow row in expiredRows)
                    {
                        row.Delete();
                    }
                    m_OdbcDataTableCallNotification.AcceptChanges();
                }
                nRetVal = expiredRows.Length;
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_PROD, e.ToString());
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            return nRetVal;
        }

        /// <summary>
        /// A deep copy of a TGSc list, so the cached list does not share objects with the caller's.
        /// </summary>
        private TgscList CopyObject(TgscList tgscList)
        {
            return m_tJSONSerializer.Deserialize<TgscList>(m_tJSONSerializer.Serialize(tgscList));
        }

        /// <summary>
        /// Runs the UPDATE_MAP_SETTINGS command the caller prepared. Returns 0, or -1 on a database
        /// error.
        /// </summary>
        public int UpdateMapSettings(NpgsqlCommand dbCommand)
        {
            return Convert.ToInt32(ExecuteOneTimeCommand(dbCommand, QueryType.UPDATE));
        }
    }
}
