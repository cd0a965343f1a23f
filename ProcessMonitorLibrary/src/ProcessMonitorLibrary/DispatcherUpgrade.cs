/*
 * Runs an external updater executable that sits next to this assembly, either as a blocking check
 * for upgrades or as a detached upgrade started from a temporary copy. Callers set ServerPath and
 * UpdatePath first, since both are formatted into the updater's command line.
 * CheckForDispatcherUpgrades runs the updater in place and returns its exit code.
 * UpgradeDispatchConsole first copies the updater files into a temp folder through
 * CopyWyUpdateFilesToTempLocation, then starts that copy with a culture chosen by LanguageHelper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ProcessMonitorLibrary
{
    public static class DispatcherUpgrade
    {
        #region Private fields & Constants
        /// <summary>
        /// Files copied by CopyWyUpdateFilesToTempLocation in this order, where the first missing
        /// one stops the copy.
        /// </summary>
        private static List<string> wyUpdateFiles = new List<string>() { "wyUpdate.exe", "wyUpdate.exe.config", "client.wyc" };
        static readonly object _locker = new object();
        private const string WyUpdatePath64 = @"SOFTWARE\Wow6432Node\Brinetec Networks\Dispatcher Language";
        private const string WyUpdatePath32 = @"SOFTWARE\Brinetec Networks\Dispatcher Language";
        private static string _wyUpdatePath = string.Empty;
        private static string _wyUpdateExeTempLocation = string.Empty;
        private static string _wyUpdateWycTempLocation = string.Empty;
        private static string _languageUpdatePath = String.Empty;
        private static string _languageID = String.Empty;
        #endregion
        #region Public members & Methods
        public static string ServerPath { get; set; }
        public static string UpdatePath { get; set; }
        /// <summary>
        /// Computed on first read from the directory of the executing assembly, then cached in
        /// _wyUpdatePath for later reads.
        /// </summary>
        public static string WyUpdateFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_wyUpdatePath))
                {
                    _wyUpdatePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "wyUpdate.exe");
                }
                return _wyUpdatePath;
            }
        }

        /// <summary>
        /// Blocks until the updater exits, and the lock makes concurrent callers run their checks
        /// one at a time; the exit code is returned unchanged.
        /// </summary>
        public static int CheckForDispatcherUpgrades()
        {
            var result = 0;
            //check for the upgrade
            lock (_locker)
            {
                using (var process = new Process())
                {
                    // Only {0} and {1} are filled, and a null ServerPath or UpdatePath formats as
                    // an empty value.
                    var args = @"-server={0} -updatepath={1} /quickcheck /justcheck /noerr";
                    process.StartInfo.FileName = WyUpdateFilePath;
                    process.StartInfo.Arguments = String.Format(args, ServerPath, UpdatePath);
                    process.Start();
                    process.WaitForExit();
                    result = process.ExitCode;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns -1 without starting anything when an updater file is missing; otherwise it
        /// returns 0 as soon as the copy has been started, without waiting for it to finish.
        /// </summary>
        public static int UpgradeDispatchConsole(string languageCode, bool isLCMSEnabled)
        {
            int result = 0;
            try
            {                
                // Convert.ToInt32 throws on non-numeric text and turns null into 0, so "3084"
                // gives fr-CA while null gives 0 and falls back to en-US.
                string languageCulture = LanguageHelper.GetLanguageCulture(Convert.ToInt32(languageCode));
                result = CopyWyUpdateFilesToTempLocation();
                if (result == 0) 
                {
                    string args = string.Empty;
                    Process pr = new Process();
                    // With isLCMSEnabled set, ServerPath fills the -proxy argument and no -server
                    // argument is passed.
                    if (isLCMSEnabled)
                    {
                        args = @"-updatepath={1} -proxy:""{0}""  -forcelang=""{2}""";
                    }
                    else
                    {
                        args = @" -server={0} -updatepath={1} -forcelang=""{2}""";
                    }
                    pr.StartInfo.FileName = _wyUpdateExeTempLocation;
                    pr.StartInfo.Arguments = String.Format(args, ServerPath, UpdatePath, languageCulture);
                    pr.Start();
                }
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 when all files were copied, or -1 at the first missing source file, leaving
        /// any earlier copies in place.
        /// </summary>
        private static int CopyWyUpdateFilesToTempLocation()
        {
            int result = 0;
            try
            {
                var tempPath = Path.GetTempPath();
                var sourcePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                // Create does nothing if the folder already exists, and File.Copy with true
                // overwrites copies left by an earlier run.
                DirectoryInfo dirInfo = new DirectoryInfo(Path.Combine(tempPath, "DispatcherUI"));
                dirInfo.Create();

                foreach (string fileName in wyUpdateFiles)
                {
                    string sourceFilePath = Path.Combine(sourcePath, fileName);
                    string destFilePath = Path.Combine(dirInfo.FullName, fileName);

                    if (File.Exists(sourceFilePath))
                    {
                        File.Copy(sourceFilePath, destFilePath, true);
                    }
                    else
                    {
                        result = -1;
                        break;
                    }
                }

                // Set even when result is -1, but UpgradeDispatchConsole only launches it when
                // result is 0.
                _wyUpdateExeTempLocation = Path.Combine(dirInfo.FullName, "wyUpdate.exe");
            }
            catch
            {
                throw;
            }
            return result;
        }
        #endregion
    }
}
