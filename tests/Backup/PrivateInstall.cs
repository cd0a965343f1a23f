using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DispatcherShared;
using Npgsql;
using ProcessMonitorLibrary.ProcessMonitorComponent;

namespace Dispatcher.Tests.Backup
{
    /// <summary>
    /// The program folder (bin) linked into a temporary folder whose DispatcherLocal.config names a database of
    /// its own: a copy of the product database's schema, settings and actions, so the programs run on test data.
    /// </summary>
    internal sealed class PrivateInstall : IDisposable
    {
        public readonly string Folder;
        public readonly string Database;
        private readonly List<Process> _processes = new List<Process>();
        private AppDomain _domain;

        public PrivateInstall(string database)
        {
            // Other worktrees run these tests on the same server at the same time: names are made unique.
            Database = database + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Folder = Path.Combine(Path.GetTempPath(), Database);
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            Directory.CreateDirectory(Folder);
            Shell("ln -s '" + bin + "'/* '" + Folder + "'/ && rm -f '" + Folder + "/DispatcherLocal.config' '" + Folder + "/Logs'");
            XDocument local = XDocument.Load(Path.Combine(bin, SharedProperties.LocalConfigurationFileName));
            foreach (XElement add in local.Descendants("add"))
            {
                if ((string)add.Attribute("key") == "PGDatabaseName")
                {
                    add.SetAttributeValue("value", Database);
                }
            }
            // Queue addresses that programs run from bin/ saved there belong to those runs.
            local.Descendants("add").Where(add => ((string)add.Attribute("key")).EndsWith("Address")).Remove();
            local.Save(Path.Combine(Folder, SharedProperties.LocalConfigurationFileName));

            if (Scalar("postgres", "SELECT count(*) FROM pg_database WHERE datname = 'DispatchConsoleUTF'").ToString() == "0")
            {
                Shell("cd '" + bin + "' && mono DbRestore.exe 2013");
            }
            Shell("createdb -h 127.0.0.1 -U postgres " + Database
                + " && pg_dump -h 127.0.0.1 -U postgres -s DispatchConsoleUTF | psql -q -h 127.0.0.1 -U postgres " + Database
                + " && pg_dump -h 127.0.0.1 -U postgres -a -t '\"DispatcherSettings\"' -t '\"Actions\"' DispatchConsoleUTF | psql -q -h 127.0.0.1 -U postgres " + Database);
        }

        public static void Shell(string command)
        {
            var start = new ProcessStartInfo("bash", "-c \"" + command.Replace("\"", "\\\"") + "\"") { UseShellExecute = false, RedirectStandardError = true };
            start.EnvironmentVariables["PGPASSWORD"] = SharedProperties.PGPassword;
            start.EnvironmentVariables["PATH"] = SharedProperties.PostgresBinPath + ":" + Environment.GetEnvironmentVariable("PATH");
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(command + ": " + error);
                }
            }
        }

        private static string ConnectionString(string database)
        {
            return new NpgsqlConnectionStringBuilder(SharedProperties.PGConnectionString) { Database = database }.ConnectionString;
        }

        public static object Scalar(string database, string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(ConnectionString(database)))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public object Sql(string sql, params object[] values)
        {
            return Scalar(Database, sql, values);
        }

        public void Setting(string name, string value)
        {
            Sql("DELETE FROM \"DispatcherSettings\" WHERE \"ParamName\" = @p0", name);
            Sql("INSERT INTO \"DispatcherSettings\" (\"ParamName\", \"ParamValue\") VALUES (@p0, @p1)", name, value);
        }

        /// <summary>
        /// Starts one of the suite's programs from this folder, as `mono X.exe`.
        /// </summary>
        public Process Start(string program)
        {
            var start = new ProcessStartInfo("mono", "'" + Path.Combine(Folder, program) + "'") { UseShellExecute = false, WorkingDirectory = Folder };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            _processes.Add(Process.Start(start));
            return _processes[_processes.Count - 1];
        }

        /// <summary>
        /// Starts the backup service once no other run's service holds its fixed queue port (the tests of other
        /// worktrees run at the same time) and waits until it listens.
        /// </summary>
        public void StartBackupService()
        {
            string address = Dispatcher_Queue.Disp_QueueHelper.DispatcherServiceIPCAddress;
            for (int attempt = 0; attempt < 5; attempt++)
            {
                WaitFor(() => !IsListening(address), 300);
                Process service = Start("DispatcherBackupService.exe");
                WaitFor(() => IsListening(address) || service.HasExited, 60);
                // A service that finds the port taken ends at once: then another run got it first.
                Thread.Sleep(2000);
                if (!service.HasExited)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The launcher's ProcessMonitor running in an application domain based in this folder (so it reads and
        /// writes this folder's configuration), as the AppLauncher runs it.
        /// </summary>
        public LauncherSide Launcher()
        {
            _domain = AppDomain.CreateDomain(Database, null, new AppDomainSetup { ApplicationBase = Folder + Path.DirectorySeparatorChar });
            var launcher = (LauncherSide)_domain.CreateInstanceAndUnwrap(typeof(LauncherSide).Assembly.FullName, typeof(LauncherSide).FullName);
            launcher.Start();
            return launcher;
        }

        public static bool IsListening(string address)
        {
            try
            {
                var uri = new Uri(address);
                using (new System.Net.Sockets.TcpClient(uri.Host, uri.Port))
                {
                    return true;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            for (int i = 0; i < seconds * 4 && !condition(); i++)
            {
                Thread.Sleep(250);
            }
        }

        public void Dispose()
        {
            if (_domain != null)
            {
                AppDomain.Unload(_domain);
            }
            foreach (Process process in _processes)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
            Shell("dropdb --if-exists --force -h 127.0.0.1 -U postgres " + Database + " && rm -rf '" + Folder + "'");
        }
    }

    /// <summary>
    /// Stands where FrmAppLauncher stands: starts ProcessMonitor, sends the tray's backup requests through it and
    /// keeps what it hands back to the launcher ("code|subcode|file").
    /// </summary>
    public class LauncherSide : MarshalByRefObject, AppLauncherCommonInterfaceInfrastructure.IUIInterface
    {
        private readonly List<string> _answers = new List<string>();

        public string[] Answers
        {
            get { lock (_answers) { return _answers.ToArray(); } }
        }

        public void postLoggertNotification(LoggerLayer.eLogMesssageType MsgType, string transactionID, string strLogMessage)
        {
        }

        public void Start()
        {
            ProcessMonitor.Initialize(this, null);
            ProcessMonitor.postAsyncEvent += answer => { lock (_answers) { _answers.Add(answer.Code + "|" + answer.SubCode + "|" + answer.FilePath); } };
        }

        public void NotifyDBBackupService(string folder)
        {
            ProcessMonitor.NotifyDBBackupService(folder);
        }

        public void NotifyLogBackupService()
        {
            ProcessMonitor.NotifyLogBackupService("Request for Manual Logs", "42");
        }

        public void CreateActivityLog(int eventId, string message)
        {
            ProcessMonitor.CreateActivityLog(eventId, message);
        }
    }
}
