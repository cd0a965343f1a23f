/*
 * Handles paging, cell text and date formats for the call, alert and audit log grids of this form,
 * plus sorting, tooltips and error logging for the audit grid. Every Fetch method takes the same
 * path: it counts matching rows through the database interface, which also sets previousCount, and
 * turns that count into a page total. It then picks a page and writes the total and page to a
 * traversal control on the UI thread, copies that control's start and end indices back into the
 * filter parameters, and only then reads the rows for that window. The normal and Filtered
 * variants differ only in which traversal properties they set. FindCallValues turns one raw cell
 * into display text, and ReloadDateTimeFormat applies the stored date and time format to every
 * grid timestamp column and filter control.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Resources;

using WeifenLuo.WinFormsUI ;
using WeifenLuo.WinFormsUI.Docking;
using DravaVel;
using ModuleLoader;
using Dispatcher.Exception;

namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {
        #region Find Call Values
        /// <summary>
        /// Returns the display text for row i, column j of dtTable, chosen by column name. The
        /// dispatcher ID column always yields an empty string. Direction, status and call type
        /// values are mapped to localized strings, and any enum value without a mapping falls back
        /// to its ToString text. Columns not named here are returned as their ToString text.
        /// </summary>
        private string FindCallValues(DataTable dtTable, int i, int j)
        {
            string strValues = "";
            if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DISPATCHERID)
            {
                strValues = "";
            }
            else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DIRECTION)
            {
                // The cell is cast to bool, so true gives the incoming text and false gives the
                // outgoing text.
                if ((bool)dtTable.Rows[i][j] == true)
                {
                    strValues = m_strIncoming;
                }
                else if ((bool)dtTable.Rows[i][j] == false)
                {
                    strValues = m_strOutgoing;
                }
                else
                {
                    strValues = dtTable.Rows[i][j].ToString();
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_STATUS)
            {
                // The cell is cast to CallSatus; only the active and dropped values have their own
                // text.
                if ((CallSatus)dtTable.Rows[i][j] == CallSatus.CALLACTIVE)
                {
                    strValues = m_strCallStatusActive;
                }
                else if ((CallSatus)dtTable.Rows[i][j] == CallSatus.CALLDROPPED)
                {
                    strValues = m_strCallStatusDisconnected;
                }
                else
                {
                    strValues = dtTable.Rows[i][j].ToString();
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_CALLTYPE)
            {
                if ((CallTypes)dtTable.Rows[i][j] == CallTypes.CALLTYPE_ADHOC)
                {
                    strValues = m_strCallTypeAdhocCall;
                }
                else if ((CallTypes)dtTable.Rows[i][j] == CallTypes.CALLTYPE_ONE_TO_ONE)
                {
                    strValues = m_strCallTypeOneToOneCall;
                }
                else if ((CallTypes)dtTable.Rows[i][j] == CallTypes.CALLTYPE_PREARRANGED)
                {
                    strValues = m_strCallTypePreArrangedCall;
                }
                else if ((CallTypes)dtTable.Rows[i][j] == CallTypes.CALLTYPE_BROADCAST)
                {
                    // Broadcast calls read their label from the resource manager at this point
                    // instead of from a cached field.
                    strValues = m_resourceManager.GetString("txtLogsFilterTypeBroadcast");
                }
                else
                {
                    strValues = dtTable.Rows[i][j].ToString();
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_TIMESTAMP)
            {
                // The stored time is converted to local time and printed with the default ToString
                // format. The grid's own column format is applied separately in
                // ReloadDateTimeFormat.
                if (dtTable.Rows[i][j] != null)
                {
                    DateTime tTime = Convert.ToDateTime(dtTable.Rows[i][j]);
                    strValues = tTime.ToLocalTime().ToString();
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_DURATION)
            {
                if (dtTable.Rows[i][j] != null && dtTable.Rows[i][j] != DBNull.Value)
                {
                    // The value is read as minutes. For example, 2.5 becomes the TimeSpan
                    // 00:02:30, and the first 8 characters drop any fractional seconds, so 1.25
                    // gives "00:01:15".
                    strValues = Convert.ToString(TimeSpan.FromMinutes((double)dtTable.Rows[i][j])).Substring(0, 8);
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_PEERMDN)
            {
                if (dtTable.Rows[i][j] != null && dtTable.Rows[i][j] != DBNull.Value)
                {
                    strValues = dtTable.Rows[i][j].ToString();
                    // Example: "tel:+111,222" loses "tel:" and "+", becomes "111;222", and is
                    // rebuilt below as "'111';'222'".
                    strValues = strValues.Replace("tel:", ""); strValues = strValues.Replace("+", "");

                    // Commas become semicolons so that either separator splits the list into one
                    // entry per number.
                    strValues = strValues.Replace(",", ";");
                    string[] strline = strValues.Split(';');
                    string strAnotherValues = string.Empty;
                    foreach(string strLine in strline)
                    {
                        strAnotherValues += "'" + strLine + "';" ;
                    }
                    // Every entry ends with "';", so trimming trailing semicolons removes only the
                    // last separator.
                    strValues = strAnotherValues.TrimEnd(';');
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_DELIVERYREPORT)
            {
                strValues = dtTable.Rows[i][j].ToString();
            
                // The text is trimmed before it is compared with NotAvailble, so padded values
                // still match and get the localized not-available text.
                if (strValues.Trim() == NotAvailble)
                {
                    strValues = m_resourceManager.GetString ("txtExptCallLogsDelRptNotAvl");
                }
            }
            else
            {
                strValues = dtTable.Rows[i][j].ToString();
            }

            return strValues;
        }
        #endregion

        /// <summary>
        /// Reloads the date format from the DATEFORMAT parameter and reapplies it. The time format
        /// kept in m_strTimeFormat is reused as it is.
        /// </summary>
        internal void ResetLogsDateFormat()
        {
            m_strDateFormat = m_tModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString();
            ReloadDateTimeFormat();
        }


        /// <summary>
        /// Reloads the time format from the TIMEFORMAT parameter and reapplies it together with the
        /// stored date format.
        /// </summary>
        internal void ResetLogsTimeFormat()
        {
            m_strTimeFormat = m_tModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT").ToString();
            ReloadDateTimeFormat();
        }

        /// <summary>
        /// Joins both stored formats with one space, for example "dd/MM/yyyy" and "HH:mm:ss" give
        /// "dd/MM/yyyy HH:mm:ss". The result becomes the cell format of the call, alert and audit
        /// timestamp columns.
        /// </summary>
        private void ReloadDateTimeFormat()
        {

            ((DataGridViewCellStyle)dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].DefaultCellStyle).Format = m_strDateFormat + " " + m_strTimeFormat;
            ((DataGridViewCellStyle)dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].DefaultCellStyle).Format = m_strDateFormat + " " + m_strTimeFormat;
            ((DataGridViewCellStyle)dgvAuditLogs.Columns["Timestamp"].DefaultCellStyle).Format = m_strDateFormat + " " + m_strTimeFormat;
            // The recording grid columns are updated only when m_dtRecordingData is non-null and
            // has at least one row. Otherwise they keep their current format.
            if (m_dtRecordingData!=null&&m_dtRecordingData.Rows.Count > 0)
            {
                ((DataGridViewCellStyle)dataGridViewRecordings.Columns["StartTimeStamp"].DefaultCellStyle).Format = m_strDateFormat + " " + m_strTimeFormat;
                ((DataGridViewCellStyle)dataGridViewRecordings.Columns["EndTimeStamp"].DefaultCellStyle).Format = m_strDateFormat + " " + m_strTimeFormat;
            }
            // The three filter controls also reload their date format, so their pickers match the
            // grids.
            this.filterControlAlertLogs.ResetDateFormat();
            this.filterControlCallLogs.ResetDateFormat();
            this.filterControlAuditLogs.ResetDateFormat();
        }

        #region Database Read Opertaions

        #region Normal Logs

        /// <summary>
        /// Fetches the table values based on the LogsFilterParams
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <returns></returns>
        public DataTable FetchFirst(LogsFilterPrams logsFilterPrams)
        {
            // Always starts at page 1. Counting first sets the traversal control's total before
            // its CurrentPage, and so before the start and end indices it produces.
            int nTotalPages = this.FetchTotalNoOfPages(logsFilterPrams);
            SetTraversalTotalandCurrentPage(logsFilterPrams, nTotalPages, 1);
            // By this point StartIndex and EndIndex in logsFilterPrams have been overwritten by
            // the traversal control, so this reads the first page's window.
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Calculates and reuturns the total no of pages based on the logsFilterPrams
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <returns></returns>
        private int FetchTotalNoOfPages(LogsFilterPrams logsFilterPrams)
        {
            // Counts the rows matching logsFilterPrams, stores the count in previousCount and
            // converts it to a page count. Each normal fetch calls this, so previousCount always
            // holds the latest count.
            double nTotalPages = 0;
            int nTotalRecords = 0;
            nTotalRecords = m_tModuleLoader.GetDBInterface().GetRowsCount(logsFilterPrams);
            previousCount = nTotalRecords;
            nTotalPages = CalculateTotalPages(nTotalRecords);
            return Convert.ToInt32(nTotalPages);
        }


        /// <summary>
        /// Set the totalpages and currentpages to the filter controls
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <param name="totalPages"></param>
        /// <param name="currentPage"></param>
        private void SetTraversalTotalandCurrentPage(LogsFilterPrams logsFilterPrams, int totalPages, int currentPage)
        {
            // Invoke runs the delegate on the UI thread and waits for it to finish. The indices
            // are therefore copied into logsFilterPrams before the caller runs its query. The
            // parameter's runtime type selects the alert, call or audit traversal control. A type
            // matching none of the three leaves the indices untouched.
            this.Invoke(new System.Windows.Forms.MethodInvoker(
                  delegate()
                  {
                      if (logsFilterPrams is AlertLogsFilterParams)
                      {
                          this.alertLogsDataGridViewTraversal.TotalPages = totalPages;
                          this.alertLogsDataGridViewTraversal.CurrentPage = currentPage;
                          // The traversal control computes StartIndex and EndIndex from the page
                          // just set. Reading them back makes the query window match the page
                          // shown to the user.
                          logsFilterPrams.StartIndex = alertLogsDataGridViewTraversal.StartIndex;
                          logsFilterPrams.EndIndex = alertLogsDataGridViewTraversal.EndIndex;
                      }
                      else if (logsFilterPrams is CallLogsFilterParams)
                      {
                          this.callLogsDataGridViewTraversal.TotalPages = totalPages;
                          this.callLogsDataGridViewTraversal.CurrentPage = currentPage;
                          logsFilterPrams.StartIndex = callLogsDataGridViewTraversal.StartIndex;
                          logsFilterPrams.EndIndex = callLogsDataGridViewTraversal.EndIndex;
                      }
                      else if (logsFilterPrams is AuditLogsFilterParams)
                      {
                          this.auditLogsDataGridViewTraversal.TotalPages = totalPages;
                          this.auditLogsDataGridViewTraversal.CurrentPage = currentPage;
                          logsFilterPrams.StartIndex = auditLogsDataGridViewTraversal.StartIndex;
                          logsFilterPrams.EndIndex = auditLogsDataGridViewTraversal.EndIndex;
                      }

                  }));

        }


        /// <summary>
        /// Set the totalpages and currentpages to the filter controls
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <param name="totalPages"></param>
        /// <param name="currentPage"></param>
        private void SetTraversalFilteredTotalandCurrentPage(LogsFilterPrams logsFilterPrams, int totalPages, int currentPage)
        {
            // Same flow as SetTraversalTotalandCurrentPage, but it sets the traversal control's
            // Filtered total and page and reads back its Filtered start and end indices. The
            // filtered view keeps its own paging position that way.
            this.Invoke(new System.Windows.Forms.MethodInvoker(
                  delegate()
                  {
                      if (logsFilterPrams is AlertLogsFilterParams)
                      {
                          this.alertLogsDataGridViewTraversal.FilteredTotalPages = totalPages;
                          this.alertLogsDataGridViewTraversal.FilteredCurrentPage = currentPage;
                          logsFilterPrams.StartIndex = alertLogsDataGridViewTraversal.FilteredStartIndex;
                          logsFilterPrams.EndIndex = alertLogsDataGridViewTraversal.FilteredEndIndex;
                      }
                      else if (logsFilterPrams is CallLogsFilterParams)
                      {
                          this.callLogsDataGridViewTraversal.FilteredTotalPages = totalPages;            
                          this.callLogsDataGridViewTraversal.FilteredCurrentPage = currentPage;
                          logsFilterPrams.StartIndex = callLogsDataGridViewTraversal.FilteredStartIndex;
                          logsFilterPrams.EndIndex = callLogsDataGridViewTraversal.FilteredEndIndex;
                      }
                      else if (logsFilterPrams is AuditLogsFilterParams)
                      {
                          this.auditLogsDataGridViewTraversal.FilteredTotalPages = totalPages;
                          this.auditLogsDataGridViewTraversal.FilteredCurrentPage = currentPage;
                          logsFilterPrams.StartIndex = auditLogsDataGridViewTraversal.FilteredStartIndex;
                          logsFilterPrams.EndIndex = auditLogsDataGridViewTraversal.FilteredEndIndex;
                      }
                  }));
        }

        /// <summary>
        /// Rounds the page count up using _pageSize. For example, 25 records with a page size of 10
        /// give 2.5 and then 3 pages, and 0 records give 0 pages.
        /// </summary>
        private int CalculateTotalPages(int nTotalRecords)
        {
            double nTotalPages = 0;
            nTotalPages = Convert.ToDouble(nTotalRecords) / Convert.ToDouble(_pageSize);

            if (nTotalPages > 0)
            {
                return Convert.ToInt32(Math.Ceiling(nTotalPages));
            }
            return 0;
        }


        /// <summary>
        /// fetches the Current values based whether on the change in date rangs in filter control
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <returns>Modified Datatable item</returns>
        public DataTable FetchCurrentValues(LogsFilterPrams logsFilterPrams)
        {
            // Reloads the page the caller is on. If the total has shrunk, the page is clamped
            // down, so page 5 with only 3 pages left becomes page 3. With 0 pages the page number
            // is kept as it is.
            int currentPage = logsFilterPrams.CurrentPage;
            int nTotalPages = this.FetchTotalNoOfPages(logsFilterPrams);
            if (currentPage > nTotalPages && nTotalPages > 0)
            {
                currentPage = nTotalPages;
            }
            SetTraversalTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Fetches the Next values based on change in iso startrecord and end records based on the number records per page
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <returns>Modified Datatable </returns>
        public DataTable FetchNextValues(LogsFilterPrams logsFilterPrams)
        {
            #region New Code


            // Moves one page forward. Page 2 of 4 becomes 3, page 4 of 4 stays at 4 and is
            // reloaded, and page 6 of 4 is clamped to 4 rather than advanced.
            int currentPage = logsFilterPrams.CurrentPage;
            int nTotalPages = this.FetchTotalNoOfPages(logsFilterPrams);

            if (currentPage > nTotalPages && nTotalPages > 0)
            {
                currentPage = nTotalPages;
            }
            else if (currentPage < nTotalPages)
            {
                currentPage++;
            }
          
            SetTraversalTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }
            #endregion
        }

        /// <summary>
        /// Fetches the Previous Page values based on the change in start and End records of the filter control
        /// </summary>
        /// <param name="logsFilterPrams"></param>
        /// <returns></returns>
        public DataTable FetchPreviousValues(LogsFilterPrams logsFilterPrams)
        {
            #region New Code

            // The total is counted before the page-1 check, so previousCount is refreshed even
            // when no page is fetched.
            int currentPage = logsFilterPrams.CurrentPage;
            int nTotalPages = this.FetchTotalNoOfPages(logsFilterPrams);

            // On the first page null is returned, the traversal control is left alone and no query
            // runs.
            if (currentPage == 1)
            {
                return null;
            }

            // Page 3 of 5 becomes 2. Page 7 of 4 fails this test, because 4 is not at least 7, and
            // is clamped to 4 by the last branch instead of being decremented.
            if (logsFilterPrams.CurrentPage > 1 && nTotalPages >= currentPage)
            {
                currentPage--;
            }
            else if (currentPage < 1)
            {
                currentPage = 1;
            }
            else if (currentPage > nTotalPages && nTotalPages != 0)
            {
                currentPage = nTotalPages;
            }
         
            SetTraversalTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Returns the matching row count only. Unlike the page-count methods, it does not change
        /// previousCount.
        /// </summary>
        private int GetToalRecords(LogsFilterPrams logsFilterPrams)
        {
            int nTotalRecords = m_tModuleLoader.GetDBInterface().GetRowsCount(logsFilterPrams);
            return nTotalRecords;
        }

        #endregion

        #region Searchable query Data Base Read Operaions

        /// <summary>
        /// Same count and page calculation as FetchTotalNoOfPages, and it also overwrites
        /// previousCount. Only the callers' choice of traversal properties makes it filtered.
        /// </summary>
        private int FetchTotalFilteredPages(LogsFilterPrams logsFilterPrams)
        {
            double nTotalPages = 0;
            int nTotalRecords = 0;
            nTotalRecords = m_tModuleLoader.GetDBInterface().GetRowsCount(logsFilterPrams);
            previousCount = nTotalRecords;
            nTotalPages = CalculateTotalPages(nTotalRecords);
            return Convert.ToInt32(nTotalPages);
        }

        /// <summary>
        /// Starts the filtered view at page 1 and reads that window through the Filtered traversal
        /// indices.
        /// </summary>
        public DataTable FetchFirstFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            int nTotalPages = this.FetchTotalFilteredPages(logsFilterPrams);
            int currentPage = 1;
            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }
        }

        public DataTable FetchNextFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            #region New Code

            // Moves the filtered view one page forward. A page past the end is clamped to the last
            // page, and the last page itself is reloaded.
            int currentPage = logsFilterPrams.CurrentPage;
            int nTotalPages = this.FetchTotalFilteredPages(logsFilterPrams);

            if (currentPage > nTotalPages && nTotalPages > 0)
            {
                currentPage = nTotalPages;
            }
            else if (currentPage < nTotalPages)
            {
                currentPage++;
            }
             
            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }
            #endregion
        }

        public DataTable FetchCurrentFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            // Reloads the current filtered page, clamped down to the new total when the row count
            // has shrunk and the total is above zero.
            int currentPage = logsFilterPrams.CurrentPage;
            int nTotalPages = this.FetchTotalFilteredPages(logsFilterPrams);

            if (currentPage > nTotalPages && nTotalPages > 0)
            {
                currentPage = nTotalPages;
            }
            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }
        }

        public DataTable FetchPreviousFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            #region New Code

            // As in FetchPreviousValues, the row count is refreshed first and page 1 returns null
            // without touching the traversal control.
            int currentPage = logsFilterPrams.CurrentPage;
            int nTotalPages = this.FetchTotalFilteredPages(logsFilterPrams);

            if (currentPage == 1)
            {
                return null;
            }

            // Page 3 of 5 becomes 2. A page below 1 is raised to 1, but only when at least one
            // page exists.
            if (currentPage > 1 && nTotalPages >= currentPage)
            {
                currentPage--;
            }
            else if (currentPage < 1 && nTotalPages != 0)
            {
                currentPage = 1;
            }
         
            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, nTotalPages, currentPage);
            DataTable dtTable = m_tModuleLoader.GetDBInterface().GetTableValues(logsFilterPrams);
            if (dtTable != null)
            {
                return dtTable;
            }
            else
            {
                return null;
            }

            #endregion
        }
        #endregion

        private void dgvAuditLogs_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Tooltips are attached to the ActionName cell only for rows whose EventID text is 41,
            // 42 or 43. Other rows keep whatever tooltip they had.
            // While Mono binds a new table the ActionName cells are measured before EventID exists.
            if (e.RowIndex > -1 && e.ColumnIndex == this.dgvAuditLogs.Columns["ActionName"].Index && this.dgvAuditLogs.Columns.Contains("EventID"))
            {
                // The EventID cell is compared by its ToString text, so the match depends on the
                // value printing exactly as "41", "42" or "43".
                if ((this.dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value.ToString() == "41"))
                {
                    this.dgvAuditLogs.Rows[e.RowIndex].Cells["ActionName"].ToolTipText = m_resourceManager.GetString("txtAuditFilterLocalEvents");                  
                }
                if ((this.dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value.ToString() == "42"))
                {
                    this.dgvAuditLogs.Rows[e.RowIndex].Cells["ActionName"].ToolTipText = m_resourceManager.GetString("txtAuditFilterServerEvents");
                }
                if ((this.dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value.ToString() == "43"))
                {
                    this.dgvAuditLogs.Rows[e.RowIndex].Cells["ActionName"].ToolTipText = m_resourceManager.GetString("txtAuditFilterNetworkEvents");
                }
                // A row with no event icon holds DBNull, which Mono's image cell cannot size or
                // draw; null is drawn as no image on both.
                if (e.Value == DBNull.Value)
                {
                    e.Value = null;
                }
                // Marks the value as final for ActionName cells, so the grid applies no further
                // conversion to it.
                e.FormattingApplied = true;
            }
        }
        /// <summary>
        /// Left-clicking the ActionName, Message or Timestamp header re-queries the audit log from
        /// the first page, sorted in the database by the column that was clicked. A click on
        /// ActionName sorts by EventID but shows the sort arrow on ActionName.
        /// </summary>
        private void dgvAuditLogs_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string columnNameToSort = string.Empty;
                if (e.Button == MouseButtons.Left)
                {
                    if (e.ColumnIndex == this.dgvAuditLogs.Columns["ActionName"].Index)
                    {
                        columnNameToSort = "ActionName";
                        _auditLogsSortColumnName = "EventID";
                    }
                    else if (e.ColumnIndex == this.dgvAuditLogs.Columns["Message"].Index)
                    {
                        columnNameToSort = "Message";
                        _auditLogsSortColumnName = "Message";
                    }
                    else if (e.ColumnIndex == this.dgvAuditLogs.Columns["Timestamp"].Index)
                    {
                        columnNameToSort = "Timestamp";
                        _auditLogsSortColumnName = "Timestamp";
                    }
                    // One shared flag flips on every left click, whichever header is clicked.
                    // Switching to a new column therefore continues the alternation instead of
                    // starting in a fixed direction.
                    if (_auditLogsSortOrder == true)
                    {
                        _auditLogsSortOrder = false;
                    }
                    else
                    {
                        _auditLogsSortOrder = true;
                    }
                    // Sorting returns to the first window. StartIndex is 0 and EndIndex is one
                    // page size, with the new sort column and direction stored in the shared audit
                    // parameters.
                    _auditLogsParams.StartIndex = 0;
                    _auditLogsParams.EndIndex = _pageSize;
                    _auditLogsParams.SortColumn = _auditLogsSortColumnName;
                    _auditLogsParams.IsDescending = _auditLogsSortOrder;
                    

                    // The filtered flag decides whether the normal or the Filtered traversal
                    // position is reset to page 1. When the query returns null, the grid keeps its
                    // old data source.
                    if (m_bIsAuditLogsPageFiltered == false)
                    {
                        DataTable dtTable = FetchFirst(_auditLogsParams);
                        if (dtTable != null)
                        {
                            dgvAuditLogs.DataSource = dtTable;
                        }

                    }
                    else
                    {
                        DataTable dtTable = FetchFirstFilteredPage(_auditLogsParams);
                        if (dtTable != null)
                        {
                            dgvAuditLogs.DataSource = dtTable;
                        }
                    }

                    // A true flag means descending, so the arrow follows the direction sent to the
                    // query.
                    if (_auditLogsSortOrder == true)
                    {
                        dgvAuditLogs.Columns[columnNameToSort].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    }
                    else
                    {
                        dgvAuditLogs.Columns[columnNameToSort].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                    }

                    // Runs after the new table is bound, so the display order is applied to the
                    // columns of the new data source.
                    SetAuditLogsDisplayIndex();
                }

            }
            catch (Exception ex)
            {
                 // Any failure is logged with its full exception text and then shown through the
                 // exception manager. The click therefore never escapes the handler.
                 m_tUIInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, ex.ToString());
                 ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.UNHANDLED);

            }
        }

        /// <summary>
        /// Handling this event keeps the grid from showing its own error dialog. The bad value is
        /// logged as a warning with its column and row instead.
        /// </summary>
        private void dgvAuditLogs_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

            m_tUIInterface.postLoggertNotification(ModuleLoader.eLogMesssageType.WARNING,"Audit grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        /// <summary>
        /// Disposes the designer component container only when called from Dispose, then lets the
        /// base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
           
            base.Dispose(disposing);
        }
    }
}
