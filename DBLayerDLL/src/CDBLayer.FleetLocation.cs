/*
 * Keeps three pending lists of MDNs whose presence, location or GPS status changed, and turns the
 * matching rows of the in-memory contact table into a JSON array of members for the map.
 * SetFleetMembersUpdatedLocation fills the lists under one mutex.
 * GetConsolidatedFleetMembersUpdatedPresenceLocation drains them under that same mutex.
 * GetFleetMembersUpdatedLocation then reads the contact table under a second mutex, taken only
 * after the first is released. Other methods build SQL filter fragments for alert and call logs,
 * read location tracks and contacts through shared command, connection and reader fields, and keep
 * the in-memory monitored-groups table in step with a scan list through its data adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Configuration;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Collections;
using System.Security.Cryptography;
using Npgsql;

using Dispatcher.Exception;
using ModuleLoader;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region Members

        // Retrieves the member Names along with the URIs and the last Location
        public void GetFleetMembersUpdatedLocation(ref int updatedPresenceListCount,ref string jsonMDNLocation)
        {
            // Both outputs are reset first. The count is then set by the drain call, while the
            // JSON stays empty unless at least one contact row is serialized.
            jsonMDNLocation = string.Empty;
            updatedPresenceListCount = 0;
            List<string> updatedContactList = new List<string>();
            List<string> unionMDNListToMap = new List<string>();
            // Draining empties the pending lists, so each recorded change is reported once. An MDN
            // changed only in GPS status adds to the count but is not in the union. Example:
            // presence {A}, location {A, B} and GPS {C} give a count of 2 and a union of {A, B}.
            GetConsolidatedFleetMembersUpdatedPresenceLocation(ref updatedPresenceListCount, ref unionMDNListToMap);
            if ((unionMDNListToMap != null) && (unionMDNListToMap.Count != 0))
            {
                // The contact table is read under its own mutex. The pending-list mutex was
                // already released by the drain call, so the two are never held together here.
                m_tMutexContactRetreiver.WaitOne();
                try
                {
                    // Picks every contact row whose ContactMDN is in the union. MDNs with no
                    // contact row are simply absent from the result.
                    DataRow [] contactList = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(row => unionMDNListToMap.Contains(row["ContactMDN"].ToString())).Select(row => row).ToArray();
                    if ((contactList == null) || (contactList.Length == 0))
                    {
                        // Returning inside the try still runs the finally block, so the mutex is
                        // released and the exit trace is logged.
                        return;
                    }
                    List<MemberInfo> ContactList = new List<MemberInfo>();
                
                    // Formatters for time and date
                    string strDateFormat = GetParamValue("DATEFORMAT").ToString();
                    string strTimeFormat = GetParamValue("TIMEFORMAT").ToString();                

                    foreach (DataRow contactinfo in contactList)
                    {
                        MemberInfo currentContact = new MemberInfo();
                        // Coordinates are copied as the stored text. Field<int> for GPSStatus, and
                        // for PresenceStatus below, throws on a null cell; that lands in the catch
                        // and leaves the JSON empty.
                        currentContact.LocationInfo.LAT = contactinfo.Field<string>("LastValidlatitude");
                        currentContact.LocationInfo.LON = contactinfo.Field<string>("LastValidLongitude");
                        currentContact.LocationInfo.Type = contactinfo.Field<int>("GPSStatus");
                        // A null LastGPSTime leaves TimeStamp unset instead of failing the
                        // Field<DateTime> read.
                        if (contactinfo["LastGPSTime"] != System.DBNull.Value)
                        {
                            DateTime gpsDateTime = contactinfo.Field<DateTime>("LastGPSTime");
                            // ToLocalTime treats a value of unspecified kind as UTC, so a stored
                            // UTC time is shown in the machine's time zone.
                            currentContact.LocationInfo.TimeStamp = gpsDateTime.ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);
                        }

                        {
                            currentContact.MemberURI = contactinfo.Field<string>("ContactMDN");
                            currentContact.MemberName = contactinfo.Field<string>("DisplayName");
                            // Maps the numeric presence code to text: 0 is OFFLINE, 1 is DND and 2
                            // is AVAILABLE. Any other code leaves PresenceStatus untouched by this
                            // method.
                            switch (contactinfo.Field<int>("PresenceStatus"))
                            {
                                case 0:
                                    currentContact.PresenceStatus = "OFFLINE";
                                    break;
                                case 1:
                                    currentContact.PresenceStatus = "DND";
                                    break;
                                case 2:
                                    currentContact.PresenceStatus = "AVAILABLE";
                                    break;
                                default:
                                    break;
                            }

                            ContactList.Add(currentContact);
                            // updatedContactList holds only MDNs found in the contact table, and
                            // it is what UpdateOndemandStatusAndLocaltime receives.
                            updatedContactList.Add(currentContact.MemberURI);
                        }
                       
                    }
                    if (ContactList.Count > 0)
                    {
                        // JavaScriptSerializer writes the MemberInfo array, including each nested
                        // LocationInfo, as one JSON string.
                        jsonMDNLocation = m_tJSONSerializer.Serialize(ContactList.ToArray());
                    }
                    // Called with the MDNs just serialized, while the contact mutex is still held.
                    UpdateOndemandStatusAndLocaltime(updatedContactList);
                    postLoggertNotification(eLogMesssageType.Debug, "Json String MDNCount = " + ContactList.Count);

                }
                catch (Exception e)
                {
                    // A failure is only logged. The drained MDNs are not put back in the pending
                    // lists, so they come up again only after a new change is recorded.
                    postLoggertNotification(eLogMesssageType.Fatal, e.ToString());
                    ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.LogOnly);
                }
                finally
                {
                    m_tMutexContactRetreiver.ReleaseMutex();
                    postLoggertNotification(eLogMesssageType.Trace, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                }
            
            }
        }


        // Records the MDN in the lists of changed presence, location and GPS status
        private void SetFleetMembersUpdatedLocation(MdnInfoChangedStatus mdnInfoChangedStatus, string updatedMDN)
        {
            postLoggertNotification(eLogMesssageType.Trace, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // One mutex guards all three pending lists, and the drain method takes the same one.
            // An MDN recorded here therefore falls wholly into either the current drain or the
            // next one.
            _mutexUpdatedPresenceLocationMDNList.WaitOne();
            try
            {
               // Each flag is checked on its own, so one call can put an MDN into several lists.
               // Repeated calls add duplicates, and the drain count includes them.
               if (mdnInfoChangedStatus._isPresenceChanged)
                {
                _presenceUpdatedMDNList.Add(updatedMDN);
                }
                if (mdnInfoChangedStatus._isLocationChanged)
                {
                    _locationUpdatedMDNList.Add(updatedMDN);
                }
                if (mdnInfoChangedStatus._isGpsStatusChanged)
                {
                    _gpsStatusUpdatedMDNList.Add(updatedMDN);
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.Fatal, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.LogOnly);
            }
            finally
            {
                _mutexUpdatedPresenceLocationMDNList.ReleaseMutex();
                postLoggertNotification(eLogMesssageType.Trace, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        // Returns the union of the location and presence updated MDNs and clears the pending lists
        private void GetConsolidatedFleetMembersUpdatedPresenceLocation(ref int updatedPresenceListCount, ref List<string> unionMDNListToMap)
        {
            postLoggertNotification(eLogMesssageType.Trace, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _mutexUpdatedPresenceLocationMDNList.WaitOne();
            try
            {
               
                // Presence and GPS-status entries are summed without removing duplicates. An MDN
                // in both lists, or recorded twice, counts more than once.
                updatedPresenceListCount = _presenceUpdatedMDNList.Count+ _gpsStatusUpdatedMDNList.Count;
                // Union yields each MDN once, location entries first, and leaves out MDNs found
                // only in the GPS-status list.
                unionMDNListToMap = _locationUpdatedMDNList.Union(_presenceUpdatedMDNList).ToList();
                postLoggertNotification(eLogMesssageType.Debug, "Presence & Gps Updated Count = "+ updatedPresenceListCount 
                    + "\tLocation Updated MDN Count = "+ _locationUpdatedMDNList.Count +"\tCosolidated MDN Count="+unionMDNListToMap.Count);
                // All three lists are cleared while the mutex is still held, so a change recorded
                // after this point waits for the next drain.
                _presenceUpdatedMDNList.Clear();
                _locationUpdatedMDNList.Clear();
                _gpsStatusUpdatedMDNList.Clear();
            }
            catch (Exception e)
            {
                // If an exception is caught before the clears run, the entries stay pending for
                // the next drain.
                postLoggertNotification(eLogMesssageType.Fatal, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.LogOnly);
            }
            finally
            {
                _mutexUpdatedPresenceLocationMDNList.ReleaseMutex();
                postLoggertNotification(eLogMesssageType.Trace, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds extra WHERE text for alert-log queries. Every fragment begins with AND, so the
        /// caller must append it after an existing condition. The history clause is always present
        /// and keeps rows marked as history or with ActionStatus 3. Example: AlertType PTTAlert and
        /// Direction Outbound with no dates give the history clause, then AND "AlertType" = 2, then
        /// AND "IsIncoming" = 'false'.
        /// </summary>
        private string ConstructAlertsFilter(AlertLogsFilterParams alertLogsFilterParams)
        {
            string whereCondition = string.Empty;
            whereCondition = "AND (\"IsHistory\"='true' OR \"ActionStatus\" = 3) ";
            if (alertLogsFilterParams.FromDate != null)
            {
                // Dates are written as 24-hour text with no time zone and compared against
                // "AlertTimeStamp". Both bounds are inclusive.
                whereCondition += "AND \"AlertTimeStamp\" >= '" + alertLogsFilterParams.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            if (alertLogsFilterParams.ToDate != null)
            {
                whereCondition += "AND \"AlertTimeStamp\" <= '" + alertLogsFilterParams.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            // Emergency, PTTAlert, NoResponse, AMBE and LowBattery map to codes 1 to 5 in that
            // order. Any other value besides All adds no type clause.
            if (alertLogsFilterParams.AlertType != AlertTypes.All)
            {
                if (alertLogsFilterParams.AlertType == AlertTypes.Emergency)
                {
                    whereCondition += "AND \"AlertType\" = 1 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.PTTAlert)
                {
                    whereCondition += "AND \"AlertType\" = 2 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.NoResponse)
                {
                    whereCondition += "AND \"AlertType\" = 3 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.AMBE)
                {
                    whereCondition += "AND \"AlertType\" = 4 ";
                }
                else if (alertLogsFilterParams.AlertType == AlertTypes.LowBattery)
                {
                    whereCondition += "AND \"AlertType\" = 5 ";
                }
            }
            if (alertLogsFilterParams.Direction != Direction.All)
            {
                if (alertLogsFilterParams.Direction == Direction.Inbound)
                {
                    whereCondition += "AND \"IsIncoming\" = 'true' ";
                }
                else if (alertLogsFilterParams.Direction == Direction.Outbound)
                {
                    whereCondition += "AND \"IsIncoming\" = 'false' ";
                }
            }
            return whereCondition;
        }

        /// <summary>
        /// Has the same shape as the alert filter but no fixed clause. With no dates, CallType All
        /// and Direction All, it returns an empty string.
        /// </summary>
        private string ConstructCallFilter(CallLogsFilterParams callLogsFilterParams)
        {
            string whereCondition = string.Empty;
            if (callLogsFilterParams.FromDate != null)
            {
                // Plain assignment works here because whereCondition is still empty at this point.
                whereCondition = "AND \"CallTimeStamp\" >= '" + callLogsFilterParams.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            if (callLogsFilterParams.ToDate != null)
            {
                whereCondition += "AND \"CallTimeStamp\" <= '" + callLogsFilterParams.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            // Private, Emergency, Remote and PublicCall map to 1, 2, 3 and 5. Any other non-All
            // type adds nothing.
            if (callLogsFilterParams.CallType != CallTypes.All)
            {
                if (callLogsFilterParams.CallType == CallTypes.Private)
                {
                    whereCondition += "AND \"CallType\" = 1 ";
                }
                else if (callLogsFilterParams.CallType == CallTypes.Emergency)
                {
                    whereCondition += "AND \"CallType\" = 2 ";
                }
                else if (callLogsFilterParams.CallType == CallTypes.Remote)
                {
                    whereCondition += "AND \"CallType\" = 3 ";
                }
                else if (callLogsFilterParams.CallType == CallTypes.PublicCall)
                {
                    whereCondition += "AND \"CallType\" = 5 ";
                }
            }
            // Inbound and Outbound test the IsIncoming flag, while All leaves direction
            // unfiltered.
            if (callLogsFilterParams.Direction != Direction.All)
            {
                if (callLogsFilterParams.Direction == Direction.Inbound)
                {
                    whereCondition += "AND \"IsIncoming\" = 'true' ";
                }
                else if (callLogsFilterParams.Direction == Direction.Outbound)
                {
                    whereCondition += "AND \"IsIncoming\" = 'false' ";
                }
            }
            return whereCondition;
        }

        #endregion

       

        // Returns the Adhoc Group Member List
        public System.Collections.ArrayList GetLocalGroupMembersName(string localGroupID)
        {
            // Reads the cached ad hoc group member table, not the database. A blank id, no
            // matching rows or any exception all return null rather than an empty list.
            try
            {
                ArrayList provisionedMemberList = new ArrayList();

                if (!string.IsNullOrEmpty(localGroupID))
                {
                    // Convert.ToInt64 runs for every row and throws on a non-numeric id, which the
                    // catch turns into null. A null ADGroupID cell also throws through
                    // Field<long>.
                    provisionedMemberList.AddRange(m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => row.Field<long>("ADGroupID") == Convert.ToInt64(localGroupID)).Select(col => col.Field<string>("MemberDisplayName")).ToList());
                }
                if (provisionedMemberList.Count > 0)
                {
                    return provisionedMemberList;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        // Returns the Adhoc Group Member List
        public System.Collections.ArrayList GetLocalGroupMembersMDN(string localGroupID)
        {
            try
            {
                ArrayList provisionedMemberList = new ArrayList();

                if (!string.IsNullOrEmpty(localGroupID))
                {
                    // Uses the same filter as GetLocalGroupMembersName but selects GroupMember, so
                    // both methods list a group's rows in the same table order.
                    provisionedMemberList.AddRange(m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => row.Field<long>("ADGroupID") == Convert.ToInt64(localGroupID)).Select(col => col.Field<string>("GroupMember")).ToList());
                }
                if (provisionedMemberList.Count > 0)
                {
                    return provisionedMemberList;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }   

        // Converts UTC time to local time zone for message
        private DateTime GetLocalTime(DateTime utcTime)
        {
            // If parsing below fails, this input value is what gets returned.
            DateTime recdDateTime = utcTime;

            // The round trip through ToString drops the DateTime kind and any fraction of a
            // second. The parsed value therefore has unspecified kind, and ToLocalTime converts it
            // as if it were UTC. A failed parse leaves nonUTCTime at DateTime.MinValue, and the
            // year check then keeps the input as it was.
            DateTime.TryParse(utcTime.ToString(), out DateTime nonUTCTime);

            if (nonUTCTime.Year != (DateTime.MinValue).Year)
            {
                recdDateTime = nonUTCTime.ToLocalTime();
            }
            return recdDateTime;
        }

        /// <summary>
        /// Reads the stored track for one MDN from "LocationData", optionally bounded by start and
        /// end dates, and returns it as coordinates in time order. The MDN is passed as a
        /// parameter, while the date bounds are written into the query text. A null MDN is sent as
        /// an empty string.
        /// </summary>
        public ModuleLoader.TrackContact GetLocationInformation(TrackParams trackParams)
        {
            try
            {
                string whereCondition = "";
                string orderByCondition = " ORDER BY \"LocTimeStamp\" ASC";
                string queryString;
                if (trackParams.StartDate != null)
                {
                    whereCondition += "AND \"LocTimeStamp\" >= '" + trackParams.StartDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                }
                if (trackParams.EndDate != null)
                {
                    whereCondition += "AND \"LocTimeStamp\" <= '" + trackParams.EndDate.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                }

                ModuleLoader.TrackContact contactDetails = new ModuleLoader.TrackContact();
                contactDetails.MDN = trackParams.MDN;
                contactDetails.Name = trackParams.Name;
                contactDetails.ContactCoorinates = new List<Coordinates>();
                queryString = "SELECT \"LATITUDE\", \"LONGITUDE\", \"PresenceStatus\", \"LocTimeStamp\", \"MCC\" " + "FROM \"LocationData\" WHERE " + "\"ContactMDN\" = @ContactMDN " + whereCondition + orderByCondition;

                // The command, connection and reader are fields shared with the other query
                // methods here, so leftover parameters are cleared before this query adds its own.
                _odbcCommand.CommandText = queryString;
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("ContactMDN", trackParams.MDN ?? string.Empty);
                _odbcConnection.Open();
                _odbcDataReader = _odbcCommand.ExecuteReader();
                while (_odbcDataReader.Read())
                {
                    Coordinates contactLocation = new Coordinates();
                    contactLocation.Latitude = _odbcDataReader["LATITUDE"].ToString();
                    contactLocation.Longitude = _odbcDataReader["LONGITUDE"].ToString();
                    // The MCC column decides the location type: 0 means GPS and anything else
                    // means cell info. The cast throws if the column is null.
                    Int32 locationType = (int)_odbcDataReader["MCC"];
                    // The timestamp passes through GetLocalTime and is kept as text in the default
                    // local format, which the sort below parses back.
                    contactLocation.TimeStamp = this.GetLocalTime((DateTime)_odbcDataReader["LocTimeStamp"]).ToString();
                    contactLocation.PresenceStatus = _odbcDataReader["PresenceStatus"].ToString();
                    // Points missing latitude, longitude or time are skipped. A null column reads
                    // as an empty string through ToString, so null coordinates are excluded as
                    // well.
                    if ((!string.IsNullOrEmpty(contactLocation.Latitude)) && (!string.IsNullOrEmpty(contactLocation.Longitude)) && (!string.IsNullOrEmpty(contactLocation.TimeStamp)))
                    {
                        if (string.IsNullOrEmpty(contactLocation.PresenceStatus))
                        {
                            contactLocation.PresenceStatus = "";
                        }
                        contactDetails.ContactCoorinates.Add(contactLocation);
                    }
                    if (locationType == 0)
                    {
                        contactLocation.LocationType = "GPS";
                    }
                    else
                    {
                        contactLocation.LocationType = "Cell Info";
                    }
                }
                // The points are kept in time order (the TimeStamp text is parsed back, so the
                // order does not depend on how the date is formatted).
                contactDetails.ContactCoorinates = contactDetails.ContactCoorinates.OrderBy(x => DateTime.Parse(x.TimeStamp)).ToList();

                return contactDetails;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The connection is closed even when reading throws, since a later Open on an
                // already open connection would fail. The reader field is cleared so no later
                // method sees this one.
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
                _odbcDataReader = null;
            }
        }

        // Returns a list containing the Group Details
        public List<GroupDetails> GetGroupInformation()
        {
            // Works from the cached PreArrangedGroup table without a database call. It returns an
            // empty list, not null, when no group is active, and Field<bool> throws on a null
            // IsActivated cell.
            List<GroupDetails> groupinfolist = new List<GroupDetails>();

            // Select the active groups from the data set
            DataRow[] Activegroups = m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where(row => row.Field<bool>("IsActivated")).OrderBy(col => col["GroupDisplayName"]).ToArray();
            if (Activegroups.Length > 0)
            {
                foreach (DataRow group in Activegroups)
                {

                    GroupDetails ginfo = new GroupDetails();
                    ginfo.GroupID = group["GroupID"].ToString();
                    ginfo.GroupName = group["GroupDisplayName"].ToString();
                    groupinfolist.Add(ginfo);
                }
            }

            return groupinfolist;
        }

        // Returns the distinct contacts that have location data
        
        public List<ContactNames> GetContactInformation()
        {
            try
            {
               
                // The left join keeps MDNs that have location data but no contact row; their
                // DisplayName is null, and the loop replaces it with the MDN. DISTINCT applies to
                // the MDN and name pair, so an MDN joined to two contact rows with different names
                // comes back twice. PostgreSQL sorts null names last in ascending order.
                List<ContactNames> contactinfolist = new List<ContactNames>();
                _odbcCommand.CommandText = "SELECT DISTINCT (\"LocationData\".\"ContactMDN\"), \"ContactTable\".\"DisplayName\" FROM \"LocationData\" " +
                    "LEFT OUTER JOIN  \"ContactTable\" ON \"LocationData\".\"ContactMDN\" = \"ContactTable\".\"ContactMDN\" ORDER BY \"ContactTable\".\"DisplayName\"";
                // Clearing the shared command's parameters keeps values from an earlier query off
                // this one.
                _odbcCommand.Parameters.Clear();
                _odbcConnection.Open();
                _odbcDataReader = _odbcCommand.ExecuteReader();
                while (_odbcDataReader.Read())
                {
                    ContactNames contactinfo = new ContactNames();
                    contactinfo.Name = _odbcDataReader["DisplayName"].ToString();
                    contactinfo.MDN = _odbcDataReader["ContactMDN"].ToString();
                    if (string.IsNullOrEmpty(contactinfo.Name))
                    {
                        contactinfo.Name = contactinfo.MDN;
                    }
                    contactinfolist.Add(contactinfo);
                }

                return contactinfolist;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_odbcConnection.State != System.Data.ConnectionState.Closed)
                {
                    _odbcConnection.Close();
                }
                _odbcDataReader = null;
            }
        }


        public void UpdateBackupInfo(string id, string strBackupLocation, string version)
        {
            try
            {
                // The backup time is the current UTC time, written into the statement text.
                // Location, version and id go in as parameters, with null sent as an empty string.
                _odbcConnection.Open();
                DateTime d;
                d = DateTime.UtcNow;
                string cur = d.ToString("yyyy-MM-dd HH:mm:ss");
                // BackupID is cast to text so the id string can be compared whatever the column's
                // type. When no row matches, nothing is updated and no error is raised.
                _odbcCommand.CommandText = "UPDATE \"BackupLogs\" SET \"BackupTime\"='" + cur + "', \"BackupLocation\"=@BackupLocation, \"Version\"=@Version  WHERE \"BackupID\"::text=@BackupID";
                _odbcCommand.Parameters.Clear();
                _odbcCommand.Parameters.AddWithValue("BackupLocation", strBackupLocation ?? string.Empty);
                _odbcCommand.Parameters.AddWithValue("Version", version ?? string.Empty);
                _odbcCommand.Parameters.AddWithValue("BackupID", id ?? string.Empty);
                _odbcCommand.ExecuteNonQuery();
            }
            finally
            {
                // There is no catch here, so errors reach the caller after the connection is
                // closed.
                _odbcConnection.Close();
            }
        }

        // Updates the Camped group in the Database
        public void UpdateCampedInMonitoredGroups()
        {
            postLoggertNotification(eLogMesssageType.Trace, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Only the first row with IsCamped true is cleared. If no row is camped, the
                // method just logs and returns.
                DataRow row = m_dtMonitoredGroups.AsEnumerable().Where(row1 => row1.Field<bool>("IsCamped")).FirstOrDefault();

                if (row != null)
                {
                    postLoggertNotification(eLogMesssageType.Trace, "Setting camped group to false. Name: " + row["GroupDisplayName"]);
                    row["IsCamped"] = false;
                    // GetChanges(Modified) sends just this change through the adapter.
                    // AcceptChanges then marks it as saved so it is not sent again.
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Modified));
                    m_dtMonitoredGroups.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller cannot tell whether the database
                // was updated.
                postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
            postLoggertNotification(eLogMesssageType.Trace, "END::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        // Updates the scanList in the Database
        public void UpdateScanListInMonitorGroups(List<CDBMonitorGroupMessage> scanList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.Trace, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // The cast to string throws on a null CDEGroupID, and that lands in the catch.
                List<string> currentvalues = m_dtMonitoredGroups.AsEnumerable().Select(row => (string)row["CDEGroupID"]).ToList();

                // Any group in scanList that is not already monitored triggers a full rebuild;
                // otherwise only priorities change. Example: monitored {A, B} with scanList {A, C}
                // rebuilds, while scanList {A} keeps B and updates A's priority.
                int newGroupCount = scanList.Where(obj => !currentvalues.Contains(obj.CDEGroupID)).ToList().Count;

                if (newGroupCount > 0)
                {
                    LoadNewScanlist(scanList);
                }
                else
                {
                    foreach (var group in scanList)
                    {
                        DataRow row = m_dtMonitoredGroups.AsEnumerable().Where(row1 => row1["CDEGroupID"].ToString() == group.CDEGroupID).FirstOrDefault();

                        if (row != null)
                        {
                            // Priorities are set only in the in-memory table. AcceptChanges then
                            // marks the rows unchanged without an adapter Update, so this branch
                            // sends nothing to the database.
                            row["Priority"] = group.Priority;
                        }
                    }
                    m_dtMonitoredGroups.AcceptChanges();
                }

                postLoggertNotification(eLogMesssageType.Trace, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Replaces all monitored groups with at most the first sixteen entries of scanList,
        /// writing the deletes and then the inserts through the monitored-list adapter.
        /// </summary>
        private void LoadNewScanlist(List<CDBMonitorGroupMessage> scanList)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.Trace, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                postLoggertNotification(eLogMesssageType.Debug, "Total old groups: " + m_dtMonitoredGroups.Rows.Count);

                // Each row is deleted, pushed to the database and accepted one at a time.
                // AcceptChanges removes the deleted row from Rows, which lets Rows[0] move on to
                // the next row and lets the loop end.
                while (m_dtMonitoredGroups.Rows.Count > 0)
                {
                    m_dtMonitoredGroups.Rows[0].Delete();
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Deleted));
                    m_dtMonitoredGroups.AcceptChanges();
                }

                postLoggertNotification(eLogMesssageType.Debug, "All old groups removed");

                // If GetDispatcherID returns zero, the DispatcherID member is used instead.
                int dispatcherID = GetDispatcherID() != 0 ? GetDispatcherID() : DispatcherID;

                // Positions follow scanList order starting at 1. A group missing from
                // m_OdbcDataTableGroupsInfo is skipped but still uses up its position and its
                // place among the sixteen. Example: with 20 entries and the third unknown, rows
                // get positions 1, 2 and 4 to 16, fifteen rows in all.
                for (int groupPosition = 1; groupPosition <= scanList.Count && groupPosition <= 16; ++groupPosition)
                {
                    CDBMonitorGroupMessage scannedGroup = scanList[groupPosition - 1];
                    DataRow groupRow = m_OdbcDataTableGroupsInfo.AsEnumerable().Where(obj => obj["GroupID"].ToString() == scannedGroup.CDEGroupID).FirstOrDefault();
                    if (groupRow != null)
                    {
                        DataRow newRow = m_dtMonitoredGroups.NewRow();
                        // New rows start with no active session, not camped, and with
                        // IsSessionActive set to 1. The display name comes from the group table,
                        // not from the scan message.
                        newRow["ActiveSessionID"] = string.Empty;
                        newRow["CDEGroupID"] = scannedGroup.CDEGroupID;
                        newRow["DispatcherID"] = dispatcherID;
                        newRow["GroupDisplayName"] = groupRow["GroupDisplayName"].ToString();
                        newRow["GroupType"] = scannedGroup.GroupType;
                        newRow["IsCamped"] = false;
                        newRow["IsGroupDeleted"] = scannedGroup.IsGroupDeleted;
                        newRow["IsSessionActive"] = 1;
                        newRow["PositionIndex"] = groupPosition;
                        newRow["Priority"] = scannedGroup.Priority;
                        m_dtMonitoredGroups.Rows.Add(newRow);
                    }
                }

                if (m_dtMonitoredGroups.Rows.Count > 0)
                {
                    postLoggertNotification(eLogMesssageType.Debug, "Updating new groups to DB");
                    // Only the added rows are sent. If no entry matched the group table, the
                    // monitored table stays empty after the deletes above.
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Added));
                    m_dtMonitoredGroups.AcceptChanges();
                }
                else
                {
                    postLoggertNotification(eLogMesssageType.Debug, "No groups found to update to DB");
                }

                postLoggertNotification(eLogMesssageType.Trace, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the table may be left with some old rows deleted
                // and no new ones written.
                postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

       
    }
}
