using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
        /// BACKUPPATH/Data Backup (DbRestore sets BACKUPPATH in the installer's TARGETBACKUPDIRECTORY).
        /// </summary>
        [Fact]
        public void TakeDatabaseBackupWritesABackupFile()
        {
            // As in LauncherRunTests: a launcher start counts the AppLauncher.exe copies of the machine.
            using (Process machineLock = Process.Start(new ProcessStartInfo("flock", "/tmp/DispatchConsoleLauncherTest.lock -c \"echo locked; cat\"")
                                                       { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
            using (LauncherInstall install = new LauncherInstall())
            {
                Assert.Equal("locked", machineLock.StandardOutput.ReadLine());
                Assert.True(LauncherInstall.WaitUntil(() => !Process.GetProcesses().Any(p => LauncherInstall.CommandLine(p).Contains("AppLauncher.exe\0")), 300), "no other launcher");
                string backup = Path.Combine(install.Folder, "backup");
                install.SetAppSetting("DispatchInstaller.config", "TARGETBACKUPDIRECTORY", backup);
                install.SetAppSetting("DispatchInstaller.config", "UPGRADE_DATABASE", "True");
                File.Copy(Path.Combine(install.Bin, "AppLauncher.exe.config"), Path.Combine(install.Bin, "AppLauncherTrayDriver.exe.config"));
                CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Windows.Forms.dll", Path.Combine(install.Bin, "AppLauncher.exe"),
                                                                               Path.Combine(install.Bin, "AppLauncherCommonInterfaceInfrastructure.dll") },
                                                                       Path.Combine(install.Bin, "AppLauncherTrayDriver.exe")) { GenerateExecutable = true };
                CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, Path.Combine(install.Bin, "AppLauncher", "AppLauncherTrayDriver.cs"));
                Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));

                Process launcher = install.Start("AppLauncherTrayDriver.exe");
                Assert.True(LauncherInstall.WaitUntil(() => install.Processes("DispatcherUI.exe").Length == 1, 180), "console started");
                // Behind the activation check: the backup service backs up an activated console only.
                using (NpgsqlConnection connection = new NpgsqlConnection(install.ConnectionString))
                using (NpgsqlCommand command = new NpgsqlCommand("INSERT INTO \"DispatcherInfo\" (\"DispatcherMDN\", \"DispatcherDisplayName\") VALUES ('tel:+15550101', 'Desk 2')", connection))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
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
                File.WriteAllText(Path.Combine(install.Bin, "TrayClick.txt"), "exitToolStripMenuItem");
                Assert.True(launcher.WaitForExit(60000), "launcher ended");
            }
        }
    }
}
