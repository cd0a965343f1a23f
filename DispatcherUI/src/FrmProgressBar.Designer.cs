namespace DispatcherUI
{
    partial class FrmProgressBar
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
            this.prgStatusIndicator = new System.Windows.Forms.ProgressBar();
            this.lstMessages = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // prgStatusIndicator
            // 
            this.prgStatusIndicator.Location = new System.Drawing.Point(12, 91);
            this.prgStatusIndicator.MarqueeAnimationSpeed = 20;
            this.prgStatusIndicator.Name = "prgStatusIndicator";
            this.prgStatusIndicator.Size = new System.Drawing.Size(541, 19);
            this.prgStatusIndicator.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.prgStatusIndicator.TabIndex = 0;
            // 
            // lstMessages
            // 
            this.lstMessages.BackColor = System.Drawing.SystemColors.Control;
            this.lstMessages.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstMessages.FormattingEnabled = true;
            this.lstMessages.ItemHeight = 16;
            this.lstMessages.Location = new System.Drawing.Point(12, 12);
            this.lstMessages.Name = "lstMessages";
            this.lstMessages.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lstMessages.Size = new System.Drawing.Size(541, 64);
            this.lstMessages.TabIndex = 2;
            this.lstMessages.SelectedIndexChanged += new System.EventHandler(this.lstMessages_SelectedIndexChanged);
            // 
            // FrmProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 120);
            this.ControlBox = false;
            this.Controls.Add(this.prgStatusIndicator);
            this.Controls.Add(this.lstMessages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmProgressBar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.FrmProgressBar_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmProgressBar_FormClosing);
            this.Load += new System.EventHandler(this.FrmProgressBar_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ProgressBar prgStatusIndicator;
        private System.Windows.Forms.ListBox lstMessages;
    }
}
