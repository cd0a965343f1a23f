/*
 * Fills the settings form's combo boxes and captions, and keeps the chosen audio devices in step
 * with the call context. PopulateAudioCombo binds the usable input or output devices to a combo,
 * then reselects or replaces the current device and pushes it to CallContext, or clears it when
 * none remain; SendAudioDevicePreferenceChange later reports both current devices. The Prepare
 * methods fill index-to-value dictionaries that the Set methods copy into combos and the Find key
 * methods search in reverse, so each Prepare must run before its Set or Find. FillSettingsForm
 * loads localized text and images, the handlers keep the form open and apply the active tab, and
 * the grid updates resize the color grids from database counts.
 */
using CommonInterfaceInfrastructure;
using Dispatcher.Exception;
using DravaVel;
using ModuleLoader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Media;
using WeifenLuo.WinFormsUI.Docking;
using DataTable = System.Data.DataTable;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using MessageBox = System.Windows.Forms.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Padding = System.Windows.Forms.Padding;
using Rectangle = System.Drawing.Rectangle;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using SystemColors = System.Drawing.SystemColors;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        #region DATA MEMBERS

        /// <summary>
        /// Binds the devices of one type to the combo and makes sure the matching current-device
        /// field (_currentInputDevice or _currentOutPutDevice) names a device in the list, updating
        /// the call context whenever that field or its priority changes. When the list is empty,
        /// the field is cleared instead.
        /// </summary>
        private void PopulateAudioCombo(AudioDeviceType audioDeviceType, ComboBox combo, List<AudioDeviceInfo> audioDevices)
        {
            // Locks the shared device list so that other code locking the same list cannot change
            // it while it is filtered and bound; the finally block releases the lock even when
            // binding or a context call throws.
            Monitor.Enter(audioDevices);
            try
            {
                // Picks the stored current device for the requested direction, so the rest of the
                // method only needs the type to choose between the input and output fields and
                // contexts.
                AudioDeviceInfo currentDeviceInfo = (audioDeviceType == AudioDeviceType.Input) ? _currentInputDevice : _currentOutPutDevice;
                // Keeps only devices of the requested type whose status is Attached or Added,
                // sorted by ascending PriorityID. For example, input devices A (priority 2,
                // Attached), B (priority 1, Added) and C (priority 0, some other status) give [B,
                // A], so B becomes index 0.
                List<AudioDeviceInfo> filteredList = audioDevices.Where(device => device.DeviceType == audioDeviceType && (device.Status == DeviceStatus.Attached || device.Status == DeviceStatus.Added)).OrderBy(device => device.PriorityID).ToList();
                // Writes a debug line for the combo being filled and then one line per device that
                // passed the filter, so the log shows exactly what the user was offered.
                _uiInterface.postLoggertNotification(eLogMesssageType.DEBUG, "DEVICE LOG UI >>> POPULATING THE " + audioDeviceType + "DEVICE COMBO");
                foreach (AudioDeviceInfo audioDevice in filteredList)
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.DEBUG, "DEVICE LOG UI >>> DEVICE ID" + audioDevice.DeviceID + " DEVICE NAME " + audioDevice.DeviceName);
                }
                // An empty filtered list takes the else branch, which unbinds the combo and drops
                // the current device.
                if (filteredList != null && filteredList.Count > 0)
                {
                    try
                    {
                        // The flag is true only while DataSource, DisplayMember and ValueMember
                        // are being set, and the finally block puts it back to false even if
                        // binding throws, so it cannot stay stuck on.
                        _assiginingDataSource = true;
                        combo.DataSource = filteredList;
                        combo.DisplayMember = "DeviceName";
                        combo.ValueMember = "DeviceID";
                    }
                    finally
                    {
                        _assiginingDataSource = false;
                    }
                    // With a current device stored, the method tries to keep it selected; without
                    // one, it adopts whatever item the combo selected after binding.
                    if (currentDeviceInfo != null)
                    {
                        // Device IDs are compared case-insensitively by lowering both sides, so
                        // "USB\ABC" and "usb\abc" count as the same device.
                        AudioDeviceInfo audioDevice = (from device in filteredList where device.DeviceID.ToLower() == currentDeviceInfo.DeviceID.ToLower() select device).FirstOrDefault();
                        if (audioDevice != null)
                        {
                            combo.SelectedValue = audioDevice.DeviceID;
                            // The device is still present, but its priority in the fresh list may
                            // differ. In that case only PriorityID is copied into the stored
                            // device object, and the context is rebuilt from it.
                            if (audioDevice.PriorityID != currentDeviceInfo.PriorityID)
                            {
                                if (audioDeviceType == AudioDeviceType.Input)
                                {
                                    _currentInputDevice.PriorityID = audioDevice.PriorityID;
                                    CallContext.Instance.InputAudioContext.SetAudioContext(_currentInputDevice.DeviceType, _currentInputDevice.PriorityID, _currentInputDevice.DeviceID, _currentInputDevice.DeviceName, _currentInputDevice.VID_PID);
                                }
                                else
                                {
                                    _currentOutPutDevice.PriorityID = audioDevice.PriorityID;
                                    CallContext.Instance.OutputAudioContext.SetAudioContext(_currentOutPutDevice.DeviceType, _currentOutPutDevice.PriorityID, _currentOutPutDevice.DeviceID, _currentOutPutDevice.DeviceName, _currentOutPutDevice.VID_PID);
                                }
                            }
                        }
                        else
                        {
                            // The stored device is no longer in the list, so the first item, which
                            // has the lowest PriorityID after sorting, becomes current. In the
                            // example above, B replaces a removed current device.
                            combo.SelectedIndex = 0;
                            if (audioDeviceType == AudioDeviceType.Input)
                            {
                                _currentInputDevice = (AudioDeviceInfo)combo.SelectedItem;
                                CallContext.Instance.InputAudioContext.SetAudioContext(_currentInputDevice.DeviceType, _currentInputDevice.PriorityID, _currentInputDevice.DeviceID, _currentInputDevice.DeviceName, _currentInputDevice.VID_PID);
                            }
                            else
                            {
                                _currentOutPutDevice = (AudioDeviceInfo)combo.SelectedItem;
                                CallContext.Instance.OutputAudioContext.SetAudioContext(_currentOutPutDevice.DeviceType, _currentOutPutDevice.PriorityID, _currentOutPutDevice.DeviceID, _currentOutPutDevice.DeviceName, _currentOutPutDevice.VID_PID);
                            }
                        }
                    }
                    else
                    {
                        // With no current device yet, the item the combo selected after binding is
                        // taken as current. Nothing is stored if the combo has no selection.
                        if (combo.SelectedItem != null)
                        {
                            if (audioDeviceType == AudioDeviceType.Input)
                            {
                                _currentInputDevice = (AudioDeviceInfo)combo.SelectedItem;
                                CallContext.Instance.InputAudioContext.SetAudioContext(_currentInputDevice.DeviceType, _currentInputDevice.PriorityID, _currentInputDevice.DeviceID, _currentInputDevice.DeviceName, _currentInputDevice.VID_PID);
                            }
                            else
                            {
                                _currentOutPutDevice = (AudioDeviceInfo)combo.SelectedItem;
                                CallContext.Instance.OutputAudioContext.SetAudioContext(_currentOutPutDevice.DeviceType, _currentOutPutDevice.PriorityID, _currentOutPutDevice.DeviceID, _currentOutPutDevice.DeviceName, _currentOutPutDevice.VID_PID);
                            }
                        }
                    }
                }
                else
                {
                    // No usable device of this type remains. The combo is unbound, the current
                    // device is set to null and the matching audio context is reset.
                    combo.DataSource = null;
                    if (audioDeviceType == AudioDeviceType.Input)
                    {
                        _currentInputDevice = null;
                        CallContext.Instance.InputAudioContext.ResetAudioContext();
                    }
                    else
                    {
                        _currentOutPutDevice = null;
                        CallContext.Instance.OutputAudioContext.ResetAudioContext();
                    }
                    // A non-empty CallID means a call is in progress, so the UI is told that it
                    // has no audio device and the call will disconnect.
                    if (!String.IsNullOrEmpty(CurrentCallInfo.Instance.CallID))
                    {
                        _uiInterface.HandleNoAudioDevice("The call will disconnect", true);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Always releases the lock taken at the start, whether the method returns normally
                // or rethrows.
                Monitor.Exit(audioDevices);
            }
        }
        /// <summary>
        /// Sends the current input and output device name, ID and priority to the wrapper in one
        /// notification, using fallback values for any direction that has no current device.
        /// </summary>
        private void SendAudioDevicePreferenceChange()
        {
            // These fallback values are sent unchanged for a direction whose current device is
            // null, for example after PopulateAudioCombo found no devices of that type.
            string inputDeviceName = "Unkown";
            string inputDeviceId = "-1";
            string priorityId = Guid.Empty.ToString();

            string outputDeviceName = "Unkown";
            string outputDeviceId = "-1";
            string outPutPriorityId = Guid.Empty.ToString();

            if (_currentInputDevice != null)
            {
                inputDeviceName = _currentInputDevice.DeviceName;
                inputDeviceId = _currentInputDevice.DeviceID;
                priorityId = _currentInputDevice.PriorityID.ToString();
            }
            if (_currentOutPutDevice != null)
            {
                outputDeviceName = _currentOutPutDevice.DeviceName;
                outputDeviceId = _currentOutPutDevice.DeviceID;
                outPutPriorityId = _currentOutPutDevice.PriorityID.ToString();
            }
            // Sends all six values in the order input name, input ID, input priority, output name,
            // output ID, output priority.
            _uiInterface.SendDeviceNotificationToCDEWrapper(inputDeviceName, inputDeviceId, priorityId, outputDeviceName, outputDeviceId, outPutPriorityId);
        }
        /// <summary>
        /// Offers two log backup modes and selects the one stored under LOGBACKUPSERVICEMODE. Items
        /// are appended, so calling this twice would list each mode twice.
        /// </summary>
        private void SetLogBackupMode()
        {
            cboLogBackupMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLogBackupMode.Items.Add(m_resourceManager.GetString("txtSettingsLogBackupModeManual"));
            cboLogBackupMode.Items.Add(m_resourceManager.GetString("txtSettingsLogBackupModeErrorManual"));
            // A stored value above 1 has no matching item and falls back to index 0. Values 0 and
            // 1 select the item at that index.
            if(Convert.ToInt16(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGBACKUPSERVICEMODE")) > 1)
            cboLogBackupMode.SelectedIndex = 0;
            else
                cboLogBackupMode.SelectedIndex = Convert.ToInt16(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGBACKUPSERVICEMODE"));
        }
        /// <summary>
        /// Lists the three log levels in the order Debug, Info, Error, so the stored LOGLEVEL
        /// number is used directly as the item index.
        /// </summary>
        private void SetLogLevelValues()
        {
            cboLogLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLogLevel.Items.Add(m_resourceManager.GetString("txtSettingsLogLevelDebug"));
            cboLogLevel.Items.Add(m_resourceManager.GetString("txtSettingsLogLevelinfo"));
            cboLogLevel.Items.Add(m_resourceManager.GetString("txtSettingsLogLevelError"));
            // The index is set before this method subscribes the handler, so loading the stored
            // level does not trigger this method's subscription of
            // cboLogLevel_SelectedIndexChanged.
            cboLogLevel.SelectedIndex = Convert.ToInt16(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGLEVEL"));
            // Subscribes on every call, so calling the method more than once would run the handler
            // repeatedly for one change.
            cboLogLevel.SelectedIndexChanged += new EventHandler(cboLogLevel_SelectedIndexChanged);
        }
        /// <summary>
        /// Fills a combo with the 24 hours "00" to "23", inserted so that each item's index equals
        /// its hour. For example, index 14 is "14".
        /// </summary>
        private void SetTimeComboBox(ComboBox comboBox)
        {
            comboBox.Items.Insert(0, "00");
            comboBox.Items.Insert(1, "01");
            comboBox.Items.Insert(2, "02");
            comboBox.Items.Insert(3, "03");
            comboBox.Items.Insert(4, "04");
            comboBox.Items.Insert(5, "05");
            comboBox.Items.Insert(6, "06");
            comboBox.Items.Insert(7, "07");
            comboBox.Items.Insert(8, "08");
            comboBox.Items.Insert(9, "09");
            comboBox.Items.Insert(10, "10");
            comboBox.Items.Insert(11, "11");
            comboBox.Items.Insert(12, "12");
            comboBox.Items.Insert(13, "13");
            comboBox.Items.Insert(14, "14");
            comboBox.Items.Insert(15, "15");
            comboBox.Items.Insert(16, "16");
            comboBox.Items.Insert(17, "17");
            comboBox.Items.Insert(18, "18");
            comboBox.Items.Insert(19, "19");
            comboBox.Items.Insert(20, "20");
            comboBox.Items.Insert(21, "21");
            comboBox.Items.Insert(22, "22");
            comboBox.Items.Insert(23, "23");
        }
        /// <summary>
        /// Binds the alert reminder choices 1 to 30, plus "Unlimited", through a BindingSource over
        /// a string-to-int dictionary. The key is displayed and the number is the selected value.
        /// </summary>
        private void SetAlertReminderComboBox(ComboBox comboBox)
        {
            try
            {
                var dict = new Dictionary<string, int>();
                for (int i = 1; i <= 30; i++)
                {
                    dict.Add(i.ToString(), i);
                }
                // "Unlimited" is stored as int.MaxValue, so code reading SelectedValue gets a
                // number in every case and can compare it like any count.
                dict.Add("Unlimited", int.MaxValue);
                comboBox.DataSource = new BindingSource(dict, null);
                comboBox.DisplayMember = "Key";
                comboBox.ValueMember = "Value";
            }
            catch (Exception ex)
            {
                // Any failure while building or binding the list is logged as an error and not
                // rethrown, so the form keeps loading with the combo possibly unfilled.
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR, "Error while adding values into the dictionary" + ex.Message);
            }
        }
        /// <summary>
        /// Copies the backup intervals into cmbxBackupInterval, inserting each value at the index
        /// given by its key. PrepareBackupIntervalComboBox must run first; keys added as 0 to 6 in
        /// order make each insert land at the end.
        /// </summary>
        private void SetBackupIntervalComboBox()
        {
            foreach (KeyValuePair<int, int> item in m_dictBackupIntervals)
            {
                cmbxBackupInterval.Items.Insert(item.Key, item.Value);
            }
        }
        /// <summary>
        /// Maps combo index to archival interval, from 0 to 2 up to 6 to 8. FindArchivalIntervalKey
        /// reads this map in reverse.
        /// </summary>
        private void PrepareArchivalIntervalComboBox()
        {
            m_dictArchivalIntervals.Add(0, 2);
            m_dictArchivalIntervals.Add(1, 3);
            m_dictArchivalIntervals.Add(2, 4);
            m_dictArchivalIntervals.Add(3, 5);
            m_dictArchivalIntervals.Add(4, 6);
            m_dictArchivalIntervals.Add(5, 7);
            m_dictArchivalIntervals.Add(6, 8);
        }
        /// <summary>
        /// Maps combo index to backup interval, from 0 to 1 up to 6 to 7, which
        /// SetBackupIntervalComboBox and FindBackupIntervalKey both depend on.
        /// </summary>
        private void PrepareBackupIntervalComboBox()
        {
            m_dictBackupIntervals.Add(0, 1);
            m_dictBackupIntervals.Add(1, 2);
            m_dictBackupIntervals.Add(2, 3);
            m_dictBackupIntervals.Add(3, 4);
            m_dictBackupIntervals.Add(4, 5);
            m_dictBackupIntervals.Add(5, 6);
            m_dictBackupIntervals.Add(6, 7);
        }

        /// <summary>
        /// Clearing first lets the list be rebuilt without duplicates. Index 0 is WAV and index 1
        /// is AMR, matching the stored EXPORTRECORDFILETYPE number.
        /// </summary>
        private void PrepareExportRecordedFileTypeComboBox()
        {
            cmbxRecordedFileType.Items.Clear();
            cmbxRecordedFileType.Items.Insert(0, m_resourceManager.GetString("txtSettingsRecordTypeNameWav"));
            cmbxRecordedFileType.Items.Insert(1, m_resourceManager.GetString("txtSettingsRecordTypeNameAmr"));
            // A stored number outside the list, such as 5, makes SelectedIndex throw
            // ArgumentOutOfRangeException, and the catch selects WAV at index 0 instead.
            try
            {
                cmbxRecordedFileType.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILETYPE"));
            }
            catch (ArgumentOutOfRangeException)
            {
                cmbxRecordedFileType.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Finds the combo index for a stored backup interval by searching the values and returning
        /// the first match. For example, 4 gives key 3.
        /// </summary>
        private int FindBackupIntervalKey(int BackupInterval)
        {
            int intKey = 0;
            foreach (KeyValuePair<int, int> item in m_dictBackupIntervals)
            {
                if (item.Value == BackupInterval)
                {
                    intKey = item.Key;
                    return intKey;
                }
            }
            // An interval that is not in the map returns 0, which is also the index of the first
            // entry, 1, so unknown values end up showing that entry.
            return intKey;
        }
        /// <summary>
        /// Same reverse lookup as FindBackupIntervalKey over the archival map: 4 gives key 2, and
        /// an unknown interval gives 0, the index of interval 2.
        /// </summary>
        private int FindArchivalIntervalKey(int ArchivalInterval)
        {
            int intKey = 0;
            foreach (KeyValuePair<int, int> item in m_dictArchivalIntervals)
            {
                if (item.Value == ArchivalInterval)
                {
                    intKey = item.Key;
                    return intKey;
                }
            }
            return intKey;
        }
        /// <summary>
        /// Inserts each time format at its key's index. PrepateDateTimeFormat must have filled
        /// m_dictTimeFormats first.
        /// </summary>
        private void SetTimeFormatComboBox()
        {
            foreach (KeyValuePair<int, string> item in m_dictTimeFormats)
            {
                cmbxTimeFormat.Items.Insert(item.Key, item.Value);
            }
        }
        /// <summary>
        /// Inserts each date format at its key's index, relying on the date entries added in order
        /// by PrepateDateTimeFormat.
        /// </summary>
        private void SetDateFormatComboBox()
        {
            foreach (KeyValuePair<int, string> item in m_dictDateFormats)
            {
                cmbxDateFormat.Items.Insert(item.Key, item.Value);
            }
        }
        /// <summary>
        /// Sets every caption, tooltip and message-box text from the resource manager, loads the
        /// icons shared by several controls, and finishes by building the map color error messages.
        /// </summary>
        private void FillSettingsForm()
        {
            Text = m_resourceManager.GetString("txtFrmSettings");
            tabPageGlobalSettings.Text = m_resourceManager.GetString("txtTabPageGlobalSettings");
            lblTonesPreference.Text = m_resourceManager.GetString("txtToneSettings");
            llbAlertSettings.Text = m_resourceManager.GetString("txtGrbxAlertSettings");
            lblBackupSettings.Text = m_resourceManager.GetString("txtGrbxPersistenceSettings");
            lblDateTimeSettings.Text = m_resourceManager.GetString("txtGrbxDateTimeFormatSettings");
            btnApply.Text = m_resourceManager.GetString("txtBtnGlogalSettingsApply");
            tooltipGlobalButtons.SetToolTip(btnApply, m_resourceManager.GetString("txtBtnApplyTooltip"));
            btnReset.Text = m_resourceManager.GetString("txtBtnGlogalSettingsCancel");
            tooltipGlobalButtons.SetToolTip(btnReset, m_resourceManager.GetString("txtBtnResetTooltip"));
            lblAlertExpiry.Text = m_resourceManager.GetString("txtGlogalSettingsLabelAlertExpiry");
            lblBackupInterval.Text = m_resourceManager.GetString("txtGlogalSettingsLabelBackupInterval");
            lblDateFormat.Text = m_resourceManager.GetString("txtGlogalSettingsLabelDateFormat");
            lblTimeFormat.Text = m_resourceManager.GetString("txtGlogalSettingsLabelTimeFormat");
            lblApplicationSettings.Text = m_resourceManager.GetString("txtSettingsGroubBoxApplicationSettings");
            lblRecordingSettings.Text = m_resourceManager.GetString("txtGrbxRecordingSettings");
            lblAutoRecording.Text = m_resourceManager.GetString("txtGlobalSettingsLabelAutoRecording");
            chkShowException.Text = m_resourceManager.GetString("txtShowException");
            lblExportFileType.Text = m_resourceManager.GetString("txtExportRecordFileType");
            lblExportPath.Text = m_resourceManager.GetString("txtExportRecordFilePath");
            btnExportRecordedFile.Text = m_resourceManager.GetString("txtSettingsBrowseBackupPath");
            chkEnableCallTones.Text = m_resourceManager.GetString("txtEnableCallTones");
            chkEnableOtherTones.Text = m_resourceManager.GetString("txtEnableOtherTones");
            lblBackupTime.Text = m_resourceManager.GetString("txtSettingsBackupTimeOfTheDay");
            m_strMsgBoxTextConfirmReset = m_resourceManager.GetString("txtSettingsMsgBoxTextConfirmResetGlobal");
            m_strMsgBoxCaptionConfirmReset = m_resourceManager.GetString("txtSettingsMsgBoxCaptionConfirmReset");
            btnResetToDefault.Text = m_resourceManager.GetString("txtSettingsDefaultBtnText");
            tooltipGlobalButtons.SetToolTip(btnResetToDefault, m_resourceManager.GetString("txtBtnRestoreTooltip"));
            // One font icon image is shared by both font picture boxes, stretched to fit each box.
            m_imgFontIcon = (Image)m_resourceManager.GetObject("fontIcon");
            pictureBoxApplicationFont.BackgroundImage = m_imgFontIcon;
            pictureBoxApplicationFont.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBoxHeaderFont.BackgroundImage = m_imgFontIcon;
            pictureBoxHeaderFont.BackgroundImageLayout = ImageLayout.Stretch;
            m_strMsgBoxTextConfirmRestore = m_resourceManager.GetString("txtSettingsRestoreDefaultMsgBoxText");
            m_strMsgBoxCaptionConfirmRestore = m_resourceManager.GetString("txtSettingsRestoreDefaultMsgBoxCaption");
            lblGpsSettings.Text = m_resourceManager.GetString("txtSettingsGpsHeader");
            lblGpsExpiry.Text = m_resourceManager.GetString("txtSettingsGpsExpiry");
            lblReportSettings.Text = m_resourceManager.GetString("txtSettingsReportHeader");
            lblReportInterval.Text = m_resourceManager.GetString("txtSettingsReportInterval");
            lblReportFormat.Text = m_resourceManager.GetString("txtSettingsReportFormat");
            lblReportingTime.Text = m_resourceManager.GetString("txtSettingsReportingTime");
            lblScheduledReportType.Text = m_resourceManager.GetString("txtSettingScheduledReportType");
            btnBrowseBackupPath.Text = m_resourceManager.GetString("txtSettingsBrowseBackupPath");
            lblTargetBackupSpace.Text = m_resourceManager.GetString("txtSettingsTargetBackupSpace");
            lblBackupPath.Text = m_resourceManager.GetString("txtSettingsBackupPath");
            _panelCollapsed = (Image)m_resourceManager.GetObject("Collapse");
            _panelExpanded = (Image)m_resourceManager.GetObject("Expand");
            _panelErrorIndicator = (Image)m_resourceManager.GetObject("SettingsError");
            _tonePreviewIconUp = (Image)m_resourceManager.GetObject("tonepreviewbuttonup");
            _tonePreviewIconDown = (Image)m_resourceManager.GetObject("tonepreviewbuttondown");
            _tonePreviewIconHover = (Image)m_resourceManager.GetObject("tonepreviewbuttonhover");
            _tonePreviewIconDisable = (Image)m_resourceManager.GetObject("tonepreviewbuttondisable");
            lblReportPathLiteral.Text = m_resourceManager.GetString("lblReportPath");
            lblAboutSettings.Text = m_resourceManager.GetString("lblAboutSettings");
            lblLogLevel.Text = m_resourceManager.GetString("txtSettingsLogLevel");
            lblLogBackupMode.Text = m_resourceManager.GetString("txtSettingsLogBackupMode");
            lblInputDevice.Text = m_resourceManager.GetString("lblInputDevice");
            lblOutputDevice.Text = m_resourceManager.GetString("lblOutputDevice");
            lblHIDDevice.Text = m_resourceManager.GetString("lblHIDDevice");
            lblDevicePreference.Text = m_resourceManager.GetString("lblDevicePreference");
            // Every collapsible section toggler starts with the collapsed image, along with the
            // on-demand and map color togglers further down.
            btnImpMsgSettingsToggler.BackgroundImage = _panelCollapsed;
            btnAlertSettingsToggler.BackgroundImage = _panelCollapsed;
            btnBackupSettingsToggler.BackgroundImage = _panelCollapsed;
            btnApplicationSettingsToggler.BackgroundImage = _panelCollapsed;
            btnDateTimeSettingsToggler.BackgroundImage = _panelCollapsed;
            btnRecordingSettingsToggler.BackgroundImage = _panelCollapsed;
            btnGpsSettingsToggler.BackgroundImage = _panelCollapsed;
            btnReportSettingsToggler.BackgroundImage = _panelCollapsed;

            btnAboutToggller.BackgroundImage = _panelCollapsed;
            btnDevicePreferenceToggller.BackgroundImage = _panelCollapsed;
            btnTonePreferenceToggler.BackgroundImage = _panelCollapsed;

            btnRefreshDeviceInfo.BackgroundImage = (Image)m_resourceManager.GetObject("Refresh");
            btnRefreshDeviceInfo.BackgroundImageLayout = ImageLayout.Stretch;

            lnkLblEula.Text = m_resourceManager.GetString("txtEulaLinkLiteral");
            lnkLblFeatureInfo.Text = m_resourceManager.GetString("supportedFeatureInfo");

            //map settings
            tbpMapSettings.Text = m_resourceManager.GetString("txtSettings_Map");
            lblMapColorTab.Text = m_resourceManager.GetString("txtSettings_Map_MapColorSettings");

            SetAllToDefaultToolStripMenuItem.Text = m_resourceManager.GetString("txtSettings_Map_SetAllToDefault");
            SetToDefaultToolStripMenuItem.Text = m_resourceManager.GetString("txtSettings_Map_SetToDefault");
            btnIPATonePreview.BackgroundImage = _tonePreviewIconUp;
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconUp;

            // These captions fall back to fixed English text when the resource lookup returns
            // null.
            lblOnDemandTitle.Text = m_resourceManager.GetString("txtSettings_Map_OndemandTitle") ?? "Ondemand Settings";
            lblOnDemandInterval.Text = m_resourceManager.GetString("txtSettings_Map_OndemandInterval") ?? "Frequency(hh:mm:ss)";
            lblOnDemandDuration.Text = m_resourceManager.GetString("txtSettings_Map_OndemandDuration") ?? "Duration(hh:mm:ss)";
            btnOnDemandExpandCollapse.BackgroundImage = _panelCollapsed;
            btnMapColorToggler.BackgroundImage = _panelCollapsed;

            lblDisplayAlerts.Text = m_resourceManager.GetString("txtSettingsDisplayAlerts") ?? "Display Alerts :";
            chkIPA.Text = m_resourceManager.GetString("txtSettingsIPA") ?? "Instant Personal Alert";
            chkMCA.Text = m_resourceManager.GetString("txtSettingsMCA") ?? "Missed Call Alert";

            btnRefreshDeviceInfo.AccessibleDescription = m_resourceManager.GetString("txtUiSettingDeviceRefreshToolTip");

            // Runs last, so the map color error texts are loaded from the same resource manager as
            // every caption above.
            PrepareMapColorSettingsErrorMsgs();
        }
        /// <summary>
        /// Maps each of the four map color conflict kinds to its localized message.
        /// </summary>
        private void PrepareMapColorSettingsErrorMsgs()
        {
            // A new dictionary is created on each call, so calling this again replaces the
            // messages instead of failing on keys that already exist.
            _mapColorSettingsErrors = new Dictionary<MapColorSettingsError, string>();
            _mapColorSettingsErrors.Add(MapColorSettingsError.CommonMemberColorEqualsContactColor, m_resourceManager.GetString("txtMapSettings_CmnMemClrEqlToCntctClrErr"));
            _mapColorSettingsErrors.Add(MapColorSettingsError.EqualToGroupColor, m_resourceManager.GetString("txtMapSettings_EqualToGroupColorError"));
            _mapColorSettingsErrors.Add(MapColorSettingsError.ContactColorEqualsCommonMemberColor, m_resourceManager.GetString("txtMapSettings_CntctClrEqlToCmnMemClrErr"));
            _mapColorSettingsErrors.Add(MapColorSettingsError.EqualToCommonMemberColor, m_resourceManager.GetString("txtMapSettings_EqualToCommonMemberColorError"));
        }
        /// <summary>
        /// Date formats get indices 0 and 1 and time formats 0 to 2. These indices become combo
        /// positions in the Set methods and the results of FindDateKey and FindTimeKey.
        /// </summary>
        private void PrepateDateTimeFormat()
        {
            m_dictDateFormats.Add(0, m_resourceManager.GetString("txtSettingsDateFormat0"));
            m_dictDateFormats.Add(1, m_resourceManager.GetString("txtSettingsDateFormat1"));
            m_dictTimeFormats.Add(0, m_resourceManager.GetString("txtSettingsTimeFormat0"));
            m_dictTimeFormats.Add(1, m_resourceManager.GetString("txtSettingsTimeFormat1"));
            m_dictTimeFormats.Add(2, m_resourceManager.GetString("tstSettingsTimeFormat2"));
        }
        /// <summary>
        /// Returns the index of a date format string. Unlike the interval lookups, it does not stop
        /// at a match, so if two entries shared a string the later key would win.
        /// </summary>
        private int FindDateKey(string strFormat)
        {
            int intKey = 0;
            foreach (KeyValuePair<int, string> item in m_dictDateFormats)
            {
                if (item.Value == strFormat)
                {
                    intKey = item.Key;
                }
            }
            // A format that is not found returns 0, the first date format.
            return intKey;
        }
        /// <summary>
        /// Same reverse lookup over the time formats: the last matching key wins, and an unknown
        /// format returns 0.
        /// </summary>
        private int FindTimeKey(string strFormat)
        {
            int intKey = 0;
            foreach (KeyValuePair<int, string> item in m_dictTimeFormats)
            {
                if (item.Value == strFormat)
                {
                    intKey = item.Key;
                }
            }
            return intKey;
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Setting Cancel turns every close request into a no-op, so the form is never closed
        /// through this event.
        /// </summary>
        private void Settings_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            e.Cancel = true;
        }
        /// <summary>
        /// Clears earlier error indicators, then applies the settings of the visible tab.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                ClearErrorProvider();
                // The global settings tab goes through ApplyDefaultGlobalSettings; any other
                // selected tab is applied as map settings.
                if (tabControlSettings.SelectedTab == tabPageGlobalSettings)
                {
                    ApplyDefaultGlobalSettings();
                }
                else
                {
                    ApplyDefaultMapSettings();
                }
            }
            catch (Exception ex)
            {
                // Any exception from applying settings is shown in a modal dialog and not
                // rethrown, so the click handler never propagates it.
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modal);
            }
        }

        #endregion

        /// <summary>
        /// Public entry point used to reload the group color grid.
        /// </summary>
        public void UpdateMapColorGrid()
        {
            UpdateGroupColorGrid();
        }
        #region PRIVATE MEMBERS
        /// <summary>
        /// Sets the grid's row count from the database and stores the same count in
        /// _totalColorSettings through the chained assignment.
        /// </summary>
        private void UpdateGroupColorGrid()
        {
            // The flag is false while RowCount changes and true again afterward, so code that
            // checks it sees the grid as not ready during the resize.
            _isMapColorValueNeededEnabled = false;
            _totalColorSettings = dgMapColor.RowCount = m_intfModuleLoader.GetDBInterface().MapsDataRetreiverCount();
            _isMapColorValueNeededEnabled = true;
            dgMapColor.Refresh();
        }

        #endregion

        /// <summary>
        /// Resizes the default colors grid from the database count, keeping
        /// _totalDefaultColorSettings equal to RowCount. Its flag is false during the resize, as in
        /// UpdateGroupColorGrid, and Refresh then redraws the grid.
        /// </summary>
        public void UpdateDefaultColorGrid()
        {
            _isDefaultColorValueNeededEnabled = false;
            _totalDefaultColorSettings = dgvDefaultColors.RowCount = m_intfModuleLoader.GetDBInterface().DefaultColorDataRetreiverCount();
            _isDefaultColorValueNeededEnabled = true;
            dgvDefaultColors.Refresh();
        }
    }
}
