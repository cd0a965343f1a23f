/*
 * Serves one-cell-at-a-time grid lookups and matching row counts from in-memory tables: the alerts
 * table is guarded by m_tMutexIPA, and the group and member tables and the color-settings list by
 * m_tMutexGroupsDataRetriver. Each retriever filters, sorts and skips to the requested row on
 * every call, and its paired count method applies the same filter so a caller can size its view
 * and then ask for cells by row and column. GetRowsCount instead sends a COUNT query to PostgreSQL
 * through Npgsql for alert, call or audit logs. GroupMemberModified turns member events into
 * insert, delete or rename of in-memory member rows. Most methods log and display errors through
 * the exception manager and return null or zero instead of rethrowing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.Odbc;
using System.Drawing.Drawing2D;
using System.Drawing;
using NpgsqlTypes;
using Npgsql;


namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region Interface Functions

        #region AlertsDataReteriver()

        /// <summary>
        /// Returns one cell of the nRowIndex-th incoming, non-history alert with ActionStatus 0, 1,
        /// 2, 4 or 5 (the alerts AlertsDataRetreiverCount counts), ordered by strColumnName.
        /// Columns 0 to 2 yield icons, and any other column yields the raw value. Returns null
        /// when the index is out of range or an error occurs.
        /// </summary>
        public object AlertsDataReteriver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder)
        {
            object rReturn;

            // The IPA mutex is held for the whole lookup, and the finally block releases it on
            // every exit, including the early return for an empty result and the exception path.
            m_tMutexIPA.WaitOne();
            rReturn = null;
            try
            {
                // This bound uses the full table row count, not the filtered count. An index past
                // the filtered rows still gets through and is caught by the empty-result check
                // below. For example, with 10 rows of which 3 match, nRowIndex 5 passes here,
                // Skip(5) yields nothing, and null is returned.
                if (nRowIndex <= (m_OdbcDataTableIPA.Rows.Count - 1))
                {
                    DataRow[] results;

                    // Only the exact string "ASC" sorts ascending; any other value, including
                    // "asc" or null, takes the descending branch.
                    if (strSortOrder == "ASC")
                    {         
                        // The whole table is filtered and sorted again for every cell, and
                        // Skip(nRowIndex).Take(1) picks out the single row. Row positions stay
                        // stable only while the table contents and the sort column do not change
                        // between calls. Field<bool> throws on a DBNull flag, and the catch then
                        // turns the call into a null result.
                        results = m_OdbcDataTableIPA.AsEnumerable().Where
                                (
                                    obj => obj.Field<bool>("IsHistory") == false
                                           && obj.Field<bool>("IsIncoming") == true
                                           && (obj.Field<int>("ActionStatus") == 0 || obj.Field<int>("ActionStatus") == 1 || obj.Field<int>("ActionStatus") == 2 || obj.Field<int>("ActionStatus") == 4 || obj.Field<int>("ActionStatus") == 5)
                                      ).OrderBy
                                        (
                                            row => row[strColumnName]
                                        ).Skip(nRowIndex).Take(1).ToArray();
                    }
                    else
                    {
                       // This filter repeats the ascending branch. Both must match each other and
                       // the count expressions in AlertsDataRetreiverCount, or the grid's row
                       // count and its cell contents will disagree.
                       results = m_OdbcDataTableIPA.AsEnumerable().Where
                                (
                                    obj => obj.Field<bool>("IsHistory") == false
                                        && obj.Field<bool>("IsIncoming") == true
                                        && (obj.Field<int>("ActionStatus") == 0 || obj.Field<int>("ActionStatus") == 1 || obj.Field<int>("ActionStatus") == 2 || obj.Field<int>("ActionStatus") == 4 || obj.Field<int>("ActionStatus") == 5)
                                     ).OrderByDescending
                                        (
                                            row => row[strColumnName]
                                        ).Skip(nRowIndex).Take(1).ToArray();
                    }

                    // Guards results[0] below when the index is past the last filtered row.
                    if (results.Length == 0)
                        return null;

                    // Column 0 maps the direction flag to an icon. Because the filter keeps only
                    // incoming rows, the incoming image is the one that is reached here.
                    if (nColumnIndex == 0)
                    {
                        if ((bool)results[0][m_OdbcDataTableIPA.Columns["IsIncoming"].Ordinal])
                            rReturn = m_imgDirectionIncoming;
                        else
                            rReturn = m_imgDirectionOutgoing;
                    }
                    else if (nColumnIndex == 1)
                    {
                        // Column 1 maps AlertType to an icon. An alert type outside the five
                        // compared values leaves rReturn null.
                        if ((ModuleLoader.AlertTypes)results[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == ModuleLoader.AlertTypes.eAlertTypeIPA)
                            rReturn = m_imgAlertTypeIPA;
                        else if ((ModuleLoader.AlertTypes)results[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == ModuleLoader.AlertTypes.eAlertTypeOne2OneCall)
                            rReturn = m_ImgOneToOneMissCall;
                        else if ((ModuleLoader.AlertTypes)results[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == ModuleLoader.AlertTypes.eAlertTypeAdhocCall)
                            rReturn = m_ImgAdhocMissCall;
                        else if ((ModuleLoader.AlertTypes)results[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == ModuleLoader.AlertTypes.eAlertTypeGroupCall)
                            rReturn = m_ImgGroupMisscall;
                        else if ((ModuleLoader.AlertTypes)results[0][m_OdbcDataTableIPA.Columns["AlertType"].Ordinal] == ModuleLoader.AlertTypes.eAlertTypeBroadcastGroupCall)
                            rReturn = m_ImgBroadcastGroupMisscall;
                    }
                    else if (nColumnIndex == 2)
                    {
                        // An ActionStatus outside these five values leaves rReturn null.
                        if ((ModuleLoader.ActionStatus)results[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ModuleLoader.ActionStatus.eActionStatusUnattended)
                            rReturn = m_imgAlertStatusUnattendedImage;
                        else if ((ModuleLoader.ActionStatus)results[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ModuleLoader.ActionStatus.eActionStatusParked)
                            rReturn = m_imgAlertStatusParkedImage;
                        else if ((ModuleLoader.ActionStatus)results[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ModuleLoader.ActionStatus.eActionStatusActended)
                            rReturn = m_imgAlertStatusattendedImage;
                        else if ((ModuleLoader.ActionStatus)results[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ModuleLoader.ActionStatus.ALERTEXPIRING)
                            rReturn = m_imgAlertStatusExpiringImage;
                        else if ((ModuleLoader.ActionStatus)results[0][m_OdbcDataTableIPA.Columns["ActionStatus"].Ordinal] == ModuleLoader.ActionStatus.ALERTEXPIRED)
                            rReturn = m_imgAlertStatusExpiredImage;
                    }
                    else
                        rReturn = results[0][nColumnIndex];
                }
                else
                    rReturn = null;

                // The return value is computed before the finally block runs, so the mutex is
                // released after the result is fixed.
                return rReturn;
            }
            catch (Exception ex)
            {
                rReturn = null;
                // The full exception text goes to the logger, while the exception manager below
                // shows only ex.Message to the user. The caller sees null either way.
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
                return rReturn;
            }
            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }

        }

        #endregion AlertsDataReteriver()


        #region AlertsDataRetreiverCount()

        /// <summary>
        /// Counts alerts for one display category. Every counted category starts from the same
        /// filter used by AlertsDataReteriver: not history, incoming, and ActionStatus 0, 1, 2, 4
        /// or 5. Convert(...,'System.Boolean') lets the DataTable expression compare the flag
        /// columns with the literals true and false.
        /// </summary>
        public int AlertsDataRetreiverCount(ModuleLoader.DisplayAlertType alertType)
        {
            int nReturn = 0;
            m_tMutexIPA.WaitOne();
            try
            {
                switch (alertType)
                {
                    case ModuleLoader.DisplayAlertType.eDisplayAlertTypeOne2Alert:
                        // This category also requires AlertType = 1.
                        nReturn = m_OdbcDataTableIPA.Select("Convert(IsHistory,'System.Boolean')=false AND Convert(IsIncoming,'System.Boolean')=true AND (ActionStatus = 0 OR ActionStatus = 1 OR ActionStatus = 2 OR ActionStatus = 4 OR ActionStatus = 5) AND AlertType = 1").Length;
                        break;
                    case ModuleLoader.DisplayAlertType.eDisplayAlertTypeMissCall:
                        // This category accepts AlertType 2, 3 or 4, so a single count covers
                        // three types.
                        nReturn = m_OdbcDataTableIPA.Select("Convert(IsHistory,'System.Boolean')=false AND Convert(IsIncoming,'System.Boolean')=true AND (ActionStatus = 0 OR ActionStatus = 1 OR ActionStatus = 2 OR ActionStatus = 4 OR ActionStatus = 5) AND (AlertType = 2 OR AlertType = 3 OR AlertType = 4)").Length;
                        break;
                    case ModuleLoader.DisplayAlertType.eDisplayAlertTypeAll:
                        // This is the base filter with no AlertType restriction, the same
                        // expression used by the parameterless overload.
                        nReturn = m_OdbcDataTableIPA.Select("Convert(IsHistory,'System.Boolean')=false AND Convert(IsIncoming,'System.Boolean')=true AND (ActionStatus = 0 OR ActionStatus = 1 OR ActionStatus = 2 OR ActionStatus = 4 OR ActionStatus = 5)").Length;
                        break;
                    case ModuleLoader.DisplayAlertType.eDisplayAlertTypeParked:
                        // The parked category is always reported as 0. An unlisted category also
                        // falls through with the initial 0.
                        nReturn = 0;
                        break;
                        

                    default:
                         break;
                }
            }
            catch(Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }

            // The count is logged after the mutex is released. This line also runs after a caught
            // error, and then it logs 0.
            postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeException, "The Alert Count is:" + nReturn);

            return nReturn;

        }

        /// <summary>
        /// Gives the same result as the eDisplayAlertTypeAll case above, without the category
        /// switch or the log line.
        /// </summary>
        public int AlertsDataRetreiverCount()
        {
            int nReturn = 0;
            m_tMutexIPA.WaitOne();
            try
            {
                nReturn = m_OdbcDataTableIPA.Select("Convert(IsHistory,'System.Boolean')=false AND Convert(IsIncoming,'System.Boolean')=true AND (ActionStatus = 0 OR ActionStatus = 1 OR ActionStatus = 2 OR ActionStatus = 4 OR ActionStatus = 5)").Length;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexIPA.ReleaseMutex();
            }

            return nReturn;
        }
        #endregion AlertsDataRetreiverCount()

        #region public int GetRowsCount(ModuleLoader.LogsFilterPrams logsFilterPrams)

        /// <summary>
        /// Builds a COUNT query for the log table chosen by the runtime type of the filter object.
        /// The text filters are wrapped in % for a case-insensitive ILIKE substring match, and the
        /// extra clause from the matching Construct*Filter helper is appended after them. Any
        /// failure is logged and displayed, and 0 is returned.
        /// </summary>
        public int GetRowsCount(ModuleLoader.LogsFilterPrams logsFilterPrams)
        {
            try
            {
                int nReturn = 0;
                String sQuery = "";
                string condition = string.Empty;
                if (logsFilterPrams is ModuleLoader.AlertLogsFilterParams)
                {
                    condition = this.ConstructAlertsFilter((logsFilterPrams as ModuleLoader.AlertLogsFilterParams));
                    // The condition string is concatenated straight onto the WHERE clause. It must
                    // therefore either be empty or begin with its own AND so that it chains after
                    // the PeerMDN test.
                    sQuery = @"SELECT COUNT (*) FROM ""Alerts"" WHERE ""PeerName"" ILIKE @PeerName AND ""PeerMDN"" ILIKE @PeerMDN " + condition;
                }
                else if (logsFilterPrams is ModuleLoader.CallLogsFilterParams)
                {
                    condition = this.ConstructCallFilter(logsFilterPrams as ModuleLoader.CallLogsFilterParams);
                    // For rows with CallType 3, the name filter is tested against GroupName
                    // instead of PeerName. The MDN filter applies to every row.
                    sQuery = @"SELECT COUNT (*) FROM ""CallLogs"" WHERE (CASE WHEN ""CallType""=3 THEN ""GroupName"" ILIKE @PeerName ELSE ""PeerName"" ILIKE @PeerName END) AND ""PeerMDN"" ILIKE @PeerMDN " + condition;
                }
                else if (logsFilterPrams is ModuleLoader.AuditLogsFilterParams)
                {
                    condition = ConstructAuditFilter((logsFilterPrams as ModuleLoader.AuditLogsFilterParams));
                    // Audit rows are matched on Message only, so this query takes just the
                    // @Message parameter bound below.
                    sQuery = @"SELECT COUNT (*) FROM ""AUDIT"" WHERE ""Message"" ILIKE @Message "+condition;
                }

                // A new connection is opened for each call, and the using block closes and
                // disposes it even when the query throws.
                using (NpgsqlConnection conn = new NpgsqlConnection(m_strConnectionString))
                {
                    conn.Open();
                    NpgsqlCommand command = new NpgsqlCommand(sQuery, conn);
                    command.Parameters.Clear();
                    if (logsFilterPrams is ModuleLoader.AuditLogsFilterParams)
                    {
                        // For example, a Description of "fail" is bound as "%fail%" and matches
                        // any message containing "fail" in any letter case.
                        command.Parameters.Add("@Message", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", logsFilterPrams.Description);
                    }
                    else
                    {
                        // An empty Name or Mdn becomes "%%", which matches every non-null value.
                        command.Parameters.Add("@PeerName", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", logsFilterPrams.Name);
                        command.Parameters.Add("@PeerMDN", NpgsqlDbType.Varchar).Value = string.Format("%{0}%", logsFilterPrams.Mdn);
                    }
                    // PostgreSQL returns COUNT(*) as a bigint, and Convert.ToInt32 narrows it to
                    // the int this method returns.
                    nReturn = Convert.ToInt32(command.ExecuteScalar());
                }

                return nReturn;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
                return 0;
            }
        }

        #endregion

        #endregion Interface functions

        #region Groups Tab

        #region GroupsDataReteriver()
        /// <summary>
        /// Filters PreArrangedGroup by a case-insensitive substring of GroupDisplayName, sorts by
        /// strColumnName, and returns column nColumnIndex of the row at position nRowIndex. An
        /// empty strFilterText matches every group. A null display name makes ToLower throw, which
        /// ends in the catch with a null result.
        /// </summary>
        public object GroupsDataReteriver(int nRowIndex, int nColumnIndex, string strColumnName, string strSortOrder, string strFilterText)
        {
            object rReturn = null;
            int totalRows ;
            DataRow[] results;

            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                // As in the alerts retriever, only the exact string "ASC" sorts ascending.
                if (strSortOrder == "ASC")
                {
                    rReturn = null; 

                    results = m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where((row) => row.Field<String>("GroupDisplayName").ToLower().Contains(strFilterText.ToLower())).OrderBy(col => col[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                }
                else
                {
                    rReturn = null;

                    results = m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where((row) => row.Field<String>("GroupDisplayName").ToLower().Contains(strFilterText.ToLower())).OrderByDescending(col => col[strColumnName]).Skip(nRowIndex).Take(1).ToArray();
                }

                // The same filter is run again, unsorted, only to get the number of matching rows
                // for the bound check below. It must stay identical to the filter in
                // GroupsDataRetreiverCount.
                DataRow[] groupdetails = m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where((row) => row.Field<String>("GroupDisplayName").ToLower().Contains(strFilterText.ToLower())).ToArray();

                totalRows = groupdetails.Length;
                // This check keeps results[0] from being read when Skip ran past the end. For
                // example, with 4 matching groups, nRowIndex 4 returns null, while nRowIndex 3
                // returns the last row in sort order.
                if (nRowIndex < totalRows)
                {
                    rReturn = results[0][nColumnIndex];
                }
                return rReturn;

            }
            catch (Exception ex)
            {
                rReturn = null;
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            // Reached only after the catch, so it returns null.
            return rReturn;
        }

        #endregion

        #region GroupsDataRetreiverCount()

        /// <summary>
        /// Counts the groups whose display name contains strFilterText, ignoring letter case. This
        /// is the row count that matches GroupsDataReteriver's indexing when both calls receive the
        /// same filter text.
        /// </summary>
        public int GroupsDataRetreiverCount(string strFilterText)
        {
            int nReturn = 0;

            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow[] results = m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where((row) => row.Field<String>("GroupDisplayName").ToLower().Contains(strFilterText.ToLower())).ToArray();

                nReturn = results.Length;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }

            return nReturn;
        }


        #endregion

        #region DefaultColorGroupIDs

        /// <summary>
        /// Counts the color settings whose GroupId is in DefaultColorGroupIDs.
        /// MapsDataRetreiverCount counts the remaining entries, so the two results add up to the
        /// list length. A null list gives 0. The groups mutex guards this list as well.
        /// </summary>
        public int DefaultColorDataRetreiverCount()
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            int nReturn = 0;
            try
            {
                if(_mapColorSettingsList != null)
                    nReturn = _mapColorSettingsList.Where(row => this.DefaultColorGroupIDs.Contains(row.GroupId)).ToArray().Length;             

            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }

            return nReturn;
        }

        #endregion
        #region Map Color Settings

        /// <summary>
        /// Counts the color settings whose GroupId is not in DefaultColorGroupIDs, the complement
        /// of DefaultColorDataRetreiverCount.
        /// </summary>
        public int MapsDataRetreiverCount()
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            int nReturn = 0;
            try
            {
                if (_mapColorSettingsList != null)
                    nReturn = _mapColorSettingsList.Where(row => !this.DefaultColorGroupIDs.Contains(row.GroupId)).ToArray().Length;
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }

            return nReturn;
        }

        #endregion

        #endregion

        #region Oas Group Details Tab

        #region GroupMembersDataReteriver
        /// <summary>
        /// Selects the members of one group with a DataTable filter expression and passes
        /// strSortOrder as the DataTable sort expression, so it must name a column, optionally
        /// followed by ASC or DESC. The Select runs again for each value read, so up to three times
        /// per cell.
        /// </summary>
        public object GroupMembersDataReteriver(int nRowIndex, int nColumnIndex, string strGroupID, string strSortOrder)
        {
            object rReturn = null;

            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {

                // The group ID is placed between single quotes and compared with GroupID, and the
                // number of matching rows bounds nRowIndex.
                if (nRowIndex < m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select("GroupID='" + strGroupID + "'", strSortOrder).Length)
                {
                    rReturn = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select("GroupID='" + strGroupID + "'", strSortOrder)[nRowIndex][nColumnIndex];
                    
                    // Column 2 holds a client type value. Enum.Parse accepts either the member
                    // name or its number, and the value is swapped for its icon with presence left
                    // at eUnKnown. A value that does not parse throws, and the catch then returns
                    // null.
                    if (nColumnIndex == 2)
                        rReturn = GetClientTypeImage((ModuleLoader.ClientType)Enum.Parse(typeof(ModuleLoader.ClientType), rReturn.ToString()));

                    // Column 5 returns the raw, unparsed column 2 value from a fresh Select,
                    // unlike the icon returned for column 2 itself.
                    if (nColumnIndex == 5)
                        rReturn = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select("GroupID='" + strGroupID + "'", strSortOrder)[nRowIndex][2];
                }

            }
            catch (Exception ex)
            {
                // This log entry is prefixed with the current UTC time, unlike the other catch
                // blocks in this class.
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, System.DateTime.Now.ToUniversalTime().ToString() + " " + ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            return rReturn;
        }
        #endregion

        /// <summary>
        /// Looks up the icon for a pair of client type and presence values, converted to ints in a
        /// CompositeKey. A pair not present in clntTypPresenceImgMap gives null. No mutex is taken
        /// here.
        /// </summary>
        public object GetClientTypeImage(ModuleLoader.ClientType clientType, ModuleLoader.PresenceStatusStatus presence = ModuleLoader.PresenceStatusStatus.eUnKnown)
        {
            CompositeKey ck = new CompositeKey() { ClientType = (int)clientType, Presence = (int)presence };
            if (this.clntTypPresenceImgMap.ContainsKey(ck))
                return this.clntTypPresenceImgMap[ck];
            else
                return null;
        }

        /// <summary>
        /// Resolves a client type from the contact table first, then from the group members table,
        /// taking the first matching row in each. If neither table matches, the result is
        /// ClientType.Unknown. No mutex is taken, and errors from Select or Enum.Parse propagate to
        /// the caller.
        /// </summary>
        public ModuleLoader.ClientType GetClientType(string mdn)
        {
            // First check in the Contacts table, and then in  PreArrangedGroupMembers table.
            ModuleLoader.ClientType clientType = ModuleLoader.ClientType.Unknown;

            DataRow[] results = m_ContactInfoDataSet.Tables["ContactTable"].Select("ContactMDN='" + mdn + "'");
            if (results!= null && results.Count() > 0)
                clientType = (ModuleLoader.ClientType)Enum.Parse(typeof(ModuleLoader.ClientType), results.FirstOrDefault()["ClientType"].ToString());
            else
            {
                DataRow[] results1 = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select("GroupMemberURI='" + mdn + "'");
                if (results1 != null && results1.Count() > 0)
                    clientType = (ModuleLoader.ClientType)Enum.Parse(typeof(ModuleLoader.ClientType), results1.FirstOrDefault()["ClientType"].ToString());
            }
            return clientType;

        }

        #region GroupMembersDataRetreiverCount()
        /// <summary>
        /// Counts a group's members with the same GroupID filter used by GroupMembersDataReteriver,
        /// so the two agree on the row count.
        /// </summary>
        public int GroupMembersDataRetreiverCount(string strGroupID)
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            int nReturn = 0;
            try
            {
                nReturn = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Select("GroupID='" + strGroupID + "'").Length;
            }

            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }

            return nReturn;



        }
        #endregion

        #endregion

        #region Methods

        #region GetGroupID()
        /// <summary>
        /// Returns the table's live Rows collection, not a copy. The mutex covers only fetching the
        /// reference, so any enumeration by the caller happens outside the lock. Any exception,
        /// such as a missing table, is swallowed and gives null.
        /// </summary>
        public System.Data.DataRowCollection GetGroupID()
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            DataRowCollection rReturn = null;
            try
            {
                rReturn = m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows;
            }
            catch(Exception)
            {

            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            return rReturn;
        }
        #endregion

        #region RenmaeGroup()
        /// <summary>
        /// Sets GroupDisplayName on every PreArrangedGroup row whose GroupID, compared as a string,
        /// equals the message's group ID. The change is made only to the in-memory table. If no row
        /// matches, nothing changes.
        /// </summary>
        public void RenmaeGroup(ModuleLoader.CDBGroupMessage dBGroupMessage)
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                // Renaming the same group with provided group name
                DataRow[] results = m_GroupInfoDataSet.Tables["PreArrangedGroup"].AsEnumerable().Where((row) => row["GroupID"].ToString() == dBGroupMessage.m_strGroupID).ToArray();
                if (results.Length > 0)
                {
                    for (int nIndex = 0; nIndex < results.Length; nIndex++)
                    {
                        results[nIndex]["GroupDisplayName"] = dBGroupMessage.m_strGroupName;
                    }
                    // AcceptChanges commits the edits and returns the rows to the Unchanged state,
                    // so later change tracking does not treat the rename as pending.
                    m_GroupInfoDataSet.Tables["PreArrangedGroup"].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }
        #endregion

        #region  GroupMemberModified()
        /// <summary>
        /// Dispatches a member event by its state. This method takes no lock itself;
        /// DeleteGroupMemberInfo and RenameGroupMember acquire the groups mutex on their own.
        /// Unlike most methods here, an invalid state is thrown to the caller instead of being
        /// logged.
        /// </summary>
        public void GroupMemberModified(String groupId, ModuleLoader.GroupMemberMessage groupMemberMessage)
        {
            switch (groupMemberMessage.MemberState)
            {
                case ModuleLoader.GroupMemberState.eGroupMemberStateInvalid:
                    throw (new InvalidOperationException("Invalid Group Member State."));
                case ModuleLoader.GroupMemberState.eGroupMemberStateAdded:
                    {
                        ModuleLoader.CDBGroupMessage dBGroup = new ModuleLoader.CDBGroupMessage();
                        // The event's fields are copied into a CDBGroupMessage, which
                        // InsertGroupMemberInfoDB receives by reference.
                        dBGroup.m_strGroupID = groupId;
                        dBGroup.m_strGroupMemberURI = groupMemberMessage.URI;
                        dBGroup.m_strGroupMemberName = groupMemberMessage.Name;
                        dBGroup.clientType = groupMemberMessage.ClientType;
                        dBGroup.memberCorp = groupMemberMessage.MemberCorp;
                        InsertGroupMemberInfoDB(ref dBGroup);
                    }
                    break;
                case ModuleLoader.GroupMemberState.eGroupMemberStateDeleted:
                    this.DeleteGroupMemberInfo(groupId, groupMemberMessage.URI);
                    break;
                case ModuleLoader.GroupMemberState.eGroupMemberStateRenamed:
                    {
                        ModuleLoader.CDBGroupMessage dbGroup = new ModuleLoader.CDBGroupMessage();
                        dbGroup.m_strGroupMemberURI = groupMemberMessage.URI;
                        dbGroup.m_strGroupMemberName = groupMemberMessage.Name;
                        // Renaming is keyed by group ID and member URI. The new name comes from
                        // groupMemberMessage.
                        this.RenameGroupMember(groupId, groupMemberMessage);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Deletes the member rows that match both the URI and the group ID, with both compared as
        /// strings. Delete only marks each row, and the AcceptChanges call below removes the marked
        /// rows from the table. If no row matches, nothing happens.
        /// </summary>
        public void DeleteGroupMemberInfo(String groupID, string uri)
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow[] results = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AsEnumerable().Where((row) => row["GroupMemberURI"].ToString() == uri && row["GroupID"].ToString() == groupID).ToArray();

                if (results.Length > 0)
                {
                    for (int nIndex = 0; nIndex < results.Length; nIndex++)
                    {
                        // Deleting rows from an array collected in advance avoids changing the
                        // table while it is being enumerated.
                        results[nIndex].Delete();
                    }
                    m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }

        }

        /// <summary>
        /// Sets GroupMemberDisplayName on the member rows that match both the group ID and the URI,
        /// under the groups mutex. No AcceptChanges follows, so the edited rows stay in the
        /// Modified state, unlike the group rename in RenmaeGroup.
        /// </summary>
        private void RenameGroupMember(String groupId, ModuleLoader.GroupMemberMessage groupMemberMessage)
        {
            m_tMutexGroupsDataRetriver.WaitOne();
            try
            {
                DataRow[] results = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AsEnumerable().Where((row) => row["GroupMemberURI"].ToString() == groupMemberMessage.URI && row["GroupID"].ToString() == groupId).ToArray();
                if (results.Length > 0)
                {
                    for (int nIndex = 0; nIndex < results.Length; nIndex++)
                    {
                        results[nIndex]["GroupMemberDisplayName"] = groupMemberMessage.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.eMessageTypeFromException, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.InvokedFromException);
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        #endregion
    }
}
