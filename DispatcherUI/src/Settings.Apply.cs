/*
 * Holds the apply and reset logic of the Settings panel: it checks control values, writes them as
 * named parameters through the module loader's DB interface, and pushes changed values into the
 * running UI, the tone handler and other processes. Map apply commits map colours, then validates
 * the on-demand interval and duration, which are typed as HH:mm:ss text and stored in seconds.
 * Global apply validates controls and derives the alert filter from two checkboxes. It then writes
 * each parameter and keeps every result code in a field, and reads those codes to pick a message
 * and decide what ApplySettings pushes live. The code treats -1 as failed, 0 as updated and -2 as
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Dispatcher_Queue;
using DispatcherShared;
using ModuleLoader;
using DravaVel;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        #region  Private Functions

        /// <summary>
        /// Runs three steps in order: commit map colours, validate frequency then duration, then
        /// write on-demand values if they differ from the stored ones. Each validation failure sets
        /// the field's error and the panel icon, then returns at once.
        /// </summary>
        private void ApplyDefaultMapSettings()
        {
            // Colours are committed before any on-demand check, so an invalid frequency or
            // duration returns early with the colours already written and sent to the map.
            string strCommitParamResult = m_intfModuleLoader.GetDBInterface().UpdateAllMapColorSettingsToDB();
            // Becomes 1 when colours or on-demand values are committed; it only decides whether
            // the restart notice is shown at the end.
            int nResult = 0;
            ClearOndemandErrorProvider();
            // A non-empty result string is read as "colours changed" and is passed to the map as
            // is.
            if (!String.IsNullOrEmpty(strCommitParamResult))
            {
                SendMapColorSettingsToMap(strCommitParamResult);
                nResult = 1;
                ClearMapErrorProvider();
            }

            // An empty frequency gets the same format error as a badly formed one, in the else
            // branch below.
            if (txtFrequency.Text.Length > Constants.ZERO)
            {
                if (!ValidateOndemandTimeFormat(txtFrequency.Text))
                {
                    epOndemandInterval.SetError(txtFrequency, m_resourceManager.GetString("txtodlFrequencyformat"));
                    pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
                    return;
                }
                else
                {
                    // The bounds check uses seconds, not the typed text, so the min and max fields
                    // must be in seconds too.
                    if (!ValidateOndemandBoundaries(ConvertHHmmssToSeconds(txtFrequency.Text), m_nOndemandMinInterval, m_nOndemandMaxInterval))
                    {
                        epOndemandInterval.SetError(txtFrequency, m_resourceManager.GetString("txtodlFrequencyvalidate"));
                        pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
                        return;
                    }
                    else
                    {
                        epOndemandInterval.SetError(txtFrequency, Constants.EMPTY);
                        // Frequency and duration share the panel icon. It is cleared here, and the
                        // duration check below may set it again.
                        pbOnDemandIcon.BackgroundImage = null;
                    }
                }
            }
            else
            {
                epOndemandInterval.SetError(txtFrequency, m_resourceManager.GetString("txtodlFrequencyformat"));
                pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
                return;
            }
            // Same pattern for duration, with its own error provider, messages and min/max bounds.
            if (txtDuration.Text.Length > Constants.ZERO)
            {
                if (!ValidateOndemandTimeFormat(txtDuration.Text))
                {
                    epOndemandDuraion.SetError(txtDuration, m_resourceManager.GetString("txtodlDurationformat"));
                    pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
                    return;
                }
                else
                {
                    if (!ValidateOndemandBoundaries(ConvertHHmmssToSeconds(txtDuration.Text), m_nOndemandMinDuration, m_nOndemandMaxDuration))
                    {
                        epOndemandDuraion.SetError(txtDuration, m_resourceManager.GetString("txtodlDurationvalidate"));
                        pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
                        return;
                    }
                    else
                    {
                        epOndemandDuraion.SetError(txtDuration, Constants.EMPTY);
                        pbOnDemandIcon.BackgroundImage = null;
                    }
                }
            }
            else
            {
                epOndemandDuraion.SetError(txtDuration, m_resourceManager.GetString("txtodlDurationformat"));
                pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
                return;
            }

            // check interval and duration and commit
            int  oldSettingInterval = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue(Constants.ONDEMANDINTERVAL));
            // Stored values are compared in seconds with the converted text, so "00:05:00" and
            // "0:5:0" count as no change if they convert to the same number.
            int oldSettingDuration = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue(Constants.ONDEMANDDURATION));
            // When neither value differs, nothing is written and no confirmation is asked for.
            // Only the colour result can then trigger the restart notice.
            if ((oldSettingInterval != ConvertHHmmssToSeconds(txtFrequency.Text)) || (oldSettingDuration != ConvertHHmmssToSeconds(txtDuration.Text)))
            {
                // Members of on-demand location requests are counted. With one or more, the user
                // must confirm. With none, the values are written without asking.
                int intODLMembersCount = m_intfModuleLoader.GetDBInterface().GetOnDemandLocMembersCount(ModuleLoader.ODLReqType.LOCATION);
                if (intODLMembersCount > Constants.ZERO)
                {
                    // ResourceManager.GetString returns null for a missing key, so the built-in
                    // English text is the fallback.
                    string msgText = m_resourceManager.GetString("txtSettings_Map_OndemandApplyConfirm") != null ? m_resourceManager.GetString("txtSettings_Map_OndemandApplyConfirm") : "The new setting will be applicable from next refreshes onwards. The exisitng subscribers will still be refreshed with previous frequency until the duraiton is expired";
                    DialogResult result = MessageBox.Show(msgText, "Settings", MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Question);
                    if (result == DialogResult.OK)
                    {
                        // Interval and duration are written together, so a confirmed change never
                        // leaves only one of them updated.
                        m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ONDEMANDINTERVAL, ConvertHHmmssToSeconds(txtFrequency.Text).ToString(), null);
                        m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ONDEMANDDURATION, ConvertHHmmssToSeconds(txtDuration.Text).ToString(), null);
                        nResult = 1;
                    }
                    else
                    {
                        // On Cancel the boxes are refilled from the stored seconds, so the panel
                        // shows what is in the DB again. The colour commit above is not undone.
                        txtFrequency.Text = ConvertSecondsToHHmmss(oldSettingInterval);
                        txtDuration.Text = ConvertSecondsToHHmmss(oldSettingDuration);
                    }
                }
                else
                {
                    // No active members, so nothing is left running at the old rate and the values
                    // are written at once.
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ONDEMANDINTERVAL, ConvertHHmmssToSeconds(txtFrequency.Text).ToString(), null);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ONDEMANDDURATION, ConvertHHmmssToSeconds(txtDuration.Text).ToString(), null);
                    nResult = 1;
                }
            }

            // One restart notice covers colour changes, on-demand changes or both.
            if (nResult > Constants.ZERO)
            {
                MessageBox.Show(string.Format("{0} {1}", m_resourceManager.GetString("frmMapsName"), m_resourceManager.GetString("txtRestartNeededForSettingsToTakeEffect")),
                                    m_resourceManager.GetString("txtFrmSettings"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Loads the stored alert filter into the two checkboxes and refreshes the alert grid. A
        /// stored integer that is not a defined DisplayAlertType member is logged and treated as
        /// BOTH, which ticks both boxes.
        /// </summary>
        private void SetAlertFilterByDB()
        {
            int dbValue = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue(Constants.ALERTFILTERTYPE));

            // validation
            if (Enum.IsDefined(typeof(DisplayAlertType), dbValue))
            {
                displayAlertType = (DisplayAlertType)dbValue;
            }
            else
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.ERROR, "enum DisplayAlertType unable to typecast the enumValue : " + dbValue);
                displayAlertType = DisplayAlertType.BOTH;
            }

            // This mapping is the inverse of SetAlertFilterByUI, so loading and then applying
            // without changes stores the same value back.
            switch (displayAlertType)
            {
                case DisplayAlertType.NONE:
                    chkIPA.Checked = false;
                    chkMCA.Checked = false;
                    break;
                case DisplayAlertType.IPA:
                    chkIPA.Checked = true;
                    chkMCA.Checked = false;
                    break;
                case DisplayAlertType.MCA:
                    chkIPA.Checked = false;
                    chkMCA.Checked = true;
                    break;
                case DisplayAlertType.BOTH:
                    chkIPA.Checked = true;
                    chkMCA.Checked = true;
                    break;
            }

            _uiInterface.UpdateAlertGrid();
        }

        /// <summary>
        /// Derives displayAlertType from the two checkboxes. Both ticked gives BOTH, one gives IPA
        /// or MCA, neither gives NONE. Global apply calls it before the filter is written.
        /// </summary>
        private void SetAlertFilterByUI()
        {
            if (chkIPA.Checked && chkMCA.Checked)
            {
                displayAlertType = DisplayAlertType.BOTH;
            }
            else if (chkIPA.Checked)
            {
                displayAlertType = DisplayAlertType.IPA;
            }
            else if (chkMCA.Checked)
            {
                displayAlertType = DisplayAlertType.MCA;
            }
            else
            {
                displayAlertType = DisplayAlertType.NONE;
            }
        }

        /// <summary>
        /// Runs validation, then writes every global parameter when no error flag is set. It then
        /// reads the collected result codes to choose between a restart notice, a "no
        /// modifications" notice or a failure message. Clearing the status strings and reapplying
        /// fonts happens on every call.
        /// </summary>
        private void ApplyDefaultGlobalSettings()
        {
            // Refreshes the backup path, backup space, backup panel and export path flags before
            // the gate below. The other flags in the gate keep the values their own validators
            // last set.
            ValidateAllControls();

            // Must run before the filter is written below, because the written value is the
            // displayAlertType set here.
            SetAlertFilterByUI();

            // Any set error flag skips every write and every message. Only the string reset and
            // font reapply at the end still run.
            if (!(m_bIsErrorFoundExportPath || m_bIsErrorFoundAlertExpiry || m_bIsErrorFoundBackupInterval || m_bIsErrorFoundPersistance || m_bIsErrorFoundGpsExpiry
                || m_bIsErrorFoundReportInterval || m_bIsErrorFoundBackupSpace || m_bIsErrorFoundBackupPath))
            {
                // Each UpdateParamValues result is kept in a field, and the checks below compare
                // these fields with -1, 0 and -2.
                m_nResultAlertExpiry = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ALERTEXPIRY, nudAlertExpiry.Value.ToString(), null);
                // These combo reads call ToString on SelectedItem, so each of these boxes needs a
                // selected item.
                m_nResultBackupInterval = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.BACKUPINTERVAL, cmbxBackupInterval.SelectedItem.ToString(), null);
                m_nResultDateFormat = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.DATEFORMAT, cmbxDateFormat.SelectedItem.ToString(), null);
                m_nResultTimeFormat = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.TIMEFORMAT, cmbxTimeFormat.SelectedItem.ToString(), null);
                // Some settings store the selected index and others store the item text. For
                // index-based ones, reordering the list changes what a stored value means.
                m_nResultAutoRecording = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.AUTORECORDING, cmbxAutoRecording.SelectedIndex.ToString(), null);
                m_nResultBackupTime = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.BACKUPTIMEOFTHEDAY, cmbxBackupTime.SelectedItem.ToString(), null);
                m_nResultApplicationFont = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.APPLICATIONFONT, txtApplicationFont.Text, null);
                m_nResultHeaderFont = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.HEADERFONT, txtHeaderFont.Text, null);
                m_nResultGpsExpiry = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.GPSEXPIRY, nudGpsExpiry.Value.ToString(), null);
                // These flags are stored as VALUE_1/VALUE_0. The tone and toast flags below use
                // the literals "1" and "0".
                m_nResultShowException = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.SHOWEXCEPTION, (chkShowException.Checked) ? Constants.VALUE_1 : Constants.VALUE_0, null);
                m_nResultReportInterval = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.REPORTINTERVAL, cboReportInterval.SelectedItem.ToString(), null);
                m_nResultReportFormat = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.REPORTFORMAT, cboReportFormat.SelectedIndex.ToString(), null);
                m_nResultReportTime = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.REPORTINGTIMEOFTHEDAY, cboReportingTime.SelectedItem.ToString(), null);
                m_nResultSceduledReportType = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.SCHEDULEDREPORTTYPE, cboScheduledReportType.SelectedIndex.ToString(), null);
                m_nResultLogLevel = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.LOGLEVEL, cboLogLevel.SelectedIndex.ToString(), null);
                m_nResultLogBackup = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.LOGBACKUPSERVICEMODE, cboLogBackupMode.SelectedIndex.ToString(), null);
                // Toast and tone-on-call flags are written as literal "1"/"0". The toast key is a
                // literal string rather than a Constants entry.
                m_nTonesOnCall = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.TONES_ON_CALL, (chkEnableSelectionTones.Checked) ? "1" : "0", null);
                m_nToastMsgEnable = m_intfModuleLoader.GetDBInterface().UpdateParamValues("TOAST_MESSAGE_ENABLED", (chkEnableToastMsg.Checked) ? "1" : "0", null);
                // Stored as the enum's integer value, which SetAlertFilterByDB reads back and
                // checks with Enum.IsDefined.
                m_nResultDisplayAlertType = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ALERTFILTERTYPE, ((int)displayAlertType).ToString(), null);
                m_bAlertReminderEnabled = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ISALERTREMINDERENABLED, (chkAlertRem.Checked) ? Constants.VALUE_1 : Constants.VALUE_0, null);
                m_nAlertReminderDuration = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ALERTREMINDERDURATION, nudAlertRemDuration.Value.ToString(), null);
                m_nAlertReminderFrequency = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ALERTREMINDERFREQUENCY, nudAlertRemFrequency.Value.ToString(), null);
                // Uses SelectedValue rather than SelectedItem, so this box needs a value member to
                // give a non-null value.
                m_nAlertReminderRepeatCount = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.ALERTREMINDERREPEATCOUNT, cmbxALertRepeatCount.SelectedValue.ToString(), null);

                _uiInterface.postLoggertNotification(eLogMesssageType.INFO, $"Reminder: On Apply button, alert reminder values are Enable/Disable: {chkAlertRem.Checked}, Duration: {nudAlertRemDuration.Value}, Frequency: {nudAlertRemFrequency.Value}, RepeatCount: {cmbxALertRepeatCount.SelectedValue}");

                // A result of 0 on the enable flag means the flag was updated. Turning reminders
                // on resets the repeat count and starts the timer. Turning them off stops the
                // timer, moves alerts to unattended and refreshes the grid.
                if (m_bAlertReminderEnabled == Constants.ZERO)
                {
                    if (chkAlertRem.Checked)
                    {
                        m_intfModuleLoader.GetDBInterface().UpdateRepeatCountValue(); //to handle zero case
                        _uiInterface.StartAlertReminderTimer();
                    }
                    else
                    {
                        _uiInterface.StopAlertReminderTimer();
                        m_intfModuleLoader.GetDBInterface().moveAlertsToUnattended();
                        _uiInterface.UpdateAlertGrid();
                    }
                }
                else if (m_nAlertReminderFrequency == Constants.ZERO)
                {
                    // The enable flag was not updated but the frequency was. The timer is stopped,
                    // the count reset and the timer restarted, so the new frequency takes effect
                    // now.
                    _uiInterface.StopAlertReminderTimer();
                    m_intfModuleLoader.GetDBInterface().UpdateRepeatCountValue();
                    _uiInterface.StartAlertReminderTimer();
                }
                // An updated alert filter also resets the repeat count.
                if (m_nResultDisplayAlertType == Constants.ZERO)
                {
                    m_intfModuleLoader.GetDBInterface().UpdateRepeatCountValue();
                }

                // Device parameters are written only for a chosen device. When none is chosen, the
                // result field keeps whatever value it held before this call.
                if (_currentPTTDevice != null)
                {
                    _resultHIDPTT = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.DEVICE_HID_PTT, _currentPTTDevice.HIDDeviceKey, _currentPTTDevice.DeviceName);
                }
                if (_currentInputDevice != null)
                {
                    _resultAudioInput = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.DEVICE_AUDIO_INPUT, _currentInputDevice.DeviceID, _currentInputDevice.DeviceName);
                }
                if (_currentOutPutDevice != null)
                {
                    _resultAudioOutput = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.DEVICE_AUDIO_OUTPUT, _currentOutPutDevice.DeviceID, _currentOutPutDevice.DeviceName);
                }

                // Layout shared with setAllToneSettingToDB and SendPlayToneRequest: [0] call tones
                // flag, [1] other tones flag, [2] IPA tone name, [3] missed-call tone name.
                string[] tonesArray = new string[4];
                tonesArray[0] = chkEnableCallTones.Checked ? Constants.TRUE_KEY : Constants.FALSE_KEY;
                tonesArray[1] = chkEnableOtherTones.Checked ? Constants.TRUE_KEY : Constants.FALSE_KEY;
                // The tone names come from the name lists at the selected index, so each tone box
                // needs a selection. An index of -1 would throw.
                tonesArray[2] = _ipaToneNameList[cmbxIPATone.SelectedIndex];
                tonesArray[3] = _mcaToneNamelist[cmbxMissCallTone.SelectedIndex];

                _resultEnableTones = setAllToneSettingToDB(tonesArray);

                // Passing true makes the tone handler pick up the new tones at once, whatever the
                // DB write returned.
                SendPlayToneRequest(tonesArray, true);

                // The backup path is stored with _backupFolderName appended. Path.Combine adds the
                // separator when the typed path lacks one.
                string tempBackupToFolderPath = System.IO.Path.Combine(txtBackupPath.Text, _backupFolderName);

                m_nResultBackupSpace = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.BACKUPSTORAGESPACE, txtTargetBackupSpace.Text, null);
                m_nResultBackupPath = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.BACKUPPATH, tempBackupToFolderPath, null);
                m_nResultExportRecordPath = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.EXPORTRECORDFILEPATH, txtExportRecordPath.Text, null);
                m_nResultExportRecordType = m_intfModuleLoader.GetDBInterface().UpdateParamValues(Constants.EXPORTRECORDFILETYPE, Convert.ToString(cmbxRecordedFileType.SelectedIndex), null);
                // Adds only the date format to the updated or failed list. The returned string is
                // not used here.
                ParamsStatus();

                // Enters when at least one listed result is not -1. Every listed write returning
                // -1 gives the failure message. The show-exception and font results are not in
                // this test.
                if ((m_nResultLogLevel != -1) || (m_nResultExportRecordPath != -1) ||
                    (m_nResultExportRecordType != -1) || (m_nResultAlertExpiry != -1) || (m_nResultBackupInterval != -1) ||
                    (m_nResultDateFormat != -1) || (m_nResultTimeFormat != -1) ||
                    (m_nResultAutoRecording != -1) || (m_nResultBackupTime != -1) || (m_nResultReportFormat != -1)
                    || (m_nResultReportInterval != -1) || (m_nResultReportTime != -1) || (_resultHIDPTT != -1) ||
                    (m_nResultGpsExpiry != -1) || (m_nResultBackupPath != -1) || (m_nResultBackupSpace != -1)
                    || (m_nResultSceduledReportType != -1) || m_nResultLogBackup != -1 || (_resultEnableTones != -1) ||
                    (m_nResultDisplayAlertType != -1) || (_resultAudioInput != -1) || (_resultAudioOutput != -1) ||
                    (m_nTonesOnCall != -1) || (m_nToastMsgEnable != -1) || (m_bAlertReminderEnabled != -1) ||
                    (m_nAlertReminderDuration != -1) || (m_nAlertReminderFrequency != -1) || (m_nAlertReminderRepeatCount != -1))
                {
                    // Any 0 means at least one value was updated. The report link and exception
                    // display are then refreshed, the live-applicable settings are pushed, and the
                    // restart notice is shown.
                    if ((m_nResultLogLevel == 0) || (m_nResultExportRecordPath == 0) ||
                        (m_nResultExportRecordType == 0) || (m_nResultAlertExpiry == 0) || (m_nResultBackupInterval == 0) ||
                         (m_nResultDateFormat == 0) || (m_nResultTimeFormat == 0) ||
                         (m_nResultAutoRecording == 0) || (m_nResultBackupTime == 0) || (m_nResultReportFormat == 0)
                         || (m_nResultReportInterval == 0) || (m_nResultReportTime == 0) || (_resultHIDPTT == 0) ||
                         (m_nResultGpsExpiry == 0) || (m_nResultBackupPath == 0) || (m_nResultBackupSpace == 0) || m_nResultShowException == 0
                         || (m_nResultSceduledReportType == 0) || m_nResultLogBackup == 0 || (_resultEnableTones == 0) ||
                         (m_nResultDisplayAlertType == 0) || (_resultAudioInput == 0) || (_resultAudioOutput == 0) ||
                         (m_nTonesOnCall == 0) || (m_nToastMsgEnable == 0) || (m_bAlertReminderEnabled == 0) ||
                         (m_nAlertReminderDuration == 0) || (m_nAlertReminderFrequency == 0) || (m_nAlertReminderRepeatCount == 0))
                    {
                        // Reads the stored backup path back, so the link shows the combined folder
                        // path with "\Reports" added.
                        linkLabelReportPath.Text = m_intfModuleLoader.GetDBInterface().GetParamValue(Constants.BACKUPPATH).ToString() + "\\Reports";
                        Dispatcher.Exception.ExceptionManager.Instance.ShowException = chkShowException.Checked;
                        // Pushes only settings whose result is 0. The rest take effect after the
                        // restart the notice asks for.
                        ApplySettings();
                        MessageBox.Show(m_resourceManager.GetString("txtRestartNeededForSettingsToTakeEffect"), m_resourceManager.GetString("txtFrmSettings"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if ((m_nResultLogLevel == (-2)) && (m_nResultExportRecordPath == (-2)) &&
                        (m_nResultExportRecordType == (-2)) && (m_nResultAlertExpiry == (-2)) && (m_nResultBackupInterval == (-2)) &&
                        (m_nResultDateFormat == (-2)) && (m_nResultTimeFormat == (-2)) &&
                        (m_nResultAutoRecording == (-2)) &&
                        (m_nResultApplicationFont == (-2)) && (m_nResultHeaderFont == (-2)) && (m_nResultReportFormat == (-2))
                        && (m_nResultReportInterval == (-2)) && (m_nResultReportTime == (-2)) && (_resultHIDPTT == (-2)) && (m_nResultGpsExpiry == (-2)) && (m_nResultBackupPath == (-2)) && (m_nResultBackupSpace == (-2))
                        && (m_nResultSceduledReportType == (-2)) && m_nResultEnableLogBackup == (-2) && (_resultAudioInput == (-2)) && (_resultAudioOutput == -2) && (m_nTonesOnCall == (-2)) && (m_nToastMsgEnable == (-2)) && (m_bAlertReminderEnabled == (-2)) && (m_nAlertReminderDuration == (-2)) && (m_nAlertReminderFrequency == (-2)) && (m_nAlertReminderRepeatCount == (-2)))
                    {
                        // Shown only when every listed result is -2. A mix such as one -1 and the
                        // rest -2 passes the outer test, fails both inner tests and shows no
                        // message.
                        MessageBox.Show(m_resourceManager.GetString("txtSettingsNoModifications"), m_resourceManager.GetString("txtFrmSettings"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    MessageBox.Show(m_resourceManager.GetString("txtSettingsUpdationFailed"), m_resourceManager.GetString("txtFrmSettings"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            // Cleared on every call, even when validation blocked the writes, so each apply starts
            // with empty status lists.
            m_strUpdatedParams = Constants.EMPTY;
            m_strFailedParams = Constants.EMPTY;
            // Fonts are reapplied from GetHeaderFont and GetApplicationFont each time, whether or
            // not their writes succeeded.
            _uiInterface.SetFont(GetHeaderFont(), GetApplicationFont());
        }

        /// <summary>
        /// Maps a log-level index to a level: 0 is DEBUG, 1 is INFO, 2 is ERROR. For each it logs
        /// locally, sends SET_APPLOG_LEVEL with a log category to the engine, and posts a queue
        /// message with the level name as body. Any other index builds the message but sends
        /// nothing.
        /// </summary>
        private void SetLogLevel(int logLevel)
        {
            // One message is built up front and only its body is filled per branch, so all three
            // levels share destination, source, label and command.
            Disp_QueueMessage qMessage = new Disp_QueueMessage();
            qMessage.Destination = QueueType.ENGINE_QUEUE;
            qMessage.Source = QueueType.APP_QUEUE;
            qMessage.QueueMessageFormat.Label = "Log Level Change";
            // The command travels as its integer value in AppSpecific.
            qMessage.QueueMessageFormat.AppSpecific = (int)Command.SYS_APP_INTERNAL_COMMAND;

            if (logLevel == 0)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.TRACE, "Log Mode Changed to DEBUG at UI. Sending Change request to AppLauncher and EngileLayer.");
                _uiInterface.postEngineNotification(Command.SET_APPLOG_LEVEL, "LOG_CATEGORY_DEBUG_DETAIL");
                qMessage.QueueMessageFormat.Body = "DEBUG";
                InterProcessCommunicator.Instance.PostToProcess(qMessage);
            }
            else if (logLevel == 1)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.TRACE, "Log Mode Changed to INFO at UI. Sending Change request to AppLauncher and EngileLayer.");
                qMessage.QueueMessageFormat.Body = "INFO";
                _uiInterface.postEngineNotification(Command.SET_APPLOG_LEVEL, "LOG_CATEGORY_INFO");
                InterProcessCommunicator.Instance.PostToProcess(qMessage);
            }
            else if (logLevel == 2)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.TRACE, "Log Level Changed to ERROR at UI. Sending Change request to AppLauncher and EngileLayer.");
                qMessage.QueueMessageFormat.Body = "ERROR";
                _uiInterface.postEngineNotification(Command.SET_APPLOG_LEVEL, "LOG_CATEGORY_ERROR");
                InterProcessCommunicator.Instance.PostToProcess(qMessage);
            }
        }
        /// <summary>
        /// Does nothing unless settingChanged is true. It rebuilds the active tone list from the
        /// four-entry tones array, shows or hides the IPA and missed-call buttons, and gives the
        /// list and alert file names to ToneHandler.
        /// </summary>
        private void SendPlayToneRequest(string[] tonesParam, bool settingChanged = false)
        {
            if (settingChanged)
            {
                // A new list each time, so a tone group switched off drops out rather than staying
                // from an earlier apply.
                _allTonesList = new List<int>();
                if (tonesParam[0] == Constants.TRUE_KEY)
                {
                    _allTonesList.AddRange(_callTonesList);        // Process Call Tones
                }
                if (tonesParam[1] == Constants.TRUE_KEY)
                {
                    _allTonesList.AddRange(_otherTonesList);      // Process Other Tones
                }
                // strIPAMCANone in a slot means no IPA tone. That tone group is left out and its
                // button hidden.
                if (tonesParam[2] != strIPAMCANone)
                {
                    _allTonesList.AddRange(_ipaTonesList);     //Process IPA TONE
                    ipaShowBtn();
                }
                else
                {
                    ipaHideBtn();
                }
                if (tonesParam[3] != strIPAMCANone)
                {
                    _allTonesList.AddRange(_missCallAlertList); //Process MISS CALLALERT
                    mcaShowBtn();
                }
                else
                {
                    mcaHideBtn();
                }
                // The name's position in _ipaToneNameList is used as the index into IpaToneList,
                // so both lists must be in the same order. A name not in the list gives -1 and the
                // lookup throws. "Junk" is the file name passed when no tone is chosen.
                string ipaAlertFileName = (tonesParam[2] != strIPAMCANone) ? ToneHandler.Instance.IpaToneList[_ipaToneNameList.IndexOf(tonesParam[2])].filename : "Junk";
                // Same lookup for the missed-call tone, using _mcaToneNamelist and McaToneList in
                // the same order.
                string mcaAlertFileName = (tonesParam[3] != strIPAMCANone) ? ToneHandler.Instance.McaToneList[_mcaToneNamelist.IndexOf(tonesParam[3])].filename : "Junk";
                ToneHandler.Instance.SetCurrenttonesettings(_allTonesList, ipaAlertFileName, mcaAlertFileName);
            }
        }

        /// <summary>
        /// Pushes into the running UI only the settings whose write returned 0: date format, time
        /// format, log level, recording state, alert grid, tone-on-call and toast flags.
        /// </summary>
        private void ApplySettings()
        {
            if (m_nResultDateFormat == 0)
            {
                _uiInterface.ResetDateFormat();
            }

            if (m_nResultTimeFormat == 0)
            {
                _uiInterface.ResetTimeFormat();
            }

            if (m_nResultLogLevel == 0)
            {
                // Sends the level for the current combo index, which is the same index that was
                // just stored.
                SetLogLevel(cboLogLevel.SelectedIndex);
            }
            if (m_nResultAutoRecording == 0)
            {
                _uiInterface.RecordingState = cmbxAutoRecording.SelectedIndex;
            }

            if (m_nResultDisplayAlertType == 0)
            {
                _uiInterface.UpdateAlertGrid();
            }
            if (m_nTonesOnCall == 0)
            {
                _uiInterface.IsToneOnCallEnabled = chkEnableSelectionTones.Checked;
            }
            if (m_nToastMsgEnable == 0)
            {
                _uiInterface.IsToastMsgEnabled = chkEnableToastMsg.Checked;
            }
        }

        /// <summary>
        /// Tracks only the date format. A 0 result appends its display name to the updated list and
        /// -1 appends it to the failed list. Each entry is prefixed by COMMA_SEPARATOR, so a
        /// non-empty list begins with the separator. The returned string is always empty.
        /// </summary>
        private string ParamsStatus()
        {
            if (m_nResultDateFormat == 0)
            {
                m_strUpdatedParams = m_strUpdatedParams + Constants.COMMA_SEPARATOR + m_resourceManager.GetString("txtSettingsDateFormat");
            }
            else if (m_nResultDateFormat == -1)
            {
                m_strFailedParams = m_strFailedParams + Constants.COMMA_SEPARATOR + m_resourceManager.GetString("txtSettingsDateFormat");
            }

            string StrParamsStatus = Constants.EMPTY;

            return StrParamsStatus;
        }
        #endregion

        #region UI Events - Settings Global Settings

        private void cmbxBackupInterval_Validating(object sender, CancelEventArgs e)
        {
            // Closing the console validates every control under Mono, also before the panel is
            // filled; with no interval chosen there is nothing to check.
            if (cmbxBackupInterval.SelectedItem == null)
            {
                return;
            }
            // Runs the interval check only when an item is selected.
            ValidateBackupInterval();
        }

        /// <summary>
        /// Flags intervals above 30, so "45" sets the error and "30" clears it. The flag feeds
        /// ValidateBackupPanel and the global apply gate. Text that is not a number makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private void ValidateBackupInterval()
        {
            if (30 < Convert.ToInt32(cmbxBackupInterval.SelectedItem.ToString()))
            {
                errorProviderSettings.SetError(cmbxBackupInterval, m_resourceManager.GetString("txtSettingsArchivalIntervalError1"));
                m_bIsErrorFoundBackupInterval = true;
            }
            else
            {
                errorProviderSettings.SetError(cmbxBackupInterval, Constants.EMPTY);
                m_bIsErrorFoundBackupInterval = false;
            }
        }

        /// <summary>
        /// The backup panel summary must run after the path and space checks, because it reads the
        /// flags they set. The backup interval is not re-checked here.
        /// </summary>
        private void ValidateAllControls()
        {
            ValidateBackupPath();
            ValidateTargetBackupSpace();
            ValidateBackupPanel();
            ValidateExportRecordPath();
        }

        /// <summary>
        /// The panel icon shows an error when any of the four backup-related flags is set, and is
        /// cleared only when all four are false.
        /// </summary>
        private void ValidateBackupPanel()
        {
            if (!(m_bIsErrorFoundBackupInterval || m_bIsErrorFoundPersistance
                || m_bIsErrorFoundBackupPath || m_bIsErrorFoundBackupSpace))
            {
                picBoxBackupErrorProvider.BackgroundImage = null;
            }
            else
            {
                picBoxBackupErrorProvider.BackgroundImage = _panelErrorIndicator;
            }
        }

        #endregion
        #region UI Events - Settings Global Settings

        private void pictureBoxHeaderFont_Click(object sender, EventArgs e)
        {

        }

        private void pictureBoxApplicationFont_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region Reset
        /// <summary>
        /// Resetting Global and Map related settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Any exception from either reset is shown in an information box and logged, so the
            // form stays open.
            try
            {
                // Only the global tab resets global settings. Any other selected tab resets map
                // colours and on-demand values.
                if (tabControlSettings.SelectedTab == tabPageGlobalSettings)
                {
                    ResetGlobalSettings();
                }
                else
                {
                    ResetMapColorSettings();
                }
            }
            catch (Exception exp)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.ToString(), exp, Dispatcher.Exception.FormDisplayType.InformationBox);
                _uiInterface.postLoggertNotification(eLogMesssageType.EXCEPTION, exp.ToString());
            }
        }

        private void ResetMapColorSettings()
        {
            // Error marks are cleared before the question, so they are gone even when the user
            // answers No.
            ClearMapErrorProvider();
            ClearOndemandErrorProvider();
            DialogResult result = MessageBox.Show(m_resourceManager.GetString("txtSettingsMsgBoxTextConfirmResetMap"), m_strMsgBoxCaptionConfirmReset, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                // After the DB reset, both colour grids are repainted and the on-demand boxes are
                // refilled from the stored seconds, so the panel matches the reset values.
                m_intfModuleLoader.GetDBInterface().ResetMapColorSettings();
                dgMapColor.Refresh();
                dgvDefaultColors.Refresh();
                txtFrequency.Text = ConvertSecondsToHHmmss(m_intfModuleLoader.GetDBInterface().GetParamValue(Constants.ONDEMANDINTERVAL));
                txtDuration.Text = ConvertSecondsToHHmmss(m_intfModuleLoader.GetDBInterface().GetParamValue(Constants.ONDEMANDDURATION));
            }

        }

        #endregion
    }
}
