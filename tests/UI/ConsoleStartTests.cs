using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.CSharp;
using Dispatcher.Tests.Db;
using Dispatcher_Queue;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.UI
{
    /// <summary>
    /// DispatcherUI started as its Main starts it (launcher queue address, PTT server address),
    /// against the PTT server stand-in and a private cluster with the product database, with a user
    /// played by UI/ConsoleDriver.cs in the console's own process (the console ends its process on
    /// close). The console runs from a copy of bin/ whose DispatcherLocal.config names that cluster.
    /// </summary>
    public sealed class ConsoleStartTests : IClassFixture<PrivatePostgres>, IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly PrivatePostgres _db;
        private readonly string _app;

        public ConsoleStartTests(PrivatePostgres db)
        {
            _db = db;
            // A fresh folder per test instance, so consoles never share a config or a compiled
            // driver.
            _app = Path.Combine(db.Root, "console-" + Guid.NewGuid().ToString("N"));
            CopyFolder(Bin, _app);
            // Only the quoted default port is replaced, so the copied config reaches this cluster
            // and the rest of the config stays as built.
            File.WriteAllText(Path.Combine(_app, "DispatcherLocal.config"), File.ReadAllText(Path.Combine(Bin, "DispatcherLocal.config")).Replace("\"5432\"", "\"" + db.Port + "\""));
            // The installer's backup folder, which Settings checks before it saves.
            Directory.CreateDirectory(Setting("BACKUPPATH"));
        }

        public void Dispose()
        {
            // Removes the whole per-test copy, compiled driver included.
            Directory.Delete(_app, true);
        }

        [Fact]
        public void StartStopsAtActivationDialogRefusedKeyShowsItAgainAndCancelCloses()
        {
            // Activation mode runs without the relay, so the console stops at its activation
            // check.
            List<string> steps = RunConsole("activation");

            // The driver prints these four in order: dialog, refusal message, dialog again, then
            // the message after Cancel.
            Assert.Equal("activation dialog", steps[0]);
            Assert.StartsWith("message", steps[1]);
            Assert.Equal("activation dialog again", steps[2]);
            Assert.StartsWith("message", steps[3]);
            Assert.Equal("closing", steps.Last());
        }

        [Fact]
        public void BehindActivationStartReachesReadySettingsAreSavedAppliedAndReadBackAndLogOutLogsOutAndReachesTheLauncher()
        {
            // Both settings are read before the run, to prove later that the run changed them.
            string original = Setting("ALERTEXPIRY"), originalDateFormat = Setting("DATEFORMAT");
            // Always a value different from the stored one, so the Apply step must change the
            // database: a stored "20" gives "21", anything else gives "20".
            string changed = original == "20" ? "21" : "20";
            string server;
            // The launcher's queue, as AppLauncher's process monitor makes it; its address is the console's args[0].
            Disp_QueueWrapper launcher = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeAppLauncher), true);
            // The mode becomes driver args "ready <port> <changed> <queue address>", so the driver
            // passes the queue address to the console as args[0].
            List<string> first = RunConsole("ready " + changed + " " + launcher.Address, out server);

            Assert.Contains("ready Dispatcher One | 919900000100 | Available", first);
            Assert.DoesNotContain(first, s => s.StartsWith("error"));
            // The stored value goes through double then int, so the match is on the whole number
            // that the NumericUpDown prints.
            Assert.Contains("settings 1 alert expiry " + Convert.ToInt32(Convert.ToDouble(original)), first);
            Assert.Contains("applied " + changed + " errors ", first);
            Assert.Equal(changed, Setting("ALERTEXPIRY"));
            // The date format changed with it: no error window (above), and the logs show the new format.
            Assert.NotEqual(originalDateFormat, Setting("DATEFORMAT"));
            // Strips the "log time " prefix; part 0 is the grid's shown text, part 1 the same time
            // in the newly chosen formats, and they must match.
            string[] logTime = first.Single(s => s.StartsWith("log time ")).Substring(9).Split('|');
            Assert.Equal(logTime[1].Trim(), logTime[0].Trim());
            Assert.Equal("closing", first.Last());
            // The server log must show the logout request arriving from the console.
            Assert.Contains("<- logout_req", server);
            Disp_QueueMessage message;
            DateTime until = DateTime.Now.AddSeconds(30);
            // Waits up to 30 s, one second per receive, for a message labelled Logout. It stops
            // with message null if nothing arrives by the deadline, and the assert below then
            // fails.
            while ((message = launcher.ReceieveMessage(1000)) != null ? message.QueueMessageFormat.Label != "Logout" : DateTime.Now < until)
            {
            }
            launcher.Uninitialize(true);
            Assert.Equal((int)MessageType.LOGOUT, message?.QueueMessageFormat.AppSpecific);

            // A second start with no setting argument only reads, so it shows whether the applied
            // value was saved in the database.
            List<string> second = RunConsole("ready");
            Assert.Contains("settings 1 alert expiry " + changed, second);
        }

        [Fact]
        public void ABackupPathAtTheDriveRootStillReachesReadyAndTheSettings()
        {
            string original = Setting("BACKUPPATH");
            // Puts a root path in BACKUPPATH before the start; the finally block restores the
            // earlier value even when an assert fails.
            _db.Scalar("UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '/' WHERE \"ParamName\" = 'BACKUPPATH'");
            try
            {
                List<string> steps = RunConsole("ready");

                Assert.Contains("ready Dispatcher One | 919900000100 | Available", steps);
                Assert.Contains(steps, s => s.StartsWith("settings 1 "));
            }
            finally
            {
                _db.Scalar("UPDATE \"DispatcherSettings\" SET \"ParamValue\" = @p0 WHERE \"ParamName\" = 'BACKUPPATH'", original);
            }
        }

        private List<string> RunConsole(string mode)
        {
            string server;
            return RunConsole(mode, out server);
        }

        /// <summary>
        /// Runs the driver against a PTT server stand-in of its own; returns the driver's steps
        /// and the server's log.
        /// </summary>
        private List<string> RunConsole(string mode, out string serverLog)
        {
            // The driver is compiled again into this test's copy for each run.
            string driver = CompileDriver();
            int port = FreePort();
            string[] modeArgs = mode.Split(' ');
            // Control port 0 is passed to the server, since these modes do not drive it.
            using (Process server = Start(Bin, "CDEWrapper.exe", "d --port=" + port + " --control-port=0"))
            {
                System.Text.StringBuilder log = new System.Text.StringBuilder();
                server.OutputDataReceived += (sender, e) => { lock (log) log.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                // Gives the server time to listen before the console connects.
                Thread.Sleep(2000);
                List<string> steps = new List<string>();
                // Empty extra arguments leave a trailing space, which the driver's argument split
                // ignores.
                using (Process console = Start(_app, Path.GetFileName(driver), modeArgs[0] + " " + port + " " + string.Join(" ", modeArgs.Skip(1))))
                // The driver ends a step that waits too long itself; this is for a console that hangs.
                using (new Timer(_ => { try { console.Kill(); } catch (InvalidOperationException) { } }, null, 300000, Timeout.Infinite))
                {
                    string line;
                    // Reads until the console's stdout closes, which happens when its process
                    // ends. Lines without the STEP prefix are skipped.
                    while ((line = console.StandardOutput.ReadLine()) != null)
                    {
                        if (line.StartsWith("STEP "))
                        {
                            steps.Add(line.Substring(5));
                        }
                    }
                    // After EOF the process must also exit within 30 s.
                    Assert.True(console.WaitForExit(30000));
                }
                server.Kill();
                server.WaitForExit();
                lock (log) serverLog = log.ToString();
                // A timeout step means the driver waited 90 s on one step and exited with code 2.
                Assert.DoesNotContain(steps, s => s.StartsWith("timeout"));
                return steps;
            }
        }

        private static Process Start(string folder, string exe, string arguments)
        {
            // Runs the given exe under mono with debug info, in its own folder, so relative paths
            // such as the config resolve there.
            ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(folder, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = folder
            };
            // Makes Mono match paths without regard to case and accept backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        /// <summary>
        /// Builds only ConsoleDriver.cs and SubscriptionRelay.cs, so the "logs" mode's partial
        /// method has no body here. The exe lands next to the copied DispatcherUI config.
        /// </summary>
        private string CompileDriver()
        {
            string exe = Path.Combine(_app, "ConsoleDriver.exe");
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                Path.Combine(Bin, "DispatcherUI.exe"), Path.Combine(Bin, "CommonInterfaceInfrastructure.dll"), Path.Combine(Bin, "WeifenLuo.WinFormsUI.Docking.dll") }, exe);
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, Path.Combine(Bin, "UI", "ConsoleDriver.cs"), Path.Combine(Bin, "UI", "SubscriptionRelay.cs"));
            // Warnings are allowed; any compile error fails the test.
            Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));
            return exe;
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free loopback port, which is read back and
            // released.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string Setting(string name)
        {
            // A missing row yields null, which Convert.ToString turns into an empty string.
            return Convert.ToString(_db.Scalar("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = '" + name + "'"));
        }

        private static void CopyFolder(string from, string to)
        {
            // Copies files and then recurses into each subfolder, keeping the same tree under the
            // target.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }
    }
}
