/*
 * Shows commands in a shared progress form owned by a window that must also implement
 * IUIInterface, which receives the log messages. ShowProgress builds a ProgressBarCommand from its
 * arguments. Depending on whether the form is visible and whether the command may coexist with
 * others, it then shows the form, resets it or adds to it. A synchronous call holds the caller in
 * a Blocker that keeps pumping window messages until StopShowingCommand releases it by key. The
 * form is recreated whenever it has been disposed, for instance after StopProgressNotification
 * closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ModuleLoader;
using DravaVel;

namespace DispatcherUI
{
    public class ProgressBarCommand
    {
        public ProgressBarCommand() { }

        public bool CanExistWithOthers { get; set; }
        public string CommandKey { get; set; }
        public string CommandText { get; set; }
        public CommandPriority Priority { get; set; }        
    }

    public class Blocker
    {
        private string _commandKey = string.Empty;
        private bool _isBlocked = false;

        public Blocker(string commandKey)
        {
            _commandKey = commandKey;
            
        }
        public void Block()
        {
            _isBlocked = true;
            // Sleeps 10 ms and pumps messages with DoEvents on each pass until IsBlock becomes
            // false, which an event handler dispatched from this very loop can do; Block returns
            // only after that.
            while (_isBlocked)
            {
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }

        }
        public bool IsBlock 
        {
            get
            {
                return _isBlocked;
            }
            set
            {
                _isBlocked = value;
            }
        }


    }

    public class ProgressManager
    {
        private FrmProgressBar _frmProgressBar;
        private IWin32Window _owner;
        private bool _isSync;
        /// <summary>
        /// Blockers keyed by command, present only while a synchronous ShowProgress is waiting.
        /// </summary>
        private Dictionary<string, Blocker> _blockers = new Dictionary<string, Blocker>();
        private string _progressBarTitle = string.Empty;

        public IUIInterface _uiInterface;

        public ProgressManager(IWin32Window owner, string progressTitle)
        {
            _owner = owner;
            // The owner must implement IUIInterface, or this cast throws InvalidCastException.
            _uiInterface = (IUIInterface)owner;
            _progressBarTitle = progressTitle;
            CreateProgressBarInstance();
        }

        public void PostToLogger(eLogMesssageType logMesssageType, string message)
        {
            _uiInterface.postLoggertNotification(logMesssageType, "ProgressBar : " + message);
        }

        private void CreateProgressBarInstance()
        {
            _frmProgressBar = new FrmProgressBar();
            _frmProgressBar.SetUIInterface(_uiInterface);
            _frmProgressBar.Text = _progressBarTitle;

            PostToLogger(eLogMesssageType.InformationMessage, "Progress Bar Instance Created");
        }

        public void ShowProgress(string commandKey, string progressText, bool canExistWithOthers = false, bool isSync = false, CommandPriority priority = CommandPriority.Low)
        {
            PostToLogger(eLogMesssageType.DebugMessage, string.Format("{0} : {1} : {2} : {3} ", "Request to show progres", commandKey, progressText, canExistWithOthers.ToString()));

            ProgressBarCommand command = new ProgressBarCommand();
            command.CanExistWithOthers = canExistWithOthers;
            command.CommandKey = commandKey;
            command.CommandText = progressText;
            command.Priority = priority;
            _isSync = isSync;

            // A closed form is disposed and cannot be shown again, so a new one is made.
            if (_frmProgressBar.IsDisposed)
            {
                CreateProgressBarInstance();
            }
            
            // A hidden form is shown and gets the command. A visible form with a command that
            // cannot coexist is reset first. A visible form with a coexisting command only gets
            // the command added.
            if (!_frmProgressBar.Visible)
            {
                _frmProgressBar.Show(_owner);                            
                _frmProgressBar.AddCommand(command);
            }
            else if (_frmProgressBar.Visible && !canExistWithOthers)
            {
                _frmProgressBar.ResetProgress();
                _frmProgressBar.AddCommand(command);
            }
            else if (_frmProgressBar.Visible)
            {
                if (canExistWithOthers)
                {
                    _frmProgressBar.AddCommand(command);
                }
            }

            // Only the first synchronous call for a key blocks, and a second call for a key
            // already waiting returns at once. Blocking starts after the command is on screen, and
            // ShowProgress does not return until StopShowingCommand is called with the same key.
            if (_isSync)
            {
                if (!_blockers.Keys.Contains(commandKey))
                {
                    Blocker blocker = new Blocker(commandKey);
                    _blockers.Add(commandKey, blocker);
                    blocker.Block();
                }
            }
        }

        public void UpdateCommand(string commandKey, string progressText)
        {
            _frmProgressBar.UpdateCommand(commandKey, progressText);
        }

        public void StopShowingCommand(string command, bool closeProgressOnEmpty = false)
        {
            // Releasing the blocker before removing the command lets the waiting ShowProgress
            // return once the current message handler finishes.
            UnBlock(command);
            _frmProgressBar.RemoveCommand(command, closeProgressOnEmpty);
        }

        private void UnBlock(string command)
        {
            PostToLogger(eLogMesssageType.DebugMessage,"Unblock command for "+ command.ToString());            
            // Commands shown without isSync never get a blocker, so stopping them ends in the
            // warning branch.
            if (_blockers.Keys.Contains(command))
            {              
                PostToLogger(eLogMesssageType.DebugMessage, "Unblock command found for " + command.ToString());   
                // Clearing the flag ends the Block loop, and removing the entry lets the same key
                // block again later.
                _blockers[command].IsBlock = false;
                _blockers.Remove(command);
            }
            else
            {
                PostToLogger(eLogMesssageType.Warning, "Unblock command not found for "+ command.ToString());                                
            }
        }

        public void StopProgressNotification()
        {
            // After closing, the next ShowProgress creates a fresh form.
            if (!this._frmProgressBar.IsDisposed)
            {
                _frmProgressBar.Close();
            }
        }
    }
}
