/*
 * Runs a WPF window that builds local reports for four kinds of records (alerts, audits, calls and
 * locations) and shows a contact's tracked positions on a scripted web map. On load it reads the
 * map address from another executable's config, starts the browser navigation, loads localized
 * strings, and builds one ReportParameter list per report kind. Each list holds header texts,
 * "T"/"F" hidden flags and a title. Generating a report sets every hidden flag to "T", then sets
 * it back to "F" for each column the user kept, points the viewer at a themed template and binds
 * data from the Reports object. Map work goes through InvokeScript calls into page functions,
 * which start only after DocumentCompleted confirms the page title; timers mark a load as failed
 * after 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using DispatcherShared;
using Microsoft.Reporting.WinForms;
using ReportEngine;
using ReportsCommonInterfaceInfrastructure;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Timers;

namespace DispatchReportViewer
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust"), ComVisible(true)]
    public partial class MainWindow : IMapControlInteractable
    {
        #region Declaration
        /// <summary>
        /// Data access object created in Window_Loaded. It supplies report data sets, contact lists
        /// and tracked locations, and receives the localized resource strings through SetLiterals.
        /// </summary>
        private Reports report;
        /// <summary>
        /// Holds one parameter list per report kind, rebuilt by the Prepare*Params methods.
        /// btnGenerateReport_Click edits the flag values of these ReportParameter objects in place,
        /// and the Show*Report methods pass the whole list to the viewer.
        /// </summary>
        private List<ReportParameter> _location_paramList;
        private List<ReportParameter> _audit_paramList;
        private List<ReportParameter> _call_paramList;
        private List<ReportParameter> _alert_paramList;
        /// <summary>
        /// Header texts are filled from the resource manager in PopulateParams. The matching
        /// *_hidden fields start as "F" and only seed the first parameter values, because every
        /// generation overwrites the hidden values.
        /// </summary>
        private String _params_alert_type_header;
        private String _params_alert_direction_header;
        private String _params_alert_name_header;
        private String _params_alert_mdn_header;
        private String _params_alert_status_header;
        private String _params_alert_time_header;
        private String _params_alert_type_hidden;
        private String _params_alert_direction_hidden;
        private String _params_alert_name_hidden;
        /// <summary>
        /// Feeds the parameter named alert_mnd_hidden. The alert column list uses the same spelling
        /// as its ColumnId, so the two must change together.
        /// </summary>
        private String _params_alert_mnd_hidden;
        private String _params_alert_status_hidden;
        private String _params_alert_time_hidden;
        private String _params_alert_header;
        private String _params_call_direction_header;
        private String _params_call_duration_header;
        private String _params_call_mdn_header;
        private String _params_call_name_header;
        private String _params_call_recordingAvailability_header;
        private String _params_call_time_header;
        private String _params_call_type_header;
        private String _params_call_direction_hidden;
        private String _params_call_duration_hidden;
        private String _params_call_mdn_hidden;
        private String _params_call_name_hidden;
        /// <summary>
        /// Feeds the call_recordingAvailability_hidden parameter. The field name differs, but the
        /// parameter name and the column id match each other.
        /// </summary>
        private String _params_call_call_recordingAvailability_hidden;
        private String _params_call_time_hidden;
        private String _params_call_type_hidden;
        private String _params_call_header;
        private String _params_location_name_header;
        private String _params_location_mdn_header;
        private String _params_location_presenceStatus_header;
        private String _params_location_latitude_header;
        private String _params_location_longitude_header;
        private String _params_location_time_header;
        private String _params_location_name_hidden;
        private String _params_location_mdn_hidden;
        private String _params_location_presenceStatus_hidden;
        private String _params_location_latitude_hidden;
        private String _params_location_longitude_hidden;
        private String _params_location_time_hidden;
        private String _params_location_header;
        private String _params_audit_actionName_header;
        private String _params_audit_message_header;
        private String _params_audit_time_header;
        private String _params_audit_actionName_hidden;
        private String _params_audit_message_hidden;
        private String _params_audit_time_hidden;
        private String _params_audit_header;
        /// <summary>
        /// Set by LoadResourceManager. Every label, combo text and report header is read through
        /// it, so it must exist before the other setup calls in Window_Loaded.
        /// </summary>
        private System.Resources.ResourceManager m_resourceVariables;
        private String resourcesPath;
        /// <summary>
        /// Column pickers for each report kind; the selected list decides which columns the report
        /// shows. At load the GetSelected* methods put every column in the selected list and the
        /// available lists stay empty. btnAdd_Click and btnRemove_Click move items between the two
        /// lists of a pair.
        /// </summary>
        private List<ListItem> _selectedAlertColumns = new List<ListItem>();
        private List<ListItem> _availableAlertColumns = new List<ListItem>();
        private List<ListItem> _selectedAuditColumns = new List<ListItem>();
        private List<ListItem> _availableAuditColumns = new List<ListItem>();
        private List<ListItem> _selectedLocationColumns = new List<ListItem>();
        private List<ListItem> _availableLocationColumns = new List<ListItem>();
        private List<ListItem> _selectedCallColumns = new List<ListItem>();
        private List<ListItem> _availableCallColumns = new List<ListItem>();
        private string Language = "";

        private const String Key = "<encryption-key>";
        private const String Saltkey = "<salt>";
        private const int MapStyleLength = 6;
        private const int MapParamsMaxLength = 5;
        private const int MapParamsMinLength = 2;
        /// <summary>
        /// App settings keys for the map configuration.
        /// </summary>
        private const String MapUriKey = "map_uri";
        private const String MapClientIdKey = "map_clientId";
        private const String MapIsCommercialKey = "map_isCommercial";
        /// <summary>
        /// Lower bound of the allowed report window: midnight seven days before the window opened.
        /// SetStartAndEndDate recomputes both bounds, and btnGenerateReport_Click rejects picked
        /// dates outside them.
        /// </summary>
        private DateTime _displayDate_Start = DateTime.Now.AddDays(-7).Date;
        private DateTime _displayDate_End = DateTime.Now.Date;
        /// <summary>
        /// Last tracked contact. It is replaced on each tracking request and read back when the
        /// route JSON is built.
        /// </summary>
        private TrackContact _trackContact = new TrackContact();
        /// <summary>
        /// When true, Window_Loaded makes the TrackContacts panel visible.
        /// </summary>
        private bool _hideContactTracking = true;
        private String _mapUri = String.Empty;
        private String _mapClientId = String.Empty;
        private String _mapIsCommercial = "1";
        /// <summary>
        /// Interval, in milliseconds, for both load timers.
        /// </summary>
        private const int _mapLoadExpiry = 30000; //30 secs
        /// <summary>
        /// WebBrowser_DocumentCompleted compares the loaded page title with this text, ignoring
        /// case, to decide whether the map page itself loaded.
        /// </summary>
        public const string strDocumentTile = "PoC Dispatcher Map Service";
        public const string strMapLoadErr = "Internet Explorer cannot display the webpage";

        /// <summary>
        /// Passed to page script by SetEnableLicense as the lowercase text "true" or "false".
        /// </summary>
        bool _isLicensed = true;
        /// <summary>
        /// Filled by PopulateContactNames and refreshed by btnTrackRefreshContacts_Click, which
        /// also rebuild the contact combo from it.
        /// </summary>
        List<ContactNames> _contactList = new List<ContactNames>();

        #endregion

        public MainWindow()
        {
            InitializeComponent();
            // The serializer created here is shared by the JSON builders for tracked routes and
            // for the map text and image settings.
            _jsonCreator = new JavaScriptSerializer();
        }

        #region Map methods

        /// <summary>
        /// Method to read the configuration for map url
        /// </summary>
        private void GetMapConfiguration()
        {
            // OpenExeConfiguration with a path opens that path plus ".config", so this reads
            // DispatcherUI.exe.config from the folder holding this assembly, not the viewer's own
            // config. A missing key makes the indexer return null, and the .Value access then
            // throws. Window_Loaded catches that, shows the message and skips the rest of its
            // setup.
            var assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var configPath = Path.Combine(assemblyFolder, "DispatcherUI.exe");
            var config = ConfigurationManager.OpenExeConfiguration(configPath);
            var settings = config.AppSettings.Settings;
            _mapUri = settings[MapUriKey].Value;
            _mapClientId = settings[MapClientIdKey].Value;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates the resource manager used for all localized text. It returns 0 on success, or -1
        /// if construction throws, so a failure is not raised as an exception.
        /// </summary>
        private int LoadResourceManager()
        {
            try
            {
                string resourcePath = SharedProperties.ResourcePath;
                m_resourceVariables = new ResourceManagerExt();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Initializing all Param visibility
        /// </summary>
        private void PopulateParams()
        {
            // Must run after LoadResourceManager and before PrepareParams and the GetSelected*
            // methods, which copy these header strings into report parameters and list items.
            // Several headers share keys: txtGenericPhoneId serves the alert, call and location
            // phone columns, and txtGenericTime serves the call and location time columns.
            _params_alert_type_header = m_resourceVariables.GetString("txtAlertTypeHeader");
            _params_alert_direction_header = m_resourceVariables.GetString("txtAlertDirectionHeader");
            _params_alert_name_header = m_resourceVariables.GetString("txtAlertNameHeader");
            _params_alert_mdn_header = m_resourceVariables.GetString("txtGenericPhoneId");
            _params_alert_status_header = m_resourceVariables.GetString("txtAlertStatusHeader");
            _params_alert_time_header = m_resourceVariables.GetString("txtAlertTimeHeader");

            _params_alert_header = m_resourceVariables.GetString("txtAlertReportHeader");

            // Every hidden flag starts as "F", so every column would show if these values reached
            // the viewer unchanged.
            _params_alert_type_hidden = "F";
            _params_alert_direction_hidden = "F";
            _params_alert_name_hidden = "F";
            _params_alert_mnd_hidden = "F";
            _params_alert_status_hidden = "F";
            _params_alert_time_hidden = "F";

            _params_call_direction_header = m_resourceVariables.GetString("txtCallDirectionHeader");
            _params_call_duration_header = m_resourceVariables.GetString("txtCallDurationHeader");
            _params_call_mdn_header = m_resourceVariables.GetString("txtGenericPhoneId");
            _params_call_name_header = m_resourceVariables.GetString("txtCallNameHeader");
            _params_call_recordingAvailability_header = m_resourceVariables.GetString("txtCallRecordingAvailabilityHeader");
            _params_call_time_header = m_resourceVariables.GetString("txtGenericTime");
            _params_call_type_header = m_resourceVariables.GetString("txtGenericType");

            _params_call_header = m_resourceVariables.GetString("txtCallReportHeader");

            _params_call_direction_hidden = "F";
            _params_call_duration_hidden = "F";
            _params_call_mdn_hidden = "F";
            _params_call_name_hidden = "F";
            _params_call_call_recordingAvailability_hidden = "F";
            _params_call_time_hidden = "F";
            _params_call_type_hidden = "F";

            _params_location_name_header = m_resourceVariables.GetString("txtGenericName");
            _params_location_mdn_header = m_resourceVariables.GetString("txtGenericPhoneId");
            _params_location_presenceStatus_header = m_resourceVariables.GetString("txtLocationPresenceStatusHeader");
            _params_location_latitude_header = m_resourceVariables.GetString("txtGenericLattitute");
            _params_location_longitude_header = m_resourceVariables.GetString("txtGenericLongitude");
            _params_location_time_header = m_resourceVariables.GetString("txtGenericTime");

            _params_location_header = m_resourceVariables.GetString("txtLocationReportHeader");

            _params_location_name_hidden = "F";
            _params_location_mdn_hidden = "F";
            _params_location_presenceStatus_hidden = "F";
            _params_location_latitude_hidden = "F";
            _params_location_longitude_hidden = "F";
            _params_location_time_hidden = "F";

            _params_audit_actionName_header = m_resourceVariables.GetString("txtGenericActionNameHeader");
            _params_audit_message_header = m_resourceVariables.GetString("txtAuditMessageHeader");
            _params_audit_time_header = m_resourceVariables.GetString("txtAuditTimeHeader");

            _params_audit_header = m_resourceVariables.GetString("txtAuditReportHeader");

            _params_audit_actionName_hidden = "F";
            _params_audit_message_hidden = "F";
            _params_audit_time_hidden = "F";
        }

        #endregion
        #region Events
        /// <summary>
        /// Order matters here. The timers must exist before SetupWebBrowser starts one, and the map
        /// settings must be read before SetupWebBrowser checks the address. The resource manager
        /// must exist before any text lookup, and headers must be filled before PrepareParams
        /// copies them. A throw at any step shows its message and skips every later step.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_hideContactTracking)
                {
                    TrackContacts.Visibility = System.Windows.Visibility.Visible;
                }

                _timerScriptLoad = new System.Timers.Timer();
                _timerMapLoad = new System.Timers.Timer();

                // Looks up the browser control by its XAML name. The DocumentCompleted handler is
                // attached before SetupWebBrowser starts navigation, so the first page load is
                // observed.
                _webBrowser = FindName("webBrowserMaps") as System.Windows.Forms.WebBrowser;

                _webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);

                GetMapConfiguration();  // read the web browse properties mapuri and mapclientid
                SetupWebBrowser();  // show default map view

                report = new Reports();
                LoadResourceManager();
                SetTextFromResourceFile();
                report.SetLiterals(m_resourceVariables);

                PopulateParams();

                rptDispatcherViewer.RefreshReport();

                PopulateThemes();
                PopulateComboBoxValues();
                PrepareParams();
                // The alert filter grid starts visible to match index 0 of cmboReportType, which
                // PopulateReportType sets to the alert report.
                gridAlert.Visibility = Visibility.Visible;
                gridAudit.Visibility = Visibility.Hidden;
                gridLocation.Visibility = Visibility.Hidden;
                gridCalls.Visibility = Visibility.Hidden;
                SetStartAndEndDate();
                GetSelectedAlerts();
                GetSelectedAudits();
                GetSelectedCalls();
                GetSelectedLocations();

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Limits both report pickers to the range from seven days back through today, and selects
        /// today in all four pickers. Example: at any hour, the start bound is midnight seven days
        /// back and the end bound is midnight today, so eight calendar days can be picked. It runs
        /// again after a failed date check, which also moves the bounds if the day has changed.
        /// </summary>
        private void SetStartAndEndDate()
        {
            _displayDate_Start = DateTime.Now.AddDays(-7).Date;
            _displayDate_End = DateTime.Now.Date;

            dtpStartDate.DisplayDateStart = _displayDate_Start;
            dtpStartDate.DisplayDateEnd = _displayDate_End;

            dtpEndDate.DisplayDateStart = _displayDate_Start;
            dtpEndDate.DisplayDateEnd = _displayDate_End;

            dtpStartDate.SelectedDate = DateTime.Now.Date;
            dtpEndDate.SelectedDate = DateTime.Now.Date;

            // The tracking pickers get no display limits, only today's date as their selection.
            dtpTrackStartDate.SelectedDate = DateTime.Now.Date;
            dtpTrackEndDate.SelectedDate = DateTime.Now.Date;
        }

        /// <summary>
        /// Fills control captions from resources. The add, remove and generate buttons and the date
        /// tooltips use fixed English text instead.
        /// </summary>
        private void SetTextFromResourceFile()
        {
            lblReportType.Content = m_resourceVariables.GetString("txtLableReportType");
            lblStartDate.Content = m_resourceVariables.GetString("txtLabelStartDate");
            lblEndDate.Content = m_resourceVariables.GetString("txtLabelEndDate");
            lblConfigurationReportType.Content = m_resourceVariables.GetString("txtLabelConfigurationReportType");
            lblTheams.Content = m_resourceVariables.GetString("txtLabelTheams");
            lblAlertName.Content = m_resourceVariables.GetString("txtLabelAlertName");
            lblAlertType.Content = m_resourceVariables.GetString("txtLabelAlertType");
            lblAlertMdn.Content = m_resourceVariables.GetString("txtLabelAlertMdn");
            lblAlertDirection.Content = m_resourceVariables.GetString("txtLabelAlertDirection");
            lblAlertActionStatus.Content = m_resourceVariables.GetString("txtLabelAlertActionStatus");
            lblCallName.Content = m_resourceVariables.GetString("txtLabelCallName");
            lblCallMdn.Content = m_resourceVariables.GetString("txtLabelCallMdn");
            lblCallDirection.Content = m_resourceVariables.GetString("txtLabelCallDirection");
            lblCallType.Content = m_resourceVariables.GetString("txtLabelCallType");
            lblContactName.Content = m_resourceVariables.GetString("txtLabelLocationName");
            lblContactMdn.Content = m_resourceVariables.GetString("txtLabelLocationMdn");
            lblPresenceStatus.Content = m_resourceVariables.GetString("txtLabelLocationPresenceStatus");
            lblAuditActionNames.Content = m_resourceVariables.GetString("txtLabelAuditActionName");
            btnAdd.Content = ">>";
            btnGenerateReport.Content = "Generate Report";
            btnRemove.Content = "<<";
            lblAvailableItems.Content = m_resourceVariables.GetString("txtLabelAvailableItems");
            lblSelectedItems.Content = m_resourceVariables.GetString("txtLabelSelectedItems");
            btnDisableStartDate.ToolTip = "Disable Date";
            btnDisableEndDate.ToolTip = "Disable Date";

            //track contacts
            lblContacts.Content = m_resourceVariables.GetString("txtLabelContacts");
            lblTrackStartDate.Content = m_resourceVariables.GetString("txtLabelTrackStartDate");
            lblTrackEndDate.Content = m_resourceVariables.GetString("txtLabelTrackEndDate");
            btnTrackContactActivities.Content = m_resourceVariables.GetString("txtLabelTrackContactActivities");
        }

        /// <summary>
        /// Puts every alert column into the selected list. Each ColumnId must equal, ignoring case,
        /// the name of a hidden parameter in PrepareAlertParams, because SetColumnsVisibility
        /// matches on that name; a column whose id matches nothing stays hidden. Each run appends
        /// entries, so it is called once during load.
        /// </summary>
        private void GetSelectedAlerts()
        {

            _selectedAlertColumns.Add(new ListItem { ColumnId = "alert_type_hidden", ColumnName = _params_alert_type_header });
            _selectedAlertColumns.Add(new ListItem { ColumnId = "alert_direction_hidden", ColumnName = _params_alert_direction_header });
            _selectedAlertColumns.Add(new ListItem { ColumnId = "alert_mnd_hidden", ColumnName = _params_alert_mdn_header });

            _selectedAlertColumns.Add(new ListItem { ColumnId = "alert_name_hidden", ColumnName = _params_alert_name_header });
            _selectedAlertColumns.Add(new ListItem { ColumnId = "alert_status_hidden", ColumnName = _params_alert_status_header });
            _selectedAlertColumns.Add(new ListItem { ColumnId = "alert_time_hidden", ColumnName = _params_alert_time_header });
        }

        private void GetSelectedAudits()
        {
            // Same pattern as the alert columns, for the three audit columns.
            _selectedAuditColumns.Add(new ListItem { ColumnId = "audit_actionName_hidden", ColumnName = _params_audit_actionName_header });
            _selectedAuditColumns.Add(new ListItem { ColumnId = "audit_message_hidden", ColumnName = _params_audit_message_header });
            _selectedAuditColumns.Add(new ListItem { ColumnId = "audit_time_hidden", ColumnName = _params_audit_time_header });
        }

        private void GetSelectedCalls()
        {
            // Adds the seven call columns. The recordingAvailability id matches the parameter name
            // built in PrepareCallParams.
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_type_hidden", ColumnName = _params_call_type_header });
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_direction_hidden", ColumnName = _params_call_direction_header });
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_mdn_hidden", ColumnName = _params_call_mdn_header });
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_name_hidden", ColumnName = _params_call_name_header });
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_duration_hidden", ColumnName = _params_call_duration_header });
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_time_hidden", ColumnName = _params_call_time_header });
            _selectedCallColumns.Add(new ListItem { ColumnId = "call_recordingAvailability_hidden", ColumnName = _params_call_recordingAvailability_header });
        }

        private void GetSelectedLocations()
        {
            // The order of these additions is the order shown in the selected-items box.
            _selectedLocationColumns.Add(new ListItem { ColumnId = "location_mdn_hidden", ColumnName = _params_location_mdn_header });
            _selectedLocationColumns.Add(new ListItem { ColumnId = "location_name_hidden", ColumnName = _params_location_name_header });
            _selectedLocationColumns.Add(new ListItem { ColumnId = "location_latitude_hidden", ColumnName = _params_location_latitude_header });
            _selectedLocationColumns.Add(new ListItem { ColumnId = "location_longitude_hidden", ColumnName = _params_location_longitude_header });
            _selectedLocationColumns.Add(new ListItem { ColumnId = "location_presenceStatus_hidden", ColumnName = _params_location_presenceStatus_header });
            _selectedLocationColumns.Add(new ListItem { ColumnId = "location_time_hidden", ColumnName = _params_location_time_header });
        }

        /// <summary>
        /// Each Id names both a theme dictionary in the ReuxablesLegacy assembly and a folder under
        /// ReportTemplates, so a new theme needs both. Value holds the localized display text.
        /// </summary>
        private void PopulateThemes()
        {
            List<TheamComboItem> theames = new List<TheamComboItem>();
            theames.Add(new TheamComboItem { Id = "Candy", Value = m_resourceVariables.GetString("txtTheamCandy") });
            theames.Add(new TheamComboItem { Id = "Edge", Value = m_resourceVariables.GetString("txtTheamEdge") });
            theames.Add(new TheamComboItem { Id = "Frog", Value = m_resourceVariables.GetString("txtTheamFrog") });
            theames.Add(new TheamComboItem { Id = "Inc", Value = m_resourceVariables.GetString("txtTheamInc") });
            theames.Add(new TheamComboItem { Id = "Mercury", Value = m_resourceVariables.GetString("txtTheamMercury") });
            theames.Add(new TheamComboItem { Id = "Metal", Value = m_resourceVariables.GetString("txtTheamMetal") });
            cboTheames.ItemsSource = theames;
            cboTheames.DisplayMemberPath = "Value";
            cboTheames.SelectedValuePath = "Id";
            cboTheames.SelectedIndex = 0;

        }

        private void cboTheames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Example: Id "Frog" gives the pack path /ReuxablesLegacy;component/Frog.xaml.
            // Clearing the application's merged dictionaries first keeps only one theme active. It
            // also drops any other dictionary merged at application level.
            String selectedTheme = cboTheames.SelectedValue.ToString();
            String themeFile = String.Format("/ReuxablesLegacy;component/{0}.xaml", selectedTheme);
            System.Windows.Application.Current.Resources.MergedDictionaries.Clear();
            Uri uri = new Uri(themeFile, UriKind.RelativeOrAbsolute);
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = uri;
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(rd);
        }

        private void PopulateComboBoxValues()
        {
            // Both report type combos get the same four entries. The first combo chooses the
            // filter grid and the report; the second chooses which column pair the pickers show.
            PopulateReportType(cmboReportType);
            PopulateReportType(cmboConfigurationReportType);
            PopulatePresenceStatus();
            PopulateCallDirection();
            PopulateCallType();
            PopulateActionStatus();
            PopulateAlertType();
            PopulateAlertDirection();
            PopulateActionName();
            PopulateContactNames();
        }

        private void PopulateContactNames()
        {
            // Each entry stores the contact's MDN as its id and the name as its display text.
            // btnTrackContactActivities_Click reads both back from the selected item.
            _contactList = report.GetContactInformation();
            foreach (ContactNames contact in _contactList)
            {
                cboContactList.Items.Add(new ComboItem(contact.MDN, contact.Name));
            }
            cboContactList.SelectedIndex = 0;
        }

        private void PopulateActionName()
        {
            // This combo has no 'any' entry, and generation passes the selected id as a string. So
            // an audit report always carries one of these action names, and ACTIVATION is selected
            // by default.
            cmboAuditActionType.Items.Add(new ComboItem("ACTIVATION", m_resourceVariables.GetString("txtGenericActionNameActivation")));
            cmboAuditActionType.Items.Add(new ComboItem("CAPABILITIES", m_resourceVariables.GetString("txtGenericActionNameCapabilities")));
            cmboAuditActionType.Items.Add(new ComboItem("CONTACTFETCHING", m_resourceVariables.GetString("txtGenericActionNameContactFetching")));
            cmboAuditActionType.Items.Add(new ComboItem("CONTACTS", m_resourceVariables.GetString("txtGenericActionNameContacts")));
            cmboAuditActionType.Items.Add(new ComboItem("ENGINECAPABILITIES", m_resourceVariables.GetString("txtGenericActionNameEngineCapabilities")));
            cmboAuditActionType.Items.Add(new ComboItem("GROUPFETCHING", m_resourceVariables.GetString("txtGenericActionNameGroupFetching")));
            cmboAuditActionType.Items.Add(new ComboItem("GROUPMEMBERFETCHING", m_resourceVariables.GetString("txtGenericActionNameGroupMemberFetching")));
            cmboAuditActionType.Items.Add(new ComboItem("GROUPS", m_resourceVariables.GetString("txtGenericActionNameGroups")));
            cmboAuditActionType.Items.Add(new ComboItem("INITIALIZATION", m_resourceVariables.GetString("txtGenericActionNameInitialization")));
            cmboAuditActionType.Items.Add(new ComboItem("LOCALGROUPS", m_resourceVariables.GetString("txtGenericActionNameLocalGroups")));
            cmboAuditActionType.Items.Add(new ComboItem("LOGIN", m_resourceVariables.GetString("txtGenericActionNameLogin")));
            cmboAuditActionType.Items.Add(new ComboItem("LOGOUT", m_resourceVariables.GetString("txtGenericActionNameLogout")));
            cmboAuditActionType.Items.Add(new ComboItem("REGISTRATIONSTATUS", m_resourceVariables.GetString("txtGenericActionNameRegistrationStatus")));
            cmboAuditActionType.Items.Add(new ComboItem("SELFPRESENCENOTIFICATION", m_resourceVariables.GetString("txtGenericActionNameSelfPresenceNotification")));
            cmboAuditActionType.Items.Add(new ComboItem("GETSUBSCRIBERCONFIGURATION", m_resourceVariables.GetString("txtGenericActionNameSubscriberConfiguration")));
            cmboAuditActionType.Items.Add(new ComboItem("GETSUBSCRIBERDETAILS", m_resourceVariables.GetString("txtGenericActionNameSubscriberDetails")));
            cmboAuditActionType.Items.Add(new ComboItem("GETSUBSCRIPTIONSTATUS", m_resourceVariables.GetString("txtGenericActionNameSubscriptionStatus")));
            cmboAuditActionType.Items.Add(new ComboItem("SYNCSTATUS", m_resourceVariables.GetString("txtGenericActionNameSyncStatus")));
            cmboAuditActionType.Items.Add(new ComboItem("UNINITIALIZE", m_resourceVariables.GetString("txtGenericActionNameUninitialize")));

            cmboAuditActionType.SelectedIndex = 0;
        }

        private void PopulateAlertDirection()
        {
            // Index 0 holds Direction.NONE with the 'any' caption. btnGenerateReport_Click casts
            // the boxed id back to Direction.
            cmboAlertDirection.Items.Add(new ComboItem(Direction.NONE, m_resourceVariables.GetString("txtGenericSelectAny")));
            cmboAlertDirection.Items.Add(new ComboItem(Direction.INCOMING, m_resourceVariables.GetString("txtGenericDirectionIncoming")));
            cmboAlertDirection.Items.Add(new ComboItem(Direction.OUTGOING, m_resourceVariables.GetString("txtGenericDirectionOutgoing")));

            cmboAlertDirection.SelectedIndex = 0;
        }

        private void PopulateAlertType()
        {
            // AlertTypes.ALL at index 0 serves as the 'any' choice.
            cmboAlertType.Items.Add(new ComboItem(AlertTypes.ALL, m_resourceVariables.GetString("txtGenericSelectAny")));
            cmboAlertType.Items.Add(new ComboItem(AlertTypes.IPA, m_resourceVariables.GetString("txtGenericAlertTypeIpaAlert")));
            cmboAlertType.Items.Add(new ComboItem(AlertTypes.MISSED_GROUP, m_resourceVariables.GetString("txtGenericAlertTypeGroupMissedCallAlert")));
            cmboAlertType.Items.Add(new ComboItem(AlertTypes.MISSED_ONE_TO_ONE, m_resourceVariables.GetString("txtGenericAlertTypeOneToOneMissedCallAlert")));
            cmboAlertType.Items.Add(new ComboItem(AlertTypes.MISSED_ADHOC, m_resourceVariables.GetString("txtGenericAlertTypeAdhocGroupMissedCallAlert")));

            cmboAlertType.SelectedIndex = 0;
        }

        private void PopulateActionStatus()
        {
            // ActionStatus.NONE at index 0 serves as the 'any' choice.
            cmboAlertActionStatus.Items.Add(new ComboItem(ActionStatus.NONE, m_resourceVariables.GetString("txtGenericSelectAny")));
            cmboAlertActionStatus.Items.Add(new ComboItem(ActionStatus.ATTENTED, m_resourceVariables.GetString("txtGenericAlertActionStatusAttended")));
            cmboAlertActionStatus.Items.Add(new ComboItem(ActionStatus.COMPLETED, m_resourceVariables.GetString("txtGenericAlertActionStatusCompleted")));
            cmboAlertActionStatus.Items.Add(new ComboItem(ActionStatus.PARKED, m_resourceVariables.GetString("txtGenericAlertActionStatusParked")));
            cmboAlertActionStatus.Items.Add(new ComboItem(ActionStatus.UNATTENDED, m_resourceVariables.GetString("txtGenericAlertActionStatusUnattended")));

            cmboAlertActionStatus.SelectedIndex = 0;
        }

        private void PopulateCallType()
        {
            // CallTypes.NONE at index 0 serves as the 'any' choice.
            cmboCallType.Items.Add(new ComboItem(CallTypes.NONE, m_resourceVariables.GetString("txtCallTypeAny")));
            cmboCallType.Items.Add(new ComboItem(CallTypes.ONETOMANY, m_resourceVariables.GetString("txtGenericCallTypePrearrangedGroupCall")));
            cmboCallType.Items.Add(new ComboItem(CallTypes.ONETOONE, m_resourceVariables.GetString("txtGenericCallTypeOneToOneCall")));
            cmboCallType.Items.Add(new ComboItem(CallTypes.ADHOC, m_resourceVariables.GetString("txtGenericCallTypeAdhocCall")));

            cmboCallType.SelectedIndex = 0;
        }

        private void PopulateCallDirection()
        {
            cmboCallDirection.Items.Add(new ComboItem(Direction.NONE, m_resourceVariables.GetString("txtGenericAny")));
            cmboCallDirection.Items.Add(new ComboItem(Direction.INCOMING, m_resourceVariables.GetString("txtCallDirectionIncoming")));
            cmboCallDirection.Items.Add(new ComboItem(Direction.OUTGOING, m_resourceVariables.GetString("txtCallDirectionOutGoing")));

            cmboCallDirection.SelectedIndex = 0;
        }

        private void PopulatePresenceStatus()
        {
            // The 'any' entry has an empty string id, which reaches the report definition as
            // PresenceStatus "".
            cmboPresenceStatus.Items.Add(new ComboItem("", m_resourceVariables.GetString("txtPresenceStatusAny")));
            cmboPresenceStatus.Items.Add(new ComboItem("AVAILABLE", m_resourceVariables.GetString("txtPresenceStatusAvailable")));
            cmboPresenceStatus.Items.Add(new ComboItem("OFFLINE", m_resourceVariables.GetString("txtPresenceStatusOffline")));
            cmboPresenceStatus.Items.Add(new ComboItem("DND", m_resourceVariables.GetString("txtPresenceStatusDnd")));
            cmboPresenceStatus.Items.Add(new ComboItem("INVALID", m_resourceVariables.GetString("txtPresenceStatusInvalid")));

            cmboPresenceStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// The order must stay alert, audit, call, location. Index 0 is selected, and Window_Loaded
        /// shows the alert grid to match it.
        /// </summary>
        private void PopulateReportType(System.Windows.Controls.ComboBox comboBox)
        {
            comboBox.Items.Add(new ComboItem(ReportType.ALERTREPORT, m_resourceVariables.GetString("txtReportTypeIpa")));
            comboBox.Items.Add(new ComboItem(ReportType.AUDITREPORT, m_resourceVariables.GetString("txtReportTypeAudit")));
            comboBox.Items.Add(new ComboItem(ReportType.CALLREPORT, m_resourceVariables.GetString("txtReportTypeCall")));
            comboBox.Items.Add(new ComboItem(ReportType.LOCATIONREPORT, m_resourceVariables.GetString("txtReportTypeLocation")));

            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Checks the dates, builds a ReportDefination from the filters of the chosen report type,
        /// sets column visibility, then renders. Both date checks read SelectedDate even when the
        /// picker is disabled. An empty picker makes .Value throw, and the catch then shows the
        /// full exception text.
        /// </summary>
        private void btnGenerateReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //Check the start Date and End Date limits
                if ((dtpStartDate.SelectedDate.Value.Date < _displayDate_Start) || (dtpStartDate.SelectedDate.Value.Date > DateTime.Now.Date))
                {
                    // A start date before the seven-day bound or after today is rejected, and all
                    // pickers go back to their defaults.
                    System.Windows.MessageBox.Show(m_resourceVariables.GetString("txtReportErrorStartDateOutOfBounds"), m_resourceVariables.GetString("txtReportConfigurationErrorHeader"), MessageBoxButton.OK);
                    SetStartAndEndDate();
                    return;
                }

                if ((dtpEndDate.SelectedDate.Value.Date < _displayDate_Start) || (dtpEndDate.SelectedDate.Value.Date > DateTime.Now.Date))
                {
                    System.Windows.MessageBox.Show(m_resourceVariables.GetString("txtReportErrorEndDateOutOfBounds"), m_resourceVariables.GetString("txtReportConfigurationErrorHeader"), MessageBoxButton.OK);
                    SetStartAndEndDate();
                    return;
                }

                // reportType.id holds a ReportType boxed as object; each branch below casts it
                // back.
                ComboItem reportType = cmboReportType.SelectedItem as ComboItem;
                if (reportType == null)
                {
                    return;
                }

                #region Default column settings.. Set all the Columns Hidden Flags to True
                // Every parameter whose name contains "hidden" is set to "T" first, so only
                // columns in the selected lists show. Without this step, a column removed since
                // the last run would stay visible. Header and title parameters don't contain the
                // word and keep their text.
                SetDefaultColumnVisibility(_alert_paramList);
                SetDefaultColumnVisibility(_audit_paramList);
                SetDefaultColumnVisibility(_call_paramList);
                SetDefaultColumnVisibility(_location_paramList);
                #endregion

                // Resets the viewer before the new report path, data source and parameters are
                // set.
                rptDispatcherViewer.Reset();
                ReportDefination reportDefination = new ReportDefination();


                // Chosen days are taken as local midnight and converted to UTC. The end day is
                // extended to 23:59:59.999 so the whole day counts. For example, in a zone two
                // hours ahead of UTC, that end becomes 21:59:59.999 UTC of the same day.
                DateTime startDate = dtpStartDate.SelectedDate.Value.Date.ToUniversalTime();
                DateTime endDate = dtpEndDate.SelectedDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999).ToUniversalTime();
                // A disabled picker means no bound, so the definition gets null instead of a date.
                if (dtpEndDate.IsEnabled)
                {
                    reportDefination.ToDate = endDate;
                }
                else
                {
                    reportDefination.ToDate = null;
                }
                if (dtpStartDate.IsEnabled)
                {
                    reportDefination.FromDate = startDate;
                }
                else
                {
                    reportDefination.FromDate = null;
                }

                //Check and throw error if start date is after End Date
                if (reportDefination.ToDate != null && reportDefination.FromDate != null)
                {
                    // Order is compared only when both bounds are set. With one side disabled, any
                    // single date passes.
                    if (reportDefination.FromDate > reportDefination.ToDate)
                    {
                        System.Windows.MessageBox.Show(m_resourceVariables.GetString("txtReportErrorDateValidation"), m_resourceVariables.GetString("txtReportConfigurationErrorHeader"), MessageBoxButton.OK);
                        return;
                    }
                }

                reportDefination.IsDynamic = true;

                // Each branch copies only the filters of its own grid, applies the matching
                // selected column list, then renders. Filters on the other grids are ignored.
                if ((ReportType)reportType.id == ReportType.AUDITREPORT)
                {
                    // The action name id is a string, so ToString yields the value itself, such as
                    // "LOGIN".
                    reportDefination.ActionName = ((ComboItem)cmboAuditActionType.SelectedItem).id.ToString();
                    SetColumnsVisibility(_audit_paramList, _selectedAuditColumns);
                    ShowAuditReport(reportDefination);
                }
                else if ((ReportType)reportType.id == ReportType.CALLREPORT)
                {
                    reportDefination.Name = txtCallName.Text;
                    reportDefination.MDN = txtCallMdn.Text;
                    reportDefination.CallType = (CallTypes)((ComboItem)cmboCallType.SelectedItem).id;
                    reportDefination.Direction = (Direction)((ComboItem)cmboCallDirection.SelectedItem).id;
                    SetColumnsVisibility(_call_paramList, _selectedCallColumns);
                    ShowCallReport(reportDefination);
                }
                else if ((ReportType)reportType.id == ReportType.ALERTREPORT)
                {
                    reportDefination.Name = txtAlertName.Text;
                    reportDefination.MDN = txtAlertMdn.Text;
                    reportDefination.AlertType = (AlertTypes)((ComboItem)cmboAlertType.SelectedItem).id;
                    reportDefination.Direction = (Direction)((ComboItem)cmboAlertDirection.SelectedItem).id;
                    reportDefination.ActionStatus = (ActionStatus)((ComboItem)cmboAlertActionStatus.SelectedItem).id;
                    SetColumnsVisibility(_alert_paramList, _selectedAlertColumns);
                    ShowAlertReport(reportDefination);
                }
                else if ((ReportType)reportType.id == ReportType.LOCATIONREPORT)
                {
                    reportDefination.Name = txtContactName.Text;
                    reportDefination.MDN = txtContactMdn.Text;
                    // The empty-string id of the 'any' entry passes through as an empty
                    // PresenceStatus.
                    reportDefination.PresenceStatus = ((ComboItem)cmboPresenceStatus.SelectedItem).id.ToString();
                    SetColumnsVisibility(_location_paramList, _selectedLocationColumns);
                    ShowLocationReport(reportDefination);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Matching uses Contains, so every parameter with "hidden" anywhere in its name changes.
        /// Values[0] is written in place, so the list keeps the new value for the next
        /// SetParameters call.
        /// </summary>
        private void SetDefaultColumnVisibility(List<ReportParameter> reportParameters)
        {
            foreach (ReportParameter param in reportParameters)
            {
                if (param.Name.Contains("hidden"))
                {
                    param.Values[0] = "T";
                }
            }
        }

        /// <summary>
        /// For each selected column, every parameter whose name equals its ColumnId, ignoring case,
        /// is set to "F". Example: ColumnId "alert_mnd_hidden" meets parameter "alert_mnd_hidden"
        /// and shows that column, while "alert_type_header" matches no ColumnId. At most 7 columns
        /// are checked against 15 parameters, in the call report.
        /// </summary>
        private void SetColumnsVisibility(List<ReportParameter> reportParameters, List<ListItem> selectedItems)
        {
            foreach (ListItem item in selectedItems)
            {
                foreach (ReportParameter param in reportParameters)
                {
                    if (item.ColumnId.ToLower() == param.Name.ToLower())
                    {
                        param.Values[0] = "F";
                    }
                }
            }
        }

        /// <summary>
        /// Sets the themed template path first, then replaces the data sources and passes every
        /// alert parameter. The data source name must equal the data set name the template uses, so
        /// it changes only together with the .rdlc file. Data comes from FindAlertsData with 0 and
        /// "ALL" passed as they stand.
        /// </summary>
        private void ShowAlertReport(ReportDefination reportDefination)
        {
            rptDispatcherViewer.LocalReport.ReportPath = GetReportTemplatePath(ReportType.ALERTREPORT);
            rptDispatcherViewer.LocalReport.DataSources.Clear();
            ReportDataSource reportDataSource = new ReportDataSource();
            reportDataSource.Name = "alert_datasource";
            reportDataSource.Value = report.FindAlertsData(reportDefination, 0, "ALL");

            rptDispatcherViewer.LocalReport.DataSources.Add(reportDataSource);
            rptDispatcherViewer.LocalReport.SetParameters(_alert_paramList.ToArray());
            rptDispatcherViewer.DocumentMapCollapsed = true;
            rptDispatcherViewer.RefreshReport();
        }

        /// <summary>
        /// Same sequence as ShowAlertReport, with the call template, call_datasource, the call
        /// parameters, and FindCallsData given 0 and "ALL".
        /// </summary>
        private void ShowCallReport(ReportDefination reportDefination)
        {
            rptDispatcherViewer.LocalReport.ReportPath = GetReportTemplatePath(ReportType.CALLREPORT);
            rptDispatcherViewer.LocalReport.DataSources.Clear();
            ReportDataSource reportDataSource = new ReportDataSource();
            reportDataSource.Name = "call_datasource";
            reportDataSource.Value = report.FindCallsData(reportDefination, 0, "ALL");

            rptDispatcherViewer.LocalReport.DataSources.Add(reportDataSource);
            rptDispatcherViewer.LocalReport.SetParameters(_call_paramList.ToArray());
            rptDispatcherViewer.DocumentMapCollapsed = true;
            rptDispatcherViewer.RefreshReport();
        }

        /// <summary>
        /// Same sequence as ShowAlertReport, with the audit template, audit_datasource, the audit
        /// parameters, and FindAuditData given 0 and "ALL".
        /// </summary>
        private void ShowAuditReport(ReportDefination reportDefination )
        {
            rptDispatcherViewer.LocalReport.ReportPath = GetReportTemplatePath(ReportType.AUDITREPORT);
            rptDispatcherViewer.LocalReport.DataSources.Clear();
            ReportDataSource reportDataSource = new ReportDataSource();
            reportDataSource.Name = "audit_datasource";
            reportDataSource.Value = report.FindAuditData(reportDefination, 0, "ALL");
            rptDispatcherViewer.LocalReport.DataSources.Add(reportDataSource);
            rptDispatcherViewer.LocalReport.SetParameters(_audit_paramList.ToArray());
            rptDispatcherViewer.DocumentMapCollapsed = true;
            rptDispatcherViewer.RefreshReport();
        }

        /// <summary>
        /// Same sequence as ShowAlertReport, with the location template, location_datasource, the
        /// location parameters, and FindLocationData given 0 and "All".
        /// </summary>
        private void ShowLocationReport(ReportDefination reportDefination)
        {
            rptDispatcherViewer.LocalReport.ReportPath = GetReportTemplatePath(ReportType.LOCATIONREPORT);
            rptDispatcherViewer.LocalReport.DataSources.Clear();
            ReportDataSource reportDataSource = new ReportDataSource();
            reportDataSource.Name = "location_datasource";
            reportDataSource.Value = report.FindLocationData(reportDefination, 0, "All");
            rptDispatcherViewer.LocalReport.DataSources.Add(reportDataSource);
            rptDispatcherViewer.LocalReport.SetParameters(_location_paramList.ToArray());
            rptDispatcherViewer.DocumentMapCollapsed = true;
            rptDispatcherViewer.RefreshReport();
        }

        /// <summary>
        /// Builds an absolute path under the folder holding this assembly, using the current theme
        /// id. Example: theme "Metal" with CALLREPORT gives the assembly folder plus
        /// ReportTemplates\Metal\Metal_Call.rdlc. Any other report type returns an empty string
        /// with no folder.
        /// </summary>
        private String GetReportTemplatePath(ReportType reportType)
        {
            String relativePath = String.Empty;
            // cboTheames must have a selection here, because SelectedValue is dereferenced
            // directly.
            String selectedTheme = cboTheames.SelectedValue.ToString();
            String commonAssyFolder = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;

            switch (reportType)
            {
                case ReportType.ALERTREPORT:
                    relativePath = String.Format("ReportTemplates\\{0}\\{1}", selectedTheme, selectedTheme + "_Alert.rdlc");
                    break;
                case ReportType.AUDITREPORT:
                    relativePath = String.Format("ReportTemplates\\{0}\\{1}", selectedTheme, selectedTheme + "_Audit.rdlc");
                    break;
                case ReportType.CALLREPORT:
                    relativePath = String.Format("ReportTemplates\\{0}\\{1}", selectedTheme, selectedTheme + "_Call.rdlc");
                    break;
                case ReportType.LOCATIONREPORT:
                    relativePath = String.Format("ReportTemplates\\{0}\\{1}", selectedTheme, selectedTheme + "_Location.rdlc");
                    break;
                default:
                    return relativePath;
            }

            relativePath = Path.Combine(commonAssyFolder, relativePath);
            return relativePath;
        }

        /// <summary>
        /// Rebuilds all four parameter lists from the current header and hidden fields, replacing
        /// the earlier lists. It must run after PopulateParams, because the values are copied at
        /// this point.
        /// </summary>
        public void PrepareParams()
        {
            PrepareCallParams();
            PrepareAlertParams();
            PrepareAuditParams();
            PrepareLocationParams();
        }

        private void PrepareCallParams()
        {
            // Fifteen parameters: seven headers, seven hidden flags and the title. The hidden
            // names also serve as ColumnIds in GetSelectedCalls, and all names must match the
            // parameters the call templates accept.
            _call_paramList = new List<ReportParameter>();

            _call_paramList.Add(new ReportParameter("call_direction_header", _params_call_direction_header));
            _call_paramList.Add(new ReportParameter("call_duration_header", _params_call_duration_header));
            _call_paramList.Add(new ReportParameter("call_mdn_header", _params_call_mdn_header));
            _call_paramList.Add(new ReportParameter("call_name_header", _params_call_name_header));
            _call_paramList.Add(new ReportParameter("call_recordingAvailability_header", _params_call_recordingAvailability_header));
            _call_paramList.Add(new ReportParameter("call_time_header", _params_call_time_header));
            _call_paramList.Add(new ReportParameter("call_type_header", _params_call_type_header));


            _call_paramList.Add(new ReportParameter("call_direction_hidden", _params_call_direction_hidden));
            _call_paramList.Add(new ReportParameter("call_duration_hidden", _params_call_duration_hidden));
            _call_paramList.Add(new ReportParameter("call_mdn_hidden", _params_call_mdn_hidden));
            _call_paramList.Add(new ReportParameter("call_name_hidden", _params_call_name_hidden));
            _call_paramList.Add(new ReportParameter("call_recordingAvailability_hidden", _params_call_call_recordingAvailability_hidden));
            _call_paramList.Add(new ReportParameter("call_time_hidden", _params_call_time_hidden));
            _call_paramList.Add(new ReportParameter("call_type_hidden", _params_call_type_hidden));

            _call_paramList.Add(new ReportParameter("call_header", _params_call_header));
        }

        private void PrepareAlertParams()
        {
            // Thirteen parameters: six headers, six hidden flags and the title. The alert phone
            // flag is named alert_mnd_hidden.
            _alert_paramList = new List<ReportParameter>();
            _alert_paramList.Clear();
            _alert_paramList.Add(new ReportParameter("alert_type_header", _params_alert_type_header));
            _alert_paramList.Add(new ReportParameter("alert_direction_header", _params_alert_direction_header));
            _alert_paramList.Add(new ReportParameter("alert_name_header", _params_alert_name_header));
            _alert_paramList.Add(new ReportParameter("alert_mdn_header", _params_alert_mdn_header));
            _alert_paramList.Add(new ReportParameter("alert_status_header", _params_alert_status_header));
            _alert_paramList.Add(new ReportParameter("alert_time_header", _params_alert_time_header));

            _alert_paramList.Add(new ReportParameter("alert_type_hidden", _params_alert_type_hidden));
            _alert_paramList.Add(new ReportParameter("alert_direction_hidden", _params_alert_direction_hidden));
            _alert_paramList.Add(new ReportParameter("alert_name_hidden", _params_alert_name_hidden));
            _alert_paramList.Add(new ReportParameter("alert_mnd_hidden", _params_alert_mnd_hidden));
            _alert_paramList.Add(new ReportParameter("alert_status_hidden", _params_alert_status_hidden));
            _alert_paramList.Add(new ReportParameter("alert_time_hidden", _params_alert_time_hidden));

            _alert_paramList.Add(new ReportParameter("alert_header", _params_alert_header));
        }

        private void PrepareAuditParams()
        {
            // Seven parameters: three headers, three hidden flags and the title.
            _audit_paramList = new List<ReportParameter>();

            _audit_paramList.Add(new ReportParameter("audit_actionName_header", _params_audit_actionName_header));
            _audit_paramList.Add(new ReportParameter("audit_message_header", _params_audit_message_header));
            _audit_paramList.Add(new ReportParameter("audit_time_header", _params_audit_time_header));

            _audit_paramList.Add(new ReportParameter("audit_actionName_hidden", _params_audit_actionName_hidden));
            _audit_paramList.Add(new ReportParameter("audit_message_hidden", _params_audit_message_hidden));
            _audit_paramList.Add(new ReportParameter("audit_time_hidden", _params_audit_time_hidden));

            _audit_paramList.Add(new ReportParameter("audit_header", _params_audit_header));
        }

        private void PrepareLocationParams()
        {
            // Thirteen parameters: six headers, six hidden flags and the title.
            _location_paramList = new List<ReportParameter>();


            _location_paramList.Add(new ReportParameter("location_name_header", _params_location_name_header));
            _location_paramList.Add(new ReportParameter("location_mdn_header", _params_location_mdn_header));
            _location_paramList.Add(new ReportParameter("location_presenceStatus_header", _params_location_presenceStatus_header));
            _location_paramList.Add(new ReportParameter("location_latitude_header", _params_location_latitude_header));
            _location_paramList.Add(new ReportParameter("location_longitude_header", _params_location_longitude_header));
            _location_paramList.Add(new ReportParameter("location_time_header", _params_location_time_header));

            _location_paramList.Add(new ReportParameter("location_name_hidden", _params_location_name_hidden));
            _location_paramList.Add(new ReportParameter("location_mdn_hidden", _params_location_mdn_hidden));
            _location_paramList.Add(new ReportParameter("location_presenceStatus_hidden", _params_location_presenceStatus_hidden));
            _location_paramList.Add(new ReportParameter("location_latitude_hidden", _params_location_latitude_hidden));
            _location_paramList.Add(new ReportParameter("location_longitude_hidden", _params_location_longitude_hidden));
            _location_paramList.Add(new ReportParameter("location_time_hidden", _params_location_time_hidden));

            _location_paramList.Add(new ReportParameter("location_header", _params_location_header));
        }

        /// <summary>
        /// Shows only the filter grid of the chosen report type and hides the other three. A null
        /// selection leaves the grids as they are.
        /// </summary>
        private void cmboReportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboItem reportType = cmboReportType.SelectedItem as ComboItem;
            if (reportType == null)
            {
                return;
            }

            if ((ReportType)reportType.id == ReportType.AUDITREPORT)
            {
                gridAudit.Visibility = Visibility.Visible;
                gridAlert.Visibility = Visibility.Hidden;
                gridLocation.Visibility = Visibility.Hidden;
                gridCalls.Visibility = Visibility.Hidden;
            }
            else if ((ReportType)reportType.id == ReportType.CALLREPORT)
            {
                gridCalls.Visibility = Visibility.Visible;
                gridAlert.Visibility = Visibility.Hidden;
                gridAudit.Visibility = Visibility.Hidden;
                gridLocation.Visibility = Visibility.Hidden;
            }
            else if ((ReportType)reportType.id == ReportType.ALERTREPORT)
            {
                gridAlert.Visibility = Visibility.Visible;
                gridAudit.Visibility = Visibility.Hidden;
                gridLocation.Visibility = Visibility.Hidden;
                gridCalls.Visibility = Visibility.Hidden;
            }
            else if ((ReportType)reportType.id == ReportType.LOCATIONREPORT)
            {
                gridLocation.Visibility = Visibility.Visible;
                gridAlert.Visibility = Visibility.Hidden;
                gridAudit.Visibility = Visibility.Hidden;
                gridCalls.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Moves the highlighted available column into the selected list of the report type chosen
        /// in the configuration combo. Both DataContexts are set to null before the lists are
        /// assigned again, which forces the list boxes to rebind. A plain List raises no change
        /// events, and assigning the same reference would not refresh them.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            ComboItem reportType = cmboConfigurationReportType.SelectedItem as ComboItem;
            ListItem selectedAvailable = lsbxAvailableItems.SelectedItem as ListItem;
            if (selectedAvailable != null)
            {
                lsbxSelectedItems.DataContext = null;
                lsbxAvailableItems.DataContext = null;

                if ((ReportType)reportType.id == ReportType.AUDITREPORT)
                {
                    _selectedAuditColumns.Add(selectedAvailable);
                    lsbxSelectedItems.DataContext = _selectedAuditColumns;
                    _availableAuditColumns.Remove(selectedAvailable);
                    lsbxAvailableItems.DataContext = _availableAuditColumns;

                }
                else if ((ReportType)reportType.id == ReportType.CALLREPORT)
                {
                    _selectedCallColumns.Add(selectedAvailable);
                    lsbxSelectedItems.DataContext = _selectedCallColumns;
                    _availableCallColumns.Remove(selectedAvailable);
                    lsbxAvailableItems.DataContext = _availableCallColumns;
                }
                else if ((ReportType)reportType.id == ReportType.ALERTREPORT)
                {
                    _selectedAlertColumns.Add(selectedAvailable);
                    lsbxSelectedItems.DataContext = _selectedAlertColumns;
                    _availableAlertColumns.Remove(selectedAvailable);
                    lsbxAvailableItems.DataContext = _availableAlertColumns;
                }
                else if ((ReportType)reportType.id == ReportType.LOCATIONREPORT)
                {
                    _selectedLocationColumns.Add(selectedAvailable);
                    lsbxSelectedItems.DataContext = _selectedLocationColumns;
                    _availableLocationColumns.Remove(selectedAvailable);
                    lsbxAvailableItems.DataContext = _availableLocationColumns;
                }
            }
        }

        /// <summary>
        /// Removal is allowed only while more than one column is selected, so each report keeps at
        /// least one visible column. With one left, the user gets the validation message. The
        /// removed item goes back to the available list of the same report type.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lsbxSelectedItems.Items.Count > 1)
            {
                ComboItem reportType = cmboConfigurationReportType.SelectedItem as ComboItem;
                ListItem selectedItem = lsbxSelectedItems.SelectedItem as ListItem;
                if (selectedItem != null)
                {
                    lsbxAvailableItems.DataContext = null;
                    lsbxSelectedItems.DataContext = null;

                    if ((ReportType)reportType.id == ReportType.AUDITREPORT)
                    {
                        _selectedAuditColumns.Remove(selectedItem);
                        lsbxSelectedItems.DataContext = _selectedAuditColumns;
                        _availableAuditColumns.Add(selectedItem);
                        lsbxAvailableItems.DataContext = _availableAuditColumns;
                    }
                    else if ((ReportType)reportType.id == ReportType.CALLREPORT)
                    {
                        _selectedCallColumns.Remove(selectedItem);
                        lsbxSelectedItems.DataContext = _selectedCallColumns;
                        _availableCallColumns.Add(selectedItem);
                        lsbxAvailableItems.DataContext = _availableCallColumns;
                    }
                    else if ((ReportType)reportType.id == ReportType.ALERTREPORT)
                    {
                        _selectedAlertColumns.Remove(selectedItem);
                        lsbxSelectedItems.DataContext = _selectedAlertColumns;
                        _availableAlertColumns.Add(selectedItem);
                        lsbxAvailableItems.DataContext = _availableAlertColumns;
                    }
                    else if ((ReportType)reportType.id == ReportType.LOCATIONREPORT)
                    {
                        _selectedLocationColumns.Remove(selectedItem);
                        lsbxSelectedItems.DataContext = _selectedLocationColumns;
                        _availableLocationColumns.Add(selectedItem);
                        lsbxAvailableItems.DataContext = _availableLocationColumns;
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(m_resourceVariables.GetString("txtReportErrorColumnSelectionValidation"), m_resourceVariables.GetString("txtReportConfigurationErrorHeader"), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Points both list boxes at the column lists of the chosen report type. Nulling them first
        /// forces a rebind, as in btnAdd_Click.
        /// </summary>
        private void cmboConfigurationReportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboItem reportType = cmboConfigurationReportType.SelectedItem as ComboItem;
            if (reportType == null)
            {
                return;
            }

            lsbxAvailableItems.DataContext = null;
            lsbxSelectedItems.DataContext = null;

            if ((ReportType)reportType.id == ReportType.AUDITREPORT)
            {
                lsbxAvailableItems.DataContext = _availableAuditColumns;
                lsbxSelectedItems.DataContext = _selectedAuditColumns;
            }
            else if ((ReportType)reportType.id == ReportType.CALLREPORT)
            {
                lsbxAvailableItems.DataContext = _availableCallColumns;
                lsbxSelectedItems.DataContext = _selectedCallColumns;
            }
            else if ((ReportType)reportType.id == ReportType.ALERTREPORT)
            {
                lsbxAvailableItems.DataContext = _availableAlertColumns;
                lsbxSelectedItems.DataContext = _selectedAlertColumns;
            }
            else if ((ReportType)reportType.id == ReportType.LOCATIONREPORT)
            {
                lsbxAvailableItems.DataContext = _availableLocationColumns;
                lsbxSelectedItems.DataContext = _selectedLocationColumns;
            }
        }

        /// <summary>
        /// Toggles the picker. A disabled picker keeps its date, but btnGenerateReport_Click then
        /// sends no start bound.
        /// </summary>
        private void btnDisableStartDate_Click(object sender, RoutedEventArgs e)
        {
            if (dtpStartDate.IsEnabled)
            {
                dtpStartDate.IsEnabled = false;
                return;
            }

            dtpStartDate.IsEnabled = true;
        }

        /// <summary>
        /// Toggles the picker. A disabled picker keeps its date, but btnGenerateReport_Click then
        /// sends no end bound.
        /// </summary>
        private void btnDisableEndDate_Click(object sender, RoutedEventArgs e)
        {
            if (dtpEndDate.IsEnabled)
            {
                dtpEndDate.IsEnabled = false;
                return;
            }

            dtpEndDate.IsEnabled = true;
        }

        private void btnTrackRefreshContacts_Click(object sender, RoutedEventArgs e)
        {
            // Clears the combo first, so a refresh replaces the entries instead of appending to
            // them.
            cboContactList.Items.Clear();
            _contactList = report.GetContactInformation();
            foreach (ContactNames contact in _contactList)
            {
                cboContactList.Items.Add(new ComboItem(contact.MDN, contact.Name));
            }
            cboContactList.SelectedIndex = 0;
        }

        /// <summary>
        /// Toggles the tracking start picker; when it is disabled, tracking sends a null start
        /// date.
        /// </summary>
        private void btnTrackDisableStartDate_Click(object sender, RoutedEventArgs e)
        {
            if (dtpTrackStartDate.IsEnabled)
            {
                dtpTrackStartDate.IsEnabled = false;
                return;
            }

            dtpTrackStartDate.IsEnabled = true;
        }

        /// <summary>
        /// Toggles the tracking end picker; when it is disabled, tracking sends a null end date.
        /// </summary>
        private void btnTrackDisableEndDate_Click(object sender, RoutedEventArgs e)
        {
            if (dtpTrackEndDate.IsEnabled)
            {
                dtpTrackEndDate.IsEnabled = false;
                return;
            }

            dtpTrackEndDate.IsEnabled = true;
        }

        /// <summary>
        /// Acts only when the browser is fully loaded and the event is for the configured map
        /// address, so frame loads and other navigations are ignored. A matching title means the
        /// map page itself loaded. The script timer then stops, and the labels, images, license
        /// flag, client id, default centre and report map are sent to page script in that order.
        /// Any other title marks failure and replaces the page with that title alone.
        /// </summary>
        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (webBrowserMaps.ReadyState == WebBrowserReadyState.Complete && e.Url == _mapUrl)
            {
                if (webBrowserMaps.DocumentTitle.ToLower() == strDocumentTile.ToLower())
                {
                    _mapScriptsLoadStatus = 3;
                    timerScriptLoadStop();
                    InternatinalizationMap(LoadMapTextSetting(), LoadMapImageSetting());
                    SetEnableLicense();
                    SetClientID();
                    // center Map to x,y and set Zoom level
                    InitializeDefaultLocation(_mapSettingValueJSON);
                    //Initialize map based on the Setting value passed
                    InitializeMap();
                }
                else
                {
                    _mapScriptsLoadStatus = 2;
                    // Assigning DocumentText starts another navigation. That later completion
                    // carries a different Url, so it does not re-enter this branch.
                    webBrowserMaps.DocumentText = "<html><body><br/>" + webBrowserMaps.DocumentTitle + "</body></html>";
                    timerScriptLoadStop();
                }
            }
        }

        /// <summary>
        /// Wrapped so that any failure to stop is ignored, including a timer that was never
        /// created.
        /// </summary>
        private void timerScriptLoadStop()
        {
            try
            {
                _timerScriptLoad.Stop();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds TrackParams from the chosen contact and optional dates, fetches that contact's
        /// positions and sends them to the map. The end bound runs to 23:59:59 local time of the
        /// chosen day before UTC conversion, one millisecond short of the report end bound. A
        /// disabled picker sends null for its bound.
        /// </summary>
        private void btnTrackContactActivities_Click(object sender, RoutedEventArgs e)
        {
            ComboItem cmboContact = (ComboItem)cboContactList.SelectedItem;
            if (cmboContact == null)
            {
                return;
            }
            TrackParams trackParams = new TrackParams();
            trackParams.Name = cmboContact.Name;
            // The combo item's id is the MDN stored by PopulateContactNames.
            trackParams.MDN = cmboContact.id.ToString();
            if (dtpTrackStartDate.IsEnabled)
            {
                trackParams.StartDate = dtpTrackStartDate.SelectedDate.Value.Date.ToUniversalTime();
            }
            else
            {
                trackParams.StartDate = null;
            }
            if (dtpTrackEndDate.IsEnabled)
            {
                trackParams.EndDate = dtpTrackEndDate.SelectedDate.Value.Date.AddDays(1).AddSeconds(-1).ToUniversalTime();
            }
            else
            {
                trackParams.EndDate = null;
            }
            // _trackContact is replaced here, and ConvertCoordinatesToJason reads this field.
            _trackContact = report.GetLocationInformation(trackParams);
            RouteContact(ConvertCoordinatesToJason(_trackContact));
        }

        /// <summary>
        /// Convert the contact's location details to JSON
        /// </summary>
        /// <param name="trackContact"></param>
        /// <returns></returns>
        private String ConvertCoordinatesToJason(TrackContact trackContact)
        {
            // Each part is serialized on its own, so strings get quotes and escaping. The three
            // parts are then joined into one object text of the form {"MDN":<mdn>, "Name":<name>,
            // "LocationInfo":<array>}. The values come from the _trackContact field, which the
            // caller has just set to the same object it passes in.
            String Name = _jsonCreator.Serialize(_trackContact.Name);
            String MDN = _jsonCreator.Serialize(_trackContact.MDN);
            String LocationInfo = _jsonCreator.Serialize(_trackContact.ContactCoorinates);

            return "{\"MDN\":" + MDN + ", \"Name\":" + Name + ", \"LocationInfo\":" + LocationInfo + "}";
        }

        private void webBrTrackContacts_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
        }
        /// <summary>
        /// Builds 13 key/value pairs, each mapping a label key used by page script, such as
        /// Control.Terrain, to its localized text. The array is serialized to JSON for
        /// knInitializeLabels. The loop creates an object for every slot before keys are written.
        /// The size 13 appears in both the array and the loop bound, and must equal the highest
        /// index used plus one.
        /// </summary>
        private String LoadMapTextSetting()
        {
            CTextSetting textSetting;
            int i = 0;
            textSetting = new CTextSetting();
            textSetting.TextMember = new CMapTextSettings[13];

            for (; i < 13; i++)
            {
                CMapTextSettings textMember = new CMapTextSettings();
                textSetting.TextMember[i] = textMember;
            }

            textSetting.TextMember[0].TEXTMAPSETTING.KEY = "Control.Find_Location";
            textSetting.TextMember[0].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapControlFindLocation");
            textSetting.TextMember[1].TEXTMAPSETTING.KEY = "Control.Terrain";
            textSetting.TextMember[1].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapControlTerrain");
            textSetting.TextMember[2].TEXTMAPSETTING.KEY = "Control.Traffic";
            textSetting.TextMember[2].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapControlTraffic");
            textSetting.TextMember[3].TEXTMAPSETTING.KEY = "Control.Hybrid";
            textSetting.TextMember[3].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapControlHybrid");
            textSetting.TextMember[4].TEXTMAPSETTING.KEY = "Control.Satellite";
            textSetting.TextMember[4].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapControlSatellite");
            textSetting.TextMember[5].TEXTMAPSETTING.KEY = "Control.Map";
            textSetting.TextMember[5].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("lblGoogleMapControlMap");
            textSetting.TextMember[6].TEXTMAPSETTING.KEY = "InfoWindow.Location_update";
            textSetting.TextMember[6].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapInfoWindowLocationUpdate");
            textSetting.TextMember[7].TEXTMAPSETTING.KEY = "InfoWindow.Name";
            textSetting.TextMember[7].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapInfoWindowName");
            textSetting.TextMember[8].TEXTMAPSETTING.KEY = "InfoWindow.Presence";
            textSetting.TextMember[8].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapInfoWindowPresence");
            textSetting.TextMember[9].TEXTMAPSETTING.KEY = "InfoWindow.Latitude";
            textSetting.TextMember[9].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapInfoWindowLatitude");
            textSetting.TextMember[10].TEXTMAPSETTING.KEY = "InfoWindow.Longitude";
            textSetting.TextMember[10].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapInfoWindowLongitude");
            textSetting.TextMember[11].TEXTMAPSETTING.KEY = "InfoWindow.LocationType";
            textSetting.TextMember[11].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapInfoWindowLocationType");

            textSetting.TextMember[12].TEXTMAPSETTING.KEY = "ContactList.MDN";
            textSetting.TextMember[12].TEXTMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapContactListMDN");

            return _jsonCreator.Serialize(textSetting.TextMember);
        }
        /// <summary>
        /// Same pattern as LoadMapTextSetting with three image keys. The resulting JSON goes to
        /// knInitializeImages, and the literal 3 appears in both the array size and the loop bound.
        /// </summary>
        private String LoadMapImageSetting()
        {
            CImageSetting imageSetting;
            int i = 0;
            imageSetting = new CImageSetting();
            imageSetting.ImageMember = new CImageMapSettings[3];

            for (; i < 3; i++)
            {
                CImageMapSettings imageMember = new CImageMapSettings();
                imageSetting.ImageMember[i] = imageMember;
            }

            imageSetting.ImageMember[0].IMAGEMAPSETTING.KEY = "dispatcher_green_dot";
            imageSetting.ImageMember[0].IMAGEMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapImageGreenDot");
            imageSetting.ImageMember[1].IMAGEMAPSETTING.KEY = "dispatcher_green";
            imageSetting.ImageMember[1].IMAGEMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapImageGreen");
            imageSetting.ImageMember[2].IMAGEMAPSETTING.KEY = "dispatcher_green_h";
            imageSetting.ImageMember[2].IMAGEMAPSETTING.VALUE = m_resourceVariables.GetString("txtGoogleMapImageGreenHIndex");

            return _jsonCreator.Serialize(imageSetting.ImageMember);
        }

        /// <summary>
        /// Sends the labels, then the images, to page script. A script failure shows the exception,
        /// and the method still returns 0.
        /// </summary>
        public int InternatinalizationMap(String strJsonMapTextSetting, String strJsonImageSetting)
        {
            try
            {
                webBrowserMaps.Document.InvokeScript("knInitializeLabels", new object[] { strJsonMapTextSetting });
                webBrowserMaps.Document.InvokeScript("knInitializeImages", new object[] { strJsonImageSetting });

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
            return 0;
        }

        private int SetEnableLicense()
        {
            // A true _isLicensed becomes "true" through ToString and ToLower, which matches
            // JavaScript's boolean spelling; Boolean.ToString alone gives "True".
            webBrowserMaps.Document.InvokeScript("knIsLicenseEnabled", new object[] { _isLicensed.ToString().ToLower() });
            return 0;
        }

        private int SetClientID()
        {
            // Sends the client id read by GetMapConfiguration.
            webBrowserMaps.Document.InvokeScript("knSetClientId", new object[] { _mapClientId });
            return 0;
        }

        /// <summary>
        /// Method is to initialze the map settings
        /// </summary>
        /// <param name="jasonMapLanguage"></param>
        /// <param name="jasonMapColorSize"></param>
        /// <param name="jasonMapFontSize"></param>
        /// <returns></returns>
        public int InitializeMapSettings(String jasonMapLanguage, String jasonMapColorSize, String jasonMapFontSize)
        {
            // Passes three JSON strings to page script. Failures are swallowed, and 0 is returned
            // either way.
            try
            {
                webBrowserMaps.Document.InvokeScript("knInitializeSettSelectOp", new object[] { jasonMapLanguage, jasonMapColorSize, jasonMapFontSize });
            }
            catch (Exception) { }
            return 0;
        }
        public void InitializeDefaultLocation(String strJsonCenterLocation)
        {
            try
            {
                // Called from WebBrowser_DocumentCompleted with the JSON from SetupWebBrowser: an
                // array holding one object with lat, lon and zoom as strings.
                webBrowserMaps.Document.InvokeScript("knInitializeDefaultLocation", new object[] { strJsonCenterLocation });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        public int InitilizeMapLocationTypes(String strMapLocationTypes)
        {
            try
            {
                // Failures are swallowed, and 0 is returned either way.
                webBrowserMaps.Document.InvokeScript("knInitilizeMapLocationTypes", new object[] { strMapLocationTypes });
            }
            catch (Exception) { }
            return 0;
        }

        public void InitializeMap()
        {
            try
            {
                // Runs last in WebBrowser_DocumentCompleted, after the page has its labels,
                // images, license flag, client id and centre.
                webBrowserMaps.Document.InvokeScript("knInitReportMap");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        public void RouteContact(String jasonContactDetails)
        {
            try
            {
                // Passes the route JSON, two null arguments and true to knDrawRouteOfSubsLoc.
                // InvokeScript hands them to the page function in that order.
                webBrowserMaps.Document.InvokeScript("knDrawRouteOfSubsLoc", new object[] { jasonContactDetails, null, null, true });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Public members of the object set as ObjectForScripting can be called from page script
        /// through window.external. The first call marks the map as loaded (3) and stops the map
        /// timer; later calls find the state already 3 and do nothing.
        /// </summary>
        public void MapLoadStatus()
        {
            try
            {
                if (_mapLoadStatus != 3)
                {
                    timerMapLoadStop();
                    _mapLoadStatus = 3;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Arms a check that runs after _mapLoadExpiry milliseconds. The Elapsed handler stops the
        /// timer, so it fires once per start.
        /// </summary>
        private void timerMapLoadStart()
        {
            _timerMapLoad.Interval = _mapLoadExpiry;
            _timerMapLoad.Elapsed += new System.Timers.ElapsedEventHandler(timerMapLoadExpired);
            _timerMapLoad.Start();
        }

        private void timerScriptLoadStart()
        {
            // Arms the script-load check that runs after _mapLoadExpiry milliseconds.
            // SetupWebBrowser calls this just before navigation, and DocumentCompleted or the
            // expiry handler stops it.
            _timerScriptLoad.Interval = _mapLoadExpiry;
            _timerScriptLoad.Elapsed += new System.Timers.ElapsedEventHandler(timerScriptLoadExpired);
            _timerScriptLoad.Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread pool thread, so this runs off the UI
        /// thread. If MapLoadStatus has not set 3 by then, the state becomes 2 (failed) and a
        /// message is shown.
        /// </summary>
        void timerMapLoadExpired(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (_mapLoadStatus != 3)
                {
                    _mapLoadStatus = 2;
                    System.Windows.MessageBox.Show("Map details still not loaded. Cannot use map functionality.");
                }
                timerMapLoadStop();
            }
            catch (Exception) { }
        }

        private void timerMapLoadStop()
        {
            try
            {
                _timerMapLoad.Stop();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// WebBrowser_DocumentCompleted sets 3 on success or 2 on a wrong title. If neither has
        /// happened within 30 seconds, the state becomes 2 here and the user is told.
        /// </summary>
        void timerScriptLoadExpired(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (_mapScriptsLoadStatus != 3)
                {
                    _mapScriptsLoadStatus = 2;
                    System.Windows.MessageBox.Show("Map scripts not loaded. Cannot use map functionality.");
                }
                timerScriptLoadStop();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method to setup the default web browser settings
        /// </summary>
        private void SetupWebBrowser()
        {
            // The default centre JSON is built before the address check, so it exists even when no
            // map loads. An empty or non-absolute map_uri returns before the timer starts and
            // before navigation, which leaves the browser blank with no timeout message. Otherwise
            // the script timer starts and Url navigation begins. ObjectForScripting set to this
            // relies on the class being ComVisible, which its attribute sets.
            try
            {
                MapSetting mapSetting = new MapSetting();
                mapSetting.lat = "12.959382";
                mapSetting.lon = "77.65242";
                mapSetting.zoom = "16";
                // Serialized as a one-element array holding one object whose lat, lon and zoom
                // values are strings.
                MapSetting[] jasonMapSetting = { mapSetting };
                JavaScriptSerializer jsSerialize = new JavaScriptSerializer();
                _mapSettingValueJSON = jsSerialize.Serialize(jasonMapSetting);

                if (string.IsNullOrEmpty(_mapUri) || !System.Uri.IsWellFormedUriString(_mapUri, System.UriKind.Absolute))
                {
                    return;
                }
                timerScriptLoadStart();
                _mapUrl = new Uri(_mapUri); // map url

                _webBrowser.Url = _mapUrl;
                _webBrowser.ObjectForScripting = this;
                // With dropping and browser shortcuts turned off, the user cannot move the control
                // away from the map page by dragging in a file or using key commands.
                _webBrowser.AllowWebBrowserDrop = false;
                _webBrowser.WebBrowserShortcutsEnabled = false;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Parsed map address; DocumentCompleted compares each event's Url with it.
        /// </summary>
        private Uri _mapUrl;
        /// <summary>
        /// Load states are 0 at start, 3 for loaded and 2 for failed. MapLoadStatus and the map
        /// timer set the first field; DocumentCompleted and the script timer set the second.
        /// </summary>
        private int _mapLoadStatus;
        private int _mapScriptsLoadStatus;
        System.Timers.Timer _timerScriptLoad;
        System.Timers.Timer _timerMapLoad;
        private System.Web.Script.Serialization.JavaScriptSerializer _jsonCreator;
        private System.Windows.Forms.WebBrowser _webBrowser;

        /// <summary>
        /// JSON of the default map centre and zoom, built by SetupWebBrowser and sent by
        /// InitializeDefaultLocation.
        /// </summary>
        private String _mapSettingValueJSON;


        #endregion

    }
}
