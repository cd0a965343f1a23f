/*
 * Handles DataGridView events for the alert-log, call-log, call-recording and audit-log grids of
 * the archival viewer form. The CellFormatting handlers turn raw row values into display text and
 * tooltips: timestamps are parsed and shown in local time, durations as hh:mm:ss, numeric type
 * codes and direction flags as localized tooltips, and the "tel:+" prefix is removed from numbers.
 * A column-header click flips a per-grid sort flag, resets the shared paging parameters to the
 * first page, and re-fetches through FetchFirst or FetchFirstFilteredPage, depending on whether a
 * filter is active. Selecting a call row resets the media player and loads that call's recordings,
 * selecting a recording calls SetAudioStream, and double-clicking either grid calls Play.
 */
#region Usings

using System;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using Npgsql;
using ImageComboBox;
using System.Text;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Npgsql.Schema;

#endregion Usings



namespace ArchivalViewer
{
    public partial class ViewArchivalData : System.Windows.Forms.Form
    {
        #region EVENTS

        /// <summary>
        /// to add tooltips to alert type and direction cells and show timestamps and peer numbers readably on dgvAlertLogs.
        /// </summary>
        private void dgvAlertLogs_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // This highlights only the current cell. While the grid has focus and its current
                // cell is selected, that cell gets RoyalBlue and every other cell formatted in
                // this pass gets the grid's default selection colour, so the current cell stands
                // out within a selected row. When the grid is unfocused, the style is left as it
                // is.
                if (dgvAlertLogs.CurrentCell != null && dgvAlertLogs.CurrentCell.Selected == true && dgvAlertLogs.Focused == true)
                {
                    if (e.RowIndex == dgvAlertLogs.CurrentCell.RowIndex && e.ColumnIndex == dgvAlertLogs.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = System.Drawing.Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dgvAlertLogs.DefaultCellStyle.SelectionBackColor;
                    }
                }

                // The image column for the alert type takes its tooltip from the numeric type
                // column of the same row. That value is compared as text, so a stored 3 matches
                // "3". Codes outside 1 to 5 leave any earlier tooltip in place.
                if (e.RowIndex > -1 && e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].Index &&
                    dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value != null)
                {
                    if (dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "1")
                    {
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericAlertTypeIpaAlert");
                    }
                    else if (dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "2")
                    {
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
                    }
                    else if (dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "3")
                    {
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
                    }
                    else if (dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "4")
                    {
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
                    }
                    else if (dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "5")
                    {
                        // Code 5 takes its tooltip from a form field rather than from the resource
                        // manager.
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = m_strAlertTypeBroadcastGroupMissedCall;
                    }

                    // Setting FormattingApplied tells the grid that the value needs no further
                    // formatting. Only the tooltip changes; the image value itself is not touched.
                    e.FormattingApplied = true;
                }

                else if (e.RowIndex > -1 && e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index
                    && dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value != null)
                {
                    // The direction cell is unboxed straight to bool, so it must hold a boxed
                    // bool. True gets the incoming tooltip and false the outgoing one. Any other
                    // type throws and ends in the catch below.
                    if ((bool)dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value == true)
                    {
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = _resourceManager.GetString("txtGenericDirectionIncoming");
                    }
                    else
                    {
                        dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = _resourceManager.GetString("txtGenericDirectionOutgoing");
                    }

                    e.FormattingApplied = true;
                }

