/*
 * Runs a dockable push-to-talk call panel: a talk button, record and end buttons, talker and group
 * labels, a participant dropdown, a broadcast banner, and a title that shows the call type and a
 * running call duration. The host must call setResourceManager before the form loads, because Load
 * and nearly every handler use the resource manager, the UI interface and the module loader it
 * stores. During a session the host drives the panel in order: HandleCallReadyStateInformation for
 * the ready state, then HandleIncomingCallNotification, setCallProgressInformation and
 * setFloorInformation while a call runs, then CallEnded or HandleCallDisconnect to reset it. Floor
 * requests go out through _uiInterface.CallControlProcess with one reused device descriptor set to
 * FloorReq or Idle, either on mouse down and up (push-and-hold) or on click (toggle). Participant
 * names pass through m_tArrayList, the call type through m_nCallType, and the floor state through
 * the shared StateOfCall and CallContext singletons.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Collections;
using System.Resources;
using System.Runtime.InteropServices;

using Dispatcher.Exception;
using System.Reflection;
using ModuleLoader;
using DravaVel;
using DispatcherShared.Enum;

namespace DispatcherUI
{
    public partial class frmCallControl : DockContent
    {
        #region Private members
        /// <summary>
        /// Source of every localized string and image on the panel; it stays null until
        /// setResourceManager runs, so any member that reads it earlier throws a
        /// NullReferenceException.
        /// </summary>
        ResourceManager m_resourceManager;
        /// <summary>
        /// This button is never placed on the form; only its Enabled flag is used, as the
        /// permission that FormClosing checks before it lets the window close.
        /// </summary>
        private Button m_btnFormCloseDisable;
        IUIInterface _uiInterface;
        /// <summary>
        /// Names waiting to be loaded into the participant dropdown; either setParticpantList
        /// overload replaces it, and the dropdown refills read each element through ToString.
        /// </summary>
        ArrayList m_tArrayList;
        /// <summary>
        /// Integer value of a CallTypes member, stored by SetCallType; setCallProgressInformation
        /// switches on it to build the title.
        /// </summary>
        int m_nCallType;
        /// <summary>
        /// FloorManage compares btnTalk.Text with this and with m_strRelease to decide whether an
        /// acquire or release request should click the talk button.
        /// </summary>
        String m_strTalk;
        String m_strRelease;
        /// <summary>
        /// Localized call-type names, loaded by UpdateCallControlUI and joined into the ready-state
        /// and in-call titles.
        /// </summary>
        String m_strCallTypeOneToOne;
        String m_strCallTypeAdhoc;
        String m_strCallTypeGroup;
        String m_strCallTypeHeading;
        /// <summary>
        /// Built-in defaults; UpdateCallControlUI replaces both from resources and keeps these
        /// values when a resource lookup returns null.
        /// </summary>
        String m_strCallReadyState = "Ready:";
        String m_strCallReadyUsage = "Push PTT button to initiate call";
        /// <summary>
        /// Localized suffixes that setCallProgressInformation appends in parentheses to mark the
        /// call as incoming or outgoing.
        /// </summary>
        String m_strCallIncoming;
        String m_strCallOutgoing;
        /// <summary>
        /// Recording mode, compared with CallRecordingType.AUTOMATICFULLSESSION; it is read from
        /// the AUTORECORDING parameter at load and refreshed from _uiInterface.RecordingState on
        /// each progress event.
        /// </summary>
        int _recordingType;
        /// <summary>
        /// True while a manually started recording is considered running; btnRecord_Click uses it
        /// to decide between starting and stopping.
        /// </summary>
        bool m_bStartRecord;
        IModuleLoader m_tModuleLoader;
        /// <summary>
        /// Set only when a push-and-hold press actually sent a floor request, so MouseUp or
        /// MouseLeave sends exactly one release and only after such a press.
        /// </summary>
        bool m_bMouseDown;
        /// <summary>
        /// 1 enables the push-and-hold mouse handlers and 0 enables the click toggle; any other
        /// value makes the talk button send nothing. It starts at 1 and is then read from the
        /// PUSHTOTALK parameter.
        /// </summary>
        public int m_nPushAndHold;
        /// <summary>
        /// Windows multimedia entry point that reads the volume of the wave-out device identified
        /// by hwo into dwVolume.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int waveOutGetVolume(IntPtr hwo, out uint dwVolume);

        /// <summary>
        /// Windows multimedia entry point that sets the volume of the wave-out device identified by
        /// hwo.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);
        /// <summary>
        /// One descriptor reused for every floor request; handlers change only its StateofDevice,
        /// to FloorReq or Idle, before passing it to CallControlProcess.
        /// </summary>
        CallInitiatingDevices _callInitiatingDevices;

        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer _callTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Base title that the running-duration title is built on; Load sets it to the panel name
        /// and setCallProgressInformation replaces it with the call-type title.
        /// </summary>
        private string _headerDefaultText = string.Empty;
        /// <summary>
        /// DateTime.MinValue means no call is being timed; the tick handler and
        /// UpdateCallEndedHeaderText both return early in that case.
        /// </summary>
        private DateTime _callStartTime;
        private DateTime _callEndTime;
        private TimeSpan _elapsedTime = new TimeSpan();
        #endregion Private members


        /// <summary>
        /// Builds the controls, hides the broadcast banner, prepares the reusable mouse device
        /// descriptor and hooks the timer without starting it; no resources are read here.
        /// </summary>
        public frmCallControl()
        {
            try
            {
                InitializeComponent();
                // Stretches the broadcast icon to fill its 34 by 9 picture box.
                picbxCallTypeBroadcast.BackgroundImageLayout = ImageLayout.Stretch;
                // The banner stays hidden until a broadcast call shows it.
                this.pnlCallType.Visible = false;

                // Mouse accessory descriptor whose first state is a floor request; only
                // StateofDevice changes after this.
                _callInitiatingDevices = new CallInitiatingDevices(AccessoryType.Mouse, DeviceState.FloorReq, "00", "Mouse");

                m_btnFormCloseDisable = new Button();
                m_bStartRecord = false;
                // Push-and-hold is assumed until UpdateCallControlUI reads the configured mode.
                m_nPushAndHold = 1;

                //** Creating, setting up and hooking the timer //
                _callTimer.Enabled = false;
                // A one-second interval, so the duration in the title advances once per second.
                _callTimer.Interval = 1000;
                // Tick is hooked once here; StartTimerForCall and StopTimerForCall only start and
                // stop the timer.
                _callTimer.Tick += _callTimer_Tick;
            }
            catch (System.Exception ex)
            {
                // setResourceManager has not run yet, so there is no interface to log through.
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
        }

        #region Call timer routines
        /// <summary>
        /// Rewrites the title as base title, localized duration label and elapsed time, for example
        /// "name: label - 0:3:7" three minutes and seven seconds after StartTimerForCall.
        /// </summary>
        private void _callTimer_Tick(object sender, EventArgs e)
        {
            // Returns when no call is timed, for example after UpdateCallEndedHeaderText has
            // cleared the start time while the timer keeps running.
            if (_callStartTime == DateTime.MinValue)
                return;

            const string DefaultText = "{0}: {1} - {2}";

            // The duration label is fetched from resources again on every tick.
            string callDuration = this.m_resourceManager.GetString("txtCallWindowCallDuration");

            // Calculate elapsed time since call has been started
            _elapsedTime = DateTime.Now - _callStartTime;
            // The parts are not zero-padded, and TimeSpan.Hours drops whole days, so 25 hours, 4
            // minutes and 9 seconds shows as "1:4:9".
            string callTimeDuration = string.Format("{0}:{1}:{2}", _elapsedTime.Hours, _elapsedTime.Minutes, _elapsedTime.Seconds);

            string timeOutText = string.Format(DefaultText, _headerDefaultText, callDuration, callTimeDuration);


            // Sets the title through Invoke, which needs the window handle to exist.
            this.Invoke(new MethodInvoker(() => this.Text = timeOutText));
        }
        #endregion Call timer routines

        /// <summary>
        /// Lets the host hide the broadcast banner without the other state changes.
        /// </summary>
        public void HideBroadcastPanel()
        {
            this.pnlCallType.Visible = false;
        }

        /// <summary>
        /// Only stores the mode; the record button changes when HandleStartRecording or a progress
        /// event next reads it.
        /// </summary>
        public void SetRecordingStatus(int status)
        {
            _recordingType = status;
        }

        /// <summary>
        /// Runs when the form is first shown, so setResourceManager must already have supplied the
        /// logger, the resources and the module loader that this handler uses.
        /// </summary>
        private void frmCallControl_Load(object sender, EventArgs e)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging

            // The plain panel name becomes the base title until a call supplies its own.
            _headerDefaultText = m_resourceManager.GetString("txtMainUIfrmCallControlName");
            this.Text = _headerDefaultText;

            // From now on FormClosing cancels every close, because it allows closing only while
            // this hidden button is enabled.
            this.m_btnFormCloseDisable.Enabled = false;
            // Resets the panel to idle and loads the localized strings and configuration that
            // later handlers read from fields.
            UpdateCallControlUI();

            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Calling this again restarts the count from zero, because the start time is overwritten
        /// before the timer starts.
        /// </summary>
        public void StartTimerForCall()
        {
            _callStartTime = DateTime.Now;

            // Starting the timer
            _callTimer.Enabled = true;
            _callTimer.Start();
        }

        public void StopTimerForCall()
        {
            // Does nothing when the timer is already stopped.
            if (!_callTimer.Enabled)
                return;

            //Stopping the timer.
            _callTimer.Stop();
            _callTimer.Enabled = false;
        }

        /// <summary>
        /// Replaces the title with "name: Last call duration:   H:M:S" and clears the start time,
        /// so later ticks leave the title alone and a second call does nothing.
        /// </summary>
        private void UpdateCallEndedHeaderText()
        {
            if (_callStartTime == DateTime.MinValue)
                return;

            const string DefaultText = "{0}: {1}:   {2}";

            _elapsedTime = DateTime.Now - _callStartTime;
            // The base title goes back to the plain panel name, which drops the call-type title
            // that setCallProgressInformation stored.
            _headerDefaultText = m_resourceManager.GetString("txtMainUIfrmCallControlName");

            string callTimeDuration = string.Format("{0}:{1}:{2}", _elapsedTime.Hours, _elapsedTime.Minutes, _elapsedTime.Seconds);
            string timeOutText = string.Format(DefaultText, _headerDefaultText, "Last call duration", callTimeDuration);

            this.Invoke(new MethodInvoker(() => this.Text = timeOutText));
            // Cleared only after the final duration has been written, which is what stops later
            // ticks and repeat calls.
            _callStartTime = DateTime.MinValue;
        }

        /// <summary>
        /// Puts the panel in its idle state, caches the localized texts used by later handlers, and
        /// reads the recording and push-to-talk parameters; it always returns 0.
        /// </summary>
        int UpdateCallControlUI()
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging

            // Marks the shared call state idle, so the next press or click is treated as a floor
            // request.
            StateOfCall.Instance.CallState = CallState.Idle;
            btnTalk.Image = ((Image)(m_resourceManager.GetObject("idle")));
            btnRecord.Image = ((Image)(m_resourceManager.GetObject("Record")));
            toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));
            btnEnd.Image = ((Image)(m_resourceManager.GetObject("end_call")));
            lblTalkerLiteral.Text = m_resourceManager.GetString("frmCallControlTalkerName");
            lblGroupLiteral.Text = m_resourceManager.GetString("frmCallControlGroupName");
            // The default isDispatcher of false also hides the talker icon.
            this.setTalkerInfo(m_resourceManager.GetString("txtGenericNone"));
            lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
            lblParticipationList.Text = m_resourceManager.GetString("frmCallControlParticipators");
            m_strCallTypeOneToOne = m_resourceManager.GetString("txtGenericCallTypeOneToOneCall");
            m_strCallTypeAdhoc = m_resourceManager.GetString("txtGenericCallTypeAdhocCall");
            m_strCallTypeGroup = m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
            m_strCallTypeHeading = m_resourceManager.GetString("frmCallControlCallType");
            m_strCallIncoming = m_resourceManager.GetString("txtGenericDirectionIncoming");
            m_strCallOutgoing = m_resourceManager.GetString("txtGenericDirectionOutgoing");
            toolTipCallControl.SetToolTip(this.btnEnd, m_resourceManager.GetString("txtCallControlEndCall"));
            toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));
            // Convert.ToInt32 turns a null parameter into 0; a non-numeric value throws, and
            // nothing here catches it.
            _recordingType = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("AUTORECORDING"));
            // 1 selects push-and-hold and 0 selects the click toggle; see m_nPushAndHold.
            m_nPushAndHold = Convert.ToInt32(m_tModuleLoader.GetDBInterface().GetParamValue("PUSHTOTALK"));
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            // Falls back to the built-in defaults when these resources are missing.
            m_strCallReadyState = m_resourceManager.GetString("txtReadyStateMessage") != null ? m_resourceManager.GetString("txtReadyStateMessage") : "Ready:";
            m_strCallReadyUsage = m_resourceManager.GetString("txtReadyUsageMessage") != null ? m_resourceManager.GetString("txtReadyUsageMessage") : "Push PTT button to initiate call";
            return 0;
        }

        /// <summary>
        /// Puts every call control in its disabled state, clears the button accessibility
        /// descriptions and hides the talker icon; it always returns 0.
        /// </summary>
        public int EnableControls()
        {
            try
            {
                btnEnd.Enabled = false;
                btnTalk.Enabled = false;
                btnTalk.AccessibleRole = AccessibleRole.PushButton;
                btnTalk.AccessibleDescription = String.Empty;
                btnRecord.AccessibleDescription = String.Empty;
                btnEnd.AccessibleDescription = String.Empty;
                checkBoxMute.Enabled = false;
                lblVolume.Enabled = false;
                btnRecord.Enabled = false;
                btnRecord.FlatStyle = FlatStyle.Standard;
                toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));
                lblTalker.Enabled = false;
                lblTalkerLiteral.Enabled = false;
                cmbBoxParticipantList.Enabled = false;
                lblGroupLiteral.Enabled = false;
                lblGroupName.Enabled = false;
                lblParticipationList.Enabled = false;
                dispPicture.Visible = false;
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            return 0;
        }

        /// <summary>
        /// Stores the three collaborators that almost every other member uses; the reference
        /// parameter is only read. It must run before the form loads.
        /// </summary>
        public int setResourceManager(ref ResourceManager tResourceManager, IUIInterface tUIInterface, IModuleLoader tModuleLoader)
        {
            try
            {
                m_resourceManager = tResourceManager;
                _uiInterface = tUIInterface;
                m_tModuleLoader = tModuleLoader;
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            return 0;
        }

        private void tableLayoutPanelCallControlMain_Paint(object sender, PaintEventArgs e)
        {
        }
        
        /// <summary>
        /// Cancels the close whenever the hidden close-permission button is disabled.
        /// </summary>
        private void frmCallControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !this.m_btnFormCloseDisable.Enabled;
        }

        /// <summary>
        /// Shows the group name looked up by the current call's group ID, and shows the "none" text
        /// when the ID is empty or the lookup returns an empty name.
        /// </summary>
        private void SetGroupName()
        {
            if (!string.IsNullOrEmpty(CallContext.Instance.CurrentCallInformation.GroupID))
            {
                lblGroupName.Text = m_tModuleLoader.GetDBInterface().GetGroupName(CallContext.Instance.CurrentCallInformation.GroupID);

                if (lblGroupName.Text == "")
                {
                    lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
                }
            }
            else
            {
                lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
            }
        }

        /// <summary>
        /// Prepares the panel for a call that is ready but not yet started: it enables talk, writes
        /// a "&lt;ready&gt; &lt;type&gt; - &lt;usage&gt;" title and the group label from
        /// CallReadyContext, then fills the participant dropdown.
        /// </summary>
        public void HandleCallReadyStateInformation()
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                btnTalk.Enabled = true;
                btnTalk.Image = ((Image)(m_resourceManager.GetObject("idle")));
                lblCallTypeBroadcast.Text = string.Empty;
                btnRecord.Enabled = false;
                cmbBoxParticipantList.Enabled = true;
                lblTalker.Enabled = true;
                lblTalkerLiteral.Enabled = true;
                lblGroupLiteral.Enabled = true;
                lblGroupName.Enabled = true;
                lblParticipationList.Enabled = true;
                // Cleared first so names from an earlier call do not stay in the list.
                cmbBoxParticipantList.Items.Clear();
                pnlCallType.Visible = false;
                // A call type without a case keeps the previous title and group label.
                switch (CallReadyContext.Instance.CallType)
                {
                    case CallTypes.OneToOne:
                        this.Text = m_strCallReadyState + " " + m_strCallTypeOneToOne + " - " + m_strCallReadyUsage;
                        lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
                        break;
                    case CallTypes.AdHoc:
                        this.Text = m_strCallReadyState + " " + m_strCallTypeAdhoc + " - " + m_strCallReadyUsage;

                        // For ad-hoc calls started from Contacts, members come from the local
                        // group with that ID. If the lookup fails, the source is switched to
                        // LocalGroup.
                        if (CallReadyContext.Instance.Source == MakeCallSource.Contacts)
                        {
                            // Names and MDNs of the local group come back as two lists taken from
                            // the same ID.
                            ArrayList nameList = m_tModuleLoader.GetDBInterface().GetLocalGroupMembersName(CallReadyContext.Instance.ID);
                            ArrayList mdnList = m_tModuleLoader.GetDBInterface().GetLocalGroupMembersMDN(CallReadyContext.Instance.ID);

                            if (nameList != null && mdnList != null)
                            {
                                lblGroupName.Text = CallReadyContext.Instance.Name;
                                // These lists become the dropdown source through setParticpantList
                                // further down.
                                CallReadyContext.Instance.NameList = nameList;
                                CallReadyContext.Instance.MdnList = mdnList;
                            }
                            else
                            {
                                CallReadyContext.Instance.Source = MakeCallSource.LocalGroup;
                            }
                        }

                        // A non-empty context name always wins, so the label is set here even when
                        // the Contacts lookup failed.
                        if (!string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                        {
                            lblGroupName.Text = CallReadyContext.Instance.Name;
                        }
                        else
                        {
                            lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
                        }
                        break;
                    case CallTypes.Prearranged:
                        this.Text = m_strCallReadyState + " " + m_strCallTypeGroup + " - " + m_strCallReadyUsage;
                        // The name is shown only when a group ID exists; otherwise the label keeps
                        // its earlier text.
                        if (!string.IsNullOrEmpty(CallReadyContext.Instance.ID))
                        {
                            lblGroupName.Text = CallReadyContext.Instance.Name;
                        }
                        break;
                    case CallTypes.ChatGroup:
                        this.Text = m_strCallReadyState + " " + m_strCallTypeGroup + " - " + m_strCallReadyUsage;
                        if (!string.IsNullOrEmpty(CallReadyContext.Instance.ID))
                        {
                            lblGroupName.Text = CallReadyContext.Instance.Name;
                        }
                        break;
                    // Broadcast shows the banner and disables the dropdown; the participant fill
                    // further down is skipped for this type.
                    case CallTypes.Broadcast:
                        picbxCallTypeBroadcast.BackgroundImage = ((Image)(m_resourceManager.GetObject("imgCallTypeBroadcast")));
                        lblCallTypeBroadcast.Text = m_resourceManager.GetString("txtLogsFilterTypeBroadcast");
                        this.pnlCallType.Visible = true;
                        cmbBoxParticipantList.Enabled = false;

                        this.Text = m_strCallReadyState + " " + m_resourceManager.GetString("txtBroadcastCall") + " - " + m_strCallReadyUsage;
                        if (!string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                        {
                            lblGroupName.Text = CallReadyContext.Instance.Name;
                        }
                        else
                        {
                            lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
                        }
                        break;
                }

                // A one-to-one call with a known name shows only that name; without one it falls
                // back to the context name list.
                if (CallReadyContext.Instance.CallType == CallTypes.OneToOne)
                {
                    if (string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                    {
                        setParticpantList(CallReadyContext.Instance.NameList);
                    }
                    else
                    {
                        setParticpantList(CallReadyContext.Instance.Name);
                    }
                }
                else
                {
                    setParticpantList(CallReadyContext.Instance.NameList);
                }

                if (CallReadyContext.Instance.CallType != CallTypes.Broadcast)
                {
                    // If m_tArrayList is null, foreach throws, and the catch below only logs it.
                    foreach (Object memberName in m_tArrayList)
                    {
                        cmbBoxParticipantList.Items.Add(memberName.ToString());

                        // Runs on every pass, so the first name ends up selected; with an empty
                        // list nothing is selected.
                        cmbBoxParticipantList.SelectedIndex = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures here are logged but not shown to the user.
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, ex.ToString());
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Items.Remove does nothing when the value is absent; when the removal empties the list,
        /// selecting index 0 throws, the exception is logged, and the removal message is not
        /// written.
        /// </summary>
        public void RemoveMembersFromMemberDrpdwn(string value)
        {
            try
            {
                cmbBoxParticipantList.Items.Remove(value);
                cmbBoxParticipantList.SelectedIndex = 0;
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, "Contact Removed from Call Control Member Dropdown list. Name : " + value);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, ex.ToString());
            }

        }

        /// <summary>
        /// Turns an incoming call event into the connected view. The order matters: the call type
        /// and participant list are stored first, because setCallProgressInformation reads
        /// m_nCallType and m_tArrayList.
        /// </summary>
        public void HandleIncomingCallNotification(CUIEvent tUIEvent)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {


                // Reports the call to the host as initiated before the panel changes.
                _uiInterface.SetCallInfo(tUIEvent, (int)DispatcherCallStatus.Initiated);

                // Overwrites the caller's event so the next two calls take the connected branch
                // and the floor-taken branch.
                tUIEvent.m_strFloorStatus = "TAKEN";
                tUIEvent.m_strCallStatus = "CONNECTED";
                SetCallType((int)tUIEvent.callType);

                //participant: To Dual group
                if (tUIEvent.callType != CallTypes.Broadcast)
                {
                    // A non-empty name list from the ready context is preferred; otherwise the
                    // talker becomes the only participant.
                    if (CallReadyContext.Instance.NameList != null && CallReadyContext.Instance.NameList.Count > 0)
                    {
                        setParticpantList(CallReadyContext.Instance.NameList);
                    }
                    else
                    {
                        setParticpantList(tUIEvent.m_strTalkerInfo);
                    }
                }
                else
                {
                    // An empty string produces an empty list, so a broadcast has no participants.
                    setParticpantList(string.Empty);
                }
                setCallProgressInformation(tUIEvent);
                setFloorInformation(tUIEvent);
                ClientType tclienttype = m_tModuleLoader.GetDBInterface().GetClientType(tUIEvent.m_strContactMDN);
                // The dispatcher icon is shown only when the contact's client type is AVL.
                setTalkerInfo(tUIEvent.m_strTalkerInfo, (tclienttype == ClientType.AVL) ? true : false);
                // Runs last, so the group label from the ready context overrides any earlier
                // value.
                HandleByPassCallReadyState();
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, ex.ToString());
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Sets the group label from CallReadyContext when the ready screen was skipped. Group and
        /// broadcast types fall back to the "unknown" text when the name is empty, one-to-one shows
        /// "none", and ad-hoc has no case, so its label is kept.
        /// </summary>
        public void HandleByPassCallReadyState()
        {
            switch (CallReadyContext.Instance.CallType)
            {
                case CallTypes.Prearranged:
                    if (!string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                    {
                        lblGroupName.Text = CallReadyContext.Instance.Name;
                    }
                    else
                    {
                        lblGroupName.Text = m_resourceManager.GetString("txtTaskNotifierUnknown");
                    }
                    break;

                case CallTypes.ChatGroup:
                    if (!string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                    {
                        lblGroupName.Text = CallReadyContext.Instance.Name;
                    }
                    else
                    {
                        lblGroupName.Text = m_resourceManager.GetString("txtTaskNotifierUnknown");
                    }
                    break;

                case CallTypes.Broadcast:
                    if (!string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                    {
                        lblGroupName.Text = CallReadyContext.Instance.Name;
                    }
                    else
                    {
                        lblGroupName.Text = m_resourceManager.GetString("txtTaskNotifierUnknown");
                    }
                    break;

                case CallTypes.OneToOne:
                    lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
                    break;
            }
        }
        /// <summary>
        /// Applies a call-progress event: a CONNECTED status enables the call controls and may
        /// start automatic recording, and any other status only records the event's call ID. It
        /// then builds the "&lt;heading&gt; &lt;type&gt; (&lt;direction&gt;)" title and refills the
        /// participants.
        /// </summary>
        public void setCallProgressInformation(CUIEvent tUIEvent)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                // The recording mode is refreshed first so the automatic-recording check below
                // uses the host's current setting.
                SetRecordingStatus(_uiInterface.RecordingState);

                switch (tUIEvent.m_strCallStatus)
                {
                    case "CONNECTED":
                        this.btnEnd.Enabled = true;
                        this.btnRecord.Enabled = true;
                        cmbBoxParticipantList.Enabled = true;
                        lblTalker.Enabled = true;
                        lblTalkerLiteral.Enabled = true;
                        lblGroupLiteral.Enabled = true;
                        lblGroupName.Enabled = true;
                        lblParticipationList.Enabled = true;
                        // Cleared so the refill further down does not duplicate names.
                        cmbBoxParticipantList.Items.Clear();

                        this.btnTalk.AccessibleDescription = this.m_resourceManager.GetString("txtCllCntrl_CllBtnDesc");
                        this.btnRecord.AccessibleDescription = this.m_resourceManager.GetString("txtCllCntrl_RcrdBtnDesc");
                        this.btnEnd.AccessibleDescription = this.m_resourceManager.GetString("txtCllCntrl_EndBtnDesc");
                        // In automatic full-session mode recording starts right away for the
                        // current call; otherwise the record button only gets its start tooltip.
                        if (_recordingType == (int)CallRecordingType.AUTOMATICFULLSESSION)
                            _uiInterface.StartRecord(CallContext.Instance.CurrentCallInformation.CallID, _recordingType);
                        else
                            toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));

                        break;
                    default:
                        // For other statuses only the call ID is recorded, and it becomes the ID
                        // that floor and end events are matched against.
                        CallContext.Instance.CurrentCallInformation.CallID = tUIEvent.m_strCallID;
                        break;
                }

                // Hidden here and shown again only in the broadcast case below.
                this.pnlCallType.Visible = false;
                // A chat-group call has no case here, so the current title is kept and the
                // direction suffix is appended to it.
                switch (m_nCallType)
                {
                    case (int)CallTypes.OneToOne:
                        this.Text = m_strCallTypeHeading + " " + m_strCallTypeOneToOne;
                        break;
                    case (int)CallTypes.AdHoc:
                        this.Text = m_strCallTypeHeading + " " + m_strCallTypeAdhoc;
                        break;
                    case (int)CallTypes.Prearranged:
                        this.Text = m_strCallTypeHeading + " " + m_strCallTypeGroup;
                        break;
                    case (int)CallTypes.Broadcast:
                        cmbBoxParticipantList.Enabled = false;
                        this.Text = m_strCallTypeHeading + " " + m_resourceManager.GetString("txtBroadcastGroup");
                        this.pnlCallType.Visible = true;
                        break;
                }

                if (tUIEvent.m_bIsIncoming)
                {
                    this.Text = this.Text + " (" + m_strCallIncoming + ")";
                }
                else
                {
                    this.Text = this.Text + " (" + m_strCallOutgoing + ")";
                }

                //update the header text.
                _headerDefaultText = this.Text;

                // Broadcast calls skip the refill; a null list throws, and the exception is logged
                // and shown.
                if (m_nCallType != (int)CallTypes.Broadcast)
                    foreach (Object memberName in m_tArrayList)
                    {
                        cmbBoxParticipantList.Items.Add(memberName.ToString());

                        cmbBoxParticipantList.SelectedIndex = 0;
                    }

                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, "Header text = " + _headerDefaultText + " Call Type : " + m_nCallType);
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Updates the talk button for a floor event, but only when the event belongs to the
        /// current call. GRANTED makes the dispatcher the talker, RELEASED, IDLE and REVOKED return
        /// to idle, TAKEN shows the wait image, and DENIED or REQUESTFAILED only re-enable the
        /// button. Other statuses change nothing.
        /// </summary>
        public void setFloorInformation(CUIEvent tUIEvent)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                string strDispType = CallContext.Instance.AccessoryType.ToString();

                if (tUIEvent.m_strCallID == CallContext.Instance.CurrentCallInformation.CallID)
                {
                    switch (tUIEvent.m_strFloorStatus)
                    {
                        case "GRANTED":
                            // The dispatcher's own name is shown with the dispatcher icon.
                            setTalkerInfo(_uiInterface.GetDispatcherName(), true);
                            // Moving to Connected makes the next toggle click send a release.
                            _uiInterface.SetCallState(CallState.Connected);
                            btnTalk.Image = ((Image)(m_resourceManager.GetObject("talk")));
                            btnTalk.Enabled = true;
                            break;
                        case "RELEASED":
                        case "IDLE":
                        case "REVOKED":
                            btnTalk.Image = ((Image)(m_resourceManager.GetObject("idle")));
                            // Idle makes the next press or click request the floor again.
                            StateOfCall.Instance.CallState = CallState.Idle;
                            setTalkerInfo(m_resourceManager.GetString("txtGenericNone"));
                            btnTalk.Enabled = true;
                            break;
                        case "TAKEN":
                            // Another party holds the floor; the local state stays idle, so a
                            // request can still be sent.
                            StateOfCall.Instance.CallState = CallState.Idle;
                            btnTalk.Image = ((Image)(m_resourceManager.GetObject("wait")));
                            btnTalk.Enabled = true;
                            break;
                        case "DENIED":
                        case "REQUESTFAILED":
                            // Only re-enables the button, which btnTalk_Click disabled while the
                            // request was pending.
                            btnTalk.Enabled = true;
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Updates the talker icon before the label text; with the default isDispatcher of false
        /// the icon is hidden.
        /// </summary>
        public void setTalkerInfo(String strTalkerInfo, bool isDispatcher = false)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                SetTalkerImage(isDispatcher);
                lblTalker.Text = strTalkerInfo;
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// A separate tooltip for the talker icon, so RemoveAll here does not clear the button
        /// tooltips held by toolTipCallControl.
        /// </summary>
        ToolTip DispPictureToolTip = new ToolTip();
        /// <summary>
        /// This Function set the image beside the Talker according to the Client type either Sensor or Dispatcher
        /// </summary>
        /// <param name="isDispatcher">boolean Dispatcher is true and false is for the Sensor user </param>
        private void SetTalkerImage(bool isDispatcher)
        {
            if (isDispatcher)
            {
                Image image = (Image)m_resourceManager.GetObject("imgCallActivityDispatcher");

                // A missing icon resource hides the picture and removes its tooltip instead of
                // showing an empty box.
                if (image != null)
                {
                    this.dispPicture.Image = image;
                    this.dispPicture.Visible = true;

                    this.dispPicture.AccessibleDescription = m_resourceManager.GetString("txt_CallCtrl_PrticipntImgToolTip_Disp");
                    DispPictureToolTip.SetToolTip(dispPicture, m_resourceManager.GetString("txt_CallCtrl_PrticipntImgToolTip_Disp"));

                }
                else
                {
                    this.dispPicture.Visible = false;
                    this.DispPictureToolTip.RemoveAll();
                }

            }
            else
            {
                // For a non-dispatcher talker the icon is replaced by a blank 16 by 16 bitmap and
                // hidden.
                Bitmap bitmap = new Bitmap(16, 16);
                Graphics g = Graphics.FromImage(bitmap);

                g.FillRectangle(new SolidBrush(Color.White), 0, 16, 16, 16);
                dispPicture.Image = bitmap;
                this.dispPicture.Visible = false;

            }
        }

        /// <summary>
        /// The host reports that recording started: the record button is re-enabled and shows the
        /// full-session image in automatic mode, or the stop image and tooltip in manual mode.
        /// </summary>
        public void HandleStartRecording()
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                btnRecord.Enabled = true;
                if (_recordingType == (int)CallRecordingType.AUTOMATICFULLSESSION)
                {
                    btnRecord.Image = ((Image)(m_resourceManager.GetObject("FullSessionRecord")));
                    toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlFullSessionRecordCall"));
                }
                else
                {
                    btnRecord.Image = ((Image)(m_resourceManager.GetObject("StartRecording")));
                    toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlStropRecord"));
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// A failed start clears the running flag so the next click tries to start again, and
        /// re-enables the button that the click disabled.
        /// </summary>
        public void HandleStartRecordingFailure()
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                this.m_bStartRecord = false;
                btnRecord.Enabled = true;
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Stores the caller's list itself, null included; the dropdown refill iterates whatever is
        /// stored here.
        /// </summary>
        public void setParticpantList(ArrayList tListOfParticipants)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {

                m_tArrayList = tListOfParticipants;
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }
        /// <summary>
        /// Wraps one name in a new list; a null or empty name gives an empty list, so the dropdown
        /// stays empty.
        /// </summary>
        public void setParticpantList(String strName)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                m_tArrayList = new ArrayList();
                if (!String.IsNullOrEmpty(strName))
                {
                    m_tArrayList.Add(strName);
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// The end button delegates to HandleCallDisconnect; its exceptions are logged and shown.
        /// </summary>
        private void btnEnd_Click(object sender, EventArgs e)
        {
            try
            {
                #region logging
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                #endregion logging
                HandleCallDisconnect();
                #region logging
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                #endregion logging
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
        }

        /// <summary>
        /// Ends the call locally: it asks the host to end the current call only when CallStatus is
        /// non-zero, then always resets the buttons, labels, title and dropdown and clears the
        /// host's call info.
        /// </summary>
        public void HandleCallDisconnect()
        {
            if (CallContext.Instance.CurrentCallInformation.CallStatus != 0)
            {
                _uiInterface.EndCall(CallContext.Instance.CurrentCallInformation.CallID);
            }
            btnTalk.Image = ((Image)(m_resourceManager.GetObject("idle")));
            // Goes through the host so the shared call state becomes idle.
            _uiInterface.SetCallState(CallState.Idle);
            lblPushInformation.Text = "";
            btnEnd.Enabled = false;
            btnTalk.Enabled = false;
            btnRecord.Enabled = false;
            btnTalk.AccessibleDescription = String.Empty;
            btnRecord.AccessibleDescription = String.Empty;
            btnEnd.AccessibleDescription = String.Empty;
            setTalkerInfo(m_resourceManager.GetString("txtGenericNone"));
            lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
            cmbBoxParticipantList.Enabled = false;

            lblTalker.Enabled = false;
            lblTalkerLiteral.Enabled = false;
            lblGroupLiteral.Enabled = false;
            lblGroupName.Enabled = false;
            lblParticipationList.Enabled = false;
            // Cleared so a later MouseUp or MouseLeave does not send a release for this ended
            // call.
            m_bMouseDown = false;
            this.Text = m_resourceManager.GetString("txtMainUIfrmCallControlName");
            btnRecord.Image = ((Image)(m_resourceManager.GetObject("Record")));
            toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));
            _uiInterface.ReSetCallInfo();
            // The dropdown is closed before its items are cleared.
            cmbBoxParticipantList.DroppedDown = false;
            cmbBoxParticipantList.Items.Clear();
        }
        /// <summary>
        /// Resets the panel only when the ended call is the current one; in both cases
        /// UpdateCallEndedHeaderText then writes the last-duration title, as long as a call was
        /// being timed.
        /// </summary>
        public void CallEnded(CUIEvent tEvent)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                if (tEvent.m_strCallID == CallContext.Instance.CurrentCallInformation.CallID)
                {
                    // When no call was timed, this plain name stays as the title, because
                    // UpdateCallEndedHeaderText returns early.
                    this.Text = m_resourceManager.GetString("txtMainUIfrmCallControlName");

                    cmbBoxParticipantList.DroppedDown = false;
                    cmbBoxParticipantList.Items.Clear();
                    btnRecord.Image = ((Image)(m_resourceManager.GetObject("Record")));
                    toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));
                    lblPushInformation.Text = string.Empty;
                    lblTalker.Text = m_resourceManager.GetString("txtGenericNone");
                    lblGroupName.Text = m_resourceManager.GetString("txtGenericNone");
                    btnEnd.Enabled = false;
                    btnTalk.Enabled = false;
                    btnRecord.Enabled = false;
                    cmbBoxParticipantList.Enabled = false;
                    lblTalker.Enabled = false;
                    lblTalkerLiteral.Enabled = false;
                    lblGroupLiteral.Enabled = false;
                    lblGroupName.Enabled = false;
                    lblParticipationList.Enabled = false;
                    btnTalk.AccessibleDescription = String.Empty;
                    btnRecord.AccessibleDescription = String.Empty;
                    btnEnd.AccessibleDescription = String.Empty;
                    _uiInterface.ReSetCallInfo();
                    m_bMouseDown = false;
                    UpdateCallEndedHeaderText();

                }
                else
                {
                    UpdateCallEndedHeaderText();
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// A recording that ended on the current call re-enables the record button and clears the
        /// running flag; with no current call (an empty ID) only the flag is cleared, and events
        /// for other calls are ignored.
        /// </summary>
        public void HandleRecordingEndedEvent(CUIEvent tEvent)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                // When CallID is null and differs from the event's ID, the CompareTo below throws,
                // and the exception is logged and shown.
                if (CallContext.Instance.CurrentCallInformation.CallID == tEvent.m_strCallID)
                {
                    btnRecord.Enabled = true;
                    m_bStartRecord = false;
                }
                else if (CallContext.Instance.CurrentCallInformation.CallID.CompareTo("") == 0)
                {
                    m_bStartRecord = false;
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// A failed stop in manual mode means recording is still running, so the flag is set again
        /// and the button goes back to its stop image and tooltip.
        /// </summary>
        public void HandleRecordindEndedFailure(CUIEvent tEvent)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                if (CallContext.Instance.CurrentCallInformation.CallID == tEvent.m_strCallID && _recordingType != (int)CallRecordingType.AUTOMATICFULLSESSION)
                {
                    m_bStartRecord = true;
                    btnRecord.Enabled = true;
                    btnRecord.Image = ((Image)(m_resourceManager.GetObject("StartRecording")));
                    toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlStropRecord"));
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Only stores the value; setCallProgressInformation reads it when it builds the title.
        /// </summary>
        public void SetCallType(int nCallType)
        {
            try
            {
                m_nCallType = nCallType;
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
        }

        /// <summary>
        /// Clicks do nothing in automatic full-session mode. In manual mode they toggle start and
        /// stop, and both branches disable the button until a recording start, failure or end event
        /// re-enables it.
        /// </summary>
        private void btnRecord_Click(object sender, EventArgs e)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            if (_recordingType != (int)CallRecordingType.AUTOMATICFULLSESSION)
            {
                if (this.m_bStartRecord == false)
                {
                    // The image is not changed here; HandleStartRecording swaps it once the host
                    // confirms the start.
                    _uiInterface.StartRecord(CallContext.Instance.CurrentCallInformation.CallID, _recordingType);
                    this.m_bStartRecord = true;
                    btnRecord.Enabled = false;
                }
                else
                {
                    // Stopping resets the image and tooltip at once, without waiting for a
                    // confirmation.
                    _uiInterface.StopRecord(CallContext.Instance.CurrentCallInformation.CallID);
                    btnRecord.Image = ((Image)(m_resourceManager.GetObject("Record")));
                    toolTipCallControl.SetToolTip(this.btnRecord, m_resourceManager.GetString("txtCallControlRecordCall"));
                    this.m_bStartRecord = false;
                    btnRecord.Enabled = false;
                }
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Acts as a talk-button click only when the request matches the button: "Release" when
        /// btnTalk.Text equals m_strRelease, or "Acquire" when it equals m_strTalk. Any other
        /// combination does nothing.
        /// </summary>
        public void FloorManage(String strFloorRequest)
        {
            if (btnTalk.Text == m_strRelease && String.Compare(strFloorRequest, "Release") == 0)
            {
                btnTalk_Click(this, new EventArgs());
            }
            else if (btnTalk.Text == m_strTalk && String.Compare(strFloorRequest, "Acquire") == 0)
            {
                btnTalk_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Toggle mode only (m_nPushAndHold of 0): idle sends a floor request and connected sends a
        /// release, and either one disables the button until setFloorInformation re-enables it.
        /// </summary>
        public void btnTalk_Click(object sender, EventArgs e)
        {
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
            try
            {
                if (btnTalk.Enabled && m_nPushAndHold == 0)
                {
                    if (StateOfCall.Instance.CallState == CallState.Idle)
                    {
                        _callInitiatingDevices.StateofDevice = DeviceState.FloorReq;
                        btnTalk.Enabled = false;

                    }
                    else if (StateOfCall.Instance.CallState == CallState.Connected)
                    {
                        _callInitiatingDevices.StateofDevice = DeviceState.Idle;
                        btnTalk.Enabled = false;
                    }
                    // In any other call state the descriptor is sent with whichever device state
                    // was set last.
                    _uiInterface.CallControlProcess(_callInitiatingDevices);
                }
            }
            catch (System.Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, " " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            #region logging
            _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_NOTIFY, " EXIT ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            #endregion logging
        }

        /// <summary>
        /// Clips the talk button to an ellipse inset 7 pixels; for its 125 by 125 client area that
        /// is the circle at (7,7) measuring 111 by 111. The pen is transparent, so only the region
        /// shapes the button, and it is set again on every paint.
        /// </summary>
        private void btnTalk_Paint(object sender, PaintEventArgs e)
        {
            Button button = (Button)sender;

            GraphicsPath graphicsPath = new GraphicsPath();

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle rect = button.ClientRectangle;

            Pen CirclePen = new Pen(Color.Transparent);
            CirclePen.Width = 1;
            rect.Inflate(-7, -7);
            e.Graphics.DrawEllipse(CirclePen, rect);

            graphicsPath.AddEllipse(rect);
            button.Region = new Region(graphicsPath);
        }

        /// <summary>
        /// Same clipping with a 4-pixel inset: a 50 by 50 button becomes a 42 by 42 circle at
        /// (4,4).
        /// </summary>
        private void btnRecord_Paint(object sender, PaintEventArgs e)
        {
            Button button = (Button)sender;

            GraphicsPath graphicsPath = new GraphicsPath();

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle rect = button.ClientRectangle;

            Pen CirclePen = new Pen(Color.Transparent);
            CirclePen.Width = 1;
            rect.Inflate(-4, -4);
            e.Graphics.DrawEllipse(CirclePen, rect);

            graphicsPath.AddEllipse(rect);
            button.Region = new Region(graphicsPath);
        }

        /// <summary>
        /// Same 4-pixel elliptical clipping as the record and end buttons.
        /// </summary>
        private void btnLeave_Paint(object sender, PaintEventArgs e)
        {
            Button button = (Button)sender;

            GraphicsPath graphicsPath = new GraphicsPath();

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle rect = button.ClientRectangle;

            Pen CirclePen = new Pen(Color.Transparent);
            CirclePen.Width = 1;
            rect.Inflate(-4, -4);
            e.Graphics.DrawEllipse(CirclePen, rect);

            graphicsPath.AddEllipse(rect);
            button.Region = new Region(graphicsPath);
        }

        private void btnEnd_Paint(object sender, PaintEventArgs e)
        {
            Button button = (Button)sender;

            GraphicsPath graphicsPath = new GraphicsPath();

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle rect = button.ClientRectangle;

            Pen CirclePen = new Pen(Color.Transparent);
            CirclePen.Width = 1;
            rect.Inflate(-4, -4);
            e.Graphics.DrawEllipse(CirclePen, rect);

            graphicsPath.AddEllipse(rect);
            button.Region = new Region(graphicsPath);
        }

        /// <summary>
        /// Draws a black circle inset 10 pixels, then grows the rectangle by 1 before clipping, so
        /// the outline lies inside the region; on a 50 by 50 button the outline is (10,10,30,30)
        /// and the region (9,9,32,32).
        /// </summary>
        private void button1_Paint(object sender, PaintEventArgs e)
        {
            Button button = (Button)sender;

            GraphicsPath graphicsPath = new GraphicsPath();

            Rectangle rect = button.ClientRectangle;

            rect.Inflate(-10, -10);
            e.Graphics.DrawEllipse(Pens.Black, rect);
            rect.Inflate(1, 1);

            graphicsPath.AddEllipse(rect);
            button.Region = new Region(graphicsPath);
        }

        /// <summary>
        /// Same outline-then-grow clipping as button1_Paint, with a visible black circle inside a
        /// 1-pixel-larger region.
        /// </summary>
        private void btnMike_Paint(object sender, PaintEventArgs e)
        {
            Button button = (Button)sender;

            GraphicsPath graphicsPath = new GraphicsPath();

            Rectangle rect = button.ClientRectangle;

            rect.Inflate(-10, -10);
            e.Graphics.DrawEllipse(Pens.Black, rect);
            rect.Inflate(1, 1);
            graphicsPath.AddEllipse(rect);
            button.Region = new Region(graphicsPath);
        }

        /// <summary>
        /// Applies the generic font to the talk and end buttons, the dropdown and the labels; the
        /// record button, the mute check box and the volume label keep their designer fonts.
        /// </summary>
        public void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
        {
            btnTalk.Font = tGenericFontFamily;
            btnEnd.Font = tGenericFontFamily;
            cmbBoxParticipantList.Font = tGenericFontFamily;
            lblTalker.Font = tGenericFontFamily;
            lblTalkerLiteral.Font = tGenericFontFamily;
            lblGroupLiteral.Font = tGenericFontFamily;
            lblGroupName.Font = tGenericFontFamily;
            lblParticipationList.Font = tGenericFontFamily;
            lblPushInformation.Font = tGenericFontFamily;
        }

        private void lblControlType_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Push-and-hold press: a floor request is sent only when the call is idle, and the flag
        /// records that a matching release is owed.
        /// </summary>
        private void btnTalk_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_nPushAndHold == 1 && StateOfCall.Instance.CallState == CallState.Idle)
                {
                    m_bMouseDown = true;
                    _callInitiatingDevices.StateofDevice = DeviceState.FloorReq;
                    _uiInterface.CallControlProcess(_callInitiatingDevices);
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.LOGLEVEL_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
        }

        /// <summary>
        /// Sends the release only if the press sent a request, so a press that started during a
        /// connected call releases nothing.
        /// </summary>
        private void btnTalk_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_nPushAndHold == 1 && m_bMouseDown)
            {
                m_bMouseDown = false;
                _callInitiatingDevices.StateofDevice = DeviceState.Idle;
                _uiInterface.CallControlProcess(_callInitiatingDevices);
            }
        }

        /// <summary>
        /// Dragging the pointer off the button while holding counts as a release, so the floor is
        /// not kept after the pointer leaves.
        /// </summary>
        private void btnTalk_MouseLeave(object sender, EventArgs e)
        {
            if (m_nPushAndHold == 1 && m_bMouseDown)
            {
                m_bMouseDown = false;
                _callInitiatingDevices.StateofDevice = DeviceState.Idle;
                _uiInterface.CallControlProcess(_callInitiatingDevices);
            }
        }

        /// <summary>
        /// The hand cursor is set only in push-and-hold mode.
        /// </summary>
        private void btnTalk_MouseHover(object sender, EventArgs e)
        {
            if (m_nPushAndHold == 1)
            {
                btnTalk.Cursor = Cursors.Hand;
            }
        }
    }
}
