using System;
using System.IO;
using Xunit;

namespace Dispatcher.Tests.Backup
{
    public class BackupServiceTests
    {
        private static void Settings(PrivateInstall install, string backupPath)
        {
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
                Assert.Single(Directory.GetFiles(folder, "*.backup"));
            }
        }
    }
}
