/*
 * Renders dispatcher activity reports (alerts, calls, audit records, locations) for a date range
 * into files, using RDLC templates and a local ReportViewer. Main reads eight positional
 * arguments, opens a queue-based log sender and loads localized caption strings. GenerateReport
 * then fetches rows from the reporting engine in pages of at most 60000 and renders each page to
 * its own numbered file, in a folder named after the range. Nearly all state lives in static
 * fields: captions and hidden flags are filled first, then copied into per-report ReportParameter
 * lists that the *Reporting methods hand to the viewer. Later steps read fields set by earlier
 * ones, so the call order in Main matters.
 */
using DispatcherShared;
using Dispatcher_Queue;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using AppLauncherCommon = AppLauncherCommonInterfaceInfrastructure;
using ReportingEngine = ReportEngine;
using System.Linq;
using System.Resources;
using LoggerLayer;
using ReportsCommon = ReportsCommonInterfaceInfrastructure;

namespace ReportGenerator
{
    internal class Program
    {
        /// <summary>
        /// Page size for every report type and output format: one rendered file holds at most this
        /// many rows, so a larger range is split across several files.
        /// </summary>
        private const int MaxExcelRows = 60000;
        /// <summary>
        /// Outgoing queue that carries log messages; InitializeLogger creates it, and it is null
        /// until then.
        /// </summary>
        private static Disp_QueueWrapper _loggerSenderWrapper = null;
        /// <summary>
        /// Source of localized captions. PopulateParams reads it on almost every line, so
        /// SetResourceFromFile must assign it before PopulateParams runs.
        /// </summary>
        private static ResourceManager m_resourceVariables = null;

        /// <summary>
        /// Shared data access object that supplies row counts and paged row lists for each report
        /// type. It also receives the resource manager through SetLiterals.
        /// </summary>
        private static ReportingEngine.Reports reportEngine = new ReportingEngine.Reports();
        /// <summary>
        /// Start of the reporting range: midnight of the day after the date given in args[0].
        /// </summary>
        private static DateTime _lastReportingTime;
        /// <summary>
        /// End of the reporting range, taken from args[7] as given, with no rounding to a day
        /// boundary.
        /// </summary>
        private static DateTime endDate;
        /// <summary>
        /// Selects which of the four report types GenerateReport runs; parsed from args[1].
        /// </summary>
        private static ReportsCommon.ScheduledReportType _scheduledReportType;
        /// <summary>
        /// Output folder for this run, set by CreateCurrentReportDirectory. Export and file
        /// numbering both read it, so it must be set before any report renders.
        /// </summary>
        private static String _currentReportPath;
        /// <summary>
        /// Each of these four lists holds the parameters handed to one template. Each
        /// Prepare*Params method replaces its list with a new one built from the current field
        /// values.
        /// </summary>
        private static List<ReportParameter> _location_paramList;
        private static List<ReportParameter> _audit_paramList;
        private static List<ReportParameter> _call_paramList;
        private static List<ReportParameter> _alert_paramList;
        /// <summary>
        /// Dispatcher caption shared by all four templates; PrepareParams builds it.
        /// </summary>
        private static String _param_dispatcher_info;
        /// <summary>
        /// Captions and hidden flags for the alert template. PopulateParams fills them, and
        /// PrepareAlertParams copies them into _alert_paramList.
        /// </summary>
        private static String _params_alert_type_header;
        private static String _params_alert_direction_header;
        private static String _params_alert_name_header;
        private static String _params_alert_mdn_header;
        private static String _params_alert_status_header;
        private static String _params_alert_time_header;
        private static String _params_alert_type_hidden;
        private static String _params_alert_direction_hidden;
        private static String _params_alert_name_hidden;
        private static String _params_alert_mnd_hidden;
        private static String _params_alert_status_hidden;
        private static String _params_alert_time_hidden;
        private static String _params_alert_header;
        /// <summary>
        /// Date range caption. PopulateParams empties it, and PrepareAlertReport sets it before
        /// rebuilding the alert list.
        /// </summary>
        private static String _params_alert_date_info;
        /// <summary>
        /// Captions and hidden flags for the call template, copied into _call_paramList by
        /// PrepareCallParams.
        /// </summary>
        private static String _params_call_direction_header;
        private static String _params_call_deliveryReport_header;
        private static String _params_call_duration_header;
        private static String _params_call_mdn_header;
        private static String _params_call_name_header;
        private static String _params_call_recordingAvailability_header;
        private static String _params_call_call_recordingAvailability_hidden;
        private static String _params_call_time_header;
        private static String _params_call_type_header;
        private static String _params_call_direction_hidden;
        private static String _params_call_duration_hidden;
        private static String _params_call_mdn_hidden;
        private static String _params_call_name_hidden;
        private static String _params_call_time_hidden;
        private static String _params_call_type_hidden;
        private static String _params_call_deliveryReport_hidden;
        private static String _params_call_header;
        private static String _params_call_date_info;
        /// <summary>
        /// Captions and hidden flags for the location template, copied into _location_paramList by
        /// PrepareLocationParams.
        /// </summary>
        private static String _params_location_name_header;
        private static String _params_location_mdn_header;
        private static String _params_location_presenceStatus_header;
        private static String _params_location_latitude_header;
        private static String _params_location_longitude_header;
        private static String _params_location_time_header;
        private static String _params_location_name_hidden;
        private static String _params_location_mdn_hidden;
        private static String _params_location_presenceStatus_hidden;
        private static String _params_location_latitude_hidden;
        private static String _params_location_longitude_hidden;
        private static String _params_location_time_hidden;
        private static String _params_location_header;
        private static String _params_location_date_info;
        /// <summary>
        /// Captions and hidden flags for the audit template, copied into _audit_paramList by
        /// PrepareAuditParams.
        /// </summary>
        private static String _params_audit_actionName_header;
        private static String _params_audit_message_header;
        private static String _params_audit_time_header;
        private static String _params_audit_actionName_hidden;
        private static String _params_audit_message_hidden;
        private static String _params_audit_time_hidden;
        private static String _params_audit_header;
        private static String _params_audit_date_info;
        private static String _params_audit_windowsUser_header;
        private static String _params_audit_windowsUser_hidden;
        private static String _dispatcherName;
        private static String _dispatcherMDN;
        /// <summary>
        /// Root folder from args[4]; each run's range folder is created beneath it.
        /// </summary>
        private static String _reportPath;
        /// <summary>
        /// Output format from args[5]. It chooses both the file extension and the rendering format
        /// name.
        /// </summary>
        private static ReportsCommon.ReportFormats _reportFormat;
        /// <summary>
        /// Folder from args[6] that holds the Default_*.rdlc templates.
        /// </summary>
        private static String _reportTemplatesPath;
        /// <summary>
        /// Logger handle. PostLoggertNotification sends nothing while this is null, so any message
        /// before InitializeLoggerModules is dropped.
        /// </summary>
        private static ILoggerLayerInterface tInterface;

