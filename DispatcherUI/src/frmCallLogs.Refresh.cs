/*
 * Keeps the alert, call and audit log grids of the logs window in step with the database, and sets
 * up the window's localized text, context menus and recorded-file export. Each refresh method
 * works the same way: it compares a fresh record total with previousCount and returns early when
 * they match, remembers the ID of the selected row, fetches either the plain or the filtered
 * current page, rebinds the grid on the UI thread, and then reselects the remembered row.
 * btnFindCalls_Click switches the call grid into filtered mode, and later call refreshes follow
 * that mode. setResourceManager has to run before the rest, because it stores the resource
 * manager, UI interface and module loader that every other member uses, and it reads the page size
 * and the date and time formats. Export completion events are reported to the user only for call
 * IDs held in tRecordedFileExportCurrentList, which AddCallIndexToCurrentList fills.
 */
using System;
using System.Resources;
using System.Data;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using DravaVel;
using Dispatcher.Exception;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;
using ImageComboBox;
namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {
        #region Calls
        /// <summary>
        /// Refreshes the call log grid from a non-UI thread and marshals the grid work through
        /// Invoke. The currentCount and previousCount fields are shared with the audit and alert
        /// refreshes, so the three methods read and write the same counters.
        /// </summary>
        public void RefreshCallLogs()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // Both image columns must already exist in the grid before a refresh can bind data.
            // Until they exist the method returns at once, and the EXIT line is never logged.
            if ((!this.dataGridViewCallLogs.Columns.Contains(CONST_CALL_COLUMN_CALLTYPEIMAGE)) || (!this.dataGridViewCallLogs.Columns.Contains(CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE)))
                return;

            // The refresh depends on the total record count under the current call parameters. An
            // unchanged total means no page fetch and no rebind.
            currentCount = GetToalRecords(_callLogsParams);

            if (previousCount == currentCount)
                return;

            // The selected call index is captured before DataSource is replaced, because rebinding
            // rebuilds the rows and drops the selection. With nothing selected, the value from the
            // previous refresh stays in selectedCallIndex and is used for reselection.
            if (this.dataGridViewCallLogs.SelectedRows.Count > 0)
                selectedCallIndex = Convert.ToInt64(this.dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);

            DataTable dtCallLogs;
            // The page number is taken from the traversal control that matches the grid's current
            // mode. Unfiltered mode uses CurrentPage, and filtered mode (set by
            // btnFindCalls_Click) uses FilteredCurrentPage. This lets an auto refresh keep the
            // user on the page they are viewing.
            if (!m_bIsCallLogsPageFiltered)
            {
                _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.CurrentPage;
                dtCallLogs = FetchCurrentValues(_callLogsParams);
            }
            else
            {
                _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.FilteredCurrentPage;
                dtCallLogs = FetchCurrentFilteredPage(_callLogsParams);
            }
            // Unlike the audit and alert refreshes, only null is checked here, so an empty table
            // is still bound. The delegate then takes its "no record to highlight" branch.
            if (dtCallLogs != null)
            {
                MethodInvoker inv = delegate
                {
                    this.dataGridViewCallLogs.DataSource = dtCallLogs;

                    // SetCallLogsDisplayIndex is called after every DataSource assignment, because
                    // a rebind can reset the column order.
                    SetCallLogsDisplayIndex();
                    // highlighting the selected row
                    DataGridViewRow dRow = this.dataGridViewCallLogs.Rows.Cast<DataGridViewRow>().Where((obj) => (((Int64)obj.Cells[CONST_CALL_COLUMN_CALLINDEX].Value) == this.selectedCallIndex)).FirstOrDefault();
                    // The lambda unboxes each CallIndex cell straight to Int64, so the column's
                    // values must be boxed longs; any other numeric type throws
                    // InvalidCastException. When the remembered index is no longer on the page,
                    // the first row is selected instead. For example, if call 120 was selected and
                    // new calls pushed it onto the next page, row 0 becomes selected.
                    if (dRow != null)
                    {
                        dRow.Selected = true;
                    }
                    else
                    {
                        if (dataGridViewCallLogs.Rows.Count < 1)
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, "Auto Refresh Call logs does not have any record to highlight the row.");
                            // This return leaves only the delegate. The audit entry after Invoke
                            // is still posted.
                            return;
                        }
                        dataGridViewCallLogs.Rows[0].Selected = true;
                    }
                };
                // Control.Invoke runs the delegate on the thread that owns the form and blocks
                // until it finishes. An exception thrown inside it is rethrown here, and this
                // method has no handler for it.
                this.Invoke(inv);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGAUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Auto, Direction.None, "Call Logs updated"));
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region Audits
        /// <summary>
        /// Refreshes the audit grid. Calls from other threads are sent back through Invoke to the
        /// UI thread, so the rest of the body always runs on the UI thread.
        /// </summary>
        public void RefreshAuditLogs(CUIEvent cAuditUIEvent)
        {
            // Audits are written from any thread (SetAuditParameters); the grid is read and rebound on its own.
            if (InvokeRequired) { Invoke(new Action<CUIEvent>(RefreshAuditLogs), cAuditUIEvent); return; }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // A grid with no columns has not been set up yet. The failure is logged and no data is
            // fetched.
            if (this.dgvAuditLogs.Columns.Count < 1)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, "No columns found in Audit Logs Data Grid View");
                return;
            }
                currentCount = GetToalRecords(_auditLogsParams);
            // The audit refresh uses the same counter fields as the call and alert refreshes,
            // compared here against the total for _auditLogsParams.
            if (previousCount == currentCount)
                return;

            // The AuditID of the selected row is kept so the same audit entry can be reselected
            // after rebinding.
            if (this.dgvAuditLogs.SelectedRows.Count > 0)
                selectedAuditID = Convert.ToInt64(dgvAuditLogs.SelectedRows[0].Cells["AuditID"].Value);
            DataTable dtAuditLogs;
            if (!m_bIsAuditLogsPageFiltered)
            {
                _auditLogsParams.CurrentPage = auditLogsDataGridViewTraversal.CurrentPage;
                dtAuditLogs = FetchCurrentValues(_auditLogsParams);
            }
            else
            {
                _auditLogsParams.CurrentPage = auditLogsDataGridViewTraversal.FilteredCurrentPage;
                dtAuditLogs = FetchCurrentFilteredPage(_auditLogsParams);
            }
            // A null or empty page leaves the current grid contents and selection unchanged, and
            // no audit entry is posted.
            if (dtAuditLogs != null && dtAuditLogs.Rows.Count > 0)
            {
                MethodInvoker inv = delegate
                    {
                        this.dgvAuditLogs.DataSource = dtAuditLogs;
                        SetAuditLogsDisplayIndex();
                        // highlighting the selected row
                        DataGridViewRow dRow = this.dgvAuditLogs.Rows.Cast<DataGridViewRow>().Where((obj) => (((Int64)obj.Cells["AuditID"].Value) == this.selectedAuditID)).FirstOrDefault();
                       
                        // The cast of the AuditID cell value to Int64 must match the column's
                        // stored type. When the remembered ID is missing from the page, the first
                        // row is selected instead.
                        if (dRow != null)
                        {
                            dRow.Selected = true;
                        }
                        else
                        {
                            if (dgvAuditLogs.Rows.Count < 1)
                            {
                                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, "Auto Refresh Audit logs does not have any record to highlight the row.");
                                return;
                            }
                            dgvAuditLogs.Rows[0].Selected = true;
                        }
                    };
                // The body is already on the UI thread at this point, so Invoke runs the delegate
                // synchronously on the same thread.
                this.Invoke(inv);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGAUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Media, Direction.None, "Audit Logs updated"));
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region Alerts
        /// <summary>
        /// Refreshes the alert grid. The whole body sits inside a try block, so any failure
        /// (including one raised inside the invoked delegate) is logged as an error rather than
        /// propagated to the caller.
        /// </summary>
        public void RefreshAlertLogs()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                // All three alert image columns must be present before the refresh runs.
                if ((!this.dataGridViewIPA.Columns.Contains(CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE)) || (!this.dataGridViewIPA.Columns.Contains(CONST_ALERT_COLUMN_ALERTTYPEIMAGE)) || (!this.dataGridViewIPA.Columns.Contains(CONST_ALERT_COLUMN_ALERTSTATUSIMAGE)))
                    return;

                currentCount = GetToalRecords(_alertLogsParams);
                
                if (previousCount == currentCount)
                    return;

                // The selected alert's ID is stored so that the same alert can be highlighted
                // again after the rebind.
                if (this.dataGridViewIPA.SelectedRows.Count > 0)
                    selectedAlertID = Convert.ToInt64(this.dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
               
                DataTable dtAlertLogs;
                if (!m_bIsAlertLogsPageFiltered)
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.CurrentPage;
                    dtAlertLogs = FetchCurrentValues(_alertLogsParams);
                }
                else
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.FilteredCurrentPage;
                    dtAlertLogs = FetchCurrentFilteredPage(_alertLogsParams);
                }
                // Empty pages are not bound. This guarantees the fetched table has at least one
                // row, which the fallback to Rows[0] inside the delegate depends on.
                if (dtAlertLogs != null && dtAlertLogs.Rows.Count > 0)
                {
                    MethodInvoker inv = delegate
                    {
                        this.dataGridViewIPA.DataSource = dtAlertLogs;
                        // highlighting the selected row
                        DataGridViewRow dRow = this.dataGridViewIPA.Rows.Cast<DataGridViewRow>().Where((obj) => (((Int64)obj.Cells[CONST_ALERT_COLUMN_ALERTID].Value) == this.selectedAlertID)).FirstOrDefault();
                        if (dRow != null)
                        {
                            dRow.Selected = true;
                        }
                        else
                        {
                            // There is no empty-grid check here, unlike the call and audit
                            // refreshes; this branch relies on the non-empty check before the
                            // delegate.
                            this.dataGridViewIPA.Rows[0].Selected = true;
                        }
                    };
                    this.Invoke(inv);       
                }
                // This line is outside the rebind block. The "Alert Logs updated" audit is posted
                // whenever the counts differ and nothing threw, even if the fetched page was null
                // or empty.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGAUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Page, Direction.None, "Alert Logs updated"));
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, ex.ToString());
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region FindCalls
        /// <summary>
        /// Starts a filtered call search from the UI thread, so the grid is bound directly without
        /// Invoke.
        /// </summary>
        private void btnFindCalls_Click(object sender, EventArgs e)
        {
            // The three filter strings are cleared before ConstructCallParams builds
            // _callLogsParams, so values from an earlier search do not carry over.
            m_strCallsFilterText = string.Empty;
            _callNameFilter = string.Empty;
            _callMdnFilter = string.Empty;
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGAUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.FindIPA, Direction.Down, "Find Call logs clicked"));
                ConstructCallParams();
                // Setting this flag makes later RefreshCallLogs runs fetch FilteredCurrentPage
                // instead of CurrentPage.
                m_bIsCallLogsPageFiltered = true;
                // The search always restarts at the first page. With a page size of 50, StartIndex
                // 0 and EndIndex 50 request the first 50 matching rows.
                _callLogsParams.StartIndex = 0;
                _callLogsParams.EndIndex = _pageSize;
                DataTable dtCallLogs = FetchFirstFilteredPage(_callLogsParams);
                if (dtCallLogs != null)
                {
                        dataGridViewCallLogs.DataSource = dtCallLogs;
                        // selectedCallIndex is read after binding, so it reflects whichever row
                        // the grid selects on its own after the new DataSource is set.
                        if (this.dataGridViewCallLogs.SelectedRows.Count > 0)
                            this.selectedCallIndex = Convert.ToInt64(this.dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                        SetCallLogsDisplayIndex();
                }
                // When the search returns no calls, the recordings grid is also unbound so it does
                // not show recordings for a call that is no longer listed.
                if (dtCallLogs.Rows.Count <= 0)
                {
                    dataGridViewRecordings.DataSource = null;
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, ex.ToString());
                // Failures are both logged and shown to the user in a message box.
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.MessageBox);
            }
        }
