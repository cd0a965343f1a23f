/*
 * Takes the dispatcher main form from startup to a ready state, and also handles floor-control
 * joystick events, capability feature bits, network loss and application exit.
 * performInitializationProcess sets things up in a fixed order: it registers the form, loads
 * modules, creates the queue sender wrappers in InitializeZMQ, loads localized resources, connects
 * to the CDE wrapper, and then sends a long series of engine commands through
 * postEngineNotification, each paired with a progress entry. Steps must keep this order because
 * later steps read state set by earlier ones: _engineSenderWrapper comes from InitializeZMQ, every
 * _resourceManager lookup needs LoadResourceManager, and the TGSC requests need SetTGScFeature to
 * have read ClientCapabilites. _isAllRegSuccess is shared state: it controls the sync retry loop,
 * whether joystick popups and audits appear, and which path HandleNetworkDown takes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Text;
using System.Resources;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using DispatcherUI;
using DravaVel;
using CustomUIControls;
using DispatcherShared;
using Dispatcher.Exception;
using ModuleLoader;

namespace DispatcherUI
{
    /// <summary>
    /// DISPATCHER APPLICATION
    /// </summary>
    public partial class DispatcherMainUI : System.Windows.Forms.Form, IUIInterface
    {
        /// <summary>
        /// Method posts E - Event to Engine Layer without any MessageContext details
        /// </summary>
        /// <param name="MsgType"> Message Type</param>
        /// <param name="strMessage">Message to be posted to the Engine Layer</param>
        public void postEngineNotification(Command MsgType, String strMessage, String trnID)
        {
            try
            {
                // Wraps the text and the transaction ID in a CEngineLayerMessage and sends it on
                // the engine queue under the label "Engine Layer", so a response can be matched to
                // trnID.
                CEngineLayerMessage objMessage = new CEngineLayerMessage();
                objMessage.m_strMessage = strMessage;
                objMessage.TrnID = trnID;

                Dispatcher_Queue.Disp_QueueMessage Msg = new Dispatcher_Queue.Disp_QueueMessage();
                Msg.QueueMessageFormat.Label = "Engine Layer";
                Msg.QueueMessageFormat.AppSpecific = (int)MsgType;
                // The command travels as its integer value in AppSpecific, and the payload object
                // goes in Body.
                Msg.QueueMessageFormat.Body = objMessage;

                // _engineSenderWrapper is assigned in InitializeZMQ, so this send only works after
                // InitializeZMQ has run.
                _engineSenderWrapper.SendMessage(Msg);
            }
            catch (Exception ex)
            {
                // The exception is logged and displayed but not rethrown, so the caller continues
                // and gets no sign that the send failed.
                postLoggertNotification(eLogMesssageType.MSG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
        }

        /// <summary>
        /// Method posts E - Event to Engine Layer
        /// </summary>
        /// <param name="MsgType">Message Type</param>
        /// <param name="strMessage">Message to be posted to the Engine Layer</param>
        public void postEngineNotification(Command MsgType, String strMessage)
        {
            try
            {
                // Same as the overload above, except that TrnID is left unset and the label is
                // "EngineNotification".
                CEngineLayerMessage objMessage = new CEngineLayerMessage();
                objMessage.m_strMessage = strMessage;

                Dispatcher_Queue.Disp_QueueMessage Msg = new Dispatcher_Queue.Disp_QueueMessage();
                Msg.QueueMessageFormat.Label = "EngineNotification";
                Msg.QueueMessageFormat.AppSpecific = (int)MsgType;
                Msg.QueueMessageFormat.Body = objMessage;

                _engineSenderWrapper.SendMessage(Msg);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.MSG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
        }

        /// <summary>
        /// Registers this form in the shared form table under the key "dispatchermainform" and
        /// passes the table to CModuleLoader before any module is loaded.
        /// </summary>
        private void PopulateUIInstances()
        {
            _uiFormInstances.Add("dispatchermainform", this);
            CModuleLoader.UIFormInstances = _uiFormInstances;
            // Reading Handle makes WinForms create the window handle at this point in startup
            // instead of waiting for the form to be shown.
            IntPtr handle = this.Handle; // Creates handle only at the Dispatcher Load not at Login
        }

        #region Initialization

        /// <summary>
        /// Functon to initialize the whole environmnet
        /// </summary>
        /// <returns>
        /// Always returns 0
        /// </returns>
        private int performInitializationProcess()
        {
            // The method returns -1 only after closing the form, which happens when the map
            // settings are invalid or activation is cancelled. In every other case it returns 0,
            // including when an exception from any step is caught below, because that exception
            // skips all remaining steps.
            try
            {
                PopulateUIInstances();
                
                //load the modules
                if (_intfModuleLoader.LoadModules() != 0)
                {
                    // A nonzero result from LoadModules counts as failure. The throw jumps
                    // straight to the outer catch, so nothing after this point runs.
                    throw new System.InvalidOperationException("Failed loading modules");
                }

                if (_intfModuleLoader.InitializeModuleLoader(this) != 0)
                {
                    throw new System.InvalidOperationException("Failed loading modules");
                }
                // Creates the engine, logger, database and applauncher sender wrappers, which
                // every postEngineNotification call below depends on.
                InitializeZMQ();
                
                postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, " INITIALIZED ALL THE MODULES SUCCESSFULLY");
                postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "Zero Mq :::: CDE Wrapper Address = " + _cdeWrapperAddress);
                postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "Zero Mq :::: Applauncher Address = " + _applauncherAddress);
                
                // Must come before every _resourceManager lookup below, starting with the taskbar
                // resources and the message box captions.
                LoadResourceManager();
                _taskbarNotifier.SetResources();

                // The button captions are all set before Register, so the localized text is in
                // place when MessageBoxManager starts applying it.
                MessageBoxManager.Abort = _resourceManager.GetString("txtMessageBoxAbortButton");
                MessageBoxManager.Ignore = _resourceManager.GetString("txtMessageBoxIgnoreButton");
                MessageBoxManager.Cancel = _resourceManager.GetString("txtMessageBoxCancelButton");
                MessageBoxManager.No = _resourceManager.GetString("txtMessageBoxNoButton");
                MessageBoxManager.OK = _resourceManager.GetString("txtMessageBoxOKButton");
                MessageBoxManager.Retry = _resourceManager.GetString("txtMessageBoxRetryButton");
                MessageBoxManager.Yes = _resourceManager.GetString("txtMessageBoxYesButton");

                MessageBoxManager.Register();
                CustomMbxODL.SetResourcesToCustomMbxODL(_resourceManager);

                CallStateManager.Instance.SetCallStateManager(this);
                _progressManager = new ProgressManager(this, _resourceManager.GetString("txtProgressBarTitle"));
                // Only the exact string "1" turns on exception display; "0", "", "true" and any
                // other value give false.
                bool isException = ((_intfModuleLoader.GetDBInterface().GetParamValue("SHOWEXCEPTION").ToString() == "1") ? true : false);
                
                ExceptionManager.Instance.ShowException = isException;
                LoadExceptionFrameworkLiterals();
                
                //Opening Database Connection
                _intfModuleLoader.StartProcessing(_resourceManager);
                _intfModuleLoader.PopulateAuditDetails(_resourceManager);
                this.Text = _resourceManager.GetString("ProductName");
                pictureBox1.Image = (Image)_resourceManager.GetObject("logo");
                // The local configuration is read before SetServerConfiguration and the server
                // configuration after it. IsValidGoogleMapDetails later reads
                // _localappConfiguration, so this assignment must come first.
                _localappConfiguration = SharedProperties.LocalConfiguraion;
                SharedProperties.SetServerConfiguration();
                _serverappConfiguration = SharedProperties.ServerConfiguraion;
                ToolTip toolTipHelp = new ToolTip();
                toolTipHelp.SetToolTip(btnHelpLink, _resourceManager.GetString("txtDispatcherHelpPageTooltip"));
                btnHelpLink.BackgroundImageLayout = ImageLayout.Center;
                btnHelpLink.BackgroundImage = (Image)_resourceManager.GetObject("imgHelp");
                btnHelpLink.AccessibleName = _resourceManager.GetString("txtDispatcherHelpPageTooltip");
                populateImageList(); // To Populate Image list for Alert tones
                SetupUI();
                ToneHandler.Instance.CdePath = _cdePath;
                //Initialize resources across Tone Handler
                ToneHandler.Instance.SetUIInterface(this);
                // Fonts are applied after SetupUI so that they reach the controls it builds.
                SetFont(_frmSettings.GetHeaderFont(), _frmSettings.GetApplicationFont());
                
                //Validate the Google map provider and client ID
                if (IsValidGoogleMapDetails() == false)
                {
                    // An invalid map setup closes the form and stops initialization before any
                    // connection is made or any engine command is sent.
                    Close();
                    return -1;
                }
                LoadMapTextSetting();
                Icon = (Icon)_resourceManager.GetObject("DispatcherIcon");
                // The CDE wrapper address must be assigned before ConnectToServer. If the
                // connection fails, a reconnect attempt starts, _isConnectionToCDE is not set
                // here, and initialization still continues.
                _intfModuleLoader.GetTCPInterface().AssignCDEWrapperAddress(_cdeWrapperAddress);
                if (_intfModuleLoader.GetTCPInterface().ConnectToServer())
                {
                    _isConnectionToCDE = true;
                }
                else
                {
                    _intfModuleLoader.GetTCPInterface().TryReconnectingToServer();
                }

                //Connect to Server
                _progressManager.ShowProgress("ConnectToServer", _resourceManager.GetString("txtTryingtoConnectToServer"), false, true, CommandPriority.Low);

                // Maps the LOGLEVEL parameter to a log category and sends it to the engine before
                // the init request.
                SendLogLevelToCDE();

                //Initialisation
                postEngineNotification(Command.CMD_MM_INIT_RESP, GetIEVersion());
                // From here on, each request is posted and then followed by a ShowProgress call
                // keyed by the command name string, for example "CMD_MM_INIT_RESP", with a
                // localized "trying" message.
                _progressManager.ShowProgress(Command.CMD_MM_INIT_RESP.ToString(), _resourceManager.GetString("txtGenericActionNameInitialization") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);

                postEngineNotification(Command.CMD_MM_SUBSCRIPTION_STATUS, "");
                _progressManager.ShowProgress(Command.CMD_MM_SUBSCRIPTION_STATUS.ToString(), _resourceManager.GetString("txtGenericActionNameSubscriptionStatus") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);

                postEngineNotification(Command.CMD_MM_INFORM_ENG_CAPABILITIES, "");
                _progressManager.ShowProgress(Command.CMD_MM_INFORM_ENG_CAPABILITIES.ToString(), _resourceManager.GetString("txtGenericActionNameEngineCapabilities") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);

                // The capabilities string is sent without its own progress entry here; one is
                // shown under this command's key only in the branch where activation is not
                // required.
                postEngineNotification(Command.CMD_MM_SET_CLIENT_CAPABILITIES, _engCapabilites);

                //Activation Start
                frmActivationInformation frmActivationInformation = new frmActivationInformation();
                frmActivationInformation.ApplyFontSettings(_frmSettings.GetHeaderFont(), _frmSettings.GetApplicationFont());
                // When activation is required, the loop runs while _activationFailed is 1. Nothing
                // in this method changes that value, so leaving the loop depends on it being
                // changed while the progress display for the activation request is up.
                if (_activationRequired == 1) // it is having valid value
                {
                    _progressManager.ShowProgress("WaitForActivation", _resourceManager.GetString("txtUiProgresssbarWaitingActivationKey"), false, false, CommandPriority.Low);
                    while (_activationFailed == 1)
                    {
                        // The dialog gets _tempresourceManager by reference, not _resourceManager.
                        frmActivationInformation.setResourceManager(ref _tempresourceManager);
                        DialogResult Results = DialogResult.Ignore;
                        // Results starts as Ignore so the dialog is shown at least once. It is
                        // shown again for any result other than OK, Cancel or None, such as Abort.
                        while (Results != DialogResult.None)
                        {
                            Results = frmActivationInformation.ShowDialog(this);
                            if (Results == DialogResult.OK || Results == DialogResult.Cancel)
                                break;
                        }
                        if (Results == DialogResult.OK)
                        {
                            // OK sends the typed key as the activation payload. If the loop ended
                            // with None, nothing is sent and only the progress entry below is
                            // shown.
                            postEngineNotification(Command.CMD_MM_SEND_ACTIVATION, frmActivationInformation.txtActivationKey.Text);
                        }
                        else if (Results == DialogResult.Cancel)
                        {
                            // Cancel tells the user the application is closing, stops the progress
                            // display, closes the form and returns -1.
                            MessageBox.Show(this, _resourceManager.GetString("txtApplicationClosing"));
                            _progressManager.StopProgressNotification();
                            Close();
                            return -1;
                        }
                        _progressManager.ShowProgress(Command.CMD_MM_SEND_ACTIVATION.ToString(), _resourceManager.GetString("txtGenericActionNameActivation") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);
                    }
                }
                else
                {
                    _progressManager.ShowProgress(Command.CMD_MM_SET_CLIENT_CAPABILITIES.ToString(), _resourceManager.GetString("txtPBar_SetClientCapabilities") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);
                }
                //Activation End
                postEngineNotification(Command.CMD_MM_GET_TBL_USER_2MB_RECORD, "");
                // On-demand configuration is initialized between the two table requests, after the
                // user record is requested.
                _frmSettings.InitializeOndemandConfiguration();
                postEngineNotification(Command.CMD_MM_GET_TBL_SUBSCRIBER_ALIAS, "");
                _progressManager.ShowProgress(Command.CMD_MM_GET_TBL_USER_2MB_RECORD.ToString(), _resourceManager.GetString("txtGenericActionNameSubscriberDetails") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);
                //Setup complete
                postEngineNotification(Command.CMD_MM_GET_CLEAR_GROUP_GUI_ITEMS, "");

                // This flag is set just before the login request, marking that a logout is now
                // needed when the session ends.
                _isLoggedOutRequired = true;
                postEngineNotification(Command.CMD_MM_LOGIN_TRANS, "");
                _progressManager.ShowProgress(Command.CMD_MM_LOGIN_TRANS.ToString(), _resourceManager.GetString("txtLoginTrying"), false, true, CommandPriority.Low);

                postEngineNotification(Command.CMD_MM_DOWNLOAD_MUSIC, "false");
                // The sync progress entry is shown only if the sync-end notice has not already
                // arrived.
                if (_isSyncEndReceived == false)
                {
                    _progressManager.ShowProgress("LoginSync", _resourceManager.GetString("txtSynchingContactWithServer"), false, true, CommandPriority.Low);
                }
                postEngineNotification(Command.CMD_MM_DB_SYNC, "");
                
                postEngineNotification(Command.CMD_MM_GET_TBL_MONITORED_CONTACT, "");
                _progressManager.ShowProgress(Command.CMD_MM_GET_TBL_MONITORED_CONTACT.ToString(), _resourceManager.GetString("txtGenericActionNameContacts") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);

                postEngineNotification(Command.CMD_MM_GET_TBL_MONITORED_GROUP, "");
                _progressManager.ShowProgress(Command.CMD_MM_GET_TBL_MONITORED_GROUP.ToString(), _resourceManager.GetString("txtGenericActionNameGroups") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);
                // Requests details for each known group one at a time. With 3 rows, the progress
                // text is formatted with (1,3), then (2,3), then (3,3).
                DataRowCollection dataRows = _frmContactsGroups.GetGroupIDs();
                int totalGroups = dataRows.Count, groupIndex = 1;
                string progBarMsg;
                foreach (DataRow dr in dataRows)
                {
                    progBarMsg = String.Format(_resourceManager.GetString("txtProgressBarGroupsRetrieval"), groupIndex, totalGroups);
                    // The GroupID cast throws if a row holds a non-string value such as DBNull;
                    // the outer catch then skips every later step.
                    postEngineNotification(Command.CMD_MM_REQ_GROUP_DETAILS, (String)dr["GroupID"]);
                    _progressManager.ShowProgress(Command.CMD_MM_REQ_GROUP_DETAILS.ToString(), progBarMsg, false, true, CommandPriority.Low);
                    groupIndex++;
                }
                // Map colours are prepared after the group requests, and only then is
                // _isMapsDetailsFetched set to true.
                _intfModuleLoader.GetDBInterface().PrepareMapColors();
                _isMapsDetailsFetched = true;

                // sync retry
                while (syncRetry <= _maxSyncRetry && _isAllRegSuccess == false)
                {
                    // Each pass stops the response timer and then restarts it, so the timer runs
                    // from this DATA_INIT request. The loop ends once _isAllRegSuccess becomes
                    // true or syncRetry goes past _maxSyncRetry.
                    _intfModuleLoader.StopCommandTimer(Command.CMD_MM_STANDBY_INITIALIZATION_RESP);
                    postEngineNotification(Command.CMD_MM_STANDBY_INITIALIZATION, "DATA_INIT");
                    _intfModuleLoader.StartCommandTimer(Command.CMD_MM_STANDBY_INITIALIZATION_RESP, true);
                    _progressManager.ShowProgress(Command.CMD_MM_STANDBY_INITIALIZATION.ToString(), _resourceManager.GetString("txtGenericActionNameRegistrationStatus") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);
                }
                
                postEngineNotification(Command.CMD_MM_SET_ENGINE_CAPABILITIES, "");
                _progressManager.ShowProgress(Command.CMD_MM_SET_ENGINE_CAPABILITIES.ToString(), _resourceManager.GetString("txtGenericActionNameEngineCapabilities") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);


                /*TGC setting is sent before any tgsc command is sent because of the client capability handling in the engine lib*/
                SetTGScFeature();
                // Like SetTGScFeature, this reads ClientCapabilites; it sets the broadcast flag
                // that the broadcast controls rely on later.
                SetBroadcastFeature();
                
                // The three TGSC requests go out in this order, and only when the TGSC capability
                // bit was set.
                if (IsTGSFeatureEnabled == true)
                {
                    postEngineNotification(Command.CMD_MM_TGSC_TGC_REQ, "");
                    _progressManager.ShowProgress(Command.CMD_MM_TGSC_TGC_REQ.ToString(), _resourceManager.GetString("txtGettingTgscConfig"), false, true, CommandPriority.Low);
                }
                if (IsTGSFeatureEnabled == true)
                {
                    postEngineNotification(Command.CMD_MM_GET_TBL_TGSC_CONFIG, "");
                    _progressManager.ShowProgress(Command.CMD_MM_GET_TBL_TGSC_CONFIG.ToString(), _resourceManager.GetString("txtGettingTgscList"), false, true, CommandPriority.Low);
                }
                if (IsTGSFeatureEnabled == true)
                {
                    postEngineNotification(Command.CMD_MM_REQ_OM_VOICE, "");
                    _progressManager.ShowProgress(Command.CMD_MM_REQ_OM_VOICE.ToString(), _resourceManager.GetString("txtTgscMode"), false, true, CommandPriority.Low);
                }

                postEngineNotification(Command.CMD_MM_READY_TO_START_ALL_GROUP_PRESENCE, "");
                
                _tgsGroup.PopulateAllMonitorGroups();
                _frmContactsGroups.SetBroadcastControls();
                // The retry counter is reset before UI_READY so that later standby initialization
                // starts counting from zero.
                syncRetry = 0;
                postEngineNotification(Command.CMD_MM_STANDBY_INITIALIZATION, "UI_READY");
                _progressManager.ShowProgress(Command.CMD_MM_STANDBY_INITIALIZATION.ToString(), _resourceManager.GetString("txtGenericActionNameRegistrationStatus") + " " + _resourceManager.GetString("txtGenericReqTrying"), false, true, CommandPriority.Low);

                //Show Task Bar if DB Back up not exist
                m_strBackupPath = Convert.ToString(_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH"));
                m_strExportPath = Convert.ToString(_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH"));
                // The backup path names a file or sub-item, so its parent directory is the one
                // checked for existence (a drive root, which has no parent, is checked itself).
                // The export path itself must be an existing directory.
                if (string.IsNullOrEmpty(m_strBackupPath) || !Directory.Exists(Directory.GetParent(m_strBackupPath)?.FullName ?? m_strBackupPath))
                    ShowTaskBar(_resourceManager.GetString("txtValidateBackupPathHdr"), _resourceManager.GetString("txtValidateBackupPathContent"), NotificationStatus.ERROR_NOTIFICATION);
                // This check is independent of the backup check, so both error notifications can
                // appear.
                if (string.IsNullOrEmpty(m_strExportPath) || !Directory.Exists(m_strExportPath))
                    ShowTaskBar(_resourceManager.GetString("txtValidateExportPathHdr"), _resourceManager.GetString("txtValidateExportPathContent"), NotificationStatus.ERROR_NOTIFICATION);

                SendColorsAndContactsToMapOnLoad();

                TimerPresenceLoacationUpdateStart();

                //Start Alert Reminder in case of Reminder is enabled
                if (Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue("ISALERTREMINDERENABLED")) == 1)
                    StartAlertReminderTimer();

                // If TGS is enabled, set the camped group to NO_PRIORITY
                if (IsTGSFeatureEnabled == true)
                {
                    // The camped-group priority request is sent only when TGSC is enabled, and
                    // only after all monitored groups are populated.
                    ReqToChangeCampedToNoPriority();
                }
                SendwyUpdateParamsToAppLauncher();
            }
            catch (Exception ex)
            {
                // The log entry is the type name and method name followed by the full exception
                // text.
                postLoggertNotification(eLogMesssageType.MSG_TYPE_ERROR, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            return 0;

        }

        /// <summary>
        /// Send WyUpdate parameters value to AppLauncher
        /// </summary>
        private void SendwyUpdateParamsToAppLauncher()
        {
            // Joins three parameters with "|"; values A, B and C give "A|B|C". A null parameter
            // throws on ToString, and that exception goes up to the caller's catch.
            string wyUpdateExpiryIntervalParam = ((object)_intfModuleLoader.GetDBInterface().GetParamValue("WYUPDATEEXPIRYINTERVAL")).ToString();
            string wyUpdateServerParam = ((object)_intfModuleLoader.GetDBInterface().GetParamValue("WYUPDATESERVERPATH")).ToString();
            string wyUpdateUpgradeParam = ((object)_intfModuleLoader.GetDBInterface().GetParamValue("WYUPDATEUPGRADEPATH")).ToString();
            string strComments = wyUpdateExpiryIntervalParam + "|" + wyUpdateServerParam + "|" + wyUpdateUpgradeParam;

            Dispatcher_Queue.Disp_QueueMessage Msg = new Dispatcher_Queue.Disp_QueueMessage();
            // The message goes from the dispatcher to the applauncher through
            // InterProcessCommunicator, not through _genericSenderWrapper.
            Msg.Destination = DispatcherShared.QueueType.AD_APPLAUNCHER;
            Msg.Source = DispatcherShared.QueueType.CDE_DISPATCHER;
            Msg.QueueMessageFormat.Label = "WyUpdate";
            Msg.QueueMessageFormat.AppSpecific = (int)ModuleLoader.Command.CMD_DISPATCHER_TIMEINTERVAL_TO_APPLAUNCHER;
            Msg.QueueMessageFormat.Body = strComments;
            InterProcessCommunicator.Instance.PostToProcess(Msg);
        }

        /// <summary>
        /// Sends the CMD_MM_TGSC_ADD_GID_TO_PRIORITY_LIST_REQ command with groupLoc and Priority as the parameters
        ///before it sends the command it will fecth the groupLoc and set the camped group to NO_PRIORITY using UI API
        ///which returns the groupLoc.
        /// </summary>
        void ReqToChangeCampedToNoPriority()
        {
            // FetchMonitoredCampedGroupDetails fills the message by reference. Its return value
            // picks the case: 0 means the query succeeded, -1 means it failed, and any other value
            // is logged as unknown.
            CDBMonitorGroupMessage dbMonitorGroupMessage = new CDBMonitorGroupMessage();
            int returnValue = _intfModuleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref dbMonitorGroupMessage);
            switch (returnValue)
            {
                case 0: //Select query SUCCESS
                    {
                        // The request is sent only for a camped group whose AgRejAttach equals
                        // Constants.TRUE or Constants.FALSE; any other value sends nothing.
                        if (dbMonitorGroupMessage.IsCamped == true && (Constants.TRUE.Equals(dbMonitorGroupMessage.AgRejAttach) || Constants.FALSE.Equals(dbMonitorGroupMessage.AgRejAttach)))
                        {
                            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "Request to Add Camped Group to TGSC Priority Only Group. PositionIndex : " + dbMonitorGroupMessage.PositionIndex);
                            // The group is named by its PositionIndex, not its group ID, and is
                            // sent with priority 99.
                            PostEngineNotification(Command.CMD_MM_TGSC_ADD_GID_TO_PRIORITY_LIST_REQ,
                                                   new CEngineLayerTGSMessage()
                                                   {
                                                       PositionIndex = dbMonitorGroupMessage.PositionIndex,
                                                       Priority = 99
                                                   }
                                );
                        }
                        break;
                    }
                case -1:
                    {
                        postLoggertNotification(eLogMesssageType.MSG_TYPE_WARNING, "Received Failure message when calling to FetchMonitoredCampedGroupDetails");
                        break;
                    }
                default:
                    {
                        postLoggertNotification(eLogMesssageType.MSG_TYPE_WARNING, "Unknown Return value received when calling to FetchMonitoredCampedGroupDetails");
                        break;
                    }
            }
        }

        /// <summary>
        /// Function for sending the LogLevel parameter to the CDE Wrapper
        /// </summary>
        void SendLogLevelToCDE()
        {
            //Sending the values of the Log levels and to choose between the modes Option1: "LOG_CATEGORY_DEBUG_DETAIL,","LOG_CATEGORY_INFO,","LOG_CATEGORY_ERROR"  
            string logLevelParam = (string)_intfModuleLoader.GetDBInterface().GetParamValue("LOGLEVEL");
            // Only "0", "1" and "2" map to a category. Anything else, including a null string,
            // falls to default, which logs an error and sends the ERROR category.
            switch (logLevelParam)
            {
                case "0":
                    {
                        postEngineNotification(Command.CMD_APP_UPADATE_LOG_LEVEL, "LOG_CATEGORY_DEBUG_DETAIL");
                        break;
                    }
                case "1":
                    {
                        postEngineNotification(Command.CMD_APP_UPADATE_LOG_LEVEL, "LOG_CATEGORY_INFO");
                        break;
                    }
                case "2":
                    {
                        postEngineNotification(Command.CMD_APP_UPADATE_LOG_LEVEL, "LOG_CATEGORY_ERROR");
                        break;
                    }
                default:
                    {
                        postLoggertNotification(eLogMesssageType.MSG_TYPE_ERROR, "Unknown Parameter received while Send Log mode to CDEWrapper. Sending Default Mode(ERROR Mode).");
                        postEngineNotification(Command.CMD_APP_UPADATE_LOG_LEVEL, "LOG_CATEGORY_ERROR");
                        break;
                    }
            }
        }

        #endregion

        #region Joystick
        private string GetIEVersion()
        {
            // The version is cached in IEVersion, so the WebBrowser control is created, read and
            // disposed only on the first call.
            if (String.IsNullOrEmpty(IEVersion))
            {
                using (WebBrowser wb = new WebBrowser())
                {
                    IEVersion = wb.Version.ToString();
                }
            }
            return IEVersion;
        }

        //Released Joystick Button
        private void _joyStickDeviceManager_OnJoyStickButtonReleased(Object sender, DeviceMonitor.JoyStickDeviceArg e)
        {
            // The released and pressed handlers build the same CallInitiatingDevices record from
            // the event arguments. The button number is only logged and is not passed to
            // HandlePTTDeviceNotification.
            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "JOYSTICK : ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "JOYSTICK : ArgInfo :Device Name :" + e.DeviceName + "Device state :" + e.deviceState.ToString() + "Vender PID VID :" + e.VID_PID + "Button No :" + e.ButtonNumber);
            DravaVel.CallInitiatingDevices ArgCallDevice = new CallInitiatingDevices();
            ArgCallDevice.AccessoryType = AccessoryType.JOYSTICK;
            ArgCallDevice.DeviceName = e.DeviceName;
            // The raw device state is cast straight to DeviceState, so the two enums must keep
            // matching numeric values.
            ArgCallDevice.StateofDevice = (DeviceState)e.deviceState;
            ArgCallDevice.VID_PID = e.VID_PID;
            HandlePTTDeviceNotification(ArgCallDevice);

            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        //Pressed Joystick button
        private void _joyStickDeviceManager_OnJoyStickButtonPressed(Object sender, DeviceMonitor.JoyStickDeviceArg e)
        {
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : ArgInfo :Device Name :" + e.DeviceName + "Device state :" + e.deviceState.ToString() + "Vender PID VID :" + e.VID_PID + "Button No :" + e.ButtonNumber);
            // Same mapping as the release handler; only the first log entry's message type
            // differs.
            DravaVel.CallInitiatingDevices ArgCallDevice = new CallInitiatingDevices();
            ArgCallDevice.AccessoryType = AccessoryType.JOYSTICK;
            ArgCallDevice.DeviceName = e.DeviceName;
            ArgCallDevice.StateofDevice = (DeviceState)e.deviceState;
            ArgCallDevice.VID_PID = e.VID_PID;
            HandlePTTDeviceNotification(ArgCallDevice);

            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        //Removed JoyStick Device
        private void _joyStickDeviceManager_OnJoyStickRemoved(Object sender, DeviceMonitor.JoyStickDeviceArg e)
        {
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : ArgInfo :Device Name :" + e.DeviceName + "Device state :" + e.deviceState.ToString() + "Vender PID VID :" + e.VID_PID);

            // Builds "DeviceName : localized removed text\n" for the popup. The audit copy
            // replaces the newline with a space.
            StringBuilder strInfo = new StringBuilder();
            StringBuilder strinfo2 = new StringBuilder();
            strinfo2.Append(_resourceManager.GetString("txtUiDeviceTaskBarRemoved"));
            strInfo.Append(e.DeviceName + " : " + strinfo2.ToString() + "\n");
            // The popup and audit appear only after registration has fully succeeded, but the
            // device is removed from settings in every case.
            if (_isAllRegSuccess == true)
            {
                _taskbarNotifier.Show(_resourceManager.GetString("txtUiDeviceTaskBarFloorControlDeviceInfo"), strInfo.ToString(), 500, 3000, 500);
                SetAuditParameters(AuditCommands.AUDIT_FLOORCONTROL__DEVICE_INFO, _resourceManager.GetString("txtUiDeviceTaskBarFloorControlDeviceInfo") + " : " + strInfo.Replace('\n', ' ').ToString());
            }
            _frmSettings.RemoveFloorControlDevice(e.DeviceName);
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        //Device Connected
        private void _joyStickDeviceManager_OnJoyStickConnected(Object sender, DeviceMonitor.JoyStickDeviceArg e)
        {
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : ArgInfo :Device Name :" + e.DeviceName + "Device state :" + e.deviceState.ToString() + "Vender PID VID :" + e.VID_PID);

            StringBuilder strInfo = new StringBuilder();
            StringBuilder strinfo2 = new StringBuilder();
            strinfo2.Append(_resourceManager.GetString("txtUiDeviceTaskBarConnected"));
            // Mirrors the removal handler: the popup and audit depend on _isAllRegSuccess, while
            // the settings list always gets the device.
            strInfo.Append(e.DeviceName + " : " + strinfo2.ToString() + "\n");
            if (_isAllRegSuccess == true)
            {
                _taskbarNotifier.Show(_resourceManager.GetString("txtUiDeviceTaskBarFloorControlDeviceInfo"), strInfo.ToString(), 500, 3000, 500);
                SetAuditParameters(AuditCommands.AUDIT_FLOORCONTROL__DEVICE_INFO, _resourceManager.GetString("txtUiDeviceTaskBarFloorControlDeviceInfo") + " : " + strInfo.Replace('\n', ' ').ToString());
            }
            _frmSettings.AddFloorControlDevice(e.DeviceName);
            postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "JOYSTICK : EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        /// <summary>
        /// We need to set the TGS feature to ENABLED/DISABLED from the client capabilities.
        /// </summary>
        void SetTGScFeature()
        {
            // ANDs ClientCapabilites with a one-bit mask; any nonzero result means the bit is set.
            // For example, capabilities of 268435456 + 32 turn on both this flag and the broadcast
            // flag.
            long tgscCapability = this.ClientCapabilites & 268435456L;
            if (tgscCapability != 0)
            {
                IsTGSFeatureEnabled = true;
            }
            else
            {
                IsTGSFeatureEnabled = false;
            }
        }

        void SetLogUploadToRLSfb()
        {
            // Same bit test with a different mask. When the bit is set it sets IsLogUploadToRLS to
            // true; when the bit is clear it only logs.
            long capability = this.ClientCapabilites & 33554432L;
            if (capability != 0)
            {
                postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "Log Upload to RLS Feature bit enabled");
                IsLogUploadToRLS = true;
            }
            else
            {
                postLoggertNotification(eLogMesssageType.MSG_TYPE_INFO, "Log Upload to RLS Feature bit disabled");
            }
        }

        void SetBroadcastFeature()
        {
            // Tests a single bit with value 32; capabilities of 33 set the flag, capabilities of
            // 64 clear it.
            long broadcastCapability = this.ClientCapabilites & 32L;
            if (broadcastCapability != 0)
            {
                IsBroadcastFeatureEnabled = true;
            }
            else
            {
                IsBroadcastFeatureEnabled = false;
            }
        }


        public void InitializeZMQ()
        {
            // Creates one sender wrapper each for the engine, logger, database and applauncher
            // queues. Calling this again replaces all four.
            _engineSenderWrapper = new Dispatcher_Queue.Disp_QueueWrapper(new Dispatcher_Queue.Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.CDE_ENGINE), false);
            _loggerSenderWrapper = new Dispatcher_Queue.Disp_QueueWrapper(new Dispatcher_Queue.Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.CDE_LOGGER), false);
            _dbSenderWrapper = new Dispatcher_Queue.Disp_QueueWrapper(new Dispatcher_Queue.Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.CDE_DATABASE), false);
            _genericSenderWrapper = new Dispatcher_Queue.Disp_QueueWrapper(new Dispatcher_Queue.Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.CDE_APPLAUNCHER), false);
        }

        #region Application Upgrade Check
        private bool IsApplicationUpgraded()
        {
            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            bool isUpgraded = true;
            // Compares the two version parameters as exact strings, with no trimming or parsing.
            // Any difference, even "A" against "A ", reports an upgrade.
            string applicationVersion = ((object)_intfModuleLoader.GetDBInterface().GetParamValue("CURRENTAPPLICATIONVERSION")).ToString();
            string applicationAtServer = ((object)_intfModuleLoader.GetDBInterface().GetParamValue("APPLICATIONVERSIONATSERVER")).ToString();
            if (applicationVersion == applicationAtServer)
            {
                isUpgraded = false;
            }
            else
            {
                isUpgraded = true;
                postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "Dispatcher application upgraded during offline");
            }
            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            return isUpgraded;
        }
        #endregion

        #region R5.7LA Phase One Google Map Data Fields
        public bool IsValidGoogleMapDetails()
        {
            bool isValidLocalSetting = true;
            // Reads the map URI and client ID from the maps form. The commercial flag is true only
            // when the app setting exists and equals "true" in any letter case.
            string mapUri = _frmMaps._mapUri;
            string mapClientId = _frmMaps._mapClientId;
            bool isMapCommercial = false; //by default

            //Get is commerical parameter from app.config
            if (_localappConfiguration.AppSettings.Settings[MapIsCommercialKey] != null && _localappConfiguration.AppSettings.Settings[MapIsCommercialKey].Value.ToLower() == "true")
            {
                isMapCommercial = true;
            }

            // The URI must be non-empty and a well-formed absolute URI. The client ID is needed
            // only in commercial mode, and only the first failing check shows a message.
            if (string.IsNullOrEmpty(mapUri) || !System.Uri.IsWellFormedUriString(mapUri, UriKind.Absolute))
            {
                MessageBox.Show(_resourceManager.GetString("txtGoogleMapProvideServiceUri"), _resourceManager.GetString("frmMapsName"), MessageBoxButtons.OK);
                isValidLocalSetting = false;
            }
            else if (isMapCommercial && string.IsNullOrEmpty(mapClientId))
            {
                MessageBox.Show(_resourceManager.GetString("txtGoogleMapProvideValidClientId"), _resourceManager.GetString("frmMapsName"), MessageBoxButtons.OK);
                isValidLocalSetting = false;
            }
            return isValidLocalSetting;
        }
        #endregion

        #region Fonts
        public Font GetHeaderFont()
        {
            // Both font getters pass through to the settings form, which stays the single source
            // for fonts.
            return _frmSettings.GetHeaderFont();
        }

        public Font GetGenericFont()
        {
            return _frmSettings.GetApplicationFont();
        }
        #endregion Fonts

        #region Exception Framework Localisation
        private void LoadExceptionFrameworkLiterals()
        {
            // Maps the keys the exception framework looks up to localized strings. Some keys
            // differ from their resource names: txtWarning comes from txtGenericWarning and
            // txtExceptionFormTitle from txtGenericApplicationName.
            Dictionary<string, string> localLiteralDictionary = new Dictionary<string, string>();

            localLiteralDictionary.Add("txtUnhandlledException", _resourceManager.GetString("txtUnhandlledException"));
            localLiteralDictionary.Add("txtWarning", _resourceManager.GetString("txtGenericWarning"));
            localLiteralDictionary.Add("txtApplicationExit", _resourceManager.GetString("txtApplicationExit"));
            localLiteralDictionary.Add("txtApplicationContinue", _resourceManager.GetString("txtApplicationContinue"));
            localLiteralDictionary.Add("txtHideDetails", _resourceManager.GetString("txtHideDetails"));
            localLiteralDictionary.Add("txtShowDetails", _resourceManager.GetString("txtShowDetails"));
            localLiteralDictionary.Add("txtExceptionFormTitle", _resourceManager.GetString("txtGenericApplicationName"));
            // The whole dictionary is assigned at once, replacing any literals set earlier.
            ExceptionManager.Instance.ResourceLiterals = localLiteralDictionary;
        }
        #endregion

        private void HandleNetworkDown()
        {
            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            // If the user is already closing, a forced exit is requested first; the method has no
            // return there, so the checks below still run.
            if (_tryingToClose == true) //During Close button handling
            {
                ForceExitApplication();
            }
            // After full registration, the network loss is shown as a non-cancellable progress
            // entry under the CMD_CTA_NWK_UP key. Before full registration, the application logs
            // out, tells the user to retry later, and exits.
            if (_isAllRegSuccess == true)
            {
                _progressManager.ShowProgress(Command.CMD_CTA_NWK_UP.ToString(), _resourceManager.GetString("txtNetworkDown"), false, false, CommandPriority.Low);
            }
            else
            {
                _progressManager.StopProgressNotification();
                // The notification stop flag is set before the forced logout is sent.
                _stopNotification = true;
                SendLogoutMessage(TypeOfLogout.LOGOUT_FORCE);
                MessageBox.Show(_resourceManager.GetString("txtNetworkDownRetryLater"), _resourceManager.GetString("txtGenericApplicationName"));
                ForceExitApplication();
            }
            postLoggertNotification(eLogMesssageType.MSG_TYPE_LOG, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }

        public void ExitApplication()
        {
            // Blocks the calling thread for two seconds before closing the form.
            Thread.Sleep(2000);
            Close();
        }

        public void ForceExitApplication()
        {
            // Undoes the earlier MessageBoxManager.Register, stops database processing and sends a
            // forced logout before exiting. Any exception from Application.Exit is swallowed.
            MessageBoxManager.Unregister();
            _intfModuleLoader.GetDBInterface().StopProcessing();
            SendLogoutMessage(TypeOfLogout.LOGOUT_FORCE);
            try
            {
                Application.Exit();
            }
            catch
            { }
        }
    }
}
