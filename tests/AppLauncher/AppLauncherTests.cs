using System;
using System.IO;
using System.Linq;
using System.Threading;
using Dispatcher_Queue;
using DispatcherShared;
using Npgsql;
using Xunit;

namespace Dispatcher.Tests.AppLauncher
{
    public class AppLauncherTests
    {
        [Fact]
        public void LauncherPreparesItsPostgreSqlAndTheSchema()
        {
            using (LauncherInstall install = new LauncherInstall())
            {
                install.SetAppSetting("DispatchInstaller.config", "UPGRADE_DATABASE", "True");
                install.Create<LauncherProbe>().PrepareDatabase();

                using (NpgsqlConnection connection = new NpgsqlConnection(install.ConnectionString))
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'DBSCHEMAVERSION'", connection))
                {
                    connection.Open();
                    Assert.Equal("2013", command.ExecuteScalar());
                }
                Assert.Equal("False", install.Setting("DispatchInstaller.config", "UPGRADE_DATABASE"));
            }
        }

        [Fact]
        public void ProcessMonitorRestartsAKilledComponentAndPassesTheLogout()
        {
            using (LauncherInstall install = new LauncherInstall())
            {
                LauncherProbe probe = install.Create<LauncherProbe>();
                string address = probe.StartMonitor();
                Assert.Equal(address, install.Setting("DispatcherLocal.config", "AppLauncherAddress"));
                Assert.True(LauncherInstall.WaitUntil(() => install.Processes("CDEWrapper.exe").Length == 1, 10));

                install.Processes("CDEWrapper.exe").Single().Kill();
                Assert.True(LauncherInstall.WaitUntil(() => probe.Codes.Contains(400), 15));
                Assert.Equal(new[] { 390, 400 }, probe.Codes);
                Assert.Single(install.Processes("CDEWrapper.exe"));

                Assert.True(SendToLauncher(address, "Logout", (int)MessageType.LOGOUT, 1, () => probe.Codes.Contains(10)));

                probe.StopMonitor();
                Assert.Empty(install.Processes("CDEWrapper.exe"));
            }
        }

        [Fact]
        public void UpgradeSettingsFromTheConsoleStartTheUpgradeCheck()
        {
            using (LauncherInstall install = new LauncherInstall())
            {
                LauncherProbe probe = install.Create<LauncherProbe>();
                string address = probe.Initialize();
                string serverFile = Path.Combine(install.Folder, "latest.txt");
                File.WriteAllText(serverFile, "9.9.9");

                Assert.True(SendToLauncher(address, "WyUpdate", 180, "0|" + serverFile + "|" + install.Folder, () => probe.Codes.Contains(180)));
                Assert.Equal("180/0/2/", probe.Notices.Distinct().Single());
            }
        }

        /// <summary>
        /// Sends a message to the launcher's queue as the console does, again until it has arrived.
        /// </summary>
        private static bool SendToLauncher(string address, string label, int code, object body, Func<bool> arrived)
        {
            Disp_QueueWrapper console = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.LAUNCHER_INCOMING_QUEUE) { Address = address }, true);
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.Label = label;
            message.QueueMessageFormat.AppSpecific = code;
            message.QueueMessageFormat.Body = body;
            return LauncherInstall.WaitUntil(() => { console.SendMessage(message); Thread.Sleep(500); return arrived(); }, 15);
        }
    }
}
