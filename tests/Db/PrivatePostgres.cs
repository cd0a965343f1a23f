/*
 * Sets up a throwaway PostgreSQL 15 cluster for one test collection. The constructor picks a port,
 * initializes and starts the cluster as the postgres user under a fresh temp root, copies the
 * DbRestore files into root/app with the port patched into the config, and runs DbRestore once,
 * keeping its exit code and output. Scalar opens its own connection for each query; the Run
 * helpers start processes with both streams captured. Dispose stops the server immediately and
 * deletes the root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using Xunit;

namespace Dispatcher.Tests.Db
{
    /// <summary>
    /// A PostgreSQL cluster of the tests' own (initdb in a temp folder, trust login, a free port), so the
    /// tests never touch the shared cluster. DbRestore.exe runs from a copy of its files whose
    /// DispatcherLocal.config names that port, the way the launcher starts it, and creates DispatchConsoleUTF.
    /// </summary>
    public sealed class PrivatePostgres : IDisposable
    {
        /// <summary>
        /// The test assembly's folder: the source of every copied file, the default working
        /// directory and MONO_PATH for started processes.
        /// </summary>
        public static readonly string Bin = Path.GetDirectoryName(typeof(PrivatePostgres).Assembly.Location);
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dispatcher-db-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public readonly string ConnectionString;
        public readonly int FirstExitCode;
        public readonly string FirstOutput;

        public PrivatePostgres()
        {
            string pgBin = "/usr/lib/postgresql/15/bin";
            // Binding to port 0 lets the OS choose a free port, which is read back and released so
            // postgres can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Directory.CreateDirectory(Path.Combine(Root, "app"));
            // The postgres user must own the root so that initdb and pg_ctl, run as that user, can
            // create data, log and socket there.
            Run("chown", "postgres \"" + Root + "\"");
            Run("runuser", "-u postgres -- " + pgBin + "/initdb -A trust -U postgres -D \"" + Root + "/data\"");
            // The -w flag waits until the server accepts connections; -k puts the Unix socket
            // under the root instead of the default directory.
            Run("runuser", "-u postgres -- " + pgBin + "/pg_ctl -w -D \"" + Root + "/data\" -l \"" + Root + "/log\" -o \"-p " + Port + " -k " + Root + " -c listen_addresses=localhost\" start");
            // The database named here exists only after DbRestore's first run creates it.
            ConnectionString = "Server=127.0.0.1;Port=" + Port + ";User Id=postgres;Password=x;Database=DispatchConsoleUTF;";

            string app = Path.Combine(Root, "app");
            foreach (string file in new[] { "DbRestore.exe", "DbRestore.exe.config", "DispatchInstaller.config", "SchemaDispatchConsoleUTFBackupFile.sql", "TableActionsBackupFile.sql", "TableDispatcherSettingsBackupFile.sql" })
            {
                File.Copy(Path.Combine(Bin, file), Path.Combine(app, file));
            }
            // Only quoted "5432" is replaced, so a template without that exact text keeps its
            // original port.
            File.WriteAllText(Path.Combine(app, "DispatcherLocal.config"), File.ReadAllText(Path.Combine(Bin, "DispatcherLocal.config")).Replace("\"5432\"", "\"" + Port + "\""));
            FirstExitCode = RunDbRestore(out FirstOutput);
        }

        /// <summary>Runs `DbRestore.exe 2013` from the copied folder; returns its exit code.</summary>
        public int RunDbRestore(out string output)
        {
            return Run("mono", "DbRestore.exe 2013", Path.Combine(Root, "app"), out output);
        }

        /// <summary>
        /// Values are bound as p0, p1 and so on, in order. ExecuteScalar returns the first column
        /// of the first row, or null when there is no row.
        /// </summary>
        public object Scalar(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        static void Run(string file, string args)
        {
            string output;
            if (Run(file, args, null, out output) != 0)
            {
                throw new InvalidOperationException(file + " " + args + ": " + output);
            }
        }

        static int Run(string file, string args, string dir, out string output)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir ?? Bin };
            info.EnvironmentVariables["MONO_PATH"] = Bin;
            using (Process process = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to its end,
                // so neither pipe can fill and block the child; the output is stdout followed by
                // stderr, not interleaved.
                System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            string output;
            // Immediate mode stops without waiting for clients; the exit code is ignored so the
            // folder is deleted even if the stop fails.
            Run("runuser", "-u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -w -D \"" + Root + "/data\" -m immediate stop", null, out output);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// xUnit creates one PrivatePostgres for every class in this collection and disposes it after
    /// the last one.
    /// </summary>
    [CollectionDefinition("PrivatePostgres")]
    public class PrivatePostgresCollection : ICollectionFixture<PrivatePostgres>
    {
    }
}
