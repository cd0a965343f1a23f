/*
 * Keeps in-memory tables for call notifications, call logs, recordings, pre-arranged groups and
 * map colours in step with the database. Notification rows are found by call timestamp (the
 * primary key) or by SessionID text. Some methods change only the in-memory row; others push
 * changes through a data adapter and then call AcceptChanges. Participant-list requests move
 * through requested, updated and timed-out states kept on the notification row. PrepareMapColors
 * creates the map-colour connection, table and settings list that the other map-colour methods
 * then use, and reconciles stored colours with the activated groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Odbc;
using System.Data;
using System.Windows;
using ModuleLoader;
using System.Data.SqlClient;
using Npgsql;
using System.IO;
using System.Configuration;
using System.Drawing;
namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {

        /// <summary>
        /// Finds the notification whose primary key equals dtCallTimeStamp, marks it attended with
        /// the matching image, and writes it to the database. When no row matches, nothing happens.
        /// Errors are logged and displayed but not rethrown, and the finally block releases the
        /// mutex on every path.
        /// </summary>
        public void UpdateRejoinCallNotificationActionStatus(DateTime dtCallTimeStamp)
        {
            this.postLoggertNotification(eLogMesssageType.enumTRACELOG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The mutex serialises this method with UpdateCallNotification and
            // UpdateTimeOutOfParticipantReq, which also take it before touching the shared table.
            m_tMutexCallNotification.WaitOne();
            try
            {
                try
                {
                    DataRow drUpdate = m_OdbcDataTableCallNotification.Rows.Find(dtCallTimeStamp);
                    if (drUpdate != null)
                    {
                        drUpdate["ActionStatus"] = ActionStatus.attended;
                        drUpdate["ActionStatusImage"] = m_imgAlertStatusattendedImage;
                        // GetChanges(Modified) sends only edited rows to the adapter. The
                        // AcceptChanges that follows resets row states, so a later Update does not
                        // resend this row.
                        m_OdbcDataAdapterCallNotification.Update(m_OdbcDataTableCallNotification.GetChanges(DataRowState.Modified));
                        m_OdbcDataTableCallNotification.AcceptChanges();
                    }
                }
                catch (Exception tException)
                {
                    postLoggertNotification(eLogMesssageType.enumERRORLOG, tException.ToString());
                    Dispatcher.Exception.ExceptionManager.Instance.Display(tException.Message, tException, Dispatcher.Exception.FormDisplayType.Showless);
                }
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            this.postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return;
        }
        /// <summary>
        /// Sets HasDispJoined to joinorLeft on the first row whose SessionID text matches. Unlike
        /// HasDispJoinedGroupCall, this search does not skip Deleted or Detached rows.
        /// </summary>
        public void UpdateCallJoinedorLeftNtfy(String sessionID, bool joinorLeft)
        {
            // This method, the two below it and the participant-list methods other than
            // UpdateTimeOutOfParticipantReq read and write the shared table without taking
            // m_tMutexCallNotification, and they change only the
            // in-memory row; nothing here sends HasDispJoined to the database.
            DataRow drUpdate = m_OdbcDataTableCallNotification.Rows.Cast<DataRow>()
                .Where(row => row["SessionID"].ToString() == sessionID)
                .FirstOrDefault();
            if (drUpdate != null)
            {
                drUpdate["HasDispJoined"] = joinorLeft;
            }
        }
        public bool HasDispJoinedGroupCall(String sessionId)
        {
            // Deleted and Detached rows are filtered out first, because reading a field of a
            // deleted row throws DeletedRowInaccessibleException.
            DataRow drUpdate = m_OdbcDataTableCallNotification.Rows.Cast<DataRow>()
                    .Where(row => row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached &&  row["SessionID"].ToString() == sessionId)
                    .FirstOrDefault(); 

            // An unknown session gives false. The cast requires the column to hold a bool, so a
            // DBNull value would throw InvalidCastException.
            return ((drUpdate != null) ? (bool)drUpdate["HasDispJoined"] : false);
        }
        /// <summary>
        /// Applies one of three changes, chosen by reqDetails.UpdateType, to the row for
        /// reqDetails.SessionId. Nothing changes when no row matches or the row is flagged
        /// IsExpired. Any other UpdateType value falls through the switch with no change.
        /// </summary>
        public void UpdateParticipantListReqDetails(ParticipantListReqDetails reqDetails)
        {
        
            postLoggertNotification(eLogMesssageType.enumTRACELOG, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            DataRow drUpdate = m_OdbcDataTableCallNotification.AsEnumerable()
                .Where(datarow=>datarow["SessionID"].ToString().Equals(reqDetails.SessionId))
                .FirstOrDefault();    
            // IsExpired is the flag UpdateCallNotification sets when a call ends, so requests for
            // finished calls are ignored here.
            if (drUpdate != null && !(bool)drUpdate["IsExpired"])
            {
              switch (reqDetails.UpdateType)
                    {
                    case ParticipantListReqUpdateType.enumAddRequest:
                            drUpdate["PartcpntLstReqTime"] = reqDetails.LastReqTime;
                            drUpdate["PartcpntLstReqStatus"] = ParticipantListReqStatus.enumRequested;
                         break;
                     case ParticipantListReqUpdateType.enumUpdateStatus:
                            drUpdate["PartcpntLstReqStatus"] = reqDetails.LastReqSatus;
                         break;
                     case ParticipantListReqUpdateType.enumUpdateResult:
                            // The participant list is stored as one comma-joined string, for
                            // example ["12","34"] becomes "12,34". An empty list is written as an
                            // empty string because Aggregate throws on an empty sequence.
                            drUpdate["PartcpntLstReqData"] = reqDetails.LastReqData.Count > 0 ? reqDetails.LastReqData.Aggregate((x, y) => x + "," + y) : String.Empty;
                            drUpdate["PartcpntLstReqStatus"] = ParticipantListReqStatus.enumUpdated;
                            drUpdate["PartcpntLstUpdateTime"] = DateTime.Now;
                         break;
                 }
             }
             postLoggertNotification(eLogMesssageType.enumTRACELOG, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Marks every live request still in the Requested state whose request time plus timeOut
        /// seconds is already past as TimedOut, and returns those session IDs. Example: a request
        /// at 10:00:00 with timeOut 30 times out when checked at 10:00:31. At exactly 10:00:30
        /// CompareTo returns 0, which is not below 0, so the request is kept.
        /// </summary>
        public List<String> UpdateTimeOutOfParticipantReq(double timeOut)
        {
            postLoggertNotification(eLogMesssageType.enumTRACELOG, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            List<String> lstFinalresults = new List<string>();
            m_tMutexCallNotification.WaitOne();
            try
            {
                // The Where query is lazy: it only runs inside the foreach below, which is still
                // within the mutex.
                EnumerableRowCollection<DataRow> drUpdate = m_OdbcDataTableCallNotification.AsEnumerable()
                                                        .Where(datarow =>
                                                               {
                                                                   if (!(bool)datarow["IsExpired"] && (int)datarow["PartcpntLstReqStatus"] == (int)ParticipantListReqStatus.enumRequested)
                                                                   {
                                                                       // The time is parsed back from its text form, so the
                                                                       // column must hold text that Convert.ToDateTime can
                                                                       // read in the current culture.
                                                                       DateTime dttemp = Convert.ToDateTime(datarow["PartcpntLstReqTime"].ToString());
                                                                       return dttemp.AddSeconds(timeOut).CompareTo(DateTime.Now)<0;
                                                                   }
                                                                   return false;
                                                               });
                // Only the status field is changed while enumerating; no rows are added or
                // removed, so the enumeration stays valid.
                foreach (DataRow timedoutRow in  drUpdate)
                {
                    timedoutRow["PartcpntLstReqStatus"] = ParticipantListReqStatus.enumTimedOut;
                    lstFinalresults.Add(timedoutRow["SessionID"].ToString());
               
                }
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.enumTRACELOG, " Requests updated count " + lstFinalresults.Count);
            postLoggertNotification(eLogMesssageType.enumTRACELOG, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return lstFinalresults;
        
        }

        /// <summary>
        /// Returns a new ParticipantListReqDetails left at its defaults when the session is unknown
        /// or expired. Otherwise its fields are filled from the notification row.
        /// </summary>
        public ParticipantListReqDetails GetParticipantListReqDetails(string sessionId)
        {
            ParticipantListReqDetails reqdetails = new ParticipantListReqDetails();
            DataRow drUpdate = m_OdbcDataTableCallNotification.AsEnumerable()
                                                    .Where(datarow => datarow["SessionID"].ToString().Equals(sessionId))
                                                    .FirstOrDefault();
            if (drUpdate != null && !(bool)drUpdate["IsExpired"])
            {
                reqdetails.LastReqTime = Convert.ToDateTime(drUpdate["PartcpntLstReqTime"].ToString());
                // Enum.Parse accepts either the member name or its numeric text, so this works
                // whichever form the column's ToString gives.
                reqdetails.LastReqSatus = (ParticipantListReqStatus)Enum.Parse(typeof(ParticipantListReqStatus), drUpdate["PartcpntLstReqStatus"].ToString());
                // Splits the comma list that the enumUpdateResult branch wrote. An empty stored
                // value splits into a list with one empty element.
                reqdetails.LastReqData = GetDispatchersOnCall(drUpdate["PartcpntLstReqData"].ToString().Split(',').ToList<String>());
                reqdetails.LastUpdateTime = Convert.ToDateTime(drUpdate["PartcpntLstUpdateTime"].ToString());
            }
            return reqdetails;
        }

        /// <summary>
        /// Handles the end of a call. It stores the duration and sets IsExpired, writes that to the
        /// database, then removes the row from the in-memory table. It returns 0 only when the row
        /// existed and its ActionStatus was still pending. It returns -1 when no row matched, when
        /// the status was not pending, or when an exception was caught.
        /// </summary>
        public int UpdateCallNotification(ModuleLoader.CDBCallNotificationMessage tCallNotificationMessage)
        {
            
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            int bReturn = -1;
            m_tMutexCallNotification.WaitOne();
            try
            {

                DataRow drUpdate = m_OdbcDataTableCallNotification.Rows.Find(tCallNotificationMessage.m_dtCallTimeStamp);
                if (drUpdate != null)
                {
                    drUpdate["CallDuration"] = tCallNotificationMessage.m_nCallDuration;
                    drUpdate["IsExpired"] = true;
                    m_OdbcDataAdapterCallNotification.Update(m_OdbcDataTableCallNotification.GetChanges(DataRowState.Modified));
                    // The status is checked after the adapter update. The cast requires the column
                    // to hold an ActionStatus value.
                    if ((ActionStatus)drUpdate["ActionStatus"] == ActionStatus.pending)
                    {
                        DataRow drRejoinUpdate = m_OdbcDataTableCallNotification.NewRow();
                        drRejoinUpdate.ItemArray = drUpdate.ItemArray;
                        // Delete followed by AcceptChanges, with no adapter Update, drops the row
                        // from memory only. The database row stays, with IsExpired set to true.
                        drUpdate.Delete();
                        m_OdbcDataTableCallNotification.AcceptChanges();

                        // There is no finally block here, so each branch releases the mutex
                        // itself.
                        m_tMutexCallNotification.ReleaseMutex();
                        bReturn = 0;
                    }
                    else
                    {
                        drUpdate.Delete();
                        m_OdbcDataTableCallNotification.AcceptChanges();
                        m_tMutexCallNotification.ReleaseMutex();
                    }
                }
                else
                {
                    m_tMutexCallNotification.ReleaseMutex();
                }
                
            }
            catch (Exception tException)
            {
                postLoggertNotification(eLogMesssageType.enumERRORLOG, tException.ToString());
                m_tMutexCallNotification.ReleaseMutex();
                Dispatcher.Exception.ExceptionManager.Instance.Display(tException.Message, tException, Dispatcher.Exception.FormDisplayType.Showless);
            }
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return bReturn;
        }

        /// <summary>
        /// Returns the shared table itself, so callers see and can change the same rows this class
        /// uses.
        /// </summary>
        public DataTable GetRecordingLogs()
        {
            return m_OdbcDataTableCallRecordings;
        }



        public DataTable GetCallLogs()
        {
            return m_OdbcDataTableCallInfo;
        }

        /// <summary>
        /// Looks up the call-log row whose primary key is dtTime and returns its CallIndex, or 0
        /// when there is no such row. The cast requires the column to hold an Int64.
        /// </summary>
        public Int64 FindCallIndex(DateTime dtTime)
        {
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            DataRow drSearch = m_OdbcDataTableCallInfo.Rows.Find(dtTime);
            if (drSearch != null)
            {
                postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return (Int64)drSearch["CallIndex"];
            }
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Adds a recording row that links to its call through FindCallIndex (0 when the call is
        /// not in the log), records the start time and a generated RecorderID, and inserts only the
        /// Added rows. It returns 0 on every path, including after a logged and displayed error.
        /// </summary>
        public int InsertRecordingData(ModuleLoader.CRecordingInfoMessage tRecordingInfoMessage)
        {
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                DataRow drInsert = m_OdbcDataTableCallRecordings.NewRow();

                drInsert["CallIndex"] = FindCallIndex(tRecordingInfoMessage.m_dtCallTimeStamp);
                drInsert["StartTimeStamp"] = tRecordingInfoMessage.m_dtRecordingStartTimeStamp;
                drInsert["RecorderID"] = GenerateId();
                m_OdbcDataTableCallRecordings.Rows.Add(drInsert);
                m_OdbcDataAdapterCallRecordings.Update(m_OdbcDataTableCallRecordings.GetChanges(DataRowState.Added));
                m_OdbcDataTableCallRecordings.AcceptChanges();
                postLoggertNotification(eLogMesssageType.enumAUDITLOG, m_intfModuleLoader.GetAuditString("DB", ModuleLoader.AuditType.INFO, ModuleLoader.Direction.OUT, String.Format("Call recording started")));
            }
            catch (Exception tException)
            {
                postLoggertNotification(eLogMesssageType.enumERRORLOG, tException.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(tException.Message, tException, Dispatcher.Exception.FormDisplayType.Showless);
            }
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Closes a recording. It finds the row by its start timestamp (the table key) and sets the
        /// end time. When a file name is given, it stores the name and, if the RECORDINDB parameter
        /// is 1, reads the file from the assembly's folder into RecordingContent. If no row
        /// matches, the indexer throws NullReferenceException, which the catch logs and displays.
        /// Returns 0 on every path.
        /// </summary>
        public int UpdateRecordingData(ModuleLoader.CRecordingInfoMessage tRecordingInfoMessage)
        {

            postLoggertNotification(eLogMesssageType.enumTRACELOG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                DataRow drUpdate = m_OdbcDataTableCallRecordings.Rows.Find(tRecordingInfoMessage.m_dtRecordingStartTimeStamp);

                drUpdate["EndTimeStamp"] = tRecordingInfoMessage.m_dtRecordingEndTimeStamp;
                // An empty file name skips both the name update and the file read.
                if (tRecordingInfoMessage.m_strRecordingFileName.CompareTo("") != 0)
                {
                    drUpdate["RecordingFileName"] = tRecordingInfoMessage.m_strRecordingFileName;
                    if (Convert.ToInt32(GetParamValue("RECORDINDB")) == 1)
                    {


                        String recordinfilepath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + tRecordingInfoMessage.m_strRecordingFileName;
                        byte[] b = GetBytesFromFile(recordinfilepath);
                        this.postLoggertNotification(eLogMesssageType.enumDEBUGLOG, "TESTING RECORDING..................................TODO:");
                        // The bytes are already in memory at this point, so deleting the file when
                        // DELETERECORDEDFILE is 1 does not affect what is stored. A failed delete
                        // is logged and ignored.
                        if (Convert.ToInt32(GetParamValue("DELETERECORDEDFILE")) == 1)
                            try { File.Delete(recordinfilepath); }
                            catch (Exception e) { postLoggertNotification(eLogMesssageType.enumERRORLOG, e.ToString()); }
                        drUpdate["RecordingContent"] = b;
                    }
                }
                // Selecting with DataViewRowState.ModifiedCurrent hands the adapter only the rows
                // edited above.
                DataRow[] dataRows = m_OdbcDataTableCallRecordings.Select(null, null, DataViewRowState.ModifiedCurrent);
                m_OdbcDataAdapterCallRecordings.Update(dataRows);
                // The delete comes after the update and is never sent to the database, so the row
                // leaves memory only; AcceptChanges then removes it from the table.
                drUpdate.Delete();
                postLoggertNotification(eLogMesssageType.enumAUDITLOG, m_intfModuleLoader.GetAuditString("DB", ModuleLoader.AuditType.INFO, ModuleLoader.Direction.OUT, String.Format("Call recording inserted")));
                m_OdbcDataTableCallRecordings.AcceptChanges();
            }
            catch (Exception tException)
            {
                postLoggertNotification(eLogMesssageType.enumERRORLOG, tException.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(tException.Message, tException, Dispatcher.Exception.FormDisplayType.Showless);
            }
            postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Opens the file read-only while letting other handles keep reading and writing it, then
        /// sizes the buffer to the file length. Convert.ToInt32 throws OverflowException for files
        /// longer than int.MaxValue bytes. Calling Close a second time in finally is allowed and
        /// has no effect.
        /// </summary>
        public static byte[] GetBytesFromFile(string fullFilePath)
        {
            FileStream fs = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                fs.Close();

                return bytes;
            }
            finally
            {
                fs.Close();
            }
        }
        public DataTable GetIPAPendingDataTable()
        {
            return m_OdbcDataTableIPA;
        }

        /// <summary>
        /// Clears only the in-memory member and group tables; nothing is sent to the database.
        /// Always returns 0.
        /// </summary>
        public int DeleteGroupInfo()
        {
            m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Clear();
            m_GroupInfoDataSet.Tables["PreArrangedGroup"].Clear();
            return 0;
        }

        /// <summary>
        /// Uses the group ID as the primary key of the PreArrangedGroup table. It inserts the group
        /// and returns 2 when the ID is absent, modifies it and returns 3 when present, and returns
        /// 0 after a logged and displayed exception. The message goes on by ref, so changes made by
        /// either callee reach the caller.
        /// </summary>
        public int ModifyGroupInfoAtDB(ref ModuleLoader.CDBGroupMessage tContactMessage)
        {
            this.postLoggertNotification(eLogMesssageType.enumTRACELOG, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {

                DataRow drFind = m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(tContactMessage.m_strGroupID);

                if (drFind == null)
                {
                    InsertGroupInfoIntoDB(ref tContactMessage);
                    postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                    return 2;
                }
                else
                {
                    ModifyGroupInfo(ref tContactMessage);
                    postLoggertNotification(eLogMesssageType.enumTRACELOG, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                    return 3;
                }
            }
            catch (Exception tException)
            {
                postLoggertNotification(eLogMesssageType.enumERRORLOG, tException.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(tException.Message, tException, Dispatcher.Exception.FormDisplayType.Showless);

                return 0;
            }
        }

        /// <summary>
        /// Rebuilds the colour settings list from the database. An empty table is seeded with three
        /// default colours from configuration. Otherwise the three stored defaults are loaded. Each
        /// activated group then either takes its stored colour or is queued with the default group
        /// colour. Database rows for groups that are not activated or no longer exist are deleted,
        /// and the queue is inserted. Any failure is displayed and not rethrown.
        /// </summary>
        public void PrepareMapColors()
        {
            try
            {
                _mapColorSettingsList = new List<MapColorSettings>();
                _odbcConnectionMapColor = new NpgsqlConnection(m_strConnectionString);

                _odbcDataAdapterMapColor = new NpgsqlDataAdapter();
                _odbcDataTableMapColor = new DataTable();

                List<MapColorSettings> mapColorSettingsInsertionList = new List<MapColorSettings>();

                _odbcDataAdapterMapColor.SelectCommand = new NpgsqlCommand(CQuery.GetQuery(QueryID.enumGetMapColors), _odbcConnectionMapColor);
                _odbcDataAdapterMapColor.Fill(_odbcDataTableMapColor);
                // AddDefaultMapColorSettings inserts the defaults and empties the insertion list,
                // so the defaults are not queued again when the list is reused below.
                if (_odbcDataTableMapColor.Rows.Count == 0)
                {
                    AddDefaultMapColorSettings(mapColorSettingsInsertionList);
                }
                else
                {
                    // Each PopulateDefaultMapColorSettings call also removes its row from
                    // _odbcDataTableMapColor, so the defaults are not counted as leftovers to
                    // delete.
                    _mapColorSettingsList.Add(PopulateDefaultMapColorSettings(MapColorConstantValue.DefaultGroupsColorID, m_tResourceManager.GetString("txtDefaultGroupColor")));
                    _mapColorSettingsList.Add(PopulateDefaultMapColorSettings(MapColorConstantValue.DefaultContactsColorID, m_tResourceManager.GetString("txtDefaultContactsColor")));
                    _mapColorSettingsList.Add(PopulateDefaultMapColorSettings(MapColorConstantValue.DefaultCommonMemberColorID, m_tResourceManager.GetString("txtDefaultCommonMemberColor")));
                }

                foreach (DataRow groupsRow in m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows)
                {
                    MapColorSettings mapSettingsInsert = new MapColorSettings();

                    // Stored colour rows are matched to groups by comparing the Id text with the
                    // GroupID text.
                    var mapColorSettingRow = _odbcDataTableMapColor.AsEnumerable().Where(colorRow => colorRow["Id"].ToString() == groupsRow["GroupID"].ToString()).FirstOrDefault();
                    // Groups that are not activated fall through both branches. Their colour rows
                    // stay in the table and are deleted further down.
                    if (mapColorSettingRow == null && (bool)groupsRow["IsActivated"] == true)
                    {
                        // A new group takes the dispatcher and colour of the default groups entry,
                        // which must already be in _mapColorSettingsList, or Find returns null and
                        // the property access throws.
                        mapSettingsInsert = new MapColorSettings()
                        {
                            GroupId = groupsRow["GroupID"].ToString(),
                            GroupName = groupsRow["GroupDisplayName"].ToString(),
                            DispatcherId = _mapColorSettingsList.Find(t => t.GroupId == MapColorConstantValue.DefaultGroupsColorID).DispatcherId,
                            IsModified = false,
                            Type = MapColorSettingType.Automatic,
                            Color = _mapColorSettingsList.Find(t => t.GroupId == MapColorConstantValue.DefaultGroupsColorID).Color,
                        };
                        mapColorSettingsInsertionList.Add(mapSettingsInsert);
                    }
                    else if ((bool)groupsRow["IsActivated"] == true)
                    {
                        mapSettingsInsert.GroupId = groupsRow["GroupID"].ToString();
                        mapSettingsInsert.GroupName = groupsRow["GroupDisplayName"].ToString();
                        mapSettingsInsert.IsModified = false;
                        mapSettingsInsert.Type = (MapColorSettingType)Convert.ToInt32(mapColorSettingRow["Type"]);
                        mapSettingsInsert.Color = GetColor(mapColorSettingRow["Color"].ToString());
                        mapSettingsInsert.DispatcherId = mapColorSettingRow["DispatcherId"].ToString();

                        _mapColorSettingsList.Add(mapSettingsInsert);

                        // Removing the matched row from the in-memory table only, and accepting
                        // it, marks it as kept so it does not reach the deletion list.
                        mapColorSettingRow.Delete();
                        _odbcDataTableMapColor.AcceptChanges();
                    }
                }

                {
                    List<String> mapColorSettingsDeletionlistIds = new List<string>();
                    // What remains are rows whose Id matched no default and no activated group;
                    // their IDs are collected for deletion.
                    foreach (DataRow removalSettingsRow in _odbcDataTableMapColor.Rows)
                    {
                        mapColorSettingsDeletionlistIds.Add(removalSettingsRow["Id"].ToString());
                    }

                    DeleteMapColorSetting(mapColorSettingsDeletionlistIds);
                    // Deletion runs before insertion. Both calls open and close the shared
                    // connection themselves.
                    InsertIntoMapColorSettings(mapColorSettingsInsertionList);
                }
            }
            catch (Exception ex)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.ToString(), ex, Dispatcher.Exception.FormDisplayType.Showless);
            }
        }

        /// <summary>
        /// Reads the three default colours from the local configuration's appSettings, keyed by the
        /// default IDs. A missing key throws NullReferenceException on .Value, which
        /// PrepareMapColors catches. All three entries are marked Automatic and tagged with this
        /// dispatcher's ID. They are inserted at once, and the list is then cleared for reuse by
        /// the caller.
        /// </summary>
        private void AddDefaultMapColorSettings(List<MapColorSettings> mapSettingsInsertionList)
        {
            Configuration cfg = DispatcherShared.SharedProperties.LocalConfiguraion;
            AppSettingsReader app = new AppSettingsReader();
            Color groupColor, contactsColor,commonGroupColor;

            groupColor = GetColor(cfg.AppSettings.Settings[MapColorConstantValue.DefaultGroupsColorID].Value);
            contactsColor = GetColor(cfg.AppSettings.Settings[MapColorConstantValue.DefaultContactsColorID].Value);
            commonGroupColor = GetColor(cfg.AppSettings.Settings[MapColorConstantValue.DefaultCommonMemberColorID].Value);

            mapSettingsInsertionList.Add(new MapColorSettings()
               {
                   Color = groupColor,
                   DispatcherId = GetDispatcherID().ToString(),
                   GroupId = MapColorConstantValue.DefaultGroupsColorID,
                   GroupName = m_tResourceManager.GetString("txtDefaultGroupColor"),
                   Type = MapColorSettingType.Automatic
               });
            mapSettingsInsertionList.Add(new MapColorSettings()
              {
                  Color = contactsColor,
                  DispatcherId = GetDispatcherID().ToString(),
                  GroupId = MapColorConstantValue.DefaultContactsColorID,
                  GroupName = m_tResourceManager.GetString("txtDefaultContactsColor"),
                  Type = MapColorSettingType.Automatic
              });
            mapSettingsInsertionList.Add(new MapColorSettings()
              {
                  Color = commonGroupColor,
                  DispatcherId = GetDispatcherID().ToString(),
                  GroupId = MapColorConstantValue.DefaultCommonMemberColorID,
                  GroupName = m_tResourceManager.GetString("txtDefaultCommonMemberColor"),
                  Type = MapColorSettingType.Automatic
              });
            InsertIntoMapColorSettings(mapSettingsInsertionList);
            mapSettingsInsertionList.Clear();
        }

        /// <summary>
        /// Parses "A,R,G,B" text in that order. For example, "255,0,128,255" gives alpha 255, red
        /// 0, green 128 and blue 255. Fewer than four parts throws IndexOutOfRangeException. A part
        /// outside 0–255 makes Color.FromArgb throw ArgumentException.
        /// </summary>
        private Color GetColor(string colorString)
        {
            String[] argbColorComponents = colorString.Split(new char[] { ',' });
            return Color.FromArgb(Convert.ToInt32(argbColorComponents[0]), Convert.ToInt32(argbColorComponents[1]), Convert.ToInt32(argbColorComponents[2]), Convert.ToInt32(argbColorComponents[3]));
        }

        /// <summary>
        /// Inserts each setting whose group ID is not yet in the colour table, and adds each
        /// inserted setting to _mapColorSettingsList. IDs that already exist are skipped and not
        /// added to the list. The connection stays open for the whole batch because
        /// GetGroupIdCountFromMapColors uses it. An exception stops the rest of the batch, is
        /// logged and displayed, and the finally block closes the connection.
        /// </summary>
        public void InsertIntoMapColorSettings(List<MapColorSettings> mapColorSettings)
        {
            _odbcConnectionMapColor.Open();
            try
            {
                foreach (MapColorSettings mapColor in mapColorSettings)
                {
                    NpgsqlCommand comm = new NpgsqlCommand();
                    comm.CommandText = CQuery.GetQuery(QueryID.enumInsertIntoMapColors);
                    comm.Connection = _odbcConnectionMapColor;
                    int GroupIdRowCount = this.GetGroupIdCountFromMapColors(_mapColorTable, _mapColorColumn, mapColor.GroupId);
                    if (GroupIdRowCount == 0)
                    {
                        // An unset colour takes the default group colour from
                        // _mapColorSettingsList. That entry must exist there, or Find returns null
                        // and the property access throws.
                        if (mapColor.Color.IsEmpty)
                        {
                            mapColor.Color = _mapColorSettingsList.Find(t => t.GroupId == MapColorConstantValue.DefaultGroupsColorID).Color;
                        }

                        comm.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Varchar);
                        comm.Parameters.Add("@Color", NpgsqlTypes.NpgsqlDbType.Varchar);
                        comm.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Integer);
                        comm.Parameters.Add("@DispatcherId", NpgsqlTypes.NpgsqlDbType.Varchar);

                        // The command is run directly rather than through an adapter, so only the
                        // Value of each parameter is used here.
                        comm.Parameters["@Id"].SourceColumn = "Id";
                        comm.Parameters["@Color"].SourceColumn = "Color";
                        comm.Parameters["@Type"].SourceColumn = "Type";
                        comm.Parameters["@DispatcherId"].SourceColumn = "DispatcherId";

                        comm.Parameters["@Id"].Value = mapColor.GroupId;
                        comm.Parameters["@Color"].Value = GetColorString(mapColor.Color);
                        comm.Parameters["@Type"].Value = (int)mapColor.Type;
                        comm.Parameters["@DispatcherId"].Value = mapColor.DispatcherId;

                        comm.ExecuteNonQuery();

                        _mapColorSettingsList.Add(mapColor);
                    }
                }
            }
            catch (Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.enumERRORLOG, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Showless);
            }
            finally
            {
                _odbcConnectionMapColor.Close();
            }
        }

        /// <summary>
        /// Counts rows where columnName equals columnValue by formatting the table name, column
        /// name and value into the query text. Single quotes in the value are doubled, so "a'b"
        /// becomes "a''b". The shared connection must already be open, so this is called from
        /// inside InsertIntoMapColorSettings. The scalar result is parsed from its text into an
        /// int.
        /// </summary>
        public int GetGroupIdCountFromMapColors(String tableName, String columnName, String columnValue)
        {
            NpgsqlCommand cmd = new NpgsqlCommand();
            String escapedValue = columnValue == null ? null : columnValue.Replace("'", "''");
            cmd.CommandText = String.Format(CQuery.GetQuery(QueryID.enumGetMapColorSettingAsPerGroupID), tableName, columnName, escapedValue);
            cmd.Connection = _odbcConnectionMapColor;
            int rowCount = int.Parse(cmd.ExecuteScalar().ToString());
            return rowCount;
        }

        /// <summary>
        /// Builds a settings entry from the stored row whose Id equals defaultId, with SortOrder
        /// true. It then removes that row from the in-memory table only. If no such row exists,
        /// reading its fields throws NullReferenceException, which PrepareMapColors catches.
        /// </summary>
        private MapColorSettings PopulateDefaultMapColorSettings(string defaultId, string name)
        {
            MapColorSettings defaultColorSettings;
            DataRow defaultSettingsRow = _odbcDataTableMapColor.NewRow();
            defaultSettingsRow = _odbcDataTableMapColor.AsEnumerable().Where(mapColorSettingRow => mapColorSettingRow["Id"].ToString() == defaultId).FirstOrDefault();
            defaultColorSettings = new MapColorSettings()
            {
                GroupId = defaultId,
                GroupName = name,
                IsModified = false,
                Type = (MapColorSettingType)Convert.ToInt32(defaultSettingsRow["Type"]),
                Color = GetColor(defaultSettingsRow["Color"].ToString()),
                DispatcherId = defaultSettingsRow["DispatcherId"].ToString(),
                SortOrder = true
            };
            defaultSettingsRow.Delete();
            _odbcDataTableMapColor.AcceptChanges();
            return defaultColorSettings;
        }

        /// <summary>
        /// Sends one delete per ID over the shared connection, which stays open for the batch, and
        /// drops the matching entry from _mapColorSettingsList. When no entry matches, Remove(null)
        /// returns false and the list is unchanged. An exception stops the remaining deletes.
        /// </summary>
        public void DeleteMapColorSetting(List<String> groupIds)
        {
            _odbcConnectionMapColor.Open();
            try
            {
                foreach (String groupId in groupIds)
                {
                    NpgsqlCommand cmd = new NpgsqlCommand();
                    cmd.CommandText = CQuery.GetQuery(QueryID.enumDeleteMapColorSetting);
                    cmd.Connection = _odbcConnectionMapColor;

                    cmd.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Varchar);
                    cmd.Parameters["@Id"].SourceColumn = "Id";
                    cmd.Parameters["@Id"].Value = groupId;
                    cmd.ExecuteNonQuery();
                    var mapColorSetting = _mapColorSettingsList.Find(colorsetting => colorsetting.GroupId == groupId);
                    _mapColorSettingsList.Remove(mapColorSetting);
                }
            }
            catch (Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.enumERRORLOG, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Showless);
            }
            finally
            {
                _odbcConnectionMapColor.Close();
            }
        }

        /// <summary>
        /// Serialises the current settings list. If serialisation throws, the error is logged and
        /// displayed, and an empty string is returned.
        /// </summary>
        public String GetMapColorSettings()
        {
            String jsonString = String.Empty;

            try
            {
                jsonString = m_tJSONSerializer.Serialize(_mapColorSettingsList);
            }
            catch (Exception e)
            {
                this.postLoggertNotification(eLogMesssageType.enumERRORLOG, e.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, Dispatcher.Exception.FormDisplayType.Showless);
            }

            return jsonString;
        }

    }
}
