using System;
using System.IO;
using Dispatcher_Queue;
using DispatcherShared;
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
                install.Start("DispatcherBackupService.exe");

                PrivateInstall.WaitFor(() => PrivateInstall.IsListening(Disp_QueueHelper.DispatcherServiceIPCAddress), 60);
                Disp_QueueMessage reply = PrivateInstall.Request(QueueType.eQueueTypeDispatcherService, Disp_QueueHelper.DispatcherServiceIPCAddress, "ManualDBBackup", 190, folder, 60000);

                Assert.NotNull(reply);
                Assert.Equal(190, reply.QueueMessageFormat.AppSpecific);
                Assert.Equal(0, reply.QueueMessageFormat.Body);
                string file = Assert.Single(Directory.GetFiles(folder, "*.backup"));
                Assert.True(new FileInfo(file).Length > 0);
                Assert.Equal(file, install.Sql("SELECT \"BackupLocation\" FROM \"BackupLogs\" WHERE \"BackupType\" = 0"));

                // Without a DispatcherInfo row the console is not activated: subcode 4 and no backup.
                install.Sql("DELETE FROM \"DispatcherInfo\"");
                reply = PrivateInstall.Request(QueueType.eQueueTypeDispatcherService, Disp_QueueHelper.DispatcherServiceIPCAddress, "ManualDBBackup", 190, folder, 30000);
                Assert.Equal(4, reply.QueueMessageFormat.Body);
                Assert.Single(Directory.GetFiles(folder, "*.backup"));
            }
        }
    }
}
