/*
 * Handles the events a back-end engine sends to the dispatcher's main window and passes their
 * results to the child forms, the progress display and the local database. Most handlers switch on
 * the event's response code. On success they update a view, cache the returned JSON and stop the
 * matching progress entry. On failure they either drop the progress entry and carry on, offer a
 * Yes/No retry that re-posts the same engine command, or close the window. The handlers share
 * session flags that follow login, registration, sync and presence, plus a timer that throttles
 * how often the alerts grid is refreshed. Audio tones are requested by sending the engine file
 * paths read from the application's configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using ModuleLoader;
using System.Reflection;
using System.IO;
using Dispatcher.Exception;
using System.Configuration;
using DravaVel;
using System.Timers;
using System.Data;

namespace DispatcherUI
{
    /// <summary>
    /// Each member is a single bit, and no two members share one. Members can therefore be combined
    /// with bitwise OR and tested with AND without colliding. For example, 0x1000 | 0x800 gives
    /// 0x1800, which is 6144.
    /// </summary>
    enum eStandAloneCapabilites
    {
        POST_MESSAGING_CAPABILITY = 0x4000,
        POST_PTT_CALL_CAPABILITY = 0X2000,
        POST_MAP_CAPABILITY = 0x1000,      //4096   
        POST_STANDARD_CALL_CAPABILITY = 0x800,  //2048
        POST_SITE_CAPABILITY = 0x20,
        POST_NUISANCE_REDUCTION_CAPABILITY = 0x1,
        POST_EMERGENCY_CALL_CAPABILITY = 0x80,
    }
    public partial class DispatcherMainUI
    {
        /// <summary>
        /// Writes every entry of the event's modified list to the database one at a time. It then
        /// refreshes the ad hoc member view once, after all the writes. With an empty list only the
        /// refresh runs.
        /// </summary>
        private void HandleLocalGroupModification(CUIEvent cUIEvent)
        {
            foreach (var item in cUIEvent.modifiedList)
            {
                _intfModuleLoader.GetDBInterface().UpdateLocalGroupMembers(item);
            }
            _frmContactsGroups.Refresh_AdhocMembers();
        }

        /// <summary>
        /// Hands the event, unchanged, to the call-logs form that started the export.
        /// </summary>
        private void HandleExportFileCompleted(CUIEvent cUIEvent)
        {
            _frmCallLogs.HandleExportFileCompletedEvent(cUIEvent);
        }

        /// <summary>
        /// Builds one request that covers every ToneType value, not only the requested ones. Each
        /// tone is marked PLAY if its integer value is in tonesList and STOP otherwise, so a single
        /// call both starts and stops tones. An empty list marks every tone STOP.
        /// </summary>
        public void SendAudioTonesToWrapper(List<Int32> tonesList)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            try
            {
                SetAudioTonesEngineLayerRequest audioTonesRequest = new SetAudioTonesEngineLayerRequest();
                audioTonesRequest.Tones = new List<AudioToneDetails>();
                PlayState tonePlay = PlayState.PLAY;
                // A tone whose name has no key in the application settings is still sent, with an
                // empty path. Otherwise its path is the configured file name combined with
                // _cdePath.
                foreach (ToneType toneType in Enum.GetValues(typeof(ToneType)))
                {
                    tonePlay = tonesList.Contains((Int32)toneType) == true ? PlayState.PLAY : PlayState.STOP;
                    string toneFullPath = CommonConstants.EMPTY;
                    if (ConfigurationManager.AppSettings.AllKeys.Contains(toneType.ToString()))
                    {
                        toneFullPath = Path.Combine(_cdePath, ConfigurationManager.AppSettings[toneType.ToString()].ToString());
                    }
                    audioTonesRequest.Tones.Add(new AudioToneDetails { ToneID = toneType, TonePath = toneFullPath, Play = tonePlay });
                }
                // Any failure while building or posting the request is logged and also shown as a
                // warning, so no partial request is sent after an exception.
                PostEngineNotification(audioTonesRequest, Command.CMD_SET_AUDIO_TONE);
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, ex.ToString());
                ExceptionManager.Instance.DisplayWarning(ex.ToString(), false);
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.GENERIC_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Plays a single tone only when the on-demand slot of the tone settings is "1" and the
        /// configuration has a key named after the tone. Failures are logged but, unlike
        /// SendAudioTonesToWrapper, no warning is shown.
        /// </summary>
        public void PlayOnDemandTone(ToneType toneType)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.GENERIC_BEGIN + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Get tone play index
                bool bToneValue = GetToneSettingsValue((Int32)TonePlayIndex.ON_DEMAND);

                if ((bToneValue == true) && ConfigurationManager.AppSettings.AllKeys.Contains(toneType.ToString()))
                {
                    // The path is sent with CMD_PLAY_REJECT_TONE whatever toneType was passed in;
                    // only the file path changes between tones.
                    string toneFullPath = Path.Combine(_cdePath, ConfigurationManager.AppSettings[toneType.ToString()].ToString());
                    postEngineNotification(Command.CMD_PLAY_REJECT_TONE, toneFullPath);
                }
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.EXCEPTION, ex.ToString());
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.GENERIC_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Reads the ENABLE_TONES database parameter as a pipe-separated list and returns true only
        /// when the entry at toneIndex is exactly "1". For example, with "1|0|1", index 0 gives
        /// true, index 1 gives false, and index 5 gives false because it is out of range.
        /// </summary>
        private bool GetToneSettingsValue(Int32 toneIndex)
        {
            // RemoveEmptyEntries drops empty segments, which shifts later positions down. For
            // example, "1||0" yields two entries, so index 1 reads "0".
            string[] arOnDemandToneIndex = _intfModuleLoader.GetDBInterface().GetParamValue(DBParamsConst.ENABLE_TONES).ToString().Split(new string[] { CommonConstants.CHARACTER_PIPE }, StringSplitOptions.RemoveEmptyEntries);
            // Get tone play index settings

            if (arOnDemandToneIndex.Count() > toneIndex)
            {
                if (arOnDemandToneIndex[toneIndex].ToString() != CommonConstants.DIGIT_ONE)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Responds to sync notifications depending on the registration flags. Code 200 clears
        /// progress entries and counts retries. Code 400 means a re-sync is under way. Any other
        /// code is ignored apart from the entry and exit logging.
        /// </summary>
        private void HandleSyncNotification(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);

            switch (tUIEvent.m_strCode)
            {

                case ResponseCode.ResponseCode200:
                    //Sync response            
                    //check all registration response and if its successful then only commence sync process              
                    if (!_isAllRegSuccess)
                    {
                        // syncRetry counts sync completions that arrive before every registration
                        // has succeeded. The first one clears the login-sync progress. Later ones,
                        // up to and including _maxSyncRetry, clear the notify-sync progress
                        // instead.
                        syncRetry++;
                        _isSyncEndReceived = true;
                        _progressManager.StopShowingCommand(Command.CMD_SYNC.ToString(), false);
                        if (syncRetry == 1)
                        {
                            _progressManager.StopShowingCommand(CommonConstants.LOGIN_SYNC, false);
                        }
                        else if (syncRetry <= _maxSyncRetry)
                        {
                            _progressManager.StopShowingCommand(Command.CMD_NOTIFY_SYNC_OPERATION.ToString(), false);
                        }
                    }
                    else //handling another Retry case if sync response comes before registration response
                    {
                        if (!reLoginRegSuccess)
                        {
                            // In this branch the retry limit is compared with < rather than <=.
                            // So, for example, with _maxSyncRetry at 3, the third increment no
                            // longer clears the notify-sync progress.
                            syncRetry++;
                            if (syncRetry < _maxSyncRetry)
                            {
                                _progressManager.StopShowingCommand(Command.CMD_NOTIFY_SYNC_OPERATION.ToString(), false);
                            }
                        }
                    }
                    break;
                case ResponseCode.ResponseCode400:
                    //It is re-sync response
                    if (_isAllRegSuccess && reLoginRegSuccess)
                    {
                        if (_isLogined == true)
                        {
                            _taskbarNotifier.Show(_resourceManager.GetString(GenericTextConst.RE_SYNC_INPROGRESS_TMSGHEADER),
                                                _resourceManager.GetString(GenericTextConst.RE_SYNC_INPROGRESS_TMSGCONTENT),
                                                500, 3000, 500, NotificationStatus.INFO);
                        }
                    }
                    else
                    {
                        _progressManager.ShowProgress(Command.CMD_SYNC.ToString(),
                            _resourceManager.GetString(GenericTextConst.RE_SYNC_INPROGRESS),
                            false, true, CommandPriority.Low);
                    }
                    break;
                
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Passes the same event by ref first to the contacts view and then to the map, so the map
        /// sees whatever the contacts update left in the event.
        /// </summary>
        private void HandlePresenceLocationInformation(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            _frmContactsGroups.updateContacts(ref tUIEvent);
            _frmMaps.UpdateLocationInfo(ref tUIEvent);
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// An expired call alert removes its group from the monitored groups held by _tgsGroup.
        /// </summary>
        private void HandleCallAlertExpired(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.MGA_DELETE_GROUP, tUIEvent);
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Updates the contacts view and then marks the expired GPS position on the map, using the
        /// same event.
        /// </summary>
        private void HandleGPSExpired(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            _frmContactsGroups.updateContacts(ref tUIEvent);
            _frmMaps.UpdateGPSEpired(ref tUIEvent);
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// An expired contact is removed from the contacts and group views, and then from the
        /// monitored groups.
        /// </summary>
        private void HandleDeleteContactExpiry(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            _frmContactsGroups.updateContacts(ref tUIEvent);
            _frmContactsGroups.updateGroupDetails(ref tUIEvent);
            _tgsGroup.PerformMonitorGroupAction(MonitorGroupActions.MGA_DELETE_CONTACT, tUIEvent);
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// While the floor is taken the check is skipped and logged. Because this return is early,
        /// the exit log line is not written in that case.
        /// </summary>
        private void HandleMapSeriveCheck(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);

            if (StateOfCall.Instance.CallState == CallState.ST_FLOOR_TAKEN)
            {
                postLoggertNotification(eLogMesssageType.DBG_MSG, CommonConstants.FLOOR_TAKEN_IGNORING_MAP_SERVICE_CHECK);
                return;
            }

            _frmMaps.MapSeriveCheck(ref tUIEvent);
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// This function handles the Group details from the engine
        /// </summary>
        /// <param name="tUIEvent"></param>
        private void HandleGroupDetails(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (tUIEvent.m_strCode)
            {
                // Map colours depend on group data, so the map colour grid is refreshed only after
                // the groups are populated and the progress entry is cleared.
                case ResponseCode.ResponseCode200:
                    _frmContactsGroups.populateGroups(ref tUIEvent);
                    _strJSONGroupDetails = tUIEvent.m_strJSONString;
                    _progressManager.StopShowingCommand(Command.CMD_GET_GROUP_DETAILS.ToString(), false);
                    //Colour can be applied only after completion of group information. so only after this step continue to proceed
                    _frmSettings.UpdateMapColorGrid();
                    break;
                // Any code other than 200 asks the user whether to retry. Yes re-posts
                // CMD_GET_GROUP_DETAILS and waits for another event here. No stops all progress
                // and closes the main window.
                default:
                    if (MessageBox.Show(this, string.Format("{0} {1} {2}",
                        _resourceManager.GetString(GenericTextConst.ACTION_GROUP_MEMBER_FETCHING),
                        _resourceManager.GetString(GenericTextConst.FAILED),
                        _resourceManager.GetString(GenericTextConst.RETRY)),
                        _resourceManager.GetString(GenericTextConst.MESSAGEBOX_CAPTION_GROUPDETAILS),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        postEngineNotification(Command.CMD_GET_GROUP_DETAILS, CommonConstants.EMPTY);
                    }
                    else
                    {
                        _progressManager.StopProgressNotification();
                        this.Close();
                    }
                    break;
            }

            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// This function handles the Group members details from the engine
        /// </summary>
        /// <param name="tUIEvent"></param>
        private void HandleGroupMemberDetails(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (tUIEvent.m_strCode)
            {

                // Each successful response appends its JSON to _arListJSONGroupMemberDetail.
                // Repeated responses therefore add one entry each rather than replacing the
                // previous one.
                case ResponseCode.ResponseCode200:

                    _frmContactsGroups.populateGroupMembers(ref tUIEvent);
                    _arListJSONGroupMemberDetail.Add(tUIEvent.m_strJSONString);
                    _progressManager.StopShowingCommand(Command.CMD_GET_GROUP_MEMBER_DETAILS.ToString(), false);
                    break;
                default:
                    //Group member details will make the application to serve at the optimum level if success. But even though we face any issues we can proceed with other
                    //parts of execution. Hence stopping the progress for this command and continuing furtherly.
                    _progressManager.StopShowingCommand(Command.CMD_GET_GROUP_MEMBER_DETAILS.ToString(), false);
                    break;
            }

            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Ends one throttling period started by UpdateAlertGrid. It sets ipaRefresh so the next
        /// alert may update the grid again, and stops the timer so it fires only once per start.
        /// The refresh is marshalled onto the form's thread with Invoke. It passes null rather than
        /// an alert table, so alerts held back during the period can be picked up here.
        /// </summary>
        private void Ipatmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            ipaRefresh = true;
            ipaTmr.Stop();
            this.Invoke(new MethodInvoker(delegate()
            {
                _frmAlerts.UpdateAlerts(null);
            }));
        }

        /// <summary>
        /// An incoming individual alert shows a toast only while the window is in the background or
        /// minimized. It then updates the alerts grid, which may be throttled, and plays the IPA
        /// tone when the alert filter allows it.
        /// </summary>
        private void HandleIPAEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            {
                if ((isDispatcherInBackground()) || (WindowState == FormWindowState.Minimized))
                {
                    postLoggertNotification(eLogMesssageType.DBG_MSG, CommonConstants.IS_DISPATCHER_IN_BACKGROUND + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
                    string incomingAlert = _resourceManager.GetString(GenericTextConst.INCOMING_ALERT_FORMAT);
                    string contactName = tUIEvent.m_strContactName + System.Environment.NewLine;
                    string time = DateTime.Now.ToLocalTime().ToString();
                    incomingAlert = String.Format(incomingAlert, contactName, time);
                    _taskbarNotifier.Show(_resourceManager.GetString(GenericTextConst.IPA_TOASTHEADER), incomingAlert,
                                   500, 3000, 500, NotificationStatus.INFO);
                }

                // The stored filter parameter is converted to an integer and cast to
                // DisplayAlertType, so a value that is not numeric makes Convert.ToInt32 throw.
                DisplayAlertType alertfilter = (DisplayAlertType)Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue(DBParamsConst.ALERT_FILTER_TYPE));
                
                    UpdateAlertGrid(tUIEvent);
                    // The audit entry is written even when UpdateAlertGrid skipped the grid
                    // because a throttling period was still running.
                    postLoggertNotification(eLogMesssageType.AUDIT_LOG, string.Format(
                       System.Globalization.CultureInfo.InvariantCulture,
                     CommonConstants.AUDIT_LOG_FORMAT,
                     AuditModuleType.Alerts.ToString(),
                     AuditType.Received.ToString(),
                     Direction.Control.ToString(),
                     CommonConstants.AUDIT_LOG_INDIVIDUAL_PA_ADDED_TO_ALERTS_GRID));
                

                // play Tone only if the one is enabled in settings                    
                if ((alertfilter == DisplayAlertType.BOTH) || (alertfilter == DisplayAlertType.INDIVIDUAL))
                {
                    ToneHandler.Instance.PlayTone(ToneType.TONE_IPA);
                }
                postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Follows the same steps as HandleIPAEvent for missed calls, with two differences. The
        /// tone plays before the background toast, and the tone depends on the MCA filter instead
        /// of INDIVIDUAL.
        /// </summary>
        private void HandleMCAEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            {
                DisplayAlertType alertfilter = (DisplayAlertType)Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue(DBParamsConst.ALERT_FILTER_TYPE));
                UpdateAlertGrid(tUIEvent);
                postLoggertNotification(eLogMesssageType.AUDIT_LOG, string.Format(
                       System.Globalization.CultureInfo.InvariantCulture,
                     CommonConstants.AUDIT_LOG_FORMAT,
                     AuditModuleType.Alerts.ToString(),
                     AuditType.MissedCall.ToString(),
                     Direction.Control.ToString(),
                     CommonConstants.AUDIT_LOG_MISSED_CALL_ADDED_TO_ALERTS_GRID));
                // play Tone only if the one is enabled in settings
                if ((alertfilter == DisplayAlertType.BOTH) || (alertfilter == DisplayAlertType.MCA))
                {
                    ToneHandler.Instance.PlayTone(ToneType.TONE_MCA);
                }
                if ((isDispatcherInBackground()) || (WindowState == FormWindowState.Minimized))
                {
                    postLoggertNotification(eLogMesssageType.DBG_MSG, CommonConstants.IS_DISPATCHER_IN_BACKGROUND + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
                    string incomingAlert = _resourceManager.GetString(GenericTextConst.INCOMING_ALERT_FORMAT);
                    string contactName = tUIEvent.m_strContactName + System.Environment.NewLine;
                    string time = DateTime.Now.ToLocalTime().ToString();
                    incomingAlert = String.Format(incomingAlert, contactName, time);
                    _taskbarNotifier.Show(_resourceManager.GetString(GenericTextConst.MCA_TOASTHEADER), incomingAlert,
                                   500, 3000, 500, NotificationStatus.INFO);
                }
                postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Lets at most one alert event reach the grid directly per timer period. The first event
        /// clears ipaRefresh and starts ipaTmr. Further events are dropped until Ipatmr_Elapsed
        /// sets the flag again.
        /// </summary>
        private void UpdateAlertGrid(CUIEvent tUIEvent)
        {
            if (this.ipaRefresh == false)
            {
                return;
            }
            ipaRefresh = false;
            ipaTmr.Start();
            // Only code 200 passes the incoming alert table to the grid. Any other code still uses
            // up the current throttling period without updating the grid.
            switch (tUIEvent.m_strCode)
            {

                case ResponseCode.ResponseCode200:
                    _frmAlerts.UpdateAlerts(tUIEvent.m_dtIncomingIPA);
                    break;
            }
        }

        /// <summary>
        /// Applies the added, modified and deleted contacts to the contacts view and the map in
        /// that order. It then tells the engine a sync operation happened, passing "DATA_INIT".
        /// </summary>
        private void HandleContactDetailsModified(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            _frmContactsGroups.updateContacts(ref tUIEvent);
            _frmMaps.UpdateAddedContacts(ref tUIEvent);
            _frmMaps.UpdateModifiedContacts(ref tUIEvent);
            _frmMaps.UpdateDeletedContacts(ref tUIEvent);
            postEngineNotification(Command.CMD_NOTIFY_SYNC_OPERATION, "DATA_INIT");
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Group changes update the group and broadcast views and the map colour grid before the
        /// map's added, modified and deleted group information. No engine notification is sent
        /// here, unlike HandleContactDetailsModified.
        /// </summary>
        private void HandleGroupDetailsModified(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            _frmContactsGroups.updateGroupDetails(ref tUIEvent);
            _frmContactsGroups.UpdateBroadcastGroups();
            _frmSettings.UpdateMapColorGrid();
            _frmMaps.UpdateAddedGroupInfo(ref tUIEvent);
            _frmMaps.UpdateModifiedGroupInfo(ref tUIEvent);
            _frmMaps.UpdateDeletedGroupInfo(ref tUIEvent);
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Hands the refresh to the call-logs form.
        /// </summary>
        public void RefreshAlertLogs()
        {
            _frmCallLogs.RefreshAlertLogs();
        }

        /// <summary>
        /// This function handles the Contact details from the engine
        /// </summary>
        /// <param name="tUIEvent"></param>
        private void HandleContactDetailsEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (tUIEvent.m_strCode)
            {

                // On success the contact JSON is cached in _strJSONContactInfo, replacing any
                // earlier value.
                case ResponseCode.ResponseCode200:
                    _frmContactsGroups.populateContacts(ref tUIEvent);
                    _strJSONContactInfo = tUIEvent.m_strJSONString;
                    _progressManager.StopShowingCommand(Command.CMD_GET_CONTACT_DETAILS.ToString(), false);
                    break;
                // Uses the same retry-or-close choice as HandleGroupDetails. Yes re-posts
                // CMD_GET_CONTACT_DETAILS; No stops progress and closes the window.
                default:
                    if (MessageBox.Show(this, string.Format("{0} {1} {2}",
                        _resourceManager.GetString(GenericTextConst.ACTION_NAME_CONTACTS),
                        _resourceManager.GetString(GenericTextConst.FAILED),
                        _resourceManager.GetString(GenericTextConst.RETRY)),
                        _resourceManager.GetString(GenericTextConst.MESSAGEBOX_CAPTION_CONTACTDETAILS),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        postEngineNotification(Command.CMD_GET_CONTACT_DETAILS, CommonConstants.EMPTY);
                    }
                    else
                    {
                        _progressManager.StopProgressNotification();
                        this.Close();
                    }
                    break;
            }

            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        private void HandleConnectedToServerEvent(CUIEvent cUiEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (cUiEvent.m_strCode)
            {

                case ResponseCode.ResponseCode200:
                    _progressManager.StopShowingCommand("ConnectToServer", false);
                    // Connected again after the link was lost: the server side starts afresh, so
                    // the console initializes, logs in and registers again.
                    if (_isAllRegSuccess)
                    {
                        postEngineNotification(Command.INITIALIZATION, GetIEVersion());
                        postEngineNotification(Command.LOGINREQUEST, "");
                        HandleIPConnectivityLoginInProgress();
                    }
                    break;
                // A 408 on connection is fatal. The connection flag is cleared and further
                // notifications are stopped, then the module loader is uninitialized before the
                // modal message. The window closes after the user dismisses it.
                case ResponseCode.ResponseCode408:
                    _isConnectionToCDE = false;
                    _stopNotification = true;
                    _progressManager.StopProgressNotification();
                    _intfModuleLoader.UnInitializeModuleLoader();
                    MessageBox.Show(this, _resourceManager.GetString(GenericTextConst.CONNECTING_CDE_FAILED));
                    this.Close();
                    break;
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Keeps the presence combo box and _currentPresenceStatus in step with what the server
        /// reports. Combo index 1 stands for available and index 0 for do-not-disturb.
        /// </summary>
        private void HandleSelfPresenceEvent(CUIEvent tUIEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + System.Reflection.MethodBase.GetCurrentMethod().Name);
            lblPresenceTitle.Focus();
            switch (tUIEvent.m_strCode)
            {
                case ResponseCode.ResponseCode200:
                    switch (tUIEvent.m_strPresenceStatus)
                    {
                        case ConstantNotification.PRESENCEAVAILABLE:
                            // HandleSelfPresenceChange runs only when the reported status differs
                            // from the stored one. A repeated report of the current status only
                            // re-selects the combo entry.
                            if (_currentPresenceStatus != DispatcherPresence.DP_AVAILABLE)
                            {
                                HandleSelfPresenceChange();
                            }

                            imgCmbBoxDispatcherPresence.SelectedIndex = 1;
                            _currentPresenceStatus = DispatcherPresence.DP_AVAILABLE;
                            break;
                        case ConstantNotification.PRESENCEDND:
                            if (_currentPresenceStatus != DispatcherPresence.DP_UNAVAILABLE)
                            {
                                HandleSelfPresenceChange();
                            }

                            imgCmbBoxDispatcherPresence.SelectedIndex = 0;
                            _currentPresenceStatus = DispatcherPresence.DP_UNAVAILABLE;
                            break;
                    }
                    break;
                // Codes 202, 400, 500, 412 and 503 are ignored with no message. Only codes outside
                // this list and 200 reach the failure dialog.
                case ResponseCode.ResponseCode202:
                    break;
                case ResponseCode.ResponseCode400:
                    break;
                case ResponseCode.ResponseCode500:
                    break;
                case ResponseCode.ResponseCode412:
                    break;
                case ResponseCode.ResponseCode503:
                    break;
                default:
                    MessageBox.Show(this, _resourceManager.GetString(GenericTextConst.MESSAGEBOX_SELF_PRESENCEFAILED),
                        _resourceManager.GetString(GenericTextConst.MESSAGEBOX_CAPTION_SELF_PRESENCEFAILED),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // After a failed change that this console started, _selfPresenceChangeFailed
                    // is set and the pending flag is cleared. The combo is then set back from the
                    // stored status: index 0 when the status is not available, otherwise index 1.
                    if (_selfPresenceChange)
                    {
                        _selfPresenceChangeFailed = true;
                        _selfPresenceChange = false;
                        if (_currentPresenceStatus != DispatcherPresence.DP_AVAILABLE)
                        {
                            imgCmbBoxDispatcherPresence.SelectedIndex = 0;
                        }
                        else if (_currentPresenceStatus != DispatcherPresence.DP_UNAVAILABLE)
                        {
                            imgCmbBoxDispatcherPresence.SelectedIndex = 1;
                        }
                    }
                    _progressManager.StopShowingCommand(Command.MSG_DMR_EVENT_HANDLER_PRESENCE.ToString(), true);
                    break;
            }
            postLoggertNotification(eLogMesssageType.INFO, "+++++++++++++++++" + _selfPresenceChange.ToString() + "+++++++++++++++");
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Tells apart status changes this console started from changes the server made. A pending
        /// local change is cleared and its progress entry stopped. Otherwise
        /// _serverNotifiedSelfPresenceChange is set so other code can tell the change came from the
        /// server.
        /// </summary>
        private void HandleSelfPresenceChange()
        {
            if (_selfPresenceChange)
            {
                _selfPresenceChange = false;
                _progressManager.StopShowingCommand(Command.MSG_DMR_EVENT_HANDLER_PRESENCE.ToString(), true);
            }
            else
            {
                _serverNotifiedSelfPresenceChange = true;
            }
        }

        private void HandleCapabilitesEvent(CUIEvent cUiEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (cUiEvent.m_strCode)
            {

                case ResponseCode.ResponseCode202:
                    break;
                // Code 100 only updates the text of the existing progress entry to "trying"; the
                // entry stays open until a final code arrives.
                case ResponseCode.ResponseCode100:
                    _progressManager.UpdateCommand(Command.CMD_GET_CAPABILITIES.ToString(),
                        string.Format("{0} {1}",
                            _resourceManager.GetString(GenericTextConst.ACTION_NAME_CAPABILITIES),
                                _resourceManager.GetString(GenericTextConst.REQ_TRYING)));
                    break;
                case ResponseCode.ResponseCode200:
                    // The capability mask arrives as a decimal string and is parsed into a 64-bit
                    // value. A non-numeric string throws here, and a null string gives 0.
                    ClientCapabilites = Convert.ToInt64(cUiEvent.m_strCapabilites);
                    _progressManager.StopShowingCommand(Command.CMD_GET_CAPABILITIES.ToString(), false);
                    break;
                // A failure to fetch capabilities is not fatal; the progress entry is cleared and
                // startup continues.
                default:
                    _progressManager.StopShowingCommand(Command.CMD_GET_CAPABILITIES.ToString(), false);
                    break;
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        private void HandleSetCapabilitesEvent(CUIEvent cUiEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (cUiEvent.m_strCode)
            {

                case ResponseCode.ResponseCode202:
                    break;
                case ResponseCode.ResponseCode200:
                    _progressManager.StopShowingCommand(Command.CMD_SET_CLIENT_INFO.ToString(), false);
                    break;
                // Unlike most handlers in this class, a failure to set client info offers no
                // retry: it shows a message, stops all progress and closes the window.
                default:
                    MessageBox.Show(_resourceManager.GetString(GenericTextConst.PBAR_SET_CLIENT_CAPABILITIES_FAILED_MSG),
                        _resourceManager.GetString(GenericTextConst.PBAR_SET_CLIENT_CAPABILITIES),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    _progressManager.StopProgressNotification();
                    this.Close();
                    break;
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        private void HandleEngineCapabilitesEvent(CUIEvent cUiEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (cUiEvent.m_strCode)
            {

                case ResponseCode.ResponseCode202:
                    break;
                case ResponseCode.ResponseCode100:
                    _progressManager.UpdateCommand(Command.CMD_FETCH_ENGINE_CAPABILITIES.ToString(),
                        string.Format("{0} {1}",
                            _resourceManager.GetString(GenericTextConst.ACTION_ENGINE_CAPABILITIES),
                                _resourceManager.GetString(GenericTextConst.REQ_TRYING)));
                    break;
                // The engine capabilities are stored as the string received, with no parsing,
                // replacing any earlier value.
                case ResponseCode.ResponseCode200:
                    _engCapabilites = cUiEvent.m_strEngCapabilites;
                    _progressManager.StopShowingCommand(Command.CMD_FETCH_ENGINE_CAPABILITIES.ToString(), false);
                    break;
                default:

                    if (MessageBox.Show(this, string.Format("{0} {1} {2}",
                        _resourceManager.GetString(GenericTextConst.ACTION_ENGINE_CAPABILITIES),
                        _resourceManager.GetString(GenericTextConst.FAILED),
                        _resourceManager.GetString(GenericTextConst.RETRY)),
                        _resourceManager.GetString(GenericTextConst.MESSAGEBOX_CAPTION_ENGINECAPABILITES),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        postEngineNotification(Command.CMD_FETCH_ENGINE_CAPABILITIES, CommonConstants.EMPTY);
                    }
                    else
                    {
                        _progressManager.StopProgressNotification();
                        this.Close();
                    }
                    break;
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }

        private void HandleSubscriptionDetailEvent(CUIEvent cUiEvent)
        {
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_ENTER + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
            switch (cUiEvent.m_strCode)
            {

                case ResponseCode.ResponseCode202:
                    break;
                case ResponseCode.ResponseCode100:
                    _progressManager.UpdateCommand(Command.CMD_REQUEST_SUBSCRIPTION_DETAILS.ToString(),
                       string.Format("{0} {1}",
                            _resourceManager.GetString(GenericTextConst.ACTION_NAME_SUBSCRIBERDETAILS),
                                _resourceManager.GetString(GenericTextConst.REQ_TRYING)));
                    break;
                // The MDN is stored in _dispatcherMdn and handed to the engine interface only when
                // it is not empty, so an empty field keeps the previous value. The dispatcher name
                // is processed in either case.
                case ResponseCode.ResponseCode200:
                    if (!string.IsNullOrEmpty(cUiEvent.m_strDispatcherMDN))
                    {
                        _dispatcherMdn = cUiEvent.m_strDispatcherMDN;
                        _intfModuleLoader.GetEngineInterface().GetDispatcherMDN = cUiEvent.m_strDispatcherMDN;
                    }
                    HandleDispatcherNameChange(cUiEvent);
                    _progressManager.StopShowingCommand(Command.CMD_REQUEST_SUBSCRIPTION_DETAILS.ToString(), false);
                    break;
                // Uses the same retry-or-close choice as the other detail fetches. Yes re-posts
                // CMD_REQUEST_SUBSCRIPTION_DETAILS; No stops progress and closes the window.
                default:
                    if (MessageBox.Show(this, string.Format("{0} {1} {2}",
                        _resourceManager.GetString(GenericTextConst.ACTION_NAME_SUBSCRIBERDETAILS),
                        _resourceManager.GetString(GenericTextConst.FAILED),
                        _resourceManager.GetString(GenericTextConst.RETRY)),
                        _resourceManager.GetString(GenericTextConst.MESSAGEBOX_CAPTION_SUBSCRIBERDETAILS),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        postEngineNotification(Command.CMD_REQUEST_SUBSCRIPTION_DETAILS, CommonConstants.EMPTY);
                    }
                    else
                    {
                        _progressManager.StopProgressNotification();
                        this.Close();
                    }
                    break;
            }
            postLoggertNotification(eLogMesssageType.DBG_MSG, CommonOperations.COMMON_EXIT + this.GetType().FullName + CommonConstants.CHARACTER_DOT + MethodBase.GetCurrentMethod().Name);
        }
    }
}
