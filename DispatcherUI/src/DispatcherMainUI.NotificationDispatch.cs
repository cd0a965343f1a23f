/*
 * Routes engine notifications to the dispatcher form's handlers and reacts to network, transport,
 * update-notice, log-upload, on-call and contact-deletion events. postNotification is the entry
 * point: it drops events while _stopNotification is set (except logout and uninitialize), switches
 * on the event kind, and logs any handler exception instead of rethrowing it. The network handlers
 * share _isAllRegSuccess. When it is true, a lost transport either shows a relogin progress entry
 * or reruns the login sequence in HandleIPConnectivityLoginInProgress. When it is false, they stop
 * progress, set _stopNotification, send a logout, show a modal message and force the application
 * to exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ModuleLoader;
using Dispatcher.Exception;
using System.Windows.Threading;
using System.Text;
using System.Diagnostics;
using DravaVel;
using System.Security.Cryptography;
using System.Data;
using System.Collections;
using System.Linq;

namespace DispatcherUI
{
    public partial class DispatcherMainUI : Form, IUIInterface
    {
        /// <summary>
        /// Handles a relogin-in-progress notice. With registration complete it only shows a
        /// low-priority RELOGINREQUEST progress entry, which HandleTransportSuccess later removes.
        /// Otherwise it runs the same logout-and-exit sequence as HandleTrasportRelogin and
        /// HandleNetworkError.
        /// </summary>
        private void HandleTransportInProgress()
        {
            // Every ENTER/EXIT trace is built from the runtime type name and reflected method
            // name, so the log always shows the concrete form type.
            postLoggertNotification(eLogMesssageType.Info, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // This flag is set true only at the end of HandleIPConnectivityLoginInProgress (in
            // this file), so a relogin notice that arrives before any login sequence has finished
            // takes the exit branch.
            if (true == _isAllRegSuccess)
            {
                _progressManager.ShowProgress(Command.RELOGINREQUEST.ToString(),
                                              _resourceManager.GetString("txtNetworkDown"), false, false, CommandPriority.Low);
            }
            else
            {
                // Stop the progress bar
                _progressManager.StopProgressNotification();
                // Once set, postNotification discards every later event except MSG_EVENT_LOGOUT
                // and MSG_EVENT_UNINITIALIZE, so no other handler runs during the shutdown that
                // follows.
                _stopNotification = true;

                // Send logout and clean up for the system
                SendLogoutMessage(TypeOfLogout.UserIDDeactivated);

                // MessageBox.Show is modal, so ForceExitApplication runs only after the user
                // dismisses this message.
                MessageBox.Show(_resourceManager.GetString("txtNetworkDownRetryLater"), _resourceManager.GetString("txtGenericApplicationName"));

                // Force close the Dispatcher UI
                ForceExitApplication();
            }

            postLoggertNotification(eLogMesssageType.Info, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Removes the progress entry keyed by the NETWORKDOWN command name; the second argument is
        /// true here, whereas HandleNetworkError passes false for the same key.
        /// </summary>
        private void HandleNetworkUp()
        {
            postLoggertNotification(eLogMesssageType.Info, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            _progressManager.StopShowingCommand(Command.NETWORKDOWN.ToString(), true);

            postLoggertNotification(eLogMesssageType.Info, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Clears the RELOGINREQUEST progress entry that HandleTransportInProgress shows when
        /// registration had completed; it does nothing else and ignores _isAllRegSuccess.
        /// </summary>
        private void HandleTransportSuccess()
        {
            _progressManager.StopShowingCommand(Command.RELOGINREQUEST.ToString(), true);
        }

        /// <summary>
        /// Reruns the login sequence only when registration had completed; when it had not, a reset
        /// is ignored entirely, unlike a transport relogin, which forces logout and exit.
        /// </summary>
        private void HandleNetworkReset()
        {
            if (true == _isAllRegSuccess)
            {
                HandleIPConnectivityLoginInProgress();
            }
        }

        /// <summary>
        /// Chooses between recovery and shutdown on _isAllRegSuccess: true reruns the full login
        /// and resubscription sequence, false stops notifications, logs out and closes the
        /// application.
        /// </summary>
        private void HandleTrasportRelogin()
        {
            if (true == _isAllRegSuccess)
            {
                HandleIPConnectivityLoginInProgress();
            }
            else
            {
                // Stop the progress bar
                _progressManager.StopProgressNotification();
                _stopNotification = true;

                // Send logout and clean up for the system
                SendLogoutMessage(TypeOfLogout.UserIDDeactivated);

                MessageBox.Show(_resourceManager.GetString("txtNetworkDownRetryLater"), _resourceManager.GetString("txtGenericApplicationName"));

                // Force close the Dispatcher UI
                ForceExitApplication();
            }
        }

        /// <summary>
        /// Shared by transport error, timeout and authorisation failure. It tears down
        /// unconditionally, whatever _isAllRegSuccess holds, after first removing both the relogin
        /// and network-down progress entries so neither is left on screen.
        /// </summary>
        private void HandleNetworkError()
        {
            // Both keys are cleared before StopProgressNotification so no stale relogin or
            // network-down entry remains when the exit message appears.
            _progressManager.StopShowingCommand(Command.RELOGINREQUEST.ToString(), false);
            _progressManager.StopShowingCommand(Command.NETWORKDOWN.ToString(), false);

            // Stop the progress bar
            _progressManager.StopProgressNotification();
            _stopNotification = true;

            // Send logout and clean up for the system
            SendLogoutMessage(TypeOfLogout.UserIDDeactivated);

            MessageBox.Show(_resourceManager.GetString("txtNetworkDownRetryLater"), _resourceManager.GetString("txtGenericApplicationName"));

            // Force close the Dispatcher UI
            ForceExitApplication();
        }

        /// <summary>
        /// Reruns the login sequence after connectivity returns. It clears the login flags, posts
        /// requests for subscription details, user count, contacts, groups and each stored group's
        /// details, sets _isAllRegSuccess, then requests presence registration status. Each posted
        /// request, except the user count, is paired with a progress entry keyed by its command
        /// name.
        /// </summary>
        private void HandleIPConnectivityLoginInProgress()
        {
            // reLoginInProgress stays true from here until after every group-detail request has
            // been posted.
            reLoginInProgress = true;
            _isLogined = false;
            // While this is false, HandleTransportInProgress and HandleTrasportRelogin take their
            // logout-and-exit branch rather than retrying.
            _isAllRegSuccess = false;
            // reLoginRegSuccess starts false so the presence-status loop below runs at least once
            // when syncRetry is under _maxSyncRetry.
            reLoginRegSuccess = false;

            // The login progress entry is shown first, ahead of the individual request entries.
            _progressManager.ShowProgress(Command.LOGINREQUEST.ToString(), _resourceManager.GetString("txtLoginTrying"), false, true, CommandPriority.Low);
            postEngineNotification(Command.REQUESTSUBSCRIPTIONDETAILS, "");
            // The registered-user-count request is posted with no progress entry of its own,
            // unlike the requests around it.
            postEngineNotification(Command.REQUESTREGISTEREDUSERCOUNT, "");
            _progressManager.ShowProgress(Command.REQUESTSUBSCRIPTIONDETAILS.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameSubscriberDetails"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);
            postEngineNotification(Command.MODIFYCONTACT, "");
            _progressManager.ShowProgress(Command.MODIFYCONTACT.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameContacts"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);
            postEngineNotification(Command.GROUP_AJACENT_ADD, "");
            _progressManager.ShowProgress(Command.GROUP_AJACENT_ADD.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameGroups"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);

            // Setting up the first time login
            DataRowCollection allGroupID = _frmContactsGroups.GetGroupIDs();
            // The group IDs come from the contacts-and-groups form, so the groups re-requested are
            // those that form currently holds; with no rows, no GETGROUPDETAILS request is posted.
            int totalGroups = allGroupID.Count;
            // Counting starts at 1 so the progress text reads as a position: with 3 groups the
            // format receives (1,3), (2,3), then (3,3).
            int currentGroup = 1;

            string progressStatusMessage;
            foreach (System.Data.DataRow groupID in allGroupID)
            {
                progressStatusMessage = String.Format(_resourceManager.GetString("txtProgressBarGroupsRetrieval"), currentGroup, totalGroups);
                // The GroupID column is cast straight to string; a DBNull or non-string value
                // throws InvalidCastException, which leaves this method and, when called through
                // postNotification, is caught and logged there.
                postEngineNotification(Command.GETGROUPDETAILS, (string)groupID["GroupID"]);
                // Every group gets a progress entry under the same GETGROUPDETAILS key, each time
                // with the updated position text.
                _progressManager.ShowProgress(Command.GETGROUPDETAILS.ToString(), progressStatusMessage, false, true, CommandPriority.Low);
                currentGroup++;
            }

            // Set after all requests are posted and before the presence-status loop, so from here
            // on the transport handlers recover by relogin instead of exiting.
            _isAllRegSuccess = true;

            reLoginInProgress = false;

            // Update Presence Registration Status
            while ((syncRetry < _maxSyncRetry) && (reLoginRegSuccess == false))
            {
                // The REQUESTREGSTATUS timer is stopped before the DATA_INIT request and started
                // again after it, so its count restarts with each request posted.
                _intfModuleLoader.StopCommandTimer(Command.REQUESTREGSTATUS);
                postEngineNotification(Command.REQUESTPRESENCEREGSTATUS, "DATA_INIT");
                _intfModuleLoader.StartCommandTimer(Command.REQUESTREGSTATUS, true);

                _progressManager.ShowProgress(Command.REQUESTPRESENCEREGSTATUS.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameRegistrationStatus"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);
            }
            // Resetting the counter lets the next relogin start from zero attempts.
            syncRetry = 0;
            // UI_READY is posted once, after the DATA_INIT phase, whether that loop ran or not.
            postEngineNotification(Command.REQUESTPRESENCEREGSTATUS, "UI_READY");
            _progressManager.ShowProgress(Command.REQUESTPRESENCEREGSTATUS.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameRegistrationStatus"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);

            // The progress notification is stopped after all entries are queued.
            _progressManager.StopProgressNotification();
        }

        /// <summary>
        /// Dispatches one engine event to its handler by m_nEvent. While _stopNotification is set,
        /// only logout and uninitialize get through. Kinds with no case are ignored. Any exception
        /// thrown by a handler is caught here, logged in full and passed to the exception manager
        /// as log-only, so it never reaches the caller.
        /// </summary>
        public void postNotification(CUIEvent cUIEvent)
        {
            postLoggertNotification(eLogMesssageType.Info, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // The try covers the stop-notification check and the whole switch, so a failure in any
            // handler still reaches the EXIT trace below.
            try
            {
                // if notifications are turned off at the client end,
                // then return without notifying the UI, except for the logout
                if (true == _stopNotification)
                {
                    // The empty body is deliberate branching: logout and uninitialize fall through
                    // to the switch, while every other event returns here without being handled or
                    // traced on exit.
                    if (cUIEvent.m_nEvent == UINotificationEvent.MSG_EVENT_LOGOUT ||
                        cUIEvent.m_nEvent == UINotificationEvent.MSG_EVENT_UNINITIALIZE)
                    {

                    }
                    else return;
                }

                // Event kinds not listed below fall out of the switch without any handling or log
                // entry beyond ENTER/EXIT.
                switch (cUIEvent.m_nEvent)
                {
                    case UINotificationEvent.MSG_EVENT_SUBSCRIPTIOM_STATUS:
                        HandleSubscripitionEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_ACTIVATION_NOTIFY:
                        HandleActivationEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_LOGIN_NOTIFY:
                        HandleLoginEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_INITIALIZATION_NOTIFY:
                        HandleInitializationEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_SUBSCRIPTION_DETAILS:
                        HandleSubscriptionDetailEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_GET_ENGINE_CAPABILITIES:
                        HandleEngineCapabilitesEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_CAPABILITIES_STATUS:
                        HandleCapabilitesEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_SET_CAPABILITIES_STATUS:
                        HandleSetCapabilitesEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_CONNECTED_TO_SERVER:
                        HandleConnectedToServerEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_CONTACT_DETAILS:
                        HandleContactDetailsEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_VOICE_INDICATION:
                        this.HandleIPAEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_MONITORED_GROUP_IND:
                        HandleMCAEvent(cUIEvent);
                        break;

                    // An alert-log count event uses none of its data; it only refreshes the alert
                    // grid and the alert logs.
                    case UINotificationEvent.MSG_EVENT_ALERTLOG_COUNT:
                        UpdateAlertGrid();
                        RefreshAlertLogs();
                        break;

                    case UINotificationEvent.MSG_EVENT_GROUP_DETAILS:
                        HandleGroupDetails(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_GROUP_MEMBER_DETAILS:
                        HandleGroupMemberDetails(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_LOCATION_INFORMATION:
                        HandlePresenceLocationInformation(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_OUTGOING_ACK:
                        HandleGPSExpired(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_MAP_SERVICE_CONNECTED:
                        HandleMapSeriveCheck(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_CALL_ALERT_EXPIRED:
                        HandleCallAlertExpired(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_SYNC_NOTIFICATION:
                        HandleSyncNotification(cUIEvent);
                        break;

                    // The register-all handler takes no event data.
                    case UINotificationEvent.MSG_EVENT_REQUEST_REG_ALL:
                        HandleRegAllEvent();
                        break;

                    case UINotificationEvent.MSG_EVENT_PRESENCE_INFORMATION:
                        HandleSelfPresenceEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_TRACK_APP:
                        HandleTrackAppEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_LOGOUT:
                        HandleLogOutEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_UNINITIALIZE:
                        HandleUninitializeEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_ONGOING_CALL_EVENTS:
                        HandleOnGoingCallEvents(cUIEvent);
                        break;

                    // The incoming-call tone plays only after the handler returns; if
                    // HandleIncomingCallEvents throws, the tone is skipped and the exception goes
                    // to the catch below.
                    case UINotificationEvent.MSG_EVENT_INCOMING_CALL_EVENTS:
                        HandleIncomingCallEvents(cUIEvent);
                        ToneHandler.Instance.PlayTone(ToneType.CALLRECEIVE);
                        break;
                    case UINotificationEvent.MSG_EVENT_RECORDING_EVENT_STATUS:
                        HandleRecordingEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_FLOOR_INDICATION:
                        HandleFloorChangeEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_FLOOR_EVENTS:
                        HandleReconnectingCallEvent(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_TALKER_INFO:
                        HandleTalkerInfo(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_PERSONAL_CALL_ALERT:
                        this.HandleOutgoingIPAEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_MONITORED_GROUP_CALL_MISSED:
                        HandleMoniotredGroupMissedCall(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_MONITORED_END_CALL:
                        HandleMonitoredGroupEndCall(cUIEvent);
                        break;

                    case UINotificationEvent.MSH_EVNET_CONTACT_MODIFIED:
                        HandleContactDetailsModified(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_GROUP_MODIFIED:
                        HandleGroupDetailsModified(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_MONITORED_GROUP_MODIFIED:
                        HandleMontioredGroupModified(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_MONITORED_GROUP_DELETED:
                        HandleMonitoredGroupDeleted(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_RECORDING_COMPLETED:
                        HandleRecordedCompletedEvent(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_CALL_ENDED:
                        HandleCallEnd(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_NETWORK_DOWN:
                        // Network-down takes no event data; HandleNetworkUp later removes the
                        // NETWORKDOWN progress entry.
                        HandleNetworkDown();
                        break;

                    case UINotificationEvent.MSG_EVENT_NETWORK_UP:
                        HandleNetworkUp();
                        break;

                    case UINotificationEvent.MSG_EVENT_NETWORK_RESET:
                        HandleNetworkReset();
                        break;

                    case UINotificationEvent.MSG_EVENT_TRASNPORT_RELOGIN:
                        // Relogin and reset both rerun the login sequence when registration had
                        // completed, but only relogin forces logout and exit when it had not.
                        HandleTrasportRelogin();
                        break;

                    case UINotificationEvent.MSG_EVENT_RELOGIN_INPROGRESS:
                        HandleTransportInProgress();
                        break;

                    case UINotificationEvent.MSG_EVENT_TRANSPORT_SUCCESS:
                        HandleTransportSuccess();
                        break;

                    // All three transport failure kinds share one unconditional logout-and-exit
                    // path.
                    case UINotificationEvent.MSG_EVENT_TRANSPORT_ERROR:
                    case UINotificationEvent.MSG_EVENT_TRANSPORT_TIMEOUT:
                    case UINotificationEvent.MSG_EVENT_TRANSPORT_AUTHORISATION_FAILURE:
                        HandleNetworkError();
                        break;

                    case UINotificationEvent.MSG_EVENT_SET_PARTIAL_SERVICE_DOWN:
                        HandleSetPartialServiceDown();
                        break;

                    case UINotificationEvent.MSG_EVENT_CONTACT_ODSLOCATE_EXPIRED:
                        HandleDeleteContactExpiry(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_COMMAND_EXPIRED:
                        this.HandleCommandExpiry(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_DISPATCHER_NAME_CHANGE:
                        this.HandleDispatcherNameChange(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_GROUP_RENAME:
                        this.HandleGroupRename(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_GROUPMEMBER_MODIFIED:
                        this.HandleGroupMemberModified(cUIEvent);
                        break;

                    // A user ID change is handled without passing the event.
                    case UINotificationEvent.MSG_EVENT_USERID_CHANGE:
                        this.HandleDispatcherMdnChange();
                        break;

                    case UINotificationEvent.MSG_EVENT_ADHOC_RENAMED_ON_MAP:
                        this.HandleMultiGroupsRenamedOnMap(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_LOCAL_GROUP_DELETED:
                        this.HandleLocalGroupDeleted(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_LOCAL_GROUP_MODIFIED:
                        this.HandleLocalGroupModification(cUIEvent);
                        break;

                    case UINotificationEvent.MSG_EVENT_EXPORT_FILE_COMPLETED:
                        this.HandleExportFileCompleted(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_MAP_ONDEMAND_LOC_NOTIFY:
                        this.HandleMapOnDemandLocNotify(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_MAP_ONDEMAND_LOC_RESPONSE:
                        this.HandleMapOnDemandLocResponse(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_MAP_ONDEMAND_LOC_CONFIG_RESPONSE:
                        this.HandleMapOndemandLocConfigResponse(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_MAP_ONDEMAND_LOC_VALIDITY_EXPIRY:
                        this.HandleMapOndemandLocValidityExpiry(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_GET_TG_SC_CONFIG_RESPONSE:
                        this.HandleGetTGScConfigResponse(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_GET_TG_SC_MODE_RESPONSE:
                        this.HandleGetTGScModeResponse(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_GET_TG_SC_LIST_DETAILS_RESPONSE:
                        this.HandleGetAllTGScListDetailsResponse(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_DELETE_TG_SC_LIST_RESPONSE_AND_NTF:
                        this.HandleDeleteTGScListRespAndNotify(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_ADD_TG_SC_GROUP_RESPONSE_AND_NTF:
                        this.HandleAddTGScGroupRespAndNotify(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_UPDATE_TG_SC_GROUP_RESPONSE_AND_NTF:
                        this.HandleUpdateTGScGroupRespAndNotify(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_DELETE_TG_SC_GROUP_RESPONSE_AND_NTF:
                        this.HandleDeleteTGScGroupRespAndNotify(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_SET_TG_SC_MODE_RESPONSE_AND_NTF:
                        this.HandleSetTGScModeRespAndNotify(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_BROADCAST_GROUP_DELIVERY_REPORT:
                        this.HandleBroadcastGroupDeliveryReport(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_CONTACT_DELETED:
                        this.HandleContactDeleted(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_GROUP_DELETED:
                        this.HandleGroupDeleted(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVNT_BROADCAST_GROUP_DELETED:
                        this.HandleBroadcastGroupDeleted(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_CALL_LOGS_REFRESH_EVENT:
                        this.HandleAutoRefreshCallLogs();
                        break;
                    case UINotificationEvent.MSG_EVENT_UPDATE_CALL_DURATION:
                        this.HandleUpdateCallDuration(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_ALERT_LOGS_REFRESH_EVENT:
                        this.HandleAutoUpdateAlertLogs();
                        break;
                    case UINotificationEvent.MSG_EVENT_AUDIT_LOGS_REFRESH_EVENT:
                        this.HandleAutoRefreshAuditLogs(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_REMINDER_ALERTS_PENDING:
                        this.ShowAlertRemiderExpiryToastMessage(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_LOG_UPLOAD_RESPONSE:
                        this.HandleLogUploadResp(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_LOG_UPLOAD_NTFY:
                        this.HandleLogUploadNtfy(cUIEvent);
                        break;
                    // Contact deletion produces two separate events: MSG_EVENT_CONTACT_DELETED
                    // updates data and the active call, while this one only shows the toast.
                    case UINotificationEvent.MSG_EVENT_CONTACT_DELETED_TOASTMSG:

                        this.ContactDeletedTstMsg(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_GROUP_DELETED_TOASTMSG:

                        this.GroupDeletedTstMsg(cUIEvent);
                        break;
                    // The broadcast-group toast reuses the group toast, so its text comes from
                    // m_strGroupName as well.
                    case UINotificationEvent.MSG_EVNT_BROADCAST_GROUP_DELETED_TOASTMSG:

                        this.GroupDeletedTstMsg(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_CALL_RECORDING_REFRESH:
                        HandleRefreshCallRecordings();
                        break;
                    case UINotificationEvent.MSG_EVENT_NO_DISPATCHER_ON_CALL_RESPONSE:
                        this.HandleNoDispatchersOnCallResp(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_DISPATCHER_ON_CALL_NTFY:
                        this.HandleDispatcherOnCallNtfy(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_LCMS_NOTIFICATION:
                        this.HandleLCMSNtfy(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_GET_MUL_DISP_CONFIGURATION_RESPONSE:
                        this.HandleMulDispConfigResp(cUIEvent);
                        break;
                    case UINotificationEvent.MSG_EVENT_ACTIVE_FEATURE_SET_RESPONSE:
                        this.HandleActiveFeatureSetResp(cUIEvent);
                        break;
                }
            }
            catch (Exception genException)
            {
                // The full exception text, including stack trace, goes to the log, while the
                // exception manager receives the message and exception with log-only display, so
                // no error dialog is requested here.
                postLoggertNotification(eLogMesssageType.Error, genException.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(genException.Message, genException, Dispatcher.Exception.FormDisplayType.LogOnly);
            }

            postLoggertNotification(eLogMesssageType.Info, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Turns on IsLogUploadToRLS when the response reports RLS enabled, then always posts the
        /// flag's current value to the app launcher with code 501. A response without RLS, a null
        /// feature set or a null event leaves the flag as it was, so this method never turns it
        /// off.
        /// </summary>
        private void HandleActiveFeatureSetResp(CUIEvent cUIEvent)
        {
            if (cUIEvent != null)
            {
                if (cUIEvent.ActiveFeatureSets != null && cUIEvent.ActiveFeatureSets.ISRLSEnabled)
                    IsLogUploadToRLS = true;
            }
            Dispatcher.Exception.ExceptionManager.Instance.PostToAppLauncher("Send to Applauncher to Set RLS Flag", 501, IsLogUploadToRLS.ToString());
        }

        /// <summary>
        /// Copies the interval from the event unchanged into the group manager's participant-list
        /// timer interval, with no range check. A null event throws at the second log line and is
        /// caught by postNotification.
        /// </summary>
        private void HandleMulDispConfigResp(CUIEvent cUIEvent)
        {
            postLoggertNotification(eLogMesssageType.Info, " ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.Info, " Multile Dispatcher Interval Value" + cUIEvent.m_nInterval);
            GroupInfoMngr.Instance.ParticpntListInfoTimerInterval = cUIEvent.m_nInterval;
            postLoggertNotification(eLogMesssageType.Info, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Acts on update notices by type. Recommended and mandatory updates always open the
        /// dialog. Device, client and available-update notices consult a stored "don't show" flag
        /// unless the notice itself requests display.
        /// </summary>
        private void HandleLCMSNtfy(CUIEvent cUIEvent)
        {
            // LcmsParams is read before the status code is checked, so a null LcmsParams throws
            // here regardless of code.
            postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, Message received to UI Layer.",
                                                                           cUIEvent.LcmsParams.TxnId));
            // Only status codes "200" and "400" are handled; any other code, including null, is
            // ignored without a log entry.
            switch (cUIEvent.m_strCode)
            {
                case "200":
                    ModuleLoader.LCMSParams lCMSParams = cUIEvent.LcmsParams;
                    switch (lCMSParams.EventType)
                    {
                        case ModuleLoader.LCMSEventType.LCMS_RECOMMENDED_UPDATE:
                        // Both update levels open the dialog with no check of stored preferences.
                        case ModuleLoader.LCMSEventType.LCMS_MANDATORY_UPDATE:
                            postLoggertNotification(eLogMesssageType.Info, string.Format("TXNID : {0}, Request to show ClientUpdate dialog with Upgrade/Moreinfo and Exit options",
                                                                           lCMSParams.TxnId));
                            frmClientUpGradeNtfy frmClientUpGradeNtfy = new frmClientUpGradeNtfy(this, _resourceManager);
                            frmClientUpGradeNtfy.ShowDialog(lCMSParams);
                            break;
                        case ModuleLoader.LCMSEventType.LCMS_DEVICE_UPDATE:
                            // A stored value of "1" marks the device message as suppressed; any
                            // other value leaves it enabled.
                            bool isDeviceNotfnEnabled = (_intfModuleLoader.GetDBInterface().GetParamValue("LcmsDontShwDeviceMsgFlag").ToString() == "1") ? true : false;
                            // The stored flag is copied into chkClientSelected before the dialog
                            // receives lCMSParams.
                            lCMSParams.chkClientSelected = isDeviceNotfnEnabled;
                            // Shown when the notice requests it or the user has not suppressed it:
                            // flag "1" with IsReqToShwMsg false gives only the debug log; flag "0"
                            // always shows.
                            if (lCMSParams.IsReqToShwMsg || !isDeviceNotfnEnabled)
                            {
                                postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, Request to show DeviceUpdate dialog with Moreinfo and Dismiss options",
                                                                           lCMSParams.TxnId));
                                frmClientUpGradeNtfy dFrmClientUpGradeNtfy = new frmClientUpGradeNtfy(this, _resourceManager);
                                dFrmClientUpGradeNtfy.ShowDialog(lCMSParams);
                            }
                            else
                            {
                                postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, DeviceUpdate dialog is not showing.",
                                                                           lCMSParams.TxnId));
                            }
                            break;
                        case ModuleLoader.LCMSEventType.LCMS_CLIENT_UPDATE:
                            // The settings form is updated and the pending timer started before
                            // the suppression check, so both happen even when no dialog appears.
                            _frmSettings.HandleClientUpgradeNtfy(lCMSParams);
                            _tClientUpgradeNtfyPending.Start();
                            bool isClientNotfnEnabled = (_intfModuleLoader.GetDBInterface().GetParamValue("LcmsDontShwClientMsgFlag").ToString() == "1") ? true : false;
                            lCMSParams.chkClientSelected = isClientNotfnEnabled;
                            if (lCMSParams.IsReqToShwMsg || !isClientNotfnEnabled)
                            {
                                postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, Request to show ClientUpdate dialog with Upgrade and Dismiss options",
                                                                           lCMSParams.TxnId));
                                frmClientUpGradeNtfy cFrmClientUpGradeNtfy = new frmClientUpGradeNtfy(this, _resourceManager);
                                cFrmClientUpGradeNtfy.ShowDialog(lCMSParams);
                            }
                            else
                            {
                                postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, ClientUpdate dialog is not showing.",
                                                                          lCMSParams.TxnId));
                            }
                            break;
                        case ModuleLoader.LCMSEventType.LCMS_AVAILABLE_UPDATE:
                            _frmSettings.HandleClientUpgradeNtfy(lCMSParams);
                            _tClientUpgradeNtfyPending.Start();
                            // Same flow as a client update but governed by its own stored flag, so
                            // suppressing one kind does not hide the other.
                            bool isAvailNotfnEnabled = (_intfModuleLoader.GetDBInterface().GetParamValue("LcmsDontShwUpdateAvailMsgFlag").ToString() == "1") ? true : false;
                            lCMSParams.chkClientSelected = isAvailNotfnEnabled;
                            if (lCMSParams.IsReqToShwMsg || !isAvailNotfnEnabled)
                            {
                                postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, Request to show ClientUpdate dialog with Upgrade and Dismiss options",
                                                                           lCMSParams.TxnId));
                                frmClientUpGradeNtfy fFrmClientUpGradeNtfy = new frmClientUpGradeNtfy(this, _resourceManager);
                                fFrmClientUpGradeNtfy.ShowDialog(lCMSParams);
                            }
                            else
                            {
                                postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, ClientUpdate dialog is not showing.",
                                                                          lCMSParams.TxnId));
                            }
                            break;
                        // Unrecognised event types within a "200" response are only logged.
                        default:
                            postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, Unknown Type received.",
                                                                           lCMSParams.TxnId));
                            break;
                    }
                    break;
                case "400":
                    postLoggertNotification(eLogMesssageType.Debug, string.Format("TXNID : {0}, Bad Request",
                                                      cUIEvent.LcmsParams.TxnId));
                    break;
            }
        }

        /// <summary>
        /// Maps the on-call notification code to a monitor-group action on _tgsGroup: 801 and 802
        /// remove the dispatcher, 800 adds it back. Any other code, including null, which C# also
        /// routes to default, requests the list of groups monitoring this dispatcher. Exceptions
        /// are logged here and not rethrown.
        /// </summary>
        private void HandleDispatcherOnCallNtfy(CUIEvent cUIEvent)
        {
            try
            {
                switch (cUIEvent.m_strCode)
                {
                    case "801"://Remove Dispatcher from Adhoc group
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.REMOVE_DISPATCHER_FROM_ADHOCGROUP, cUIEvent);
                        break;
                    case "802"://Remove Dispatcher from Monitroed group
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.REMOVE_DISPATCHER_FROM_MONITOREDGROUP, cUIEvent);
                        break;
                    case "800"://Add Dispatcher back to Monitroed group
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.ADD_DISPATCHER_AS_PART_OF_MONITOREDGROUP, cUIEvent);
                        break;
                    default:
                        _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.GROUPS_MONITORING_THIS_DISPATCHER, cUIEvent);
                        break;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Only code 803 triggers an action, the same monitoring-groups query used as the default
        /// in HandleDispatcherOnCallNtfy; 202 and every other code do nothing.
        /// </summary>
        private void HandleNoDispatchersOnCallResp(CUIEvent cUIEvent)
        {
            try
            {
                switch (cUIEvent.m_strCode)
                {
                    case "202":
                        break;
                    case "803":
                        this._tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.GROUPS_MONITORING_THIS_DISPATCHER, cUIEvent);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Any response code other than "202" counts as a failed upload: it posts code 505 with the
        /// file name to the app launcher and records a failure audit. A "202" leaves the outcome to
        /// HandleLogUploadNtfy, the only place in this file that reports success.
        /// </summary>
        private void HandleLogUploadResp(CUIEvent cUIEvent)
        {
            try
            {
                // The comparison is exact and case-sensitive, so a null code is also treated as
                // failure.
                if (cUIEvent.m_strCode != "202")
                {
                    Dispatcher.Exception.ExceptionManager.Instance.PostToAppLauncher(cUIEvent.TrnID, 505, cUIEvent.m_sFileName);
                    SetAuditParameters(AuditCommands.LOGUPLOADFAILURE, _resourceManager.GetString("txtUIAuditLogUploadRLSFailed"));
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.Message);
            }
        }

        private void HandleRefreshCallRecordings()
        {
            _frmCallLogs.RefreshCallResordings();
        }

        /// <summary>
        /// Final upload outcome: "200" posts code 504 and a success audit, any other code posts 505
        /// and a failure audit, both with the transaction ID and file name.
        /// </summary>
        private void HandleLogUploadNtfy(CUIEvent cUIEvent)
        {
            try
            {
                if (cUIEvent.m_strCode == "200")
                {
                    Dispatcher.Exception.ExceptionManager.Instance.PostToAppLauncher(cUIEvent.TrnID, 504, cUIEvent.m_sFileName);
                    SetAuditParameters(AuditCommands.LOGUPLOADSUCCESS, _resourceManager.GetString("txtUIAuditLogUploadRLSSuccess"));
                }
                else
                {
                    Dispatcher.Exception.ExceptionManager.Instance.PostToAppLauncher(cUIEvent.TrnID, 505, cUIEvent.m_sFileName);
                    SetAuditParameters(AuditCommands.LOGUPLOADFAILURE, _resourceManager.GetString("txtUIAuditLogUploadRLSFailed"));
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Plays the expiry tone, then shows a reminder toast. A count of exactly 1 uses the
        /// singular message, while any other count, including 0, goes into the plural format
        /// string. The alert grid is then updated with the same event.
        /// </summary>
        private void ShowAlertRemiderExpiryToastMessage(CUIEvent cUIEvent)
        {
            try
            {
                ToneHandler.Instance.PlayTone(ToneType.ALERT_EXPIRED);
                postLoggertNotification(eLogMesssageType.Debug, string.Format("Reminder: Showing Toast message. {0} alerts pending for your attention", cUIEvent.AlertsReminderCount));
                // The singular string takes no argument, so only the plural branch formats the
                // count.
                if (cUIEvent.AlertsReminderCount == 1)
                {
                    this.ShowTaskBar(_resourceManager.GetString("txtAlertReminder"),
                                                           _resourceManager.GetString("txtAlertReminderToastMessageForOneAlert"),
                                                           NotificationStatus.NTFY_ALERT_REMINDER);
                }
                else
                {
                    this.ShowTaskBar(_resourceManager.GetString("txtAlertReminder"),
                                                           string.Format(_resourceManager.GetString("txtAlertReminderToastMessage"), cUIEvent.AlertsReminderCount),
                                                           NotificationStatus.NTFY_ALERT_REMINDER);
                }
                // The event's code is overwritten in place before the grid update, so the caller's
                // CUIEvent object carries "200" afterwards whatever code it arrived with.
                cUIEvent.m_strCode = "200";
                UpdateAlertGrid(cUIEvent);

            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Applies a contact deletion: it reuses the modification handler, refreshes ad hoc
        /// members, then trims the active call. A one-to-one call with a deleted MDN is reset and
        /// disconnected. In a one-to-many call, deleted names and MDNs are removed, and the call is
        /// disconnected once no MDNs remain. Exceptions, including a null name or MDN string, are
        /// logged here.
        /// </summary>
        private void HandleContactDeleted(CUIEvent cUIEvent)
        {
            try
            {

                // Contact data is updated through the modification path before the call context is
                // examined.
                HandleContactDetailsModified(cUIEvent);

                _frmContactsGroups.Refresh_AdhocMembers();


                // MDNs and names arrive as comma-separated strings and are split independently, so
                // later matching pairs nothing by position; each list is matched on its own.
                string[] delMDNList = cUIEvent.m_strContactMDN.Split(',');
                string[] delNameList = cUIEvent.m_strContactName.Split(',');

                if (DravaVel.CallReadyContext.Instance.CallType == CallTypes.CALLTYPE_ONE_TO_ONE)
                {
                    foreach (string curMdn in delMDNList)
                    {
                        // The first deleted MDN that equals the call's ID resets the context and
                        // disconnects; break stops after that single match.
                        if (DravaVel.CallReadyContext.Instance.ID == curMdn)
                        {
                            DravaVel.CallReadyContext.Instance.ResetCallReadyContext();
                            _frmCallControl.HandleCallDisconnect();
                            break;
                        }
                    }
                }
                else if (DravaVel.CallReadyContext.Instance.CallType == CallTypes.CALLTYPE_ONE_TO_MANY &&
                        DravaVel.CallReadyContext.Instance.MdnList != null)
                {

                    System.Collections.ArrayList callNames = DravaVel.CallReadyContext.Instance.NameList;
                    // ToList collects every match before any removal, so the matches are judged
                    // against the call's names as they were on entry; for deleted "A,B" and call
                    // names [A,C], only A is removed.
                    var names = delNameList.Where(r => callNames.Contains(r)).ToList();
                    foreach (var item in names)
                    {
                        _frmCallControl.RemoveMembersFromMemberDrpdwn(item);
                        // ArrayList.Remove drops the first equal entry and does nothing if none is
                        // left, so a name repeated in the deleted list cannot fail here.
                        DravaVel.CallReadyContext.Instance.NameList.Remove(item);
                    }

                    System.Collections.ArrayList callMdns = DravaVel.CallReadyContext.Instance.MdnList;
                    var mdns = delMDNList.Where(r => callMdns.Contains(r)).ToList();
                    foreach (var item in mdns)
                    {
                        DravaVel.CallReadyContext.Instance.MdnList.Remove(item);
                    }

                    // Only an empty MDN list ends the call; a call whose names were all removed
                    // but which still has MDNs stays connected.
                    if (DravaVel.CallReadyContext.Instance.MdnList == null || DravaVel.CallReadyContext.Instance.MdnList.Count == 0)
                    {
                        DravaVel.CallReadyContext.Instance.ResetCallReadyContext();
                        _frmCallControl.HandleCallDisconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Shows a success toast with m_strContactName inserted as received, so a multi-contact
        /// deletion shows the full comma-separated string.
        /// </summary>
        private void ContactDeletedTstMsg(CUIEvent cUIEvent)
        {
            postLoggertNotification(eLogMesssageType.Info, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            ShowTaskBar(_resourceManager.GetString("txtContactDeletedToastmsgHdr"), String.Format(_resourceManager.GetString("txtContactDeletedToastmsg"), cUIEvent.m_strContactName),
                                                             NotificationStatus.NTFY_SUCCESS);
            postLoggertNotification(eLogMesssageType.Info, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Shows a success toast naming the deleted group. It serves both ordinary and broadcast
        /// group deletions, reading m_strGroupName as received.
        /// </summary>
        private void GroupDeletedTstMsg(CUIEvent cUIEvent)
        {
            postLoggertNotification(eLogMesssageType.Info, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            ShowTaskBar(_resourceManager.GetString("txtGroupDeletedToastmsgHdr"), String.Format(_resourceManager.GetString("txtGroupDeletedToastmsg"), cUIEvent.m_strGroupName),
                                                             NotificationStatus.NTFY_SUCCESS);
            postLoggertNotification(eLogMesssageType.Info, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
