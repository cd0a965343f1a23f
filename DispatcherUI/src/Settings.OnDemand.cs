/*
 * Part of the Settings docking window that drives the on-demand interval and duration fields, the
 * folder link labels, the alert reminder controls, the push-to-talk device list, the upgrade
 * notice panel and the log level prompt. Stored values are read and written as named parameters
 * through m_intfModuleLoader.GetDBInterface(). Display strings come from m_resourceManager, and
 * errors and engine commands go out through _uiInterface. Time fields are shown as HH:mm:ss text
 * and kept in the database as seconds, converted each way by ConvertSecondsToHHmmss and
 * ConvertHHmmssToSeconds. HandleClientUpgradeNtfy must run before either upgrade panel button is
 * clicked, because both handlers read the parameters it stores in btnLcmsUpgrade.Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DravaVel;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;
using System.Resources;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;


namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        #region IOndemand Interface Implementation
        /// <summary>
        /// Fills the frequency and duration boxes from the default fields, falling back to the
        /// minimum when a default lies outside its range, then stores the shown values back as
        /// seconds.
        /// </summary>
        private void SetOndemandDefaultValues()
        {
            // If either parameter read or conversion throws, control jumps straight to the catch,
            // and neither box is filled nor any value stored.
            try
            {
                Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDINTERVAL"));
                Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDDURATION"));
                bool bUpdatedValue = true;
                // The range check is inclusive. A default above the maximum also falls back to the
                // minimum, not the maximum. For example, with min 60, max 3600 and default 7200,
                // the box shows 60 seconds.
                if ((m_nOndemandDefaultInterval >= m_nOndemandMinInterval && m_nOndemandDefaultInterval <= m_nOndemandMaxInterval))
                {
                    txtFrequency.Text = ConvertSecondsToHHmmss(m_nOndemandDefaultInterval);
                }
                else
                {
                    txtFrequency.Text = ConvertSecondsToHHmmss(m_nOndemandMinInterval);
                    bUpdatedValue = true;
                }
                if ((m_nOndemandDefaultDuration >= m_nOndemandMinDuration && m_nOndemandDefaultDuration <= m_nOndemandMaxDuration))
                   
                {
                    txtDuration.Text = ConvertSecondsToHHmmss(m_nOndemandDefaultDuration);
                }
                else
                {
                    txtDuration.Text = ConvertSecondsToHHmmss(m_nOndemandMinDuration);
                    bUpdatedValue = true;
                }
                if (bUpdatedValue)
                {
                    // Both values are stored from the text boxes, converted back to seconds, so
                    // the database holds the same value the user sees, including any fallback to
                    // the minimum.
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ONDEMANDINTERVAL", ConvertHHmmssToSeconds(txtFrequency.Text).ToString(), null);
                    m_intfModuleLoader.GetDBInterface().UpdateParamValues("ONDEMANDDURATION", ConvertHHmmssToSeconds(txtDuration.Text).ToString(), null);
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, ex.ToString());
            }
        }

        /// <summary>
        /// Builds the range hint by inserting both limits, converted to HH:mm:ss, into the
        /// txtDisplayBoundaries resource format.
        /// </summary>
        private string GetBoundaries(int min, int max)
        {
            try
            {
                string minInterval = ConvertSecondsToHHmmss(min);
                string maxInterval = ConvertSecondsToHHmmss(max);
                return String.Format(m_resourceManager.GetString("txtDisplayBoundaries"),minInterval,maxInterval);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, ex.ToString());
                // Returns an empty string on failure, so the caller's label goes blank instead of
                // the error propagating.
                return string.Empty;
            }
          
        }

        /// <summary>
        /// Raises the stored on-demand interval to the event's new minimum when it falls below it.
        /// A null event is ignored.
        /// </summary>
        public void SetOndemandMinInterval(CUIEvent cUIEvent)
        {
            try
            {
                if (cUIEvent != null)
                {
                    int nInterval = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ONDEMANDINTERVAL"));
                    // Only a stored value below the new minimum triggers a change. For example,
                    // stored 30 and minimum 60 updates the box, the label and the database to 60.
                    // A stored value of 90 leaves everything untouched, including the boundary
                    // label.
                    if (nInterval < cUIEvent.m_nMinInterval)
                    {
                        txtFrequency.Text = ConvertSecondsToHHmmss(cUIEvent.m_nMinInterval);
                        // The label pairs the new minimum with the existing maximum field.
                        // m_nOndemandMinInterval itself is not changed here.
                        lblIntervalBoundaries.Text = "  " + GetBoundaries(cUIEvent.m_nMinInterval, m_nOndemandMaxInterval);
                        m_intfModuleLoader.GetDBInterface().UpdateParamValues("ONDEMANDINTERVAL", Convert.ToString(cUIEvent.m_nMinInterval), null);
                    }
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, ex.ToString());
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Lets through only digits, control keys such as backspace, and the colon. Setting Handled
        /// to true drops every other key before it reaches the box.
        /// </summary>
        private void txtFrequency_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar) || e.KeyChar.ToString() == ":") e.Handled = false;
            else e.Handled = true;
        }

        /// <summary>
        /// Inserts colons automatically while typing HH:mm:ss. MaxLength of 8 is exactly the length
        /// of that format.
        /// </summary>
        private void txtFrequency_TextChanged(object sender, EventArgs e)
        {
            txtFrequency.MaxLength = 8;
            // Typing "1", "2" gives "12:", and later "12:34" becomes "12:34:". Deleting back to
            // two or five characters also adds the colon again.
            if (txtFrequency.Text.Length == 2)
            {
                // Setting Text here raises TextChanged again with length 3 or 6, which takes the
                // else branch, so the event does not loop.
                txtFrequency.Text = txtFrequency.Text + ":";
                // Moves the caret past the new colon so typing continues after it.
                txtFrequency.SelectionStart = txtFrequency.Text.Length;
            }
            else if (txtFrequency.Text.Length == 5)
            {
                txtFrequency.Text = txtFrequency.Text + ":";
                txtFrequency.SelectionStart = txtFrequency.Text.Length;
            }
            else
            {
                // Collapses any selection by putting the caret at its end.
                txtFrequency.SelectionStart = txtFrequency.SelectionStart + txtFrequency.SelectionLength;
            }
        }

        /// <summary>
        /// Same colon insertion as the frequency box: colons are appended at lengths 2 and 5 within
        /// an 8-character limit.
        /// </summary>
        private void txtDuration_TextChanged(object sender, EventArgs e)
        {
            txtDuration.MaxLength = 8;
            if (txtDuration.Text.Length == 2)
            {
                txtDuration.Text = txtDuration.Text + ":";
                txtDuration.SelectionStart = txtDuration.Text.Length;
            }
            else if (txtDuration.Text.Length == 5)
            {
                txtDuration.Text = txtDuration.Text + ":";
                txtDuration.SelectionStart = txtDuration.Text.Length;
            }
            else
            {
                txtDuration.SelectionStart = txtDuration.SelectionStart + txtDuration.SelectionLength;
            }
        }

        /// <summary>
        /// Same key filter as the frequency box: digits, control keys and the colon only.
        /// </summary>
        private void txtDuration_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar) || e.KeyChar.ToString() == ":") e.Handled = false;
            else e.Handled = true;
        }

        /// <summary>
        /// Accepts two-digit hours from 00 to 99, and minutes and seconds from 00 to 59. For
        /// example, "12:34:56" passes and "12:60:00" fails.
        /// </summary>
        public bool ValidateOndemandTimeFormat(string time)
        {
            // The pattern has no anchors, so IsMatch succeeds when any part of the text matches.
            Regex rgx = new Regex(@"(([0-9][0-9])):([0-5][0-9]):([0-5][0-9])");
            return rgx.IsMatch(time);
        }

        /// <summary>
        /// Link Label Feature Info clicked Event.
        /// </summary>
        private void lnkLblFeatureInfo_Click(object sender, EventArgs e)
        {
            // LoadFeatureInfo handles the actual display.
            LoadFeatureInfo();
        }

        /// <summary>
        /// Link Label EULA clicked Event.
        /// </summary>
        private void lnkLblEula_Click(object sender, EventArgs e)
        {
            LoadEula();
        }

        /// <summary>
        /// A path that does not exist is ignored silently. An existing directory path is handed to
        /// Process.Start.
        /// </summary>
        private void linkLabelBackupFolder_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(txtBackupPath.Text))
            {
                Process.Start(txtBackupPath.Text);
            }
        }

        /// <summary>
        /// Both limits are inclusive: with a range of 60 to 3600, both 60 and 3600 return true and
        /// 59 returns false.
        /// </summary>
        public bool ValidateOndemandBoundaries(int value , int minValue , int maxValue)
        {
            bool bValidated = true;
            if (value < minValue || value > maxValue)
            {
                bValidated = false;
            }
            return bValidated;
        }

        private void txtFrequency_Validating(object sender, CancelEventArgs e)
        {
            // Empty text passes without an error. The event is not cancelled, so focus can still
            // leave the box while the error icon shows.
            if ((txtFrequency.Text.Length > 0 && !ValidateOndemandTimeFormat(txtFrequency.Text)))
            {
                epOndemandInterval.SetError(txtFrequency, m_resourceManager.GetString("txtodlFrequencyformat"));
                // Also switches the on-demand panel header icon to the error image so the problem
                // is visible when the panel is collapsed.
                pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
            }
        }

        private void txtDuration_Validating(object sender, CancelEventArgs e)
        {
            if ((txtDuration.Text.Length > 0 && !ValidateOndemandTimeFormat(txtDuration.Text)))
            {
                epOndemandDuraion.SetError(txtDuration, m_resourceManager.GetString("txtodlDurationformat"));
                pbOnDemandIcon.BackgroundImage = _panelErrorIndicator;
            }
        }

        /// <summary>
        /// Toggles the on-demand panel, then collapses the other panels in _mappanelList so only
        /// one stays open.
        /// </summary>
        private void pbOnDemandIcon_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlOnDemand, btnOnDemandExpandCollapse);
            ExpandOnlyOnePanel(pnlOnDemand, _mappanelList);
        }

        /// <summary>
        /// While the grid has focus, highlights only the current cell in royal blue and gives every
        /// other selected cell the grid's default selection colour.
        /// </summary>
        private void dgvDefaultColors_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dgvDefaultColors.CurrentCell != null)
                {
                    // When the grid is not focused or the current cell is not selected, the cell
                    // style is left unchanged.
                    if (dgvDefaultColors.CurrentCell.Selected && dgvDefaultColors.Focused)
                    {
                        if ((e.RowIndex == dgvDefaultColors.CurrentCell.RowIndex) && (e.ColumnIndex == dgvDefaultColors.CurrentCell.ColumnIndex))
                        {
                            e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                        }
                        else
                        {
                            e.CellStyle.SelectionBackColor = dgvDefaultColors.DefaultCellStyle.SelectionBackColor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the row and column indexes together with the exception so a failing cell
                // can be located.
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, String.Format("dgMapColor_CellFormatting error. RowIndex {0}, ColIndex : {1}, Error : {2}", e.RowIndex, e.ColumnIndex, ex.ToString()));
            }
        }

        /// <summary>
        /// Same current-cell highlight rule as dgvDefaultColors, applied to dgMapColor.
        /// </summary>
        private void dgMapColor_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (dgMapColor.CurrentCell != null)
                {
                    if (dgMapColor.CurrentCell.Selected && dgMapColor.Focused)
                    {
                        if ((e.RowIndex == dgMapColor.CurrentCell.RowIndex) && (e.ColumnIndex == dgMapColor.CurrentCell.ColumnIndex))
                        {
                            e.CellStyle.SelectionBackColor = Color.RoyalBlue;
                        }
                        else
                        {
                            e.CellStyle.SelectionBackColor = dgMapColor.DefaultCellStyle.SelectionBackColor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, String.Format("dgMapColor_CellFormatting error. RowIndex {0}, ColIndex : {1}, Error : {2}", e.RowIndex, e.ColumnIndex, ex.ToString()));
            }
        }

        /// <summary>
        /// Opens the recording export folder.
        /// </summary>
        private void linkLabelrecodingfolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // As with the backup folder, a missing directory leaves the click without any effect.
            if (Directory.Exists(txtExportRecordPath.Text))
            {
                Process.Start(txtExportRecordPath.Text);
            }
        }

        private void linkLabelBackupFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Directory.Exists(txtBackupPath.Text))
            {
                Process.Start(txtBackupPath.Text);
            }
        }

        private void linkLabelBackupFolder_MouseHover(object sender, EventArgs e)
        {
            // Shows the tooltip text from resources, anchored to the backup folder link.
            toolTipRefresh.Show(m_resourceManager.GetString("txtOpenBackupFolder"), linkLabelBackupFolder);
        }

        /// <summary>
        /// Unlike the other folder links, this one reads the path from the label's own text and
        /// logs any exception thrown by Process.Start.
        /// </summary>
        private void linkLabelReportPath_Click(object sender, EventArgs e)
        {
            try
            {
                if (Directory.Exists(linkLabelReportPath.Text))
                {
                    Process.Start(linkLabelReportPath.Text);
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, ex.ToString());
            }
        }

        private void linkLabelrecodingfolder_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(txtExportRecordPath.Text))
            {
                Process.Start(txtExportRecordPath.Text);
            }
        }

        private void linkLabelrecodingfolder_MouseHover(object sender, EventArgs e)
        {
            toolTipRefresh.Show(m_resourceManager.GetString("txtOpenRecordingFolder"), linkLabelrecodingfolder);
        }

        #endregion




        /// <summary>
        /// When the reminder box is checked, enables the duration, frequency and repeat count
        /// controls. When it is unchecked, disables them and resets them to the stored parameters,
        /// discarding any unsaved edits.
        /// </summary>
        public void SetAlertReminderSettings()
        {
            if (chkAlertRem.Checked == true)
            {
                nudAlertRemDuration.Enabled = true;
                nudAlertRemFrequency.Enabled = true;
                cmbxALertRepeatCount.Enabled = true;
            }
            else
            {
                nudAlertRemDuration.Enabled = false;
                nudAlertRemFrequency.Enabled = false;
                cmbxALertRepeatCount.Enabled = false;
                // NumericUpDown.Value throws ArgumentOutOfRangeException for a value outside the
                // control's Minimum and Maximum. Nothing here catches that.
                nudAlertRemDuration.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERDURATION"));
                nudAlertRemFrequency.Value = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERFREQUENCY"));
                cmbxALertRepeatCount.SelectedValue = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("ALERTREMINDERREPEATCOUNT"));
            }
        }

        private void chkAlertReminder_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the enabled state of the controls in step with the checkbox.
            SetAlertReminderSettings();
        }

        private void linkLabelReportPath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Directory.Exists(linkLabelReportPath.Text))
            {
                Process.Start(linkLabelReportPath.Text);
            }
        }

        /// <summary>
        /// Adds a device name if it is not already present, then rebinds the combo box. A duplicate
        /// name only triggers the rebind.
        /// </summary>
        internal void AddFloorControlDevice(string DeviceName)
        {
            if(!m_PTTDeviceList.Contains(DeviceName))
            {
                m_PTTDeviceList.Add(DeviceName);
            }
            // Clearing DataSource before reassigning the same list forces the combo box to rebuild
            // its items, because reassigning the same reference does not refresh them.
            cmbHIDDevice.DataSource = null;
            cmbHIDDevice.DataSource = m_PTTDeviceList;
            // The list holds at least one entry at this point, so index 0 is always valid.
            if( cmbHIDDevice.SelectedIndex == -1 )
            {
                cmbHIDDevice.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Removes a device name if present and rebinds. An unknown name only triggers the rebind.
        /// </summary>
        internal void RemoveFloorControlDevice(string DeviceName)
        {
            if (m_PTTDeviceList.Contains(DeviceName))
            {
                m_PTTDeviceList.Remove(DeviceName);
            }
            cmbHIDDevice.DataSource = null;
            cmbHIDDevice.DataSource = m_PTTDeviceList;
            // The list may now be empty, so the first item is selected only when one exists.
            if( cmbHIDDevice.Items.Count > 0 && cmbHIDDevice.SelectedIndex == -1 )
            {
                cmbHIDDevice.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows the important message panels, marks the settings tab and panel header with " *",
        /// and fills in the message and button texts from the upgrade parameters.
        /// </summary>
        public void HandleClientUpgradeNtfy(LCMSParams lcmsParams)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Informational, String.Format("TXNID : {0}, START to set LCMS parameters like to Visible Important Message panels under settings.", lcmsParams.TxnId));

            pnlImpMsgHdr.Visible = true;
            pnlImpMsgContent.Visible = true;

            tabPageGlobalSettings.Text = m_resourceManager.GetString("txtTabPageGlobalSettings") + " *";
            llbImpMsgSettings.Text = m_resourceManager.GetString("txtLCMS_Settings_pnlHdr_ImpMsg") + " *";

            // Both button handlers below read the parameters back from this Tag.
            btnLcmsUpgrade.Tag = lcmsParams;

            // Nothing here makes the button visible again, so once a null or empty URL has hidden
            // it, it stays hidden on later calls.
            if (String.IsNullOrEmpty(lcmsParams.MoreInfoURL))
            {
                // Hides the More Info button.
                btnLCMSMoreInfo.Visible = false;
            }

            btnLCMSMoreInfo.Text = m_resourceManager.GetString("txtLCMS_Settings_btnText_MoreInfo");
            btnLcmsUpgrade.Text = m_resourceManager.GetString("txtLCMS_Settings_btnText_Upgrade");

            txtImpMsgContent.Text = lcmsParams.Message;

            _uiInterface.postLoggertNotification(eLogMesssageType.Informational, String.Format("TXNID : {0}, END to set LCMS parameters under settings.", lcmsParams.TxnId));
        }

        private void btnLCMSMoreInfo_Click(object sender, EventArgs e)
        {
            // Reads back the parameters stored in Tag by HandleClientUpgradeNtfy.
            LCMSParams lcmsParams = ((LCMSParams)btnLcmsUpgrade.Tag);
            _uiInterface.postLoggertNotification(eLogMesssageType.Informational, String.Format("TXNID : {0}, button moreinfo clicked from Settings.", lcmsParams.TxnId));
            
            try
            {
                // Errors from opening the URL are caught and logged rather than shown to the user.
                System.Diagnostics.Process.Start(lcmsParams.MoreInfoURL);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Important, ex.ToString());
            }
        }

        private void btnLcmsUpgrade_Click(object sender, EventArgs e)
        {
            LCMSParams lcmsParams = ((LCMSParams)btnLcmsUpgrade.Tag);
            _uiInterface.postLoggertNotification(eLogMesssageType.Informational, String.Format("TXNID : {0}, button upgrade clicked from settings.", lcmsParams.TxnId));

            // Sends the upgrade command to the engine with an empty payload. The stored parameters
            // are used here only for the log entry.
            _uiInterface.postEngineNotification(Command.CTRL_VLDTPROG_UPGRADE, "");
        }

        /// <summary>
        /// The toggle button, the error icon and the header label all share this behaviour: toggle
        /// the message panel and collapse the others in _panelList.
        /// </summary>
        private void btnImpMsgSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlImpMsgContent, btnImpMsgSettingsToggler);
            ExpandOnlyOnePanel(pnlImpMsgContent, _panelList);
        }
        private void pBoxImpMsgErrProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlImpMsgContent, btnImpMsgSettingsToggler);
            ExpandOnlyOnePanel(pnlImpMsgContent, _panelList);
        }
        private void llbImpMsgSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlImpMsgContent, btnImpMsgSettingsToggler);
            ExpandOnlyOnePanel(pnlImpMsgContent, _panelList);
        }


        /// <summary>
        /// Asks for confirmation before switching to log level 0. This handler does not store the
        /// new level.
        /// </summary>
        private void cboLogLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nParentLogLevelInDB = Convert.ToInt16(m_intfModuleLoader.GetDBInterface().GetParamValue("LOGLEVEL"));
            // Returning when the selection already equals the stored level also stops the handler
            // from prompting again after the revert below changes SelectedIndex.
            if (nParentLogLevelInDB == cboLogLevel.SelectedIndex) return;

            if (cboLogLevel.SelectedIndex == 0)
            {
                DialogResult result = MessageBox.Show(m_resourceManager.GetString("txtSettings_LogModeToDEBUG_Popup_YESNO_Msg"),
                    m_resourceManager.GetString("txtSettings_LogModeToDEBUG_Popup_YESNO_Title"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                // Choosing No restores the stored level, which raises this event again and leaves
                // through the early return above.
                if (result == DialogResult.No) cboLogLevel.SelectedIndex = nParentLogLevelInDB;

            }
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose. base.Dispose runs in
        /// every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
