using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dispatcher.Tests.Db;
using Npgsql;
using Xunit;

namespace Dispatcher.Tests.Reporting
{
    /// <summary>
    /// The shipped database on a cluster of the tests' own (PrivatePostgres, made by DbRestore.exe),
    /// and a folder that mirrors bin/ (symbolic links) whose own DispatcherLocal.config points there.
    /// Seeded with alerts, calls, audits and locations of 2 March 2001 (local
    /// time) and one of each on 5 March.
    /// </summary>
    [CollectionDefinition("Reports")]
    public sealed class ReportCollection : ICollectionFixture<ReportDatabase>
    {
    }

    /// <summary>
    /// Built once for the "Reports" collection and shared by every test class in it. xunit runs
    /// those classes one after another, so a setting one class writes stays for the next.
    /// </summary>
    public sealed class ReportDatabase : IDisposable
    {
        private readonly PrivatePostgres _postgres = new PrivatePostgres();
        /// <summary>
        /// A new folder name per fixture, so runs at the same time never share a config.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dispatcher-reports-" + Guid.NewGuid().ToString("N"));

        public ReportDatabase()
        {
            // Nothing after this works without the cluster, so a failed start stops here.
            Assert.Equal(0, _postgres.FirstExitCode);
            // cp -as makes the tree of symbolic links. The trailing "/." copies bin's contents
            // rather than bin itself.
            Run("cp", "-as \"" + PrivatePostgres.Bin + "/.\" \"" + Folder + "\"");
            SetLocalSetting("PgPortNumber", _postgres.Port.ToString());
            Seed();
        }

        /// <summary>UTC value of a local time in March 2001, as the console stores it.</summary>
        public static DateTime March(int day, int hour)
        {
            // Built as local time, then converted: in a UTC+5:30 zone, March(2, 9) is 2 March
            // 03:30 UTC.
            return new DateTime(2001, 3, day, hour, 0, 0, DateTimeKind.Local).ToUniversalTime();
        }

        public int Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = Path.GetTempPath() };
            using (var process = Process.Start(start))
            {
                // Waits at most 3 minutes (180000 ms); a process still running then fails the
                // test.
                Assert.True(process.WaitForExit(180000), file + " " + arguments + " did not end");
                return process.ExitCode;
            }
        }

        /// <summary>Sets an appSetting of the folder's DispatcherLocal.config (its own file, not bin's).</summary>
        public void SetLocalSetting(string key, string value)
        {
            var path = Path.Combine(Folder, "DispatcherLocal.config");
            var config = XDocument.Load(path);
            // Searches every add element in the file, so a key given twice throws.
            var setting = config.Descendants("add").SingleOrDefault(a => (string)a.Attribute("key") == key);
            if (setting == null)
            {
                // A missing key is added under appSettings, which must exist.
                config.Root.Element("appSettings").Add(setting = new XElement("add", new XAttribute("key", key)));
            }
            setting.SetAttributeValue("value", value);
            // The file is a link into bin. Deleting it first makes Save write a new file here
            // instead of writing through the link.
            File.Delete(path);
            config.Save(path);
        }

        private void Execute(string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(_postgres.ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    // Values bind in order to @p0, @p1 and so on.
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private void Seed()
        {
            const string alert = "INSERT INTO \"Alerts\" (\"AlertID\", \"AlertType\", \"IsIncoming\", \"PeerMDN\", \"PeerName\", \"ActionStatus\", \"IsHistory\", \"AlertTimeStamp\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, false, @p6)";
            Execute(alert, 1L, 1, true, "1001", "Alice", 2, March(2, 9));
            Execute(alert, 2L, 2, false, "1002", "Bob", 1, March(2, 10));
            Execute(alert, 3L, 3, true, "1003", "Carol", 3, March(2, 11));
            Execute(alert, 4L, 1, true, "1004", "Dave", 0, March(5, 9));

            const string call = "INSERT INTO \"CallLogs\" (\"CallTimeStamp\", \"IsIncoming\", \"PeerName\", \"PeerMDN\", \"CallDuration\", \"CallType\", \"CallIndex\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
            Execute(call, March(2, 9), true, "Alice", "1001", 12.5, 1, 1L);
            Execute(call, March(2, 10), false, "Team", "2001", 30.0, 3, 2L);
            Execute(call, March(5, 9), true, "Dave", "1004", 5.0, 1, 3L);

            // INSERT ... SELECT takes EventID from the Actions row of that name; with no such row,
            // nothing is inserted.
            const string audit = "INSERT INTO \"AUDIT\" (\"AuditID\", \"EventID\", \"Timestamp\", \"Message\", \"DispatcherUserName\") SELECT @p0, \"EventID\", @p1, @p2, 'operator' FROM \"Actions\" WHERE \"ActionName\" = @p3";
            Execute(audit, 1, March(2, 9), "Logged in", "LOGIN");
            Execute(audit, 2, March(2, 18), "Logged out", "LOGOUT");
            Execute(audit, 3, March(5, 9), "Logged in again", "LOGIN");

            const string contact = "INSERT INTO \"ContactTable\" (\"ContactMDN\", \"DisplayName\") VALUES (@p0, @p1)";
            Execute(contact, "1001", "Alice");
            Execute(contact, "1002", "Bob");
            const string location = "INSERT INTO \"LocationData\" (\"ContactMDN\", \"LATITUDE\", \"LONGITUDE\", \"LocTimeStamp\", \"MCC\", \"PresenceStatus\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            Execute(location, "1001", "12.95", "77.65", March(2, 9), 0, "AVAILABLE");
            Execute(location, "1001", "12.96", "77.66", March(2, 12), 404, "AVAILABLE");
            Execute(location, "1002", "12.97", "77.67", March(2, 10), 0, "DND");
            // 1009 has no ContactTable row, unlike 1001 and 1002.
            Execute(location, "1009", "12.98", "77.68", March(2, 11), 0, "OFFLINE");
            Execute(location, "1001", "12.99", "77.69", March(5, 9), 0, "AVAILABLE");
        }

        public void Dispose()
        {
            // The folder goes first, then the cluster.
            Directory.Delete(Folder, true);
            _postgres.Dispose();
        }
    }
}
