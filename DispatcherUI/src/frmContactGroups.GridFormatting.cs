/*
 * Drives how the contacts, groups, group-member, ad-hoc group and ad-hoc member grids of this
 * docked form look and respond, plus font and broadcast-tab setup. CellFormatting handlers restyle
 * each cell as it paints: strikeout names for deactivated contacts, a RoyalBlue focus cell,
 * mirroring highlight lists into row selection, and tooltips. Header clicks flip string sort
 * orders ("ASC"/"DESC") held in form fields, set the header sort glyph and call Refresh.
 * Cell-enter and mouse-enter build tooltips from hidden value columns such as GPSStatus,
 * PresenceStatus, ClientType and the contact MDN. Programmatic changes are bracketed by flags or
 * by unhooking SelectionChanged so other handlers skip them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DravaVel;
using System.Resources;
using ModuleLoader;
using Dispatcher.Exception;

namespace DispatcherUI
{
    public partial class frmContactGroups : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Column Name keys looked up through Columns[...] and Cells[...]; each must equal the Name
        /// given to the grid column, or the lookup fails at run time.
        /// </summary>
        private const string CONTACT_NAME_COLUMN = "DisplayName";
        private const string CONTACT_PHONE_NUMBER_COLUMN = "ContactMDN";

        /// <summary>
        /// Column names in the groups grid and the group-members grid; ADHOC_MEMBER_LIST_COLUMN is
        /// the only sortable column of the group-members grid.
        /// </summary>
        private const string GROUPS_NAME_COLUMN = "GroupDisplayName";
        private const string ADHOC_MEMBER_LIST_COLUMN = "GroupMemberDisplayName";

        /// <summary>
        /// ADHOC_GROUP_ID_COLUMN holds the ID that is compared with the highlighted and selected
        /// ad-hoc group fields; the other two name the checkbox columns.
        /// </summary>
        private const string ADHOC_GROUP_ID_COLUMN = "ADGroupID";
        private const string ADHOC_GROUP_SELECTED_ADHOC_COLUMN = "chkBoxSelectedAdhocGroup";
        private const string CONTACT_SELECTED_COLUMN = "ColumnContactsSelect";


        /// <summary>
        /// Runs for each contacts-grid cell as it paints, so the work below repeats for every
        /// visible cell and every repaint. Any exception is logged at debug level and swallowed so
        /// painting carries on.
        /// </summary>
        private void dataGridContactAndGroups_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dataGridContactAndGroups.Rows[e.RowIndex] != null)
                {
                    // The grid may be bound before its contact columns exist; without DisplayName
                    // there is nothing to style, and the later name lookups would fail.
                    if (!dataGridContactAndGroups.Columns.Contains(CONTACT_NAME_COLUMN))
                    {
                        return;
                    }
                    // IsActivated is compared as text: "0" marks a deactivated contact, "1" an
                    // active one, and any other value leaves the font unchanged.
                    if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["IsActivated"].Value != null)
                    {
                        if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["IsActivated"].Value.ToString() == "0")
                        {
                            // The flag is lowered only while the font is assigned and raised right
                            // after, so code that reads it treats this style write as not coming
                            // from the user.
                            _isContactCellValueneededEnabled = false;
                            dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_NAME_COLUMN].Style.Font = _strikeoutFont;
                            _isContactCellValueneededEnabled = true;

                            // A deactivated contact cannot stay chosen: a ticked selection
                            // checkbox is cleared and the row made read-only. A row seen again
                            // with its box unticked is made editable; a null box leaves ReadOnly
                            // as it was.
                            DataGridViewCheckBoxCell chkCell = (System.Windows.Forms.DataGridViewCheckBoxCell)dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_SELECTED_COLUMN];
                            if (chkCell.Value != null)
                            {
                                if ((bool)chkCell.Value == true)
                                {
                                    chkCell.Value = false;
                                    dataGridContactAndGroups.Rows[e.RowIndex].ReadOnly = true;
                                }
                                else
                                {
                                    dataGridContactAndGroups.Rows[e.RowIndex].ReadOnly = false;
                                }
                            }
                        }
                        else if (e.ColumnIndex == dataGridContactAndGroups.Columns[CONTACT_NAME_COLUMN].Index &&
                            dataGridContactAndGroups.Rows[e.RowIndex].Cells["IsActivated"].Value.ToString() == "1")
                        {
                            _isContactCellValueneededEnabled = false;
                            dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_NAME_COLUMN].Style.Font = _defaultContactsFont;
                            _isContactCellValueneededEnabled = true;
                        }
                    }


                    // Row selection follows the highlighted-contact list by MDN: for example, with
                    // the list holding one MDN, the row with that MDN is selected and every other
                    // row is deselected as it repaints. An empty list leaves selection alone.
                    if (lstHighlightedContacts.Count > 0)
                    {
                        if (dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_PHONE_NUMBER_COLUMN] != null)
                        {
                            try
                            {

                                // The cast needs the cell to hold a string; any other value type
                                // throws and is logged below.
                                string strContactMDN = (string)dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_PHONE_NUMBER_COLUMN].Value;
                                // The flag is raised for the selection writes, and the finally
                                // block lowers it again even when the cast or lookup throws, so it
                                // is never left set.
                                bStopContactSelectionChangedEvent = true;
                                if (lstHighlightedContacts.Contains(strContactMDN))
                                {
                                    dataGridContactAndGroups.Rows[e.RowIndex].Selected = true;
                                }
                                else
                                {
                                    dataGridContactAndGroups.Rows[e.RowIndex].Selected = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, " ALERTS ALERTID (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
                            }
                            finally
                            {
                                bStopContactSelectionChangedEvent = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, " CONTACTS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// Swaps the shared filter text box to the text stored for the newly shown tab; a tab
        /// matching none of the four pages keeps the current text. Errors are logged and also shown
        /// to the user in a window.
        /// </summary>
        private void tabCntrlContactsGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_METHOD, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                {
                    if (tabCntrlContactsGroups.SelectedTab == tabPageContacts)
                    {
                        txtBoxFilterName.Text = m_strTabContacts;
                    }
                    else if (tabCntrlContactsGroups.SelectedTab == tabPageGroups)
                    {
                        txtBoxFilterName.Text = m_strTabGroups;
                    }
                    else if (tabCntrlContactsGroups.SelectedTab == tabPageMyLocalGroup)
                    {
                        txtBoxFilterName.Text = m_strTabLocalGroups;
                    }
                    else if (tabCntrlContactsGroups.SelectedTab == tabPageBroadcastGroups)
                    {
                        txtBoxFilterName.Text = _broadcastFilter;
                    }
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_METHOD, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Windowed);
            }
        }

        /// <summary>
        /// Clearing CurrentCell first, before the try, stops the focused-cell highlight from
        /// following the old current cell once rows reorder.
        /// </summary>
        private void dataGridContactAndGroups_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            dataGridContactAndGroups.CurrentCell = null;
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The sort field differs from the clicked column where images are shown:
                    // ImgGPS sorts by GPSStatus and ImgPresence by PresenceCode, because the
                    // images themselves carry no sortable value. Other columns and right clicks
                    // change nothing but still repaint.
                    if (e.ColumnIndex == dataGridContactAndGroups.Columns["ImgGPS"].Index)
                    {
                        m_strContactsSortColumn = "GPSStatus";
                        FindContactsSortOrder("ImgGPS");
                    }
                    else if (e.ColumnIndex == dataGridContactAndGroups.Columns["ImgPresence"].Index)
                    {
                        m_strContactsSortColumn = "PresenceCode";
                        FindContactsSortOrder("ImgPresence");
                    }
                    else if (e.ColumnIndex == dataGridContactAndGroups.Columns["DisplayName"].Index)
                    {
                        m_strContactsSortColumn = CONTACT_NAME_COLUMN;
                        FindContactsSortOrder(m_strContactsSortColumn);
                    }
                    // Refresh repaints the grid so the new glyph is drawn; it runs for any left
                    // click, including a click on an unsortable column.
                    dataGridContactAndGroups.Refresh();
                }

            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Clears every glyph, then flips one order shared by all contact columns: "ASC" becomes
        /// "DESC", and anything else, null at first, becomes "ASC". So clicking Name (ASC) then GPS
        /// gives GPS descending on its first click.
        /// </summary>
        private void FindContactsSortOrder(string columnName)
        {
            foreach (DataGridViewColumn col in dataGridContactAndGroups.Columns)
            {
                col.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            if (m_strContactsSortOrder == "ASC")
            {

                m_strContactsSortOrder = "DESC";
                dataGridContactAndGroups.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
            else
            {

                m_strContactsSortOrder = "ASC";
                dataGridContactAndGroups.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
        }

        /// <summary>
        /// Same toggle as the contacts version with its own order field, but other glyphs are not
        /// cleared, so an earlier column's arrow stays drawn.
        /// </summary>
        private void FindGroupsSortOrder(string columnName)
        {
            if (m_strGroupsSortOrder == "ASC")
            {
                m_strGroupsSortOrder = "DESC";
                dataGridViewGroupName.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
            else
            {
                m_strGroupsSortOrder = "ASC";
                dataGridViewGroupName.Columns[columnName].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
        }


        /// <summary>
        /// Only a left click on a header of the ad-hoc groups grid calls RestoreADGroupValues; no
        /// sort state is kept here.
        /// </summary>
        private void dataGridViewAdhocGroupsInfo_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                RestoreADGroupValues();
            }
        }

        /// <summary>
        /// Only while the grid has focus and its current cell is selected, the current cell gets a
        /// RoyalBlue selection background and all other cells get the grid default. Unfocused, the
        /// style passed in is left as it is. The three later formatting handlers repeat this rule.
        /// </summary>
        private void dataGridViewGroupName_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dataGridViewGroupName.CurrentCell != null && dataGridViewGroupName.CurrentCell.Selected && dataGridViewGroupName.Focused)
                {
                    if (e.RowIndex == dataGridViewGroupName.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewGroupName.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewGroupName.DefaultCellStyle.SelectionBackColor;
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "GROUP (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }

        /// <summary>
        /// Only a left click on the member-name header sorts; the lookup runs first, so a missing
        /// column throws and is logged before the button is checked.
        /// </summary>
        private void dataGridViewGroupMembers_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == dataGridViewGroupMembers.Columns[ADHOC_MEMBER_LIST_COLUMN].Index)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        m_strGroupMembersSortColumn = ADHOC_MEMBER_LIST_COLUMN;
                        FindGroupMembersSortOrder();
                        dataGridViewGroupMembers.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Toggles the member sort order: "ASC" goes to "DESC", any other value, null included,
        /// goes to "ASC", and the arrow is drawn on the member-name column.
        /// </summary>
        private void FindGroupMembersSortOrder()
        {
            if (m_strGroupMembersSortOrder == "ASC")
            {
                m_strGroupMembersSortOrder = "DESC";
                dataGridViewGroupMembers.Columns[ADHOC_MEMBER_LIST_COLUMN].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
            else
            {
                m_strGroupMembersSortOrder = "ASC";
                dataGridViewGroupMembers.Columns[ADHOC_MEMBER_LIST_COLUMN].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
        }

        /// <summary>
        /// The header font goes on the form; each listed control gets the generic font explicitly.
        /// Child controls not listed here and not given their own font pick up the form's header
        /// font through the WinForms ambient Font property.
        /// </summary>
        public void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
        {
            this.Font = tHeaderFont;
            contextMenuStripAddAdhocGroups.Font = tGenericFontFamily;
            lblFilter.Font = tGenericFontFamily;
            txtBoxFilterName.Font = tGenericFontFamily;
            dataGridContactAndGroups.Font = tGenericFontFamily;
            tabCntrlContactsGroups.Font = tGenericFontFamily;
            dataGridViewAdhocGroupsInfo.Font = tGenericFontFamily;
            dataGridViewAdhocMembersInfo.Font = tGenericFontFamily;
            dataGridViewGroupName.Font = tGenericFontFamily;
            dataGridViewGroupMembers.Font = tGenericFontFamily;
            dgBroadcastGroups.Font = tGenericFontFamily;
        }

        /// <summary>
        /// Besides the focus colour, each row gets the delete context menu as it paints, and the
        /// checkbox column is kept in step with the highlighted and selected ad-hoc group fields.
        /// </summary>
        private void dataGridViewAdhocGroupsInfo_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dataGridViewAdhocGroupsInfo.CurrentCell != null && dataGridViewAdhocGroupsInfo.CurrentCell.Selected && dataGridViewAdhocGroupsInfo.Focused)
                {
                    if (e.RowIndex == dataGridViewAdhocGroupsInfo.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewAdhocGroupsInfo.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewAdhocGroupsInfo.DefaultCellStyle.SelectionBackColor;
                    }
                }
                if (dataGridViewAdhocGroupsInfo.Rows[e.RowIndex] != null)
                {
                    dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].ContextMenuStrip = cntxMenuDeleteAdhocGroups;
                }
                // The checkbox column is the only one that syncs the row, so this runs once per
                // row per repaint rather than once per cell.
                if (e.RowIndex > -1 && e.ColumnIndex == dataGridViewAdhocGroupsInfo.Columns[ADHOC_GROUP_SELECTED_ADHOC_COLUMN].Index)
                {
                    try
                    {
                        // The SelectionChanged handler is detached while Selected is set in code,
                        // so this programmatic change does not run it. The finally block
                        // reattaches it, also when reading an empty ID (the new row) throws.
                        dataGridViewAdhocGroupsInfo.SelectionChanged -= new System.EventHandler(this.dataGridViewAdhocGroupsInfo_SelectionChanged);
                        string strAdhocGroupID = dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells[ADHOC_GROUP_ID_COLUMN].Value.ToString();

                        // The row whose ID equals the highlighted ad-hoc group is selected, and
                        // its members are reloaded each time this cell is formatted. Selected and
                        // the checkbox are written only when they differ (an unset checkbox shows
                        // unticked): Mono repaints the row on any Selected write, and a Value write
                        // raises CellValueChanged, whose untick branch clears the selection.
                        if (m_strHighlightedAdhocGrpID == strAdhocGroupID)
                        {
                            if (!dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Selected)
                                dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Selected = true;
                            PopulateAdhocGroupMembers();
                        }
                        else if (dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Selected)
                        {
                            dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Selected = false;
                        }
                        // The checkbox is ticked on the row whose ID equals
                        // m_strSelectedAdhocGroup and cleared on the others, so it follows that
                        // field rather than user clicks alone.
                        if (m_strSelectedAdhocGroup == strAdhocGroupID)
                        {
                            if (!true.Equals(dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells[ADHOC_GROUP_SELECTED_ADHOC_COLUMN].Value))
                                dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells[ADHOC_GROUP_SELECTED_ADHOC_COLUMN].Value = true;
                        }
                        else if (true.Equals(dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells[ADHOC_GROUP_SELECTED_ADHOC_COLUMN].Value))
                        {
                            dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells[ADHOC_GROUP_SELECTED_ADHOC_COLUMN].Value = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, " ALERTS ALERTID (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
                    }
                    finally
                    {
                        // Because removing a handler that is not attached does nothing and += adds
                        // it, SelectionChanged is attached after this runs whether or not it was
                        // before.
                        dataGridViewAdhocGroupsInfo.SelectionChanged += new System.EventHandler(this.dataGridViewAdhocGroupsInfo_SelectionChanged);
                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, " ADHOC GROUP (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }
        #region ToolTip
        /// <summary>
        /// When the pointer enters a client-type image cell, its tooltip becomes the resource text
        /// for the member's client type. The hidden ClientType value is parsed as text, so
        /// Enum.Parse accepts either the member name or its number.
        /// </summary>
        private void dataGridViewGroupMembers_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                dataGridViewGroupMembers.Rows[e.RowIndex] != null &&
                e.ColumnIndex == this.dataGridViewGroupMembers.Columns["ClientTypeImg"].Index &&
                dataGridViewGroupMembers.Rows[e.RowIndex].Cells["ClientType"].Value != null)
            {
                ClientType cType = (ClientType)Enum.Parse(typeof(ClientType), dataGridViewGroupMembers.Rows[e.RowIndex].Cells["ClientType"].Value.ToString());
                dataGridViewGroupMembers.Rows[e.RowIndex].Cells["ClientTypeImg"].ToolTipText = m_resourceManager.GetString(_clientTypeResource[cType]);
            }
        }

        /// <summary>
        /// Adds the focus colour, then gives each member-name cell a tooltip with the member URI
        /// passed through DisplayPhoneNumberNormalization. A null URI throws on ToString and is
        /// logged at debug level, leaving that tooltip unset.
        /// </summary>
        private void dataGridViewGroupMembers_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dataGridViewGroupMembers.CurrentCell != null && dataGridViewGroupMembers.CurrentCell.Selected && dataGridViewGroupMembers.Focused)
                {
                    if (e.RowIndex == dataGridViewGroupMembers.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewGroupMembers.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewGroupMembers.DefaultCellStyle.SelectionBackColor;
                    }
                }

                if (e.RowIndex > -1 &&
                        e.ColumnIndex == this.dataGridViewGroupMembers.Columns["GroupMemberDisplayName"].Index &&
                        dataGridViewGroupMembers.Rows[e.RowIndex].Cells["GroupMemberDisplayName"] != null &&
                        dataGridViewGroupMembers.Rows[e.RowIndex].Cells["GroupMemberURI"] != null)
                {
                    dataGridViewGroupMembers.Rows[e.RowIndex].Cells["GroupMemberDisplayName"].ToolTipText = m_intfModuleLoader.DisplayPhoneNumberNormalization(dataGridViewGroupMembers.Rows[e.RowIndex].Cells["GroupMemberURI"].Value.ToString(), false);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "GROUP MEMBERS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }



        /// <summary>
        /// Ad-hoc members get the same focus colour and a name tooltip built from the GroupMember
        /// value.
        /// </summary>
        private void dataGridViewAdhocMembersInfo_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dataGridViewAdhocMembersInfo.CurrentCell != null && dataGridViewAdhocMembersInfo.CurrentCell.Selected && dataGridViewAdhocMembersInfo.Focused)
                {
                    if (e.RowIndex == dataGridViewAdhocMembersInfo.CurrentCell.RowIndex && e.ColumnIndex == dataGridViewAdhocMembersInfo.CurrentCell.ColumnIndex)
                    {
                        e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                    }
                    else
                    {
                        e.CellStyle.SelectionBackColor = dataGridViewAdhocMembersInfo.DefaultCellStyle.SelectionBackColor;
                    }
                }
                #region AdHocMemberName
                {
                    if (e.RowIndex > -1 &&
                        e.ColumnIndex == this.dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].Index &&
                        dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["MemberDisplayName"] != null
                        && dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["GroupMember"] != null)
                    {
                        dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["MemberDisplayName"].ToolTipText = m_intfModuleLoader.DisplayPhoneNumberNormalization(dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["GroupMember"].Value.ToString(), false);

                    }
                }
                #endregion
                // For the client-type image cell, both the tooltip and the image are set from the
                // hidden ClientType value; the presence argument is fixed at INVALID, so only the
                // client type varies from row to row.
                if (e.RowIndex > -1 && e.ColumnIndex == this.dataGridViewAdhocMembersInfo.Columns["ClientTypeImg"].Index &&
                dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientType"].Value != null)
                {
                    ClientType cType = (ClientType)Enum.Parse(typeof(ClientType), dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientType"].Value.ToString());
                    dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientTypeImg"].ToolTipText = m_resourceManager.GetString(_clientTypeResource[cType]);
                    dataGridViewAdhocMembersInfo.Rows[e.RowIndex].Cells["ClientTypeImg"].Value = m_intfModuleLoader.GetDBInterface().GetClientTypeImage(cType, PresenceStatusStatus.INVALID); ;
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_DEBUG, " ADHOC GROUP MEMBERS (CELLFORMATTING), COLUMN INDEX = " + e.ColumnIndex + ", ROW INDEX = " + e.RowIndex);
            }
        }
        #endregion

        /// <summary>
        /// Left button only. A data row is selected first; then column 0 runs the dirty-state
        /// handler directly, a header click on column 2 sorts the groups, and any other data cell
        /// may start a drag. Column 0 is tested before the row, so a header click on column 0 also
        /// goes to the dirty-state handler.
        /// </summary>
        private void dataGridViewGroupName_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_METHOD, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        if (e.RowIndex >= 0)
                        {
                            dataGridViewGroupName.Rows[e.RowIndex].Selected = true;
                        }
                        if (e.ColumnIndex == 0)
                        {

                            // The mouse event args pass as EventArgs, and the form itself is given
                            // as sender rather than the grid.
                            dataGridViewGroupName_CurrentCellDirtyStateChanged(this, e);
                        }
                        else if (e.RowIndex == -1)
                        {
                            if (e.ColumnIndex == 2)
                            {
                                // Clearing CurrentCell before sorting keeps the focus highlight
                                // from staying on a cell that moves.
                                dataGridViewGroupName.CurrentCell = null;
                                if (e.ColumnIndex == dataGridViewGroupName.Columns[GROUPS_NAME_COLUMN].Index)
                                {
                                    m_strGroupsSortColumn = GROUPS_NAME_COLUMN;
                                    FindGroupsSortOrder(m_strGroupsSortColumn);
                                }
                                dataGridViewGroupName.Refresh();
                            }
                        }
                        else
                        {
                            if (dataGridViewGroupName.CurrentRow != null)
                            {
                                if (dataGridViewGroupName.Rows[e.RowIndex].Cells["IsActivated"].Value != null)
                                {
                                    // Unlike the contacts grid, IsActivated here is unboxed as
                                    // bool; only an activated group may be dragged.
                                    if ((bool)dataGridViewGroupName.Rows[e.RowIndex].Cells["IsActivated"].Value == true)
                                    {
                                        CMonitoredGroup groupObj = new CMonitoredGroup();
                                        groupObj.strGroupID = dataGridViewGroupName.Rows[e.RowIndex].Cells["GroupID"].Value.ToString();
                                        groupObj.strGroupName = dataGridViewGroupName.Rows[e.RowIndex].Cells["GroupDisplayName"].Value.ToString();
                                        groupObj.nSourceForm = 1;
                                        // The group is carried as a CMonitoredGroup with its ID,
                                        // its name and nSourceForm set to 1 for the drop target to
                                        // read. DoDragDrop does not return until the drag ends, so
                                        // the EXIT log waits for the drop.
                                        dataGridViewGroupName.DoDragDrop(groupObj, DragDropEffects.Copy);
                                    }
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Windowed);

            }
            // Sits after the try/catch so EXIT is logged even when the handler failed.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_METHOD, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Handling DataError stops the grid from showing its own error dialog; bad values are only
        /// logged as warnings. The four grid handlers below do the same.
        /// </summary>
        private void dataGridContactAndGroups_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_WARNING, "Contacts grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        /// <summary>
        /// Keyboard moves and mouse hovers both end in MouseandTabEnterHandler, so tooltips match
        /// whichever way a cell is reached.
        /// </summary>
        private void dataGridContactAndGroups_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            MouseandTabEnterHandler(e);
        }

        /// <summary>
        /// Gives each touched row the add-to-ad-hoc-group menu, then sets one tooltip by column:
        /// GPS state for ImgGPS, client type and presence for ImgPresence, and the normalized MDN
        /// for DisplayName. Unlike the formatting handlers, failures here are shown to the user as
        /// well as logged.
        /// </summary>
        private void MouseandTabEnterHandler(DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && dataGridContactAndGroups.Rows[e.RowIndex] != null)
                {
                    dataGridContactAndGroups.Rows[e.RowIndex].ContextMenuStrip = contextMenuStripAddAdhocGroups;
                    if (e.ColumnIndex == dataGridContactAndGroups.Columns["ImgGPS"].Index &&
                     dataGridContactAndGroups.Rows[e.RowIndex].Cells["GPSStatus"].Value != null
                     && e.RowIndex > -1)
                    {
                        // GPSStatus must be a boxed int for the unboxing cast. With GPS_LOCATION
                        // or CELL_REFINED_GPS_AVAILABLE, a PresenceStatus of "0" gives the expired
                        // text in place of the location text; a status matching none of the four
                        // cases leaves the tooltip unchanged.
                        if ((int)dataGridContactAndGroups.Rows[e.RowIndex].Cells["GPSStatus"].Value == (int)GPSStatus.NO_GPS_AVAILABLE)
                        {
                            dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgGPS"].ToolTipText = m_resourceManager.GetString("frmConactsTabImgLocNoGPS");
                        }
                        else if ((int)dataGridContactAndGroups.Rows[e.RowIndex].Cells["GPSStatus"].Value == (int)GPSStatus.GPS_LOCATION)
                        {
                            if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["PresenceStatus"].Value.ToString() == "0")
                            {
                                dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgGPS"].ToolTipText = m_resourceManager.GetString("frmConactsTabImgLocExpired");
                            }
                            else
                            {
                                dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgGPS"].ToolTipText = m_resourceManager.GetString("frmConactsTabImgLocGPS");
                            }
                        }
                        else if ((int)dataGridContactAndGroups.Rows[e.RowIndex].Cells["GPSStatus"].Value == (int)GPSStatus.CELL_REFINED_GPS_AVAILABLE)
                        {
                            if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["PresenceStatus"].Value.ToString() == "0")
                            {
                                dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgGPS"].ToolTipText = m_resourceManager.GetString("frmConactsTabImgLocExpired");
                            }
                            else
                            {
                                dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgGPS"].ToolTipText = m_resourceManager.GetString("frmConactsTabImgLocCellInfo");
                            }
                        }
                        else if ((int)dataGridContactAndGroups.Rows[e.RowIndex].Cells["GPSStatus"].Value == (int)GPSStatus.GPS_EXPIRED)
                        {
                            dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgGPS"].ToolTipText = m_resourceManager.GetString("frmConactsTabImgLocExpired");
                        }
                    }
                    else if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["PresenceStatus"].Value != null
                     && e.RowIndex > -1 && e.ColumnIndex == dataGridContactAndGroups.Columns["ImgPresence"].Index)
                    {
                        // The tooltip joins two resource strings with a space, for example the
                        // client type text followed by the presence text; both hidden values are
                        // parsed as enum names or numbers.
                        ClientType cType = (ClientType)Enum.Parse(typeof(ClientType), dataGridContactAndGroups.Rows[e.RowIndex].Cells["ClientType"].Value.ToString());
                        PresenceStatusStatus pType = (PresenceStatusStatus)Enum.Parse(typeof(PresenceStatusStatus), dataGridContactAndGroups.Rows[e.RowIndex].Cells["PresenceStatus"].Value.ToString());
                        dataGridContactAndGroups.Rows[e.RowIndex].Cells["ImgPresence"].ToolTipText = string.Format("{0} {1}", m_resourceManager.GetString(_clientTypeResource[cType]), m_resourceManager.GetString(_presenceTypeResource[pType]));
                    }
                    else if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["DisplayName"].Value != null
                    && e.RowIndex > -1 && e.ColumnIndex == dataGridContactAndGroups.Columns["DisplayName"].Index)
                    {
                        #region ContactName
                        if (dataGridContactAndGroups.Rows[e.RowIndex].Cells["DisplayName"] != null
                            && dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_PHONE_NUMBER_COLUMN] != null)
                        {
                            dataGridContactAndGroups.Rows[e.RowIndex].Cells["DisplayName"].ToolTipText = m_intfModuleLoader.DisplayPhoneNumberNormalization(dataGridContactAndGroups.Rows[e.RowIndex].Cells[CONTACT_PHONE_NUMBER_COLUMN].Value.ToString(), false);
                        }
                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Windowed);
            }
        }

        private void dataGridContactAndGroups_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            MouseandTabEnterHandler(e);
        }

        /// <summary>
        /// A right click on a data row clears the selection and selects only that row, so the row's
        /// context menu acts on the row under the pointer. Clicks on headers or empty space leave
        /// the selection as it is; SelectionChanged is not unhooked here.
        /// </summary>
        private void dataGridViewAdhocGroupsInfo_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hitTestInfo = dataGridViewAdhocGroupsInfo.HitTest(e.X, e.Y);
                if (hitTestInfo.RowIndex >= 0)
                {
                    dataGridViewAdhocGroupsInfo.ClearSelection();
                    dataGridViewAdhocGroupsInfo.Rows[hitTestInfo.RowIndex].Selected = true;
                }
            }
        }

        private void dataGridViewGroupName_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_WARNING, "Groups grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        private void dataGridViewGroupMembers_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_WARNING, "Group Members grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        private void dataGridViewAdhocGroupsInfo_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_WARNING, "Ad-hoc groups grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        private void dataGridViewAdhocMembersInfo_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LOG_WARNING, "Ad-hoc group members grid : Can be ignored" + e.Exception.Message + " Column = " + e.ColumnIndex + " Row = " + e.RowIndex);
        }

        /// <summary>
        /// When the broadcast feature is on, the broadcast tab goes in at index 2, the third
        /// position, gets its title from resources and has its groups prepared. When the feature is
        /// off nothing is inserted, so this method leaves the tab out.
        /// </summary>
        internal void SetBroadcastControls()
        {
            if (m_tUIInterface.IsBroadcastFeatureEnabled)
            {
                tabCntrlContactsGroups.TabPages.Insert(2, tabPageBroadcastGroups);
                tabPageBroadcastGroups.Text = m_resourceManager.GetString("txtBroadcastGroup");
                PrepareBroadcastGroups();
            }
        }
    }
}
