/*
 * Reacts to call, floor, recording, session and registration events from the dispatcher back end,
 * and sets up the map view in the main window. Each event handler writes ENTER and EXIT log lines,
 * branches on the event's string status code, and passes the outcome to the child forms and the
 * progress manager. Call and floor state is shared through the CallContext, CallReadyContext and
 * ToneHandler singletons, mainly FloorTaken and FloorGrantedCounter. The map methods push
 * settings, contacts, groups and last-located members into _frmMaps. Whether the contact data is
 * sent or the provider is marked down depends on the map's LoadStatus and on
 * _isMapsDetailsFetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO.Pipes;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

using CustomUIControls;

using Dispatcher.Exception;

using DispatcherShared;

using DravaVel;

using ModuleLoader;

using WeifenLuo.WinFormsUI.Docking;


namespace DispatcherUI
{
    public partial class DispatcherMainUI : Form, IUIInterface
    {
        /// <summary>
        /// Updates the call state, floor flag and tones when the floor status changes. Only codes
        /// 200 and 400 are examined. For any code, the pending floor-request progress is stopped
        /// first, so a floor request shows no progress even when the code is ignored.
        /// </summary>
        private void HandleFloorChangeEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            _progressManager.StopShowingCommand(Command.eFloorRequested.ToString(), true);
            // A code other than 200 or 400 leaves the call state, FloorTaken and the floor display
            // unchanged.
            switch (tUIEvent.m_strCode)
            {
                case "200":
                case "400":
                    {
                        // An idle, released or revoked floor means nobody holds it. The call goes
                        // back to plain connected and the floor-release tone plays.
                        if (tUIEvent.m_strFloorStatus == "IDLE" ||
                            tUIEvent.m_strFloorStatus == "RELEASED" ||
                            tUIEvent.m_strFloorStatus == "REVOKED")
                        {
                            CallContext.Instance.FloorTaken = false;
                            SetCallState(CallState.CallConnected);
                            ToneHandler.Instance.PlayTone(ToneType.floorRelease);
                        }
                        else if (tUIEvent.m_strFloorStatus == "TAKEN")
                        {
                            // TAKEN still adds one to FloorGrantedCounter, just as GRANTED does
                            // below. Local FloorTaken is cleared because this client is not the
                            // one holding the floor. No tone plays here.
                            CallContext.Instance.CurrentCallInformation.FloorGrantedCounter++;
                            CallContext.Instance.FloorTaken = false;
                            SetCallState(CallState.CallConnected);
                        }
                        else if (tUIEvent.m_strFloorStatus == "GRANTED")
                        {
                            // After a grant, the floor is released at once in two cases: when no
                            // accessory is set, or when the accessory's button was let go before
                            // the grant came. Otherwise the accessory holds the floor until it is
                            // let go. In every case the state moves to SpeakerOn and the granted
                            // tone plays below.
                            if (CallContext.Instance.AccessoryType == AccessoryType.eNone)
                            {
                                postLoggertNotification(eLogMesssageType.eLogNotify, " GRANTED response recvd, Floor Taken = False " + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                                ReleaseFloor(tUIEvent.m_strCallID);
                            }
                            else if (divice.StateofDevice != DeviceState.Occupied)
                            {
                                postLoggertNotification(eLogMesssageType.eLogNotify, " GRANTED response recvd, Floor Taken = False " + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                                ReleaseFloor(tUIEvent.m_strCallID);
                            }
                            else
                            {
                                CallContext.Instance.FloorTaken = true;
                            }

                            SetCallState(CallState.SpeakerOn);
                            ToneHandler.Instance.PlayTone(ToneType.floorGranted);
                            // The counter goes up after the tone, in all three GRANTED branches,
                            // including the ones that released the floor at once.
                            CallContext.Instance.CurrentCallInformation.FloorGrantedCounter++;
                        }
                        else if (tUIEvent.m_strFloorStatus == "DENIED" ||
                            tUIEvent.m_strFloorStatus == "REQUESTFAILED")
                        {
                            // The state is reset to connected only when the pending request was a
                            // floor request. For any other pending request the state is kept, but
                            // the error tone plays either way.
                            if (StateOfCall.Instance.RequestType == Command.eFloorRequestSent)
                            {
                                CallContext.Instance.FloorTaken = false;
                                SetCallState(CallState.CallConnected);
                            }

                            ToneHandler.Instance.PlayTone(ToneType.error);
                        }
                        // Runs for every floor status under 200 or 400, including one not matched
                        // above, so the call control always shows the latest floor data.
                        _frmCallControl.setFloorInformation(tUIEvent);
                    }
                    break;
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Reports the outcome of a recording request. Code 200 starts the recording display. Code
        /// 112 shows the not-enough-disk-space toast. Any other code shows the generic failure
        /// toast. Both failure paths also reset the recording control and play the error tone.
        /// </summary>
        private void HandleRecordingEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            switch (tUIEvent.m_strCode)
            {
                case "200":
                    _frmCallControl.HandleStartRecording();
                    break;
                case "112":
                    _frmCallControl.HandleStartRecordingFailure();
                    _taskbarNotifier.Show(_resourceManager.GetString("txtToastHeaderRecordingStatus"), _resourceManager.GetString("txtToastMsgRecordingFailedNotEnoughDiskSpace"), 500, 3000, 500, NotificationStatus.eError);
                    ToneHandler.Instance.PlayTone(ToneType.error);
                    break;
                default:
                    _frmCallControl.HandleStartRecordingFailure();
                    _taskbarNotifier.Show(_resourceManager.GetString("txtToastHeaderRecordingStatus"), _resourceManager.GetString("txtToastMsgRecordingFailedGenericMsg"), 500, 3000, 500, NotificationStatus.eError);
                    ToneHandler.Instance.PlayTone(ToneType.error);
                    break;
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Tracks an outgoing or ongoing call through its status codes: 100 is ignored, 180 only
        /// refreshes progress, 200 marks the call connected, 700 ends it normally and 400 ends it
        /// as failed. Any other code does nothing. Both end paths finish with
        /// MoveBackToCallReadyState.
        /// </summary>
        private void HandleOnGoingCallEvents(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            string eadesc;

            switch (tUIEvent.m_strCode)
            {
                case "100":
                    {
                        break;
                    }
                case "180":
                    {
                        _frmCallControl.setCallProgressInformation(tUIEvent);
                        break;
                    }
                case "200":
                    {
                        // Call info is set and the call timer started only when the call is
                        // CONNECTED with an IDLE floor. Other 200 combinations only refresh the
                        // progress, floor, alert and monitor displays. An incoming call passes 1
                        // to SetCallInfo instead of 2.
                        if (tUIEvent.m_strCallStatus == "CONNECTED" &&
                        tUIEvent.m_strFloorStatus == "IDLE")
                        {
                            SetCallInfo(tUIEvent, 2);

                            postLoggertNotification(eLogMesssageType.eLogNotify, string.Format("Device Log -- >  Current Accessory : {0} Call Status: {1} Floor Changed: {2} Device State {3} "
                                                                                                                                                                                                                                                                                                , CallContext.Instance.AccessoryType.ToString()
                                                                                                                                                                                                                                                                                                , tUIEvent.m_strCallStatus
                                                                                                                                                                                                                                                                                                , tUIEvent.m_strFloorStatus
                                                                                                                                                                                                                                                                                                , CallContext.Instance.FloorTaken.ToString()
                                                                                                                                                                                                                                                                                                ));

                            _frmCallControl.StartTimerForCall();
                        }

                        _frmCallControl.setCallProgressInformation(tUIEvent);
                        _frmCallControl.setFloorInformation(tUIEvent);
                        _frmAlerts.UpdateAlerts(null);
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.ePattern, tUIEvent);
                        break;
                    }
                case "700":
                    {
                        // Teardown of a call that ended: stop the timer and any pending
                        // floor-request progress, tell the call control, contacts and monitored
                        // groups, then reset call info. FloorTaken is cleared so the next call
                        // starts with the floor free.
                        _frmCallControl.StopTimerForCall();
                        _progressManager.StopShowingCommand(Command.eFloorRequested.ToString(), true);
                        _frmCallControl.CallEnded(tUIEvent);
                        _frmContactsGroups.CallEndedInd(tUIEvent);
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.eStop, tUIEvent);

                        ReSetCallInfo();
                        _frmCallControl.HandleCallDisconnect();
                        CallContext.Instance.FloorTaken = false;
                        // A null description or exactly "NORMAL" shows no reason to the user. Any
                        // other text is mapped to a resource string. Text that matches no case
                        // keeps the txtTaskNotifierUnknown message set just below. For example,
                        // "USER_BUSY" gives txtTaskNotifierUserBusy, while "SOMETHING_ELSE" gives
                        // the unknown text.
                        if (tUIEvent.m_strCallErroDescription != null &&
                            tUIEvent.m_strCallErroDescription.CompareTo("NORMAL") != 0)
                        {
                            eadesc = _resourceManager.GetString("txtTaskNotifierUnknown");
                            switch (tUIEvent.m_strCallErroDescription)
                            {
                                case "INVALID":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserNotFound");
                                        break;
                                    }
                                case "NORMAL":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserNotFound");
                                        break;
                                    }
                                case "CALL_TO_A_NON_BRINETEC_USER":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallToNonBrinetecUser");
                                        break;
                                    }
                                case "CALL_TO_A_DND_USER":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserDnd");
                                        break;
                                    }
                                case "USER_TEMPORARY_UNAVAILABLE":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserUnavailable");
                                        break;
                                    }
                                case "USER_OUT_OF_COVERAGE_AREA":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserOutOfCoverage");
                                        break;
                                    }
                                case "ALL_GROUP_MEMEBERS_ARE_UNAVAILABLE":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierAllGroupMembersUnavailable");
                                        break;
                                    }
                                case "USER_BUSY":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserBusy");
                                        break;
                                    }
                                case "CALL_TO_A_ZERO_MEMBER_GROUP":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierZeroMemGroup");
                                        break;
                                    }
                                case "TEMPORARY_FAILURE":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierTempFail");
                                        break;
                                    }
                                case "CALL_FROM_CORPORATE_TO_A_PUBLIC_SUBSCRIBER_TYPE_ONE_TO_ONE":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallFromCorporateToPublicOneToOne");
                                        break;
                                    }
                                case "CALL_FROM_PUBLIC_TO_A_CORPORATE_SUBSCRIBER_TYPE_ONE_TO_ONE":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallFromPublicToCorporateOneToOne");
                                        break;
                                    }
                                case "CALL_FROM_CORPORATE_TO_A_PUBLIC_SUBSCRIBER_TYPE_PRE_ARRANGED":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallFromCorporateToPublicPreArranged");
                                        break;
                                    }
                                case "CALL_FROM_PUBLIC_TO_A_CORPORATE_SUBSCRIBER_TYPE_PRE_ARRANGED":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallFromPublicToCorporatePreArranged");
                                        break;
                                    }
                                case "CALL_FROM_CORPORATE_TO_A_PUBLIC_SUBSCRIBER_TYPE_ADHOC":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallFromCorporateToPublicAdhoc");
                                        break;
                                    }
                                case "CALL_FROM_PUBLIC_TO_A_CORPORATE_SUBSCRIBER_TYPE_ADHOC":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierCallFromPublicToCorporateAdhoc");
                                        break;
                                    }
                                case "CALL_TO_AN_OFFLINE_USER":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserOffline");
                                        break;
                                    }
                                case "CALL_TO_A_DEACTIVATED_USER":
                                    {
                                        eadesc = _resourceManager.GetString("txtTaskNotifierUserDeactivated");
                                        break;
                                    }
                                case "PREEMPT_CALL_WITH_HIGH_PRIORITY_TGSC_CALL":
                                    {
                                        eadesc = _resourceManager.GetString("txtHighPriorityCallPreEmpted");
                                        break;
                                    }
                                case "PREEMPT_CALL_WITH_HIGH_PRIORITY_BGC_CALL":
                                    {
                                        eadesc = _resourceManager.GetString("txtHighPriorityBroadcastCallPreEmpted");
                                        break;
                                    }
                                case "CALL_TO_A_DELETED_GROUP":
                                    {
                                        eadesc = _resourceManager.GetString("txtCallToADeletedGroup");
                                        break;
                                    }
                            }

                            // The chosen text goes to the contacts and groups form, which shows
                            // why the call dropped.
                            _frmContactsGroups.CallDisconnectedFloorReasonError(eadesc);
                        }

                        // Resets the call-ready selection so a new call can be placed after this
                        // one ended.
                        MoveBackToCallReadyState();
                        break;
                    }
                case "400":
                    {
                        // A failed call clears call info and the disconnect display. Unlike the
                        // 700 path, it does not stop the call timer, clear floor-request progress
                        // or reset FloorTaken.
                        _frmCallControl.CallEnded(tUIEvent);
                        _frmContactsGroups.CallEndedInd(tUIEvent);
                        ReSetCallInfo();
                        _frmCallControl.HandleCallDisconnect();
                        // The failure reason starts as Other and is replaced only on an exact,
                        // case-sensitive match of the lower-case text. For example, "precondition
                        // failed (member dnd)" gives AllMemberDND. A null description matches no
                        // case and stays Other.
                        int failureType = (int)FailReason.Other;
                        switch (tUIEvent.m_strCallErroDescription)
                        {
                            case "feature not supported":
                                {
                                    failureType = (int)FailReason.DisabledUser;
                                }
                                break;
                            case "precondition failed (max call limit reached)":
                                {
                                    failureType = (int)FailReason.MaximumGroupLimit;
                                }
                                break;
                            case "precondition failed (member offline)":
                                {
                                    failureType = (int)FailReason.AllMemberOffline;
                                }
                                break;
                            case "precondition failed (member dnd)":
                                {
                                    failureType = (int)FailReason.AllMemberDND;
                                }
                                break;
                        }
                        // Called for every 400 failure, not just the max-limit case, with the
                        // reason passed as its integer value.
                        _frmContactsGroups.CallFailedAdhocMaxMemLimitReached(failureType);
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.eStop, tUIEvent);

                        MoveBackToCallReadyState();
                        break;
                    }
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sets up the UI for an incoming call. It starts the call timer, counts the call in
        /// FloorGrantedCounter and stores call info (with 1, against 2 for a connected outgoing
        /// call). It also stops any call-log playback so the two audio sources do not overlap. The
        /// call-ready context is filled before the call control and monitored groups are told about
        /// the call.
        /// </summary>
        private void HandleIncomingCallEvents(CUIEvent uiEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            _frmCallControl.StartTimerForCall();
            CallContext.Instance.CurrentCallInformation.FloorGrantedCounter++;
            SetCallInfo(uiEvent, 1);
            _frmCallLogs.StopPlaying();
            SetCallReadyStateForIncominCall(uiEvent);
            _frmCallControl.HandleIncomingCallNotification(uiEvent);
            _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.eNotify, uiEvent);

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Rebuilds the call-ready context from the incoming event so a follow-up action targets
        /// the caller or group of this call. The reset comes first so no name, ID or member list is
        /// left over from an earlier selection.
        /// </summary>
        private void SetCallReadyStateForIncominCall(CUIEvent uiEvent)
        {
            CallReadyContext.Instance.ResetCallReadyContext();

            CallReadyContext.Instance.CallType = uiEvent.callType;
            // A group call loads its member names from the database by group ID. An ad hoc call
            // gets an empty list. Any other call type is one-to-one, keyed by the contact MDN.
            if (uiEvent.callType == CallTypes.GROUP)
            {
                CallReadyContext.Instance.Name = uiEvent.m_strGroupName;
                CallReadyContext.Instance.ID = uiEvent.m_strGroupID;

                CallReadyContext.Instance.NameList = _intfModuleLoader.GetDBInterface().GetGroupMembersName(uiEvent.m_strGroupID);
            }
            else if (uiEvent.callType == CallTypes.ADHOC)
            {
                CallReadyContext.Instance.Name = uiEvent.m_strGroupName;
                CallReadyContext.Instance.ID = uiEvent.m_strGroupID;
                CallReadyContext.Instance.NameList = new ArrayList();
            }
            else
            {
                CallReadyContext.Instance.Name = uiEvent.m_strTalkerInfo;
                // NameList is null for one-to-one calls but an empty list for ad hoc calls, so
                // readers of NameList must allow for both.
                CallReadyContext.Instance.NameList = null;
                CallReadyContext.Instance.ID = uiEvent.m_strContactMDN;
            }

            // Source and IsReady are set last, once every other field has been filled.
            CallReadyContext.Instance.Source = MakeCallSource.eDispatcher;
            CallReadyContext.Instance.IsReady = true;

            postLoggertNotification(eLogMesssageType.eLogNotify, "CALL MANAGER >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>. Source-" + CallReadyContext.Instance.Source.ToString() + ", Type of call - " + CallReadyContext.Instance.CallType.ToString());
        }

        /// <summary>
        /// Follows the uninitialize request. Code 100 is ignored and 202 shows the in-progress
        /// text. Code 200 stops the progress display. Code 400 stops it and then force-exits. Any
        /// other code force-exits without stopping the progress display first.
        /// </summary>
        private void HandleUninitializeEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            switch (tUIEvent.m_strCode)
            {
                case "100":
                    break;
                case "202":
                    _progressManager.UpdateCommand(Command.eUnInitialize.ToString(), string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameUninitialize"), _resourceManager.GetString("txtGenericReqTrying")));
                    break;
                case "200":
                    _progressManager.StopShowingCommand(Command.eUnInitialize.ToString(), false);
                    _progressManager.StopProgressNotification();
                    break;

                case "400":
                    _progressManager.StopShowingCommand(Command.eUnInitialize.ToString(), false);
                    _progressManager.StopProgressNotification();
                    ForceExitApplication();
                    break;
                default:
                    ForceExitApplication();
                    break;
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Follows the logout request in the same way as uninitialize. Code 412 is ignored, 100 and
        /// 202 show trying text with different wording, and 200 stops the progress display. Code
        /// 400 stops it and force-exits, and any other code force-exits straight away.
        /// </summary>
        private void HandleLogOutEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            switch (tUIEvent.m_strCode)
            {
                case "412":
                    break;
                case "100":
                    _progressManager.UpdateCommand(Command.eLogout.ToString(), _resourceManager.GetString("txtLogoutTrying"));
                    break;
                case "202":
                    _progressManager.UpdateCommand(Command.eLogout.ToString(), string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameLogout"), _resourceManager.GetString("txtGenericReqTrying")));
                    break;
                case "200":
                    _progressManager.StopShowingCommand(Command.eLogout.ToString(), false);
                    break;
                case "400":
                    _progressManager.StopShowingCommand(Command.eLogout.ToString(), false);
                    ForceExitApplication();
                    break;
                default:
                    ForceExitApplication();
                    break;
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Refreshes the panel of active group calls that are not monitored, by passing the call to
        /// that form.
        /// </summary>
        public void UpdateNonMonitorView()
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _frmNonMonitoredActiveGroupCalls.UpdateNonMonitoredGroup();

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Handles the registration status of the track-app step. A 200 with UI_READY ends the
        /// progress display, and a 200 with any other status does nothing. Any other code sets
        /// _stopNotification, shows a failure message box and, if it returns OK, stops progress and
        /// closes the main window.
        /// </summary>
        private void HandleTrackAppEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            switch (tUIEvent.m_strCode)
            {
                case "200":
                    if (tUIEvent.m_strStatusString == "UI_READY")
                    {
                        _progressManager.StopShowingCommand(Command.eTrackApp.ToString(), true);
                    }
                    break;
                default:
                    _stopNotification = true;
                    if (MessageBox.Show(this, string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameRegistrationStatus"), _resourceManager.GetString("txtGenericFailed")), _resourceManager.GetString("txtMessageBoxCaptionTrackAppFailed"),
                                         MessageBoxButtons.OK, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        _progressManager.StopShowingCommand(Command.eTrackApp.ToString(), true);
                        _progressManager.StopProgressNotification();
                        Close();
                    }
                    break;
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Builds four map settings as key and value pairs, serializes them with _JSONCreation and
        /// hands the JSON to the map. The on-demand location bit is always sent as "true", because
        /// the bool is fixed and lower-cased. Any exception, such as a missing parameter, is logged
        /// as critical, and the map then gets none of the four settings.
        /// </summary>
        public void SetDynamicMapSettings()
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                AppSettingsReader appSettings = new AppSettingsReader();
                bool timeAccuracyBit = true;

                List<CMapTextSettings> MapDynamicSetting = new List<CMapTextSettings>();
                MapDynamicSetting.Add(new CMapTextSettings("Setting.OnDemandLocationBit", timeAccuracyBit.ToString().ToLower()));
                // Each of these three values is read from the database parameters by key and
                // turned into a string before it is serialized.
                MapDynamicSetting.Add(new CMapTextSettings("Setting.MaxContactAllowed", _intfModuleLoader.GetDBInterface().GetParamValue("ODLMAXSNAPSHOTCOUNT").ToString()));
                MapDynamicSetting.Add(new CMapTextSettings("Setting.Date", _intfModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT").ToString()));
                MapDynamicSetting.Add(new CMapTextSettings("Setting.Time", _intfModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT").ToString()));

                _frmMaps.SetDynamicMapSettings(_JSONCreation.Serialize(MapDynamicSetting.ToArray()));
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eLogCritical, ex.Message.ToString());
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Sets up the map in a fixed order: text and image localisation, license flag, language,
        /// colour and font settings, default location, dynamic settings, location types, default
        /// contact flag and map language. LoadMap comes last so the map starts with all of them in
        /// place. If any step throws, the rest are skipped and the error is logged as critical.
        /// </summary>
        public void mapInitialization()
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                _frmMaps.InternatinalizationMap(_strJsonMapTextSetting, _strJsonImageSetting);

                bool isGoogleLicCommercial = false;

                // The commercial flag is true only when the key exists and its value is "true" in
                // any letter case. For example, "True" enables it, while a missing key or "yes"
                // leaves it false.
                if (_localappConfiguration.AppSettings.Settings[MapIsCommercialKey] != null &&
                    _localappConfiguration.AppSettings.Settings[MapIsCommercialKey].Value.ToLower() == "true")
                {
                    isGoogleLicCommercial = true;
                }
                _frmMaps.SetGoogleCommercialLicense(isGoogleLicCommercial);

                _frmMaps.InitializeMapSettings(_mapLanguageSetting, _mapColorSetting, _mapFontSetting);
                _frmMaps.InitializeDefaultLocation(_mapsetting);
                // SetDynamicMapSettings catches its own errors, so a failure there does not stop
                // the steps below.
                SetDynamicMapSettings();
                // Three location types with codes 1, 2 and 3 and localised labels are serialized
                // to a JSON array for the map.
                MapLocationType[] maplocationtype = new MapLocationType[3];
                maplocationtype[0] = new MapLocationType { Type = 1, Desc = _resourceManager.GetString("txtGenericLocationTypeGPS") };
                maplocationtype[1] = new MapLocationType { Type = 2, Desc = _resourceManager.GetString("txtGenericLocationTypeCellInfo") };
                maplocationtype[2] = new MapLocationType { Type = 3, Desc = _resourceManager.GetString("txtGenericLocationTypeGPS") };

                _frmMaps.InitilizeMapLocationTypes(_JSONCreation.Serialize(maplocationtype));
                _frmMaps.SetDefaultContactFlag();
                _frmMaps.SetMapLanguage(GetMapLanguageCode());
                _frmMaps.LoadMap();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eLogCritical, ex.Message.ToString());
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Has three outcomes. If the map loaded and its details were fetched, group colours and
        /// contact data are sent. If the map did not load, the provider is marked down, its status
        /// image changed and the service check timer stopped. If the map loaded but the details
        /// were not fetched, nothing happens.
        /// </summary>
        public void SendColorsAndContactsToMapOnLoad()
        {
            if (_isMapsDetailsFetched && _frmMaps.LoadStatus == (int)GeoBootStatus.Loaded)
            {
                _frmMaps.SetMapGroupColors(_intfModuleLoader.GetDBInterface().GetMapColorSettingsFromDB());
                loadedMapLoadContactsGroupsStyles();
            }
            else if (_frmMaps.LoadStatus != (int)GeoBootStatus.Loaded)
            {
                _mapServiceStatus = false;
                picMapProviderStatus.Image = (Image)_resourceManager.GetObject("MapProviderStatusDown");
                _intfModuleLoader.StopMapServiceCheckTimer();
                postLoggertNotification(eLogMesssageType.eLogNotify, "Map Provider Status:: OFF");
            }
        }
        /// <summary>
        /// Fills the loaded map with data. Contacts are fetched fresh and cached in
        /// _strJSONContactInfo. Group IDs come from _strJSONGroupDetails, and map styles are
        /// applied after both are loaded. Each member entry is then added, followed by controls,
        /// default contacts and the last located members. Any exception is logged as critical and
        /// stops the steps that remain.
        /// </summary>
        public void loadedMapLoadContactsGroupsStyles()
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                _strJSONContactInfo = _intfModuleLoader.GetDBInterface().GetAllContactsJSon();

                // A null result from the database skips loading contacts. The same holds for null
                // group details below.
                if (_strJSONContactInfo != null)
                {
                    _frmMaps.LoadContactsDetails(_strJSONContactInfo);
                }

                if (_strJSONGroupDetails != null)
                {
                    _frmMaps.LoadGroupIds(_strJSONGroupDetails);
                }
                _frmMaps.InitializeMap(_strJsonMapStyles);

                // Each entry of _arListJSONGroupMemberDetail is cast to string and logged before
                // it is handed to the map. An entry that is not a string throws and ends the
                // method in the catch below.
                for (int memberDetails = 0; memberDetails < _arListJSONGroupMemberDetail.Count; memberDetails++)
                {
                    postLoggertNotification(eLogMesssageType.eLogNotify, (string)_arListJSONGroupMemberDetail[memberDetails]);
                    _frmMaps.PopulateGroupMembers((string)_arListJSONGroupMemberDetail[memberDetails]);
                }
                _frmMaps.LoadMapControls();

                _frmMaps.LoadDefaultContactsOnMap();

                string strJsonGeoLastMapMember = _JSONCreation.Serialize(_intfModuleLoader.GetDBInterface().GetLastMapMembers());
                string strJsonGeoLastMapGroupMember = _JSONCreation.Serialize(_intfModuleLoader.GetDBInterface().GetLastMapLocatedGroups());

                // Locating is skipped only when both serialized strings are null. Otherwise both
                // strings are passed together, even if one of them is null.
                if (strJsonGeoLastMapMember != null || strJsonGeoLastMapGroupMember != null)
                {
                    _frmMaps.LocateLastSavedMapMemberDetails(strJsonGeoLastMapMember, strJsonGeoLastMapGroupMember);
                }

                postLoggertNotification(eLogMesssageType.eLogNotify, "lastMapMember:: " + strJsonGeoLastMapMember);
                postLoggertNotification(eLogMesssageType.eLogNotify, "lastMapGroups::" + strJsonGeoLastMapGroupMember);
                strJsonGeoLastMapMember = string.Empty;

                // The last on-demand located members are sent as the JSON string from the
                // database, with no null check.
                string strJsonOnDemandLastMapMember = _intfModuleLoader.GetDBInterface().LastOndemandLocatedMembersInfo();
                _frmMaps.MapOnDemandShowLastLocated(strJsonOnDemandLastMapMember);
                postLoggertNotification(eLogMesssageType.eLogNotify, "lastOnDemandMapMember::" + strJsonOnDemandLastMapMember);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eLogCritical, ex.ToString());
            }
            postLoggertNotification(eLogMesssageType.eLogNotify, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs once the map reports its load result. The radius type is set only on a loaded map.
        /// SendColorsAndContactsToMapOnLoad then decides between sending data and marking the
        /// provider down. Any exception is logged as critical.
        /// </summary>
        public void mapLoadNotification()
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                if (_frmMaps.LoadStatus == (int)GeoBootStatus.Loaded)
                {
                    _frmMaps.SetMapRadiusType();
                }

                // When the map did not load, this call marks the provider as down. Otherwise the
                // lines after it set the status to up and show the up image.
                SendColorsAndContactsToMapOnLoad();

                // The status image is centred in every case, but it switches to the up image only
                // when the map loaded. Otherwise it keeps the down image set by
                // SendColorsAndContactsToMapOnLoad.
                picMapProviderStatus.SizeMode = PictureBoxSizeMode.CenterImage;
                if (_frmMaps.LoadStatus == (int)GeoBootStatus.Loaded)
                {
                    _mapServiceStatus = true;
                    picMapProviderStatus.Image = (Image)_resourceManager.GetObject("MapProviderStatus");
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.eLogCritical, ex.ToString());
            }

            postLoggertNotification(eLogMesssageType.eLogNotify, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        private void HandleSubscriberConfiguration(CUIEvent tUIEvent)
        {

        }

        /// <summary>
        /// Runs when registration succeeds. It is ignored while a re-login is in progress. The
        /// first success loads alerts, map checks, ad hoc groups, logs, settings, devices,
        /// notifications and non-monitored groups. It then enables the controls and sets
        /// _isAllRegSuccess. Later successes only reload the monitored groups and set
        /// reLoginRegSuccess. Any exception is logged, shown as critical and closes the main
        /// window.
        /// </summary>
        private void HandleRegAllEvent()
        {
            postLoggertNotification(eLogMesssageType.eLogNotify, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                if (reLoginInProgress)
                {
                    postLoggertNotification(eLogMesssageType.eLogNotice, "Ignoring event since reg success is received before relogin's data_init is sent");
                    return;
                }

                if (!_isAllRegSuccess)
                {
                    _frmAlerts.SetUpAlertsDataGrid(_intfModuleLoader.GetDBInterface().GetIPAPendingDataTable());
                    // The map service check timer starts only if the map script loaded. Otherwise
                    // a map-load-failure audit entry is written with the message from the audit
                    // details.
                    if (_frmMaps.ScriptStatus == (int)GeoScriptStatus.Loaded)
                    {
                        _intfModuleLoader.StartMapServiceCheckTimer();
                    }
                    else
                    {
                        string strGeoAudit = string.Format(_intfModuleLoader.GetAuditDetails()[AuditCommands.eMapLoadFail].Message);
                        _intfModuleLoader.GetUIInterface().SetAuditParameters(AuditCommands.eMapLoadFail, strGeoAudit);
                    }
                    _frmContactsGroups.PopulateAdhocGroupsAndMembers(_intfModuleLoader.GetDBInterface().GetAdhocGroups());
                    _frmCallLogs.setCallLogs();
                    _frmCallLogs.setAlertLogs();
                    _frmCallLogs.setAuditLogs();
                    _frmSettings.SetSettings();
                    InitializeDevices();
                    InitializeTaskBarNotification();
                    _frmNonMonitoredActiveGroupCalls.PopulateNonMonitoredGroups(_intfModuleLoader.GetDBInterface().GetCallNotificationsInfo(), _intfModuleLoader.GetDBInterface().GetMonitredList());

                    _frmContactsGroups.EnableControls();
                    _frmCallControl.EnableControls();
                    BackupActivationFiles();
                    // The flag is set only after every step above has succeeded, so the full load
                    // runs once per session. An exception before this point goes to the catch,
                    // which closes the window.
                    _isAllRegSuccess = true;
                }
                else
                {
                    _tgsGroup.PopulateAllMonitorGroups();
                    reLoginRegSuccess = true;
                }
                if (IsTGSFeatureEnabled)
                {
                    _progressManager.StopShowingCommand(Command.eTrackApp.ToString(), false);
                }
                else
                {
                    _progressManager.StopShowingCommand(Command.eTrackApp.ToString(), false);
                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.eLogCritical, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + e.ToString());
                ExceptionManager.Instance.Display(e.ToString(), e, FormDisplayType.Critical);
                _progressManager.StopProgressNotification();
                Close();
            }
            postLoggertNotification(eLogMesssageType.eLogNotify, " EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Refreshes the ad hoc group members after a local group is deleted. The event's own data
        /// is not read.
        /// </summary>
        private void HandleLocalGroupDeleted(CUIEvent cUIEvent)
        {
            _frmContactsGroups.Refresh_AdhocMembers();
        }
    }

}
