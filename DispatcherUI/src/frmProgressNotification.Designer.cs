namespace DispatcherUI
{
    partial class frmProgressNotification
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
            this.lblProgressNotificationText = new System.Windows.Forms.Label();
            this.prBarInitialization = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblProgressNotificationText
            // 
            this.lblProgressNotificationText.AutoSize = true;
            this.lblProgressNotificationText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgressNotificationText.Location = new System.Drawing.Point(16, 14);
            this.lblProgressNotificationText.Name = "lblProgressNotificationText";
            this.lblProgressNotificationText.Size = new System.Drawing.Size(0, 15);
            this.lblProgressNotificationText.TabIndex = 0;
            // 
            // prBarInitialization
            // 
            this.prBarInitialization.Location = new System.Drawing.Point(12, 49);
            this.prBarInitialization.Name = "prBarInitialization";
            this.prBarInitialization.Size = new System.Drawing.Size(407, 21);
            this.prBarInitialization.TabIndex = 1;
            // 
            // frmProgressNotification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(431, 82);
            this.ControlBox = false;
            this.Controls.Add(this.prBarInitialization);
            this.Controls.Add(this.lblProgressNotificationText);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmProgressNotification";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.ProgressNotification_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public System.Windows.Forms.Label lblProgressNotificationText;
        public System.Windows.Forms.ProgressBar prBarInitialization;
    }
}
