/*
 * Keeps two in-memory tables in step with the database through ODBC data adapters: the contact
 * table held in m_ContactInfoDataSet and the monitored-group table m_dtMonitoredGroups. Each write
 * method edits rows in memory, sends only the rows in the chosen change state to its adapter, then
 * calls AcceptChanges so the same edits are not sent again. Contact methods that write run under
 * m_tMutexContactRetreiver and lookups on the call-notification table run under
 * m_tMutexCallNotification, while the monitored-list methods take no lock. Alongside the contact
 * rows, m_dictAllContacts and the counter m_nTotalContacts track contacts by MDN and are adjusted
 * as rows are added, reactivated or deleted. A DBConcurrencyException from the contact writes
 * leads to PrepareContactHandling; other errors are logged and, in most methods, also shown in a
 * WinForm dialog.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Net.Configuration;
using System.Data;
using Npgsql;
using System.Data.Odbc;
using System.Data.Common;
using System.Web.Script.Serialization;
using ModuleLoader;

#endregion Namespace

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {

        #region Public Methods

        /// <summary>
        /// Sends every added, modified and deleted row of ContactTable to the database in one
        /// adapter call. It returns 0 on every path; failures are only logged, never reported to
        /// the caller.
        /// </summary>
        public int UpdateContactsIntoDB()
        {
            int nRetval = 0;
            // The same mutex guards every contact write in this class, so a batch flush cannot
            // interleave with a per-contact update that is editing rows.
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                // GetChanges returns a copy holding just the pending rows, so the adapter marks
                // only that copy as accepted. When nothing is pending GetChanges yields null, and
                // the resulting exception from Update falls through to the general catch below,
                // where it is only logged.
                m_OdbcDataAdapterContacts.Update(m_ContactInfoDataSet.Tables["ContactTable"].GetChanges(DataRowState.Modified | DataRowState.Added | DataRowState.Deleted));
                // Needed because the adapter worked on a copy: without this the live rows stay
                // Added/Modified/Deleted and the next flush would send them again. Rows marked
                // Deleted are removed from the table at this point.
                m_ContactInfoDataSet.Tables["ContactTable"].AcceptChanges();
            }
            catch (DBConcurrencyException dbConEx)
            {
                // The adapter raises DBConcurrencyException when a command affects no rows; in
                // that case AcceptChanges above has not run, so the in-memory changes are still
                // pending.
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, "DBConcurrencyException while UpdateContactsIntoDB " + dbConEx.ToString());
                //The datatable are already update. refresh the table adapter and data table.
                PrepareContactHandling();
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
            }
            finally
            {
                // Released in finally so that an exception cannot leave the mutex held and block
                // every later WaitOne on this lock.
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            return nRetval;
        }

        /// <summary>
        /// Hands out the live data set instance itself, not a snapshot, so any reads or edits by
        /// the caller act on the same rows the methods here change.
        /// </summary>
        public DataSet GetContactDataSet()
        {
            return m_ContactInfoDataSet;
        }


        /***********************************************
    * Function : UpdateContactInfoIntoDB
    * Description : This method will update the contacts into DB
    * Parameters : 
    * params                  Variable                   Type                                 Description
    *   1.                      tContactMessage        ModuleLoader.CDBContactMessage          DB contact message
    * 
    * Usage : int nReturn = pDBLayerObj.UpdateContactInfoIntoDB(ref tDBContactMessage);
    **********************************************/
        public int UpdateContactInfoIntoDB(ref ModuleLoader.CDBContactMessage tContactMessage)
        {
            // Applies one contact message to its existing row and writes the row back; an MDN that
            // has no row is ignored and the method still returns 0.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            int nRetval = 0;
            m_tMutexContactRetreiver.WaitOne();
            try
            {
              
                // Rows.Find looks up by the table's primary key, so ContactTable must have its key
                // set on the MDN column; the message's m_strMDN is the key value.
                DataRow drContactRow = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(tContactMessage.m_strMDN);

                if (null != drContactRow)
                {
                     String presenceCode = drContactRow["PresenceCode"].ToString();
                    // Matching is exact and case sensitive. A status such as "available" or "BUSY"
                    // matches no case and leaves PresenceStatus and PresenceCode unchanged, while
                    // "INVALID" is stored as offline with the code text "OFFLINE".
                    switch (tContactMessage.m_strPresenceStatus)
                    {
                        case "AVAILABLE":
                            {
                                drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_AVAILABLE;
                                drContactRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                                break;
                            }

                        case "OFFLINE":
                            {
                                drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_OFFLINE;
                                drContactRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                                break;
                            }

                        case "DND":
                            {
                                drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_DND;
                                drContactRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                                break;
                            }

                        case "INVALID":
                            {
                                drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_OFFLINE;
                                drContactRow["PresenceCode"] = "OFFLINE";
                                break;
                            }

                    }
                    // The counter counts active contacts. A known MDN is counted again only if its
                    // row still has IsActivated "0", which makes this a reactivation; this test
                    // must run before IsActivated is overwritten a few lines below. Example: a row
                    // holding IsActivated 0 and an MDN already in the dictionary adds 1 to
                    // m_nTotalContacts, and the row then takes the message's flag.
                    if (m_dictAllContacts.ContainsKey(tContactMessage.m_strMDN))
                    {
                        ModuleLoader.CContactParams tContactParams = m_dictAllContacts[tContactMessage.m_strMDN];
                        tContactParams.strContactName = tContactMessage.m_strName;
                        if (drContactRow["IsActivated"].ToString() == "0")
                        {
                            ++m_nTotalContacts;
                        }
                    }
                    else
                    {
                        // An MDN seen for the first time goes into the dictionary unchecked and
                        // always adds one to the total.
                        ModuleLoader.CContactParams tContactParams = new ModuleLoader.CContactParams();
                        tContactParams.strContactName = tContactMessage.m_strName;
                        tContactParams.bIsContactChecked = false;
                        m_dictAllContacts.Add(tContactMessage.m_strMDN, tContactParams);
                        ++m_nTotalContacts;
                    }
                    //Update IsActivated status
                    drContactRow["IsActivated"] = tContactMessage.m_IsActivated;

                    //Update DisplayName;
                    drContactRow["DisplayName"] = tContactMessage.m_strName;
                    //Update ClientType;
                    drContactRow["ClientType"] = (int)tContactMessage.clientType;

                    //For Subscriber/CorporateMemer
                    drContactRow["ContactType"] = (int)tContactMessage.memberCorp;


                    // The last stored fix is copied back into the caller's message through the ref
                    // parameter, but only when a GPS time exists; a row without LastGPSTime leaves
                    // the message's location fields as they were.
                    if (drContactRow["LastGPSTime"] != System.DBNull.Value)
                    {
                        tContactMessage.m_nGPSStatus = drContactRow.Field<Int32>("GPSStatus");
                        tContactMessage.m_strLAT = drContactRow.Field<String>("LastValidlatitude");
                        tContactMessage.m_strLONG = drContactRow.Field<String>("LastValidLongitude");
                        DateTime timeInUtc = drContactRow.Field<DateTime>("LastGPSTime");

                        // The stored time is taken as UTC; ToLocalTime treats a value of
                        // unspecified kind as UTC, so a time stored as 10:00 shows as 15:30 on a
                        // machine at UTC+5:30, formatted with MapDateTimeFormat.
                        tContactMessage._localTimeStamp = ((DateTime)timeInUtc).ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat);
                    }

                    // Only modified rows of m_OdbcDataTableContactsInfo are sent; added or deleted
                    // rows in that table are not part of this call.
                    m_OdbcDataAdapterContacts.Update(m_OdbcDataTableContactsInfo.GetChanges(DataRowState.Modified));

                    //Accept the changes use in above statement
                    m_ContactInfoDataSet.AcceptChanges();
                }

            }
            catch (DBConcurrencyException dbEx)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, "DBConcurrencyException while UpdateContactInfoIntoDB. " + dbEx.ToString());
                //The datatable are already update. refresh the table adapter and data table.
                PrepareContactHandling();
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                // Unlike UpdateContactsIntoDB, unexpected errors here are also shown to the user
                // in a WinForm dialog as well as logged.
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);            
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return nRetval;
        }

        /***********************************************
       * Function : DeleteContactInfoIntoDB
       * Description : This method will delete the deactivated contacts from DB
       * Parameters : 
       * 
       * Usage : int nReturn = pDBLayerObj.DeleteContactInfoIntoDB();
       **********************************************/
        public int DeleteContactInfoIntoDB()
        {
            // Removes every contact whose row has IsActivated equal to 0, both from the dictionary
            // and, through one batched delete, from the database. It returns 0 on every path.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            m_tMutexContactRetreiver.WaitOne();
            try
            {
                // DataTable expression syntax; it compares the IsActivated column with the number
                // 0.
                string strDeleteFilter = "IsActivated=0";
                DataRow[] drDeleteContactRow = m_ContactInfoDataSet.Tables["ContactTable"].Select(strDeleteFilter);
                // With no matching rows nothing is sent to the adapter and the tables are left as
                // they are.
                if (drDeleteContactRow.Length > 0)
                {
                    // Select returned a separate array, so marking its rows deleted while looping
                    // does not disturb the iteration.
                    for (int nLoopCounter = 0; nLoopCounter < drDeleteContactRow.Length; nLoopCounter++)
                    {
                        if (m_dictAllContacts.ContainsKey(drDeleteContactRow[nLoopCounter]["ContactMDN"].ToString()))
                        {
                            m_dictAllContacts.Remove(drDeleteContactRow[nLoopCounter]["ContactMDN"].ToString());
                        }
                        // Delete marks a row loaded from the database as Deleted instead of
                        // removing it, which is what lets GetChanges(Deleted) pick it up for the
                        // adapter; the row leaves the table only at AcceptChanges.
                        drDeleteContactRow[nLoopCounter].Delete();
                    }
                    m_OdbcDataAdapterContacts.Update(m_ContactInfoDataSet.Tables["ContactTable"].GetChanges(DataRowState.Deleted));

                    //Accept the changes use in above statement
                    m_ContactInfoDataSet.Tables["ContactTable"].AcceptChanges();
                }
            }
            catch (DBConcurrencyException dbEx)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, "DBConcurrencyException while DeleteContactInfoIntoDB. " + dbEx.ToString());

                //The datatable are already update. refresh the table adapter and data table.
                PrepareContactHandling();
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            return 0;
        }

        /***********************************************
       * Function : DeleteContact
       * Description : This method will Delete the contacts into DB
       * Parameters : 
       * params                  Variable                   Type                                 Description
       *   1.                      tContactMessage        ModuleLoader.CDBContactMessage          DB contact message
       * 
       * Usage : int nReturn = pDBLayerObj.DeleteContact(tDBContactMessage);
       **********************************************/
        public int DeleteContact(ModuleLoader.CDBContactMessage tContactMessage)
        {
            // Deletes one contact row by MDN and writes the deletion to the database. The
            // dictionary entry is kept but set unchecked, and the active count drops by one.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            m_tMutexContactRetreiver.WaitOne();
            try
            {

                DataRow drContactRow = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(tContactMessage.m_strMDN);

                // An MDN with no row is a no-op; nothing is logged for that case and 0 is still
                // returned.
                if (null != drContactRow)
                {
                    if (m_dictAllContacts.ContainsKey(drContactRow["ContactMDN"].ToString()))
                    {
                        ModuleLoader.CContactParams tContactParams = m_dictAllContacts[drContactRow["ContactMDN"].ToString()];
                        tContactParams.bIsContactChecked = false;
                        // The counter is lowered only when the MDN is in the dictionary, so a row
                        // with no dictionary entry is deleted without touching m_nTotalContacts.
                        --m_nTotalContacts;
                    }
                    drContactRow.Delete();
                    // This method has no DBConcurrencyException branch, so a concurrency failure
                    // goes to the general catch and PrepareContactHandling is not called.
                    m_OdbcDataAdapterContacts.Update(m_ContactInfoDataSet.Tables["ContactTable"].GetChanges(DataRowState.Deleted));

                    //Accept the changes use in above statement
                    m_ContactInfoDataSet.Tables["ContactTable"].AcceptChanges();
                    postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Contact Deleted from Contact Data table. Id : " + tContactMessage.m_strMDN);
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return 0;
        }

        /***********************************************
       * Function : UpdateContactInfo
       * Description : This method will update the contacts into DB
       * Parameters : 
       * params                  Variable                   Type                                 Description
       *   1.                      tContactMessage        ModuleLoader.CDBContactMessage          DB contact message
       * 
       * Usage : MdnInfoChangedStatus tStatus = pDBLayerObj.UpdateContactInfo(ref tDBContactMessage);
       **********************************************/
        public MdnInfoChangedStatus UpdateContactInfo(ref ModuleLoader.CDBContactMessage tContactMessage)
        {
            // Applies presence and location from a message only when they differ from the stored
            // row, and reports which parts changed through the returned MdnInfoChangedStatus. The
            // display name is returned to the caller in tContactMessage.m_strName.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            MdnInfoChangedStatus mdnInfoStatus = new MdnInfoChangedStatus();
           
            bool isDataTableChanged = false;

            m_tMutexContactRetreiver.WaitOne();
            try
            {
                DataRow drContactRow = null;
                // A message without latitude, longitude or a set time selects the row only if its
                // presence code differs; otherwise the row is selected if presence, latitude,
                // longitude or GPS time differs. A null result covers both an unknown MDN and a
                // row with nothing new, and both end at the "Contact Not Found" log.
                if (String.IsNullOrEmpty(tContactMessage.m_strLAT) ||
                    String.IsNullOrEmpty(tContactMessage.m_strLONG) ||
                    DateTime.MinValue == tContactMessage.m_dtDateTime)
                {
                    // Copied into locals so the query lambda captures plain strings rather than
                    // reading through the ref parameter.
                    String StrMDN = tContactMessage.m_strMDN;
                    String strPresenceStatus = tContactMessage.m_strPresenceStatus;

                    drContactRow = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable()
                    .Where(row => (row["ContactMDN"].ToString() == StrMDN) &&
                        (row["PresenceCode"].ToString() != strPresenceStatus)).SingleOrDefault();
                }
                else
                {
                    String StrMDN = tContactMessage.m_strMDN;
                    String strPresenceStatus = tContactMessage.m_strPresenceStatus;
                    String lattitude = tContactMessage.m_strLAT;
                    String longitude = tContactMessage.m_strLONG;
                    // The stored time and the message time are compared as text produced by
                    // ToString, so both sides use the current culture's default date format; a
                    // difference only in milliseconds is not seen as a change.
                    String timestamp = tContactMessage.m_dtDateTime.ToString();
                    // SingleOrDefault throws InvalidOperationException if more than one row
                    // matches the MDN, which lands in the general catch.
                    drContactRow = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable()
                    .Where(row => (row["ContactMDN"].ToString() == StrMDN) &&
                        ((row["PresenceCode"].ToString() != strPresenceStatus) ||
                        (row["LastValidlatitude"].ToString() != lattitude) ||
                        (row["LastValidLongitude"].ToString() != longitude) ||
                        (row["LastGPSTime"].ToString() != timestamp))).SingleOrDefault();
                    // Set whenever the message carries a full location, even if only the presence
                    // differs or no row is found.
                    mdnInfoStatus._isLocationChanged = true;
                }

                if (null != drContactRow)
                {
                    String presenceCode = drContactRow["PresenceCode"].ToString();
                    // The change test ignores case but the switch below does not. Example: stored
                    // "OFFLINE" and incoming "available" differ here, match no case and fall to
                    // default, which stores OFFLINE again; stored "AVAILABLE" and incoming
                    // "available" are treated as equal and skipped.
                    if (tContactMessage.m_strPresenceStatus.ToLower() != presenceCode.ToLower())
                    {
                        isDataTableChanged = true;
                        mdnInfoStatus._isPresenceChanged = true;
                        switch (tContactMessage.m_strPresenceStatus)
                        {
                            case "AVAILABLE":
                                {
                                    drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_AVAILABLE;
                                    drContactRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                                    break;
                                }

                            case "OFFLINE":
                                {
                                    drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_OFFLINE;
                                    drContactRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                                    break;
                                }

                            case "DND":
                                {
                                    drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_DND;
                                    drContactRow["PresenceCode"] = tContactMessage.m_strPresenceStatus;
                                    break;
                                }

                            // Any status other than the three known codes is stored as offline,
                            // with the code text "OFFLINE".
                            default:
                                {
                                    drContactRow["PresenceStatus"] = (int)ModuleLoader.PresenceStatus.PRESENCE_OFFLINE;
                                    drContactRow["PresenceCode"] = "OFFLINE";
                                    break;
                                }
                        }

                        postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "New Presence Value:" + presenceCode);
                    }
                    else
                    {
                        postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Presence Value:" + presenceCode);
                    }

                    // The location is applied only when both latitude and longitude are non-null
                    // and non-empty; an empty string for either leaves all GPS columns unchanged.
                    if (null != tContactMessage.m_strLAT && null != tContactMessage.m_strLONG && 0 != tContactMessage.m_strLAT.CompareTo("") && 0 != tContactMessage.m_strLONG.CompareTo(""))
                    {
                        // Compared against the stored value before it is overwritten, so the flag
                        // reflects the old state of the row.
                        if (drContactRow.Field<Int32>("GPSStatus") != tContactMessage.m_nGPSStatus)
                        {
                            mdnInfoStatus._isGpsStatusChanged = true;
                        }
                        // An OFFLINE message keeps the previous GPSStatus in the row, yet the
                        // change flag above may still have been set for it.
                        if (tContactMessage.m_strPresenceStatus != "OFFLINE")
                        {
                            drContactRow["GPSStatus"] = tContactMessage.m_nGPSStatus;
                        }

                        drContactRow["LastValidlatitude"] = tContactMessage.m_strLAT;
                        drContactRow["LastValidLongitude"] = tContactMessage.m_strLONG;
                        drContactRow["LastGPSTime"] = tContactMessage.m_dtDateTime;
                        drContactRow["IsLocationReceived"] = 1;
                        isDataTableChanged = true;
                    }

                    // The direct string cast throws InvalidCastException if DisplayName is DBNull;
                    // that error is logged and shown by the general catch.
                    tContactMessage.m_strName = (string)drContactRow["DisplayName"];

                    //Update the DB if there is a change in the contact parameter

                    if (isDataTableChanged)
                    {
                        m_OdbcDataAdapterContacts.Update(m_ContactInfoDataSet.Tables["ContactTable"].GetChanges(DataRowState.Modified));

                        //Accept the changes use in above statement
                        m_ContactInfoDataSet.AcceptChanges();
                    }
                }
                else
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Contact Not Found" + tContactMessage.m_strMDN);
                }
            }
            catch (DBConcurrencyException dbConEx)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, "DBConcurrencyException while UpdateContactInfo " + dbConEx.ToString());
                //The datatable are already update. refresh the table adapter and data table.
                PrepareContactHandling();
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return mdnInfoStatus;
        }


        /// <summary>
        /// Builds a JSON array describing every contact whose GPSStatus is not GPS_NOT_SET, with
        /// its last position, local-time stamp, name and presence text.
        /// </summary>
        public string GetLastKnownLocation()
        {
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            ContactPresenceLocationNotifyBody result = new ContactPresenceLocationNotifyBody();
            // The timestamp pattern comes from the DATEFORMAT and TIMEFORMAT parameters, joined
            // with one space; these are read outside the try, so a failure here is not caught in
            // this method.
            string strDateFormat = GetParamValue("DATEFORMAT").ToString();
            string strTimeFormat = GetParamValue("TIMEFORMAT").ToString();

            try
            {
                EnumerableRowCollection<DataRow> members = from dataRow in m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable()
                                                           where dataRow.Field<int>("GPSStatus") != (int)ModuleLoader.GPS_STATUS.GPS_NOT_SET
                                                           select dataRow;

                List<MemberInfo> listLocationInfo = new List<MemberInfo>();
                foreach (DataRow elem in members)
                {
                    MemberInfo Member = new MemberInfo();
                    Member.LocationInfo.LAT = elem.Field<String>("LastValidlatitude");
                    Member.LocationInfo.LON = elem.Field<String>("LastValidLongitude");
                    Member.LocationInfo.Type = elem.Field<int>("GPSStatus");

                    // Field<DateTime> throws on a DBNull time, which ends the loop and sends
                    // control to the catch below.
                    DateTime datetimeInUTC = elem.Field<DateTime>("LastGPSTime");
                    Member.LocationInfo.TimeStamp = datetimeInUTC.ToLocalTime().ToString(strDateFormat + " " + strTimeFormat);

                    Member.MemberURI = elem.Field<String>("ContactMDN");
                    Member.MemberName = elem.Field<String>("DisplayName");

                    // Presence codes are turned back into their text names; a code outside the
                    // three listed leaves Member.PresenceStatus at its default.
                    switch (elem.Field<int>("PresenceStatus"))
                    {
                        case (int)ModuleLoader.PresenceStatus.PRESENCE_AVAILABLE: Member.PresenceStatus = "AVAILABLE"; break;
                        case (int)ModuleLoader.PresenceStatus.PRESENCE_DND: Member.PresenceStatus = "DND"; break;
                        case (int)ModuleLoader.PresenceStatus.PRESENCE_OFFLINE: Member.PresenceStatus = "OFFLINE"; break;
                    }

                    listLocationInfo.Add(Member);
                }
                result.Member = listLocationInfo.ToArray();
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            // Only the member array is serialized, not the surrounding result object; after a
            // caught error this is whatever result.Member held by then.
            return m_tJSONSerializer.Serialize(result.Member);
        }

        /***********************************************
       * Function : GetContactName
       * Description : This method will gwtContactName from contact table
       * Parameters : 
       * params                  Variable                   Type                                 Description
       *   1.                      strMDN                          string               Phone Number
       * 
       * Usage : string strName = this.GetContactName(strMDN);
       **********************************************/
        public string GetContactName(string strMDN)
        {
            // Returns the stored display name for an MDN, or an empty string both when no row
            // exists and when an error occurs, so callers cannot tell those cases apart.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                DataRow myRow = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(strMDN);

                if (null != myRow)
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

                    return myRow["DisplayName"].ToString();

                }
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

                return ("");
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
                return ("");
            }
        }




        /***********************************************
        * Function : GetMonitredList
        * Description : Return Monitor Group List
        * Parameters :
        * Usage : DataTable dtMonitorGroupList = pDBLayerObj.GetMonitredList();
        **********************************************/
        public DataTable GetMonitredList()
        {
            // Returns the live monitored-group table itself; edits made by the caller change it
            // directly.
            return m_dtMonitoredGroups;
        }



        /***********************************************
        * Function : IsGroupMonitored
        * Description : This method will check whether the requested group is already in monitored list
        * Parameters :
        * params                  Variable                   Type                                 Description
        *   1.                      strGroupID                    string                    Group ID
        * 
        * Usage : Int32 nPositionIndex = pDBLayerObj.IsGroupMonitored(strGroupID);
        **********************************************/

        public Int32 IsGroupMonitored(String strGroupID)
        {
            // Returns the PositionIndex of the monitored row holding this group ID, or 0 when none
            // matches or an error occurs.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            Int32 nRetVal = 0;
            try
            {
                // Single quotes are doubled to keep the value a literal in the filter expression,
                // and null is treated as empty. Example: the ID a'b becomes the filter CDEGroupID
                // = 'a''b'.
                string strSearchString = "CDEGroupID = '" + (strGroupID ?? String.Empty).Replace("'", "''") + "'";

                DataRow[] drMonitorList = m_dtMonitoredGroups.Select(strSearchString);

                if (drMonitorList.Length > 0)
                {
                    // When several rows share the group ID, the loop keeps overwriting the result,
                    // so the last row in Select order wins.
                    foreach (DataRow currentRow in drMonitorList)
                    {
                        nRetVal = Convert.ToInt32(currentRow["PositionIndex"]);
                    }
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return nRetVal;
        }

        /***********************************************
        * Function : IsGroupMonitoredSessionActive
        * Description : This method check whether session is active or not
        * Parameters :
        * params                  Variable                   Type                                 Description
        *   1.                      strGroupID                    string                    Group ID
        * 
        * Usage : Int32 nRet = pDBLayerObj.IsGroupMonitoredSessionActive(strGroupID);
        **********************************************/

        public Int32 IsGroupMonitoredSessionActive(String strGroupID)
        {
            // Returns 0 when the call-notification table holds a non-expired entry for the group
            // and -1 otherwise, including after an error.
            Int32 nRetVal = -1;

            m_tMutexCallNotification.WaitOne();
            try
            {
                // Only the presence of a match matters here, so the ordering does not affect the
                // result. Field<bool> throws if IsExpired is DBNull, which ends at the catch.
                var latestEntry = (from obj in m_OdbcDataTableCallNotification.AsEnumerable()
                              where obj.Field<string>("CDEGroupID") == strGroupID && obj.Field<bool>("IsExpired") == false
                              orderby obj["CallTimeStamp"] descending
                              select obj).FirstOrDefault();


                if (latestEntry != null)
                {
                    nRetVal = 0;
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            return nRetVal;
        }


        /***********************************************
        * Function : GetActiveSessionID
        * Description : This method Gets the active SessionID for the monitored group
        * Parameters :
        * params                  Variable                   Type                                 Description
        *   1.                      strGroupID                    string                    Group ID
        * 
        * Usage : string strSessionID = pDBLayerObj.GetActiveSessionID(strGroupID);
        **********************************************/

        public string GetActiveSessionID(string strGroupID)
        {
            // Returns the SessionID of the newest non-expired call entry for the group, or an
            // empty string if there is none or an error occurs.
            string strSessionID = string.Empty;

            m_tMutexCallNotification.WaitOne();
            try
            {
                // Ordering by CallTimeStamp descending and taking the first row picks the most
                // recent entry when several are still active.
                var latestEntry = (from obj in m_OdbcDataTableCallNotification.AsEnumerable()
                                   where obj.Field<string>("CDEGroupID") == strGroupID && obj.Field<bool>("IsExpired") == false
                                   orderby obj["CallTimeStamp"] descending
                                   select obj).FirstOrDefault();

                if (latestEntry != null)
                {
                    if (latestEntry["SessionID"] != System.DBNull.Value || latestEntry["SessionID"] != null)
                    {
                        // A DBNull session ID converts to an empty string here, the same value
                        // returned when no entry exists.
                        strSessionID = latestEntry["SessionID"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            return strSessionID;
        }


        /***********************************************
        * Function : InsertIntoMoniteredList
        * Description : This method will insert a new group into monitored list
        * Parameters :
        * params                  Variable                   Type                                 Description
        *   1.                      tDBMonitorGroupMessage             ModuleLoader.CDBMonitorGroupMessage          DB Monitor Group Message
        * 
        * Usage : Int32 nRet = pDBLayerObj.InsertIntoMoniteredList(ref tDBMonitorGroupMessage);
        **********************************************/

        public Int32 InsertIntoMoniteredList(ref ModuleLoader.CDBMonitorGroupMessage tDBMonitorGroupMessage)
        {
            // Adds a monitored group at the message's PositionIndex and writes it to the database.
            // It returns -1 when that position is already taken or an error occurs, and 0 on
            // success.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            Int32 nRetVal = 0;
            try
            {
                // Find uses the table's primary key, so the position index, not the group ID,
                // decides whether the slot is already occupied; the same group may be inserted at
                // another position.
                DataRow drGroup = m_dtMonitoredGroups.Rows.Find(tDBMonitorGroupMessage.PositionIndex);


                if (null != drGroup)
                {
                    //Group already present in Monitored list. Return -1
                    nRetVal = -1;
                }
                else
                {
                    DataRow myNewRowMonitorList = m_dtMonitoredGroups.NewRow();

                    myNewRowMonitorList["DispatcherID"] = tDBMonitorGroupMessage.DispatcherID;
                    myNewRowMonitorList["CDEGroupID"] = tDBMonitorGroupMessage.CDEGroupID;
                    myNewRowMonitorList["GroupType"] = tDBMonitorGroupMessage.GroupType;
                    myNewRowMonitorList["PositionIndex"] = tDBMonitorGroupMessage.PositionIndex;
                    myNewRowMonitorList["GroupDisplayName"] = tDBMonitorGroupMessage.GroupDisplayName;
                    myNewRowMonitorList["IsSessionActive"] = tDBMonitorGroupMessage.IsSessionActive;
                    myNewRowMonitorList["IsGroupDeleted"] = tDBMonitorGroupMessage.IsGroupDeleted;
                    myNewRowMonitorList["IsCamped"] = tDBMonitorGroupMessage.IsCamped;
                    // An empty or null session ID leaves ActiveSessionID at the column default
                    // instead of storing an empty string.
                    if (!String.IsNullOrEmpty(tDBMonitorGroupMessage.ActiveSessionID))
                    {
                        myNewRowMonitorList["ActiveSessionID"] = tDBMonitorGroupMessage.ActiveSessionID;
                    }
                    m_dtMonitoredGroups.Rows.Add(myNewRowMonitorList);
                    // If this Update throws, the new row stays in the table in the Added state,
                    // and -1 is returned from the catch.
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Added));

                    postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_AUDIT, m_intfModuleLoader.GetAuditString("DB",
                                              ModuleLoader.AuditType.KPI_AUDIT, ModuleLoader.Direction.FROM, String.Format("Group inserted into " +
                                              "Monitor list Position: {0} GroupName:{1}", myNewRowMonitorList["PositionIndex"],
                                              myNewRowMonitorList["GroupDisplayName"])));

                    //Accept the changes use in above statement
                    m_dtMonitoredGroups.AcceptChanges();
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
                // Any failure reports -1, the same value used for an occupied position.
                nRetVal = -1;
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return nRetVal;
        }

        /***********************************************
       * Function : UpdateMonitoredList
       * Description : This method will merge the given table into the Monitor list and update the modified rows
       * Parameters : 
       * params                  Variable                   Type                                 Description
       *   1.                      dtMonitoredList             DataTable          Monitored list table
       * 
       * Usage : Int32 nRet = pDBLayerObj.UpdateMonitoredList(dtMonitoredList);
       **********************************************/

        public Int32 UpdateMonitoredList(DataTable dtMonitoredList)
        {
            // Merges a caller's table into the monitored list and writes only the rows that end up
            // Modified. It returns 0 on every path.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);

            try
            {
                // Merge matches rows by primary key and carries over the incoming rows' states, so
                // a change is written only if the caller's rows were themselves in the Modified
                // state.
                m_dtMonitoredGroups.Merge(dtMonitoredList);
                // Rows that arrive as Added through the merge are not selected, and the
                // AcceptChanges below then marks them unchanged without their ever reaching the
                // database.
                DataRow[] rows = m_dtMonitoredGroups.Select(null, null, DataViewRowState.ModifiedCurrent);
                m_OdbcDataAdapterMonitoredList.Update(rows);
                m_dtMonitoredGroups.AcceptChanges();
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return 0;
        }


        /***********************************************
       * Function : UpdateMonitoredList
       * Description : This method will update Monitor list
       * Parameters : 
       * params                  Variable                   Type                                 Description
       *   1.                      tDBMonitorGroupMessage             ModuleLoader.CDBMonitorGroupMessage          DB Monitor Group Message
       * 
       * Usage : Int32 nRet = pDBLayerObj.UpdateMonitoredList(ref tDBMonitorGroupMessage);
       **********************************************/

        public Int32 UpdateMonitoredList(ref ModuleLoader.CDBMonitorGroupMessage tDBMonitorGroupMessage)
        {
            // Overwrites the row at the message's PositionIndex with the message fields and writes
            // it back. It returns 0 on success and -1 when the position is unknown or an error
            // occurs.
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            Int32 nRet = -1;
            try
            {
                DataRow drGroup = m_dtMonitoredGroups.Rows.Find(tDBMonitorGroupMessage.PositionIndex);
                if (null != drGroup)
                {
                    drGroup["DispatcherID"] = tDBMonitorGroupMessage.DispatcherID;
                    drGroup["CDEGroupID"] = tDBMonitorGroupMessage.CDEGroupID;
                    drGroup["GroupType"] = tDBMonitorGroupMessage.GroupType;
                    drGroup["GroupDisplayName"] = tDBMonitorGroupMessage.GroupDisplayName;
                    // The key is written with the value used to find the row, so the row's key is
                    // unchanged; IsSessionActive and ActiveSessionID are not updated by this
                    // method.
                    drGroup["PositionIndex"] = tDBMonitorGroupMessage.PositionIndex;
                    drGroup["IsCamped"] = tDBMonitorGroupMessage.IsCamped;
                    drGroup["IsGroupDeleted"] = tDBMonitorGroupMessage.IsGroupDeleted;
                    m_OdbcDataAdapterMonitoredList.Update(m_dtMonitoredGroups.GetChanges(DataRowState.Modified));

                    //Accept the changes use in above statement
                    m_dtMonitoredGroups.AcceptChanges();
                    nRet = 0;
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return nRet;
        }


        /***********************************************
       * Function : FetchMonitoredCampedGroupDetails
       * Description : This method will give details of Monitored group which is camped
       * Parameters : 
       * params                  Variable                   Type                                 Description
       *   1.                      tDBMonitorGroupMessage             ModuleLoader.CDBMonitorGroupMessage          DB Monitor Group Message
       * 
       * Usage : Int32 nRet = pDBLayerObj.FetchMonitoredCampedGroupDetails(ref tDBMonitorGroupMessage);
       **********************************************/

        public Int32 FetchMonitoredCampedGroupDetails(ref ModuleLoader.CDBMonitorGroupMessage tDBMonitorGroupMessage)
        {
            // Copies the first monitored group marked as camped into a new message that replaces
            // the caller's reference; it returns 0 when one is found and -1 otherwise.
            Int32 nRet = -1;
            try
            {
                // Filters the boolean IsCamped column against the string 'true' in DataTable
                // expression syntax.
                string strSearchString = String.Format("IsCamped='true'");

                DataRow[] drMonitorList = m_dtMonitoredGroups.Select(strSearchString);

                if (drMonitorList.Length > 0)
                {
                    // When several rows are camped, only the first in Select order is returned.
                    DataRow drCampedGroup = drMonitorList[0];
                    if (null != drCampedGroup)
                    {
                        // The caller's message is replaced before any field is read, so a cast
                        // failing on a later line leaves the caller holding a partly filled object
                        // while -1 is returned.
                        tDBMonitorGroupMessage = new ModuleLoader.CDBMonitorGroupMessage();
                        // These direct int casts throw if a column is DBNull or is not stored as
                        // Int32; that error is logged and shown by the catch below.
                        tDBMonitorGroupMessage.DispatcherID = (int)drCampedGroup["DispatcherID"];                        
                        tDBMonitorGroupMessage.CDEGroupID = drCampedGroup["CDEGroupID"].ToString();
                        tDBMonitorGroupMessage.GroupType = (int)drCampedGroup["GroupType"];
                        tDBMonitorGroupMessage.PositionIndex = (int)drCampedGroup["PositionIndex"];
                        tDBMonitorGroupMessage.GroupDisplayName = drCampedGroup["GroupDisplayName"].ToString();
                        tDBMonitorGroupMessage.IsSessionActive = (int)drCampedGroup["IsSessionActive"];
                        tDBMonitorGroupMessage.IsGroupDeleted = (int)drCampedGroup["IsGroupDeleted"];
                        // A DBNull session ID becomes an empty string through ToString.
                        tDBMonitorGroupMessage.ActiveSessionID = drCampedGroup["ActiveSessionID"].ToString();
                        if (drCampedGroup["IsCamped"] != System.DBNull.Value)
                        {
                            tDBMonitorGroupMessage.IsCamped = (bool)drCampedGroup["IsCamped"]; 
                        }

                        nRet = 0;
                    }
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.LOG_ERROR, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.WinForm);
            }
            return nRet;
        }

        #endregion Public Methods
    }
}
