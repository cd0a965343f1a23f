/*
 * Handles the main dispatcher form's reactions to audio and PTT device notifications, rebuilds the
 * docking layout on request, and polls the database for fleet member presence and location. It
 * also sends on-demand location requests to the engine queue, opens the help page, edits config
 * files and measures text. Presence polling starts with TimerPresenceLoacationUpdateStart, which
 * refreshes once and then arms a timer whose Elapsed handler repeats the refresh until
 * TimerPresenceLoacationUpdateStop. Work from device handlers and the refresh that touches child
 * forms (_frmSettings, _frmMaps, _frmContactsGroups) is wrapped in Invoke, so it runs on the
 * form's UI thread and the caller waits for it to finish.
 */
using CommonInterfaceInfrastructure;
using Dispatcher.Exception;
using Dispatcher_Queue;
using ModuleLoader;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using WeifenLuo.WinFormsUI.Docking;
using System.Media;
using System.Windows.Forms.Integration;
using DravaVel;
using System.Deployment;

namespace DispatcherUI
{
    /// <summary>
    /// This is the Main UI Class of the Dispatcher UI Assembly.
    /// Class Implements the IUIInterface to mainly control modification of UI Components
    /// from the Main Application Thread Context
    /// </summary>
    public partial class DispatcherMainUI : System.Windows.Forms.Form, IUIInterface
    {

        /// <summary>
        /// This Method shows the UI notification to user while device insertion and removal.
        /// </summary>
        /// <param name="deviceNotification">Audio device notification.</param>
        private void HandleAudioDeviceNotification(EventArgs deviceNotification)
        {

            // The parameter is typed as EventArgs, but it must really be an
            // AudioDeviceMonitorEventArgs: any other type throws InvalidCastException, and null
            // throws on the DeviceList access, because this method has no try/catch.
            List<AudioDeviceInfo> audioDeviceList = ((AudioDeviceMonitorEventArgs)(object)deviceNotification).DeviceList;

            StringBuilder sbAudioDeviceLog = new StringBuilder();

            // Each device adds one line to the log text; an empty device list still posts an empty
            // INFORMATION message.
            foreach (AudioDeviceInfo audioDevice in audioDeviceList)
            {
                sbAudioDeviceLog.AppendLine("DEVICE LOG UI >>> AUDIO DEVICE UI LAYER >>> " +
                        "Device ID - " + audioDevice.DeviceID + " : " +
                        "Device Name - " + audioDevice.DeviceName + " : " +
                        "Device Type - " + audioDevice.DeviceType + " : " +
                        "Device Priority ID - "+ audioDevice.PriorityID + " : "+
                        "Device Status - " + audioDevice.Status);
            }

            postLoggertNotification(eLogMesssageType.INFORMATION, sbAudioDeviceLog.ToString());


            // The cast already succeeded at the top of the method, so this `as` yields the same
            // object and not null.
            DeviceOperation audioDeviceOperation = (deviceNotification as AudioDeviceMonitorEventArgs).AudioDeviceOperation;

            // A removal only refreshes the settings form's device list; every other operation also
            // shows the connected notification, built from the whole device list and not just the
            // newly added device.
            if (audioDeviceOperation == DeviceOperation.REMOVED)
            {
                // Invoke is synchronous, so this method returns only after the settings form has
                // been repopulated.
                this.Invoke(new MethodInvoker(delegate()
                {
                    _frmSettings.PopulateAudioDevices(deviceNotification);
                }));
            }
            else
            {

                this.Invoke(new MethodInvoker(delegate()
                {
                    _frmSettings.PopulateAudioDevices(deviceNotification);

                    // Show Audio Device Connected Notification to User.                    
                    ShowDeviceConnectedNotification((deviceNotification as AudioDeviceMonitorEventArgs).DeviceList);


                }));

            }
          
        }

