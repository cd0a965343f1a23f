namespace DispatcherUI
{
    partial class ExportRecord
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpExportMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblCallInfo = new System.Windows.Forms.Label();
            this.lblFolderPath = new System.Windows.Forms.Label();
            this.lblFilePrefix = new System.Windows.Forms.Label();
            this.tlpSubmitCancel = new System.Windows.Forms.TableLayoutPanel();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtFilePrefix = new System.Windows.Forms.TextBox();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.lblCallInfoValue = new System.Windows.Forms.Label();
            this.tlpExportMain.SuspendLayout();
            this.tlpSubmitCancel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpExportMain
            // 
            this.tlpExportMain.ColumnCount = 6;
            this.tlpExportMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 3.093102F));
            this.tlpExportMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15.46552F));
            this.tlpExportMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 1.020724F));
            this.tlpExportMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 77.32756F));
            this.tlpExportMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 3.093103F));
            this.tlpExportMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpExportMain.Controls.Add(this.lblCallInfo, 1, 1);
            this.tlpExportMain.Controls.Add(this.lblFolderPath, 1, 2);
            this.tlpExportMain.Controls.Add(this.lblFilePrefix, 1, 3);
            this.tlpExportMain.Controls.Add(this.tlpSubmitCancel, 3, 4);
            this.tlpExportMain.Controls.Add(this.txtFilePrefix, 3, 3);
            this.tlpExportMain.Controls.Add(this.txtFolderPath, 3, 2);
            this.tlpExportMain.Controls.Add(this.lblCallInfoValue, 3, 1);
            this.tlpExportMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpExportMain.Location = new System.Drawing.Point(0, 0);
            this.tlpExportMain.Name = "tlpExportMain";
            this.tlpExportMain.RowCount = 6;
            this.tlpExportMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tlpExportMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpExportMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpExportMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpExportMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpExportMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tlpExportMain.Size = new System.Drawing.Size(585, 137);
            this.tlpExportMain.TabIndex = 0;
            // 
            // lblCallInfo
            // 
            this.lblCallInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCallInfo.AutoSize = true;
            this.lblCallInfo.Location = new System.Drawing.Point(101, 6);
            this.lblCallInfo.Name = "lblCallInfo";
            this.lblCallInfo.Size = new System.Drawing.Size(0, 27);
            this.lblCallInfo.TabIndex = 0;
            this.lblCallInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFolderPath
            // 
            this.lblFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFolderPath.AutoSize = true;
            this.lblFolderPath.Location = new System.Drawing.Point(101, 33);
            this.lblFolderPath.Name = "lblFolderPath";
            this.lblFolderPath.Size = new System.Drawing.Size(0, 27);
            this.lblFolderPath.TabIndex = 1;
            this.lblFolderPath.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFilePrefix
            // 
            this.lblFilePrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFilePrefix.AutoSize = true;
            this.lblFilePrefix.Location = new System.Drawing.Point(101, 60);
            this.lblFilePrefix.Name = "lblFilePrefix";
            this.lblFilePrefix.Size = new System.Drawing.Size(0, 27);
            this.lblFilePrefix.TabIndex = 2;
            this.lblFilePrefix.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tlpSubmitCancel
            // 
            this.tlpSubmitCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpSubmitCancel.ColumnCount = 2;
            this.tlpSubmitCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpSubmitCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpSubmitCancel.Controls.Add(this.btnExport, 0, 0);
            this.tlpSubmitCancel.Controls.Add(this.btnCancel, 1, 0);
            this.tlpSubmitCancel.Location = new System.Drawing.Point(112, 90);
            this.tlpSubmitCancel.Name = "tlpSubmitCancel";
            this.tlpSubmitCancel.RowCount = 1;
            this.tlpSubmitCancel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSubmitCancel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpSubmitCancel.Size = new System.Drawing.Size(430, 28);
            this.tlpSubmitCancel.TabIndex = 3;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.btnExport.Location = new System.Drawing.Point(70, 3);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 22);
            this.btnExport.TabIndex = 0;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(285, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 22);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtFilePrefix
            // 
            this.txtFilePrefix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilePrefix.Location = new System.Drawing.Point(112, 63);
            this.txtFilePrefix.MaxLength = 100;
            this.txtFilePrefix.Name = "txtFilePrefix";
            this.txtFilePrefix.Size = new System.Drawing.Size(430, 20);
            this.txtFilePrefix.TabIndex = 4;
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolderPath.Location = new System.Drawing.Point(112, 36);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.ReadOnly = true;
            this.txtFolderPath.Size = new System.Drawing.Size(430, 20);
            this.txtFolderPath.TabIndex = 5;
            // 
            // lblCallInfoValue
            // 
            this.lblCallInfoValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCallInfoValue.AutoSize = true;
            this.lblCallInfoValue.Location = new System.Drawing.Point(112, 13);
            this.lblCallInfoValue.Name = "lblCallInfoValue";
            this.lblCallInfoValue.Size = new System.Drawing.Size(430, 13);
            this.lblCallInfoValue.TabIndex = 6;
            this.lblCallInfoValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExportRecord
            // 
            this.AcceptButton = this.btnExport;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(585, 137);
            this.Controls.Add(this.tlpExportMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ExportRecord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportRecord_FormClosing);
            this.Load += new System.EventHandler(this.ExportRecord_Load);
            this.tlpExportMain.ResumeLayout(false);
            this.tlpExportMain.PerformLayout();
            this.tlpSubmitCancel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpExportMain;
        private System.Windows.Forms.Label lblCallInfo;
        private System.Windows.Forms.Label lblFolderPath;
        private System.Windows.Forms.Label lblFilePrefix;
        private System.Windows.Forms.TableLayoutPanel tlpSubmitCancel;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtFilePrefix;
        private System.Windows.Forms.TextBox txtFolderPath;
        private System.Windows.Forms.Label lblCallInfoValue;
    }
}
