using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using DravaVel;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    /// <summary>
    /// Main piece of the logs panel: the column names of the log tables, the panel's state, its
    /// construction and the filter parameters of the call and audit tabs.
    /// </summary>
    public partial class frmCallLogs : DockContent
    {
        private const string CONST_FORMAT_CSV = "CSV";
        /// <summary>
        /// Column names of the log tables. The timestamp names serve as the default sort columns,
        /// so they must match the table columns exactly.
        /// </summary>
        private const string CONST_ALERT_COLUMN_ALERTTYPE = "AlertType";
        private const string CONST_ALERT_COLUMN_ACTIONSTATUS = "ActionStatus";
        private const string CONST_ALERT_CALL_COLUMN_DIRECTION = "IsIncoming";
        private const string CONST_ALERT_CALL_COLUMN_PEERMDN = "PeerMDN";
        private const string CONST_ALERT_CALL_COLUMN_PEERNAME = "PeerName";
        private const string CONST_ALERT_COLUMN_TIMESTAMP = "AlertTimeStamp";
        private const string CONST_CALL_COLUMN_TIMESTAMP = "CallTimeStamp";
        private const string CONST_CALL_COLUMN_DURATION = "CallDuration";
        private const string CONST_CALL_COLUMN_STATUS = "CallStatus";
        private const string CONST_CALL_COLUMN_CALLTYPE = "CallType";
        private const string CONST_CALL_COLUMN_DELIVERYREPORT = "DeliveryReport";
        private const string CONST_CALL_COLUMN_CDEGROUPID = "CDEGroupID";
        private const string CONST_CALL_COLUMN_GROUPNAME = "GroupName";
        private const string CONST_CALL_COLUMN_DISPLAYNAME = "DisplayName";
        private const string CONST_CALL_COLUMN_CALLINDEX = "CallIndex";
        private const string CONST_CALL_COLUMN_SESSIONID = "SessionID";
        private const string CONST_ALERT_CALL_COLUMN_DISPATCHERID = "DispatcherID";
        private const string CONST_CALL_COLUMN_LEGID = "LegID";
        private const string CONST_ALERT_CALL_COLUMN_DIRECTIONIMAGE = "DirectionImage";
        private const string CONST_CALL_COLUMN_CALLTYPEIMAGE = "CallTypeImage";
        private const string CONST_ALERT_COLUMN_ALERTID = "AlertID";
        private const string CONST_ALERT_COLUMN_ISHISTORY = "IsHistory";
        private const string CONST_ALERT_COLUMN_ALERTSTATUSIMAGE = "AlertStatusImage";
        private const string CONST_ALERT_COLUMN_ALERTTYPEIMAGE = "AlertTypeImage";
        private const string NotAvailble = "Not Available";

        private IUIInterface m_tUIInterface;
        private IModuleLoader m_tModuleLoader;
        private ResourceManager m_resourceManager;
        private Button m_btnFormCloseDisable;
        private BackgroundWorker m_tExportBackgroundWorker;
        private bool m_bReportingInProgress;
        private string m_strReportFileName = string.Empty;
        private DataTable m_dtRecordingData;
        private DataTable m_dtAlertLogs;
        private string m_strDateFormat;
        private string m_strTimeFormat;
        private int _pageSize = 50;
        private int m_nRecordInDB;
        private int previousCount;
        private int currentCount;

        private string _alertLogsSortColumnName = CONST_ALERT_COLUMN_TIMESTAMP;
        /// <summary>
        /// True is passed as IsDescending, so each tab starts newest first on its timestamp column.
        /// </summary>
        private bool _alertLogsSortOrder = true;
        private AlertLogsFilterParams _alertLogsParams = new AlertLogsFilterParams();
        private string _callLogsSortColumnName = CONST_CALL_COLUMN_TIMESTAMP;
        private bool _callLogsSortOrder = true;
        private CallLogsFilterParams _callLogsParams = new CallLogsFilterParams();
        private string _auditLogsSortColumnName = "Timestamp";
        private bool _auditLogsSortOrder = true;
        private AuditLogsFilterParams _auditLogsParams = new AuditLogsFilterParams();
        private bool m_bIsAlertLogsPageFiltered;
        private bool m_bIsCallLogsPageFiltered;
        private bool m_bIsAuditLogsPageFiltered;
        private string m_strCallsFilterText = string.Empty;
        private string _callNameFilter = string.Empty;
        private string _callMdnFilter = string.Empty;

        private long selectedAlertID;
        private long selectedCallIndex;
        private long selectedAuditID;
        private long m_nCallIndex;
        private long m_nAlertId;
        private int m_nAlertType;
        private int m_nCallType;
        private string m_strGroupID = string.Empty;
        private string m_strGroupName = string.Empty;
        private string m_strLocateUser = string.Empty;
        private string m_strLocateUserName = string.Empty;

        private Dictionary<string, string> tAlertsColumnsToBeReported;
        private Dictionary<string, string> tCallsColumnsToBeReported;
        private Dictionary<string, string> tAuditsColumnsToBeReported;

        private string m_strAlertsColumnAlertType = string.Empty;
        private string m_strAlertsColumnActionStatus = string.Empty;
        private string m_strAlertsColumnIsIncoming = string.Empty;
        private string m_strAlertsColumnPeerName = string.Empty;
        private string m_strAlertsColumnPeerMDN = string.Empty;
        private string m_strAlertsColumnAlertTimeStamp = string.Empty;
        private string m_strCallsColumnCallTimeStamp = string.Empty;
        private string m_strCallsColumnIsIncoming = string.Empty;
        private string m_strCallsColumnPeerName = string.Empty;
        private string m_strCallsColumnPeerMDN = string.Empty;
        private string m_strCallsColumnCallDuration = string.Empty;
        private string m_strCallsColumnCallStatus = string.Empty;
        private string m_strCallsColumnCallType = string.Empty;
        private string m_strCallsColumnDeliveryReport = string.Empty;
        private string m_strAlertTypeIpa = string.Empty;
        private string m_strAlertTypeAdhocMissedCall = string.Empty;
        private string m_strAlertTypeOneToOneMissedCall = string.Empty;
        private string m_strAlertTypePreArrangedGroupMissedCall = string.Empty;
        private string m_strAlertTypeBroadcastGroupMissedCall = string.Empty;
        private string m_strActionStatusUnAttended = string.Empty;
        private string m_strActionStatusAttended = string.Empty;
        private string m_strActionStatusCompleted = string.Empty;
        private string m_strActionStatusParked = string.Empty;
        private string m_strIncoming = string.Empty;
        private string m_strOutgoing = string.Empty;
        private string m_strCallStatusActive = string.Empty;
        private string m_strCallStatusDisconnected = string.Empty;
        private string m_strCallTypeAdhocCall = string.Empty;
        private string m_strCallTypeOneToOneCall = string.Empty;
        private string m_strCallTypePreArrangedCall = string.Empty;

        public frmCallLogs()
        {
            // InitializeComponent must run first, because the handlers and filter reads below use
            // the designer's controls.
            InitializeComponent();
            m_btnFormCloseDisable = new Button();

            // RunWorkerAsync is called from the UI thread, so ProgressChanged and
            // RunWorkerCompleted are raised back on it and may touch controls.
            m_tExportBackgroundWorker = new BackgroundWorker();
            // Without WorkerReportsProgress, ReportProgress on this worker throws
            // InvalidOperationException.
            m_tExportBackgroundWorker.WorkerReportsProgress = true;
            m_tExportBackgroundWorker.DoWork += m_tExportBackgroundWorker_DoWork;
            m_tExportBackgroundWorker.ProgressChanged += m_tExportBackgroundWorker_ProgressChanged;
            m_tExportBackgroundWorker.RunWorkerCompleted += m_tExportBackgroundWorker_RunWorkerCompleted;

            alertLogsDataGridViewTraversal.NextClick += new NextClickDelegate(alertLogsDataGridViewTraversal_NextClick);
            alertLogsDataGridViewTraversal.PreviousClick += new PreviousClickDelegate(alertLogsDataGridViewTraversal_PreviousClick);
            callLogsDataGridViewTraversal.NextClick += new NextClickDelegate(dataGridViewTraversal1_NextClick);
            callLogsDataGridViewTraversal.PreviousClick += new PreviousClickDelegate(dataGridViewTraversal1_PreviousClick);

            filterControlAlertLogs.btnFind.Click += new EventHandler(btnFindAlerts_Click);
            filterControlCallLogs.btnFind.Click += new EventHandler(btnFindCalls_Click);
            filterControlAlertLogs.pbExport.Click += new EventHandler(AlertLogspbExport_Click);
            filterControlCallLogs.pbExport.Click += new EventHandler(CallLogspbExport_Click);
            filterControlAlertLogs.btnRefresh.Click += new EventHandler(btnAlertsRefresh_Click);
            filterControlCallLogs.btnRefresh.Click += new EventHandler(btnCallRefresh_Click);
            auditLogsDataGridViewTraversal.NextClick += new NextClickDelegate(auditLogsDataGridViewTraversal_NextClick);
            auditLogsDataGridViewTraversal.PreviousClick += new PreviousClickDelegate(auditLogsDataGridViewTraversal_PreviousClick);
            filterControlAuditLogs.btnFind.Click += new EventHandler(btnFindAudit_Click);
            filterControlAuditLogs.pbExport.Click += new EventHandler(AuditLogspbExport_Click);
            filterControlAuditLogs.btnRefresh.Click += new EventHandler(btnAuditRefresh_Click);

            // The first pages are fetched unfiltered, newest first, from the empty filter controls.
            ConstructAlertParams();
            ConstructCallParams();
            ConstructAuditParams();
        }

        /// <summary>
        /// The audit tab's paging: the filtered or the unfiltered page counter, as for the other tabs.
        /// </summary>
        private void auditLogsDataGridViewTraversal_NextClick()
        {
            // Filtered and unfiltered results keep separate page counters in the traversal
            // control. The flag that Find sets picks both the counter and the fetch.
            ShowAuditLogsPage(m_bIsAuditLogsPageFiltered ? FetchNextFilteredPage(AuditLogsPage()) : FetchNextValues(AuditLogsPage()));
        }

        private void auditLogsDataGridViewTraversal_PreviousClick()
        {
            ShowAuditLogsPage(m_bIsAuditLogsPageFiltered ? FetchPreviousFilteredPage(AuditLogsPage()) : FetchPreviousValues(AuditLogsPage()));
        }

        private AuditLogsFilterParams AuditLogsPage()
        {
            // The shared params object carries the page number into the fetch. It must be set here
            // before every fetch, and the same instance is returned.
            _auditLogsParams.CurrentPage = m_bIsAuditLogsPageFiltered ? auditLogsDataGridViewTraversal.FilteredCurrentPage : auditLogsDataGridViewTraversal.CurrentPage;
            return _auditLogsParams;
        }

        /// <summary>
        /// The audit tab's Find: the first page of the audits matching the filter.
        /// </summary>
        private void btnFindAudit_Click(object sender, EventArgs e)
        {
            // The filter is read from the controls before the flag is set and the first page
            // fetched, so later paging follows this same filter.
            ConstructAuditParams();
            m_bIsAuditLogsPageFiltered = true;
            ShowAuditLogsPage(FetchFirstFilteredPage(_auditLogsParams));
        }

        /// <summary>
        /// The audit tab's Refresh: the filter is cleared and the first page shown again.
        /// </summary>
        private void btnAuditRefresh_Click(object sender, EventArgs e)
        {
            ResetAuditLogControlValues();
            ShowAuditLogsPage(FetchFirst(_auditLogsParams));
        }

        private void ShowAuditLogsPage(DataTable dtGridData)
        {
            try
            {
                // A null table leaves the grid showing the page it already had.
                if (dtGridData != null)
                {
                    dgvAuditLogs.DataSource = dtGridData;
                    // Column order is applied again after each bind, because each page is a newly
                    // bound table.
                    SetAuditLogsDisplayIndex();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the panel stays usable.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// The audit tab's export: all audits matching the filter go to the chosen CSV file.
        /// </summary>
        private void AuditLogspbExport_Click(object sender, EventArgs e)
        {
            // The click does nothing unless the audit tab is the one shown.
            if (tabControlLogs.SelectedTab != tbPageAuditLogs)
            {
                return;
            }
            saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "CSV (*.csv)|*.csv";
            // The default name is "Audit_" plus month-day-year and hour-minute-second joined with
            // dashes, because slashes and colons cannot appear in file names.
            saveFileDialog1.FileName = "Audit_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss");
            // While an export is running, a new one is not started and the chosen file name is
            // dropped.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK && !m_tExportBackgroundWorker.IsBusy)
            {
                // The tab is named by string in CExportParams, which tells the export worker which
                // tab's rows to write.
                m_tExportBackgroundWorker.RunWorkerAsync(new CExportParams { m_strFormat = CONST_FORMAT_CSV, m_strSelectedTabName = "tbPageAuditLogs", m_strFileName = saveFileDialog1.FileName });
            }
        }

        /// <summary>
        /// The call tab's filter: sort, dates (the To bound covers the whole chosen day), call
        /// type, direction, name and number.
        /// </summary>
        private void ConstructCallParams()
        {
            _callLogsParams.SortColumn = _callLogsSortColumnName;
            _callLogsParams.IsDescending = _callLogsSortOrder;
            _callLogsParams.Name = string.Empty;
            _callLogsParams.Mdn = string.Empty;
            // The params object is reused across fetches. Clearing both dates first means a date
            // box emptied since an earlier Find sends no bound.
            _callLogsParams.FromDate = null;
            _callLogsParams.ToDate = null;
            // The picker always holds a value, so the text box beside it decides. Empty or blank
            // text means no bound.
            if (!string.IsNullOrEmpty(filterControlCallLogs.txtFromDate.Text.Trim()))
            {
                // From is midnight at the start of the chosen day in local time, sent as UTC. The
                // picker's time of day is dropped.
                _callLogsParams.FromDate = filterControlCallLogs.dtpFromDate.Value.Date.ToUniversalTime();
            }
            if (!string.IsNullOrEmpty(filterControlCallLogs.txtToDate.Text.Trim()))
            {
                // The To bound is the last millisecond of the chosen day in local time, then
                // converted to UTC. Picking a day gives that day at 23:59:59.999 local, so calls
                // made late that day still match.
                _callLogsParams.ToDate = filterControlCallLogs.dtpToDate.Value.Date.AddDays(1).AddMilliseconds(-1).ToUniversalTime();
            }
            // Combo indexes must follow the item order of the type list. Index 0, and -1 with
            // nothing selected, fall to Any.
            switch (filterControlCallLogs.cmbxType.SelectedIndex)
            {
                case 1:
                    _callLogsParams.CallType = CallTypes.OneToOneCall;
                    break;
                case 2:
                    _callLogsParams.CallType = CallTypes.AdhocCall;
                    break;
                case 3:
                    _callLogsParams.CallType = CallTypes.PreArrangedCall;
                    break;
                case 4:
                    _callLogsParams.CallType = CallTypes.BroadcastCall;
                    break;
                default:
                    _callLogsParams.CallType = CallTypes.Any;
                    break;
            }
            // Same rule for direction: 1 is incoming, 2 is outgoing, and anything else is Any.
            switch (filterControlCallLogs.cmbxDirection.SelectedIndex)
            {
                case 1:
                    _callLogsParams.Direction = Direction.Incoming;
                    break;
                case 2:
                    _callLogsParams.Direction = Direction.Outgoing;
                    break;
                default:
                    _callLogsParams.Direction = Direction.Any;
                    break;
            }
            _callLogsParams.Name = filterControlCallLogs.txtName.Text.Trim();
            _callLogsParams.Mdn = filterControlCallLogs.txtMDN.Text.Trim();
        }

        /// <summary>
        /// The audit tab's filter: sort, dates, audit type and the description text.
        /// </summary>
        private void ConstructAuditParams()
        {
            _auditLogsParams.SortColumn = _auditLogsSortColumnName;
            _auditLogsParams.IsDescending = _auditLogsSortOrder;
            // The audit filter has no number field. Mdn is cleared so no earlier value is sent.
            _auditLogsParams.Mdn = string.Empty;
            _auditLogsParams.FromDate = null;
            _auditLogsParams.ToDate = null;
            if (!string.IsNullOrEmpty(filterControlAuditLogs.txtFromDate.Text.Trim()))
            {
                _auditLogsParams.FromDate = filterControlAuditLogs.dtpFromDate.Value.Date.ToUniversalTime();
            }
            if (!string.IsNullOrEmpty(filterControlAuditLogs.txtToDate.Text.Trim()))
            {
                // As for calls, the To bound runs to the last millisecond of the chosen day in
                // local time, then is converted to UTC.
                _auditLogsParams.ToDate = filterControlAuditLogs.dtpToDate.Value.Date.AddDays(1).AddMilliseconds(-1).ToUniversalTime();
            }
            // Indexes must follow the audit type list's item order. Index 0 or no selection means
            // Any.
            switch (filterControlAuditLogs.cmbxType.SelectedIndex)
            {
                case 1:
                    _auditLogsParams.AuditType = AuditTypes.DispatcherOperation;
                    break;
                case 2:
                    _auditLogsParams.AuditType = AuditTypes.ServerOperation;
                    break;
                case 3:
                    _auditLogsParams.AuditType = AuditTypes.NetworkOperations;
                    break;
                default:
                    _auditLogsParams.AuditType = AuditTypes.Any;
                    break;
            }
            // On this tab, the filter's name box holds the description text.
            _auditLogsParams.Description = filterControlAuditLogs.txtName.Text.Trim();
        }
    }
}
