/*
 * Builds the form's call, audit and recording grids, fetches log pages through the data layer, and
 * writes the alert, call and audit logs to CSV files from a background worker. The Prepare methods
 * reset paging to the first page, fetch through FetchFirst, bind the returned table, and then
 * hide, label and order the columns. The export worker picks a log type by the selected tab's
 * name, queries with both paging indexes set to zero, and passes the table to an Extract method.
 * Each Extract method writes a label line, a header of display names for the reported columns and
 * one line per row, turning each cell into text through its matching Find method. The same filter
 * parameter objects serve both grid paging and export.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using ArchivalViewer;
using ImageComboBox;
using static ArchivalViewer.KnCustomDataGridviewExtension;
using log4net;
using log4net.Config;
using Npgsql;
using System.Diagnostics;

namespace ArchivalViewer
{
    public partial class ViewArchivalData : Form
    {
    /// <summary>
    /// This Method is used to Prepare the Call Logs  
    /// </summary>
    /// <returns>Return the row count of the Call Logs dgv</returns>
    private int PrepareCallLogsDGV()
    {
        // The ENTER and EXIT pair brackets the method in the debug log; the EXIT line is still
        // written after a caught exception because the catch does not return.
        _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        try
        {
            // Paging restarts at the first page, with the window running from 0 to one page size;
            // FetchFirst below queries with these indexes.
            _callLogsParams.StartIndex = 0;
            _callLogsParams.EndIndex = _pageSize;

            DataGridViewColumn objCustomDataGridViewImageColumn;
            DataGridViewColumn objDexCallTypeImageColumn;

            // The two image columns are added only while the grid has no columns, that is, before
            // the first binding; on later calls they already exist. They are added before
            // DataSource is set and carry a DataPropertyName, so the binding can fill them from
            // table columns of the same name.
            if (this.dgvCallLogs.Columns.Count <= 0)
            {
                objCustomDataGridViewImageColumn = new KnCustomDataGridViewImageColumn();
                objCustomDataGridViewImageColumn.HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                objCustomDataGridViewImageColumn.Name = CONST_CALL_COLUMN_CALLTYPEIMAGE;
                objCustomDataGridViewImageColumn.DataPropertyName = CONST_CALL_COLUMN_CALLTYPEIMAGE;

                objDexCallTypeImageColumn = new KnCustomDataGridViewImageColumn();
                objDexCallTypeImageColumn.Name = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                objDexCallTypeImageColumn.DataPropertyName = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;

                // The direction column is added first, so it comes before the call type column
                // until SetCallLogsDisplayIndex sets the final order.
                if (!this.dgvCallLogs.Columns.Contains(objDexCallTypeImageColumn.Name))
                {
                    this.dgvCallLogs.Columns.Add(objDexCallTypeImageColumn);
                }

                if (!this.dgvCallLogs.Columns.Contains(objCustomDataGridViewImageColumn.Name))
                {
                    this.dgvCallLogs.Columns.Add(objCustomDataGridViewImageColumn);
                }
            }
            // When FetchFirst returns null the grid keeps its previous DataSource, and the lookups
            // below rely on columns from that earlier binding.
            DataTable dtData = this.FetchFirst(_callLogsParams);
            if (dtData != null)
            {
                dgvCallLogs.DataSource = dtData;
            }

            // These lookups find columns by name. If a name is not among the grid's columns, the
            // access fails, the catch logs it, and the rest of the setup, including the display
            // order, is skipped.
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();

            // Every column, whether bound or added, is hidden first, so only the six listed next
            // are shown, whatever other columns the table carries.
            foreach (DataGridViewColumn column in this.dgvCallLogs.Columns)
            {
                column.Visible = false;
            }

            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Visible = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].Visible = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].Visible = true;
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Visible = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].Visible = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].Visible = true;

            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // The direction image column gets no header text and keeps its default header cell,
            // unlike the four text columns given custom header cells above.
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].HeaderText = "";
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ReadOnly = true;
            // Programmatic sort mode stops the grid from sorting itself when a header is clicked;
            // sorting and the glyph are left to code.
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;

            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // Header texts come from _resourceManager and so follow the UI culture; a key missing
            // from the resources gives a null header text.
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].HeaderText = _resourceManager.GetString("txtGenericType");
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].ReadOnly = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;

            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].HeaderText = _resourceManager.GetString("txtGenericName");
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].ReadOnly = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].SortMode = DataGridViewColumnSortMode.Programmatic;

            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderText = _resourceManager.GetString("txtGenericPhoneId");
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].ReadOnly = true;
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].SortMode = DataGridViewColumnSortMode.Programmatic;

            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderText = _resourceManager.GetString("txtGenericTime");
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].ReadOnly = true;
            // Timestamp cells use the application's date format and time format joined by a space,
            // the same pattern DateConvert and the recording grid use.
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].SortMode = DataGridViewColumnSortMode.Programmatic;

            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].HeaderText = _resourceManager.GetString("txtCallLogsGridHeaderDuration");
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].ReadOnly = true;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].SortMode = DataGridViewColumnSortMode.Programmatic;

            // All four text columns get a 150 pixel floor, whatever width autosizing or the user
            // would give them.
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].MinimumWidth = 150;
            this.dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].MinimumWidth = 150;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].MinimumWidth = 150;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].MinimumWidth = 150;

            // Fill gives the timestamp column the width left over by the other columns. The
            // descending glyph only draws an arrow; it does not reorder the rows.
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderCell.SortGlyphDirection = SortOrder.Descending;

            // Display order is applied last, once every column exists and is configured:
            // direction, type, name, peer, duration, time.
            SetCallLogsDisplayIndex();
        }

        catch (Exception er)
        {
            // The error is logged with a UTC time prefix and not rethrown, so the caller still
            // gets a row count.
            _logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime() + " " + er.ToString());
        }
        _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        // The count is read from the grid, so after a failed fetch or setup it reflects the last
        // successful binding.
        return dgvCallLogs.Rows.Count;
    }

    /// <summary>
    /// This Method is used to Prepare the Activity Logs 
    /// </summary>
    /// <returns>Return the row count of the Activity Logs dgv</returns>

    private int PrepareActivityLogsDGV()
    {
        _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        try
        {
            // As with call logs, paging starts at index 0 with one page size. This parameter
            // object is the same one the audit export later reuses.
            _auditLogsParams.StartIndex = 0;
            _auditLogsParams.EndIndex = _pageSize;

            DataGridViewColumn objCustomDataGridViewImageColumn;
            // A new ActionName column object is built on every call, but it is added only while
            // the grid has no columns. Its DataPropertyName ties it to the table's ActionName
            // column.
            objCustomDataGridViewImageColumn = new KnCustomDataGridViewImageColumn();
            objCustomDataGridViewImageColumn.Name = "ActionName";
            objCustomDataGridViewImageColumn.DataPropertyName = "ActionName";
            if (this.dgvAuditLogs.Columns.Count <= 0 && !dgvAuditLogs.Columns.Contains(objCustomDataGridViewImageColumn))
            {
                this.dgvAuditLogs.Columns.Add(objCustomDataGridViewImageColumn);
            }

            DataTable dtData = this.FetchFirst(_auditLogsParams);
            // Unlike the call grid, all column setup sits inside this check, so a null fetch
            // leaves the grid and its columns untouched.
            if (dtData != null)
            {
                dgvAuditLogs.DataSource = dtData;

                // Columns are found by table column name, so the audit table must carry AuditID,
                // EventID, Timestamp, Message, ActionName and DispatcherUserName; otherwise the
                // access fails and the catch below logs it.
                this.dgvAuditLogs.Columns["Message"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                this.dgvAuditLogs.Columns["Timestamp"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();

                this.dgvAuditLogs.Columns["AuditID"].Visible = false;
                this.dgvAuditLogs.Columns["EventID"].Visible = false;
                this.dgvAuditLogs.Columns["Timestamp"].Visible = true;
                this.dgvAuditLogs.Columns["Message"].Visible = true;
                this.dgvAuditLogs.Columns["ActionName"].Visible = true;
                this.dgvAuditLogs.Columns["DispatcherUserName"].Visible = false;

                this.dgvAuditLogs.Columns["Timestamp"].SortMode = DataGridViewColumnSortMode.Programmatic;
                this.dgvAuditLogs.Columns["Message"].SortMode = DataGridViewColumnSortMode.Programmatic;
                this.dgvAuditLogs.Columns["ActionName"].SortMode = DataGridViewColumnSortMode.Programmatic;

                // ActionName sizes to its cell contents and ignores the header, which is empty.
                this.dgvAuditLogs.Columns["ActionName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                this.dgvAuditLogs.Columns["ActionName"].HeaderText = "";
                this.dgvAuditLogs.Columns["ActionName"].ReadOnly = true;

                // With AutoSizeMode None, Message keeps the fixed 700 pixel width (never below
                // 200), while Timestamp fills what is left.
                this.dgvAuditLogs.Columns["Message"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                this.dgvAuditLogs.Columns["Message"].HeaderText = _resourceManager.GetString("txtAuditDescriptionFilter");
                this.dgvAuditLogs.Columns["Message"].ReadOnly = true;
                this.dgvAuditLogs.Columns["Message"].Width = 700;
                this.dgvAuditLogs.Columns["Message"].MinimumWidth = 200;


                this.dgvAuditLogs.Columns["Timestamp"].HeaderText = _resourceManager.GetString("txtGenericTime");
                this.dgvAuditLogs.Columns["Timestamp"].ReadOnly = true;
                this.dgvAuditLogs.Columns["Timestamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                this.dgvAuditLogs.Columns["Timestamp"].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                this.dgvAuditLogs.Columns["Timestamp"].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;

                SetAuditLogsDisplayIndex();
            }
        }

        catch (Exception er)
        {
            _logger.WriteLog(eLogMesssageType.ERROR, er.ToString());
        }

        _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        return dgvAuditLogs.Rows.Count;
    }


    /// <summary>
    /// This method is used to Set the Column Dislpay Index of the AlertsLogs
    /// </summary>
    private void SetAlertLogsDisplayIndex()
    {
        // Positions 0 to 4 are assigned in ascending order: direction image, alert type image,
        // peer name, PEERMDN column, timestamp.
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE], 0);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE], 1);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME], 2);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN], 3);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP], 4);

    }

    /// <summary>
    /// This method is used to Set the Column Dislpay Index of the Call Logs
    /// </summary>
    private void SetCallLogsDisplayIndex()
    {
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE], 0);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE], 1);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME], 2);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN], 3);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION], 4);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP], 5);
    }

    /// <summary>
    /// This method is used to Set the Column Dislpay Index of the Audit Logs
    /// </summary>
    private void SetAuditLogsDisplayIndex()
    {
        // ActionName, Message and Timestamp take display positions 0, 1 and 2, matching the three
        // visible audit columns.
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAuditLogs.Columns["ActionName"], 0);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAuditLogs.Columns["Message"], 1);
        KnCustomDataGridviewExtension.SetDisplayIndex(dgvAuditLogs.Columns["Timestamp"], 2);
    }

    /// <summary>
    /// This Method Convert DateTime To Local Time
    /// </summary>
    /// <param name="datetime"></param>
    /// <returns>Converted Local Time</returns>
    private string DateConvert(string datetime)
    {
        // A null or empty input returns an empty string. Other input is parsed by
        // Convert.ToDateTime, which throws FormatException for text it cannot read. ToLocalTime
        // treats a value of Unspecified kind as UTC, so text without zone information is shifted
        // by the local offset; for example, 10:00 becomes 15:30 at UTC+5:30.
        if (!string.IsNullOrEmpty(datetime))
        {
            DateTime d = Convert.ToDateTime(datetime);
            return d.ToLocalTime().ToString(Utility.DateFormat+" "+Utility.TimeFormat);
        }
        return string.Empty;

    }

    /// <summary>
    /// This Method will Populate the Recording Details 
    /// </summary>
    /// <param name="strCallIndex">strCallindex</param>
    private void PopulateRecordingGrid(string strCallIndex)
    {
        // Convert.ToInt64 throws on text that is not a whole number and turns a null string into 0
        // before the lookup. The result is kept in m_dtRecordingData as well as being bound to the
        // grid.
        m_dtRecordingData = _dbLayer.GetRecordingDetails(Convert.ToInt64(strCallIndex));

        if (m_dtRecordingData != null && m_dtRecordingData.Rows.Count > 0)
        {
            dgvCallRecordings.DataSource = m_dtRecordingData;

            dgvCallRecordings.Columns[CONST_CALL_COLUMN_CALLINDEX].Visible = false;
            dgvCallRecordings.Columns["RecorderID"].Visible = false;
            dgvCallRecordings.Columns["RecordingFileName"].Visible = false;
            // Mono makes no grid column for the byte[] content.
            if (dgvCallRecordings.Columns.Contains("RecordingContent")) dgvCallRecordings.Columns["RecordingContent"].Visible = false;

            dgvCallRecordings.Columns["StartTimeStamp"].ReadOnly = true;
            // The start and end times take display positions 1 and 2; Fill on the end column gives
            // it the remaining width.
            KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallRecordings.Columns["StartTimeStamp"], 1);
            dgvCallRecordings.Columns["StartTimeStamp"].HeaderText = _resourceManager.GetString("txtRecordingLogsGridStartTimeStamp");
            dgvCallRecordings.Columns["StartTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dgvCallRecordings.Columns["StartTimeStamp"].DefaultCellStyle.Format = Utility.DateFormat+" "+Utility.TimeFormat;


            dgvCallRecordings.Columns["EndTimeStamp"].ReadOnly = true;
            KnCustomDataGridviewExtension.SetDisplayIndex(dgvCallRecordings.Columns["EndTimeStamp"], 2);
            dgvCallRecordings.Columns["EndTimeStamp"].HeaderText = _resourceManager.GetString("txtRecordingLogsGridEndTimeStamp");
            dgvCallRecordings.Columns["EndTimeStamp"].DefaultCellStyle.Format = Utility.DateFormat+" "+Utility.TimeFormat;
            dgvCallRecordings.Columns["EndTimeStamp"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            dgvCallRecordings.Refresh();
        }
        else
        {
            // A null or empty result is still bound, so rows from a previously selected call do
            // not stay on screen; no column setup is done in this case.
            dgvCallRecordings.DataSource = m_dtRecordingData;
        }
    }

    /// <summary>
    /// This method is used for Export background tread
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">object that has the export format, selected tab name and file name</param>
    private void m_tExportBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        try
        {
            // The flag is set at the start of the export and is not cleared in this method. The
            // argument must be a CExportParams; any other type throws InvalidCastException, which
            // the catch logs and rethrows.
            m_bReportingInProgress = true;
            CExportParams ExportParams = (CExportParams)e.Argument;

            // ReportProgress throws InvalidOperationException unless the worker has
            // WorkerReportsProgress set. The 0 here and the 100 in the finally bracket the export
            // even when it fails.
            m_tExportBackgroundWorker.ReportProgress(0);

            if (ExportParams.m_strFormat == CONST_FORMAT_CSV)
            {
                // The tab is chosen by its control name. Any name other than these three, or any
                // format other than CSV, ends the work without writing a file.
                if (ExportParams.m_strSelectedTabName == "tabPage1")
                {
                    // Both indexes are set to 0 on the shared _alertLogsParams object, and they
                    // keep these values after the export.
                    _alertLogsParams.StartIndex = 0;
                    _alertLogsParams.EndIndex = 0;
                    DataTable dtLogs = _dbLayer.GetTableValues(_alertLogsParams);
                    // The alert export needs at least one row. The call and audit branches below
                    // write a file, with the label and header only, even for an empty table.
                    if (dtLogs != null && dtLogs.Rows.Count > 0)
                    {
                        ExtractAlertLogsToCSVFormat(dtLogs, ExportParams.m_strFileName);
                    }
                }
                else if (ExportParams.m_strSelectedTabName == "tabPage2")
                {
                    // This is the same _callLogsParams object that PrepareCallLogsDGV pages with,
                    // so its indexes stay at 0 afterwards.
                    _callLogsParams.StartIndex = 0;
                    _callLogsParams.EndIndex = 0;
                    DataTable dtLogs = _dbLayer.GetTableValues(_callLogsParams);
                    if (dtLogs != null)
                    {
                        ExtractCallLogsToCSVFormat(dtLogs, ExportParams.m_strFileName);
                    }
                }
                else if (ExportParams.m_strSelectedTabName == "tbPageAuditLogs")
                {
                    // This is the same _auditLogsParams object that PrepareActivityLogsDGV pages
                    // with, so its indexes stay at 0 afterwards.
                    _auditLogsParams.StartIndex = 0;
                    _auditLogsParams.EndIndex = 0;
                    DataTable dtLogs = _dbLayer.GetTableValues(_auditLogsParams);
                    if (dtLogs != null)
                    {
                        ExtractAuditLogsToCSVFormat(dtLogs, ExportParams.m_strFileName);
                    }
                }

            }

        }
        catch (Exception ex)
        {
            // Any failure in the export is logged with its details and passed on to the worker,
            // which reports it through the completion event's Error property.
            _logger.WriteLog(eLogMesssageType.ERROR, DateTime.Now.ToUniversalTime() + " " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " " + ex.ToString());
            // A bare throw keeps the original stack trace, so the completion handler receives the
            // same exception object.
            throw;
        }
        finally
        {
            m_tExportBackgroundWorker.ReportProgress(100);
        }
    }


    /// <summary>
    /// This method is used to export the call logs to csv format nd add the headers to the csv file
    /// </summary>
    /// <param name="dtData">Datatable that used fill the dgv</param>
    /// <param name="strFilePath">File path</param>
    private void ExtractCallLogsToCSVFormat(DataTable dtData, string strFilePath)
    {
        // The writer is opened before the try with append set to false, so an existing file is
        // overwritten. A failure to open the file reaches the worker's catch rather than the local
        // one.
        StreamWriter streamWriter = new StreamWriter(strFilePath, false);

        try
        {
            int iColumnCount = dtData.Columns.Count;

            // The file starts with the label text, then a blank line, then the header line.
            streamWriter.WriteLine("MDN- " + lblMDNDisplay.Text);
            streamWriter.Write(streamWriter.NewLine);

            // Header names come from tCallsColumnsToBeReported, keyed by table column name.
            // Columns follow the table's order, not the dictionary's, and unlisted columns are
            // skipped. The comma test uses the position in the table, so a comma is left out only
            // after the table's last column.
            for (int index = 0; index < iColumnCount; index++)
            {
                if (tCallsColumnsToBeReported.ContainsKey(dtData.Columns[index].ColumnName))
                {
                    streamWriter.Write("\"" + tCallsColumnsToBeReported[dtData.Columns[index].ColumnName].ToString() + "\"");

                    if (index < (iColumnCount - 1))
                        streamWriter.Write(",");
                }
            }
            streamWriter.Write(streamWriter.NewLine);

            // now write all the rows
            for (int iColCount = 0; iColCount < dtData.Rows.Count; iColCount++)
            {
                // Each reported cell is written as its converted text in double quotes, followed
                // by a comma, so every data line ends with a comma. A DBNull cell writes just the
                // comma, which keeps later fields aligned; FindCallValues is therefore never
                // called with DBNull.
                for (int i = 0; i < iColumnCount; i++)
                {
                    if (tCallsColumnsToBeReported.ContainsKey(dtData.Columns[i].ColumnName))
                    {
                        if (!Convert.IsDBNull(dtData.Rows[iColCount][i]))
                        {
                            streamWriter.Write("\"" + FindCallValues(dtData, iColCount, i) + "\"");
                        }
                        streamWriter.Write(",");
                    }
                }
                streamWriter.Write(streamWriter.NewLine);
            }
        }
        catch (Exception e1)
        {
            // Write and conversion errors are logged here and not rethrown, so the worker
            // completes without an Error and the file may hold only the lines written so far.
            _logger.WriteLog(eLogMesssageType.ERROR, e1.ToString());
        }
        finally
        {
            // Close runs on every path once the writer is open, flushing buffered lines and
            // releasing the file.
            streamWriter.Close();
        }
    }

    /// <summary>
    /// This method is used to export the audit logs to csv format nd add the headers to the csv file
    /// </summary>
    /// <param name="dtData">Datatable that used fill the dgv</param>
    /// <param name="strFilePath">File path</param>
    private void ExtractAuditLogsToCSVFormat(DataTable dtData, string strFilePath)
    {
        // This follows the same layout as the call export: the writer is opened before the try,
        // overwriting any existing file, and only errors after opening are caught locally.
        StreamWriter objstreamwriter = new StreamWriter(strFilePath, false);

        try
        {
            int icolumncount = dtData.Columns.Count;

            objstreamwriter.WriteLine("MDN- " + lblMDNDisplay.Text);
            objstreamwriter.Write(objstreamwriter.NewLine);

            for (int index = 0; index < icolumncount; index++)
            {
                // tAuditsColumnsToBeReported picks and names the audit columns, which are written
                // in table order.
                if (tAuditsColumnsToBeReported.ContainsKey(dtData.Columns[index].ColumnName))
                {
                    objstreamwriter.Write("\"" + tAuditsColumnsToBeReported[dtData.Columns[index].ColumnName].ToString() + "\"");

                    if (index < (icolumncount - 1))
                        objstreamwriter.Write(",");
                }
            }
            objstreamwriter.Write(objstreamwriter.NewLine);

            // now write all the rows
            for (int irowscount = 0; irowscount < dtData.Rows.Count; irowscount++)
            {
                for (int i = 0; i < icolumncount; i++)
                {
                    if (tAuditsColumnsToBeReported.ContainsKey(dtData.Columns[i].ColumnName))
                    {
                        // DBNull cells give an empty field before the comma; every other cell goes
                        // through FindAuditValues.
                        if (!Convert.IsDBNull(dtData.Rows[irowscount][i]))
                        {
                            objstreamwriter.Write("\"" + FindAuditValues(dtData, irowscount, i) + "\"");
                        }
                        objstreamwriter.Write(",");
                    }
                }
                objstreamwriter.Write(objstreamwriter.NewLine);
            }
        }
        catch (Exception e1)
        {
            // As in the call export, failures are only logged, and the worker still reports
            // success.
            _logger.WriteLog(eLogMesssageType.ERROR, e1.ToString());
        }
        finally
        {
            objstreamwriter.Close();
        }
    }

    /// <summary>
    /// Turns one non-DBNull audit cell at row i and column j into CSV text, chosen by column name.
    /// A DISPATCHERID column always yields an empty string. EventID must hold a boxed Int32 for the
    /// casts; 41, 42 and 43 each become a resource string, and any other number is written as it
    /// is. The timestamp column is written with its default ToString, without the local-time
    /// conversion the call and alert exports apply.
    /// </summary>
    private string FindAuditValues(DataTable dtTable, int i, int j)
    {
        string strReturnVal = "";
        if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DISPATCHERID)
        {
            strReturnVal = "";
        }

        else if (dtTable.Columns[j].ColumnName == "EventID")
        {
            if ((int)dtTable.Rows[i][j] == 41)
            {
                strReturnVal = _resourceManager.GetString("txtAuditFilterLocalEvents");
            }
            else if ((int)dtTable.Rows[i][j] == 42)
            {
                strReturnVal = _resourceManager.GetString("txtAuditFilterServerEvents");
            }
            else if ((int)dtTable.Rows[i][j] == 43)
            {
                strReturnVal = _resourceManager.GetString("txtAuditFilterNetworkEvents");
            }
            else
            {
                strReturnVal = dtTable.Rows[i][j].ToString();
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_TIMESTAMP)
        {
            if (dtTable.Rows[i][j] != null)
            {

                strReturnVal = dtTable.Rows[i][j].ToString();
            }
        }
        else
        {
            strReturnVal = dtTable.Rows[i][j].ToString();
        }
        return strReturnVal;
    }
    /// <summary>
    /// This method is used to export the alert logs to csv format nd add the headers to the csv file
    /// </summary>
    /// <param name="dtData">Datatable that used fill the dgv</param>
    /// <param name="strFilePath">File path</param>
    private void ExtractAlertLogsToCSVFormat(DataTable dtData, string strFilePath)
    {
        // Unlike the call and audit exports, there is no catch here. Any write or conversion
        // error, such as an unexpected cell type, closes the file in the finally and propagates to
        // the worker, which logs it and reports it as the worker's Error.
        StreamWriter streamWriter = new StreamWriter(strFilePath, false);

        try
        {
            int iColumnCount = dtData.Columns.Count;

            streamWriter.WriteLine("MDN- " + lblMDNDisplay.Text);
            streamWriter.Write(streamWriter.NewLine);

            for (int index = 0; index < iColumnCount; index++)
            {
                // Header names and the column choice come from tAlertsColumnsToBeReported, in
                // table column order.
                if (tAlertsColumnsToBeReported.ContainsKey(dtData.Columns[index].ColumnName))
                {
                    streamWriter.Write("\"" + tAlertsColumnsToBeReported[dtData.Columns[index].ColumnName].ToString() + "\"");

                    if (index < (iColumnCount - 1))
                        streamWriter.Write(",");
                }
            }
            streamWriter.Write(streamWriter.NewLine);

            // now write all the rows
            for (int iColCount = 0; iColCount < dtData.Rows.Count; iColCount++)
            {
                for (int i = 0; i < iColumnCount; i++)
                {
                    if (tAlertsColumnsToBeReported.ContainsKey(dtData.Columns[i].ColumnName))
                    {
                        if (!Convert.IsDBNull(dtData.Rows[iColCount][i]))
                        {
                            // Only non-DBNull cells reach FindAlertValue; a DBNull cell leaves an
                            // empty field before the comma.
                            streamWriter.Write("\"" + FindAlertValue(dtData, iColCount, i) + "\"");
                        }
                        streamWriter.Write(",");
                    }
                }
                streamWriter.Write(streamWriter.NewLine);
            }
        }
        finally
        {
            streamWriter.Close();
        }
    }

    /// <summary>
    /// Converts one non-DBNull alert cell to CSV text by column name. Enum and bool columns are
    /// unboxed directly, so each cell must hold exactly the expected type or the cast throws. An
    /// alert type or action status that is not listed yields an empty string, not its number.
    /// </summary>
    private string FindAlertValue(DataTable dtTable, int i, int j)
    {
        string strReturnVal = "";
        if (dtTable.Columns[j].ColumnName == CONST_ALERT_COLUMN_ALERTTYPE)
        {
            if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.IpaAlert)
            {
                strReturnVal = m_strAlertTypeIpa;
            }
            else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.AdhocGroupMissedCall)
            {
                strReturnVal = m_strAlertTypeAdhocMissedCall;
            }
            else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.OneToOneMissedCallAlert)
            {
                strReturnVal = m_strAlertTypeOneToOneMissedCall;
            }
            else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.PreArrangedGroupMissedCallAlert)
            {
                strReturnVal = m_strAlertTypePreArrangedGroupMissedCall;
            }
            else if ((AlertTypes)dtTable.Rows[i][j] == AlertTypes.BroadcastMissedCallAlert)
            {
                strReturnVal = m_strAlertTypeBroadcastGroupMissedCall;

            }
        }

        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_COLUMN_ACTIONSTATUS)
        {
            if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.UnAttended)
            {
                strReturnVal = m_strActionStatusUnAttended;
            }
            else if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.Attended)
            {
                strReturnVal = m_strActionStatusAttended;
            }
            else if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.Completed)
            {
                strReturnVal = m_strActionStatusCompleted;
            }
            else if ((ActionStatus)dtTable.Rows[i][j] == ActionStatus.Parked)
            {
                strReturnVal = m_strActionStatusParked;
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DIRECTION)
        {
            if ((bool)dtTable.Rows[i][j] == true)
            {
                strReturnVal = m_strIncoming;
            }
            else if ((bool)dtTable.Rows[i][j] == false)
            {
                strReturnVal = m_strOutgoing;
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DISPATCHERID)
        {
            strReturnVal = "";
        }

        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_COLUMN_TIMESTAMP)
        {
            if (dtTable.Rows[i][j] != null)
            {
                // ToLocalTime converts from UTC when the value's Kind is Utc or Unspecified and
                // leaves Local values unchanged. The result uses the current culture's default
                // format, not Utility.DateFormat.
                DateTime dt1 = Convert.ToDateTime(dtTable.Rows[i][j]);
                strReturnVal = dt1.ToLocalTime().ToString();
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_PEERMDN)
        {
            // The peer value may hold several addresses. "tel:" and "+" are removed, commas become
            // semicolons, and each part is wrapped in single quotes and rejoined with semicolons.
            // For example, tel:+111,tel:+222 becomes 111;222 and then '111';'222'. An empty string
            // yields ''.
            if (dtTable.Rows[i][j] != null && dtTable.Rows[i][j] != DBNull.Value)
            {
                strReturnVal = dtTable.Rows[i][j].ToString();
                strReturnVal = strReturnVal.Replace("tel:", "");
                strReturnVal = strReturnVal.Replace("+", "");
                strReturnVal = strReturnVal.Replace(",", ";");
                string[] aMdnList = strReturnVal.Split(';');
                string temp = string.Empty;
                foreach (var item in aMdnList)
                {
                    temp += "'" + item + "';";
                }
                // TrimEnd removes the separator the loop adds after the last item; because each
                // item ends in a quote, no other semicolon is trimmed.
                strReturnVal = temp.TrimEnd(';');
            }
        }


        else
        {
            // Any other reported column is written with its default ToString.
            strReturnVal = dtTable.Rows[i][j].ToString();
        }
        return strReturnVal;
    }

    /// <summary>
    /// This methos is used to find the values to fill the csv file based on the columns
    /// </summary>
    /// <param name="dtTable">Datable that used to fill the dgv</param>
    /// <param name="i">row index</param>
    /// <param name="j">column index </param>
    /// <returns></returns>

    private string FindCallValues(DataTable dtTable, int i, int j)
    {
        string strReturnVal = "";
        // The conversion is picked by column name. Casts to bool, CallSatus and CallTypes unbox
        // the cell, so each column must hold exactly that type; otherwise the cast throws and the
        // call export's catch stops writing further lines.
        if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DISPATCHERID)
        {
            strReturnVal = "";
        }
        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_DIRECTION)
        {
            if ((bool)dtTable.Rows[i][j] == true)
            {
                strReturnVal = m_strIncoming;
            }
            else if ((bool)dtTable.Rows[i][j] == false)
            {
                strReturnVal = m_strOutgoing;
            }
            else
            {
                strReturnVal = dtTable.Rows[i][j].ToString();
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_STATUS)
        {
            if ((CallSatus)dtTable.Rows[i][j] == CallSatus.Active)
            {
                strReturnVal = m_strCallStatusActive;
            }
            else if ((CallSatus)dtTable.Rows[i][j] == CallSatus.Disconnected)
            {
                strReturnVal = m_strCallStatusDisconnected;
            }
            else
            {
                strReturnVal = dtTable.Rows[i][j].ToString();
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_CALLTYPE)
        {
            if ((CallTypes)dtTable.Rows[i][j] == CallTypes.AdhocCall)
            {
                strReturnVal = m_strCallTypeAdhocCall;
            }
            else if ((CallTypes)dtTable.Rows[i][j] == CallTypes.OneToOneCall)
            {
                strReturnVal = m_strCallTypeOneToOneCall;
            }
            else if ((CallTypes)dtTable.Rows[i][j] == CallTypes.PreArrangedCall)
            {
                strReturnVal = m_strCallTypePreArrangedCall;
            }
            else if ((CallTypes)dtTable.Rows[i][j] == CallTypes.BroadcastCall)
            {
                strReturnVal = _resourceManager.GetString("txtLogsFilterTypeBroadcast");
            }
            else
            {
                strReturnVal = dtTable.Rows[i][j].ToString();
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_TIMESTAMP)
        {
            if (dtTable.Rows[i][j] != null)
            {
                // As in the alert export, a value of Utc or Unspecified kind is shifted to local
                // time and printed in the current culture's default format.
                DateTime d1 = Convert.ToDateTime(dtTable.Rows[i][j]);
                strReturnVal = d1.ToLocalTime().ToString();
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_DURATION)
        {
            // Duration is held as minutes in a boxed double. TimeSpan.ToString gives hh:mm:ss
            // followed by any fraction of a second, and Substring(0, 8) keeps hh:mm:ss. For
            // example, 1.01 minutes is 60.6 seconds, printed as 00:01:00.6000000 and cut to
            // 00:01:00.
            if (dtTable.Rows[i][j] != null && dtTable.Rows[i][j] != DBNull.Value)
                strReturnVal = Convert.ToString(TimeSpan.FromMinutes((double)dtTable.Rows[i][j])).Substring(0, 8);
        }
        else if (dtTable.Columns[j].ColumnName == CONST_ALERT_CALL_COLUMN_PEERMDN)
        {
            // This uses the same multi-address formatting as the alert export: prefixes and plus
            // signs are removed, and each part is single-quoted and joined with semicolons.
            if (dtTable.Rows[i][j] != null && dtTable.Rows[i][j] != DBNull.Value)
            {
                strReturnVal = dtTable.Rows[i][j].ToString();
                strReturnVal = strReturnVal.Replace("tel:", "");
                strReturnVal = strReturnVal.Replace("+", "");
                strReturnVal = strReturnVal.Replace(",", ";");
                string[] aMdnList = strReturnVal.Split(';');
                string temp = string.Empty;
                foreach (var item in aMdnList)
                {
                    temp += "'" + item + "';";
                }
                strReturnVal = temp.TrimEnd(';');
            }
        }
        else if (dtTable.Columns[j].ColumnName == CONST_CALL_COLUMN_DELIVERYREPORT)
        {
            // The raw text is trimmed only for the comparison. When it equals NotAvailble, the
            // localized not-available text replaces it; otherwise the untrimmed text is kept.
            strReturnVal = dtTable.Rows[i][j].ToString();
            if (strReturnVal.Trim() == NotAvailble)
            {
                strReturnVal = _resourceManager.GetString("txtExptCallLogsDelRptNotAvl");

            }
        }
        else
        {
            strReturnVal = dtTable.Rows[i][j].ToString();
        }
        return strReturnVal;
    }


    /// <summary>
    /// This method is used to fetch the first page of log values based on the passed parameters
    /// </summary>
    /// <param name="logsFilterPrams"></param>
    /// <returns></returns>
    private DataTable FetchFirst(LogsFilterPrams logsFilterPrams)
    {
        // The total page count is fetched before the data and passed, with page 1, to
        // SetTraversalTotalandCurrentPage, so whatever that method sets on the parameters applies
        // to this query. A null from the data layer is returned as null.
        int iNoOfPages = FetchTotalNoOfPages(logsFilterPrams);
        SetTraversalTotalandCurrentPage(logsFilterPrams, iNoOfPages, 1);
        DataTable dtData = _dbLayer.GetTableValues(logsFilterPrams);
        if (dtData != null)
        {
            return dtData;
        }
        return null;
    }

    /// <summary>
    /// Fetch Next
    /// </summary>
    /// <param name="logsFilterPrams"></param>
    /// <returns></returns>
    private DataTable FetchNextValues(LogsFilterPrams logsFilterPrams)
    {
        // Moves forward one page while below the last page, using a freshly computed page count.
        // With 5 pages, page 3 becomes 4, page 5 stays 5, and page 7 is pulled back to 5. With 0
        // pages, the current page is left as it is.
        int iPage = logsFilterPrams.CurrentPage;
        int iNoOfPages = FetchTotalNoOfPages(logsFilterPrams);

        if (iPage > iNoOfPages)
        {
            if (iNoOfPages > 0)
                iPage = iNoOfPages;
        }
        else if (iPage < iNoOfPages)
        {
            ++iPage;
        }
        // The chosen page and the page count are passed on before the query runs, so the fetch
        // below follows the traversal state just set.
        SetTraversalTotalandCurrentPage(logsFilterPrams, iNoOfPages, iPage);

        DataTable dtData = _dbLayer.GetTableValues(logsFilterPrams);
        if (dtData != null)
        {
            return dtData;
        }
        return null;
    }

    }
}
