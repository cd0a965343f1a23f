/*
 * Part of the Settings docking window: it loads stored parameters through the module loader's DB
 * interface into the settings controls, builds the tone lists, and reacts to audio device
 * notifications. SetSettings drives the startup order. PrepareToneLists fills the four tone-id
 * groups, PrepareToneListfromXML fills the tone combos and their parallel name lists, and
 * SetUItonelist then reads the stored tone settings, normalizes them, writes them back and passes
 * them on. The shared state is _allTonesList, the two name lists, _stopTonePlayOnSelectIndex and
 * _sendDeviceNotification. PopulateAudioDevices runs separately on each device notification and
 * may rewrite the stored device preferences.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CommonInterfaceInfrastructure;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;
using Dispatcher.Exception;
using DravaVel;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {

        #region Set Alert Reminder

        /// <summary>
        /// Each combo is filled before its SelectedIndex is assigned, because an index beyond the
        /// item count throws ArgumentOutOfRangeException. DropDownList is set afterwards so the
        /// user can only pick listed entries. Some stored values are indexes, used directly; others
        /// are values mapped to an index through a Find...Key helper.
        /// </summary>
        public void SetSettings()

        {
            linkLabelBackupFolder.Text = m_resourceManager.GetString("txtlinkLabelBackupFolderName");
            linkLabelrecodingfolder.Text = m_resourceManager.GetString("txtlinkLabelRecordingFolderName");

            lblLanguage.Text = m_resourceManager.GetString("txtLabelLanguageName");

            // This must be read before PrepareToneListfromXML and SetUItonelist. It is appended as
            // the last miss-call entry and used as the fallback name when a stored tone is not
            // recognized.
            strIPAMCANone = m_resourceManager.GetString("txtIPAMCAToneNone");

            btnMissCallTonePreview.AccessibleName = m_resourceManager.GetString("txtTonePlayPreviewbtn_tooltipname");
            btnIPATonePreview.AccessibleName = m_resourceManager.GetString("txtTonePlayPreviewbtn_tooltipname");

            PrepareCollapsablePanels();
            // The four id groups are appended to, not cleared, so they hold whatever earlier calls
            // added as well.
            PrepareToneLists();
            CollapseAllPanels();
            PrepateDateTimeFormat();
            PrepareBackupIntervalComboBox();
            PrepareArchivalIntervalComboBox();
            PrepareReportIntervalComboBox();

            SetDateFormatComboBox();
            SetTimeFormatComboBox();
            PrepareExportRecordedFileTypeComboBox();

            // When no export path is stored, one is derived as BACKUPPATH plus "ExportRecords",
            // for example "D:\Data\Backup" becomes "D:\Data\Backup\ExportRecords". It is created
            // and saved only if the backup root exists. Otherwise only a debug line is logged and
            // the text box shows the empty value.
            if (string.IsNullOrEmpty(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH"))))
            {
                // This is computed before the existence check. With an empty BACKUPPATH it would
                // be just "ExportRecords", but the branch below does not use it then.
                var strPath = Path.Combine(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH")), "ExportRecords");
                var backupRootDirectory = Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH"));
                if (!string.IsNullOrEmpty(backupRootDirectory) && Directory.Exists(backupRootDirectory))
                {
                    // Directory.CreateDirectory does nothing if the folder already exists, so
                    // calling it again is harmless.
                    Directory.CreateDirectory(strPath);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("EXPORTRECORDFILEPATH", strPath, null);
                }
                else
                {                    
                    _uiInterface.postLoggertNotification(eLogMesssageType.Debug, "Export path not created since backup path is not available: " + backupRootDirectory);
                }
            }
            txtExportRecordPath.Text = Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH"));

            cmbxDateFormat.SelectedIndex = FindDateKey(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT")));
            cmbxDateFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbxTimeFormat.SelectedIndex = FindTimeKey(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT")));
            cmbxTimeFormat.DropDownStyle = ComboBoxStyle.DropDownList;

            SetTimeComboBox(cboReportingTime);
            // REPORTINGTIMEOFTHEDAY is stored as the combo position itself, so it must be lower
            // than the number of entries SetTimeComboBox adds.
            cboReportingTime.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTINGTIMEOFTHEDAY"));
            cboReportingTime.DropDownStyle = ComboBoxStyle.DropDownList;

            SetReportFormatComboBox();
            cboReportFormat.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTFORMAT"));
            cboReportFormat.DropDownStyle = ComboBoxStyle.DropDownList;

            SetScheduledReportTypeComboBox();
            cboScheduledReportType.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("SCHEDULEDREPORTTYPE"));
            cboScheduledReportType.DropDownStyle = ComboBoxStyle.DropDownList;

            SetReportIntervalComboBox();
            // Unlike the reporting time, the interval is stored as a value and translated to a
            // position by FindReportIntervalKey.
            cboReportInterval.SelectedIndex = FindReportIntervalKey(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTINTERVAL")));
            cboReportInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            SetTimeComboBox(cmbxBackupTime);
            cmbxBackupTime.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPTIMEOFTHEDAY"));
            cmbxBackupTime.DropDownStyle = ComboBoxStyle.DropDownList;
            // Inserting at 0 and 1 makes the position equal the stored AUTORECORDING value: 0 is
            // disabled and 1 is enabled. The items are not cleared first.
            cmbxAutoRecording.Items.Insert(0, m_resourceManager.GetString("txtSettingsAutoRecordingDisabled"));
            cmbxAutoRecording.Items.Insert(1, m_resourceManager.GetString("txtSettingsAutoRecordingEnabled"));
            cmbxAutoRecording.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("AUTORECORDING"));
            cmbxAutoRecording.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbxRecordedFileType.DropDownStyle = ComboBoxStyle.DropDownList;
            // The same 0/1 position is handed to the UI interface as the current recording state.
            _uiInterface.RecordingState = cmbxAutoRecording.SelectedIndex;
            // The DirectoryInfo constructor throws ArgumentException for an empty string, so an
            // empty BACKUPPATH stops the rest of this method.
            DirectoryInfo dir = new DirectoryInfo(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH").ToString());
            txtTargetBackupSpace.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPSTORAGESPACE").ToString();
            // BACKUPPATH points at a folder inside the folder the user picks, so the text box
            // shows its parent. For example, "D:\Data\Backup" is shown as "D:\Data". A drive root,
            // which has no parent, is shown itself.
            txtBackupPath.Text = (dir.Parent ?? dir).FullName;
            // Only the root of the backup path is checked, for example "D:\". A missing drive
            // raises a critical notification and an error log entry, but loading continues.
            System.IO.DirectoryInfo Drive = new DirectoryInfo(dir.Root.ToString());

            if (!Drive.Exists)
            {
                _uiInterface.ShowTaskBar(m_resourceManager.GetString("txtBackUpPath_InvalidDrive_Caption"), m_resourceManager.GetString("txtBackup_DriveInvalid"), NotificationStatus.Critical);
                _uiInterface.postLoggertNotification(eLogMesssageType.Error, "Backup Drive not available");
            }

            // The report link is BACKUPPATH with "\Reports" appended, without checking that the
            // folder exists.
            linkLabelReportPath.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH")).ToString() + @"\Reports";
            SetBackupIntervalComboBox();
            cmbxBackupInterval.SelectedIndex = FindBackupIntervalKey(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPINTERVAL")));
            cmbxBackupInterval.DropDownStyle = ComboBoxStyle.DropDownList;

            // The range is set before Value because NumericUpDown throws
            // ArgumentOutOfRangeException for a value outside Minimum..Maximum. A stored
            // ALERTEXPIRY outside 12..24 therefore throws here.
            nudAlertExpiry.Minimum = 12;
            nudAlertExpiry.Maximum = 24;

            SetBoundaries(lblAlertExpiryBoundaries, nudAlertExpiry.Minimum, nudAlertExpiry.Maximum);

            // The stored text is parsed as a double in the current culture and rounded by
            // Convert.ToInt32 using banker's rounding. For example, "12.5" gives 12 and "13.5"
            // gives 14.
            nudAlertExpiry.Value = Convert.ToInt32(Convert.ToDouble(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTEXPIRY").ToString()));

            nudGpsExpiry.Minimum = 15;
            nudGpsExpiry.Maximum = 120;

            SetBoundaries(lblGPSExpiryBoundaries, nudGpsExpiry.Minimum, nudGpsExpiry.Maximum);

            nudGpsExpiry.Value = Convert.ToInt32(Convert.ToDouble(m_intfModuleLoader.GetDBInterface().GetParamValue("GPSEXPIRY").ToString()));
            // Only a trimmed value of exactly "1" checks the box. Any other text leaves it
            // unchecked.
            chkShowException.Checked = (m_intfModuleLoader.GetDBInterface().GetParamValue("SHOWEXCEPTION").ToString().Trim() == "1" ? true : false);

            txtHeaderFont.Enabled = false;
            txtHeaderFont.BackColor = nudAlertExpiry.BackColor;
            txtApplicationFont.BackColor = nudAlertExpiry.BackColor;
            txtApplicationFont.ForeColor = nudAlertExpiry.ForeColor;

            // This must come before SetUItonelist, which selects combo entries by their position
            // in the name lists built here.
            PrepareToneListfromXML();
            lblIPATone.Text = m_resourceManager.GetString("txtipadropdown");
            lblMissCallTone.Text = m_resourceManager.GetString("txtmisscalldropdown");


            SetUItonelist();

            // The handlers are attached only after SetUItonelist, so the selections it makes
            // during loading do not fire them.
            cmbxIPATone.SelectedIndexChanged += new EventHandler(cmbxipatone_SelectedIndexChanged);
            cmbxMissCallTone.SelectedIndexChanged += new EventHandler(cmbxmisscall_SelectedIndexChanged);

            txtApplicationFont.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("APPLICATIONFONT").ToString();
            txtHeaderFont.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("HEADERFONT").ToString();

            var version = m_intfModuleLoader.GetDBInterface().GetParamValue("CURRENTAPPLICATIONVERSION").ToString();

            version = System.Text.RegularExpressions.Regex.Split(version, @"(\d+\.\d+\.\d+)").Where(s => s != String.Empty).ToList()[0];

            var dbVersion = m_intfModuleLoader.GetDBInterface().GetParamValue("DBSCHEMAVERSION").ToString();
            var mapVersion = m_intfModuleLoader.GetDBInterface().GetParamValue("MAPVERSION").ToString();

            lblCopyright.Text = string.Format(m_resourceManager.GetString("lblCopyrightInfo"), version, dbVersion, mapVersion);
            lblDefaultColor.Text = m_resourceManager.GetString("txtMapSettings_DefaultColorSettings");
            lblGroupColor.Text = m_resourceManager.GetString("txtMapSettings_GroupColorSettings");

            SetLogLevelValues();
            SetLogBackupMode();
            PrepareMapColorGrid();
            PrepareDefauldColorGrid();
            PrepareLanguageComboBox();
            this.txtTargetBackupSpace.MaxLength = 6;
            SetAlertFilterByDB();
            chkEnableSelectionTones.Text = m_resourceManager.GetString("txtEnableSelectionTones");
            chkEnableToastMsg.Text = m_resourceManager.GetString("txtEnableToastMsg");
            // The chained assignment gives the checkbox and the UI interface flag the same value.
            // Only "1" counts as enabled.
            _uiInterface.IsToneOnCallEnabled = chkEnableSelectionTones.Checked = m_intfModuleLoader.GetDBInterface().GetParamValue("TONES_ON_CALL").ToString() == "1" ? true : false;
            _uiInterface.IsToastMsgEnabled = chkEnableToastMsg.Checked = m_intfModuleLoader.GetDBInterface().GetParamValue("TOAST_MESSAGE_ENABLED").ToString() == "1" ? true : false;

            chkAlertRem.Text = m_resourceManager.GetString("txtAlertReminder");

            // The value is parsed as an integer first, so any non-zero number checks the box and 0
            // clears it.
            chkAlertRem.Checked = Convert.ToBoolean(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ISALERTREMINDERENABLED")));

            lblAlertRemFrequency.Text = m_resourceManager.GetString("txtAlertReminderFrequency");

            // As with the expiry fields, the limits from these fields are applied before Value, so
            // a stored frequency outside them throws.
            nudAlertRemFrequency.Minimum = m_nAlertFrequencyMin;
            nudAlertRemFrequency.Maximum = m_nAlertFrequencyMax;

            nudAlertRemFrequency.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERFREQUENCY"));

            SetBoundaries(lblAlertFreqDurationMinMax, nudAlertRemFrequency.Minimum, nudAlertRemFrequency.Maximum);

            lblAlertRemDuration.Text = m_resourceManager.GetString("txtAlertReminderDuration");

            nudAlertRemDuration.Minimum = m_nAlertDurationMin;
            nudAlertRemDuration.Maximum = m_nAlertDurationMax;

            nudAlertRemDuration.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERDURATION"));

            SetBoundaries(lblAlertRemDurationMinMax, nudAlertRemDuration.Minimum, nudAlertRemDuration.Maximum);

            lblAlertRemRepeatCount.Text = m_resourceManager.GetString("txtAlertReminderRepeatCount");
            SetAlertReminderComboBox(cmbxALertRepeatCount);
            // The entry is chosen by SelectedValue, not position, so the stored count is matched
            // against the values SetAlertReminderComboBox provides.
            cmbxALertRepeatCount.SelectedValue = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERREPEATCOUNT").ToString());

            cmbxALertRepeatCount.DropDownStyle = ComboBoxStyle.DropDownList;

            SetAlertReminderSettings();
            btnTonePreferenceToggler.AccessibleName = m_resourceManager.GetString("txtToneSettingsCollapsedDesc");            

        }

        #endregion

        #region Set Tone List to settings

        /// <summary>
        /// This fills a label with a pattern taking {0} as the minimum and {1} as the maximum. If
        /// the resource is missing, a built-in pattern is used instead, so 12 and 24 give "( Min :
        /// 12 - Max : 24 )".
        /// </summary>
        private void SetBoundaries(Label lblBoundaries, decimal min, decimal max)
        {
            lblBoundaries.Text = string.Format( m_resourceManager.GetString("txtDisplayBoundaries") != null ? m_resourceManager.GetString("txtDisplayBoundaries") : "( Min : {0} - Max : {1} )", min, max);
        }

        /// <summary>
        /// This works through the settings array by position: [0] call tones, [1] other tones, [2]
        /// IPA tone name, [3] miss-call tone name. Each enabled group's tone ids are added to
        /// _allTonesList. An IPA or miss-call value of "SET" becomes the first tone name, a known
        /// name is kept, and anything else becomes the none text. The normalized array is then
        /// saved and passed to SendPlayToneRequest.
        /// </summary>
        private void SetUItonelist()
        {
            // This flag stays true while the combo indexes are set from code below, and is cleared
            // at the end.
            _stopTonePlayOnSelectIndex = true;

            #region Step 1 - Get all tone settings from DB

            string[] settingsarray = getAlltoneSettingsFrmDB();

            #endregion

            #region step2 - set call Tone, other Tonessetting into _alltonelist , UI thread

            // The match is exact and case-sensitive, so "True" or "1" leaves the box unchecked and
            // the call tone ids are left out.
            if (settingsarray[0] == "TRUE")
            {
                chkEnableCallTones.Checked = true;
                _allTonesList.AddRange(_callTonesList);
            }

            if (settingsarray[1] == "TRUE")
            {
                chkEnableOtherTones.Checked = true;
                _allTonesList.AddRange(_otherTonesList);
            }

            #endregion

            #region step 3 - IPA tone settings -check the value of IPA setting string with tonenamelist

            // "SET" selects the first entry. The array value is replaced with that entry's tone
            // name, so the database stores a concrete name from then on.
            if (settingsarray[2] == "SET")
            {
                cmbxIPATone.SelectedIndex = 0;
                _allTonesList.AddRange(_ipaTonesList);
                ipaShowBtn();
                settingsarray[2] = _ipaToneNameList[0];
            }
            else if (_ipaToneNameList.Contains(settingsarray[2]))
            {
                // The name list and the combo items are appended together in PrepareIPAtonelist,
                // so a name's index in the list is also its row in the combo.
                int ipaindex = _ipaToneNameList.IndexOf(settingsarray[2]);
                cmbxIPATone.SelectedIndex = ipaindex;
                _allTonesList.AddRange(_ipaTonesList);
                ipaShowBtn();
            }
            else
            {
                // IndexOf returns -1 when the text is not in the list, and SelectedIndex -1 leaves
                // the combo with no selection. In this branch no IPA ids are added and preview is
                // disabled.
                int ipaindex = _ipaToneNameList.IndexOf(strIPAMCANone);
                cmbxIPATone.SelectedIndex = ipaindex;
                settingsarray[2] = strIPAMCANone;

                ipaHideBtn();
            }

            #endregion

            #region step 4 - MCA tone settings -check the value of MCA setting string with tonenamelist
            // This follows the same three cases as the IPA block above, using the miss-call list,
            // combo and preview button.
            if (settingsarray[3] == "SET")
            {
                cmbxMissCallTone.SelectedIndex = 0;
                _allTonesList.AddRange(_missCallAlertList);
                mcaShowBtn();
                settingsarray[3] = _mcaToneNamelist[0];
            }
            else if (_mcaToneNamelist.Contains(settingsarray[3]))
            {
                int mcaindex = _mcaToneNamelist.IndexOf(settingsarray[3]);
                cmbxMissCallTone.SelectedIndex = mcaindex;
                _allTonesList.AddRange(_missCallAlertList);
                mcaShowBtn();
            }
            else
            {
                int mcatindex = _mcaToneNamelist.IndexOf(strIPAMCANone);
                cmbxMissCallTone.SelectedIndex = mcatindex;
                settingsarray[3] = strIPAMCANone;
                mcaHideBtn();
            }
            #endregion

            #region step5 - Refesh the Settings dictionary with re-ordered Tonename list ( Either 0 index sent or corrected index which is in the list)

            // The normalized values replace what was read, so the next load finds either a known
            // name or the none text. The return code is not checked here.
            setAllToneSettingToDB(settingsarray);

            #endregion

            #region step 6 - (search the tones file and pass to MM to load the tones)

            // The same normalized array that was just saved is passed on, so the stored values and
            // the requested values agree.
            SendPlayToneRequest(settingsarray, true);

            #endregion

            _stopTonePlayOnSelectIndex = false;
        }

        /// <summary>
        /// The preview icon and the Enabled state are always changed together, so the button's
        /// image matches whether it can be clicked. The three helpers below follow the same
        /// pattern.
        /// </summary>
        private void ipaShowBtn()
        {
            btnIPATonePreview.BackgroundImage = _tonePreviewIconUp;
            btnIPATonePreview.Enabled = true;
        }

        private void ipaHideBtn()
        {
            btnIPATonePreview.BackgroundImage = _tonePreviewIconDisable;
            btnIPATonePreview.Enabled = false;
        }

        private void mcaShowBtn()
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconUp;
            btnMissCallTonePreview.Enabled = true;
        }

        private void mcaHideBtn()
        {
            btnMissCallTonePreview.BackgroundImage = _tonePreviewIconDisable;
            btnMissCallTonePreview.Enabled = false;
        }

        /// <summary>
        /// Returns -1 if any of the four updates returned -1, and -2 only if all four returned -2;
        /// otherwise it returns 0. For example, (0, -2, 0, 0) gives 0, while (-2, -1, -2, -2) gives
        /// -1 because the -1 check runs first.
        /// </summary>
        private int setAllToneSettingToDB(string[] _tonesettings)
        {
            int calltoneparam = m_intfModuleLoader.GetDBInterface().UpdateParamValues("CALLTONE", _tonesettings[0], null);
            int othertoneparam = m_intfModuleLoader.GetDBInterface().UpdateParamValues("OTHERTONE", _tonesettings[1], null);
            int ipatonenameparam = m_intfModuleLoader.GetDBInterface().UpdateParamValues("IPATONENAME", _tonesettings[2], null);
            int mcatonenameparam = m_intfModuleLoader.GetDBInterface().UpdateParamValues("MCATONENAME", _tonesettings[3], null);

            if (calltoneparam == -1 || othertoneparam == -1 || ipatonenameparam == -1 || mcatonenameparam == -1)
            {
                return -1;
            }
            else if (calltoneparam == -2 && othertoneparam == -2 && ipatonenameparam == -2 && mcatonenameparam == -2)
            {
                return -2;
            }
            return 0;

        }

        /// <summary>
        /// The array order is fixed, and SetUItonelist and setAllToneSettingToDB both index into it
        /// by position. Calling ToString on a missing parameter value throws
        /// NullReferenceException.
        /// </summary>
        private string[] getAlltoneSettingsFrmDB()
        {
            string[] settingsarray = { m_intfModuleLoader.GetDBInterface().GetParamValue("CALLTONE").ToString(), m_intfModuleLoader.GetDBInterface().GetParamValue("OTHERTONE").ToString(), m_intfModuleLoader.GetDBInterface().GetParamValue("IPATONENAME").ToString(), m_intfModuleLoader.GetDBInterface().GetParamValue("MCATONENAME").ToString() };
            return settingsarray;
        }

        #endregion

        #region Tone List - MM communication

        private void PrepareToneListfromXML()
        {
            PrepareMissCallTonelist();
            PrepareIPAtonelist();
        }

        /// <summary>
        /// Tones whose display-name resource is missing or empty are skipped in both the combo and
        /// the name list, which keeps their positions aligned. Only the combo is cleared; the name
        /// list is appended to. The none text is added last to both.
        /// </summary>
        private void PrepareMissCallTonelist()
        {
            cmbxMissCallTone.Items.Clear();
            string strDisplayname;
            foreach (var item in ToneHandler.Instance.McaToneList)
            {
                strDisplayname = m_resourceManager.GetString(item.displayname.ToString());
                if (!string.IsNullOrEmpty(strDisplayname))
                {
                    cmbxMissCallTone.Items.Add(strDisplayname);
                    _mcaToneNamelist.Add(item.tonename.ToString());
                }
            }
            cmbxMissCallTone.Items.Add(strIPAMCANone);
            _mcaToneNamelist.Add(strIPAMCANone);
            _mcaToneNamelist.Add("None"); // Added for backward compatibility
        }

        /// <summary>
        /// Unlike the miss-call list, the final entry here is the literal "None" in both the combo
        /// and the name list, not the localized none text.
        /// </summary>
        private void PrepareIPAtonelist()
        {
            cmbxIPATone.Items.Clear();
            string strDisplayname;
            foreach (var item in ToneHandler.Instance.IpaToneList)
            {
                strDisplayname = m_resourceManager.GetString(item.displayname.ToString());
                if (!string.IsNullOrEmpty(strDisplayname))
                {
                    cmbxIPATone.Items.Add(strDisplayname);
                    _ipaToneNameList.Add(item.tonename.ToString());
                }
            }
            cmbxIPATone.Items.Add("None");
            _ipaToneNameList.Add("None");
        }
        #endregion

        #region Map Colors

        /// <summary>
        /// The JSON is handed straight to the UI interface without being parsed here.
        /// </summary>
        public void SendMapColorSettingsToMap(string jsonMapColorSettings)
        {
            _uiInterface.SetMapGroupColors(jsonMapColorSettings);
        }

        #endregion

        #region Playing List

        /// <summary>
        /// These are tone ids grouped by category. SetUItonelist copies a group into _allTonesList
        /// only when that category is enabled. For example, with call tones and an IPA tone
        /// enabled, the list becomes 3, 4, 5, 6, 10, 1.
        /// </summary>
        private void PrepareToneLists()
        {
            _callTonesList.AddRange(new[] { 3, 4, 5, 6, 10 });
            _ipaTonesList.AddRange(new[] { 1 });
            _missCallAlertList.AddRange(new[] { 2 });
            _otherTonesList.AddRange(new[] { 9, 7, 8 });
        }

        #endregion

        #region Populate Audio Devices

        /// <summary>
        /// The EventArgs are cast to AudioDeviceMonitorEventArgs, and a wrong type throws
        /// InvalidCastException, which is caught below. _sendDeviceNotification is false while the
        /// combos are refilled and set back to true only if everything succeeds. After an exception
        /// it stays false.
        /// </summary>
        public void PopulateAudioDevices(EventArgs deviceNotification)
        {
            try
            {
                AudioDeviceMonitorEventArgs _devEvent = (AudioDeviceMonitorEventArgs)deviceNotification;
                _sendDeviceNotification = false;

                this.PopulateAudioCombo(AudioDeviceType.AudioInput, cmbInput, _devEvent.DeviceList);
                this.PopulateAudioCombo(AudioDeviceType.AudioOutput, cmbOutput, _devEvent.DeviceList);

                // Only an Add notification tries to restore the saved devices. Other notifications
                // just refill the combos and send the preference.
                if (_devEvent.AudioDeviceOperation == DeviceOperation.Add)
                {

                    string previousInputDeviceId = Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("DEVICE_AUDIO_INPUT"));
                    string previousOutputDeviceId = Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("DEVICE_AUDIO_OUTPUT"));

                    // A saved device matches only when both its ID and its input/output type
                    // match. FirstOrDefault gives null when it is not in the new list.
                    var inputDevice = _devEvent.DeviceList.Where(inputDev => inputDev.DeviceID == previousInputDeviceId && inputDev.DeviceType == AudioDeviceType.AudioInput).FirstOrDefault();
                    var outputDevice = _devEvent.DeviceList.Where(outputDev => outputDev.DeviceID == previousOutputDeviceId && outputDev.DeviceType == AudioDeviceType.AudioOutput).FirstOrDefault();

                    if (inputDevice != null)
                    {
                        _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>> Device ID - " + inputDevice.DeviceID + " : Device Name - " + inputDevice.DeviceName + " : Device Type - " + inputDevice.DeviceType.ToString() + " : Device Priority ID - " + inputDevice.PriorityID + " : Device Status - " + inputDevice.Status.ToString());
                        _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>>  ((((((((( SETTING SAVED DEVICE ))))))))))");
                        _currentInputDevice = inputDevice;
                        cmbInput.SelectedItem = _currentInputDevice;
                    }
                    else
                    {
                        // When the saved device is missing, the current device becomes the stored
                        // preference. The critical notice is skipped when the stored ID equals the
                        // literal compared below.
                        if (_currentInputDevice != null)
                        {
                            _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>> Device ID - " + m_intfModuleLoader.GetDBInterface().GetParamValue("DEVICE_AUDIO_INPUT"));
                            _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>>  ((((((((( NOT FOUND ))))))))))");
                            if (previousInputDeviceId != "{0000000-0000000-00000-00000000}")
                            {
                                string previousInputDeviceName = m_intfModuleLoader.GetDBInterface().GetParamDescription("DEVICE_AUDIO_INPUT").ToString();
                                _uiInterface.ShowTaskBar(m_resourceManager.GetString("txtUiDeviceAudioDeviceInfo"), string.Format(m_resourceManager.GetString("txtUiPreferredDeviceNotFound"), previousInputDeviceName, _currentInputDevice.DeviceName), NotificationStatus.Critical);
                            }
                            // The device name is stored as the parameter description, which
                            // GetParamDescription reads back for the notice on a later call.
                            m_intfModuleLoader.GetDBInterface().UpdateParamValues("DEVICE_AUDIO_INPUT", _currentInputDevice.DeviceID, _currentInputDevice.DeviceName);
                        }
                    }

                    // This repeats the input-device logic for the output device, using the output
                    // parameter and combo.
                    if (outputDevice != null)
                    {
                        _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>> Device ID - " + outputDevice.DeviceID + " : Device Name - " + outputDevice.DeviceName + " : Device Type - " + outputDevice.DeviceType.ToString() + " : Device Priority ID - " + outputDevice.PriorityID + " : Device Status - " + outputDevice.Status.ToString());
                        _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>>  ((((((((( SETTING SAVED DEVICE ))))))))))");
                        _currentOutPutDevice = outputDevice;
                        cmbOutput.SelectedItem = _currentOutPutDevice;
                    }
                    else
                    {
                        if (_currentOutPutDevice != null)
                        {
                            _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>> Device ID - " + m_intfModuleLoader.GetDBInterface().GetParamValue("DEVICE_AUDIO_OUTPUT"));
                            _uiInterface.postLoggertNotification(eLogMesssageType.Normal, "DEVICE LOG UI >>> POPULATE AUDIO DEVICES >>> SAVED DEVICES >>>  ((((((((( NOT FOUND ))))))))))");
                            if (previousOutputDeviceId != "{0000000-0000000-00000-00000000}")
                            {
                                string previousOutputDeviceName = m_intfModuleLoader.GetDBInterface().GetParamDescription("DEVICE_AUDIO_OUTPUT").ToString();
                                _uiInterface.ShowTaskBar(m_resourceManager.GetString("txtUiDeviceAudioDeviceInfo"), string.Format(m_resourceManager.GetString("txtUiPreferredDeviceNotFound"), previousOutputDeviceName, _currentOutPutDevice.DeviceName), NotificationStatus.Critical);
                            }
                            m_intfModuleLoader.GetDBInterface().UpdateParamValues("DEVICE_AUDIO_OUTPUT", _currentOutPutDevice.DeviceID, _currentOutPutDevice.DeviceName);
                        }
                    }
                }


                // This runs for every notification type, after both combos have been refilled.
                SendAudioDevicePreferenceChange();
                _sendDeviceNotification = true; //moving to Ready state
            }
            catch (Exception ex)
            {
                // The exception is shown through ExceptionManager with FormDisplayType.None and
                // then logged. It is not rethrown.
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.None);
                _uiInterface.postLoggertNotification(eLogMesssageType.Error, ex.ToString());
            }
        }

        #endregion
    }
}