#endregion

#region "Local Methods"
        /// <summary>
        /// Stores the shared resource manager, module loader and UI interface, then localizes and
        /// configures the whole window. It returns 0 whether or not an exception was caught and
        /// displayed.
        /// </summary>
        public int setResourceManager(ref ResourceManager tResourceManager, ref ModuleLoader.IModuleLoader tModuleInterface, DravaVel.IUIInterface tUIInterface)
        {
            try
            {
                m_resourceManager = tResourceManager;
                m_tUIInterface = tUIInterface;
                m_tModuleLoader = tModuleInterface;
                this.Text = m_resourceManager.GetString("txtfrmLogs");
                toolTipExport.SetToolTip(filterControlAlertLogs.pbExport, m_resourceManager.GetString("frmLogsExport"));
                toolTipExport.SetToolTip(filterControlCallLogs.pbExport, m_resourceManager.GetString("frmLogsExport"));
                // Tab captions are set by index, so the alert tab must be at index 0 and the call
                // tab at index 1.
                tabControlLogs.TabPages[0].Text = m_resourceManager.GetString("frmLogsTabNameAlert");
                tabControlLogs.TabPages[1].Text = m_resourceManager.GetString("frmLogsTabNameCall");
                tbPageAuditLogs.Text = m_resourceManager.GetString("txtLogsTabNameAudit");
                EventHandler handlerCallIPAContextMenu = new EventHandler(HandleContextMenuCallClick);
                
                EventHandler handlerExportContextMenu = new EventHandler(HandleContextMenuCallLogClick);
                EventHandler handlerExportRecordContextMenu = new EventHandler(HandleContextMenuExportClick);
                // The menus are cleared before items are added, so calling this method again
                // replaces the entries instead of duplicating them.
                contextMenuStripAlertLogs.Items.Clear();
                contextMenuStripCallLogs.Items.Clear();
                // The alert menu's Call item goes to HandleContextMenuCallClick. The call menu
                // gets a Call item and an Export Record File item with their own handlers.
                contextMenuStripAlertLogs.Items.Add(m_resourceManager.GetString("txtGenericCall"), (Image)m_resourceManager.GetObject("Call"), handlerCallIPAContextMenu);
                this.contextMenuStripCallLogs.Items.Add(m_resourceManager.GetString("txtGenericCall"), (Image)m_resourceManager.GetObject("Call"), handlerExportContextMenu);
                this.contextMenuStripCallLogs.Items.Add(m_resourceManager.GetString("txtExportRecordFile"), (Image)m_resourceManager.GetObject("imgExportRecordFile"), handlerExportRecordContextMenu);
                m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();
                m_strTimeFormat = m_tModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT").ToString();
                // PAGESIZE is read once here and stored in _pageSize. It is handed to all three
                // traversal controls and used as EndIndex by btnFindCalls_Click.
                _pageSize = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("PAGESIZE"));
                auditLogsDataGridViewTraversal.SetImages(ref m_resourceManager,_pageSize);
                callLogsDataGridViewTraversal.SetImages(ref m_resourceManager, _pageSize);
                alertLogsDataGridViewTraversal.SetImages(ref m_resourceManager, _pageSize);
                // Each filter control is told which log type it filters, so that the same control
                // type can serve the alert, call and audit tabs.
                this.filterControlAlertLogs.SetResources(ref m_resourceManager, ref tUIInterface, ModuleLoader.FilterType.ALERTLOGS);
                this.filterControlCallLogs.SetResources(ref m_resourceManager, ref tUIInterface, ModuleLoader.FilterType.CALLLOGS);
                this.filterControlAuditLogs.SetResources(ref m_resourceManager, ref tUIInterface, ModuleLoader.FilterType.AUDITLOGS);

                //Wpf Media Player
                this.wpfMediaPlayer?.SetResources(ref m_resourceManager, ref tUIInterface, ref m_tModuleLoader);
                // The null-conditional calls skip both setup steps when no media player control
                // exists.
                this.wpfMediaPlayer?.Initialize();

                // These localized header and value strings must be loaded before
                // PrepareCallAndAlertLogsColumns runs, because that method copies them into the
                // export column maps.
                m_strAlertsColumnAlertType = m_resourceManager.GetString("frmLogsAlertsColumnAlertType");
                m_strAlertsColumnActionStatus = m_resourceManager.GetString("frmLogsAlertsColumnActionStatus");
                m_strAlertsColumnIsIncoming = m_resourceManager.GetString("txtGenericDirection");
                m_strAlertsColumnPeerName = m_resourceManager.GetString("txtGenericName");
                m_strAlertsColumnPeerMDN = m_resourceManager.GetString("txtGenericPhoneId");
                m_strAlertsColumnAlertTimeStamp = m_resourceManager.GetString("frmLogsAlertsColumnAlertTimeStamp");

                m_strCallsColumnCallTimeStamp = m_resourceManager.GetString("frmLogsCallsCallTimeStamp"); ;
                m_strCallsColumnIsIncoming = m_resourceManager.GetString("frmLogsCallsIsIncoming");
                m_strCallsColumnPeerName = m_resourceManager.GetString("txtGenericName");
                m_strCallsColumnPeerMDN = m_resourceManager.GetString("txtGenericPhoneId");
                m_strCallsColumnCallDuration = m_resourceManager.GetString("frmLogsCallsCallDuration");
                m_strCallsColumnCallStatus = m_resourceManager.GetString("frmLogsCallsCallStatus");
                m_strCallsColumnCallType = m_resourceManager.GetString("frmLogsCallsCallType");
                m_strCallsColumnDeliveryReport = m_resourceManager.GetString("txtExptCallLogsDelRptColHdr");

                m_strAlertTypeIpa = m_resourceManager.GetString("txtGenericIPA");
                m_strAlertTypeAdhocMissedCall = m_resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
                m_strAlertTypeOneToOneMissedCall = m_resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
                m_strAlertTypePreArrangedGroupMissedCall = m_resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
                m_strAlertTypeBroadcastGroupMissedCall = m_resourceManager.GetString("txtGenericAlertTypeBroadcastGroupMissedCallAlert");
                
                m_strActionStatusUnAttended = m_resourceManager.GetString("txtGenericAlertActionStatusUnattended");
                m_strActionStatusAttended = m_resourceManager.GetString("txtGenericAlertActionStatusAttended");
                m_strActionStatusCompleted = m_resourceManager.GetString("txtGenericAlertActionStatusCompleted");
                m_strActionStatusParked = m_resourceManager.GetString("txtGenericAlertActionStatusParked");
                m_strIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
                m_strOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                m_strCallStatusActive = m_resourceManager.GetString("frmLogsCallStatusActive");
                m_strCallStatusDisconnected = m_resourceManager.GetString("frmLogsCallStatusDisconnected");

                m_strCallTypeAdhocCall = m_resourceManager.GetString("txtGenericCallTypeAdhocCall");
                m_strCallTypeOneToOneCall = m_resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                m_strCallTypePreArrangedCall = m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");

                // This call comes last because it reads the m_str fields assigned above.
                PrepareCallAndAlertLogsColumns();
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.MessageBox);
            }
            return 0;
        }
        
        /// <summary>
        /// Builds the maps from data column names to localized headers for the alert, call and
        /// audit exports. New dictionaries are made on each call, replacing any earlier maps.
        /// </summary>
        private void PrepareCallAndAlertLogsColumns()
        {
            tAlertsColumnsToBeReported = new Dictionary<string, string>();
            tCallsColumnsToBeReported = new Dictionary<string, string>();
            tAuditsColumnsToBeReported = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException on a repeated key, so the column constants
            // added to any one map must all be distinct.
            tAlertsColumnsToBeReported.Add(CONST_ALERT_COLUMN_ALERTTYPE, m_strAlertsColumnAlertType);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_COLUMN_ACTIONSTATUS, m_strAlertsColumnActionStatus);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_DIRECTION, m_strAlertsColumnIsIncoming);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_PEERMDN, m_strAlertsColumnPeerMDN);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_PEERNAME, m_strAlertsColumnPeerName);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_COLUMN_TIMESTAMP, m_strAlertsColumnAlertTimeStamp);

            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_TIMESTAMP, m_strCallsColumnCallTimeStamp);
            tCallsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_DIRECTION, m_strCallsColumnIsIncoming);
            tCallsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_PEERMDN, m_strCallsColumnPeerMDN);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_DISPLAYNAME, m_strCallsColumnPeerName);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_DURATION, m_strCallsColumnCallDuration);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_STATUS, m_strCallsColumnCallStatus);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_CALLTYPE, m_strCallsColumnCallType);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_DELIVERYREPORT, m_strCallsColumnDeliveryReport);
            // The audit map uses literal column names, which must match the audit table's column
            // names.
            tAuditsColumnsToBeReported.Add("EventID", m_resourceManager.GetString("txtAuditExportAction"));
            tAuditsColumnsToBeReported.Add("Message",m_resourceManager.GetString("txtAuditDescriptionFilter"));
            tAuditsColumnsToBeReported.Add("Timestamp", m_resourceManager.GetString("txtGenericTime"));
        }

        /// <summary>
        /// Builds the name list for a group call. An active group returns its members' names from
        /// the database. Otherwise the list holds one entry: the dispatcher's own name.
        /// </summary>
        private ArrayList GetMembers(String groupId)
        {
            if (m_tModuleLoader.GetDBInterface().IsGroupActive(groupId))
                return m_tModuleLoader.GetDBInterface().GetGroupMembersName(groupId);
            else
            {
                ArrayList arlist = new ArrayList();
                arlist.Add(m_tUIInterface.GetDispatcherName());
                return arlist;
            }
        }

        /// <summary>
        /// handles call click from the alert logs context menu
        /// </summary>
        private void HandleContextMenuCallClick(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            try
            {
                // An empty m_strLocateUser means nothing is targeted, so no call is started.
                if (m_strLocateUser.CompareTo("") != 0)
                {
                    // In this branch, if a session is already active for the group, the request
                    // joins that session using its ID; otherwise it starts a new group call. Both
                    // request types carry the same member list from GetMembers.
                    if (m_nAlertType == 4)
                    {
                        String strSessionID = m_tModuleLoader.GetDBInterface().GetActiveSessionID(m_strLocateUser);
                        if (!String.IsNullOrEmpty(strSessionID))
                        {
                            JoinGroupCallReqDetails tReqDetails = new JoinGroupCallReqDetails();
                            tReqDetails.ID = m_strLocateUser;
                            tReqDetails.Name = m_strLocateUserName;
                            tReqDetails.SourceID = MakeCallSource.CONTEXTMENU_IPA_LOGS;
                            tReqDetails.NameList = GetMembers(m_strLocateUser);
                            tReqDetails.SessionID = strSessionID;
                            CallStateManager.Instance.InitiateCall(tReqDetails);
                        }
                        else
                        {
                            GroupCallReqDetails tReqDetails = new GroupCallReqDetails();
                            tReqDetails.ID = m_strLocateUser;
                            tReqDetails.Name = m_strLocateUserName;
                            tReqDetails.SourceID = MakeCallSource.CONTEXTMENU_IPA_LOGS;
                            tReqDetails.NameList = GetMembers(m_strLocateUser);
                            CallStateManager.Instance.InitiateCall(tReqDetails);
                        }
                    }
                    else if (m_nAlertType == 5)
                    {
                        // The broadcast branch needs a broadcast group name for the target. An
                        // empty result warns the user and returns before the EXIT log line.
                        String strGroupID = m_tModuleLoader.GetDBInterface().GetBroadcastGroupName(m_strLocateUser);
                        if (string.IsNullOrEmpty(strGroupID))
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "Not a broadcaster for: " + m_strLocateUser);
                            m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtMakeCallErrorHeader"), m_resourceManager.GetString("txtBroadcastCallErrorUserNotABroadcaster"), NotificationStatus.Warning);
                            return;
                        }
                        DialogResult result = MessageBox.Show(this, m_resourceManager.GetString("txtMakeBroadcastCallConfirmation"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        // The broadcast call starts only if the user clicks Yes in the
                        // confirmation box; No does nothing.
                        if (result == DialogResult.Yes)
                        {
                            BroadcastGroupCallReqDetails tReqDetails = new BroadcastGroupCallReqDetails();
                            tReqDetails.ID = m_strLocateUser;
                            tReqDetails.Name = strGroupID;
                            tReqDetails.SourceID = MakeCallSource.CONTEXTMENU_BROADCAST_IPA_LOGS;
                            CallStateManager.Instance.InitiateCall(tReqDetails);
                        }
                    }
                    else
                    {
                        // Every other alert type becomes a one-to-one call to the target's MDN.
                        OneToOneCallReqDetails tReqDetails = new OneToOneCallReqDetails();
                        tReqDetails.MDN = m_strLocateUser;
                        tReqDetails.Name = m_strLocateUserName;
                        tReqDetails.SourceID = MakeCallSource.CONTEXTMENU_IPA_LOGS;
                        CallStateManager.Instance.InitiateCall(tReqDetails);
                    }
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.MessageBox);
            }

        }

       
        /// <summary>
        /// Handles an export-finished event, which may arrive on a non-UI thread; the notification
        /// is raised through Invoke.
        /// </summary>
        public void HandleExportFileCompletedEvent(CUIEvent cUIEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // Only call IDs in the pending export list are reported. Removing the ID before
            // notifying means a second event for the same call is ignored.
            if (tRecordedFileExportCurrentList != null && tRecordedFileExportCurrentList.Contains(cUIEvent.m_strCallID))
            {
                tRecordedFileExportCurrentList.Remove(cUIEvent.m_strCallID);
                MethodInvoker inv = delegate
                {
                    // The code "200" is treated as success and shown as information. Any other
                    // code shows the failure text as a warning.
                    if (cUIEvent.m_strCode == "200")
                    {
                        m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtExportRecordFileCaption"), m_resourceManager.GetString("txtExportRecordFileSuccess"), NotificationStatus.Information);
                    }
                    else
                    {
                        m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtExportRecordFileCaption"), m_resourceManager.GetString("txtExportRecordFileFailure"), NotificationStatus.Warning);
                    }
                };
                this.Invoke(inv);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Opens the export dialog for the recording of the selected call. It checks a selected
        /// row, the open-form count and PreValidateExportRecordedFile in that order, and each
        /// failed check stops the method.
        /// </summary>
        private void HandleContextMenuExportClick(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (this.dataGridViewCallLogs.SelectedRows.Count < 1)
                {
                    m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtCallLogsExportRecordingNotificationHeader"), m_resourceManager.GetString("txtCallLogsExportRecordingNotificationNoCallFound"), NotificationStatus.Error);
                    return;
                }
                // The export is refused when ExportRecord.FormOpenCount is above 1.
                if (ExportRecord.FormOpenCount > 1)
                {
                    m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtCallLogsExportRecordingNotificationHeader"), m_resourceManager.GetString("txtCallLogsExportRecordingNotificationExportFormOpen"), NotificationStatus.Error);
                    return;
                }
                String strCallID = dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value.ToString();
                if (!PreValidateExportRecordedFile(strCallID))
                    return;
                // The full call row is loaded from the database by its index, because the grid row
                // alone is not used to fill the export parameters.
                DataRow objCallDtRow = m_tModuleLoader.GetDBInterface().GetCallLog(Convert.ToInt64(strCallID));
                
                if (objCallDtRow != null)
                {
                    String strExportFolder = m_tModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH").ToString();
                    Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILETYPE"));
                    ExportRecordParams exportRecordParams = new ExportRecordParams();
                    exportRecordParams.CallIndex = strCallID;
                    exportRecordParams.FolderPath = strExportFolder;
                    exportRecordParams.FilePrefix = "Record_";
                    // Each field is copied only when it is not DBNull, so missing values leave the
                    // ExportRecordParams defaults in place.
                    if (objCallDtRow[CONST_ALERT_CALL_COLUMN_DIRECTION] != System.DBNull.Value)
                        exportRecordParams.CallDirection = Convert.ToBoolean(objCallDtRow[CONST_ALERT_CALL_COLUMN_DIRECTION]);
                    if (objCallDtRow[CONST_CALL_COLUMN_DISPLAYNAME] != System.DBNull.Value)
                        exportRecordParams.Name = Convert.ToString(objCallDtRow[CONST_CALL_COLUMN_DISPLAYNAME]);
                    // The start time is converted to local time and formatted with the configured
                    // date and time formats joined by a space. For example, "dd/MM/yyyy" and
                    // "HH:mm:ss" give "05/03/2021 14:07:09".
                    if (objCallDtRow[CONST_CALL_COLUMN_TIMESTAMP] != System.DBNull.Value)
                        exportRecordParams.StartTime = Convert.ToDateTime(objCallDtRow[CONST_CALL_COLUMN_TIMESTAMP]).ToLocalTime().ToString(String.Concat(m_strDateFormat, " ", m_strTimeFormat));
                    ExportRecord objExportRecord = new ExportRecord(exportRecordParams);
                    objExportRecord.SetResources(m_resourceManager,m_tUIInterface);
                    // Show opens the export form without blocking, so this handler returns while
                    // the form stays open.
                    objExportRecord.Show();
                }
                else
                {
                    m_tUIInterface.ShowTaskBar(m_resourceManager.GetString("txtCallLogsExportRecordingNotificationHeader"), m_resourceManager.GetString("txtCallLogsExportRecordingNotificationNoDataFound"), NotificationStatus.Error);
                }
               
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGINFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOGERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.MessageBox);
            }
        }
        
        /// <summary>
        /// Registers a call ID as a pending export so HandleExportFileCompletedEvent will report
        /// its result. tRecordedFileExportCurrentList must already be created, since Add on a null
        /// list throws.
        /// </summary>
        public void AddCallIndexToCurrentList(String strCallIndex)
        {
            tRecordedFileExportCurrentList.Add(strCallIndex);
        }
#endregion
    
    }

}
