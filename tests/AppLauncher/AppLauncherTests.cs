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

                Disp_QueueWrapper console = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.LAUNCHER_INCOMING_QUEUE) { Address = address }, true);
                Disp_QueueMessage logout = new Disp_QueueMessage();
                logout.QueueMessageFormat.AppSpecific = (int)MessageType.LOGOUT;
                logout.QueueMessageFormat.Body = 1;
                Assert.True(LauncherInstall.WaitUntil(() => { console.SendMessage(logout); Thread.Sleep(300); return probe.Codes.Contains(10); }, 10));

                probe.StopMonitor();
                Assert.Empty(install.Processes("CDEWrapper.exe"));
            }
        }
    }
}
