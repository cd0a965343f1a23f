/*
 * Backs the collapsible settings panels, the backup, export and report-interval checks, the audio
 * device pickers and the language picker of the Settings window. PrepareCollapsablePanels fills
 * two panel lists; every click handler then toggles one panel with PanelVisibility and walks the
 * matching list with ExpandOnlyOnePanel, so at most one panel per list stays open. Validators set
 * the shared error provider, an m_bIsErrorFound flag and sometimes a panel's error picture
 * together, so these stay in step. Backup sizes are computed in bytes by DirSize and compared
 * either in whole megabytes or in bytes, depending on the method. The language picker is filled
 * from an XML file as LCID strings and writes the chosen one to the LANGUAGEID parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Input;
using CommonInterfaceInfrastructure;
using Microsoft.Win32;
using Npgsql;
using System.Web.Script.Serialization;
using System.Web;
using System.Xml.Linq;
using System.Globalization;
using System.Drawing.Drawing2D;
using ColorPicker;
using DispatcherShared;
using Dispatcher.Exception;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        #region Public Methods
        /// <summary>
        /// Decides whether the default backup location and size can be restored, showing a message
        /// box on each failing check and returning a code the caller acts on. defaultSpace and
        /// currentSpace are compared with megabyte figures, since both helpers here return whole
        /// megabytes.
        /// </summary>
        public DefaultBackUpErrorCode ValidateRestoreDefaultCanBeSet(decimal defaultSpace, string defaultBackUpPath, decimal currentSpace, string currentBackUpPath)
        {
            try
            {
                // A zero default size or an empty default path returns RestoreFailedAlreadyDefault
                // before any disk access.
                if (defaultSpace == 0 || String.IsNullOrEmpty(defaultBackUpPath))
                {
                    return DefaultBackUpErrorCode.RestoreFailedAlreadyDefault;
                }

                // Only the root of the default path is checked for existence, so the backup folder
                // itself may still be absent on a drive that exists.
                DirectoryInfo dirInfo = new DirectoryInfo(defaultBackUpPath);

                //Checking if the retrieving directory is not exists in background
                if (Directory.Exists(dirInfo.Root.ToString()) == false)
                {
                    MessageBox.Show(m_resourceManager.GetString("txtErrDefBkpDrvNotAvail"), m_resourceManager.GetString("txtRstrBkpErrCaption"));
                    return DefaultBackUpErrorCode.OtherErrorMessagePrinted;
                }

                //Checking if default path drive has default space available
                decimal driveAvailSpace = GetDriveAvailableSpace(dirInfo);

                // Free space on the default drive, in megabytes, must cover the whole default
                // size; for example 1500 MB free against a default of 2048 fails here.
                if (driveAvailSpace < defaultSpace)
                {
                    MessageBox.Show(m_resourceManager.GetString("txtErrBkpSpcNotAvailable"), m_resourceManager.GetString("txtRstrBkpErrCaption"));
                    return DefaultBackUpErrorCode.DefaultBackupPathMismatchInvalidSpace;
                }
                // Size of the backup subfolder under the current path, in whole megabytes, or -1
                // when that folder is missing; with -1 the following comparison against a positive
                // default size never fails.
                decimal directorySize = GetDirctorySize(new DirectoryInfo(Path.Combine(currentBackUpPath, _backupFolderName)));

                //Checking if already used space is more than target space
                if (defaultSpace < directorySize)
                {
                    // The data already backed up would not fit into the default size, so restoring
                    // it is refused.
                    MessageBox.Show(m_resourceManager.GetString("txtErrBkpDataGreater"), m_resourceManager.GetString("txtRstrBkpErrCaption"));
                    return DefaultBackUpErrorCode.DefaultSpaceFoundLess;
                }

                // Paths are compared ignoring case, so "D:\Backup" and "d:\backup" count as the
                // same location.
                if (currentBackUpPath.Equals(defaultBackUpPath, StringComparison.OrdinalIgnoreCase))
                {
                    // Only a shrink on the same path asks for confirmation; for example default
                    // 2048, current 4096 and 1000 MB used shows the prompt. When used equals the
                    // default exactly, neither branch is taken and the method falls through to
                    // RestoreDefaultFailedOk without asking.
                    if (defaultSpace < currentSpace)
                    {
                        //Checking if shrink path is valid scenario
                        if (defaultSpace > directorySize)
                        {
                            DialogResult dresult;
                            dresult = MessageBox.Show(m_resourceManager.GetString("txtBkpSpcShrinkConfirmation"), m_resourceManager.GetString("txtBkpRstrConfmCaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (dresult == DialogResult.Yes)
                            {
                                return DefaultBackUpErrorCode.RestoreDefaultFailedOk;
                            }
                            else
                            {
                                return DefaultBackUpErrorCode.DefaultBackupPathMismatchInvalidSpace;
                            }
                        }
                    }
                }
                else if (directorySize == -1)
                {
                    // Reached only when the paths differ and the current backup folder does not
                    // exist; the user decides whether to go on without it.
                    DialogResult dresult;
                    dresult = MessageBox.Show(m_resourceManager.GetString("txtCurrBkpPathNotAvailConfirmation"), m_resourceManager.GetString("txtBkpRstrConfmCaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dresult == DialogResult.Yes)
                    {
                        return DefaultBackUpErrorCode.RestoreDefaultFailedOk;
                    }
                    else
                    {
                        return DefaultBackUpErrorCode.RestoreDefaultFailedNotSameLocationNo;
                    }
                }
            }
            catch
            {
                // Any exception, such as a null currentBackUpPath rejected by Path.Combine or an
                // access failure while sizing folders, ends here with the same code used for
                // printed errors.
                return DefaultBackUpErrorCode.OtherErrorMessagePrinted;
            }
            // Every check passed, or no confirmation was needed for this combination of path and
            // size.
            return DefaultBackUpErrorCode.RestoreDefaultFailedOk;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the free space available to the current user on the drive holding the given
        /// directory, in megabytes as a decimal, so fractions are kept.
        /// </summary>
        private static decimal GetDriveAvailableSpace(DirectoryInfo defaultBackupPathDirInfo)
        {
            DriveInfo dinfo = new DriveInfo(defaultBackupPathDirInfo.Root.ToString());
            decimal driveAvailableSpace = dinfo.AvailableFreeSpace;
            // Division by 1048576 turns bytes into megabytes; for example 5242880 free bytes gives
            // 5.
            return driveAvailableSpace / 1048576; 
        }
        #endregion


        #region Variables
        decimal m_defaultSpace = 0;
        string m_defaultBackUpPath = String.Empty;
        #endregion

        #region Private Methods
        /// <summary>
        /// Dir_size get information of directory size, but return -1 if directory not found
        /// </summary>
        private decimal GetDirctorySize(DirectoryInfo dirInfo)
        {
            // -1 marks a missing directory so callers can tell it apart from an empty one, which
            // gives 0.
            if (dirInfo.Exists == false)
            {
                return -1;
            }

            // Top-level files are summed here and each subdirectory through the recursive DirSize,
            // all in bytes.
            long size = 0;
            //Run through all files in current directory
            FileInfo[] fileInfo = dirInfo.GetFiles();
            foreach (FileInfo filInfo in fileInfo)
            {
                size += filInfo.Length;
            }
           
            //Run through sub directories
            DirectoryInfo[] dirInfoColl = dirInfo.GetDirectories();
            foreach (DirectoryInfo dirInf in dirInfoColl)
            {
                size += DirSize(dirInf);
            }

            // Integer division truncates to whole megabytes before conversion to decimal; 5500000
            // bytes gives 5, not 5.25.
            return size / 1048576L;
        }

        /// <summary>
        /// Resets both panel groups to their starting layout: About open in the global list and Map
        /// Color open in the map list.
        /// </summary>
        private void CollapseAllPanels()
        {
            CollapseGlobalPanels();
            CollapseMapPanels();
        }

        /// <summary>
        /// This functions collapses all the settings panels
        /// </summary>
        private void CollapseGlobalPanels()
        {
            // Every panel except About is hidden with the collapsed image; About is shown with the
            // expanded image.
            foreach (CollapsablePanel collapsablePanel in _panelList)
            {
                if (collapsablePanel.PanelName != pnlAbout)
                {
                    collapsablePanel.PanelName.Visible = false;
                    collapsablePanel.BtnBoxName.BackgroundImage = _panelCollapsed;
                }
                else
                {
                    collapsablePanel.PanelName.Visible = true;
                    collapsablePanel.BtnBoxName.BackgroundImage = _panelExpanded;
                }
            }
        }

        /// <summary>
        /// This functions collapses all the settings panels
        /// </summary>
        private void CollapseMapPanels()
        {
            // Same reset for the map list, keeping only the Map Color panel open.
            foreach (CollapsablePanel collapsablePanel in _mappanelList)
            {
                if (collapsablePanel.PanelName != pnlMapColor)
                {
                    collapsablePanel.PanelName.Visible = false;
                    collapsablePanel.BtnBoxName.BackgroundImage = _panelCollapsed;
                }
                else
                {
                    collapsablePanel.PanelName.Visible = true;
                    collapsablePanel.BtnBoxName.BackgroundImage = _panelExpanded;
                }
            }
        }
        
        /// <summary>
        /// This function checks the visibility of a panel and acts accordingly
        /// </summary>
        /// <param name="panel">The panel whose visibility has to be toggled</param>
        /// <param name="button">The button which is actually used to handle the expanding and collapsing</param>
        private void PanelVisibility(Panel panel, Button button)
        {
            // Toggles by the panel's current Visible value, so calling this twice restores the
            // original state.
            if (panel.Visible)
            {
                panel.Visible = false;
                button.BackgroundImage = _panelCollapsed;
            }
            else
            {
                panel.Visible = true;
                button.BackgroundImage = _panelExpanded;
                // Only expanding sets the Standard style; ExpandOnlyOnePanel sets Flat on the
                // other panels, so the style marks which button is open.
                button.FlatStyle = FlatStyle.Standard;
            }

            // Focus returns to the toggle button whichever control was clicked, which keeps
            // keyboard navigation on the panel headers.
            button.Focus();
        }

        /// <summary>
        /// This function adds the collapsable panels. Very few panels may be added manually i.e. which may need special 
        /// case handling
        /// </summary>
        public void PrepareCollapsablePanels()
        {
            // Both lists are appended to, so this should run once; a second call would add each
            // panel again and every pass over the lists would handle it twice.
            PrepareGlobalColloapsablePanels();
            PrepareMapColloapsablePanels();
        }

        private void PrepareGlobalColloapsablePanels()
        {
            // List order is the order in which panels are visited when collapsing; the panel
            // reference stored here is what ExpandOnlyOnePanel compares against.
            _panelList.Add(new CollapsablePanel(pnlImpMsgContent, btnImpMsgSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlAlerts, btnAlertSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlBackupArchival, btnBackupSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlDateTime, btnDateTimeSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlRecording, btnRecordingSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlApplication, btnApplicationSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlGps, btnGpsSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlReport, btnReportSettingsToggler));
            _panelList.Add(new CollapsablePanel(pnlAbout, btnAboutToggller));
            _panelList.Add(new CollapsablePanel(pnlDevicePreference, btnDevicePreferenceToggller));
            _panelList.Add(new CollapsablePanel(pnlTonePreference, btnTonePreferenceToggler));
        }

        private void PrepareMapColloapsablePanels()
        {
            // The map list holds only these two panels, so expanding one of them collapses the
            // other.
            _mappanelList.Add(new CollapsablePanel(pnlMapColor, btnMapColorToggler));
            _mappanelList.Add(new CollapsablePanel(pnlOnDemand, btnOnDemandExpandCollapse));

        }

        /// <summary>
        /// Hides every panel in the list other than the given one, leaving that one in the state
        /// PanelVisibility just gave it. If the given panel was just collapsed, all panels of the
        /// list end up closed. Panels are matched by reference, so a panel not in the list causes
        /// all of them to be hidden.
        /// </summary>
        private void ExpandOnlyOnePanel(Panel panel, List<CollapsablePanel> panelList)
        {
            foreach (CollapsablePanel collapsablePanel in panelList)
            {
                if (panel != collapsablePanel.PanelName)
                {
                    collapsablePanel.PanelName.Visible = false;
                    collapsablePanel.BtnBoxName.BackgroundImage = _panelCollapsed;
                    collapsablePanel.BtnBoxName.FlatStyle = FlatStyle.Flat;
                }
            }

            // Runs after every expand or collapse pass so the tones panel's accessibility text
            // follows the new layout.
            SetTonesPanelAccessiblityText();
        }


        /// <summary>
        /// Label, error picture and toggle button of a panel all use this same pair of calls;
        /// PanelVisibility must come first because ExpandOnlyOnePanel leaves the target panel
        /// untouched.
        /// </summary>
        private void blbAlertSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlAlerts, btnAlertSettingsToggler);
            ExpandOnlyOnePanel(pnlAlerts, _panelList);
        }

        private void picBoxAlertErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlAlerts, btnAlertSettingsToggler);
            ExpandOnlyOnePanel(pnlAlerts, _panelList);
        }

        private void lblBackupSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlBackupArchival, btnBackupSettingsToggler);
            ExpandOnlyOnePanel(pnlBackupArchival, _panelList);
        }

        private void picBoxBackupErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlBackupArchival, btnBackupSettingsToggler);
            ExpandOnlyOnePanel(pnlBackupArchival, _panelList);
        }

        private void lblDateTimeSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlDateTime, btnDateTimeSettingsToggler);
            ExpandOnlyOnePanel(pnlDateTime, _panelList);
        }

        private void picBoxDateTimeErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlDateTime, btnDateTimeSettingsToggler);
            ExpandOnlyOnePanel(pnlDateTime, _panelList);
        }

        private void lblRecordingSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlRecording, btnRecordingSettingsToggler);
            ExpandOnlyOnePanel(pnlRecording, _panelList);
        }

        private void picBoxRecordingErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlRecording, btnRecordingSettingsToggler);
            ExpandOnlyOnePanel(pnlRecording, _panelList);
        }

        private void lblApplicationSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlApplication, btnApplicationSettingsToggler);
            ExpandOnlyOnePanel(pnlApplication, _panelList);
        }

        private void picBoxApplicationErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlApplication, btnApplicationSettingsToggler);
            ExpandOnlyOnePanel(pnlApplication, _panelList);
        }

        private void lblReportSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlReport, btnReportSettingsToggler);
            ExpandOnlyOnePanel(pnlReport, _panelList);
        }

        private void picBoxReportErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlReport, btnReportSettingsToggler);
            ExpandOnlyOnePanel(pnlReport, _panelList);
        }

        private void lblGpsSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlGps, btnGpsSettingsToggler);
            ExpandOnlyOnePanel(pnlGps, _panelList);
        }

        private void picBoxGpsErrorProvider_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlGps, btnGpsSettingsToggler);
            ExpandOnlyOnePanel(pnlGps, _panelList);
        }


        private void cboReportInterval_Validating(object sender, CancelEventArgs e)
        {
            // Closing the console validates every control under Mono, also before the panel is
            // filled; with no interval chosen there is nothing to check.
            if (cboReportInterval.SelectedItem == null)
            {
                return;
            }
            ValidateReportInterval();
        }

        private void ValidateReportInterval()
        {
            // The selected item's text is parsed as a whole number; 30 or above marks an error,
            // anything below clears the message, the flag and the Report panel's error picture
            // together.
            if (Convert.ToInt32(cboReportInterval.SelectedItem.ToString()) >= 30)
            {
                errorProviderSettings.SetError(cboReportInterval, m_resourceManager.GetString("txtSettingsErrorRptIntervalMoreThanAArcInterval"));
                m_bIsErrorFoundReportInterval = true;
                picBoxReportErrorProvider.BackgroundImage = _panelErrorIndicator;
            }
            else
            {
                errorProviderSettings.SetError(cboReportInterval, string.Empty);
                m_bIsErrorFoundReportInterval = false;
                picBoxReportErrorProvider.BackgroundImage = null;
            }
        }

        private int FindReportIntervalKey(int reportInterval)
        {
            // Reverse lookup from interval value to its key; for example 2 gives key 1. A value
            // not found also returns 0, the same as the key of the first entry.
            int keyValue = 0;
            foreach (KeyValuePair<int, int> interval in m_dictReportIntervals)
            {
                if (interval.Value == reportInterval)
                {
                    keyValue = interval.Key;
                    break;
                }
            }
            return keyValue;
        }

        private void SetReportIntervalComboBox()
        {
            foreach (KeyValuePair<int, int> interval in m_dictReportIntervals)
            {
                // Each key is used as the insert index, so keys must run 0, 1, 2 in enumeration
                // order or Insert throws ArgumentOutOfRangeException;
                // PrepareReportIntervalComboBox must fill the dictionary first.
                this.cboReportInterval.Items.Insert(interval.Key, interval.Value);
            }
        }

        private void PrepareReportIntervalComboBox()
        {
            // Index 0 holds 1, index 1 holds 2 and index 2 holds 3, which become the combo items
            // in that order.
            m_dictReportIntervals.Add(0, 1);
            m_dictReportIntervals.Add(1, 2);
            m_dictReportIntervals.Add(2, 3);
        }

        private void SetReportFormatComboBox()
        {
            cboReportFormat.Items.Insert(0, m_resourceManager.GetString("txtSettingsReportFormatExcel"));
        }

        private void SetScheduledReportTypeComboBox()
        {
            // The index of each entry is fixed by these inserts, so code reading SelectedIndex
            // depends on this order.
            cboScheduledReportType.Items.Insert(0, m_resourceManager.GetString("txtSettingsReportTypeAll"));
            cboScheduledReportType.Items.Insert(1, m_resourceManager.GetString("txtSettingsReportTypeAlerts"));
            cboScheduledReportType.Items.Insert(2, m_resourceManager.GetString("txtGenericCall"));
            cboScheduledReportType.Items.Insert(3, m_resourceManager.GetString("txtSettingsReportTypeAudit"));
            cboScheduledReportType.Items.Insert(4, m_resourceManager.GetString("txtSettingsReportTypeLocation"));
        }


        #region BackupPath textBox related thing
        private void btnBrowseBackupPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            DialogResult dresult = DialogResult.None;

            // Only OK copies the chosen folder; the path is checked later when the text box raises
            // Validating.
            dresult = folderBrowser.ShowDialog();
            if (dresult == DialogResult.OK)
            {
                txtBackupPath.Text = folderBrowser.SelectedPath;
            }
        }

        private void txtBackupPath_Validating(object sender, CancelEventArgs e)
        {
            ValidateBackupPath();
        }

        private void ValidateBackupPath()
        {
            // The trimmed text is written back so ValidateTargetBackupSpace and others read the
            // same path that was checked.
            txtBackupPath.Text = txtBackupPath.Text.Trim();
            if (Directory.Exists(txtBackupPath.Text) == false)
            {
                errorProviderSettings.SetError(txtBackupPath, m_resourceManager.GetString("txtSettingErrorInvalidBackupPath"));
                m_bIsErrorFoundBackupPath = true;
                return;
            }
            else
            {
                errorProviderSettings.SetError(txtBackupPath, string.Empty);
                m_bIsErrorFoundBackupPath = false;
            }
        }
        #endregion

        #region Export Record
        private void ValidateExportRecordPath()
        {
            // Unlike the backup path, a bad export path also sets the Recording panel's error
            // picture so the fault shows while that panel is collapsed.
            txtExportRecordPath.Text = txtExportRecordPath.Text.Trim();
            if (Directory.Exists(txtExportRecordPath.Text) == false)
            {
                errorProviderSettings.SetError(txtExportRecordPath, m_resourceManager.GetString("txtSettingErrorInvalidExportPath"));
                m_bIsErrorFoundExportPath = true;
                picBoxRecordingErrorProvider.BackgroundImage = _panelErrorIndicator;
                return;
            }
            else
            {
                errorProviderSettings.SetError(txtExportRecordPath, string.Empty);
                m_bIsErrorFoundExportPath = false;
                picBoxRecordingErrorProvider.BackgroundImage = null;
            }
        }
        #endregion

        private void txtTargetBackupSpace_Validating(object sender, CancelEventArgs e)
        {
            ValidateTargetBackupSpace();
        }

        private void ValidateTargetBackupSpace()
        {
            // fetch the present usage of the path
            string backupFolderpath = Path.Combine(txtBackupPath.Text, _backupFolderName);
            // Current backup data is measured in bytes, and 0 when the backup subfolder is absent.
            // For example a target of 500 MB is 524288000 bytes; with 100000000 bytes already
            // used, 424288000 more bytes must be free on the drive or the space error is shown.
            long backupDataSize = 0;
            if (Directory.Exists(backupFolderpath))
            {
                backupDataSize = DirSize(new DirectoryInfo(backupFolderpath));
            }
           
            // An invalid backup path puts the error on the path box, not on the space box, but
            // still sets the backup space flag.
            if (Directory.Exists(txtBackupPath.Text) == false)
            {
                errorProviderSettings.SetError(txtBackupPath, m_resourceManager.GetString("txtSettingErrorInvalidBackupPath"));
                m_bIsErrorFoundBackupSpace = true;
                return;
            }
            else if (Int64.TryParse(txtTargetBackupSpace.Text, out m_nResult) == false)
            {
                // m_nResult receives the parsed value; the branches below parse the same text
                // again with Convert.ToInt64, which succeeds once TryParse has.
                errorProviderSettings.SetError(txtTargetBackupSpace, m_resourceManager.GetString("txtSettingsBackupSpaceNumber"));
                m_bIsErrorFoundBackupSpace= true;
                return;                   
            }
            else if (Convert.ToInt64(txtTargetBackupSpace.Text) < _minBackUpSpace)
            {
                // Values below _minBackUpSpace megabytes are rejected before the drive is queried.
                errorProviderSettings.SetError(txtTargetBackupSpace, m_resourceManager.GetString("txtSettingsTargetBackupSpaceOutOfBounds"));
                m_bIsErrorFoundBackupSpace = true;
                return;
            }
            else if (Convert.ToInt64(txtTargetBackupSpace.Text) * 1024 * 1024 - backupDataSize > GetRootSize(txtBackupPath.Text))
            {
                // The megabyte target is converted to bytes and reduced by the data already
                // present, then compared with the free bytes from GetRootSize.
                errorProviderSettings.SetError(txtTargetBackupSpace, m_resourceManager.GetString("txtSettingsErrorNotEnoughSpace"));
                m_bIsErrorFoundBackupSpace = true;
                return;                      
            }
            else
            {
                errorProviderSettings.SetError(txtTargetBackupSpace, string.Empty);
                m_bIsErrorFoundBackupSpace = false;
                return;
            }
        }

        /// <summary>
        /// Recursively totals file lengths in bytes for the directory and all subdirectories; any
        /// exception from GetFiles or GetDirectories passes to the caller.
        /// </summary>
        private long DirSize(DirectoryInfo dir)
        {
            return dir.GetFiles().Sum(fi => fi.Length) + dir.GetDirectories().Sum(di => DirSize(di));
        }

        /// <summary>
        /// Returns the free bytes available to the current user on the drive holding the path, not
        /// the drive's total size and not megabytes.
        /// </summary>
        private static long GetRootSize(string backupPath)
        {
            string pathRoot = Path.GetPathRoot(backupPath);
            DriveInfo di = new DriveInfo(pathRoot);
            long byteSize = di.AvailableFreeSpace;
            return byteSize;
        }
        #endregion

        /// <summary>
        /// This function just triggers the show/hide for any available panel. This handler is attached with all 
        /// other controls in order to enable focus events
        /// </summary>
        /// <param name="sender">The sender object can be any label</param>
        /// <param name="e"></param>
        private void btnAlertSettingsToggler_Click(object sender, EventArgs e)
        {
            // PanelVisibility must run before ExpandOnlyOnePanel so the toggled panel keeps its
            // new state while the others close.
            PanelVisibility(pnlAlerts, btnAlertSettingsToggler);
            ExpandOnlyOnePanel(pnlAlerts, _panelList);
        }

        private void btnBackupSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlBackupArchival, btnBackupSettingsToggler);
            ExpandOnlyOnePanel(pnlBackupArchival, _panelList);
        }

        private void btnDateTimeSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlDateTime, btnDateTimeSettingsToggler);
            ExpandOnlyOnePanel(pnlDateTime, _panelList);
        }

        private void btnRecordingSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlRecording, btnRecordingSettingsToggler);
            ExpandOnlyOnePanel(pnlRecording, _panelList);
        }

        private void btnApplicationSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlApplication, btnApplicationSettingsToggler);
            ExpandOnlyOnePanel(pnlApplication, _panelList);
        }

        private void btnGpsSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlGps, btnGpsSettingsToggler);
            ExpandOnlyOnePanel(pnlGps, _panelList);
        }

        private void btnReportSettingsToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlReport, btnReportSettingsToggler);
            ExpandOnlyOnePanel(pnlReport, _panelList);
        }

        /// <summary>
        /// The label click and button click are handled in different ways
        /// in order to use one label and one button in the application
        /// </summary>
        /// <param name="sender">The sender object is a label</param>
        /// <param name="e"></param>
        private void lblAboutSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlAbout, btnAboutToggller);
            ExpandOnlyOnePanel(pnlAbout, _panelList);
        }

        private void btnAboutToggller_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlAbout, btnAboutToggller);
            ExpandOnlyOnePanel(pnlAbout, _panelList);
        }

        private void btnDevicePreference_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlDevicePreference, btnDevicePreferenceToggller);
            ExpandOnlyOnePanel(pnlDevicePreference, _panelList);
        }

        private void pnlAboutSettings_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlAbout, btnDevicePreferenceToggller);
            ExpandOnlyOnePanel(pnlDevicePreference, _panelList);
        }
        private void btnMapColorToggler_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlMapColor, btnMapColorToggler);
            ExpandOnlyOnePanel(pnlMapColor, _mappanelList);
        }


        /// <summary>
        /// This function just triggers the show/hide for any available panel. This handler is attached with all 
        /// other controls in order to enable focus events
        /// </summary>
        /// <param name="sender">The sender object is a label</param>
        /// <param name="e"></param>
        private void btnOnDemandExpandCollapse_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlOnDemand, btnOnDemandExpandCollapse);
            ExpandOnlyOnePanel(pnlOnDemand, _mappanelList);
        }

        /// <summary>
        /// This function just triggers the show/hide for any available panel. This handler is attached with all 
        /// other controls in order to enable focus events
        /// </summary>
        /// <param name="sender">The sender object can be any label</param>
        /// <param name="e"></param>
        private void lblOnDemandTitle_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlOnDemand, btnOnDemandExpandCollapse);
            ExpandOnlyOnePanel(pnlOnDemand, _mappanelList);
        }

        /// <summary>
        /// This function just triggers the show/hide for any available panel. This handler is attached with all 
        /// other controls in order to enable focus events
        /// </summary>
        /// <param name="sender">The sender object can be any label</param>
        /// <param name="e"></param>
        private void lblMapColorTab_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlMapColor, btnMapColorToggler);
            ExpandOnlyOnePanel(pnlMapColor, _mappanelList);
        }

        private void cmbInput_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // _assiginingDataSource suppresses reactions while the list is being filled; a
                // null selection is ignored.
                if (!_assiginingDataSource && cmbInput.SelectedItem != null)
                {
                    // With a device already chosen, a new input selection also moves the output
                    // combo to the matching device and may notify others of the change.
                    if (_currentInputDevice != null)//This is for device preference handling
                    {
                        _currentInputDevice = cmbInput.SelectedItem as AudioDeviceInfo;

                        SetAudioOutputDeviceOnAudioInputChange(true, _currentInputDevice.VID_PID);

                        if (_sendDeviceNotification)
                        {
                            SendAudioDevicePreferenceChange();
                        }
                    }
                    else //this is to restrict having a null in the setting and having one when the device list will be retrieved
                    {
                        // The first selection only records the device, so filling the list sends
                        // no notification.
                        _currentInputDevice = cmbInput.SelectedItem as AudioDeviceInfo;
                    }

                    // Whatever branch ran, the chosen input device is pushed to the call context,
                    // so it follows the combo on every user change.
                    DravaVel.CallContext.Instance.InputAudioContext.SetAudioContext(_currentInputDevice.DeviceType, _currentInputDevice.PriorityID, _currentInputDevice.DeviceID, _currentInputDevice.DeviceName, _currentInputDevice.VID_PID);
                }
            }
            catch (Exception exception)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.ToString(), exception, FormDisplayType.ShowForm | FormDisplayType.UpdateLog);
                _uiInterface.postLoggertNotification(eLogMesssageType.eERROR, exception.ToString());
            }
        }

        /// <summary>
        /// Finds the first output device whose VID_PID equals the given one ignoring case and
        /// selects it by DeviceID. A match with an empty DeviceID leaves the output selection
        /// unchanged.
        /// </summary>
        private void SetAudioOutputDeviceOnAudioInputChange(bool isInputAudioDeviceChanged, string vendorProductId)
        {
            try
            {
                AudioDeviceInfo deviceInfo = null;
                //To automatically select VID/PID supported device.
                if (isInputAudioDeviceChanged)
                {
                    foreach (object outputDevice in cmbOutput.Items)
                    {
                        var device = outputDevice as AudioDeviceInfo;
                        // Each item is cast with as, so a non-AudioDeviceInfo item gives null and
                        // the dereference throws, which goes to the caller.
                        if (device.VID_PID.ToLower() == vendorProductId.ToLower())
                        {
                            deviceInfo = device;
                            break;
                        }
                    }

                    if (deviceInfo != null && !string.IsNullOrEmpty(deviceInfo.DeviceID))
                    {
                        // Setting SelectedValue can raise cmbOutput_SelectedIndexChanged, which
                        // then records the output device and may send its own notification.
                        cmbOutput.SelectedValue = deviceInfo.DeviceID;
                    }
                }
            }
            catch
            {
                // Exceptions are passed on unchanged; cmbInput_SelectedIndexChanged catches and
                // reports them.
                throw;
            }
        }

        public bool HasVIDPIDInAudioDevice(string vendorProductId)
        {
            bool hasVendorProductId = false;
            try{

            // Searches the input combo, not the output one, for a VID_PID match ignoring case; any
            // exception is displayed and logged and false is returned.
            foreach (object outputDevice in cmbInput.Items)
            {
                var device = outputDevice as AudioDeviceInfo;
                if (device.VID_PID.ToLower() == vendorProductId.ToLower())
                {
                    hasVendorProductId = true;
                    break;
                }
            }
            }
            catch(Exception exception)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.ToString(), exception, FormDisplayType.ShowForm | FormDisplayType.UpdateLog);
                _uiInterface.postLoggertNotification(eLogMesssageType.eERROR, exception.ToString());
            }
            return hasVendorProductId;
        }
        private void cmbOutput_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_assiginingDataSource && cmbOutput.SelectedItem != null)
                {
                    // A notification is sent only when a previous device exists and the DeviceID
                    // really changed; reselecting the same device or the first selection takes the
                    // else branch.
                    if (_currentOutPutDevice != null && _currentOutPutDevice.DeviceID != (cmbOutput.SelectedItem as AudioDeviceInfo).DeviceID)
                    {
                        _currentOutPutDevice = cmbOutput.SelectedItem as AudioDeviceInfo;
                        if (_sendDeviceNotification)
                        {
                            SendAudioDevicePreferenceChange();
                        }
                    }
                    else//this is to restrict having a null in the setting and having one when the device list will be retrieved
                    {
                        _currentOutPutDevice = cmbOutput.SelectedItem as AudioDeviceInfo;
                    }

                    // The chosen output device is written to the call context on every accepted
                    // selection, mirroring the input handler.
                    DravaVel.CallContext.Instance.OutputAudioContext.SetAudioContext(_currentOutPutDevice.DeviceType, _currentOutPutDevice.PriorityID, _currentOutPutDevice.DeviceID, _currentOutPutDevice.DeviceName, _currentOutPutDevice.VID_PID);
                }
            }
            catch (Exception exception)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.ToString(), exception, FormDisplayType.ShowForm | FormDisplayType.UpdateLog);
                _uiInterface.postLoggertNotification(eLogMesssageType.eERROR, exception.ToString());
            }
        }

        private void lblDevicePreference_Click(object sender, EventArgs e)
        {
            PanelVisibility(pnlDevicePreference, btnDevicePreferenceToggller);
            ExpandOnlyOnePanel(pnlDevicePreference, _panelList);
        }

        private void btnRefreshDeviceInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled and the timer started before the refresh request; if
                // RefreshDeviceList throws, both have already happened.
                btnRefreshDeviceInfo.Enabled = false;
                _deviceRefreshTimer.Start();
                _uiInterface.RefreshDeviceList();
            }
            catch (Exception exception)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(exception.ToString(), exception, FormDisplayType.ShowForm | FormDisplayType.UpdateLog);
                _uiInterface.postLoggertNotification(eLogMesssageType.eERROR, exception.ToString());
            }
        }

        private void btnRefreshDeviceInfo_Paint(object sender, PaintEventArgs e)
        {
            // Clips the button to an ellipse on every paint by replacing its Region.
            Button btn = (Button)sender;
            GraphicsPath path = new GraphicsPath();

            Rectangle rect = btn.ClientRectangle;
            // For a 30 by 30 button the rectangle becomes 3,3,24,24 here and 2,2,26,26 after the
            // later Inflate(1, 1), so the region sits 2 pixels inside each edge.
            rect.Inflate(-3, -3);
            e.Graphics.DrawEllipse(Pens.Transparent, rect);
            rect.Inflate(1, 1);

            path.AddEllipse(rect);
            // Each paint creates a new Region and GraphicsPath from the current client size, so
            // the shape follows resizing.
            btn.Region = new Region(path);
        }

        private void cboLanguageSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Assumes an item is selected; Id holds the LCID string written to the LANGUAGEID
            // parameter, and _currentLang is re-read from the database afterwards.
            string selectedLanguageCode = ((ComboBoxItem)cboLanguageSelection.SelectedItem).Id;
            int updationStatus = m_intfModuleLoader.GetDBInterface().UpdateParamValues("LANGUAGEID", selectedLanguageCode, null);
            _currentLang = m_intfModuleLoader.GetDBInterface().GetParamValue("LANGUAGEID").ToString();
            // 0 shows the language-changed notice and -1 the error notice; any other status shows
            // nothing.
            if (updationStatus == 0)
            {
              MessageBox.Show(m_resourceManager.GetString("txtUiSettingLanguageChangeMessage"), m_resourceManager.GetString("txtUiSettingLanguageChangeMessageHeader"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if(updationStatus == -1)
            {
             MessageBox.Show(m_resourceManager.GetString("txtUiSettingLanguageChangeMessageError"), m_resourceManager.GetString("txtUiSettingLanguageChangeMessageErrorHeader"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public string GetCorrespondingMapLanguage()
        {
            // "en" is the fallback for unknown codes and for any exception while reading the
            // parameter.
            string languageCode = "en";
            try
            {
                string langCode = m_intfModuleLoader.GetDBInterface().GetParamValue("LANGUAGEID").ToString();
                // The stored value is an LCID string as produced by GetLangugaNameById; only 1033
                // and 3084 are mapped, to "en" and "fr".
                switch (langCode)
                {
                    case "1033":
                        languageCode = "en";
                        break;
                    case "3084":
                        languageCode = "fr";
                        break;
                }
            }
            catch (Exception ex)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.ShowForm | FormDisplayType.UpdateLog);
                _uiInterface.postLoggertNotification(eLogMesssageType.eERROR, ex.ToString());
            }
            return languageCode;
        }

        private int GetLangugaNameById(string strLanguageCode)
        {
            try
            {
                // Turns a culture name into its numeric LCID; for example "en-US" gives 1033.
                CultureInfo cultureInfo = new CultureInfo(strLanguageCode);
                return cultureInfo.LCID;
            }
            catch (Exception)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.eDEBUG, "Can't find any cultureinfo for specified language code. code : " + strLanguageCode);
            }

            // -1 marks an unknown culture code; GetSupportedLanguagesFromXml drops such entries.
            return -1;
        }

        private List<ModuleLoader.ComboBoxItem> GetSupportedLanguagesFromXml()
        {
            List<ModuleLoader.ComboBoxItem> result = new List<ModuleLoader.ComboBoxItem>();

            try
            {
                // SupportedLanguage.xml is read from the directory of
                // SharedProperties.ResourcePath; each language element supplies code and
                // displayname attributes.
                string fileName = Path.Combine(Path.GetDirectoryName(DispatcherShared.SharedProperties.ResourcePath), "SupportedLanguage.xml");
                XDocument supportedLanguage = XDocument.Load(fileName);

                var supportedLanguages = (from el in supportedLanguage.Root.Descendants("language")
                                          select new
                                          {
                                              // The culture code is turned into an LCID while the
                                              // query runs, so ToList completes every lookup
                                              // before any item is added.
                                              ID = GetLangugaNameById(el.Attribute("code").Value ?? string.Empty),
                                              DisplayName = el.Attribute("displayname").Value ?? string.Empty
                                          }).ToList();

                foreach (var lang in supportedLanguages)
                {
                    // Entries whose code is not a known culture are skipped, so the combo lists
                    // only languages with a valid LCID.
                    if(lang.ID != -1)
                    {
                        result.Add(new ModuleLoader.ComboBoxItem(lang.ID.ToString(), lang.DisplayName));
                    }
                }
            }
            catch (Exception)
            {
            }

            // A failure while loading or reading the file is swallowed and yields an empty list,
            // leaving the language combo empty.
            return result;
        }

        private void PrepareLanguageComboBox()
        {
            var supportedLanguages = GetSupportedLanguagesFromXml();
            foreach (ModuleLoader.ComboBoxItem lang in supportedLanguages)
            {
                // Items are copied as ComboBoxItem with Id as LCID string and Value as display
                // name, matching DisplayMember and ValueMember set below.
                cboLanguageSelection.Items.Add(new ComboBoxItem(lang.Id, lang.Value));
            }

            cboLanguageSelection.DisplayMember = "Value";
            cboLanguageSelection.ValueMember = "Id";

            // The stored LANGUAGEID is matched against item Ids as plain strings, so it must be
            // the same LCID text the combo holds.
            _currentLang = m_intfModuleLoader.GetDBInterface().GetParamValue("LANGUAGEID").ToString();
            ComboBoxItem currentLangauge = null;
            foreach (ComboBoxItem item in cboLanguageSelection.Items)
            {
                if (item.Id == _currentLang)
                {
                    currentLangauge = item;
                    break;
                }
            }
            if (currentLangauge != null)
            {
                // If cboLanguageSelection_SelectedIndexChanged is already attached, this selection
                // raises it and writes the same language back to the database; with no matching Id
                // nothing is selected.
                cboLanguageSelection.SelectedItem = currentLangauge;
            }
        }

    }

}
