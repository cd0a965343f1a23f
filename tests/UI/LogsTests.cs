/*
 * Runs one console session for the whole test class and lets each test read what it left behind.
 * LogsSession's constructor starts a private database and copies the shipped binaries into a new
 * temp folder. It patches the copied server data and config there, compiles the driver sources
 * into an executable, then starts the server and the driver and gathers every STEP line the driver
 * prints. When the driver prints the stop-server step, the server is killed and started again on
 * the same ports. The xUnit class fixture shares that one instance, so tests only inspect Steps,
 * the server logs, exported files and resource strings.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Dispatcher.Tests.Db;
using Microsoft.CSharp;
using Xunit;

namespace Dispatcher.Tests.UI
{
    /// <summary>
    /// One operator session on the console's logs, monitored groups, non-monitored calls and map
    /// panels, behind the activation check (UI/ConsoleDriver.cs mode "logs" with UI/LogsDriver.cs,
    /// run with mono under Xvfb): the shipped database on a cluster of the tests' own, whose
    /// recording export folder is the session's folder, and a PTT server stand-in of its own that
    /// the driver makes send IPAs and calls. Each test checks one job in the session's STEP lines.
    /// </summary>
    public sealed class LogsSession : IDisposable
    {
        /// <summary>
        /// The database is started first. The constructor asserts its first exit code is zero
        /// before it changes any setting.
        /// </summary>
        private readonly PrivatePostgres _postgres = new PrivatePostgres();
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no dashes) gives every session its own folder.
        /// Dispose deletes the folder recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dispatcher-logs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds each STEP line without its "STEP " prefix, in output order. Step returns the
        /// earliest match, so a later line with the same prefix is never seen.
        /// </summary>
        public readonly List<string> Steps = new List<string>();
        /// <summary>
        /// ServerLog is set by a background reader thread once the first server's output closes.
        /// RestartedServerLog stays null when the driver never printed the stop-server step.
        /// </summary>
        public string ServerLog, RestartedServerLog;
        private readonly XDocument _strings;

        public LogsSession()
        {
            Assert.Equal(0, _postgres.FirstExitCode);
            // The user's choices in the settings: the recordings' export folder, and two rows a page.
            _postgres.Scalar("UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '" + Path.Combine(Folder, "records") + "' WHERE \"ParamName\" = 'EXPORTRECORDFILEPATH'");
            // With two rows a page, three matching audit rows show as "2 rows, page 1/2" and then
            // "1 rows, page 2/2".
            _postgres.Scalar("UPDATE \"DispatcherSettings\" SET \"ParamValue\" = '2' WHERE \"ParamName\" = 'PAGESIZE'");
            // The copy is made before the data file and config are edited, so the edits touch only
            // the session's copies and Bin stays as shipped.
            CopyFolder(PrivatePostgres.Bin, Folder);
            Directory.CreateDirectory(Path.Combine(Folder, "records"));
            // The server's subscription holds talk-group scan (client capability bit 28), with one active scan list.
            string data = Path.Combine(Folder, "CDEWrapperData.xml");
            // Shift binds tighter than |, so the value is 63 + 268435456 = 268435519. Replace
            // leaves the text unchanged when the exact attribute text or closing tag is absent.
            System.IO.File.WriteAllText(data, System.IO.File.ReadAllText(data).Replace("capabilities=\"63\"", "capabilities=\"" + (63 | 1 << 28) + "\"")
                .Replace("</cdewrapper>", "<tgsc-list id=\"1\" active=\"1\" groups=\"1002:1\" /></cdewrapper>"));
            // Reads the shipped config from Bin and writes it into Folder with the quoted default
            // port swapped for the private database's port.
            File.WriteAllText(Path.Combine(Folder, "DispatcherLocal.config"), File.ReadAllText(Path.Combine(PrivatePostgres.Bin, "DispatcherLocal.config")).Replace("\"5432\"", "\"" + _postgres.Port + "\""));
            // Loaded once here so that Text can look keys up without reading the file again.
            _strings = XDocument.Load(Path.Combine(Folder, "Resources", "Resources-en-US.xml"));

            string driver = Path.Combine(Folder, "LogsDriver.exe");
            // The driver compiles against the copied console executable and libraries in Folder,
            // and the compiled exe is written to the path in driver.
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                Path.Combine(Folder, "DispatcherUI.exe"), Path.Combine(Folder, "CommonInterfaceInfrastructure.dll"), Path.Combine(Folder, "WeifenLuo.WinFormsUI.Docking.dll") }, driver);
            // Without this the provider would emit a library, which the mono launch in Start could
            // not run.
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, Path.Combine(Folder, "UI", "ConsoleDriver.cs"), Path.Combine(Folder, "UI", "LogsDriver.cs"), Path.Combine(Folder, "UI", "SubscriptionRelay.cs"));
            // Only errors fail the session; warnings are dropped. On failure the assertion output
            // lists the errors.
            Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));

            int pttPort = FreePort(), controlPort = FreePort();
            using (Process server = Start("CDEWrapper.exe", "d --port=" + pttPort + " --control-port=" + controlPort))
            {
                // Blocks until the server writes its first line, so the driver is not launched
                // before the server has printed anything. That first line is not part of
                // ServerLog.
                server.StandardOutput.ReadLine();
                // ReadToEnd returns only when the server's output closes, which happens when it is
                // killed. IsBackground keeps this thread from holding the test process open.
                Thread log = new Thread(() => ServerLog = server.StandardOutput.ReadToEnd()) { IsBackground = true };
                log.Start();
                Process restarted = null;
                // The driver gets its mode, the server's two ports and the session folder as
                // positional arguments.
                using (Process session = Start(driver, "logs " + pttPort + " " + controlPort + " " + Folder))
                // The driver ends a step that waits too long itself; this is for a console that hangs.
                using (new Timer(_ => { try { session.Kill(); } catch (InvalidOperationException) { } }, null, 600000, Timeout.Infinite))
                {
                    string line;
                    // The loop ends when the driver closes its output, either on exit or when the
                    // timer kills it.
                    while ((line = session.StandardOutput.ReadLine()) != null)
                    {
                        if (line.StartsWith("STEP "))
                        {
                            // Substring(5) strips the five characters of "STEP ".
                            Steps.Add(line.Substring(5));
                        }
                        // The server stops while the console is logged in, and is started again on the same ports 8 s later.
                        if (line == "STEP stop server")
                        {
                            // Reading the driver's output pauses for the whole 8 s sleep while the
                            // driver keeps running.
                            server.Kill();
                            Thread.Sleep(8000);
                            // The restarted server's output is not read until it is killed after
                            // the session, at which point ReadToEnd returns all of it.
                            restarted = Start("CDEWrapper.exe", "d --port=" + pttPort + " --control-port=" + controlPort);
                        }
                    }
                    session.WaitForExit();
                }
                (restarted ?? server).Kill();
                // Only the first process is waited for, whether it was killed at the restart or
                // just above.
                server.WaitForExit();
                // The join is bounded at 10 s, so a reader that never finishes cannot hang the
                // fixture.
                log.Join(10000);
                // Left null when no restart happened, because restarted was never assigned.
                RestartedServerLog = restarted?.StandardOutput.ReadToEnd();
            }
        }

        /// <summary>The text the console's strings file gives a key.</summary>
        public string Text(string key)
        {
            // Single throws if the key is missing or appears twice among the data elements. The
            // result is the text of the matching element's value child.
            return _strings.Root.Elements("data").Single(d => (string)d.Attribute("name") == key).Element("value").Value;
        }

        /// <summary>The rest of the first STEP line that starts with `prefix` and a space.</summary>
        public string Step(string prefix)
        {
            // A prefix that starts a longer one also matches it. Step("tgsc off") would return
            // "again …" from a "tgsc off again …" line if that came first, so the shorter step
            // must be printed earlier.
            string line = Steps.FirstOrDefault(s => s.StartsWith(prefix + " "));
            Assert.True(line != null, "no step '" + prefix + "' in:" + Environment.NewLine + string.Join(Environment.NewLine, Steps));
            // For prefix "Alert all" (9 characters), the result starts at index 10, just past the
            // space.
            return line.Substring(prefix.Length + 1);
        }

        public string Read(string name)
        {
            // Reads files the driver writes into the session folder, such as "Alert.csv".
            return System.IO.File.ReadAllText(Path.Combine(Folder, name));
        }

        private Process Start(string exe, string arguments)
        {
            // The working directory is Folder, so relative paths in the programs resolve against
            // the session's copy.
            ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(Folder, exe) + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Folder
            };
            // MONO_IOMAP=all makes mono ignore case and path separator differences when it opens
            // files.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port. The listener is stopped right after so
            // that a child process can bind the number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                // File.Copy without overwrite throws if the target exists, which cannot happen in
                // the new folder.
                System.IO.File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        public void Dispose()
        {
            _postgres.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// IClassFixture builds a single LogsSession before the first test and disposes it after the
    /// last, so every test reads the same session.
    /// </summary>
    public class LogsTests : IClassFixture<LogsSession>
    {
        private readonly LogsSession _session;

        public LogsTests(LogsSession session)
        {
            _session = session;
        }

        [Theory]
        [InlineData("Alert", "2 rows, page 1/2", "2 rows, page 2/2", "2 rows, page 1/2 | Bob Rescue;Bob Rescue", "1 rows, page 1/1 | Alice Patrol", 4,
            "DirectionImage,AlertTypeImage,PeerMDN,PeerName,AlertTimeStamp")]
        [InlineData("Call", "1 rows, page 1/1", "1 rows, page 1/1", "1 rows, page 1/1 | Alice Patrol", "1 rows, page 1/1 | Alice Patrol", 0,
            "DirectionImage,CallTypeImage,DisplayName,CallTimeStamp,PeerMDN,CallDuration")]
        [InlineData("Audit", "2 rows, page 1/2", "1 rows, page 2/2", "1 rows, page 1/1 | Logged in",
            "2 rows, page 1/1 | Dispatcher presence changed to AVAILABLE (Previous presence: OFFLINE);Logged in", 2, "ActionName,Timestamp,Message")]
        public void LogsTabListsPagesFiltersByNameTypeAndDateAndExportsTheGridsRowsToCsv(string tab, string all, string next, string name, string type, int csvColumn, string columns)
        {
            // For "Audit", three rows at two a page give "2 rows, page 1/2" and then "1 rows, page
            // 2/2".
            Assert.Equal(all, _session.Step(tab + " all"));
            Assert.Equal(next, _session.Step(tab + " next"));
            Assert.Equal(name, _session.Step(tab + " name"));
            // The alert type combo's second type is the one-to-one missed call.
            Assert.Equal(type, _session.Step(tab + " type"));
            // A filter that matches nothing: the empty grid, no pages.
            Assert.Equal("0 rows, page 1/0", _session.Step(tab + " nothing"));
            Assert.Equal("0 rows, page 1/0", _session.Step(tab + " from tomorrow"));
            Assert.Equal(type, _session.Step(tab + " from today"));
            // The grid keeps the columns set up at its first filling: only the visible ones, the time in the set date and time formats.
            string[] shown = _session.Step(tab + " columns").Split('|');
            Assert.Equal(columns, shown[0].Trim());
            Assert.Equal(shown[2].Trim(), shown[1].Trim());
            // The export's first line is the MDN header, and data rows begin at the fourth line.
            // Empty lines, such as one after the trailing newline, are skipped.
            string[] csv = _session.Read(tab + ".csv").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("MDN- 919900000100", csv[0]);
            // For "Alert", column 4 of the single data row, with its quotes trimmed, must equal
            // "Alice Patrol", the part of the type step after "|".
            Assert.Equal(type.Split('|')[1].Trim(), string.Join(";", csv.Skip(3).Where(l => l.Length > 0).Select(l => l.Split(',')[csvColumn].Trim('"'))));
        }

        [Theory]
        [InlineData("Alert shown", "DirectionImage,AlertTypeImage,PeerName,PeerMDN,AlertTimeStamp")]
        [InlineData("Call shown", "DirectionImage,CallTypeImage,DisplayName,PeerMDN,CallDuration,CallTimeStamp")]
        [InlineData("Audit shown", "ActionName,Message,Timestamp")]
        [InlineData("recordings shown", "StartTimeStamp,EndTimeStamp")]
        public void LogsGridsShowTheirVisibleColumnsInTheDisplayOrderTheCodeSets(string step, string columns)
        {
            // The comparison is of the exact string, so both the set of columns and their order
            // must match.
            Assert.Equal(columns, _session.Step(step));
        }

        [Fact]
        public void CallRecordingIsExportedThroughTheEngineToTheChosenFolder()
        {
            // StartsWith is needed because the step continues with " | " and the folder. The
            // format's fourth argument is filled with an empty string.
            Assert.StartsWith(string.Format(_session.Text("txtUIExpRecCallStatusMsgBoxlbl"), _session.Text("txtGenericDirectionIncoming"),
                _session.Text("txtCallLogsExportRecordingWindowInfoTormat_From"), "Alice Patrol", ""), _session.Step("export record"));
            Assert.EndsWith(" | " + Path.Combine(_session.Folder, "records"), _session.Step("export record"));
            string exported = _session.Step("recording exported");
            // Only the name is matched here; the next line checks that the file really exists in
            // the chosen folder.
            Assert.Matches("^F2Record_[0-9_]+\\.wav$", exported);
            Assert.True(File.Exists(Path.Combine(_session.Folder, "records", exported)));
        }

        [Fact]
        public void GroupDroppedOnAMonitorSlotIsCalledFromItAndRemovedAndTheSlotsAreNotAddedAgain()
        {
            // The first slot holds the server's scan list group.
            Assert.Equal("Depot", _session.Step("slots filled"));
            Assert.Equal("Patrol call True", _session.Step("slot 2"));
            Assert.Contains("slot call connected", _session.Steps);
            Assert.Equal("''", _session.Step("slot 2 removed"));
            // A count of 16 after setup shows the slots were not added a second time.
            Assert.Equal("16", _session.Step("slots after setup"));
        }

        [Fact]
        public void ActiveGroupCallThatIsNotMonitoredIsListedAndJoined()
        {
            Assert.Equal("1 Patrol", _session.Step("non-monitored"));
            Assert.Contains("joined", _session.Steps);
        }

        [Fact]
        public void MapPanelOpensAndItsLocateRequestReachesTheServerThroughTheEngine()
        {
            Assert.Equal("Map shown True", _session.Step("map"));
            Assert.Contains("<- on_demad_loc_req", _session.ServerLog);
        }

        [Theory]
        [InlineData("Setting.Sett_Auto_Track_Lb", "Auto Track")]
        [InlineData("Setting.Sett_SelL_Op_Slider_Lb", "Opacity")]
        [InlineData("Title.findBt", "Find")]
        [InlineData("ContactList.GPSAvail", "GPS")]
        [InlineData("Title.Start_Location_Refresh", "Start Location Refresh")]
        [InlineData("Setting.id_rbtn_RadiusInKms", "Kilometers")]
        public void MapPageGetsItsLabelsAndTooltipsAsWords(string key, string text)
        {
            // "map texts" is a |-joined list of key=value pairs, and Single requires each key to
            // occur exactly once.
            Assert.Equal(text, _session.Step("map texts").Split('|').Select(t => t.Split('=')).Single(t => t[0] == key)[1]);
            Assert.Equal("Transparent,White,Lavender Blush,Alice Blue,White Smoke", _session.Step("map colours"));
        }

        [Theory]
        [InlineData("cmbxIPATone", "Standard,Chime,None")]
        [InlineData("cmbxMissCallTone", "Standard,Chime,None")]
        [InlineData("cboReportFormat", "Excel")]
        [InlineData("cboScheduledReportType", "All,Alerts,Call,Audit,Location")]
        [InlineData("cmbxRecordedFileType", "WAV,AMR")]
        [InlineData("cmbxAutoRecording", "Disabled,Enabled")]
        [InlineData("lblIPATone", "IPA Tone")]
        [InlineData("lblMissCallTone", "Missed Call Tone")]
        [InlineData("lblScheduledReportType", "Report Type")]
        [InlineData("linkLabelBackupFolder", "Open Backup Folder")]
        [InlineData("lblOnDemandInterval", "Frequency (hh:mm:ss)")]
        [InlineData("btnApply", "Apply the changes made on this tab")]
        [InlineData("btnReset", "Undo the changes not yet applied on this tab")]
        [InlineData("btnResetToDefault", "Restore the default settings of this tab")]
        public void SettingsPageShowsItsDropDownItemsLabelsAndTooltipsAsWords(string control, string text)
        {
            Assert.Equal(text, _session.Step("settings " + control));
        }

        [Fact]
        public void ConsoleLogsInAgainAfterTheServerIsStoppedAndStartedAndTheNextPresenceChangeReachesIt()
        {
            Assert.Contains("reconnected", _session.Steps);
            // These requests must show in the restarted server's output, which proves the console
            // logged in again by itself.
            Assert.Contains("<- login_req", _session.RestartedServerLog);
            Assert.Contains("<- presence_req", _session.RestartedServerLog);
            Assert.Equal(_session.Text("txtGenericPresenceStatusDND"), _session.Step("presence after restart"));
        }

        [Fact]
        public void TalkGroupScanModeIsTurnedOnAndOffThroughTheEngineAndTheServer()
        {
            Assert.Equal(_session.Text("txtTGScModeOff"), _session.Step("tgsc off"));
            Assert.Equal(_session.Text("txtTGScModeOn"), _session.Step("tgsc on"));
            Assert.Equal(_session.Text("txtTGScModeOff"), _session.Step("tgsc off again"));
            // Exactly two set_tgsc_mode_req lines are expected, one for turning scan mode on and
            // one for turning it off again.
            Assert.Equal(2, _session.ServerLog.Split('\n').Count(l => l.StartsWith("<- set_tgsc_mode_req")));
        }
    }
}
