namespace DispatcherUI
{
    partial class FilterControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Label lblFromDate;
        private System.Windows.Forms.Label lblToDate;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblMDN;
        public System.Windows.Forms.DateTimePicker dtpFromDate;
        public System.Windows.Forms.DateTimePicker dtpToDate;
        public System.Windows.Forms.TextBox txtToDate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFilterControl;
        private System.Windows.Forms.Label lblDirection;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripExportOptions;
        public System.Windows.Forms.Button btnFind;
        public System.Windows.Forms.Label lblType;
        public System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.ToolTip tooltipFilterControl;
        public System.Windows.Forms.TextBox txtMDN;
        public System.Windows.Forms.TextBox txtName;
        public System.Windows.Forms.TextBox txtFromDate;
        private System.ComponentModel.IContainer components = null;
        public DravaVel.DispatcherImgComboBox cmbxDirection;
        public DravaVel.DispatcherImgComboBox cmbxType;
        public System.Windows.Forms.Button pbExport;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Button btnFromDate;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnTodate;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblFromDate = new System.Windows.Forms.Label();
            this.lblToDate = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblMDN = new System.Windows.Forms.Label();
            this.dtpFromDate = new System.Windows.Forms.DateTimePicker();
            this.dtpToDate = new System.Windows.Forms.DateTimePicker();
            this.txtToDate = new System.Windows.Forms.TextBox();
            this.tableLayoutPanelFilterControl = new System.Windows.Forms.TableLayoutPanel();
            this.txtMDN = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblDirection = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.cmbxDirection = new DravaVel.DispatcherImgComboBox();
            this.cmbxType = new DravaVel.DispatcherImgComboBox();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.pbExport = new System.Windows.Forms.Button();
            this.btnFind = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnFromDate = new System.Windows.Forms.Button();
            this.txtFromDate = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnTodate = new System.Windows.Forms.Button();
            this.contextMenuStripExportOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tooltipFilterControl = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanelFilterControl.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFromDate
            // 
            this.lblFromDate.AutoSize = true;
            this.lblFromDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFromDate.Location = new System.Drawing.Point(383, 0);
            this.lblFromDate.Name = "lblFromDate";
            this.lblFromDate.Size = new System.Drawing.Size(80, 53);
            this.lblFromDate.TabIndex = 4;
            this.lblFromDate.Text = "XXXFromDate";
            this.lblFromDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblToDate
            // 
            this.lblToDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblToDate.Location = new System.Drawing.Point(383, 53);
            this.lblToDate.Name = "lblToDate";
            this.lblToDate.Size = new System.Drawing.Size(80, 54);
            this.lblToDate.TabIndex = 12;
            this.lblToDate.Text = "XXXToDate";
            this.lblToDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblName
            // 
            this.lblName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblName.Location = new System.Drawing.Point(197, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(73, 53);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "XXXName";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMDN
            // 
            this.lblMDN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMDN.Location = new System.Drawing.Point(197, 53);
            this.lblMDN.Name = "lblMDN";
            this.lblMDN.Size = new System.Drawing.Size(73, 54);
            this.lblMDN.TabIndex = 10;
            this.lblMDN.Text = "XXXMDN";
            this.lblMDN.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dtpFromDate
            // 
            this.dtpFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpFromDate.CustomFormat = " ";
            this.dtpFromDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFromDate.Location = new System.Drawing.Point(6, 13);
            this.dtpFromDate.Name = "dtpFromDate";
            this.dtpFromDate.Size = new System.Drawing.Size(10, 20);
            this.dtpFromDate.TabIndex = 1;
            this.dtpFromDate.Value = new System.DateTime(2013, 7, 12, 0, 0, 0, 0);
            this.dtpFromDate.CloseUp += new System.EventHandler(this.dtpFromDate_CloseUp);
            this.dtpFromDate.Enter += new System.EventHandler(this.dtpFromDate_Enter);
            this.dtpFromDate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dtpFromDate_KeyUp);
            // 
            // dtpToDate
            // 
            this.dtpToDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpToDate.CustomFormat = " ";
            this.dtpToDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpToDate.Location = new System.Drawing.Point(6, 14);
            this.dtpToDate.Name = "dtpToDate";
            this.dtpToDate.Size = new System.Drawing.Size(10, 20);
            this.dtpToDate.TabIndex = 0;
            this.dtpToDate.CloseUp += new System.EventHandler(this.dtpToDate_CloseUp);
            this.dtpToDate.Enter += new System.EventHandler(this.dtpToDate_Enter);
            this.dtpToDate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dtpToDate_KeyUp);
            // 
            // txtToDate
            // 
            this.txtToDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtToDate.Location = new System.Drawing.Point(466, 70);
            this.txtToDate.Margin = new System.Windows.Forms.Padding(0);
            this.txtToDate.Name = "txtToDate";
            this.txtToDate.ReadOnly = true;
            this.txtToDate.ShortcutsEnabled = false;
            this.txtToDate.Size = new System.Drawing.Size(110, 20);
            this.txtToDate.TabIndex = 12;
            this.txtToDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMDN_KeyPress);
            // 
            // tableLayoutPanelFilterControl
            // 
            this.tableLayoutPanelFilterControl.ColumnCount = 14;
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.45732F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 21.17663F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.80262F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18.52955F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14.93709F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.09678F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtMDN, 3, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtName, 3, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblName, 2, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblMDN, 2, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblToDate, 4, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblFromDate, 4, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtToDate, 5, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblDirection, 0, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblType, 0, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.cmbxDirection, 1, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.cmbxType, 1, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.btnRefresh, 10, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.pbExport, 12, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.btnFind, 8, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.panel1, 6, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtFromDate, 5, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.panel2, 6, 1);
            this.tableLayoutPanelFilterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelFilterControl.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelFilterControl.Name = "tableLayoutPanelFilterControl";
            this.tableLayoutPanelFilterControl.RowCount = 2;
            this.tableLayoutPanelFilterControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.46729F));
            this.tableLayoutPanelFilterControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 49.53271F));
            this.tableLayoutPanelFilterControl.Size = new System.Drawing.Size(757, 107);
            this.tableLayoutPanelFilterControl.TabIndex = 0;
            // 
            // txtMDN
            // 
            this.txtMDN.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMDN.Location = new System.Drawing.Point(273, 70);
            this.txtMDN.Margin = new System.Windows.Forms.Padding(0);
            this.txtMDN.Name = "txtMDN";
            this.txtMDN.ShortcutsEnabled = false;
            this.txtMDN.Size = new System.Drawing.Size(107, 20);
            this.txtMDN.TabIndex = 11;
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(273, 16);
            this.txtName.Margin = new System.Windows.Forms.Padding(0);
            this.txtName.Name = "txtName";
            this.txtName.ShortcutsEnabled = false;
            this.txtName.Size = new System.Drawing.Size(107, 20);
            this.txtName.TabIndex = 3;
            // 
            // lblDirection
            // 
            this.lblDirection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDirection.Location = new System.Drawing.Point(3, 0);
            this.lblDirection.Name = "lblDirection";
            this.lblDirection.Size = new System.Drawing.Size(66, 53);
            this.lblDirection.TabIndex = 0;
            this.lblDirection.Text = "XXXDirection";
            this.lblDirection.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblType
            // 
            this.lblType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblType.Location = new System.Drawing.Point(3, 53);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(66, 54);
            this.lblType.TabIndex = 8;
            this.lblType.Text = "XXXCallType";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbxDirection
            // 
            this.cmbxDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxDirection.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbxDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxDirection.ImageList = null;
            this.cmbxDirection.Indent = 0;
            this.cmbxDirection.ItemHeight = 15;
            this.cmbxDirection.Location = new System.Drawing.Point(72, 16);
            this.cmbxDirection.Margin = new System.Windows.Forms.Padding(0);
            this.cmbxDirection.Name = "cmbxDirection";
            this.cmbxDirection.Size = new System.Drawing.Size(122, 21);
            this.cmbxDirection.TabIndex = 1;
            // 
            // cmbxType
            // 
            this.cmbxType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxType.ImageList = null;
            this.cmbxType.Indent = 0;
            this.cmbxType.ItemHeight = 15;
            this.cmbxType.Location = new System.Drawing.Point(72, 69);
            this.cmbxType.Margin = new System.Windows.Forms.Padding(0);
            this.cmbxType.Name = "cmbxType";
            this.cmbxType.Size = new System.Drawing.Size(122, 21);
            this.cmbxType.TabIndex = 9;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.FlatAppearance.BorderSize = 0;
            this.btnRefresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefresh.Location = new System.Drawing.Point(667, 65);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(34, 30);
            this.btnRefresh.TabIndex = 16;
            this.btnRefresh.UseVisualStyleBackColor = true;
            // 
            // pbExport
            // 
            this.pbExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pbExport.FlatAppearance.BorderSize = 0;
            this.pbExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbExport.Location = new System.Drawing.Point(717, 65);
            this.pbExport.Name = "pbExport";
            this.pbExport.Size = new System.Drawing.Size(34, 30);
            this.pbExport.TabIndex = 17;
            this.pbExport.UseVisualStyleBackColor = true;
            // 
            // btnFind
            // 
            this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFind.FlatAppearance.BorderSize = 0;
            this.btnFind.Location = new System.Drawing.Point(619, 65);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(34, 30);
            this.btnFind.TabIndex = 15;
            this.btnFind.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnFromDate);
            this.panel1.Controls.Add(this.dtpFromDate);
            this.panel1.Location = new System.Drawing.Point(579, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(26, 47);
            this.panel1.TabIndex = 7;
            // 
            // btnFromDate
            // 
            this.btnFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFromDate.FlatAppearance.BorderSize = 0;
            this.btnFromDate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFromDate.Location = new System.Drawing.Point(-1, 13);
            this.btnFromDate.Margin = new System.Windows.Forms.Padding(0);
            this.btnFromDate.Name = "btnFromDate";
            this.btnFromDate.Size = new System.Drawing.Size(26, 20);
            this.btnFromDate.TabStop = false;
            this.btnFromDate.TabIndex = 6;
            this.btnFromDate.UseVisualStyleBackColor = true;
            this.btnFromDate.Click += new System.EventHandler(this.btnFromDate_Click);
            // 
            // txtFromDate
            // 
            this.txtFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFromDate.Location = new System.Drawing.Point(466, 16);
            this.txtFromDate.Margin = new System.Windows.Forms.Padding(0);
            this.txtFromDate.Name = "txtFromDate";
            this.txtFromDate.ReadOnly = true;
            this.txtFromDate.ShortcutsEnabled = false;
            this.txtFromDate.Size = new System.Drawing.Size(110, 20);
            this.txtFromDate.TabIndex = 5;
            this.txtFromDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnTodate);
            this.panel2.Controls.Add(this.dtpToDate);
            this.panel2.Location = new System.Drawing.Point(579, 56);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(26, 48);
            this.panel2.TabIndex = 14;
            // 
            // btnTodate
            // 
            this.btnTodate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTodate.FlatAppearance.BorderSize = 0;
            this.btnTodate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTodate.Location = new System.Drawing.Point(-1, 14);
            this.btnTodate.Margin = new System.Windows.Forms.Padding(0);
            this.btnTodate.Name = "btnTodate";
            this.btnTodate.Size = new System.Drawing.Size(26, 20);
            this.btnTodate.TabStop = false;
            this.btnTodate.TabIndex = 13;
            this.btnTodate.UseVisualStyleBackColor = true;
            this.btnTodate.Click += new System.EventHandler(this.btnTodate_Click);
            // 
            // contextMenuStripExportOptions
            // 
            this.contextMenuStripExportOptions.Name = "contextMenuStripExportOptions";
            this.contextMenuStripExportOptions.Size = new System.Drawing.Size(61, 4);
            // 
            // FilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelFilterControl);
            this.Name = "FilterControl";
            this.Size = new System.Drawing.Size(757, 107);
            this.tableLayoutPanelFilterControl.ResumeLayout(false);
            this.tableLayoutPanelFilterControl.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
