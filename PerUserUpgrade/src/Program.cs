using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DispatcherShared;
using static PerUserUpgrade.Form1;

namespace PerUserUpgrade
{
    static class Program
    {
        #region Private Variables
        private static string _previousVersion;
        private static int _previousLanguage;
        #endregion

        #region Public Functions
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // With two arguments, the second picks the mode: "0" opens the upgrade window for the
            // folder in args[0], "1" starts the selector with the earlier language and version,
            // anything else starts it plainly.
            if (args.Length == 2 && args[1].ToString() == "0")
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1(args[0]));
            }
            else if (args.Length == 2 && args[1].ToString() == "1")
            {
                StartLanguageSelector(args[0], true);
            }
            else
            {
                // Also reached with no arguments, where args[0] throws IndexOutOfRangeException.
                StartLanguageSelector(args[0]);
            }
        }
        #endregion

        #region Functions Consuming Registry Values
        /// <summary>
        /// Reads a value from the current user's registry.
        /// </summary>
        /// <param name="regPath">Path of the registry key to be read.</param>
        /// <param name="value">Name of the value to be read.</param>
        /// <returns>Returns the value read from the registry, or an empty string if it could not be read.</returns>
        public static string ReadRegistry(string regPath, string value)
        {
            string result = string.Empty;
            RegistryKey rkLocalKey = Registry.CurrentUser;
            try
            {
                RegistryKey rkRegistryKey = rkLocalKey.OpenSubKey(regPath, false);

                if (rkRegistryKey != null)
                {
                    // A missing value makes GetValue return null and ToString throw; the empty
                    // catch turns that into an empty result.
                    result = rkRegistryKey.GetValue(value).ToString();
                }
            }
            catch { }

            return result;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Spawns a process
        /// </summary>
        /// <param name="executingPath">Folder holding the language selector; it is also passed to it as argument.</param>
        /// <param name="is27Upgrade">Determines if the upgrade is from 2.7 per-machine to 2.7 per-user. False it if is from a previous version.</param>
        private static void StartLanguageSelector(string executingPath, bool is27Upgrade = false)
        {
            if (!is27Upgrade)
            {
                // Passes the folder path and mode 0: the selector asks for the language.
                using (Process process = new System.Diagnostics.Process())
                {
                    process.StartInfo.FileName = Path.Combine(executingPath, "LanguageSelector.exe");
                    LaunchExe("\"" + executingPath + "\" 0", process);
                }
            }
            else
            {
                try
                {
                    // Reads the previously set language.
                    var language = ReadRegistry("Software\\Brinetec Networks\\Dispatch Console", "Language");

                    using (Process process = new System.Diagnostics.Process())
                    {
                        // Reads the version of the per-machine dispatcher
                        var strValueOut = new StringBuilder(1024);
                        // An empty registry value falls back to 1033; a value that names no
                        // DispatcherLanguage member throws and is swallowed by the catch below.
                        _previousLanguage = (int)Enum.Parse(typeof(DispatcherLanguage), !string.IsNullOrEmpty(language) ? language : "1033");
                        var prdCode = EnumRelatedProducts("{41DFE16D-CA42-40FE-8298-652E84AF9391}");
                        // Passed by reference as the buffer size, and MsiGetProductInfo may
                        // overwrite it with the length it needed.
                        var pInstalled = strValueOut.Capacity + 1;
                        MsiGetProductInfo(prdCode, "VersionString", strValueOut, ref pInstalled);
                        _previousVersion = strValueOut.ToString();
                        // The folder and mode 1 (the selector reads the earlier install's language)
                        // come first; then language, version, two false flags and an empty last one.
                        var args = string.Format("\"{5}\" 1 \"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" ", _previousLanguage, _previousVersion, false.ToString(), false.ToString(), "", executingPath);

                        process.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LanguageSelector.exe");
                        LaunchExe(args, process);
                    }
                }
                catch (Exception)
                {
                    // Since the user will not be prompted back again for language selection, we can't fail here.
                    return;
                }
            }


        }

        /// <summary>
        /// Lauches the given executable
        /// </summary>
        /// <param name="args">Command line arguments to the executable</param>
        /// <param name="process">The process to be launched</param>
        private static void LaunchExe(string args, Process process)
        {
            process.StartInfo.Arguments = args;
            process.Start();
            process.WaitForExit();
            // Ends this process with the child's exit code, so code after a LaunchExe call never
            // runs.
            Environment.Exit(process.ExitCode);
        }

        /// <summary>
        /// Picks the 32-bit registry view on a 64-bit OS, e.g. SOFTWARE\Wow6432Node\Brinetec
        /// Networks\Dispatcher Language.
        /// </summary>
        private static string SoftwareRegistry = OsVersionHelper.Is64BitOperatingSystem() ? "SOFTWARE\\Wow6432Node" : "SOFTWARE";
        private static string _languageCodeRegistryPath = Path.Combine(SoftwareRegistry, "Brinetec Networks\\Dispatcher Language");
        #endregion
    }
}
