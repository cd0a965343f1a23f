using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PerUserUpgrade
{
    /// <summary>
    /// The setup's progress window: one line per command, under a running progress bar.
    /// </summary>
    public class FrmProgressBar : Form
    {
        /// <summary>
        /// Keyed by CommandKey, so each key has at most one line.
        /// </summary>
        private Dictionary<string, ProgressBarCommand> _commands = new Dictionary<string, ProgressBarCommand>();
        private ListBox lstMessages = new ListBox();
        private ProgressBar prgStatusIndicator = new ProgressBar();

        public FrmProgressBar()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            // With no control box, the user cannot close the window while a command runs.
            this.ControlBox = false;
            this.ClientSize = new Size(565, 120);
            lstMessages.SetBounds(12, 12, 541, 64);
            lstMessages.BorderStyle = BorderStyle.None;
            lstMessages.BackColor = SystemColors.Control;
            lstMessages.SelectionMode = SelectionMode.None;
            prgStatusIndicator.SetBounds(12, 91, 541, 19);
            prgStatusIndicator.Style = ProgressBarStyle.Marquee;
            this.Controls.Add(lstMessages);
            this.Controls.Add(prgStatusIndicator);
        }

        /// <summary>
        /// A command already shown gets the new text.
        /// </summary>
        public void AddCommand(ProgressBarCommand command)
        {
            // The indexer replaces an existing entry where Add would throw on a duplicate key.
            _commands[command.CommandKey] = command;
            DisplayProgressMessage();
        }

        public void UpdateCommand(string commandKey, string progressMessage)
        {
            // An unknown key is ignored and nothing is redrawn.
            if (_commands.ContainsKey(commandKey))
            {
                _commands[commandKey].CommandText = progressMessage;
                DisplayProgressMessage();
            }
        }

        public void RemoveCommand(string commandKey, bool closeProgressOnEmpty)
        {
            // Removing an absent key does nothing.
            _commands.Remove(commandKey);
            // The window closes only when asked to and no command is left. Otherwise the list is
            // redrawn, possibly empty.
            if (closeProgressOnEmpty && _commands.Count == 0)
            {
                this.Close();
                return;
            }
            DisplayProgressMessage();
        }

        public void ResetProgress()
        {
            // Nothing is redrawn here, so old lines stay visible until the next change.
            _commands.Clear();
        }

        private void DisplayProgressMessage()
        {
            lstMessages.Items.Clear();
            foreach (ProgressBarCommand command in _commands.Values)
            {
                lstMessages.Items.Add(command.CommandText);
            }
            // Repaints immediately, so the text shows even while the caller keeps the UI thread
            // busy.
            lstMessages.Refresh();
        }
    }
}
