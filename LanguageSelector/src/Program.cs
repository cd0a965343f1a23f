/*
 * Launches the installer package that sits next to this executable, using a language transform,
 * and afterwards removes a per-user install of a pre-installer. Main gets the language in one of
 * two ways: from an installed product in mode "1", through GetProductLanguageInfo, or from a
 * selection dialog in mode "0". GetProductLanguageInfo finds products with EnumAllRelatedProducts
 * and reads their language from the registry or a config file, depending on the product version.
 * LaunchMSI waits for the package, and its exit code becomes the process exit code. Both
 * enumerations share the static _productCodes list, so CheckForPreInstaller clears it before
 * reusing it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace LanguageSelector
{
    static class Program
    {
        private const string DefaultLanguageCode = "1033";
        private const string FrenchResource = "Ca_Fr";
        private const string EnglishResource = "En_Us";
        private const int OneMB = 1048576;
        private const int OneGB = 1073741824;
        /// <summary>
        /// Upgrade code whose related products are checked for a per-user install to remove after
        /// the install step.
        /// </summary>
        private const string _preInstallerUpgradeCode = "{590c119b-3569-476e-adce-3089be71fd83}";

        #region WinAPI
        /// <summary>
        /// MsiEnumRelatedProducts returns one product code per index for an upgrade code.
        /// MsiGetProductInfo reads a named property of an installed product into a buffer whose
        /// size is given in characters and updated by the call.
        /// </summary>
        [DllImport("msi.dll")]
        static extern uint MsiEnumRelatedProducts(string lpUpgradeCode, uint dwReserved, uint lProductIndex, System.Text.StringBuilder lpProductBuf);

        [DllImport("msi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int MsiGetProductInfo(string product, string property, StringBuilder valueBuf, ref int cchValueBuf);

        #endregion

        private static string _language = "en-US";

        private static string _languageUpdatePath = string.Empty;

        /// <summary>
        /// Filled by EnumAllRelatedProducts and read right afterwards by its caller.
        /// </summary>
        private static List<string> _productCodes = new List<string>();

        private static string _dispatcherUpgradeCode = "{41DFE16D-CA42-40FE-8298-652E84AF9391}";

        /// <summary>
        /// Set from a product's InstallLocation just before GetLanguageFromConfig runs, which then
        /// extends it in place.
        /// </summary>
        private static string _dispatcherUIConfigDirectory;

        private static string _launchPath;


        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the dialog shown in mode "0".
        /// </summary>
        [STAThread]
        /// <summary>
        /// This is the main entry point of the application.
        /// </summary>

        static void Main(string[] args)
        {
            // Stays -1 unless an install is launched. Missing arguments, an unknown mode or a
            // cancelled dialog therefore all exit with -1.
            int returnCode = -1;
            string uninstallProduct = string.Empty;

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // args[0] is a folder passed to the dialog and used for the log file. args[1]
                // picks the mode: "1" reuses the language of an installed product, and "0" asks
                // the user.
                if (args.Length >= 2)
                {
                    if (args[1] == "1")
                    {
                        _launchPath = args[0];
                        string languageCode = GetProductLanguageInfo();
                        returnCode = LaunchMSI(languageCode);
                    }
                    else if (args[1] == "0")
                    {
                        _launchPath = args[0];
                        frmLanguageSelector frmLanguageSelector = new frmLanguageSelector(_launchPath);
                        ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                        map.ExeConfigFilename = Path.Combine(args[0], "LanguageSelector.exe.config");
                        ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                        DialogResult dr = frmLanguageSelector.ShowDialog();
                        if (dr == DialogResult.OK)
                        {
                            // The dialog's code goes straight to LaunchMSI, which replaces codes
                            // containing quotes.
                            returnCode = LaunchMSI(frmLanguageSelector.LanguageCode);
                        }
                    }
                }
                // Runs in every mode after the install step, including when nothing was launched.
                int ret = CheckForPreInstaller(out uninstallProduct);

                if (ret == 1 && !string.IsNullOrEmpty(uninstallProduct))
                {
                  
                    uninstallMSI(uninstallProduct);
                }
            }
            catch (Exception ez)
            {
                // Any failure is shown to the user, and the exit code keeps whatever value it had
                // before the exception.
                MessageBox.Show(ez.ToString());
            }
            Environment.Exit(returnCode);
        }

        /// <summary>
        /// Builds the installer arguments, runs the package from this executable's folder and
        /// blocks until it ends, returning its exit code.
        /// </summary>
        private static int LaunchMSI(string languageCode)
        {
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                string arguments = "TRANSFORMS=\":1033\" /l*v DispatchConsole.log ";
                // A quote could close the quoted TRANSFORMS value and add other arguments, so such
                // codes fall back to the default language.
                if (languageCode.IndexOf('"') >= 0)
                    languageCode = DefaultLanguageCode;
                // The default language needs no transform. Any other code gets one: for example,
                // "3084" with launch path C:\Setup gives TRANSFORMS=":3084" plus a verbose log
                // under C:\Setup. The leading colon names a transform embedded in the package.
                if (languageCode.Equals(DefaultLanguageCode))
                    arguments = string.Format("/l*v \"{0}\\DispatchConsole.log\" ", _launchPath);
                else
                    arguments = string.Format("TRANSFORMS=\":{0}\" /l*v \"{1}\\DispatchConsole.log\" ", languageCode, _launchPath);
                process.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Dispatcher.msi");
                process.StartInfo.Arguments = arguments;
                process.Start();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Returns 1 and a product code when a product of the pre-installer upgrade code is
        /// installed per-user, which Windows Installer reports as AssignmentType "0". If several
        /// qualify, the last one enumerated wins. Errors are swallowed, and the result reflects the
        /// products checked up to that point.
        /// </summary>
        public static int CheckForPreInstaller(out string productCode)
        {
            int retVal = 0;
            productCode = string.Empty;
            try
            {               
                StringBuilder valueBuf;
                int valueBufSize = 0;

                // The list may still hold codes of another upgrade code from
                // GetProductLanguageInfo, and without clearing those would be checked as well.
                _productCodes.Clear();
                EnumAllRelatedProducts(_preInstallerUpgradeCode);

                foreach (string product in _productCodes)
                {
                    valueBuf = new StringBuilder(1024);
                    // The size is in and out, so it is reset for every product before the call.
                    valueBufSize = valueBuf.Capacity + 1;
                    MsiGetProductInfo(product, "AssignmentType", valueBuf, ref valueBufSize);
                    string assignmentType = valueBuf.ToString();
                    if (assignmentType == "0")
                    {
                        productCode = product;
                        retVal = 1; 
                    }
                }
            }
            catch
            {
            }

            return retVal;

        }

        /// <summary>
        /// Quietly uninstalls a product in a separate msiexec process, and any failure is ignored.
        /// </summary>
        private static void uninstallMSI(string productCode)
        {
            try
            {
                Guid parsedProductCode;
                // Only text that parses as a GUID reaches the command line, which keeps extra
                // switches out of the msiexec arguments.
                if (!Guid.TryParse(productCode, out parsedProductCode))
                    return;
                Thread.Sleep(5000);
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo procInfo = new System.Diagnostics.ProcessStartInfo();
                procInfo.FileName = "msiexec.exe";
                procInfo.Arguments = " /x " + productCode + " /quiet";
                process.StartInfo = procInfo;                
                procInfo.UseShellExecute = false;
                // The process is not awaited, so Main may exit while the uninstall is still
                // running.
                process.Start();
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads the LANGUAGE app setting from the config file in a subfolder of the install
        /// location. Returns the default code when the folder, the file or the key is missing.
        /// </summary>
        private static string GetLanguageFromConfig()
        {
            string languageCode = DefaultLanguageCode;
            // Appends to the field itself, so a second call without resetting the field would look
            // one folder deeper. GetProductLanguageInfo sets the field again before each call.
            _dispatcherUIConfigDirectory = Path.Combine(_dispatcherUIConfigDirectory, "Dispatch Console UI");

            DirectoryInfo dispatcherUIdir = new DirectoryInfo(_dispatcherUIConfigDirectory);

            if (dispatcherUIdir.Exists)
            {
                FileInfo dispatcherUIExeConfig = new FileInfo(Path.Combine(dispatcherUIdir.FullName, "DispatcherUI.exe.config"));
                
                if (dispatcherUIExeConfig.Exists)
                {
                    try
                    {
                        ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                        map.ExeConfigFilename = dispatcherUIExeConfig.FullName;
                        Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                        // A missing LANGUAGE key makes the indexer return null, and the resulting
                        // exception is caught below.
                        languageCode = config.AppSettings.Settings["LANGUAGE"].Value;

                    }
                    catch
                    {
                        languageCode = DefaultLanguageCode;
                    }
                }
            }

            return languageCode;
        }

        /// <summary>
        /// Appends every product code related to the upgrade code to _productCodes without clearing
        /// the list, leaving clearing to the callers.
        /// </summary>
        public static void EnumAllRelatedProducts(string UpgradeCode)
        {
            // 39 characters hold a braced GUID of 38 characters plus the terminating null that the
            // API writes.
            System.Text.StringBuilder productCode = new System.Text.StringBuilder(39);
            uint errorReturned;
            uint i;
            errorReturned = 0;
            // The index counts up from 0 until the API returns a nonzero code, which ends the loop
            // at the end of the list and on any error.
            for (i = 0; errorReturned == 0; i++)
            {
                errorReturned = MsiEnumRelatedProducts(UpgradeCode, 0, i, productCode);
                if (errorReturned == 0)
                {
                    _productCodes.Add(productCode.ToString());
                    productCode = new System.Text.StringBuilder(39);
                }
            }
        }

        /// <summary>
        /// Finds the language of an installed product of the other upgrade code, picking where to
        /// read it by product version. With several products, the last one processed decides, and
        /// versions below 2.6 leave the current value unchanged. Any exception, such as an
        /// unparsable version, is shown, and the value found so far is returned.
        /// </summary>
        private static string GetProductLanguageInfo()
        {
            string languageCode = DefaultLanguageCode;
            try
            {
                int valueBufSize = 0;
                StringBuilder valueBuf = new StringBuilder(1024);
                EnumAllRelatedProducts(_dispatcherUpgradeCode);

                for (int i = 0; i < _productCodes.Count; i++)
                {
                    valueBufSize = valueBuf.Capacity + 1;

                    MsiGetProductInfo(_productCodes[i], "VersionString", valueBuf, ref valueBufSize);
                    // Version compares component by component, so "2.9.3" counts as lower than
                    // "2.11", although as text it would sort after it.
                    Version v = new Version(valueBuf.ToString());

                    if (v >= new Version("2.6") && v < new Version("2.7"))
                    {
                        // Dispatcher Console V2.6.*, language info is
                        // in local machine hive.
                        languageCode = ReadRegistry("SOFTWARE\\Wow6432Node\\Brinetec Networks\\Dispatcher Language", "language", Microsoft.Win32.Registry.LocalMachine);                        
                    }
                    else if (v >= new Version("2.7") && v < new Version("2.11"))
                    {

                        // Dispatcher Console V2.7.* up to V2.10.*
                        // language info is in current user hive.
                        languageCode = ReadRegistry(@"Software\Brinetec Networks\Dispatch Console", "Language",
                            Microsoft.Win32.Registry.CurrentUser);
                        
                    }
                    else if (v >= new Version("2.11"))
                    {
                        // Dispatcher Console V2.11 or higher, language
                        // info is in config file
                        valueBuf = new StringBuilder(1024);
                        // The size was lowered to the length of the version string by the call
                        // above, so it is set again before reading the install location.
                        valueBufSize = valueBuf.Capacity + 1;
                        MsiGetProductInfo(_productCodes[i], "InstallLocation", valueBuf, ref valueBufSize);
                        _dispatcherUIConfigDirectory = valueBuf.ToString();

                        languageCode = GetLanguageFromConfig();                        
                    }

                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            return languageCode;
        }



        /// <summary>
        /// Returns the named value of a read-only subkey as text; for example, a DWORD of 3084
        /// becomes "3084". A missing key, a missing value (GetValue returns null and ToString
        /// throws) or an access error yields the default code.
        /// </summary>
        public static string ReadRegistry(string regPath, string value, Microsoft.Win32.RegistryKey rootRegistry)
        {
            string languageCode = DefaultLanguageCode;

            try
            {
                Microsoft.Win32.RegistryKey registryKey = rootRegistry;

                using (Microsoft.Win32.RegistryKey key = registryKey.OpenSubKey(regPath, false))
                {
                    if (key != null)
                    {                      
                        languageCode = key.GetValue(value).ToString();
                    }
                }
            }
            catch
            {
            }

            return languageCode;
        }
    }
}
