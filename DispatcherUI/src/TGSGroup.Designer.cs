namespace DispatcherUI
{
    partial class TGSGroup
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlTGSSetMode;
        private System.Windows.Forms.Label lblTgsMode;
        private System.Windows.Forms.Panel pnlTGSControlHolder;
        private KnCustomControls.KnCustomButton btnTGSMode;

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
            this.pnlTGSSetMode = new System.Windows.Forms.Panel();
            this.lblTgsMode = new System.Windows.Forms.Label();
            this.btnTGSMode = new KnCustomControls.KnCustomButton();
            this.pnlTGSControlHolder = new System.Windows.Forms.Panel();
            this.pnlTGSSetMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTGSSetMode
            // 
            this.pnlTGSSetMode.Controls.Add(this.lblTgsMode);
            this.pnlTGSSetMode.Controls.Add(this.btnTGSMode);
            this.pnlTGSSetMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTGSSetMode.Location = new System.Drawing.Point(0, 0);
            this.pnlTGSSetMode.Name = "pnlTGSSetMode";
            this.pnlTGSSetMode.Size = new System.Drawing.Size(638, 25);
            this.pnlTGSSetMode.TabIndex = 0;
            this.pnlTGSSetMode.Visible = false;
            // 
            // lblTgsMode
            // 
            this.lblTgsMode.AutoEllipsis = true;
            this.lblTgsMode.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTgsMode.Location = new System.Drawing.Point(286, 0);
            this.lblTgsMode.Name = "lblTgsMode";
            this.lblTgsMode.Size = new System.Drawing.Size(319, 25);
            this.lblTgsMode.TabIndex = 0;
            this.lblTgsMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnTGSMode
            // 
            this.btnTGSMode.BackColor = System.Drawing.Color.Transparent;
            this.btnTGSMode.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnTGSMode.Location = new System.Drawing.Point(605, 0);
            this.btnTGSMode.Name = "btnTGSMode";
            this.btnTGSMode.Size = new System.Drawing.Size(33, 25);
            this.btnTGSMode.TabIndex = 1;
            this.btnTGSMode.UseVisualStyleBackColor = false;
            this.btnTGSMode.Click += new System.EventHandler(this.btnTGSMode_Click);
            this.btnTGSMode.Paint += new System.Windows.Forms.PaintEventHandler(this.btnTGSMode_Paint);
            // 
            // pnlTGSControlHolder
            // 
            this.pnlTGSControlHolder.AutoScroll = true;
            this.pnlTGSControlHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTGSControlHolder.Location = new System.Drawing.Point(0, 25);
            this.pnlTGSControlHolder.Name = "pnlTGSControlHolder";
            this.pnlTGSControlHolder.Size = new System.Drawing.Size(638, 394);
            this.pnlTGSControlHolder.TabIndex = 1;
            // 
            // TGSGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 419);
            this.Controls.Add(this.pnlTGSControlHolder);
            this.Controls.Add(this.pnlTGSSetMode);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TGSGroup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TGSGroup_FormClosing);
            this.pnlTGSSetMode.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
