/*
 * Handles the call-log and recording grids of the logs window and exports alert, call and audit
 * logs to CSV. Clicking a call-log header re-queries the first page, sorted on the data column
 * behind the clicked header. Selecting a call row loads that call's recordings into the recordings
 * grid. Selecting a recording row loads its file into the media player, and a double-click plays
 * it, but only while no call is in progress. The export runs inside a BackgroundWorker: the
 * selected tab picks the query, and one of the Extract methods writes the file, using a per-column
 * formatter to turn codes into display text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using DravaVel;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {
        #region Alert and Acts on logs Tabs
        /// <summary>
        /// Maps the clicked header to the column whose data is sorted: the two image columns sort
        /// on their underlying direction and call-type columns, and the other four sort on
        /// themselves. Only left-button clicks act. The direction flag is shared by all columns, so
        /// each click flips it whichever header was clicked. For example, if the flag is false, a
        /// click sets it true, which requests descending data and shows a descending glyph; the
        /// next click sets it false again, giving ascending.
        /// </summary>
        private void dataGridViewCallLogs_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string columnName = string.Empty;
                if (e.Button == MouseButtons.Left)
                {
                    if (e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index)
                    {
                        columnName = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                        _callLogsSortColumnName = CONST_ALERT_CALL_COLUMN_DIRECTION;
                    }
                    else if (e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].Index)
                    {
                        columnName = CONST_CALL_COLUMN_CALLTYPEIMAGE;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_CALLTYPE;
                    }
                    else if (e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].Index)
                    {
                        columnName = CONST_CALL_COLUMN_DISPLAYNAME;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_DISPLAYNAME;
                    }
                    else if (e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index)
                    {
                        columnName = CONST_ALERT_CALL_COLUMN_PEERMDN;
                        _callLogsSortColumnName = CONST_ALERT_CALL_COLUMN_PEERMDN;
                    }
                    else if (e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].Index)
                    {
                        columnName = CONST_CALL_COLUMN_TIMESTAMP;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_TIMESTAMP;
                    }
                    else if (e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].Index)
                    {
                        columnName = CONST_CALL_COLUMN_DURATION;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_DURATION;
                    }

                    if (_callLogsSortOrder)
                    {
                        _callLogsSortOrder = false;
                    }
                    else
                    {
                        _callLogsSortOrder = true;
                    }

                    // Sorting always restarts paging at the first page (0 to _pageSize), so the
                    // user sees the top of the newly sorted list.
                    _callLogsParams.StartIndex = 0;
                    _callLogsParams.EndIndex = _pageSize;
                    _callLogsParams.SortColumn = _callLogsSortColumnName;
                    _callLogsParams.IsDescending = _callLogsSortOrder;

                    DataTable dtCallLogs;
                    // When a filter is active, the filtered fetch keeps that filter applied under
                    // the new sort order.
                    if (!m_bIsCallLogsPageFiltered)
                    {
                        dtCallLogs = FetchFirst(_callLogsParams);
                    }
                    else
                    {
                        dtCallLogs = FetchFirstFilteredPage(_callLogsParams);
                    }
                    // A null or empty result leaves the old rows bound, but the glyph below is
                    // still updated to the new direction.
                    if (dtCallLogs != null && dtCallLogs.Rows.Count > 0)
                    {
                        dataGridViewCallLogs.DataSource = dtCallLogs;

                        if (dataGridViewCallLogs.SelectedRows.Count > 0)
                        {
                            // Records the call index of the row that is selected after rebinding,
                            // so the stored selection matches the new data.
                            selectedCallIndex = Convert.ToInt64(dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                        }
                    }

                    if (_callLogsSortOrder)
                    {
                        dataGridViewCallLogs.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    }
                    else
                    {
                        dataGridViewCallLogs.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                    }

                    // Restores the fixed column order after the rebind.
                    SetCallLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.Error);
            }
        }
        /// <summary>
        /// Finds the first row whose session ID matches the event and whose call-type cell reads
        /// "5" as text. It writes the event's delivery report into that row's delivery-report cell.
        /// If no row matches, nothing is changed, and the grid is repainted either way.
        /// </summary>
        public void UpdateDeliveryReport(CUIEvent tEvent)
        {
            var row = dataGridViewCallLogs.Rows.Cast<DataGridViewRow>().Where(obj =>
                obj.Cells[CONST_CALL_COLUMN_SESSIONID].Value.ToString() == tEvent.m_strSessionID &&
                obj.Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "5").FirstOrDefault();

            if (row != null)
            {
                row.Cells[CONST_CALL_COLUMN_DELIVERYREPORT].Value = tEvent.DeliveryReport;
            }
            dataGridViewCallLogs.Refresh();
        }
        /// <summary>
        /// Pins six columns to display positions 0 to 5: direction image, call-type image, display
        /// name, peer, duration, timestamp. Duration therefore appears before the timestamp,
        /// whatever their order in the data table.
        /// </summary>
        private void SetCallLogsDisplayIndex()
        {
            KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE], 0);
            KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE], 1);
            KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME], 2);
            KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN], 3);
            KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION], 4);
            KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP], 5);
        }

        #endregion Alert and Acts On Tab

        /// <summary>
        /// Stops the media player if one exists. Any failure is logged and shown in an error
        /// dialog, and the exit trace is written in both cases.
        /// </summary>
        public void StopPlaying()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                wpfMediaPlayer?.Stop();
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.Error);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Applies the generic font to the tab control, the three grids, both context menus and
        /// both filter controls' refresh buttons.
        /// </summary>
        public void ApplyFontSettings(System.Drawing.Font tHeaderFont, System.Drawing.Font tGenericFontFamily)
        {
            tabControlLogs.Font = tGenericFontFamily;
            dataGridViewCallLogs.Font = tGenericFontFamily;
            dataGridViewIPA.Font = tGenericFontFamily;
            dataGridViewRecordings.Font = tGenericFontFamily;
            contextMenuStripAlertLogs.Font = tGenericFontFamily;
            contextMenuStripCallLogs.Font = tGenericFontFamily;
            filterControlAlertLogs.btnRefresh.Font = tGenericFontFamily;
            filterControlCallLogs.btnRefresh.Font = tGenericFontFamily;
        }
        /// <summary>
        /// Parses the text with Convert.ToDateTime under the current culture and converts it to
        /// local time. It then formats it as date format, a space, and time format; for example,
        /// "dd/MM/yyyy" and "HH:mm" give "dd/MM/yyyy HH:mm". A parsed value with no offset has
        /// Unspecified kind, which ToLocalTime treats as UTC. Null or empty input returns an empty
        /// string, and text that cannot be parsed throws to the caller.
        /// </summary>
        private string DateConvert(string datetime)
        {
            if (!string.IsNullOrEmpty(datetime))
            {
                DateTime dtDateTime = Convert.ToDateTime(datetime);
                return dtDateTime.ToLocalTime().ToString(m_strDateFormat + " " + m_strTimeFormat);
            }
            return string.Empty;
        }
        /// <summary>
        /// Clicks on header cells (row index -1) are ignored. For a data cell, the current row is
        /// forced into the selection, which raises SelectionChanged and so loads that call's
        /// recordings.
        /// </summary>
        private void dataGridViewCallLogs_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dataGridViewCallLogs.CurrentRow == null)
                {
                    return;
                }

                if (!dataGridViewCallLogs.CurrentRow.Selected)
                {
                    dataGridViewCallLogs.CurrentRow.Selected = true;
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.Error);
            }
        }
        /// <summary>
        /// Plays whatever stream SetAudioStream last loaded into the player.
        /// </summary>
        private void dataGridViewCallLogs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dataGridViewCallLogs.CurrentRow == null)
                {
                    return;
                }
                
                // A non-empty session ID means a call is in progress. Playback is then refused,
                // and the player shows the call-running message instead.
                if (String.Compare(m_tUIInterface.GetCurrentCallInfo().SessionID, "") != 0)
                {
                    wpfMediaPlayer?.SetRecordDetails(m_resourceManager.GetString("txtMPCallRunning"));
                    return;
                }
                
                wpfMediaPlayer?.Play();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // Failures here are only logged, with no error dialog, unlike the selection
                // handlers.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
            }
        }
        private void CreateAndPlayRecordedFile(Object tRecordingFile)
        {
        }

        /// <summary>
        /// Each new recording selection reloads the player through SetAudioStream; with nothing
        /// selected, the player is left as it is.
        /// </summary>
        private void dataGridViewRecordings_SelectionChanged(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (dataGridViewRecordings.SelectedRows.Count < 1)
                {
                    return;
                }
                SetAudioStream();
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.Error);
            }
        }
        /// <summary>
        /// Has the same behaviour as the call-log cell click: header clicks are skipped, and the
        /// current recording row becomes selected, which raises SelectionChanged.
        /// </summary>
        private void dataGridViewRecordings_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dataGridViewRecordings.CurrentRow == null)
                {
                    return;
                }

                if (!dataGridViewRecordings.CurrentRow.Selected)
                {
                    dataGridViewRecordings.CurrentRow.Selected = true;
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
            }
        }
        /// <summary>
        /// Clears the player first, so a stream from an earlier selection can never be played
        /// against the new row. A file is loaded only when no call is in progress, the grid has
        /// rows, and the selected row's RecorderID is not DBNull. The file is looked up by the
        /// row's call index and recorder ID. When found, it becomes the player's stream, and the
        /// details line shows the start and end times converted by DateConvert through the
        /// txtMPTimeStamps format.
        /// </summary>
        private void SetAudioStream()

        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                wpfMediaPlayer?.ResetMediaPlayer();
                // An empty session ID means no call is active; only then is a recording loaded.
                if (String.Compare(m_tUIInterface.GetCurrentCallInfo().SessionID, "") == 0)
                {
                    if (dataGridViewRecordings.Rows.Count > 0 && dataGridViewRecordings.SelectedRows[0].Cells["RecorderID"].Value != DBNull.Value)
                    {
                        string strStartTime = DateConvert(Convert.ToString(dataGridViewRecordings.SelectedRows[0].Cells["StartTimeStamp"].Value));
                        string strEndTime = DateConvert(Convert.ToString(dataGridViewRecordings.SelectedRows[0].Cells["EndTimeStamp"].Value));

                        object recordingFile = m_tModuleLoader.GetDBInterface().GetRecordingFile(Convert.ToInt64(dataGridViewRecordings.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value), Convert.ToInt64(dataGridViewRecordings.SelectedRows[0].Cells["RecorderID"].Value));

                        if (recordingFile != null)
                        {
                            if (wpfMediaPlayer != null) wpfMediaPlayer.SelectedAudioStream = recordingFile;
                            wpfMediaPlayer?.SetRecordDetails(string.Format(m_resourceManager.GetString("txtMPTimeStamps"), strStartTime, strEndTime));
                        }
                        else
                        {
                            // Without a file, the player shows the no-data message and the method
                            // returns early, skipping the exit trace.
                            wpfMediaPlayer?.SetRecordDetails(m_resourceManager.GetString("txtMPNoDataFound"));
                            return;
                        }
                    }
                }
                else
                {
                    wpfMediaPlayer?.SetRecordDetails(m_resourceManager.GetString("txtMPCallRunning"));
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
            }
        }
        /// <summary>
        /// Has the same rules as the call-log double-click: header rows are skipped, playback is
        /// refused while a call is active, and otherwise the loaded stream plays.
        /// </summary>
        private void dataGridViewRecordings_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dataGridViewRecordings.CurrentRow == null)
                {
                    return;
                }

                if (String.Compare(m_tUIInterface.GetCurrentCallInfo().SessionID, "") != 0)
                {
                    wpfMediaPlayer?.SetRecordDetails(m_resourceManager.GetString("txtMPCallRunning"));
                    return;
                }

                wpfMediaPlayer?.Play();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
            }
        }

        /// <summary>
        /// The player is reset before the selection check, so any change of call-log selection,
        /// even to none, drops the loaded recording.
        /// </summary>
        private void dataGridViewCallLogs_SelectionChanged(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_ENTER_FUNCTION, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                //Clear audio stream
                wpfMediaPlayer?.ResetMediaPlayer();
                if (dataGridViewCallLogs.SelectedRows.Count < 1)
                    return;
                // The call index is read as text and converted back to a long inside
                // PopulateRecordingGrid.
                string strCallIndex = dataGridViewCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value.ToString();

                PopulateRecordingGrid(strCallIndex);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex, Dispatcher.Exception.FormDisplayType.Error);
            }
        }
        /// <summary>
        /// Fetches the call's recordings into the shared m_dtRecordingData field, which is kept as
        /// the grid's data source. When rows exist, the grid hides the call index, recorder ID and
        /// file name columns, which SetAudioStream still reads from the selected row. It shows only
        /// read-only start and end timestamps at display positions 1 and 2, with localized headers
        /// and the user's date and time format.
        /// </summary>
        private void PopulateRecordingGrid(string strCallIndex)
        {
            m_dtRecordingData = m_tModuleLoader.GetDBInterface().GetRecordingDetails(Convert.ToInt64(strCallIndex));
            if (m_dtRecordingData != null && m_dtRecordingData.Rows.Count > 0)
            {
                dataGridViewRecordings.DataSource = m_dtRecordingData;
                dataGridViewRecordings.Columns[CONST_CALL_COLUMN_CALLINDEX].Visible = false;
                dataGridViewRecordings.Columns["RecorderID"].Visible = false;
                dataGridViewRecordings.Columns["RecordingFileName"].Visible = false;
                dataGridViewRecordings.Columns["StartTimeStamp"].ReadOnly = true;
                KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewRecordings.Columns["StartTimeStamp"], 1);
                dataGridViewRecordings.Columns["StartTimeStamp"].HeaderText = m_resourceManager.GetString("txtRecordingLogsGridStartTimeStamp");
                // The start column sizes to its content and the end column fills the remaining
                // width.
                dataGridViewRecordings.Columns["StartTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dataGridViewRecordings.Columns["StartTimeStamp"].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;
                dataGridViewRecordings.Columns["EndTimeStamp"].ReadOnly = true;
                KnCustomDataGridviewExtension.SetDisplayIndex(dataGridViewRecordings.Columns["EndTimeStamp"], 2);
                dataGridViewRecordings.Columns["EndTimeStamp"].HeaderText = m_resourceManager.GetString("txtRecordingLogsGridEndTimeStamp");
                dataGridViewRecordings.Columns["EndTimeStamp"].DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;
                dataGridViewRecordings.Columns["EndTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataGridViewRecordings.Refresh();
            }
            else
            {
                // A null or empty result is still bound, so the recordings of the previously
                // selected call disappear.
                dataGridViewRecordings.DataSource = m_dtRecordingData;
            }
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread with a CExportParams argument. It sets the
        /// in-progress flag and reports progress 0. Only the CSV format is handled, and the tab
        /// name picks the table to export; any other format or tab writes no file. The finally
        /// block reports 100 even after a failure. The rethrow lets the worker hand the exception
        /// to its completion handler.
        /// </summary>
        private void m_tExportBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                m_bReportingInProgress = true;
                CExportParams tExportParams = (CExportParams)e.Argument;
                //report progress as 0
                m_tExportBackgroundWorker.ReportProgress(0);
                if (tExportParams.m_strFormat == CONST_FORMAT_CSV)
                {
                    switch (tExportParams.m_strSelectedTabName)
                    {
                        case "tabPage1":
                            // Overwrites the index range on the same params object the alert grid
                            // pages with, so the other settings it holds are reused for the export
                            // query.
                            _alertLogsParams.StartIndex = 0;
                            _alertLogsParams.EndIndex = 0;
                            DataTable alertLogDT = m_tModuleLoader.GetDBInterface().GetTableValues(_alertLogsParams);
                            // An alert export needs at least one row; with none, no file is
                            // written and no audit entry is logged.
                            if (alertLogDT != null && alertLogDT.Rows.Count > 0)
                            {
                                ExtractAlertLogsToCSVFormat(alertLogDT, tExportParams.m_strFileName);
                                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_VERBOSE, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.LOGS_EXPORT, Direction.NA, "Alert Logs exported to " + tExportParams.m_strFileName));
                            }
                            break;
                        case "tabPage2":
                            _callLogsParams.StartIndex = 0;
                            _callLogsParams.EndIndex = 0;
                            DataTable callLogDT = m_tModuleLoader.GetDBInterface().GetTableValues(_callLogsParams);
                            // Call and audit exports only need a non-null table, so an empty
                            // result still produces a file with the MDN line and headers.
                            if (callLogDT != null)
                            {
                                ExtractCallLogsToCSVFormat(callLogDT, tExportParams.m_strFileName);
                                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_VERBOSE, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.LOGS_EXPORT, Direction.NA, "Call Logs exported to " + tExportParams.m_strFileName));
                            }
                            break;
                        case "tbPageAuditLogs":
                            _auditLogsParams.StartIndex = 0;
                            _auditLogsParams.EndIndex = 0;
                            DataTable auditLogsDT = m_tModuleLoader.GetDBInterface().GetTableValues(_auditLogsParams);
                            if (auditLogsDT != null)
                            {
                                ExtractAuditLogsToCSVFormat(auditLogsDT, tExportParams.m_strFileName);
                                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_VERBOSE, m_tUIInterface.GetModuleLoader().GetAuditString("Logs", AuditType.LOGS_EXPORT, Direction.NA, "Audit Logs exported to " + tExportParams.m_strFileName));
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.CONST_LOGMESSAGE_VALUE_EXCEPTION, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " " + ex.ToString());
                throw;
            }
            finally
            {
                //report progress as 100
                m_tExportBackgroundWorker.ReportProgress(100);
            }
        }
        /// <summary>
        /// Creates or overwrites the target file. It writes an "MDN- " line with the dispatcher's
        /// MDN, a blank line, a header row, then one line per data row. Only columns that are keys
        /// in tCallsColumnsToBeReported are written, and the dictionary value becomes the quoted
        /// header text. For example, with columns A, B and C where only A and C are keys, the
        /// header is "a","c". The writer is closed in finally, so the file handle is released even
        /// if writing fails.
        /// </summary>
        private void ExtractCallLogsToCSVFormat(DataTable dtData, string strFilePath)
        {
            StreamWriter writer = new StreamWriter(strFilePath, false);
            try
            {
                int columnsCount = dtData.Columns.Count;

                //MDN
                writer.WriteLine("MDN- " + m_tUIInterface.GetDispatchersMDN());
                writer.Write(writer.NewLine);
                //column header data
                for (int j = 0; j < columnsCount; j++)
                {
                    if (tCallsColumnsToBeReported.ContainsKey(dtData.Columns[j].ColumnName))
                    {
                        writer.Write("\"" + tCallsColumnsToBeReported[dtData.Columns[j].ColumnName].ToString() + "\"");
                        if (j < columnsCount - 1)
                        {
                            writer.Write(",");
                        }
                    }
                }
                writer.Write(writer.NewLine);
                //row data
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    for (int j = 0; j < columnsCount; j++)
                    {
                        if (tCallsColumnsToBeReported.ContainsKey(dtData.Columns[j].ColumnName))
                        {
                            // A DBNull cell writes no quotes but still writes the comma below, so
                            // later fields stay under their headers. Every reported field is
                            // followed by a comma, so each data line ends with one.
                            if (!Convert.IsDBNull(dtData.Rows[i][j]))
                            {
                                writer.Write("\"" + FindCallValues(dtData, i, j) + "\"");
                            }
                            writer.Write(",");
                        }
                    }
                    writer.Write(writer.NewLine);
                }
            }
            finally { writer.Close(); }
        }

        /// <summary>
        /// Uses the same layout as the call-log export, with tAuditsColumnsToBeReported choosing
        /// the columns and headers, and FindAuditValues formatting each non-null cell.
        /// </summary>
        private void ExtractAuditLogsToCSVFormat(DataTable dtData, string strFilePath)
        {
            StreamWriter writer = new StreamWriter(strFilePath, false);
            try
            {
                int columnsCount = dtData.Columns.Count;

                //MDN
                writer.WriteLine("MDN- " + m_tUIInterface.GetDispatchersMDN());
                writer.Write(writer.NewLine);

                //column header data
                for (int j = 0; j < columnsCount; j++)
                {
                    if (tAuditsColumnsToBeReported.ContainsKey(dtData.Columns[j].ColumnName))
                    {
                        writer.Write("\"" + tAuditsColumnsToBeReported[dtData.Columns[j].ColumnName] + "\"");
                        if (j < columnsCount - 1)
                        {
                            writer.Write(",");
                        }
                    }
                }
                writer.Write(writer.NewLine);

                //row data
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    for (int j = 0; j < columnsCount; j++)
                    {
                        if (tAuditsColumnsToBeReported.ContainsKey(dtData.Columns[j].ColumnName))
                        {
                            if (!Convert.IsDBNull(dtData.Rows[i][j]))
                            {
                                writer.Write("\"" + FindAuditValues(dtData, i, j) + "\"");
                            }
                            writer.Write(",");
                        }
                    }
                    writer.Write(writer.NewLine);
                }
            }
            finally
            {
                writer.Close();
            }
        }
        /// <summary>
        /// Converts one audit cell to export text. The dispatcher ID is always written blank.
        /// EventID 41, 42 and 43 become the localized local, server and network event names, and
        /// any other ID is written as its number. The (int) cast needs the cell to hold a boxed
        /// Int32, or it throws. Timestamps are written with plain ToString, with no local-time
        /// conversion, unlike alert timestamps.
        /// </summary>
        private string FindAuditValues(DataTable dtTable, int i, int j)
        {
            string strValue = string.Empty;

            if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DISPATCHERID)
            {
                strValue = "";
            }
            else if (dtTable.Columns[j].ColumnName == "EventID")
            {
                if ((int)dtTable.Rows[i][j] == 41)
                {
                    strValue = m_resourceManager.GetString("txtAuditFilterLocalEvents");
                }
                else if ((int)dtTable.Rows[i][j] == 42)
                {
                    strValue = m_resourceManager.GetString("txtAuditFilterServerEvents");
                }
                else if ((int)dtTable.Rows[i][j] == 43)
                {
                    strValue = m_resourceManager.GetString("txtAuditFilterNetworkEvents");
                }
                else
                {
                    strValue = dtTable.Rows[i][j].ToString();
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_TIMESTAMP)
            {
                if (dtTable.Rows[i][j] != null)
                {
                    strValue = dtTable.Rows[i][j].ToString();
                }
            }
            else
            {
                strValue = dtTable.Rows[i][j].ToString();
            }
            return strValue;
        }


        /// <summary>
        /// Uses the same layout as the call-log export, with tAlertsColumnsToBeReported choosing
        /// the columns and headers, and FindAlertValue turning codes into display text. Its caller
        /// only invokes it for a table with at least one row.
        /// </summary>
        private void ExtractAlertLogsToCSVFormat(DataTable dtData, string strFilePath)
        {
            StreamWriter writer = new StreamWriter(strFilePath, false);
            try
            {
                int columnsCount = dtData.Columns.Count;

                //MDN
                writer.WriteLine("MDN- " + m_tUIInterface.GetDispatchersMDN());
                writer.Write(writer.NewLine);

                //column header data
                for (int j = 0; j < columnsCount; j++)
                {
                    if (tAlertsColumnsToBeReported.ContainsKey(dtData.Columns[j].ColumnName))
                    {
                        writer.Write("\"" + tAlertsColumnsToBeReported[dtData.Columns[j].ColumnName] + "\"");
                        if (j < columnsCount - 1)
                        {
                            writer.Write(",");
                        }
                    }
                }
                writer.Write(writer.NewLine);
                //row data
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    for (int j = 0; j < columnsCount; j++)
                    {
                        if (tAlertsColumnsToBeReported.ContainsKey(dtData.Columns[j].ColumnName))
                        {
                            if (!Convert.IsDBNull(dtData.Rows[i][j]))
                            {
                                writer.Write("\"" + FindAlertValue(dtData, i, j) + "\"");
                            }
                            writer.Write(",");
                        }
                    }
                    writer.Write(writer.NewLine);
                }
            }
            finally
            {
                writer.Close();
            }
        }



        /// <summary>
        /// Creates the directory, and any missing parent directories, only when it does not already
        /// exist.
        /// </summary>
        private void CreateReportDirectory(string strDirectory)
        {
            if (!Directory.Exists(strDirectory))
            {
                Directory.CreateDirectory(strDirectory);
            }
        }

        /// <summary>
        /// Converts one alert cell to export text. Alert type and action status are cast to their
        /// enums and mapped to the form's localized strings; a value matching none of the listed
        /// cases yields an empty field. The direction flag maps true to incoming and false to
        /// outgoing. The dispatcher ID is always blank, and any other column uses ToString.
        /// </summary>
        private string FindAlertValue(DataTable dtTable, int i, int j)
        {
            string strValue = string.Empty;

            if (dtTable.Columns[j].ColumnName == CONST_ALERT_COLUMN_ALERTTYPE)
            {
                if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.IPA)
                {
                    strValue = m_strAlertTypeIpa;
                }
                else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.MISSEDCALL_P2P)
                {
                    strValue = m_strAlertTypeAdhocMissedCall;
                }
                else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.MISSEDCALL_O2O)
                {
                    strValue = m_strAlertTypeOneToOneMissedCall;
                }
                else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.MISSEDCALL_PRIVGRP)
                {
                    strValue = m_strAlertTypePreArrangedGroupMissedCall;
                }
                else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.MISSEDCALL_BROADCAST)
                {
                    strValue = m_strAlertTypeBroadcastGroupMissedCall;
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_ALERT_COLUMN_ACTIONSTATUS)
            {
                if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.CONST_ACTIONSTATUS_UNATTENDED)
                {
                    strValue = m_strActionStatusUnAttended;
                }
                else if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.CONST_ACTIONSTATUS_ATTENDED)
                {
                    strValue = m_strActionStatusAttended;
                }
                else if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.CONST_ACTIONSTATUS_COMPLETED)
                {
                    strValue = m_strActionStatusCompleted;
                }
                else if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.CONST_ACTIONSTATUS_PARKED)
                {
                    strValue = m_strActionStatusParked;
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DIRECTION)
            {
                if ((bool)dtTable.Rows[i][j])
                {
                    strValue = m_strIncoming;
                }
                else if (!((bool)dtTable.Rows[i][j]))
                {
                    strValue = m_strOutgoing;
                }
            }
            else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DISPATCHERID)
            {
                strValue = "";
            }
            else if (dtTable.Columns[j].ColumnName == CONST_ALERT_COLUMN_TIMESTAMP)
            {
                if (dtTable.Rows[i][j] != null)
                {
                    // The alert timestamp is converted to local time and written in the current
                    // culture's default date-time format, not the user's configured date and time
                    // format.
                    DateTime dtTime = Convert.ToDateTime(dtTable.Rows[i][j]);
                    strValue = dtTime.ToLocalTime().ToString();
                }
            }
            else
            {
                strValue = dtTable.Rows[i][j].ToString();
            }
            return strValue;
        }
    }
}
