using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DispatcherShared;

namespace AppLauncherCommonInterfaceInfrastructure
{
    /// <summary>
    /// Paths and names of the programs the launcher prepares, starts and watches. The launcher's folder
    /// holds the programs; the installation folder above it holds the PostgreSQL folder (pgsql).
    /// </summary>
    public static class Helper
    {
        public const string DispatchConsole_ProcessName = "DispatcherUI";
        public const string DispatchConsole_DisplayName = "Dispatch Console";
        public const string CDEWrapper_ServiceName = "CDEWrapper";
        public const string CDEWrapper_DisplayName = "CDE Wrapper";
        public const string Postgres_DisplayName = "PostgreSQL";

        /// <summary>
        /// Local setting (DispatcherLocal.config) that holds the address of the launcher's queue.
        /// </summary>
        public const string AppLauncherAppSettingsKey = "AppLauncherAddress";

        private static bool RunsOnMono
        {
            get { return Type.GetType("Mono.Runtime") != null; }
        }

        public static string CurrentPath
        {
            get { return Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory); }
        }

        public static string InstallaitionPath
        {
            get { return Directory.GetParent(CurrentPath).FullName; }
        }

        /// <summary>
        /// The PostgreSQL tools: local setting PostgresBinPath, else pgsql\bin of the installation.
        /// </summary>
        public static string PostgrsPath
        {
            get { return SharedProperties.PostgresBinPath ?? Path.Combine(InstallaitionPath, "pgsql", "bin"); }
        }

        /// <summary>
        /// The launcher's database folder: local setting PostgresDataPath, else pgsql\data of the installation.
        /// </summary>
        public static string PostgresDataPath
        {
            get
            {
                KeyValueConfigurationElement setting = SharedProperties.LocalConfiguraion.AppSettings.Settings["PostgresDataPath"];
                return setting != null ? setting.Value : Path.Combine(InstallaitionPath, "pgsql", "data");
            }
        }

        public static string DispatcherUIPath
        {
            get { return Path.Combine(CurrentPath, DispatchConsole_ProcessName + ".exe"); }
        }

        public static string CDEWrapperPath
        {
            get { return Path.Combine(CurrentPath, CDEWrapper_ServiceName + ".exe"); }
        }

        public static string DispatcherResourceRestorePath
        {
            get { return SharedProperties.ResourceDirectory; }
        }

        /// <summary>
        /// The command line of a process (Linux); empty where it can't be read.
        /// </summary>
        public static string CommandLine(Process process)
        {
            try
            {
                return File.ReadAllText("/proc/" + process.Id + "/cmdline");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Process.GetProcessesByName, also on Mono, which names every other managed program after the
        /// runtime ("mono-sgen"): there the program is the exe in the command line.
        /// </summary>
        public static Process[] GetProcessesByName(string name)
        {
            if (!RunsOnMono)
            {
                return Process.GetProcessesByName(name);
            }
            return Process.GetProcesses().Where(p => IsProgram(p, name)).ToArray();
        }

        private static bool IsProgram(Process process, string name)
        {
            try
            {
                return process.ProcessName == name || (process.ProcessName.StartsWith("mono")
                       && CommandLine(process).Split('\0').Skip(1).Any(arg => string.Equals(Path.GetFileName(arg), name + ".exe", StringComparison.OrdinalIgnoreCase)));
            }
            catch (InvalidOperationException)
            {
                // The process ended meanwhile.
                return false;
            }
        }

        /// <summary>
        /// PostgreSQL refuses to run initdb and pg_ctl as root: as root on Linux the tool runs as user
        /// postgres, which is given the folder above the data folder (data and server log live there).
        /// </summary>
        public static void RunAsPostgresUser(ProcessStartInfo start)
        {
            if (!RunsOnMono || Environment.UserName != "root")
            {
                return;
            }
            string folder = Path.GetDirectoryName(PostgresDataPath);
            Directory.CreateDirectory(folder);
            Process.Start(new ProcessStartInfo("chown", "postgres \"" + folder + "\"") { UseShellExecute = false }).WaitForExit();
            start.Arguments = "-u postgres -- \"" + start.FileName + "\" " + start.Arguments;
            start.FileName = "runuser";
        }
    }
}
