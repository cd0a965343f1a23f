/*
 * Builds query parameters from the filter controls and pages the alert and call log grids of this
 * docked logs window. The alert and call grids each share a parameter object (_alertLogsParams,
 * _callLogsParams) with the handlers that fill it. Each also has a filtered flag that Find sets
 * and Reset clears. The flag decides which page counter of the traversal control is copied into
 * CurrentPage and whether the plain or the filtered fetch is called. After each rebind, the first
 * selected row's ID is kept in selectedAlertID or selectedCallIndex. Export clicks hand a
 * CExportParams to one background worker shared by both tabs, and its progress and completion
 * events swap the export button images on both filter controls.
 */
#region Libraries

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Dispatcher.Exception;
using DravaVel;
using WeifenLuo.WinFormsUI.Docking;
using ModuleLoader;

#endregion

namespace DispatcherUI
{
    /// <summary>
    /// This class is the frontend implementation of Call Logs page.
    /// </summary>
    public partial class frmCallLogs : DockContent
    {
        /// <summary>
        /// This method fills the Alert logs parameter class with input filter parameters.
        /// </summary>
        public void ConstructAlertParams()
        {
            // Sort column and direction are copied from form fields on every call, so each fetch
            // uses the grid's current sort even when no filter control has changed.
            _alertLogsParams.SortColumn = _alertLogsSortColumnName;
            _alertLogsParams.IsDescending = _alertLogsSortOrder;
            // Name, MDN and both dates are cleared first, so a filter box left empty carries no
            // value over from an earlier search; the checks below refill them only from boxes that
            // have text.
            _alertLogsParams.Name = string.Empty;
            _alertLogsParams.Mdn = string.Empty;
            _alertLogsParams.FromDate = null;
            _alertLogsParams.ToDate = null;
            // The text box decides whether a date filter applies at all, and the date picker
            // supplies its value. The from date is local midnight of the picked day converted to
            // UTC, so in a UTC+2 zone picking the 5th gives 22:00 UTC on the 4th.
            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtFromDate.Text.Trim()))
                _alertLogsParams.FromDate = filterControlAlertLogs.dtpFromDate.Value.Date.ToUniversalTime();
            // The to date is pushed to 23:59:59.999 local time on the picked day before the UTC
            // conversion, so the whole day is included; in a UTC+2 zone picking the 5th gives
            // 21:59:59.999 UTC on the 5th.
            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtToDate.Text.Trim()))
                _alertLogsParams.ToDate = filterControlAlertLogs.dtpToDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999).ToUniversalTime();

            // The type combo is mapped by position, not by item text, so indexes 1 to 5 must match
            // the order of the combo items; index 0 and any other index give AlertTypes.None.
            if (filterControlAlertLogs.cmbxType.SelectedIndex == 1)
                _alertLogsParams.AlertType = AlertTypes.IpaAlert;
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 2)
                _alertLogsParams.AlertType = AlertTypes.OneToOneMissedCallAlert;
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 3)
                _alertLogsParams.AlertType = AlertTypes.AdhocGroupMissedCall;
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 4)
                _alertLogsParams.AlertType = AlertTypes.PreArrangedGroupMissedCallAlert;
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 5)
                _alertLogsParams.AlertType = AlertTypes.BroadcastMissedCallAlert;
            else
                _alertLogsParams.AlertType = AlertTypes.None;

            // The direction combo is also read by position: 1 is Incoming, 2 is Outgoing, and
            // anything else, including 0 after a reset, is Direction.None.
            if (filterControlAlertLogs.cmbxDirection.SelectedIndex == 1)
                _alertLogsParams.Direction = Direction.Incoming;
            else if (filterControlAlertLogs.cmbxDirection.SelectedIndex == 2)
                _alertLogsParams.Direction = Direction.Outgoing;
            else
                _alertLogsParams.Direction = Direction.None;

            // The name is stored trimmed, and text made only of spaces leaves the empty string set
            // above.
            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtName.Text.Trim()))
                _alertLogsParams.Name = filterControlAlertLogs.txtName.Text.Trim();

            // The MDN follows the same rule as the name: stored trimmed, with blank text leaving
            // it empty.
            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtMDN.Text.Trim()))
                _alertLogsParams.Mdn = filterControlAlertLogs.txtMDN.Text.Trim();
        }

        /// <summary>
        /// This method resets the Alert logs control values.
        /// </summary>
        private void ResetAlertLogControlValues()
        {
            // Emptying the date text boxes is what turns the date filters off, because
            // ConstructAlertParams tests these boxes and not the pickers.
            filterControlAlertLogs.txtToDate.Text = string.Empty;
            filterControlAlertLogs.txtFromDate.Text = string.Empty;
            filterControlAlertLogs.txtName.Text = string.Empty;
            filterControlAlertLogs.txtMDN.Text = string.Empty;
            // Index 0 in both combos maps to Direction.None and AlertTypes.None in
            // ConstructAlertParams.
            filterControlAlertLogs.cmbxDirection.SelectedIndex = 0;
            filterControlAlertLogs.cmbxType.SelectedIndex = 0;
            // The pickers are set to their widest limits, which ConstructAlertParams never reads
            // while the date text boxes stay empty.
            filterControlAlertLogs.dtpFromDate.Value = filterControlAlertLogs.dtpFromDate.MinDate;
            filterControlAlertLogs.dtpToDate.Value = filterControlAlertLogs.dtpToDate.MaxDate;
            // With the flag cleared, the next previous or next click reads CurrentPage and calls
            // the unfiltered fetch methods.
            m_bIsAlertLogsPageFiltered = false;
            // The parameters are rebuilt only after all controls are cleared, so _alertLogsParams
            // carries no value from the last search.
            ConstructAlertParams();
        }

        /// <summary>
        /// This method resets the Audit logs control values.
        /// </summary>
        private void ResetAuditLogControlValues()
        {
            // Audit reset clears the same text boxes as the other resets; the audit filter has no
            // direction combo, so only the type combo goes back to index 0.
            filterControlAuditLogs.txtToDate.Text = string.Empty;
            filterControlAuditLogs.txtFromDate.Text = string.Empty;
            filterControlAuditLogs.txtName.Text = string.Empty;
            filterControlAuditLogs.txtMDN.Text = string.Empty;
            filterControlAuditLogs.cmbxType.SelectedIndex = 0;
            filterControlAuditLogs.dtpFromDate.Value = filterControlAlertLogs.dtpFromDate.MinDate;
            filterControlAuditLogs.dtpToDate.Value = filterControlAlertLogs.dtpToDate.MaxDate;
            // Clearing the audit filtered flag and rebuilding the audit parameters from the
            // emptied controls must happen in this order, after the control resets above.
            m_bIsAuditLogsPageFiltered = false;
            ConstructAuditParams();
        }

        /// <summary>
        /// This method resets the Call logs control values.
        /// </summary>
        private void ResetCallLogControlValues()
        {
            // Call log reset mirrors the alert reset: text boxes emptied, both combos set to index
            // 0, pickers set to their limits.
            filterControlCallLogs.txtToDate.Text = string.Empty;
            filterControlCallLogs.txtFromDate.Text = string.Empty;
            filterControlCallLogs.txtName.Text = string.Empty;
            filterControlCallLogs.txtMDN.Text = string.Empty;
            filterControlCallLogs.cmbxDirection.SelectedIndex = 0;
            filterControlCallLogs.cmbxType.SelectedIndex = 0;
            filterControlCallLogs.dtpFromDate.Value = filterControlCallLogs.dtpFromDate.MinDate;
            filterControlCallLogs.dtpToDate.Value = filterControlCallLogs.dtpToDate.MaxDate;
            // The flag is cleared before ConstructCallParams, so the rebuilt call parameters and
            // the paging mode both start unfiltered.
            m_bIsCallLogsPageFiltered = false;
            ConstructCallParams();
        }

        /// <summary>
        /// This method is called when previous button is clicked in alert logs control.
        /// </summary>
        private void alertLogsDataGridViewTraversal_PreviousClick()
        {
            // The trace entry names the method through reflection, giving the full type name and
            // the method name as in ENTER::DispatcherUI.frmCallLogs.<method>.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The traversal control keeps separate counters for plain and filtered paging. The
                // flag picks CurrentPage with FetchPreviousValues, or FilteredCurrentPage with
                // FetchPreviousFilteredPage.
                if (!m_bIsAlertLogsPageFiltered)
                {
                    // The page number must be in the parameters before the fetch, which receives
                    // only _alertLogsParams.
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.CurrentPage;
                    // The monitor entry records the page number taken from the traversal control
                    // before the fetch.
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Alert Logs previous page clicked (current page" + _alertLogsParams.CurrentPage + " )"));
                    DataTable dtGridData = FetchPreviousValues(_alertLogsParams);
                    // A null result leaves the grid and the selected alert ID unchanged; an empty
                    // table is still bound.
                    if (dtGridData != null)
                    {
                        //Displaying result set in 1st tab
                        dataGridViewIPA.DataSource = dtGridData;
                        // selectedAlertID is reread from the first selected row after each rebind;
                        // with no selected row it keeps its old value.
                        if (dataGridViewIPA.SelectedRows.Count > 0)
                            selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                    }
                }
                else
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.FilteredCurrentPage;
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Alert Logs previous page clicked (current page" + _alertLogsParams.CurrentPage + " )"));
                    DataTable dtGridData = FetchPreviousFilteredPage(_alertLogsParams);
                    if (dtGridData != null)
                    {
                        //Displaying result set in 1st tab
                        dataGridViewIPA.DataSource = dtGridData;
                        if (dataGridViewIPA.SelectedRows.Count > 0)
                            selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                    }
                }
                // Focus goes to the Previous button while it is enabled, then to Next, then to the
                // grid, so focus does not rest on a disabled button at the first page.
                if (alertLogsDataGridViewTraversal.btnPrevious.Enabled)
                    alertLogsDataGridViewTraversal.btnPrevious.Focus();
                else if (alertLogsDataGridViewTraversal.btnNext.Enabled)
                    alertLogsDataGridViewTraversal.btnNext.Focus();
                else
                    dataGridViewIPA.Focus();
                // The exit trace is written only when no exception occurred, because an exception
                // skips straight to the catch.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes to the logger, while only the
                // message is shown in a centered dialog, so the click handler does not rethrow.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// This method is called when next button is clicked in alert logs control.
        /// </summary>
        private void alertLogsDataGridViewTraversal_NextClick()
        {
            // Next for alerts mirrors the previous handler, with the next-page fetch methods in
            // each paging mode.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // As in the previous handler, the flag set by Find and cleared by Reset selects
                // the counter and the fetch.
                if (!m_bIsAlertLogsPageFiltered)
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.CurrentPage;
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Alert Logs next page clicked (current page" + _alertLogsParams.CurrentPage + " )"));
                    DataTable dtGridData = FetchNextValues(_alertLogsParams);
                    if (dtGridData != null)
                    {
                        //Displaying result set in 1st tab
                        dataGridViewIPA.DataSource = dtGridData;
                        if (dataGridViewIPA.SelectedRows.Count > 0)
                            selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                    }
                }
                else
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.FilteredCurrentPage;
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Alert Logs next page clicked (current page" + _alertLogsParams.CurrentPage + " )"));
                    DataTable dtGridData = FetchNextFilteredPage(_alertLogsParams);
                    if (dtGridData != null)
                    {
                        //Displaying result set in 1st tab
                        dataGridViewIPA.DataSource = dtGridData;
                        if (dataGridViewIPA.SelectedRows.Count > 0)
                            selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                    }
                }
                // Focus prefers Next here, the reverse of the previous handler, so repeated clicks
                // can stay on the same button until it is disabled at the last page.
                if (alertLogsDataGridViewTraversal.btnNext.Enabled)
                    alertLogsDataGridViewTraversal.btnNext.Focus();
                else if (alertLogsDataGridViewTraversal.btnPrevious.Enabled)
                    alertLogsDataGridViewTraversal.btnPrevious.Focus();
                else
                    dataGridViewIPA.Focus();
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// This method is called when previous button is clicked in call logs control.
        /// </summary>
        private void dataGridViewTraversal1_PreviousClick()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The table is declared outside the branches so a single check below handles the
                // result of either fetch.
                DataTable dtGridData;
                // The flag chooses plain or filtered paging in the same way as the alert handlers.
                if (!m_bIsCallLogsPageFiltered)
                {
                    _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.CurrentPage;
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Call Logs previous page clicked (current page" + _callLogsParams.CurrentPage + " )"));
                    dtGridData = FetchPreviousValues(_callLogsParams);
                }
                else
                {
                    _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.FilteredCurrentPage;
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Call Logs previous page clicked (current page" + _callLogsParams.CurrentPage + " )"));
                    dtGridData = FetchPreviousFilteredPage(_callLogsParams);
                }
                // Unlike the alert handlers, an empty result is not bound, so a page with no rows
                // leaves the previous rows on screen.
                if (dtGridData != null && dtGridData.Rows.Count > 0)
                {
                    // A second monitor entry for the same click is written here, after the data
                    // has arrived.
                    dataGridViewCallLogs.DataSource = dtGridData;
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Call Logs previous page clicked (current page" + _callLogsParams.CurrentPage + " )"));
                    // The column display order is reapplied after every new DataSource, as in
                    // every call log rebind in this file.
                    SetCallLogsDisplayIndex();
                    // The call index of the first selected row becomes selectedCallIndex; with no
                    // selection it keeps its old value.
                    if (dataGridViewCallLogs.SelectedRows.Count > 0)
                        selectedCallIndex = Convert.ToInt64(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// This method is called when next button is clicked in call logs control.
        /// </summary>
        private void dataGridViewTraversal1_NextClick()
        {
            // This handler has no try/catch, so an exception from a fetch or from Convert.ToInt64
            // leaves the handler instead of being shown in a dialog.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (!m_bIsCallLogsPageFiltered)
            {
                // In unfiltered mode the plain page counter is copied in before FetchNextValues
                // reads the parameters.
                _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.CurrentPage;
                DataTable dtGridData = FetchNextValues(_callLogsParams);
                // Only null is rejected here, so an empty page is bound and clears the grid,
                // unlike the previous-page handler.
                if (dtGridData != null)
                {
                    // The monitor entry is written only when a table came back.
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Call Logs next page clicked (current page" + _callLogsParams.CurrentPage + " )"));
                    dataGridViewCallLogs.DataSource = dtGridData;
                    SetCallLogsDisplayIndex();
                    if (dataGridViewCallLogs.SelectedRows.Count > 0)
                        selectedCallIndex = Convert.ToInt64(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                }
            }
            else
            {
                // In filtered mode FilteredCurrentPage is used with the filtered next-page fetch.
                _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.FilteredCurrentPage;
                DataTable dtGridData = FetchNextFilteredPage(_callLogsParams);
                if (dtGridData != null)
                {
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Call Logs next page clicked (current page" + _callLogsParams.CurrentPage + " )"));
                    dataGridViewCallLogs.DataSource = dtGridData;
                    SetCallLogsDisplayIndex();
                    if (dataGridViewCallLogs.SelectedRows.Count > 0)
                        selectedCallIndex = Convert.ToInt64(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                }
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Focus falls back from Next to Previous to the grid, in the same order as the alert
            // next handler.
            if (callLogsDataGridViewTraversal.btnNext.Enabled)
                callLogsDataGridViewTraversal.btnNext.Focus();
            else if (callLogsDataGridViewTraversal.btnPrevious.Enabled)
                callLogsDataGridViewTraversal.btnPrevious.Focus();
            else
                dataGridViewCallLogs.Focus();
        }

        /// <summary>
        /// This is a click event handler function for Refresh button in AlertLogsTab.
        /// Default view of Alert logs
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Argument</param>
        private void btnAlertsRefresh_Click(object sender, EventArgs e)
        {
            // Refresh returns the alert grid to the unfiltered first page.
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Alerts logs refresh clicked"));
                // The reset clears the filter controls and the filtered flag and rebuilds
                // _alertLogsParams, so the fetch below ignores any earlier Find.
                ResetAlertLogControlValues();
                // The first page window runs from index 0 to _pageSize; with a page size of 50 the
                // parameters hold StartIndex 0 and EndIndex 50.
                _alertLogsParams.StartIndex = 0;
                _alertLogsParams.EndIndex = _pageSize;
                // FetchFirst is the unfiltered first-page fetch, matching the flag cleared by the
                // reset.
                DataTable dtGridData = FetchFirst(_alertLogsParams);
                if (dtGridData != null)
                {
                    dataGridViewIPA.DataSource = dtGridData;
                    if (dataGridViewIPA.SelectedRows.Count > 0)
                        selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                }
                // The exit trace is written only on success.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// This is a click event handler function for Refresh button in CallLogsTab.
        /// Default view of Call Logs
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Argument</param>
        private void btnCallRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Call logs refresh clicked"));
                // The reset must run before the indexes are set, because it rebuilds
                // _callLogsParams from the emptied controls.
                ResetCallLogControlValues();
                // The window is reset to the first page, from index 0 to _pageSize.
                _callLogsParams.StartIndex = 0;
                _callLogsParams.EndIndex = _pageSize;
                // The unfiltered first-page fetch is used because the reset cleared the filtered
                // flag.
                DataTable dtGridData = FetchFirst(_callLogsParams);
                if (dtGridData != null)
                {
                    dataGridViewCallLogs.DataSource = dtGridData;
                    SetCallLogsDisplayIndex();
                    if (dataGridViewCallLogs.SelectedRows.Count > 0)
                        selectedCallIndex = Convert.ToInt64(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                }
                // When the refreshed call list is empty, the recordings grid is unbound, so it
                // shows no recordings while no calls are listed.
                if (dtGridData.Rows.Count == 0)
                    dataGridViewRecordings.DataSource = null;
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eTRACE, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// This is a click event handler function for CallLogs table's export button.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Argument</param>
        private void CallLogspbExport_Click(object sender, EventArgs e)
        {
            try
            {
                // The export runs only while the call logs tab (tabPage2) is selected; on any
                // other tab the click does nothing.
                if (tabControlLogs.SelectedTab == tabPage2)
                {
                    // The default name uses the local time as month-day-year_hour-minute-second on
                    // a 24-hour clock, with hyphens instead of colons, which Windows file names do
                    // not allow.
                    m_strReportFileName = "CallLogs_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");
                    // A new dialog is created on each click and stored in the shared
                    // saveFileDialog1 field.
                    saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "CSV (*.csv)|*.csv";
                    saveFileDialog1.FileName = m_strReportFileName;
                    // The dialog title is set to an empty string.
                    saveFileDialog1.Title = "";
                    // Cancelling the dialog ends the handler with no export.
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // The worker receives the format, the tab name as the text "tabPage2" and
                        // the chosen path as its single argument.
                        CExportParams tExportParams = new CExportParams();
                        tExportParams.m_strFormat = CONST_FORMAT_CSV;
                        tExportParams.m_strSelectedTabName = "tabPage2";
                        tExportParams.m_strFileName = saveFileDialog1.FileName;
                        // BackgroundWorker throws if RunWorkerAsync is called while it is busy, so
                        // a second export chosen during a running one is dropped without notice.
                        if (!m_tExportBackgroundWorker.IsBusy)
                        {
                            m_tExportBackgroundWorker.RunWorkerAsync(tExportParams);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// This is a click event handler function for AlertLogsTable's export button.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Argument</param>
        private void AlertLogspbExport_Click(object sender, EventArgs e)
        {
            try
            {
                // The monitor entry is written before the tab check, so it is logged even when the
                // alert tab is not selected.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Alert Logs export clicked"));
                // The export runs only while the alert tab (tabPage1) is selected.
                if (tabControlLogs.SelectedTab == tabPage1)
                {
                    // The alert file name uses the same timestamp format as the call export, with
                    // the prefix Alerts_.
                    m_strReportFileName = "Alerts_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");
                    saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "CSV (*.csv)|*.csv";
                    saveFileDialog1.FileName = m_strReportFileName;
                    saveFileDialog1.Title = "";
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // The tab name "tabPage1" passed to the worker marks this as an alert
                        // export.
                        CExportParams tExportParams = new CExportParams();
                        tExportParams.m_strFormat = CONST_FORMAT_CSV;
                        tExportParams.m_strSelectedTabName = "tabPage1";
                        tExportParams.m_strFileName = saveFileDialog1.FileName;
                        // Both export buttons share one worker, so an alert export is also dropped
                        // while a call export runs.
                        if (!m_tExportBackgroundWorker.IsBusy)
                        {
                            m_tExportBackgroundWorker.RunWorkerAsync(tExportParams);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// Event handler function to display Export image while data export is in progress.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">ProgressChangedEventArgs</param>
        private void m_tExportBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Any reported progress other than 100 shows the processing image on both filter
                // controls, because one worker serves both tabs.
                if (e.ProgressPercentage != 100)
                {
                    filterControlAlertLogs.pbExport.Image = (Image)m_resourceManager.GetObject("Processing");
                    filterControlCallLogs.pbExport.Image = (Image)m_resourceManager.GetObject("Processing");
                    // The background image is cleared so that only the processing image shows
                    // while the export runs.
                    filterControlAlertLogs.pbExport.BackgroundImage = null;
                    filterControlCallLogs.pbExport.BackgroundImage = null;
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// Event handler function to hide Export image after data export is completed.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RunWorkerCompletedEventArgs</param>
        private void m_tExportBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The reporting flag is cleared when the export finishes, whether it succeeded or
                // failed.
                m_bReportingInProgress = false;
                // Both export boxes are restored together: the processing image is removed and
                // each control's own m_imgExport comes back as a centered background.
                filterControlAlertLogs.pbExport.Image = null;
                filterControlCallLogs.pbExport.Image = null;
                filterControlAlertLogs.pbExport.BackgroundImage = filterControlAlertLogs.m_imgExport;
                filterControlAlertLogs.pbExport.BackgroundImageLayout = ImageLayout.Center;
                filterControlCallLogs.pbExport.BackgroundImage = filterControlCallLogs.m_imgExport;
                filterControlCallLogs.pbExport.BackgroundImageLayout = ImageLayout.Center;
                // An exception thrown during the worker's run arrives in e.Error and is shown
                // here; it does not reach the logger in this handler.
                if (e.Error != null)
                {
                    ExceptionManager.Instance.Display(e.Error.Message, e.Error, FormDisplayType.Centered);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        /// <summary>
        /// Event handler function to get the alert logs filtered by Name, MDN, Type, Direction, StartDate and EndDate.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Argument</param>
        private void btnFindAlerts_Click(object sender, EventArgs e)
        {
            try
            {
                // Find logs a monitor entry before reading the filter controls.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eMONITOR, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.Refresh, Direction.None, "Find Alerts logs clicked"));
                // The parameters are rebuilt from the current filter controls, and the window is
                // then reset so the search starts at its first page.
                ConstructAlertParams();
                // The search starts at index 0 with an end index of _pageSize, as in Refresh.
                _alertLogsParams.StartIndex = 0;
                _alertLogsParams.EndIndex = _pageSize;
                // The flag is set before the fetch, so later previous and next clicks use
                // FilteredCurrentPage and the filtered fetch methods.
                m_bIsAlertLogsPageFiltered = true;
                // A null result leaves the grid as it was, although the filtered flag is already
                // set.
                DataTable dtGridData = FetchFirstFilteredPage(_alertLogsParams);
                if (dtGridData != null)
                {
                    // The selected alert ID is then reread from the first selected row of the new
                    // page.
                    dataGridViewIPA.DataSource = dtGridData;
                    if (dataGridViewIPA.SelectedRows.Count > 0)
                        selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Centered);
            }
        }

        #region Parameter Updates
        /// <summary>
        /// This method is used to update the call duration 
        /// </summary>
        /// <param name="cUIEvent"></param>
        public void UpdateCallDuration(CUIEvent cUIEvent)
        {
            // The first grid row whose call index cell equals the event's CallIndex is found. The
            // cell value is unboxed as Int64, so that column must hold long values. A call that is
            // not on the shown page matches no row.
            var CallRow = dataGridViewCallLogs.Rows.Cast<DataGridViewRow>().Where(obj => (Int64)obj.Cells[CONST_CALL_COLUMN_CALLINDEX].Value == cUIEvent.CallIndex).FirstOrDefault();
            if (CallRow != null)
            {
                // Only the duration cell of the matching row changes; other rows and columns are
                // left as they are.
                CallRow.Cells[CONST_CALL_COLUMN_DURATION].Value = cUIEvent.CallDuration;
            }
            // The grid is repainted even when no row matched.
            dataGridViewCallLogs.Refresh();
        }
        /// <summary>
        /// This method is used to refresh the call recordings
        /// </summary>
        public void RefreshCallResordings()
        {
            // Recordings are loaded for the first selected call, whose index is passed as a
            // string; with no selected row the recordings grid is left unchanged.
            if (dataGridViewCallLogs.SelectedRows.Count > 0)
                PopulateRecordingGrid(Convert.ToString(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value));
        }
        #endregion Parameter Updates
    }
}
