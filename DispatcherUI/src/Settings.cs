/*
 * Keeps the state of a dockable settings form (a DockContent from the WinForms docking library):
 * input results, validation error flags, value bounds, tone and device lists, and the
 * designer-created controls. The constructor builds the controls, resets the flags, sets the alert
 * bounds and wires a 10-second System.Timers.Timer whose Elapsed handler re-enables the
 * device-refresh button on the UI thread and then stops the timer. SetResourceManager must be
 * called after construction: it stores the resource manager, module loader and UI interface before
 * FillSettingsForm runs, so the form is only populated once those dependencies are in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using CommonInterfaceInfrastructure;
using DravaVel;
using ModuleLoader;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    public partial class Settings : DockContent
    {
        /// <summary>
        /// Set by SetResourceManager and null until then.
        /// </summary>
        private global::System.Resources.ResourceManager m_resourceManager;
        private IModuleLoader m_intfModuleLoader;

        /// <summary>
        /// The ref modifiers let the caller pass its own variables, but the method only reads them
        /// and copies the references into fields. It returns 0 whenever FillSettingsForm completes
        /// without throwing.
        /// </summary>
        public int SetResourceManager(ref global::System.Resources.ResourceManager tResourceManager, ref IModuleLoader tModuleLoader, IUIInterface tUIInterface)
        {
            // These three assignments come before FillSettingsForm, so anything that call reads
            // from these fields sees the new values rather than null.
            m_resourceManager = tResourceManager;
            m_intfModuleLoader = tModuleLoader;
            _uiInterface = tUIInterface;
            FillSettingsForm();
            return 0;
        }

        /// <summary>
        /// Both panel lists start empty here.
        /// </summary>
        List<CollapsablePanel> _panelList = new List<CollapsablePanel>();
        List<CollapsablePanel> _mappanelList = new List<CollapsablePanel>();

        /// <summary>
        /// Int-to-int maps that start empty; nothing in this constructor fills them.
        /// </summary>
        Dictionary<int, int> m_dictArchivalIntervals = new Dictionary<int, int>();
        Dictionary<int, int> m_dictBackupIntervals = new Dictionary<int, int>();
        Dictionary<int, int> m_dictReportIntervals = new Dictionary<int, int>();

        /// <summary>
        /// Default folder name string, kept as a field so other members can combine it with a
        /// chosen path.
        /// </summary>
        string _backupFolderName = "DispatcherFullBackup";


        /// <summary>
        /// Alert-expiry working state: the current combo index starts at 0 and the previous one at
        /// -1 (set in the constructor), so the two differ before any selection is made.
        /// </summary>
        string  m_nAlertExpiry;
        int     m_nCmbxAlertExpiryCurrentIndex;
        int     m_nCmbxAlertExpiryPreviousIndex;
        int     m_nResultAlertExpiry;
        int     m_nResultBackupInterval;
        int     m_nResultPerststanceInterval;
        int     m_nResultDateFormat;
        int     m_nResultTimeFormat;
        int     m_nResultAutoRecording;
        int     m_nResultApplicationFont;
        int     m_nResultHeaderFont;
        int     m_nResultBackupTime;
        /// <summary>
        /// Inclusive bounds set in the constructor: duration 20 to 3600 and frequency 15 to 900.
        /// For example, a frequency of 10 is below the minimum of 15 and lies outside the range.
        /// </summary>
        int     m_nAlertDurationMin;
        int     m_nAlertDurationMax;
        int     m_nAlertFrequencyMin;
        int     m_nAlertFrequencyMax;
        double  m_dResult;
        long    m_nResult;

        /// <summary>
        /// Both strings start as "" in the constructor so that text can be appended to them without
        /// a null check.
        /// </summary>
        string  m_strUpdatedParams;
        string  m_strFailedParams;

        Dictionary<int, string> m_dictDateFormats;
        Dictionary<int, string> m_dictTimeFormats;
        /// <summary>
        /// Shared FontConverter instance, created once with the form instead of on each conversion
        /// between Font and string.
        /// </summary>
        FontConverter m_fcFontConverter = new FontConverter();

        /// <summary>
        /// Per-section validation flags; the constructor sets these three to false.
        /// </summary>
        bool m_bIsErrorFoundAlertExpiry;
        bool m_bIsErrorFoundBackupInterval;
        bool m_bIsErrorFoundPersistance;
        /// <summary>
        /// Initial backup-space threshold of 1000 used as a minimum; the shown code does not show
        /// what unit it is in.
        /// </summary>
        private int _minBackUpSpace = 1000;

        /// <summary>
        /// Both flags start false.
        /// </summary>
        bool _isMapColorValueNeededEnabled = false;
        bool _isDefaultColorValueNeededEnabled = false;
        private Image m_imgFontIcon;
        private string m_strMsgBoxTextConfirmReset;
        private string m_strMsgBoxCaptionConfirmReset;
        private IUIInterface _uiInterface;
        private Font m_tDefaultFont;
        private string m_strMsgBoxTextConfirmRestore;
        private string m_strMsgBoxCaptionConfirmRestore;

        Image _panelCollapsed;
        Image _panelExpanded;
        Image _panelErrorIndicator;

        int	   m_nResultReportTime;
        int	   m_nResultReportInterval;
        int	   m_nResultReportFormat;
        int    m_nResultGpsExpiry;
        int    m_nResultShowException;

        /// <summary>
        /// Further validation flags. The constructor explicitly resets the GPS, report-interval,
        /// backup-path and backup-space flags to false. The export-path flag keeps the bool
        /// default, which is also false.
        /// </summary>
        bool   m_bIsErrorFoundGpsExpiry;
        bool   m_bIsErrorFoundReportInterval;
        bool   m_bIsErrorFoundBackupPath;
        bool   m_bIsErrorFoundExportPath;
        bool   m_bIsErrorFoundBackupSpace;
        int    m_nResultBackupSpace;
        int    m_nResultBackupPath;
        int    m_nResultSceduledReportType;
        int    m_nResultEnableLogBackup;
        int    m_nResultLogLevel;
        int    m_nResultLogBackup;
        /// <summary>
        /// These start at -2 rather than the int default of 0, so they differ both from 0 and from
        /// -1 until a real result is stored.
        /// </summary>
        int    _resultAudioInput = -2;
        int    _resultAudioOutput = -2;
        int    _resultHIDPTT = -2;
        int    _resultEnableTones;
        /// <summary>
        /// Starts empty; it is separate from _pttDevices, which also starts empty.
        /// </summary>
        List<HIDDeviceInfo> _hidDeviceInfoList = new List<HIDDeviceInfo>();
        string _currentLang = String.Empty;

        AudioDeviceInfo _currentInputDevice;
        AudioDeviceInfo _currentOutPutDevice;
        HIDDeviceInfo _currentPTTDevice;

        /// <summary>
        /// Set up in the constructor: its Elapsed handler is attached and its Interval is set to
        /// 10000 milliseconds (10 seconds).
        /// </summary>
        System.Timers.Timer _deviceRefreshTimer = new System.Timers.Timer();
        bool _sendDeviceNotification;
        bool _assiginingDataSource;

        /// <summary>
        /// Tone identifier lists grouped by category, each starting empty.
        /// </summary>
        List<int> _callTonesList = new List<int>();
        List<int> _otherTonesList = new List<int>();
        List<int> _ipaTonesList = new List<int>();
        List<int> _missCallAlertList = new List<int>();
        List<int> _allTonesList = new List<int>();
        bool _stopTonePlayOnSelectIndex;

        List<string> _ipaToneNameList = new List<string>();
        List<string> _mcaToneNamelist = new List<string>();

        Image _tonePreviewIconUp;
        Image _tonePreviewIconDown;
        Image _tonePreviewIconHover;
        Image _tonePreviewIconDisable;

        EULA _eula;

        List<HIDDeviceInfo> _pttDevices = new List<HIDDeviceInfo>();
        private FeatureInfo _featureInfo;
        private List<string> m_PTTDeviceList = new List<string>();

        long _clientCapabilities;

        /// <summary>
        /// Counters that start at 0.
        /// </summary>
        int _totalColorSettings = 0;
        int _totalDefaultColorSettings = 0;

        /// <summary>
        /// On-demand defaults in seconds-style magnitudes with their inclusive bounds: interval 60
        /// to 3600 and duration 60 to 86400. Each default lies inside its range: 300 is between 60
        /// and 3600, and 3600 is between 60 and 86400.
        /// </summary>
        int m_nOndemandDefaultInterval = 300;
        int m_nOndemandDefaultDuration = 3600;
        int m_nOndemandMinDuration = 60;
        int m_nOndemandMaxDuration = 86400;
        int m_nOndemandMinInterval = 60;
        int m_nOndemandMaxInterval = 3600;

        int m_nResultExportRecordPath;
        int m_nResultExportRecordType;
        DisplayAlertType displayAlertType;
        int m_nResultDisplayAlertType;
        private string strIPAMCANone;
        int m_nTonesOnCall;
        int m_nToastMsgEnable;
        int m_bAlertReminderEnabled;
        int m_nAlertReminderDuration;
        int m_nAlertReminderFrequency;
        int m_nAlertReminderRepeatCount;

        /// <summary>
        /// Tooltip instance created with the form rather than by the designer.
        /// </summary>
        System.Windows.Forms.ToolTip tooltipGlobalButtons = new System.Windows.Forms.ToolTip();

        /// <summary>
        /// Parameter key strings for the backup path and the backup space.
        /// </summary>
        private string DefaultBackUpPathParam = "TARGETBACKUPDIRECTORY";
        private string DefaultBackUpSpaceParam = "BACKUP_SPACE";

        private Dictionary<MapColorSettingsError, string> _mapColorSettingsErrors;

        private IContainer components;
        private System.Windows.Forms.ToolTip toolTipRefresh;
        private TableLayoutPanel tblLayoutPanelAction;
        private Button btnReset;
        private Button btnApply;
        private Button btnResetToDefault;
        private Panel pnlAction;
        private FontDialog fontDialogApplicationFont;
        private ErrorProvider errorProviderSettings;
        private TabControl tabControlSettings;
        private TabPage tabPageGlobalSettings;
        private Panel pnlAbout;
        private KnCustomLinkButton lnkLblEula;
        private Label lblCopyright;
        private Panel pnlAboutSettings;
        private Label lblAboutSettings;
        private Button btnAboutToggller;
        private PictureBox picBoxAboutErrorProvider;
        private Panel pnlTonePreference;
        private CheckBox chkEnableCallTones;
        private CheckBox chkEnableOtherTones;
        private Panel pnlTonesSettings;
        private Label lblTonesPreference;
        private Button btnTonePreferenceToggler;
        private PictureBox pictureBox1;
        private Panel pnlDevicePreference;
        private Button btnRefreshDeviceInfo;
        private ComboBox cmbHIDDevice;
        private ComboBox cmbOutput;
        private ComboBox cmbInput;
        private Label lblHIDDevice;
        private Label lblOutputDevice;
        private Label lblInputDevice;
        private Panel pnlDevicePreferenceSettings;
        private Label lblDevicePreference;
        private Button btnDevicePreferenceToggller;
        private PictureBox pictureDevicePreferences;
        private Panel pnlReport;
        private KnCustomLinkButton linkLabelReportPath;
        private ComboBox cboScheduledReportType;
        private Label lblScheduledReportType;
        private ComboBox cboReportingTime;
        private Label lblReportPathLiteral;
        private Label lblReportingTime;
        private ComboBox cboReportFormat;
        private Label lblReportFormat;
        private ComboBox cboReportInterval;
        private Label lblReportInterval;
        private Panel pnlReportSettings;
        private Label lblReportSettings;
        private Button btnReportSettingsToggler;
        private PictureBox picBoxReportErrorProvider;
        private Panel pnlGps;
        private NumericUpDown nudGpsExpiry;
        private Label lblGpsExpiry;
        private Panel pnlGpsSettings;
        private Label lblGpsSettings;
        private Button btnGpsSettingsToggler;
        private PictureBox picBoxGpsErrorProvider;
        private Panel pnlApplication;
        private KnCustomLinkButton lnkLblFeatureInfo;
        private ComboBox cboLanguageSelection;
        private Label lblLanguage;
        private ComboBox cboLogBackupMode;
        private Label lblLogBackupMode;
        private CheckBox chkShowException;
        private PictureBox pictureBoxApplicationFont;
        private PictureBox pictureBoxHeaderFont;
        private TextBox txtHeaderFont;
        private Label lblHeaderFontFamily;
        private TextBox txtApplicationFont;
        private Label lblApplicationFontFamily;
        private Panel pnlApplicationSettings;
        private Label lblApplicationSettings;
        private Button btnApplicationSettingsToggler;
        private PictureBox picBoxApplicationErrorProvider;
        private Panel pnlRecordingSettings;
        private Label lblRecordingSettings;
        private Button btnRecordingSettingsToggler;
        private PictureBox picBoxRecordingErrorProvider;
        private Panel pnlDateTime;
        private ComboBox cmbxTimeFormat;
        private Label lblTimeFormat;
        private ComboBox cmbxDateFormat;
        private Label lblDateFormat;
        private Panel pnlDateTimeSettings;
        private Label lblDateTimeSettings;
        private Button btnDateTimeSettingsToggler;
        private PictureBox picBoxDateTimeErrorProvider;
        private Panel pnlBackupArchival;
        private Panel pnlBackupArchivalSettings;
        private Label lblBackupSettings;
        private Button btnBackupSettingsToggler;
        private PictureBox picBoxBackupErrorProvider;
        private Panel pnlAlerts;
        private NumericUpDown nudAlertExpiry;
        private Label lblAlertExpiry;
        private Panel pnlAlertSettings;
        private Label llbAlertSettings;
        private Button btnAlertSettingsToggler;
        private PictureBox picBoxAlertErrorProvider;
        private TabPage tbpMapSettings;
        private Panel pnlMapColor;
        private Panel pnlMapColorSettings;
        private Label lblMapColorTab;
        private Button btnMapColorToggler;
        private PictureBox pbxMapColorSettings;
        private ContextMenuStrip contextMenuMapColor;
        private ToolStripMenuItem SetToDefaultToolStripMenuItem;
        private ToolStripMenuItem SetAllToDefaultToolStripMenuItem;
        private ErrorProvider errorProviderMap;
        private DataGridView dgvDefaultColors;
        private DataGridView dgMapColor;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer splitContainer_GroupColor;
        private Label lblDefaultColor;
        private Label lblGroupColor;
        private Button btnMissCallTonePreview;
        private Button btnIPATonePreview;
        private ComboBox cmbxIPATone;
        private Label lblMissCallTone;
        private ComboBox cmbxMissCallTone;
        private Label lblIPATone;
        private Panel pnlOnDemand;
        private Panel pnlOnDemandSettings;
        private Button btnOnDemandExpandCollapse;
        private Label lblOnDemandTitle;
        private PictureBox pbOnDemandIcon;
        private TableLayoutPanel tlpOnDemandSetting;
        private ErrorProvider epOndemandInterval;
        private Label lblOnDemandInterval;
        private Label lblOnDemandDuration;
        private Label lblIntervalBoundaries;
        private Label lblDurationBoundaries;
        private ErrorProvider epOndemandDuraion;
        private MaskedTextBox txtFrequency;
        private MaskedTextBox txtDuration;
        private Panel pnlRecording;
        private TableLayoutPanel tlpRecordingMain;
        private TableLayoutPanel tlpRecordingType;
        private TableLayoutPanel tlpRecordingsPlayType;
        private TableLayoutPanel tlpRecordingsBrowse;
        private Label lblAutoRecording;
        private ComboBox cmbxAutoRecording;
        private Label lblExportFileType;
        private ComboBox cmbxRecordedFileType;
        private Label lblExportPath;
        private TextBox txtExportRecordPath;
        private Button btnExportRecordedFile;
        private Label lblAlertExpiryBoundaries;
        private Label lblGPSExpiryBoundaries;
        private CheckBox chkMCA;
        private CheckBox chkIPA;
        private Label lblDisplayAlerts;
        private KnCustomLinkButton linkLabelrecodingfolder;
        private CheckBox chkEnableSelectionTones;
        private CheckBox chkEnableToastMsg;
        private NumericUpDown nudAlertRemDuration;
        private CheckBox chkAlertRem;
        private Label lblAlertRemDuration;
        private Label lblAlertRemDurationMinMax;
        private Label lblAlertRemFrequency;
        private NumericUpDown nudAlertRemFrequency;
        private Label lblAlertFreqDurationMinMax;
        private Label lblAlertRemRepeatCount;
        private ComboBox cmbxALertRepeatCount;
        private TableLayoutPanel tlpBackupArchivalSettings;
        private TableLayoutPanel tlpBackupAtchivalControls;
        private Label lblBackupInterval;
        private KnCustomLinkButton linkLabelBackupFolder;
        private Button btnBrowseBackupPath;
        private TextBox txtTargetBackupSpace;
        private Label lblBackupTime;
        private Label lblBackupPath;
        private TextBox txtBackupPath;
        private Label lblTargetBackupSpace;
        private ComboBox cmbxBackupTime;
        private ComboBox cmbxBackupInterval;
        private Panel pnlImpMsgContent;
        private TextBox txtImpMsgContent;
        private Button btnLcmsUpgrade;
        private Panel pnlImpMsgHdr;
        private Button btnImpMsgSettingsToggler;
        private Label llbImpMsgSettings;
        private PictureBox pBoxImpMsgErrProvider;
        private ComboBox cboLogLevel;
        private Label lblLogLevel;
        private Button btnLCMSMoreInfo;

        /// <summary>
        /// Builds the controls, then sets the initial values that the settings logic compares
        /// against.
        /// </summary>
        public Settings()
        {
            // Must run first, because every following line uses a designer-created control; before
            // this call those fields are null.
            InitializeComponent();
            // In virtual mode the grids ask for each cell value through the CellValueNeeded event
            // instead of storing the values themselves.
            dgMapColor.VirtualMode = true;
            dgvDefaultColors.VirtualMode = true;
            m_strUpdatedParams = "";
            m_strFailedParams = "";
            m_nCmbxAlertExpiryCurrentIndex = 0;
            // Starting the previous index at -1 while the current index is 0 means the first
            // comparison between them always sees a change.
            m_nCmbxAlertExpiryPreviousIndex = -1;
            m_bIsErrorFoundAlertExpiry = false;
            m_bIsErrorFoundPersistance = false;
            m_bIsErrorFoundBackupInterval = false;
            m_bIsErrorFoundGpsExpiry = false;
            m_bIsErrorFoundReportInterval = false;
            m_bIsErrorFoundBackupPath = false;
            m_bIsErrorFoundBackupSpace = false;
            m_dictDateFormats = new Dictionary<int, string>();
            m_dictTimeFormats = new Dictionary<int, string>();
            m_strMsgBoxTextConfirmReset = "";
            m_strMsgBoxCaptionConfirmReset = "";
            // Alert reminder bounds: duration 20 to 3600 and frequency 15 to 900.
            m_nAlertDurationMin = 20;
            m_nAlertDurationMax = 3600;
            m_nAlertFrequencyMin = 15;
            m_nAlertFrequencyMax = 900;
            // Captures the font the designer assigned to nudAlertExpiry, so it must come after
            // InitializeComponent.
            m_tDefaultFont = nudAlertExpiry.Font;
            // The handler is attached and the interval set here, but the timer is not enabled
            // here.
            _deviceRefreshTimer.Elapsed += _deviceRefreshTimer_Elapsed;
            _deviceRefreshTimer.Interval = 10000;
            // Pressing Enter on the form activates btnApply as if it had been clicked.
            this.AcceptButton = btnApply;
            // The error icon stays steady instead of flashing when an error is set.
            errorProviderSettings.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>
        /// Runs when the 10-second timer elapses, on a thread-pool thread unless a
        /// SynchronizingObject is set, so it cannot touch controls directly.
        /// </summary>
        private void _deviceRefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            // Invoke marshals the lambda onto the thread that owns the form's handle and blocks
            // until it finishes, because setting Enabled on a control from another thread is a
            // cross-thread call that WinForms rejects.
            this.Invoke(new System.Windows.Forms.MethodInvoker(() => btnRefreshDeviceInfo.Enabled = true));
            // AutoReset defaults to true, so without Stop the handler would run again every 10
            // seconds; stopping here makes each start of the timer re-enable the button once.
            _deviceRefreshTimer.Stop();

        }

    }
}
