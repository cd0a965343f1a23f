/*
 * Provides three sets of frmCallLogs behaviour: checks before a recorded call file is exported,
 * starting a call from the call-log context menu, and building the call-log and alert-log grids.
 * The export check reads the export path from the database parameters, then tests it against
 * tRecordedFileExportCurrentList and the file system. The context-menu handler reads the selected
 * entry's call type, peer and group from form fields and builds the matching request for
 * CallStateManager. ParseMDN and ParseName turn the comma-separated strings it reads into lists.
 * setCallLogs and setAlertLogs each add image columns, bind the first page from FetchFirst, then
 * hide, order and format the bound columns by name.
 */
using System.Threading;
using System.Reflection;
using System.Collections;
using System.Resources;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System;
using DravaVel;
using ModuleLoader;
using Dispatcher.Exception;
using System.Data.SqlClient;
using static DispatcherUI.KnCustomDataGridviewExtension;
using Npgsql;
using DispatcherShared;
using System.Linq;

namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {

        /// <summary>
        /// This API validates the recorded file before export
        /// Check Criteria
        /// if the call index is already in the export process
        /// if the more than 2 recordes are already in the list
        /// if the save path existing on the machine
        /// if the save path having write permissions for process.
        /// </summary>
        /// <param name="strCallIndex">sessionID appended with callindex</param>
        /// <returns>true/false</returns>
        private bool PreValidateExportRecordedFile(string strCallIndex)
        {
            // The path is read before any check runs, so it is fetched even when an earlier check
            // rejects the export; the later Directory.Exists and write-permission tests both use
            // it.
            string strExportPath = m_tModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH").ToString();
            // The checks run in a fixed order and the first failure wins. An index already being
            // exported reports "in progress" even when the list is also full. A null list skips
            // both list checks.
            if (tRecordedFileExportCurrentList != null && tRecordedFileExportCurrentList.Contains(strCallIndex))
            {
                m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtExportRecordFileCaption"), m_resourceManager.GetString("txtExportRecordFileInProgress"), NotificationStatus.INFORMATION);
                return false;
            }
            else if (tRecordedFileExportCurrentList != null && tRecordedFileExportCurrentList.Count >= 3)
            {
                // Count >= 3 allows at most three exports at once. With three entries the list is
                // full, so a fourth call index is rejected here.
                m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtExportRecordFileCaption"), m_resourceManager.GetString("txtExportRecordFileCountCheck"), NotificationStatus.INFORMATION);
                return false;
            }
            else if (!Directory.Exists(strExportPath))
            {
                // An export path that does not exist, including an empty one, is rejected before
                // permissions are checked.
                m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtExportRecordFileCaption"), m_resourceManager.GetString("txtExportRecordFilePathNotExist"), NotificationStatus.INFORMATION);
                return false;
            }
            else if (!HasWritePermissionOnDir(strExportPath))
            {
                // Runs only for an existing directory, so HasWritePermissionOnDir never sees a
                // missing path from this caller.
                m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtExportRecordFileCaption"), m_resourceManager.GetString("txtExportRecordFileAccessDenied"), NotificationStatus.INFORMATION);
                return false;
            }
            // Passing all checks does not add strCallIndex to tRecordedFileExportCurrentList; this
            // method only reports the result.
            return true;
        }

        /// <summary>
        /// Where the runtime has ACLs, this decides only from the directory's ACL entries. Inherited
        /// rules are included, and rules are read by SID. Any Deny that covers Write overrides
        /// every Allow, so it returns true only when at least one Allow grants Write and no rule
        /// denies it.
        /// </summary>
        public static bool HasWritePermissionOnDir(string path)
        {
            // Two separate flags are needed because one Deny must outweigh any number of Allows,
            // whatever order the rules come in.
            var writeAllow = false;
            var writeDeny = false;
            System.Security.AccessControl.DirectorySecurity accessControlList;
            try
            {
                // Throws PlatformNotSupportedException where the runtime offers no ACL support.
                // That case is handled below by a real write test instead.
                accessControlList = Directory.GetAccessControl(path);
            }
            catch (PlatformNotSupportedException)
            {
                // No ACLs where the runtime lacks them (Mono): writing and removing a file there answers the same question.
                string probe = Path.Combine(path, Path.GetRandomFileName());
                // A random file name keeps the probe from overwriting an existing file in the
                // directory.
                try
                {
                    // An empty file is enough to prove that a file can be created. The file is
                    // deleted right away, so a successful probe leaves nothing behind.
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                    return true;
                }
                catch (Exception)
                {
                    // Any exception from the write or the delete, such as access denied or a
                    // read-only volume, counts as no write permission.
                    return false;
                }
            }
            if (accessControlList == null)
                return false;
            // The first two arguments include both explicit and inherited rules. Asking for
            // SecurityIdentifier returns each rule's identity as a SID rather than an account
            // name.
            var accessRules = accessControlList.GetAccessRules(true, true,
                                        typeof(System.Security.Principal.SecurityIdentifier));
            if (accessRules == null)
                return false;

            // Rules for every SID in the list are counted, not just the identities of the current
            // process.
            foreach (System.Security.AccessControl.FileSystemAccessRule rule in accessRules)
            {
                // Write is the combined flag (WriteData, AppendData, WriteAttributes,
                // WriteExtendedAttributes), so a rule counts only if it has all of those bits. A
                // Modify or FullControl rule counts; a rule with only WriteData is skipped.
                if ((System.Security.AccessControl.FileSystemRights.Write & rule.FileSystemRights) != System.Security.AccessControl.FileSystemRights.Write)
                    continue;

                if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                    writeAllow = true;
                else if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                    writeDeny = true;
            }

            // Example: an Allow Modify for one group plus a Deny Write for another gives true &&
            // !true, so the result is false. A single Allow Write with no Deny gives true.
            return writeAllow && !writeDeny;
        }


        /// <summary>
        /// Starts a call to the peer or group of the selected call-log entry. The request type is
        /// chosen by m_nCallType, and each request is tagged with a context-menu source ID.
        /// </summary>
        private void HandleContextMenuCallLogClick(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Nothing happens for an empty m_strLocateUser. A null value would throw here, and
                // the catch below would report it.
                if (m_strLocateUser.CompareTo("") != 0)
                {
                    if (m_nCallType == ((int)CallType.CALL_1X1))
                    {
                        // A one-to-one call needs only the single peer MDN and name from the log
                        // entry.
                        OneToOneCallReqDetails oneOnOneCallReqDetails = new OneToOneCallReqDetails();
                        {
                            oneOnOneCallReqDetails.MDN = m_strLocateUser;
                            oneOnOneCallReqDetails.Name = m_strLocateUserName;
                            oneOnOneCallReqDetails.SourceID = MakeCallSource.CALLLOG_CONTEXTMENU;
                        }
                        // The request is handed to the CallStateManager singleton, which starts
                        // the call.
                        CallStateManager.Instance.InitiateCall(oneOnOneCallReqDetails);
                    }
                    else if (m_nCallType == ((int)CallType.CALL_ADHOC))
                    {
                        AdhocCallReqDetails adHocCalReqDetails = new AdhocCallReqDetails();
                        {
                            // MDNs and names are split separately, so their list positions match
                            // only when both strings list the parties in the same order.
                            adHocCalReqDetails.MdnList = ParseMDN(m_strLocateUser);
                            adHocCalReqDetails.NameList = ParseName(m_strLocateUserName);
                            adHocCalReqDetails.SourceID = MakeCallSource.CALLLOG_CONTEXTMENU;
                        }
                        // The call starts only when AdhocCallValidation accepts the number of
                        // parsed MDNs. A rejected count ends the handler without a request.
                        if (m_tUIInterface.AdhocCallValidation(adHocCalReqDetails.MdnList.Count))
                        {
                            CallStateManager.Instance.InitiateCall(adHocCalReqDetails);
                        }
                    }
                    else if (m_nCallType == ((int)CallType.CALL_GROUP))
                    {
                        // Looks up whether the logged group currently has an active session. This
                        // decides between joining that session and starting a new group call.
                        string strGroupSessionID = m_tModuleLoader.GetDBInterface().GetActiveSessionID(m_strGroupID);
                        // Joins only when the group has a session that is not the current call's.
                        // Example: group session "S2" while the current call is "S1" joins S2. An
                        // empty result, or a result equal to the current SessionID, falls to the
                        // new group call below.
                        if (!string.IsNullOrEmpty(strGroupSessionID) && strGroupSessionID.CompareTo(CurrentCallInfo.Instance.SessionID) != 0)
                        {
                            JoinGroupCallReqDetails joinGroupCallReqDetails = new JoinGroupCallReqDetails();
                            {
                                joinGroupCallReqDetails.ID = m_strGroupID;
                                joinGroupCallReqDetails.SessionID = strGroupSessionID;
                                // Members are looked up by the log entry's call index, not by the
                                // group ID. A null result leaves NameList null instead of an empty
                                // list.
                                string strGroupMemners = m_tModuleLoader.GetDBInterface().GetGroupMembers(m_nCallIndex);
                                joinGroupCallReqDetails.NameList = strGroupMemners != null ? ParseName(strGroupMemners) : null;
                                // A missing group name falls back to the fixed text "Unknown
                                // Group", so the request always carries a name.
                                joinGroupCallReqDetails.Name = string.IsNullOrEmpty(m_strGroupName) ? "Unknown Group" : m_strGroupName;
                                joinGroupCallReqDetails.SourceID = MakeCallSource.CALLLOG_CONTEXTMENU;
                            }
                            CallStateManager.Instance.InitiateCall(joinGroupCallReqDetails);
                        }
                        else
                        {
                            // Builds the same member list and name fallback as the join branch,
                            // but without a session ID, so a new group call is requested.
                            GroupCallReqDetails groupCallReqDetails = new GroupCallReqDetails();
                            {
                                groupCallReqDetails.ID = m_strGroupID;
                                groupCallReqDetails.SourceID = MakeCallSource.CALLLOG_CONTEXTMENU;
                                string strGroupMemners = m_tModuleLoader.GetDBInterface().GetGroupMembers(m_nCallIndex);
                                groupCallReqDetails.NameList = strGroupMemners != null ? ParseName(strGroupMemners) : null;
                                groupCallReqDetails.Name = string.IsNullOrEmpty(m_strGroupName) ? "Unknown Group" : m_strGroupName;
                            }
                            CallStateManager.Instance.InitiateCall(groupCallReqDetails);
                        }
                    }
                    else if (m_nCallType == ((int)CallType.CALL_BROADCAST))
                    {
                        //Create call group for call initiation
                        string strGroupName = m_tModuleLoader.GetDBInterface().GetBroadcastGroupName(m_strGroupID);
                        // An empty broadcast group name means the dispatcher is not a broadcaster
                        // for this group. The user is warned and the handler returns before any
                        // confirmation.
                        if (string.IsNullOrEmpty(strGroupName))
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, "Not a broadcaster for: " + m_strGroupID);
                            m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtMakeCallErrorHeader"), m_resourceManager.GetString("txtBroadcastCallErrorUserNotABroadcaster"), NotificationStatus.WARNING);
                            return;
                        }
                        // A broadcast call always needs an explicit Yes in a modal dialog owned by
                        // this form. Choosing No does nothing.
                        DialogResult dlgResult = System.Windows.Forms.MessageBox.Show(this, m_resourceManager.GetString("txtMakeBroadcastCallConfirmation"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                        if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                        {
                            BroadcastGroupCallReqDetails broadcastGroupCallReqDetails = new BroadcastGroupCallReqDetails();
                            {
                                broadcastGroupCallReqDetails.ID = m_strGroupID;
                                broadcastGroupCallReqDetails.Name = strGroupName;
                                // Broadcast calls use their own source ID, which sets them apart
                                // from the other context-menu calls.
                                broadcastGroupCallReqDetails.SourceID = MakeCallSource.CALLLOG_CONTEXTMENU_BROADCAST;
                            }

                            CallStateManager.Instance.InitiateCall(broadcastGroupCallReqDetails);

                        }
                    }
                }

                // The exit log is written only on the normal path. The broadcast early return and
                // any exception both skip it.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception nexp)
            {
                // An exception is logged in full first and then shown to the user in a modal
                // exception dialog, so the handler itself never throws.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.EXCEPTION, nexp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(nexp.Message, nexp, Dispatcher.Exception.FormDisplayType.Modal);
            }
        }



        /// <summary>
        /// Splits on commas and drops empty pieces, keeping order, duplicates and any spaces.
        /// Example: "111,,222," becomes ["111", "222"].
        /// </summary>
        private ArrayList ParseMDN(string strMDNs)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            ArrayList MDNList = new ArrayList();
            string[] MDNArray = strMDNs.Split(',');
            for (int index = 0; index < MDNArray.Length; index++)
            {
                if (MDNArray[index].CompareTo("") != 0)
                {
                    MDNList.Add(MDNArray[index]);
                }

            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return MDNList;
        }
        /// <summary>
        /// This Method will parse the MDN into owner defined format
        /// </summary>
        /// <param name="strMDNs"></param>
        /// <returns></returns>
        private string ParseToDisplayPhoneNumber(string strMDNs)
        {

            // An empty input, or one made only of commas, produces an empty string.
            string strParsedMDN = string.Empty;
            try
            {
                string[] MDNArray = strMDNs.Split(',');
                for (int index = 0; index < MDNArray.Length; index++)
                {
                    if (MDNArray[index].CompareTo("") != 0)
                    {
                        // Each non-empty MDN is normalized with the false flag and followed by a
                        // comma. Example: "111,,222" becomes "N(111),N(222),", where N is the
                        // normalized form.
                        strParsedMDN = strParsedMDN + m_tUIInterface.GetModuleLoader().DisplayPhoneNumberNormalization(MDNArray[index], false) + ",";
                    }
                }
                // Removes the trailing comma left by the loop, giving "N(111),N(222)".
                strParsedMDN = strParsedMDN.TrimEnd(',');
            }
            catch (Exception)
            {
                // On any exception, including a null input, the partial result is discarded and
                // the raw input string is returned unchanged.
                strParsedMDN = strMDNs;
                return strParsedMDN;
            }
            return strParsedMDN;
        }

        /// <summary>
        /// Uses the same split-and-drop-empty rule as ParseMDN. Example: "Ann,,Bob" becomes ["Ann",
        /// "Bob"].
        /// </summary>
        private ArrayList ParseName(string strNames)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            ArrayList NameList = new ArrayList();
            string[] NameArray = strNames.Split(',');
            for (int index = 0; index < NameArray.Length; index++)
            {
                if (NameArray[index].CompareTo("") != 0)
                {
                    NameList.Add(NameArray[index]);
                }

            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return NameList;

        }

        /// <summary>
        /// This method initializes the call logs grid
        /// </summary>
        /// <returns>
        /// Always returns 0
        /// </returns>

        public int setCallLogs()
        {
                // Builds the call-log grid once. The image columns are added before the DataSource
                // is set, and the bound columns are then configured by name.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                try
                {
                    // Sets the first page to the records from 0 up to _pageSize. FetchFirst reads
                    // this range from _callLogsParams.
                    _callLogsParams.StartIndex = 0;
                    _callLogsParams.EndIndex = _pageSize;

                    // Image columns created here are bound by DataPropertyName. Adding them before
                    // binding means the grid reuses them for those table fields instead of
                    // generating plain columns.
                    DataGridViewColumn callIcon = new KnCustomDataGridViewImageColumn();
                    // Only the call-type image column gets the custom header cell here; the
                    // direction image column keeps its default header.
                    callIcon.HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    callIcon.Name = CONST_CALL_COLUMN_CALLTYPEIMAGE;
                    callIcon.DataPropertyName = CONST_CALL_COLUMN_CALLTYPEIMAGE;

                    DataGridViewColumn directionIcon = new KnCustomDataGridViewImageColumn();
                    directionIcon.Name = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                    directionIcon.DataPropertyName = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;

                    // The order of adding puts the direction icon before the call-type icon in the
                    // column collection.
                    dataGridViewCallLogs.Columns.Add(directionIcon);
                    dataGridViewCallLogs.Columns.Add(callIcon);

                    // FetchFirst returns a DataTable for the first page, or null. A null result
                    // leaves the grid unbound, so the named lookups below fail and the catch logs
                    // it.
                    DataTable tRecordResult = FetchFirst(_callLogsParams);
                    if (tRecordResult != null)
                    {
                        dataGridViewCallLogs.DataSource = tRecordResult;
                        // SetCallLogsDisplayIndex runs right after binding, because the bound
                        // columns exist only once DataSource is set.
                        SetCallLogsDisplayIndex();
                        if (dataGridViewCallLogs.SelectedRows.Count > 0)
                        {
                            // The selection is read from the call-index column while it is still
                            // visible. Hiding a column later does not remove its value.
                            selectedCallIndex = Convert.ToInt64(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                            
                        }
                    }
                    // RECORDINDB is read even when the fetch returned null, because it comes from
                    // a separate parameter lookup.
                    m_nRecordInDB = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("RECORDINDB"));

                    //Providing the feature of ctrl+c on the call logs grids
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    // These visible text columns get the same custom header cell as the name
                    // column above; the hidden columns keep their default headers.
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();

                    //Hide the columns
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_LEGID].Visible = false;
                    // Hidden columns stay in the bound table and grid, so code can still read
                    // values such as the session ID or call index from the row cells.
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DISPATCHERID].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_SESSIONID].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_STATUS].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLINDEX].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTION].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPE].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CDEGROUPID].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_GROUPNAME].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].Visible = false;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DELIVERYREPORT].Visible = false;

                    //Least significant operations
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    // The direction icon column has an empty header and sizes itself to its cells,
                    // header included.
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].HeaderText = "";
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ReadOnly = true;
                    // Programmatic sort mode means a header click does not reorder rows by itself;
                    // each column listed here is sorted only from code.
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;

                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].HeaderText = m_resourceManager.GetString("txtGenericType");
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].ReadOnly = true;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;

                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].HeaderText = m_resourceManager.GetString("txtGenericName");
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].ReadOnly = true;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].SortMode = DataGridViewColumnSortMode.Programmatic;

                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderText = m_resourceManager.GetString("txtGenericPhoneId");
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].ReadOnly = true;
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].SortMode = DataGridViewColumnSortMode.Programmatic;


                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderText = m_resourceManager.GetString("txtGenericTime");
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].ReadOnly = true;
                    // The timestamp format joins the configured date and time formats with one
                    // space.
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].SortMode = DataGridViewColumnSortMode.Programmatic;

                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].HeaderText = m_resourceManager.GetString("txtCallLogsGridHeaderDuration");
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].ReadOnly = true;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].SortMode = DataGridViewColumnSortMode.Programmatic;

                    // Width Settings
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].MinimumWidth = 150;
                    // The four visible text columns each keep at least 150 pixels, even when the
                    // grid is narrow.
                    dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].MinimumWidth = 150;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].MinimumWidth = 150;
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].MinimumWidth = 150;

                    // Last Significant Operation
                    dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    (dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderCell).SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
                 
                }
                catch (Exception nexp)
                {
                    // Setup errors are only logged. The grid may be left partly configured and the
                    // caller still gets 0.
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.EXCEPTION, " " + nexp.ToString());

                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                // Returns 0 on every path, so callers cannot tell from the value whether setup
                // succeeded.
                return 0;
            
        }

        /// <summary>
        /// This method initializes the alert logs grid
        /// </summary>
        /// <returns>
        /// Always returns 0
        /// </returns>
        public int setAlertLogs()
        {
            // Builds the alert-log grid in the same pattern as the call-log grid. It has three
            // image columns, and the table is kept in m_dtAlertLogs.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                //Set the params for dashboard variables.
                _alertLogsParams.StartIndex = 0;
                // The alert page range, 0 to _pageSize, is kept in its own parameter object, apart
                // from the call-log range.
                _alertLogsParams.EndIndex = _pageSize;

                #region Add the visible columns

                // The three image columns are bound by DataPropertyName, as in setCallLogs, and
                // are added before the table is bound.
                DataGridViewColumn directionIcon = new KnCustomDataGridViewImageColumn();
                directionIcon.Name = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                directionIcon.DataPropertyName = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;

                DataGridViewColumn callIcon = new KnCustomDataGridViewImageColumn();
                callIcon.Name = CONST_ALERT_COLUMN_ALERTTYPEIMAGE;
                callIcon.DataPropertyName = CONST_ALERT_COLUMN_ALERTTYPEIMAGE;

                DataGridViewColumn statusIcon = new KnCustomDataGridViewImageColumn();
                statusIcon.Name = CONST_ALERT_COLUMN_ALERTSTATUSIMAGE;
                statusIcon.DataPropertyName = CONST_ALERT_COLUMN_ALERTSTATUSIMAGE;

                dataGridViewIPA.Columns.Add(directionIcon);
                dataGridViewIPA.Columns.Add(callIcon);
                dataGridViewIPA.Columns.Add(statusIcon);
                #endregion Add the visible columns

                #region Set grid parameters
                // Unlike the call-log table, this result is kept in the m_dtAlertLogs field rather
                // than a local variable.
                m_dtAlertLogs = FetchFirst(_alertLogsParams);
                // A null result skips every column setting. No exception is raised, and the grid
                // keeps only the three unbound image columns.
                if (m_dtAlertLogs != null)
                {
                    dataGridViewIPA.DataSource = m_dtAlertLogs;

                    //Hide the columns
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTID].Visible = false;
                    // Hidden here are the raw fields and the status image column added above. The
                    // status column still takes display index 2 below.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPE].Visible = false;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DISPATCHERID].Visible = false;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ACTIONSTATUS].Visible = false;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ISHISTORY].Visible = false;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTSTATUSIMAGE].Visible = false;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTION].Visible = false;

                    //Set the display index order
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE], 0);
                    // Display indices 0 to 11 are set explicitly for every column, hidden ones
                    // included, so the order does not depend on the table's column order.
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE], 1);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTSTATUSIMAGE], 2);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTID], 3);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPE], 4);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ACTIONSTATUS], 5);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTION], 6);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME], 7);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN], 8);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DISPATCHERID], 9);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP], 10);
                    KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ISHISTORY], 11);

                    //Providing the feature of ctrl+c on the call logs grids
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    // Only these four columns get the custom header cell; the other columns keep
                    // their default headers.
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();

                    //Additional Settings
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTID].SortMode = DataGridViewColumnSortMode.Programmatic;
                    // These settings give programmatic sorting to the hidden columns; the visible
                    // image columns get it in their own blocks below.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPE].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DISPATCHERID].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ACTIONSTATUS].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ISHISTORY].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTSTATUSIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTION].SortMode = DataGridViewColumnSortMode.Programmatic;

                    #region Least significant operations
                    #region Settings for the first column of the grid of type image
                    // AllCellsExceptHeader sizes the direction icon column by its images alone,
                    // ignoring the empty header.
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].HeaderText = "";
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ReadOnly = true;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;
                    #endregion

                    #region Settings for CallType Type column
                    // The alert-type image column sizes to all its cells, header included, and
                    // shows the generic type header text.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].HeaderText = m_resourceManager.GetString("txtGenericType");
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ReadOnly = true;
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;

                    #endregion

                    #region Name Column Settings
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].HeaderText = m_resourceManager.GetString("txtGenericName");
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].ReadOnly = true;
                    // This AllCells mode does not last: the name column is reset to NotSet further
                    // down.
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].MinimumWidth = 150;
                    #endregion Name Column Settings

                    #region PeerMDN Column Settings
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderText = m_resourceManager.GetString("txtGenericPhoneId"); ;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].ReadOnly = true;
                    // Also temporary; the phone column is reset to NotSet below.
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
                    #endregion PeerMDN Column Settings

                    // DateTime Settings
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderText = m_resourceManager.GetString("txtGenericTime");
                    // The timestamp column's sizing and format are set only at the end of this
                    // block.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].ReadOnly = true;

                    // Least Significant Operations
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    // These final sizing values override the ones set above, leaving both the name
                    // and phone columns at NotSet.
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    // None is set for the timestamp only briefly; Fill replaces it once the
                    // minimum widths below are applied.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    #endregion

                    // Width Settings
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].MinimumWidth = 150;
                    dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].MinimumWidth = 150;
                    // The three visible text columns each keep at least 150 pixels.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].MinimumWidth = 150;

                    // Last Significant Operation
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    (dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderCell).SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
                    // The timestamp uses the same date-plus-time format as the call-log grid, so
                    // the two grids show times alike.
                    dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;

                }

                #endregion
            }
            catch (Exception nexp)
            {
                // As in setCallLogs, a failure is only logged, and the grid may be left partly
                // configured.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.EXCEPTION, nexp.ToString());
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Returns 0 on every path, including after a logged exception.
            return 0;
        }

    }
}
