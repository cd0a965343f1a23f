using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using Dispatcher.Exception;
using WeifenLuo.WinFormsUI.Docking;
using System.Net.NetworkInformation;
using ColorPicker;
using ModuleLoader;
using Dispatcher_Queue;
using DravaVel;
using System.Drawing;
using System.Reflection;
using System.Collections;
using CommonInterfaceInfrastructure;
using System.CodeDom.Compiler;
using System.Resources;
using System.Xml.Serialization;
using Microsoft.Win32;
using DeviceMonitor;

namespace DispatcherUI
{
    /// <summary>
    /// Summary description for DispatcherMainUI.
    /// </summary>
    public partial class DispatcherMainUI : System.Windows.Forms.Form, DravaVel.IUIInterface
    {
        /// <summary>
        /// Re-arms call-ready mode after a call, but only while CallReadyContext reports IsReady.
        /// It posts the same empty call-ready request that MoveToCallReadyState uses, and then
        /// refreshes the call control window.
        /// </summary>
        private void MoveBackToCallReadyState()
        {
            if (CallReadyContext.Instance.IsReady)
            {
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                engineMessage.m_strMessage = string.Empty;
                // The call-ready request carries no data, so m_strMessage is set to an empty
                // string rather than left unset.
                PostEngineNotification(Command.COMMAND_USER_CALLREADY_REQUEST, engineMessage);
                _frmCallControl.HandleCallReadyStateInformation();
                postLoggertNotification(eLogMesssageType.eLogLevelInfo, "Moving back to call ready state.");
            }
        }

