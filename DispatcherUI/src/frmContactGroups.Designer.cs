using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using DispatcherShared;

namespace DispatcherUI
{
    partial class frmContactGroups
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolTipCallControl = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStripAddAdhocGroups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cntxMenuDeleteAdhocGroups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tabCntrlContactsGroups = new System.Windows.Forms.TabControl();
            this.tabPageContacts = new System.Windows.Forms.TabPage();
            this.dataGridContactAndGroups = new System.Windows.Forms.DataGridView();
            this.ColumnContactsSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabPageGroups = new System.Windows.Forms.TabPage();
            this.splitContainerGroupMembers = new System.Windows.Forms.SplitContainer();
            this.dataGridViewGroupName = new System.Windows.Forms.DataGridView();
            this.chkBoxSelectGroup = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewGroupMembers = new System.Windows.Forms.DataGridView();
            this.tabPageBroadcastGroups = new System.Windows.Forms.TabPage();
            this.dgBroadcastGroups = new System.Windows.Forms.DataGridView();
            this.IsSelected = new KnCustomDataGridviewExtension.KnCustomDataGridViewCheckBoxColumn();
            this.GroupName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GroupID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MemberCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsDeleted = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabPageMyLocalGroup = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelLocalGroups = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridViewAdhocGroupsInfo = new System.Windows.Forms.DataGridView();
            this.chkBoxSelectedAdhocGroup = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewAdhocMembersInfo = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanelFilterText = new System.Windows.Forms.TableLayoutPanel();
            this.txtBoxFilterName = new System.Windows.Forms.TextBox();
            this.lblFilter = new System.Windows.Forms.Label();
            this.tableLayoutPanelCallControl = new System.Windows.Forms.TableLayoutPanel();
            this.btnIPA = new System.Windows.Forms.Button();
            this.btnCall = new System.Windows.Forms.Button();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.btnLocate = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabCntrlContactsGroups.SuspendLayout();
            this.tabPageContacts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridContactAndGroups)).BeginInit();
            this.tabPageGroups.SuspendLayout();
            this.splitContainerGroupMembers.Panel1.SuspendLayout();
            this.splitContainerGroupMembers.Panel2.SuspendLayout();
            this.splitContainerGroupMembers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroupName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroupMembers)).BeginInit();
            this.tabPageBroadcastGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgBroadcastGroups)).BeginInit();
            this.tabPageMyLocalGroup.SuspendLayout();
            this.tableLayoutPanelLocalGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdhocGroupsInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdhocMembersInfo)).BeginInit();
            this.tableLayoutPanelFilterText.SuspendLayout();
            this.tableLayoutPanelCallControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripAddAdhocGroups
            // 
            this.contextMenuStripAddAdhocGroups.Name = "contextMenuStripAddAdhocGroups";
            this.contextMenuStripAddAdhocGroups.Size = new System.Drawing.Size(61, 4);
            // 
            // cntxMenuDeleteAdhocGroups
            // 
            this.cntxMenuDeleteAdhocGroups.Name = "cntxMenuDeleteAdhocGroups";
            this.cntxMenuDeleteAdhocGroups.Size = new System.Drawing.Size(61, 4);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tabCntrlContactsGroups, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelFilterText, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelCallControl, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(332, 311);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // tabCntrlContactsGroups
            // 
            this.tabCntrlContactsGroups.Controls.Add(this.tabPageContacts);
            this.tabCntrlContactsGroups.Controls.Add(this.tabPageGroups);
            this.tabCntrlContactsGroups.Controls.Add(this.tabPageBroadcastGroups);
            this.tabCntrlContactsGroups.Controls.Add(this.tabPageMyLocalGroup);
            this.tabCntrlContactsGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCntrlContactsGroups.Location = new System.Drawing.Point(0, 66);
            this.tabCntrlContactsGroups.Margin = new System.Windows.Forms.Padding(0);
            this.tabCntrlContactsGroups.Name = "tabCntrlContactsGroups";
            this.tabCntrlContactsGroups.SelectedIndex = 0;
            this.tabCntrlContactsGroups.Size = new System.Drawing.Size(332, 245);
            this.tabCntrlContactsGroups.TabIndex = 2;
            this.tabCntrlContactsGroups.SelectedIndexChanged += new System.EventHandler(this.tabCntrlContactsGroups_SelectedIndexChanged);
            // 
            // tabPageContacts
            // 
            this.tabPageContacts.Controls.Add(this.dataGridContactAndGroups);
            this.tabPageContacts.Location = new System.Drawing.Point(4, 22);
            this.tabPageContacts.Name = "tabPageContacts";
            this.tabPageContacts.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageContacts.Size = new System.Drawing.Size(324, 219);
            this.tabPageContacts.TabIndex = 0;
            this.tabPageContacts.UseVisualStyleBackColor = true;
            // 
            // dataGridContactAndGroups
            // 
            this.dataGridContactAndGroups.AllowUserToAddRows = false;
            this.dataGridContactAndGroups.AllowUserToDeleteRows = false;
            this.dataGridContactAndGroups.AllowUserToResizeRows = false;
            this.dataGridContactAndGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridContactAndGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnContactsSelect});
            this.dataGridContactAndGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridContactAndGroups.Location = new System.Drawing.Point(3, 3);
            this.dataGridContactAndGroups.Name = "dataGridContactAndGroups";
            this.dataGridContactAndGroups.RowHeadersVisible = false;
            this.dataGridContactAndGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridContactAndGroups.Size = new System.Drawing.Size(318, 213);
            this.dataGridContactAndGroups.TabIndex = 0;
            this.dataGridContactAndGroups.VirtualMode = true;
            this.dataGridContactAndGroups.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridContactAndGroups_CellMouseEnter);
            this.dataGridContactAndGroups.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridContactAndGroups_CellEnter);
            this.dataGridContactAndGroups.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridContactAndGroups_CellPainting);
            this.dataGridContactAndGroups.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridContactAndGroups_CellValueChanged);
            this.dataGridContactAndGroups.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridContactAndGroups_CellValueNeeded);
            this.dataGridContactAndGroups.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridContactAndGroups_CellValuePushed);
            this.dataGridContactAndGroups.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridContactAndGroups_ColumnHeaderMouseClick);
            this.dataGridContactAndGroups.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridContactAndGroups_CurrentCellDirtyStateChanged);
            this.dataGridContactAndGroups.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridContactAndGroups_DataError);
            // 
            // ColumnContactsSelect
            // 
            this.ColumnContactsSelect.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = false;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.RoyalBlue;
            this.ColumnContactsSelect.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColumnContactsSelect.HeaderText = "";
            this.ColumnContactsSelect.Name = "ColumnContactsSelect";
            this.ColumnContactsSelect.Width = 5;
            // 
            // tabPageGroups
            // 
            this.tabPageGroups.Controls.Add(this.splitContainerGroupMembers);
            this.tabPageGroups.Location = new System.Drawing.Point(4, 22);
            this.tabPageGroups.Name = "tabPageGroups";
            this.tabPageGroups.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGroups.Size = new System.Drawing.Size(324, 219);
            this.tabPageGroups.TabIndex = 1;
            this.tabPageGroups.UseVisualStyleBackColor = true;
            // 
            // splitContainerGroupMembers
            // 
            this.splitContainerGroupMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerGroupMembers.IsSplitterFixed = true;
            this.splitContainerGroupMembers.Location = new System.Drawing.Point(3, 3);
            this.splitContainerGroupMembers.Name = "splitContainerGroupMembers";
            // 
            // splitContainerGroupMembers.Panel1
            // 
            this.splitContainerGroupMembers.Panel1.Controls.Add(this.dataGridViewGroupName);
            // 
            // splitContainerGroupMembers.Panel2
            // 
            this.splitContainerGroupMembers.Panel2.Controls.Add(this.dataGridViewGroupMembers);
            this.splitContainerGroupMembers.Size = new System.Drawing.Size(318, 213);
            this.splitContainerGroupMembers.SplitterDistance = 153;
            this.splitContainerGroupMembers.SplitterWidth = 1;
            this.splitContainerGroupMembers.TabIndex = 0;
            // 
            // dataGridViewGroupName
            // 
            this.dataGridViewGroupName.AllowUserToAddRows = false;
            this.dataGridViewGroupName.AllowUserToDeleteRows = false;
            this.dataGridViewGroupName.AllowUserToResizeRows = false;
            this.dataGridViewGroupName.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewGroupName.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.chkBoxSelectGroup});
            this.dataGridViewGroupName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewGroupName.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewGroupName.MultiSelect = false;
            this.dataGridViewGroupName.Name = "dataGridViewGroupName";
            this.dataGridViewGroupName.RowHeadersVisible = false;
            this.dataGridViewGroupName.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewGroupName.Size = new System.Drawing.Size(153, 213);
            this.dataGridViewGroupName.TabIndex = 0;
            this.dataGridViewGroupName.VirtualMode = true;
            this.dataGridViewGroupName.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewGroupName_CellFormatting);
            this.dataGridViewGroupName.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewGroupName_CellMouseDown);
            this.dataGridViewGroupName.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroupName_CellValueChanged);
            this.dataGridViewGroupName.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridViewGroupName_CellValueNeeded);
            this.dataGridViewGroupName.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridViewGroupName_CellValuePushed);
            this.dataGridViewGroupName.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewGroupName_CurrentCellDirtyStateChanged);
            // Mono raises no dirty state for a checkbox click: the click itself commits the tick.
            this.dataGridViewGroupName.CellContentClick += (sender, e) => this.dataGridViewGroupName.EndEdit();
            // 
            // chkBoxSelectGroup
            // 
            this.chkBoxSelectGroup.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = false;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.RoyalBlue;
            this.chkBoxSelectGroup.DefaultCellStyle = dataGridViewCellStyle3;
            this.chkBoxSelectGroup.HeaderText = "";
            this.chkBoxSelectGroup.Name = "chkBoxSelectGroup";
            this.chkBoxSelectGroup.Width = 5;
            // 
            // dataGridViewGroupMembers
            // 
            this.dataGridViewGroupMembers.AllowUserToAddRows = false;
            this.dataGridViewGroupMembers.AllowUserToDeleteRows = false;
            this.dataGridViewGroupMembers.AllowUserToResizeRows = false;
            this.dataGridViewGroupMembers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewGroupMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewGroupMembers.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewGroupMembers.Name = "dataGridViewGroupMembers";
            this.dataGridViewGroupMembers.RowHeadersVisible = false;
            this.dataGridViewGroupMembers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewGroupMembers.Size = new System.Drawing.Size(164, 213);
            this.dataGridViewGroupMembers.TabIndex = 0;
            this.dataGridViewGroupMembers.VirtualMode = true;
            this.dataGridViewGroupMembers.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroupMembers_CellEnter);
            this.dataGridViewGroupMembers.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewGroupMembers_CellFormatting);
            this.dataGridViewGroupMembers.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridViewGroupMembers_CellValueNeeded);
            this.dataGridViewGroupMembers.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewGroupMembers_ColumnHeaderMouseClick);
            // 
            // tabPageBroadcastGroups
            // 
            this.tabPageBroadcastGroups.Controls.Add(this.dgBroadcastGroups);
            this.tabPageBroadcastGroups.Location = new System.Drawing.Point(4, 22);
            this.tabPageBroadcastGroups.Name = "tabPageBroadcastGroups";
            this.tabPageBroadcastGroups.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageBroadcastGroups.Size = new System.Drawing.Size(324, 219);
            this.tabPageBroadcastGroups.TabIndex = 3;
            this.tabPageBroadcastGroups.UseVisualStyleBackColor = true;
            // 
            // dgBroadcastGroups
            // 
            this.dgBroadcastGroups.AllowUserToAddRows = false;
            this.dgBroadcastGroups.AllowUserToDeleteRows = false;
            this.dgBroadcastGroups.AllowUserToOrderColumns = true;
            this.dgBroadcastGroups.AllowUserToResizeColumns = false;
            this.dgBroadcastGroups.AllowUserToResizeRows = false;
            this.dgBroadcastGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgBroadcastGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsSelected,
            this.GroupName,
            this.GroupID,
            this.MemberCount,
            this.IsDeleted});
            this.dgBroadcastGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgBroadcastGroups.Location = new System.Drawing.Point(3, 3);
            this.dgBroadcastGroups.MultiSelect = false;
            this.dgBroadcastGroups.Name = "dgBroadcastGroups";
            this.dgBroadcastGroups.RowHeadersVisible = false;
            this.dgBroadcastGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgBroadcastGroups.Size = new System.Drawing.Size(318, 213);
            this.dgBroadcastGroups.TabIndex = 0;
            this.dgBroadcastGroups.VirtualMode = true;
            // 
            // IsSelected
            // 
            this.IsSelected.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.NullValue = false;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.RoyalBlue;
            this.IsSelected.DefaultCellStyle = dataGridViewCellStyle5;
            this.IsSelected.HeaderText = "";
            this.IsSelected.Name = "IsSelected";
            this.IsSelected.Width = 5;
            // 
            // GroupName
            // 
            this.GroupName.HeaderText = "";
            this.GroupName.Name = "GroupName";
            // 
            // GroupID
            // 
            this.GroupID.HeaderText = "";
            this.GroupID.Name = "GroupID";
            this.GroupID.Visible = false;
            // 
            // MemberCount
            // 
            this.MemberCount.HeaderText = "";
            this.MemberCount.Name = "MemberCount";
            this.MemberCount.Visible = false;
            // 
            // IsDeleted
            // 
            this.IsDeleted.HeaderText = "";
            this.IsDeleted.Name = "IsDeleted";
            this.IsDeleted.Visible = false;
            // 
            // tabPageMyLocalGroup
            // 
            this.tabPageMyLocalGroup.Controls.Add(this.tableLayoutPanelLocalGroups);
            this.tabPageMyLocalGroup.Location = new System.Drawing.Point(4, 22);
            this.tabPageMyLocalGroup.Name = "tabPageMyLocalGroup";
            this.tabPageMyLocalGroup.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMyLocalGroup.Size = new System.Drawing.Size(324, 219);
            this.tabPageMyLocalGroup.TabIndex = 2;
            this.tabPageMyLocalGroup.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelLocalGroups
            // 
            this.tableLayoutPanelLocalGroups.ColumnCount = 2;
            this.tableLayoutPanelLocalGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelLocalGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelLocalGroups.Controls.Add(this.dataGridViewAdhocGroupsInfo, 0, 0);
            this.tableLayoutPanelLocalGroups.Controls.Add(this.dataGridViewAdhocMembersInfo, 1, 0);
            this.tableLayoutPanelLocalGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelLocalGroups.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanelLocalGroups.Name = "tableLayoutPanelLocalGroups";
            this.tableLayoutPanelLocalGroups.RowCount = 1;
            this.tableLayoutPanelLocalGroups.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelLocalGroups.Size = new System.Drawing.Size(318, 213);
            this.tableLayoutPanelLocalGroups.TabIndex = 0;
            // 
            // dataGridViewAdhocGroupsInfo
            // 
            this.dataGridViewAdhocGroupsInfo.AllowUserToAddRows = false;
            this.dataGridViewAdhocGroupsInfo.AllowUserToDeleteRows = false;
            this.dataGridViewAdhocGroupsInfo.AllowUserToResizeRows = false;
            this.dataGridViewAdhocGroupsInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAdhocGroupsInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.chkBoxSelectedAdhocGroup});
            this.dataGridViewAdhocGroupsInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewAdhocGroupsInfo.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewAdhocGroupsInfo.Name = "dataGridViewAdhocGroupsInfo";
            this.dataGridViewAdhocGroupsInfo.RowHeadersVisible = false;
            this.dataGridViewAdhocGroupsInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAdhocGroupsInfo.Size = new System.Drawing.Size(153, 207);
            this.dataGridViewAdhocGroupsInfo.TabIndex = 0;
            this.dataGridViewAdhocGroupsInfo.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewAdhocGroupsInfo_CellFormatting);
            this.dataGridViewAdhocGroupsInfo.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAdhocGroupsInfo_CellValueChanged);
            this.dataGridViewAdhocGroupsInfo.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewAdhocGroupsInfo_ColumnHeaderMouseClick);
            this.dataGridViewAdhocGroupsInfo.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewAdhocGroupsInfo_CurrentCellDirtyStateChanged);
            // Mono raises no dirty state for a checkbox click: the click itself commits the tick (and
            // ends the edit, which would otherwise pass to the next row when this one is deleted).
            this.dataGridViewAdhocGroupsInfo.CellContentClick += (sender, e) => this.dataGridViewAdhocGroupsInfo.EndEdit();
            this.dataGridViewAdhocGroupsInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridViewAdhocGroupsInfo_MouseDown);
            // 
            // chkBoxSelectedAdhocGroup
            // 
            this.chkBoxSelectedAdhocGroup.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.NullValue = false;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.RoyalBlue;
            this.chkBoxSelectedAdhocGroup.DefaultCellStyle = dataGridViewCellStyle7;
            this.chkBoxSelectedAdhocGroup.HeaderText = "";
            this.chkBoxSelectedAdhocGroup.Name = "chkBoxSelectedAdhocGroup";
            this.chkBoxSelectedAdhocGroup.Width = 5;
            // 
            // dataGridViewAdhocMembersInfo
            // 
            this.dataGridViewAdhocMembersInfo.AllowUserToAddRows = false;
            this.dataGridViewAdhocMembersInfo.AllowUserToDeleteRows = false;
            this.dataGridViewAdhocMembersInfo.AllowUserToResizeRows = false;
            this.dataGridViewAdhocMembersInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAdhocMembersInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewAdhocMembersInfo.Location = new System.Drawing.Point(162, 3);
            this.dataGridViewAdhocMembersInfo.Name = "dataGridViewAdhocMembersInfo";
            this.dataGridViewAdhocMembersInfo.RowHeadersVisible = false;
            this.dataGridViewAdhocMembersInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAdhocMembersInfo.Size = new System.Drawing.Size(153, 207);
            this.dataGridViewAdhocMembersInfo.TabIndex = 1;
            this.dataGridViewAdhocMembersInfo.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAdhocMembersInfo_CellEnter);
            this.dataGridViewAdhocMembersInfo.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewAdhocMembersInfo_CellFormatting);
            // 
            // tableLayoutPanelFilterText
            // 
            this.tableLayoutPanelFilterText.ColumnCount = 2;
            this.tableLayoutPanelFilterText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelFilterText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 326F));
            this.tableLayoutPanelFilterText.Controls.Add(this.txtBoxFilterName, 1, 0);
            this.tableLayoutPanelFilterText.Controls.Add(this.lblFilter, 0, 0);
            this.tableLayoutPanelFilterText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelFilterText.Location = new System.Drawing.Point(0, 33);
            this.tableLayoutPanelFilterText.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelFilterText.Name = "tableLayoutPanelFilterText";
            this.tableLayoutPanelFilterText.RowCount = 1;
            this.tableLayoutPanelFilterText.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelFilterText.Size = new System.Drawing.Size(332, 33);
            this.tableLayoutPanelFilterText.TabIndex = 1;
            // 
            // txtBoxFilterName
            // 
            this.txtBoxFilterName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBoxFilterName.Location = new System.Drawing.Point(9, 6);
            this.txtBoxFilterName.Name = "txtBoxFilterName";
            this.txtBoxFilterName.Size = new System.Drawing.Size(320, 20);
            this.txtBoxFilterName.TabIndex = 0;
            this.txtBoxFilterName.TextChanged += new System.EventHandler(this.txtBoxFilterName_TextChanged);
            // 
            // lblFilter
            // 
            this.lblFilter.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblFilter.AutoSize = true;
            this.lblFilter.Enabled = false;
            this.lblFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFilter.Location = new System.Drawing.Point(4, 9);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(0, 15);
            this.lblFilter.TabIndex = 1;
            // 
            // tableLayoutPanelCallControl
            // 
            this.tableLayoutPanelCallControl.ColumnCount = 5;
            this.tableLayoutPanelCallControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.tableLayoutPanelCallControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.tableLayoutPanelCallControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.tableLayoutPanelCallControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 77F));
            this.tableLayoutPanelCallControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelCallControl.Controls.Add(this.btnIPA, 1, 0);
            this.tableLayoutPanelCallControl.Controls.Add(this.btnCall, 0, 0);
            this.tableLayoutPanelCallControl.Controls.Add(this.btnClearAll, 3, 0);
            this.tableLayoutPanelCallControl.Controls.Add(this.btnLocate, 2, 0);
            this.tableLayoutPanelCallControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelCallControl.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelCallControl.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelCallControl.Name = "tableLayoutPanelCallControl";
            this.tableLayoutPanelCallControl.RowCount = 1;
            this.tableLayoutPanelCallControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelCallControl.Size = new System.Drawing.Size(332, 33);
            this.tableLayoutPanelCallControl.TabIndex = 0;
            // 
            // btnIPA
            // 
            this.btnIPA.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnIPA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnIPA.Enabled = false;
            this.btnIPA.Location = new System.Drawing.Point(80, 3);
            this.btnIPA.MinimumSize = new System.Drawing.Size(75, 30);
            this.btnIPA.Name = "btnIPA";
            this.btnIPA.Size = new System.Drawing.Size(75, 30);
            this.btnIPA.TabIndex = 1;
            this.btnIPA.UseVisualStyleBackColor = true;
            this.btnIPA.Click += new System.EventHandler(this.btnIPA_Click);
            this.btnIPA.MouseHover += new System.EventHandler(this.btnIPA_MouseHover);
            // 
            // btnCall
            // 
            this.btnCall.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCall.Enabled = false;
            this.btnCall.Location = new System.Drawing.Point(3, 3);
            this.btnCall.MinimumSize = new System.Drawing.Size(75, 30);
            this.btnCall.Name = "btnCall";
            this.btnCall.Size = new System.Drawing.Size(75, 30);
            this.btnCall.TabIndex = 0;
            this.btnCall.UseVisualStyleBackColor = true;
            this.btnCall.Click += new System.EventHandler(this.btnCall_Click);
            this.btnCall.MouseHover += new System.EventHandler(this.btnCall_MouseHover);
            // 
            // btnClearAll
            // 
            this.btnClearAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClearAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClearAll.Enabled = false;
            this.btnClearAll.Location = new System.Drawing.Point(234, 3);
            this.btnClearAll.MinimumSize = new System.Drawing.Size(75, 30);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(75, 30);
            this.btnClearAll.TabIndex = 3;
            this.btnClearAll.UseVisualStyleBackColor = true;
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            this.btnClearAll.MouseHover += new System.EventHandler(this.btnClearAll_MouseHover);
            // 
            // btnLocate
            // 
            this.btnLocate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnLocate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnLocate.Enabled = false;
            this.btnLocate.Location = new System.Drawing.Point(157, 3);
            this.btnLocate.MinimumSize = new System.Drawing.Size(75, 30);
            this.btnLocate.Name = "btnLocate";
            this.btnLocate.Size = new System.Drawing.Size(75, 30);
            this.btnLocate.TabIndex = 2;
            this.btnLocate.UseVisualStyleBackColor = true;
            this.btnLocate.Click += new System.EventHandler(this.btnLocate_Click);
            this.btnLocate.MouseHover += new System.EventHandler(this.btnLocate_MouseHover);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Visible = false;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Visible = false;
            // 
            // frmContactGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(332, 311);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmContactGroups";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmContactGroups_FormClosing);
            this.Load += new System.EventHandler(this.frmContactGroups_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tabCntrlContactsGroups.ResumeLayout(false);
            this.tabPageContacts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridContactAndGroups)).EndInit();
            this.tabPageGroups.ResumeLayout(false);
            this.splitContainerGroupMembers.Panel1.ResumeLayout(false);
            this.splitContainerGroupMembers.Panel2.ResumeLayout(false);
            this.splitContainerGroupMembers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroupName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroupMembers)).EndInit();
            this.tabPageBroadcastGroups.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgBroadcastGroups)).EndInit();
            this.tabPageMyLocalGroup.ResumeLayout(false);
            this.tableLayoutPanelLocalGroups.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdhocGroupsInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdhocMembersInfo)).EndInit();
            this.tableLayoutPanelFilterText.ResumeLayout(false);
            this.tableLayoutPanelFilterText.PerformLayout();
            this.tableLayoutPanelCallControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
