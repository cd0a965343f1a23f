namespace DispatcherUI
{
    partial class frmMonitoredGroups
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanelMonitoredGroups = new System.Windows.Forms.TableLayoutPanel();
            this.toolTipMonitoredGroups = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxMonitoredGroup1 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup2 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup3 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup4 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup5 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup6 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup7 = new MonitoredGroupControl.CustomControl();
            this.groupBoxMonitoredGroup8 = new MonitoredGroupControl.CustomControl();
            this.tableLayoutPanelMonitoredGroups.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMonitoredGroups
            // 
            this.tableLayoutPanelMonitoredGroups.ColumnCount = 4;
            this.tableLayoutPanelMonitoredGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelMonitoredGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelMonitoredGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelMonitoredGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup1, 0, 0);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup2, 1, 0);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup3, 2, 0);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup4, 3, 0);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup5, 0, 1);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup6, 1, 1);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup7, 2, 1);
            this.tableLayoutPanelMonitoredGroups.Controls.Add(this.groupBoxMonitoredGroup8, 3, 1);
            this.tableLayoutPanelMonitoredGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMonitoredGroups.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMonitoredGroups.Name = "tableLayoutPanelMonitoredGroups";
            this.tableLayoutPanelMonitoredGroups.RowCount = 2;
            this.tableLayoutPanelMonitoredGroups.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMonitoredGroups.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMonitoredGroups.Size = new System.Drawing.Size(745, 130);
            this.tableLayoutPanelMonitoredGroups.TabIndex = 0;
            // 
            // groupBoxMonitoredGroup1
            // 
            this.groupBoxMonitoredGroup1.AllowDrop = true;
            this.groupBoxMonitoredGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup1.Location = new System.Drawing.Point(3, 3);
            this.groupBoxMonitoredGroup1.Name = "groupBoxMonitoredGroup1";
            this.groupBoxMonitoredGroup1.Size = new System.Drawing.Size(180, 59);
            this.groupBoxMonitoredGroup1.TabIndex = 8;
            this.groupBoxMonitoredGroup1.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup1_DragDrop);
            this.groupBoxMonitoredGroup1.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup1_DragEnter);
            // 
            // groupBoxMonitoredGroup2
            // 
            this.groupBoxMonitoredGroup2.AllowDrop = true;
            this.groupBoxMonitoredGroup2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup2.Location = new System.Drawing.Point(189, 3);
            this.groupBoxMonitoredGroup2.Name = "groupBoxMonitoredGroup2";
            this.groupBoxMonitoredGroup2.Size = new System.Drawing.Size(180, 59);
            this.groupBoxMonitoredGroup2.TabIndex = 9;
            this.groupBoxMonitoredGroup2.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup2_DragDrop);
            this.groupBoxMonitoredGroup2.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup2_DragEnter);
            // 
            // groupBoxMonitoredGroup3
            // 
            this.groupBoxMonitoredGroup3.AllowDrop = true;
            this.groupBoxMonitoredGroup3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup3.Location = new System.Drawing.Point(375, 3);
            this.groupBoxMonitoredGroup3.Name = "groupBoxMonitoredGroup3";
            this.groupBoxMonitoredGroup3.Size = new System.Drawing.Size(180, 59);
            this.groupBoxMonitoredGroup3.TabIndex = 10;
            this.groupBoxMonitoredGroup3.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup3_DragDrop);
            this.groupBoxMonitoredGroup3.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup3_DragEnter);
            // 
            // groupBoxMonitoredGroup4
            // 
            this.groupBoxMonitoredGroup4.AllowDrop = true;
            this.groupBoxMonitoredGroup4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup4.Location = new System.Drawing.Point(561, 3);
            this.groupBoxMonitoredGroup4.Name = "groupBoxMonitoredGroup4";
            this.groupBoxMonitoredGroup4.Size = new System.Drawing.Size(181, 59);
            this.groupBoxMonitoredGroup4.TabIndex = 11;
            this.groupBoxMonitoredGroup4.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup4_DragDrop);
            this.groupBoxMonitoredGroup4.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup4_DragEnter);
            // 
            // groupBoxMonitoredGroup5
            // 
            this.groupBoxMonitoredGroup5.AllowDrop = true;
            this.groupBoxMonitoredGroup5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup5.Location = new System.Drawing.Point(3, 68);
            this.groupBoxMonitoredGroup5.Name = "groupBoxMonitoredGroup5";
            this.groupBoxMonitoredGroup5.Size = new System.Drawing.Size(180, 59);
            this.groupBoxMonitoredGroup5.TabIndex = 12;
            this.groupBoxMonitoredGroup5.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup5_DragDrop);
            this.groupBoxMonitoredGroup5.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup5_DragEnter);
            // 
            // groupBoxMonitoredGroup6
            // 
            this.groupBoxMonitoredGroup6.AllowDrop = true;
            this.groupBoxMonitoredGroup6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup6.Location = new System.Drawing.Point(189, 68);
            this.groupBoxMonitoredGroup6.Name = "groupBoxMonitoredGroup6";
            this.groupBoxMonitoredGroup6.Size = new System.Drawing.Size(180, 59);
            this.groupBoxMonitoredGroup6.TabIndex = 13;
            this.groupBoxMonitoredGroup6.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup6_DragDrop);
            this.groupBoxMonitoredGroup6.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup6_DragEnter);
            // 
            // groupBoxMonitoredGroup7
            // 
            this.groupBoxMonitoredGroup7.AllowDrop = true;
            this.groupBoxMonitoredGroup7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup7.Location = new System.Drawing.Point(375, 68);
            this.groupBoxMonitoredGroup7.Name = "groupBoxMonitoredGroup7";
            this.groupBoxMonitoredGroup7.Size = new System.Drawing.Size(180, 59);
            this.groupBoxMonitoredGroup7.TabIndex = 14;
            this.groupBoxMonitoredGroup7.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup7_DragDrop);
            this.groupBoxMonitoredGroup7.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup7_DragEnter);
            // 
            // groupBoxMonitoredGroup8
            // 
            this.groupBoxMonitoredGroup8.AllowDrop = true;
            this.groupBoxMonitoredGroup8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMonitoredGroup8.Location = new System.Drawing.Point(561, 68);
            this.groupBoxMonitoredGroup8.Name = "groupBoxMonitoredGroup8";
            this.groupBoxMonitoredGroup8.Size = new System.Drawing.Size(181, 59);
            this.groupBoxMonitoredGroup8.TabIndex = 15;
            this.groupBoxMonitoredGroup8.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup8_DragDrop);
            this.groupBoxMonitoredGroup8.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupBoxMonitoredGroup8_DragEnter);
            // 
            // frmMonitoredGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(745, 130);
            this.Controls.Add(this.tableLayoutPanelMonitoredGroups);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmMonitoredGroups";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMonitoredGroups_FormClosing);
            this.Load += new System.EventHandler(this.frmMonitoredGroups_Load);
            this.tableLayoutPanelMonitoredGroups.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMonitoredGroups;
        private System.Windows.Forms.ToolTip toolTipMonitoredGroups;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup1;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup2;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup3;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup4;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup5;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup6;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup7;
        private MonitoredGroupControl.CustomControl groupBoxMonitoredGroup8;
    }
}
