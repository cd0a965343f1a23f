/*
 * Handles paging and sorting for the alert, call and audit log grids on the archival viewer form.
 * Each Previous/Next handler copies the page counter from that grid's traversal control into the
 * grid's shared parameter object. A per-grid filtered flag then decides whether the plain or the
 * filtered fetch method runs, and a returned table is bound to the grid before the column display
 * order is reapplied. The audit grid's header click resets that parameter object to the first
 * page, with a new sort column and the opposite direction, before refetching. Exceptions are
 * logged rather than rethrown in every handler except the call-log Next handler.
 */
using System;
using System.Data;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using Npgsql;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace ArchivalViewer
{
    public partial class ViewArchivalData : Form
    {
        /// <summary>
        /// If this handler is attached to the grid's DataError event, its empty body swallows cell
        /// formatting and parsing errors without the grid's default error dialog.
        /// </summary>
        private void dgvAuditLogs_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// Sorts the audit grid on the server side by re-querying the first page, rather than
        /// sorting the rows already loaded in the grid.
        /// </summary>
        private void dgvAuditLogs_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string sortedColName = string.Empty;
                // Only left clicks sort, and right or middle clicks on a header do nothing.
                if (e.Button == MouseButtons.Left)
                {
                    // The displayed ActionName column is sorted by the EventID column in the
                    // query. The grid name stays in sortedColName so the sort glyph is drawn on
                    // the column the user clicked.
                    if (e.ColumnIndex == dgvAuditLogs.Columns["ActionName"].Index)
                    {
                        sortedColName = "ActionName";
                        _auditLogsSortColumnName = "EventID";
                    }
                    else if (e.ColumnIndex == dgvAuditLogs.Columns["Message"].Index)
                    {
                        sortedColName = "Message";
                        _auditLogsSortColumnName = "Message";
                    }
                    else if (e.ColumnIndex == dgvAuditLogs.Columns["Timestamp"].Index)
                    {
                        sortedColName = "Timestamp";
                        _auditLogsSortColumnName = "Timestamp";
                    }

                    // Every qualifying click flips the direction, even on a different column. true
                    // means descending, as passed to IsDescending and to the glyph below. A click
                    // on a column other than the three above keeps the previous
                    // _auditLogsSortColumnName but still flips the direction and refetches.
                    if (_auditLogsSortOrder)
                    {
                        _auditLogsSortOrder = false;
                    }
                    else
                    {
                        _auditLogsSortOrder = true;
                    }
                    // Sorting always restarts at the first page. With a _pageSize of 50 the window
                    // becomes StartIndex 0 to EndIndex 50, whatever page was showing before.
                    _auditLogsParams.StartIndex = 0;
                    _auditLogsParams.EndIndex = _pageSize;
                    _auditLogsParams.SortColumn = _auditLogsSortColumnName;
                    _auditLogsParams.IsDescending = _auditLogsSortOrder;

                    // When a filter is active, the filtered query is used so the new sort applies
                    // only to the filtered rows.
                    if (!m_bIsAuditLogsPageFiltered)
                    {
                        DataTable dt = FetchFirst(_auditLogsParams);

                        // A null result leaves the previously bound rows in the grid.
                        if (dt != null)
                        {
                            dgvAuditLogs.DataSource = dt;
                        }
                    }
                    else
                    {
                        DataTable dt = FetchFirstFilteredPage(_auditLogsParams);
                        if (dt != null)
                        {
                            dgvAuditLogs.DataSource = dt;
                        }
                    }

                    // The glyph is set after rebinding so it matches the direction just sent in
                    // IsDescending.
                    if (_auditLogsSortOrder)
                    {
                        dgvAuditLogs.Columns[sortedColName].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
                    }
                    else
                    {
                        dgvAuditLogs.Columns[sortedColName].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Ascending;
                    }
                    // Column display order is reapplied after the new DataSource is bound, as in
                    // every paging handler below.
                    SetAuditLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Loads the previous page of alert logs and then moves keyboard focus to a usable control.
        /// </summary>
        private void alertLogsDataGridViewTraversal_PreviousClick()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (!m_bIsAlertLogsPageFiltered)
                {
                    // The traversal control keeps separate counters for unfiltered and filtered
                    // paging. The counter that matches m_bIsAlertLogsPageFiltered must be copied,
                    // or the fetch would use the wrong page number.
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.CurrentPage;

                    DataTable dt = FetchPreviousValues(_alertLogsParams);
                    // When the fetch returns null, the current rows stay in place and the display
                    // index is not reapplied.
                    if (dt != null)
                    {
                        dgvAlertLogs.DataSource = dt;
                        SetAlertLogsDisplayIndex();
                    }
                }
                else
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.FilteredCurrentPage;

                    DataTable dt = FetchPreviousFilteredPage(_alertLogsParams);

                    if (dt != null)
                    {
                        dgvAlertLogs.DataSource = dt;
                        SetAlertLogsDisplayIndex();
                    }
                }

                // Focus goes first to Previous, then to Next, then to the grid. On the first page
                // Previous may be disabled, so focus falls through to a control that can still
                // take input.
                if (alertLogsDataGridViewTraversal.btnPrevious.Enabled == true)
                {
                    alertLogsDataGridViewTraversal.btnPrevious.Focus();
                }
                else if (alertLogsDataGridViewTraversal.btnNext.Enabled == true)
                {
                    alertLogsDataGridViewTraversal.btnNext.Focus();
                }
                else
                {
                    dgvAlertLogs.Focus();
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Mirrors the Previous handler for alert logs but fetches the next page and prefers
        /// focusing Next.
        /// </summary>
        private void alertLogsDataGridViewTraversal_NextClick()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (!m_bIsAlertLogsPageFiltered)
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.CurrentPage;

                    DataTable dt = FetchNextValues(_alertLogsParams);
                    if (dt != null)
                    {
                        dgvAlertLogs.DataSource = dt;
                        SetAlertLogsDisplayIndex();
                    }

                }
                else
                {
                    _alertLogsParams.CurrentPage = alertLogsDataGridViewTraversal.FilteredCurrentPage;
                    DataTable dt = FetchNextFilteredPage(_alertLogsParams);
                    if (dt != null)
                    {
                        dgvAlertLogs.DataSource = dt;
                        SetAlertLogsDisplayIndex();
                    }
                }

                // Next is preferred here so that repeated key presses keep paging forward until
                // the last page disables it.
                if (alertLogsDataGridViewTraversal.btnNext.Enabled == true)
                {
                    alertLogsDataGridViewTraversal.btnNext.Focus();
                }
                else if (alertLogsDataGridViewTraversal.btnPrevious.Enabled == true)
                {
                    alertLogsDataGridViewTraversal.btnPrevious.Focus();
                }
                else
                {
                    dgvAlertLogs.Focus();
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Unlike the alert and audit handlers, this one binds the result only when it has at least
        /// one row, so an empty previous page keeps the current rows visible. It sets no focus
        /// afterwards.
        /// </summary>
        private void dataGridViewTraversalCallLogs_PreviousClick()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                DataTable dt;
                // The filtered flag picks both the page counter and the fetch method, so the two
                // always stay paired.
                if (!m_bIsCallLogsPageFiltered)
                {
                    _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.CurrentPage;
                    dt = FetchPreviousValues(_callLogsParams);
                }
                else
                {
                    _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.FilteredCurrentPage;
                    dt = FetchPreviousFilteredPage(_callLogsParams);
                }

                // The null check comes first, so Rows is never read on a null table.
                if (dt != null && dt.Rows.Count > 0)
                {
                    dgvCallLogs.DataSource = dt;
                    SetCallLogsDisplayIndex();
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// This handler has no try/catch, so an exception from the fetch or the binding reaches
        /// whatever raised the click. An empty, non-null result is still bound, which clears the
        /// grid.
        /// </summary>
        private void dataGridViewTraversalCallLogs_NextClick()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            if (!m_bIsCallLogsPageFiltered)
            {
                _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.CurrentPage;
                DataTable dt = FetchNextValues(_callLogsParams);
                if (dt != null)
                {
                    dgvCallLogs.DataSource = dt;
                    SetCallLogsDisplayIndex();
                }
            }

            else
            {
                _callLogsParams.CurrentPage = callLogsDataGridViewTraversal.FilteredCurrentPage;
                DataTable dt = FetchNextFilteredPage(_callLogsParams);

                if (dt != null)
                {
                    dgvCallLogs.DataSource = dt;
                    SetCallLogsDisplayIndex();
                }
            }

            // The EXIT entry is written before the focus change, so a failure while focusing
            // happens after it has been logged.
            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Same focus order as the alert Next handler: Next, then Previous, then the grid.
            if (callLogsDataGridViewTraversal.btnNext.Enabled == true)
            {
                callLogsDataGridViewTraversal.btnNext.Focus();
            }
            else if (callLogsDataGridViewTraversal.btnPrevious.Enabled == true)
            {
                callLogsDataGridViewTraversal.btnPrevious.Focus();
            }
            else
            {
                dgvCallLogs.Focus();
            }
        }

        /// <summary>
        /// Pages audit logs backwards using the same paired counter and fetch choice as the other
        /// grids. It does not move focus after loading.
        /// </summary>
        private void auditLogsDataGridViewTraversal_PreviousClick()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The filtered flag is also read by the header-click sort above, so paging and
                // sorting query the same filtered or unfiltered set.
                if (!m_bIsAuditLogsPageFiltered)
                {
                    _auditLogsParams.CurrentPage = auditLogsDataGridViewTraversal.CurrentPage;

                    DataTable dt = FetchPreviousValues(_auditLogsParams);
                    // The SortColumn and IsDescending values set by the header click stay in
                    // _auditLogsParams, so each later page keeps the chosen sort.
                    if (dt != null)
                    {
                        dgvAuditLogs.DataSource = dt;
                        SetAuditLogsDisplayIndex();
                    }
                }
                else
                {
                    _auditLogsParams.CurrentPage = auditLogsDataGridViewTraversal.FilteredCurrentPage;
                    DataTable dt = FetchPreviousFilteredPage(_auditLogsParams);
                    if (dt != null)
                    {
                        dgvAuditLogs.DataSource = dt;
                        SetAuditLogsDisplayIndex();
                    }
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Pages audit logs forwards. Any null result leaves the grid unchanged, and no focus is
        /// set.
        /// </summary>
        private void auditLogsDataGridViewTraversal_NextClick()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // CurrentPage is the only field changed here. The sort settings from the last
                // header click are reused as they stand.
                if (!m_bIsAuditLogsPageFiltered)
                {
                    _auditLogsParams.CurrentPage = auditLogsDataGridViewTraversal.CurrentPage;
                    DataTable dt = FetchNextValues(_auditLogsParams);
                    if (dt != null)
                    {
                        dgvAuditLogs.DataSource = dt;
                        SetAuditLogsDisplayIndex();
                    }

                }
                else
                {
                    _auditLogsParams.CurrentPage = auditLogsDataGridViewTraversal.FilteredCurrentPage;
                    DataTable dt = FetchNextFilteredPage(_auditLogsParams);
                    if (dt != null)
                    {
                        dgvAuditLogs.DataSource = dt;
                        SetAuditLogsDisplayIndex();
                    }
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// The components container is disposed only when disposing is true, meaning the call came
        /// from Dispose() rather than a finalizer. The base Form disposal then runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
