/*
 * Checks a workstation before installation from a Windows Forms window. A button starts a
 * BackgroundWorker whose DoWork checks the user's admin status, the IE version and the Media
 * Player registry key, then builds a list of ComponentDetail records and passes each one to
 * ComponentValidator. Every step reports through SetStatus, which writes to the log file and
 * appends to the status box, moving onto the UI thread when called from the worker. Records draw
 * on state filled earlier in the same run: _settings from Initialize, the CDE host and port from
 * DecodeXcapUrl, and the download options from PopulateOptionsFromConfig. Validation runs in two
 * passes over one list, and records already marked complete are skipped, so the second pass only
 * handles records added after the first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using DispatchValidator.Properties;
using DispatcherShared;
using Microsoft.Win32;
using Npgsql;


namespace DispatchValidator
{
    public partial class Validator : Form
    {
        /// <summary>
        /// Composite format for the map page address: {0} is the dispatcher_webcarduri base with
        /// trailing slashes removed and {1} is Helper.Mapversion, so base "B" and version "5" give
        /// "B/V_5/map-service/GoogleMap/Index.html".
        /// </summary>
        private const string DispatcherMapFormat = "{0}/V_{1}/map-service/GoogleMap/Index.html";
        /// <summary>
        /// Registry paths under HKEY_LOCAL_MACHINE; the 64-bit variants point into Wow6432Node, and
        /// OsVersionHelper.Is64BitOperatingSystem decides which path of each pair is opened.
        /// </summary>
        private const string IE8Registry32 = @"SOFTWARE\Microsoft\Internet Explorer\Version Vector"; 
        private const string IE8Registry64 = @"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\Version Vector";
        private const string MediaPlayer32 = @"Software\Microsoft\MediaPlayer\Objects";
        private const string MediaPlayer64 = @"SOFTWARE\Wow6432Node\Microsoft\MediaPlayer\Objects";
        /// <summary>
        /// This program's own exe configuration, opened in Initialize; _settings is its appSettings
        /// collection and is what GetConfigString and the one-argument GetConfigValue read.
        /// </summary>
        private Configuration _configuration;
        private KeyValueConfigurationCollection _settings;
        /// <summary>
        /// One instance shared by reference with every download-type record; it is built in
        /// PopulateOptionsFromConfig, so a record populated before that call would get null.
        /// </summary>
        private DownloadSettings _downloadSettings;
        /// <summary>
        /// Holds every record of the current run across both validation passes; Initialize replaces
        /// it with a new list at the start of each run.
        /// </summary>
        private List<ComponentDetail> _allComponents;
        /// <summary>
        /// Next ComponentID to hand out; each Populate method assigns it and then increments it,
        /// and Initialize resets it to zero, so IDs follow insertion order starting at 0.
        /// </summary>
        private int _id;
        private ComponentValidator validator;
        private BackgroundWorker _worker;
        /// <summary>
        /// Host and port of the CDE server, set by DecodeXcapUrl and read by
        /// PopulateCDEWrapperDetails; if a later run finds no usable URL they keep the values from
        /// the earlier run.
        /// </summary>
        private string serverPath;
        private int serverPort;


        public Validator()
        {
            try
            {
                InitializeComponent();
                // The worker is created once and reused for every run; btnValidate_Click checks
                // IsBusy so that only one run is active at a time.
                _worker = new BackgroundWorker();
                _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
                _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
                Helper.LogFileName = "PreValidationlog.txt";
                // The log file sits in the directory of the executing assembly; RunWorkerCompleted
                // shows this path in the box if the file exists.
                Helper.LogFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Helper.LogFileName);
            }
            catch (Exception ex)
            {
                SetStatus(ex.ToString(),true,true,false);
            }
        }

        /// <summary>
        /// Raised after DoWork returns. DoWork catches its own exceptions, so this handler still
        /// shows "Done..." and re-enables the button when a run stopped early.
        /// </summary>
        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // When RunWorkerAsync is called from the UI thread, BackgroundWorker raises this
                // event on that thread, so the else branch is the usual path; the Invoke branch
                // covers the event being raised on another thread.
                if (InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        MessageBox.Show(this, "Done...");
                        btnValidate.Enabled = true;
                    }));
                }
                else
                {
                    MessageBox.Show(this, "Done...");
                    btnValidate.Enabled = true;
                }
                if (File.Exists(Helper.LogFilePath))
                {
                    // isLogRequired is false here, so the log path appears in the status box but
                    // is not written into the log itself.
                    SetStatus(Helper.LogFilePath, false, true,true);    
                }
            }
            catch(Exception ex)
            {
                SetStatus(ex.ToString(), true, true, false);
            }           
        }

        /// <summary>
        /// Runs on a thread-pool thread, so all UI changes go through SetStatus. The order matters:
        /// Initialize comes before anything that reads _settings or _allComponents, DecodeXcapUrl
        /// before the CDE wrapper record, and PopulateOptionsFromConfig before the records that
        /// copy _downloadSettings. Any exception that reaches this catch, such as the
        /// FileNotFoundException from DecodeXcapUrl or a rethrow from a Populate method, skips
        /// every remaining step, including the final count.
        /// </summary>
        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SetStatus("Validation Started", true, true, false);
                Initialize();
                SetStatus(Environment.NewLine + "------------------------------------User Account Validation------------------------------------------------------------" + Environment.NewLine, true, false, false);
                // The user, IE and Media Player checks catch their own exceptions and only log
                // them; their results add nothing to _allComponents or to the failure count.
                ValidateUserAccount();
                SetStatus(Environment.NewLine + "------------------------------------IE Version Validation------------------------------------------------------------" + Environment.NewLine, true, false, false);
                ValidateIEVersion();
                SetStatus(Environment.NewLine + "------------------------------------Media Player Validation------------------------------------------------------------" + Environment.NewLine, true, false, false);
                ValidateMediaPlayerInstallation();
                DecodeXcapUrl();
                PopulateOptionsFromConfig();
                PopulateIndependentComponents();
                ValidateComponents();
                // Dependent records are built after the first pass, so anything they read at build
                // time, such as Helper.Mapversion for the map page, is read after the independent
                // records have been validated. The second ValidateComponents call then skips the
                // first-pass records, which are already marked complete.
                PopulateDependentComponents();
                ValidateComponents();
                SetStatus(Environment.NewLine + "------------------------------------Next Component: Status------------------------------------------------------------" + Environment.NewLine, true, false, false);
                SetStatus("Final Result", true, true, false);
                // The counts cover every record, including those that PopulateDispatcherMapDetails
                // or PopulateAmazonDetails marked invalid without validating them; with seven
                // records of which two have IsValid false, the message reads "Validations Failed:
                // 2".
                int validCount = (from obj in _allComponents where obj.IsValid select obj).Count();
                int invalidCount = (from obj in _allComponents where !obj.IsValid select obj).Count();
                SetStatus("Validations Failed: " + invalidCount, true, true, false);
                SetStatus(Environment.NewLine + "------------------------------------Validation Completed------------------------------------------------------------" + Environment.NewLine, true, false, false);
                SetStatus("Check log file for details", false, true, false);
            }
            catch (Exception ex)
            {
                SetStatus(ex.ToString(), true, true, false);                  
            }
        }

        /// <summary>
        /// Only checks that the Media Player Objects key exists; none of its values are read.
        /// OpenSubKey returns null when the key is absent, which is reported as not installed.
        /// </summary>
        private void ValidateMediaPlayerInstallation()
        {
            try
            {
                RegistryKey reg;
                string path=string.Empty;
                if (OsVersionHelper.Is64BitOperatingSystem())
                {
                    path=MediaPlayer64;                                     
                }
                else
                {
                    path=MediaPlayer32;
                }
                reg = Registry.LocalMachine.OpenSubKey(path, false);
                if (reg == null)
                {
                    SetStatus("Error: Media player is not installed. Registry path"+path, true, true, false);
                    return;
                }
                SetStatus("Media Player is installed.", true, true, false);
            }
            catch (Exception ex)
            {
                SetStatus(ex.ToString(), true, true, false);
            }
        }       

        /// <summary>
        /// Reads the IE value under Version Vector and compares it with 8. The string is parsed
        /// with the invariant culture so that a dotted value such as "8.0" reads as 8 even where
        /// the local decimal separator is a comma; "7.0" gives 7 and logs the minimum-version
        /// error. A missing IE value or text that does not parse throws, and the catch logs it.
        /// </summary>
        private void ValidateIEVersion()
        {
            try
            {
                RegistryKey reg;
                string path=string.Empty;
                if (OsVersionHelper.Is64BitOperatingSystem())
                {
                    path=IE8Registry64;                                     
                }
                else
                {
                    path=IE8Registry32;
                }
                reg = Registry.LocalMachine.OpenSubKey(path, false);
                if (reg == null)
                {
                    SetStatus("Cannot check IE verion. Registry key not found " + path, true, true, false);
                }
                else
                {
                    double ieVersion = double.Parse(reg.GetValue("IE").ToString(), System.Globalization.CultureInfo.InvariantCulture);
                  
                    SetStatus("IE version found: " + ieVersion.ToString(), true, true, false);
                    if(ieVersion<8)
                    {
                        SetStatus("Error: Minimum IE version required: 8", true, true, false);
                    }
                }
            }
            catch (Exception ex)
            {
                SetStatus(ex.ToString(), true, true, false);
            }
        }

        /// <summary>
        /// Resets the per-run state so that each click starts fresh: a new list, a new
        /// ComponentValidator and IDs from 0. The rethrow lets DoWork stop the run, because the
        /// later steps depend on _settings.
        /// </summary>
        private void Initialize()
        {
            try
            {
                _allComponents = new List<ComponentDetail>();
                _allComponents.Clear();
                validator = new ComponentValidator();
                _id = 0;
                // ConfigurationUserLevel.None opens the configuration file of this executable, not
                // the local configuration file that GetConfigFilePath maps.
                _configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                _settings = _configuration.AppSettings.Settings;
            }
            catch (Exception ex)
            {
                SetStatus("Failed to initialize: " + ex.ToString(), true, true, false);              
                throw;
            }
        }

        /// <summary>
        /// Walks _allComponents in insertion order and validates only records whose
        /// IsValidationComplete is false. Each record is marked complete whether
        /// ComponentValidator.ValidateComponent returns or throws, so it is never retried in a
        /// later pass. A throw is logged for that item and does not stop the loop. "Validation
        /// Passed" is written whenever ValidateComponent returns without throwing.
        /// </summary>
        private void ValidateComponents()
        {
            foreach (ComponentDetail item in _allComponents)
            {
                try
                {
                    if (!item.IsValidationComplete)
                    {
                        SetStatus(Environment.NewLine + "------------------------------------Next Component: " + item.ComponentName + "------------------------------------------------------------" + Environment.NewLine, true, false, false);
                        SetStatus("Validating: " + item.ComponentName, true, true, false);
                        // The details logged before validation depend on which fields the Populate
                        // method filled: an address for download records, a bucket name for the
                        // upload record, and host and port pairs for the CDE wrapper.
                        if (!string.IsNullOrEmpty(item.ComponentUri))
                        {
                            SetStatus("Path: " + item.ComponentUri, true, true, false);
                        }

                        if (item.UploadInfo != null && !string.IsNullOrEmpty(item.UploadInfo.BucketName))
                        {
                            SetStatus("Bucket Name: " + item.UploadInfo.BucketName, true, true, false);
                        }

                        if (item.CDEDetail != null)
                        {
                            // PortToUri pairs each port, as the key, with a host, as the value;
                            // PopulateCDEWrapperDetails adds a single pair.
                            foreach (KeyValuePair<int, string> keyValue in item.CDEDetail.PortToUri)
                            {
                                SetStatus(string.Format("Path: {0}", keyValue.Value.ToString()), true, true, false);
                                SetStatus(string.Format("Port: {0}", keyValue.Key.ToString()), true, true, false);

                            }
                        }
                        validator.ValidateComponent(item);
                        item.IsValidationComplete = true;
                        SetStatus("Validation Passed: " + item.ComponentName, true, true, false);                        
                    }
                }
                catch (Exception ex)
                {
                    SetStatus("Validation failed for: " + item.ComponentName, true, true, false);
                    SetStatus(ex.ToString(), true, true, false);                    
                    item.IsValidationComplete = true; 
                } 
            }
        }

        /// <summary>
        /// Reports one message on two channels: Logger.LogMessage, when isLogRequired is set (with
        /// a timestamp when isDateRequired is set), and the status box. It can be called from the
        /// worker thread or the UI thread. A logging failure does not stop the message from being
        /// shown; the exception text is written to the box between markers instead.
        /// </summary>
        private void SetStatus(string message, bool isLogRequired = true, bool isDateRequired = true, bool urlDetection = false)
        {
            if (isLogRequired)
            {
                try
                {
                    Logger.LogMessage(message, isDateRequired);
                }
                catch (Exception ex)
                {
                    // Control.Invoke runs the delegate on the UI thread and waits for it, and from
                    // the UI thread it runs the delegate directly, so this works from either
                    // thread.
                    this.Invoke(new MethodInvoker(delegate
                    {
                        txtStatus.Text += Environment.NewLine + Environment.NewLine + "---------Unable to log------------" + Environment.NewLine;
                        txtStatus.Text += ex.ToString();
                        txtStatus.Text += Environment.NewLine + "---------Unable to log------------" + Environment.NewLine + Environment.NewLine;
                    }));
                }
            }
            // Off the UI thread the append is sent through Invoke, which blocks the worker until
            // the box has been updated; Refresh repaints at once so progress shows while the
            // worker is still busy.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    txtStatus.Text += message+Environment.NewLine;
                    txtStatus.Refresh();            
                }));
                return;
            }
            txtStatus.Text += message + Environment.NewLine;
            txtStatus.Refresh();
        }

        /// <summary>
        /// This order sets ComponentIDs 0 to 4: config file, Google Maps API, Postgres, ODBC, CDE
        /// wrapper. These records are built from inputs already prepared by earlier DoWork steps.
        /// </summary>
        private void PopulateIndependentComponents()
        {            
            PopulateConfigFileDetails();                 
            PopulateGoogleMapApiDetails();                    
            PopulatePostgresDetails();
            PopulateOdbcDetails();
            PopulateCDEWrapperDetails();
        }

        /// <summary>
        /// Builds the CDE wrapper record from serverPath and serverPort as set by DecodeXcapUrl; if
        /// no usable server URL was found on the first run, these are still null and 0. The record
        /// also gets the shared download options.
        /// </summary>
        private void PopulateCDEWrapperDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                CDEDetails details = new CDEDetails();                
                details.PortToUri.Add(serverPort, serverPath);
                detail.CDEDetail = details;
                detail.ComponentName = Resources.CdeWrapper;
                detail.ComponentType = ComponentTypes.CDEWrapper;
                detail.Validator = ValidationType.CDEWrapper;
                detail.ComponentOptions = _downloadSettings;   
                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating ODBC details"+ex.ToString(), true, true, false);                
                throw;
            }
        }


        /// <summary>
        /// Finds the CDE server in kn_up_custom.xml and stores its host and port for
        /// PopulateCDEWrapperDetails. A missing file throws FileNotFoundException, which is not
        /// caught here and ends the run in DoWork.
        /// </summary>
        private void DecodeXcapUrl()
        {
            string appPath;
            string cdeKnUpCustomPath;
            string serverUrl;
            Uri CDEUri;


            // The folder is looked up next to this program's folder: for an executable in D\bin,
            // the file is D\CDE Wrapper\CDEAllResourceFiles\kn_up_custom.xml.
            appPath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).FullName, Path.Combine("CDE Wrapper", "CDEAllResourceFiles"));
            cdeKnUpCustomPath = Path.Combine(appPath, "kn_up_custom.xml");
            if (!File.Exists(cdeKnUpCustomPath))
            {
                throw new FileNotFoundException(cdeKnUpCustomPath.ToString());
            }
            serverUrl = string.Empty;
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, loading fetches no external resources that the file refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(cdeKnUpCustomPath);
            // Only the first server-url element is used, wherever it sits in the tree; if there is
            // none, serverUrl stays empty and fails the absolute-URL check.
            System.Xml.XmlNodeList serverurl1 = xmlDoc.GetElementsByTagName("server-url");
            foreach (System.Xml.XmlNode pnode in serverurl1)
            {
                System.Xml.XmlElement pElement = (System.Xml.XmlElement)pnode;
                serverUrl = pElement.InnerText;
                break;
            }
            // Only an absolute URL passes this check. If the check fails, serverPath and
            // serverPort keep their previous values, which are null and 0 on the first run.
            if (Uri.IsWellFormedUriString(serverUrl, UriKind.Absolute))
            {
                CDEUri = new Uri(serverUrl);
                // DnsSafeHost drops the scheme, port and path. Port is the explicit port or the
                // scheme default, so an https URL for host h with no port gives h and 443, and the
                // same URL with :8080 gives 8080.
                serverPath = CDEUri.DnsSafeHost;
                serverPort = CDEUri.Port;
            }
        }

        /// <summary>
        /// Builds the record for the remote dispatcher.config download from the address that
        /// GetConfigFilePath returns. When dispatcher_webcarduri is absent that address is empty,
        /// and ValidateComponents then logs no Path line for this record.
        /// </summary>
        private void PopulateConfigFileDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                detail.ComponentName = Resources.ConfigFileName;
                detail.ComponentType = ComponentTypes.ConfigFile;
                detail.ComponentUri = GetUri(ComponentTypes.ConfigFile);
                detail.Validator = ValidationType.FileDownloader;
                detail.ComponentOptions = _downloadSettings;   
                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating config file details: " + ex.ToString(), true, true, false);               
                throw;
            }
        }

        /// <summary>
        /// Maps a component type to the address to check. Only GoogleMaps, MapIndex and ConfigFile
        /// produce one; every other type returns an empty string. MapIndex also returns empty while
        /// Helper.Mapversion is null or empty, and PopulateDispatcherMapDetails treats that as a
        /// failure.
        /// </summary>
        private string GetUri(ComponentTypes componentTypes)
        {
            string uri = string.Empty;
            try
            {                
                switch (componentTypes)
                {
                    case ComponentTypes.GoogleMaps:
                        uri = "https://maps.googleapis.com/maps/api/js";
                        break;
                    case ComponentTypes.MapIndex:
                        if (!string.IsNullOrEmpty(Helper.Mapversion))
                        {
                            uri = string.Format(DispatcherMapFormat, GetMapFilePath(), Helper.Mapversion);
                        }
                        break;
                    case ComponentTypes.ConfigFile:
                        uri = GetConfigFilePath();
                        break;
                    case ComponentTypes.Postgres:
                        break;
                    case ComponentTypes.ODBC:
                        break;
                    case ComponentTypes.Amazon:
                        break;
                    case ComponentTypes.CDEWrapper:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return uri;
        }

        /// <summary>
        /// Reads the suite's local configuration that sits beside this executable, not this
        /// validator's own config.
        /// </summary>
        private string GetConfigFilePath()
        {
            string configFilePath = string.Empty;
            try
            {
                string dispatcherUIexePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DispatcherUI.exe");
                string dispatcherUIConfigPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), SharedProperties.LocalConfigurationFileName);
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = dispatcherUIConfigPath;
                Configuration configurationFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                KeyValueConfigurationCollection settings = configurationFile.AppSettings.Settings;
                // A missing key leaves the result empty rather than throwing.
                if (settings.AllKeys.Contains("dispatcher_webcarduri"))
                {
                    // Trailing slashes are trimmed so that exactly one separator comes before the
                    // file name: "B/" and "B//" both give "B/dispatcher.config".
                    configFilePath = settings["dispatcher_webcarduri"].Value.ToString().TrimEnd('/') + "/dispatcher.config";
                }
            }
            catch (Exception)
            {
                throw;
            }
            return configFilePath;
        }

        /// <summary>
        /// Reads the same dispatcher_webcarduri key as GetConfigFilePath but returns only the base,
        /// with trailing slashes removed, for use as {0} in DispatcherMapFormat; the result is
        /// empty when the key is absent.
        /// </summary>
        private string GetMapFilePath()
        {
            string filePath = string.Empty;
            try
            {
                try
                {
                    string dispatcherUIexePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DispatcherUI.exe");
                    string dispatcherUIConfigPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), SharedProperties.LocalConfigurationFileName);
                    ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                    fileMap.ExeConfigFilename = dispatcherUIConfigPath;
                    Configuration configurationFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                    KeyValueConfigurationCollection settings = configurationFile.AppSettings.Settings;
                    if (settings.AllKeys.Contains("dispatcher_webcarduri"))
                    {
                        filePath = settings["dispatcher_webcarduri"].Value.ToString().TrimEnd('/');
                    }
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return filePath;
        }

        /// <summary>
        /// The Google Maps API record always has the same fixed HTTPS address and is checked by the
        /// file downloader with the shared options.
        /// </summary>
        private void PopulateGoogleMapApiDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                detail.ComponentName = Resources.GoogleMapApiName;
                detail.ComponentUri = GetUri(ComponentTypes.GoogleMaps);
                detail.ComponentType = ComponentTypes.GoogleMaps;
                detail.Validator = ValidationType.FileDownloader;
                detail.ComponentOptions = _downloadSettings;   
                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating Google map Api details"+ex.ToString(), true, true, false);                
                throw;
            }
        }

        /// <summary>
        /// Called only after the first validation pass. When GetUri gives no map address, the
        /// record is added already marked invalid and complete, with its result logged here, so
        /// ValidateComponents skips it but the final count includes it.
        /// </summary>
        private void PopulateDispatcherMapDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                detail.ComponentName = Resources.GoogleMapIndexFileName;
                string uri = GetUri(ComponentTypes.MapIndex);
                if (!string.IsNullOrEmpty(uri))
                {
                    detail.ComponentUri = uri;
                    detail.ComponentType = ComponentTypes.MapIndex;
                    detail.Validator = ValidationType.FileDownloader;
                    detail.ComponentOptions = _downloadSettings;   
                }
                else
                {
                    detail.IsValid = false;
                    detail.ErrorMessage = "Database inaccessible. Cannot fetch Index.html file";
                    detail.IsValidationComplete = true;
                    SetStatus(Environment.NewLine + "------------------------------------Next Component: " + detail.ComponentName + "------------------------------------------------------------" + Environment.NewLine, true, true, false);
                    SetStatus("Database inaccessible. Cannot fetch Index.html file");
                }

                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating Dispatcher map details: " + ex.ToString(), true, true, false);                
                throw;
            }
        }

        /// <summary>
        /// Postgres and ODBC records carry no address and no download options; only the type and
        /// the validator choice are set, and the actual check is left to ComponentValidator.
        /// </summary>
        private void PopulatePostgresDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                detail.ComponentName = Resources.PostgresService;
                detail.ComponentType = ComponentTypes.Postgres;
                detail.Validator = ValidationType.PostgresValidator;
                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating postgres details"+ex.ToString(), true, true, false);              
                throw;
            }
        }      

        private void PopulateOdbcDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                detail.ComponentName = Resources.Odbc;
                detail.ComponentType = ComponentTypes.ODBC;
                detail.Validator = ValidationType.OdbcValidator;
                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating ODBC details" + ex.ToString(), true, true, false);
                throw;
            }
        }

        /// <summary>
        /// Reads upload credentials from dispatcher.config next to this executable, a different
        /// file from the local configuration read by GetConfigFilePath. Each value goes through
        /// Crypto.Decrypt with AesManaged, and a missing key reaches it as an empty string from
        /// GetConfigValue. Without the file, the record is added already failed and complete, with
        /// the same log lines ValidateComponents would write, so the second pass skips it and the
        /// final count includes it.
        /// </summary>
        private void PopulateAmazonDetails()
        {
            try
            {
                ComponentDetail detail = new ComponentDetail();
                detail.ComponentID = _id;
                detail.ComponentName = Resources.Amazone;
                detail.ComponentType = ComponentTypes.Amazon;
                detail.Validator = ValidationType.UploadValidator;
                if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "dispatcher.config")))
                {
                    ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                    fileMap.ExeConfigFilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "dispatcher.config");
              
                    Configuration configurationFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                    detail.UploadInfo = new UploadDetails();
                    detail.UploadInfo.AccessKey = Crypto.Decrypt<System.Security.Cryptography.AesManaged>(GetConfigValue("access_key", configurationFile));                    
                    detail.UploadInfo.SecretKey = Crypto.Decrypt<System.Security.Cryptography.AesManaged>(GetConfigValue("secret_key", configurationFile));                    
                    detail.UploadInfo.BucketName = Crypto.Decrypt<System.Security.Cryptography.AesManaged>(GetConfigValue("bucket_name", configurationFile));
                    detail.UploadInfo.FilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "dispatcher.config");                   
                }
                else
                {
                    SetStatus(Environment.NewLine + "------------------------------------Next Component: " + detail.ComponentName + "------------------------------------------------------------" + Environment.NewLine, true, false, false);
                    SetStatus("Validating: " + detail.ComponentName, true, true, false);
                    detail.IsValid = false;
                    detail.ErrorMessage = "dispatcher.config file not found";
                    detail.IsValidationComplete = true;                    
                    SetStatus(detail.ErrorMessage, true, true, false);
                    SetStatus("Validation failed for: " + detail.ComponentName, true, true, false);
                }
                _allComponents.Add(detail);
                _id = _id + 1;
            }
            catch (Exception ex)
            {
                SetStatus("Error populating Amazon S3 details"+ex.ToString(), true, true, false);                  
                throw;
            }
        }

        /// <summary>
        /// Returns the appSettings value for key from the given configuration, or an empty string
        /// when the key is null or empty, the configuration is null, or the key is absent.
        /// </summary>
        private string GetConfigValue(string key, Configuration configuration)
        {
            string value = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(key) && configuration != null && configuration.AppSettings.Settings[key] != null)
                {
                    value = configuration.AppSettings.Settings[key].Value;
                }
            }
            catch (Exception)
            {
                
                throw;
            }
            return value;
        }

        /// <summary>
        /// Runs after the first validation pass (see DoWork for why the order matters). The map
        /// page comes first, then Amazon, so their IDs follow the five independent records.
        /// </summary>
        private void PopulateDependentComponents()
        {
            PopulateDispatcherMapDetails();
            PopulateAmazonDetails();            
        }

        /// <summary>
        /// Sets the window title from resources; any exception here is swallowed so the form still
        /// opens.
        /// </summary>
        private void Validator_Load(object sender, EventArgs e)
        {
            try
            {
                Text = Resources.ApplicationName;
                txtStatus.Visible = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the single DownloadSettings instance shared by the config file, Google Maps, CDE
        /// wrapper and map page records. Flags come from the one-argument GetConfigValue, so each
        /// is true only for the text "true" in any letter case; strings come from GetConfigString
        /// and default to empty. This needs _settings from Initialize.
        /// </summary>
        private void PopulateOptionsFromConfig()
        {
            try
            {
               
                _downloadSettings = new DownloadSettings();
                _downloadSettings.AddUserAgent = GetConfigValue("AddUA");                
                _downloadSettings.IgnoreSSLVerification = GetConfigValue("IgnoreSSL");                
                _downloadSettings.NetworkCred.UserName = GetConfigString("NetworkUserName");                
                _downloadSettings.NetworkCred.Password = GetConfigString("NetworkPassword");               
                _downloadSettings.NetworkCred.DomainName = GetConfigString("NetworkDomain");                
                _downloadSettings.ProxyCred.UserName = GetConfigString("ProxyUserName");                
                _downloadSettings.ProxyCred.Password = GetConfigString("ProxyPassword");               
                _downloadSettings.ProxyCred.DomainName = GetConfigString("ProxyDomain");               
                _downloadSettings.UseDefaultNetworkCred = GetConfigValue("UseDefaultNetworkCred");               
                _downloadSettings.UseDefaultProxyCred = GetConfigValue("UseDefaultProxyCred");               
                _downloadSettings.UseIESettings = GetConfigValue("UseIESettings");               
                _downloadSettings.ProvideNetworkCred = GetConfigValue("ProvideNetworkCred");               
                _downloadSettings.ProvideProxyCred = GetConfigValue("ProvideProxyCred");               
            }
            catch (Exception ex)
            {
                SetStatus("Failed to fetch options: " + ex.ToString(), true, true, false);              
                throw;
            }
        }

        /// <summary>
        /// Changes only the in-memory value of a key that already exists in _settings; an absent
        /// key is ignored, and this method does not save _configuration.
        /// </summary>
        private void WriteToConfigFile(String key, string value)
        {
            try
            {
                if (_settings.AllKeys.Contains(key))
                {
                    _settings[key].Value = value;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns the value of key from this program's appSettings, or an empty string when the
        /// key is absent or its value is empty.
        /// </summary>
        private string GetConfigString(String key)
        {
            string value = string.Empty;
            try
            {
                if (_settings.AllKeys.Contains(key))
                {
                    if (!string.IsNullOrEmpty(_settings[key].Value.ToString()))
                    {
                        value = _settings[key].Value.ToString();
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return value;
        }

        /// <summary>
        /// Reads a flag from this program's appSettings: "true", "True" and "TRUE" give true, while
        /// "1", "yes", an empty value or an absent key give false.
        /// </summary>
        private bool GetConfigValue(String key)
        {
            bool value = false;
            try
            {
                if (_settings.AllKeys.Contains(key))
                {
                    string getValue = _settings[key].Value.ToString();
                    if (getValue.ToLower() == "true")
                    {
                        value = true;
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            return value;
        }

        /// <summary>
        /// Disabling the button before starting blocks a second click until RunWorkerCompleted
        /// re-enables it, and the IsBusy check is a second guard. Clearing the box here, on the UI
        /// thread, starts each run with an empty status.
        /// </summary>
        private void btnValidate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_worker.IsBusy)
                {
                    btnValidate.Enabled = false;
                    txtStatus.Text = string.Empty;
                    _worker.RunWorkerAsync();
                }
                else
                {
                    MessageBox.Show("Validation in process");
                }
            }
            catch (Exception ex)
            {
                SetStatus(ex.ToString(), true, true, false);
            }

        }

        /// <summary>
        /// Reports admin or non-admin from AdminValidator.IsUserAdmin; neither outcome counts as a
        /// failure, and an exception is only logged.
        /// </summary>
        private void ValidateUserAccount()
        {
            try
            {
                SetStatus("Validating user account", true, true, false);
                if (AdminValidator.IsUserAdmin())
                {
                    SetStatus("Admin Account", true, true, false);
                }
                else
                {
                    SetStatus("Non-Admin Account", true, true, false);
                }
            }
            catch (Exception ex)
            {
                SetStatus(ex.ToString(), true, true, false);
            }
        }
    }
}
