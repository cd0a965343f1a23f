/*
 * Shows a fixed, immovable marquee window listing the texts of pending commands, one line per
 * CommandKey. Callers set the logging interface first; then AddCommand, UpdateCommand and
 * RemoveCommand change the shared dictionary, and each change redraws the list through
 * DisplayProgressMessage. While the window is active its owner is disabled, and closing clears the
 * commands and re-enables the owner, so the window blocks the owner like a modal dialog.
 * RemoveCommand can close the window once the last command is gone.
 */
using System.Collections.Generic;
using System.Linq;

namespace DispatcherUI
{
    public partial class FrmProgressBar : System.Windows.Forms.Form
    {
        /// <summary>
        /// Must be set through SetUIInterface before any method that logs, because PostToLogger
        /// calls it without a null check.
        /// </summary>
        private DravaVel.IUIInterface _uiInterface;
        
        public FrmProgressBar()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Holds one entry per CommandKey; the list box shows their CommandText values in
        /// dictionary enumeration order.
        /// </summary>
        public Dictionary <string , ProgressBarCommand > _commands = new Dictionary<string, ProgressBarCommand>();
        public bool isActive { get; set; }
        public void SetUIInterface(DravaVel.IUIInterface iUIInterface)
        {
            this._uiInterface = iUIInterface;
        }

        private void PostToLogger(ModuleLoader.eLogMesssageType logMesssageType, string message)
        {
            _uiInterface.postLoggertNotification(logMesssageType,"ProgressBar : " + message);
        }

        /// <summary>
        /// A new key is added; for a known key the stored object is kept and only its CommandText
        /// is overwritten. For example, adding key "A" with text "x" and then with "y" leaves a
        /// single line "y".
        /// </summary>
        public void AddCommand(ProgressBarCommand command)
        {
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "List size: " + _commands.Count.ToString());
            if (!_commands.ContainsKey(command.CommandKey))
            {
                _commands.Add(command.CommandKey, command);
                PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG,"Command added to progress bar. Key = "+ command.CommandKey + ", Value = "+ command.CommandText);
            }
            else
            {
                _commands[command.CommandKey].CommandText = command.CommandText;
                PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Command updated in progress bar. Key = " + command.CommandKey + ", Value = " + command.CommandText);
            }

            DisplayProgressMessage();
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_INFO, "List size: " + _commands.Count.ToString());

        }

        /// <summary>
        /// Rebuilds the list box from scratch instead of patching rows, so after each call it
        /// matches the dictionary exactly.
        /// </summary>
        private void DisplayProgressMessage()
        {
            lstMessages.Items.Clear();
            foreach (var key in _commands.Keys)
            {
                lstMessages.Items.Add(_commands[key].CommandText);
                PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG,"Command displayed in progress bar. " + _commands[key].CommandText);
            }
            // Moves focus from the list box onto the progress bar.
            prgStatusIndicator.Focus();
        }


        public void RemoveCommand(string commandKey,bool closeProgressOnEmpty)
        {
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Remove Command List size (Before): " + _commands.Count.ToString());
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Should remove progrss " + closeProgressOnEmpty);
            if (_commands.ContainsKey(commandKey))
            {
                _commands.Remove(commandKey);
                PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Command removed from progress bar. " + commandKey);
                // Closes only when the caller asks and no key remains; the return skips the redraw
                // for a form that is closing.
                if (closeProgressOnEmpty && _commands.Keys.Count == 0)
                {
                    PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Closing Progress Bar : List size : " + _commands.Count.ToString());
                    this.Close();
                    return;
                }
            }
            else {
                // An unknown key removes nothing, and the list is still redrawn below.
                PostToLogger(ModuleLoader.eLogMesssageType.LOG_INFO, "Command list empty");

            }
            DisplayProgressMessage();

            PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Remove Command List size (After): " + _commands.Count.ToString());
        }

        public void StopProgress() {
            this.Close();
        }

        /// <summary>
        /// Clears the dictionary without redrawing, so the list box keeps its old lines until the
        /// next add, update or remove.
        /// </summary>
        public void ResetProgress()
        {
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_INFO, "Resetted. Commands cleared");
            _commands.Clear();
        }

        private void FrmProgressBar_Load(object sender, System.EventArgs e)
        {
            this.isActive = true;
        }

        /// <summary>
        /// Unknown keys are ignored and nothing is redrawn; only AddCommand creates an entry.
        /// </summary>
        public void UpdateCommand(string commandKey, string progressMessage)
        {
            if (_commands.Keys.Contains(commandKey))
            {
                _commands[commandKey].CommandText = progressMessage;
                PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Command updated in progress bar. Key = " + commandKey + ", Value = " + progressMessage);
                DisplayProgressMessage();
            }
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Update command, List size : " + _commands.Count.ToString());
        }

        private void FrmProgressBar_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            PostToLogger(ModuleLoader.eLogMesssageType.LOG_DEBUG, "Closing progress bar List size: " + _commands.Count.ToString());
            // Runs on every close, including those from StopProgress and RemoveCommand.
            _commands.Clear();
            // Undoes the disabling done in the Activated handler; without it the owner would stay
            // disabled after the bar closes.
            if (this.Owner != null)
            {
                this.Owner.Enabled = true;
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            const int WM_SYSCOMMAND = 0x0112;
            const int SC_MOVE = 0xF010;

            switch (m.Msg)
            {
                case WM_SYSCOMMAND:
                    // Windows uses the low four bits of wParam internally, so masking makes the
                    // menu move (0xF010) and a title-bar drag (0xF012) both match SC_MOVE.
                    int command = m.WParam.ToInt32() & 0xfff0;
                    // Swallowing the message keeps the window from being moved; every other
                    // message goes on to the base handler.
                    if (command == SC_MOVE)
                        return;

                    break;
            }

            base.WndProc(ref m);
        }

        private void lstMessages_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Runs on each activation, so the owner is disabled again whenever this window regains
        /// focus.
        /// </summary>
        private void FrmProgressBar_Activated(object sender, System.EventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Enabled = false;
            }
        }
    }
}
