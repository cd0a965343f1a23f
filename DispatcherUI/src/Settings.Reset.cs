/*
 * Reloads the settings window from stored parameters, or writes fixed defaults and then reloads
 * them. ResetGlobalSettings reads each global parameter through
 * m_intfModuleLoader.GetDBInterface() into its control, with no writes.
 * ResetToDefaultGlobalSettings first writes default values with UpdateParamValues, then reads them
 * back into the controls. It then pushes the changes whose writes returned 0 to the running
 * application through _uiInterface. btnResetToDefault_Click picks the global or the map reset by
 * the selected tab. The tone combos, _allTonesList and the detached cboLogLevel handler are state
 * shared with the rest of the Settings class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;
using System.IO;
using System.Resources;
using Dispatcher.Exception;
using System.Reflection;
using DravaVel;
using System.Data.OleDb;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        #region ResetGlobalSettings Function

        /// <summary>
        /// Function to Reset Global Settings
        /// </summary>
        private void ResetGlobalSettings()
        {
            // Nothing is reloaded unless the user answers Yes; on No the controls keep their
            // current, possibly unapplied values.
            if (MessageBox.Show(m_strMsgBoxTextConfirmReset, m_strMsgBoxCaptionConfirmReset,
                                 MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Error marks are cleared first so that marks from an earlier failed apply don't
                // stay beside the restored values.
                ClearErrorProvider();
                // Reset only the global settings
                cmbxBackupTime.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPTIMEOFTHEDAY"));
                cmbxAutoRecording.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("AUTORECORDING"));
                // The stored interval is not a list position; FindBackupIntervalKey maps it to the
                // matching item index.
                cmbxBackupInterval.SelectedIndex = FindBackupIntervalKey(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPINTERVAL")));
                // Date and time formats are stored as format strings, for example "MM/dd/yy" as
                // written by the default reset, and FindDateKey and FindTimeKey turn the string
                // into the item index.
                cmbxDateFormat.SelectedIndex = FindDateKey(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT")));
                cmbxTimeFormat.SelectedIndex = FindTimeKey(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT")));
                // The value goes through ToString and then Int32; NumericUpDown.Value throws if
                // the number lies outside the control's Minimum to Maximum range.
                nudAlertExpiry.Value = (Int32)Convert.ToInt32((m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTEXPIRY")).ToString());
                // Fonts are shown in their stored string form; GetHeaderFont and
                // GetApplicationFont parse the same strings with m_fcFontConverter.
                txtHeaderFont.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("HEADERFONT")).ToString();
                txtApplicationFont.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("APPLICATIONFONT")).ToString();
                cboReportingTime.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTINGTIMEOFTHEDAY"));
                cboReportInterval.SelectedIndex = FindReportIntervalKey(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTINTERVAL")));
                cboReportFormat.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTFORMAT"));
                nudGpsExpiry.Value = (Int32)Convert.ToInt32((m_intfModuleLoader.GetDBInterface().GetParamValue("GPSEXPIRY")).ToString());
                // Only the exact text "1" checks the box; any other text, including "true", leaves
                // it unchecked.
                chkShowException.Checked = (((m_intfModuleLoader.GetDBInterface().GetParamValue("SHOWEXCEPTION")).ToString() == "1") ? true : false);
                cboScheduledReportType.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("SCHEDULEDREPORTTYPE"));
                // The report path has no parameter of its own: it is the stored backup folder with
                // a Reports subfolder appended, so changing BACKUPPATH moves it too.
                linkLabelReportPath.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH").ToString() + "\\Reports";
                try
                {
                    // The handler is detached so that setting the index from the database does not
                    // run cboLogLevel_SelectedIndexChanged as if the user had picked a level.
                    cboLogLevel.SelectedIndexChanged -= new EventHandler(cboLogLevel_SelectedIndexChanged);
                    cboLogLevel.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGLEVEL"));
                    cboLogLevel.SelectedIndexChanged += new EventHandler(cboLogLevel_SelectedIndexChanged);
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and the handler is attached again, so the
                    // combo box still reacts to later user changes and the remaining fields keep
                    // loading.
                    _uiInterface.postLoggertNotification(eLogMesssageType.Exception, ex.ToString());
                    cboLogLevel.SelectedIndexChanged += new EventHandler(cboLogLevel_SelectedIndexChanged);
                }
                cboLogBackupMode.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGBACKUPSERVICEMODE"));
                txtExportRecordPath.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH")).ToString();
                cmbxRecordedFileType.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILETYPE"));
                
                // Reset for the Tones settings
                _uiInterface.IsToneOnCallEnabled = chkEnableSelectionTones.Checked =
                    ((m_intfModuleLoader.GetDBInterface().GetParamValue("TONES_ON_CALL")).ToString() == "1") ? true : false;
                // Each chained assignment sets both the checkbox and the _uiInterface flag from
                // the stored "1" or other value, so the running application follows the stored
                // setting at once, without Apply.
                _uiInterface.IsToastMsgEnabled = chkEnableToastMsg.Checked =
                    ((m_intfModuleLoader.GetDBInterface().GetParamValue("TOAST_MESSAGE_ENABLED")).ToString() == "1") ? true : false;
                chkAlertRem.Checked =
                    ((m_intfModuleLoader.GetDBInterface().GetParamValue("ISALERTREMINDERENABLED")).ToString() == "1") ? true : false;
                nudAlertRemDuration.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERDURATION"));
                nudAlertRemFrequency.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERFREQUENCY"));
                // The repeat count is chosen by SelectedValue, not by index, so the stored number
                // must equal one of the combo box's item values rather than a position.
                cmbxALertRepeatCount.SelectedValue = (Int32)Convert.ToInt32((m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERREPEATCOUNT")).ToString());
                
                SetAlertFilterByDB();
                
                // The four entries are used by position: [0] and [1] are the "TRUE" or other flags
                // for call tones and other tones, [2] and [3] are the selected IPA and missed-call
                // tone names; the default reset builds its array in the same order.
                string [] toneStatus = getAlltoneSettingsFrmDB();
                // The flag stays true only while the two tone combos are set from code, and is
                // cleared right after.
                _stopTonePlayOnSelectIndex = true;
                // IndexOf gives -1 when the stored tone name is not in the list; setting
                // SelectedIndex to -1 clears the combo's selection instead of throwing.
                int ipaIndex = _ipaToneNameList.IndexOf(toneStatus[2]);
                int mcaIndex = _mcaToneNamelist.IndexOf(toneStatus[3]);
                //load status of the tone
                cmbxIPATone.SelectedIndex = ipaIndex;
                cmbxMissCallTone.SelectedIndex = mcaIndex;
                _stopTonePlayOnSelectIndex = false;
                _uiInterface.IsToneOnCallEnabled = chkEnableSelectionTones.Checked;
                // The flags are compared with the exact string "TRUE"; any other value unchecks
                // the box and keeps that tone group out of _allTonesList.
                if (toneStatus[0] == "TRUE")
                {
                    chkEnableCallTones.Checked = true;
                    // Each enabled group's tones are appended to _allTonesList before
                    // SendPlayToneRequest gets the status array.
                    _allTonesList.AddRange(_callTonesList);
                }
                else
                {
                    chkEnableCallTones.Checked = false;
                }
                if (toneStatus[1] == "TRUE")
                {
                    chkEnableOtherTones.Checked = true;
                    _allTonesList.AddRange(_otherTonesList);
                }
                else
                {
                    chkEnableOtherTones.Checked = false;
                }
                // When the stored IPA tone name equals strIPAMCANone, the IPA tone list is not
                // added; the missed-call check below works the same way.
                if (toneStatus[2] != strIPAMCANone)
                {
                    _allTonesList.AddRange(_ipaTonesList);
                }
                if (toneStatus[3] != strIPAMCANone)
                {
                    _allTonesList.AddRange(_missCallAlertList);
                }
                // The request goes out only after _allTonesList has been filled from the four
                // status entries.
                SendPlayToneRequest(toneStatus, true);                
                DirectoryInfo backuppath = new DirectoryInfo(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH").ToString());
                // The storage space is shown as the stored text, with no number conversion or
                // range check.
                txtTargetBackupSpace.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPSTORAGESPACE").ToString();
                // BACKUPPATH holds the backup folder itself. The text box shows its parent folder,
                // or the path itself for a root path such as C:\, which has no parent.
                txtBackupPath.Text = (backuppath.Parent ?? backuppath).FullName;
            }
        }
        #endregion

        #region Error Provider Functions

        /// <summary>
        /// Clears the error indications of the global settings
        /// </summary>
        private void ClearErrorProvider()
        {
            // SetError with an empty string removes that control's error icon.
            errorProviderSettings.SetError(cmbxBackupInterval, "");
            errorProviderSettings.SetError(cmbxBackupTime, "");
            errorProviderSettings.SetError(cmbxDateFormat, "");
            errorProviderSettings.SetError(cmbxTimeFormat, "");
            errorProviderSettings.SetError(cmbxAutoRecording, "");
            errorProviderSettings.SetError(cboReportInterval, "");
            errorProviderSettings.SetError(txtBackupPath, "");
            errorProviderSettings.SetError(txtTargetBackupSpace, "");
            errorProviderSettings.SetError(txtExportRecordPath, "");
            // The per-section picture boxes act as error markers and are cleared by dropping their
            // background image.
            picBoxAlertErrorProvider.BackgroundImage = null;
            picBoxApplicationErrorProvider.BackgroundImage = null;
            picBoxBackupErrorProvider.BackgroundImage = null;
            picBoxDateTimeErrorProvider.BackgroundImage = null;
            picBoxGpsErrorProvider.BackgroundImage = null;
            picBoxReportErrorProvider.BackgroundImage = null;
            picBoxRecordingErrorProvider.BackgroundImage = null;
        }

        /// <summary>
        /// Clears the error indications of the map settings
        /// </summary>
        private void ClearMapErrorProvider()
        {
            // The map colour grids have their own error provider, separate from the global
            // settings one.
            errorProviderMap.SetError(dgMapColor, "");
            errorProviderMap.SetError(dgvDefaultColors, "");
            pbxMapColorSettings.BackgroundImage = null;
        }

        /// <summary>
        /// Clears the error indications of the ondemand settings
        /// </summary>
        private void ClearOndemandErrorProvider()
        {
            // The on-demand frequency and duration fields each use a separate error provider, and
            // the on-demand icon is cleared like the section markers.
            epOndemandInterval.SetError(txtFrequency, "");
            epOndemandDuraion.SetError(txtDuration, "");
            pbOnDemandIcon.BackgroundImage = null;
        }

        #endregion

        #region Font Functions



        /// <summary>
        /// Get the Header Font
        /// </summary>
        /// <returns></returns>
        public Font GetHeaderFont()
        {
            // The font is parsed from the value stored in the database on each call, not from
            // txtHeaderFont, so unapplied edits in the text box have no effect here; the as cast
            // yields null if the converter returns something other than a Font.
            return m_fcFontConverter.ConvertFromString(m_intfModuleLoader.GetDBInterface().GetParamValue("HEADERFONT").ToString()) as Font;

        }

        /// <summary>
        /// Get the Application Font
        /// </summary>
        /// <returns></returns>
        public Font GetApplicationFont()
        {
            // Works the same way as GetHeaderFont, on the APPLICATIONFONT parameter.
            return m_fcFontConverter.ConvertFromString(m_intfModuleLoader.GetDBInterface().GetParamValue("APPLICATIONFONT").ToString()) as Font;
        }

        /// <summary>
        /// Updates the font on the UI Controls
        /// </summary>
        /// <param name="tHeaderFont"></param>
        /// <param name="tGenericFontFamily"></param>
        public void ApplyFontSettings(Font tHeaderFont, Font tGenericFontFamily)
        {
            // Each listed control gets the same Font instance; controls not named here keep the
            // font they already had.
            this.tabControlSettings.Font = tGenericFontFamily;
            this.lblAlertExpiry.Font = tGenericFontFamily;
            this.lblApplicationFontFamily.Font = tGenericFontFamily;
            this.lblAutoRecording.Font = tGenericFontFamily;
            this.lblBackupInterval.Font = tGenericFontFamily;
            this.lblBackupTime.Font = tGenericFontFamily;
            this.lblDateFormat.Font = tGenericFontFamily;
            this.lblHeaderFontFamily.Font = tGenericFontFamily;
            this.lblTimeFormat.Font = tGenericFontFamily;
            this.nudAlertExpiry.Font = tGenericFontFamily;
            this.txtApplicationFont.Font = tGenericFontFamily;
            this.txtHeaderFont.Font = tGenericFontFamily;
            this.cmbxAutoRecording.Font = tGenericFontFamily;
            this.cmbxRecordedFileType.Font = tGenericFontFamily;
            this.cmbxBackupInterval.Font = tGenericFontFamily;
            this.cmbxBackupTime.Font = tGenericFontFamily;
            this.cmbxDateFormat.Font = tGenericFontFamily;
            this.cmbxTimeFormat.Font = tGenericFontFamily;
            this.llbAlertSettings.Font = tGenericFontFamily;
            this.lblApplicationSettings.Font = tGenericFontFamily;
            this.lblDateTimeSettings.Font = tGenericFontFamily;
            this.lblBackupSettings.Font = tGenericFontFamily;
            this.lblRecordingSettings.Font = tGenericFontFamily;
            this.btnApply.Font = tGenericFontFamily;
            this.btnReset.Font = tGenericFontFamily;
            this.btnResetToDefault.Font = tGenericFontFamily;
            this.lblGpsSettings.Font = tGenericFontFamily;
            this.lblGpsExpiry.Font = tGenericFontFamily;
            this.nudGpsExpiry.Font = tGenericFontFamily;
            this.lblReportSettings.Font = tGenericFontFamily;
            this.lblReportFormat.Font = tGenericFontFamily;
            this.lblReportInterval.Font = tGenericFontFamily;
            this.lblReportingTime.Font = tGenericFontFamily;
            this.cboReportFormat.Font = tGenericFontFamily;
            this.cboReportingTime.Font = tGenericFontFamily;
            this.cboReportInterval.Font = tGenericFontFamily;
            this.lblBackupPath.Font = tGenericFontFamily;
            this.lblTargetBackupSpace.Font = tGenericFontFamily;
            this.txtBackupPath.Font = tGenericFontFamily;
            this.txtTargetBackupSpace.Font = tGenericFontFamily;
            this.btnBrowseBackupPath.Font = tGenericFontFamily;
            this.lblScheduledReportType.Font = tGenericFontFamily;
            this.cboScheduledReportType.Font = tGenericFontFamily;
            this.linkLabelReportPath.Font = tGenericFontFamily;
            this.lblAlertRemFrequency.Font = tGenericFontFamily;
            this.lblAlertRemDuration.Font = tGenericFontFamily;
            this.lblAlertRemRepeatCount.Font = tGenericFontFamily;
            this.cmbxALertRepeatCount.Font = tGenericFontFamily;
            this.nudAlertRemFrequency.Font = tGenericFontFamily;
            this.nudAlertRemDuration.Font = tGenericFontFamily;
        }
        #endregion



        /// <summary>
        /// Reests the Settings window to default settings
        /// </summary>
        /// 
        private void btnResetToDefault_Click(object sender, EventArgs e)
        {
            try
            {
                // Any tab other than the global settings tab, on-demand included, takes the map
                // branch.
                if ((tabControlSettings.SelectedTab) == tabPageGlobalSettings) //global restore settings
                {
                    ResetToDefaultGlobalSettings();
                }
                else //map settings Restore default
                {
                    ResetToDefaultMapSettings();

                }
            }
            catch (Exception ex)
            {
                // Exceptions from either reset, such as an out-of-range index while reloading
                // controls, are displayed and logged; database writes made before the exception
                // stay in place.
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.Modal_Option2);
                _uiInterface.postLoggertNotification(eLogMesssageType.Exception, ex.ToString());
            }
        }

        #region Ondemand Setting

        void ResetToDefaultMapSettings()
        {
            ClearMapErrorProvider();
            ClearOndemandErrorProvider();
            // The error marks were cleared before this question, so they are gone even if the user
            // cancels.
            DialogResult rslt = MessageBox.Show(m_resourceManager.GetString("txtSettingsMapRestoreDefaultMsgBox"), m_strMsgBoxCaptionConfirmRestore,
                                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (rslt == DialogResult.OK)
            {
                // The result of the database's map colour reset is passed straight to
                // SendMapColorSettingsToMap, before the grid order and the on-demand values are
                // reset.
                SendMapColorSettingsToMap(m_intfModuleLoader.GetDBInterface().ResetToDefaultMapColorSettings());
                // Sort order is forced to ascending and reapplied before both grids repaint.
                IsGroupSortAscending = true;
                MapGridSortOrder();
                dgMapColor.Refresh();
                dgvDefaultColors.Refresh();
                SetOndemandDefaultValues();//reset to default.
            }
        }

        #endregion
        /// <summary>
        /// Functions to Reset to Default Global Settings
        /// </summary>
        void ResetToDefaultGlobalSettings()
        {
            // Error marks are cleared before the confirmation, so pressing Cancel still clears
            // them.
            ClearErrorProvider();
            DialogResult rslt = MessageBox.Show(m_strMsgBoxTextConfirmRestore, m_strMsgBoxCaptionConfirmRestore,
                                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (rslt == DialogResult.OK)
            {
                string strFontString = m_fcFontConverter.ConvertToString(m_tDefaultFont);

                // Defaults are written as strings. The return value is kept only where a later
                // runtime update depends on it, and 0 is taken as success further down. HEADERFONT
                // and APPLICATIONFONT are not written here, so the font fields below reload the
                // fonts already stored.
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("ALERTEXPIRY", "12", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("BACKUPINTERVAL", "1", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("ARCHIVALINTERVAL", "7", null);
                // dateval, timeval, loglevel and recording decide below whether ResetDateFormat,
                // ResetTimeFormat, SetLogLevel and the recording state update run.
                int dateval = m_intfModuleLoader.GetDBInterface().UpdateParamValues("DATEFORMAT", "MM/dd/yy", null);
                int timeval = m_intfModuleLoader.GetDBInterface().UpdateParamValues("TIMEFORMAT", "hh:mm:ss tt", null);
                int recording = m_intfModuleLoader.GetDBInterface().UpdateParamValues("AUTORECORDING", "1", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("BACKUPTIMEOFTHEDAY", "00", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("GPSEXPIRY", "15", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("REPORTFORMAT", "0", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("REPORTINTERVAL", "1", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("REPORTINGTIMEOFTHEDAY", "00", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("SCHEDULEDREPORTTYPE", "0", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("SHOWEXCEPTION", "1", null);
                int loglevel = m_intfModuleLoader.GetDBInterface().UpdateParamValues("LOGLEVEL", "2", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("LOGBACKUPSERVICEMODE", "0", null);
                // ENABLETONES is written as a pipe-separated triple, while the tone selection
                // itself is saved through setAllToneSettingToDB further down.
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("ENABLETONES", "1|1|1", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("EXPORTRECORDFILETYPE", "0", null);
                // The filter type is stored as the numeric value of
                // DisplayAlertType.CURRENTSTATUS, converted to a string.
                int alertfiltertype = m_intfModuleLoader.GetDBInterface().UpdateParamValues("ALERTFILTERTYPE", Convert.ToInt32(DisplayAlertType.CURRENTSTATUS).ToString(), null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("TONES_ON_CALL", "0", null);
                m_intfModuleLoader.GetDBInterface().UpdateParamValues("TOAST_MESSAGE_ENABLED", "1", null);
                // Read back right after writing, so on successful writes the tones-on-call box and
                // flag end up false ("0") and the toast box and flag true ("1").
                _uiInterface.IsToneOnCallEnabled = chkEnableSelectionTones.Checked =
                    ((m_intfModuleLoader.GetDBInterface().GetParamValue("TONES_ON_CALL")).ToString() == "1") ? true : false;
                _uiInterface.IsToastMsgEnabled = chkEnableToastMsg.Checked =
                    ((m_intfModuleLoader.GetDBInterface().GetParamValue("TOAST_MESSAGE_ENABLED")).ToString() == "1") ? true : false;
                int isalertreminders = m_intfModuleLoader.GetDBInterface().UpdateParamValues("ISALERTREMINDERENABLED", "1", null);
                int alertRemFrequency = m_intfModuleLoader.GetDBInterface().UpdateParamValues("ALERTREMINDERFREQUENCY", "15", null);
                int alertRemDuration = m_intfModuleLoader.GetDBInterface().UpdateParamValues("ALERTREMINDERDURATION", "20", null);
                int alertRepeatcnt = m_intfModuleLoader.GetDBInterface().UpdateParamValues("ALERTREMINDERREPEATCOUNT", "3", null);
                // If the reminder flag was saved, the timer follows the stored flag. The checkbox
                // still holds its old value at this point, because it is only reloaded further
                // down.
                if (isalertreminders == 0)
                {
                    if ((m_intfModuleLoader.GetDBInterface().GetParamValue("ISALERTREMINDERENABLED")).ToString() == "1")
                    {
                        // The repeat count in the database is updated before the reminder timer
                        // starts.
                        m_intfModuleLoader.GetDBInterface().UpdateRepeatCountValue();
                        _uiInterface.StartAlertReminderTimer();
                    }
                    else
                    {
                        _uiInterface.StopAlertReminderTimer();
                    }
                }
                else if (alertRemFrequency == 0)
                {
                    // Reached when the flag write did not return 0 but the frequency write did;
                    // the timer is stopped and started again.
                    _uiInterface.StopAlertReminderTimer();
                    _uiInterface.StartAlertReminderTimer();
                }
                // When both the reminder flag and the filter type are written and reminders are
                // on, UpdateRepeatCountValue runs twice in this method.
                if (alertfiltertype == 0)
                {
                    m_intfModuleLoader.GetDBInterface().UpdateRepeatCountValue();
                }
                // Both alert filter boxes are checked before the alert grid is refreshed.
                chkIPA.Checked = true;
                chkMCA.Checked = true;
                _uiInterface.UpdateAlertGrid();
                // The order must match what getAlltoneSettingsFrmDB returns and
                // SendPlayToneRequest reads: two enable flags, then the IPA and missed-call tone
                // names.
                string[] daultTonestatus = new string[4];
                _stopTonePlayOnSelectIndex = true;
                // Index 0 of each combo box is paired with element 0 of ToneHandler's IpaToneList
                // and McaToneList below. Both lists need at least one entry, or the indexing
                // throws.
                cmbxIPATone.SelectedIndex = 0;
                cmbxMissCallTone.SelectedIndex = 0;
                _stopTonePlayOnSelectIndex = false;
                daultTonestatus[0] = "TRUE";
                daultTonestatus[1] = "TRUE";
                daultTonestatus[2] = ToneHandler.Instance.IpaToneList[0].tonename;
                daultTonestatus[3] = ToneHandler.Instance.McaToneList[0].tonename;
                chkEnableCallTones.Checked = true;
                chkEnableOtherTones.Checked = true;
                mcaShowBtn();
                ipaShowBtn();
                // The default tone status is saved to the database before the play request is sent
                // with it.
                setAllToneSettingToDB(daultTonestatus);
                SendPlayToneRequest(daultTonestatus, true);
                //settings Window
                //alert Expiry
                nudAlertExpiry.Value = (Int32)Convert.ToInt32((m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTEXPIRY")).ToString());
                //date format
                cmbxDateFormat.SelectedIndex = FindDateKey(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("DATEFORMAT")));
                //time format
                cmbxTimeFormat.SelectedIndex = FindTimeKey(Convert.ToString(m_intfModuleLoader.GetDBInterface().GetParamValue("TIMEFORMAT")));
                //backup time                
                cmbxBackupTime.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPTIMEOFTHEDAY"));
                //auto recording
                cmbxAutoRecording.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("AUTORECORDING"));
                //backup interval

                cmbxBackupInterval.SelectedIndex = FindBackupIntervalKey(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPINTERVAL")));
                //application fonts
                txtApplicationFont.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("APPLICATIONFONT")).ToString();
                //header font
                txtHeaderFont.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("HEADERFONT")).ToString();
                //Report Settings
                cboReportingTime.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTINGTIMEOFTHEDAY"));
                // The report interval goes through FindReportIntervalKey like the backup interval;
                // the reporting time and format use the stored number as the index.
                cboReportInterval.SelectedIndex = FindReportIntervalKey(Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTINTERVAL")));
                cboReportFormat.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("REPORTFORMAT"));
                //GPS Expiry
                nudGpsExpiry.Value = (Int32)Convert.ToInt32((m_intfModuleLoader.GetDBInterface().GetParamValue("GPSEXPIRY")).ToString());
                //show exception settings
                chkShowException.Checked = (((m_intfModuleLoader.GetDBInterface().GetParamValue("SHOWEXCEPTION")).ToString() == "1") ? true : false);
                //Scheduled Report Settings
                cboScheduledReportType.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("SCHEDULEDREPORTTYPE"));
                //Report Path
                linkLabelReportPath.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH").ToString() + "\\Reports";
                // BACKUPPATH is read here, before the restore below may overwrite it, so
                // backuppath keeps the old folder for validation and for the fallback display.
                DirectoryInfo backuppath = new DirectoryInfo(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH").ToString());
                #region Restore Default backup values    
                // The 0 is replaced by GetDefaultBackUpValues, which starts the value at 5000 and
                // overrides it only from the config file.
                int backupspace = 0;
                string backupPath = GetDefaultBackUpValues(out backupspace);
                // A second question is asked; answering No leaves the backup path and space
                // untouched in both the database and the text boxes.
                DialogResult restoreRslt = MessageBox.Show(m_resourceManager.GetString("txtBkpRstrConfirmation"), m_resourceManager.GetString("txtBkpRstrConfmCaption"),MessageBoxButtons.YesNo);
                if (restoreRslt == DialogResult.Yes)
                {
                    // The space can only be 0 here if the config file sets it to 0. An empty path
                    // or zero space skips validation, shows the stored values again and reports a
                    // config reading error.
                    if (!string.IsNullOrEmpty(backupPath) && backupspace != 0)
                    {
                        decimal currentBackUpSpace = Convert.ToDecimal(m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPSTORAGESPACE"));
                        // Trim removes backslashes at both ends, so "C:\Data\" is compared as
                        // "C:\Data", against the parent of the current backup folder, the same
                        // folder the text box shows.
                        DefaultBackUpErrorCode backUpErrorCode = ValidateRestoreDefaultCanBeSet(backupspace,
                            backupPath.Trim(new char[] { '\\' }),
                                            currentBackUpSpace, (backuppath.Parent ?? backuppath).FullName);
                        // Any code other than None leaves the database and the text boxes
                        // unchanged, and this method shows no message for it.
                        if (backUpErrorCode == DefaultBackUpErrorCode.None)
                        {
                            DirectoryInfo BaseBackupFolder = new DirectoryInfo(backupPath);
                            txtTargetBackupSpace.Text = backupspace.ToString();
                            txtBackupPath.Text = BaseBackupFolder.FullName;
                            // The text box shows the base folder while the database stores the
                            // base joined with _backupFolderName. For base C:\Data, BACKUPPATH
                            // becomes C:\Data\<_backupFolderName>, and ResetGlobalSettings later
                            // shows C:\Data again as its parent.
                            m_intfModuleLoader.GetDBInterface().UpdateParamValues("BACKUPPATH", Path.Combine(backupPath, _backupFolderName), null);
                            m_intfModuleLoader.GetDBInterface().UpdateParamValues("BACKUPSTORAGESPACE", backupspace.ToString(), null);
                        }
                    }
                    else
                    {
                        txtTargetBackupSpace.Text = m_intfModuleLoader.GetDBInterface().GetParamValue("BACKUPSTORAGESPACE").ToString();
                        txtBackupPath.Text = (backuppath.Parent ?? backuppath).FullName;
                        MessageBox.Show(m_resourceManager.GetString("txtConfigReadingError"), m_resourceManager.GetString("txtDispatcher_Settings_BackUpDetails_RestoreToDefault_Error_Caption"));
                    }
                }
                #endregion
                //log level settings. get from DB
                try
                {
                    // Detached as in ResetGlobalSettings, so loading the default level does not
                    // run the change handler.
                    cboLogLevel.SelectedIndexChanged -= new EventHandler(cboLogLevel_SelectedIndexChanged);
                    cboLogLevel.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGLEVEL"));
                    cboLogLevel.SelectedIndexChanged += new EventHandler(cboLogLevel_SelectedIndexChanged);
                }
                catch (Exception ex)
                {
                    // The error is logged and the handler is attached again, so the rest of the
                    // reload continues.
                    _uiInterface.postLoggertNotification(eLogMesssageType.Exception, ex.ToString());
                    cboLogLevel.SelectedIndexChanged += new EventHandler(cboLogLevel_SelectedIndexChanged);
                }
                cboLogBackupMode.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGBACKUPSERVICEMODE"));
                //export file location
                txtExportRecordPath.Text = (m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILEPATH")).ToString();
                //export file type
                cmbxRecordedFileType.SelectedIndex = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("EXPORTRECORDFILETYPE"));
                #region Alert Reminder
                // These read back the values written above, such as frequency 15 and duration 20,
                // so the controls show the defaults only if those writes succeeded.
                chkAlertRem.Checked =
                    ((m_intfModuleLoader.GetDBInterface().GetParamValue("ISALERTREMINDERENABLED")).ToString() == "1") ? true : false;
                nudAlertRemDuration.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERDURATION").ToString());
                nudAlertRemFrequency.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERFREQUENCY").ToString());
                cmbxALertRepeatCount.SelectedValue = (Int32)Convert.ToInt32((m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERREPEATCOUNT")).ToString());
                #endregion
                //UI settings for the Application
                //set the font

                _uiInterface.SetFont(GetHeaderFont(), GetApplicationFont());
                //show exception nessage
                ExceptionManager.Instance.ShowException = chkShowException.Checked;
                //datetime format
                if (dateval == 0)
                {
                    // Each runtime update runs only when its write returned 0; otherwise the
                    // running UI keeps its previous setting, even though the combo box shows the
                    // stored value.
                    _uiInterface.ResetDateFormat();
                }
                //time format
                if (timeval == 0)
                {
                    _uiInterface.ResetTimeFormat();
                }
                //log level
                if (loglevel == 0)
                {
                    // SetLogLevel gets the combo index just loaded, which is 2 after a successful
                    // LOGLEVEL write.
                    SetLogLevel(cboLogLevel.SelectedIndex);
                }
                //set the auto recording state
                if (recording == 0)
                {
                    // The recording state takes the combo index, which equals the stored
                    // AUTORECORDING value of 1 after a successful write.
                    _uiInterface.RecordingState = cmbxAutoRecording.SelectedIndex;
                }
            }
        }

        #region Back up and Restore

        /// <summary>
        /// Gets the default backup up folder from the config file
        /// </summary>
        /// <param name="backupspace">Output for backup path backup space</param>
        /// <returns>Returns back up path</returns>
        private string GetDefaultBackUpValues(out int backupspace)
        {
            // Empty path and 5000 are the fallbacks when the file or a key is missing; the caller
            // treats an empty path as a reading error.
            string defaultBackupPath = string.Empty;
            backupspace = 5000;
            try
            {
                ExeConfigurationFileMap eMap = new ExeConfigurationFileMap();
                // Location is the assembly's file path, so Parent is the folder it sits in, where
                // DispatchInstaller.config is expected.
                string strPath = (new DirectoryInfo(Assembly.GetExecutingAssembly().Location)).Parent.FullName;
                eMap.ExeConfigFilename = Path.Combine(strPath, "DispatchInstaller.config");
                System.Configuration.Configuration mappedconfig = ConfigurationManager.OpenMappedExeConfiguration(eMap, ConfigurationUserLevel.None);
                KeyValueConfigurationCollection strCollection = mappedconfig.AppSettings.Settings;
                // Each key is optional and read on its own, so a file that holds only the path key
                // keeps the default space of 5000.
                if (strCollection.AllKeys.Contains(DefaultBackUpPathParam))
                {
                    defaultBackupPath = strCollection[DefaultBackUpPathParam].Value;
                    _uiInterface.postLoggertNotification(eLogMesssageType.Info, "Default back up path is: " + defaultBackupPath);
                }
                if (strCollection.AllKeys.Contains(DefaultBackUpSpaceParam))
                {
                    // A non-numeric space value throws here. The catch then logs the path already
                    // read and a space still at 5000, displays the error, and the path is still
                    // returned.
                    backupspace = Convert.ToInt32(strCollection[DefaultBackUpSpaceParam].Value);
                    _uiInterface.postLoggertNotification(eLogMesssageType.Info, "Default back up space is: " + backupspace);
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Exception, ex.ToString());
                _uiInterface.postLoggertNotification(eLogMesssageType.Info, "Default back up path is: " + defaultBackupPath);
                _uiInterface.postLoggertNotification(eLogMesssageType.Info, "Default back up space is: " + backupspace);
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modal_Option2);
            }
            return defaultBackupPath;
        }
        #endregion
    }
}
