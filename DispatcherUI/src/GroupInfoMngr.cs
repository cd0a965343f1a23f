using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DravaVel;
using ModuleLoader;

namespace DispatcherUI
{
    /// <summary>
    /// The "dispatchers on this call" popup of a monitored group: Show asks the engine for the
    /// dispatchers on the group's call session and repeats the request every
    /// ParticpntListInfoTimerInterval seconds while the popup is open; the answers and join/leave
    /// notices fill the list.
    /// </summary>
    public class GroupInfoMngr
    {
        /// <summary>
        /// There is one shared instance, so at most one group info popup, timer and session are
        /// tracked at a time.
        /// </summary>
        private static readonly GroupInfoMngr _instance = new GroupInfoMngr();
        private ResourceManager _resourceManager;
        private IModuleLoader _moduleLoader;
        private Form _popup;
        private ListBox _lstDispatchers;
        private Label _lblStatus;
        private Timer _refreshTimer;
        private string _sessionID;
        private readonly List<string> _dispatchers = new List<string>();

        public static GroupInfoMngr Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Seconds between two participant list requests while the popup is open (from the
        /// multiple dispatcher configuration).
        /// </summary>
        public int ParticpntListInfoTimerInterval { get; set; }

        /// <summary>
        /// This must run before Show, since Show and the requests use both fields.
        /// </summary>
        public void Initialize(ResourceManager resourceManager, IModuleLoader moduleLoader)
        {
            _resourceManager = resourceManager;
            _moduleLoader = moduleLoader;
        }

        public void Show(Point location, int width, string sessionID)
        {
            // Any earlier popup and its timer go first. Replacing _sessionID then makes late
            // answers for the old session fall through the session checks.
            CloseGroupInfo();
            _sessionID = sessionID;
            _dispatchers.Clear();
            _popup = new Form();
            _lstDispatchers = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            // This status text stays until the first answer, notice or error arrives.
            _lblStatus = new Label { Dock = DockStyle.Top, Height = 20, Text = _resourceManager.GetString("txtGenericReqTrying") };
            _popup.Controls.Add(_lstDispatchers);
            _popup.Controls.Add(_lblStatus);
            _popup.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            _popup.Text = _resourceManager.GetString("txt_MntrGrps_CallLstInfo_Title");
            _popup.ShowInTaskbar = false;
            _popup.StartPosition = FormStartPosition.Manual;
            _popup.Location = location;
            // The popup is never narrower than 150 px; for example, a width of 90 gives 150.
            _popup.Size = new Size(Math.Max(width, 150), 150);
            // Losing focus closes the popup. CloseGroupInfo clears _popup before closing, so a
            // second Deactivate during Close finds nothing to do.
            _popup.Deactivate += (s, e) => CloseGroupInfo();
            _popup.Show();
            // The first request goes out at once; the timer only repeats it.
            RequestDispatchers();
            // An interval of zero or less sends a single request and starts no timer.
            if (ParticpntListInfoTimerInterval > 0)
            {
                // Seconds become milliseconds; for example, 5 gives 5000.
                _refreshTimer = new Timer { Interval = ParticpntListInfoTimerInterval * 1000 };
                _refreshTimer.Tick += (s, e) => RequestDispatchers();
                _refreshTimer.Start();
            }
        }

        private void RequestDispatchers()
        {
            CEngineLayerMessage engineMessage = new CEngineLayerMessage();
            engineMessage.m_strSessionID = _sessionID;
            _moduleLoader.GetUIInterface().PostEngineNotification(Command.CMD_GET_PARTICIPANTS_ON_CALL_REQ, engineMessage);
        }

        public void CloseGroupInfo()
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Dispose();
                _refreshTimer = null;
            }
            if (_popup != null)
            {
                // _popup is cleared before Close, so a re-entrant call (from Deactivate) does not
                // close the same form twice.
                Form popup = _popup;
                _popup = null;
                popup.Close();
            }
        }

        /// <summary>
        /// The answer to a request: the list of dispatchers on the session (code 802), none on it,
        /// or a refusal.
        /// </summary>
        public void UpdateDispatchers(CUIEvent details)
        {
            // Answers that arrive after the popup closed, or that belong to another session, are
            // dropped.
            if (_popup == null || details.m_strSessionID != _sessionID)
            {
                return;
            }
            _dispatchers.Clear();
            // A null list counts as no dispatchers, so the label shows a count of 0.
            if (details.ParticipantList != null)
            {
                _dispatchers.AddRange(details.ParticipantList);
            }
            RefreshList(null);
        }

        /// <summary>
        /// A dispatcher joined (801) or left (800) the session.
        /// </summary>
        public void UpdateDispatcherListPostJoinNotify(CUIEvent details)
        {
            if (_popup == null || details.m_strSessionID != _sessionID || details.ParticipantList == null)
            {
                return;
            }
            foreach (string dispatcher in details.ParticipantList)
            {
                // Removing first keeps a dispatcher listed once even if a join is reported twice.
                // A leave just removes it. Remove takes out only the first match.
                _dispatchers.Remove(dispatcher);
                if (details.HasDispJoined)
                {
                    _dispatchers.Add(dispatcher);
                }
            }
            RefreshList(null);
        }

        public void GetDispatcherOnCallError(string sessionID, string errorText)
        {
            if (_popup != null && sessionID == _sessionID)
            {
                // The error text replaces the count line, and the list keeps its last known
                // entries.
                RefreshList(errorText);
            }
        }

        private void RefreshList(string errorText)
        {
            _lstDispatchers.Items.Clear();
            foreach (string dispatcher in _dispatchers)
            {
                _lstDispatchers.Items.Add(_moduleLoader.DisplayPhoneNumberNormalization(dispatcher));
            }
            // With no error, the label reads "<count literal>: <n>", for example "...: 3".
            _lblStatus.Text = errorText ?? string.Format("{0}: {1}", _resourceManager.GetString("txt_MntrGrps_CallLstInfo_Count"), _dispatchers.Count);
        }
    }
}
