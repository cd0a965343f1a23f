/*
 * Drives the local group grids and the contact menu actions that create local groups, add members
 * to them or track one contact. PopulateAdhocGroupsAndMembers binds the LocalGroup table to the
 * groups grid and an emptied copy of LocalGroupMembers to the members grid. Ticking a group's
 * checkbox unticks the others, records that group's ID and name in m_tLocateADGroup, and fills the
 * members grid and m_tLocateADGroupMembers from its child rows. Checkbox edits are committed on
 * the dirty-state event so the value-changed handlers run at once; m_IsGroupsUpdating and
 * m_IsFilteringInProcess stop those handlers acting on their own cell changes. The create and
 * add-members actions validate the selection through the database interface, explain each
 * rejection, and can drop rows from a mixed selection before opening the AddAdhocGroup dialog.
 */
using System;
using System.Windows.Forms;
using ModuleLoader;
using Dispatcher.Exception;
using static DispatcherUI.KnCustomDataGridviewExtension;
using DravaVel;
using System.Data;
using System.Linq;

namespace DispatcherUI
{
    public partial class frmContactGroups : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Binds both local group grids and hooks the group grid's handlers. Tables and columns are
        /// looked up by name, so tAdhocDataSet must hold LocalGroup and LocalGroupMembers with the
        /// columns named below; a missing one ends in an exception, which the catch reports instead
        /// of letting it escape. The dataset is kept in m_dsAdhocGroupsInfo because
        /// PopulateAdhocGroupMembers later reads group rows and their child rows from it.
        /// </summary>
        public void PopulateAdhocGroupsAndMembers(DataSet tAdhocDataSet)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                m_dsAdhocGroupsInfo = tAdhocDataSet;
                // Binding to DefaultView rather than to the table makes the grid follow that
                // view's sort and row filter.
                dataGridViewAdhocGroupsInfo.DataSource = tAdhocDataSet.Tables["LocalGroup"].DefaultView;
                // The ID and state columns stay bound so their cells can still be read, as the
                // checkbox handler reads ADGroupID, but they are not shown.
                dataGridViewAdhocGroupsInfo.Columns["ADGroupID"].Visible = false;
                dataGridViewAdhocGroupsInfo.Columns["DispatcherID"].Visible = false;
                dataGridViewAdhocGroupsInfo.Columns["GroupState"].Visible = false;
                // The custom header cell is assigned before HeaderText is set, so the text lands
                // on the new cell.
                dataGridViewAdhocGroupsInfo.Columns["ADGroupName"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                dataGridViewAdhocGroupsInfo.Columns["ADGroupName"].HeaderText = m_resourceManager.GetString("txtGenericName");
                dataGridViewAdhocGroupsInfo.Columns["ADGroupName"].ReadOnly = true;
                dataGridViewAdhocGroupsInfo.Columns["ADGroupName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                // Copy brings the schema and the rows of LocalGroupMembers, and Clear then drops
                // the rows. This leaves an empty table with the same columns in the same order.
                // PopulateAdhocGroupMembers relies on that order when it adds child rows by
                // ItemArray.
                m_dtSelectedAdhocMembers = tAdhocDataSet.Tables["LocalGroupMembers"].Copy();
                m_dtSelectedAdhocMembers.Clear();
                DataGridViewColumn cImg = new KnCustomDataGridViewImageColumn();

                cImg.Name = "ClientTypeImg";
                cImg.HeaderText = string.Empty;
                cImg.ReadOnly = true;
                cImg.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

                // The image column is an extra unbound column next to the bound ones, added once.
                if (!dataGridViewAdhocMembersInfo.Columns.Contains(cImg.Name))
                {
                    dataGridViewAdhocMembersInfo.Columns.Add(cImg);
                }

                dataGridViewAdhocMembersInfo.DataSource = m_dtSelectedAdhocMembers;
                // The columns are hidden before the name column is set to fill: Mono sizes a fill
                // column when its mode is set, not when another column is hidden.
                dataGridViewAdhocMembersInfo.Columns["ADGroupID"].Visible = false;
                dataGridViewAdhocMembersInfo.Columns["GroupMember"].Visible = false;
                dataGridViewAdhocMembersInfo.Columns["ClientType"].Visible = false;
                dataGridViewAdhocMembersInfo.Columns["ContactType"].Visible = false;
                dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderCell = new KnCustomDataGridViewColumnHeaderCell();
                dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderText = m_resourceManager.GetString("txtAdhocGroupMemberName");
                dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].ReadOnly = true;
                dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Turned off only after binding, so the columns already generated from
                // m_dtSelectedAdhocMembers stay in place.
                dataGridViewAdhocMembersInfo.AutoGenerateColumns = false;

                // The tooltip text is the local group count read from the database at this moment;
                // the create action reads it again after a dialog that isn't cancelled.
                SetMyLocalGroupsToolTip = m_intfModuleLoader.GetDBInterface().RetrieveAdhocGroupCount().ToString();

                // The handlers are detached before they are attached, so running this again (the
                // local groups are read again after each change) leaves each attached once.
                dataGridViewAdhocGroupsInfo.SelectionChanged -= new EventHandler(dataGridViewAdhocGroupsInfo_SelectionChanged);
                dataGridViewAdhocGroupsInfo.CellValueChanged -= new DataGridViewCellEventHandler(dataGridViewAdhocGroupsInfo_CellValueChanged);
                dataGridViewAdhocGroupsInfo.SelectionChanged += new EventHandler(dataGridViewAdhocGroupsInfo_SelectionChanged);
                dataGridViewAdhocGroupsInfo.CellValueChanged += new DataGridViewCellEventHandler(dataGridViewAdhocGroupsInfo_CellValueChanged);

                // The selection checkbox column is looked up on the grid, not in LocalGroup. It
                // sizes to its cells, but its minimum width is 30 pixels.
                dataGridViewAdhocGroupsInfo.Columns["chkBoxSelectedAdhocGroup"].AutoSizeMode =
                    DataGridViewAutoSizeColumnMode.AllCells;
                dataGridViewAdhocGroupsInfo.Columns["chkBoxSelectedAdhocGroup"].MinimumWidth = 30;
                dataGridViewAdhocGroupsInfo.Columns["chkBoxSelectedAdhocGroup"].Width = 30;
                
            }
            catch (Exception eX)
            {
                // A failure goes to the console, the log and a message box, and the EXIT entry
                // below is still logged afterwards.
                System.Console.WriteLine(eX.Message.ToString());
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + eX.ToString());
                ExceptionManager.Instance.Display(eX.Message, eX, FormDisplayType.BOX);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Returns the database interface's group ID rows as they come; the form keeps no copy.
        /// </summary>
        public DataRowCollection GetGroupIDs()
        {
            DataRowCollection groupID = m_intfModuleLoader.GetDBInterface().GetGroupID();
            return groupID;
        }