        /// <summary>
        /// Runs the whole job once. Any exception from the steps ends the process with exit code -1
        /// after an attempt to log it; normal completion returns exit code 0.
        /// </summary>
        private static void Main(String[] args)
        {
            try
            {
                // Arguments come first because the directory and range depend on them, then the
                // log sender, then resources, which must exist before PopulateParams reads them.
                // SetResourceFromFile already populates and prepares once, and the two calls below
                // repeat that with the same resource data. PopulateParams runs last, so the date
                // captions stay empty until each report sets its own.
                SetParameters(args);
                InitializeLoggerModules();
                SetResourceFromFile();
                PrepareParams();
                PopulateParams();
                GenerateReport();
            }
            catch (System.Exception ex)
            {
                // A failure during argument parsing happens before the logger exists, so it ends
                // the process without any log message.
                if (tInterface != null)
                {
                    PostLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                }

                // Environment.Exit ends the process at once with a non-zero code the caller can
                // test.
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Reads positional arguments: 0 last reporting time, 1 ScheduledReportType name, 2
        /// dispatcher name, 3 dispatcher MDN, 4 output root folder, 5 ReportFormats name, 6
        /// templates folder, 7 end time. Fewer than eight arguments throws
        /// IndexOutOfRangeException, an unparsable date throws FormatException, and an unknown enum
        /// name throws ArgumentException; all of these reach Main.
        /// </summary>
        private static void SetParameters(String[] args)
        {
            try
            {
                // Convert.ToDateTime parses with the current culture, so the caller must pass
                // dates in the machine's format.
                _lastReportingTime = Convert.ToDateTime(args[0]);
                // Any time on a given day becomes 00:00 on the next day, so the range begins after
                // that whole day.
                _lastReportingTime = _lastReportingTime.Date.AddDays(1);
                // Enum.Parse here is case-sensitive and also accepts numeric strings.
                _scheduledReportType = (ReportsCommon.ScheduledReportType)Enum.Parse(typeof(ReportsCommon.ScheduledReportType), args[1]);
                _dispatcherName = args[2];
                _dispatcherMDN = args[3];
                _reportPath = args[4];
                _reportFormat = (ReportsCommon.ReportFormats)Enum.Parse(typeof(ReportsCommon.ReportFormats), args[5]);
                _reportTemplatesPath = args[6];
                endDate = Convert.ToDateTime(args[7]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// tInterface is set before the queue sender exists. If InitializeLogger then fails, the
        /// error post in Main finds no sender, and PostLoggertNotification's catch drops it
        /// silently.
        /// </summary>
        private static void InitializeLoggerModules()
        {
            tInterface = CLogger.GetLogger();
            tInterface.InitilaizeLoggerInterface();
            InitializeLogger();
            PostLoggertNotification(eLogMesssageType.INFO, "ReportGenerator Logger Initialised");
        }

        /// <summary>
        /// Builds one query definition for the whole range and runs the report types chosen by
        /// _scheduledReportType, all sharing one ReportViewer in local mode. With All they run in
        /// the order alert, call, audit, location. A value not matched by any branch renders
        /// nothing, but the success line is still logged.
        /// </summary>
        private static void GenerateReport()
        {
            try
            {
                PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   GenerateReport");
                // The same definition object is passed to every count and fetch call, so all
                // report types use the same range and settings.
                var reportDefination = new ReportsCommon.ReportDefination();
                reportDefination.IsDynamic = true;
                // ToUniversalTime treats the parsed values, which have Kind Unspecified, as local
                // time. The query bounds are therefore in UTC, while the folder name and captions
                // use the local dates.
                reportDefination.FromDate = _lastReportingTime.ToUniversalTime();
                reportDefination.ToDate = endDate.ToUniversalTime();
                reportDefination.AlertType = ReportsCommon.AlertTypes.None;
                reportDefination.ActionStatus = ReportsCommon.ActionStatus.None;
                reportDefination.CallType = ReportsCommon.CallTypes.NONE;
                // The folder must exist before rendering, because GetAppendedFileName lists its
                // files and ExportToFile writes into it.
                CreateCurrentReportDirectory(_lastReportingTime, endDate);

                // The viewer is used only as an in-process renderer; it is never shown.
                var staticReportViewer = new ReportViewer();
                try
                {
                    staticReportViewer.ProcessingMode = ProcessingMode.Local;
                    if (_scheduledReportType == ReportsCommon.ScheduledReportType.All)
                    {
                        PrepareAlertReport(reportDefination, staticReportViewer);
                        PrepareCallReport(reportDefination, staticReportViewer);
                        PrepareAuditReport(reportDefination, staticReportViewer);
                        PrepareLocationReport(reportDefination, staticReportViewer);
                    }
                    else if (_scheduledReportType == ReportsCommon.ScheduledReportType.Alert)
                    {
                        PrepareAlertReport(reportDefination, staticReportViewer);
                    }
                    else if (_scheduledReportType == ReportsCommon.ScheduledReportType.Call)
                    {
                        PrepareCallReport(reportDefination, staticReportViewer);
                    }
                    else if (_scheduledReportType == ReportsCommon.ScheduledReportType.Audit)
                    {
                        PrepareAuditReport(reportDefination, staticReportViewer);
                    }
                    else if (_scheduledReportType == ReportsCommon.ScheduledReportType.Location)
                    {
                        PrepareLocationReport(reportDefination, staticReportViewer);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Reset clears the last loaded template and data even when a report throws;
                    // the exception still propagates to Main.
                    staticReportViewer.Reset();
                }
                PostLoggertNotification(eLogMesssageType.INFO, "SUCCESSFULLY GENERATED REPORTS : " + DateTime.Now.ToString());
            }
            catch
            {
                throw;
            }
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   GenerateReport");            
        }

        /// <summary>
        /// Counts location rows for the range and renders them in pages, each pass fetching up to
        /// MaxExcelRows rows from index and writing one file. With 130000 rows the passes are (0,
        /// 60000), (60000, 60000) and (120000, 10000), giving Location, Location_1 and Location_2
        /// plus the extension in an empty folder.
        /// </summary>
        private static void PrepareLocationReport(ReportsCommon.ReportDefination reportDefination, ReportViewer staticReportViewer)
        {
            try
            {
                PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareLocationReport");
                _location_paramList.Clear();
                // Both dates are formatted MM-dd-yyyy, so times of day are dropped. The caption
                // must be set before PrepareLocationParams, which copies its current value into
                // the new list.
                _params_location_date_info = _lastReportingTime.ToString("MM-dd-yyyy") + " _ " + endDate.ToString("MM-dd-yyyy");
                PrepareLocationParams();

                var index = 0;
                var recordCount = 0;
                var locationRowCount =  reportEngine.GetRowCount("LocationData", reportDefination);

                // A zero count returns before any fetch, so no file is created and the EXIT line
                // is not logged.
                if(locationRowCount == 0)
                {
                    return;
                }

                do
                {
                    // Takes a full page while one still fits strictly below the total, otherwise
                    // the remainder. With 120000 rows, the second pass has index 60000;
                    // 60000+60000 is not below 120000, so it takes 120000-60000 = 60000 and the
                    // loop ends at index 120000.
                    recordCount = index + MaxExcelRows < locationRowCount ? MaxExcelRows : locationRowCount - index;
                    var locations = new List<ReportingEngine.Location>();
                    locations = reportEngine.FindLocationData(reportDefination, index, recordCount.ToString());
                    LocationReporting(locations, staticReportViewer);
                    // Advancing by exactly the amount requested keeps the offsets contiguous, so
                    // while the total holds steady no row is fetched twice or skipped.
                    index += recordCount;
                    recordCount = 0;
                }
                while (index < locationRowCount);
                PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareLocationReport");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Pages over the AUDIT rows the same way as the location report. Each page becomes a file
        /// named Audit, Audit_1 and so on, and zero rows writes nothing.
        /// </summary>
        private static void PrepareAuditReport(ReportsCommon.ReportDefination reportDefination, ReportViewer staticReportViewer)
        {
            try
            {
                PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareAuditReport");
                _audit_paramList.Clear();
                // Set before PrepareAuditParams so the new audit list carries this range caption.
                _params_audit_date_info = _lastReportingTime.ToString("MM-dd-yyyy") + " _ " + endDate.ToString("MM-dd-yyyy");
                PrepareAuditParams();

                var index = 0;
                var recordCount = 0;
                var auditRowCount = reportEngine.GetRowCount("AUDIT", reportDefination);

                if (auditRowCount == 0)
                {
                    return;
                }

                do
                {
                    // Full page while one fits strictly below the total, otherwise the remainder.
                    recordCount = index + MaxExcelRows < auditRowCount ? MaxExcelRows : auditRowCount - index;
                    var audits = new List<ReportingEngine.Audit>();
                    audits = reportEngine.FindAuditData(reportDefination, index, recordCount.ToString());
                    AuditReporting(audits, staticReportViewer);
                    index += recordCount;
                    recordCount = 0;
                }
                while (index < auditRowCount);
                PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareAuditReport");

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Pages over CallLogs rows the same way; each page is rendered by CallReporting into a
        /// Call file, and zero rows writes nothing.
        /// </summary>
        private static void PrepareCallReport(ReportsCommon.ReportDefination reportDefination, ReportViewer staticReportViewer)
        {
            try
            {
                PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareCallReport");
                _call_paramList.Clear();
                // Must come before PrepareCallParams, which copies the caption into the call list.
                _params_call_date_info = _lastReportingTime.ToString("MM-dd-yyyy") + " _ " + endDate.ToString("MM-dd-yyyy");

                PrepareCallParams();
                var index = 0;
                var recordCount = 0;
                var callRowCount = reportEngine.GetRowCount("CallLogs", reportDefination);

                if (callRowCount == 0)
                {
                    return;
                }

                do
                {
                    recordCount = index + MaxExcelRows < callRowCount ? MaxExcelRows : callRowCount - index;
                    var calls = new List<ReportingEngine.Call>();
                    calls = reportEngine.FindCallsData(reportDefination, index, recordCount.ToString());

                    if (callRowCount > 0)
                    {
                        CallReporting(calls, staticReportViewer);
                    }

                    index += recordCount;
                    recordCount = 0;
                }
                while (index < callRowCount);
                PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareCallReport");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Pages over Alerts rows the same way; each page is rendered by AltertReporting into an
        /// Alert file, and zero rows writes nothing.
        /// </summary>
        private static void PrepareAlertReport(ReportsCommon.ReportDefination reportDefination, ReportViewer staticReportViewer)
        {
            try
            {
                PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareAlertReport");
                _alert_paramList.Clear();
                // Must come before PrepareAlertParams, which copies the caption into the alert
                // list.
                _params_alert_date_info = _lastReportingTime.ToString("MM-dd-yyyy") + " _ " + endDate.ToString("MM-dd-yyyy");

                PrepareAlertParams();
                var alertRowCount = reportEngine.GetRowCount("Alerts", reportDefination);
                var index = 0;
                var recordCount = 0;

                if (alertRowCount == 0)
                {
                    return;
                }

                do
                {
                    // Full page while one fits strictly below the total, otherwise the remainder.
                    recordCount = index + MaxExcelRows < alertRowCount ? MaxExcelRows : alertRowCount - index;
                    var alerts = new List<ReportingEngine.Alert>();
                    alerts = reportEngine.FindAlertsData(reportDefination, index, recordCount.ToString());

                    if (alertRowCount > 0)
                    {
                        AltertReporting(alerts, staticReportViewer);
                    }

                    index += recordCount;
                    recordCount = 0;
                }
                while (index < alertRowCount);
                PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareAlertReport");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the output folder as the root path plus "MM-dd-yyyy__MM-dd-yyyy" from the start
        /// and end dates, creating it and any missing parents if absent. A rerun for the same dates
        /// reuses the folder, so numbering in GetAppendedFileName continues after the files already
        /// there.
        /// </summary>
        private static void CreateCurrentReportDirectory(DateTime startdate, DateTime endDate)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   CreateCurrentReportDirectory");
            _currentReportPath = Path.Combine(_reportPath, startdate.Date.ToString("MM-dd-yyyy") + "__" + endDate.Date.ToString("MM-dd-yyyy"));
            if (!Directory.Exists(_currentReportPath))
            {
                Directory.CreateDirectory(_currentReportPath);
            }
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   CreateCurrentReportDirectory");
        }

        /// <summary>
        /// Opens the outgoing queue whose address is read from the shared local configuration's
        /// appSettings under the AppLauncher key. A missing key makes the Settings lookup return
        /// null, and .Value then throws, stopping the run.
        /// </summary>
        public static void InitializeLogger()
        {
            Configuration objConfiguraion = SharedProperties.LocalConfiguraion;
            string strAddress = objConfiguraion.AppSettings.Settings[AppLauncherCommon.Helper.AppLauncherAppSettingsKey].Value;
            _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.OpenOutgoingQueue) { Address = strAddress }, true);
            PostLoggertNotification(eLogMesssageType.INFO, "Logger sender for Dispatcher service initialized");
        }

        /// <summary>
        /// Sends one log line to the queue: the label carries the message type name, and the body
        /// carries a local timestamp and a fixed prefix before the text. Nothing is sent until
        /// tInterface is set. Any exception is swallowed, including one from a sender not yet
        /// created, so logging never stops report generation.
        /// </summary>
        public static void PostLoggertNotification(eLogMesssageType MsgType, String strLogMessage)
        {
            try
            {
                if (null != tInterface)
                {
                    Disp_QueueMessage objMessage = new Disp_QueueMessage();
                    objMessage.QueueMessageFormat.Label = MsgType.ToString();
                    objMessage.QueueMessageFormat.AppSpecific = 460;
                    objMessage.QueueMessageFormat.Body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " :  Report Generator ::::" + strLogMessage;
                    _loggerSenderWrapper.SendMessage(objMessage);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the resource manager, hands it to the reporting engine through SetLiterals, then
        /// fills the caption fields and builds the parameter lists. PopulateParams has to follow
        /// the assignment because it reads m_resourceVariables.
        /// </summary>
        private static void SetResourceFromFile()
        {
            var resourceFilePath = SharedProperties.ResourcePath;
            m_resourceVariables = new ResourceManagerExt();
            reportEngine.SetLiterals(m_resourceVariables);
            PopulateParams();
            PrepareParams();
        }

        /// <summary>
        /// Builds the dispatcher caption, then rebuilds all four parameter lists from the current
        /// field values. A name of "Unit 7" and an MDN of "123" give "Unit 7: 123".
        /// </summary>
        private static void PrepareParams()
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareParams");
            #region Params to be sent for report
            if (!string.IsNullOrEmpty(_dispatcherName) && !string.IsNullOrEmpty(_dispatcherMDN))
            {
                _param_dispatcher_info = _dispatcherName + ": " + _dispatcherMDN;
            }
            else
            {
                // If either part is empty, the caption becomes two spaces rather than a
                // half-filled one.
                _param_dispatcher_info = "  ";
            }
            #endregion

            PrepareCallParams();
            PrepareAlertParams();
            PrepareAuditParams();
            PrepareLocationParams();
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareParams");
        }

        /// <summary>
        /// Fills every caption from the resource manager, falling back to a built-in English text
        /// when the lookup returns null or empty, and sets every hidden flag. It also clears the
        /// four date captions, so it must run before the Prepare*Report methods set them. The lists
        /// are not touched here; values reach the templates only when a Prepare*Params method runs
        /// afterwards.
        /// </summary>
        private static void PopulateParams()
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PopulateParams");

            #region Alert Params


            _params_audit_date_info = "";
            _params_location_date_info = "";
            _params_call_date_info = "";
            _params_alert_date_info = "";


            // Each caption calls GetString twice on the same key, once to test and once to use.
            // Keys such as txtGenericName, txtGenericTime and txtGenericPhoneId feed more than one
            // report, so changing one text changes every report that uses it.
            _params_alert_type_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericType"))) ? "Type" : m_resourceVariables.GetString("txtGenericType");
            _params_alert_direction_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtAlertDirectionHeader"))) ? "Direction" : m_resourceVariables.GetString("txtAlertDirectionHeader");
            _params_alert_name_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericName"))) ? "Name" : m_resourceVariables.GetString("txtGenericName");
            _params_alert_mdn_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericPhoneId"))) ? "MDN" : m_resourceVariables.GetString("txtGenericPhoneId");
            _params_alert_status_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtAlertStatusHeader"))) ? "Status" : m_resourceVariables.GetString("txtAlertStatusHeader");
            _params_alert_time_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericTime"))) ? "Time" : m_resourceVariables.GetString("txtGenericTime");
            _params_alert_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtAlertReportHeader"))) ? "IPA INFORMATION" : m_resourceVariables.GetString("txtAlertReportHeader");
            // Hidden flags are passed as the strings "T" or "F" to the templates' *_hidden
            // parameters.
            _params_alert_type_hidden = "F";
            _params_alert_direction_hidden = "F";
            _params_alert_name_hidden = "F";
            _params_alert_mnd_hidden = "F";
            _params_alert_status_hidden = "F";
            _params_alert_time_hidden = "F";
            #endregion

            #region Call Params 
            _params_call_direction_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericDirection"))) ? "Direction" : m_resourceVariables.GetString("txtGenericDirection");
            _params_call_duration_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtCallDurationHeader"))) ? "Duration" : m_resourceVariables.GetString("txtCallDurationHeader");
            _params_call_mdn_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericPhoneId"))) ? "MDN" : m_resourceVariables.GetString("txtGenericPhoneId");
            _params_call_name_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericName"))) ? "Name" : m_resourceVariables.GetString("txtGenericName");
            _params_call_recordingAvailability_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtCallRecordingAvailabilityHeader"))) ? "Recording Availability" : m_resourceVariables.GetString("txtCallRecordingAvailabilityHeader");
            _params_call_deliveryReport_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtCallDeliveryReportHeader"))) ? "Delivery Report" : m_resourceVariables.GetString("txtCallDeliveryReportHeader");
            _params_call_time_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericTime"))) ? "Time" : m_resourceVariables.GetString("txtGenericTime");
            _params_call_type_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericType"))) ? "Type" : m_resourceVariables.GetString("txtGenericType");
            _params_call_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtCallReportHeader"))) ? "CALL INFORMATION" : m_resourceVariables.GetString("txtCallReportHeader");

            _params_call_direction_hidden = "F";
            _params_call_duration_hidden = "F";
            _params_call_mdn_hidden = "F";
            _params_call_name_hidden = "F";
            // Recording availability is the only flag set to "T"; every other flag in all four
            // sections is "F".
            _params_call_call_recordingAvailability_hidden = "T";
            _params_call_time_hidden = "F";
            _params_call_type_hidden = "F";
            _params_call_deliveryReport_hidden = "F";
            #endregion

            #region Location Params
            _params_location_name_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericName"))) ? "Name" : m_resourceVariables.GetString("txtGenericName");
            _params_location_mdn_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericPhoneId"))) ? "MDN" : m_resourceVariables.GetString("txtGenericPhoneId");
            _params_location_presenceStatus_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtLocationPresenceStatusHeader"))) ? "Status" : m_resourceVariables.GetString("txtLocationPresenceStatusHeader");
            _params_location_latitude_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericLattitute"))) ? "Latitude" : m_resourceVariables.GetString("txtGenericLattitute");
            _params_location_longitude_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericLongitude"))) ? "Longitude" : m_resourceVariables.GetString("txtGenericLongitude");
            _params_location_time_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericTime"))) ? "Time" : m_resourceVariables.GetString("txtGenericTime");
            _params_location_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtLocationReportHeader"))) ? "LOCATION INFORMATION" : m_resourceVariables.GetString("txtLocationReportHeader");

            _params_location_name_hidden = "F";
            _params_location_mdn_hidden = "F";
            _params_location_presenceStatus_hidden = "F";
            _params_location_latitude_hidden = "F";
            _params_location_longitude_hidden = "F";
            _params_location_time_hidden = "F";
            #endregion

            #region Audit Params
            _params_audit_actionName_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericActionNameHeader"))) ? "Action Type" : m_resourceVariables.GetString("txtGenericActionNameHeader");
            _params_audit_message_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtAuditMessageHeader"))) ? "Message" : m_resourceVariables.GetString("txtAuditMessageHeader");
            _params_audit_time_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtGenericTime"))) ? "Time" : m_resourceVariables.GetString("txtGenericTime");
            _params_audit_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtAuditReportHeader"))) ? "AUDIT INFORMATION" : m_resourceVariables.GetString("txtAuditReportHeader");
            _params_audit_windowsUser_header = (string.IsNullOrEmpty(m_resourceVariables.GetString("txtAuditUserHeader"))) ? "User" : m_resourceVariables.GetString("txtAuditUserHeader");


            _params_audit_actionName_hidden = "F";
            _params_audit_message_hidden = "F";
            _params_audit_time_hidden = "F";
            _params_audit_windowsUser_hidden = "F";
            #endregion
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PopulateParams");
        }

        /// <summary>
        /// Replaces _call_paramList with a new list. Each name must match a parameter declared in
        /// Default_Call.rdlc, and each value is the field's string at this moment, so later field
        /// changes reach the template only after this method runs again.
        /// </summary>
        private static void PrepareCallParams()
        {

            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareCallParams");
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
            _call_paramList.Add(new ReportParameter("call_deliveryReport_hidden", _params_call_deliveryReport_hidden));
            _call_paramList.Add(new ReportParameter("call_header", _params_call_header));
            _call_paramList.Add(new ReportParameter("call_date_info", _params_call_date_info));
            _call_paramList.Add(new ReportParameter("call_dispatcher_info", _param_dispatcher_info));
            _call_paramList.Add(new ReportParameter("call_deliveryReport_header", _params_call_deliveryReport_header));
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareCallParams");
        }

        /// <summary>
        /// Builds the alert list for Default_Alert.rdlc the same way; names such as
        /// alert_mnd_hidden must match the template's parameter names exactly.
        /// </summary>
        private static void PrepareAlertParams()
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareAlertParams");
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
            _alert_paramList.Add(new ReportParameter("alert_date_info", _params_alert_date_info));
            _alert_paramList.Add(new ReportParameter("alert_dispatcher_info", _param_dispatcher_info));
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareAlertParams");
        }

        /// <summary>
        /// Builds the audit list for Default_Audit.rdlc, including the Windows user caption and its
        /// flag.
        /// </summary>
        private static void PrepareAuditParams()
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareAuditParams");
            _audit_paramList = new List<ReportParameter>();
            _audit_paramList.Add(new ReportParameter("audit_actionName_header", _params_audit_actionName_header));
            _audit_paramList.Add(new ReportParameter("audit_message_header", _params_audit_message_header));
            _audit_paramList.Add(new ReportParameter("audit_time_header", _params_audit_time_header));
            _audit_paramList.Add(new ReportParameter("audit_actionName_hidden", _params_audit_actionName_hidden));
            _audit_paramList.Add(new ReportParameter("audit_message_hidden", _params_audit_message_hidden));
            _audit_paramList.Add(new ReportParameter("audit_time_hidden", _params_audit_time_hidden));
            _audit_paramList.Add(new ReportParameter("audit_header", _params_audit_header));
            _audit_paramList.Add(new ReportParameter("audit_date_info", _params_audit_date_info));
            _audit_paramList.Add(new ReportParameter("audit_dispatcher_info", _param_dispatcher_info));
            _audit_paramList.Add(new ReportParameter("audit_windowsUser_header", _params_audit_windowsUser_header));
            _audit_paramList.Add(new ReportParameter("audit_windowsUser_hidden", _params_audit_windowsUser_hidden));
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareAuditParams");
        }
        /// <summary>
        /// Builds the location list for Default_Location.rdlc; "location_dispather_info" must match
        /// the template's parameter name exactly.
        /// </summary>
        private static void PrepareLocationParams()
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   PrepareLocationParams");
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
            _location_paramList.Add(new ReportParameter("location_date_info", _params_location_date_info));
            _location_paramList.Add(new ReportParameter("location_dispather_info", _param_dispatcher_info));
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   PrepareLocationParams");
        }

        /// <summary>
        /// Renders one page of audit rows. Reset drops the previous template, and the path then
        /// points at Default_Audit.rdlc in the templates folder. The data source name must equal
        /// the dataset name in that template. Parameters are applied after the path so they refer
        /// to the template just loaded, and the report is then exported.
        /// </summary>
        private static void AuditReporting(List<ReportingEngine.Audit> audit_source, ReportViewer staticReportViewer)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   AuditReporting");
            staticReportViewer.Reset();
            staticReportViewer.LocalReport.ReportPath = Path.Combine(_reportTemplatesPath, "Default_Audit.rdlc");
            staticReportViewer.LocalReport.DataSources.Clear();
            ReportDataSource audit_datasource = new ReportDataSource();
            audit_datasource.Name = "audit_datasource";
            audit_datasource.Value = audit_source;
            staticReportViewer.LocalReport.DataSources.Add(audit_datasource);
            staticReportViewer.LocalReport.SetParameters(_audit_paramList.ToArray());
            // The file itself is produced by LocalReport.Render in ExportToFile.
            staticReportViewer.RefreshReport();
            ExportDispatcherReport(staticReportViewer, ReportsCommon.ReportType.Audit);
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   AuditReporting");
        }

        /// <summary>
        /// Renders one page of alert rows with the same steps, using Default_Alert.rdlc and
        /// alert_datasource.
        /// </summary>
        private static void AltertReporting(List<ReportingEngine.Alert> alert_source, ReportViewer staticReportViewer)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   AltertReporting");
            staticReportViewer.Reset();
            staticReportViewer.LocalReport.ReportPath = Path.Combine(_reportTemplatesPath, "Default_Alert.rdlc");
            staticReportViewer.LocalReport.DataSources.Clear();
            ReportDataSource alert_datasource = new ReportDataSource();
            alert_datasource.Name = "alert_datasource";
            alert_datasource.Value = alert_source;
            staticReportViewer.LocalReport.DataSources.Add(alert_datasource);
            staticReportViewer.LocalReport.SetParameters(_alert_paramList.ToArray());
            staticReportViewer.RefreshReport();
            ExportDispatcherReport(staticReportViewer, ReportsCommon.ReportType.Alert);
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   AltertReporting");
        }


        /// <summary>
        /// Renders one page of location rows with the same steps, using Default_Location.rdlc and
        /// location_datasource.
        /// </summary>
        private static void LocationReporting(List<ReportingEngine.Location> location_source, ReportViewer staticReportViewer)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   LocationReporting");
            staticReportViewer.Reset();
            staticReportViewer.LocalReport.ReportPath = Path.Combine(_reportTemplatesPath, "Default_Location.rdlc");
            staticReportViewer.LocalReport.DataSources.Clear();
            ReportDataSource location_datasource = new ReportDataSource();
            location_datasource.Name = "location_datasource";
            location_datasource.Value = location_source;
            staticReportViewer.LocalReport.DataSources.Add(location_datasource);
            staticReportViewer.LocalReport.SetParameters(_location_paramList.ToArray());
            staticReportViewer.RefreshReport();
            ExportDispatcherReport(staticReportViewer, ReportsCommon.ReportType.Location);
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   LocationReporting");
        }

        /// <summary>
        /// Renders one page of call rows with the same steps, using Default_Call.rdlc and
        /// call_datasource.
        /// </summary>
        private static void CallReporting(List<ReportingEngine.Call> call_source, ReportViewer staticReportViewer)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   CallReporting");
            staticReportViewer.Reset();
            staticReportViewer.LocalReport.ReportPath = Path.Combine(_reportTemplatesPath, "Default_Call.rdlc");
            staticReportViewer.LocalReport.DataSources.Clear();
            ReportDataSource call_datasource = new ReportDataSource();
            call_datasource.Name = "call_datasource";
            call_datasource.Value = call_source;
            staticReportViewer.LocalReport.DataSources.Add(call_datasource);
            staticReportViewer.LocalReport.SetParameters(_call_paramList.ToArray());
            staticReportViewer.RefreshReport();
            ExportDispatcherReport(staticReportViewer, ReportsCommon.ReportType.Call);
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   CallReporting");
        }

        /// <summary>
        /// Works out the next free file name for the type, adds the extension for _reportFormat,
        /// then renders with the matching rendering format name. If _reportFormat is none of Excel,
        /// PDF or Word, no file is written.
        /// </summary>
        private static void ExportDispatcherReport(ReportViewer staticReportViewer, ReportsCommon.ReportType reportType)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   ExportDispatcherReport");
            string strReportName = "";
            string targetPath = "";

            // The name is worked out before this page is written, so it counts the pages already
            // in the folder and gets the next suffix.
            strReportName = GetReportFileName(reportType) + GetReportFileFormat();
            targetPath = Path.Combine(_currentReportPath, strReportName);

            if (_reportFormat == ReportsCommon.ReportFormats.Excel)
            {
                // "Excel", "pdf" and "Word" are rendering extension names for LocalReport.Render;
                // they pair with the .xls, .pdf and .doc extensions from GetReportFileFormat.
                ExportToFile(staticReportViewer, targetPath, "Excel");
            }
            else if (_reportFormat == ReportsCommon.ReportFormats.PDF)
            {
                ExportToFile(staticReportViewer, targetPath, "pdf");
            }
            else if (_reportFormat == ReportsCommon.ReportFormats.Word)
            {
                ExportToFile(staticReportViewer, targetPath, "Word");
            }
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   ExportDispatcherReport");
        }

        /// <summary>
        /// Renders the whole report into one byte array in memory, then writes it to the path,
        /// where FileMode.Create overwrites any file of the same name. The stream is closed in
        /// finally even when the write fails. Null device info means the renderer's defaults apply;
        /// the warnings and stream IDs are not used.
        /// </summary>
        private static void ExportToFile(ReportViewer staticReportViewer, string fullReportPath, string reportFormat)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   ExportToFile");
            Warning[] warning = null;
            string[] streamIDs = null;
            string mimeType, encoding, extension;

            var bytes = staticReportViewer.LocalReport.Render(reportFormat, null, out mimeType, out encoding, out extension, out streamIDs, out warning);
            var fs = new FileStream(fullReportPath, FileMode.Create);
            try
            {
                fs.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                fs.Close();
                fs.Dispose();
                bytes = null;
            }
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   ExportToFile");
        }

        /// <summary>
        /// Maps the report type to its base name and numbers it. A type outside the four cases
        /// returns an empty name, leaving only the extension.
        /// </summary>
        private static string GetReportFileName(ReportsCommon.ReportType reportType)
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   GetReportFileName");
            string fileName = "";
            switch (reportType)
            {
                case ReportsCommon.ReportType.Alert:
                    fileName = GetAppendedFileName("Alert");
                    break;
                case ReportsCommon.ReportType.Audit:
                    fileName = GetAppendedFileName("Audit");
                    break;
                case ReportsCommon.ReportType.Call:
                    fileName = GetAppendedFileName("Call");
                    break;
                case ReportsCommon.ReportType.Location:
                    fileName = GetAppendedFileName("Location");
                    break;
            }
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   GetReportFileName");
            return fileName;
        }

        /// <summary>
        /// Counts files in the current folder whose names start with the base name and appends that
        /// count: none gives "Call", one gives "Call_1", two give "Call_2". Any file starting with
        /// the prefix counts, whatever its extension. The folder must already exist, or GetFiles
        /// throws.
        /// </summary>
        private static string GetAppendedFileName(string fileName)
        {
            try
            {
                var dir = new DirectoryInfo(_currentReportPath);
                var existingFiles = dir.GetFiles().Where(file => file.Name.StartsWith(fileName)).Count();
                if (existingFiles >= 1)
                {
                    // The count, not the highest existing suffix, picks the number, so it stays
                    // correct only while the files in the folder are numbered without gaps.
                    return $"{fileName}_{existingFiles}";
                }
                return fileName;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps _reportFormat to the file extension; any other value gives an empty extension.
        /// </summary>
        private static string GetReportFileFormat()
        {
            PostLoggertNotification(eLogMesssageType.DEBUG, "ENTER::   GetReportFileFormat");
            string formatType = "";
            switch (_reportFormat)
            {
                case ReportsCommon.ReportFormats.Excel:
                    formatType = ".xls";
                    break;
                case ReportsCommon.ReportFormats.PDF:
                    formatType = ".pdf";
                    break;
                case ReportsCommon.ReportFormats.Word:
                    formatType = ".doc";
                    break;
            }
            PostLoggertNotification(eLogMesssageType.DEBUG, "EXIT::   GetReportFileFormat");
            return formatType;
        }
    }
}
