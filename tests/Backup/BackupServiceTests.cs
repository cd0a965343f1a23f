using System;
using System.IO;
using Xunit;

namespace Dispatcher.Tests.Backup
{
    public class BackupServiceTests
    {
        private static void Settings(PrivateInstall install, string backupPath)
        {
            // With every "last" time set to now, nothing is due unless a test moves a time back.
            string now = DateTime.UtcNow.ToString("ddMMyyyyHHmm");
            install.Setting("BACKUPPATH", backupPath);
            install.Setting("BACKUPSTORAGESPACE", "1000");
            install.Setting("CURRENTAPPLICATIONVERSION", "1.0.0");
            foreach (string name in new[] { "LASTBACKUPTIME", "LASTARCHIVALTIME", "LASTREPORTINGTIME" })
            {
                install.Setting(name, now);
            }
        }

        [Fact]
        public void ScheduledBackupAndReportsRunWhenTheirIntervalsHavePassed()
        {
            using (var install = new PrivateInstall("h_schedule_test"))
            {
                string backup = Path.Combine(install.Folder, "backup");
                Settings(install, backup);
                // A backup 2 days old and a report run 3 days old are both overdue.
                install.Setting("LASTBACKUPTIME", DateTime.UtcNow.AddDays(-2).ToString("ddMMyyyyHHmm"));
                string lastReport = DateTime.UtcNow.AddDays(-3).ToString("ddMMyyyyHHmm");
                install.Setting("LASTREPORTINGTIME", lastReport);
                install.Sql("INSERT INTO \"DispatcherInfo\" (\"DispatcherMDN\", \"DispatcherDisplayName\") VALUES ('tel:+15550109', 'Desk 9')");
                install.Sql("INSERT INTO \"AUDIT\" (\"AuditID\", \"DispatcherID\", \"EventID\", \"Status\", \"Timestamp\", \"Message\", \"TransactionKey\", \"DispatcherUserName\") VALUES (5, 1, 41, 'OK', (now() at time zone 'utc') - interval '1 day', 'Dispatcher logged in', 0, 'desk')");
                install.Launcher(); // the report generator logs to the launcher's queue
                install.StartBackupService();
                // The report folder spans local dates from two days ago to yesterday. A run on the
                // 10th gives the 8th__9th of that month.
                string reports = Path.Combine(backup, "Reports", DateTime.Today.AddDays(-2).ToString("MM-dd-yyyy") + "__" + DateTime.Today.AddDays(-1).ToString("MM-dd-yyyy"));
                // The wait also covers the setting change, so the assertion below does not race
                // the service writing it.
                PrivateInstall.WaitFor(() => File.Exists(Path.Combine(reports, "Audit.xls")) && (string)install.Sql("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'LASTREPORTINGTIME'") != lastReport, 120);

                Assert.True(File.Exists(Path.Combine(reports, "Audit.xls")));
                // The expected value is the end of yesterday in local time (midnight minus one
                // second), stored as UTC.
                Assert.Equal(DateTime.Today.AddSeconds(-1).ToUniversalTime().ToString("ddMMyyyyHHmm"), install.Sql("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'LASTREPORTINGTIME'"));
                string file = Assert.Single(Directory.GetFiles(Path.Combine(backup, "Data Backup"), "*.backup"));
                Assert.Equal(file, install.Sql("SELECT \"BackupLocation\" FROM \"BackupLogs\" WHERE \"BackupType\" = 0"));
                // Only the date part is compared, so minutes passing during the run do not matter.
                Assert.StartsWith(DateTime.UtcNow.ToString("ddMMyyyy"), (string)install.Sql("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'LASTBACKUPTIME'"));
            }
        }

        [Fact]
        public void ManualBackupRequestWritesBackupFileAndLogRow()
        {
            using (var install = new PrivateInstall("h_backup_test"))
            {
                string folder = Path.Combine(install.Folder, "backup", "Data Backup");
                Settings(install, Path.Combine(install.Folder, "backup"));
                install.Sql("INSERT INTO \"DispatcherInfo\" (\"DispatcherMDN\", \"DispatcherDisplayName\") VALUES ('tel:+15550100', 'Desk 1')");
                install.StartBackupService();
                LauncherSide launcher = install.Launcher();
                launcher.NotifyDBBackupService(folder);
                // Answers read "190|subcode|", and subcode 0 marks a written backup.
                PrivateInstall.WaitFor(() => launcher.Answers.Length == 1, 60);

                Assert.Equal(new[] { "190|0|" }, launcher.Answers);
                string file = Assert.Single(Directory.GetFiles(folder, "*.backup"));
                Assert.True(new FileInfo(file).Length > 0);
                Assert.Equal(file, install.Sql("SELECT \"BackupLocation\" FROM \"BackupLogs\" WHERE \"BackupType\" = 0"));

                // Without a DispatcherInfo row the console is not activated: subcode 4 and no backup.
                install.Sql("DELETE FROM \"DispatcherInfo\"");
                launcher.NotifyDBBackupService(folder);
                PrivateInstall.WaitFor(() => launcher.Answers.Length == 2, 60);
                Assert.Equal("190|4|", launcher.Answers[1]);
                // The earlier file is still the only one.
                Assert.Single(Directory.GetFiles(folder, "*.backup"));
            }
        }
    }
}
