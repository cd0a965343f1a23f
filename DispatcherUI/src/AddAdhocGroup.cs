/*
 * Implements a modal dialog that, depending on the LocalGrpMode given to the constructor, creates
 * a local group from a set of contacts, adds contacts to an existing group, removes members from a
 * group, or renames a group. The constructor stores the mode, the CDBAdhocInfoMessage and the
 * services, then SetStyleAndResource shapes the controls for that mode and loads any group data it
 * needs. The message's Contacts.ContactMembers list is the shared state: the upper grid shows it,
 * cell clicks and the group combo flip each member's IsSelected flag, and btnOk_Click filters the
 * list to flagged members before passing the message to the database interface. On success
 * ShowMessage reports the outcome and closes the dialog with DialogResult.OK. Input errors keep
 * the dialog open, while a group or contact that has disappeared closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using Dispatcher.Exception;
using ModuleLoader;
using System.Resources;
using System.Windows.Forms;
using DravaVel;

namespace DispatcherUI
{
    public partial class AddAdhocGroup : Form
    {
        /// <summary>
        /// Text colour for selected cells in both grids and for both enabled and locked rows in the
        /// upper grid.
        /// </summary>
        private Color _textColor = Color.Black;
        private Color _normalbackColor = Color.White;
        private Color _selectionBackColor = SystemColors.Highlight;
        private Color _selectionDisabledForeColor = Color.Silver;
        /// <summary>
        /// Background for rows of contacts already in the chosen group in AddMembers mode, used for
        /// both normal and selected state so those rows look locked.
        /// </summary>
        private Color _selectionDisabledBackColor = Color.Silver;
        /// <summary>
        /// Header background for the disabled member grid in Rename mode.
        /// </summary>
        private Color _selectionDisabledHeaderBackColor = SystemColors.Control;
        private ResourceManager _resourceManager;
        /// <summary>
        /// Gateway to logging, auditing and, through GetModuleLoader, the database and engine
        /// interfaces; every handler uses it, including inside the catch blocks.
        /// </summary>
        private IUIInterface _iUIInterface;
        /// <summary>
        /// Message supplied by the caller and edited in place. The group ID, the group name and the
        /// member list are overwritten here before the message is handed to the database calls.
        /// </summary>
        private CDBAdhocInfoMessage _cDBAdhocInfoMessage;
        /// <summary>
        /// Selects which layout and which OK action the dialog uses; it is set once in the
        /// constructor.
        /// </summary>
        private LocalGrpMode _localGrpMode;
        /// <summary>
        /// _title holds the resource caption used for every message box; _adGroupName receives the
        /// group name in RemoveMembers and Rename modes.
        /// </summary>
        private string _adGroupName, _title = string.Empty;
        /// <summary>
        /// All local groups as loaded in AddMembers mode; the combo is bound to the default view of
        /// its LocalGroup table.
        /// </summary>
        private DataSet _allLocalGrpsInfo;
        /// <summary>
        /// Members already in the group chosen in the combo, shown in the lower grid. It is empty
        /// until a group is chosen and is cleared again when the selection becomes null.
        /// </summary>
        private List<CSelectedMember> _allmembers;
        /// <summary>
        /// Number of listed contacts not yet in the chosen group, recounted on each combo
        /// selection. Zero makes OK report that every contact is already a member.
        /// </summary>
        private int _countOfMember;

        /// <summary>
        /// Builds the controls, keeps the arguments and applies the mode-specific layout. Any
        /// exception is logged and displayed instead of thrown, so the caller still receives a
        /// form.
        /// </summary>
        public AddAdhocGroup(LocalGrpMode localGrpMode, CDBAdhocInfoMessage cDBAdhocInfoMessage, ResourceManager resourceManager, IUIInterface iUIInterface)
        {
            try
            {
                InitializeComponent();

                _localGrpMode = localGrpMode;
                _cDBAdhocInfoMessage = cDBAdhocInfoMessage;
                _resourceManager = resourceManager;
                _iUIInterface = iUIInterface;

                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogDebug, "Mode: " + localGrpMode.ToString());

                // Must run after the fields are assigned, because it reads the mode, the message
                // and the resources.
                SetStyleAndResource();
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Form);
            }
        }

        /// <summary>
        /// Applies localised text and grid styles shared by all modes, then configures the controls
        /// for the current mode; the AddMembers, RemoveMembers and Rename modes also read from the
        /// database here. Where a resource lookup returns null, the OK button, the labels and the
        /// check-box header fall back to built-in English text.
        /// </summary>
        public void SetStyleAndResource()
        {
            try
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogVerbose, "Setting generic styles");

                _title = _resourceManager.GetString("txtMainUIfrmAddAdhcGroupFormName");
                Text = _resourceManager.GetString("txtMainUIfrmAddAdhcGroupFormName");
                // Starts empty so the combo handler and the size check in btnOk_Click can read it
                // before any group is chosen.
                _allmembers = new List<CSelectedMember>();

                lblADGroupName.Text = string.Format("&{0}{1}", _resourceManager.GetString("txtGenericName"), _resourceManager.GetString("txtGenericColon"));
                btnCancel.Text = _resourceManager.GetString("txtGenericCancel");

                // Overrides the designer's AllCellsExceptHeader so the column widens to fit the
                // header text set per mode below.
                dataGridViewAdhocMdnAndUri.Columns["IsSelected"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dataGridViewAdhocMdnAndUri.Columns["NAME"].HeaderText = _resourceManager.GetString("txtGenericName");
                dataGridViewAdhocMdnAndUri.Columns["MEMBER"].HeaderText = _resourceManager.GetString("txtGenericPhoneId");
                dataGridViewAdhocMdnAndUri.Columns["MEMBER"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                IsSelected.DataPropertyName = "IsSelected";

                dataGridViewAllMembers.Columns["MemberName"].HeaderText = _resourceManager.GetString("txtGenericName");
                dataGridViewAllMembers.Columns["MemberMDN"].HeaderText = _resourceManager.GetString("txtGenericPhoneId");
                dataGridViewAllMembers.Columns["MemberMDN"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // With automatic column generation off, binding a member list fills only the
                // designer's columns through their DataPropertyName instead of adding one column
                // per public property.
                dataGridViewAllMembers.AutoGenerateColumns = false;

                dataGridViewAdhocMdnAndUri.AutoGenerateColumns = false;

                dataGridViewAdhocMdnAndUri.DefaultCellStyle.BackColor = _normalbackColor;
                dataGridViewAdhocMdnAndUri.DefaultCellStyle.SelectionBackColor = _selectionBackColor;
                dataGridViewAdhocMdnAndUri.DefaultCellStyle.SelectionForeColor = _textColor;

                dataGridViewAllMembers.DefaultCellStyle.BackColor = _normalbackColor;
                dataGridViewAllMembers.DefaultCellStyle.SelectionBackColor = _selectionBackColor;
                dataGridViewAllMembers.DefaultCellStyle.SelectionForeColor = _textColor;

                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogVerbose, "Setting specific style");

                switch (_localGrpMode)
                {
                    // Shows the contacts passed in, with the check-box column hidden and the name
                    // box editable. Cell clicks are ignored in this mode, so the members saved are
                    // those already flagged IsSelected in the message.
                    case LocalGrpMode.Create:
                        Text = _resourceManager.GetString("txtCreateAdhcGroupFormName");
                        this.ShowSelectedContacts(_cDBAdhocInfoMessage);
                        btnOk.Text = _resourceManager.GetString("txtLocalGrpCreate") != null ? _resourceManager.GetString("txtLocalGrpCreate") : "Create";
                        txtADGroupName.Visible = true;
                        cboADGroupNames.Visible = false;
                        // Filling the body and moving to the front lets the grid take the space of
                        // the lower grid and labels, which stay hidden in this mode.
                        dataGridViewAdhocMdnAndUri.Dock = DockStyle.Fill;
                        dataGridViewAdhocMdnAndUri.BringToFront();
                        dataGridViewAdhocMdnAndUri.Columns["IsSelected"].Visible = false;
                        txtADGroupName.Select();
                        break;

                    // Shows the candidate contacts above and, once a group is chosen, that group's
                    // existing members below.
                    case LocalGrpMode.AddMembers:
                        Text = _resourceManager.GetString("txtAdhcGroupFormNameAddMembrs");
                        this.ShowSelectedContacts(_cDBAdhocInfoMessage);
                        lblExistingMembers.Visible = lblSelectedMembers.Visible = true;
                        lblSelectedMembers.Text = _resourceManager.GetString("txtLocalGrpSelectedMembers") != null ? _resourceManager.GetString("txtLocalGrpSelectedMembers") : "Selected Members";
                        lblExistingMembers.Text = _resourceManager.GetString("txtLocalGrpExistingMembers") != null ? _resourceManager.GetString("txtLocalGrpExistingMembers") : "Existing Members";
                        btnOk.Text = _resourceManager.GetString("txtLocalGrpAdd") != null ? _resourceManager.GetString("txtLocalGrpAdd") : "Add";
                        txtADGroupName.Visible = false;
                        cboADGroupNames.Enabled = true;
                        cboADGroupNames.Visible = true;
                        cboADGroupNames.DropDownStyle = ComboBoxStyle.DropDownList;
                        _allLocalGrpsInfo = _iUIInterface.GetModuleLoader().GetDBInterface().GetAdhocGroups();
                        // The combo reads rows of the LocalGroup table: DisplayMember is the group
                        // name and ValueMember is the ID that btnOk_Click and the combo handler
                        // cast to long.
                        cboADGroupNames.DataSource = _allLocalGrpsInfo.Tables["LocalGroup"].DefaultView;
                        cboADGroupNames.DisplayMember = "ADGroupName";
                        cboADGroupNames.ValueMember = "ADGroupID";
                        cboADGroupNames.BindingContext = BindingContext;
                        // Clearing the selection after binding leaves the combo empty, so the user
                        // must pick a group. The DataSource assignment and this line both run
                        // before the handler is attached below, so neither of them triggers a
                        // member load.
                        cboADGroupNames.SelectedItem = null;
                        dataGridViewAdhocMdnAndUri.Columns["IsSelected"].HeaderText = _resourceManager.GetString("txtLocalGrpAddMembersChbxHeader") != null ? _resourceManager.GetString("txtLocalGrpAddMembersChbxHeader") : "Select";
                        dataGridViewAdhocMdnAndUri.Columns["IsSelected"].Visible = true;
                        dataGridViewAllMembers.Visible = true;
                        cboADGroupNames.SelectedIndexChanged += new EventHandler(cboADGroupNames_SelectedIndexChanged);
                        cboADGroupNames.Select();
                        break;

                    // Reloads the group's current members from the database into the message,
                    // replacing the list the caller supplied, and then binds the grid. The name
                    // box shows the group name but cannot be edited.
                    case LocalGrpMode.RemoveMembers:
                        Text = _resourceManager.GetString("txtAdhcGroupFormNameRmvMembrs");
                        btnOk.Text = _resourceManager.GetString("txtLocalGrpRemoveMembers") != null ? _resourceManager.GetString("txtLocalGrpRemoveMembers") : "Remove";
                        txtADGroupName.Visible = true;
                        cboADGroupNames.Visible = false;
                        dataGridViewAdhocMdnAndUri.Dock = DockStyle.Fill;
                        dataGridViewAdhocMdnAndUri.BringToFront();
                        _adGroupName = _cDBAdhocInfoMessage.m_strADGroupName;
                        _cDBAdhocInfoMessage.Contacts.ContactMembers = _iUIInterface.GetModuleLoader().GetDBInterface().GetLocalGroupMembers(_cDBAdhocInfoMessage, false);
                        this.ShowSelectedContacts(_cDBAdhocInfoMessage);
                        txtADGroupName.ReadOnly = true;
                        txtADGroupName.Enabled = false;
                        txtADGroupName.Text = _cDBAdhocInfoMessage.m_strADGroupName;
                        dataGridViewAdhocMdnAndUri.Columns["IsSelected"].HeaderText = _resourceManager.GetString("txtLocalGrpRemoveMembersChbxHeader") != null ? _resourceManager.GetString("txtLocalGrpRemoveMembersChbxHeader") : "Remove";
                        dataGridViewAdhocMdnAndUri.Columns["IsSelected"].Visible = true;
                        break;

                    // Lists the group's members for reference only: the grid is greyed and
                    // disabled, and only the name box can be changed.
                    case LocalGrpMode.Rename:
                        Text = _resourceManager.GetString("txtAdhcGroupFormNameRenameGrp");
                        btnOk.Text = _resourceManager.GetString("txtLocalGrpRename") != null ? _resourceManager.GetString("txtLocalGrpRename") : "Rename";
                        txtADGroupName.Visible = true;
                        cboADGroupNames.Visible = false;
                        dataGridViewAdhocMdnAndUri.DefaultCellStyle.BackColor = SystemColors.ControlLight;
                        dataGridViewAdhocMdnAndUri.DefaultCellStyle.SelectionBackColor = SystemColors.ControlLight;

                        dataGridViewAdhocMdnAndUri.Dock = DockStyle.Fill;
                        dataGridViewAdhocMdnAndUri.BringToFront();
                        _adGroupName = _cDBAdhocInfoMessage.m_strADGroupName;
                        _cDBAdhocInfoMessage.Contacts.ContactMembers = _iUIInterface.GetModuleLoader().GetDBInterface().GetLocalGroupMembers(_cDBAdhocInfoMessage, false);
                        this.ShowSelectedContacts(_cDBAdhocInfoMessage);
                        txtADGroupName.Text = _cDBAdhocInfoMessage.m_strADGroupName;
                        dataGridViewAdhocMdnAndUri.Columns["IsSelected"].Visible = false;

                        dataGridViewAdhocMdnAndUri.ColumnHeadersDefaultCellStyle.BackColor = _selectionDisabledHeaderBackColor;
                        // Header visual styles have to be off, otherwise the header back colour
                        // set just above has no effect.
                        dataGridViewAdhocMdnAndUri.EnableHeadersVisualStyles = false;
                        dataGridViewAdhocMdnAndUri.Enabled = false;

                        txtADGroupName.Select();
                        break;

                    // Any other mode value logs a warning, tells the user, and closes the dialog
                    // while it is still being set up.
                    default:
                        _iUIInterface.postLoggertNotification(eLogMesssageType.eLogWarning, "Invalid mode");
                        MessageBox.Show(_resourceManager.GetString("txtInvalidCommandFroLocalGroup"));
                        Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Form);
            }
        }

        /// <summary>
        /// Binds the upper grid to the message's member list. The grid keeps the list object it was
        /// given, so later assigning a new list to ContactMembers does not change what the grid
        /// shows.
        /// </summary>
        public void ShowSelectedContacts(CDBAdhocInfoMessage cDBAdhocInfoMessage)
        {
            dataGridViewAdhocMdnAndUri.DataSource = cDBAdhocInfoMessage.Contacts.ContactMembers;
        }

        /// <summary>
        /// Logs an audit entry and closes; the designer gives this button DialogResult.Cancel,
        /// which is what the caller receives.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Add Local groups cancelled"));
            Close();
        }

        /// <summary>
        /// Runs the action for the current mode. Each branch rechecks that the group and the
        /// contacts still exist, validates the input, narrows the member list with SetContactList
        /// and calls the database interface. A group or contact that has vanished closes the
        /// dialog, input errors leave it open for another try, and success goes through
        /// ShowMessage, which closes it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                string auditMsg = string.Empty;
                LocalGroupResult result;

                switch (_localGrpMode)
                {
                    case LocalGrpMode.Create:
                        // To prevent local group creation failure after displaying the warning message to the user(when delete contact).
                        if (!ValidateLocalGroupsMembers())
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToContactDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                        }
                        else if (!string.IsNullOrEmpty(txtADGroupName.Text.Trim()))
                        {
                            _cDBAdhocInfoMessage.m_strADGroupName = txtADGroupName.Text.Trim();
                            SetContactList(); // Selected members are only need to be saved in local group
                            // The returned LocalGroupResult decides both whether the audit
                            // parameters are recorded (only on Success) and whether ShowMessage
                            // closes the dialog.
                            result = _iUIInterface.GetModuleLoader().GetDBInterface().InsertIntoAdhocGroups(_cDBAdhocInfoMessage);
                            if (result == LocalGroupResult.Success)
                            {
                                // The audit template for this command takes the group name as its
                                // argument.
                                auditMsg = string.Format(_iUIInterface.GetModuleLoader().GetAuditDetails()[AuditCommands.AddLocalGroup].Message, _cDBAdhocInfoMessage.m_strADGroupName);
                                _iUIInterface.SetAuditParameters(AuditCommands.AddLocalGroup, auditMsg);
                            }
                            ShowMessage(result);
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Add Local groups success"));
                        }
                        else
                        {
                            MessageBox.Show(_resourceManager.GetString("txtProvideLocalGrpName"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Add Local groups input error (Provide a name)"));
                        }
                        break;

                    case LocalGrpMode.AddMembers:
                        // A null selection means no group was ever picked, because the combo
                        // starts with its selection cleared.
                        if (cboADGroupNames.SelectedItem == null)
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Modify Local groups input error (Select group to add)"));
                            MessageBox.Show(_resourceManager.GetString("txtSelectGroupToAdd"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }

                        // SelectedValue is the ADGroupID column because of the ValueMember set in
                        // SetStyleAndResource; the name stored next is the combo's display text.
                        _cDBAdhocInfoMessage.m_strADGroupID = (long)cboADGroupNames.SelectedValue;
                        _cDBAdhocInfoMessage.m_strADGroupName = cboADGroupNames.Text;

                        // To prevent add member failure after displaying the warning message to the user(when delete local group).
                        if (!ValidateLocalGroups(_cDBAdhocInfoMessage.m_strADGroupID))
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToGroupDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        }

                        // To prevent add member failure after displaying the warning message to the user(when delete contact).
                        if (!ValidateLocalGroupsMembers())
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToContactDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        }

                        // _countOfMember comes from the combo handler; zero means that handler
                        // found no listed contact missing from the chosen group.
                        if (_countOfMember <= 0)
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Modify Local groups input error (Select member to add)"));
                            MessageBox.Show(_resourceManager.GetString("txtMemeberAlreadyInLocalGroup"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                        else if (GetSelectedMemberCount(true) <= 0)
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Modify Local groups input error (Select member to add)"));
                            MessageBox.Show(_resourceManager.GetString("txtSelectAMember"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                        else if (_allmembers.Count + GetSelectedMemberCount(true) > _iUIInterface.GetModuleLoader().GetEngineInterface().GetMaxAdhocGroupSize())
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Modify Local groups failure (Max member reached)"));
                            MessageBox.Show(_resourceManager.GetString("txtMaxMembersReachedForLocalGrp"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }

                        SetContactList(true); // Selected member only need to be saved (will be insert)
                        result = _iUIInterface.GetModuleLoader().GetDBInterface().AddMembersToLocalGrp(_cDBAdhocInfoMessage);
                        if (result == LocalGroupResult.Success)
                        {
                            auditMsg = string.Format(_iUIInterface.GetModuleLoader().GetAuditDetails()[AuditCommands.AddLocalGroupMembers].Message, _cDBAdhocInfoMessage.m_strADGroupName);
                            _iUIInterface.SetAuditParameters(AuditCommands.AddLocalGroupMembers, auditMsg);
                        }
                        ShowMessage(result);
                        _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Add members to Local groups success"));
                        break;

                    // The group ID checked here is the one the caller placed in the message; this
                    // mode never changes it.
                    case LocalGrpMode.RemoveMembers:
                        // To prevent remove member failure after displaying the warning message to the user(when delete local group).
                        if (!ValidateLocalGroups(_cDBAdhocInfoMessage.m_strADGroupID))
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToGroupDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        }

                        // To prevent remove member failure after displaying the warning message to the user(when delete contact).
                        if (!ValidateLocalGroupsMembers())
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToContactDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        }

                        // Counts the unticked members, which are the ones that stay. Of 5 members
                        // with 2 ticked, 3 stay and removal goes ahead. With none ticked, all 5
                        // stay and the click does nothing. With 4 ticked, only 1 would stay and
                        // the two-member rule refuses it.
                        int rmvCount = GetSelectedMemberCount(false);
                        if (rmvCount == _cDBAdhocInfoMessage.Contacts.ContactMembers.Count)
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogVerbose, "No members selected to remove");
                            break;
                        }
                        else if (rmvCount < 2)
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogVerbose, "At least two members should be left after removing");
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpShouldHaveTwoMembers"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }

                        SetContactList(true); // Selected members are only deleted during remove
                        _iUIInterface.GetModuleLoader().GetDBInterface().DeleteLocalGrpMembers(_cDBAdhocInfoMessage);
                        // The audit template for removal takes the group name as its argument.
                        auditMsg = string.Format(_iUIInterface.GetModuleLoader().GetAuditDetails()[AuditCommands.RemoveLocalGroupMembers].Message, _cDBAdhocInfoMessage.m_strADGroupName);
                        _iUIInterface.SetAuditParameters(AuditCommands.RemoveLocalGroupMembers, auditMsg);
                        _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Remove members from Local groups success"));
                        ShowMessage(LocalGroupResult.Success);
                        break;

                    case LocalGrpMode.Rename:

                        // To prevent rename local group failure after displaying the warning message to the user(when delete local group).
                        if (!ValidateLocalGroups(_cDBAdhocInfoMessage.m_strADGroupID))
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToGroupDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            break;
                        }

                        // Trimmed, so leading and trailing spaces are never saved and a blank name
                        // is rejected.
                        string newName = txtADGroupName.Text.Trim();
                        if (string.IsNullOrEmpty(newName))
                        {
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Local groups rename error (Name not provided)"));
                            MessageBox.Show(_resourceManager.GetString("txtProvideLocalGrpName"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                        else if (_cDBAdhocInfoMessage.m_strADGroupName != newName)
                        {
                            if (!_iUIInterface.GetModuleLoader().GetDBInterface().IsUniqueGrpName(newName))
                            {
                                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Local groups rename error (Name duplicated)"));
                                MessageBox.Show(_resourceManager.GetString("txtDuplicateLocalGrpName"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            // The audit text is formatted from the new name and the old name, so
                            // it has to be built before the message's name is overwritten two
                            // lines below.
                            auditMsg = string.Format(_iUIInterface.GetModuleLoader().GetAuditDetails()[AuditCommands.RenameLocalGroup].Message, newName, _cDBAdhocInfoMessage.m_strADGroupName);
                            _iUIInterface.SetAuditParameters(AuditCommands.RenameLocalGroup, auditMsg);
                            _cDBAdhocInfoMessage.m_strADGroupName = newName;
                            // HandleLocalGrpRename receives the message with the new name in place
                            // and the group ID unchanged.
                            _iUIInterface.GetModuleLoader().GetDBInterface().HandleLocalGrpRename(_cDBAdhocInfoMessage);
                            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogAudit, _iUIInterface.GetModuleLoader().GetAuditString("Contacts", AuditType.Mutation, Direction.NA, "Local groups rename success"));
                            ShowMessage(LocalGroupResult.Success);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Form);
            }
        }

        /// <summary>
        /// Asks the database whether each contact shown in the upper grid still exists, using the
        /// raw cell value rather than the formatted text, and stops at the first missing one. An
        /// empty grid counts as valid. Any exception, including one from a row whose MEMBER value
        /// is null, is logged and treated as invalid.
        /// </summary>
        private bool ValidateLocalGroupsMembers()
        {
            bool isValid;
            try
            {
                isValid = true;
                foreach (DataGridViewRow row in this.dataGridViewAdhocMdnAndUri.Rows)
                {
                    isValid = this._iUIInterface.GetModuleLoader().GetDBInterface().IsContactAvailable(row.Cells["MEMBER"].Value.ToString());
                    if (!isValid)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Checks that the group ID still exists in the database. A failing lookup is logged and
        /// reported as a missing group, so every caller then closes the dialog.
        /// </summary>
        private bool ValidateLocalGroups(long localGroupID)
        {
            try
            {
                return _iUIInterface.GetModuleLoader().GetDBInterface().IsLocalGroupAvailable(localGroupID);
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Replaces the message's member list with a new list that holds only the members whose
        /// IsSelected equals the argument, so the other members are dropped before the message
        /// reaches the database call that follows. Every caller in this form uses true.
        /// </summary>
        private void SetContactList(bool isSelected = true)
        {
            _cDBAdhocInfoMessage.Contacts.ContactMembers =
                _cDBAdhocInfoMessage.Contacts.ContactMembers.Where(obj => obj.IsSelected == isSelected).ToList();
        }

        /// <summary>
        /// Turns a LocalGroupResult into a user message. Only Success picks a text by mode, sets
        /// DialogResult.OK and closes the dialog. ContactsExistInGroup and DuplicateGrp show a
        /// message and leave the dialog open, and any other result shows nothing.
        /// </summary>
        private void ShowMessage(LocalGroupResult result)
        {
            _iUIInterface.postLoggertNotification(eLogMesssageType.eLogVerbose, "Diplaying status message: " + result.ToString());
            switch (result)
            {
                case LocalGroupResult.Success:
                    switch (_localGrpMode)
                    {
                        case LocalGrpMode.Create:
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpSuccessfullyCreated"), _title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            break;

                        case LocalGrpMode.AddMembers:
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpSuccessFullyUpdated"), _title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            break;

                        case LocalGrpMode.RemoveMembers:
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpSuccessFullyUpdated"), _title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            break;

                        case LocalGrpMode.Rename:
                            MessageBox.Show(_resourceManager.GetString("txtLocalGrpSuccessFullyRenamed"), _title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            break;
                    }
                    // DialogResult.OK is how the caller learns the change was made; Close then
                    // ends the dialog.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    _iUIInterface.postLoggertNotification(eLogMesssageType.eLogVerbose, "Closing Local group window");
                    break;

                case LocalGroupResult.ContactsExistInGroup:
                    MessageBox.Show(_resourceManager.GetString("txtMembersAlreadyInGrp"), _title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;

                case LocalGroupResult.DuplicateGrp:
                    MessageBox.Show(_resourceManager.GetString("txtDuplicateLocalGrpName"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Toggles the IsSelected flag of the clicked contact in the message and copies it into the
        /// check-box cell. Header clicks, Create mode and locked rows are ignored. A Flat check-box
        /// style is the marker the combo handler puts on rows whose contact is already in the
        /// chosen group.
        /// </summary>
        private void dataGridViewAdhocMdnAndUri_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || _localGrpMode == LocalGrpMode.Create
                    || ((DataGridViewCheckBoxCell)dataGridViewAdhocMdnAndUri.Rows[e.RowIndex].Cells["IsSelected"]).FlatStyle == FlatStyle.Flat)
                {
                    return;
                }

                var selectedURI = dataGridViewAdhocMdnAndUri.Rows[e.RowIndex].Cells["MEMBER"].Value.ToString();
                // Single throws unless exactly one member has this value; the catch below then
                // reports it and the flag is left unchanged.
                CSelectedMember selectedMember = _cDBAdhocInfoMessage.Contacts.ContactMembers.Where(obj => obj.MEMBER == selectedURI).Single();
                selectedMember.IsSelected = !selectedMember.IsSelected;

                dataGridViewAdhocMdnAndUri.Rows[e.RowIndex].Cells["IsSelected"].Value = selectedMember.IsSelected;
                dataGridViewAdhocMdnAndUri.Refresh();
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Form);
            }
        }

        //isSelected is true, if more than one contact is added to the selected group
        //isSelected is false, if one or more contacts are deleted from the selected group
        private int GetSelectedMemberCount(bool isSelected = true)
        {
            // Counts the members whose IsSelected equals the argument. True counts ticked members;
            // false counts unticked ones, which in RemoveMembers are the members left after
            // removal.
            return _cDBAdhocInfoMessage.Contacts.ContactMembers.Where(obj => obj.IsSelected == isSelected).Count();
        }

        /// <summary>
        /// Loads the chosen group's current members into the lower grid, then sorts each candidate
        /// in the upper grid. Contacts not in the group are ticked, enabled and counted into
        /// _countOfMember. Contacts already in it are unticked, made read-only, greyed and given a
        /// Flat check box so that cell clicks skip them.
        /// </summary>
        private void cboADGroupNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Reset before any branch, so a cleared selection or a skipped load leaves the
                // count at zero.
                _countOfMember = 0;
                if (cboADGroupNames.SelectedItem == null)
                {
                    _allmembers.Clear();
                    dataGridViewAllMembers.DataSource = _allmembers;
                    return;
                }

                // Only AddMembers subscribes to this event. The mode check keeps the member logic
                // from running in any other mode, and the visibility check from running in a closed
                // dialog whose combo is still bound to the shared local group table.
                if (_localGrpMode == LocalGrpMode.AddMembers && Visible)
                {
                    // The chosen ID is stored in the message first, because both the validation
                    // and the member load below read it from there.
                    _cDBAdhocInfoMessage.m_strADGroupID = (long)cboADGroupNames.SelectedValue;

                    // To prevent add members failure after displaying the warning message to the user(when delete local group).
                    if (!ValidateLocalGroups(_cDBAdhocInfoMessage.m_strADGroupID))
                    {
                        MessageBox.Show(_resourceManager.GetString("txtLocalGrpOperationFailedDueToGroupDeletion"), _title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Close();
                        return;
                    }
                    // The returned list replaces _allmembers, feeds the lower grid and is what the
                    // loop below matches against.
                    _allmembers = _iUIInterface.GetModuleLoader().GetDBInterface().GetLocalGroupMembers(_cDBAdhocInfoMessage, true);
                    dataGridViewAllMembers.DataSource = _allmembers;
                }
                else
                {
                    return;
                }

                // Matching compares raw MEMBER values, so a contact counts as existing only when
                // its value exactly equals a group member's. For example, with candidates A, B, C
                // and group members B, D, only A and C are ticked and _countOfMember ends at 2.
                foreach (DataGridViewRow member in dataGridViewAdhocMdnAndUri.Rows)
                {
                    CSelectedMember matchingMember = _allmembers.Where(obj => obj.MEMBER == member.Cells["MEMBER"].Value.ToString()).FirstOrDefault();
                    if (matchingMember == null)
                    {
                        // Looks the row up in the message's list with FirstOrDefault. If a grid
                        // row had no matching entry there, the null result would throw and the
                        // catch below would report it.
                        _cDBAdhocInfoMessage.Contacts.ContactMembers.Where
                        (obj => obj.MEMBER == member.Cells["MEMBER"].Value.ToString()).FirstOrDefault().IsSelected = true;
                        // Enabled rows get the normal colours and a Standard check box, which also
                        // clears a Flat style left from choosing an earlier group.
                        member.ReadOnly = false;
                        member.DefaultCellStyle.BackColor = _normalbackColor;
                        member.Cells["IsSelected"].Value = true;
                        ((DataGridViewCheckBoxCell)member.Cells["IsSelected"]).FlatStyle = FlatStyle.Standard;
                        member.DefaultCellStyle.SelectionBackColor = _selectionBackColor;
                        member.DefaultCellStyle.SelectionForeColor = _textColor;
                        _countOfMember++;
                    }
                    else
                    {
                        _cDBAdhocInfoMessage.Contacts.ContactMembers.Where
                        (obj => obj.MEMBER == member.Cells["MEMBER"].Value.ToString()).FirstOrDefault().IsSelected = false;
                        // The lock works through ReadOnly plus the Flat style, which makes
                        // CellClick return early; the grid itself is already read-only from the
                        // designer.
                        member.ReadOnly = true;
                        member.DefaultCellStyle.BackColor = _selectionDisabledBackColor;
                        member.Cells["IsSelected"].Value = false;
                        ((DataGridViewCheckBoxCell)member.Cells["IsSelected"]).FlatStyle = FlatStyle.Flat;
                        member.DefaultCellStyle.SelectionBackColor = _selectionDisabledBackColor;
                        member.DefaultCellStyle.SelectionForeColor = _textColor;
                    }
                }
                dataGridViewAdhocMdnAndUri.Refresh();
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogDebug, "Added members to Local group: " + cboADGroupNames.Text);
            }
            catch (Exception ex)
            {
                _iUIInterface.postLoggertNotification(eLogMesssageType.eLogFailure, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Form);
            }
        }

        /// <summary>
        /// Displays the MEMBER column through the module loader's phone number normalisation. Only
        /// the displayed text changes; the cell value used for matching and validation stays raw.
        /// Any exception is ignored, which leaves the unformatted value on screen.
        /// </summary>
        private void dataGridViewAdhocMdnAndUri_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if ((e.RowIndex > -1) && (e.ColumnIndex == dataGridViewAdhocMdnAndUri.Columns["MEMBER"].Index) &&
                    (dataGridViewAdhocMdnAndUri.Rows[e.RowIndex].Cells["MEMBER"].Value != null))
                {
                    e.Value = _iUIInterface.GetModuleLoader().DisplayPhoneNumberNormalization(
                        dataGridViewAdhocMdnAndUri.Rows[e.RowIndex].Cells["MEMBER"].Value.ToString(), false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the same display normalisation to the lower grid's MemberMDN column, which is
        /// bound to the MEMBER property.
        /// </summary>
        private void dataGridViewAllMembers_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if ((e.RowIndex > -1) && (e.ColumnIndex == dataGridViewAllMembers.Columns["MemberMDN"].Index) &&
                    (dataGridViewAllMembers.Rows[e.RowIndex].Cells["MemberMDN"].Value != null))
                {
                    e.Value = _iUIInterface.GetModuleLoader().DisplayPhoneNumberNormalization(
                        dataGridViewAllMembers.Rows[e.RowIndex].Cells["MemberMDN"].Value.ToString(), false);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
