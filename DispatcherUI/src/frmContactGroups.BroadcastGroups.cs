/*
 * Feeds a virtual-mode broadcast-group grid in the contacts docking form, where every cell value
 * is fetched on demand from the database interface by row index, column index, sort direction and
 * the shared `_broadcastFilter`. Checkbox edits are committed at once and written back as select
 * or unselect calls, and clicking the name header flips `_isBroadcastAsc` so the next fetches come
 * back in the other order. `UpdateBroadcastGroups` sets the row count from the filtered count and
 * must run before any cell can be requested; `_isBroadcastCellValueNeededEnabled` blocks fetches
 * while the count changes. The Clear All button, client-type tooltips for two member grids and
 * `Dispose` also live here.
 */
namespace DispatcherUI
{
    using Dispatcher.Exception;
    using static DispatcherUI.KnCustomDataGridviewExtension;
    using DravaVel;
    using ModuleLoader;
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    public partial class frmContactGroups : DockContent
    {
        #region Broadcast Group Methods

        /// <summary>
        /// Wires the broadcast grid's events, sets up its two visible columns and loads the first
        /// row count. Each call adds another subscription to every event with `+=`, so running it
        /// twice would run each handler twice per event.
        /// </summary>
        private void PrepareBroadcastGroups()
        {
            _broadcastSortColumnName = "GroupName";

            // In virtual mode the grid stores no values: it asks for them through
            // `CellValueNeeded` and hands edits back through `CellValuePushed`.
            dgBroadcastGroups.VirtualMode = true;
            dgBroadcastGroups.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dgBroadcastGroups_CellValueNeeded);
            dgBroadcastGroups.CellValuePushed += new DataGridViewCellValueEventHandler(this.dgBroadcastGroups_CellValuePushed);
            dgBroadcastGroups.DataError += new DataGridViewDataErrorEventHandler(this.dgBroadcastGroups_DataError);
            dgBroadcastGroups.CellMouseEnter += new DataGridViewCellEventHandler(this.dgBroadcastGroups_CellMouseEnter);
            dgBroadcastGroups.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgBroadcastGroups_CellFormatting);
            dgBroadcastGroups.CurrentCellDirtyStateChanged += new EventHandler(this.dgBroadcastGroups_CurrentCellDirtyStateChanged);
            dgBroadcastGroups.CellValueChanged += new DataGridViewCellEventHandler(this.dgBroadcastGroups_CellValueChanged);
            dgBroadcastGroups.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dgBroadcastGroups_CellMouseDown);


            // `Programmatic` sort mode stops the grid from sorting rows itself, because the rows
            // live in the database. The header cell only shows the glyph, and the click handler
            // chooses the direction that the data queries use.
            dgBroadcastGroups.Columns["GroupName"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
            dgBroadcastGroups.Columns["GroupName"].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            dgBroadcastGroups.Columns["GroupName"].SortMode = DataGridViewColumnSortMode.Programmatic;

            dgBroadcastGroups.Columns["GroupName"].HeaderText = m_resourceManager.GetString("txtGenericName");
            dgBroadcastGroups.Columns["GroupName"].ReadOnly = true;
            dgBroadcastGroups.Columns["GroupName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // Keeps the checkbox column at a fixed narrow width, while `GroupName` fills the rest
            // of the grid.
            dgBroadcastGroups.Columns["IsSelected"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dgBroadcastGroups.Columns["IsSelected"].MinimumWidth = 30;
            dgBroadcastGroups.Columns["IsSelected"].Width = 30;

            UpdateBroadcastGroups();
        }

        /// <summary>
        /// A left click on column 0 goes straight to the commit logic, so a checkbox toggle is
        /// saved without leaving the cell. A left click on the `GroupName` header reverses the
        /// sort. A click of any button on a data row selects that row, and row index -1 is the
        /// header row.
        /// </summary>
        private void dgBroadcastGroups_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTACKTRACE, " ENTER::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                if (e.Button == MouseButtons.Left)
                {
                    if (e.ColumnIndex == 0)
                    {
                        // This runs the same handler the grid calls on a dirty-state change. It
                        // commits only if the current cell is already dirty.
                        dgBroadcastGroups_CurrentCellDirtyStateChanged(this, e);
                    }
                    else if (e.RowIndex == -1)
                    {
                        if ((dgBroadcastGroups.Columns[e.ColumnIndex].Name == "GroupName"))
                        {
                            // Clearing the current cell ends any edit before re-sorting, since
                            // after `Refresh` the same row index shows a different group.
                            dgBroadcastGroups.CurrentCell = null;
                            if (e.ColumnIndex == dgBroadcastGroups.Columns["GroupName"].Index)
                            {
                                _broadcastSortColumnName = "GroupName";
                                FindBroadcastGroupsSortOrder();
                            }
                            // `Refresh` repaints the grid, which requests every visible cell again
                            // with the new `_isBroadcastAsc` value.
                            dgBroadcastGroups.Refresh();
                        }
                    }
                }
                if (e.RowIndex >= 0)
                {
                    dgBroadcastGroups.Rows[e.RowIndex].Selected = true;
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Message);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTACKTRACE, " EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Flips the direction and the header glyph together. For example, if `_isBroadcastAsc` is
        /// true, it becomes false and the glyph shows Descending, and the next click brings both
        /// back.
        /// </summary>
        private void FindBroadcastGroupsSortOrder()
        {
            if (_isBroadcastAsc)
            {
                _isBroadcastAsc = false;
                dgBroadcastGroups.Columns[_broadcastSortColumnName].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
            else
            {
                _isBroadcastAsc = true;
                dgBroadcastGroups.Columns[_broadcastSortColumnName].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
        }

        /// <summary>
        /// Makes two calls: one for the filtered count that sizes the grid, and one with no filter
        /// for the total shown in the tooltip.
        /// </summary>
        public void UpdateBroadcastGroups()
        {
            _totalBroadcastContacts = m_intfModuleLoader.GetDBInterface().BroadcastGroupDataRetriverCount(_broadcastFilter);
            // Setting `RowCount` can make the grid ask for cell values straight away, so fetching
            // is switched off until the new count is in place.
            _isBroadcastCellValueNeededEnabled = false;
            dgBroadcastGroups.RowCount = _totalBroadcastContacts;
            _isBroadcastCellValueNeededEnabled = true;
            dgBroadcastGroups.Refresh();
            // `RefreshEdit` reloads the current cell's value into its editing control, so a
            // checkbox being edited shows the stored state after the reload.
            dgBroadcastGroups.RefreshEdit();
            SetBroadcastToolTip = m_intfModuleLoader.GetDBInterface().GetBroadcastGroupCount().ToString();
        }

        /// <summary>
        /// Reacts only to the checkbox column. It reloads the whole grid so counts and rows match
        /// the database after the select or unselect call. If the grid has focus, it then moves the
        /// current cell to `GroupName` and back, which leaves the checkbox on the same row current
        /// again.
        /// </summary>
        private void dgBroadcastGroups_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dgBroadcastGroups.Columns[e.ColumnIndex].Name == "IsSelected")
                {
                    UpdateBroadcastGroups();
                    // A row index that no longer exists after the reload throws here, and it is
                    // only logged.
                    try
                    {
                        if (dgBroadcastGroups.Focused)
                        {
                            dgBroadcastGroups.CurrentCell = dgBroadcastGroups.Rows[e.RowIndex].Cells["GroupName"];
                            dgBroadcastGroups.CurrentCell = dgBroadcastGroups.Rows[e.RowIndex].Cells["IsSelected"];
                        }
                    }
                    catch (Exception ex)
                    {
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
            }
        }

        /// <summary>
        /// A checkbox normally commits only when the user leaves the cell. Committing on the
        /// dirty-state change writes the toggle at once, which raises `CellValuePushed` (the
        /// database write) and then `CellValueChanged` (the reload).
        /// </summary>
        private void dgBroadcastGroups_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgBroadcastGroups.IsCurrentCellDirty)
                {
                    dgBroadcastGroups.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Does two things for each painted cell. First, when the grid has focus and a selected
        /// current cell, only that cell gets the RoyalBlue selection colour and the other cells get
        /// the default. Second, deleted groups get the strikeout font. Any exception is logged as a
        /// warning with the column and row, and the cell keeps its default formatting.
        /// </summary>
        private void dgBroadcastGroups_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if ((dgBroadcastGroups.CurrentCell != null) && (dgBroadcastGroups.CurrentCell.Selected) && dgBroadcastGroups.Focused)
                {
                    if ((e.RowIndex == dgBroadcastGroups.CurrentCell.RowIndex) && (e.ColumnIndex == dgBroadcastGroups.CurrentCell.ColumnIndex))
                    {
                        e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dgBroadcastGroups.DefaultCellStyle.SelectionBackColor;
                    }
                }

                // Comparing `ToString()` with "True" matches both a boolean true and the string
                // "True" from the data source.
                if ((dgBroadcastGroups.Rows[e.RowIndex].Cells["IsDeleted"].Value != null) && (dgBroadcastGroups.Rows[e.RowIndex].Cells["IsDeleted"].Value.ToString() == "True"))
                {
                    dgBroadcastGroups.Rows[e.RowIndex].DefaultCellStyle.Font = _strikeoutFont;
                    // A deleted group that is still checked is unchecked and its row made
                    // read-only. A deleted group that is unchecked stays editable, and a null
                    // checkbox value leaves `ReadOnly` unchanged.
                    var cell = (DataGridViewCheckBoxCell)dgBroadcastGroups.Rows[e.RowIndex].Cells["IsSelected"];

                    if (cell.Value != null)
                    {
                        if ((bool)cell.Value)
                        {
                            cell.Value = false;
                            dgBroadcastGroups.Rows[e.RowIndex].ReadOnly = true;
                        }
                        else
                        {
                            dgBroadcastGroups.Rows[e.RowIndex].ReadOnly = false;
                        }
                    }
                }
                else
                {
                    dgBroadcastGroups.Rows[e.RowIndex].DefaultCellStyle.Font = _defaultContactsFont;
                }
            }
            catch (Exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSWARN, "GROUP (CELLFORMATTING), " + "COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// Sets the name cell's tooltip by putting the row's `MemberCount` value into the
        /// `_broadcastToolTip` format string. A null `MemberCount` throws on `ToString` and is only
        /// logged, so that cell gets no tooltip.
        /// </summary>
        private void dgBroadcastGroups_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if ((e.RowIndex >= 0 && e.ColumnIndex >= 0) && (e.ColumnIndex == dgBroadcastGroups.Columns["GroupName"].Index && (e.RowIndex > -1)))
                {
                    dgBroadcastGroups.Rows[e.RowIndex].Cells["GroupName"].ToolTipText = string.Format(_broadcastToolTip, dgBroadcastGroups.Rows[e.RowIndex].Cells["MemberCount"].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Having this handler stops the grid from showing its default error dialog. Conversion and
        /// commit errors are logged with their cell position and go no further.
        /// </summary>
        private void dgBroadcastGroups_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSUNHANDLEDEXCEPTION, "Broadcast grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        /// <summary>
        /// Only column 0, the checkbox, is written back. The group ID comes from the row's
        /// `GroupID` cell, which in virtual mode is itself filled by `CellValueNeeded`. A value
        /// that isn't a bool, or an ID that isn't a string, makes the cast throw, which is logged,
        /// and nothing is saved.
        /// </summary>
        private void dgBroadcastGroups_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    var isSelected = (bool)e.Value;
                    var groupId = (string)dgBroadcastGroups.Rows[e.RowIndex].Cells["GroupID"].Value;
                    m_intfModuleLoader.GetDBInterface().SelectUnselectBroadcastGroup(groupId, isSelected);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Fetches one cell per call, so the database interface does all sorting, filtering and
        /// paging. For example, ten visible rows of five columns cost fifty calls. Fetching is
        /// skipped while disabled, for rows past the last count and for the row-header column. A
        /// null result leaves the cell empty.
        /// </summary>
        private void dgBroadcastGroups_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (_isBroadcastCellValueNeededEnabled && (e.RowIndex < _totalBroadcastContacts) && (e.ColumnIndex >= 0))
                {
                    var member = m_intfModuleLoader.GetDBInterface().BroadcastGroupDataRetriver(e.RowIndex, e.ColumnIndex, _isBroadcastAsc, _broadcastFilter);
                    if (member != null)
                    {
                        e.Value = member;
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
            }
        }
        #endregion

        #region Button Events
        /// <summary>
        /// `HandleSelectedContacts` runs first. The method then returns without asking if the
        /// filter text is empty and no members, AD groups, group check states or selected group
        /// remain. Otherwise, after the user confirms, it clears the filter and each kind of
        /// selection. The audit entry is written whether the user answered Yes or No.
        /// </summary>
        private void btnClearAll_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTACKTRACE, " ENTER::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                HandleSelectedContacts();

                if (string.IsNullOrEmpty(txtBoxFilterName.Text) && m_tLocateMembers.MEMBERS.Count == 0 && m_tLocateADGroup.ADGROUPID.Count == 0 && m_dictGroupIDToCheckState.Count == 0 && selectedGroup == null)
                {
                    return;
                }

                var strUnSelectMessage = m_resourceManager.GetString("strClearAllSectionConfirmation");
                var strBoxHdr = m_resourceManager.GetString("strClearAllSectionConfirmationHdr");

                if (DialogResult.Yes == MessageBox.Show(this, strUnSelectMessage, strBoxHdr, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    txtBoxFilterName.Text = string.Empty;
                    UnselectAllContacts();
                    UnselectBCG();
                    UnselectGroup();
                    UnselectADGroup();
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSINFO, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Others, Direction.USER_DISPATCHER, "Clear all button clicked and selection cleared"));
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTACKTRACE, " EXIT::" + GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.eLOGSTATUSERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Message);
            }
        }

        /// <summary>
        /// Shows the Clear All tooltip from the resource file each time the pointer hovers over the
        /// button.
        /// </summary>
        private void btnClearAll_MouseHover(object sender, EventArgs e)
        {
            toolTipCallControl.Show(m_resourceManager.GetString("txtClearAlltooltip"), btnClearAll);
        }
        #endregion

        #region Datagriview events
        /// <summary>
        /// When the client-type image cell is entered, parses the row's `ClientType` text (an enum
        /// name or number) and shows the matching resource string as its tooltip. Text that is
        /// neither makes `Enum.Parse` throw.
        /// </summary>
        private void dataGridViewAdhocMembersInfo_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewAdhocMembersInfo.Columns["ClientTypeImg"].Index && dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientType"].Value != null)
            {
                ClientType type;
                type = (ClientType)Enum.Parse(typeof(ClientType), dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientType"].Value.ToString());
                dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientTypeImg"].ToolTipText = m_resourceManager.GetString(_clientTypeResource[type]);
            }
        }

        /// <summary>
        /// Same tooltip lookup as the ad hoc grid, but the column index is checked first and there
        /// is an extra null check on the row.
        /// </summary>
        private void dataGridViewGroupMembers_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if ((dataGridViewGroupMembers.Rows[e.RowIndex] != null) && e.ColumnIndex == dataGridViewGroupMembers.Columns["ClientTypeImg"].Index && dataGridViewGroupMembers.Rows[e.RowIndex].Cells["ClientType"].Value != null)
                {
                    ClientType type;
                    type = (ClientType)Enum.Parse(typeof(ClientType), dataGridViewGroupMembers.Rows[e.RowIndex].Cells["ClientType"].Value.ToString());
                    dataGridViewGroupMembers.Rows[e.RowIndex].Cells["ClientTypeImg"].ToolTipText = m_resourceManager.GetString(_clientTypeResource[type]);
                }
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer components, and base disposal always
            // runs after.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
