namespace AppLauncher
{
    partial class FrmAppLauncher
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CnxtMenuAppLauncher = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.processToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.takeLogBackupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemTakeDBBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.relaunchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.upgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CnxtMenuAppLauncher.SuspendLayout();
            this.SuspendLayout();
            // 
            // CnxtMenuAppLauncher
            // 
            this.CnxtMenuAppLauncher.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.relaunchToolStripMenuItem,
            this.tsmItemTakeDBBackup,
            this.takeLogBackupToolStripMenuItem,
            this.upgradeToolStripMenuItem,
            this.exitToolStripMenuItem,
            this.processToolStripMenuItem,
            this.serviceToolStripMenuItem});
            this.CnxtMenuAppLauncher.Name = "CnxtMenuAppLauncher";
            this.CnxtMenuAppLauncher.Size = new System.Drawing.Size(193, 180);
            // 
            // processToolStripMenuItem
            // 
            this.processToolStripMenuItem.Name = "processToolStripMenuItem";
            this.processToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.processToolStripMenuItem.Text = "Process";
            this.processToolStripMenuItem.Visible = false;
            // 
            // serviceToolStripMenuItem
            // 
            this.serviceToolStripMenuItem.Name = "serviceToolStripMenuItem";
            this.serviceToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.serviceToolStripMenuItem.Text = "Service";
            this.serviceToolStripMenuItem.Visible = false;
            // 
            // takeLogBackupToolStripMenuItem
            // 
            this.takeLogBackupToolStripMenuItem.Name = "takeLogBackupToolStripMenuItem";
            this.takeLogBackupToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.takeLogBackupToolStripMenuItem.Text = "Take Log Backup";
            this.takeLogBackupToolStripMenuItem.Click += new System.EventHandler(this.takeLogBackupToolStripMenuItem_Click);
            // 
            // tsmItemTakeDBBackup
            // 
            this.tsmItemTakeDBBackup.Name = "tsmItemTakeDBBackup";
            this.tsmItemTakeDBBackup.Size = new System.Drawing.Size(192, 22);
            this.tsmItemTakeDBBackup.Text = "Take Database Backup";
            this.tsmItemTakeDBBackup.Click += new System.EventHandler(this.tsmItemTakeDBBackup_Click);
            // 
            // relaunchToolStripMenuItem
            // 
            this.relaunchToolStripMenuItem.Name = "relaunchToolStripMenuItem";
            this.relaunchToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.relaunchToolStripMenuItem.Text = "Relaunch";
            this.relaunchToolStripMenuItem.Click += new System.EventHandler(this.relaunchToolStripMenuItem_Click);
            // 
            // upgradeToolStripMenuItem
            // 
            this.upgradeToolStripMenuItem.Name = "upgradeToolStripMenuItem";
            this.upgradeToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.upgradeToolStripMenuItem.Text = "Upgrade";
            this.upgradeToolStripMenuItem.Click += new System.EventHandler(this.upgradeToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // FrmAppLauncher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 115);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmAppLauncher";
            this.ShowInTaskbar = false;
            this.Text = "FrmAppLauncher";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmAppLauncher_FormClosing);
            this.Load += new System.EventHandler(this.FrmAppLauncher_Load);
            this.CnxtMenuAppLauncher.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip CnxtMenuAppLauncher;
        private System.Windows.Forms.ToolStripMenuItem processToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem serviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem relaunchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem upgradeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem takeLogBackupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmItemTakeDBBackup;
    }
}
