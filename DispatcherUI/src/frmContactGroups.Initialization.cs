using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using DravaVel;
using Dispatcher.Exception;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    /// <summary>
    /// Main piece of the contacts and groups panel: its controls and state, construction,
    /// resources and the methods the main window calls when contacts and groups arrive or change.
    /// The grids are virtual: their values come from the DB layer's contact and group tables.
    /// </summary>
    public partial class frmContactGroups : DockContent
    {
        /// <summary>
        /// Most local groups one dispatcher may keep (the DB layer refuses more).
        /// </summary>
        private const int MaxAdhocGroups = 30;

        private IContainer components;
        private ToolTip toolTipCallControl;
        private ContextMenuStrip contextMenuStripAddAdhocGroups;
        private ContextMenuStrip cntxMenuDeleteAdhocGroups;
        private TableLayoutPanel tableLayoutPanel1;
        private TabControl tabCntrlContactsGroups;
        private TabPage tabPageContacts;
        private DataGridView dataGridContactAndGroups;
        private DataGridViewCheckBoxColumn ColumnContactsSelect;
        private TabPage tabPageGroups;
        private SplitContainer splitContainerGroupMembers;
        private DataGridView dataGridViewGroupName;
        private DataGridViewCheckBoxColumn chkBoxSelectGroup;
        private DataGridView dataGridViewGroupMembers;
        private TabPage tabPageBroadcastGroups;
        private DataGridView dgBroadcastGroups;
        private KnCustomDataGridviewExtension.KnCustomDataGridViewCheckBoxColumn IsSelected;
        private DataGridViewTextBoxColumn GroupName;
        private DataGridViewTextBoxColumn GroupID;
        private DataGridViewTextBoxColumn MemberCount;
        private DataGridViewCheckBoxColumn IsDeleted;
        private TabPage tabPageMyLocalGroup;
        private TableLayoutPanel tableLayoutPanelLocalGroups;
        private DataGridView dataGridViewAdhocGroupsInfo;
        private DataGridViewCheckBoxColumn chkBoxSelectedAdhocGroup;
        private DataGridView dataGridViewAdhocMembersInfo;
        private TableLayoutPanel tableLayoutPanelFilterText;
        private TextBox txtBoxFilterName;
        private Label lblFilter;
        private TableLayoutPanel tableLayoutPanelCallControl;
        private Button btnIPA;
        private Button btnCall;
        private Button btnClearAll;
        private Button btnLocate;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        private IUIInterface m_tUIInterface;
        private ResourceManager m_resourceManager;
        private IModuleLoader m_intfModuleLoader;
        private TaskbarNotifier m_taskbarNotifier;
        private TaskbarNotifier m_callTaskbarNotifier;
        private Button m_btnFormCloseDisable;
        private JavaScriptSerializer m_JSONCreator;

        private CLocateMembers m_tLocateMembers;
        private CLocateGroups m_tLocateGroups;
        private CLocateADGroup m_tLocateADGroup;
        private CLocateADGroupMembers m_tLocateADGroupMembers;
        private CSelectedMember m_tSelectedMember;
        private CDBAdhocInfoMessage m_tDBAdhocInfoMessage;
        private AddAdhocGroup m_frmAddAdhocGroup;
        private BroadcastGroup selectedGroup;
        /// <summary>
        /// Checked groups are held here by ID, since the virtual grid keeps no cell values of its
        /// own.
        /// </summary>
        private Dictionary<string, bool> m_dictGroupIDToCheckState;
        private List<string> lstHighlightedContacts;
        private CheckBox m_headerCheckBox;
        private DataSet m_dsAdhocGroupsInfo;
        private DataTable m_dtSelectedAdhocMembers;

        private Dictionary<ClientType, string> _clientTypeResource;
        private Dictionary<PresenceStatusStatus, string> _presenceTypeResource;
        private Font _strikeoutFont;
        private Font _defaultContactsFont;

        private int m_nTotalContacts;
        private int m_nTotlalGroups;
        private int _totalBroadcastContacts;
        private string m_strTabContacts = string.Empty;
        private string m_strTabGroups = string.Empty;
        private string m_strTabLocalGroups = string.Empty;
        private string _broadcastFilter = string.Empty;
        private string m_strContactsSortColumn = CONTACT_NAME_COLUMN;
        /// <summary>
        /// These order strings are joined into sort expressions, so they must hold "ASC" or "DESC".
        /// </summary>
        private string m_strContactsSortOrder = "ASC";
        private string m_strGroupsSortColumn = GROUPS_NAME_COLUMN;
        private string m_strGroupsSortOrder = "ASC";
        private string m_strGroupMembersSortColumn = ADHOC_MEMBER_LIST_COLUMN;
        private string m_strGroupMembersSortOrder = "ASC";
        private string _broadcastSortColumnName;
        private bool _isBroadcastAsc = true;
        private string m_strHighlightedGroupID = string.Empty;
        private string m_strHighlightedAdhocGrpID = string.Empty;
        private bool _isContactCellValueneededEnabled;
        private bool _isBroadcastCellValueNeededEnabled;
        private bool m_IsFilteringInProcess;
        private bool m_IsGroupsUpdating;
        private bool bStopContactSelectionChangedEvent;

        private string m_strCall;
        private string m_strIPA;
        private string m_strLocate;
        private string strAddAdhocGroupMultipleSelectionRequired;
        private string _makeCallErroHeader;
        private string _makeCallErrorMessage;
        private string _broadcastToolTip;

        public frmContactGroups()
        {
            InitializeComponent();
            KnCustomDataGridviewExtension.OpenRowMenus(dataGridContactAndGroups);
            KnCustomDataGridviewExtension.OpenRowMenus(dataGridViewAdhocGroupsInfo);
            m_btnFormCloseDisable = new Button();
            m_JSONCreator = new JavaScriptSerializer();
            m_tLocateMembers = new CLocateMembers();
            m_tLocateGroups = new CLocateGroups();
            m_tLocateADGroup = new CLocateADGroup();
            m_tLocateADGroupMembers = new CLocateADGroupMembers();
            m_tDBAdhocInfoMessage = new CDBAdhocInfoMessage();
            m_dictGroupIDToCheckState = new Dictionary<string, bool>();
            lstHighlightedContacts = new List<string>();
            m_dtSelectedAdhocMembers = new DataTable();
            _defaultContactsFont = dataGridContactAndGroups.Font;
            _strikeoutFont = new Font(dataGridContactAndGroups.Font, FontStyle.Strikeout);
            PrepareContactAndGroupGrids();
            // SetBroadcastControls puts the broadcast tab back when the feature is on.
            tabCntrlContactsGroups.TabPages.Remove(tabPageBroadcastGroups);
        }

        /// <summary>
        /// Tooltip of the local groups tab: how many local groups exist.
        /// </summary>
        private string SetMyLocalGroupsToolTip
        {
            // The tooltip is the tab's resource text, ": " and the count, so a count of 3 ends it
            // in ": 3". m_resourceManager must already be set.
            set { tabPageMyLocalGroup.ToolTipText = string.Format("{0}: {1}", m_resourceManager.GetString("frmContactGroupsTabLocalGroups"), value); }
        }

        /// <summary>
        /// Tooltip of the broadcast groups tab: how many broadcast groups exist.
        /// </summary>
        private string SetBroadcastToolTip
        {
            set { tabPageBroadcastGroups.ToolTipText = string.Format("{0}: {1}", m_resourceManager.GetString("frmContactGroupsTabBroadcastGroups"), value); }
        }

        /// <summary>
        /// The contact grid shows the DB layer's contact table after the select column; the group
        /// grid its group table after the select column, and the member grid the members of the
        /// highlighted group. Bookkeeping columns stay hidden.
        /// </summary>
        private void PrepareContactAndGroupGrids()
        {
            // Values come only through CellValueNeeded. With AllowUserToAddRows off, RowCount
            // equals the DB count and no extra new-row index is asked for.
            dataGridContactAndGroups.VirtualMode = true;
            dataGridContactAndGroups.AllowUserToAddRows = false;
            // The two image columns come after the designer's select column, followed by the text
            // columns in the order listed. Cell lookups depend on these positions.
            dataGridContactAndGroups.Columns.Add(new DataGridViewImageColumn { Name = "ImgGPS", Width = 24, ImageLayout = DataGridViewImageCellLayout.Zoom });
            dataGridContactAndGroups.Columns.Add(new DataGridViewImageColumn { Name = "ImgPresence", Width = 24, ImageLayout = DataGridViewImageCellLayout.Zoom });
            foreach (string column in new[] { "PresenceCode", "GPSStatus", "PresenceStatus", CONTACT_NAME_COLUMN, CONTACT_PHONE_NUMBER_COLUMN, "LastValidlatitude",
                "LastValidLongitude", "IsActivated", "DispatcherID", "LastGPSTime", "IsLocationReceived", "ClientType", "ContactType" })
            {
                dataGridContactAndGroups.Columns.Add(column, column);
                // Only name and number are shown. The other columns are kept for values read by
                // row.
                dataGridContactAndGroups.Columns[column].Visible = column == CONTACT_NAME_COLUMN || column == CONTACT_PHONE_NUMBER_COLUMN;
            }
            dataGridContactAndGroups.Columns[CONTACT_NAME_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            dataGridViewGroupName.VirtualMode = true;
            dataGridViewGroupName.AllowUserToAddRows = false;
            // GroupID must be the first column added, because CellValueNeeded reads the ID from
            // table column 0 and shifts every other column by one.
            dataGridViewGroupName.Columns.Add("GroupID", "GroupID");
            dataGridViewGroupName.Columns.Add(GROUPS_NAME_COLUMN, GROUPS_NAME_COLUMN);
            dataGridViewGroupName.Columns.Add(new DataGridViewCheckBoxColumn { Name = "IsActivated", Visible = false });
            dataGridViewGroupName.Columns["GroupID"].Visible = false;
            dataGridViewGroupName.Columns[GROUPS_NAME_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            dataGridViewGroupMembers.VirtualMode = true;
            dataGridViewGroupMembers.AllowUserToAddRows = false;
            // There is no offset here: each grid column's index is the member table's column
            // index.
            dataGridViewGroupMembers.Columns.Add("GroupID", "GroupID");
            dataGridViewGroupMembers.Columns.Add("GroupMemberURI", "GroupMemberURI");
            dataGridViewGroupMembers.Columns.Add(new DataGridViewImageColumn { Name = "ClientTypeImg", Width = 24, ImageLayout = DataGridViewImageCellLayout.Zoom });
            dataGridViewGroupMembers.Columns.Add(ADHOC_MEMBER_LIST_COLUMN, ADHOC_MEMBER_LIST_COLUMN);
            dataGridViewGroupMembers.Columns.Add("IsModified", "IsModified");
            dataGridViewGroupMembers.Columns.Add("ClientType", "ClientType");
            foreach (string hidden in new[] { "GroupID", "GroupMemberURI", "IsModified", "ClientType" })
            {
                dataGridViewGroupMembers.Columns[hidden].Visible = false;
            }
            dataGridViewGroupMembers.Columns[ADHOC_MEMBER_LIST_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // The local group grids bind the DB layer's LocalGroup and LocalGroupMembers tables
            // through columns of their own, so a rebinding keeps the columns and their settings.
            foreach (string column in new[] { "ADGroupName", "DispatcherID", ADHOC_GROUP_ID_COLUMN, "GroupState" })
            {
                dataGridViewAdhocGroupsInfo.Columns.Add(new DataGridViewTextBoxColumn { Name = column, DataPropertyName = column });
            }
            foreach (string column in new[] { "ClientType", "ContactType", ADHOC_GROUP_ID_COLUMN, "GroupMember", "MemberDisplayName" })
            {
                dataGridViewAdhocMembersInfo.Columns.Add(new DataGridViewTextBoxColumn { Name = column, DataPropertyName = column });
            }
            // This is turned off after the columns are added, so binding a table adds no columns
            // of its own.
            dataGridViewAdhocGroupsInfo.AutoGenerateColumns = false;
            dataGridViewAdhocMembersInfo.AutoGenerateColumns = false;
        }

        /// <summary>
        /// This must run before the tooltip setters and anything else that reads m_resourceManager.
        /// A failure is logged and shown, and the setup steps after it are skipped.
        /// </summary>
        public void SetResourceManager(ref ResourceManager tResourceManager, IUIInterface tUIInterface)
        {
            m_resourceManager = tResourceManager;
            m_tUIInterface = tUIInterface;
            m_intfModuleLoader = tUIInterface.GetModuleLoader();
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                m_taskbarNotifier = new TaskbarNotifier(tUIInterface);
                m_taskbarNotifier.SetResources();
                m_callTaskbarNotifier = new TaskbarNotifier(tUIInterface);
                m_callTaskbarNotifier.SetResources();

                Text = m_resourceManager.GetString("frmContactGroupsName");
                tabPageContacts.Text = m_resourceManager.GetString("frmContactGroupsTabContacts");
                tabPageGroups.Text = m_resourceManager.GetString("frmContactGroupsTabGroups");
                tabPageBroadcastGroups.Text = m_resourceManager.GetString("frmContactGroupsTabBroadcastGroups");
                tabPageMyLocalGroup.Text = m_resourceManager.GetString("frmContactGroupsTabLocalGroups");
                lblFilter.Text = m_resourceManager.GetString("frmContactsGroupsFilterName");
                dataGridContactAndGroups.Columns[CONTACT_NAME_COLUMN].HeaderText = m_resourceManager.GetString("txtGenericName");
                dataGridContactAndGroups.Columns[CONTACT_PHONE_NUMBER_COLUMN].HeaderText = m_resourceManager.GetString("txtGenericMDN");
                dataGridViewGroupName.Columns[GROUPS_NAME_COLUMN].HeaderText = m_resourceManager.GetString("txtGenericName");
                dataGridViewGroupMembers.Columns[ADHOC_MEMBER_LIST_COLUMN].HeaderText = m_resourceManager.GetString("txtAdhocGroupMemberName");

                m_strCall = m_resourceManager.GetString("txtCallControlCall");
                m_strIPA = m_resourceManager.GetString("txtCallControlIPA");
                m_strLocate = m_resourceManager.GetString("txtCallControlLocate");
                strAddAdhocGroupMultipleSelectionRequired = m_resourceManager.GetString("txtAddAdhocGroupMultipleSelectionRequired");
                _makeCallErroHeader = m_resourceManager.GetString("txtTaskNotifierOutGoingCall");
                _makeCallErrorMessage = m_resourceManager.GetString("txtUnableToMakeCall");
                _broadcastToolTip = m_resourceManager.GetString("txtBroadcastGroupMemberCount");
                btnCall.BackgroundImage = (Image)m_resourceManager.GetObject("Call");
                btnIPA.BackgroundImage = (Image)m_resourceManager.GetObject("IPA");
                btnLocate.BackgroundImage = (Image)m_resourceManager.GetObject("Locate");
                // GetObject returns null for a missing resource, which leaves the button without
                // an image rather than failing.
                btnClearAll.BackgroundImage = (Image)m_resourceManager.GetObject("Refresh");

                _clientTypeResource = new Dictionary<ClientType, string>();
                foreach (ClientType clientType in Enum.GetValues(typeof(ClientType)))
                {
                    // Resource keys are built from enum member names. Renaming a member of
                    // ClientType or PresenceStatusStatus needs the matching "txtClientType" or
                    // "txtPresence" resource renamed too.
                    _clientTypeResource[clientType] = "txtClientType" + clientType;
                }
                _presenceTypeResource = new Dictionary<PresenceStatusStatus, string>();
                foreach (PresenceStatusStatus presence in Enum.GetValues(typeof(PresenceStatusStatus)))
                {
                    _presenceTypeResource[presence] = "txtPresence" + presence;
                }

                // Items are cleared first so a second call does not add every menu item again.
                contextMenuStripAddAdhocGroups.Items.Clear();
                contextMenuStripAddAdhocGroups.Items.Add(m_resourceManager.GetString("txtAddToNewLocalGroup"), null, addToAdhocGroupsToolStripMenuItem_Click);
                contextMenuStripAddAdhocGroups.Items.Add(m_resourceManager.GetString("txtAddToExistingLocalGroup"), null, addToMembersAdhocGroup_Click);
                contextMenuStripAddAdhocGroups.Items.Add(m_resourceManager.GetString("txtTrackMember"), null, trackMemberToolStripItem_Click);
                cntxMenuDeleteAdhocGroups.Items.Clear();
                cntxMenuDeleteAdhocGroups.Items.Add(m_resourceManager.GetString("txtDeleteLocalGroupMembers"), null, LocalGroupDeleteMembers_Click);
                cntxMenuDeleteAdhocGroups.Items.Add(m_resourceManager.GetString("txtRenameLocalGroup"), null, LocalGroupRename_Click);
                cntxMenuDeleteAdhocGroups.Items.Add(m_resourceManager.GetString("txtDeleteLocalGroup"), null, LocalGroupDelete_Click);
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.ReturnToMainForm);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_INFO, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        private void frmContactGroups_Load(object sender, EventArgs e)
        {
            m_btnFormCloseDisable.Enabled = false;
            AddHeaderCheckBox();
            HandleCheckBoxColumnVisibility();
        }

        /// <summary>
        /// Contacts arrived (login sync): the contact grid shows the DB layer's contact table.
        /// </summary>
        public void populateContacts(ref CUIEvent tUIEvent)
        {
            UpdateContactsGrid();
        }

        /// <summary>
        /// Presence, location or name of contacts changed: the visible rows are read again.
        /// </summary>
        public void updateContacts(ref CUIEvent tUIEvent)
        {
            // Events can arrive on other threads. The work is queued to the UI thread, and this
            // call returns without waiting for it.
            if (InvokeRequired)
            {
                // A lambda cannot capture a ref parameter, so the event is copied into a local
                // before the call is queued to the UI thread.
                CUIEvent uiEvent = tUIEvent;
                BeginInvoke(new Action(() => updateContacts(ref uiEvent)));
                return;
            }
            UpdateContactsGrid();
        }

        private void UpdateContactsGrid()
        {
            m_nTotalContacts = m_intfModuleLoader.GetDBInterface().ContactsDataRetreiverCount(m_strTabContacts);
            // This stays off while the row count is reset, so CellValueNeeded does not query the
            // DB layer for rows being discarded.
            _isContactCellValueneededEnabled = false;
            // RowCount goes to 0 first so the virtual grid drops every row and asks again for all
            // values, even when the count is unchanged.
            dataGridContactAndGroups.RowCount = 0;
            dataGridContactAndGroups.RowCount = m_nTotalContacts;
            _isContactCellValueneededEnabled = true;
            HandleCheckBoxColumnVisibility();
            dataGridContactAndGroups.Refresh();
            HandleHeaderCheckBoxState();
        }

        public void populateGroups(ref CUIEvent tUIEvent)
        {
            UpdateGroups();
        }

        public void populateGroupMembers(ref CUIEvent tUIEvent)
        {
            UpdateGroupMembers();
        }

        /// <summary>
        /// Groups or members changed at the server: both group grids are read again, and a group
        /// that no longer exists is dropped from the selection.
        /// </summary>
        public void updateGroupDetails(ref CUIEvent tUIEvent)
        {
            if (InvokeRequired)
            {
                CUIEvent uiEvent = tUIEvent;
                BeginInvoke(new Action(() => updateGroupDetails(ref uiEvent)));
                return;
            }
            UpdateGroups();
            UpdateGroupMembers();
        }

        public void UpdateGroups()
        {
            m_nTotlalGroups = m_intfModuleLoader.GetDBInterface().GroupsDataRetreiverCount(m_strTabGroups);
            dataGridViewGroupName.RowCount = 0;
            dataGridViewGroupName.RowCount = m_nTotlalGroups;
            dataGridViewGroupName.Refresh();
        }

        public void UpdateGroupMembers()
        {
            dataGridViewGroupMembers.RowCount = 0;
            // With no highlighted group, the member grid stays empty.
            if (!string.IsNullOrEmpty(m_strHighlightedGroupID))
            {
                dataGridViewGroupMembers.RowCount = m_intfModuleLoader.GetDBInterface().GroupMembersDataRetreiverCount(m_strHighlightedGroupID);
            }
            dataGridViewGroupMembers.Refresh();
        }

        /// <summary>
        /// Local groups changed: they are read again from the DB layer, the selection kept.
        /// </summary>
        public void Refresh_AdhocMembers()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Refresh_AdhocMembers));
                return;
            }
            PopulateAdhocGroupsAndMembers(m_intfModuleLoader.GetDBInterface().GetAdhocGroups());
            SetMyLocalGroupsToolTip = m_intfModuleLoader.GetDBInterface().RetrieveAdhocGroupCount().ToString();
        }

        /// <summary>
        /// A group was deleted at the server: it is no longer selected or highlighted.
        /// </summary>
        public void ClearSelectedGroup(string strGroupID)
        {
            // A deleted group leaves the selection, the locate list and, if highlighted, the
            // highlight, so its members are no longer read.
            m_dictGroupIDToCheckState.Remove(strGroupID);
            m_tLocateGroups.GROUPID.Remove(strGroupID);
            if (m_strHighlightedGroupID == strGroupID)
            {
                m_strHighlightedGroupID = string.Empty;
            }
            UpdateGroups();
            UpdateGroupMembers();
        }

        /// <summary>
        /// The console is registered: the call, IPA, locate and clear buttons can be used.
        /// </summary>
        public void EnableControls()
        {
            btnCall.Enabled = true;
            btnIPA.Enabled = true;
            btnLocate.Enabled = true;
            btnClearAll.Enabled = true;
            SetBroadcastToolTip = m_intfModuleLoader.GetDBInterface().GetBroadcastGroupCount().ToString();
        }

        private void dataGridViewGroupName_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // The grid can still ask for rows beyond the count just read. Those rows get no
                // value.
                if (e.RowIndex >= m_nTotlalGroups)
                {
                    return;
                }
                if (e.ColumnIndex == 0)
                {
                    // Column 0 is not stored data. It is checked only if the row's group ID, from
                    // table column 0, is held as true in the dictionary, so a check follows the
                    // group rather than the row position when the sort or the count changes.
                    string groupId = m_intfModuleLoader.GetDBInterface().GroupsDataReteriver(e.RowIndex, 0, m_strGroupsSortColumn, m_strGroupsSortOrder, m_strTabGroups) as string;
                    bool isChecked;
                    e.Value = groupId != null && m_dictGroupIDToCheckState.TryGetValue(groupId, out isChecked) && isChecked;
                }
                else
                {
                    // Grid column n maps to column n-1 of the DB layer's group table, because
                    // column 0 is the select box. The GroupID column (1) reads table column 0, and
                    // the name column (2) reads table column 1.
                    e.Value = m_intfModuleLoader.GetDBInterface().GroupsDataReteriver(e.RowIndex, e.ColumnIndex - 1, m_strGroupsSortColumn, m_strGroupsSortOrder, m_strTabGroups);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// A group's select box was changed: the selection is kept by group ID.
        /// </summary>
        private void dataGridViewGroupName_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex != 0)
            {
                return;
            }
            // The row is looked up with the same sort column, order and tab filter that
            // CellValueNeeded uses, so the ID is that of the row the operator clicked.
            string groupId = m_intfModuleLoader.GetDBInterface().GroupsDataReteriver(e.RowIndex, 0, m_strGroupsSortColumn, m_strGroupsSortOrder, m_strTabGroups) as string;
            if (groupId == null)
            {
                return;
            }
            // Checking a group also makes it the highlighted group whose members are shown.
            // Unchecking leaves the highlight as it is.
            if ((bool)e.Value)
            {
                m_dictGroupIDToCheckState[groupId] = true;
                m_strHighlightedGroupID = groupId;
            }
            else
            {
                // Only checked groups are kept, so the dictionary's entries are exactly the
                // current selection.
                m_dictGroupIDToCheckState.Remove(groupId);
            }
        }

        private void dataGridViewGroupMembers_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(m_strHighlightedGroupID))
                {
                    // The sort expression is the column name, a space and the order, e.g. the
                    // member name column followed by " ASC". The grid column index is passed
                    // unchanged, so this grid's columns must follow the member table's column
                    // order.
                    e.Value = m_intfModuleLoader.GetDBInterface().GroupMembersDataReteriver(e.RowIndex, e.ColumnIndex, m_strHighlightedGroupID, m_strGroupMembersSortColumn + " " + m_strGroupMembersSortOrder);
                }
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// The highlighted local group changes: its members are shown below it.
        /// </summary>
        private void dataGridViewAdhocGroupsInfo_SelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid is empty, and nothing is read before the local
            // groups are loaded.
            if (dataGridViewAdhocGroupsInfo.CurrentRow == null || m_dsAdhocGroupsInfo == null)
            {
                return;
            }
            object groupId = dataGridViewAdhocGroupsInfo.CurrentRow.Cells[ADHOC_GROUP_ID_COLUMN].Value;
            // An empty cell gives an empty ID.
            m_strHighlightedAdhocGrpID = groupId == null ? string.Empty : groupId.ToString();
            PopulateAdhocGroupMembers();
        }

        /// <summary>
        /// Renames the one checked local group in the local group dialog.
        /// </summary>
        private void LocalGroupRename_Click(object sender, EventArgs e)
        {
            if (CheckedLocalGroup())
            {
                m_frmAddAdhocGroup = new AddAdhocGroup(LocalGrpMode.Rename, m_tDBAdhocInfoMessage, m_resourceManager, m_tUIInterface);
                if (m_frmAddAdhocGroup.ShowDialog() == DialogResult.OK)
                {
                    // CheckedLocalGroup proved there is exactly one ID and read the name at index
                    // 0, so index 0 exists. The new name replaces the cached one.
                    m_tLocateADGroup.ADGROUPNAME[0] = m_tDBAdhocInfoMessage.m_strADGroupName;
                }
                m_frmAddAdhocGroup = null;
            }
        }

        /// <summary>
        /// Deletes the one checked local group and its members after the operator confirms.
        /// </summary>
        private void LocalGroupDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Confirmation is asked only once a single group is checked. Any answer but Yes
                // leaves the group in place.
                if (!CheckedLocalGroup() || MessageBox.Show(this, string.Format(m_resourceManager.GetString("txtDeleteLocalGroupConfirm"), m_tDBAdhocInfoMessage.m_strADGroupName),
                    m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                // Only a return of 0 is audited as a deletion.
                if (m_intfModuleLoader.GetDBInterface().DeleteAdhocGroupAndMembers(new AdhocParams { AdhocGroupID = m_tDBAdhocInfoMessage.m_strADGroupID }) == 0)
                {
                    m_tUIInterface.SetAuditParameters(AuditCommands.TXTAUDITFORMATLOCALGROUPDELETED, string.Format(m_intfModuleLoader.GetAuditDetails()[AuditCommands.TXTAUDITFORMATLOCALGROUPDELETED].Message, m_tDBAdhocInfoMessage.m_strADGroupName));
                }
                // The selection and the highlight are cleared after the call, and the member grid
                // is emptied.
                m_tLocateADGroup.ADGROUPID.Clear();
                m_tLocateADGroup.ADGROUPNAME.Clear();
                m_strHighlightedAdhocGrpID = string.Empty;
                PopulateAdhocGroupMembers();
                SetMyLocalGroupsToolTip = m_intfModuleLoader.GetDBInterface().RetrieveAdhocGroupCount().ToString();
            }
            catch (Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.BOX);
            }
        }

        /// <summary>
        /// Rename and delete act on exactly one checked local group, which becomes the dialog's
        /// group; otherwise the operator is told to check one.
        /// </summary>
        private bool CheckedLocalGroup()
        {
            // Exactly one checked group is needed. None and several get different messages, and
            // the dialog's group is filled in only on success.
            if (m_tLocateADGroup.ADGROUPID.Count != 1)
            {
                MessageBox.Show(m_resourceManager.GetString(m_tLocateADGroup.ADGROUPID.Count == 0 ? "txtSelectAtleastOneLocalGroup" : "txtSelectOnlyOneLocalGroup"), m_resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The ID list holds boxed values. The unboxing cast to long throws
            // InvalidCastException if an element is boxed as another type, such as int.
            m_tDBAdhocInfoMessage.m_strADGroupID = (long)m_tLocateADGroup.ADGROUPID[0];
            m_tDBAdhocInfoMessage.m_strADGroupName = m_tLocateADGroup.ADGROUPNAME[0].ToString();
            return true;
        }
    }
}