        /// <summary>
        /// This Method shows the UI Control According to PTT Status.
        /// </summary>
        /// <param name="callInitiatingDevices">Device that initiated the call.</param>
        private void HandlePTTDeviceNotification(CallInitiatingDevices callInitiatingDevices)
        {
            postLoggertNotification(eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            // Because Invoke blocks until CallControlProcess returns on the UI thread, the EXIT
            // trace below is logged after the call control work is done.
            Invoke(new MethodInvoker(delegate()
            {
                CallControlProcess(callInitiatingDevices);

            }));
            postLoggertNotification(eLogMesssageType.TRACE, "EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);


        }


        /// <summary>
        /// To Rest the Dispatxher UI Layout
        /// </summary>
        private void btnResetLayout_Click(object sender, EventArgs e)
        {
            postLoggertNotification(eLogMesssageType.TRACE, "ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            DialogResult shouldResetLayout = MessageBox.Show(_resourceManager.GetString("txtUiDefaultLayoutRestMessage"), _resourceManager.GetString("txtUiDefaultLayoutRestMessageHeader"),
          MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Answering No leaves the current layout untouched; only the ENTER and EXIT traces are
            // written.
            if (shouldResetLayout == DialogResult.Yes)
            {
                // Setting each of the eight dockable forms to Unknown detaches it from its current
                // pane, so the same instances can be shown again on the new panel below.
                _frmSettings.DockState = DockState.Unknown;
                _frmCallLogs.DockState = DockState.Unknown;
                _frmMaps.DockState = DockState.Unknown;
                _frmAlerts.DockState = DockState.Unknown;
                _frmContactsGroups.DockState = DockState.Unknown;
                _frmCallControl.DockState = DockState.Unknown;
                _frmNonMonitoredActiveGroupCalls.DockState = DockState.Unknown;
                _tgsGroup.DockState = DockState.Unknown;

                // The right side is evaluated before the assignment, so the new panel's theme
                // takes the skin of the panel being replaced.
                dockPanelMainController = new WeifenLuo.WinFormsUI.Docking.DockPanel() { Theme = new DispatcherDockTheme(dockPanelMainController.Theme.Skin) };
                this.Controls.Add(dockPanelMainController);
                this.dockPanelMainController.Dock = DockStyle.Fill;
                this.dockPanelMainController.DocumentStyle = DocumentStyle.DockingWindow;

                //bring the form to front, it fixes some issue which doesn't allows docking
                dockPanelMainController.BringToFront();

                //Set the docking width on the main form.
                this.dockPanelMainController.DockLeftPortion = 0.30;
                // Dock portions below 1 are fractions of the form: 0.30 of the width for the left
                // area and 0.27 of the height for the top area.
                this.dockPanelMainController.DockTopPortion = 0.27;


                //Show the form on the main dock panel.
                _frmSettings.Show(dockPanelMainController);

                // Settings, call logs and maps are shown without an explicit state, so each lands
                // where its own ShowHint places it.
                _frmCallLogs.Show(dockPanelMainController);

                _frmMaps.Show(dockPanelMainController);

                // Alerts must be docked before the next line, because contacts and groups is
                // placed inside the alerts pane, taking the bottom 0.60 of it.
                _frmAlerts.Show(dockPanelMainController, DockState.DockLeft);

                _frmContactsGroups.Show(_frmAlerts.Pane, DockAlignment.Bottom, 0.60);

                // Call control has to be shown before the two forms below, since both dock against
                // _frmCallControl.Pane.
                _frmCallControl.ShowHint = DockState.DockTop;
                _frmCallControl.Show(dockPanelMainController);

                _frmNonMonitoredActiveGroupCalls.ShowHint = DockState.Float;
                _frmNonMonitoredActiveGroupCalls.Show(dockPanelMainController);
                // The form is first shown floating and then its float pane is docked to the right
                // of call control in the top dock window, with a 0.005 proportion.
                _frmNonMonitoredActiveGroupCalls.DockHandler.FloatPane.DockTo(
                       dockPanelMainController.DockWindows[DockState.DockTop],
                       _frmCallControl.Pane,
                       DockAlignment.Right, 0.005);
                // After being docked into its slot the form is hidden, so it keeps that position
                // but stays invisible until its state changes again.
                _frmNonMonitoredActiveGroupCalls.DockState = DockState.Hidden;

                _tgsGroup.ShowHint = DockState.Float;
                _tgsGroup.Show(dockPanelMainController);
                // Same float-then-dock sequence as above, but this pane takes a 0.706 proportion
                // to the right of call control.
                _tgsGroup.DockHandler.FloatPane.DockTo(
                       dockPanelMainController.DockWindows[DockState.DockTop],
                       _frmCallControl.Pane,
                       DockAlignment.Right, 0.706);

            }
            postLoggertNotification(eLogMesssageType.TRACE, " EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        }


        /// <summary>
        /// To show the tooltip for Reset Layout button
        /// </summary>
        private void btnResetLayout_MouseHover(object sender, EventArgs e)
        {
            // The tooltip text comes from the resource manager, so it follows the UI language
            // resources.
            toolTipMainWindow.Show(_resourceManager.GetString("txtUiResetLayout"), btnResetLayout);
        }

		/// <summary>
		/// Starting polling refreshes once right away, so the UI does not wait a full interval for
		/// the first data.
		/// </summary>
		private void TimerPresenceLoacationUpdateStart()
        {
            try
            {
                UpdatePresenceLocationAtUiAndMap();

                // The database parameter is read as seconds and turned into milliseconds; for
                // example "30" gives 30000. A non-numeric value, or a result of zero or less
                // (which a System.Timers.Timer rejects), throws, so the catch logs it and the
                // timer is never started.
                _timerPresenceLoacationUpdate.Interval = 1000 * (Convert.ToInt32(_intfModuleLoader.GetDBInterface().GetParamValue("PRESENCELOCATIONUPDATEINTERVAL")));
                // The handler is added each time this method runs.
                _timerPresenceLoacationUpdate.Elapsed += new System.Timers.ElapsedEventHandler(TimerPresenceLoacationUpdateExpired);
                _timerPresenceLoacationUpdate.Start();
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
                // Errors are both logged and sent through ExceptionManager to the Windows event
                // log.
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.Windows_Event_Log);
            }

        }

        private void TimerPresenceLoacationUpdateStop()
        {
            try
            {
                // Stopping only halts the Elapsed events; the handler stays subscribed, so a later
                // Start resumes the same refresh.
                _timerPresenceLoacationUpdate.Stop();
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.Windows_Event_Log);
            }

        }

        private void TimerPresenceLoacationUpdateExpired(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Each tick runs the same refresh as the first call in
            // TimerPresenceLoacationUpdateStart.
            UpdatePresenceLocationAtUiAndMap();
        }

        private void UpdatePresenceLocationAtUiAndMap()
        {

            // Everything is wrapped in one try, so a database or UI failure is logged and
            // reported, and the next tick simply tries again.
            try
            {
                //get updated presence and location information from DB here and update map and then update Contact
                int updatedPresenceListCount = 0;
                String jSonUpdatedLocationInfo;
                // The empty start value lets the check below skip the map update when the database
                // call returns no JSON.
                jSonUpdatedLocationInfo = String.Empty;
                //Get the locaiton information here
                _intfModuleLoader.GetDBInterface().GetFleetMembersUpdatedLocation(ref updatedPresenceListCount, ref jSonUpdatedLocationInfo);

                // Non-empty JSON goes to the map and, when the count is non-zero, to the contacts
                // module as well; both get the same CUIEvent.
                if (!String.IsNullOrEmpty(jSonUpdatedLocationInfo))
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "Updated presence and location infomration: " + jSonUpdatedLocationInfo);
                    // The full JSON is written to the audit trail as well as to the trace log.
                    postAuditMessage("CONTACTPRESENCELOCATIONNOTIFICATION", "Updated presence and location infomration: " + jSonUpdatedLocationInfo, 0, "");
                    //update location to the maps
                    CUIEvent update = new CUIEvent();
                    update.m_strJSONString = jSonUpdatedLocationInfo;
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        _frmMaps.UpdateLocationInfo(ref update);
                        // With a count of 3 and non-empty JSON, contacts are updated here with the
                        // JSON and again below with an empty event; with empty JSON only the empty
                        // update runs.
                        if (updatedPresenceListCount != 0)
                        {
                            _frmContactsGroups.updateContacts(ref update);
                        }
                    }));
                }

