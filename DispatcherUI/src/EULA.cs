using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace DispatcherUI
{
    /// <summary>
    /// Shows the end user licence agreement (an RTF file) read-only, with a Close button.
    /// </summary>
    public class EULA : Form
    {
        private RichTextBox rtbEula;
        private Button btnClose;

        public EULA(string fileName, ResourceManager resourceManager)
        {
            rtbEula = new RichTextBox();
            btnClose = new Button();
            SuspendLayout();

            rtbEula.Dock = DockStyle.Fill;
            rtbEula.ReadOnly = true;
            rtbEula.BackColor = SystemColors.Window;
            rtbEula.Name = "rtbEula";
            // Only names ending in ".rtf" (in any case) are parsed as rich text. Any other file is
            // shown as plain text, so RTF markup in a file with another extension would appear as
            // raw text.
            if (fileName.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase))
            {
                rtbEula.LoadFile(fileName, RichTextBoxStreamType.RichText);
            }
            else
            {
                rtbEula.Text = File.ReadAllText(fileName);
            }

            btnClose.Dock = DockStyle.Bottom;
            btnClose.Height = 30;
            btnClose.Name = "btnClose";
            // If the resource is missing, the button falls back to the literal "Close".
            btnClose.Text = resourceManager.GetString("txtGenericClose") ?? "Close";
            btnClose.Click += new EventHandler(btnClose_Click);

            // The Fill text box is added before the Bottom button. The button is then docked first
            // and the text box takes only the space left; swapping the two lets the text box run
            // under the button.
            Controls.Add(rtbEula);
            Controls.Add(btnClose);
            // Esc closes the form like the button does.
            CancelButton = btnClose;
            ClientSize = new Size(640, 480);
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "EULA";
            Text = resourceManager.GetString("txtEulaLinkLiteral");
            ResumeLayout(false);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
