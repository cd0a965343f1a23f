using System.Drawing;
using System.Windows.Forms;

namespace AppLauncher
{
    /// <summary>
    /// The launcher's start-up window: the splash image with header, version, status and copyright
    /// lines. ShowSplashScreen runs its message loop on the calling thread; the other members may be
    /// called from any thread.
    /// </summary>
    public class frmSplashScreen : Form
    {
        public PictureBox picSplash = new PictureBox();
        private Label lblHeader = new Label();
        private Label lblVersion = new Label();
        private Label lblStatus = new Label();
        private Label lblCopyWrite = new Label();

        public frmSplashScreen()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(500, 300);
            this.picSplash.Dock = DockStyle.Fill;
            // Labels are children of picSplash rather than the form, so their transparent
            // background shows the picture behind them.
            AddLine(lblHeader, 20, 30, 16F);
            AddLine(lblVersion, 70, 20, 9F);
            AddLine(lblStatus, 220, 40, 9F);
            AddLine(lblCopyWrite, 270, 20, 8F);
            this.Controls.Add(picSplash);
        }

        private void AddLine(Label label, int top, int height, float fontSize)
        {
            // Every line is 460 wide at x 20, leaving a 20-pixel margin on each side of the
            // 500-pixel window.
            label.SetBounds(20, top, 460, height);
            label.BackColor = Color.Transparent;
            label.Font = new Font(FontFamily.GenericSansSerif, fontSize);
            picSplash.Controls.Add(label);
        }

        public void ShowSplashScreen()
        {
            // Blocks until the form closes; the calling thread becomes the form's UI thread.
            Application.Run(this);
        }

        public void CloseSplashScreen()
        {
            // Close must run on the thread that owns the form; Invoke waits until it has.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.Close));
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Errors are shown in red.
        /// </summary>
        public void UpdateInfoOnSplashScreen(string text, SplashStatus status, SplashScreenControl splashScreenControl)
        {
            if (this.InvokeRequired)
            {
                // Runs again on the UI thread with the same arguments; the return keeps the labels
                // from being touched on the calling thread.
                this.Invoke(new MethodInvoker(() => UpdateInfoOnSplashScreen(text, status, splashScreenControl)));
                return;
            }
            // Any control value other than Header, Version or CopyWrite writes the status line.
            Label label = splashScreenControl == SplashScreenControl.Header ? lblHeader
                        : splashScreenControl == SplashScreenControl.Version ? lblVersion
                        : splashScreenControl == SplashScreenControl.CopyWrite ? lblCopyWrite : lblStatus;
            label.Text = text;
            // Every status other than Info turns red, not only errors.
            label.ForeColor = status == SplashStatus.Info ? Color.Black : Color.Red;
        }
    }
}
