/*
 * Localizes the archival viewer form and drives its call-recording export and alert-log grid.
 * SetResources reads captions, tooltips, tab titles, export column headers and value labels from
 * _resourceManager into controls and m_str fields. It then passes the same manager to the grid
 * traversal helpers, filter controls, the database layer and the media player.
 * PrepareCallAndAlertLogsColumns turns those m_str fields into column-to-header maps, so it must
 * run after they are filled. The call-log context menu leads to HandleContextMenuExportClick,
 * which checks the selection, the open export forms and the export folder before opening an
 * ExportRecord window. PrepareAlertLogsDGV binds the first page of alert logs and sets up the
 * grid's columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Threading;
using Npgsql;
using DispatcherUI;

namespace ArchivalViewer
{
    public partial class ViewArchivalData : Form
    {
        /// <summary>
        /// Any exception in the try block stops the remaining steps at that point and is only
        /// logged; the method returns 0 either way, so the caller cannot tell whether localization
        /// finished.
        /// </summary>
        private int SetResources()
        {
            // The steps run in a fixed order: the export header fields must be assigned before
            // PrepareCallAndAlertLogsColumns reads them further down.
            try
            {
                #region Titles

                //Set Form Name 
                this.Text = _resourceManager.GetString("txtDataTool_Title");
                lblLanguage.Text = _resourceManager.GetString("txtLabelLanguageName");
                // The three filter controls' export picture boxes share one ToolTip component and
                // the same resource text.
                toolTipExport.SetToolTip(filterControlAlertLogs.pbExport, _resourceManager.GetString("frmLogsExport"));
                toolTipExport.SetToolTip(filterControlCallLogs.pbExport, _resourceManager.GetString("frmLogsExport"));
                toolTipExport.SetToolTip(filterControlAuditLogs.pbExport, _resourceManager.GetString("frmLogsExport"));
                //Set Grid Panel Title 
                tabControlLogs.TabPages[0].Text = _resourceManager.GetString("frmLogsTabNameAlert");
                // Tab pages are addressed by position, not name: index 0 gets the alert caption, 1
                // the call caption and 2 the audit caption, so reordering the tabs moves the
                // captions with them.
                tabControlLogs.TabPages[1].Text = _resourceManager.GetString("frmLogsTabNameCall");
                tabControlLogs.TabPages[2].Text = _resourceManager.GetString("txtLogsTabNameAudit");
                #endregion

                #region Columns For Export (AlertLogs and Call Logs)
                //Set resources to be used for exporting log-records.
                //Alerts
                m_strAlertsColumnAlertType = _resourceManager.GetString("frmLogsAlertsColumnAlertType");
                // These fields hold the header text for exported alert and call columns;
                // PrepareCallAndAlertLogsColumns maps them to data column names.
                m_strAlertsColumnActionStatus = _resourceManager.GetString("frmLogsAlertsColumnActionStatus");
                // The alert export direction header reads txtGenericDirection, while the call
                // export direction header below reads frmLogsCallsIsIncoming, so the two exports
                // can show different text for the same shared column.
                m_strAlertsColumnIsIncoming = _resourceManager.GetString("txtGenericDirection");
                m_strAlertsColumnPeerName = _resourceManager.GetString("txtGenericName");
                m_strAlertsColumnPeerMDN = _resourceManager.GetString("txtGenericPhoneId");
                m_strAlertsColumnAlertTimeStamp = _resourceManager.GetString("frmLogsAlertsColumnAlertTimeStamp");
                // Calls
                m_strCallsColumnCallTimeStamp = _resourceManager.GetString("frmLogsCallsCallTimeStamp");
                m_strCallsColumnIsIncoming = _resourceManager.GetString("frmLogsCallsIsIncoming");
                // Name and phone headers for calls reuse the same generic keys as the alert
                // export.
                m_strCallsColumnPeerName = _resourceManager.GetString("txtGenericName");
                m_strCallsColumnPeerMDN = _resourceManager.GetString("txtGenericPhoneId");
                m_strCallsColumnCallDuration = _resourceManager.GetString("frmLogsCallsCallDuration");
                m_strCallsColumnCallStatus = _resourceManager.GetString("frmLogsCallsCallStatus");
                m_strCallsColumnCallType = _resourceManager.GetString("frmLogsCallsCallType");
                m_strCallsColumnDeliveryReport = _resourceManager.GetString("txtExptCallLogsDelRptColHdr");
                // Alerts
                m_strAlertTypeIpa = _resourceManager.GetString("txtGenericIPA");
                // Display strings for alert type values, kept in fields for export output rather
                // than written to any control here.
                m_strAlertTypeAdhocMissedCall = _resourceManager.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert");
                m_strAlertTypeOneToOneMissedCall = _resourceManager.GetString("txtGenericAlertTypeOneToOneMissedCallAlert");
                m_strAlertTypePreArrangedGroupMissedCall = _resourceManager.GetString("txtGenericAlertTypeGroupMissedCallAlert");
                m_strAlertTypeBroadcastGroupMissedCall = _resourceManager.GetString("txtGenericAlertTypeBroadcastGroupMissedCallAlert");
                // Alert Action Status
                m_strActionStatusUnAttended = _resourceManager.GetString("txtGenericAlertActionStatusUnattended");
                // Display strings for the four alert action states.
                m_strActionStatusAttended = _resourceManager.GetString("txtGenericAlertActionStatusAttended");
                m_strActionStatusCompleted = _resourceManager.GetString("txtGenericAlertActionStatusCompleted");
                m_strActionStatusParked = _resourceManager.GetString("txtGenericAlertActionStatusParked");
                //*** Direction
                m_strIncoming = _resourceManager.GetString("txtGenericDirectionIncoming");
                // Direction, call status and call type display strings, also held only in fields.
                m_strOutgoing = _resourceManager.GetString("txtGenericDirectionOutgoing");
                m_strCallStatusActive = _resourceManager.GetString("frmLogsCallStatusActive");
                m_strCallStatusDisconnected = _resourceManager.GetString("frmLogsCallStatusDisconnected");
                m_strCallTypeAdhocCall = _resourceManager.GetString("txtGenericCallTypeAdhocCall");
                m_strCallTypeOneToOneCall = _resourceManager.GetString("txtGenericCallTypeOneToOneCall");
                m_strCallTypePreArrangedCall = _resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall");
                #endregion

                #region Labels
                // Captions for the file, export path and dispatcher info labels and buttons.
                lblArchivalFilePath.Text = _resourceManager.GetString("txtArchivalFilePath");
                lblArchivalExportPath.Text = _resourceManager.GetString("txtArchivalExportPath");
                lblDispatcherNameHeader.Text = _resourceManager.GetString("txtDispatcherName");
                lblArchivalFileMdn.Text = _resourceManager.GetString("txtDispatcherPhNo");
                lblArchivalExportType.Text = _resourceManager.GetString("txtExportRecordFileType");
                btnArchivalBrowseFile.Text = _resourceManager.GetString("txtBrowseArchivalFilePath");
                btnArchivalExportPathBrowse.Text = _resourceManager.GetString("txtBrowseArchivalExportPath");
                btnViewArchivalFile.Text = _resourceManager.GetString("txtViewArchivedPath");
                linkExportPathOpenFolder.Text = _resourceManager.GetString("txtOpenArchivalExportFolder");
                lblArchivedFileStartDate.Text = _resourceManager.GetString("txtArchivedDataStartDate");
                lblArchivedFileEndDate.Text = _resourceManager.GetString("txtArchivedDataEndDate");
                lblDateFormat.Text = _resourceManager.GetString("txtGlogalSettingsLabelDateFormat");
                lblTimeFormat.Text = _resourceManager.GetString("txtGlogalSettingsLabelTimeFormat");
                lblDispatcherNameDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                // The dispatcher name, phone, start date and end date display labels all start
                // from the same not-available text.
                lblMDNDisplay.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                lblStartDate.Text = _resourceManager.GetString("txtArchivalNotAvailable");
                lblEndDate.Text = _resourceManager.GetString("txtArchivalNotAvailable");

                #endregion

                #region Grid Data

                //Assign images for DataGridView Columns
                auditLogsDataGridViewTraversal.SetImages(ref _resourceManager, _pageSize);
                // Each traversal helper gets the same resource manager and page size.
                callLogsDataGridViewTraversal.SetImages(ref _resourceManager, _pageSize);
                alertLogsDataGridViewTraversal.SetImages(ref _resourceManager, _pageSize);

                //Assign images to filterControl refresh and clear button
                filterControlAlertLogs.SetResources(ref _resourceManager, FilterType.Alerts);
                // The FilterType argument tells each filter control which log kind it serves.
                filterControlCallLogs.SetResources(ref _resourceManager, FilterType.CallLogs);
                filterControlAuditLogs.SetResources(ref _resourceManager, FilterType.AuditLogs);


                //Recorded file options
                cmbxRecordedFileType.Items.Clear();
                // Items are inserted at fixed positions, so SelectedIndex 0 means WAV and 1 means
                // AMR; HandleContextMenuExportClick passes that index straight into
                // ExportRecordParams.ExportType.
                cmbxRecordedFileType.Items.Insert(0, ExportFileType.WAV);
                cmbxRecordedFileType.Items.Insert(1, ExportFileType.AMR);
                cmbxRecordedFileType.SelectedIndex = 0;
                // DropDownList blocks typed text, so the selection is always one of the two
                // inserted items.
                cmbxRecordedFileType.DropDownStyle = ComboBoxStyle.DropDownList;

                // Builds the export header maps from the fields set above.
                PrepareCallAndAlertLogsColumns();

                // Columns exist only once a grid has been bound or populated, so headers are set
                // here only on a grid that already has columns. A column name missing from a
                // populated grid makes the indexer return null and the HeaderText assignment
                // throw, which skips everything after it.
                if (dgvAuditLogs.Columns.Count > 0)
                {
                    dgvAuditLogs.Columns["Message"].HeaderText = _resourceManager.GetString("txtAuditDescriptionFilter");
                    dgvAuditLogs.Columns["Timestamp"].HeaderText = _resourceManager.GetString("txtGenericTime");
                }

                if (dgvCallLogs.Columns.Count > 0)
                {
                    // Call log headers use the shared name constants, with the peer MDN column
                    // named by an alert/call constant.
                    dgvCallLogs.Columns[CONST_CALL_COLUMN_CALLTYPEIMAGE].HeaderText = _resourceManager.GetString("txtGenericType");
                    dgvCallLogs.Columns[CONST_CALL_COLUMN_DISPLAYNAME].HeaderText = _resourceManager.GetString("txtGenericName");
                    dgvCallLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderText = _resourceManager.GetString("txtGenericPhoneId");
                    dgvCallLogs.Columns[CONST_CALL_COLUMN_TIMESTAMP].HeaderText = _resourceManager.GetString("txtGenericTime");
                    dgvCallLogs.Columns[CONST_CALL_COLUMN_DURATION].HeaderText = _resourceManager.GetString("txtCallLogsGridHeaderDuration");
                }
                if (dgvAlertLogs.Columns.Count > 0)
                {
                    dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].HeaderText = _resourceManager.GetString("txtGenericType");
                    dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].HeaderText = _resourceManager.GetString("txtGenericName");
                    dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderText = _resourceManager.GetString("txtGenericPhoneId");
                    dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderText = _resourceManager.GetString("txtGenericTime");
                }
                // Recording grid headers are looked up by literal column names.
                if (dgvCallRecordings.Columns.Count > 0)
                {
                    dgvCallRecordings.Columns["StartTimeStamp"].HeaderText = _resourceManager.GetString("txtRecordingLogsGridStartTimeStamp");
                    dgvCallRecordings.Columns["EndTimeStamp"].HeaderText = _resourceManager.GetString("txtRecordingLogsGridEndTimeStamp");
                }
                #endregion
                
                //contains date and time format
                PrepateDateTimeFormat();

                // Assigning resources to DBLayer
                _dbLayer.SetResources(_resourceManager);
                // When wpfMediaPlayer is null both calls are skipped; otherwise resources are set
                // before Initialize.
                wpfMediaPlayer?.SetResources(_resourceManager);
                wpfMediaPlayer?.Initialize();
                // Repaints the four grids so the new header text shows.
                dgvAuditLogs.Refresh();
                dgvAlertLogs.Refresh();
                dgvCallLogs.Refresh();
                dgvCallRecordings.Refresh();
                // Clearing first keeps repeated calls from adding the export item more than once.
                contextMenuStripCallLogs.Items.Clear();
                // The image is cast from GetObject; clicking the item runs
                // HandleContextMenuExportClick.
                contextMenuStripCallLogs.Items.Add(_resourceManager.GetString("txtExportRecordFile"), (Image)_resourceManager.GetObject("imgExportRecordFile"), HandleContextMenuExportClick);
                SetDispatcherInfo();
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including the stack trace.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }

            // The return value is constant.
            return 0;
        }

        /// <summary>
        /// Rebuilds the three export maps from scratch, so repeated calls never hit
        /// Dictionary.Add's duplicate-key exception across runs. Within one map each key must be
        /// distinct, or Add throws. Keys are data column names and values are the localized
        /// headers.
        /// </summary>
        private void PrepareCallAndAlertLogsColumns()
        {
            tAlertsColumnsToBeReported = new Dictionary<string, string>();
            tCallsColumnsToBeReported = new Dictionary<string, string>();
            tAuditsColumnsToBeReported = new Dictionary<string, string>();
            // Alert map: six columns, including the hidden alert type, action status and direction
            // columns.
            tAlertsColumnsToBeReported.Add(CONST_ALERT_COLUMN_ALERTTYPE, m_strAlertsColumnAlertType);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_COLUMN_ACTIONSTATUS, m_strAlertsColumnActionStatus);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_DIRECTION, m_strAlertsColumnIsIncoming);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_PEERMDN, m_strAlertsColumnPeerMDN);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_PEERNAME, m_strAlertsColumnPeerName);
            tAlertsColumnsToBeReported.Add(CONST_ALERT_COLUMN_TIMESTAMP, m_strAlertsColumnAlertTimeStamp);

            // Call map: eight columns; direction and peer MDN reuse the constants shared with
            // alerts.
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_TIMESTAMP, m_strCallsColumnCallTimeStamp);
            tCallsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_DIRECTION, m_strCallsColumnIsIncoming);
            tCallsColumnsToBeReported.Add(CONST_ALERT_CALL_COLUMN_PEERMDN, m_strCallsColumnPeerMDN);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_DISPLAYNAME, m_strCallsColumnPeerName);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_DURATION, m_strCallsColumnCallDuration);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_STATUS, m_strCallsColumnCallStatus);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_CALLTYPE, m_strCallsColumnCallType);
            tCallsColumnsToBeReported.Add(CONST_CALL_COLUMN_DELIVERYREPORT, m_strCallsColumnDeliveryReport);

            // Audit keys are literal column names, matching the ones SetResources uses for the
            // audit grid; their headers come straight from the resource manager, not from fields.
            tAuditsColumnsToBeReported.Add("EventID", _resourceManager.GetString("txtAuditExportAction"));
            tAuditsColumnsToBeReported.Add("Message", _resourceManager.GetString("txtAuditDescriptionFilter"));
            tAuditsColumnsToBeReported.Add("Timestamp", _resourceManager.GetString("txtGenericTime"));
        }

        /// <summary>
        /// Export flow: require a selected call row, check the open export form count, validate the
        /// export folder, load the call record by index, then open a modeless ExportRecord window
        /// filled from that record.
        /// </summary>
        private void HandleContextMenuExportClick(object sender, EventArgs e)
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // No call Log is selected
                if (dgvCallLogs.SelectedRows.Count < 1)
                {
                    // No selected rows means nothing to export; the user is told and the handler
                    // returns.
                    MessageBox.Show(_resourceManager.GetString("txtCallLogsExportRecordingNotificationNoCallFound"), _resourceManager.GetString("txtCallLogsExportRecordingNotificationHeader"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Already one form is open
                if (ExportRecord.FormOpenCount>1)
                {
                    // This message appears only when ExportRecord.FormOpenCount is greater than 1;
                    // with a count of 0 or 1 the flow continues.
                    MessageBox.Show(_resourceManager.GetString("txtCallLogsExportRecordingNotificationExportFormOpen"), _resourceManager.GetString("txtCallLogsExportRecordingNotificationHeader"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // Select first row in dgvCallLogs and pass all data to ExportRecord form
                string strCallIndex = dgvCallLogs.SelectedRows[0].Cells[CONST_CALL_COLUMN_CALLINDEX].Value.ToString();
                // The folder is checked before any database lookup; a failed check has already
                // shown its own message.
                if (!PreValidateExportRecordedFile(strCallIndex))
                    return;
                // Convert.ToInt64 throws on a non-numeric call index; the catch below only logs
                // that, with no message to the user.
                DataRow drCallRecordingDetail = _dbLayer.GetCallLog(Convert.ToInt64(strCallIndex));
                // A null row means the index has no call record, which leads to the no-data
                // message in the else branch.
                if (drCallRecordingDetail != null)
                {
                    ExportRecordParams objRecordParams = new ExportRecordParams();
                    objRecordParams.CallIndex = strCallIndex;
                    // The same export path text that PreValidateExportRecordedFile just checked.
                    objRecordParams.FolderPath = txtArchivalExportPath.Text;
                    objRecordParams.FilePrefix = _resourceManager.GetString("txtDataTool_Export_DefaultFilePrefix");
                    // Passes 0 for WAV or 1 for AMR, following the insertion order in
                    // SetResources.
                    objRecordParams.ExportType = cmbxRecordedFileType.SelectedIndex;
                    // Fields whose database value is DBNull are left at their ExportRecordParams
                    // defaults.
                    if (drCallRecordingDetail[CONST_ALERT_CALL_COLUMN_DIRECTION] != DBNull.Value)
                        objRecordParams.CallDirection = Convert.ToBoolean(drCallRecordingDetail[CONST_ALERT_CALL_COLUMN_DIRECTION]);
                    if (drCallRecordingDetail[CONST_CALL_COLUMN_DISPLAYNAME] != DBNull.Value)
                        objRecordParams.Name = Convert.ToString(drCallRecordingDetail[CONST_CALL_COLUMN_DISPLAYNAME]);
                    // ToLocalTime treats an Unspecified-kind value as UTC. The result is formatted
                    // with the date and time patterns joined by a space; for example, "yyyy-MM-dd"
                    // and "HH:mm" give the pattern "yyyy-MM-dd HH:mm".
                    if (drCallRecordingDetail[CONST_CALL_COLUMN_TIMESTAMP] != DBNull.Value)
                        objRecordParams.StartTime
                        = Convert.ToDateTime(drCallRecordingDetail[CONST_CALL_COLUMN_TIMESTAMP]).ToLocalTime().ToString(m_strDateFormat + " " + m_strTimeFormat);

                    // Resources are set before Show; Show(this) opens the window modeless and
                    // owned by this form.
                    ExportRecord export = new ExportRecord(objRecordParams);
                    export.SetResources(_resourceManager);
                    export.Show(this);
                }
                else
                {
                    MessageBox.Show(_resourceManager.GetString("txtCallLogsExportRecordingNotificationNoDataFound"), _resourceManager.GetString("txtCallLogsExportRecordingNotificationHeader"));
                }

                // Early returns above skip this exit log line.
                _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // Any failure in the handler is only logged.
                _logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Checks the export path in order: empty, missing, then not writable. The first failing
        /// check shows its message and returns false, and later checks are not run.
        /// </summary>
        private bool PreValidateExportRecordedFile(string strCallIndex)
        {
            string strPath = txtArchivalExportPath.Text;
            if (String.IsNullOrEmpty(strPath))
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_ExportPathEmpty"), _resourceManager.GetString("txtExportRecordFileCaption"));
                return false;
            }
            else if (!System.IO.Directory.Exists(strPath))
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_ExpPath_NotExist"), _resourceManager.GetString("txtExportRecordFileCaption"));
                return false;
            }
            else if (!HasWritePermissionOnDir(strPath))
            {
                MessageBox.Show(_resourceManager.GetString("txtDataTool_ExportPathAccessDenied"), _resourceManager.GetString("txtExportRecordFileCaption"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Answers from the directory's ACL where one can be read, otherwise by writing a probe
        /// file.
        /// </summary>
        private static bool HasWritePermissionOnDir(string path)
        {
            var writeAllow = false;
            var writeDeny = false;
            DirectorySecurity accessControlList;
            try
            {
                // Throws PlatformNotSupportedException where ACLs are unavailable, which leads to
                // the probe path below.
                accessControlList = Directory.GetAccessControl(path);
            }
            catch (PlatformNotSupportedException)
            {
                // No ACLs where the runtime lacks them (Mono): writing and removing a file there answers the same question.
                string probe = Path.Combine(path, Path.GetRandomFileName());
                try
                {
                    // The probe is written empty under a random name and then removed; a failure
                    // in either step returns false.
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // A null ACL or rule collection counts as no write permission.
            if (accessControlList == null)
                return false;
            // Reads explicit and inherited rules for every identity, with identities given as
            // SIDs; the loop does not compare them with any particular account.
            var accessRules = accessControlList.GetAccessRules(true, true, typeof(SecurityIdentifier));
            if (accessRules == null)
                return false;

            foreach (FileSystemAccessRule rule in accessRules)
            {
                // A rule counts only if it holds all bits of FileSystemRights.Write; for example,
                // a rule granting only WriteData is skipped.
                if ((FileSystemRights.Write & rule.FileSystemRights) != FileSystemRights.Write) continue;

                // Allow and deny are tracked separately, so the order of the rules does not
                // matter.
                if (rule.AccessControlType == AccessControlType.Allow)
                    writeAllow = true;
                else if (rule.AccessControlType == AccessControlType.Deny)
                    writeDeny = true;
            }

            // Any matching deny outweighs any allow. One allow plus one deny gives false, and no
            // matching rules at all also gives false.
            return writeAllow && !writeDeny;
        }

        /// <summary>
        /// Binds the first page of alert logs and sets up visibility, sorting, sizing and header
        /// text for the columns, returning the grid's row count.
        /// </summary>
        private int PrepareAlertLogsDGV()
        {
            _logger.WriteLog(eLogMesssageType.DEBUG, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // First page: StartIndex 0 and EndIndex taken from _pageSize through an int cast.
                _alertLogsParams.StartIndex = 0;
                _alertLogsParams.EndIndex = (int)_pageSize; //page size

                // New image column objects are built on every call, but they are only added when
                // the grid has no columns yet.
                DataGridViewColumn imgdiralertcol = new KnCustomDataGridviewExtension.KnCustomDataGridViewImageColumn();
                imgdiralertcol.Name = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;
                imgdiralertcol.DataPropertyName = CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE;

                DataGridViewColumn imgalerttypecol = new KnCustomDataGridviewExtension.KnCustomDataGridViewImageColumn();
                imgalerttypecol.Name = CONST_ALERT_COLUMN_ALERTTYPEIMAGE;
                imgalerttypecol.DataPropertyName = CONST_ALERT_COLUMN_ALERTTYPEIMAGE;

                DataGridViewColumn imgalertstatuscol = new KnCustomDataGridviewExtension.KnCustomDataGridViewImageColumn();
                imgalertstatuscol.Name = CONST_ALERT_COLUMN_ALERTSTATUSIMAGE;
                imgalertstatuscol.DataPropertyName = CONST_ALERT_COLUMN_ALERTSTATUSIMAGE;


                // On later calls the grid already has columns, so the objects just built are
                // discarded.
                if (dgvAlertLogs.Columns.Count <= 0)
                {
                    if (!dgvAlertLogs.Columns.Contains(imgdiralertcol)) dgvAlertLogs.Columns.Add(imgdiralertcol);
                    if (!dgvAlertLogs.Columns.Contains(imgalerttypecol)) dgvAlertLogs.Columns.Add(imgalerttypecol);
                    if (!dgvAlertLogs.Columns.Contains(imgalertstatuscol)) dgvAlertLogs.Columns.Add(imgalertstatuscol);
                }


                // A null result leaves the previous DataSource in place.
                m_dtAlertLogs = FetchFirst(_alertLogsParams);

                if (m_dtAlertLogs != null) dgvAlertLogs.DataSource = m_dtAlertLogs;

                // These lookups need the bound data to supply the named columns; a missing name
                // throws, which skips the rest of the setup but still returns the row count.
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].HeaderCell = new KnCustomDataGridviewExtension.KnCustomDataGridViewColumnHeaderCell();
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].HeaderCell = new KnCustomDataGridviewExtension.KnCustomDataGridViewColumnHeaderCell();
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderCell = new KnCustomDataGridviewExtension.KnCustomDataGridViewColumnHeaderCell();
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderCell = new KnCustomDataGridviewExtension.KnCustomDataGridViewColumnHeaderCell();

                //Hidden columns
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTID].Visible = false;
                // ID, type, dispatcher, status, history, status image and direction columns stay
                // bound for lookups and exports but are hidden.
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPE].Visible = false;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DISPATCHERID].Visible = false;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ACTIONSTATUS].Visible = false;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ISHISTORY].Visible = false;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTSTATUSIMAGE].Visible = false;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTION].Visible = false;

                //sorting mode
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTID].SortMode = DataGridViewColumnSortMode.Programmatic;
                // Programmatic sort mode stops a header click from sorting the grid automatically.
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPE].SortMode = DataGridViewColumnSortMode.Programmatic;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DISPATCHERID].SortMode = DataGridViewColumnSortMode.Programmatic;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ACTIONSTATUS].SortMode = DataGridViewColumnSortMode.Programmatic;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ISHISTORY].SortMode = DataGridViewColumnSortMode.Programmatic;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTSTATUSIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTION].SortMode = DataGridViewColumnSortMode.Programmatic;



                //Sported Columns
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                // The direction image column sizes to its cells and ignores its empty header.
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].ReadOnly = true;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;

                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].ReadOnly = true;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].SortMode = DataGridViewColumnSortMode.Programmatic;



                // The direction image column is left with no header text.
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE].HeaderText = "";
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_ALERTTYPEIMAGE].HeaderText = _resourceManager.GetString("txtGenericType");
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].HeaderText = _resourceManager.GetString("txtGenericName");
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].HeaderText = _resourceManager.GetString("txtGenericPhoneId");
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderText = _resourceManager.GetString("txtGenericTime");


                // Read-only columns with a 150-pixel minimum width; the AutoSizeMode values set
                // here are overridden further down.
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].ReadOnly = true;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].MinimumWidth = 150;

                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].ReadOnly = true;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;

                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].ReadOnly = true;

                // These later assignments win. Name and phone fall back to the grid's own
                // auto-size mode (NotSet), and the timestamp ends as Fill, so it takes the
                // remaining width but never goes below 150 pixels.
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERNAME].MinimumWidth = 150;
                dgvAlertLogs.Columns[CONST_ALERT_CALL_COLUMN_PEERMDN].MinimumWidth = 150;
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].MinimumWidth = 150;

                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Shows a descending sort glyph only; setting it does not sort the rows.
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].HeaderCell.SortGlyphDirection = SortOrder.Descending;

                // Grid timestamps use the Utility formats, while the export window's start time
                // uses m_strDateFormat and m_strTimeFormat.
                dgvAlertLogs.Columns[CONST_ALERT_COLUMN_TIMESTAMP].DefaultCellStyle.Format = Utility.DateFormat + " " + Utility.TimeFormat;

                // Display order is applied last, after all columns exist.
                SetAlertLogsDisplayIndex();

            }
            catch (Exception Ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, Ex.ToString());
            }

            _logger.WriteLog(eLogMesssageType.DEBUG, "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // The row count is returned even when setup failed part-way through.
            return dgvAlertLogs.Rows.Count;
        }
    }
}
