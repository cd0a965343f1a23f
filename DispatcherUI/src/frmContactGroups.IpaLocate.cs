/*
 * Handles the contact window's Send IPA, Locate, local-group delete, name filter and header check
 * box. Every action first rebuilds the shared selection lists (m_tLocateMembers, m_tLocateGroups,
 * selectedGroup) from the data interface's checked contacts and m_dictGroupIDToCheckState, then
 * validates that selection before calling m_tUIInterface. Local-group selection lives in
 * m_tLocateADGroup and is written back onto grid check boxes after filtering. The contacts grid
 * runs in virtual mode: cells are fetched through CellValueNeeded and user ticks go back through
 * CellValuePushed, while the header check box mirrors the all, none or some state the data
 * interface reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using System.Linq;
using System.Text;
using System.Reflection;

using ModuleLoader;
using CommonInterfaceInfrastructure;
using DravaVel;
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing;

namespace DispatcherUI
{
    public partial class frmContactGroups : DockContent
    {
        private void LocalGroupDeleteMembers_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.LOCAL_GROUPS, Direction.IGNORE, "Delete local groups clicked"));
                try
                {
                    // Loads the checked contacts into m_tDBAdhocInfoMessage before the dialog
                    // opens, so the dialog gets the current contact selection along with the group
                    // id and name.
                    this.HandleAdhocGroupCreation();
                    // Deletion needs exactly one selected local group: one opens the dialog, zero
                    // or two or more only show an error and write an audit line.
                    if (m_tLocateADGroup.ADGROUPID.Count == 1)
                    {
                        // This is an unboxing cast, so the stored id must be a boxed long; a boxed
                        // int or a string throws InvalidCastException, which the inner catch
                        // reports as critical.
                        m_tDBAdhocInfoMessage.m_strADGroupID = (long)m_tLocateADGroup.ADGROUPID[0];
                        m_tDBAdhocInfoMessage.m_strADGroupName = m_tLocateADGroup.ADGROUPNAME[0].ToString();
                        m_frmAddAdhocGroup = new AddAdhocGroup(LocalGrpMode.DELETE, m_tDBAdhocInfoMessage, m_resourceManager, m_tUIInterface);
                        DialogResult result = m_frmAddAdhocGroup.ShowDialog();
                        // Any close other than Cancel counts as done, and all local-group
                        // selection state is then reset: the selected group, its member lists, the
                        // member table and the ticked row.
                        if (!(m_frmAddAdhocGroup.DialogResult == DialogResult.Cancel))
                        {
                            m_strSelectedAdhocGroup = null;
                            m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                            m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();
                            m_dtSelectedAdhocMembers.Rows.Clear();
                            // AcceptChanges after the clear leaves the emptied table with no
                            // pending deletions.
                            m_dtSelectedAdhocMembers.AcceptChanges();
                            // The checked row is unticked, whichever it is (none when the grid is empty). Only a
                            // ticked cell is written: each write raises CellValueChanged.
                            foreach (DataGridViewRow row in dataGridViewAdhocGroupsInfo.Rows)
                                if (true.Equals(row.Cells["chkBoxSelectedAdhocGroup"].Value))
                                    row.Cells["chkBoxSelectedAdhocGroup"].Value = false;
                            // The selection lists are cleared after the grid rows are unticked;
                            // handlers reacting to those ticks therefore still see the old lists.
                            m_tLocateADGroup.ADGROUPID.Clear();
                            m_tLocateADGroup.ADGROUPNAME.Clear();
                            // Restores the member column header to its plain resource text,
                            // dropping any group-specific caption it had.
                            dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderText = String.Format("{0}", m_resourceManager.GetString("txtAdhocGroupMemberName"));
                        }
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    }
                    else if (m_tLocateADGroup.ADGROUPID.Count == 0)
                    {
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.LOCAL_GROUPS, Direction.IGNORE, "Add modify local groups failure (No group selected)"));
                        MessageBox.Show(m_resourceManager.GetString("txtSelectAtleastOneLocalGroup"), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_tUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.LOCAL_GROUPS, Direction.IGNORE, "Add modify local groups failure (Multiple groups selected)"));
                        MessageBox.Show(m_resourceManager.GetString("txtSelectOnlyOneLocalGroup"), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                catch (Exception exception)
                {
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, " " + exception.ToString());
                    // The inner catch shows errors to the user; the outer catch only logs,
                    // covering failures in logging or in the error display itself.
                    Dispatcher.Exception.ExceptionManager.Instance.Display(exception.Message, exception, Dispatcher.Exception.FormDisplayType.Critical);
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
            }
            finally
            {
                // Runs on every path, so the dialog reference is never held after the click ends,
                // whether it was shown or not.
                m_frmAddAdhocGroup = null;
            }
        }

        private void dataGridContactAndGroups_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Any cell edit in the contacts grid recomputes the header check box, so it keeps
                // matching the mix of checked contacts.
                this.HandleHeaderCheckBoxState();
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
            }
        }

        /// <summary>
        /// Decides whether Send IPA may continue, because IPA goes to a single contact and never to
        /// a group. Returns true only when contacts are selected with no groups, or when contacts
        /// and groups are mixed on the Contacts tab and the user agrees to drop the groups. Every
        /// other case returns false, sometimes after an offer to clear the selection.
        /// </summary>
        private bool PreValidateSendIPA()
        {
            bool bRet = true;
            //update contact and group lists.
            this.HandleSelectedContacts();
            if (m_tLocateMembers.MEMBERS.Count == 0 && m_tLocateADGroup.ADGROUPID.Count == 0 && m_dictGroupIDToCheckState.Count == 0 && selectedGroup == null)
            {
                MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_EmptySelection_mBox"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }

            // Only groups are selected: the user may clear them, but the send is stopped either
            // way and has to be started again.
            if (m_tLocateMembers.MEMBERS.Count == 0 && (m_tLocateADGroup.ADGROUPID.Count != 0 || m_dictGroupIDToCheckState.Count != 0 || selectedGroup != null))
            {
                if (DialogResult.Yes == MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_GroupsNotSupported_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    //Clean group/contact List.
                    UnselectBCG();
                    UnselectGroup();
                    UnselectADGroup();
                }

                return false;
            }
            else if (m_tLocateMembers.MEMBERS.Count > 0 && (m_tLocateADGroup.ADGROUPID.Count != 0 || m_dictGroupIDToCheckState.Count != 0 || selectedGroup != null))
            {
                if (tabCntrlContactsGroups.SelectedTab == tabPageContacts)
                {
                    if (DialogResult.Yes == MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_MixedSelection_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // The lists are rebuilt before the groups are cleared, so the contact list
                        // is current when true is returned.
                        this.HandleSelectedContacts();
                        //Clean group/contact List.
                        UnselectGroup();
                        UnselectADGroup();
                        UnselectBCG();
                        return true;
                    }
                    else
                        return false;
                }
                else if (tabCntrlContactsGroups.SelectedTab == tabPageGroups || tabCntrlContactsGroups.SelectedTab == tabPageMyLocalGroup
                    || tabCntrlContactsGroups.SelectedTab == tabPageBroadcastGroups)
                {
                    // On a group tab, agreeing clears contacts and groups alike, so nothing is
                    // left to send and false is returned.
                    if (DialogResult.Yes == MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_GrpTab_MixedSelection_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        //Clean group/contact List.
                        UnselectAllContacts();
                        UnselectBCG();
                        UnselectGroup();
                        UnselectADGroup();
                    }
                    return false;
                }
                else
                {
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Send IPA Failed: Unknown Tab selected.");
                    return false;
                }
            }
            // Reached with contacts selected and no group of any kind.
            return bRet;
        }

        private void btnIPA_Click(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            string strAudit = string.Empty;
            // This audit line is written on every click, before validation, with an empty detail
            // text.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_intfModuleLoader.GetAuditString("Contacts", AuditType.SEND_IPA, Direction.OUTGOING, strAudit));
            try
            {
                if (!PreValidateSendIPA())
                {
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Send IPA Failed : Pre Validation failed.");
                    return;
                }

                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Send IPA : Prevalidation completed.");
                // Rebuilt again because pre-validation may have called the Unselect methods, which
                // leaves the cached lists out of date.
                this.HandleSelectedContacts();
                // One checked contact sends straight away from the Contacts tab. On a group tab
                // the user must first confirm, since the contact was picked on another tab.
                if (m_tLocateMembers.MEMBERS.Count == 1)
                {
                    if (tabCntrlContactsGroups.SelectedTab == tabPageContacts)
                    {
                        // The member key (the contact's number, as logged below) is sent as a
                        // string.
                        m_tUIInterface.sendIPA(m_tLocateMembers.MEMBERS[0].ToString());
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, "Sent IPA request to Server. Mdn : " + m_tLocateMembers.MEMBERS[0].ToString());
                    }
                    else if (tabCntrlContactsGroups.SelectedTab == tabPageGroups || tabCntrlContactsGroups.SelectedTab == tabPageMyLocalGroup || tabCntrlContactsGroups.SelectedTab == tabPageBroadcastGroups)
                    {
                        if (DialogResult.Yes == MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_SelectedContact_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            m_tUIInterface.sendIPA(m_tLocateMembers.MEMBERS[0].ToString());
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, "Sent IPA request to Server. Mdn : " + m_tLocateMembers.MEMBERS[0].ToString());
                        }
                        else
                        {
                            m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Sent IPA Failed : user selected NO option when select contact and send IPA from groups Tab. ");
                            return;
                        }
                    }
                    else
                    {
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Send IPA Failed : Unknown Tab selected.");
                        return;
                    }

                }
                else if (m_tLocateMembers.MEMBERS.Count > 1)
                {
                    if (DialogResult.Yes == MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_MultipleContacts_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        //Clean group/contact List.
                        UnselectAllContacts();
                        UnselectBCG();
                        UnselectGroup();
                        UnselectADGroup();
                    }
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Send IPA Failed : More than one contact selected.");
                    return;
                }
                else
                {
                    // Reached if the rebuilt list is empty, for example when the selection was
                    // cleared during pre-validation.
                    MessageBox.Show(this, m_resourceManager.GetString("txtSendIPA_EmptySelection_mBox"), m_resourceManager.GetString("txtMessageBoxCaptionIPA"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    strAudit = "IPA button clicked : Failure contact selection empty";
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_intfModuleLoader.GetAuditString("Contacts", AuditType.SEND_IPA, Direction.OUTGOING, strAudit));
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelInfo, "Send IPA Failed : Empty contact selection.");
                    return;
                }
                // Only the single-contact path that sent successfully reaches this exit log; every
                // other branch has returned already.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.Message, exception, Dispatcher.Exception.FormDisplayType.Critical);
            }
        }

        /// <summary>
        /// Rebuilds the shared selection from the data layer. Members and names come from contacts
        /// whose checked flag is set, and the two lists stay index-aligned. Group ids are every key
        /// of m_dictGroupIDToCheckState, whatever its bool value. selectedGroup is re-read as well.
        /// m_tLocateADGroup is left untouched, because local-group selection is kept by the grid
        /// handlers.
        /// </summary>
        private void HandleSelectedContacts()
        {
            m_tLocateMembers.MEMBERS.Clear();
            m_tLocateMembers.NAME.Clear();
            m_tLocateGroups.GROUPID.Clear();

            foreach (KeyValuePair<string, CContactParams> entry in m_intfModuleLoader.GetDBInterface().GetSelectedContacts())
            {
                if (entry.Value.bIsContactChecked)
                {
                    m_tLocateMembers.MEMBERS.Add(entry.Key);
                    m_tLocateMembers.NAME.Add(entry.Value.strContactName);
                }
            }

            // Keys are added whether their value is true or false, so an entry counts as selected
            // only by being present.
            foreach (KeyValuePair<string, bool> entry in m_dictGroupIDToCheckState)
            {
                m_tLocateGroups.GROUPID.Add(entry.Key);
            }

            selectedGroup = m_intfModuleLoader.GetDBInterface().GetSelecctedBroadCastGroup();
        }

        /// <summary>
        /// Replaces the contact members of m_tDBAdhocInfoMessage with the currently checked
        /// contacts, each marked as selected.
        /// </summary>
        private void HandleAdhocGroupCreation()
        {
            m_tDBAdhocInfoMessage.Contacts.ContactMembers.Clear();

            foreach (KeyValuePair<string, CContactParams> entry in m_intfModuleLoader.GetDBInterface().GetSelectedContacts())
            {
                if (entry.Value.bIsContactChecked)
                {
                    // A new object is needed for each contact: the list holds references, so
                    // reusing one instance would make every entry show the last contact.
                    m_tSelectedMember = new CSelectedMember();
                    m_tSelectedMember.MEMBER = entry.Key;
                    m_tSelectedMember.NAME = entry.Value.strContactName;
                    m_tSelectedMember.IsSelected = true;
                    m_tDBAdhocInfoMessage.Contacts.ContactMembers.Add(m_tSelectedMember);
                }
            }
        }

        /// <summary>
        /// Precondition: column 0 of the row must be a DataGridViewCheckBoxCell. Any other cell
        /// type makes chk null and the next line throws. A null value counts as unchecked, and a
        /// non-null value must be a bool for the cast.
        /// </summary>
        private bool ValidateAdhocRowCheck(DataGridViewRow row)
        {
            DataGridViewCheckBoxCell chk = row.Cells[0] as DataGridViewCheckBoxCell;
            if (chk.Value != null && (bool)chk.Value == true)
            {
                return true;
            }
            return false;
        }

        private void btnLocate_Click(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_intfModuleLoader.GetAuditString("Contacts", AuditType.LOCATE, Direction.OUTGOING, "Locate button clicked"));
                // The selection lists must be rebuilt before ValidateCanLocate reads them.
                this.HandleSelectedContacts();
                if (ValidateCanLocate())
                {
                    // Copied into a new ArrayList so the removals below don't change the shared
                    // member list.
                    ArrayList locateContacts = new ArrayList(m_tLocateMembers.MEMBERS);
                    // Scans every local-group row. The members of the selected local group are
                    // added only if at least one row is still ticked, so stale member lists from
                    // an unticked group are ignored.
                    bool bAdhocGroupCheckbChecked = dataGridViewAdhocGroupsInfo.Rows.Cast<DataGridViewRow>().Where(x => ValidateAdhocRowCheck(x)).Count() > 0 ? true : false;
                    if (bAdhocGroupCheckbChecked)
                    {
                        // local group members are added only when a local group row is checked.
                        locateContacts.AddRange(m_tLocateADGroupMembers.ADGROUPMEMBERS);
                    }

                    // now verify against external list....

                    List<CDBContactMessage> externalContacts = m_intfModuleLoader.GetDBInterface().GetExternalContacts(locateContacts.ToArray().ToList<Object>());

                    // Removes external contacts by MDN from the locate list. ArrayList.Remove
                    // matches with Equals and drops only the first match, so a number added twice
                    // (as a contact and as a group member) keeps one copy.
                    foreach (CDBContactMessage thisContact in externalContacts)
                    {
                        locateContacts.Remove(thisContact.m_strMDN);
                    }

                    // Contacts and groups are each serialized to JSON and passed to the interface
                    // together, so one request covers both.
                    string contactGroups = m_JSONCreator.Serialize(m_tLocateGroups.GROUPID);
                    string contacts = m_JSONCreator.Serialize(locateContacts);
                    locateContacts.Clear();
                    m_tUIInterface.mapLocateUserGroup(contacts, contactGroups);
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.Message, exception, Dispatcher.Exception.FormDisplayType.Critical);
            }
        }

        /// <summary>
        /// Gatekeeper for Locate, checked in order. A broadcast group alongside other selections
        /// shows a notice and returns true, so the rest is located without the final interface
        /// validation. A broadcast group alone is refused. An empty selection is refused. Anything
        /// else is decided by ValidateContactsForLocation.
        /// </summary>
        private bool ValidateCanLocate()
        {
            if (m_tLocateADGroup.ADGROUPID.Count != 0 || m_tLocateMembers.MEMBERS.Count != 0 || m_dictGroupIDToCheckState.Count != 0)
            {
                if (selectedGroup != null)
                {
                    MessageBox.Show(this, m_resourceManager.GetString("txtBCGNoLoctProcedOtherLoct"), m_resourceManager.GetString("txtMessageBoxCaptionLocate"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_intfModuleLoader.GetAuditString("Contacts", AuditType.LOCATE, Direction.OUTGOING, "Locate failure : Broadcast groups cannot be located"));
                    // Returning true here skips ValidateContactsForLocation for the other
                    // selections.
                    return (true);
                }
            }

            // Reached with a broadcast group only when nothing else is selected.
            if (selectedGroup != null)
            {
                MessageBox.Show(this, m_resourceManager.GetString("txtBroadcastGroupsCannotBeLocated"), m_resourceManager.GetString("txtMessageBoxCaptionLocate"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_intfModuleLoader.GetAuditString("Contacts", AuditType.LOCATE, Direction.OUTGOING, "Locate failure : Broadcast groups cannot be located"));
                return false;
            }

            // By this point selectedGroup is already null, so only the three counts decide this
            // check.
            if (m_tLocateADGroup.ADGROUPID.Count == 0 && m_tLocateMembers.MEMBERS.Count == 0 && m_dictGroupIDToCheckState.Count == 0 && selectedGroup == null)
            {
                MessageBox.Show(this, m_resourceManager.GetString("txtMessageBoxContactsLocateSelectionEmpty"), m_resourceManager.GetString("txtMessageBoxCaptionLocate"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelAudit, m_intfModuleLoader.GetAuditString("Contacts", AuditType.LOCATE, Direction.OUTGOING, "Locate failure : No contacts selected"));
                return false;
            }

            // The ArrayLists are turned into List<object> because that is what the validation call
            // takes.
            return m_tUIInterface.ValidateContactsForLocation(m_tLocateMembers.MEMBERS.ToArray().ToList<Object>(), m_tLocateGroups.GROUPID.ToArray().ToList<Object>(), m_tLocateADGroup.ADGROUPID.ToArray().ToList<Object>());
        }

        private void txtBoxFilterName_TextChanged(object sender, EventArgs e)
        {
            // The text is trimmed, so a filter of spaces alone counts as empty.
            string strFilteredChar = txtBoxFilterName.Text.Trim();

            try
            {
                // Each of these early returns skips a reload when the active tab has no stored
                // filter and the new text is also empty; for example, typing a single space on an
                // unfiltered tab changes nothing.
                if (tabCntrlContactsGroups.SelectedTab == tabPageContacts && string.IsNullOrEmpty(m_strTabContacts) && string.IsNullOrEmpty(strFilteredChar))
                {
                    return;
                }

                if (tabCntrlContactsGroups.SelectedTab == tabPageGroups && string.IsNullOrEmpty(m_strTabGroups) && string.IsNullOrEmpty(strFilteredChar))
                {
                    return;
                }

                if (tabCntrlContactsGroups.SelectedTab == tabPageMyLocalGroup && string.IsNullOrEmpty(m_strTabLocalGroups) && string.IsNullOrEmpty(strFilteredChar))
                {
                    return;
                }

                if (tabCntrlContactsGroups.SelectedTab == tabPageBroadcastGroups && string.IsNullOrEmpty(_broadcastFilter) && string.IsNullOrEmpty(strFilteredChar))
                {
                    return;
                }

                // Each tab keeps its own filter field, so the other tabs keep their filters when
                // this tab's filter changes.
                if (tabCntrlContactsGroups.SelectedTab == tabPageContacts)
                {
                    m_strTabContacts = strFilteredChar;
                    //Total Contacts after filter
                    m_nTotalContacts = m_intfModuleLoader.GetDBInterface().ContactsDataRetreiverCount(m_strTabContacts);
                    //Set visibility of header checkbox
                    HandleCheckBoxColumnVisibility();
                    // While the row count is reset, both the flag and the detached handler stop
                    // the virtual grid from asking the data layer for rows of the old filter.
                    // Setting RowCount to 0 first drops every existing row, so all rows are
                    // fetched afresh.
                    _isContactCellValueneededEnabled = false;
                    dataGridContactAndGroups.CellValueNeeded -= new DataGridViewCellValueEventHandler(dataGridContactAndGroups_CellValueNeeded);
                    dataGridContactAndGroups.RowCount = 0;
                    dataGridContactAndGroups.RowCount = m_nTotalContacts;
                    // Handler and flag come back only after the new count is set; Refresh then
                    // pulls values through CellValueNeeded with the new filter.
                    dataGridContactAndGroups.CellValueNeeded += new DataGridViewCellValueEventHandler(dataGridContactAndGroups_CellValueNeeded);
                    _isContactCellValueneededEnabled = true;
                    dataGridContactAndGroups.Refresh();
                    //Set Header CheckBox state
                    HandleHeaderCheckBoxState();
                }
                else if (tabCntrlContactsGroups.SelectedTab == tabPageGroups)
                {
                    // Only the count of the virtual group-name grid changes; its rows are supplied
                    // by its own value handler.
                    m_strTabGroups = strFilteredChar;
                    //Total Groups after filter
                    m_nTotlalGroups = m_intfModuleLoader.GetDBInterface().GroupsDataRetreiverCount(m_strTabGroups);
                    dataGridViewGroupName.RowCount = m_nTotlalGroups;
                    dataGridViewGroupMembers.Refresh();
                }
                else if (tabCntrlContactsGroups.SelectedTab == tabPageMyLocalGroup)
                {
                    m_strTabLocalGroups = strFilteredChar;
                    if (!String.IsNullOrEmpty(strFilteredChar))
                    {
                        // Case-insensitive substring match on ADGroupName. For example, the filter
                        // "ops" keeps "Field Ops" and "OPS-North".
                        var valAdHocGroupInfo = m_dsAdhocGroupsInfo.Tables["LocalGroup"].AsEnumerable().
                        Where(a => a["ADGroupName"].ToString().ToLower().Contains(m_strTabLocalGroups.ToLower()));
                        // Where on a DataTable's rows yields an EnumerableRowCollection<DataRow>,
                        // so this cast succeeds and AsDataView turns the filtered rows into a
                        // bindable view.
                        DataView dataViewObject = (valAdHocGroupInfo as EnumerableRowCollection<DataRow>).AsDataView<DataRow>();
                        dataGridViewAdhocGroupsInfo.DataSource = dataViewObject;
                        // Rebinding rebuilds the grid rows, so their tick marks are set again from
                        // m_tLocateADGroup.
                        RestoreADGroupValues();
                    }
                    else
                    {
                        // An empty filter rebinds the whole table through its default view.
                        dataGridViewAdhocGroupsInfo.DataSource = m_dsAdhocGroupsInfo.Tables["LocalGroup"].DefaultView;
                        RestoreADGroupValues();
                    }
                }
                else if (tabCntrlContactsGroups.SelectedTab == tabPageBroadcastGroups)
                {
                    _broadcastFilter = strFilteredChar;
                    // The broadcast tab stores its filter and reloads through
                    // UpdateBroadcastGroups.
                    UpdateBroadcastGroups();
                }
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.Message, exception, Dispatcher.Exception.FormDisplayType.Critical);
            }
        }

        /// <summary>
        /// Sets each local-group row's check box from m_tLocateADGroup, so ticks survive filtering
        /// and rebinding. m_IsFilteringInProcess is true only while these writes run.
        /// </summary>
        private void RestoreADGroupValues()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
            m_IsFilteringInProcess = true;
            foreach (DataGridViewRow row in dataGridViewAdhocGroupsInfo.Rows)
            {
                // Contains uses Equals, so the cell value must be the same type as the stored id
                // (a boxed long matches a long, not an int) for the row to show as ticked.
                if (m_tLocateADGroup.ADGROUPID.Contains(row.Cells["ADGroupID"].Value))
                {
                    row.Cells[0].Value = true;
                }
                else
                {
                    row.Cells[0].Value = false;
                }
            }
            // Refreshes the cell being edited so it shows the value written above rather than its
            // pending edit value.
            dataGridViewAdhocGroupsInfo.RefreshEdit();
            m_IsFilteringInProcess = false;
            m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelDebug, " " + "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }

        //Function to create a header checkbox and place it on top of Checkbox column
        private void AddHeaderCheckBox()
        {
            // A fixed 15x15 box, added as a child of the grid so its location uses grid
            // coordinates. It starts hidden, and the paint handler below keeps placing it over the
            // header.
            m_headerCheckBox = new CheckBox();
            m_headerCheckBox.Size = new Size(15, 15);
            dataGridContactAndGroups.Controls.Add(m_headerCheckBox);
            m_headerCheckBox.Visible = false;
        }
        private void dataGridContactAndGroups_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Row -1 is the header row, so this fires whenever the header of column 0 is
                // painted. Because resizing, scrolling and sorting repaint that header, the box
                // follows it.
                if (e.RowIndex == -1 && e.ColumnIndex == 0)
                {
                    ResetHeaderCheckBoxLocation(e.ColumnIndex, e.RowIndex);
                }
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
            }
        }
        //Function to reset the location of header checkbox on cursor position - Resizing/DataSort
        private void ResetHeaderCheckBoxLocation(int ColumnIndex, int RowIndex)
        {
            // true asks for the cut-off rectangle, so only the visible part of the header cell is
            // used.
            Rectangle rect = dataGridContactAndGroups.GetCellDisplayRectangle(ColumnIndex, RowIndex, true);
            Point checkboxlocation = new Point();
            // Centres the box using integer division, then shifts it 1 pixel. For example, a cell
            // at X 0 and 41 wide gives 0 + (41 - 15) / 2 + 1 = 14.
            checkboxlocation.X = rect.Location.X + (rect.Width - m_headerCheckBox.Width) / 2 + 1;
            checkboxlocation.Y = rect.Location.Y + (rect.Height - m_headerCheckBox.Height) / 2 + 1;
            m_headerCheckBox.Location = checkboxlocation;
        }
        //Header CheckBox Click 
        private void HeaderCheckBox_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The sender is the header box itself, and its Checked value is already toggled
                // when the click arrives.
                HeaderCheckBoxClick((CheckBox)sender);
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
            }
        }
        private void HeaderCheckBoxClick(CheckBox HCheckBox)
        {
            // Clearing the current cell ends any edit in progress, so a half-edited check box
            // can't overwrite the bulk change made next.
            dataGridContactAndGroups.CurrentCell = null;

            // The data layer checks or unchecks every contact that matches the current filter;
            // Refresh then re-reads the check cells through CellValueNeeded.
            m_intfModuleLoader.GetDBInterface().ContactsHeaderCheckBoxClicked(HCheckBox.Checked, m_strTabContacts);
            dataGridContactAndGroups.Refresh();
            // Row selection follows the check state: all rows are highlighted when checked, none
            // when unchecked.
            if (HCheckBox.Checked)
                dataGridContactAndGroups.SelectAll();

            else
                dataGridContactAndGroups.ClearSelection();
        }
        //Check or uncheck all Contacts based on the input arg bool
        private void HeaderCheckBoxClick(bool isSelected)
        {
            dataGridContactAndGroups.CurrentCell = null;

            m_intfModuleLoader.GetDBInterface().ContactsHeaderCheckBoxClicked(isSelected, m_strTabContacts);
            dataGridContactAndGroups.Refresh();

            if (isSelected)
                dataGridContactAndGroups.SelectAll();

            else
                dataGridContactAndGroups.ClearSelection();
        }

        public void HandleHeaderCheckBoxState()
        {
            // The data layer reports 1 when every filtered contact is checked, 0 when none is, and
            // 2 when only some are. Any other value leaves the box as it is.
            int CheckedState = m_intfModuleLoader.GetDBInterface().DetermineHeaderCheckboxState(m_strTabContacts);
            switch (CheckedState)
            {
                case 1:
                    //Contacts are Fully Checked
                    m_headerCheckBox.Checked = true;
                    m_headerCheckBox.CheckState = CheckState.Checked;
                    break;
                case 0:
                    //Contacts are not Checked
                    m_headerCheckBox.Checked = false;
                    m_headerCheckBox.CheckState = CheckState.Unchecked;
                    break;
                case 2:
                    //Contacts are in Indetermined State
                    m_headerCheckBox.Checked = true;
                    m_headerCheckBox.CheckState = CheckState.Indeterminate;
                    break;
                default:
                    break;
            }
            // Repaints the grid, which also moves the header box again through CellPainting.
            dataGridContactAndGroups.Refresh();
        }
        private void dataGridContactAndGroups_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // Runs only while the flag is set and the row is inside the current filtered
                // total, so requests for rows left over from an old count are ignored.
                if (_isContactCellValueneededEnabled && e.RowIndex < m_nTotalContacts && e.ColumnIndex >= 0)
                {
                    // Grid column 0 is the check box and maps to data column -1, so each other
                    // grid column reads the data column one lower. Sort column, sort order and
                    // filter are passed along so row indexes match the sorted, filtered view.
                    object cellValue = m_intfModuleLoader.GetDBInterface().ContactsDataRetreiver(e.RowIndex, e.ColumnIndex - 1, m_strContactsSortColumn, m_strContactsSortOrder, m_strTabContacts);
                    if (cellValue != null)
                    {
                        e.Value = cellValue;

                        // Only column 0 holds a bool. A checked contact's row is also selected, so
                        // its highlight follows its check mark on every fetch.
                        if (e.ColumnIndex == 0 && (Boolean)e.Value == true)
                        {
                            if (dataGridContactAndGroups.Rows[e.RowIndex].Selected != true)
                            {
                                dataGridContactAndGroups.Rows[e.RowIndex].Selected = true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        // value of the check box is changed
        private void dataGridContactAndGroups_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            // Only column 0 is pushed back. The number is read from the row's ContactMDN cell, the
            // new state is stored in the data layer, and lstHighlightedContacts is kept in step.
            try
            {
                if (e.ColumnIndex == 0)
                {
                    bool IsChecked = (bool)e.Value;
                    string strContactNumber = (string)dataGridContactAndGroups.Rows[e.RowIndex].Cells["ContactMDN"].Value;

                    m_intfModuleLoader.GetDBInterface().ContactCheckboxState(strContactNumber, IsChecked);

                    if (IsChecked)
                    {
                        // The checks before Add and Remove keep each number in the highlight list
                        // at most once.
                        if (!lstHighlightedContacts.Contains(strContactNumber))
                            lstHighlightedContacts.Add(strContactNumber);
                    }
                    else
                    {
                        if (lstHighlightedContacts.Contains(strContactNumber))
                            lstHighlightedContacts.Remove(strContactNumber);
                    }

                }
            }
            catch (Exception exception)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.LogLevelError, exception.ToString());
            }
        }
    }
}
