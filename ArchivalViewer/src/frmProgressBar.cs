using System.Drawing;
using System.Windows.Forms;

namespace ArchivalViewer
{
    /// <summary>
    /// Small modeless window with a message and a running bar, shown while an archive is being loaded.
    /// </summary>
    public class frmProgressBar : Form
    {
        public frmProgressBar(string message)
        {
            var label = new Label { Text = message, Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleCenter };
            var bar = new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 20 };
            Controls.Add(label);
            Controls.Add(bar);
            Text = message;
            ClientSize = new Size(320, 60);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
        }
    }
}
