namespace ArchivalViewer
{
    partial class FilterControlActivityLogs
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelFilterControl = new System.Windows.Forms.TableLayoutPanel();
            this.lblToDate = new System.Windows.Forms.Label();
            this.lblFromDate = new System.Windows.Forms.Label();
            this.txtToDate = new System.Windows.Forms.TextBox();
            this.lblType = new System.Windows.Forms.Label();
            this.btnFind = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnFromDate = new System.Windows.Forms.Button();
            this.dtpFromDate = new System.Windows.Forms.DateTimePicker();
            this.txtFromDate = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnTodate = new System.Windows.Forms.Button();
            this.dtpToDate = new System.Windows.Forms.DateTimePicker();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.btnReset = new System.Windows.Forms.Button();
            this.pbExport = new System.Windows.Forms.Button();
            this.cmbxType = new DispatcherImgComboBox();
            this.tableLayoutPanelFilterControl.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelFilterControl
            // 
            this.tableLayoutPanelFilterControl.ColumnCount = 12;
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18.40952F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 31.29498F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.07414F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.22136F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFilterControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblToDate, 2, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblFromDate, 2, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtToDate, 3, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblType, 0, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.cmbxType, 1, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.btnFind, 6, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.panel1, 4, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtFromDate, 3, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.panel2, 4, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.txtName, 1, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.lblName, 0, 0);
            this.tableLayoutPanelFilterControl.Controls.Add(this.btnReset, 8, 1);
            this.tableLayoutPanelFilterControl.Controls.Add(this.pbExport, 10, 1);
            this.tableLayoutPanelFilterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelFilterControl.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelFilterControl.Name = "tableLayoutPanelFilterControl";
            this.tableLayoutPanelFilterControl.RowCount = 2;
            this.tableLayoutPanelFilterControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.46729F));
            this.tableLayoutPanelFilterControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 49.53271F));
            this.tableLayoutPanelFilterControl.Size = new System.Drawing.Size(778, 91);
            this.tableLayoutPanelFilterControl.TabIndex = 1;
            // 
            // lblToDate
            // 
            this.lblToDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblToDate.Location = new System.Drawing.Point(300, 45);
            this.lblToDate.Name = "lblToDate";
            this.lblToDate.Size = new System.Drawing.Size(126, 46);
            this.lblToDate.TabIndex = 11;
            this.lblToDate.Text = "XXXToDate";
            this.lblToDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFromDate
            // 
            this.lblFromDate.AutoSize = true;
            this.lblFromDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFromDate.Location = new System.Drawing.Point(300, 0);
            this.lblFromDate.Name = "lblFromDate";
            this.lblFromDate.Size = new System.Drawing.Size(126, 45);
            this.lblFromDate.TabIndex = 4;
            this.lblFromDate.Text = "XXXFromDate";
            this.lblFromDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtToDate
            // 
            this.txtToDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtToDate.Location = new System.Drawing.Point(429, 58);
            this.txtToDate.Margin = new System.Windows.Forms.Padding(0);
            this.txtToDate.Name = "txtToDate";
            this.txtToDate.ReadOnly = true;
            this.txtToDate.ShortcutsEnabled = false;
            this.txtToDate.Size = new System.Drawing.Size(169, 20);
            this.txtToDate.TabIndex = 12;
            // 
            // lblType
            // 
            this.lblType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblType.Location = new System.Drawing.Point(3, 45);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(104, 46);
            this.lblType.TabIndex = 7;
            this.lblType.Text = "XXXCallType";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnFind
            // 
            this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFind.FlatAppearance.BorderSize = 0;
            this.btnFind.Location = new System.Drawing.Point(641, 53);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(34, 30);
            this.btnFind.TabIndex = 14;
            this.btnFind.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnFromDate);
            this.panel1.Controls.Add(this.dtpFromDate);
            this.panel1.Location = new System.Drawing.Point(601, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(26, 39);
            this.panel1.TabIndex = 6;
            // 
            // btnFromDate
            // 
            this.btnFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFromDate.FlatAppearance.BorderSize = 0;
            this.btnFromDate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFromDate.Location = new System.Drawing.Point(-1, 9);
            this.btnFromDate.Margin = new System.Windows.Forms.Padding(0);
            this.btnFromDate.Name = "btnFromDate";
            this.btnFromDate.Size = new System.Drawing.Size(26, 20);
            this.btnFromDate.TabIndex = 6;
            this.btnFromDate.TabStop = false;
            this.btnFromDate.UseVisualStyleBackColor = true;
            // 
            // dtpFromDate
            // 
            this.dtpFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpFromDate.CustomFormat = " MM/dd/yy";
            this.dtpFromDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFromDate.Location = new System.Drawing.Point(6, 9);
            this.dtpFromDate.Name = "dtpFromDate";
            this.dtpFromDate.Size = new System.Drawing.Size(10, 20);
            this.dtpFromDate.TabIndex = 1;
            this.dtpFromDate.Value = new System.DateTime(2013, 7, 12, 0, 0, 0, 0);
            this.dtpFromDate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dtpFromDate_KeyUp);
            // 
            // txtFromDate
            // 
            this.txtFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFromDate.Location = new System.Drawing.Point(429, 12);
            this.txtFromDate.Margin = new System.Windows.Forms.Padding(0);
            this.txtFromDate.Name = "txtFromDate";
            this.txtFromDate.ReadOnly = true;
            this.txtFromDate.ShortcutsEnabled = false;
            this.txtFromDate.Size = new System.Drawing.Size(169, 20);
            this.txtFromDate.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnTodate);
            this.panel2.Controls.Add(this.dtpToDate);
            this.panel2.Location = new System.Drawing.Point(601, 48);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(26, 40);
            this.panel2.TabIndex = 13;
            this.panel2.TabStop = true;
            // 
            // btnTodate
            // 
            this.btnTodate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTodate.FlatAppearance.BorderSize = 0;
            this.btnTodate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTodate.Location = new System.Drawing.Point(-1, 10);
            this.btnTodate.Margin = new System.Windows.Forms.Padding(0);
            this.btnTodate.Name = "btnTodate";
            this.btnTodate.Size = new System.Drawing.Size(26, 20);
            this.btnTodate.TabIndex = 13;
            this.btnTodate.TabStop = false;
            this.btnTodate.UseVisualStyleBackColor = true;
            // 
            // dtpToDate
            // 
            this.dtpToDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpToDate.CustomFormat = " MM/dd/yy";
            this.dtpToDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpToDate.Location = new System.Drawing.Point(6, 10);
            this.dtpToDate.Name = "dtpToDate";
            this.dtpToDate.Size = new System.Drawing.Size(10, 20);
            this.dtpToDate.TabIndex = 0;
            this.dtpToDate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dtpToDate_KeyUp);
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(110, 12);
            this.txtName.Margin = new System.Windows.Forms.Padding(0);
            this.txtName.Name = "txtName";
            this.txtName.ShortcutsEnabled = false;
            this.txtName.Size = new System.Drawing.Size(187, 20);
            this.txtName.TabIndex = 3;
            // 
            // lblName
            // 
            this.lblName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblName.Location = new System.Drawing.Point(3, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(104, 45);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "XXXName";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.FlatAppearance.BorderSize = 0;
            this.btnReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReset.Location = new System.Drawing.Point(689, 53);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(34, 30);
            this.btnReset.TabIndex = 15;
            this.btnReset.UseVisualStyleBackColor = true;
            // 
            // pbExport
            // 
            this.pbExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pbExport.FlatAppearance.BorderSize = 0;
            this.pbExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbExport.Location = new System.Drawing.Point(739, 53);
            this.pbExport.Name = "pbExport";
            this.pbExport.Size = new System.Drawing.Size(34, 30);
            this.pbExport.TabIndex = 16;
            this.pbExport.UseVisualStyleBackColor = true;
            // 
            // cmbxType
            // 
            this.cmbxType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxType.ImageList = null;
            this.cmbxType.Indent = 0;
            this.cmbxType.ItemHeight = 15;
            this.cmbxType.Location = new System.Drawing.Point(110, 57);
            this.cmbxType.Margin = new System.Windows.Forms.Padding(0);
            this.cmbxType.Name = "cmbxType";
            this.cmbxType.Size = new System.Drawing.Size(187, 21);
            this.cmbxType.TabIndex = 8;
            // 
            // FilterControlActivityLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelFilterControl);
            this.Name = "FilterControlActivityLogs";
            this.Size = new System.Drawing.Size(778, 91);
            this.tableLayoutPanelFilterControl.ResumeLayout(false);
            this.tableLayoutPanelFilterControl.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFilterControl;
        public System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblToDate;
        private System.Windows.Forms.Label lblFromDate;
        public System.Windows.Forms.TextBox txtToDate;
        public System.Windows.Forms.Label lblType;
        public DispatcherImgComboBox cmbxType;
        public System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Button btnFromDate;
        public System.Windows.Forms.DateTimePicker dtpFromDate;
        public System.Windows.Forms.TextBox txtFromDate;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnTodate;
        public System.Windows.Forms.DateTimePicker dtpToDate;
        public System.Windows.Forms.Button pbExport;
        public System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lblName;
    }
}
