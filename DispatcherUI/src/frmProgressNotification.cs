/*
 * Shows a small window with a text label and a progress bar that is switched to marquee style on
 * load. OKClick sets DialogResult to OK, which closes the form when it was shown with ShowDialog.
 * ApplyFontSettings sets the fonts of the form and the label separately.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DispatcherUI
{
    public partial class frmProgressNotification : Form
    {
        public frmProgressNotification()
        {
            InitializeComponent();
        }
        private void ProgressNotification_Load(object sender, EventArgs e)
        {
          
            this.prBarInitialization.MarqueeAnimationSpeed = 30;
            this.prBarInitialization.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult= DialogResult.OK;
            
        }

        public void OKClick()
        {
            // The form has no OK button (AcceptButton is not set), so its click handler is run
            // directly.
            this.btnOK_Click(this, EventArgs.Empty);
        }

        public void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
        {
            this.Font = tHeaderFont;
            this.lblProgressNotificationText.Font = tGenericFontFamily;
        }
    }
}
