/*
 * Builds English and Canadian French message tables keyed by short message names, and exposes one
 * of them through DefaultDictionary. The constructor reads ApplicationName from
 * LanguageSelector.exe.config in the supplied folder, then fills both tables at once, embedding
 * that name in the messages that need it. Callers then call SetDictionary with a LanguageCode to
 * choose the table DefaultDictionary returns. Until then it returns an empty dictionary, so
 * lookups by key fail. Some entries keep {0} and {1} placeholders for callers to format.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace PerUserUpgrade
{
    internal class LanguageStringBuilder
    {
        private Dictionary<string, string> _englishDictionary;
        private Dictionary<string, string> _canadianFrenchDictionary;
        /// <summary>
        /// After SetDictionary this refers to one of the two language tables itself, not a copy, so
        /// changes made through DefaultDictionary also change that table.
        /// </summary>
        private Dictionary<string, string> _defaultDictionary;

        private Configuration _configuration;
        /// <summary>
        /// Read once in the constructor and formatted into messages as they are built, so changing
        /// it later would not update either table.
        /// </summary>
        private string _productName;

        public Dictionary<string, string> DefaultDictionary
        {
            get { return _defaultDictionary; }
        }

        public LanguageStringBuilder(string path)
        {
            _defaultDictionary = new Dictionary<string, string>();
            // The config file is looked up by a fixed name in the given folder, not in this
            // executable's own folder. Path.Combine accepts the folder with or without a trailing
            // separator.
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(path, "LanguageSelector.exe.config") };
            _configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            // If the ApplicationName key is missing, the indexer returns null and .Value throws
            // NullReferenceException, so construction fails. This line must run before
            // PrepareDictionary, because the tables format _productName into their strings.
            _productName = _configuration.AppSettings.Settings["ApplicationName"].Value;
            PrepareDictionary();
        }

        /// <summary>
        /// Each table is replaced by a new dictionary, so calling this again rebuilds the tables
        /// rather than duplicating entries. Within one table, Dictionary.Add throws
        /// ArgumentException on a repeated key.
        /// </summary>
        private void PrepareDictionary()
        {
            PrepareEnglishDictionary_1033();
            PrepareCanadianDictionary_3084();
        }

        /// <summary>
        /// Switches DefaultDictionary to the chosen table by reference. Any value outside the two
        /// named members, e.g. (LanguageCode)1036, falls to the default branch and selects English.
        /// </summary>
        public void SetDictionary(LanguageCode languageCode)
        {
            try
            {
                switch (languageCode)
                {
                    case LanguageCode.English:
                        _defaultDictionary = _englishDictionary;
                        break;
                    case LanguageCode.CanadianFrench:
                        _defaultDictionary = _canadianFrenchDictionary;
                        break;

                    // Default is English
                    default:
                        _defaultDictionary = _englishDictionary;
                        break;

                }
            }
            catch
            {
                // The catch only rethrows with the stack trace intact, so any exception reaches
                // the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Holds the same keys as the English table, in a different order, so switching language
        /// never removes a key that callers look up.
        /// </summary>
        private void PrepareCanadianDictionary_3084()
        {
            _canadianFrenchDictionary = new Dictionary<string, string>();

            _canadianFrenchDictionary.Add("InitialMessage", "Initializing per-machine to per-user upgrade");
            // Example: with ApplicationName set to Foo, this entry reads "This setup will upgrade
            // Foo. Do you want to continue?".
            _canadianFrenchDictionary.Add("RemovalConfirmation_Msg", String.Format("This setup will upgrade {0}. Do you want to continue?", _productName));
            _canadianFrenchDictionary.Add("RemovalConfirmation_Caption", String.Format("Upgrade Confirmation", _productName));
            _canadianFrenchDictionary.Add("BackUpConfirmation_Msg", "Would you like to backup current data?");
            _canadianFrenchDictionary.Add("BackUpConfirmation_Caption", "BackUp Confirmation");
            _canadianFrenchDictionary.Add("UnistallLocateFailure_Msg", String.Format("DISP-1006: Unable to locate previous installation! Please try to uninstall {0} manually", _productName));
            _canadianFrenchDictionary.Add("UnistallFailure_Caption", "Uninstall failure");
            _canadianFrenchDictionary.Add("DataBackUpStarted", "Data backup started. Please wait.");
            _canadianFrenchDictionary.Add("Activation_backup", "Activation backup started. Please wait.");
            _canadianFrenchDictionary.Add("Activation_Error_Msg", String.Format("DISP-1004: Unable to take activation backup. If you continue {0} will have to be reactivated. Do you want continue ?", _productName));
            _canadianFrenchDictionary.Add("Activation_Error_Caption", "Activation Backup Failure");
            _canadianFrenchDictionary.Add("Activation_backupSuccess", "Activation backup successfull.");
            _canadianFrenchDictionary.Add("Data_backupSuccess", "Data Backup successfull.");
            // The \n becomes a line break when the message is displayed.
            _canadianFrenchDictionary.Add("Data_BackupError_Msg", "DISP-1002: Data Backup unsuccessfull. If you continue data will be lost.\n Do you want continue ?");
            _canadianFrenchDictionary.Add("Data_BackupError_Caption", "Data Backup Failure");
            _canadianFrenchDictionary.Add("PostgresFailure_Msg", "DISP-1003: Unable to start postgres. Please follow the steps in installation guide to manually start postgres?");
            _canadianFrenchDictionary.Add("UnistallFailure_Msg", String.Format("DISP-1005: Unable to uninstall previous installation! Please try to uninstall {0} manually", _productName));
            _canadianFrenchDictionary.Add("LanguageInfo", "Unable to determine user's preferred language! Setup will continue in English");
            // This entry and the Dispatch* entries below are stored unformatted, so callers must
            // pass their arguments. For example, DispatchUninstallStarted with Foo and 2.0 gives
            // "Foo version 2.0 is being uninstalled. Please wait."
            _canadianFrenchDictionary.Add("AdminUnInstall", "DISP-1001: Administrator privileges required to uninstall {0} {1} ");
            _canadianFrenchDictionary.Add("DispatchUninstallStarted", "{0} version {1} is being uninstalled. Please wait.");
            _canadianFrenchDictionary.Add("DispatchUnistallSuccess", "{0} version {1} is uninstalled. Sucessfully.");
            _canadianFrenchDictionary.Add("DispatchInstallStarted", "Starting installation of Per-User {0}");
            _canadianFrenchDictionary.Add("UpgradeFailure_Caption", "Upgrade Failed");

        }   

        private void PrepareEnglishDictionary_1033()
        {
            // This table is rebuilt from scratch on each call, so _productName must already be
            // set.
            _englishDictionary = new Dictionary<string, string>();

            _englishDictionary.Add("InitialMessage", "Initializing per-machine to per-user upgrade");
            _englishDictionary.Add("RemovalConfirmation_Msg", String.Format("This setup will upgrade {0}. Do you want to continue?", _productName));
            _englishDictionary.Add("RemovalConfirmation_Caption", String.Format("Upgrade Confirmation", _productName));
            _englishDictionary.Add("BackUpConfirmation_Msg", "Would you like to backup current data?");
            _englishDictionary.Add("BackUpConfirmation_Caption", "BackUp Confirmation");
            _englishDictionary.Add("UnistallLocateFailure_Msg", String.Format("DISP-1006: Unable to locate previous installation! Please try to uninstall {0} manually", _productName));
            _englishDictionary.Add("UnistallFailure_Caption", "Uninstall failure");
            _englishDictionary.Add("DataBackUpStarted", "Data backup started. Please wait.");
            _englishDictionary.Add("Activation_backup", "Activation backup started. Please wait.");
            _englishDictionary.Add("Activation_Error_Msg", String.Format("DISP-1004: Unable to take activation backup. If you continue {0} will have to be reactivated. Do you want continue ?", _productName));
            _englishDictionary.Add("Activation_Error_Caption", "Activation Backup Failure");
            _englishDictionary.Add("Activation_backupSuccess", "Activation backup successfull.");
            _englishDictionary.Add("Data_backupSuccess", "Data Backup successfull.");
            _englishDictionary.Add("Data_BackupError_Msg", "DISP-1002: Data Backup unsuccessfull. If you continue data will be lost.\n Do you want continue ?");
            _englishDictionary.Add("Data_BackupError_Caption", "Data Backup Failure");
            _englishDictionary.Add("PostgresFailure_Msg", "DISP-1003: Unable to start postgres. Please follow the steps in installation guide to manually start postgres?");
            _englishDictionary.Add("UnistallFailure_Msg", String.Format("DISP-1005: Unable to uninstall previous installation! Please try to uninstall {0} manually", _productName));
            _englishDictionary.Add("LanguageInfo", "Unable to determine user's preferred language! Setup will continue in English");
            _englishDictionary.Add("AdminUnInstall", "DISP-1001: Administrator privileges required to uninstall {0} {1} ");
            _englishDictionary.Add("UpgradeFailure_Caption", "Upgrade Failed");
            _englishDictionary.Add("DispatchUninstallStarted", "{0} version {1} is being uninstalled. Please wait.");
            _englishDictionary.Add("DispatchUnistallSuccess", "{0} version {1} is uninstalled. Sucessfully.");
            _englishDictionary.Add("DispatchInstallStarted", "Starting installation of Per-User {0}");
        }


    }
}
