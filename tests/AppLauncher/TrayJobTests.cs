using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dispatcher.Tests.Backup;
using Dispatcher_Queue;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.AppLauncher
{
    public class TrayJobTests
    {
        [Fact]
        public void BackupRequestsReachTheServicesAndTheirAnswersReachTheLauncher()
        {
            using (PrivateInstall install = new PrivateInstall("g_tray_test"))
            {
                string backupPath = Path.Combine(install.Folder, "backup");
                install.Setting("BACKUPPATH", backupPath);
                install.Setting("BACKUPSTORAGESPACE", "1000");
                foreach (string name in new[] { "LASTBACKUPTIME", "LASTARCHIVALTIME", "LASTREPORTINGTIME" })
                {
                    install.Setting(name, DateTime.UtcNow.ToString("ddMMyyyyHHmm"));
                }
                // The state after activation (the services serve an activated console only).
                install.Sql("INSERT INTO \"DispatcherInfo\" (\"DispatcherMDN\", \"DispatcherDisplayName\") VALUES ('15550102', 'Desk 3')");
                install.Start("DispatcherBackupService.exe");
                install.Start("DispatcherLogBackup.exe");
                string localConfig = Path.Combine(install.Folder, SharedProperties.LocalConfigurationFileName);
                Assert.True(LauncherInstall.WaitUntil(() => PrivateInstall.IsListening(Disp_QueueHelper.DispatcherServiceIPCAddress)
                    && XDocument.Load(localConfig).Descendants("add").Any(add => (string)add.Attribute("key") == "LogBackupAddress"), 60));

                AppDomain domain = AppDomain.CreateDomain("launcher", null, new AppDomainSetup { ApplicationBase = install.Folder + Path.DirectorySeparatorChar });
                try
                {
                    LauncherProbe probe = (LauncherProbe)domain.CreateInstanceAndUnwrap(typeof(LauncherProbe).Assembly.FullName, typeof(LauncherProbe).FullName);
                    probe.Initialize();
                    probe.RequestBackups(Path.Combine(backupPath, "Data Backup"));

                    Assert.True(LauncherInstall.WaitUntil(() => probe.Codes.Contains(190) && probe.Codes.Contains(506), 90));
                    Assert.Contains("190/0/0/", probe.Notices);
                    Assert.Single(Directory.GetFiles(Path.Combine(backupPath, "Data Backup"), "*.backup"));
                    string zip = probe.Notices.Single(notice => notice.StartsWith("506/")).Split('/').Skip(3).Aggregate((a, b) => a + "/" + b);
                    Assert.True(File.Exists(zip));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
        }
    }
}
