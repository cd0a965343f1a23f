using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DispatcherShared;
using Npgsql;
using Xunit;

namespace Dispatcher.Tests.AppLauncher
{
    public class LauncherRunTests
    {
        /// <summary>
        /// mono AppLauncher.exe as a user starts it: its PostgreSQL and schema, the splash, the PTT server side and
        /// the console with the launcher's queue and the PTT address, which runs to the activation dialog; a killed
        /// console comes back; a console that logged out stays down until a second start hands over to the running launcher;
        /// Exit (the engine's 182, the tray's Exit handler) stops everything and the launcher ends.
        /// </summary>
        [Fact]
        public void LauncherStartsWatchesHandsOverAndExits()
        {
            // The launcher allows one copy per machine: runs of this test from other checkouts wait here.
            using (Process machineLock = Process.Start(new ProcessStartInfo("flock", "/tmp/DispatchConsoleLauncherTest.lock -c \"echo locked; cat\"")
                                                       { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
            using (LauncherInstall install = new LauncherInstall())
            {
                Assert.Equal("locked", machineLock.StandardOutput.ReadLine());
                Assert.True(LauncherInstall.WaitUntil(() => !Process.GetProcesses().Any(p => LauncherInstall.CommandLine(p).Contains("AppLauncher.exe\0")), 300), "no other launcher");
                install.SetAppSetting("DispatchInstaller.config", "UPGRADE_DATABASE", "True");
                Process launcher = install.Start("AppLauncher.exe");
                bool splash = false;
                Assert.True(LauncherInstall.WaitUntil(() => (splash |= XWindows.Names().Exists(name => name.StartsWith("Version "))) && install.Processes("DispatcherUI.exe").Length == 1, 180), "splash shown, console started");
                string address = install.Setting("DispatcherLocal.config", "AppLauncherAddress");
                Process console = install.Processes("DispatcherUI.exe").Single();
                Assert.EndsWith("DispatcherUI.exe\0" + address + "\0tcp://127.0.0.1:" + install.CdePort + "\0", LauncherInstall.CommandLine(console));
                Assert.EndsWith("CDEWrapper.exe\0d\0", LauncherInstall.CommandLine(install.Processes("CDEWrapper.exe").Single()));
                using (NpgsqlConnection connection = new NpgsqlConnection(install.ConnectionString))
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = 'DBSCHEMAVERSION'", connection))
                {
                    connection.Open();
                    Assert.Equal("2013", command.ExecuteScalar());
                }
                Assert.Equal("False", install.Setting("DispatchInstaller.config", "UPGRADE_DATABASE"));
                Assert.True(LauncherInstall.WaitUntil(() => XWindows.Names().Exists(name => name.IndexOf("activation", StringComparison.OrdinalIgnoreCase) >= 0), 120), "console at the activation dialog");

                console.Kill();
                Assert.True(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Any(p => p.Id != console.Id), 30), "console restarted");

                console = install.Processes("DispatcherUI.exe").Single();
                Assert.True(AppLauncherTests.SendToLauncher(address, "Logout", (int)MessageType.LOGOUT, 1, () => true), "logout sent");
                console.Kill();
                Assert.False(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Length > 0, 5), "console stays down after logout");
                Process second = install.Start("AppLauncher.exe");
                Assert.True(second.WaitForExit(30000), "second start ends");
                Assert.True(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Length == 1, 60), "relaunched");
                Assert.Single(install.Processes("AppLauncher.exe"));

                Assert.True(AppLauncherTests.SendToLauncher(address, "WyUpdate", 182, "LCMS_Exit_AppLauncher", () => true), "exit sent");
                Assert.True(launcher.WaitForExit(60000), "launcher ended");
                Assert.Empty(install.Processes("DispatcherUI.exe"));
                Assert.Empty(install.Processes("CDEWrapper.exe"));
                Assert.Throws<NpgsqlException>(() => new NpgsqlConnection(install.ConnectionString + "Pooling=false;").Open());
            }
        }

        /// <summary>
        /// A first start whose initdb fails (here: no password file) stops there and leaves the
        /// database to be initialized at the next start.
        /// </summary>
        [Fact]
        public void AFailedInitdbKeepsTheDatabaseToBeInitialized()
        {
            using (LauncherInstall install = new LauncherInstall())
            {
                File.Delete(Path.Combine(install.Bin, "postgres.txt"));
                Assert.Equal("Unable to start data.", install.Create<LauncherProbe>().InitializeDatabase());
                Assert.Equal("True", install.Setting("DispatchInstaller.config", "INITIALIZE_DATABASE"));
            }
        }
    }
}