        /// <summary>
        /// Entry point for a call request. When CallReadyContext says a ready state is required,
        /// the details are not used here: the engine is asked to enter call-ready mode and the call
        /// control window is updated. Otherwise the call is placed at once through MakeCall with
        /// the given details.
        /// </summary>
        public void MoveToCallReadyState(CallReqDetails callReqDetails)
        {
            if (CallReadyContext.Instance.IsReadyStateRequired)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelInfo, "Moving to call ready state.");
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                engineMessage.m_strMessage = string.Empty;
                PostEngineNotification(Command.COMMAND_USER_CALLREADY_REQUEST, engineMessage);
                _frmCallControl.HandleCallReadyStateInformation();
            }
            else
            {
                // Passing the details means MakeCall takes its explicit-request branch and does
                // not read CallReadyContext.
                MakeCall(callReqDetails);
            }
        }

        /// <summary>
        /// Places a call from one of two sources. When details are given, only a
        /// JoinGroupCallReqDetails is acted on, and any other subtype does nothing. When no details
        /// are given, as from CallControlProcess, the call type and targets are read from
        /// CallReadyContext.
        /// </summary>
        private void MakeCall(CallReqDetails callReqDetails = null)
        {
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            if (callReqDetails != null)
            {
                if (callReqDetails is JoinGroupCallReqDetails)
                {
                   JoinGroupCallReqDetails joinCallDetails = callReqDetails as JoinGroupCallReqDetails;
                   // A join request skips the call-ready step, so the call control window is told
                   // to bypass that state before the join is sent.
                   _frmCallControl.HandleByPassCallReadyState();
                   JoinGroupCall(joinCallDetails.SessionID, joinCallDetails.ID, joinCallDetails.NameList);
                   TGSCallEvent tgsEvent = new ModuleLoader.TGSCallEvent();
                   tgsEvent.m_strGroupID = joinCallDetails.ID;
                   tgsEvent.CallType = ModuleLoader.CallTypes.BROADCAST_CALL_INDIVIDUAL;
                   tgsEvent.Source = joinCallDetails.SourceID;
                   // After the join request is queued, the group is moved to NotMonitored in the
                   // group view. The event sent with it is tagged BROADCAST_CALL_INDIVIDUAL and
                   // uses the request's source ID.
                   _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.NotMonitored, tgsEvent);
                }
            }
            else
            {
                switch (CallReadyContext.Instance.CallType)
                {
                    case ModuleLoader.CallTypes.INDIVIDUAL_CALL:
                        {
                            // The individual-call target name comes from one of two places. When
                            // Name is null or empty, the NameList is passed to the ArrayList
                            // overload, which then requires at least one entry. Otherwise the
                            // single Name goes to the overload that takes a string.
                            if (string.IsNullOrEmpty(CallReadyContext.Instance.Name))
                            {
                                MakeOneToOneCall(CallReadyContext.Instance.ID, CallReadyContext.Instance.NameList);
                            }
                            else
                            {
                                MakeOneToOneCall(CallReadyContext.Instance.ID, CallReadyContext.Instance.Name);
                            }
                            break;
                        }
                    case ModuleLoader.CallTypes.ADHOC_CALL:
                        {
                            MakeAdhocCall(CallReadyContext.Instance.MdnList, CallReadyContext.Instance.NameList);
                            break;
                        }
                    // Group calls and individual broadcast calls share this branch. In both cases
                    // the monitor-group event is tagged GROUP_CALL, and the group is taken off
                    // monitoring before MakeGroupCall runs.
                    case ModuleLoader.CallTypes.GROUP_CALL:
                    case ModuleLoader.CallTypes.BROADCAST_CALL_INDIVIDUAL:
                        {
                            TGSCallEvent tgsEvent = new ModuleLoader.TGSCallEvent();
                            tgsEvent.m_strGroupID = CallReadyContext.Instance.ID;
                            tgsEvent.CallType = ModuleLoader.CallTypes.GROUP_CALL;
                            tgsEvent.Source = CallReadyContext.Instance.Source;
                            _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.NotMonitored, tgsEvent);
                            MakeGroupCall(CallReadyContext.Instance.ID, CallReadyContext.Instance.NameList, CallReadyContext.Instance.Name);
                            break;
                        }
                    case ModuleLoader.CallTypes.BROADCAST_CALL_GROUP:
                        {
                            MakeBroadcastCall(CallReadyContext.Instance.ID, CallReadyContext.Instance.Name);
                            break;
                        }
                    default: break;
                }
            }

            postLoggertNotification(eLogMesssageType.eLogLevelDebug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Requests a broadcast to a group. Returns -1 only when MakeCallValidation fails. After a
        /// caught exception it still returns 0, once the exception has been logged and shown.
        /// </summary>
        private int MakeBroadcastCall(string groupID, string groupName)
        {
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (MakeCallValidation(_resourceManager.GetString("txtUnableToMakeCall")) == -1)
                {
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                _frmCallLogs.StopPlaying();
                _frmCallControl.SetCallType((int)CallTypes.BROADCAST_CALL_GROUP);
                // A broadcast has no tracked participants, so the call control window gets a new
                // empty list instead of a list of names.
                _frmCallControl.setParticpantList(new ArrayList());
                UpdateCallStatusToInitiated();
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                engineMessage.m_strGroupID = groupID;
                engineMessage.m_strName = groupName;
                Disp_QueueMessage engineMessageInfo = new Disp_QueueMessage();
                engineMessageInfo.QueueMessageFormat.Label = "EngineNotification";
                // AppSpecific carries the command code that selects the engine operation. The
                // CEngineLayerMessage in Body carries the group ID and name.
                engineMessageInfo.QueueMessageFormat.AppSpecific = (int)Command.COMMAND_USER_BROADCAST_GROUP_REQUEST;
                engineMessageInfo.QueueMessageFormat.Body = engineMessage;
                _engineSenderWrapper.SendMessage(engineMessageInfo);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Requests a one-to-one call to strMDN. Only the first entry of arrayListName is sent as
        /// the callee name. A null or empty list returns -1 before any UI state changes, and it
        /// logs at debug level without an EXIT trace.
        /// </summary>
        public int MakeOneToOneCall(string strMDN, System.Collections.ArrayList arrayListName)
        {
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (MakeCallValidation(_resourceManager.GetString("txtUnableToMakeCall")) == -1)
                {
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                // This check comes after MakeCallValidation, so a failed validation still wins and
                // shows its own "unable to make call" handling first.
                if (arrayListName == null || arrayListName.Count < 1)
                {
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, " arrayList Name is null or empty while making call One to One for MDN : " + strMDN);
                    return -1;
                }
                _frmCallLogs.StopPlaying();
                _frmCallControl.SetCallType((int)CallTypes.INDIVIDUAL_CALL);
                UpdateCallStatusToInitiated();
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                // ToString on element 0 turns whatever object the list holds into the callee name.
                // Later entries are ignored, so a list of ["Alice", "Bob"] sends only "Alice".
                engineMessage.m_strName = arrayListName[0].ToString();
                engineMessage.m_strMDN = strMDN;
                Disp_QueueMessage engineMessageInfo = new Disp_QueueMessage();
                engineMessageInfo.QueueMessageFormat.Label = "EngineNotification";
                engineMessageInfo.QueueMessageFormat.AppSpecific = (int)Command.COMMAND_USER_UNIT_CALL_REQUEST;
                engineMessageInfo.QueueMessageFormat.Body = engineMessage;
                _engineSenderWrapper.SendMessage(engineMessageInfo);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Requests a group call. The display name and participant names come from the caller, and
        /// the member URIs are looked up by group ID through the database interface. It returns -1
        /// only on failed validation, and 0 otherwise, including after a caught exception.
        /// </summary>
        public int MakeGroupCall(string strGroupID, ArrayList arrayListName, string displayName)
        {
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (MakeCallValidation(_resourceManager.GetString("txtUnableToMakeCall")) == -1)
                {
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                _frmCallLogs.StopPlaying();
                int monitorState = _intfModuleLoader.GetDBInterface().IsGroupMonitored(strGroupID);
                // The participant list and call type are set on the call control window before the
                // status changes to initiated, so the window already shows the right call kind
                // when the status updates.
                _frmCallControl.setParticpantList(arrayListName);
                _frmCallControl.SetCallType((int)CallTypes.GROUP_CALL);
                UpdateCallStatusToInitiated();
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                engineMessage.m_strGroupID = strGroupID;
                engineMessage.m_arrayTerminatingName = arrayListName;
                engineMessage.m_arrayTerminatingMDNS = _intfModuleLoader.GetDBInterface().GetGroupMembersUri(strGroupID);
                engineMessage.m_strGroupName = displayName;
                // When the database returns no member list for the group, the terminating list is
                // replaced with one that holds only this dispatcher's own MDN, so the engine never
                // receives a null list.
                if (engineMessage.m_arrayTerminatingMDNS == null)
                {
                    engineMessage.m_arrayTerminatingMDNS = new ArrayList();
                    engineMessage.m_arrayTerminatingMDNS.Add(_dispatcherMdn);
                }
                Disp_QueueMessage engineMessageInfo = new Disp_QueueMessage();
                engineMessageInfo.QueueMessageFormat.Label = "EngineNotification";
                engineMessageInfo.QueueMessageFormat.AppSpecific = (int)Command.COMMAND_USER_GROUP_CALL_REQUEST;
                engineMessageInfo.QueueMessageFormat.Body = engineMessage;
                _engineSenderWrapper.SendMessage(engineMessageInfo);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Requests an ad hoc call to a set of MDNs. Unlike the other make-call methods, result
        /// starts at -1 and becomes 0 only after the request is queued. A failed size check or a
        /// caught exception therefore returns -1.
        /// </summary>
        public int MakeAdhocCall(System.Collections.ArrayList arrayTerminatingMDNs, ArrayList arrayListName)
        {
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int result = -1;
            try
            {
                if (MakeCallValidation(_resourceManager.GetString("txtUnableToMakeCall")) == -1)
                {
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                // A null arrayTerminatingMDNs throws here on Count. The catch below handles it, so
                // the method returns -1 without changing any UI state.
                if (AdhocCallValidation(arrayTerminatingMDNs.Count))
                {
                    _frmCallLogs.StopPlaying();
                    _frmCallControl.setParticpantList(arrayListName);
                    _frmCallControl.SetCallType((int)CallTypes.ADHOC_CALL);
                    UpdateCallStatusToInitiated();
                    ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                    engineMessage.m_arrayTerminatingMDNS = arrayTerminatingMDNs;
                    engineMessage.m_arrayTerminatingName = arrayListName;
                    Disp_QueueMessage engineMessageInfo = new Disp_QueueMessage();
                    engineMessageInfo.QueueMessageFormat.Label = "EngineNotification";
                    engineMessageInfo.QueueMessageFormat.AppSpecific = (int)Command.COMMAND_USER_ADHOC_CALL_REQUEST;
                    engineMessageInfo.QueueMessageFormat.Body = engineMessage;
                    _engineSenderWrapper.SendMessage(engineMessageInfo);
                    result = 0;
                }
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return result;
        }

        /// <summary>
        /// Checks the member count for an ad hoc call. On failure it tells the contacts window why,
        /// through CallFailedAdhocMaxMemLimitReached, and returns false. An exception, for example
        /// while reading the engine's maximum, is logged only and also yields false.
        /// </summary>
        public bool AdhocCallValidation(int count)
        {
            bool result = false;
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "Adhoc call validation -> Number Of Contacts = " + count + ", Source = " + CallReadyContext.Instance.Source.ToString());
            try
            {
                // At least two terminating numbers are needed. With an engine maximum of 10, a
                // count of 1 fails as InsufficentMembers, 11 fails as MembersLimitExceeded, and 2
                // through 10 pass.
                if (count <= 1)
                {
                    _frmContactsGroups.CallFailedAdhocMaxMemLimitReached((int)CallFailedReason.InsufficentMembers);
                }
                else if (count > _intfModuleLoader.GetEngineInterface().GetMaxAdhocGroupSize())
                {
                    _frmContactsGroups.CallFailedAdhocMaxMemLimitReached((int)CallFailedReason.MembersLimitExceeded);
                }
                else
                {
                    result = true;
                }
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
            }
            postLoggertNotification(eLogMesssageType.eLogLevelInfo, "Adhoc call validation status :" + result.ToString());
            return result;
        }

        /// <summary>
        /// Joins an existing group session by session ID and group ID. It uses the "unable to join
        /// call" text for validation. Unlike the make-call methods, it does not call
        /// UpdateCallStatusToInitiated. It returns -1 only when validation fails.
        /// </summary>
        public int JoinGroupCall(string strSessionID, string strGroupID, ArrayList arrayListName)
        {
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (MakeCallValidation(_resourceManager.GetString("txtUnableToJoinCall")) == -1)
                {
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                _frmCallLogs.StopPlaying();
                _frmCallControl.setParticpantList(arrayListName);
                _frmCallControl.SetCallType((int)CallTypes.GROUP_CALL);
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                engineMessage.m_strSessionID = strSessionID;
                engineMessage.m_strGroupID = strGroupID;
                engineMessage.m_arrayTerminatingName = arrayListName;
                // Member URIs are fetched from the database for the group ID. No fallback is
                // applied here, so a null lookup is sent to the engine as null.
                engineMessage.m_arrayTerminatingMDNS = _intfModuleLoader.GetDBInterface().GetGroupMembersUri(strGroupID);
                Disp_QueueMessage engineMessageInfo = new Disp_QueueMessage();
                engineMessageInfo.QueueMessageFormat.Label = "EngineNotification";
                engineMessageInfo.QueueMessageFormat.AppSpecific = (int)Command.COMMAND_USER_JOIN_GROUP_CALL_REQUEST;
                engineMessageInfo.QueueMessageFormat.Body = engineMessage;
                _engineSenderWrapper.SendMessage(engineMessageInfo);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Asks the engine to start recording a call. The call ID travels in m_strMessage, and the
        /// recording type goes in its own field on the message object.
        /// </summary>
        public void StartRecord(string strCallID,int recordingType)
        {
            try
            {
                ModuleLoader.CEngineLayerMessage engineMessage = new ModuleLoader.CEngineLayerMessage();
                engineMessage.m_strMessage = strCallID;
                engineMessage.RecordingType = recordingType;
                PostEngineNotification(Command.COMMAND_USER_START_RECORD_REQUEST, engineMessage);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
        }

        /// <summary>
        /// Asks the engine to stop recording. Only the call ID string is passed, through the
        /// postEngineNotification overload that takes a string.
        /// </summary>
        public void StopRecord(string strCallID)
        {
            try
            {
                postEngineNotification(Command.COMMAND_USER_STOP_RECORD_REQUEST, strCallID);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
        }

        /// <summary>
        /// Asks the engine to end the call with this ID. Any exception is logged and shown instead
        /// of being thrown to the caller.
        /// </summary>
        public void EndCall(string strCallID)
        {
            try
            {
                postEngineNotification(Command.COMMAND_USER_END_CALL_REQUEST, strCallID);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
        }

        /// <summary>
        /// Sends a floor release for the given call ID directly. It does not set
        /// StateOfCall.RequestType, which FloorChangeRequest does set.
        /// </summary>
        public void ReleaseFloor(string strCallID)
        {
            try
            {
                postEngineNotification(Command.COMMAND_FLOOR_RELEASED_REQUEST, strCallID);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
        }

        /// <summary>
        /// Sends a floor-taken request for the given call ID. A failure here is shown through
        /// ExceptionManager but is not written to the logger.
        /// </summary>
        public void AcquireFloor(string strCallID)
        {
            try
            {
                postEngineNotification(Command.COMMAND_FLOOR_TAKEN_REQUEST, strCallID);
            }
            catch (System.Exception ax)
            {
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);

            }
        }

        /// <summary>
        /// Returns the shared current-call record from CallContext. It returns null only when
        /// reading it throws.
        /// </summary>
        public DravaVel.CurrentCallInfo GetCurrentCallInfo()
        {
            try
            {
                return CallContext.Instance.CurrentCallInformation;
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            return null;
        }

        /// <summary>
        /// Forwards to the engine interface for the dispatcher's name. It returns null after a
        /// logged and displayed exception.
        /// </summary>
        public string GetDispatcherName()
        {
            try
            {
                return _intfModuleLoader.GetEngineInterface().GetDispatcherName();
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
            return null;
        }

        /// <summary>
        /// Shows the map connectivity tooltip over the status picture, choosing the "up" or "down"
        /// text from _mapServiceStatus.
        /// </summary>
        private void btnMapProviderStatus_MouseHover(object sender, System.EventArgs e)
        {
            if (_mapServiceStatus == true)
                toolTipMainWindow.Show(_resourceManager.GetString("ToolTipMapConnectivity"), picMapProviderStatus);
            else
            {
                toolTipMainWindow.Show(_resourceManager.GetString("ToolTipMapConnectivityDown"), picMapProviderStatus);
            }
        }

        /// <summary>
        /// Builds an audit record stamped with the dispatcher ID and the current time in UTC. It is
        /// queued to the database sender, not the engine sender, under the DBTransportMessage label
        /// with the insert-audit command.
        /// </summary>
        public void postAuditMessage(string strActionStatus, string strMessage, long nTransactionKey, string strStatus)
        {
            try
            {
                ModuleLoader.CAuditDBMessage cAuditDBMessage = new ModuleLoader.CAuditDBMessage();
                cAuditDBMessage.m_nDispatcherID = _intfModuleLoader.GetEngineInterface().GetDispatcherID();
                // DateTime.Now is converted with ToUniversalTime, so audit timestamps do not
                // depend on the workstation's time zone.
                cAuditDBMessage.m_byteTimeStamp = System.DateTime.Now.ToUniversalTime();
                cAuditDBMessage.m_nTransactionKey = nTransactionKey;
                cAuditDBMessage.m_strStatus = strStatus;
                cAuditDBMessage.m_strMessage = strMessage;
                cAuditDBMessage.m_strActionStatus = strActionStatus;
                Disp_QueueMessage dispMsg = new Disp_QueueMessage();
                dispMsg.QueueMessageFormat.Label = "DBTransportMessage";
                dispMsg.QueueMessageFormat.AppSpecific = (int)ModuleLoader.Command.COMMAND_INSERT_AUDIT_INFO;
                dispMsg.QueueMessageFormat.Body = cAuditDBMessage;
                _dbSenderWrapper.SendMessage(dispMsg);
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
        }

        /// <summary>
        /// Returns the module loader that CModuleLoader.GetModuleLoader provides. On an exception
        /// it logs without displaying and returns null.
        /// </summary>
        public ModuleLoader.IModuleLoader GetModuleLoader()
        {
            try
            {
                return CModuleLoader.GetModuleLoader();
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
            }
            return null;
        }

        private void DispatcherMainUI_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void DispatcherMainUI_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Pushes one pair of fonts to the whole UI. The header font goes to the dock panel and the
        /// generic font goes to the presence combo box. Each docked child window gets both fonts
        /// through its ApplyFontSettings. It always returns 0.
        /// </summary>
        public int SetFont(System.Drawing.Font tHeaderFont, System.Drawing.Font tGenericFontFamily)
        {
            dockPanelMainController.Font = tHeaderFont;
            imgCmbBoxDispatcherPresence.Font = tGenericFontFamily;
            _frmAlerts.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _frmCallControl.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _frmCallLogs.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _frmContactsGroups.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _frmMaps.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _tgsGroup.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _frmNonMonitoredActiveGroupCalls.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            _frmSettings.ApplyFontSettings(tHeaderFont, tGenericFontFamily);
            return 0;
        }

        /// <summary>
        /// Same tooltip choice as btnMapProviderStatus_MouseHover for the status picture, except
        /// that a failure is logged instead of thrown.
        /// </summary>
        private void picMapProviderStatus_MouseHover(object sender, System.EventArgs e)
        {
            try
            {
                if (_mapServiceStatus == true)
                    toolTipMainWindow.Show(_resourceManager.GetString("ToolTipMapConnectivity"), picMapProviderStatus);
                else
                {
                    toolTipMainWindow.Show(_resourceManager.GetString("ToolTipMapConnectivityDown"), picMapProviderStatus);
                }
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
            }
        }

        /// <summary>
        /// Reapplies the date format to the alerts and call logs windows, then refreshes the
        /// dynamic map settings.
        /// </summary>
        public void ResetDateFormat()
        {
            _frmAlerts.ResetAlertDateFormat();
            _frmCallLogs.ResetLogsDateFormat();
            SetDynamicMapSettings();
        }

        /// <summary>
        /// Reapplies the time format to the alerts and call logs windows, then refreshes the
        /// dynamic map settings, matching ResetDateFormat.
        /// </summary>
        public void ResetTimeFormat()
        {
            _frmAlerts.ResetAlertTimeFormat();
            _frmCallLogs.ResetLogsTimeFormat();
            SetDynamicMapSettings();
        }

        /// <summary>
        /// Turns a floor command into an engine request for the current call. Only the released and
        /// taken commands are handled, and any other command does nothing. StateOfCall.RequestType
        /// is recorded before posting, so the pending request type is set by the time the request
        /// is sent.
        /// </summary>
        public void FloorChangeRequest(ModuleLoader.Command FloorCommand)
        {
            try
            {
                if (FloorCommand == ModuleLoader.Command.COMMAND_FLOOR_RELEASED_REQUEST)
                {
                    StateOfCall.Instance.RequestType = ModuleLoader.Command.COMMAND_FLOOR_RELEASED_REQUEST;
                    // The call ID is always taken from CallContext's current call information
                    // rather than from a parameter. This method therefore acts on whichever call
                    // is currently stored.
                    postEngineNotification(ModuleLoader.Command.COMMAND_FLOOR_RELEASED_REQUEST, CallContext.Instance.CurrentCallInformation.CallID);
                }
                else if (FloorCommand == ModuleLoader.Command.COMMAND_FLOOR_TAKEN_REQUEST)
                {
                    StateOfCall.Instance.RequestType = ModuleLoader.Command.COMMAND_FLOOR_TAKEN_REQUEST;
                    postEngineNotification(ModuleLoader.Command.COMMAND_FLOOR_TAKEN_REQUEST, CallContext.Instance.CurrentCallInformation.CallID);
                }
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
                ExceptionManager.Instance.Display(ax.Message, ax, FormDisplayType.RootParent);
            }
        }
        /// <summary>
        /// Copies the call, group and session IDs from an engine UI event into the shared
        /// current-call record, along with the given status. FloorGrantedCounter is left unchanged
        /// here.
        /// </summary>
        public void SetCallInfo(ModuleLoader.CUIEvent tUIEvent, int callStatus)
        {
            try
            {
                CallContext.Instance.CurrentCallInformation.CallStatus = callStatus;
                CallContext.Instance.CurrentCallInformation.CallID = tUIEvent.m_strCallID;
                CallContext.Instance.CurrentCallInformation.GroupID = tUIEvent.m_strGroupID;
                CallContext.Instance.CurrentCallInformation.SessionID = tUIEvent.m_strSessionID;
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
            }
        }

        /// <summary>
        /// Clears the shared current-call record back to status 0 with empty IDs, and also zeroes
        /// FloorGrantedCounter. Status 0 is the value CallControlProcess treats as "no call" and
        /// uses to decide whether to start a new call.
        /// </summary>
        public void ReSetCallInfo()
        {
            try
            {
                CallContext.Instance.CurrentCallInformation.CallStatus = 0;
                CallContext.Instance.CurrentCallInformation.CallID = "";
                CallContext.Instance.CurrentCallInformation.GroupID = "";
                CallContext.Instance.CurrentCallInformation.SessionID = "";
                CallContext.Instance.CurrentCallInformation.FloorGrantedCounter = 0;
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, ax.ToString());
            }
        }

        /// <summary>
        /// Stores the call state in the StateOfCall singleton without any checks or notifications.
        /// </summary>
        public void SetCallState(DravaVel.CallState callStateParam)
        {
            StateOfCall.Instance.CallState = callStateParam;
        }

        /// <summary>
        /// Handles a state change from a call-initiating accessory. lockCallProcess serialises
        /// calls to this method, so two device events cannot start a call or change the floor at
        /// the same time. The finally block releases the lock on every path, including the early
        /// returns inside the try.
        /// </summary>
        public void CallControlProcess(DravaVel.CallInitiatingDevices currentRequestingDevice)
        {
            Monitor.Enter(lockCallProcess);
            try
            {
                postLoggertNotification(eLogMesssageType.eLogLevelInfo, "CALL CONTROL >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>" + CallReadyContext.Instance.IsReady.ToString());
                // The requesting device is stored in the divice field before any checks, so it is
                // updated even when the method returns early.
                divice = currentRequestingDevice;
                // When call-ready mode is off and no call exists (status 0), device presses are
                // ignored. Statuses 1 and 2 continue even when not ready, so floor control still
                // works during a call.
                if (!CallReadyContext.Instance.IsReady && CallContext.Instance.CurrentCallInformation.CallStatus == 0)
                {
                    return;
                }
                if (CallContext.Instance.CurrentCallInformation.CallStatus == 2 || CallContext.Instance.CurrentCallInformation.CallStatus == 1)
                {
                    // While the floor is held, an Occupied event is ignored. A Released or Idle
                    // event releases the floor only when it comes from the device whose VID_PID
                    // matches CallContext.Key. For example, a second headset going idle leaves the
                    // floor with the first one.
                    if (CallContext.Instance.FloorTaken == true)
                    {
                        if (currentRequestingDevice.StateofDevice == DravaVel.DeviceState.Occupied)
                        {
                            return;
                        }
                        else if ((currentRequestingDevice.StateofDevice == DravaVel.DeviceState.Released || currentRequestingDevice.StateofDevice == DravaVel.DeviceState.Idle) && CallContext.Instance.Key == currentRequestingDevice.VID_PID)
                        {
                            FloorChangeRequest(ModuleLoader.Command.COMMAND_FLOOR_RELEASED_REQUEST);
                        }
                    }
                    else if (currentRequestingDevice.StateofDevice == DravaVel.DeviceState.Occupied)
                    {
                        // The device context is recorded before the floor is requested, which
                        // makes this device's VID_PID the key that a later release must match.
                        CallContext.Instance.SetCallContext(currentRequestingDevice.AccessoryType, currentRequestingDevice.DeviceName, currentRequestingDevice.VID_PID);
                        FloorChangeRequest(ModuleLoader.Command.COMMAND_FLOOR_TAKEN_REQUEST);
                    }
                }
                else if (CallContext.Instance.CurrentCallInformation.CallStatus == 0)
                {
                    // With no active call (status 0), only an Occupied event starts a call.
                    // MakeCall is called without details, so the target comes from
                    // CallReadyContext.
                    if (currentRequestingDevice.StateofDevice == DravaVel.DeviceState.Occupied)
                    {
                        postLoggertNotification(eLogMesssageType.eLogLevelDebug, string.Format("DEVICE LOG UI >>> Trying to Make Call Current Accessory : {0} Call Status: {1}  Device State {2} ", CallContext.Instance.AccessoryType.ToString(), CallContext.Instance.CurrentCallInformation.CallStatus, currentRequestingDevice.StateofDevice.ToString()));
                        CallContext.Instance.SetCallContext(currentRequestingDevice.AccessoryType, currentRequestingDevice.DeviceName, currentRequestingDevice.VID_PID);
                        MakeCall();
                    }
                    postLoggertNotification(eLogMesssageType.eLogLevelDebug, "Device Eventhandler Exit");
                }
            }
            catch (System.Exception ax)
            {
                postLoggertNotification(eLogMesssageType.eLogLevelError, "Device Log" + ax.ToString());
            }
            finally
            {
                Monitor.Exit(lockCallProcess);
            }
        }

        /// <summary>
        /// Matches a device key against the VID_PID of the current input and output audio devices.
        /// Both sides are lower-cased, so "ABCD" and "abcd" count as the same device.
        /// </summary>
        private static bool ComparingAudionPTT(DravaVel.CallInitiatingDevices currentRequestingDevice)
        {
            string key = currentRequestingDevice.Key.ToLower();
            if (CallContext.Instance.InputAudioContext.VID_PID.ToLower() == key || CallContext.Instance.OutputAudioContext.VID_PID.ToLower() == key)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Background worker loop that never exits. It takes one queued device event per pass and
        /// sleeps 500 ms whenever the queue is empty. An exception is displayed and logged, and
        /// then the loop goes on, so one bad event does not stop later ones.
        /// </summary>
        private void deviceBackgroundWorker_DoWork(System.Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (true)
            {
                try
                {
                    if (_deviceEventQueue.Count > 0)
                    {
                        postLoggertNotification(eLogMesssageType.eLogLevelInfo, "DEVICE LOG UI >>> DEVICE NOTIFICATION CHANGED ARRIVED IN BACKGROUND WORKER.");
                        EventArgs args;
                        // TryDequeue is used even after the Count check. If it yields nothing,
                        // args stays null, neither type test matches, and the pass ends without
                        // action.
                        _deviceEventQueue.TryDequeue(out args);
                        // Audio device events are handled in place. Any other DeviceEventArgs only
                        // triggers a rescan of the audio device list, and it carries no data of
                        // its own.
                        if (args is CommonInterfaceInfrastructure.AudioDeviceMonitorEventArgs)
                        {
                            postLoggertNotification(eLogMesssageType.eLogLevelInfo, "DEVICE LOG UI >>> DEVICE NOTIFICATION FROM AUDIO DEVICE IN BACKGROUND WORKER.");
                            HandleAudioDeviceNotification(args);
                        }
                        else if (args is DravaVel.DeviceEventArgs)
                        {
                            postLoggertNotification(eLogMesssageType.eLogLevelInfo, "DEVICE LOG UI >>> SENDING DEVICE REFRESH REQUEST.");
                            SendDeviceReInitializeRequest();
                        }
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                }
                catch (System.Exception f)
                {
                    ExceptionManager.Instance.Display(f.Message, f, FormDisplayType.RootParent);
                    postLoggertNotification(eLogMesssageType.eLogLevelError, f.ToString());
                }
            }
        }

        /// <summary>
        /// Asks the audio device monitor to rebuild its device list and logs the request. It has no
        /// try/catch, so a failure falls to the worker loop's handler.
        /// </summary>
        private void SendDeviceReInitializeRequest()
        {
            _audioDeviceMonitor.Reinitialze();
            postLoggertNotification(eLogMesssageType.eLogLevelDebug, "Request to reiniialize device list");
        }

    }
}
