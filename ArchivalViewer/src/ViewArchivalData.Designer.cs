using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ArchivalViewer
{
    partial class ViewArchivalData
    {
        /// <summary>
        /// Builds the window: the file and export row with the format choices, the dispatcher details, and the
        /// alert, call and audit tabs, each a filter above a grid and its paging bar; the call tab also holds the
        /// recordings grid and the player.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlpMain = new TableLayoutPanel();
            this.tblLayoutPanelOpenFile = new TableLayoutPanel();
            this.lblArchivalFilePath = new Label();
            this.txtArchivalFilePath = new TextBox();
            this.btnArchivalBrowseFile = new Button();
            this.btnViewArchivalFile = new Button();
            this.lblArchivalExportPath = new Label();
            this.txtArchivalExportPath = new TextBox();
            this.btnArchivalExportPathBrowse = new Button();
            this.linkExportPathOpenFolder = new DispatcherUI.KnCustomLinkButton();
            this.lblArchivalExportType = new Label();
            this.cmbxRecordedFileType = new ComboBox();
            this.lblLanguage = new Label();
            this.cboLanguage = new ComboBox();
            this.lblDateFormat = new Label();
            this.cmbxDateFormat = new ComboBox();
            this.lblTimeFormat = new Label();
            this.cmbxTimeFormat = new ComboBox();
            this.gBoxDispatcherInfo = new GroupBox();
            this.tlpDispatcherInfo = new TableLayoutPanel();
            this.lblDispatcherNameHeader = new Label();
            this.lblDispatcherNameDisplay = new TextBox();
            this.lblArchivalFileMdn = new Label();
            this.lblMDNDisplay = new TextBox();
            this.lblArchivedFileStartDate = new Label();
            this.lblStartDate = new TextBox();
            this.lblArchivedFileEndDate = new Label();
            this.lblEndDate = new TextBox();
            this.tabControlLogs = new TabControl();
            this.tabPageAlertLogs = new TabPage();
            this.splitContainer2 = new SplitContainer();
            this.filterControlAlertLogs = new FilterControl();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.splitContainer4 = new SplitContainer();
            this.dgvAlertLogs = new KnCustomDataGridviewExtension();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.alertLogsDataGridViewTraversal = new DispatcherUI.DataGridViewTraversal();
            this.tabPageCallLogs = new TabPage();
            this.splitContainer1 = new SplitContainer();
            this.filterControlCallLogs = new FilterControl();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.splitContainer3 = new SplitContainer();
            this.dgvCallLogs = new KnCustomDataGridviewExtension();
            this.tlpCallRecordsPanel = new TableLayoutPanel();
            this.dgvCallRecordings = new KnCustomDataGridviewExtension();
            this.elementHost1 = CreatePlayerHost();
            this.callLogsDataGridViewTraversal = new DispatcherUI.DataGridViewTraversal();
            this.tbPageAuditLogs = new TabPage();
            this.splitContainer5 = new SplitContainer();
            this.filterControlAuditLogs = new FilterControlActivityLogs();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.splitContainer6 = new SplitContainer();
            this.dgvAuditLogs = new KnCustomDataGridviewExtension();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.auditLogsDataGridViewTraversal = new DispatcherUI.DataGridViewTraversal();
            this.contextMenuStripExportOptions = new ContextMenuStrip(this.components);
            this.contextMenuStripCallLogs = new ContextMenuStrip(this.components);
            this.SuspendLayout();

            // File, export and format row
            this.tblLayoutPanelOpenFile.Dock = DockStyle.Fill;
            this.tblLayoutPanelOpenFile.AutoSize = true;
            this.tblLayoutPanelOpenFile.ColumnCount = 6;
            this.tblLayoutPanelOpenFile.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tblLayoutPanelOpenFile.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            for (int i = 0; i < 4; i++)
            {
                this.tblLayoutPanelOpenFile.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            }
            this.txtArchivalFilePath.Dock = this.txtArchivalExportPath.Dock = DockStyle.Fill;
            this.txtArchivalFilePath.ReadOnly = true;
            this.btnArchivalBrowseFile.AutoSize = this.btnViewArchivalFile.AutoSize = this.btnArchivalExportPathBrowse.AutoSize = true;
            this.btnArchivalBrowseFile.Click += new EventHandler(this.btnArchivalBrowseFile_Click);
            this.btnViewArchivalFile.Click += new EventHandler(this.btnViewArchivalFile_Click);
            this.btnArchivalExportPathBrowse.Click += new EventHandler(this.btnArchivalExportPathBrowse_Click);
            this.linkExportPathOpenFolder.AutoSize = true;
            this.linkExportPathOpenFolder.Click += new EventHandler(this.linkExportPathOpenFolder_Click);
            this.cboLanguage.DropDownStyle = this.cmbxDateFormat.DropDownStyle = this.cmbxTimeFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (Label label in new[] { lblArchivalFilePath, lblArchivalExportPath, lblArchivalExportType, lblLanguage, lblDateFormat, lblTimeFormat })
            {
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Left;
            }
            this.tblLayoutPanelOpenFile.Controls.Add(this.lblArchivalFilePath, 0, 0);
            this.tblLayoutPanelOpenFile.Controls.Add(this.txtArchivalFilePath, 1, 0);
            this.tblLayoutPanelOpenFile.Controls.Add(this.btnArchivalBrowseFile, 2, 0);
            this.tblLayoutPanelOpenFile.Controls.Add(this.btnViewArchivalFile, 3, 0);
            this.tblLayoutPanelOpenFile.Controls.Add(this.lblLanguage, 4, 0);
            this.tblLayoutPanelOpenFile.Controls.Add(this.cboLanguage, 5, 0);
            this.tblLayoutPanelOpenFile.Controls.Add(this.lblArchivalExportPath, 0, 1);
            this.tblLayoutPanelOpenFile.Controls.Add(this.txtArchivalExportPath, 1, 1);
            this.tblLayoutPanelOpenFile.Controls.Add(this.btnArchivalExportPathBrowse, 2, 1);
            this.tblLayoutPanelOpenFile.Controls.Add(this.linkExportPathOpenFolder, 3, 1);
            this.tblLayoutPanelOpenFile.Controls.Add(this.lblDateFormat, 4, 1);
            this.tblLayoutPanelOpenFile.Controls.Add(this.cmbxDateFormat, 5, 1);
            this.tblLayoutPanelOpenFile.Controls.Add(this.lblArchivalExportType, 0, 2);
            this.tblLayoutPanelOpenFile.Controls.Add(this.cmbxRecordedFileType, 1, 2);
            this.tblLayoutPanelOpenFile.Controls.Add(this.lblTimeFormat, 4, 2);
            this.tblLayoutPanelOpenFile.Controls.Add(this.cmbxTimeFormat, 5, 2);

            // Dispatcher name, number and the first and last time in the archive
            this.tlpDispatcherInfo.Dock = DockStyle.Fill;
            this.tlpDispatcherInfo.ColumnCount = 4;
            this.tlpDispatcherInfo.RowCount = 2;
            this.tlpDispatcherInfo.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tlpDispatcherInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpDispatcherInfo.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tlpDispatcherInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Control[] info = { lblDispatcherNameHeader, lblDispatcherNameDisplay, lblArchivedFileStartDate, lblStartDate, lblArchivalFileMdn, lblMDNDisplay, lblArchivedFileEndDate, lblEndDate };
            for (int i = 0; i < info.Length; i++)
            {
                if (info[i] is TextBox)
                {
                    ((TextBox)info[i]).ReadOnly = true;
                    ((TextBox)info[i]).BorderStyle = BorderStyle.None;
                    info[i].Dock = DockStyle.Fill;
                }
                else
                {
                    ((Label)info[i]).AutoSize = true;
                }
                this.tlpDispatcherInfo.Controls.Add(info[i], i % 4, i / 4);
            }
            this.gBoxDispatcherInfo.Dock = DockStyle.Fill;
            this.gBoxDispatcherInfo.Height = 70;
            this.gBoxDispatcherInfo.Controls.Add(this.tlpDispatcherInfo);

            // Alert tab
            LayOutLogTab(this.tabPageAlertLogs, this.splitContainer2, this.filterControlAlertLogs, this.tableLayoutPanel1, this.splitContainer4, this.dgvAlertLogs, this.tableLayoutPanel3, this.alertLogsDataGridViewTraversal);
            this.tabPageAlertLogs.Name = "tabPage1";

            // Call tab: calls on the left, the recordings of the selected call and the player on the right
            LayOutLogTab(this.tabPageCallLogs, this.splitContainer1, this.filterControlCallLogs, this.tableLayoutPanel2, this.splitContainer3, this.dgvCallLogs, null, this.callLogsDataGridViewTraversal);
            this.tabPageCallLogs.Name = "tabPage2";
            this.splitContainer3.Panel2Collapsed = false;
            this.splitContainer3.Size = new Size(1000, 400);
            this.splitContainer3.SplitterDistance = 620;
            this.tlpCallRecordsPanel.Dock = DockStyle.Fill;
            this.tlpCallRecordsPanel.RowCount = 2;
            this.tlpCallRecordsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpCallRecordsPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 90F));
            SetUpGrid(this.dgvCallRecordings);
            this.elementHost1.Dock = DockStyle.Fill;
            this.tlpCallRecordsPanel.Controls.Add(this.dgvCallRecordings, 0, 0);
            this.tlpCallRecordsPanel.Controls.Add(this.elementHost1, 0, 1);
            this.splitContainer3.Panel2.Controls.Add(this.tlpCallRecordsPanel);

            // Audit tab
            LayOutLogTab(this.tbPageAuditLogs, this.splitContainer5, this.filterControlAuditLogs, this.tableLayoutPanel4, this.splitContainer6, this.dgvAuditLogs, this.tableLayoutPanel5, this.auditLogsDataGridViewTraversal);
            this.tbPageAuditLogs.Name = "tbPageAuditLogs";

            this.tabControlLogs.Dock = DockStyle.Fill;
            this.tabControlLogs.TabPages.AddRange(new TabPage[] { this.tabPageAlertLogs, this.tabPageCallLogs, this.tbPageAuditLogs });

            this.tlpMain.Dock = DockStyle.Fill;
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.tblLayoutPanelOpenFile, 0, 0);
            this.tlpMain.Controls.Add(this.gBoxDispatcherInfo, 0, 1);
            this.tlpMain.Controls.Add(this.tabControlLogs, 0, 2);

            this.ClientSize = new Size(1024, 700);
            this.Controls.Add(this.tlpMain);
            this.Name = "ViewArchivalData";
            this.Load += new EventHandler(this.ViewArchivalData_Load);
            this.FormClosing += new FormClosingEventHandler(this.ViewArchivalData_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One log tab: the filter on top; below it the grid (left half of an inner split) over its paging bar.
        /// </summary>
        private static void LayOutLogTab(TabPage page, SplitContainer outer, Control filter, TableLayoutPanel gridPanel, SplitContainer inner, DataGridView grid, TableLayoutPanel barPanel, Control bar)
        {
            outer.Dock = inner.Dock = gridPanel.Dock = filter.Dock = bar.Dock = DockStyle.Fill;
            outer.Orientation = Orientation.Horizontal;
            outer.FixedPanel = FixedPanel.Panel1;
            outer.SplitterDistance = 110;
            outer.Panel1.Controls.Add(filter);
            inner.Panel2Collapsed = true;
            SetUpGrid(grid);
            inner.Panel1.Controls.Add(grid);
            gridPanel.RowCount = 2;
            gridPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            gridPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            gridPanel.Controls.Add(inner, 0, 0);
            if (barPanel != null)
            {
                barPanel.Dock = DockStyle.Fill;
                barPanel.Controls.Add(bar, 0, 0);
                bar = barPanel;
            }
            gridPanel.Controls.Add(bar, 0, 1);
            outer.Panel2.Controls.Add(gridPanel);
            page.Controls.Add(outer);
        }

        private static void SetUpGrid(DataGridView grid)
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ReadOnly = true;
            grid.MultiSelect = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = SystemColors.Window;
            // Made now, so that a grid on a tab not yet shown keeps the column settings made when it is filled
            // (Mono binds a grid again when its window is made).
            IntPtr handle = grid.Handle;
        }

        /// <summary>
        /// The player is a WPF control in an ElementHost. Where WPF is missing (Mono) its types cannot load, so the
        /// recordings panel shows an empty area and wpfMediaPlayer stays null.
        /// </summary>
        private Control CreatePlayerHost()
        {
            try
            {
                return CreateWpfPlayerHost();
            }
            catch (Exception)
            {
                return new Panel();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control CreateWpfPlayerHost()
        {
            var host = new System.Windows.Forms.Integration.ElementHost();
            var player = new MediaPlayer();
            host.Child = player;
            wpfMediaPlayer = player;
            return host;
        }
    }
}
