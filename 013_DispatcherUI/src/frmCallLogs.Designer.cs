using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DispatcherUI
{
    partial class frmCallLogs
    {
        private System.ComponentModel.IContainer components;
        private TabControl tabControlLogs;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tbPageAuditLogs;
        private DataGridView dataGridViewIPA;
        private DataGridView dataGridViewCallLogs;
        private DataGridView dataGridViewRecordings;
        private DataGridView dgvAuditLogs;
        private FilterControl filterControlAlertLogs;
        private FilterControl filterControlCallLogs;
        private FilterControl filterControlAuditLogs;
        private DataGridViewTraversal alertLogsDataGridViewTraversal;
        private DataGridViewTraversal callLogsDataGridViewTraversal;
        private DataGridViewTraversal auditLogsDataGridViewTraversal;
        private SplitContainer splitContainer3;
        private SplitContainer splitContainerRecordings;
        private ContextMenuStrip contextMenuStripCallLogs;
        private ContextMenuStrip contextMenuStripAlertLogs;
        private ToolTip toolTipExport;
        private SaveFileDialog saveFileDialog1;
        // Typed without WPF types so that the panel loads where WPF is missing (see CreatePlayerHost).
        private Control elementHost1;
        private dynamic wpfMediaPlayer;

        /// <summary>
        /// The three log tabs: alerts, calls (with the selected call's recordings and the player)
        /// and audits, each with its filter bar above the grid and the page bar below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControlLogs = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.tbPageAuditLogs = new TabPage();
            this.dataGridViewIPA = new DataGridView();
            this.dataGridViewCallLogs = new DataGridView();
            this.dataGridViewRecordings = new DataGridView();
            this.dgvAuditLogs = new DataGridView();
            this.filterControlAlertLogs = new FilterControl();
            this.filterControlCallLogs = new FilterControl();
            this.filterControlAuditLogs = new FilterControl();
            this.alertLogsDataGridViewTraversal = new DataGridViewTraversal();
            this.callLogsDataGridViewTraversal = new DataGridViewTraversal();
            this.auditLogsDataGridViewTraversal = new DataGridViewTraversal();
            this.splitContainer3 = new SplitContainer();
            this.splitContainerRecordings = new SplitContainer();
            this.contextMenuStripCallLogs = new ContextMenuStrip(this.components);
            this.contextMenuStripAlertLogs = new ContextMenuStrip(this.components);
            this.toolTipExport = new ToolTip(this.components);
            this.saveFileDialog1 = new SaveFileDialog();
            this.elementHost1 = CreatePlayerHost();
            this.tabControlLogs.SuspendLayout();
            this.SuspendLayout();

            foreach (DataGridView grid in new[] { this.dataGridViewIPA, this.dataGridViewCallLogs, this.dataGridViewRecordings, this.dgvAuditLogs })
            {
                grid.Dock = DockStyle.Fill;
                grid.AllowUserToAddRows = false;
                grid.AllowUserToDeleteRows = false;
                grid.ReadOnly = true;
                grid.RowHeadersVisible = false;
                grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                grid.MultiSelect = false;
                grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                // Made now, so that a grid on a tab not yet shown keeps the column settings made when it is filled
                // (Mono binds a grid again when its window is made).
                IntPtr handle = grid.Handle;
                // A new DataSource keeps the generated columns it still fills, with their settings (.NET clones them);
                // Mono removes them and generates bare ones: they are put back, and bound again by their DataPropertyName.
                if (Type.GetType("Mono.Runtime") != null)
                    grid.ColumnRemoved += (s, e) => grid.Columns.Insert(e.Column.Index, e.Column);
            }
            this.dataGridViewIPA.Name = "dataGridViewIPA";
            this.dataGridViewCallLogs.Name = "dataGridViewCallLogs";
            this.dataGridViewRecordings.Name = "dataGridViewRecordings";
            this.dgvAuditLogs.Name = "dgvAuditLogs";
            this.dataGridViewIPA.ContextMenuStrip = this.contextMenuStripAlertLogs;
            this.dataGridViewCallLogs.ContextMenuStrip = this.contextMenuStripCallLogs;
            this.contextMenuStripCallLogs.Name = "contextMenuStripCallLogs";
            this.contextMenuStripAlertLogs.Name = "contextMenuStripAlertLogs";
            foreach (FilterControl filter in new[] { this.filterControlAlertLogs, this.filterControlCallLogs, this.filterControlAuditLogs })
            {
                filter.Dock = DockStyle.Top;
            }
            this.filterControlAlertLogs.Name = "filterControlAlertLogs";
            this.filterControlCallLogs.Name = "filterControlCallLogs";
            this.filterControlAuditLogs.Name = "filterControlAuditLogs";
            foreach (DataGridViewTraversal traversal in new[] { this.alertLogsDataGridViewTraversal, this.callLogsDataGridViewTraversal, this.auditLogsDataGridViewTraversal })
            {
                traversal.Dock = DockStyle.Bottom;
            }
            this.alertLogsDataGridViewTraversal.Name = "alertLogsDataGridViewTraversal";
            this.callLogsDataGridViewTraversal.Name = "callLogsDataGridViewTraversal";
            this.auditLogsDataGridViewTraversal.Name = "auditLogsDataGridViewTraversal";

            // Alert logs
            this.tabPage1.Controls.Add(this.dataGridViewIPA);
            this.tabPage1.Controls.Add(this.alertLogsDataGridViewTraversal);
            this.tabPage1.Controls.Add(this.filterControlAlertLogs);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.dataGridViewIPA.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridViewIPA_CellFormatting);
            this.dataGridViewIPA.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridViewIPA_ColumnHeaderMouseClick);
            this.dataGridViewIPA.MouseUp += new MouseEventHandler(this.dataGridViewIPA_MouseUp);

            // Call logs: calls on the left, the selected call's recordings and the player on the right
            this.splitContainerRecordings.Dock = DockStyle.Fill;
            this.splitContainerRecordings.Orientation = Orientation.Horizontal;
            this.splitContainerRecordings.Name = "splitContainerRecordings";
            this.splitContainerRecordings.Panel1.Controls.Add(this.dataGridViewRecordings);
            this.elementHost1.Dock = DockStyle.Fill;
            this.splitContainerRecordings.Panel2.Controls.Add(this.elementHost1);
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.SplitterDistance = 500;
            this.splitContainer3.Panel1.Controls.Add(this.dataGridViewCallLogs);
            this.splitContainer3.Panel1.Controls.Add(this.callLogsDataGridViewTraversal);
            this.splitContainer3.Panel2.Controls.Add(this.splitContainerRecordings);
            this.splitContainer3.MouseClick += new MouseEventHandler(this.splitContainer3_MouseClick);
            this.tabPage2.Controls.Add(this.splitContainer3);
            this.tabPage2.Controls.Add(this.filterControlCallLogs);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.dataGridViewCallLogs.CellClick += new DataGridViewCellEventHandler(this.dataGridViewCallLogs_CellClick);
            this.dataGridViewCallLogs.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridViewCallLogs_CellDoubleClick);
            this.dataGridViewCallLogs.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridViewCallLogs_CellFormatting);
            this.dataGridViewCallLogs.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridViewCallLogs_ColumnHeaderMouseClick);
            this.dataGridViewCallLogs.MouseUp += new MouseEventHandler(this.dataGridViewCallLogs_MouseUp);
            this.dataGridViewCallLogs.SelectionChanged += new EventHandler(this.dataGridViewCallLogs_SelectionChanged);
            this.dataGridViewRecordings.CellClick += new DataGridViewCellEventHandler(this.dataGridViewRecordings_CellClick);
            this.dataGridViewRecordings.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridViewRecordings_CellDoubleClick);
            this.dataGridViewRecordings.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridViewRecordings_CellFormatting);
            this.dataGridViewRecordings.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.dataGridViewRecordings_RowHeaderMouseDoubleClick);
            this.dataGridViewRecordings.SelectionChanged += new EventHandler(this.dataGridViewRecordings_SelectionChanged);

            // Audit logs
            this.tbPageAuditLogs.Controls.Add(this.dgvAuditLogs);
            this.tbPageAuditLogs.Controls.Add(this.auditLogsDataGridViewTraversal);
            this.tbPageAuditLogs.Controls.Add(this.filterControlAuditLogs);
            this.tbPageAuditLogs.Name = "tbPageAuditLogs";
            this.tbPageAuditLogs.UseVisualStyleBackColor = true;
            this.dgvAuditLogs.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvAuditLogs_CellFormatting);
            this.dgvAuditLogs.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dgvAuditLogs_ColumnHeaderMouseClick);
            this.dgvAuditLogs.DataError += new DataGridViewDataErrorEventHandler(this.dgvAuditLogs_DataError);

            this.tabControlLogs.Controls.Add(this.tabPage1);
            this.tabControlLogs.Controls.Add(this.tabPage2);
            this.tabControlLogs.Controls.Add(this.tbPageAuditLogs);
            this.tabControlLogs.Dock = DockStyle.Fill;
            this.tabControlLogs.Name = "tabControlLogs";
            this.tabControlLogs.SelectedIndex = 0;

            this.ClientSize = new System.Drawing.Size(900, 500);
            this.Controls.Add(this.tabControlLogs);
            this.Name = "frmCallLogs";
            this.Load += new EventHandler(this.frmCallLogs_Load);
            this.FormClosing += new FormClosingEventHandler(this.frmCallLogs_FormClosing);
            this.tabControlLogs.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The recording player is a WPF control; where WPF is missing (Mono) an empty panel
        /// stands in its place and wpfMediaPlayer stays null.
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
            System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();
            MediaPlayer player = new MediaPlayer();
            host.Child = player;
            wpfMediaPlayer = player;
            return host;
        }
    }
}
