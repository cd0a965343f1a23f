/*
 * Builds the docked window layout of the main dispatcher form, runs its shutdown sequence, and
 * keeps map settings and the alert reminder timer. LoadUI gives each child window the shared
 * resource manager, module loader and this form, then shows it in the dock panel; later windows
 * are placed against the panes of earlier ones. On closing, FormClosing blocks re-entry and asks
 * for confirmation when a call or on-demand location tracking is active. It then tells the
 * launcher about the logout, saves the layout, map view and last map members to the database, and
 * posts logout or uninitialize to the engine. The reminder timer calls AlertReminderExpiry, which
 * posts an ALERT_POPUP notification; map colours and styles are serialized to JSON strings for the
 * map page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dispatcher_Queue;
using DispatcherShared;
using WeifenLuo.WinFormsUI.Docking;
using DravaVel;
using ModuleLoader;
using System.Reflection;
using Dispatcher.Exception;
using Npgsql;
using System.Threading;
using System.Resources;
using System.Drawing;
using System.Net.Mail;
using System.IO;
using System.Globalization;
using System.Web.Script.Serialization;

namespace DispatcherUI
{
    public partial class DispatcherMainUI : Form, IUIInterface
    {
        #region Variables

        /// <summary>
        /// Last map availability handled by UpdateMapAvailability; it starts false, so a first call
        /// with true changes the image and writes an audit entry, while a first call with false
        /// only sets Enabled.
        /// </summary>
        private bool _mapServiceStatus;

        #endregion

        #region CommonUI

        /// <summary>
        /// Order matters here: _frmAlerts must be shown before _frmContactsGroups docks into its
        /// Pane, and _frmCallControl must be shown before the two floating windows dock against its
        /// Pane.
        /// </summary>
        void LoadUI()
        {
            // Values below 1 are proportions of the dock panel, so the left dock area takes 30% of
            // its width and the top area 27% of its height.
            dockPanelMainController.DockLeftPortion = 0.3;
            dockPanelMainController.DockTopPortion = 0.27;

            // Each window gets the shared resource manager and module loader before Show, so they
            // are in place when the window first appears.
            _frmSettings.SetResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
            _frmSettings.Show(dockPanelMainController);

            _frmCallLogs.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
            _frmCallLogs.Show(dockPanelMainController);

            _frmMaps.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
            _frmMaps.Show(dockPanelMainController);

            _frmAlerts.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
            _frmAlerts.Show(dockPanelMainController, DockState.DockLeft);

            _frmContactsGroups.SetResourceManager(ref _resourceManager, this);
            // Contacts and groups are placed below the alerts pane, with 0.6 of that pane's space
            // going to the new window.
            _frmContactsGroups.Show(_frmAlerts.Pane, DockAlignment.Bottom, 0.6);

            _frmCallControl.setResourceManager(ref _resourceManager, this, _intfModuleLoader);
            // ShowHint decides where the following Show call puts the window when no dock state is
            // passed.
            _frmCallControl.ShowHint = DockState.DockTop; // set the default dock state of multiple calls window
            _frmCallControl.Show(dockPanelMainController);

            _frmNonMonitoredActiveGroupCalls.setResourceManager(ref _resourceManager, this, _intfModuleLoader);
            _frmNonMonitoredActiveGroupCalls.ShowHint = DockState.Float; // set the default dock state of non monitored window
            _frmNonMonitoredActiveGroupCalls.Show(dockPanelMainController);
            // The window is first shown floating so it has a FloatPane; that pane is then moved
            // into the top dock window, right of the call control pane, with proportion 0.005.
            _frmNonMonitoredActiveGroupCalls.DockHandler.FloatPane.DockTo(dockPanelMainController.DockWindows[DockState.DockTop], _frmCallControl.Pane, DockAlignment.Right, 0.005);
            // Once hidden, the window keeps its place in the layout but is not visible until its
            // DockState is changed again.
            _frmNonMonitoredActiveGroupCalls.DockState = DockState.Hidden;


            _tgsGroup.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
            _tgsGroup.ShowHint = DockState.Float; // set the default dock state of TGS window
            _tgsGroup.Show(dockPanelMainController);
            // Same float-then-dock steps as the non monitored window, but with proportion 0.706
            // beside the call control pane.
            _tgsGroup.DockHandler.FloatPane.DockTo(dockPanelMainController.DockWindows[DockState.DockTop], _frmCallControl.Pane, DockAlignment.Right, 0.706);

            // Brings the maps window to the front as the active content after all windows are
            // placed.
            _frmMaps.Activate();
            postLoggertNotification(eLogMesssageType.DEBUG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// To load the resource manager file.
        /// </summary>
        /// <returns>success status</returns>
        private int LoadResourceManager()
        {
            // Only logs the path; ResourceManagerExt is built without it.
            string CurrentPath = SharedProperties.ResourcePath;

            postLoggertNotification(eLogMesssageType.DEBUG, " Resource File Path::" + CurrentPath);

            try
            {
                _resourceManager = new ResourceManagerExt();
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, "Error While loading Resources. " + ex.ToString());
                // The caller gets a new exception with a short text only; the original details are
                // in the error log written just above.
                throw new Exception("Error While Loading Resources.");
            }

            // _tempresourceManager refers to the same instance, not a copy.
            _tempresourceManager = _resourceManager;

            // Returns 0 whenever it returns; failure is reported only by the exception.
            return 0;
        }

        #endregion 

        #region Events

        /// <summary>
        /// Runs for every close request. On a Windows shutdown it does nothing, so no logout,
        /// saving or engine messages take place.
        /// </summary>
        private void DispatcherMainUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            //If closing is called because of shutdown or restart we do not get any time for any async operations. 
            //we do not need the logout request in this case
            //simply return so we can go back to main windows event.
            if (e.CloseReason == CloseReason.WindowsShutDown)
                return;

            // While a close is in progress, a further close request is cancelled. This method
            // resets the flag only when the user declines one of the confirmations below. This
            // early return is outside the try, so MessageBoxManager.Unregister is not called here.
            if (_tryingToClose == true)
            {
                e.Cancel = true;
                return;
            }
            try
            {
                _tryingToClose = true;
                
                postLoggertNotification(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Any call state other than CALL_STATUS_NONE counts as an active call and asks the
                // user before logging out.
                if(CallContext.Instance.CurrentCallInformation.CallStatus != (int)CallState.CALL_STATUS_NONE)
                {
                    DialogResult active_call_confirm_result = MessageBox.Show(_resourceManager.GetString("txtLogOutConfirmation"), 
                        _resourceManager.GetString("txtLogOut"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    
                    if(active_call_confirm_result == DialogResult.No)
                    {
                        e.Cancel = true;
                        _tryingToClose = false;
                        return;
                    }
                }

                // Asked only after all registrations succeeded and at least one member has an
                // on-demand presence location request.
                if (_isAllRegSuccess && (_intfModuleLoader.GetDBInterface().GetOnDemandLocMembersCount(ODLReqType.ODL_REQ_PRESENCE) > 0))
                {
                    enumDialogResult result = CustomMbxODL.Show(_resourceManager.GetString("txtODLLogoutConfirmation"),
                                                         _resourceManager.GetString("txtODLCaption"), enumButtons.ContinueCancel, enumIcon.Question, 150);
                    // A zero result is handled the same as Cancel; the close is aborted and the
                    // re-entry flag cleared.
                    if (result == enumDialogResult.Cancel || result == 0)
                    {
                        e.Cancel = true;
                        _tryingToClose = false;
                        return;
                    }
                }

                // The launcher is told about the logout before any saving, and the presence
                // location timer is stopped; SendLogoutMessage ignores repeat calls.
                SendLogoutMessage(TypeOfLogout.DISPATCHER_LOGOUT);
                TimerPresenceLoacationUpdateStop();

                // Layout, map view and last map members are saved only for a registered session
                // that has not already logged out.
                if (_isAllRegSuccess && !_isLoggedOut)
                {
                    // The layout file sits next to the executable under a fixed name, so each
                    // close overwrites the previous layout.
                    _dockingConfigFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DispatcherUiDockingLayout_3.config");
                    dockPanelMainController.SaveAsXml(_dockingConfigFile);

                    object[] mapParams = _frmMaps.GetMapParams();
                    int nDispatcherID = _intfModuleLoader.GetEngineInterface().GetDispatcherID();

                    // Starts from the configured defaults; Convert.ToInt16 throws for a
                    // non-numeric default zoom, which ends in the catch below.
                    int zoomLevel = Convert.ToInt16(_mapDefaultZoomLevel);
                    string centreLattitude = _mapDefaultLattitude;
                    string centreLongitude = _mapDefaultLongitude;
                    // The map's values replace the defaults only when there are exactly three
                    // non-null entries, non-empty latitude and longitude, and a zoom that parses
                    // as an int.
                    if ((null != mapParams) && (3 == mapParams.Count()) && (null != mapParams[0]) && (null != mapParams[1])
                        && (null != mapParams[2]) && (mapParams[1].ToString() != string.Empty) && (mapParams[2].ToString() != string.Empty)
                        && (int.TryParse(mapParams[0].ToString(), out zoomLevel)))
                    {
                        // The en-US number format keeps a dot as decimal separator whatever the UI
                        // culture, e.g. 48.2 is saved as "48.2" rather than "48,2".
                        centreLattitude = Convert.ToString(mapParams[1], System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
                        centreLongitude = Convert.ToString(mapParams[2], System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    }
                    SaveMapParameters(zoomLevel, centreLattitude, centreLongitude);

                    //Locator Fix
                    string strQuery = _intfModuleLoader.GetDBInterface().GetOneTimeQuery(QueryID.DELETE_LOCATORS);
                    NpgsqlCommand oCommand = _intfModuleLoader.GetDBInterface().GetOneTimeCommand(strQuery);
                    _intfModuleLoader.GetDBInterface().ExecuteOneTimeCommand(oCommand, QueryType.DELETE_QUERY);
                    _intfModuleLoader.GetDBInterface().DestroyOneTimeCommand(oCommand);

                    object[] arrMembers = _frmMaps.GetLastMapMembers();
                    // A null or empty member list skips the insert; otherwise all members are
                    // stored under this dispatcher's id.
                    if (null != arrMembers && arrMembers.Length > 0)
                    {
                        CDBLastMapMembers obj = new CDBLastMapMembers();
                        obj.m_nDispatcherID = nDispatcherID;
                        obj.m_strContactMDN = arrMembers.ToList();
                        _intfModuleLoader.GetDBInterface().InsertIntoLastMapMembers(obj);
                    }
                    //Get Last Map Group (TGS) Members
                    object[] arrGroups = _frmMaps.GetLastMapGroups();
                    if (null != arrGroups && arrGroups.Length > 0)
                    {
                        CDBLastMapMembers obj = new CDBLastMapMembers();
                        obj.m_nDispatcherID = nDispatcherID;
                        obj.m_strContactMDN = arrGroups.ToList();
                        // Group entries use the same record type as members, marked with m_IsGroup
                        // so they can be told apart.
                        obj.m_IsGroup = true;
                        _intfModuleLoader.GetDBInterface().InsertIntoLastMapMembers(obj);
                    }
                }


                // After an authentication change only uninitialize is posted, whatever the network
                // state; otherwise logout and uninitialize each need the CDE connection and an
                // ONLINE or CONNECTING network.
                if (_isAuthChanged)
                {
                    postEngineNotification(Command.NOTIFY_UNINITIALIZE, "Uninitialize");
                    _progressManager.ShowProgress(Command.NOTIFY_UNINITIALIZE.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameUninitialize"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);
                   
                }
                else
                {
                    NetworkStatus networkStatus = _intfModuleLoader.GetEngineInterface().CurrentNetworkStatus;
                    //Fix for quickstart use-case 30
                    if (_isLoggedOutRequired)
                    {
                        // Logout is posted only when _isLoggedOutRequired is set and the engine
                        // can still be reached.
                        if (_isConnectionToCDE && (networkStatus == NetworkStatus.ONLINE || networkStatus == NetworkStatus.CONNECTING))
                        {
                            postEngineNotification(Command.NOTIFY_LOGOUT, "Logout");
                            _progressManager.ShowProgress(Command.NOTIFY_LOGOUT.ToString(), _resourceManager.GetString("txtLogOut"), false, true, CommandPriority.Low);
                        }
                    }
                    // Uninitialize is posted only if initialization was done, under the same
                    // connection check as logout.
                    if(_isInitialized)
                    {
                        if (_isConnectionToCDE && (networkStatus == NetworkStatus.ONLINE || networkStatus == NetworkStatus.CONNECTING))
                        {
                            postEngineNotification(Command.NOTIFY_UNINITIALIZE, "Uninitialize");
                            _progressManager.ShowProgress(Command.NOTIFY_UNINITIALIZE.ToString(), String.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameUninitialize"), _resourceManager.GetString("txtGenericReqTrying")), false, true, CommandPriority.Low);
                        }
                    }
                }
                // Database processing is stopped on both the normal and the error path.
                _intfModuleLoader.GetDBInterface().StopProcessing();
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                _intfModuleLoader.GetDBInterface().StopProcessing();
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.CUSTOM_MESSAGE_BOX);
            }
            finally
            {
                // Runs after every path inside the try, including the two user-cancel returns.
                MessageBoxManager.Unregister();
            }
        }
        /// <summary>
        /// Sends the logout to the launcher at most once per instance.
        /// </summary>
        private void SendLogoutMessage(TypeOfLogout typeOfLogout)
        {
            if (_isLogoutSent) // to avoid duplicate logout message
                return;
            // The flag is set before posting, so a failed post is logged but not tried again.
            _isLogoutSent = true;
            try
            {
                Disp_QueueMessage obj = new Disp_QueueMessage();
                // AppSpecific carries the message type, and Body carries the logout type as an
                // int.
                obj.QueueMessageFormat.AppSpecific = (int)DispatcherShared.MessageType.LOGOUT;
                obj.QueueMessageFormat.Label = "Logout";
                obj.QueueMessageFormat.Body = (int)typeOfLogout;
                obj.Destination = QueueType.LAUNCHER_INCOMING_QUEUE;
                InterProcessCommunicator.Instance.PostToProcess(obj);
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, " FALIED TO SEND LOGOUT MESSAGE TO APP LAUNCHER" + ex.ToString());
            }
        }
        /// <summary>
        /// Reads the reminder settings from the parameter table; only frequency drives the timer,
        /// while duration and repeat count are just logged here.
        /// </summary>
        public void StartAlertReminderTimer()
        {
            int frequency = Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERFREQUENCY"));
            int duration = Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERDURATION"));
            int repeatCount = Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERREPEATCOUNT"));
            postLoggertNotification(eLogMesssageType.DEBUG, String.Format("Reminder: Alert Reminder Timer started. Frequency : {0} Duration : {1} Repeatcount : {2}", frequency.ToString(), duration.ToString(), repeatCount.ToString()));
            // Frequency is in seconds and is used as both the first delay and the period, e.g. 30
            // gives a first callback after 30000 ms and then one every 30000 ms. A frequency of 0
            // fires once at once with no repeat. The callback runs on a thread-pool thread, not
            // the UI thread.
            tAlertReminderTimer = new System.Threading.Timer(new TimerCallback(AlertReminderExpiry), null, frequency * 1000 , (frequency * 1000));
            UpdateAlertGrid();
        } 

        /// <summary>
        /// Does nothing if the timer was never started.
        /// </summary>
        public void StopAlertReminderTimer()
        {
            if (tAlertReminderTimer != null)
            {
                postLoggertNotification(eLogMesssageType.INFO, "Reminder: Alert Reminder Timer Stopped ");
                // The field still holds the disposed timer afterwards, so a later call disposes it
                // again and refreshes the grid again.
                tAlertReminderTimer.Dispose();
                UpdateAlertGrid();

            }
        }

        /// <summary>
        /// Timer callback; the sender argument is unused, and an empty engine message with
        /// ALERT_POPUP asks for the alert popup.
        /// </summary>
        public void AlertReminderExpiry(object sender)
        {
            try
            {
                postLoggertNotification(eLogMesssageType.INFO, "Reminder: Alert Reminder Timer Expired ");

                CEngineLayerMessage oMsg = new CEngineLayerMessage();
                oMsg.m_strMessage = string.Empty;
                PostEngineNotification(Command.ALERT_POPUP, oMsg);
            }
            catch (System.Exception ex)
            {
                // Failures are logged at DEBUG level only and are not shown to the user.
                postLoggertNotification(eLogMesssageType.DEBUG, ex.Message);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method to save the last map settings for re-loading next time dispatcher is logged in
        /// </summary>
        public int SaveMapParameters(int nZoom, string strLat, string strLong)
        {
            // Returns the result of UpdateMapSettings, or 0 if any step throws.
            postLoggertNotification(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            int status = 0;
            try
            {
                // Settings are saved per dispatcher, keyed by the id the engine reports.
                int nDispatcherID = _intfModuleLoader.GetEngineInterface().GetDispatcherID();


                string strUpdateQuery = _intfModuleLoader.GetDBInterface().GetOneTimeQuery(QueryID.UPDATE_MAP_SETTINGS);
                NpgsqlCommand Cmd = _intfModuleLoader.GetDBInterface().GetOneTimeCommand(strUpdateQuery);

                _intfModuleLoader.GetDBInterface().SetParams(Cmd, "@LastMapCenterLat", strLat);
                // Parameter names must match the placeholders in the UPDATE_MAP_SETTINGS query
                // exactly as spelled.
                _intfModuleLoader.GetDBInterface().SetParams(Cmd, "@LastMapCenteLong", strLong);
                _intfModuleLoader.GetDBInterface().SetParams(Cmd, "@LastMapZoom", nZoom);
                _intfModuleLoader.GetDBInterface().SetParams(Cmd, "@DispatcherID", nDispatcherID);
                status = _intfModuleLoader.GetDBInterface().UpdateMapSettings(Cmd);

                // The one-time command is released only when the update ran without an exception.
                _intfModuleLoader.GetDBInterface().DestroyOneTimeCommand(Cmd);
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.CUSTOM_MESSAGE_BOX);
            }

            postLoggertNotification(eLogMesssageType.DEBUG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return status;
        }
        /// <summary>
        /// This function will update the map logo(image) based on the availability of the map service.
        /// </summary>
        /// <param name="isAvailable"></param>
        public void UpdateMapAvailability(bool isAvailable)
        {
            // Image and audit entry change only when availability differs from the last call;
            // Enabled is set on every call.
            postLoggertNotification(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                if (_mapServiceStatus != isAvailable)
                {
                    _mapServiceStatus = isAvailable;
                    if (isAvailable)
                    {
                        picMapProviderStatus.SizeMode = PictureBoxSizeMode.CenterImage;

                        // The audit text comes from the audit details table for the matching
                        // command.
                        String auditMessage = String.Format(_intfModuleLoader.GetAuditDetails()[AuditCommands.AUDIT_CMD_MAPSERVICE_AVAILABLE].Message);
                        SetAuditParameters(AuditCommands.AUDIT_CMD_MAPSERVICE_AVAILABLE, auditMessage);
                        picMapProviderStatus.Image = (Image)_resourceManager.GetObject("MapProviderStatus");
                        postLoggertNotification(eLogMesssageType.DEBUG, "Map Provider Status:: ON");
                    }
                    else
                    {
                        picMapProviderStatus.SizeMode = PictureBoxSizeMode.CenterImage;

                        String auditMessage = String.Format(_intfModuleLoader.GetAuditDetails()[AuditCommands.AUDIT_CMD_MAPSERVICE_NOT_AVAILABLE].Message);
                        SetAuditParameters(AuditCommands.AUDIT_CMD_MAPSERVICE_NOT_AVAILABLE, auditMessage);
                        picMapProviderStatus.Image = (Image)_resourceManager.GetObject("MapProviderStatusDown");
                        // The warning is prefixed with the current UTC time.
                        postLoggertNotification(eLogMesssageType.WARNING, DateTime.Now.ToUniversalTime().ToString() + "Map Provider Status:: OFF");
                    }
                }
                picMapProviderStatus.Enabled = isAvailable;
            }
            catch (System.Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.CUSTOM_MESSAGE_BOX);
            }

            postLoggertNotification(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// This function will load default values for map setting.
        /// </summary>
        private void LoadMapSettingValues()
        {
            // Code for filling language.
            List<CMapLanguageSettingValues> MapLanguage = new List<CMapLanguageSettingValues>();

            // Code to get Map Background Color.
            List<CMapBackgroundColorSettingValues> MapBackgroundColorList = new List<CMapBackgroundColorSettingValues>();
            // The first choice uses the value "transparent"; the other four are hex RGB values.
            CMapBackgroundColorSettingValues MapBackgroundColor = new CMapBackgroundColorSettingValues(_resourceManager.GetString("map_settings_color_transprent"), "transparent");

            MapBackgroundColorList.Add(MapBackgroundColor);
            MapBackgroundColor = new CMapBackgroundColorSettingValues(_resourceManager.GetString("map_settings_color_white"), "#FFFFFF");
            MapBackgroundColorList.Add(MapBackgroundColor);
            MapBackgroundColor = new CMapBackgroundColorSettingValues(_resourceManager.GetString("map_settings_color_lavenderBlush"), "#FBEFEF");
            MapBackgroundColorList.Add(MapBackgroundColor);
            MapBackgroundColor = new CMapBackgroundColorSettingValues(_resourceManager.GetString("map_settings_color_aliceBlue"), "#EFF5FB");
            MapBackgroundColorList.Add(MapBackgroundColor);
            MapBackgroundColor = new CMapBackgroundColorSettingValues(_resourceManager.GetString("map_settings_color_whiteSmoke"), "#F5F5F5");
            MapBackgroundColorList.Add(MapBackgroundColor);

            // The JSON array keeps the order in which the colours were added.
            _mapColorSetting = _JSONCreation.Serialize(MapBackgroundColorList.ToArray());
        }

        /// <summary>
        /// Tooltip display text for logout button.
        /// </summary>
        private void btnLogOut_MouseHover(object sender, EventArgs e)
        {
            // Looks up the tooltip text on each hover, so it follows the current resource manager.
            toolTipMainWindow.Show(_resourceManager.GetString("ToolTipLogOut"), btnLogOut);
        }
        /// <summary>
        /// Populate map style values which come from the Settings and creates a string of JSON which can be forwarded to callmap.js.
        /// </summary>
        private void PopulateAndCreateMapStyles()
        {
            // Sets _strJsonMapStyles from the current Settings language and stored map parameters.
            postLoggertNotification(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // A one-element array is serialized, so the JSON is an array holding a single style
            // object.
            MapStyle[] mapStyle = new MapStyle[1];
            MapStyle mst = new MapStyle();
            mst.LANG = _frmSettings.GetCorrespondingMapLanguage();
            // There is no try here: a parameter that fails to convert throws out of this method to
            // its caller.
            mst.AUTOTRACK = Convert.ToBoolean(_intfModuleLoader.GetDBInterface().GetParamValue("AUTOTRACK"));
            mst.SEL_BGCOL = (_intfModuleLoader.GetDBInterface().GetParamValue("SEL_BGCOL")).ToString();
            mst.SEL_FSIZE = (_intfModuleLoader.GetDBInterface().GetParamValue("SEL_FSIZE")).ToString();
            mst.SEL_OPACITY = Convert.ToDecimal(_intfModuleLoader.GetDBInterface().GetParamValue("SEL_OPACITY"));
            mst.SETT_BGCOL = (_intfModuleLoader.GetDBInterface().GetParamValue("SETT_BGCOL")).ToString();
            mst.SETT_FSIZE = (_intfModuleLoader.GetDBInterface().GetParamValue("SETT_FSIZE")).ToString();
            mst.SETT_OPACITY = Convert.ToDecimal(_intfModuleLoader.GetDBInterface().GetParamValue("SETT_OPACITY"));
            mst.MapRadiusType = Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue("MAPRADIUSTYPE"));
            mapStyle[0] = mst;
            _strJsonMapStyles = _JSONCreation.Serialize(mapStyle);
            postLoggertNotification(eLogMesssageType.DEBUG, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Gets the map language setting code.
        /// </summary>
        /// <returns>Language Code</returns>
        private string GetMapLanguageCode()
        {
            string languageID;
            CultureInfo currentCulture = null;
            // "en" is returned when LANGUAGEID is empty or cannot be turned into a culture.
            string strLangCode = "en";
            try
            {
                languageID = (_intfModuleLoader.GetDBInterface().GetParamValue("LANGUAGEID")).ToString();
                if (!string.IsNullOrEmpty(languageID))
                {
                    // LANGUAGEID is read as a numeric culture id, e.g. 1033 gives en-US and the
                    // code "en".
                    currentCulture = new CultureInfo(Convert.ToInt32(languageID));
                    strLangCode = currentCulture.TwoLetterISOLanguageName;
                    postLoggertNotification(eLogMesssageType.DEBUG, "Language Code sending to Map. Language Code : " + currentCulture.Name);
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                // A negative id ends here; the default code is kept.
                postLoggertNotification(eLogMesssageType.ERROR, "ArgumentOutOfRangeException Expection while Getting Language Code. This may due to culture id is less than zero. " + e.Message);
            }
            catch (Exception e)
            {
                // Any other failure, such as a non-numeric id or an unknown culture, is logged and
                // the default code kept.
                postLoggertNotification(eLogMesssageType.ERROR, "Generic Expection while Getting Language Code." + e.Message);
            }

            return strLangCode;
        }
        #endregion


    }

}
