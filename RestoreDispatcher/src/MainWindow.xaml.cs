/*
 * Runs the window of a restore tool for a local PostgreSQL server. The tool stops and restarts the
 * server, lists backup and archival records read from it, and restores a database backup file, a
 * set of activation files, or a chain of archival files. Window_Loaded resolves the install paths,
 * fills the language list, loads the matching resource file and calls SetApplication.
 * SetApplication localizes the controls, refuses to run while any watched process is open,
 * restarts the server and fills both grids; a language change repeats SetResourceManager and
 * SetApplication. File restores pass through btnRestore_Click, ValidateRestoreProcess and a
 * BackgroundWorker whose DoWork picks the action from _selectedRestoreType and posts its results
 * back to the UI thread with Dispatcher.BeginInvoke, while archival restores run directly on the
 * UI thread from the grid selection. Closing the window after validation has passed stops the
 * server with pg_ctl and then ends any postgres.exe processes still found.
 */
using System;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;
using BackupRestoreLibrary;
using System.ComponentModel;
using System.Linq;
using Diagnostics = System.Diagnostics;
using DispatcherShared;
using System.Management;
using Npgsql;
using System.Text.RegularExpressions;
using System.Globalization;
using Microsoft.Win32;

namespace RestoreDispatcher
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Class Fields
        /// <summary>
        /// Default file names for application and database backups; GetBackupFileName hands them
        /// out by restore type.
        /// </summary>
        private const string ApplicationBackupName = @"DispatchConsole_Application.zip";
        private const string DatabaseBackupName = @"DispatchConsole_Database_Backup.backup";
        private const string DispatchConsoleApplicationPath32 = @"SOFTWARE\Brinetec Networks\Dispatch Console";
        private const string DispatchConsoleApplicationPath64 = @"SOFTWARE\Brinetec Networks\Dispatch Console";

        #region CDE Activation Files

        /// <summary>
        /// Description : Private class to declare the CDE Activation Files
        /// </summary>
        private class ActivationFileInfo
        {
            /// <summary>
            /// Description : Name, to store the name of the activation file
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Description : Validate Exist, to store the Validation if this file is manditory
            /// If this file is manditory then validate the existance else don't not need to validate the flag
            /// </summary>
            /// <returns></returns>
            public bool ValidateExist { get; set; }
        }

        #endregion CDE Activation Files

        /// <summary>
        /// Archival rows last read from the database, newest reload wins; stays null until
        /// PopulateArchivalInformation runs, which tabBackUpSelections_SelectionChanged uses to
        /// decide whether a lazy load is needed.
        /// </summary>
        private List<BackupDetail> _archivalInformation;
        /// <summary>
        /// Localized string source built from the selected language's XML file; every label,
        /// message box and grid header reads through it, so SetResourceManager must run before
        /// SetApplication.
        /// </summary>
        private ResourceManager _resourceManager;
        /// <summary>
        /// Set only at the end of Window_Loaded so that the selection events raised while
        /// PopulateLanguages fills the language box do not trigger a second resource reload.
        /// </summary>
        private bool _loadingComplete = false;
        /// <summary>
        /// Raised while a combo box's ItemsSource is being replaced so that
        /// cboTheames_SelectionChanged ignores the resulting selection events and does not reapply
        /// a theme mid-reload.
        /// </summary>
        private bool _isLoadingForLanguageChange = false;
        private Logger logger;

        #endregion Class Fields

        #region Class Properties

        /// <summary>
        /// Database-side helper used for the install path, backup listings, restores and archival
        /// bookkeeping; GetBackupDetails closes its connection after every read.
        /// </summary>
        private BackupRestore _backupRestore = new BackupRestore();
        /// <summary>
        /// Result flag written by ValidateRestoreProcess; callers reset it to true first and read
        /// it afterwards, and Window_Closing only stops the server when it is still true.
        /// </summary>
        private bool _validationPassed = true;
        /// <summary>
        /// Server data folder, derived in Window_Loaded as the sibling "data" folder of pgsql\bin;
        /// its existence decides whether the server is started, stopped or queried at all.
        /// </summary>
        private string _dataPath;
        private string _applicationPath = string.Empty;
        /// <summary>
        /// Restore type captured on the UI thread in btnRestore_Click so that worker_DoWork can
        /// read it without touching the combo box from the background thread.
        /// </summary>
        private string _selectedRestoreType = string.Empty;
        /// <summary>
        /// Stays false until startup validation passes, so tab switches made earlier do not try to
        /// load archival data.
        /// </summary>
        private bool _selectionChangeAllowed = false;
        /// <summary>
        /// Process names (without ".exe", matching Process.ProcessName) that must not be running
        /// for a restore; filled in Window_Loaded and checked by AddDispatcherProcess.
        /// </summary>
        private List<string> _processesToBeStopped = new List<string>();
        /// <summary>
        /// Runs file restores off the UI thread; handlers are attached once in Window_Loaded, and
        /// RunWorkerAsync throws while a previous run is still busy.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Key/value pairs read from a registry backup XML by ReadFromRegistryBackup; element local
        /// names become keys.
        /// </summary>
        private Dictionary<string, string> _registryInfo = new Dictionary<string, string>();
        /// <summary>
        /// Activation files copied by RestoreCDEActivationFile, filled once by
        /// PrepareActivationFileInfo in the constructor.
        /// </summary>
        private List<ActivationFileInfo> _cdeActivationFiles = new List<ActivationFileInfo>();
        private string _pgPassword = SharedProperties.PGPassword;
        private string _pgDatabaseName = SharedProperties.PGDatabaseName;

        /// <summary>
        /// Description : EnglishResourceFileName to store Resource.fileName so that if we dont get anything from Resource.fileName then we can fallback to the default one
        /// </summary>
        /// <returns></returns>
        public string EnglishResourceFileName = "Resources";
        /// <summary>
        /// Folder of the server binaries, set in Window_Loaded to &lt;application
        /// path&gt;\pgsql\bin; pg_ctl.exe is launched from here.
        /// </summary>
        private string _postgresPath = string.Empty;
        /// <summary>
        /// Folder holding this executable; the constructor walks one level up from it to find the
        /// installed UI folder.
        /// </summary>
        private string restoreAppRunningDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        private string dispBaseFolder = string.Empty;
        private string dispInstalledDirectory = string.Empty;
        private string dispResourceDirectory = string.Empty;
        /// <summary>
        /// Standard error and output text of the last pg_ctl status call, appended line by line by
        /// the data-received handlers without separators and read by CheckIfServerIsRunning.
        /// </summary>
        private string _error = string.Empty;
        private string _output = string.Empty;
        /// <summary>
        /// Milliseconds StartDatabaseServer waits for pg_ctl start before killing it; 180000 ms is
        /// three minutes.
        /// </summary>
        private int WaitTime = 180000;

        #endregion Class Properties

        #region Constructor
        /// <summary>
        /// Builds the UI, derives the resource folder from the executable location, creates the
        /// logger and fills the activation file list; errors are logged and shown rather than
        /// rethrown.
        /// </summary>
        public MainWindow()
        {
            try
            {
                this.InitializeComponent();
                // Example: an executable in C:\X\Restore gives base C:\X, UI folder C:\X\Dispatch
                // Console UI and resources C:\X\Dispatch Console UI\Resources.
                dispBaseFolder = Directory.GetParent(restoreAppRunningDirectory).FullName;
                dispInstalledDirectory = Path.Combine(dispBaseFolder, "Dispatch Console UI");
                dispResourceDirectory = Path.Combine(dispInstalledDirectory, "Resources");
                this.logger = new Logger();
                this.logger.WriteLog(eLogMesssageType.INFO, "Logger Module Initilization completed.");
                this.PrepareActivationFileInfo();
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
                MessageBox.Show(exception.ToString());
            }
        }

        #endregion Constructor

        #region Class Methods

        #region CDE Activation Files

        /// <summary>
        /// Description : PrepareActivationFileInfo, method to load the activation information to the list object.
        /// Add all the acitvation files related to CDE
        /// Keep adding more to the list in future it required
        /// </summary>
        /// <returns></returns>
        private void PrepareActivationFileInfo()
        {
            // Every entry has ValidateExist false, so with this list a missing source file is
            // skipped instead of failing the restore.
            this._cdeActivationFiles.Add(new ActivationFileInfo() { Name = "kn_up_config_7_4.xml", ValidateExist = false });
            this._cdeActivationFiles.Add(new ActivationFileInfo() { Name = "kn_up_user.xml", ValidateExist = false });
            this._cdeActivationFiles.Add(new ActivationFileInfo() { Name = "kn_up_config_sec_key.xml", ValidateExist = false });
            this._cdeActivationFiles.Add(new ActivationFileInfo() { Name = "brinetecP2T.db", ValidateExist = false });
        }

        #endregion CDE Activation Files

        /// <summary>
        /// Description : ExitingApplication, method to stop the database and close the application
        /// </summary>
        private void ExitingApplication()
        {
            try
            {
                this.logger.WriteLog(eLogMesssageType.INFO, "Request for Exiting Application.");
                // The server is stopped before shutdown; a failure is only logged so that Shutdown
                // on the next line still runs.
                this.StopPostgresDB();
            }
            catch (Exception exception)
            {
                this.logger.WriteLog(eLogMesssageType.ERROR, "Error while exiting" + exception.ToString());
            }
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Description : SetResourceManager, method to initialize resource manager
        /// User select language then based on the selected language, we initialize resource manager
        /// </summary>
        /// <returns></returns>
        public void SetResourceManager()
        {
            this.logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The selected language Id picks the resource file, for example "en-US" gives
                // "Resources-en-US.xml" in the resource folder; if nothing is selected the cast
                // yields null, reading Id throws and the outer catch only logs it.
                string fileName = "Resources-" + ((ComboBoxItem)cboLanguage.SelectedItem).Id + ".xml";
                try
                {
                    // On failure _resourceManager keeps its previous value, which is null on the
                    // first load.
                    _resourceManager = new ResourceManagerExt(System.IO.Path.Combine(dispResourceDirectory, fileName));
                }
                catch (Exception exception)
                {
                    logger.WriteLog(eLogMesssageType.ERROR, "Error While loading Resources. " + exception.ToString());
                    // Replaces the detailed error with a short one after logging it; the outer
                    // catch logs only that message and does not rethrow.
                    throw new Exception("Error While Loading Resources.");
                }
            }
            catch (Exception e)
            {
                logger.WriteLog(eLogMesssageType.ERROR, e.Message);
            }
            this.logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Check the machine have admin access 
        /// </summary>
        public static bool IsUserAdmin()
        {
            bool isAdmin = false;
            // First check: whether the current Windows token carries the built-in Administrators
            // role.
            WindowsIdentity user = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(user);
            isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            Console.WriteLine(isAdmin);
            // Second check against the local machine's account store: search for a user whose Name
            // equals the current identity name and, when exactly one is found, test its membership
            // in the local "Administrators" group; either check returning true makes the result
            // true.
            PrincipalContext adContext = new PrincipalContext(ContextType.Machine, System.Environment.MachineName);
            UserPrincipal adUser = new UserPrincipal(adContext);
            adUser.Name = WindowsIdentity.GetCurrent().Name;
            PrincipalSearchResult<Principal> adUserResult = new PrincipalSearcher(adUser).FindAll();
            if (adUserResult.Count() == 1)
            {
                foreach (Principal result in adUserResult)
                {
                    using (UserPrincipal p = (UserPrincipal)result)
                    {
                        GroupPrincipal g = GroupPrincipal.FindByIdentity(adContext, "Administrators");
                        if (p.IsMemberOf(g))
                        {
                            isAdmin = true;
                        }
                    }
                }
            }
            Console.WriteLine(isAdmin);
            return isAdmin;
        }
        /// <summary>
        /// Description : Window_Loaded, method to load the information in the form on laoding
        /// Load the information, populate the information on the form
        /// </summary>
        /// <returns></returns>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Handlers are attached here rather than in the constructor, so they are wired
                // once per load of the window.
                worker.DoWork += worker_DoWork;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                // These names are compared case-insensitively against running process names in
                // IsProcessOpen.
                _processesToBeStopped.Add("DispatcherUI");
                _processesToBeStopped.Add("AppLauncher");
                _processesToBeStopped.Add("pgAdmin3");
                // Must run before the two paths below, since both derive from _applicationPath.
                GetApplicationPath();
                // Example: application path C:\App gives binaries C:\App\pgsql\bin and data
                // C:\App\pgsql\data.
                _postgresPath = System.IO.Path.Combine(_applicationPath, System.IO.Path.Combine("pgsql", "bin"));
                _dataPath = System.IO.Path.Combine(new System.IO.DirectoryInfo(_postgresPath).Parent.FullName, "data");
                // Order matters: languages must be in the combo box before SetResourceManager
                // reads its selection, and the resource manager must exist before SetApplication
                // localizes controls.
                PopulateLanguages();
                SetResourceManager();
                SetApplication();
                // From here on, language changes trigger ChangeResource.
                _loadingComplete = true;
                logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
                MessageBox.Show(exception.ToString());
            }
        }

        private string GetApplicationPath()
        {
            this.logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The path is asked from the database helper only once and cached for later calls.
            if (string.IsNullOrEmpty(_applicationPath))
            {
                _applicationPath = _backupRestore.GetApplicationPath();
            }
            this.logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return _applicationPath;
        }

        /// <summary>
        /// Description : PopulateLanguages, method to get the supported languages
        /// </summary>
        /// <returns></returns>
        private void PopulateLanguages()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // An empty list (missing or unreadable language file) leaves the combo box without
                // items.
                List<ComboBoxItem> comboCategoryItemSource = this.GetSupportedLanguagesFromXml();
                foreach (var item in comboCategoryItemSource)
                {
                    cboLanguage.Items.Add(new ComboBoxItem(item.Id, item.Value));
                }
                this.cboLanguage.DisplayMemberPath = "Value";
                this.cboLanguage.SelectedValuePath = "Id";
                {
                    // Prefer "en-US" when the language file offers it; otherwise fall back to the
                    // first entry.
                    ComboBoxItem defaultItem = null;
                    foreach(ComboBoxItem item in cboLanguage.Items)
                    {
                        if(item.Id == "en-US")
                        {
                            defaultItem = item;
                            break;
                        }
                    }
                    if (defaultItem != null)
                    {
                        cboLanguage.SelectedItem = defaultItem;
                    }
                    else
                    {
                        cboLanguage.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            this.logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }
        /// <summary>
        ///     Obtains collection of languages
        /// </summary>        
        private List<ComboBoxItem> GetSupportedLanguagesFromXml()
        {
            List<ComboBoxItem> comboCategoryItemSource = new List<ComboBoxItem>();
            try
            {
                string filepath = System.IO.Path.Combine(this.dispResourceDirectory, "SupportedLanguage.xml");
                if (!File.Exists(filepath))
                {
                    logger.WriteLog(eLogMesssageType.DEBUG, "File Not Found." + filepath);
                    return comboCategoryItemSource;
                }
                XDocument xdoc = XDocument.Load(filepath);
                // Each language element under the root needs both a code and a displayname
                // attribute; if one is missing, the projection throws and the catch returns the
                // list still empty, because items are added only after the whole projection
                // finishes.
                var items = xdoc.Root.Descendants("language").Select(x => new
                {
                    Code = x.Attribute("code").Value ?? string.Empty,
                    DisplayName = x.Attribute("displayname").Value ?? string.Empty
                }).ToList();
                foreach (var item in items)
                {
                    comboCategoryItemSource.Add(new ComboBoxItem(item.Code, item.DisplayName));
                }
            }
            catch (Exception ex)
            {
                this.logger.WriteLog(eLogMesssageType.ERROR, ex.ToString());
            }
            return comboCategoryItemSource;
        }
        /// <summary>
        ///     Obtains the language id of language based on specified culture code
        /// </summary>
        private int GetLangugaNameById(string strLanguageCode)
        {
            try
            {
                // Returns the Windows LCID of the culture, for example "en-US" gives 1033, or -1
                // when the code is not a known culture.
                CultureInfo cinfo = new CultureInfo(strLanguageCode);
                return cinfo.LCID;
            }
            catch (Exception)
            {
                logger.WriteLog(eLogMesssageType.WARN, "Can't find any cultureinfo for specified language code. code : " + strLanguageCode);
            }
            return -1;
        }

        /// <summary>
        /// Description : SetApplication, method to set the labels to the selected language
        /// Load the controls data values based on the selected language
        /// </summary>
        /// <returns></returns>
        private void SetApplication()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Also used for language changes, so every step below rebuilds its control contents
            // instead of appending to them.
            SetContentLiteral();
            PopulateThemes();
            PopulateRestoreType();
            MakeBackupTableColumns();
            MakeArchivalTableColumns();
            this.backupGrid.CanUserAddRows = false;
            this.archivalGrid.CanUserAddRows = false;
            // Startup check passes true so that only running processes are inspected, not a
            // restore file.
            _validationPassed = true;
            ValidateRestoreProcess(string.Empty, true);
            if (!_validationPassed)
            {
                // Any watched process still running at startup closes the tool before the server
                // is touched.
                Application.Current.Shutdown();
                logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return;
            }
            // Tab switches may now load archival data.
            _selectionChangeAllowed = true;
            System.IO.DirectoryInfo d = new DirectoryInfo(_dataPath);
            // Without a data folder the server is neither started nor queried, and both grids stay
            // empty.
            if (d.Exists)
            {
                try
                {
                    logger.WriteLog(eLogMesssageType.INFO, "Request to Stop Database Server.");
                    try
                    {
                        // A stop is issued first so that the start below does not collide with a
                        // server left running; failure here is logged and the start is tried
                        // anyway.
                        StopPostgresDB();
                    }
                    catch (Exception ex)
                    {
                        logger.WriteLog(eLogMesssageType.ERROR, "Failed to stop postgres: " + ex.ToString());
                    }
                    logger.WriteLog(eLogMesssageType.INFO, "Request to Start Database Server.");
                    // Grids are filled only after a return code of 0; otherwise the user is told
                    // the server did not start.
                    int retCode = this.StartDatabaseServer();
                    if (retCode == 0)
                    {
                        logger.WriteLog(eLogMesssageType.INFO, "Database Server Started Successfully.");
                        PopulateBackupInformation();
                        PopulateArchivalInformation();
                    }
                    else
                    {
                        logger.WriteLog(eLogMesssageType.ERROR, "Database Server Failed to Start. Closing Application. Please relanch application again.");
                        MessageBox.Show(_resourceManager.GetString("txtALPostgreFailedtoStart"));
                    }
                }
                catch (NpgsqlException npgsqlException)
                {
                    lblNoArchivalData.Visibility = Visibility.Visible;
                    archivalGrid.Visibility = Visibility.Collapsed;
                    lblNoBackupData.Visibility = Visibility.Visible;
                    backupGrid.Visibility = Visibility.Collapsed;
                    logger.WriteLog(eLogMesssageType.ERROR, npgsqlException.Message);
                }
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        private bool? GetPostgresStatus(string binPath, string dataPath)
        {
            try
            {
                // Child processes started without the shell inherit this process's environment, so
                // the pg_ctl status call receives this PGPASSWORD.
                Environment.SetEnvironmentVariable("PGPASSWORD", "<PG_STATUS_PASSWORD>");
                System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                start.FileName = binPath;//req
                // Runs the given executable as "status -D <data path>"; the caller passes
                // pg_ctl.exe.
                start.Arguments = "status -D \"" + dataPath + "\"";
                start.CreateNoWindow = false;//req
                start.UseShellExecute = false;//req
                start.CreateNoWindow = true;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // Cleared before each run because the data-received handlers append to them.
                this._error = string.Empty;
                this._output = string.Empty;
                using (Diagnostics.Process process = new System.Diagnostics.Process())
                {
                    process.OutputDataReceived += new Diagnostics.DataReceivedEventHandler(proc_OutputDataReceived);
                    process.ErrorDataReceived += new Diagnostics.DataReceivedEventHandler(proc_ErrorDataReceived);
                    process.StartInfo = start;
                    process.Start();
                    // Output and error lines arrive asynchronously through the two handlers
                    // attached above.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // The overload without a timeout also waits for the redirected streams to
                    // finish, so _output and _error are complete when the check below reads them.
                    process.WaitForExit();
                    int exitcode = process.ExitCode;
                }
            }
            catch (Exception exception)
            {
                throw;
            }

            // The result comes from the captured text, not the exit code.
            return CheckIfServerIsRunning();
        }

        private void proc_ErrorDataReceived(object sender, Diagnostics.DataReceivedEventArgs e)
        {
            try
            {
                // Each received line is appended without a newline; the final event carries null,
                // which appends nothing.
                this._error += e.Data;
            }
            catch (Exception exception)
            {

            }
        }

        private void proc_OutputDataReceived(object sender, Diagnostics.DataReceivedEventArgs e)
        {
            try
            {
                this._output += e.Data;
            }
            catch (Exception exception)
            {
            }
        }

        private bool? CheckIfServerIsRunning()
        {
            // Three-way result: null when anything was written to standard error, otherwise true
            // if the output contains the literal text "5439" and false if it does not.
            if (string.IsNullOrEmpty(this._error))
            {
                if (this._output.Contains("5439"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Description : StartDatabaseServer, method to Start database
        /// Start the database server
        /// </summary>
        /// <returns></returns>
        public int StartDatabaseServer()
        {
            int retCode = 0;
            try
            {
                // pg_ctl inherits this environment variable because it is started without the
                // shell.
                Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                start.FileName = System.IO.Path.Combine(_postgresPath, "pg_ctl.exe");
                string dataPath = System.IO.Path.Combine(Directory.GetParent(_postgresPath).FullName, "data");
                // Example: data path C:\App\pgsql\data gives: -D "C:\App\pgsql\data" -w -o "-F -p
                // <PgPortNumber>" start; -w makes pg_ctl wait for the start, and the -o text is
                // handed to the server.
                start.Arguments = "-D \"" + dataPath + "\" -w -o \"-F -p " + SharedProperties.PgPortNumber + "\" start";
                start.CreateNoWindow = true;
                start.UseShellExecute = false;
                Console.WriteLine(start.FileName);
                Console.WriteLine(start.Arguments);

                Diagnostics.Process proc = new Diagnostics.Process();
                proc.StartInfo = start;
                proc.Start();
                // If pg_ctl has not exited within WaitTime it is killed and the status check below
                // still runs.
                if (!proc.WaitForExit(WaitTime))
                {
                    proc.Kill();
                }
                // A two-second pause before asking pg_ctl for the status.
                System.Threading.Thread.Sleep(2000);
                bool? isRunning = GetPostgresStatus(start.FileName, dataPath);
                // Only a definite false status or an exception makes the method return -1; a null
                // status (error text from the status call) leaves the return code at 0.
                if (isRunning != null)
                {
                    if (isRunning == true)
                    {
                        logger.WriteLog(eLogMesssageType.INFO, "Postgres Started");
                    }
                    else if (isRunning == false)
                    {
                        logger.WriteLog(eLogMesssageType.ERROR, "Postgres didnot start");
                        throw new Exception("Unable to start data. ");
                    }
                    else
                    {
                        logger.WriteLog(eLogMesssageType.ERROR, "Unable to get Postgres status");
                        throw new Exception("Unable to get status");
                    }
                }


            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.ToString());
                // Any failure, including the thrown "did not start" case, is reported to
                // SetApplication as -1 rather than as an exception.
                retCode = -1;
            }

            return retCode;
        }

        /// <summary>
        /// Description : StopPostgresDB, method to Stop database
        /// Stop the database server
        /// </summary>
        /// <returns></returns>
        private void StopPostgresDB()
        {
            try
            {
                try
                {
                    // Without a data folder the method returns at once, skipping pg_ctl, the
                    // pauses and the process sweep.
                    if (!System.IO.Directory.Exists(_dataPath))
                    {
                        return;
                    }
                    logger.WriteLog(eLogMesssageType.INFO, "Stopping postgres");
                    Environment.SetEnvironmentVariable("PGPASSWORD", SharedProperties.PGPassword);
                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                    start.FileName = System.IO.Path.Combine(_postgresPath, "pg_ctl.exe");
                    string dataPath = System.IO.Path.Combine(Directory.GetParent(_postgresPath).FullName, "data");
                    // Asks pg_ctl for a fast shutdown of the server using the data folder.
                    start.Arguments = "-D \"" + dataPath + "\" stop -m fast";
                    start.CreateNoWindow = true;
                    start.UseShellExecute = false;
                    Console.WriteLine(start.FileName);
                    Console.WriteLine(start.Arguments);
                    Diagnostics.Process proc = new Diagnostics.Process();
                    proc.StartInfo = start;
                    proc.Start();
                    // Gives pg_ctl ten seconds before killing it; the exit code is logged either
                    // way.
                    if (!proc.WaitForExit(10000))
                    {
                        proc.Kill();
                    }
                    logger.WriteLog(eLogMesssageType.INFO, "Postgres Stop command executed : " + proc.ExitCode.ToString());
                }
                catch (Exception exception)
                {
                    logger.WriteLog(eLogMesssageType.ERROR, exception.ToString());
                }
                // Pauses of two seconds around the sweep give stopped processes time to leave; the
                // sweep runs even if pg_ctl failed, and its exception is rethrown to the caller.
                System.Threading.Thread.Sleep(2000);
                TerminateProcess();
                System.Threading.Thread.Sleep(2000);
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.ToString());
                throw;
            }
        }

        /// <summary>
        /// Description : TerminateProcess, method to Terminate the Process
        /// </summary>
        /// <returns></returns>
        private void TerminateProcess()
        {
            int count = 0;
            try
            {
                string processname = "postgres.exe";
                // WMI query for every running process named postgres.exe, regardless of which user
                // started it.
                string query = "SELECT * FROM Win32_Process WHERE Name = '" + processname + "'";
                System.Management.ManagementObjectSearcher srch = new
                System.Management.ManagementObjectSearcher("root\\CIMV2", query);
                System.Management.ManagementObjectCollection collection = srch.Get();
                // With zero matches nothing is terminated and the method returns normally.
                count = collection.Count;
                logger.WriteLog(eLogMesssageType.INFO, "Total Postgres process available: " + count);

                if (count > 0)
                {
                    try
                    {
                        foreach (System.Management.ManagementObject mobject in collection)
                        {
                            try
                            {
                                // Each match is ended through the WMI Terminate method; a failure
                                // on one process is logged and the loop moves on to the next.
                                mobject.InvokeMethod("Terminate", null);
                            }
                            catch (Exception exception)
                            {
                                logger.WriteLog(eLogMesssageType.ERROR, exception.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    // The same query is run again to count what survived termination.
                    collection = srch.Get();
                    count = collection.Count;
                    logger.WriteLog(eLogMesssageType.INFO, "Total Postgres process available after force termination: " + count);
                    if (count > 0)
                    {
                        // Any survivor aborts with a message telling the user to restart or log
                        // off other accounts; the outer catch logs and rethrows it to
                        // StopPostgresDB.
                        throw new Exception("Unable to access data. Please restart the PC or log off other active user accounts.");
                    }
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.ToString());
                throw;
            }
        }

        /// <summary>
        /// Description : SetContentLiteral, method to load the labels based on the language
        /// Load the labels value based on the selected language
        /// </summary>
        /// <returns></returns>
        private void SetContentLiteral()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Reads every label text from the current resource manager; a missing key or a
                // null manager stops the remaining assignments, and the catch only logs it.
                this.Title = _resourceManager.GetString("txtDispatcherBackupRestore");
                this.tabItemBackupInfo.Header = _resourceManager.GetString("txtTabItemBackupInfoHeaderBackupInformation");
                this.tabItemArchivalInfo.Header = _resourceManager.GetString("txtTabItemArchivalInfoHeaderBackupInformation");
                this.groupBox1.Header = _resourceManager.GetString("txtGroupBox1HeaderRestoreDispatchConsole");
                btnArchivalRestore.Content = _resourceManager.GetString("txtBtnArchivalRestoreRestoreArchivedData");
                lblNoArchivalData.Content = _resourceManager.GetString("txtLblNoArchivalDataNoBackupInformation");
                lblNoBackupData.Content = _resourceManager.GetString("txtLblNoBackupDataNoBackupInformation");

                this.lblRestoreType.Content = _resourceManager.GetString("txtRestoreTabRestoreType");
                this.lblRestorePath.Content = _resourceManager.GetString("txtRestoreTabRestorePath");
                this.btnRestore.Content = _resourceManager.GetString("txtRestoreTabButtonRestore");
                this.btnBrowse.Content = _resourceManager.GetString("txtRestoreTabButtonBrowse");
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : MakeBackupTableColumns, method to Make Backup Table Columns
        /// </summary>
        /// <returns></returns>
        private void MakeBackupTableColumns()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Columns are cleared first because this runs again on every language change;
                // without it the headers would be added a second time.
                this.backupGrid.Columns.Clear();
                System.Windows.Controls.DataGridTextColumn backupType = new System.Windows.Controls.DataGridTextColumn();
                backupType.Header = _resourceManager.GetString("txtRestoreTabRestoreType");
                backupType.Binding = new System.Windows.Data.Binding("TypeLiteral") { StringFormat = "{0}" };
                ((Binding)backupType.Binding).Mode = BindingMode.TwoWay;
                backupType.Width = new System.Windows.Controls.DataGridLength(200);
                backupType.IsReadOnly = true;
                this.backupGrid.Columns.Add(backupType);

                System.Windows.Controls.DataGridTextColumn backupVersion = new System.Windows.Controls.DataGridTextColumn();
                backupVersion.Header = _resourceManager.GetString("txtBackupGridHeaderVersion");
                backupVersion.Binding = new System.Windows.Data.Binding("Version") { StringFormat = "{0}" };
                ((Binding)backupVersion.Binding).Mode = BindingMode.TwoWay;
                backupVersion.Width = new System.Windows.Controls.DataGridLength(150);
                backupVersion.IsReadOnly = true;
                this.backupGrid.Columns.Add(backupVersion);

                System.Windows.Controls.DataGridTextColumn backupTime = new System.Windows.Controls.DataGridTextColumn();
                backupTime.Header = _resourceManager.GetString("txtBackupGridHeaderTime");
                backupTime.Binding = new System.Windows.Data.Binding("Timestamp") { StringFormat = "{0}" };
                ((Binding)backupTime.Binding).Mode = BindingMode.TwoWay;
                backupTime.Width = new System.Windows.Controls.DataGridLength(150);
                backupTime.IsReadOnly = true;
                this.backupGrid.Columns.Add(backupTime);

                System.Windows.Controls.DataGridTextColumn backupLocation = new System.Windows.Controls.DataGridTextColumn();
                backupLocation.Header = _resourceManager.GetString("txtBackupGridHeaderLocation");
                backupLocation.Binding = new System.Windows.Data.Binding("Location") { StringFormat = "{0}" };
                ((Binding)backupLocation.Binding).Mode = BindingMode.TwoWay;
                backupLocation.Width = System.Windows.Controls.DataGridLength.Auto;
                backupLocation.IsReadOnly = true;
                this.backupGrid.Columns.Add(backupLocation);
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : MakeArchivalTableColumns, method to Make Archival Table Columns
        /// </summary>
        /// <returns></returns>
        private void MakeArchivalTableColumns()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Cleared for the same reason as the backup grid: the method reruns after each
                // language change.
                this.archivalGrid.Columns.Clear();
                System.Windows.Controls.DataGridTextColumn archivalVersion = new System.Windows.Controls.DataGridTextColumn();
                archivalVersion.Header = _resourceManager.GetString("txtArchivalGridHeaderVersion");
                archivalVersion.Binding = new System.Windows.Data.Binding("Version") { StringFormat = "{0}" };
                ((Binding)archivalVersion.Binding).Mode = BindingMode.TwoWay;
                archivalVersion.Width = new System.Windows.Controls.DataGridLength(150);
                archivalVersion.IsReadOnly = true;
                this.archivalGrid.Columns.Add(archivalVersion);

                System.Windows.Controls.DataGridTextColumn archivalTime = new System.Windows.Controls.DataGridTextColumn();
                archivalTime.Header = _resourceManager.GetString("txtArchivalGridHeaderTime");
                archivalTime.Binding = new System.Windows.Data.Binding("Timestamp") { StringFormat = "{0}" };
                ((Binding)archivalTime.Binding).Mode = BindingMode.TwoWay;
                archivalTime.Width = new System.Windows.Controls.DataGridLength(150);
                archivalTime.IsReadOnly = true;
                this.archivalGrid.Columns.Add(archivalTime);

                System.Windows.Controls.DataGridTextColumn archivalSequence = new System.Windows.Controls.DataGridTextColumn();
                archivalSequence.Header = _resourceManager.GetString("txtArchivalGridHeaderSequence");
                archivalSequence.Binding = new System.Windows.Data.Binding("Sequence") { StringFormat = "{0}" };
                ((Binding)archivalSequence.Binding).Mode = BindingMode.TwoWay;
                archivalSequence.Width = new System.Windows.Controls.DataGridLength(200);
                archivalSequence.IsReadOnly = true;
                this.archivalGrid.Columns.Add(archivalSequence);

                System.Windows.Controls.DataGridTextColumn archivalLocation = new System.Windows.Controls.DataGridTextColumn();
                archivalLocation.Header = _resourceManager.GetString("txtArchivalGridHeaderLocation");
                archivalLocation.Binding = new System.Windows.Data.Binding("Location") { StringFormat = "{0}" };
                ((Binding)archivalLocation.Binding).Mode = BindingMode.TwoWay;
                archivalLocation.Width = System.Windows.Controls.DataGridLength.Auto;
                // The location column sizes to its content but never below 400 pixels.
                archivalLocation.MinWidth = 400;
                archivalLocation.IsReadOnly = true;
                this.archivalGrid.Columns.Add(archivalLocation);
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : worker_DoWork, method to Backup Complete Database or CDEActivation
        /// </summary>
        /// <returns></returns>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The argument is the trimmed path passed to RunWorkerAsync by btnRestore_Click.
                string selectedPath = e.Argument.ToString();
                logger.WriteLog(eLogMesssageType.DEBUG, "Selected Path to Restore : " + selectedPath);
                // Runs on the worker thread; both restore methods post their user messages back to
                // the UI thread themselves.
                if (_selectedRestoreType == BackupType.CDEActivation.ToString())
                {
                    RestoreCDEActivationFile(selectedPath);
                }
                else if (_selectedRestoreType == BackupType.Database.ToString())
                {
                    RestoreDatabase(selectedPath);
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
                MessageBox.Show(exception.ToString());
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : ReadFromRegistryBackup, method to read the registore backup for Dispatch Database
        /// </summary>
        /// <returns></returns>
        private void ReadFromRegistryBackup(string path)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Looks for DispatchConsoleRegistry.xml directly inside the given folder; if it is
                // absent nothing is added.
                string backupFile = System.IO.Path.Combine(path, "DispatchConsoleRegistry.xml");
                if (File.Exists(backupFile))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    XmlTextReader reader = new XmlTextReader(backupFile);
                    // DTD processing is prohibited, so a document carrying a DTD makes the load
                    // throw and the catch logs it.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.Read();
                    xmlDocument.Load(reader);

                    Dictionary<string, string> registryInfo = new Dictionary<string, string>();
                    XElement xml = XElement.Parse(xmlDocument.InnerXml);

                    foreach (XElement xe in xml.Elements())
                    {
                        // Each child element of the root becomes one entry keyed by its local
                        // name; a repeated name makes Add throw, which ends the loop, and the
                        // entries added so far remain.
                        _registryInfo.Add(xe.Name.LocalName, xe.Value);
                    }
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : worker_RunWorkerCompleted, method to set statusbar information and make visibility false
        /// </summary>
        /// <returns></returns>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after DoWork ends, so the progress bar shown in
            // btnRestore_Click can be hidden here.
            customProgressBar.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Description : PopulateThemes, method to populate themes in the combobox
        /// </summary>
        /// <returns></returns>
        private void PopulateThemes()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                List<ComboItem> source = new List<ComboItem>();
                source.Add(new ComboItem() { Id = "Candy", Value = this._resourceManager.GetString("txtThemeCandy") });
                source.Add(new ComboItem() { Id = "Edge", Value = this._resourceManager.GetString("txtThemeEdge") });
                source.Add(new ComboItem() { Id = "Frog", Value = this._resourceManager.GetString("txtThemeFrog") });
                source.Add(new ComboItem() { Id = "Inc", Value = this._resourceManager.GetString("txtThemeInc") });
                source.Add(new ComboItem() { Id = "Mercury", Value = this._resourceManager.GetString("txtThemeMercury") });
                source.Add(new ComboItem() { Id = "Metal", Value = this._resourceManager.GetString("txtThemeMetal") });
                source.Add(new ComboItem() { Id = "Sleek", Value = this._resourceManager.GetString("txtThemeSleek") });
                // The current theme index is kept across rebuilds so that a language change does
                // not reset the theme; on first load it is 0.
                int selectedIndex = 0;
                if (cboTheames.SelectedIndex != -1)
                {
                    selectedIndex = cboTheames.SelectedIndex;
                }
                // Suppresses cboTheames_SelectionChanged while the item source is swapped; the
                // selection set afterwards is still handled and reapplies the theme.
                _isLoadingForLanguageChange = true;
                this.cboTheames.ItemsSource = source;
                this.cboTheames.DisplayMemberPath = "Value";
                this.cboTheames.SelectedValuePath = "Id";
                _isLoadingForLanguageChange = false;
                this.cboTheames.SelectedIndex = selectedIndex;
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : PopulateRestoreType, method to populate restore type
        /// </summary>
        /// <returns></returns>
        private void PopulateRestoreType()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                List<ComboItem> source = new List<ComboItem>();
                source.Add(new ComboItem() { Id = BackupType.Database.ToString(), Value = this._resourceManager.GetString("txtRestoreTypeDatabase") });
                source.Add(new ComboItem() { Id = BackupType.CDEActivation.ToString(), Value = this._resourceManager.GetString("txtRestoreTypeCDEActivationKey") });
                // Database is the default; an existing selection is carried over by value across a
                // language change.
                object selectedIndex = BackupType.Database.ToString();
                if (cboRestoreType.SelectedValue != null)
                {
                    selectedIndex = cboRestoreType.SelectedValue;
                }
                // Replacing the item source raises cboRestoreType_SelectionChanged, which clears
                // the chosen restore file.
                _isLoadingForLanguageChange = true;
                this.cboRestoreType.ItemsSource = source;
                this.cboRestoreType.DisplayMemberPath = "Value";
                this.cboRestoreType.SelectedValuePath = "Id";
                _isLoadingForLanguageChange = false;
                this.cboRestoreType.SelectedValue = selectedIndex;
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIt :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : PopulateBackupInformation, method to populate backup information
        /// </summary>
        /// <returns></returns>
        private void PopulateBackupInformation()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Read errors are absorbed inside GetBackupDetails, which returns the rows read so
                // far.
                this.backupGrid.ItemsSource = this.GetBackupDetails();
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : PopulateArchivalInformation, method to populate Archival information
        /// </summary>
        /// <returns></returns>
        private void PopulateArchivalInformation()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _archivalInformation = new List<BackupDetail>();
                // Non-archival rows go to the backup grid; this call asks for the archival ones.
                _archivalInformation = this.GetBackupDetails(true);
                this.archivalGrid.ItemsSource = this._archivalInformation;
                // The archival restore button is usable only when at least one archival row
                // exists.
                if (_archivalInformation.Count == 0)
                    this.btnArchivalRestore.IsEnabled = false;
                else
                    this.btnArchivalRestore.IsEnabled = true;
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : GetBackupDetails, method to get backup details
        /// </summary>
        /// <returns></returns>
        private List<BackupDetail> GetBackupDetails(bool isArchival = false)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            List<BackupDetail> backupDetail = new List<BackupDetail>();
            try
            {
#pragma warning disable
                // The reader comes from the database helper; the finally block closes the helper's
                // connection even when reading fails partway.
                using (NpgsqlDataReader reader = _backupRestore.GetDispatchersBackupDetails(isArchival))
                {
                    while (reader.Read())
                    {
                        BackupDetail citem = new BackupDetail();
                        // Each row needs BackupID (text of a GUID), BackupType (a value castable
                        // to BackupType), Version, BackupLocation, BackupTime (a DateTime) and
                        // Sequence; a bad value ends the read in the catch.
                        citem.Id = new Guid(reader["BackupID"].ToString());
                        citem.Type = (BackupType)reader["BackupType"];
                        // A version of "0" is shown as "NA".
                        citem.Version = reader["Version"].ToString() == "0" ? "NA" : reader["Version"].ToString();
                        if (citem.Type == BackupType.Application)
                        {
                            citem.Version = Regex.Split(citem.Version, "(\\d+\\.\\d+\\.\\d+)").Where(s => s != String.Empty).ToList<string>()[0];
                        }
                        citem.Location = reader["BackupLocation"].ToString();
                        // Stored times are converted to local time for display.
                        citem.Timestamp = GetLocalTime((DateTime)reader["BackupTime"]);
                        citem.Sequence = Convert.ToInt32(reader["Sequence"]);
                        citem.TypeLiteral = GetBackupTypeLiteral(citem.Type);
                        backupDetail.Add(citem);
                    }
                }
#pragma warning restore
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            finally
            {
                _backupRestore.CloseConnection();
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Returns an empty list when the query fails before any row is read.
            return backupDetail;
        }

        /// <summary>
        /// Description : GetLocalTime, method to get local time
        /// </summary>
        /// <returns></returns>
        private DateTime GetLocalTime(DateTime utcTime)
        {
            DateTime result;
            DateTime dateTime = utcTime;
            // Round-trips the value through its text form; when parsing fails, result stays
            // DateTime.MinValue and the year check returns the input unchanged.
            DateTime.TryParse(utcTime.ToString(), out result);
            // A parsed value has an unspecified kind, so ToLocalTime treats it as UTC; for example
            // 10:00 becomes 12:00 on a machine at UTC+2.
            if (result.Year != DateTime.MinValue.Year)
            {
                dateTime = result.ToLocalTime();
            }
            return dateTime;
        }

        /// <summary>
        /// Description : GetBackupTypeLiteral, method to get backup type literal
        /// </summary>
        /// <returns></returns>
        private string GetBackupTypeLiteral(BackupType type)
        {
            // Maps each backup type to its localized display text; any other value shows as an
            // empty string.
            switch (type)
            {
                case BackupType.Application:
                    return _resourceManager.GetString("txtGenericApplicationName");
                case BackupType.Archival:
                    return _resourceManager.GetString("txtBkpInformtnArchival");
                case BackupType.CDEActivation:
                    return _resourceManager.GetString("txtBkpInformtnCDEActvtn");
                case BackupType.Database:
                    return _resourceManager.GetString("txtBkpInformtnDatabase");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Description : cboTheames_SelectionChanged, method to change theme 
        /// </summary>
        /// <returns></returns>
        private void cboTheames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Selection changes raised while PopulateThemes swaps the item source are ignored
                // here.
                if (!_isLoadingForLanguageChange)
                {
                    string theme = cboTheames.SelectedValue.ToString();
                    // Builds a pack URI such as "/ReuxablesLegacy;component/Edge.xaml" from the
                    // selected theme Id.
                    string themeResources = string.Format(@"/ReuxablesLegacy;component/{0}.xaml", theme);

                    // All merged dictionaries are removed before the new theme is added, so
                    // exactly one theme dictionary remains afterwards.
                    Application.Current.Resources.MergedDictionaries.Clear();
                    Uri uri = new Uri(themeResources, UriKind.RelativeOrAbsolute);
                    ResourceDictionary resourceDictionary = new ResourceDictionary();
                    resourceDictionary.Source = uri;
                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);

            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : btnBrowse_Click, method to browse for the restore file
        /// </summary>
        /// <returns></returns>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                // The restore type sets the dialog's default extension and filter: .backup for
                // database, .zip for application, .xml for activation files.
                if (cboRestoreType.SelectedValue == BackupType.Database.ToString())
                {
                    dlg.DefaultExt = ".backup";
                    dlg.Filter = "Postgres Backup Document (.backup)|*.backup";
                }
                else if (cboRestoreType.SelectedValue == BackupType.Application.ToString())
                {
                    dlg.DefaultExt = ".zip";
                    dlg.Filter = "Zip (.zip)|*.zip";
                }
                else if (cboRestoreType.SelectedValue == BackupType.CDEActivation.ToString())
                {
                    dlg.DefaultExt = ".xml";
                    dlg.Filter = "XML (.xml)|*.xml";
                }
                // Display OpenFileDialog by calling ShowDialog method 
                Nullable<bool> result = dlg.ShowDialog();
                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    string filename = dlg.FileName;
                    txtRestoreSource.Text = filename;
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : btnRestore_Click, method to RestoreDatabase, restore the database
        /// </summary>
        /// <returns></returns>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Reset before validating, since ValidateRestoreProcess only ever writes false.
                _validationPassed = true;
                string selectedPath = txtRestoreSource.Text.Trim();
                logger.WriteLog(eLogMesssageType.DEBUG, "Selected Path : " + selectedPath);
                // Captured here so the background thread reads a plain field instead of the combo
                // box.
                _selectedRestoreType = cboRestoreType.SelectedValue.ToString();
                logger.WriteLog(eLogMesssageType.DEBUG, "Selected Type : " + _selectedRestoreType);

                // Checks that the file exists, that activation restores have the wrapper DLL
                // installed, and that no watched process is running; any failure has already been
                // shown to the user.
                this.ValidateRestoreProcess(selectedPath);
                if (!_validationPassed)
                {
                    return;
                }
                customProgressBar.Visibility = System.Windows.Visibility.Visible;
                // If a previous restore is still running, RunWorkerAsync throws and the catch only
                // logs it.
                worker.RunWorkerAsync(selectedPath);
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : RestoreDatabase, method to RestoreDatabase, restore the database
        /// </summary>
        /// <returns></returns>
        private void RestoreDatabase(string selectedPath)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Runs on the worker thread; a return code of 0 means success and any other value
            // means failure.
            int returnCode = _backupRestore.RestoreCompleteDataBase(_pgDatabaseName, selectedPath, _pgPassword);

            // The result is posted to the UI thread because message boxes and grid updates must
            // run there.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (returnCode == 0)
                {
                    logger.WriteLog(eLogMesssageType.INFO, "Restore Database Successfully.");
                    MessageBox.Show(_resourceManager.GetString("txtRestoredDatabaseSuccessfully"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.PopulateBackupInformation();
                }
                else
                {
                    logger.WriteLog(eLogMesssageType.INFO, "Restore Database Failed. Error Code :: " + returnCode.ToString());
                    MessageBox.Show(_resourceManager.GetString("txtRestoredDatabaseFailed"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }));

            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Description : RestoreCDEActivationFile, method to Restore CDE Activation File
        /// </summary>
        /// <returns></returns>
        private void RestoreCDEActivationFile(string selectedPath)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Destination folder: <application path>\CDE Wrapper\CDEAllResourceFiles.
            string inputFileCDEPath = Path.Combine(this._applicationPath, "CDE Wrapper");
            string inputFilePath = Path.Combine(inputFileCDEPath, "CDEAllResourceFiles");
            // Activation files are taken from the folder containing the file the user picked, not
            // from that file alone.
            string activationDirectoryPath = Directory.GetParent(selectedPath).FullName;
            int result = 0;

            #region Delete the old CDE inestion files

            // Delete the kn_up_config_sec_key.xml file as we don't required it to be overwritten
            string securityKeyPath = Path.Combine(inputFilePath, "kn_up_config_sec_key.xml");
            string brinetecP2TPath = Path.Combine(inputFilePath, "brinetecP2T.db");

            // Removing these two first means that, when the picked folder lacks them, they are
            // absent after the restore instead of keeping their old contents.
            if (File.Exists(securityKeyPath))
            {
                logger.WriteLog(eLogMesssageType.INFO, "Deleting file kn_up_config_sec_key.xml from CDEAllResourceFiles folder.");
                File.Delete(securityKeyPath);
            }
            if (File.Exists(brinetecP2TPath))
            {
                logger.WriteLog(eLogMesssageType.INFO, "Deleting file brinetecP2T.db from CDEAllResourceFiles folder.");
                File.Delete(brinetecP2TPath);
            }

            #endregion Delete the old CDE inestion files

            #region Copy the new CDE activation files

            StringBuilder missingFiles = new StringBuilder();

            // Each listed file found in the source folder is copied with overwrite; a file missing
            // from the source only counts as an error when its ValidateExist is true.
            foreach (ActivationFileInfo activationFileInfo in this._cdeActivationFiles)
            {
                string source = Path.Combine(activationDirectoryPath, activationFileInfo.Name);
                string dest = Path.Combine(inputFilePath, activationFileInfo.Name);

                if (File.Exists(source))
                {
                    File.Copy(source, dest, true);
                }
                else
                {
                    if (activationFileInfo.ValidateExist)
                    {
                        missingFiles.AppendLine(source);
                        result = -1;
                    }
                }
            }

            #endregion Copy the new CDE activation files

            // Result stays 0 unless a mandatory file was missing; the failure message lists every
            // missing source path.
            if (result == 0)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBox.Show(_resourceManager.GetString("txtRestoredActivationFile"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBox.Show(_resourceManager.GetString("txtCDEFilesRestoreFailed") + Environment.NewLine + missingFiles.ToString(), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }));
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : ValidateRestoreProcess, method to validate the restore process and then only allow user to restore
        /// Validate the restore files against the selecte type of restore
        /// </summary>
        /// <returns></returns>
        private void ValidateRestoreProcess(string selectedPath, bool validateonlyProcess = false)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // With validateonlyProcess false, the checks run in order: file exists, then
                // (activation restores only) CDE Wrapper\CDE.dll under the application path, then
                // running processes; the first failure stops the rest.
                if (!validateonlyProcess)
                {
                    if (!File.Exists(selectedPath))
                    {
                        MessageBox.Show(_resourceManager.GetString("txtFileDoesNotExist"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        _validationPassed = false;
                    }
                    else if (_selectedRestoreType == BackupType.CDEActivation.ToString() && !File.Exists(Path.Combine(this._applicationPath, @"CDE Wrapper\CDE.dll")))
                    {
                        MessageBox.Show(_resourceManager.GetString("txtCDEActivationRestoreNeedsApplcation"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        _validationPassed = false;
                    }
                    else
                    {
                        // An empty list means no watched process is running and validation passes.
                        List<string> dispatcherProcess = GetDispatcherProcessInformation();
                        StringBuilder sb = new StringBuilder();
                        if (dispatcherProcess != null && dispatcherProcess.Count > 0)
                        {
                            foreach (string s in dispatcherProcess) { sb.Append(s); sb.Append(", "); }
                            // Example: DispatcherUI and pgAdmin3 running build "DispatcherUI,
                            // pgAdmin3, ", and Trim plus TrimEnd(',') leave "DispatcherUI,
                            // pgAdmin3".
                            string val = sb.ToString().Trim().TrimEnd(',');
                            StringBuilder message = new StringBuilder();
                            // The localized text receives a newline as its first format argument
                            // and the process list as its second.
                            message.AppendFormat(_resourceManager.GetString("txtProcessInUse"), Environment.NewLine, val);
                            MessageBox.Show(message.ToString(), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            _validationPassed = false;
                        }
                    }
                }
                else
                {
                    // Startup path: only the running-process check is made, with the same message.
                    List<string> dispatcherProcess = GetDispatcherProcessInformation();
                    StringBuilder sb = new StringBuilder();
                    if (dispatcherProcess != null && dispatcherProcess.Count > 0)
                    {
                        foreach (string s in dispatcherProcess) { sb.Append(s); sb.Append(", "); }
                        string val = sb.ToString().Trim().TrimEnd(',');
                        StringBuilder message = new StringBuilder();
                        message.AppendFormat(_resourceManager.GetString("txtProcessInUse"), Environment.NewLine, val);
                        MessageBox.Show(message.ToString(), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        _validationPassed = false;
                    }
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : GetDispatcherProcessInformation, method to get dispatcher process information
        /// </summary>
        /// <returns></returns>
        private List<string> GetDispatcherProcessInformation()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            List<string> dispatcherProcess = new List<string>();
            try
            {
                // A failure while scanning is logged and the names found before it are still
                // returned.
                this.AddDispatcherProcess(dispatcherProcess);
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return dispatcherProcess;
        }

        /// <summary>
        /// Description : AddDispatcherProcess, method to get add dispatcher process
        /// </summary>
        /// <returns></returns>
        private void AddDispatcherProcess(List<string> dispatcherProcess)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Each watched name is looked up separately, so a name is added once even if
                // several instances are running.
                foreach (string item in _processesToBeStopped)
                {
                    bool status = IsProcessOpen(item);
                    if (status)
                    {
                        dispatcherProcess.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        private bool IsProcessOpen(string name)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            foreach (Diagnostics.Process clsProcess in Diagnostics.Process.GetProcesses())
            {
                // Process names exclude the ".exe" extension, and both sides are lowered so the
                // match ignores case.
                if (string.Compare(clsProcess.ProcessName.ToLower() ,name.ToLower()) == 0)
                {
                    return true;
                }
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return false;
        }
        /// <summary>
        /// Description : GetBackupFileName, method to get backup file name
        /// Get the backup name based on the selected backup type
        /// </summary>
        /// <returns></returns>
        private string GetBackupFileName()
        {
            // Maps the selected restore type to its expected backup file name; unknown types give
            // an empty string.
            switch (this.cboRestoreType.SelectedValue.ToString())
            {
                case "Application":
                    return MainWindow.ApplicationBackupName;
                case "Database":
                    return MainWindow.DatabaseBackupName;
                case "CDEActivation":
                    return "," + this._cdeActivationFiles;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Description : cboRestoreType_SelectionChanged, method to process restore type change process
        /// On rstore type change clear out the backup file path, so that, user have to browse the file again
        /// </summary>
        /// <returns></returns>
        private void cboRestoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forces the user to browse again after a type change so the file matches the new
            // filter; this also happens when PopulateRestoreType rebuilds the list.
            this.txtRestoreSource.Text = string.Empty;
        }

        /// <summary>
        /// Description : btnArchivalRestore_Click, method to restore database from archival data
        /// </summary>
        /// <returns></returns>
        private void btnArchivalRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Without a selected archival row the user only gets a message and nothing is
                // restored.
                if (this.archivalGrid.SelectedItem is BackupDetail)
                {
                    BackupDetail selectedArchivalData = (BackupDetail)this.archivalGrid.SelectedItem;
                    int selectedSequence = selectedArchivalData.Sequence;
                    // Selecting sequence 3 from rows 1 to 5 restores 5, 4 and 3, in that order.
                    List<BackupDetail> selectedArchivalsToBeRestored = this.GetBackupItemsNeedsToBeArchived(selectedSequence);
                    int iRetValue = 0;
                    // The loop walks the list computed above, so refreshing _archivalInformation
                    // inside it does not change which rows are restored.
                    foreach (BackupDetail archivalData in selectedArchivalsToBeRestored)
                    {
                        // Runs synchronously on the UI thread; 0 means the archival file was
                        // restored.
                        iRetValue = _backupRestore.RestoreArchivalFile(archivalData.Location, _pgDatabaseName, _pgPassword);
                        if (iRetValue == 0)
                        {
                            // A restored row's record is deleted and the grid reloaded right away,
                            // so rows already restored drop out even if a later one fails.
                            this._backupRestore.DeleteArchivalInfo(archivalData.Id);
                            this.PopulateArchivalInformation();
                        }
                        else
                        {
                            logger.WriteLog(eLogMesssageType.INFO, "Restore Archival Database Failed.");
                            MessageBox.Show(_resourceManager.GetString("txtRestoreArchivalFailed"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Hand);
                            // The first failure stops the chain; older selected rows are not
                            // attempted.
                            break;
                        }
                    }
                    // The success message appears only when the last attempted restore returned 0.
                    if (iRetValue == 0)
                    {
                        logger.WriteLog(eLogMesssageType.INFO, "Restore Archival Database Successfully.");
                        MessageBox.Show(_resourceManager.GetString("txtRestoreArchivalSuccessfull"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    MessageBox.Show(_resourceManager.GetString("txtRstr_Archvl_Selctn_Empty"), _resourceManager.GetString("txtRestoreDatabase"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Description : GetBackupItemsNeedsToBeArchived, method to get backup items that needs to be archived in order
        /// </summary>
        /// <returns></returns>
        private List<BackupDetail> GetBackupItemsNeedsToBeArchived(int selectedSequence)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            List<BackupDetail> selectedSequences = null;
            try
            {
                List<BackupDetail> archivalInformation = _archivalInformation;
                // Keeps rows whose sequence is at or above the selected one and orders them from
                // highest to lowest sequence.
                selectedSequences = archivalInformation.Where((BackupDetail backupDetail) => (backupDetail.Sequence >= selectedSequence)).OrderByDescending<BackupDetail, int>(backupDetail => backupDetail.Sequence).ToList<BackupDetail>();
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return selectedSequences;
        }

        /// <summary>
        /// Description : cboLanguage_SelectionChanged, method to process language selected chage
        /// </summary>
        /// <returns></returns>
        private void cboLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Ignores the events raised while Window_Loaded is still filling the language box.
            if (_loadingComplete)
            {
                this.ChangeResource();
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : ChangeResource, method to reload all items when the language selection changes
        /// </summary>
        /// <returns></returns>
        private void ChangeResource()
        {
            logger.WriteLog(eLogMesssageType.DEBUG, "ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Reloads strings first, then reruns SetApplication, which revalidates processes,
                // restarts the server and refills the grids.
                this.SetResourceManager();
                this.SetApplication();
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, exception.Message);
                MessageBox.Show(exception.Message);
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Description : Window_Closing, method to check process as when wind closing
        /// </summary>
        /// <returns></returns>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The server is stopped only while validation stands passed; after a failed
                // startup validation the tool closed before starting it.
                if (_validationPassed)
                {
                    StopPostgresDB();
                }
            }
            catch (Exception exception)
            {
                logger.WriteLog(eLogMesssageType.ERROR, "Error while closing. Unable to stop postgres:" + exception.ToString());
            }
        }

        /// <summary>
        /// Description : tabBackUpSelections_SelectionChanged, method to process tab change
        /// On tab change if selected tab is archival then load archival data
        /// </summary>
        /// <returns></returns>
        private void tabBackUpSelections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events arriving before startup validation has passed are ignored.
            if (!_selectionChangeAllowed)
            {
                return;
            }
            // Archival data loads lazily, only when the second tab is opened and nothing has been
            // loaded yet.
            if (tabBackUpSelections.SelectedIndex == 1 && _archivalInformation == null)
            {
                GetArchivalInformation();
            }
            logger.WriteLog(eLogMesssageType.DEBUG, "EXIT :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void GetArchivalInformation()
        {
            try
            {
                // Without a data folder there is nothing to query; the user is told and sent back
                // to the first tab.
                if (!System.IO.Directory.Exists(_dataPath))
                {
                    MessageBox.Show(_resourceManager.GetString("txtErrDBNotInitialized"));
                    logger.WriteLog(eLogMesssageType.ERROR, "Data has not been initialized. Please start Integrated Dispatch To initialize data.");
                    // Switching back raises this tab's selection event again, but index 0 loads
                    // nothing.
                    tabBackUpSelections.SelectedIndex = 0;
                    return;
                }
                this.PopulateArchivalInformation();
            }
            catch (NpgsqlException npgsqlException)
            {
                lblNoArchivalData.Visibility = Visibility.Visible;
                archivalGrid.Visibility = Visibility.Collapsed;
                lblNoBackupData.Visibility = Visibility.Visible;
                backupGrid.Visibility = Visibility.Collapsed;
                logger.WriteLog(eLogMesssageType.ERROR, npgsqlException.Message);
            }
        }
        #endregion Class Methods

    }
}