        private void frmContactGroups_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while m_btnFormCloseDisable is disabled. For example, Enabled
            // false gives Cancel true and the form stays open.
            e.Cancel = !m_btnFormCloseDisable.Enabled;
        }

        /// <summary>
        /// A checkbox edit is normally committed only when the cell loses focus. Committing as soon
        /// as the cell turns dirty makes CellValueChanged fire on the click itself, which
        /// dataGridViewGroupName_CellValueChanged depends on.
        /// </summary>
        private void dataGridViewGroupName_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewGroupName.IsCurrentCellDirty)
                {
                    dataGridViewGroupName.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }

            }
            catch (Exception exp)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());

            }

        }

        /// <summary>
        /// Acts only on the selection checkbox, and not while m_IsGroupsUpdating is set. A tick
        /// records that row's GroupID in m_strHighlightedGroupID; an untick leaves the previous ID
        /// in place. Either way, the groups are rebuilt first and then the members.
        /// </summary>
        private void dataGridViewGroupName_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dataGridViewGroupName.Columns[e.ColumnIndex].Name == "chkBoxSelectGroup" && !m_IsGroupsUpdating)
                {
                    DataGridViewCheckBoxCell groupChkBoxCell = (DataGridViewCheckBoxCell)dataGridViewGroupName.Rows[e.RowIndex].Cells["chkBoxSelectGroup"];
                    // The cast expects the committed cell to hold a bool; any other value throws,
                    // and the catch logs it.
                    if ((bool)groupChkBoxCell.Value)
                    {
                        m_strHighlightedGroupID = (string)dataGridViewGroupName.Rows[e.RowIndex].Cells["GroupID"].Value;

                    }
                    // Under Mono, resetting the rows ends the checkbox's edit, which commits it
                    // again and raises this event again: that nested call does nothing.
                    m_IsGroupsUpdating = true;
                    UpdateGroups();
                    m_IsGroupsUpdating = false;
                    // UpdateGroupMembers runs after the flag is cleared, so only the UpdateGroups
                    // step is shielded from nested calls.
                    UpdateGroupMembers();

                }

            }
            catch (Exception exp)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());

            }

        }

        /// <summary>
        /// Makes the group checkboxes work as a single choice. Ticking row 2 of four unticks rows
        /// 0, 1 and 3, and each of those changes raises this event again. m_IsFilteringInProcess
        /// makes those nested calls skip the body. The ticked group then becomes the only entry in
        /// the locate lists and its members are loaded; unticking clears all of that state.
        /// </summary>
        private void dataGridViewAdhocGroupsInfo_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dataGridViewAdhocGroupsInfo.Columns[e.ColumnIndex].Name == "chkBoxSelectedAdhocGroup"
                    && !(m_IsFilteringInProcess))
                {
                    DataGridViewCheckBoxCell groupChkBoxCell = new DataGridViewCheckBoxCell();
                    groupChkBoxCell = (DataGridViewCheckBoxCell)dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells["chkBoxSelectedAdhocGroup"];
                    groupChkBoxCell.Value = dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells["chkBoxSelectedAdhocGroup"].Value;
                    // The cast expects a bool in the checkbox cell; anything else throws and is
                    // logged by the outer catch.
                    if ((bool)groupChkBoxCell.Value)
                    {
                        m_IsFilteringInProcess = true;
                        foreach (DataGridViewRow checkGroupNames in dataGridViewAdhocGroupsInfo.Rows)
                        {
                            if (e.RowIndex != checkGroupNames.Index)
                            {
                                checkGroupNames.Cells["chkBoxSelectedAdhocGroup"].Value = false;
                            }
                        }
                        m_IsFilteringInProcess = false;
                        // Clearing before the Add calls keeps m_tLocateADGroup at exactly one ID
                        // and one name, matching the single ticked row.
                        m_tLocateADGroup.ADGROUPID.Clear();
                        m_tLocateADGroup.ADGROUPNAME.Clear();
                        m_dtSelectedAdhocMembers.Clear();
                        m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                        m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();

                        // The ID is kept as text in m_strSelectedAdhocGroup, while the locate list
                        // stores the raw cell value.
                        m_strSelectedAdhocGroup = dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells["ADGroupID"].Value.ToString();
                        m_tLocateADGroup.ADGROUPID.Add(dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells["ADGroupID"].Value);
                        m_tLocateADGroup.ADGROUPNAME.Add(dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Cells["ADGroupName"].Value);

                        try
                        {
                            // Setting Selected raises SelectionChanged, so the handler attached in
                            // PopulateAdhocGroupsAndMembers runs before the members are loaded. A
                            // failure in either step is only logged, so the tick and the group
                            // lists set above remain.
                            dataGridViewAdhocGroupsInfo.Rows[e.RowIndex].Selected = true;
                            PopulateAdhocGroupMembers();
                        }
                        catch (Exception eX)
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + eX.ToString());
                        }

                    }
                    else
                    {
                        // Unticking the ticked group empties both locate lists and the members
                        // table, and the members header loses its count.
                        m_strSelectedAdhocGroup = null;
                        m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                        m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();

                        m_dtSelectedAdhocMembers.Rows.Clear();
                        // AcceptChanges after the clear leaves the table with no rows and no
                        // pending changes.
                        m_dtSelectedAdhocMembers.AcceptChanges();

                        m_tLocateADGroup.ADGROUPID.Clear();
                        m_tLocateADGroup.ADGROUPNAME.Clear();
                        dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderText = String.Format("{0}",
                        m_resourceManager.GetString("txtAdhocGroupMemberName"));
                        // The selection handler is called directly with null arguments, so it must
                        // not use sender or e.
                        dataGridViewAdhocGroupsInfo_SelectionChanged(null, null);
                    }
                }
            }
            catch (Exception exp)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());

            }
        }

        /// <summary>
        /// Refills the members table from the child rows of the group whose ID is in
        /// m_strHighlightedAdhocGrpID. Each member's GroupMember and MemberDisplayName are copied
        /// into m_tLocateADGroupMembers in the same order. With a null or empty ID, the table and
        /// lists stay empty.
        /// </summary>
        private void PopulateAdhocGroupMembers()
        {
            m_dtSelectedAdhocMembers.Rows.Clear();

            m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
            m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();

            if (String.IsNullOrEmpty(m_strHighlightedAdhocGrpID))
            {
                return;
            }

            // Find needs a primary key on LocalGroup and returns null when no row has the ID;
            // GetChildRows then throws, and the caller's inner catch logs it. Child rows are added
            // by ItemArray, so the AdhocParentChild relation's child table must have the column
            // layout of LocalGroupMembers.
            DataRow[] adhocGroupMemberRows = m_dsAdhocGroupsInfo.Tables["LocalGroup"].Rows.Find(m_strHighlightedAdhocGrpID).GetChildRows("AdhocParentChild");
            foreach (DataRow adhocMemberRow in adhocGroupMemberRows)
            {
                m_dtSelectedAdhocMembers.Rows.Add(adhocMemberRow.ItemArray);
                m_tLocateADGroupMembers.ADGROUPMEMBERS.Add(adhocMemberRow["GroupMember"].ToString());
                m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Add(adhocMemberRow["MemberDisplayName"].ToString());
            }

            // Marks the added rows unchanged, so the copy carries no pending changes.
            m_dtSelectedAdhocMembers.AcceptChanges();

            // For example, three child rows give the member name header followed by "(3)".
            dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderText = String.Format("{0} ({1})",
                        m_resourceManager.GetString("txtAdhocGroupMemberName"), m_dtSelectedAdhocMembers.Rows.Count);
            dataGridViewAdhocMembersInfo.Columns["ADGroupID"].Visible = false;
            dataGridViewAdhocMembersInfo.Columns["ClientType"].Visible = false;
            dataGridViewAdhocMembersInfo.Columns["ContactType"].Visible = false;
        }

        /// <summary>
        /// Commits the local group checkbox at once, so
        /// dataGridViewAdhocGroupsInfo_CellValueChanged runs on the click rather than when the cell
        /// loses focus.
        /// </summary>
        private void dataGridViewAdhocGroupsInfo_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewAdhocGroupsInfo.IsCurrentCellDirty)
                {
                    dataGridViewAdhocGroupsInfo.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }

            }
            catch (Exception exp)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());

            }

        }

        /// <summary>
        /// Commits the contact selection checkbox at once, so the ColumnContactsSelect values read
        /// by the menu actions are current.
        /// </summary>
        private void dataGridContactAndGroups_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridContactAndGroups.IsCurrentCellDirty)
                {
                    dataGridContactAndGroups.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }

            }
            catch (Exception exp)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, exp.ToString());
            }
        }

        /// <summary>
        /// Tracks exactly one selected contact on the map. m_tLocateMembers is read right after
        /// HandleSelectedContacts, which refreshes it from the contact grid.
        /// </summary>
        private void trackMemberToolStripItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                HandleSelectedContacts();

                // Zero contacts, or two or more, show the notice and stop before anything reaches
                // the map.
                if (m_tLocateMembers.MEMBERS.Count != 1)
                {
                    MessageBox.Show("Please select one contact for track", m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                TrackContact tPrefs = new TrackContact();
                // Only the MDN reaches the map, serialized as a one-element JSON array; the Name
                // set here isn't sent.
                tPrefs.MDN = m_tLocateMembers.MEMBERS[0].ToString();
                tPrefs.Name = m_tLocateMembers.NAME[0].ToString();
                // The map follows the tracked contact.
                m_tUIInterface.mapLocateNotification(m_JSONCreator.Serialize(new[] { tPrefs.MDN }));

                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception eX)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, eX.ToString());
                ExceptionManager.Instance.Display(eX.Message, eX, FormDisplayType.BOX);
            }

        }

        /// <summary>
        /// Creates a local group from the ticked contacts. HandleAdhocGroupCreation prepares the
        /// selection, and ValidaSelectedContacts judges it in AddAdhocMode. Each rejection shows
        /// its own message and writes an audit entry. Any result without its own case falls to
        /// default, which opens the AddAdhocGroup dialog.
        /// </summary>
        private void addToAdhocGroupsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFO, "Create New Local group clicked.");
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Create new local group clicked."));

                // The validation call takes only a mode, so it checks what
                // HandleAdhocGroupCreation prepared. That call comes first here and again after
                // each change to the selection.
                HandleAdhocGroupCreation();
                enumLocalGrpErrorCodes status = (enumLocalGrpErrorCodes) (m_intfModuleLoader.GetDBInterface().ValidaSelectedContacts(enumLocalGroupModes.AddAdhocMode));
                
                switch (status)
                {
                    case (enumLocalGrpErrorCodes.communication1to1ErrorCode):
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Create New Local Group Failed. Reason: " + status));
                        MessageBox.Show(strAddAdhocGroupMultipleSelectionRequired, m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    case  (enumLocalGrpErrorCodes.maxgrpReachedForClient):
                        // MaxAdhocGroups fills the placeholder in the limit message.
                        MessageBox.Show(String.Format(m_resourceManager.GetString("txtMaxAdhocGroupsLimit"), MaxAdhocGroups), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Create New Local Group Failed. Reason: " + status));
                        return;

                    case enumLocalGrpErrorCodes.SUOnly:
                        MessageBox.Show(m_resourceManager.GetString("txtCreateLG_SuContactsOnly"), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Create New Local Group Failed. Reason: " + status));
                        return;

                    case enumLocalGrpErrorCodes.mixedSelection:
                        // Repeats while the selection stays mixed. Each pass lists the ticked
                        // ClientType 7 rows and asks Yes or No. No ends the action. Yes unticks
                        // those rows, rebuilds the selection and validates again; a one-to-one
                        // result jumps straight to its message.
                        do
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Create New Local Group Failed. Reason: " + status));
                            // The casts expect every row to hold an int ClientType and a bool
                            // selection value; anything else throws to the outer catch.
                            var emergencyContacts = dataGridContactAndGroups.Rows.Cast<DataGridViewRow>().Where(x => (int)x.Cells["ClientType"].Value == 7 && (bool)x.Cells["ColumnContactsSelect"].Value).ToList();
                            var lstSuMembersNames = string.Empty;
                            foreach (DataGridViewRow item in emergencyContacts)
                            {
                                lstSuMembersNames = lstSuMembersNames + Environment.NewLine + item.Cells["DisplayName"].Value;
                            }
                            var mixedComSelmsg = MessageBox.Show(m_resourceManager.GetString("txtCreateLG_MixedContacts") + Environment.NewLine + lstSuMembersNames, m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            if (mixedComSelmsg == DialogResult.Yes)
                            {
                                foreach (DataGridViewRow item in emergencyContacts)
                                {
                                    item.Cells["ColumnContactsSelect"].Value = false;
                                }
                                // RefreshEdit reloads the current cell from its value, so the
                                // unticks stand before the selection is rebuilt.
                                dataGridContactAndGroups.RefreshEdit();

                                HandleAdhocGroupCreation();
                                status = (enumLocalGrpErrorCodes) (m_intfModuleLoader.GetDBInterface().ValidaSelectedContacts(enumLocalGroupModes.AddAdhocMode));
                                if (status == enumLocalGrpErrorCodes.communication1to1ErrorCode)
                                {
                                    goto case(enumLocalGrpErrorCodes.communication1to1ErrorCode);
                                }

                            }
                            else
                            {
                                return;
                            }
                        } while (status == enumLocalGrpErrorCodes.mixedSelection);

                        // After the loop, status holds the last validation result. Only these two
                        // results are routed to their messages; every other result goes to default
                        // and opens the dialog.
                        if (status == enumLocalGrpErrorCodes.individual1to1ContactSelected)
                        {
                            goto case(enumLocalGrpErrorCodes.individual1to1ContactSelected);
                        }

                        if (status == enumLocalGrpErrorCodes.maximumMemCountReached)
                        {
                            goto case(enumLocalGrpErrorCodes.maximumMemCountReached);
                        }

                        goto default;
                        
                    case enumLocalGrpErrorCodes.maximumMemCountReached:
                        MessageBox.Show(string.Format("{0} {1}", m_resourceManager.GetString("txtLocalGroupSelectionAdhocMaxMemLimit"), m_intfModuleLoader.GetEngineInterface().GetMaxAdhocGroupSize()), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add Local groups failure (max member limit reached) "));
                        return;

                    case enumLocalGrpErrorCodes.individual1to1ContactSelected:
                        MessageBox.Show(strAddAdhocGroupMultipleSelectionRequired, m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                         m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add Local groups failure (single member selected) "));
                        return;

                    default:
                        // ShowDialog blocks until the dialog closes. The dialog works in add mode
                        // from m_tDBAdhocInfoMessage.
                        m_frmAddAdhocGroup = new AddAdhocGroup(LocalGrpMode.ADD_ADHOC_MODE, m_tDBAdhocInfoMessage, m_resourceManager, m_tUIInterface);
                        DialogResult tDialogResult = m_frmAddAdhocGroup.ShowDialog();

                        // Any result other than Cancel counts as done. The group selection and the
                        // members table are cleared, and the tooltip count is read again.
                        if (tDialogResult != DialogResult.Cancel)
                        {
                            m_strSelectedAdhocGroup = null;

                            m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                            m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();

                            m_dtSelectedAdhocMembers.Rows.Clear();
                            m_dtSelectedAdhocMembers.AcceptChanges();

                            m_tLocateADGroup.ADGROUPID.Clear();
                            m_tLocateADGroup.ADGROUPNAME.Clear();

                            SetMyLocalGroupsToolTip = m_intfModuleLoader.GetDBInterface().RetrieveAdhocGroupCount().ToString();
                        }
                        // The EXIT entry is written only on this path; the early returns above
                        // skip it.
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        break;
                   
                }
            }
            catch (Exception eX)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, eX.ToString());
                ExceptionManager.Instance.Display(eX.Message, eX, FormDisplayType.BOX);
            }
            finally
            {
                // Runs on every exit, the early returns included, so the field never holds a
                // dialog after the handler ends.
                m_frmAddAdhocGroup = null;
            }
           
        }
        /// <summary>
        /// Adds the ticked contacts to an existing local group. Validation uses
        /// AddMembersToAdhocMode, which adds a rejection for an empty group list. Success reaches
        /// the noErr case, which opens the dialog; an unlisted result only logs a warning. Errors
        /// here are logged without a message box.
        /// </summary>
        private void addToMembersAdhocGroup_Click(object sender, EventArgs e)
        {
            try
            {
                
                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                HandleAdhocGroupCreation();
                m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add members to local groups clicked"));
                enumLocalGrpErrorCodes status = (enumLocalGrpErrorCodes) (m_intfModuleLoader.GetDBInterface().ValidaSelectedContacts(enumLocalGroupModes.AddMembersToAdhocMode));

                switch (status)
                {
                    case (enumLocalGrpErrorCodes.communication1to1ErrorCode):
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add members to local groups failure. Reason :" + status));
                        MessageBox.Show(strAddAdhocGroupMultipleSelectionRequired, m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;

                    case (enumLocalGrpErrorCodes.noLocalGroupsPresentInDB):
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add members to local groups failure. Reason :" + status));
                        MessageBox.Show(m_resourceManager.GetString("txtNolocalGroupsPresent"), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;

                    case enumLocalGrpErrorCodes.SUOnly:
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add members to local groups failure. Reason :" + status));
                        MessageBox.Show(m_resourceManager.GetString("txtAddMemberToLG_SuContactsOnly"), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;

                    case enumLocalGrpErrorCodes.mixedSelection:
                        do
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add members to local groups failure. Reason :" + status));
                            // Same selection of ticked ClientType 7 rows as in the create action,
                            // with the same cast expectations.
                            var SUmembers = dataGridContactAndGroups.Rows.Cast<DataGridViewRow>().Where(x => (int)x.Cells["ClientType"].Value == 7 && (bool)x.Cells["ColumnContactsSelect"].Value).ToList();
                            var lstSuMembersNames = string.Empty;
                            foreach (DataGridViewRow item in SUmembers)
                            {
                                lstSuMembersNames = lstSuMembersNames + Environment.NewLine + item.Cells["DisplayName"].Value;
                            }
                            var mixedComSelmsg = MessageBox.Show(m_resourceManager.GetString("txtAddMemberToLG_MixedContacts") + Environment.NewLine + lstSuMembersNames, m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                            if (mixedComSelmsg == DialogResult.Yes)
                            {
                                foreach (DataGridViewRow item in SUmembers)
                                {
                                    item.Cells["ColumnContactsSelect"].Value = false;
                                }
                              
                                dataGridContactAndGroups.RefreshEdit();
                                HandleAdhocGroupCreation();
                                // The reduced selection is validated again in add-members mode,
                                // as the first check in this handler is.
                                status = (enumLocalGrpErrorCodes)(m_intfModuleLoader.GetDBInterface().ValidaSelectedContacts(enumLocalGroupModes.AddMembersToAdhocMode));
                                // After the reduced selection is validated again, a one-to-one
                                // result or an only-ClientType-7 result jumps to its message and
                                // ends the action.
                                if (status == enumLocalGrpErrorCodes.communication1to1ErrorCode)
                                {
                                    goto case(enumLocalGrpErrorCodes.communication1to1ErrorCode);
                                }
                                else if (status == enumLocalGrpErrorCodes.SUOnly)
                                {
                                    goto case(enumLocalGrpErrorCodes.SUOnly);
                                }                               
                            }
                            else
                            {
                                return;
                            }
                        } while (status == enumLocalGrpErrorCodes.mixedSelection);

                        // Once the selection is no longer mixed, control goes to noErr and the
                        // dialog opens.
                        goto case(enumLocalGrpErrorCodes.noErr);

                    case enumLocalGrpErrorCodes.maximumMemCountReached:
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.APP_EVENT, Direction.NONE, "Add members to local groups failure. Reason :" + status));
                        MessageBox.Show(string.Format("{0} {1}", m_resourceManager.GetString("txtLocalGroupSelectionAdhocMaxMemLimit"), m_intfModuleLoader.GetEngineInterface().GetMaxAdhocGroupSize()), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;

                    // default sits before noErr and only logs. noErr is reached either by its own
                    // value or by the jump above.
                    default:
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.WARN, "Unknown event type received while Add member to local group. Type : " + status);
                        break;

                    case enumLocalGrpErrorCodes.noErr:
                        // The same dialog is opened in add-members mode, with the same message
                        // object as in the create action.
                        m_frmAddAdhocGroup = new AddAdhocGroup(LocalGrpMode.ADD_MEMEBERS_MODE, m_tDBAdhocInfoMessage, m_resourceManager, m_tUIInterface);

                        DialogResult tDialogResult = m_frmAddAdhocGroup.ShowDialog();

                        // A result other than Cancel clears the group selection, the locate lists
                        // and the members table, as in the create action.
                        if (tDialogResult != DialogResult.Cancel)
                        {
                            m_strSelectedAdhocGroup = null;

                            m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                            m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();

                            m_dtSelectedAdhocMembers.Rows.Clear();
                            m_dtSelectedAdhocMembers.AcceptChanges();

                            m_tLocateADGroup.ADGROUPID.Clear();
                            m_tLocateADGroup.ADGROUPNAME.Clear();
                        }

                        m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        break;

                }
            }
            catch (Exception eX)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, eX.ToString());
            }
            finally{
                // Clears the dialog reference on every exit, the early returns included.
                m_frmAddAdhocGroup = null;
            }
        }


    }
}