                else if (e.RowIndex > -1 && e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].Index)
                {
                    if (dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_TIMESTAMP].Value != null)
                    {
                        // The value is turned into a string with the current culture and parsed
                        // back. When parsing fails, dtime stays DateTime.MinValue, whose year is
                        // 1, so the check below skips it and the raw value is shown.
                        string strTime = dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_TIMESTAMP].Value.ToString();
                        DateTime dtime;
                        DateTime.TryParse(strTime, out dtime);
                        if (dtime.Year != DateTime.MinValue.Year)
                        {
                            // ToLocalTime treats a parsed value with no offset (Kind Unspecified)
                            // as UTC. For example, "10:00" shown on a machine at UTC+2 becomes
                            // 12:00. A string carrying an offset parses as local time and is shown
                            // unchanged.
                            e.Value = dtime.ToLocalTime();
                        }
                    }
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index && dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value != null)
                {
                    // Unboxing to AlertTypes requires the cell to hold a boxed value of the enum's
                    // underlying type; anything else throws and falls into the catch. Alert types
                    // not listed in the switch keep the stored number as it is.
                    switch ((AlertTypes)dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value)
                    {
                        case AlertTypes.AdhocGroupMissedCall:
                            e.Value = RemoveTelColonPlus(dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                            break;
                        case AlertTypes.IpaAlert:
                        case AlertTypes.OneToOneMissedCallAlert:
                            e.Value = RemoveTelColonPlus(dgvAlertLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                            break;
                        // Pre-arranged group and broadcast missed-call alerts show the literal
                        // text NA, whatever number is stored.
                        case AlertTypes.PreArrangedGroupMissedCallAlert:
                            e.Value = "NA";
                            break;
                        case AlertTypes.BroadcastMissedCallAlert:
                            e.Value = "NA";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any formatting exception, only the column and row indexes are logged, at INFO
                // level and without the exception text. The cell is then painted with whatever
                // value and tooltip were set before the failure.
                _logger.WriteLog(eLogMesssageType.INFO, "ALERT LOGS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }

        }

        /// <summary>
        /// Every occurrence of "tel:+" anywhere in the string is removed, not only a leading one.
        /// For example, "tel:+123" becomes "123", and a text holding two such numbers loses both
        /// prefixes. A null argument throws.
        /// </summary>
        private string RemoveTelColonPlus(string mdn)
        {
            return mdn.Replace("tel:+", "");
        }
        /// <summary>
        /// To re-fetch using dgvAlertLogs column click. 
        /// </summary>
        private void dgvAlertLogs_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string strTemp = string.Empty;
                // Only a left click re-sorts; clicks with other buttons are ignored.
                if (e.Button == MouseButtons.Left)
                {
                    // The clicked header is mapped to two names: strTemp is the displayed column
                    // that receives the sort glyph, and the sort column is sent to the fetch.
                    // Image columns sort by their underlying value column; for example, the
                    // direction arrow sorts by the direction flag.
                    if (e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index)
                    {
                        strTemp = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                        _alertLogsSortColumnName = CONST_ALERT_CALL_COLUMN_DIRECTION;
                    }
                    else if (e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].Index)
                    {
                        strTemp = CONST_ALERT_COLUMN_ALERTTYPEIMAGE;
                        _alertLogsSortColumnName = CONST_ALERT_COLUMN_ALERTTYPE;
                    }
                    else if (e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].Index)
                    {
                        strTemp = CONST_ALERT_CALL_COLUMN_PEERNAME;
                        _alertLogsSortColumnName = CONST_ALERT_CALL_COLUMN_PEERNAME;
                    }
                    else if (e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index)
                    {
                        strTemp = CONST_ALERT_CALL_COLUMN_PEERMDN;
                        _alertLogsSortColumnName = CONST_ALERT_CALL_COLUMN_PEERMDN;
                    }
                    else if (e.ColumnIndex == dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].Index)
                    {
                        strTemp = CONST_ALERT_COLUMN_TIMESTAMP;
                        _alertLogsSortColumnName = CONST_ALERT_COLUMN_TIMESTAMP;
                    }

                    // One flag serves all columns of this grid, so each click reverses the last
                    // direction, even when the clicked column differs from the one sorted before.
                    if (_alertLogsSortOrder)
                    {
                        _alertLogsSortOrder = false;    //this is ascending order
                    }
                    else
                    {
                        _alertLogsSortOrder = true;     //this is descending order
                    }

                    // A new sort always returns to the first page. StartIndex is reset to 0 and
                    // EndIndex to the page size before the fetch reads these parameters along with
                    // the sort column and direction.
                    _alertLogsParams.StartIndex = 0;
                    _alertLogsParams.EndIndex = _pageSize;   //PageSize Value 
                    _alertLogsParams.SortColumn = _alertLogsSortColumnName;
                    _alertLogsParams.IsDescending = _alertLogsSortOrder;

                    // When a filter is active, the filtered query is used so that the sort keeps
                    // the filter. A null result leaves the current rows bound.
                    if (!m_bIsAlertLogsPageFiltered)
                    {
                        DataTable dt = FetchFirst(_alertLogsParams);
                        if (dt != null)
                        {
                            this.dgvAlertLogs.DataSource = dt;
                            SetAlertLogsDisplayIndex();
                        }
                    }
                    else
                    {
                        DataTable dt = FetchFirstFilteredPage(_alertLogsParams);
                        if (dt != null)
                        {
                            this.dgvAlertLogs.DataSource = dt;
                            SetAlertLogsDisplayIndex();
                        }
                    }

                    // The glyph is set after rebinding. It is drawn on the column named by
                    // strTemp, which for image columns is the image column rather than the column
                    // sent as the sort key.
                    if (_alertLogsSortOrder)
                    {
                        dgvAlertLogs.Columns[strTemp].HeaderCell.SortGlyphDirection = SortOrder.Descending;    //Upper Arrow
                    }
                    else
                    {
                        dgvAlertLogs.Columns[strTemp].HeaderCell.SortGlyphDirection = SortOrder.Ascending;     //Down Arrow
                    }

                    //To Select First Page for Grid
                    SetAlertLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                // Any failure in mapping, fetching or rebinding is logged with the full exception.
                // By then the sort flag and paging parameters have already been changed.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// With this empty body, data errors raised by the alert grid produce no message and no log
        /// entry.
        /// </summary>
        private void dgvAlertLogs_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// to display control buttons on call logs when right-click 
        /// </summary>
        private void dgvCallLogs_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Only a right click on a data cell opens the context menu. Clicks on headers or
                // empty space give other HitTest types and are ignored.
                if (e.Button == MouseButtons.Right)
                {
                    DataGridView.HitTestInfo hit = this.dgvCallLogs.HitTest(e.X, e.Y);
                    if (hit.Type == DataGridViewHitTestType.Cell)
                    {
                        int nRow = dgvCallLogs.HitTest(e.X, e.Y).RowIndex;
                        // HitTest reports row -1 when no row was hit, so this check guards the row
                        // lookup below.
                        if (nRow != -1)
                        {
                            //To Avoid DBNull Value for Call Index
                            if (dgvCallLogs.Rows[nRow].Cells[CONST_CALL_COLUMN_CALLINDEX].Value != System.DBNull.Value)
                            {
                                // The unboxing cast requires a boxed Int64. When the cell holds
                                // DBNull, m_nCallIndex keeps the value from the previous
                                // right-click.
                                m_nCallIndex = ((Int64)dgvCallLogs.Rows[nRow].Cells[CONST_CALL_COLUMN_CALLINDEX].Value);
                            }

                            // If the row was not already selected, marking it selected raises
                            // dgvCallLogs_SelectionChanged, which reloads the recordings before
                            // the menu opens. The menu is positioned at the click point relative
                            // to the grid.
                            dgvCallLogs.Rows[nRow].Selected = true;
                            contextMenuStripCallLogs.Show(dgvCallLogs, e.Location);
                        }
                    }
                }

                // The EXIT entry is written only when no exception occurred.
                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        private void dgvCallLogs_ColumnHeaderMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string strTemp = string.Empty;
                if (e.Button == MouseButtons.Left)
                {
                    // The mapping is the same as for the alert grid, with call type and duration
                    // as extra sortable columns. The call-type image sorts by the numeric call
                    // type column.
                    if (e.ColumnIndex == dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index)
                    {
                        strTemp = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                        _callLogsSortColumnName = CONST_ALERT_CALL_COLUMN_DIRECTION;
                    }
                    else if (e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].Index)
                    {
                        strTemp = CONST_CALL_COLUMN_CALLTYPEIMAGE;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_CALLTYPE;
                    }
                    else if (e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].Index)
                    {
                        strTemp = CONST_CALL_COLUMN_DISPLAYNAME;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_DISPLAYNAME;
                    }
                    else if (e.ColumnIndex == dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index)
                    {
                        strTemp = CONST_ALERT_CALL_COLUMN_PEERMDN;
                        _callLogsSortColumnName = CONST_ALERT_CALL_COLUMN_PEERMDN;
                    }
                    else if (e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].Index)
                    {
                        strTemp = CONST_CALL_COLUMN_TIMESTAMP;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_TIMESTAMP;
                    }
                    else if (e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].Index)
                    {
                        strTemp = CONST_CALL_COLUMN_DURATION;
                        _callLogsSortColumnName = CONST_CALL_COLUMN_DURATION;
                    }

                    // One flag serves every column of this grid, so each click reverses the
                    // previous direction.
                    if (_callLogsSortOrder)
                    {
                        _callLogsSortOrder = false;    //this is ascending order
                    }
                    else
                    {
                        _callLogsSortOrder = true;     //this is descending order
                    }

                    // The first page is requested again with the new sort column and direction.
                    _callLogsParams.StartIndex = 0;
                    _callLogsParams.EndIndex = _pageSize;   //PageSize Value 
                    _callLogsParams.SortColumn = _callLogsSortColumnName;
                    _callLogsParams.IsDescending = _callLogsSortOrder;

                    DataTable dt;
                    if (!m_bIsCallLogsPageFiltered)
                    {
                        dt = FetchFirst(_callLogsParams);
                    }
                    else
                    {
                        dt = FetchFirstFilteredPage(_callLogsParams);
                    }

                    // Unlike the alert grid, the data source is replaced only when the fetch
                    // returned at least one row. A null or empty table leaves the previous rows
                    // bound.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        this.dgvCallLogs.DataSource = dt;
                    }

                    // The glyph goes on the displayed column in strTemp, which for image columns
                    // differs from the sort column.
                    if (_callLogsSortOrder)
                    {
                        dgvCallLogs.Columns[strTemp].HeaderCell.SortGlyphDirection = SortOrder.Descending;    //Upper Arrow
                    }
                    else
                    {
                        dgvCallLogs.Columns[strTemp].HeaderCell.SortGlyphDirection = SortOrder.Ascending;     //Down Arrow
                    }

                    //To Select First Page for Grid
                    SetCallLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                // The full exception is logged. The sort flag and paging parameters stay as
                // already changed above.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }


        /// <summary>
        /// to add tooltips to call type and direction cells and show timestamps, durations and peer numbers readably on call logs
        /// </summary>
        private void dgvCallLogs_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // This applies the same current-cell highlighting as the alert grid.
                if (dgvCallLogs.CurrentCell != null && dgvCallLogs.CurrentCell.Selected == true && dgvCallLogs.Focused == true)
                {
                    if (e.RowIndex == dgvCallLogs.CurrentCell.RowIndex && e.ColumnIndex == dgvCallLogs.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = System.Drawing.Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dgvCallLogs.DefaultCellStyle.SelectionBackColor;
                    }
                }

                // Call-type codes 1, 2, 3 and 5, compared as text, get tooltips. Any other code
                // keeps whatever tooltip the cell had before.
                if (e.RowIndex > -1 && e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].Index &&
                    dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value != null)
                {
                    if (dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "1")
                    {
                        dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                    }
                    else if (dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "2")
                    {
                        dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericCallTypeAdhocCall");
                    }
                    else if (dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "3")
                    {
                        dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
                    }
                    else if (dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "5")
                    {
                        // For broadcast calls the direction is compared as text. "False" is how a
                        // boxed false bool prints, so an outgoing broadcast gets the longer
                        // tooltip that includes the delivery report.
                        if (dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value.ToString() == "False")
                        {
                            // The format yields the broadcast label, then the delivery-report
                            // label, then the report with each comma turned into a line break, so
                            // "a,b" shows as two lines.
                            dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = string.Format("{0}- \n{1} \n{2}", _resourceManager.GetString("txtLogsFilterTypeBroadcast"), _resourceManager.GetString("txtLogsDeliveryReport"), dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_DELIVERYREPORT].Value.ToString().Replace(',', '\n'));
                        }
                        else
                        {
                            dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = _resourceManager.GetString("txtLogsFilterTypeBroadcast");
                        }
                    }

                    e.FormattingApplied = true;
                }

                else if (e.RowIndex > -1 && e.ColumnIndex == dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index &&
                    dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value != null)
                {
                    // The direction must be a boxed bool. True shows the incoming tooltip and
                    // false the outgoing one.
                    if ((bool)dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value == true)
                    {
                        dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = _resourceManager.GetString("txtGenericDirectionIncoming");
                    }
                    else
                    {
                        dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = _resourceManager.GetString("txtGenericDirectionOutgoing");
                    }

                    e.FormattingApplied = true;
                }

                else if (e.RowIndex > -1 && e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].Index && dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_TIMESTAMP].Value != null)
                {
                    // This uses the same text round trip and MinValue check as the alert grid. A
                    // value with no offset is treated as UTC and shown in local time.
                    string strTime = dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_TIMESTAMP].Value.ToString();
                    DateTime dtime;
                    DateTime.TryParse(strTime, out dtime);
                    if (dtime.Year != DateTime.MinValue.Year)
                    {   
                        e.Value = dtime.ToLocalTime();
                    }
                }

                else if (e.RowIndex > -1 && e.ColumnIndex == dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].Index && dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_DURATION].Value != null)
                {
                    // The guard tests e.Value, the value about to be displayed, while the
                    // arithmetic below reads the cell's own value. Null or DBNull display as
                    // "---".
                    if (e.Value != null && e.Value != System.DBNull.Value)
                    {
                        // The stored duration is multiplied by 60 to give seconds, so it is
                        // treated as minutes and may be fractional. For example, 75.25 gives 4515
                        // seconds: hour 1, minute (4515 - 3600) / 60 = 15, second 4515 - 900 -
                        // 3600 = 15, shown as 01:15:15.
                        decimal duration =  (Convert.ToDecimal(dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_DURATION].Value)) * 60 ; //to get duration in seconds                                       
                        // The (int) cast binds to duration before dividing, so this is integer
                        // division. Fractional seconds are truncated by the later casts; for
                        // example, 0.51 minutes is 30.6 seconds and shows as 00:00:30.
                        int hour = (int)duration / (3600);
                        int min = (int)(duration - ((hour * 3600))) / (60);
                        int secs = (int)(duration - (min * 60) - (hour * 3600));
                        // The "00" format pads each part to two digits but does not cap it, so 100
                        // hours shows as 100:00:00.
                        e.Value = hour.ToString("00") + ":" + min.ToString("00") + ":" + secs.ToString("00");
                    }
                    else
                    {
                        e.Value = "---";
                    }
                }

                else if (e.RowIndex > -1 && e.ColumnIndex == dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index && dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value != null)
                {
                    // The unboxing cast to CallTypes needs the enum's underlying type in the cell.
                    // Every listed call type strips the "tel:+" prefix; types not listed show the
                    // stored number as is.
                    switch ((CallTypes)dgvCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value)
                    {
                        case CallTypes.AdhocCall:
                        case CallTypes.PreArrangedCall:
                        case CallTypes.JoinGroupCall:
                            e.Value = RemoveTelColonPlus(dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                            break;
                        case CallTypes.OneToOneCall:
                            e.Value = RemoveTelColonPlus(dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                            break;
                        case CallTypes.BroadcastCall:
                            e.Value = RemoveTelColonPlus(dgvCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the alert grid, only the indexes are logged at INFO level, and the cell
                // keeps whatever was set before the exception.
                _logger.WriteLog(eLogMesssageType.INFO, "CALL LOGS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }

        }

        /// <summary>
        /// With this empty body, data errors raised by the call grid produce no message and no log
        /// entry.
        /// </summary>
        private void dgvCallLogs_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// when user single-clicked on call logs, select the clicked row 
        /// </summary>
        private void dgvCallLogs_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                // RowIndex is -1 for a header click, which is ignored.
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dgvCallLogs.CurrentRow == null)
                {
                    return;
                }

                // Selecting the current row when it is not yet selected raises SelectionChanged,
                // which loads that call's recordings.
                if (!dgvCallLogs.CurrentRow.Selected)
                {
                    dgvCallLogs.CurrentRow.Selected = true;
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }

        }

        /// <summary>
        /// when user double-clicked on call logs, to play recordings 
        /// </summary>
        private void dgvCallLogs_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dgvCallLogs.CurrentRow == null)
                {
                    return;
                }

                // Double-clicking loads nothing itself; it plays whatever the player currently
                // holds. Nothing happens when wpfMediaPlayer is null.
                wpfMediaPlayer?.Play();
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        private void dgvCallLogs_SelectionChanged(object sender, EventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The handler returns early when the calling thread has no synchronization
                // context. Selection changes raised at such a time neither reset the player nor
                // reload recordings.
                if (SynchronizationContext.Current == null)
                {
                    return;
                }

                // The player is reset before the empty-selection check, so clearing the selection
                // also resets playback.
                wpfMediaPlayer?.ResetMediaPlayer();

                if (dgvCallLogs.SelectedRows.Count < 1)
                {
                    return;
                }

                // Only the first entry of SelectedRows is used, and its call index is passed as
                // text to PopulateRecordingGrid.
                string s_strTempCallIndex = dgvCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value.ToString();
                PopulateRecordingGrid(s_strTempCallIndex);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// to change start-time and end-time format to local time
        /// </summary>
        private void dgvCallRecordings_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // This applies the same current-cell highlighting as the two log grids.
                if (dgvCallRecordings.CurrentCell != null && dgvCallRecordings.CurrentCell.Selected == true && dgvCallRecordings.Focused == true)
                {
                    if (e.RowIndex == dgvCallRecordings.CurrentCell.RowIndex && e.ColumnIndex == dgvCallRecordings.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = System.Drawing.Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dgvCallRecordings.DefaultCellStyle.SelectionBackColor;
                    }
                }

                // Start and end times are found by literal column names. They are shown in local
                // time using the same parse and MinValue check as the log grids, and a value with
                // no offset is treated as UTC.
                if (e.RowIndex > -1 && e.ColumnIndex == dgvCallRecordings.Columns["StartTimeStamp"].Index && dgvCallRecordings.Rows[e.RowIndex].Cells["StartTimeStamp"].Value != null)
                {
                    string strTime = dgvCallRecordings.Rows[e.RowIndex].Cells["StartTimeStamp"].Value.ToString();
                    DateTime dtime;
                    DateTime.TryParse(strTime, out dtime);
                    if (dtime.Year != DateTime.MinValue.Year)
                    {
                        e.Value = dtime.ToLocalTime();
                    }
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dgvCallRecordings.Columns["EndTimeStamp"].Index && dgvCallRecordings.Rows[e.RowIndex].Cells["EndTimeStamp"].Value != null)
                {
                    string strTime = dgvCallRecordings.Rows[e.RowIndex].Cells["EndTimeStamp"].Value.ToString();
                    DateTime dtime;
                    DateTime.TryParse(strTime, out dtime);
                    if (dtime.Year != DateTime.MinValue.Year)
                    {
                        e.Value = dtime.ToLocalTime();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the column and row indexes are logged, at INFO level, without the exception
                // text.
                _logger.WriteLog(eLogMesssageType.INFO, "CALL RECORDING LOGS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// when user single-clicked on call recording, select the clicked row
        /// </summary>
        private void dgvCallRecordings_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dgvCallRecordings.CurrentRow == null)
                {
                    return;
                }

                // This ensures the clicked row is selected. When it was not, SelectionChanged
                // fires and calls SetAudioStream.
                if (!dgvCallRecordings.CurrentRow.Selected)
                {
                    dgvCallRecordings.CurrentRow.Selected = true;
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// to play file associated with current call recording
        /// </summary>
        private void dgvCallRecordings_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dgvCallRecordings.CurrentRow == null)
                {
                    return;
                }

                // This plays whatever the player currently holds. Nothing happens when
                // wpfMediaPlayer is null.
                wpfMediaPlayer?.Play();
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// when user selected new call recording, changed the file (media player) to play to new file
        /// </summary>
        private void dgvCallRecordings_SelectionChanged(object sender, EventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            try
            {
                // No action is taken when the selection is cleared.
                if (dgvCallRecordings.SelectedRows.Count < 1)
                {
                    return;
                }

                // No row is passed to SetAudioStream; it is called only while at least one
                // recording row is selected.
                SetAudioStream();
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// With this empty body, data errors raised by the recordings grid produce no message and
        /// no log entry.
        /// </summary>
        private void dgvCallRecordings_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dgvAuditLogs_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // The handler returns at once for an empty grid and for cells with index -1, such
                // as header cells.
                if (dgvAuditLogs.Rows.Count < 1)
                {
                    return;
                }

                if (e.RowIndex < 0 || e.ColumnIndex < 0)
                {
                    return;
                }
                // The ActionName tooltip depends on the EventID text of the same row. 41, 42 and
                // 43 map to the local, server and network event labels; other IDs keep any earlier
                // tooltip.
                if (e.RowIndex > -1 && e.ColumnIndex == dgvAuditLogs.Columns["ActionName"].Index && dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value != null)
                {
                    if (dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value.ToString() == "41")
                    {
                        dgvAuditLogs.Rows[e.RowIndex].Cells["ActionName"].ToolTipText = _resourceManager.GetString("txtAuditFilterLocalEvents");
                    }
                    if (dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value.ToString() == "42")
                    {
                        dgvAuditLogs.Rows[e.RowIndex].Cells["ActionName"].ToolTipText = _resourceManager.GetString("txtAuditFilterServerEvents");
                    }
                    if (dgvAuditLogs.Rows[e.RowIndex].Cells["EventID"].Value.ToString() == "43")
                    {
                        dgvAuditLogs.Rows[e.RowIndex].Cells["ActionName"].ToolTipText = _resourceManager.GetString("txtAuditFilterNetworkEvents");
                    }
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dgvAuditLogs.Columns["Message"].Index && dgvAuditLogs.Rows[e.RowIndex].Cells["Message"].Value != null)
                {
                    string strmessage = dgvAuditLogs.Rows[e.RowIndex].Cells["Message"].Value.ToString();
                    // Every "tel:+" in the message is removed for display only; the underlying
                    // cell value is unchanged. Messages without the prefix are shown as stored.
                    if (strmessage.Contains("tel:+"))
                    {
                        e.Value = RemoveTelColonPlus(strmessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other grids' formatting handlers, this catch logs the full exception
                // at ERROR level.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }

        }

        #endregion EVENTS

    }
}
