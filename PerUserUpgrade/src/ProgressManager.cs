/*
 * Shows setup progress messages in a FrmProgressBar window and can make a caller wait until a
 * given message is removed. ProgressManager creates the window on first use and adds each command
 * to it. A synchronous call is parked in a Blocker that pumps Windows messages until
 * StopShowingCommand with the same key releases it. ShowProgress and UnBlock share the blockers,
 * keyed by command key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PerUserUpgrade
{
    public class ProgressBarCommand
    {
        public ProgressBarCommand()
        {

        }
        /// <summary>
        /// When true, the command is added beside those already shown instead of clearing them
        /// first.
        /// </summary>
        public bool CanExistWithOthers { get; set; }
        public string CommandKey { get; set; }
        public string CommandText { get; set; }
        public CommandPriority Priority { get; set; }
    }

    public class Blocker
    {
        string _commandKey;
        bool _isBlocked;

        public Blocker(string commandKey)
        {
            _commandKey = commandKey;
        }

        /// <summary>
        /// Returns only after IsBlock becomes false. The 10 ms sleep limits CPU use, and DoEvents
        /// keeps the window responsive and lets handlers run the code that releases the block.
        /// </summary>
        public void Block()
        {
            _isBlocked = true;
            while (_isBlocked)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
        }

        public bool IsBlock
        {
            get { return _isBlocked; }
            set { _isBlocked = value; }
        }
    }

    public class ProgressManager
    {
        FrmProgressBar _frmProgressBar;
        Dictionary<string, Blocker> _blockers = new Dictionary<string, Blocker>();
        IWin32Window _owner;
        bool _isSync;

        /// <summary>
        /// This constructor does not create the window. Calling UpdateCommand, StopShowingCommand
        /// or StopProgressNotification before ShowProgress therefore throws NullReferenceException.
        /// </summary>
        public ProgressManager(IWin32Window owner)
        {
            _owner = owner;
        }
        /// <summary>
        /// Leaves _owner null. If this window is later disposed, ShowProgress recreates it with the
        /// default title.
        /// </summary>
        public ProgressManager(string title)
        {
            CreateProgressBarInstance(title);
        }

        private void CreateProgressBarInstance(string title)
        {
            _frmProgressBar = new FrmProgressBar();
            _frmProgressBar.Text = title;

        }

        private void CreateProgressBarInstance()
        {
            _frmProgressBar = new FrmProgressBar();
            _frmProgressBar.Text = "Setup Progress";

        }

        public void ShowProgress(string commandKey, string progressText, bool canExistWithOthers = false, bool isSync = false, CommandPriority priority = CommandPriority.Low)
        {
            try
            {
                ProgressBarCommand progressData = new ProgressBarCommand();
                progressData.CanExistWithOthers = canExistWithOthers;
                progressData.CommandKey = commandKey;
                progressData.CommandText = progressText;
                progressData.Priority = priority;
                _isSync = isSync;

                if (_frmProgressBar == null || _frmProgressBar.IsDisposed)
                {
                    CreateProgressBarInstance();
                }
                // A hidden window is shown and gets the command. A visible one is cleared first
                // unless canExistWithOthers is true, in which case the command is appended.
                if (!_frmProgressBar.Visible)
                {
                    _frmProgressBar.Show(_owner);
                    _frmProgressBar.AddCommand(progressData);
                }
                else if (_frmProgressBar.Visible && !canExistWithOthers)
                {
                    _frmProgressBar.ResetProgress();
                    _frmProgressBar.AddCommand(progressData);
                }
                else if (_frmProgressBar.Visible)
                {
                    if (canExistWithOthers)
                    {
                        _frmProgressBar.AddCommand(progressData);
                    }
                }
                if (_isSync)
                {
                    // If a blocker already exists for this key, the call returns immediately
                    // without blocking.
                    if (!_blockers.Keys.Contains(commandKey))
                    {
                        Blocker blocker = new Blocker(commandKey);
                        _blockers.Add(commandKey, blocker);
                        blocker.Block();
                    }

                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user instead of propagating, so callers cannot tell that
                // the command failed.
                MessageBox.Show(e.ToString());
            }
        }

        public void UpdateCommand(string commandKey, string progressText)
        {
            _frmProgressBar.UpdateCommand(commandKey, progressText);
        }

        public void StopShowingCommand(string command, bool closeProgressOnEmpty = false)
        {
            // The blocker is released first, so the waiting ShowProgress call resumes when control
            // returns to its DoEvents loop.
            UnBlock(command);
            _frmProgressBar.RemoveCommand(command, closeProgressOnEmpty);
        }

        private void UnBlock(string command)
        {
            if (_blockers.Keys.Contains(command))
            {
                _blockers[command].IsBlock = false;
                // Removing the entry lets the same key block again later. An unknown key is
                // ignored.
                _blockers.Remove(command);
            }
        }

        public void StopProgressNotification()
        {
            // Close also disposes a modeless form, and this check keeps an already disposed window
            // from being closed again.
            if (!_frmProgressBar.IsDisposed)
            {
                _frmProgressBar.Close();
            }
        }

    }
}
