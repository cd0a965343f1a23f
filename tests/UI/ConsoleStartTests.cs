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
using Npgsql;
using Xunit;

namespace Dispatcher.Tests.UI
{
    /// <summary>
    /// DispatcherUI started as its Main starts it (launcher queue address, PTT server address),
    /// against the PTT server stand-in and the product database, with a user played by
    /// UI/ConsoleDriver.cs in the console's own process (the console ends its process on close).
    /// </summary>
    public class ConsoleStartTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly object DriverLock = new object();

        [Fact]
        public void StartStopsAtActivationDialogRefusedKeyShowsItAgainAndCancelCloses()
        {
            List<string> steps = RunConsole("activation");

            Assert.Equal("activation dialog", steps[0]);
            Assert.StartsWith("message", steps[1]);
            Assert.Equal("activation dialog again", steps[2]);
            Assert.StartsWith("message", steps[3]);
            Assert.Equal("closing", steps.Last());
        }

        [Fact]
        public void BehindActivationStartReachesReadySettingIsSavedAndReadBackAndLogOutLogsOut()
        {
            string original = Setting("ALERTEXPIRY");
            string changed = original == "20" ? "21" : "20";
            try
            {
                string server;
                List<string> first = RunConsole("ready " + changed, out server);

                Assert.Contains(first, s => s.StartsWith("ready Dispatcher One | 919900000100"));
                Assert.Contains("settings 1 alert expiry " + Convert.ToInt32(Convert.ToDouble(original)), first);
                Assert.Contains("applied " + changed, first);
                Assert.Equal(changed, Setting("ALERTEXPIRY"));
                Assert.Equal("closing", first.Last());
                Assert.Contains("<- logout_req", server);

                List<string> second = RunConsole("ready");
                Assert.Contains("settings 1 alert expiry " + changed, second);
            }
            finally
            {
                SetSetting("ALERTEXPIRY", original);
            }
        }

        private static List<string> RunConsole(string mode)
        {
            string server;
            return RunConsole(mode, out server);
        }

        /// <summary>
        /// Runs the driver against a PTT server stand-in of its own; returns the driver's steps
        /// and the server's log.
        /// </summary>
        private static List<string> RunConsole(string mode, out string serverLog)
        {
            string driver = CompileDriver();
            int port = FreePort();
            string[] modeArgs = mode.Split(' ');
            using (Process server = Start("CDEWrapper.exe", "d --port=" + port + " --control-port=0"))
            {
                System.Text.StringBuilder log = new System.Text.StringBuilder();
                server.OutputDataReceived += (sender, e) => { lock (log) log.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                Thread.Sleep(2000);
                List<string> steps = new List<string>();
                using (Process console = Start(Path.GetFileName(driver), modeArgs[0] + " " + port + (modeArgs.Length > 1 ? " " + modeArgs[1] : "")))
                {
                    string line;
                    while ((line = console.StandardOutput.ReadLine()) != null)
                    {
                        if (line.StartsWith("STEP "))
                        {
                            steps.Add(line.Substring(5));
                        }
                    }
                    Assert.True(console.WaitForExit(30000));
                }
                server.Kill();
                server.WaitForExit();
                lock (log) serverLog = log.ToString();
                Assert.DoesNotContain(steps, s => s.StartsWith("timeout"));
                return steps;
            }
        }

        private static Process Start(string exe, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(Bin, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Bin
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        private static string CompileDriver()
        {
            lock (DriverLock)
            {
                string exe = Path.Combine(Bin, "ConsoleDriver.exe");
                string source = Path.Combine(Bin, "UI", "ConsoleDriver.cs");
                if (!File.Exists(exe) || File.GetLastWriteTimeUtc(exe) < File.GetLastWriteTimeUtc(source))
                {
                    CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                        Path.Combine(Bin, "DispatcherUI.exe"), Path.Combine(Bin, "CommonInterfaceInfrastructure.dll"), Path.Combine(Bin, "WeifenLuo.WinFormsUI.Docking.dll") }, exe);
                    parameters.GenerateExecutable = true;
                    CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, source);
                    Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));
                }
                return exe;
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Setting(string name)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(DispatcherShared.SharedProperties.PGConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"ParamValue\" FROM \"DispatcherSettings\" WHERE \"ParamName\" = @name", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("name", name);
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        private static void SetSetting(string name, string value)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(DispatcherShared.SharedProperties.PGConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand("UPDATE \"DispatcherSettings\" SET \"ParamValue\" = @value WHERE \"ParamName\" = @name", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("name", name);
                command.Parameters.AddWithValue("value", value);
                command.ExecuteNonQuery();
            }
        }
    }
}
