/*
 * Handles the main window's response to engine status events for initialization, login, activation
 * and subscription, each keyed by a numeric status code string on a CUIEvent. Depending on the
 * code, a handler updates or stops an entry in _progressManager, sets state flags, and then either
 * posts a retry through postEngineNotification or closes the window. The same class also copies
 * activation files from the CDE resource folder into a configured backup folder and records the
 * copy in the database. It checks contacts and groups before a map locate and forwards locate
 * requests to the maps pane. It builds the initial UI, restoring a saved docking layout through
 * GetContentFromPersistData or falling back to LoadUI. Nearly every step reports through
 * postLoggertNotification, and most other methods reach for the module loader that the background
 * worker fetches.
 */
using System.Windows.Forms;
using System;
using DravaVel;
using System.Resources;
using System.Diagnostics;
using Microsoft.Win32;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using System.Collections.Generic;
using ModuleLoader;
using ImageComboBox;
using System.Text;
using System.IO;
using Dispatcher.Exception;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Linq;

namespace DispatcherUI
{
    public partial class DispatcherMainUI
    {
        /// <summary>
        /// Reacts to one initialization result code. Codes "100" and "202" do nothing beyond the
        /// entry and exit logging, and any code not listed ends in a Yes/No retry prompt.
        /// </summary>
        void HandleInitializationEvent(CUIEvent cUiEvent)
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            switch (cUiEvent.m_strCode)
            {
                case "100": //CU_PROGRESS_WAIT
                    {
                        break;
                    }
                case "200":
                    { //SUCCESS
                        // Both "200" and "412" set _isInitialized, but only "200" removes the
                        // INITIALIZATION entry from the progress display; "412" leaves the
                        // progress display untouched.
                        _isInitialized = true;
                        _progressManager.StopShowingCommand(Command.INITIALIZATION.ToString(), false);

                        break;
                    }
                case "202": //PROGRESS
                    {
                        break;
                    }
                case "408":
                    {
                        // Progress is stopped and _stopNotification is raised before the blocking
                        // message box, so both are already in place when the window closes after
                        // the user dismisses it.
                        _progressManager.StopProgressNotification();
                        _stopNotification = true;
                        MessageBox.Show(this, _resourceManager.GetString("txtGenericReqTimedOut"));
                        this.Close();
                        break;
                    }
                case "412":
                    { //GENERIC FAILURE
                        _isInitialized = true;
                        break;
                    }
                default:
                    {
                        // The prompt text is three resource strings joined by spaces: the action
                        // name, the failed text and the retry text. Yes re-sends INITIALIZATION
                        // with GetIEVersion() as its argument; No stops progress and closes the
                        // window.
                        if (MessageBox.Show(this, string.Format("{0} {1} {2}", _resourceManager.GetString("txtGenericActionNameInitialization"), _resourceManager.GetString("txtGenericFailed"), _resourceManager.GetString("txtGenericRetry")), _resourceManager.GetString("txtMessageBoxCaptionInitialization"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            this.postEngineNotification(Command.INITIALIZATION, GetIEVersion());
                        }
                        else
                        {
                            _progressManager.StopProgressNotification();
                            this.Close();
                        }
                        break;
                    }
            }
            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Posts an export request built from the call index and file prefix, then records that
        /// call index in the call log pane.
        /// </summary>
        public void ExportRecordedFiletoDrive(string strCallID, string filePrefix)
        {
            try
            {
                CExportHandler cEx = new CExportHandler();
                cEx.CallIndex = strCallID;
                cEx.Prefix = filePrefix;
                this.PostGenericNotification(cEx);


                // This step is reached only if PostGenericNotification did not throw, so a failed
                // post leaves the call index unrecorded. Errors are logged and not shown to the
                // user.
                _frmCallLogs.AddCallIndexToCurrentList(strCallID);


            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        void HandleLoginEvent(CUIEvent cEvent)
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Once a "200" event has set _isLogined, every later login event is ignored apart from
            // the entry and exit logging.
            if (!_isLogined)
            {
                switch (cEvent.m_strCode)
                {
                    case "100": //CU_PROGRESS_WAIT
                        {
                            _progressManager.UpdateCommand(Command.LOGIN.ToString(), _resourceManager.GetString("txtLoginTrying"));
                            break;
                        }
                    case "202": //PROGRESS
                        {
                            // A "202" clears _isAllRegSuccess and shows the subscription status
                            // step as in progress under the LOGIN progress key.
                            _isAllRegSuccess = false;
                            _progressManager.UpdateCommand(Command.LOGIN.ToString(), string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameSubscriptionStatus"), _resourceManager.GetString("txtGenericReqTrying")));
                            break;
                        }
                    case "200":
                        {  //SUCCESS/ALLREGISTERED                        
                            // The login flag is set first, so any repeat "200" is ignored by the
                            // guard above. Then the LOGIN progress entry is removed, the heartbeat
                            // command timer is started with true as its second argument, and
                            // RECONNECT is posted with an empty argument.
                            _isLogined = true;
                            _progressManager.StopShowingCommand(Command.LOGIN.ToString(), false);
                            _intfModuleLoader.StartCommandTimer(Command.SEND_HEART_BEAT, true);
                            this.postEngineNotification(Command.RECONNECT, "");
                            break;
                        }
                    case "412":
                        { //ERROR
                            // A changed authorization runs this sequence: stop progress, raise
                            // _stopNotification, inform the user, clear on-demand members from the
                            // database, then close. The CRED_CHANGED status in
                            // HandleSubscripitionEvent runs the same sequence.
                            _progressManager.StopProgressNotification();
                            _stopNotification = true;
                            MessageBox.Show(this, _resourceManager.GetString("txtDispatcherAuthChanged"), _resourceManager.GetString("txtMessageBoxCaptionLogin"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            _intfModuleLoader.GetDBInterface().ClearAllOndemandMembers();
                            this.Close();
                            break;
                        }
                    default:
                        {
                            // For any other code the user is asked whether to retry. Yes posts
                            // LOGIN again with an empty argument; No stops progress and closes the
                            // window.
                            if (MessageBox.Show(this, string.Format("{0} {1} {2}", _resourceManager.GetString("txtGenericActionNameLogin"), _resourceManager.GetString("txtGenericFailed"), _resourceManager.GetString("txtGenericRetry")), _resourceManager.GetString("txtMessageBoxCaptionLogin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                this.postEngineNotification(Command.LOGIN, "");
                            }
                            else
                            {
                                _progressManager.StopProgressNotification();
                                this.Close();
                            }
                            break;
                        }
                }
            }
            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Reports activation progress under the CONFIGURATION progress key. There is no default
        /// branch, so codes other than "100", "202", "200", "412" and "400" are only logged.
        /// </summary>
        void HandleActivationEvent(CUIEvent cEvent)
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            switch (cEvent.m_strCode)
            {
                case "100": //CU_PROGRESS_WAIT
                    {
                        _progressManager.UpdateCommand(Command.CONFIGURATION.ToString(), string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameActivation"), _resourceManager.GetString("txtGenericReqTrying")));
                        break;
                    }
                case "202": //PROGRESS
                    {
                        _progressManager.UpdateCommand(Command.CONFIGURATION.ToString(), string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameActivation"), _resourceManager.GetString("txtGenericReqTrying")));
                        break;
                    }
                case "200":
                    { //SUCCESS
                        // Convert.ToInt64 turns null into 0 and "12" into 12. It throws on
                        // non-numeric or out-of-range text, which is not caught here. In that case
                        // the flag reset, the tone, the progress stop and the exit log are all
                        // skipped.
                        ClientCapabilites = Convert.ToInt64(cEvent.m_strCapabilites);
                        // _activationFailed is an int used as a flag: 0 after a success, 1 after a
                        // "412" or after a Yes on "400".
                        _activationFailed = 0;
                        ToneHandler.Instance.PlayTone(ToneType.CLIENT_ACTIVITY_SUCCESS);
                        _progressManager.StopShowingCommand(Command.CONFIGURATION.ToString(), false);


                        break;
                    }
                case "412":
                    { //PROGRESS/ACTIVATION KEY ERROR
                        MessageBox.Show(this, _resourceManager.GetString("txtMessageBoxActivationKeyFailed"), _resourceManager.GetString("txtMessageBoxCaptionActivation"));
                        _activationFailed = 1;
                        // A bad activation key only informs the user and clears the progress
                        // entry; the window stays open and nothing is re-sent.
                        _progressManager.StopShowingCommand(Command.CONFIGURATION.ToString(), false);
                        break;
                    }

                case "400":
                    {
                        // On "400", Yes does not resend activation. It records the failure and
                        // clears the progress entry, leaving the window open. No stops progress
                        // and closes the window.
                        if (MessageBox.Show(this, _resourceManager.GetString("txtMessageBoxActivationFailed"), _resourceManager.GetString("txtMessageBoxCaptionActivation"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            _activationFailed = 1;
                            _progressManager.StopShowingCommand(Command.CONFIGURATION.ToString(), false);
                        }
                        else
                        {
                            _progressManager.StopProgressNotification();
                            this.Close();
                        }
                        break;
                    }
            }
            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Lazily caches the directory of the running assembly. While _applicationPath is null or
        /// empty, each read recomputes it from Assembly.Location.
        /// </summary>
        public string ApplicationPath
        {
            get
            {
                if (string.IsNullOrEmpty(_applicationPath))
                {
                    _applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    return _applicationPath;
                }
                else
                    return _applicationPath;
            }
        }

        /// <summary>
        /// Refreshes a "Dispatcher Current Backup" folder under the database BACKUPPATH parameter.
        /// The source is the CDE resource folder beside the application folder. For example, an
        /// ApplicationPath of C:\App\Bin gives a source of C:\App\CDE Wrapper\CDEAllResourceFiles.
        /// Any exception, including one from TakeCDEFilesBackup, is caught and logged at the end.
        /// </summary>
        private void BackupActivationFiles()
        {
            try
            {
                var source = Path.Combine(Directory.GetParent(ApplicationPath).FullName, Path.Combine(@"CDE Wrapper", @"CDEAllResourceFiles"));
                // A null parameter value throws at ToString and lands in the catch below, so no
                // backup is taken. An empty value skips all work, and only the summary log runs,
                // with destination still empty.
                string backupPath = _intfModuleLoader.GetDBInterface().GetParamValue("BACKUPPATH").ToString();
                string destination = string.Empty;
                if (!string.IsNullOrEmpty(backupPath))
                {
                    destination = Path.Combine(backupPath, @"Dispatcher Current Backup");

                    // A missing source folder is logged and leaves the destination folder
                    // untouched, without creating it.
                    if (Directory.Exists(source))
                    {
                        if (!Directory.Exists(destination))
                            Directory.CreateDirectory(destination);

                        var kn_up_file = Path.Combine(destination, @"kn_up_config_7_4.xml");
                        var kn_user_file = Path.Combine(destination, @"kn_up_user.xml");
                        var db_file = Path.Combine(destination, @"brinetecP2T.db");
                        var kn_config_key_file = Path.Combine(destination, @"kn_up_config_sec_key.xml");

                        // These four named files are deleted before copying. As a result, any of
                        // them found in the destination afterwards is one that TakeCDEFilesBackup
                        // copied during this run.
                        if (File.Exists(kn_up_file))
                        {
                            postLoggertNotification(eLogMesssageType.INFO, "Deleting kn_up_config_7_4.xml from " + destination);
                            File.Delete(kn_up_file);
                        }

                        if (File.Exists(kn_user_file))
                        {
                            postLoggertNotification(eLogMesssageType.INFO, "Deleting kn_up_user.xml from " + destination);
                            File.Delete(kn_user_file);
                        }

                        if (File.Exists(db_file))
                        {
                            postLoggertNotification(eLogMesssageType.INFO, "Deleting brinetecP2T.db from " + destination);
                            File.Delete(db_file);
                        }

                        if (File.Exists(kn_config_key_file))
                        {
                            postLoggertNotification(eLogMesssageType.INFO, "Deleting kn_up_config_sec_key.xml from " + destination);
                            File.Delete(kn_config_key_file);
                        }
                        TakeCDEFilesBackup(source, destination);
                    }
                    else
                        postLoggertNotification(eLogMesssageType.INFO, "Source Path for activation not found : " + source);
                }

                // This summary log runs on every path that does not throw, including when
                // backupPath is empty.
                postLoggertNotification(eLogMesssageType.INFO, "Source: " + source + ", Destination: " + destination + " Backup Path: " + backupPath);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Copies each name in _cdeActivationFiles from source to destination, overwriting existing
        /// files. It writes an audit message per file and records the list of copied names through
        /// UpdateBackupInfo.
        /// </summary>
        private void TakeCDEFilesBackup(string source, string destination)
        {
            postLoggertNotification(eLogMesssageType.DEBUG, "TAKING CDE FILES BACKUP.");
            var patchLocation = source;
            var filesMissing = new StringBuilder();
            var filesCopied = new StringBuilder();
            int copied = 0;
            foreach (string file in _cdeActivationFiles)
            {
                var sourcePath = Path.Combine(patchLocation, file);
                var destinationPath = Path.Combine(destination, file);
                postLoggertNotification(eLogMesssageType.INFO, "CDE PATH: " + sourcePath);
                if (File.Exists(sourcePath))
                {
                    try
                    {
                        File.Copy(sourcePath, destinationPath, true);
                    }
                    catch (Exception)
                    {

                        // The rethrow ends the loop. Files not yet visited are neither copied nor
                        // audited, and UpdateBackupInfo is skipped even if earlier files were
                        // copied. BackupActivationFiles catches and logs the exception.
                        postLoggertNotification(eLogMesssageType.ERROR, sourcePath + ": Copy Failed");
                        throw;
                    }

                    // Each copied name is followed by a comma, and the trailing comma is trimmed
                    // after the loop.
                    filesCopied.Append(file + ",");
                    copied++;
                    postLoggertNotification(eLogMesssageType.INFO, "File Copied :" + sourcePath);

                    this.postAuditMessage("BACKUP", sourcePath + "CDE FILE BACKUP TAKEN SUCCESSFULLY", 0, "");
                }
                else
                {
                    // A missing source file is logged and audited as a failed backup, and the loop
                    // continues with the next name.
                    filesMissing.Append(sourcePath);
                    postLoggertNotification(eLogMesssageType.INFO, "File Missing :" + sourcePath);

                    this.postAuditMessage("BACKUP", sourcePath + "CDE FILE BACKUP FAILED", 0, "");

                }
            }
            // The database is updated only when at least one file was copied. For example, with
            // destination D:\Bk\Dispatcher Current Backup and a.xml and b.xml copied, filesCopied
            // is "a.xml,b.xml," and the recorded path is D:\Bk\Dispatcher Current
            // Backup\(a.xml,b.xml).
            if (copied > 0)
            {
                var filesBackedUpList = filesCopied.ToString().TrimEnd(',');
                var path = string.Format(@"{0}\({1})", destination, filesBackedUpList);
                // The same fixed identifier string and "0" are passed on every call; only the path
                // varies.
                this._intfModuleLoader.GetDBInterface().UpdateBackupInfo("0844217C-3FA3-452E-8594-E2A71DAA3A17", path, "0");
            }
        }

        /// <summary>
        /// Handles subscription status results. Only codes "100", "200" and "400" act; any other
        /// code is just logged.
        /// </summary>
        void HandleSubscripitionEvent(CUIEvent cEvent)
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            switch (cEvent.m_strCode)
            {
                case "100": //CU_PROGRESS_WAIT
                    {
                        _progressManager.UpdateCommand(Command.SUBSCRIPITION.ToString(), string.Format("{0} {1}", _resourceManager.GetString("txtGenericActionNameSubscriptionStatus"), _resourceManager.GetString("txtGenericReqTrying")));
                        break;
                    }
                case "200":
                    {  //SUCCESS                            
                        // Status strings are compared exactly, so case matters. A value that
                        // matches none of the branches changes no flag and leaves the
                        // SUBSCRIPITION progress entry showing.
                        if (cEvent.m_strStatusString == "NOT_CONFIGURED")
                        {
                            // NOT_CONFIGURED sets _activationRequired to 1 and ENABLED sets it to
                            // 0. These are the only two statuses that keep the window open, and
                            // both clear the progress entry.
                            _activationRequired = 1;
                            _progressManager.StopShowingCommand(Command.SUBSCRIPITION.ToString(), false);

                        }

                        else if (cEvent.m_strStatusString == "ENABLED")
                        {
                            _activationRequired = 0;
                            _progressManager.StopShowingCommand(Command.SUBSCRIPITION.ToString(), false);

                        }
                        else if (cEvent.m_strStatusString == "DELETED")
                        {
                            // DELETED, CANCELLED and INVALID all raise _stopNotification, show a
                            // message and close. They differ only in the resource text shown.
                            _stopNotification = true;
                            MessageBox.Show(this, _resourceManager.GetString("txtMessageBoxSubscriptionStatusDeleted"), _resourceManager.GetString("txtMessageBoxCaptionSubscriptionStatus"), MessageBoxButtons.OK);
                            this.Close();
                        }
                        else if (cEvent.m_strStatusString == "CANCELLED")
                        {
                            _stopNotification = true;
                            MessageBox.Show(this, _resourceManager.GetString("txtMessageBoxSubscriptionStatusCancelled"), _resourceManager.GetString("txtMessageBoxCaptionSubscriptionStatus"), MessageBoxButtons.OK);
                            this.Close();
                        }
                        else if (cEvent.m_strStatusString == "CRED_CHANGED")
                        {
                            // CRED_CHANGED also clears on-demand members and sets _isAuthChanged
                            // before closing. CLIENT_TYPE_CHANGED sets _isAuthChanged too, but
                            // does not clear members.
                            _stopNotification = true;
                            MessageBox.Show(this, _resourceManager.GetString("txtDispatcherAuthChanged"), _resourceManager.GetString("txtMessageBoxCaptionSubscriptionStatus"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            _intfModuleLoader.GetDBInterface().ClearAllOndemandMembers();
                            _isAuthChanged = true;
                            this.Close();
                        }
                        else if (cEvent.m_strStatusString == "INVALID")
                        {
                            _stopNotification = true;
                            MessageBox.Show(this, _resourceManager.GetString("txtMessageBoxSubscriptionStatusInvalid"), _resourceManager.GetString("txtMessageBoxCaptionSubscriptionStatus"), MessageBoxButtons.OK);
                            this.Close();
                        }
                        else if (cEvent.m_strStatusString == "CLIENT_TYPE_CHANGED")
                        {
                            _stopNotification = true;
                            postLoggertNotification(eLogMesssageType.DEBUG, "DISPATCHER UI. CLIENT TYPE CHANGED");
                            _isAuthChanged = true;
                            MessageBox.Show(this, _resourceManager.GetString("txtClientTypeChange"), _resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK);
                            this.Close();
                        }
                        break;
                    }
                case "400":
                    { //ERROR
                        // On "400", Yes re-sends SUBSCRIPITION with an empty argument; No stops
                        // progress and closes the window.
                        if (MessageBox.Show(this, string.Format("{0} {1} {2}", _resourceManager.GetString("txtGenericActionNameSubscriptionStatus"), _resourceManager.GetString("txtGenericFailed"), _resourceManager.GetString("txtGenericRetry")), _resourceManager.GetString("txtMessageBoxCaptionSubscriptionStatus"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            this.postEngineNotification(Command.SUBSCRIPITION, "");
                        }
                        else
                        {
                            _progressManager.StopProgressNotification();
                            this.Close();
                        }
                        break;
                    }
            }
            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// As a BackgroundWorker DoWork handler, this runs on a thread-pool thread, not the UI
        /// thread. If GetModuleLoader throws, the error is logged and _intfModuleLoader keeps
        /// whatever value it had before.
        /// </summary>
        private void backgroundWorkerLoadLibrary_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            try
            {
                _intfModuleLoader = CModuleLoader.GetModuleLoader();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// The worker's progress and completion events are handled but have no body.
        /// </summary>
        private void backgroundWorkerLoadLibrary_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {

        }

        private void backgroundWorkerLoadLibrary_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

        }


        /// <summary>
        /// Reads the "Langauge" value into _strLanguage. It returns 0 on success and -1 when any
        /// exception occurs.
        /// </summary>
        private int FetchValueFromRegistry()
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int returnValue = 0;
            // OpenSubKey sits outside the try and returns null when the key is absent. That null
            // is then dereferenced inside the try, so a missing key ends as -1 rather than
            // escaping.
            RegistryKey localKey = Registry.CurrentUser.OpenSubKey(@"Software\\Dispatcher", false);

            try
            {
                // A missing value gives null from GetValue, leaving _strLanguage null with a
                // result of 0. A non-string value fails the cast and gives -1.
                _strLanguage = (string)localKey.GetValue("Langauge");

                returnValue = 0;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + ex.ToString());
                returnValue = -1;
            }
            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return returnValue;
        }




        #region Map Events
        /// <summary>
        /// Passes the JSON to the maps pane and activates it so it comes forward. Exceptions are
        /// logged and displayed through ExceptionManager, not rethrown; the same pattern is used in
        /// the two methods below.
        /// </summary>
        public void mapLocateNotification(string strJSONLocate)
        {
            try
            {
                _frmMaps.LocateUsers(strJSONLocate);
                _frmMaps.Activate();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WINDOWS);
            }
        }


        public void mapGroupLocate(string strJSONGroupLocate)
        {
            try
            {
                _frmMaps.LocateGroup(strJSONGroupLocate);
                _frmMaps.Activate();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WINDOWS);
            }
        }

        public void mapLocateUserGroup(string strJSONUserLocate, string strJSONGroupLocate)
        {
            try
            {
                // Both JSON strings are logged before the call, so they are recorded even if
                // LocateUsersGroup throws.
                postLoggertNotification(eLogMesssageType.INFO, "Users Locate:" + strJSONUserLocate + "Groups Locate:" + strJSONGroupLocate);
                _frmMaps.LocateUsersGroup(strJSONUserLocate, strJSONGroupLocate);
                _frmMaps.Activate();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WINDOWS);
            }
        }

        /// <summary>
        /// Decides whether a locate may proceed and shows a message in two of the outcomes. It
        /// returns false only when isLocateOnInternalUsers is set and isLocateOnExternalUsers is
        /// not. Database exceptions are not caught here.
        /// </summary>
        public bool ValidateContactsForLocation(List<object> contacts = null, List<object> groupList = null, List<object> lclGrpList = null)
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            var isExtContacts = false;
            var isGroupsExternal = false;
            var isLclGroupsExternal = false;
            var isLocateOnInternalUsers = false;
            var isLocateOnExternalUsers = false;
            List<CDBContactMessage> contactsExternal = new List<CDBContactMessage>();
            List<string> extInterGrp = new List<string>();
            List<string> extInterLclGrp = new List<string>();

            // Each of the three lists is consulted only when it is non-null and non-empty;
            // otherwise its result stays an empty list and its out flag stays false. The non-empty
            // check also keeps Aggregate from throwing on an empty sequence. Aggregate joins items
            // with commas through object-plus-string concatenation, so items 7 and 9 log as "7,9".
            if (contacts != null && contacts.Count > 0)
            {
                contactsExternal = _intfModuleLoader.GetDBInterface().GetExternalContacts(contacts);
                postLoggertNotification(eLogMesssageType.DEBUG, "Contacts to locate::" + contacts.Aggregate((x, y) => x + "," + y).ToString());
            }

            if (groupList != null && groupList.Count > 0)
            {
                extInterGrp = _intfModuleLoader.GetDBInterface().GetExternalandInternalContactsFromGroups(groupList, out isGroupsExternal);
                postLoggertNotification(eLogMesssageType.DEBUG, "Groups to locate::" + groupList.Aggregate((x, y) => x + "," + y).ToString());
            }

            if (lclGrpList != null && lclGrpList.Count > 0)
            {
                extInterLclGrp = _intfModuleLoader.GetDBInterface().GetExternalandInternalContactsFromGroups(lclGrpList, out isLclGroupsExternal);
                postLoggertNotification(eLogMesssageType.DEBUG, "Local Groups to locate::" + lclGrpList.Aggregate((x, y) => x + "," + y).ToString());
            }

            // Check if Contacts are Exernal
            if (contacts != null && contacts.Count > contactsExternal.Count)
                isExtContacts = true;

            //Check if contacts or groups are external
            if (isExtContacts || isGroupsExternal || isLclGroupsExternal)
                isLocateOnExternalUsers = true;

            //Check if Contacts/Group is empty or not
            if (contactsExternal.Count > 0 || extInterGrp.Count > 0 || extInterLclGrp.Count > 0)
                isLocateOnInternalUsers = true;

            //Check if atleast one contact(external/internal) is selected from contacts/CG
            if (!isLocateOnExternalUsers)
            {
                // Worked example: three contacts, GetExternalContacts returns three, and no groups
                // are passed. Then 3 is not greater than 3, so the external flag stays false while
                // the internal flag is true, and this path shows the error and returns false.
                if (isLocateOnInternalUsers)
                {
                    System.Windows.Forms.MessageBox.Show(this, _resourceManager.GetString("txt_Loc_ExtCntctsErr"), _resourceManager.GetString("txtMessageBoxCaptionLocate"),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question);
                    postLoggertNotification(eLogMesssageType.INFO, "Locate has only external contacts");
                    postLoggertNotification(eLogMesssageType.INFO, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }
            }

            // If GetExternalContacts instead returns one of three contacts, both flags are true,
            // so the warning is shown and the result is true. When all inputs are null or empty,
            // both flags are false, no message appears and the final return gives true.
            if (isLocateOnExternalUsers)
            {
                if (isLocateOnInternalUsers)
                {
                    System.Windows.Forms.MessageBox.Show(this, _resourceManager.GetString("txt_Loc_ExtCntctsWrn"), _resourceManager.GetString("txtMessageBoxCaptionLocate"),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question);
                    postLoggertNotification(eLogMesssageType.INFO, "Locate has both internal/external contacts");
                    postLoggertNotification(eLogMesssageType.INFO, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return true;
                }
            }
            postLoggertNotification(eLogMesssageType.INFO, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// Forwards to the LoggerObject singleton. A logging failure is shown through
        /// ExceptionManager and swallowed, so callers never see it.
        /// </summary>
        public void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            try
            {
                LoggerObject.Instance.postLoggertNotification(MsgType, strLogMessage);
            }
            catch (Exception ex)
            {
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.WINDOWS);

            }
        }

        #endregion

        /// <summary>
        /// Uninitializes the module loader, then kills the process. Kill ends the process at once,
        /// so the uninitialize call must come first. If _intfModuleLoader is null, the first call
        /// throws before Kill runs.
        /// </summary>
        private void DispatcherMainUI_FormClosed(object sender, FormClosedEventArgs e)
        {
            _intfModuleLoader.UnInitializeModuleLoader();
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// The order of the Add calls sets the image indices: DND is 0 and Available is 1.
        /// SetupUI's combo items refer to these indices. ImageList scales each image to 112 by 112.
        /// </summary>
        private void populateImageList()
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _imgList = new System.Windows.Forms.ImageList();
            _imgList.ImageSize = new Size(112, 112);

            _imgList.Images.Add((Image)_resourceManager.GetObject("DispatcherDND"));
            _imgList.Images.Add((Image)_resourceManager.GetObject("DispatcherAvailable"));


            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void SetupUI()
        {
            postLoggertNotification(eLogMesssageType.INFO, "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Items are added in the same order as the images, so combo item 0 is DND with image 0
            // and item 1 is Online with image 1.
            imgCmbBoxDispatcherPresence.ImageList = _imgList;
            ImageComboBoxItem itemDispatcherODND = new ImageComboBoxItem();
            itemDispatcherODND.Text = _resourceManager.GetString("txtGenericPresenceStatusDND");
            itemDispatcherODND.ImageIndex = 0;

            ImageComboBoxItem itemDispatcherAvailable = new ImageComboBoxItem();
            itemDispatcherAvailable.Text = _resourceManager.GetString("txtGenericPresenceStatusOnline");
            itemDispatcherAvailable.ImageIndex = 1;


            imgCmbBoxDispatcherPresence.Items.Add(itemDispatcherODND);
            imgCmbBoxDispatcherPresence.Items.Add(itemDispatcherAvailable);

            btnLogOut.Enabled = true;
            picMapProviderStatus.Enabled = true;
            pictureBoxInternetConnectivity.Enabled = true;
            // The map provider starts out as down. Setting the flag to false and showing the down
            // image below keep the state and the icon consistent.
            _mapServiceStatus = false;

            btnLogOut.Image = (Image)_resourceManager.GetObject("LogOut");
            btnLogOut.AccessibleName = _resourceManager.GetString("ToolTipLogOut");

            picMapProviderStatus.SizeMode = PictureBoxSizeMode.CenterImage;
            picMapProviderStatus.Image = (Image)_resourceManager.GetObject("MapProviderStatusDown");

            pictureBoxInternetConnectivity.Image = (Image)_resourceManager.GetObject("InternetConnectivity");

            btnResetLayout.Image = (Image)_resourceManager.GetObject("application");
            btnResetLayout.AccessibleName = _resourceManager.GetString("txtUiResetLayout");

            lblNameTitle.Text = _resourceManager.GetString("txtHeaderName");
            lblPhoneNoTitle.Text = _resourceManager.GetString("txtHeaderPhoneNo");
            lblPresenceTitle.Text = string.Format("{0}:", _resourceManager.GetString("txtLocationPresenceStatusHeader"));

            pictureBox1.Padding = new Padding(5, 4, 0, 0);

            // The docking layout is read from a fixed file name in the executable's directory.
            _dockingConfigFile = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "DispatcherUiDockingLayout_3.config");
            var applicationDir = System.IO.Directory.GetParent(Assembly.GetExecutingAssembly().Location);
            // _cdePath is the same folder that BackupActivationFiles uses as its source, derived
            // the same way from the assembly location.
            _cdePath = System.IO.Path.Combine(applicationDir.Parent.FullName, System.IO.Path.Combine(@"CDE Wrapper", @"CDEAllResourceFiles"));
            // An existing layout file is restored through GetContentFromPersistData. Any exception
            // during loading falls back to LoadUI, and so does a missing file.
            if (File.Exists(_dockingConfigFile))
            {
                try
                {
                    _deserializeDockContent = new DeserializeDockContent(GetContentFromPersistData);
                    this.dockPanelMainController.LoadFromXml(_dockingConfigFile, _deserializeDockContent);
                }
                catch (Exception)
                {
                    LoadUI();
                }
            }
            else
            {
                LoadUI();
            }

            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Maps a persisted type name, as produced by Type.ToString, to the pane that should fill
        /// that slot. Every branch first hands the pane the resource manager, the main window and,
        /// except for the contact groups pane, the module loader.
        /// </summary>
        private IDockContent GetContentFromPersistData(string strPersistString)
        {
            IDockContent returnDockContent = null;
            if (strPersistString == typeof(frmCallLogs).ToString())
            {
                _frmCallLogs.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
                returnDockContent = _frmCallLogs;
            }
            else if (strPersistString == typeof(frmMaps).ToString())
            {
                _frmMaps.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
                returnDockContent = _frmMaps;
            }
            else if (strPersistString == typeof(frmAlerts).ToString())
            {
                _frmAlerts.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
                returnDockContent = _frmAlerts;
            }
            else if (strPersistString == typeof(frmContactGroups).ToString())
            {
                _frmContactsGroups.SetResourceManager(ref _resourceManager, this);
                returnDockContent = _frmContactsGroups;
            }
            else if (strPersistString == typeof(frmCallControl).ToString())
            {
                _frmCallControl.setResourceManager(ref _resourceManager, this, _intfModuleLoader);
                returnDockContent = _frmCallControl;
            }
            else if (strPersistString == typeof(TGSGroup).ToString())
            {
                _tgsGroup.setResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
                returnDockContent = _tgsGroup;
            }
            else if (strPersistString == typeof(frmNonMonitoredActiveGroupCalls).ToString())
            {
                // Unlike the other panes, which reuse existing fields, this pane is created anew
                // on each call, replacing the previous field value.
                _frmNonMonitoredActiveGroupCalls = new frmNonMonitoredActiveGroupCalls();
                _frmNonMonitoredActiveGroupCalls.setResourceManager(ref _resourceManager, this, _intfModuleLoader);
                returnDockContent = _frmNonMonitoredActiveGroupCalls;
            }
            else if (strPersistString == typeof(Settings).ToString())
            {
                _frmSettings.SetResourceManager(ref _resourceManager, ref _intfModuleLoader, this);
                returnDockContent = _frmSettings;
            }
            postLoggertNotification(eLogMesssageType.INFO, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // A string that matches none of the listed types returns null.
            return returnDockContent;
        }
    }

}
