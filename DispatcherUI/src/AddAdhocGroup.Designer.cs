namespace DispatcherUI
{
    partial class AddAdhocGroup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox txtADGroupName;
        private System.Windows.Forms.Label lblADGroupName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.DataGridView dataGridViewAdhocMdnAndUri;
        private System.Windows.Forms.ComboBox cboADGroupNames;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.DataGridView dataGridViewAllMembers;
        private System.Windows.Forms.DataGridViewTextBoxColumn MemberName;
        private System.Windows.Forms.DataGridViewTextBoxColumn MemberMDN;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsSelected;
        private System.Windows.Forms.DataGridViewTextBoxColumn NAME;
        private System.Windows.Forms.DataGridViewTextBoxColumn MEMBER;
        private System.Windows.Forms.Label lblExistingMembers;
        private System.Windows.Forms.Label lblSelectedMembers;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Panel panel1;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtADGroupName = new System.Windows.Forms.TextBox();
            this.lblADGroupName = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.dataGridViewAdhocMdnAndUri = new System.Windows.Forms.DataGridView();
            this.IsSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.NAME = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MEMBER = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cboADGroupNames = new System.Windows.Forms.ComboBox();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.dataGridViewAllMembers = new System.Windows.Forms.DataGridView();
            this.MemberName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MemberMDN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblExistingMembers = new System.Windows.Forms.Label();
            this.lblSelectedMembers = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdhocMdnAndUri)).BeginInit();
            this.pnlFooter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAllMembers)).BeginInit();
            this.SuspendLayout();
            // 
            // txtADGroupName
            // 
            this.txtADGroupName.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtADGroupName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtADGroupName.Location = new System.Drawing.Point(235, 0);
            this.txtADGroupName.MaxLength = 32;
            this.txtADGroupName.Name = "txtADGroupName";
            this.txtADGroupName.Size = new System.Drawing.Size(195, 20);
            this.txtADGroupName.TabIndex = 7;
            // 
            // lblADGroupName
            // 
            this.lblADGroupName.AutoSize = true;
            this.lblADGroupName.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblADGroupName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblADGroupName.Location = new System.Drawing.Point(0, 0);
            this.lblADGroupName.Margin = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this.lblADGroupName.MaximumSize = new System.Drawing.Size(0, 24);
            this.lblADGroupName.MinimumSize = new System.Drawing.Size(40, 24);
            this.lblADGroupName.Name = "lblADGroupName";
            this.lblADGroupName.Size = new System.Drawing.Size(40, 24);
            this.lblADGroupName.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(335, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(81, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.50F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(248, 32);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(81, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // dataGridViewAdhocMdnAndUri
            // 
            this.dataGridViewAdhocMdnAndUri.AllowUserToAddRows = false;
            this.dataGridViewAdhocMdnAndUri.AllowUserToDeleteRows = false;
            this.dataGridViewAdhocMdnAndUri.AllowUserToResizeRows = false;
            this.dataGridViewAdhocMdnAndUri.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAdhocMdnAndUri.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsSelected,
            this.NAME,
            this.MEMBER});
            this.dataGridViewAdhocMdnAndUri.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewAdhocMdnAndUri.Location = new System.Drawing.Point(0, 13);
            this.dataGridViewAdhocMdnAndUri.MultiSelect = false;
            this.dataGridViewAdhocMdnAndUri.Name = "dataGridViewAdhocMdnAndUri";
            this.dataGridViewAdhocMdnAndUri.ReadOnly = true;
            this.dataGridViewAdhocMdnAndUri.RowHeadersVisible = false;
            this.dataGridViewAdhocMdnAndUri.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAdhocMdnAndUri.Size = new System.Drawing.Size(420, 123);
            this.dataGridViewAdhocMdnAndUri.TabIndex = 0;
            this.dataGridViewAdhocMdnAndUri.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAdhocMdnAndUri_CellClick);
            this.dataGridViewAdhocMdnAndUri.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewAdhocMdnAndUri_CellFormatting);
            // 
            // IsSelected
            // 
            this.IsSelected.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.IsSelected.DataPropertyName = "IsSelected";
            this.IsSelected.HeaderText = "";
            this.IsSelected.MinimumWidth = 2;
            this.IsSelected.Name = "IsSelected";
            this.IsSelected.ReadOnly = true;
            this.IsSelected.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.IsSelected.Width = 2;
            // 
            // NAME
            // 
            this.NAME.DataPropertyName = "NAME";
            this.NAME.HeaderText = "";
            this.NAME.Name = "NAME";
            this.NAME.ReadOnly = true;
            // 
            // MEMBER
            // 
            this.MEMBER.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MEMBER.DataPropertyName = "MEMBER";
            this.MEMBER.HeaderText = "";
            this.MEMBER.Name = "MEMBER";
            this.MEMBER.ReadOnly = true;
            // 
            // cboADGroupNames
            // 
            this.cboADGroupNames.Dock = System.Windows.Forms.DockStyle.Left;
            this.cboADGroupNames.Enabled = false;
            this.cboADGroupNames.FormattingEnabled = true;
            this.cboADGroupNames.Location = new System.Drawing.Point(40, 0);
            this.cboADGroupNames.Name = "cboADGroupNames";
            this.cboADGroupNames.Size = new System.Drawing.Size(195, 21);
            this.cboADGroupNames.TabIndex = 3;
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.panel1);
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Controls.Add(this.btnOk);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 279);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(420, 61);
            this.pnlFooter.TabIndex = 10;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.txtADGroupName);
            this.panel1.Controls.Add(this.cboADGroupNames);
            this.panel1.Controls.Add(this.lblADGroupName);
            this.panel1.Location = new System.Drawing.Point(5, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(415, 24);
            this.panel1.TabIndex = 8;
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.dataGridViewAllMembers);
            this.pnlBody.Controls.Add(this.lblExistingMembers);
            this.pnlBody.Controls.Add(this.dataGridViewAdhocMdnAndUri);
            this.pnlBody.Controls.Add(this.lblSelectedMembers);
            this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBody.Location = new System.Drawing.Point(0, 0);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(420, 279);
            this.pnlBody.TabIndex = 11;
            // 
            // dataGridViewAllMembers
            // 
            this.dataGridViewAllMembers.AllowUserToAddRows = false;
            this.dataGridViewAllMembers.AllowUserToDeleteRows = false;
            this.dataGridViewAllMembers.AllowUserToResizeRows = false;
            this.dataGridViewAllMembers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAllMembers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MemberName,
            this.MemberMDN});
            this.dataGridViewAllMembers.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewAllMembers.Location = new System.Drawing.Point(0, 151);
            this.dataGridViewAllMembers.MultiSelect = false;
            this.dataGridViewAllMembers.Name = "dataGridViewAllMembers";
            this.dataGridViewAllMembers.ReadOnly = true;
            this.dataGridViewAllMembers.RowHeadersVisible = false;
            this.dataGridViewAllMembers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAllMembers.Size = new System.Drawing.Size(420, 146);
            this.dataGridViewAllMembers.TabIndex = 1;
            this.dataGridViewAllMembers.Visible = false;
            this.dataGridViewAllMembers.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewAllMembers_CellFormatting);
            // 
            // MemberName
            // 
            this.MemberName.DataPropertyName = "NAME";
            this.MemberName.HeaderText = "";
            this.MemberName.Name = "MemberName";
            this.MemberName.ReadOnly = true;
            // 
            // MemberMDN
            // 
            this.MemberMDN.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MemberMDN.DataPropertyName = "MEMBER";
            this.MemberMDN.HeaderText = "";
            this.MemberMDN.Name = "MemberMDN";
            this.MemberMDN.ReadOnly = true;
            // 
            // lblExistingMembers
            // 
            this.lblExistingMembers.BackColor = System.Drawing.Color.Gainsboro;
            this.lblExistingMembers.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblExistingMembers.Location = new System.Drawing.Point(0, 136);
            this.lblExistingMembers.Name = "lblExistingMembers";
            this.lblExistingMembers.Size = new System.Drawing.Size(420, 15);
            this.lblExistingMembers.TabIndex = 3;
            this.lblExistingMembers.Text = "Existing Members";
            this.lblExistingMembers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblExistingMembers.Visible = false;
            // 
            // lblSelectedMembers
            // 
            this.lblSelectedMembers.BackColor = System.Drawing.Color.Gainsboro;
            this.lblSelectedMembers.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSelectedMembers.Location = new System.Drawing.Point(0, 0);
            this.lblSelectedMembers.Name = "lblSelectedMembers";
            this.lblSelectedMembers.Size = new System.Drawing.Size(420, 13);
            this.lblSelectedMembers.TabIndex = 2;
            this.lblSelectedMembers.Text = "Selected Members";
            this.lblSelectedMembers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelectedMembers.Visible = false;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "NAME";
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "MEMBER";
            this.dataGridViewTextBoxColumn2.HeaderText = "";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "NAME";
            this.dataGridViewTextBoxColumn3.HeaderText = "";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "MEMBER";
            this.dataGridViewTextBoxColumn4.HeaderText = "";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // AddAdhocGroup
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 340);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddAdhocGroup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdhocMdnAndUri)).EndInit();
            this.pnlFooter.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAllMembers)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
