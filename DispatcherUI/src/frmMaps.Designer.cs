namespace DispatcherUI
{
    partial class frmMaps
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
            this.webBrowserMaps = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowserMaps
            // 
            this.webBrowserMaps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserMaps.Location = new System.Drawing.Point(0, 0);
            this.webBrowserMaps.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserMaps.Name = "webBrowserMaps";
            this.webBrowserMaps.Size = new System.Drawing.Size(1023, 484);
            this.webBrowserMaps.TabIndex = 0;
            this.webBrowserMaps.Url = new System.Uri("", System.UriKind.Relative);
            this.webBrowserMaps.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserMaps_DocumentCompleted);
            this.webBrowserMaps.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowserMaps_PreviewKeyDown);
            // 
            // frmMaps
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1023, 484);
            this.Controls.Add(this.webBrowserMaps);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmMaps";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMaps_FormClosing);
            this.Load += new System.EventHandler(this.Maps_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.frmMaps_HelpRequested);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser webBrowserMaps;
    }
}
