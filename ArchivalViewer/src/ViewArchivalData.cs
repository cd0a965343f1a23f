/*
 * Windows Forms window for browsing archived dispatcher data in three tabs: alert logs, call logs
 * with their recordings, and audit logs. The constructor resolves install paths and default sort
 * settings, then wires every grid, pager, filter button and export icon to its handler, plus a
 * background worker for exports. Each tab keeps its own sort column, sort order and
 * filter-parameter object. The Construct*Params methods copy the filter controls into those
 * objects, turning picked days into whole-day UTC ranges. Resources must load first:
 * PrepateDateTimeFormat reads the resource manager, and the Set*FormatComboBox methods read the
 * dictionaries it fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using DispatcherShared;
using DispatcherUI;

namespace ArchivalViewer
{
    public partial class ViewArchivalData : Form
    {
        #region Variables

        /// <summary>
        /// Column names used to read rows of the alert, call and recording tables and to name grid
        /// columns; alert and call tables share the direction, peer and dispatcher names.
        /// </summary>
        private const string CONST_FORMAT_CSV = "CSV";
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
        private const int m_nMaxNoOfExportCount = 3;
        private const string NotAvailble = "Not Available";

        private ResourceManager _resourceManager = null;
        private Logger _logger;
        private DbLayer _dbLayer;
        private DataTable m_dtRecordingData;
        private DataTable m_dtAlertLogs;

        long m_nCallIndex;
        private String m_strDateFormat;
        private String m_strTimeFormat;
        /// <summary>
        /// Only a placeholder; the constructor sets the page size to 50.
        /// </summary>
        private int _pageSize = 1;
        /// <summary>
        /// Sort state for each tab is copied into the matching filter-parameter object by the
        /// Construct*Params methods; true means descending.
        /// </summary>
        private string _alertLogsSortColumnName;
        private bool _alertLogsSortOrder;
        private string m_strAlertsFilterText = string.Empty;
        private string m_strCallsFilterText = string.Empty;
        /// <summary>
        /// These parameter objects are created once and overwritten field by field on each search,
        /// so the same instance carries the latest filter.
        /// </summary>
        private AlertLogsFilterParams _alertLogsParams = new AlertLogsFilterParams();
        private string _callLogsSortColumnName;
        private bool _callLogsSortOrder;
        private CallLogsFilterParams _callLogsParams = new CallLogsFilterParams();
        private string _auditLogsSortColumnName;
        private bool _auditLogsSortOrder;
        private AuditLogsFilterParams _auditLogsParams = new AuditLogsFilterParams();
        /// <summary>
        /// Per-tab flags, all false at start.
        /// </summary>
        private bool m_bIsAlertLogsPageFiltered = false;
        private bool m_bIsCallLogsPageFiltered = false;
        private bool m_bIsAuditLogsPageFiltered = false;

        //We are using a backup dictionary for keeping track of columns which are currently shown in the DataGridview
        private Dictionary<string,string> tAlertsColumnsToBeReported;
        private Dictionary<string,string> tCallsColumnsToBeReported;
        private Dictionary<string,string> tAuditsColumnsToBeReported;

        /// <summary>
        /// Text holders for column headers, enum display names and call states; all start empty.
        /// </summary>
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
        
        private string m_strReportFileName = string.Empty;
        /// <summary>
        /// Runs exports off the UI thread; the constructor attaches its DoWork, progress and
        /// completion handlers.
        /// </summary>
        private BackgroundWorker m_tExportBackgroundWorker;
        private bool m_bReportingInProgress = false;
        /// <summary>
        /// Created by the constructor in the non-signaled state.
        /// </summary>
        private System.Threading.ManualResetEvent manualEvent = null;
        private int previousCount = 0;
        private SaveFileDialog saveFileDialog1 = new SaveFileDialog();
        private ToolTip toolTipExport = new ToolTip();

        /// <summary>
        /// Folder of the running assembly; the constructor uses its parent as the base for the
        /// console and database folders.
        /// </summary>
        string appRunningPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string dispBaseDirectory = string.Empty;
        string dispInstalledDirectory = string.Empty;
        string resourcesPath = string.Empty;
        string strPostgresPath = string.Empty;

        /// <summary>
        /// Keyed by combo box position: PrepateDateTimeFormat fills keys 0 to 1 for dates and 0 to
        /// 2 for times.
        /// </summary>
        private Dictionary<int,string> m_dictDateFormats;
        private Dictionary<int, string> m_dictTimeFormats;
        private bool isDbStarted;
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlpMain;
        private TabControl tabControlLogs;
        private TabPage tabPageAlertLogs;
        private SplitContainer splitContainer2;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel3;
        private SplitContainer splitContainer4;
        private DataGridView dgvAlertLogs;
        private TabPage tabPageCallLogs;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel2;
        private SplitContainer splitContainer3;
        private DataGridView dgvCallLogs;
        private TableLayoutPanel tlpCallRecordsPanel;
        private DataGridView dgvCallRecordings;
        private TabPage tbPageAuditLogs;
        private SplitContainer splitContainer5;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private SplitContainer splitContainer6;
        private DataGridView dgvAuditLogs;
        private DataGridViewTraversal alertLogsDataGridViewTraversal;
        private FilterControl filterControlAlertLogs;
        private FilterControl filterControlCallLogs;
        private DataGridViewTraversal callLogsDataGridViewTraversal;
        private DataGridViewTraversal auditLogsDataGridViewTraversal;
        private ContextMenuStrip contextMenuStripExportOptions;
        private TableLayoutPanel tblLayoutPanelOpenFile;
        private Label lblArchivalFilePath;
        private TextBox txtArchivalFilePath;
        private Label lblArchivalExportPath;
        private TextBox txtArchivalExportPath;
        private Button btnArchivalBrowseFile;
        private Button btnArchivalExportPathBrowse;
        private Button btnViewArchivalFile;
        private ContextMenuStrip contextMenuStripCallLogs;
        private Label lblArchivalExportType;
        private ComboBox cmbxRecordedFileType;
        private GroupBox gBoxDispatcherInfo;
        private TableLayoutPanel tlpDispatcherInfo;
        private Label lblDispatcherNameHeader;
        private Label lblArchivalFileMdn;
        private Label lblArchivedFileStartDate;
        private Label lblArchivedFileEndDate;
        // Typed without WPF types so that the form loads where WPF is missing (see CreatePlayerHost).
        private Control elementHost1;
        /// <summary>
        /// Declared dynamic, so member calls on the player are bound at run time rather than
        /// checked at compile time.
        /// </summary>
        private dynamic wpfMediaPlayer;
        private FilterControlActivityLogs filterControlAuditLogs;
        private ComboBox cboLanguage;
        private Label lblDateFormat;
        private Label lblTimeFormat;
        private ComboBox cmbxTimeFormat;
        private Label lblLanguage;
        private ComboBox cmbxDateFormat;
        private DispatcherUI.KnCustomLinkButton linkExportPathOpenFolder;
        private TextBox lblStartDate;
        private TextBox lblDispatcherNameDisplay;
        private TextBox lblMDNDisplay;
        private TextBox lblEndDate;
        #endregion

        /// <summary>
        /// Builds the controls, derives the install folders, sets default sort and page size, and
        /// attaches every event handler. Handlers must be attached after InitializeComponent,
        /// because the grids, pagers and filter controls it creates are null before then.
        /// </summary>
        public ViewArchivalData()
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;

            _logger = Logger.Instance;
            _logger.WriteLog(eLogMesssageType.INFO, "Application Initialization Started.....");
            _logger.WriteLog(eLogMesssageType.INFO, "Logger Layer Initialization completed.....");

            // If the assembly runs from C:\App\Viewer, the base becomes C:\App, the console folder
            // C:\App\Dispatch Console UI and the database folder C:\App\pgsql.
            this.dispBaseDirectory = Directory.GetParent(appRunningPath).FullName;
            this.dispInstalledDirectory = Path.Combine(dispBaseDirectory, "Dispatch Console UI");
            this.resourcesPath = SharedProperties.ResourceDirectory;
            this.strPostgresPath = Path.Combine(dispBaseDirectory, "pgsql");
            _dbLayer = DbLayer.DbInstance;

            // Each tab starts sorted by its timestamp column with the order flag set to true, so
            // the newest rows come first.
            _alertLogsSortColumnName = CONST_ALERT_COLUMN_TIMESTAMP;
            _alertLogsSortOrder = true;

            _callLogsSortColumnName = CONST_CALL_COLUMN_TIMESTAMP;
            _callLogsSortOrder = true;

            _auditLogsSortColumnName = "Timestamp";
            _auditLogsSortOrder = true;

            // WorkerReportsProgress must be true, or ReportProgress throws
            // InvalidOperationException and the ProgressChanged handler never runs.
            m_tExportBackgroundWorker = new BackgroundWorker();
            m_tExportBackgroundWorker.DoWork += this.m_tExportBackgroundWorker_DoWork;
            m_tExportBackgroundWorker.RunWorkerCompleted += this.m_tExportBackgroundWorker_RunWorkerCompleted;
            m_tExportBackgroundWorker.ProgressChanged += m_tExportBackgroundWorker_ProgressChanged;
            m_tExportBackgroundWorker.WorkerReportsProgress = true;

            // The next and previous buttons of each tab's pager move through pages of that tab's
            // grid.
            alertLogsDataGridViewTraversal.NextClick += new NextClickDelegate(alertLogsDataGridViewTraversal_NextClick);
            alertLogsDataGridViewTraversal.PreviousClick += new PreviousClickDelegate(alertLogsDataGridViewTraversal_PreviousClick);
            callLogsDataGridViewTraversal.NextClick += new NextClickDelegate(dataGridViewTraversalCallLogs_NextClick);
            callLogsDataGridViewTraversal.PreviousClick += new PreviousClickDelegate(dataGridViewTraversalCallLogs_PreviousClick);
            auditLogsDataGridViewTraversal.NextClick += new NextClickDelegate(auditLogsDataGridViewTraversal_NextClick);
            auditLogsDataGridViewTraversal.PreviousClick += new PreviousClickDelegate(auditLogsDataGridViewTraversal_PreviousClick);

            // Alert and audit grids get formatting, header-click sorting and data-error handlers.
            // The call grid also handles mouse-up, click, double-click and selection change, and
            // the recordings grid handles click, double-click and selection.
            dgvAlertLogs.CellFormatting += new DataGridViewCellFormattingEventHandler(dgvAlertLogs_CellFormatting);
            dgvAlertLogs.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(dgvAlertLogs_ColumnHeaderMouseClick);
            dgvAlertLogs.DataError += new DataGridViewDataErrorEventHandler(dgvAlertLogs_DataError);

            dgvCallLogs.CellFormatting += new DataGridViewCellFormattingEventHandler(dgvCallLogs_CellFormatting);
            dgvCallLogs.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(dgvCallLogs_ColumnHeaderMouseClick);
            dgvCallLogs.MouseUp += new MouseEventHandler(dgvCallLogs_MouseUp);
            dgvCallLogs.CellClick += new DataGridViewCellEventHandler(dgvCallLogs_CellClick);
            dgvCallLogs.CellDoubleClick += new DataGridViewCellEventHandler(dgvCallLogs_CellDoubleClick);
            dgvCallLogs.SelectionChanged += new System.EventHandler(this.dgvCallLogs_SelectionChanged);
            dgvCallLogs.DataError += new DataGridViewDataErrorEventHandler(dgvCallLogs_DataError);
            

            dgvCallRecordings.CellFormatting += new DataGridViewCellFormattingEventHandler(dgvCallRecordings_CellFormatting);
            dgvCallRecordings.CellClick += new DataGridViewCellEventHandler(dgvCallRecordings_CellClick);
            dgvCallRecordings.CellDoubleClick += new DataGridViewCellEventHandler(dgvCallRecordings_CellDoubleClick);
            dgvCallRecordings.SelectionChanged += new System.EventHandler(this.dgvCallRecordings_SelectionChanged);
            dgvCallRecordings.DataError += new DataGridViewDataErrorEventHandler(dgvCallRecordings_DataError);

            dgvAuditLogs.CellFormatting += new DataGridViewCellFormattingEventHandler(dgvAuditLogs_CellFormatting);
            dgvAuditLogs.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(dgvAuditLogs_ColumnHeaderMouseClick);
            dgvAuditLogs.DataError += new DataGridViewDataErrorEventHandler(dgvAuditLogs_DataError);
           

            // Find, export and reset buttons inside each filter control are routed to the form's
            // per-tab handlers.
            filterControlAlertLogs.btnFind.Click += new EventHandler(btnFindAlerts_Click);
            filterControlCallLogs.btnFind.Click += new EventHandler(btnFindCalls_Click);
            filterControlAuditLogs.btnFind.Click += new EventHandler(btnFindAudit_Click);

            filterControlAlertLogs.pbExport.Click += new EventHandler(AlertLogspbExport_Click);
            filterControlCallLogs.pbExport.Click += new EventHandler(CallLogspbExport_Click);
            filterControlAuditLogs.pbExport.Click += new EventHandler(AuditLogspbExport_MouseClick);

            // The type and direction drop-downs of the alert and call filters share one handler;
            // the audit filter's type box is not attached here.
            filterControlAlertLogs.cmbxType.DropDown += new EventHandler(cmbx_DropDown);
            filterControlAlertLogs.cmbxDirection.DropDown += new EventHandler(cmbx_DropDown);
            filterControlCallLogs.cmbxType.DropDown += new EventHandler(cmbx_DropDown);
            filterControlCallLogs.cmbxDirection.DropDown += new EventHandler(cmbx_DropDown);

            // Only the call-log export icon gets the export options context menu.
            filterControlCallLogs.pbExport.ContextMenuStrip = this.contextMenuStripExportOptions;
            filterControlAlertLogs.btnReset.Click += new EventHandler(btnAlertsClearAll_Click);
            filterControlCallLogs.btnReset.Click += new EventHandler(btnCallsClearAll_Click);
            filterControlAuditLogs.btnReset.Click += new EventHandler(btnActivitiesClearAll_Click);

            // Starts non-signaled, so anything that waits on it blocks until Set is called.
            manualEvent = new System.Threading.ManualResetEvent(false);

            dgvCallLogs.AllowUserToResizeColumns = true;
            dgvAlertLogs.AllowUserToResizeColumns = true;
            
            // Starts from the formats currently held in Utility, which the format combo boxes
            // later overwrite.
            m_strDateFormat = Utility.DateFormat;
            m_strTimeFormat = Utility.TimeFormat;
            _pageSize = 50;

            m_dictDateFormats = new Dictionary<int, string>();
            m_dictTimeFormats = new Dictionary<int, string>();
            _logger.WriteLog(eLogMesssageType.INFO, "Application Initialization Completed.....");
        }
        #region Clear All Events
        /// <summary>
        /// Resets every alert filter input to blank or to the first entry and then reruns the alert
        /// search with null sender and event args.
        /// </summary>
        private void btnAlertsClearAll_Click(object sender, EventArgs e)
        {
            filterControlAlertLogs.txtToDate.Text = string.Empty;
            filterControlAlertLogs.txtFromDate.Text = string.Empty;
            filterControlAlertLogs.txtName.Text = string.Empty;
            filterControlAlertLogs.txtMDN.Text = string.Empty;
            filterControlAlertLogs.cmbxDirection.SelectedIndex = 0;
            filterControlAlertLogs.cmbxType.SelectedIndex = 0;
            // Pickers go to their widest range, but a date only filters when its text box has
            // text, so the emptied text boxes already remove the date bounds.
            filterControlAlertLogs.dtpFromDate.Value = filterControlAlertLogs.dtpFromDate.MinDate;
            filterControlAlertLogs.dtpToDate.Value = filterControlAlertLogs.dtpToDate.MaxDate;
            btnFindAlerts_Click(null, null);
        }

        /// <summary>
        /// Same reset as the alert tab, applied to the call filter, followed by a call search.
        /// </summary>
        private void btnCallsClearAll_Click(object sender, EventArgs e)
        {
            filterControlCallLogs.txtToDate.Text = string.Empty;
            filterControlCallLogs.txtFromDate.Text = string.Empty;
            filterControlCallLogs.txtName.Text = string.Empty;
            filterControlCallLogs.txtMDN.Text = string.Empty;
            filterControlCallLogs.cmbxDirection.SelectedIndex = 0;
            filterControlCallLogs.cmbxType.SelectedIndex = 0;
            filterControlCallLogs.dtpFromDate.Value = filterControlCallLogs.dtpFromDate.MinDate;
            filterControlCallLogs.dtpToDate.Value = filterControlCallLogs.dtpToDate.MaxDate;
            btnFindCalls_Click(null, null);
        }

        /// <summary>
        /// The audit filter has no MDN or direction inputs, so only the name, type and date fields
        /// are reset before an audit search.
        /// </summary>
        private void btnActivitiesClearAll_Click(object sender, EventArgs e)
        {
            filterControlAuditLogs.txtToDate.Text = string.Empty;
            filterControlAuditLogs.txtFromDate.Text = string.Empty;
            filterControlAuditLogs.txtName.Text = string.Empty;
            filterControlAuditLogs.cmbxType.SelectedIndex = 0;
            filterControlAuditLogs.dtpFromDate.Value = filterControlAuditLogs.dtpFromDate.MinDate;
            filterControlAuditLogs.dtpToDate.Value = filterControlAuditLogs.dtpToDate.MaxDate;
            btnFindAudit_Click(null, null);
        }
        #endregion

        /// <summary>
        /// Loads the resource file named after the Id of the selected language item; for an Id of
        /// "en" the file is Resources-en.xml inside resourcePath. Any failure, including no
        /// selected language (a null cast result), is logged, shown and ends the process, so the
        /// method returns 0 only on success.
        /// </summary>
        private int LoadResourceManager(string resourcePath)
        {
            _logger.WriteLog(eLogMesssageType.INFO, "Resource loading Started.....");
            try
            {
                string strResourceFile = Path.Combine(resourcePath, "Resources-"+((ComboBoxItem)cboLanguage.SelectedItem).Id+".xml");
                ResourceManager resource = new ResourceManagerExt(strResourceFile);

                this._resourceManager = resource;
            }
            catch (Exception resourceManagerEx)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, "Error While loading Resources. " + resourceManagerEx.ToString());
                // On the first load the manager is still null, so the box shows the exception
                // message with no caption; after an earlier successful load, the previous
                // manager's localized strings are used.
                MessageBox.Show(_resourceManager?.GetString("txtDataTool_ResourceError") ?? resourceManagerEx.Message, _resourceManager?.GetString("txtDataTool_mBox_Header"), MessageBoxButtons.OK);
                // Ends the whole process with exit code -1 instead of returning, so callers never
                // see a failed load.
                Environment.Exit(-1);
            }
            _logger.WriteLog(eLogMesssageType.INFO, "Resource loaded successfully.....");
            return 0;
        }

        /// <summary>
        /// Fills the time-format box from the dictionary, selects the first entry and publishes it
        /// to Utility.TimeFormat.
        /// </summary>
        private void SetTimeFormatComboBox()
        {
            foreach (KeyValuePair<int, string> time in m_dictTimeFormats)
            {
                // Insert at position Key requires Key to be no larger than the current item count;
                // keys 0, 1 and 2 inserted in that order into an empty box satisfy this.
                cmbxTimeFormat.Items.Insert(time.Key, time.Value);
            }
            // With an empty dictionary the box has no items and setting index 0 throws
            // ArgumentOutOfRangeException, so PrepateDateTimeFormat must run first.
            cmbxTimeFormat.SelectedIndex = 0;
            Utility.TimeFormat = (string)cmbxTimeFormat.SelectedItem;
        }

        /// <summary>
        /// Same as the time version: fills the date-format box, selects entry 0 and publishes it to
        /// Utility.DateFormat.
        /// </summary>
        private void SetDateFormatComboBox()
        {
            foreach (KeyValuePair<int, string> date in m_dictDateFormats)
            {
                cmbxDateFormat.Items.Insert(date.Key, date.Value);
            }
            cmbxDateFormat.SelectedIndex = 0;
            Utility.DateFormat = (string)cmbxDateFormat.SelectedItem;
        }

        /// <summary>
        /// Rebuilds both format dictionaries from the current resource manager. Clearing first lets
        /// a language change replace the texts instead of failing on duplicate keys. A null
        /// _resourceManager here throws NullReferenceException, so LoadResourceManager must succeed
        /// before this runs.
        /// </summary>
        private void PrepateDateTimeFormat()
        {
            m_dictDateFormats.Clear();
            m_dictTimeFormats.Clear();

            m_dictDateFormats.Add(0,_resourceManager.GetString("txtSettingsDateFormat0"));
            m_dictDateFormats.Add(1,_resourceManager.GetString("txtSettingsDateFormat1"));

            m_dictTimeFormats.Add(0,_resourceManager.GetString("txtSettingsTimeFormat0"));
            m_dictTimeFormats.Add(1,_resourceManager.GetString("txtSettingsTimeFormat1"));
            // Resource keys are used as they stand.
            m_dictTimeFormats.Add( 2,_resourceManager.GetString("tstSettingsTimeFormat2"));
        }

        /// <summary>
        /// Copies the alert filter controls and the current sort state into _alertLogsParams.
        /// </summary>
        private void ConstructAlertParams()
        {
            _alertLogsParams.SortColumn = this._alertLogsSortColumnName;
            _alertLogsParams.IsDescending = this._alertLogsSortOrder;
            // Name, MDN and both dates are reset on every call, so a field the user has cleared no
            // longer filters.
            _alertLogsParams.Name = string.Empty;
            _alertLogsParams.Mdn = string.Empty;

            _alertLogsParams.FromDate = null;
            _alertLogsParams.ToDate = null;

            // The text box, not the picker, decides whether a bound applies; the picker only
            // supplies the value.
            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtFromDate.Text.Trim()))
            {
                // Local midnight of the picked day converted to UTC; in a zone two hours ahead of
                // UTC this becomes 22:00 UTC on the previous day.
                _alertLogsParams.FromDate = filterControlAlertLogs.dtpFromDate.Value.Date.ToUniversalTime();
            }

            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtToDate.Text.Trim()))
            {
                // The end bound is 23:59:59.999 local time of the picked day, converted to UTC, so
                // the whole last day is included.
                _alertLogsParams.ToDate = filterControlAlertLogs.dtpToDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999).ToUniversalTime();
            }

            // Type index 1 maps to IPA, 2 to one-to-one missed call, 3 to ad hoc group, 4 to
            // pre-arranged group and 5 to broadcast; 0, -1 or any other index means any type.
            if (filterControlAlertLogs.cmbxType.SelectedIndex == 1)
            {
                _alertLogsParams.AlertType = AlertTypes.IpaAlert;
            }
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 2)
            {
                _alertLogsParams.AlertType = AlertTypes.OneToOneMissedCallAlert;
            }
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 3)
            {
                _alertLogsParams.AlertType = AlertTypes.AdhocGroupMissedCall;
            }
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 4)
            {
                _alertLogsParams.AlertType = AlertTypes.PreArrangedGroupMissedCallAlert;
            }
            else if (filterControlAlertLogs.cmbxType.SelectedIndex == 5)
            {
                _alertLogsParams.AlertType = AlertTypes.BroadcastMissedCallAlert;
            }
            else
            {
                _alertLogsParams.AlertType = AlertTypes.Any;
            }

            // Direction index 1 is incoming and 2 is outgoing; any other index, including 0 and
            // -1, means any direction.
            if (filterControlAlertLogs.cmbxDirection.SelectedIndex == 1)
            {
                _alertLogsParams.Direction = Direction.Incoming;
            }
            else if (filterControlAlertLogs.cmbxDirection.SelectedIndex == 2)
            {
                _alertLogsParams.Direction = Direction.Outgoing;
            }
            else
            {
                _alertLogsParams.Direction = Direction.Any;
            }

            // Name and MDN are trimmed; whitespace-only input leaves them empty, the value set
            // above.
            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtName.Text.Trim()))
            {
                _alertLogsParams.Name = filterControlAlertLogs.txtName.Text.Trim();
            }

            if (!string.IsNullOrEmpty(filterControlAlertLogs.txtMDN.Text.Trim()))
            {
                _alertLogsParams.Mdn = filterControlAlertLogs.txtMDN.Text.Trim();
            }
        }

        /// <summary>
        /// Copies the call filter controls and current sort state into _callLogsParams, with the
        /// same reset-then-fill pattern and whole-day UTC date range as the alert version.
        /// </summary>
        private void ConstructCallParams()
        {
            _callLogsParams.SortColumn = this._callLogsSortColumnName;
            _callLogsParams.IsDescending = this._callLogsSortOrder;
            _callLogsParams.Name = string.Empty;
            _callLogsParams.Mdn = string.Empty;

            _callLogsParams.FromDate = null;
            _callLogsParams.ToDate = null;

            if (!string.IsNullOrEmpty(filterControlCallLogs.txtFromDate.Text.Trim()))
            {
                _callLogsParams.FromDate = filterControlCallLogs.dtpFromDate.Value.Date.ToUniversalTime();
            }

            if (!string.IsNullOrEmpty(filterControlCallLogs.txtToDate.Text.Trim()))
            {
                _callLogsParams.ToDate = filterControlCallLogs.dtpToDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999).ToUniversalTime();
            }

            // Call type index 1 is one-to-one, 2 ad hoc, 3 pre-arranged and 4 broadcast. This
            // order differs from the alert type mapping, where 2 is one-to-one and 3 is ad hoc.
            // Any other index means any type.
            if (filterControlCallLogs.cmbxType.SelectedIndex == 1)
            {
                _callLogsParams.CallType = CallTypes.OneToOneCall;
            }
            else if (filterControlCallLogs.cmbxType.SelectedIndex == 2)
            {
                _callLogsParams.CallType = CallTypes.AdhocCall;
            }
            else if (filterControlCallLogs.cmbxType.SelectedIndex == 3)
            {
                _callLogsParams.CallType = CallTypes.PreArrangedCall;
            }
            else if (filterControlCallLogs.cmbxType.SelectedIndex == 4)
            {
                _callLogsParams.CallType = CallTypes.BroadcastCall;
            }            else
            {
                _callLogsParams.CallType = CallTypes.Any;
            }

            // Same direction mapping as alerts: 1 incoming, 2 outgoing, otherwise any.
            if (filterControlCallLogs.cmbxDirection.SelectedIndex == 1)
            {
                _callLogsParams.Direction = Direction.Incoming;
            }
            else if (filterControlCallLogs.cmbxDirection.SelectedIndex == 2)
            {
                _callLogsParams.Direction = Direction.Outgoing;
            }
            else
            {
                _callLogsParams.Direction = Direction.Any;
            }

            if (!string.IsNullOrEmpty(filterControlCallLogs.txtName.Text.Trim()))
            {
                _callLogsParams.Name = filterControlCallLogs.txtName.Text.Trim();
            }

            if (!string.IsNullOrEmpty(filterControlCallLogs.txtMDN.Text.Trim()))
            {
                _callLogsParams.Mdn = filterControlCallLogs.txtMDN.Text.Trim();
            }
        }
        /// <summary>
        /// Copies the audit filter controls and sort state into _auditLogsParams. The MDN is always
        /// left empty, and the name box's trimmed text becomes the description filter.
        /// </summary>
        private void ConstructAuditParams()
        {
            _auditLogsParams.SortColumn = this._auditLogsSortColumnName;
            _auditLogsParams.IsDescending = this._auditLogsSortOrder;
            _auditLogsParams.Description = string.Empty;
            _auditLogsParams.Mdn = string.Empty;

            _auditLogsParams.FromDate = null;
            _auditLogsParams.ToDate = null;

            // Same whole-day UTC range rule as the other tabs: start of the from-day and last
            // millisecond of the to-day, each only when its text box has text.
            if (!string.IsNullOrEmpty(filterControlAuditLogs.txtFromDate.Text.Trim()))
            {
                _auditLogsParams.FromDate = filterControlAuditLogs.dtpFromDate.Value.Date.ToUniversalTime();
            }

            if (!string.IsNullOrEmpty(filterControlAuditLogs.txtToDate.Text.Trim()))
            {
                _auditLogsParams.ToDate = filterControlAuditLogs.dtpToDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999).ToUniversalTime();
            }

            // Audit type index 1 is dispatcher, 2 server and 3 network operations; any other index
            // means any type.
            if (filterControlAuditLogs.cmbxType.SelectedIndex == 1)
            {
                _auditLogsParams.AuditType = AuditTypes.DispatcherOperation;
            }
            else if (filterControlAuditLogs.cmbxType.SelectedIndex == 2)
            {
                _auditLogsParams.AuditType = AuditTypes.ServerOperation;
            }
            else if (filterControlAuditLogs.cmbxType.SelectedIndex == 3)
            {
                _auditLogsParams.AuditType = AuditTypes.NetworkOperations;
            }
            else
            {
                _auditLogsParams.AuditType = AuditTypes.Any;
            }

            if (!string.IsNullOrEmpty(filterControlAuditLogs.txtName.Text.Trim()))
            {
                _auditLogsParams.Description = filterControlAuditLogs.txtName.Text.Trim();
            }
        }
    }
    
}
