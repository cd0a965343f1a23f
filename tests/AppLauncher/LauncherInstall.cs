using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

namespace Dispatcher.Tests.AppLauncher
{
    /// <summary>
    /// An installation of the suite for one test: a copy of bin/ with its own local
    /// configuration (a free PostgreSQL port, so the launcher runs its own server in Folder/pgsql,
    /// and a free PTT server port). The launcher code runs in Domain, whose base folder is Bin.
    /// </summary>
    internal sealed class LauncherInstall : IDisposable
    {
        public LauncherInstall()
        {
            Folder = Path.Combine(Path.GetTempPath(), "dc-" + Guid.NewGuid().ToString("N"));
            Bin = Path.Combine(Folder, "bin");
            Directory.CreateDirectory(Bin);
            string[] entries = Directory.GetFileSystemEntries(AppDomain.CurrentDomain.BaseDirectory);
            // Everything in the test's own base folder is copied except Logs. Each entry is quoted
            // so paths with spaces survive. The -t option is that of GNU cp.
            Run("cp", "-r -t \"" + Bin + "\" " + string.Join(" ", entries.Where(e => Path.GetFileName(e) != "Logs").Select(e => "\"" + e + "\"")));
            // The port is one the system reported free on loopback. The listener is closed again
            // so the launcher's server can bind it.
            PgPort = FreePort();
            SetAppSetting("DispatcherLocal.config", "PgPortNumber", PgPort.ToString());
            CdePort = FreePort();
            SetAppSetting("CDEWrapper.exe.config", "CDEWrapperPort", CdePort.ToString());
            SetAppSetting("CDEWrapper.exe.config", "CDEWrapperControlPort", "0");
            // The launcher loads its assemblies and configuration from the copy, not from the
            // test's folder.
            Domain = AppDomain.CreateDomain("launcher", null, new AppDomainSetup { ApplicationBase = Bin + Path.DirectorySeparatorChar });
        }

        public string Folder { get; private set; }
        public string Bin { get; private set; }
        public int PgPort { get; private set; }
        public int CdePort { get; private set; }
        public AppDomain Domain { get; private set; }

        public string ConnectionString
        {
            get { return "Server=127.0.0.1;Port=" + PgPort + ";User Id=postgres;Password=DispatchPg15;Database=DispatchConsoleUTF;"; }
        }

        public T Create<T>()
        {
            // T must be a MarshalByRefObject, in which case the result is a proxy into Domain, or
            // else a serializable type.
            return (T)Domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        public string Setting(string file, string key)
        {
            // Single throws when the key is missing or listed twice.
            return XDocument.Load(Path.Combine(Bin, file)).Descendants("add").Single(a => (string)a.Attribute("key") == key).Attribute("value").Value;
        }

        public void SetAppSetting(string file, string key, string value)
        {
            string path = Path.Combine(Bin, file);
            XDocument document = XDocument.Load(path);
            XElement setting = document.Descendants("add").SingleOrDefault(a => (string)a.Attribute("key") == key);
            if (setting == null)
            {
                // A missing key is added under appSettings. A file without that element fails
                // here.
                document.Root.Element("appSettings").Add(setting = new XElement("add", new XAttribute("key", key)));
            }
            setting.SetAttributeValue("value", value);
            document.Save(path);
        }

        /// <summary>
        /// Starts a program of this installation as a user does (mono, from its folder).
        /// </summary>
        public Process Start(string exe)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\"") { UseShellExecute = false, WorkingDirectory = Bin };
            // Lets Mono resolve paths whose case or separators differ from those on disk.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Its output (and that of the tools it runs) is read off, so that no full pipe stops it.
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            Process process = Process.Start(start);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// The processes started from this installation's copy of the program.
        /// </summary>
        public Process[] Processes(string exe)
        {
            // Arguments in /proc cmdline are NUL-separated. The trailing NUL matches the path only
            // as a whole argument, so a longer path with the same prefix does not count.
            string path = Path.Combine(Bin, exe) + "\0";
            return Process.GetProcesses().Where(p => CommandLine(p).Contains(path)).ToArray();
        }

        public static string CommandLine(Process process)
        {
            try
            {
                // A process that has exited or cannot be read yields an empty string and so
                // matches nothing.
                return File.ReadAllText("/proc/" + process.Id + "/cmdline");
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        public static bool WaitUntil(Func<bool> condition, int seconds)
        {
            // The condition is polled every 200 ms. One last check after the deadline means a
            // condition met at the very end still counts.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
            {
                if (condition())
                {
                    return true;
                }
            }
            return condition();
        }

        public void Dispose()
        {
            // The order matters. The domain is unloaded first, then every process started from the
            // folder is killed, then the private PostgreSQL server is stopped. Only then can the
            // folder be deleted.
            AppDomain.Unload(Domain);
            foreach (Process process in Process.GetProcesses().Where(p => CommandLine(p).Contains(Folder)))
            {
                process.Kill();
            }
            string data = Path.Combine(Folder, "pgsql", "data");
            if (Directory.Exists(data))
            {
                Run("runuser", "-u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -D \"" + data + "\" stop -m immediate");
            }
            Directory.Delete(Folder, true);
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }
}
