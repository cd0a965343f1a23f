using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Amazon.S3;
using Dispatcher.Tests.Backup;
using Dispatcher_Queue;
using Microsoft.CSharp;
using Npgsql;
using Xunit;

namespace Dispatcher.Tests.AppLauncher
{
    public class TrayTests
    {
        /// <summary>
        /// The tray menu's Take Database Backup, confirmed, in a launcher started as a user starts it (its own Main,
        /// run by AppLauncherTrayDriver): the backup service writes a backup of the launcher's database into
        /// BACKUPPATH/Data Backup (DbRestore sets BACKUPPATH in the installer's TARGETBACKUPDIRECTORY); Send Debug Logs
        /// uploads a zip of the launcher's and the console's log files.
        /// </summary>
        [Fact]
        public void TakeDatabaseBackupWritesABackupFileAndSendDebugLogsUploadsTheLogs()
        {
            // As in LauncherRunTests: a launcher start counts the AppLauncher.exe copies of the machine.
            using (Process machineLock = Process.Start(new ProcessStartInfo("flock", "/tmp/DispatchConsoleLauncherTest.lock -c \"echo locked; cat\"")
                                                       { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
            using (LauncherInstall install = new LauncherInstall())
            {
                string backup = Path.Combine(install.Folder, "backup");
                install.SetAppSetting("DispatchInstaller.config", "TARGETBACKUPDIRECTORY", backup);
                Process launcher = StartTrayLauncher(machineLock, install);
                // Behind the activation check: the backup service backs up an activated console only (the log backup reads
                // the row of the highest id: this one, not the one the console adds at its start).
                Scalar(install, "INSERT INTO \"DispatcherInfo\" (\"DispatcherID\", \"DispatcherMDN\", \"DispatcherDisplayName\") VALUES (1000, 'tel:+15550101', 'Desk 2')");
                // The day's reports are made: at its start the service would run them, and a manual backup asked for while a
                // scheduled job runs longer than 10 s is answered "busy" (8) and not taken.
                Scalar(install, "UPDATE \"DispatcherSettings\" SET \"ParamValue\" = to_char(now() AT TIME ZONE 'UTC', 'DDMMYYYYHH24MI') WHERE \"ParamName\" = 'LASTREPORTINGTIME'");
                // Its queue port is fixed: a service of another checkout's run may hold it for a while.
                string address = Disp_QueueHelper.DispatcherServiceIPCAddress;
                Process service = null;
                for (int attempt = 0; attempt < 5 && (service == null || service.HasExited); attempt++)
                {
                    LauncherInstall.WaitUntil(() => !PrivateInstall.IsListening(address), 300);
                    service = install.Start("DispatcherBackupService.exe");
                    LauncherInstall.WaitUntil(() => PrivateInstall.IsListening(address) || service.HasExited, 60);
                    System.Threading.Thread.Sleep(2000);
                }

                File.WriteAllText(Path.Combine(install.Bin, "TrayClick.txt"), "tsmItemTakeDBBackup");
                string folder = Path.Combine(backup, "DispatcherFullBackup", "Data Backup");
                Assert.True(LauncherInstall.WaitUntil(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.backup").Any(file => new FileInfo(file).Length > 0), 120), "backup file written");

                // Send Debug Logs, confirmed: the log backup program zips the logs the launcher and the console wrote and
                // uploads the zip to S3 (s3rver, bucket and key as its LogsBackup row names).
                install.Start("DispatcherLogBackup.exe");
                Assert.True(LauncherInstall.WaitUntil(() => File.ReadAllText(Path.Combine(install.Bin, "DispatcherLocal.config")).Contains("LogBackupAddress"), 60), "log backup started");
                File.WriteAllText(Path.Combine(install.Bin, "TrayClick.txt"), "takeLogBackupToolStripMenuItem");
                string zip = null;
                Assert.True(LauncherInstall.WaitUntil(() => (zip = Scalar(install, "SELECT \"FileName\" FROM \"LogsBackup\" WHERE \"Status\" = 2") as string) != null, 120), "zip uploaded");
                AmazonS3Client s3 = new AmazonS3Client("S3RVER", "S3RVER", new AmazonS3Config { ServiceURL = "http://127.0.0.1:4568", ForcePathStyle = true });
                using (MemoryStream stream = new MemoryStream())
                {
                    s3.GetObject("dispatchconsole-logs", s3.ListObjects("dispatchconsole-logs", "tel:+15550101/").S3Objects.Single(o => o.Key.EndsWith("/" + zip)).Key).ResponseStream.CopyTo(stream);
                    stream.Position = 0;
                    List<string> entries = Ionic.Zip.ZipFile.Read(stream).Where(entry => entry.UncompressedSize > 0).Select(entry => entry.FileName).ToList();
                    Assert.Contains("AppLauncher/AppLauncherTrayDriver.exe.log", entries);
                    Assert.Contains("DispatchConsole/DispatcherUI.exe.log", entries);
                }
                File.WriteAllText(Path.Combine(install.Bin, "TrayClick.txt"), "exitToolStripMenuItem");
                Assert.True(launcher.WaitForExit(60000), "launcher ended");
            }
        }

        private static object Scalar(LauncherInstall install, string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(install.ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The console's upgrade settings find a newer version on the server, the console logs out, the tray's Relaunch
        /// restarts the programs and PostgreSQL, then Upgrade stops them and runs wyUpdate on this installation: its
        /// client.wyc holds the new version and a new check is up to date.
        /// </summary>
        [Fact]
        public void UpgradeAfterRelaunchUpdatesTheInstallation()
        {
            using (Process machineLock = Process.Start(new ProcessStartInfo("flock", "/tmp/DispatchConsoleLauncherTest.lock -c \"echo locked; cat\"")
                                                       { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
            using (LauncherInstall install = new LauncherInstall())
            {
                Process launcher = StartTrayLauncher(machineLock, install);
                string serverFile = Path.Combine(install.Folder, "latest.txt");
                File.WriteAllText(serverFile, "9.9.9");
                string address = install.Setting("DispatcherLocal.config", "AppLauncherAddress");
                Assert.True(AppLauncherTests.SendToLauncher(address, "WyUpdate", 180, "0|" + serverFile + "|" + install.Folder, () => true), "upgrade settings sent");
                Process console = install.Processes("DispatcherUI.exe").Single();
                Assert.True(AppLauncherTests.SendToLauncher(address, "Logout", (int)DispatcherShared.MessageType.LOGOUT, 1, () => true), "logout sent");
                // The launcher takes its queue's messages one by one and the upgrade check runs wyUpdate first: the console
                // ends only once the launcher has its logout, as the console itself ends after sending it.
                Assert.NotNull(Infrastructure.LoggerHeartBeatTests.WaitForLogLine(Path.Combine(install.Bin, "Logs", "AppLauncher", "AppLauncherTrayDriver.exe.log"), "Dispatcher UI logged out", 0));
                console.Kill();
                Assert.False(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Length > 0, 5), "console stays down after logout");
                File.WriteAllText(Path.Combine(install.Bin, "TrayClick.txt"), "relaunchToolStripMenuItem");
                Assert.True(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Length == 1, 120), "relaunched");

                File.WriteAllText(Path.Combine(install.Bin, "TrayClick.txt"), "upgradeToolStripMenuItem");
                Assert.True(launcher.WaitForExit(90000), "launcher ended");
                Assert.Empty(install.Processes("DispatcherUI.exe"));
                Assert.Empty(install.Processes("CDEWrapper.exe"));
                Assert.Throws<NpgsqlException>(() => new NpgsqlConnection(install.ConnectionString + "Pooling=false;").Open());
                Assert.Equal("9.9.9", File.ReadAllText(Path.Combine(install.Bin, "client.wyc")));
                using (Process check = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(install.Bin, "wyUpdate.exe") + "\" -server=" + serverFile + " /justcheck") { UseShellExecute = false }))
                {
                    check.WaitForExit();
                    Assert.Equal(0, check.ExitCode);
                }
            }
        }

        /// <summary>
        /// Once the machine's launcher lock is held and no other launcher runs: compiles AppLauncherTrayDriver beside the
        /// installation's AppLauncher.exe and starts it (its database prepared by DbRestore); returns when the console runs.
        /// </summary>
        private static Process StartTrayLauncher(Process machineLock, LauncherInstall install)
        {
            Assert.Equal("locked", machineLock.StandardOutput.ReadLine());
            Assert.True(LauncherInstall.WaitUntil(() => !Process.GetProcesses().Any(p => LauncherInstall.CommandLine(p).Contains("AppLauncher.exe\0")), 300), "no other launcher");
            install.SetAppSetting("DispatchInstaller.config", "UPGRADE_DATABASE", "True");
            File.Copy(Path.Combine(install.Bin, "AppLauncher.exe.config"), Path.Combine(install.Bin, "AppLauncherTrayDriver.exe.config"));
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Windows.Forms.dll", Path.Combine(install.Bin, "AppLauncher.exe"),
                                                                           Path.Combine(install.Bin, "AppLauncherCommonInterfaceInfrastructure.dll") },
                                                                   Path.Combine(install.Bin, "AppLauncherTrayDriver.exe")) { GenerateExecutable = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, Path.Combine(install.Bin, "AppLauncher", "AppLauncherTrayDriver.cs"));
            Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));

            Process launcher = install.Start("AppLauncherTrayDriver.exe");
            Assert.True(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Length == 1, 180), "console started");
            return launcher;
        }
    }
}
