/*
 * Runs the archive viewer form: a chosen backup file is restored into a temporary database, its
 * alert, call and audit logs are paged into three grids, recordings can be played, and rows can be
 * exported to CSV on a background worker. Every page fetch follows the same path: count the
 * matching rows, work out the page count, pick the target page, let the grid's traversal control
 * turn that page into StartIndex and EndIndex on the filter parameters, then query the table.
 * Plain and filtered paging keep separate page state on each traversal control. The shared Utility
 * date and time formats drive every timestamp column and the start and end labels, so changing
 * either combo re-applies them everywhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.Xml.Linq;

namespace ArchivalViewer
{
    public partial class ViewArchivalData : Form
    {
        /// <summary>
        /// Steps the unfiltered view back one page and returns that page's rows, or null when
        /// already on page 1 so the caller can leave the grid as it is. Example: current 3 of 5
        /// gives page 2; current 6 when only 4 pages now exist clamps to 4; current 0 becomes 1.
        /// </summary>
        private DataTable FetchPreviousValues(LogsFilterPrams logsFilterPrams)
        {
            int pageNumber = logsFilterPrams.CurrentPage;
            // Counting first means a change in row count since the last fetch is seen before the
            // target page is chosen.
            int totalPages = FetchTotalNoOfPages(logsFilterPrams);

            if (pageNumber == 1)
            {
                return null;
            }

            if (logsFilterPrams.CurrentPage > 1 && totalPages >= pageNumber)
            {
                pageNumber--;
            }
            else if (pageNumber < 1)
            {
                pageNumber = 1;
            }
            else if (pageNumber > totalPages && totalPages != 0)
            {
                pageNumber = totalPages;
            }

            // Must run before the query, because the traversal control is what turns the page
            // number into the StartIndex and EndIndex that GetTableValues reads.
            SetTraversalTotalandCurrentPage(logsFilterPrams, totalPages, pageNumber);

            var dt = _dbLayer.GetTableValues(logsFilterPrams);
            return dt != null ? dt : null;
        }

        /// <summary>
        /// Starts a filtered view at page 1, whatever page the filtered state was on before, and
        /// records the new filtered page count.
        /// </summary>
        private DataTable FetchFirstFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            int totalPages = FetchTotalNoOfPages(logsFilterPrams);
            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, totalPages, 1);
            var dt = _dbLayer.GetTableValues(logsFilterPrams);
            return dt != null ? dt : null;
        }

        /// <summary>
        /// Advances the filtered view one page. Example: page 2 of 5 gives 3. On the last page the
        /// number is unchanged, so the same page is fetched again. A page beyond a shrunken total
        /// (7 of 4) clamps to 4. With no matching rows the page stays where it was.
        /// </summary>
        private DataTable FetchNextFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            int pageNumber = logsFilterPrams.CurrentPage;
            int totalPages = FetchTotalNoOfPages(logsFilterPrams);

            if (pageNumber > totalPages && totalPages > 0)
            {
                pageNumber = totalPages;
            }
            else if (pageNumber < totalPages)
            {
                pageNumber++;
            }

            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, totalPages, pageNumber);
            var dt = _dbLayer.GetTableValues(logsFilterPrams);
            return dt != null ? dt : null;
        }

        /// <summary>
        /// Steps the filtered view back one page and returns null on page 1. Example: page 4 of 6
        /// gives 3. A page above the current total is passed through unchanged here, and a page
        /// below 1 becomes 1 only when some rows match.
        /// </summary>
        private DataTable FetchPreviousFilteredPage(LogsFilterPrams logsFilterPrams)
        {
            int pageNumber = logsFilterPrams.CurrentPage;
            int totalPages = FetchTotalNoOfPages(logsFilterPrams);

            if (pageNumber == 1)
            {
                return null;
            }

            if (pageNumber > 1 && totalPages >= pageNumber)
            {
                pageNumber--;
            }
            else if (pageNumber < 1 && totalPages != 0)
            {
                pageNumber = 1;
            }

            SetTraversalFilteredTotalandCurrentPage(logsFilterPrams, totalPages, pageNumber);
            var dt = _dbLayer.GetTableValues(logsFilterPrams);
            return dt != null ? dt : null;
        }

        /// <summary>
        /// Returns how many pages of _pageSize rows the current filter yields, rounding up.
        /// Example: 45 rows with a page size of 20 gives 2.25, then 3 pages. Zero rows gives 0,
        /// which callers treat as "no pages".
        /// </summary>
        private Int32 FetchTotalNoOfPages(LogsFilterPrams logsFilterPrams)
        {
            Int32 intTotalPages = 0;
            Int32 totalCount = 0;

            totalCount = _dbLayer.GetRowsCount(logsFilterPrams);
            // The raw row count is kept in the shared previousCount field, so it always reflects
            // the most recent count made through this method.
            previousCount = totalCount;
            // Dividing as doubles keeps the fraction so Math.Ceiling can count a partly filled
            // last page.
            double iTotalPages = Convert.ToDouble(totalCount) / Convert.ToDouble(_pageSize);
            if (iTotalPages > 0)
                intTotalPages = Convert.ToInt32(Math.Ceiling(iTotalPages));
            else
                return 0;

            return intTotalPages;
        }

        /// <summary>
        /// Writes the unfiltered page count and current page onto the traversal control that
        /// matches the parameter's concrete type, then copies back the row window that control
        /// computes. Parameters of any other type leave the indices untouched.
        /// </summary>
        private void SetTraversalTotalandCurrentPage(LogsFilterPrams logsFilterPrams, int totalPages, int currentPage)
        {
            // Invoke runs the delegate on the UI thread and waits for it, so the traversal
            // controls are touched only there and the indices are set before the caller queries
            // the table.
            this.Invoke(new MethodInvoker(delegate
            {
                if (logsFilterPrams is AlertLogsFilterParams)
                {
                    alertLogsDataGridViewTraversal.TotalPages = totalPages;
                    alertLogsDataGridViewTraversal.CurrentPage = currentPage;

                    logsFilterPrams.StartIndex = alertLogsDataGridViewTraversal.StartIndex;
                    logsFilterPrams.EndIndex = alertLogsDataGridViewTraversal.EndIndex;
                }
                else if (logsFilterPrams is CallLogsFilterParams)
                {
                    callLogsDataGridViewTraversal.TotalPages = totalPages;
                    callLogsDataGridViewTraversal.CurrentPage = currentPage;

                    logsFilterPrams.StartIndex = callLogsDataGridViewTraversal.StartIndex;
                    logsFilterPrams.EndIndex = callLogsDataGridViewTraversal.EndIndex;
                }
                else if (logsFilterPrams is AuditLogsFilterParams)
                {
                    auditLogsDataGridViewTraversal.TotalPages = totalPages;
                    auditLogsDataGridViewTraversal.CurrentPage = currentPage;

                    logsFilterPrams.StartIndex = auditLogsDataGridViewTraversal.StartIndex;
                    logsFilterPrams.EndIndex = auditLogsDataGridViewTraversal.EndIndex;
                }
            }));
        }

        /// <summary>
        /// Same as SetTraversalTotalandCurrentPage, but it uses the traversal control's filtered
        /// page state and filtered indices, so the unfiltered position is kept while a filter is
        /// active.
        /// </summary>
        private void SetTraversalFilteredTotalandCurrentPage(LogsFilterPrams logsFilterPrams, int totalPages, int currentPage)
        {
            this.Invoke(new MethodInvoker(delegate
            {
                if (logsFilterPrams is AlertLogsFilterParams)
                {
                    alertLogsDataGridViewTraversal.FilteredTotalPages = totalPages;
                    alertLogsDataGridViewTraversal.FilteredCurrentPage = currentPage;

                    logsFilterPrams.StartIndex = alertLogsDataGridViewTraversal.FilteredStartIndex;
                    logsFilterPrams.EndIndex = alertLogsDataGridViewTraversal.FilteredEndIndex;
                }
                else if (logsFilterPrams is CallLogsFilterParams)
                {
                    callLogsDataGridViewTraversal.FilteredTotalPages = totalPages;
                    callLogsDataGridViewTraversal.FilteredCurrentPage = currentPage;

                    logsFilterPrams.StartIndex = callLogsDataGridViewTraversal.FilteredStartIndex;
                    logsFilterPrams.EndIndex = callLogsDataGridViewTraversal.FilteredEndIndex;
                }
                else if (logsFilterPrams is AuditLogsFilterParams)
                {
                    auditLogsDataGridViewTraversal.FilteredTotalPages = totalPages;
                    auditLogsDataGridViewTraversal.FilteredCurrentPage = currentPage;

                    logsFilterPrams.StartIndex = auditLogsDataGridViewTraversal.FilteredStartIndex;
                    logsFilterPrams.EndIndex = auditLogsDataGridViewTraversal.FilteredEndIndex;
                }
            }));
        }

        /// <summary>
        /// Prepares an empty temporary database for a restore. It returns -1 if the server fails to
        /// start or the database can't be created, and 0 on success.
        /// </summary>
        private Int32 InitDatabase()
        {
            if (_dbLayer.StartDBServer() == -1)
            {
                return -1;
            }

            // An existing temporary database, such as one left by an earlier load, is dropped so
            // the restore lands in a fresh one.
            if (_dbLayer.CheckDatabaseExist(Utility.TempDbName, DispatcherShared.SharedProperties.PgPortNumber))
            {
                _dbLayer.DeleteDataBase(Utility.TempDbName);
            }

            if (_dbLayer.CreateDatabase(Utility.TempDbName) != 0)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Fills the dispatcher name, MDN and archive date labels from the restored database. When
        /// no database has been loaded, or the lookup fails or throws, the name and MDN show the
        /// localized "not available" text.
        /// </summary>
        private void SetDispatcherInfo()
        {
            try
            {
                if (!_dbLayer.isDbStarted)
                {
                    lblDispatcherNameDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                    lblMDNDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                    return;
                }

                DispatcherInfo disInfo = _dbLayer.GetDispDetails();
                if (disInfo != null)
                {
                    lblDispatcherNameDisplay.Text = string.IsNullOrEmpty(disInfo.Name) ? _resourceManager.GetString("txtArchivalNotAvailable") : disInfo.Name;
                    // The MDN is passed through RemoveTelColonPlus before it is shown.
                    lblMDNDisplay.Text = string.IsNullOrEmpty(disInfo.MDN) ? _resourceManager.GetString("txtArchivalNotAvailable") : RemoveTelColonPlus(disInfo.MDN);
                }
                else
                {
                    lblDispatcherNameDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                    lblMDNDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                }

                // Runs only on the success path, so after an exception the date labels keep their
                // previous text.
                SetStartEndDates();
            }
            catch (Exception)
            {
                lblDispatcherNameDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                lblMDNDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
            }
        }

        /// <summary>
        /// DateTime.MaxValue from GetStartDate and DateTime.MinValue from GetEndDate mean there is
        /// no date, and the label then shows the "not available" text. Real dates are converted to
        /// local time and formatted with the current shared date and time formats.
        /// </summary>
        private void SetStartEndDates()
        {
            lblStartDate.Text = _dbLayer.GetStartDate() != DateTime.MaxValue ? _dbLayer.GetStartDate().ToLocalTime().ToString(Utility.DateFormat + " " + Utility.TimeFormat) : _resourceManager.GetString("txtArchivalNotAvailable");
            lblEndDate.Text = _dbLayer.GetEndDate() != DateTime.MinValue ? _dbLayer.GetEndDate().ToLocalTime().ToString(Utility.DateFormat + " " + Utility.TimeFormat) : _resourceManager.GetString("txtArchivalNotAvailable");
        }

        /// <summary>
        /// Loads the recording for the selected call row into the media player and shows its start
        /// and end times. Rows whose RecorderID is DBNull leave the player reset with nothing
        /// loaded. Any exception is logged and not rethrown.
        /// </summary>
        private void SetAudioStream()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The player is reset before the lookup, so a failed or missing lookup never
                // leaves the previous call's audio loaded.
                wpfMediaPlayer?.ResetMediaPlayer();

                if (dgvCallRecordings.Rows.Count > 0 && dgvCallRecordings.SelectedRows[0].Cells["RecorderID"].Value != DBNull.Value)
                {
                    var strTimeStampFns = DateConvert(Convert.ToString(dgvCallRecordings.SelectedRows[0].Cells["StartTimeStamp"].Value));
                    var strTimeStampFne = DateConvert(Convert.ToString(dgvCallRecordings.SelectedRows[0].Cells["EndTimeStamp"].Value));

                    // The recording is looked up by the row's call index and recorder id, both
                    // read as 64-bit integers.
                    var recordingFile = _dbLayer.GetRecordingFile(Convert.ToInt64(dgvCallRecordings.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value), Convert.ToInt64(dgvCallRecordings.SelectedRows[0].Cells["RecorderID"].Value));
                    if (recordingFile != null)
                    {
                        wpfMediaPlayer.SelectedAudioStream = recordingFile;
                        wpfMediaPlayer?.SetRecordDetails(string.Format(_resourceManager.GetString("txtMPTimeStamps"), strTimeStampFns, strTimeStampFne));
                    }
                    else
                    {
                        wpfMediaPlayer?.SetRecordDetails(_resourceManager.GetString("txtMPNoDataFound"));
                        // Returning here skips the exit debug log.
                        return;
                    }
                }

                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Applies the combined date and time format string to the timestamp column of each grid
        /// that has columns, which is only the case once data is bound. It then refreshes the
        /// dispatcher labels so the archive dates use the new format, and asks the three filter
        /// controls to reset their formats.
        /// </summary>
        private void SetDateFormats()
        {
            if (dgvCallRecordings.Columns.Count > 0)
            {
                dgvCallRecordings.Columns["EndTimeStamp"].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;
                dgvCallRecordings.Columns["StartTimeStamp"].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;
            }

            if (dgvAlertLogs.Columns.Count > 0)
            {
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;
            }

            if (dgvCallLogs.Columns.Count > 0)
            {
                dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;
            }

            if (dgvAuditLogs.Columns.Count > 0)
            {
                dgvAuditLogs.Columns["Timestamp"].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;
            }

            //Set Dispatcher Info
            SetDispatcherInfo();

            // Filter-control failures are logged on their own, so the grid and label updates above
            // still take effect.
            try
            {
                filterControlAuditLogs.ResetDataFormats();
                filterControlCallLogs.ResetDataFormats();
                filterControlAlertLogs.ResetDataFormats();
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Fills the language combo from the supported-languages XML and selects en-US if it is
        /// listed, or else the first entry.
        /// </summary>
        private void PopulateLanguages()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                var languages = GetSupportedLanguagesFromXml();
                foreach (var language in languages)
                {
                    cboLanguage.Items.Add(new ComboBoxItem(language.Id, language.Value));
                }

                cboLanguage.DisplayMember = "Value";
                cboLanguage.ValueMember = "Id";

                ComboBoxItem itemToFind = null;
                foreach (ComboBoxItem item in cboLanguage.Items)
                {
                    if (item.Id == "en-US")
                    {
                        itemToFind = item;
                        break;
                    }
                }

                if (itemToFind != null)
                {
                    cboLanguage.SelectedItem = itemToFind;
                }
                else
                {
                    // With an empty list, setting index 0 throws. The catch below logs it and the
                    // combo stays empty.
                    cboLanguage.SelectedIndex = 0;
                }

            }
            catch (Exception e)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, e.Message);
            }

            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Reads every "language" element under the XML root into combo items, using its code
        /// attribute as the id and its displayname attribute as the text. A missing file returns an
        /// empty list.
        /// </summary>
        private List<ComboBoxItem> GetSupportedLanguagesFromXml()
        {
            var resourcesList = new List<ComboBoxItem>();
            try
            {
                var filePath = Path.Combine(resourcesPath, "SupportedLanguage.xml");

                if (!File.Exists(filePath))
                {
                    _logger.WriteLog(eLogMesssageType.DEBUG, "File Not Found." + filePath);
                    return resourcesList;
                }

                var xmlDocument = XDocument.Load(filePath);

                // The whole projection is built with ToList before anything is added. If any
                // element lacks an attribute, the exception is caught below and an empty list is
                // returned, not a partial one.
                var languages = xmlDocument.Root.Descendants("language")
                    .Select(x => new
                    {
                        Code = x.Attribute("code").Value ?? string.Empty,
                        DisplayName = x.Attribute("displayname").Value ?? string.Empty,
                    }).ToList();

                foreach (var dictionary in languages)
                {
                    resourcesList.Add(new ComboBoxItem(dictionary.Code, dictionary.DisplayName));
                }
            }
            catch (Exception e)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, e.ToString());
            }
            return resourcesList;
        }

        /// <summary>
        /// Returns the Windows locale id for a culture code, for example 1033 for "en-US", or -1
        /// when no culture can be created from the code.
        /// </summary>
        private int GetLangugaNameById(string strLanguageCode)
        {
            try
            {
                var objCultureInfo = new CultureInfo(strLanguageCode);
                return objCultureInfo.LCID;
            }
            catch (Exception)//-- CultureNotFound Exception
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, "Can't find any cultureinfo for specified language code. code : " + strLanguageCode);
            }
            return -1;
        }

        /// <summary>
        /// Sets up the form in a fixed order: languages, resources, localized text, dispatcher
        /// info, format combos, then the three filter parameter sets. The change handlers are
        /// attached only at the end, so the selections made during setup don't fire them. Any
        /// failure is logged and shown in a message box.
        /// </summary>
        private void ViewArchivalData_Load(object sender, EventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.INFO, "Application Form Load Started.....");

            try
            {
                PopulateLanguages();
                LoadResourceManager(resourcesPath);

                SetResources();
                SetDispatcherInfo();

                SetDateFormatComboBox();
                SetTimeFormatComboBox();

                ConstructCallParams();
                ConstructAlertParams();
                ConstructAuditParams();

                cboLanguage.SelectedIndexChanged += cboLanguage_SelectedIndexChanged;
                cmbxDateFormat.SelectedIndexChanged += cmbxDateFormat_SelectedIndexChanged;
                cmbxTimeFormat.SelectedIndexChanged += cmbxTimeFormat_SelectedIndexChanged;
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, "Error While loading application. " + ex.ToString());
                MessageBox.Show(ex.ToString());
            }

            _logger.WriteLog(eLogMesssageType.INFO, "Application Form Load completed.");
        }

        /// <summary>
        /// Lets the user pick a .backup archive. On OK it resets the info labels to "not
        /// available", clears the data tables and empties every grid that has rows. Cancelling
        /// changes nothing.
        /// </summary>
        private void btnArchivalBrowseFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".backup";
            openFileDialog.Filter = "Archival Data Files (.backup)|*.backup";
            DialogResult result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                txtArchivalFilePath.Text = openFileDialog.FileName;
                lblStartDate.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                lblEndDate.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                lblDispatcherNameDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                lblMDNDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");

                //clean dgv
                _dbLayer.ClearDataFromTbls();
                // A data-bound grid is emptied by dropping its DataSource, because Rows.Clear
                // throws on a bound grid. An unbound grid has its rows cleared directly.
                if (dgvCallLogs.Rows.Count > 0)
                {
                    if (dgvCallLogs.DataSource != null)
                        dgvCallLogs.DataSource = null;
                    else
                        dgvCallLogs.Rows.Clear();
                }

                if (dgvAlertLogs.Rows.Count > 0)
                {
                    if (dgvAlertLogs.DataSource != null)
                        dgvAlertLogs.DataSource = null;
                    else
                        dgvAlertLogs.Rows.Clear();
                }

                if (dgvAuditLogs.Rows.Count > 0)
                {
                    if (dgvAuditLogs.DataSource != null)
                        dgvAuditLogs.DataSource = null;
                    else
                        dgvAuditLogs.Rows.Clear();
                }
                if (dgvCallRecordings.Rows.Count > 0)
                {
                    dgvCallRecordings.DataSource = null;
                }

            }
        }

        /// <summary>
        /// Restores the chosen archive and fills the three log grids. A progress form stays open
        /// while this runs and is closed on every exit path after it is shown. An empty path only
        /// shows a message.
        /// </summary>
        private void btnViewArchivalFile_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtArchivalFilePath.Text.Trim()))
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_DataFilePath_Empty"), _resourceManager.GetString("txtDataTool_mBox_Header"), MessageBoxButtons.OK);
                return;
            }


            frmProgressBar fpb = new frmProgressBar(_resourceManager.GetString("txtDataTool_LoadingData"));
            fpb.Show(this);

            if (InitDatabase() == -1)
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_LoadingData_Failed"), _resourceManager.GetString("txtDataTool_mBox_Header"), MessageBoxButtons.OK);
                fpb.Close();
                return;
            }

            // The flag is set before the restore so that closing the form drops the temporary
            // database even when the restore fails. SetDispatcherInfo also reads this flag to
            // decide whether to query.
            _dbLayer.isDbStarted = true;

            if (_dbLayer.RestoreDatabase(Utility.TempDbName, txtArchivalFilePath.Text.Trim()) == -1)
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_LoadingData_Failed"), _resourceManager.GetString("txtDataTool_mBox_Header"), MessageBoxButtons.OK);
                fpb.Close();
                return;
            }

            // All three grids are prepared even if one is empty. The "no data" message appears
            // only when all three counts are zero.
            var rowCountAlertLogs = PrepareAlertLogsDGV();
            var rowCountCallLogs = PrepareCallLogsDGV();
            var rowCountActivityLogs = PrepareActivityLogsDGV();
            if (rowCountAlertLogs == 0 && rowCountCallLogs == 0 && rowCountActivityLogs == 0)
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_LoadingData_NodataFound"), _resourceManager.GetString("txtDataTool_mBox_Header"), MessageBoxButtons.OK);
            }

            //Set Dispatcher Info
            SetDispatcherInfo();
            fpb.Close();
        }

        /// <summary>
        /// Opens the export folder in the shell when the typed path names an existing directory.
        /// Otherwise the click does nothing.
        /// </summary>
        private void linkLblExportOpenFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Directory.Exists(txtArchivalExportPath.Text))
            {
                System.Diagnostics.Process.Start(txtArchivalExportPath.Text);
            }
        }

        /// <summary>
        /// Copies the chosen folder into the export path box only when the dialog returns OK.
        /// </summary>
        private void btnArchivalExportPathBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbDlg = new FolderBrowserDialog();
            DialogResult status = DialogResult.None;
            status = fbDlg.ShowDialog();
            if (status == DialogResult.OK)
            {
                txtArchivalExportPath.Text = fbDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Stops what the viewer started: the player, the temporary archive database and the database server when
        /// this viewer was the one that started it.
        /// </summary>
        private void ViewArchivalData_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                wpfMediaPlayer?.Stop();
                if (_dbLayer.isDbStarted)
                {
                    _dbLayer.DeleteDataBase(Utility.TempDbName);
                }
                if (_dbLayer.isServerStartedHere)
                {
                    _dbLayer.StopDB();
                }
            }
            catch (Exception ex)
            {
                // Errors during shutdown are only logged, so the form still closes.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Asks for a CSV file name and starts the background export of the alert log grid. It does
        /// nothing when the grid has no columns, an export is in progress, or another tab is
        /// selected.
        /// </summary>
        private void AlertLogspbExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAlertLogs.ColumnCount <= 0)
                {
                    return;
                }

                if (!m_bReportingInProgress && tabControlLogs.SelectedTab == tabPageAlertLogs)
                {
                    // The default name is "Alerts_" followed by the local month-day-year and
                    // hour-minute-second, so repeated exports don't collide unless started within
                    // the same second.
                    m_strReportFileName = "Alerts_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");

                    saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "CSV (*.csv)|*.csv";

                    // The dialog opens in the export folder only when that box names an existing
                    // directory. Otherwise the dialog chooses its own starting folder.
                    if (!String.IsNullOrEmpty(txtArchivalExportPath.Text.Trim()) && Directory.Exists(txtArchivalExportPath.Text.Trim()))
                    {
                        //The selected path exist
                        saveFileDialog1.InitialDirectory = Path.GetFullPath(txtArchivalExportPath.Text.Trim());
                        saveFileDialog1.RestoreDirectory = true;
                    }
                    saveFileDialog1.FileName = m_strReportFileName;
                    saveFileDialog1.Title = "";

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        CExportParams cexpParams = new CExportParams();
                        cexpParams.m_strFormat = CONST_FORMAT_CSV;
                        // The worker identifies which grid to export by this tab name string.
                        cexpParams.m_strSelectedTabName = "tabPage1";
                        cexpParams.m_strFileName = saveFileDialog1.FileName;
                        // If the worker is still busy, the chosen file is dropped without a
                        // message.
                        if (!m_tExportBackgroundWorker.IsBusy)
                        {
                            m_tExportBackgroundWorker.RunWorkerAsync(cexpParams);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as the alert export, but for the call log grid, using the "CallLogs_" prefix
        /// and "tabPage2" as the tab name passed to the worker.
        /// </summary>
        private void CallLogspbExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCallLogs.ColumnCount <= 0)
                {
                    return;
                }

                if (!m_bReportingInProgress && tabControlLogs.SelectedTab == tabPageCallLogs)
                {
                    m_strReportFileName = "CallLogs_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");

                    saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "CSV (*.csv)|*.csv";

                    if (!String.IsNullOrEmpty(txtArchivalExportPath.Text.Trim()) && Directory.Exists(txtArchivalExportPath.Text.Trim()))
                    {
                        //The selected path exist
                        saveFileDialog1.InitialDirectory = Path.GetFullPath(txtArchivalExportPath.Text.Trim());
                        saveFileDialog1.RestoreDirectory = true;
                    }
                    saveFileDialog1.FileName = m_strReportFileName;
                    saveFileDialog1.Title = "";

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        CExportParams cexpParams = new CExportParams();
                        cexpParams.m_strFormat = CONST_FORMAT_CSV;
                        cexpParams.m_strSelectedTabName = "tabPage2";
                        cexpParams.m_strFileName = saveFileDialog1.FileName;
                        if (!m_tExportBackgroundWorker.IsBusy)
                        {
                            m_tExportBackgroundWorker.RunWorkerAsync(cexpParams);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as the alert export, but for the audit log grid, using the "Audit_" prefix and
        /// "tbPageAuditLogs" as the tab name passed to the worker.
        /// </summary>
        private void AuditLogspbExport_MouseClick(object sender, EventArgs e)
        {
            try
            {
                if (dgvAuditLogs.ColumnCount <= 0)
                {
                    return;
                }

                if (!m_bReportingInProgress && tabControlLogs.SelectedTab == tbPageAuditLogs)
                {
                    m_strReportFileName = "Audit_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");

                    saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "CSV (*.csv)|*.csv";

                    if (!String.IsNullOrEmpty(txtArchivalExportPath.Text.Trim()) && Directory.Exists(txtArchivalExportPath.Text.Trim()))
                    {
                        //The selected path exist
                        saveFileDialog1.InitialDirectory = Path.GetFullPath(txtArchivalExportPath.Text.Trim());
                        saveFileDialog1.RestoreDirectory = true;
                    }
                    saveFileDialog1.FileName = m_strReportFileName;
                    saveFileDialog1.Title = "";

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        CExportParams cexpParams = new CExportParams();
                        cexpParams.m_strFormat = CONST_FORMAT_CSV;
                        cexpParams.m_strSelectedTabName = "tbPageAuditLogs";
                        cexpParams.m_strFileName = saveFileDialog1.FileName;
                        if (!m_tExportBackgroundWorker.IsBusy)
                        {
                            m_tExportBackgroundWorker.RunWorkerAsync(cexpParams);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// While the export is running, any progress other than 100 percent swaps the export icon
        /// on all three filter controls to the "Processing" image, since one worker serves every
        /// tab.
        /// </summary>
        private void m_tExportBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.ProgressPercentage != 100)
                {
                    filterControlAlertLogs.pbExport.Image = (Image)_resourceManager.GetObject("Processing");
                    filterControlCallLogs.pbExport.Image = (Image)_resourceManager.GetObject("Processing");
                    filterControlAuditLogs.pbExport.Image = (Image)_resourceManager.GetObject("Processing");
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Ends an export: it clears the in-progress flag, removes the processing image and
        /// restores each filter control's export icon as a centered background. If the worker
        /// threw, a localized failure message is shown.
        /// </summary>
        private void m_tExportBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                m_bReportingInProgress = false;
                filterControlAlertLogs.pbExport.Image = null;
                filterControlCallLogs.pbExport.Image = null;
                filterControlAuditLogs.pbExport.Image = null;

                filterControlAlertLogs.pbExport.BackgroundImage = filterControlAlertLogs.m_imgExport;
                filterControlAlertLogs.pbExport.BackgroundImageLayout = ImageLayout.Center;

                filterControlCallLogs.pbExport.BackgroundImage = filterControlCallLogs.m_imgExport;
                filterControlCallLogs.pbExport.BackgroundImageLayout = ImageLayout.Center;

                filterControlAuditLogs.pbExport.BackgroundImage = filterControlAuditLogs.m_imgExport;
                filterControlAuditLogs.pbExport.BackgroundImageLayout = ImageLayout.Center;

                if (e.Error != null)
                {
                    MessageBox.Show(_resourceManager.GetString("frmLogsExport") + " " + _resourceManager.GetString("txtGenericFailed"), _resourceManager.GetString("txtDataTool_mBox_Header"), MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Applies the alert filter: it rebuilds the filter parameters from the controls, switches
        /// the grid into filtered paging and shows page 1. A null result leaves the grid as it was.
        /// </summary>
        private void btnFindAlerts_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAlertLogs.ColumnCount <= 0)
                {
                    return;
                }
                ConstructAlertParams();

                // These starting indices are replaced by the traversal control's filtered window
                // before the table query runs.
                _alertLogsParams.StartIndex = 0;
                _alertLogsParams.EndIndex = _pageSize;

                m_bIsAlertLogsPageFiltered = true;
                DataTable dtFilteredData = FetchFirstFilteredPage(_alertLogsParams);
                if (dtFilteredData != null)
                {
                    dgvAlertLogs.DataSource = dtFilteredData;

                    SetAlertLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Applies the call filter the same way as the alert filter. It binds the result only when
        /// at least one row comes back, and otherwise unbinds the recordings grid while the call
        /// grid keeps its old rows.
        /// </summary>
        private void btnFindCalls_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCallLogs.ColumnCount <= 0)
                {
                    return;
                }
                ConstructCallParams();
                m_bIsCallLogsPageFiltered = true;
                _callLogsParams.StartIndex = 0;
                _callLogsParams.EndIndex = _pageSize;

                DataTable dtFilteredData = FetchFirstFilteredPage(_callLogsParams);
                if (dtFilteredData != null && dtFilteredData.Rows.Count > 0)
                {
                    dgvCallLogs.DataSource = dtFilteredData;
                    SetCallLogsDisplayIndex();
                }
                else
                {
                    dgvCallRecordings.DataSource = null;
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Widens a combo's drop-down to fit its longest item. The width is 20 pixels plus the
        /// measured text width, plus the scroll bar width when there are more items than
        /// MaxDropDownItems. Example: 12 items with a limit of 8 and a widest text of 140 pixels
        /// gives 160 plus the scroll bar.
        /// </summary>
        private void cmbx_DropDown(object sender, EventArgs e)
        {

            int iOffSet = 20;
            ComboBox combo = (ComboBox)sender;
            int maxWidth = 0;
            Graphics g = combo.CreateGraphics();
            Font font = combo.Font;
            int vertScrollBarWidth =
                (combo.Items.Count > combo.MaxDropDownItems)
                ? SystemInformation.VerticalScrollBarWidth : 0;


            //check if items are ImageComboBoxItem
            foreach (ImageComboBox.ImageComboBoxItem obj in combo.Items)
            {
                var temp = iOffSet + (int)g.MeasureString(((ImageComboBox.ImageComboBoxItem)obj).Text, font).Width
                    + vertScrollBarWidth;
                if (maxWidth < temp)
                {
                    maxWidth = temp;
                }
            }

            // The width is left alone when the combo has no items.
            if (maxWidth != 0)
            {
                combo.DropDownWidth = maxWidth;
            }
        }

        /// <summary>
        /// Applies the audit filter the same way as the alert filter, binding whatever non-null
        /// table page 1 returns.
        /// </summary>
        private void btnFindAudit_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAuditLogs.ColumnCount <= 0)
                {
                    return;
                }
                ConstructAuditParams();

                _auditLogsParams.StartIndex = 0;
                _auditLogsParams.EndIndex = _pageSize;

                m_bIsAuditLogsPageFiltered = true;
                DataTable dtFilteredData = FetchFirstFilteredPage(_auditLogsParams);
                if (dtFilteredData != null)
                {
                    dgvAuditLogs.DataSource = dtFilteredData;

                    SetAuditLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Switches the UI language: it reloads the resource manager, stops the player and
        /// re-initializes it with the new resources, then resets the form text and the dispatcher
        /// labels, whose "not available" text is localized.
        /// </summary>
        private void cboLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadResourceManager(resourcesPath);
            wpfMediaPlayer?.Stop();
            wpfMediaPlayer?.SetResources(_resourceManager);
            wpfMediaPlayer?.Initialize();

            SetResources();

            SetDispatcherInfo();
        }

        /// <summary>
        /// Stores the chosen date format in the shared Utility setting and re-applies it to the
        /// grids and the archive date labels.
        /// </summary>
        private void cmbxDateFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utility.DateFormat = (String)cmbxDateFormat.SelectedItem;
            SetDateFormats();
        }

        /// <summary>
        /// Stores the chosen time format in the shared Utility setting and re-applies it in the
        /// same way as a date format change.
        /// </summary>
        private void cmbxTimeFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utility.TimeFormat = (String)cmbxTimeFormat.SelectedItem;
            SetDateFormats();
        }

        /// <summary>
        /// Does the same as linkLblExportOpenFolder_LinkClicked: it opens the export folder only
        /// when it exists.
        /// </summary>
        private void linkExportPathOpenFolder_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(txtArchivalExportPath.Text))
            {
                System.Diagnostics.Process.Start(txtArchivalExportPath.Text);
            }
        }
    }
}
