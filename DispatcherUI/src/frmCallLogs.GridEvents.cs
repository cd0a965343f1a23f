/*
 * Wires up the log grids on this form: the audit grid, the alert grid dataGridViewIPA, the call
 * grid and the recordings grid. setAuditLogs binds the first page of audit rows and then shapes
 * the columns. The CellFormatting handlers change what each cell displays: timestamps become local
 * time, durations become hh:mm:ss, and peer numbers are formatted by type. They also set tooltips
 * on image columns, read from the code columns beside them. Right-click handlers copy the clicked
 * row into form fields before opening a context menu, and alert header clicks flip a shared sort
 * flag and refetch page one.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing;
using static DispatcherUI.KnCustomDataGridviewExtension;
using ModuleLoader;
using DravaVel;
using System.Reflection;
using System.Resources;
using System.Text;
using Dispatcher.Exception;

namespace DispatcherUI
{
    public partial class frmCallLogs : DockContent
    {
        /// <summary>
        /// Builds the audit grid from the first page of rows. The page window is reset to
        /// 0.._pageSize, the ActionName image column is put in place, FetchFirst is bound, and then
        /// each named column is shown, hidden, titled and sized. A null table leaves the grid as it
        /// was. Any exception, such as a missing column name coming back as null, is logged by the
        /// catch, and the exit debug line still follows.
        /// </summary>
        public void setAuditLogs()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MESSAGE, "ENTER::" +
            this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The fetch always starts at the first page, whatever page the audit grid showed
                // before.
                _auditLogsParams.StartIndex = 0;
                _auditLogsParams.EndIndex = _pageSize;

                // The image column is added before binding, with DataPropertyName set to
                // ActionName, so the bound ActionName values go to this custom column type.
                System.Windows.Forms.DataGridViewColumn imagetype = new KnCustomDataGridViewImageColumn();
                imagetype.Name = "ActionName";
                imagetype.DataPropertyName = "ActionName";
                // Removing an earlier copy keeps a single ActionName column when this method runs
                // more than once.
                if (dgvAuditLogs.Columns.Contains("ActionName"))
                {
                    dgvAuditLogs.Columns.Remove("ActionName");
                }
                dgvAuditLogs.Columns.Add(imagetype);

                DataTable dataTable = FetchFirst(_auditLogsParams);
                if (dataTable != null)
                {
                    dgvAuditLogs.DataSource = (System.Data.DataTable)dataTable;

                    // Index values are string names, so each line depends on the fetched table
                    // having exactly these column names.
                    dgvAuditLogs.Columns["AuditID"].Visible = false;
                    dgvAuditLogs.Columns["EventID"].Visible = false;
                    dgvAuditLogs.Columns["Timestamp"].Visible = true;
                    dgvAuditLogs.Columns["Message"].Visible = true;
                    dgvAuditLogs.Columns["ActionName"].Visible = true;
                    dgvAuditLogs.Columns["DispatcherUserName"].Visible = false;


                    // Only the three visible columns get the custom header cell. The hidden ID and
                    // user name columns keep the default one.
                    dgvAuditLogs.Columns["ActionName"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    dgvAuditLogs.Columns["Message"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                    dgvAuditLogs.Columns["Timestamp"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();

                    // Programmatic sort mode stops the grid from sorting these columns by itself
                    // on a header click, so any reordering has to come from code that refetches or
                    // sets the glyph.
                    dgvAuditLogs.Columns["Timestamp"].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dgvAuditLogs.Columns["Message"].SortMode = DataGridViewColumnSortMode.Programmatic;
                    dgvAuditLogs.Columns["ActionName"].SortMode = DataGridViewColumnSortMode.Programmatic;

                    System.Windows.Forms.DataGridViewColumn comboboxcolumn1 = dgvAuditLogs.Columns["ActionName"];
                    // The unlabelled action image column takes the width of its cell contents
                    // only, because the header is blanked next and should not widen it.
                    comboboxcolumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                    comboboxcolumn1.HeaderText = "";
                    comboboxcolumn1.ReadOnly = true;


                    System.Windows.Forms.DataGridViewColumn comboboxcolumn2 = dgvAuditLogs.Columns["Message"];
                    comboboxcolumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
                    //If I autosize it means that columns size will either fill the whole
                    // Grid (multiple columns) or this column can be as wide as the cell contents, but only PERCELLorDisplay not PERCELL
                    //and hence none PERCELL adjustment will be based on the list of cells considered for autosizing.
                    comboboxcolumn2.HeaderText = m_resourceManager.GetString("txtAuditDescriptionFilter");
                    // Message is fixed at 700 pixels but cannot shrink below 200 when the user
                    // resizes it.
                    comboboxcolumn2.ReadOnly = true;
                    comboboxcolumn2.Width = 700;
                    comboboxcolumn2.MinimumWidth = 200;



                    System.Windows.Forms.DataGridViewColumn comboboxcolumn3 = dgvAuditLogs.Columns["Timestamp"];
                    comboboxcolumn3.HeaderText = m_resourceManager.GetString("txtGenericTime");
                    comboboxcolumn3.ReadOnly = true;
                    // Fill lets the timestamp column take whatever width is left after the fixed
                    // columns.
                    comboboxcolumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    // The glyph only shows descending on the header; it does not sort the rows.
                    comboboxcolumn3.HeaderCell.SortGlyphDirection = SortOrder.Descending;

                    // Joins the form's date and time format strings with a space, so each
                    // timestamp shows both parts, as in date format plus time format.
                    comboboxcolumn3.DefaultCellStyle.Format = m_strDateFormat + " " + m_strTimeFormat;
                    // Display order is set last, after every column exists and has been
                    // configured.
                    SetAuditLogsDisplayIndex();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not shown to the user. The grid may be partly configured
                // if the failure happened midway.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MESSAGE, e.ToString());
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MESSAGE, " EXIT::" +
                this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The close-enabling button starts disabled on each load, and FormClosing reads it to
        /// decide whether the form may close.
        /// </summary>
        private void frmCallLogs_Load(object sender, EventArgs e)
        {
            m_btnFormCloseDisable.Enabled = false;
        }

        private void frmCallLogs_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled whenever m_btnFormCloseDisable is disabled, whatever the close
            // reason, so the form stays open until that control is enabled.
            e.Cancel = !m_btnFormCloseDisable.Enabled;
        }

        /// <summary>
        /// On a right click over a data cell, this stores the row's alert type, alert ID, peer
        /// number and peer name in form fields, so they hold that row when
        /// contextMenuStripAlertLogs opens. Clicks on headers, empty space or other buttons only
        /// produce the debug log lines.
        /// </summary>
        private void dataGridViewIPA_MouseUp(object sender, MouseEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MESSAGE, "ENTER::" +
            this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.Button == MouseButtons.Right)
                {

                    DataGridView.HitTestInfo hitTestInfo = dataGridViewIPA.HitTest(e.X, e.Y);
                    // Only the Cell hit type passes, so header and row-header clicks never open
                    // the menu.
                    if (hitTestInfo.Type == DataGridViewHitTestType.Cell)
                    {
                        int rowIndex = dataGridViewIPA.HitTest(e.X, e.Y).RowIndex;

                        // A cell hit normally has a row index of 0 or more. The -1 check guards
                        // the Rows indexer below.
                        if (rowIndex != -1)
                        {
                            // These are direct casts with no DBNull checks, unlike the call grid.
                            // A null or differently typed cell throws, and the catch then skips
                            // the exit log.
                            m_nAlertType = (int)dataGridViewIPA.Rows[rowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value;
                            m_nAlertId = (long)dataGridViewIPA.Rows[rowIndex].Cells[CONST_ALERT_COLUMN_ALERTID].Value;
                            m_strLocateUser = (string)dataGridViewIPA.Rows[rowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value;
                            m_strLocateUserName = (string)dataGridViewIPA.Rows[rowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERNAME].Value;
                           
                            
                            // Trailing spaces are trimmed from the stored peer number and name.
                            m_strLocateUser = m_strLocateUser.TrimEnd();
                            m_strLocateUserName = m_strLocateUserName.TrimEnd();

                            // Selecting the row gives the user visible feedback about which row
                            // the menu acts on.
                            dataGridViewIPA.Rows[rowIndex].Selected = true;

                            contextMenuStripAlertLogs.Show(dataGridViewIPA, e.Location);
                        }
                    }

                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MESSAGE, " EXIT::" +
                  this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                // The error is logged and the handler returns, so a failed right click opens no
                // menu.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MESSAGE, ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Right-click handler for the call grid. It copies call type, peer number, peer name, call
        /// index, display name and group ID from the clicked row into form fields, then opens
        /// contextMenuStripCallLogs at the click point. Each field is copied only when its cell is
        /// not DBNull, so a null cell leaves that field with whatever an earlier click stored.
        /// </summary>
        private void dataGridViewCallLogs_MouseUp(object sender, MouseEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MESSAGE, "ENTER::" +
            this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    DataGridView.HitTestInfo hitTestInfo = dataGridViewCallLogs.HitTest(e.X, e.Y);
                    if (hitTestInfo.Type == DataGridViewHitTestType.Cell)
                    {
                        int rowIndex = dataGridViewCallLogs.HitTest(e.X, e.Y).RowIndex;
                        if (rowIndex != -1)
                        {
                            // The DBNull test comes before the cast because a direct cast of
                            // DBNull to int would throw.
                            if (dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value != DBNull.Value)
                            {
                                m_nCallType = (int)dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value;                            
                            }
                            if (dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value != DBNull.Value)
                            {
                                m_strLocateUser = (string)dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value;                            
                            }
                            if (dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERNAME].Value != DBNull.Value)
                            {
                                m_strLocateUserName = (string)dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERNAME].Value;
                            }

                            if (dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_CALLINDEX].Value != DBNull.Value)
                            {
                                // The call index is unboxed as long, so the bound column must hold
                                // a 64-bit integer for this cast to succeed.
                                m_nCallIndex = (long)dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_CALLINDEX].Value;                              
                            }

                            if (dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_DISPLAYNAME].Value != DBNull.Value)
                            {
                                m_strGroupName = (string)dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_DISPLAYNAME].Value;
                            }

                            if (dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_CDEGROUPID].Value != DBNull.Value)
                            {
                                m_strGroupID = (string)dataGridViewCallLogs.Rows[rowIndex].Cells[CONST_CALL_COLUMN_CDEGROUPID].Value;
                            }
                            // The row is selected before Show so that it is highlighted while the
                            // menu is open.
                            dataGridViewCallLogs.Rows[rowIndex].Selected = true;
                            contextMenuStripCallLogs.Show(dataGridViewCallLogs, e.Location);
                        }
                    }
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MESSAGE, " EXIT::" +
                 this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MESSAGE, ex.ToString());
                return;
            }
        }

        private void dataGridViewRecordings_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e) { }

        /// <summary>
        /// Completion callback for an asynchronous FileStream write. The State object passed as
        /// AsyncState carries the stream and a ManualEvent.
        /// </summary>
        private static void EndWriteCallback(IAsyncResult asyncResult)
        {
            State readState = (State)asyncResult.AsyncState;
            FileStream fs = readState.FStream;
            // EndWrite finishes the pending write, and a write error surfaces here as an
            // exception.
            fs.EndWrite(asyncResult);

            // Set runs only after EndWrite returns, so a thread waiting on ManualEvent does not
            // continue before the write has finished.
            readState.ManualEvent.Set();  // Signaling work is completed
        }

        private void splitContainer3_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Runs for every cell the alert grid paints. It first adjusts the selection colour, then
        /// handles one column per branch: image tooltips, local-time timestamps and peer number
        /// formatting. Errors in a single cell are logged as warnings with the column and row
        /// index, and the cell keeps its unformatted value.
        /// </summary>
        private void dataGridViewIPA_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

            try
            {
                // The RoyalBlue highlight applies only while the grid has focus and its current
                // cell is selected. Without focus, the selection colour is left untouched.
                if (dataGridViewIPA.CurrentCell != null && dataGridViewIPA.CurrentCell.Selected && dataGridViewIPA.Focused)
                {
                    if (e.RowIndex == dataGridViewIPA.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewIPA.CurrentCell.ColumnIndex)
                    {
                        // Only the current cell gets RoyalBlue. Other selected cells in the row go
                        // back to the grid's default selection colour, which sets the focused cell
                        // apart.
                        e.CellStyle.SelectionBackColor = System.Drawing.Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewIPA.DefaultCellStyle.SelectionBackColor;
                    }
                }

                // e.RowIndex > -1 skips header cells, which raise formatting with row -1.
                if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].Index)
                {
                    // The numeric alert type code is compared as text. For example, a stored 4
                    // gives "4", which picks the group missed-call tooltip. A code outside 1 to 5
                    // leaves the tooltip as it was.
                    if (dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "1")
                    {
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericAlertTypeIpaAlert");                       
                    }
                    else if (dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "2")
                    {
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
                    }
                    else if (dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "3")
                    {
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
                    }
                    else if (dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "4")
                    {
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
                    }
                    else if (dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value.ToString() == "5")
                    {
                        // Type 5 takes its text from the m_strAlertTypeBroadcastGroupMissedCall
                        // field instead of the resource manager.
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ToolTipText = m_strAlertTypeBroadcastGroupMissedCall;
                    }

                    // FormattingApplied tells the grid that this cell's value needs no further
                    // conversion.
                    e.FormattingApplied = true;
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index)
                {
                    // The direction cell is unboxed as bool: true shows the incoming tooltip and
                    // false the outgoing one.
                    if ((bool)dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value)
                    {
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericDirectionIncoming");
                    }
                    else
                    {
                        dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                    }

                    e.FormattingApplied = true;
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].Index)
                {
                    // An empty timestamp string skips parsing, so the cell shows its raw value.
                    if (!String.IsNullOrEmpty(dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_TIMESTAMP].Value.ToString()))
                    {
                        string strTime = dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_TIMESTAMP].Value.ToString();
                        DateTime dateTime;
                        // The TryParse result is ignored. A failed parse leaves DateTime.MinValue,
                        // whose year 1 is caught by the check below, and the raw value stays in
                        // the cell.
                        DateTime.TryParse(strTime, out dateTime);
                        if (dateTime.Year != DateTime.MinValue.Year)
                        {
                            // ToLocalTime treats a parsed value with no zone information as UTC.
                            // FormattingApplied is not set, so the grid still applies its column
                            // format to the new DateTime.
                            e.Value = dateTime.ToLocalTime();
                        }
                    }
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index)
                {
                    // The alert type cell is unboxed into AlertTypes, the same cell that the
                    // right-click handler reads as int.
                    switch ((AlertTypes)dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_COLUMN_ALERTTYPE].Value)
                    {
                        case AlertTypes.AT_GRPMISSEDCALL:
                            {
                                // Group missed-call alerts go through ParseToDisplayPhoneNumber,
                                // while hotline and missed-call alerts use the module loader's
                                // normalization.
                                e.Value = ParseToDisplayPhoneNumber(dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                                break;
                            }
                        case AlertTypes.AT_HOTLINE:
                        case AlertTypes.AT_MISSEDCALL:
                            {
                                e.Value = m_tUIInterface.GetModuleLoader().DisplayPhoneNumberNormalization(dataGridViewIPA.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString(), false);
                                break;
                            }
                        case AlertTypes.AT_SYSTEMHEALTH:
                            {
                                // System health and usage alerts have no peer, so the column shows
                                // NA.
                                e.Value = "NA";
                                break;
                            }
                        case AlertTypes.AT_SYSTEMUSAGE:
                            {
                                e.Value = "NA";
                                break;
                            }
                        // For any other alert type, e.Value is left as stored.
                        default: break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.WARNING_MESSAGE, "ALERT LOGS (CELLFORMATTING), " + "COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// Formats call grid cells the same way the alert handler does, adding broadcast delivery
        /// report tooltips and a duration column shown as hh:mm:ss. A cell that throws is logged as
        /// a warning with its indexes and keeps its unformatted value.
        /// </summary>
        private void dataGridViewCallLogs_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dataGridViewCallLogs.CurrentCell != null && dataGridViewCallLogs.CurrentCell.Selected && dataGridViewCallLogs.Focused)
                {
                    if (e.RowIndex == dataGridViewCallLogs.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewCallLogs.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = System.Drawing.Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewCallLogs.DefaultCellStyle.SelectionBackColor;
                    }
                }

                if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].Index)
                {
                    // Call type codes 1, 2, 3 and 5 map to tooltips. No other code, 4 included,
                    // changes the tooltip.
                    if (dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "1")
                    {
                        dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                    }
                    else if (dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "2")
                    {
                        dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericCallTypeAdhocCall");
                    }
                    else if (dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "3")
                    {
                        dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
                    }
                    else if (dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value.ToString() == "5")//broadcast
                    {
                        // The direction bool is compared through its text form, so "False" means
                        // outbound. Only outbound broadcasts add the delivery report to the
                        // tooltip.
                        if (dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value.ToString() == "False")//Outbound
                        {
                            // The delivery report text is split on commas into lines: a report of
                            // "a,b" becomes "a" and "b" on separate lines under the delivery
                            // report label.
                            dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText =
                                    m_resourceManager.GetString("txtLogsFilterTypeBroadcast") 
                                + "- \n"
                                + m_resourceManager.GetString("txtLogsDeliveryReport") + " \n"
                                + dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_DELIVERYREPORT].Value.ToString().Replace(',', '\n');
                        }
                        else//Inbound
                        {
                            dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPEIMAGE].ToolTipText = m_resourceManager.GetString("txtLogsFilterTypeBroadcast");
                        }
                    }
                    // FormattingApplied is set for every row in the call type image column,
                    // whether or not a tooltip was set.
                    e.FormattingApplied = true;
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index)
                {
                    if ((bool)dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTION].Value)
                    {
                        dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericDirectionIncoming");
                    }
                    else
                    {
                        dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ToolTipText = m_resourceManager.GetString("txtGenericDirectionOutgoing");
                    }

                    e.FormattingApplied = true;
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].Index)
                {
                    // Unlike the alert grid, there is no empty-string check here. An empty string
                    // fails TryParse and is then dropped by the year check.
                    string strTime = dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_TIMESTAMP].Value.ToString();                  
                    
                    DateTime dateTime;
                    DateTime.TryParse(strTime, out dateTime);                             
            
                    if (dateTime.Year != DateTime.MinValue.Year)
                    {
                        e.Value = dateTime.ToLocalTime();
                    }
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_CALL_COLUMN_DURATION].Index)
                {
                    // The null and DBNull test is on e.Value, but the number is read back from the
                    // cell's Value, so both refer to the same stored duration.
                    if (e.Value != null && e.Value != DBNull.Value)
                    {
                        // The stored duration is multiplied by 60 before the split. For example,
                        // 1.5 becomes 90, giving hours 0, remainder 90, mins 1 and secs 30, shown
                        // as "00:01:30".
                        decimal minutes = Convert.ToDecimal(dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_DURATION].Value) * 60;
                        // The cast applies to minutes before the division, so any fraction is
                        // truncated first. For example, 3725.9 becomes 3725, which gives 1 hour.
                        int hours = (int)minutes / 3600;
                        int remainder = (int)(minutes - (hours * 3600));
                        int mins = remainder / 60;
                        // secs is what remains after whole hours and minutes are taken out. With
                        // 3725, that is 3725 - 120 - 3600 = 5, so the cell shows "01:02:05".
                        int secs = (int)minutes - (mins * 60) - (hours * 3600);
                        e.Value = hours.ToString("00") + ":" + mins.ToString("00") + ":" + secs.ToString("00");
                    }
                    else
                    {
                        // A missing duration is shown as three dashes instead of an empty cell.
                        e.Value = "---";
                    }                  
                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index)
                {                   
                    // The call type cell is unboxed into CallTypes. Group call types use
                    // ParseToDisplayPhoneNumber, and one-to-one and queued missed calls use the
                    // module loader's normalization with false.
                    switch ((CallTypes)dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_CALL_COLUMN_CALLTYPE].Value)
                    {
                        case CallTypes.CT_ADHOCGROUPCALL:
                        case CallTypes.CT_PRARRANGEDGROUPCALL:
                        case CallTypes.CT_BROADCASTGROUPCALL:
                            {
                                e.Value = ParseToDisplayPhoneNumber(dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString());
                                break;
                            }
                        case CallTypes.CT_ONETOONECALL:
                        case CallTypes.CT_MISSEDCALLQUEUED:
                            {
                                e.Value = m_tUIInterface.GetModuleLoader().DisplayPhoneNumberNormalization(dataGridViewCallLogs.Rows[e.RowIndex].Cells[CONST_ALERT_CALL_COLUMN_PEERMDN].Value.ToString(), false);
                                break;
                            }
                        // Other call types keep the stored peer value.
                        default: break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.WARNING_MESSAGE, "CALL LOGS (CELLFORMATTING), " + "COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// Converts the StartTimeStamp and EndTimeStamp cells of the recordings grid to local time,
        /// using the same selection highlight as the other grids. Both columns are found by literal
        /// name, so renaming either one sends every cell into the catch.
        /// </summary>
        private void dataGridViewRecordings_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {

                if (dataGridViewRecordings.CurrentCell != null && dataGridViewRecordings.CurrentCell.Selected && dataGridViewRecordings.Focused)
                {
                    if (e.RowIndex == dataGridViewRecordings.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewRecordings.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = System.Drawing.Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewRecordings.DefaultCellStyle.SelectionBackColor;
                    }
                }
                if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewRecordings.Columns["StartTimeStamp"].Index)
                {
                    string strTime = dataGridViewRecordings.Rows[e.RowIndex].Cells["StartTimeStamp"].Value.ToString();


                    DateTime dateTime;
                    // As in the other grids, a failed parse leaves DateTime.MinValue and the year
                    // check keeps the raw text.
                    DateTime.TryParse(strTime, out dateTime);                             
            
                    if (dateTime.Year != DateTime.MinValue.Year)
                    {
                        e.Value = dateTime.ToLocalTime();
                    }



                }
                else if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewRecordings.Columns["EndTimeStamp"].Index)
                {
                    string strTime = dataGridViewRecordings.Rows[e.RowIndex].Cells["EndTimeStamp"].Value.ToString();


                    DateTime dateTime;
                    DateTime.TryParse(strTime, out dateTime);                             
            
                    if (dateTime.Year != DateTime.MinValue.Year)
                    {
                        e.Value = dateTime.ToLocalTime();
                    }
                
                }
            }
            catch (Exception ex)
            {
                // Only the indexes are logged, not the exception.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.WARNING_MESSAGE, "CALL RECORDING LOGS (CELLFORMATTING), " + "COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// A left click on a sortable alert header re-sorts the grid on the server side. It maps
        /// image columns to their hidden data columns, flips the shared _alertLogsSortOrder, resets
        /// paging to the first page, refetches, and then sets the clicked header's glyph. Clicks on
        /// other columns or with other buttons change nothing.
        /// </summary>
        private void dataGridViewIPA_ColumnHeaderMouseClick(Object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                string columnName = string.Empty;
                if (e.Button == MouseButtons.Left)
                {
                    if (e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].Index)
                    {
                        columnName = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                        // The image column has no sortable data, so the sort is sent as the
                        // underlying direction column. The glyph still goes on the image header.
                        _alertLogsSortColumnName = CONST_ALERT_CALL_COLUMN_DIRECTION;
                    }
                    else if (e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].Index)
                    {
                        columnName = CONST_ALERT_COLUMN_ALERTTYPEIMAGE;
                        // Likewise, the alert type image sorts by the numeric alert type code.
                        _alertLogsSortColumnName = CONST_ALERT_COLUMN_ALERTTYPE;
                    }
                    else if (e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].Index)
                    {
                        columnName = CONST_ALERT_CALL_COLUMN_PEERNAME;
                        _alertLogsSortColumnName = CONST_ALERT_CALL_COLUMN_PEERNAME;
                    }
                    else if (e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].Index)
                    {
                        columnName = CONST_ALERT_CALL_COLUMN_PEERMDN;
                        _alertLogsSortColumnName = CONST_ALERT_CALL_COLUMN_PEERMDN;
                    }
                    else if (e.ColumnIndex == dataGridViewIPA.Columns[CONST_ALERT_COLUMN_TIMESTAMP].Index)
                    {
                        columnName = CONST_ALERT_COLUMN_TIMESTAMP;
                        _alertLogsSortColumnName = CONST_ALERT_COLUMN_TIMESTAMP;
                    }

                    if (string.IsNullOrEmpty(columnName))
                        return;

                    // Each header click on a sortable column flips the order, so clicking
                    // a new column may start in either direction.
                    if (_alertLogsSortOrder)
                        _alertLogsSortOrder = false;
                    else
                        _alertLogsSortOrder = true;

                    // A new sort order restarts paging at the first page, so the rows already
                    // loaded are replaced, not reordered.
                    _alertLogsParams.StartIndex = 0;
                    _alertLogsParams.EndIndex = _pageSize;
                    _alertLogsParams.SortColumn = _alertLogsSortColumnName;
                    _alertLogsParams.IsDescending = _alertLogsSortOrder;

                    // The current filter state decides which fetch is used, so a filtered view
                    // stays filtered after re-sorting.
                    if (!m_bIsAlertLogsPageFiltered)
                    {
                        var dataTable = FetchFirst(_alertLogsParams);
                        if (dataTable != null)
                        {
                            dataGridViewIPA.DataSource = dataTable;

                            // After rebinding, the first selected row's alert ID is stored in
                            // selectedAlertID. When nothing is selected, the earlier value is
                            // kept.
                            if (dataGridViewIPA.SelectedRows.Count > 0)
                                selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                        }

                    }
                    else
                    {
                        var dataTable = FetchFirstFilteredPage(_alertLogsParams);
                        if (dataTable != null)
                        {
                            dataGridViewIPA.DataSource = dataTable;
                            if (dataGridViewIPA.SelectedRows.Count > 0)
                                selectedAlertID = Convert.ToInt64(dataGridViewIPA.SelectedRows[0].Cells[CONST_ALERT_COLUMN_ALERTID].Value);
                        }
                    }

                    // IsDescending true maps to the descending glyph. A click on any other column
                    // returned earlier, so columnName names one of the handled columns here.
                    if (_alertLogsSortOrder)
                        dataGridViewIPA.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    else
                        dataGridViewIPA.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                }
            }
            catch (Exception exp)
            {
                // Errors here are both logged and shown to the user through ExceptionManager,
                // unlike the formatting handlers, which only log.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MESSAGE, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp);
            }
        }

        /// <summary>
        /// Hands ActionName, Message and Timestamp the positions 0, 1 and 2 through
        /// KnCustomDataGridviewExtension.SetDisplayIndex. The order of the three calls follows
        /// those positions.
        /// </summary>
        private void SetAuditLogsDisplayIndex()
        {
            KnCustomDataGridviewExtension.SetDisplayIndex(dgvAuditLogs.Columns["ActionName"], 0);
            KnCustomDataGridviewExtension.SetDisplayIndex(dgvAuditLogs.Columns["Message"], 1);
            KnCustomDataGridviewExtension.SetDisplayIndex(dgvAuditLogs.Columns["Timestamp"], 2);
            
        }
    }
}