                //Update Presence Information to Contact Module
                if (updatedPresenceListCount > 0)
                {
                    //Invoke the UI in UI Thread before calling.
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        // This second update carries a new CUIEvent whose JSON string is never
                        // set.
                        CUIEvent update = new CUIEvent();                        
                        _frmContactsGroups.updateContacts(ref update);                        
                    }));

                }
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.Windows_Event_Log);
            }

        }

        /// <summary>
        /// This method will set the map colors based on Priority
        /// </summary>

        public void SetMapGroupColors(string jsMapColors)
        {
            postLoggertNotification(eLogMesssageType.TRACE, " ENTER::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
            //Wrapping in try / catch to not to have unexpected crash
            try
            {//make sure the map is loaded first
                // Colors are applied only when LoadStatus equals 3; otherwise they are only
                // logged, and this method keeps no copy to apply later.
                if (_frmMaps.LoadStatus == 3)
                {
                    _frmMaps.SetMapGroupColors(jsMapColors);
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFORMATION, "Setting Map Group Color");
                    postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, String.Format("Map Color Settings::: \n{0}", jsMapColors));
                }
                else
                {
                    postLoggertNotification(ModuleLoader.eLogMesssageType.INFORMATION, "Map is not loaded");
                }
            }
            catch (Exception e)
            {
                // Failures here are only logged, not passed to ExceptionManager as in the timer
                // paths.
                postLoggertNotification(eLogMesssageType.ERROR, e.ToString());
            }
            postLoggertNotification(eLogMesssageType.TRACE, " EXIT::" + this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);


        }

       private void UpdateCallStatusToInitiated()
        {
            //Update Call Status
            CallContext.Instance.CurrentCallInformation.CallStatus = 1;
           
        }

        /// <summary>
        /// Post ODL Request To Engine.
        /// </summary>
        /// <param name="jSonOnDemandRequest">jSON ODL Redquest.</param>
        public void PostODLReqToEngineLayer(string jSonOnDemandRequest)
        {
           
            try
            {
                // The whole request JSON is traced before sending.
                postLoggertNotification(ModuleLoader.eLogMesssageType.TRACE, "ODl Req Sent to Engine Layer. jSon :: " + jSonOnDemandRequest);

                // The JSON is passed unchanged; the engine message only wraps it as its message
                // string.
                CEngineLayerMessage message = new CEngineLayerMessage();
                message.m_strMessage = jSonOnDemandRequest;

               
                //create a queue for dispatcher to engine
                Disp_QueueMessage myMesResponse = new Disp_QueueMessage();

                myMesResponse.QueueMessageFormat.Label = "EngineNotification";
                // Label and AppSpecific are set on the message envelope before the body, and 165
                // is passed as is.
                myMesResponse.QueueMessageFormat.AppSpecific = 165;

                myMesResponse.QueueMessageFormat.Body = message;
                _engineSenderWrapper.SendMessage(myMesResponse);

            }
            catch (Exception qException)
            {
                // A send failure is only logged; the caller gets no result or exception.
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, qException.ToString());
            }
        }

        private void btnHelpLink_Click(object sender, EventArgs e)
        {
            openHelpPage();           
        }

        public void openHelpPage()
        {
            try
            {
                // The local Version setting builds the key, for example "2.1" gives "help_2.1"; a
                // missing Version entry throws and ends in the catch below.
                string version = _localappConfiguration.AppSettings.Settings["Version"].Value;
                string HelpURLkey = "help_" + version;
                string urlValue = String.Empty;

                // The version-specific URL from the server config wins, and help_default is used
                // only when that entry is missing or empty.
                if ((_serverappConfiguration.AppSettings.Settings[HelpURLkey] != null) &&
                   !String.IsNullOrEmpty(_serverappConfiguration.AppSettings.Settings[HelpURLkey].Value))
                {
                    urlValue = _serverappConfiguration.AppSettings.Settings[HelpURLkey].Value;
                }
                else if ((_serverappConfiguration.AppSettings.Settings["help_default"] != null) &&
                        !String.IsNullOrEmpty(_serverappConfiguration.AppSettings.Settings["help_default"].Value))
                {
                    urlValue = _serverappConfiguration.AppSettings.Settings["help_default"].Value;
                }

                if (!String.IsNullOrEmpty(urlValue))
                {
                    // The URL is handed to Process.Start, which opens it with the system's default
                    // handler for that address.
                    System.Diagnostics.Process.Start(urlValue);
                    postLoggertNotification(eLogMesssageType.TRACE, "Key for the help page is: " + HelpURLkey);
                    postLoggertNotification(eLogMesssageType.TRACE, "Help page opened is: " + urlValue);
                }
                else
                {
                    // On this branch urlValue is always empty, so the log shows only the key that
                    // was tried.
                    postLoggertNotification(eLogMesssageType.TRACE, "Help page url is not found. Key: "+ HelpURLkey +"Value: "+urlValue);
                }
            }
            catch (Exception exp)
            {
                // Only the exception message is logged, not the stack trace.
                postLoggertNotification(eLogMesssageType.ERROR, "Help page url not available." + exp.Message);
            }
        }

        /// <summary>
        /// Returns 0 when the setting was saved and -1 on any failure.
        /// </summary>
        public int UpdateConfigFile(string fileName,string key,string value)
        {
            int result = -1;
            try
            {
                ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
                string currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The file name is resolved against the folder of the executing assembly, not the
                // process working directory.
                string newPath = Path.Combine(currentPath, fileName);
                configFileMap.ExeConfigFilename = newPath;
                // ConfigurationUserLevel.None opens the shared file itself rather than a per-user
                // copy.
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

                //UpdateSetting
                config.AppSettings.Settings[key].Value = value;
                // Save writes the change back to the mapped file on disk.
                config.Save();
                result = 0;
            }
            catch (Exception sendMsgException)
            {
                postLoggertNotification(ModuleLoader.eLogMesssageType.ERROR, sendMsgException.ToString());
            }
            return result;
        }

        /// <summary>
        /// Gets the Size of the string in Pixels
        /// </summary>
        ///<param name="Data">String</param>
        ///<returns>Returns the size of the given string in Pixels.</returns>
        public int GetStringPixelSize(string Data)
        {
            // Width is measured on this form's Graphics with the font from GetGenericFont, so it
            // matches how the UI draws that font.
            Graphics g = this.CreateGraphics();
            Font font = GetGenericFont();
            SizeF stringSize = new SizeF();
            stringSize = g.MeasureString(Data, font);
            // The fractional width is cut toward zero, so 57.8 pixels returns 57.
            return (int)stringSize.Width;
        }

        private void DispatcherMainUI_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Pressing F1 on the form opens the same help page as the help button.
            openHelpPage();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here, and only on an explicit
            // dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

       

    }
}
