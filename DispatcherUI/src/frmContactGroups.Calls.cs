/*
 * Turns the selections on the contacts, groups, local group and broadcast tabs into call requests,
 * and shows call and IPA results as taskbar notices. btnCall_Click checks that no call is in
 * progress and refreshes the selection through HandleSelectedContacts. It then sends control to
 * one of four Make*Call methods, chosen by the active tab. Each of those methods offers to clear
 * selections held on the other tabs through the Unselect* helpers, reads the selection again,
 * builds a request details object and passes it to CallStateManager.Instance.InitiateCall. They
 * share state through the m_tLocate* collections, m_dictGroupIDToCheckState and selectedGroup. The
 * public handlers react to call and IPA outcomes, and most methods log any exception and pass it
 * to ExceptionManager instead of letting it propagate.
 */
using System;
using System.Windows.Forms;
using System.Media;
using System.Collections.Generic;
using System.Reflection;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;
using Dispatcher.Exception;
using System.Resources;
using DravaVel;
using CustomUIControls;
using System.Data;
using System.Linq;

namespace DispatcherUI
{
    /// <summary>
    /// Group List form. This form has two tabs for contacts and groups
    /// </summary>
    public partial class frmContactGroups : DockContent
    {
        /// <summary>
        /// Make One-To-One call to all the selected contact. If only 1 contact is selected
        /// One-To-One call is initiated else One-To-Many call is initiated.
        /// </summary>
        private void MakeOnetoOneCall()
        {
            // Any exception from the prompts, the selection refresh or InitiateCall is caught
            // below, so it never reaches btnCall_Click's own catch block.
            try
            {
                // ENTER and EXIT entries bracket the method, but the early returns inside the try
                // leave without the EXIT entry.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                //Collect all the required details and initiate one-1 call
                if ((null != selectedGroup) || (m_tLocateGroups.GROUPID.Count > 0) || (m_tLocateADGroup.ADGROUPID.Count > 0))
                {
                    // A selection on another tab (the broadcast group in selectedGroup, group IDs
                    // or local group IDs) triggers a Yes/No prompt. Yes clears those selections
                    // and goes on; No returns with everything still selected and no call made.
                    DialogResult tDialogResult = System.Windows.Forms.MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_MixedSelection_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (tDialogResult == DialogResult.Yes)
                    {
                        // Checked contacts are kept; only the other tabs' selections are dropped,
                        // so the call goes to the checked contacts alone.
                        UnselectBCG();
                        UnselectGroup();
                        UnselectADGroup();
                    }
                    else
                    {
                        return;
                    }
                }

                // Runs after the clearing, so the member count checked next is read from whatever
                // state HandleSelectedContacts leaves in m_tLocateMembers.
                HandleSelectedContacts();
                if (m_tLocateMembers.MEMBERS.Count == 0)
                {
                    MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyContactSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The member count picks the call type: exactly one member gives a one-to-one
                // request, and two or more give an adhoc request for the whole list. For example,
                // three checked contacts build an AdhocCallReqDetails whose MdnList holds three
                // entries.
                if (1 == m_tLocateMembers.MEMBERS.Count)
                {
                    OneToOneCallReqDetails details = new OneToOneCallReqDetails();
                    // The single member's MDN comes from the ToString of the first list element,
                    // while NameList is passed as the whole name list.
                    details.MDN = m_tLocateMembers.MEMBERS[0].ToString();
                    details.NameList = m_tLocateMembers.NAME;
                    details.SourceID = MakeCallSource.CONTACTS_TAB;
                    CallStateManager.Instance.InitiateCall(details);
                }
                else
                {
                    AdhocCallReqDetails details = new AdhocCallReqDetails();
                    details.MdnList = m_tLocateMembers.MEMBERS;
                    details.NameList = m_tLocateMembers.NAME;
                    details.SourceID = MakeCallSource.CONTACTS_TAB;

                    // AdhocCallValidation receives only the member count. With three members it is
                    // asked about 3, and the call starts only if it returns true; on false nothing
                    // more happens here.
                    if (m_tUIInterface.AdhocCallValidation(details.MdnList.Count))
                        CallStateManager.Instance.InitiateCall(details);
                }

            }
            catch (Exception ex)
            {
                // The full exception text goes to the error log, and only the message is shown to
                // the user through ExceptionManager.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            // Also reached after a caught exception, because the catch block does not return.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Initiate pre arranged group call
        /// </summary>
        private void MakePrearrangedGroupCall()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // For a pre-arranged group call, checked contacts, the broadcast group and local
                // groups all count as foreign selections that trigger the prompt.
                if ((null != selectedGroup) || (m_tLocateMembers.MEMBERS.Count > 0) || (m_tLocateADGroup.ADGROUPID.Count > 0))
                {
                    DialogResult tDialogResult = System.Windows.Forms.MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_MixedSelection_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (tDialogResult == DialogResult.Yes)
                    {
                        // Regular group selections are kept; only contacts, the broadcast group
                        // and local groups are cleared before the call.
                        UnselectAllContacts();
                        UnselectBCG();
                        UnselectADGroup();
                    }
                    else
                    {
                        return;
                    }
                }

                HandleSelectedContacts();
                // The guard counts m_tLocateGroups.GROUPID, but the request below reads its group
                // ID from m_dictGroupIDToCheckState.
                if (m_tLocateGroups.GROUPID.Count == 0)
                {
                    MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
              
                    /* The active session ID of the group is fetched; if it is
                     * non empty a join call is initiated. */
                string sessionID = m_intfModuleLoader.GetDBInterface().GetActiveSessionID(m_dictGroupIDToCheckState.First().Key.ToString());

                // A null session ID and an empty one are treated alike: both lead to a new group
                // call instead of a join.
                if (sessionID != null && sessionID != string.Empty)
                {
                    JoinGroupCallReqDetails details = new JoinGroupCallReqDetails();
                    // Only the first key that m_dictGroupIDToCheckState enumerates is used, so
                    // with several checked groups just one group is called.
                    details.ID = m_dictGroupIDToCheckState.First().Key.ToString();
                    details.SessionID = sessionID;
                    // The member names are read from the database again for the request, rather
                    // than taken from the on-screen lists.
                    details.NameList = m_intfModuleLoader.GetDBInterface().GetGroupMembersName(m_dictGroupIDToCheckState.First().Key.ToString());
                    details.SourceID = MakeCallSource.GROUPS_TAB;
                    CallStateManager.Instance.InitiateCall(details);

                }
                else
                {                 
                    // A fresh group call carries no session ID, only the group ID, source tab and
                    // member names.
                    GroupCallReqDetails details = new GroupCallReqDetails();
                    details.ID = m_dictGroupIDToCheckState.First().Key.ToString();
                    details.SourceID = MakeCallSource.GROUPS_TAB;
                    details.NameList = m_intfModuleLoader.GetDBInterface().GetGroupMembersName(m_dictGroupIDToCheckState.First().Key.ToString());
                    CallStateManager.Instance.InitiateCall(details);
                }
                
            }

            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
               m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Initiate local group call. This is called when Adhoc Group Call button is pressed
        /// </summary>
        private void MakeAdhocGroupCall()
        {
            try
            {
                // For a local group call, the broadcast group, checked contacts and regular groups
                // count as foreign selections that trigger the prompt.
                if ((null != selectedGroup) || (m_tLocateMembers.MEMBERS.Count > 0) || (m_tLocateGroups.GROUPID.Count > 0))
                {
                    DialogResult tDialogResult = System.Windows.Forms.MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_MixedSelection_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (tDialogResult == DialogResult.Yes)
                    {
                        // Local group selections are kept, so the local group chosen on this tab
                        // survives the clearing.
                        UnselectAllContacts();
                        UnselectBCG();
                        UnselectGroup();
                    }
                    else
                    {
                        return;
                    }
                }

                HandleSelectedContacts();
                // At least one local group ID must be present after the refresh; otherwise an
                // information box is shown and no call is made.
                if (m_tLocateADGroup.ADGROUPID.Count == 0)
                {
                    MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyLocalGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                AdhocCallReqDetails details = new AdhocCallReqDetails();
                // The member MDNs and names come from m_tLocateADGroupMembers, while the group
                // name and ID are taken from index 0 of the m_tLocateADGroup lists.
                details.MdnList = m_tLocateADGroupMembers.ADGROUPMEMBERS;
                details.Name = m_tLocateADGroup.ADGROUPNAME[0].ToString();
                details.GroupID = m_tLocateADGroup.ADGROUPID[0].ToString();
                details.NameList = m_tLocateADGroupMembers.ADGROUPMEMBERSNAME;
                // This request is tagged with MYLASTCALLS_TAB as its source, not a contacts or
                // groups tab value.
                details.SourceID = MakeCallSource.MYLASTCALLS_TAB;

                // As for contact calls, only the member count goes to AdhocCallValidation, and the
                // call starts only when it returns true.
                if (m_tUIInterface.AdhocCallValidation(details.MdnList.Count))
                {
                    CallStateManager.Instance.InitiateCall(details);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        private void MakeBroadcastCall()
        {
            try
            {
                

                    // The broadcast group in selectedGroup is this tab's own selection, so it is
                    // not part of the check; only local groups, contacts and regular groups
                    // trigger the prompt.
                    if ((m_tLocateADGroup.ADGROUPID.Count > 0) || (m_tLocateMembers.MEMBERS.Count > 0) || (m_tLocateGroups.GROUPID.Count > 0))
                    {
                        DialogResult tDialogResult = System.Windows.Forms.MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_MixedSelection_mBox_CFM"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (tDialogResult == DialogResult.Yes)
                        {
                            UnselectAllContacts();
                            UnselectADGroup();
                            UnselectGroup();
                        }
                        else
                        {
                            return;
                        }
                    }

                    // A broadcast call needs a non-null selectedGroup after the refresh; otherwise
                    // an information box is shown and the method returns.
                    HandleSelectedContacts();
                    if ( null == selectedGroup)
                    {
                        MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyBCGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // Broadcast calls ask for a second, broadcast-specific confirmation; answering
                    // No ends the method quietly with no call and no message.
                    DialogResult userResponse = System.Windows.Forms.MessageBox.Show(this, m_resourceManager.GetString("txtMakeBroadcastCallConfirmation"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (userResponse == DialogResult.Yes)
                    {

                        // The selection is read again after the modal confirmation and checked for
                        // null once more, so the request is built from selectedGroup as it stands
                        // once the dialog has closed.
                        HandleSelectedContacts();
                        if (null == selectedGroup)
                        {
                            MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyBCGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        BroadcastGroupCallReqDetails details = new BroadcastGroupCallReqDetails();
                        // The broadcast request carries the group's ID and name from selectedGroup
                        // and no member list.
                        details.ID = selectedGroup.GroupID;
                        details.Name = selectedGroup.GroupName;
                        details.SourceID = MakeCallSource.BROADCAST_TAB;
                        CallStateManager.Instance.InitiateCall(details);
                    }
                
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        #region Button click events and hover mode control
        /// <summary>
        /// Handles the Call button: it writes an audit entry, refuses to start while a call is in
        /// progress, and passes control to the Make*Call method that matches the active tab.
        /// </summary>
        private void btnCall_Click(object sender, EventArgs e)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            string strLog = "Call button clicked";
            // The audit entry is written before any check, so every click is recorded even when no
            // call follows.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT_LOG, m_intfModuleLoader.GetAuditString("Contacts",
                                                                            AuditType.Interaction,
                                                                            Direction.In,
                                                                            strLog));
            try
            {
                // Any nonzero CallStatus counts as a call in progress; a failure notice is shown
                // and the click is ignored.
                if (CallContext.Instance.CurrentCallInformation.CallStatus != 0)
                {
                    m_taskbarNotifier.Show(_makeCallErroHeader, _makeCallErrorMessage, 500, 3000, 500, NotificationStatus.FAILED);
                    return;
                }

                // The selection is refreshed before the tab checks below so they read current
                // counts; each Make*Call method refreshes it again after its own prompt.
                HandleSelectedContacts();

                // Each branch checks only the active tab's own selection. The Make*Call method
                // then handles selections held on other tabs and repeats the emptiness check after
                // any clearing. If no listed tab is active, the click does nothing beyond logging.
                if (this.tabCntrlContactsGroups.SelectedTab == this.tabPageContacts)
                {
                    if (m_tLocateMembers.MEMBERS.Count == 0)
                    {
                        MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyContactSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // An empty selection is written to the audit log as well as shown in a
                        // message box, so audit records show why no call followed the click.
                        strLog = "There are no selected contacts";
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT_LOG, m_intfModuleLoader.GetAuditString("Contacts",
                                                                            AuditType.Interaction,
                                                                            Direction.In,
                                                                            strLog));
                        return;
                    }
                    MakeOnetoOneCall();
                }
                else if (this.tabCntrlContactsGroups.SelectedTab == this.tabPageGroups)
                {
                    if (m_tLocateGroups.GROUPID.Count == 0)
                    {
                        MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        strLog = "There are no selected groups";
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT_LOG, m_intfModuleLoader.GetAuditString("Contacts",
                                                                            AuditType.Interaction,
                                                                            Direction.In,
                                                                            strLog));
                        return;
                    }
                    // Reached only when at least one group ID is selected;
                    // MakePrearrangedGroupCall then decides between joining an active session and
                    // starting a new call.
                    MakePrearrangedGroupCall();
                }
                else if (this.tabCntrlContactsGroups.SelectedTab == this.tabPageMyLocalGroup)
                {
                    if (m_tLocateADGroup.ADGROUPID.Count == 0)
                    {
                        MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyLocalGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        strLog = "There are no selected local groups";
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT_LOG, m_intfModuleLoader.GetAuditString("Contacts",
                                                AuditType.Interaction,
                                                Direction.In,
                                                strLog));
                        return;
                    }
                    // Reached only when at least one local group ID is selected.
                    MakeAdhocGroupCall();
                }
                else if (this.tabCntrlContactsGroups.SelectedTab == this.tabPageBroadcastGroups)
                {
                    // The broadcast tab checks selectedGroup instead of a count, because a
                    // broadcast call uses a single group.
                    if (null == selectedGroup )
                    {
                        MessageBox.Show(this, m_resourceManager.GetString("txtMakeCall_EmptyBCGrpsSelection_mBox"), m_resourceManager.GetString("txtMessageBoxCallControlCall"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        strLog = "There are no selected broadcast groups";
                        m_tUIInterface.postLoggertNotification(eLogMesssageType.AUDIT_LOG, m_intfModuleLoader.GetAuditString("Contacts",
                                                AuditType.Interaction,
                                                Direction.In,
                                                strLog));
                        return;
                    }
                    MakeBroadcastCall();

                }
                // Logs EXIT on normal completion, and the finally block below logs EXIT again.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            finally
            { m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// Unticks the header check box and runs HeaderCheckBoxClick with false, the same path used
        /// for the header box, to clear every contact check.
        /// </summary>
        private void UnselectAllContacts()
        {
            try
            {
                m_headerCheckBox.Checked = false;
                HeaderCheckBoxClick(false);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
        }

        /// <summary>
        /// Empties m_dictGroupIDToCheckState first, so UpdateGroups and UpdateGroupMembers then run
        /// with no groups recorded as checked.
        /// </summary>
        private void UnselectGroup()
        {
            try
            {
                /* Reset the Selected group in the client*/

                m_dictGroupIDToCheckState.Clear();
                UpdateGroups();
                UpdateGroupMembers();

            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
        }

        /// <summary>
        /// Resets every piece of local group selection state: the member MDNs and names, the
        /// selected-members table, the group IDs and names, and the selected group name.
        /// </summary>
        private void UnselectADGroup()
        {
            try
            {
                m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();
                m_dtSelectedAdhocMembers.Rows.Clear();
                // AcceptChanges commits the cleared table so it starts again with no pending row
                // states.
                m_dtSelectedAdhocMembers.AcceptChanges();
                m_tLocateADGroup.ADGROUPID.Clear();
                m_tLocateADGroup.ADGROUPNAME.Clear();
                m_strSelectedAdhocGroup = null;
                // The member-name column header goes back to the plain resource text; formatting
                // with "{0}" yields that string unchanged.
                dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderText = string.Format("{0}", m_resourceManager.GetString("txtAdhocGroupMemberName"));
                // RestoreADGroupValues runs last, after every local group list and field above has
                // been cleared.
                RestoreADGroupValues();
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
        }

        /// <summary>
        /// Unselect the broadcast group
        /// </summary>
        private void UnselectBCG()
        {
            try
            {
                // With no broadcast group selected there is nothing to clear, and the database is
                // not called.
                if (null == selectedGroup)
                {
                    return;
                }

                // The broadcast selection is cleared in the database by group ID and the list is
                // then redrawn; selectedGroup itself is not assigned here.
                m_intfModuleLoader.GetDBInterface().SelectUnselectBroadcastGroup(selectedGroup.GroupID, false);
                UpdateBroadcastGroups();
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
        }

        /// <summary>
        /// Clears the selection across contacts, groups and adhoc groups.
        /// </summary>
        private void ClearAllDetails()
        {
            try
            {
                // Performs the same steps as UnselectAllContacts, UnselectGroup and
                // UnselectADGroup in one try block, so an exception part-way leaves the later
                // selections untouched. The broadcast group is not cleared here.
                m_headerCheckBox.Checked = false;
                HeaderCheckBoxClick(false);
                m_dictGroupIDToCheckState.Clear();
                UpdateGroups();
                UpdateGroupMembers();
                m_tLocateADGroupMembers.ADGROUPMEMBERS.Clear();
                m_tLocateADGroupMembers.ADGROUPMEMBERSNAME.Clear();
                m_dtSelectedAdhocMembers.Rows.Clear();
                m_dtSelectedAdhocMembers.AcceptChanges();
                m_tLocateADGroup.ADGROUPID.Clear();
                m_tLocateADGroup.ADGROUPNAME.Clear();
                m_strSelectedAdhocGroup = null;
                dataGridViewAdhocMembersInfo.Columns["MemberDisplayName"].HeaderText = string.Format("{0}", m_resourceManager.GetString("txtAdhocGroupMemberName"));
                RestoreADGroupValues();
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
        }

        /// <summary>
        /// Call ended notification received. The call button is enabled again.
        /// </summary>
        /// <param name="tEvent">Event containing the response details</param>
        public void CallEndedInd(CUIEvent tEvent)
        {
            // This handler only re-enables the Call button; the event argument is not read.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                btnCall.Enabled = true;
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Shows a success notice for a sent IPA, naming the contact from the event.
        /// </summary>
        public void IPASentSuccessfully(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The notice body is the name label, then the contact name, a line break and the
                // success text. For a contact "Unit 7" it reads the label plus "Unit 7" on the
                // first line and the status text on the second.
                m_taskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingIPA"),
                                       m_resourceManager.GetString("txtTaskNotifierOutGoingIPAName") + tEvent.m_strContactName.ToString() + "\n" +
                                       m_resourceManager.GetString("txtTaskNotifierOutGoingIPAStatusSuccess"), 500, 3000, 500, NotificationStatus.SUCCEEDED);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        public void IPASentFailed(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The code is compared as an exact string: only "412" shows the fixed "Member
                // Offline" text, and any other value, null included, falls through to the generic
                // failure text from resources.
                if (tEvent.m_strCode == "412")
                {
                    m_taskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingIPA"),
                                       m_resourceManager.GetString("txtTaskNotifierOutGoingIPAName") + tEvent.m_strContactName.ToString() +
                                       "\n" + "Member Offline",
                                       500, 3000, 500, NotificationStatus.FAILED);
                }
                else
                {
                    m_taskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingIPA"),
                                       m_resourceManager.GetString("txtTaskNotifierOutGoingIPAName") + tEvent.m_strContactName.ToString() +
                                       "\n" + m_resourceManager.GetString("txtTaskNotifierOutGoingIPAStatusFailed"),
                                       500, 3000, 500, NotificationStatus.FAILED);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Call error notification received. The taskNotifier displays 
        /// the error message for the given error code.
        /// </summary>
        /// <param name="nCallError">Call error code</param>
        public void CallFailedAdhocMaxMemLimitReached(int nCallError)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
                {
                    // Only the seven listed error codes produce a notice; any other code passes
                    // through silently apart from the ENTER and EXIT log entries.
                    switch (nCallError)
                    {
                        case (int)Constants.Call_Error_Codes.ADHOC_MEMBERS_MORE_THAN_MAX:
                            // For too many adhoc members, the current maximum adhoc group size
                            // from the engine interface is appended to the message, so the user
                            // sees the limit.
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtCallFailedAdhocMaxMemLimit") + m_intfModuleLoader.GetEngineInterface().GetMaxAdhocGroupSize(), 500, 3000, 500, NotificationStatus.FAILED);
                            break;

                        case (int)DravaVel.Constants.Call_Error_Codes.FEATURE_NOT_SUPPORTED:
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtCallFailedFeatureNotSupported"), 500, 3000, 500, NotificationStatus.FAILED);
                            break;

                        case (int)DravaVel.Constants.Call_Error_Codes.MAX_CALL_LIMIT_REACHED:
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtCallFailedMaxCallLimitReached"), 500, 3000, 500, NotificationStatus.FAILED);
                            break;

                        case (int)DravaVel.Constants.Call_Error_Codes.MEMBER_OFFLINE:
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtCallFailedMemOffline"), 500, 3000, 500, NotificationStatus.FAILED);
                            break;

                        case (int)DravaVel.Constants.Call_Error_Codes.MEMBER_DND:
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtCallFailedMemDnd"), 500, 3000, 500, NotificationStatus.FAILED);
                            break;
                        
                       case (int)DravaVel.Constants.Call_Error_Codes.BAD_REQUEST:
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtCallFailedCallError"), 500, 3000, 500, NotificationStatus.FAILED);
                            break;
                        
                       case (int)DravaVel.Constants.Call_Error_Codes.SCG_MEMBERS_ATLEAST_TWO:
                            // This code gets its own message text, read from the
                            // txtMinOfTwoMembersRequired resource.
                            m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtMinOfTwoMembersRequired"), 500, 3000, 500, NotificationStatus.FAILED);
                            break;
                       
                    }
                }
                catch (Exception ex)
                {
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, " " + ex.ToString());
                    ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
                }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        public void CallDisconnectedFloorReasonError(string callDisconnectedErrorReason)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // A null or empty reason shows nothing; otherwise the reason text is appended to
                // the disconnected-error prefix from resources.
                if(!string.IsNullOrEmpty(callDisconnectedErrorReason))
                {
                    m_callTaskbarNotifier.Show(m_resourceManager.GetString("txtTaskNotifierOutGoingCall"), m_resourceManager.GetString("txtTaskNotifierDisconnectedError") + callDisconnectedErrorReason, 500, 3000, 500, NotificationStatus.FAILED);
                }
                
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_LOG, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.INFORMATION_LOG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        private void btnCall_MouseHover(object sender, EventArgs e)
        {
            // Each hover handler shows its stored tooltip string over the button that raised the
            // event.
            toolTipCallControl.Show(m_strCall, btnCall);
        }

        private void btnIPA_MouseHover(object sender, EventArgs e)
        {
            toolTipCallControl.Show(m_strIPA, btnIPA);
        }

        private void btnLocate_MouseHover(object sender, EventArgs e)
        {
            toolTipCallControl.Show(m_strLocate, btnLocate);
        }

        /// <summary>
        /// Set the Header check box and check box column visibility
        /// </summary>
        private void HandleCheckBoxColumnVisibility()
        {
            // Only a total of exactly zero hides the header check box and the select column; any
            // other value, negative ones included, shows both.
            if (m_nTotalContacts == 0)
            {
                m_headerCheckBox.Visible = false;
                this.ColumnContactsSelect.Visible = false;
                return;
            }
            else
            {
                m_headerCheckBox.Visible = true;
                this.ColumnContactsSelect.Visible = true;
            }
        }

        #endregion Button click events and hover mode control
    }
}
