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
    /// One operator session on the console's contacts/groups, call control and alerts panels,
    /// behind the activation check (PanelsDriver.cs, compiled and run with mono under Xvfb): the
    /// shipped database on a cluster of the tests' own, a folder mirroring bin/ whose
    /// DispatcherLocal.config points there, and a PTT server stand-in of its own with its control
    /// port. Each test checks one job in the session's STEP lines.
    /// </summary>
    public sealed class PanelsSession : IDisposable
    {
        private readonly PrivatePostgres _postgres = new PrivatePostgres();
        private readonly Process _server;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dispatcher-panels-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Steps = new List<string>();
        private readonly XDocument _strings;

        public PanelsSession()
        {
            Assert.Equal(0, _postgres.FirstExitCode);
            // Two local groups (with their members) of the operator's, before the one the session creates.
            _postgres.Scalar("INSERT INTO \"LocalGroup\" VALUES (1, 'Alpha', 1, 1), (2, 'Bravo', 1, 1); INSERT INTO \"LocalGroupMembers\" VALUES (1, '919900000001', 'Alice Patrol'), (1, '919900000002', 'Bob Rescue'), (2, '919900000001', 'Alice Patrol'), (2, '919900000003', 'Carol Depot')");
            CopyFolder(PrivatePostgres.Bin, Folder);
            File.WriteAllText(Path.Combine(Folder, "DispatcherLocal.config"), File.ReadAllText(Path.Combine(PrivatePostgres.Bin, "DispatcherLocal.config")).Replace("\"5432\"", "\"" + _postgres.Port + "\""));
            _strings = XDocument.Load(Path.Combine(Folder, "Resources", "Resources-en-US.xml"));

            string driver = Path.Combine(Folder, "PanelsDriver.exe");
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll",
                Path.Combine(Folder, "DispatcherUI.exe"), Path.Combine(Folder, "CommonInterfaceInfrastructure.dll"), Path.Combine(Folder, "WeifenLuo.WinFormsUI.Docking.dll") }, driver);
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, Path.Combine(PrivatePostgres.Bin, "UI", "PanelsDriver.cs"), Path.Combine(PrivatePostgres.Bin, "UI", "SubscriptionRelay.cs"));
            Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));

            int pttPort = FreePort(), controlPort = FreePort();
            _server = Start("CDEWrapper.exe", "d --port=" + pttPort + " --control-port=" + controlPort);
            _server.StandardOutput.ReadLine();
            using (Process session = Start(driver, pttPort + " " + controlPort))
            // The driver ends a step that waits too long itself; this is for a console that hangs.
            using (new Timer(_ => { try { session.Kill(); } catch (InvalidOperationException) { } }, null, 600000, Timeout.Infinite))
            {
                string line;
                while ((line = session.StandardOutput.ReadLine()) != null)
                {
                    if (line.StartsWith("STEP "))
                    {
                        Steps.Add(line.Substring(5));
                    }
                }
                session.WaitForExit();
            }
        }

        /// <summary>The text the console's strings file gives a key.</summary>
        public string Text(string key)
        {
            return _strings.Root.Elements("data").Single(d => (string)d.Attribute("name") == key).Element("value").Value;
        }

        /// <summary>The rest of the first STEP line that starts with `prefix` and a space.</summary>
        public string Step(string prefix)
        {
            string line = Steps.FirstOrDefault(s => s.StartsWith(prefix + " "));
            Assert.True(line != null, "no step '" + prefix + "' in:" + Environment.NewLine + string.Join(Environment.NewLine, Steps));
            return line.Substring(prefix.Length + 1);
        }

        private Process Start(string exe, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(Folder, exe) + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Folder
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        private static int FreePort()
        {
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
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            _postgres.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class PanelsTests : IClassFixture<PanelsSession>
    {
        private readonly PanelsSession _session;

        public PanelsTests(PanelsSession session)
        {
            _session = session;
        }

        [Fact]
        public void ContactsAndGroupsPanelListsTheServersUsersAndGroupsWithPresence()
        {
            Assert.Equal("Alice Patrol/AVAILABLE, Bob Rescue/AVAILABLE, Carol Depot/OFFLINE", _session.Step("contacts"));
            Assert.Equal("True", _session.Step("screen contacts panel shown"));
            Assert.Equal("Depot, Patrol", _session.Step("groups"));
            Assert.Equal("Alice Patrol, Bob Rescue, Carol Depot", _session.Step("group members"));
            Assert.Equal("All Units", _session.Step("broadcast groups"));
            Assert.Equal("Alice Patrol/AVAILABLE, Bob Rescue/DND, Carol Depot/OFFLINE", _session.Step("presence"));
        }

        [Fact]
        public void SearchShowsTheMatchingContactsOnly()
        {
            Assert.Equal("Bob Rescue", _session.Step("search bob"));
        }

        [Fact]
        public void CallWithNothingSelectedGivesTheCodesMessage()
        {
            Assert.Equal(_session.Text("txtMakeCall_EmptyContactSelection_mBox"), _session.Step("message nothing selected:"));
        }

        [Theory]
        [InlineData("one-to-one", "txtGenericCallTypeOneToOneCall", "None", "Alice Patrol")]
        [InlineData("group", "txtGenericCallTypePrearrangedGroupCall", "Patrol", "Alice Patrol,Bob Rescue,Carol Depot")]
        [InlineData("ad hoc", "txtGenericCallTypeAdhocCall", "Night Shift", "Alice Patrol,Bob Rescue")]
        [InlineData("broadcast", "txtBroadcastGroup", "All Units", "")]
        public void CallIsReadiedPlacedTalkedOnAndEndedInCallControl(string call, string typeKey, string group, string participants)
        {
            Assert.StartsWith(_session.Text("txtReadyStateMessage") + " ", _session.Step(call + " ready:"));
            Assert.EndsWith(" | " + group + " | " + participants, _session.Step(call + " ready:"));
            Assert.Equal(_session.Text("frmCallControlCallType") + " " + _session.Text(typeKey) + " (" + _session.Text("txtGenericDirectionOutgoing") + ") | " + group + " | " + participants,
                _session.Step(call + " connected:"));
            Assert.Equal("talker Dispatcher One", _session.Step(call + " floor taken:"));
            Assert.Equal("talker " + _session.Text("txtGenericNone"), _session.Step(call + " floor released:"));
            Assert.StartsWith(_session.Text("txtReadyStateMessage") + " ", _session.Step(call + " ended:"));
        }

        [Fact]
        public void LocalGroupIsCreatedWithTwoContactsChangedAndRenamedAndTheSecondOfThreeIsDeleted()
        {
            Assert.Equal("True", _session.Step("right-click opens contextMenuStripAddAdhocGroups"));
            Assert.Equal(_session.Text("txtCreateAdhcGroupFormName") + " | Alice Patrol, Bob Rescue", _session.Step("local group create dialog"));
            Assert.Equal(_session.Text("txtLocalGrpSuccessfullyCreated"), _session.Step("message local group created:"));
            Assert.Equal("Alpha, Bravo, Night Shift", _session.Step("local groups"));
            Assert.Equal("Alice Patrol, Bob Rescue", _session.Step("local group members"));
            Assert.Equal(_session.Text("txtAdhcGroupFormNameAddMembrs") + " | Carol Depot", _session.Step("local group add dialog"));
            Assert.Equal(_session.Text("txtLocalGrpSuccessFullyUpdated"), _session.Step("message local group members added:"));
            Assert.Equal("Alice Patrol, Bob Rescue, Carol Depot", _session.Step("local group members after add"));
            Assert.Equal(_session.Text("txtLocalGrpSuccessFullyUpdated"), _session.Step("message local group members removed:"));
            Assert.Equal("Alice Patrol, Bob Rescue", _session.Step("local group members after remove"));
            Assert.Equal("True", _session.Step("right-click opens cntxMenuDeleteAdhocGroups"));
            Assert.Equal(_session.Text("txtLocalGrpSuccessFullyRenamed"), _session.Step("message local group renamed:"));
            Assert.Equal("Alpha, Bravo, Late Shift", _session.Step("local groups after rename"));
            Assert.Equal(string.Format(_session.Text("txtDeleteLocalGroupConfirm"), "Bravo"), _session.Step("message delete local group:"));
            Assert.Equal("Alpha, Late Shift", _session.Step("local groups after delete"));
        }

        [Fact]
        public void IpaIsSentToTheSelectedContact()
        {
            Assert.Equal(_session.Text("txtTaskNotifierOutGoingIPA") + ": " + _session.Text("txtTaskNotifierOutGoingIPAName") + "Alice Patrol " + _session.Text("txtTaskNotifierOutGoingIPAStatusSuccess"),
                _session.Step("ipa sent"));
        }

        [Fact]
        public void IpaAndMissedCallFromTheServerAppearInAlertsWithTheirTextsAndTones()
        {
            // Newest first: name / type / status, as the row's tooltips read.
            string ipa = "Bob Rescue/" + _session.Text("txtGenericAlertTypeIpaAlert") + "/" + _session.Text("txtGenericAlertActionStatusUnattended");
            Assert.Equal(ipa + " tone ipa_set.wav", _session.Steps.First(s => s.StartsWith("alerts ")).Substring(7));
            Assert.Equal("Alice Patrol/" + _session.Text("txtGenericAlertTypeOneToOneMissedCallAlert") + "/" + _session.Text("txtGenericAlertActionStatusUnattended") + ", " + ipa + " tone mca_set.wav",
                _session.Steps.Last(s => s.StartsWith("alerts ") && s.Contains(" tone ")).Substring(7));
        }

        [Fact]
        public void MissedCallIsCalledBackAndIpaClearedFromTheAlertsMenu()
        {
            Assert.StartsWith(_session.Text("txtReadyStateMessage") + " " + _session.Text("txtGenericCallTypeOneToOneCall"), _session.Step("call back ready:"));
            Assert.EndsWith(" | Alice Patrol", _session.Step("call back ready:"));
            Assert.StartsWith("Alice Patrol/" + _session.Text("txtGenericAlertTypeOneToOneMissedCallAlert") + "/", _session.Step("alerts after completed"));
        }

        [Fact]
        public void IncomingCallShowsTheCallerAndTheOperatorTakesAndReleasesTheFloor()
        {
            Assert.Equal(_session.Text("frmCallControlCallType") + " " + _session.Text("txtGenericCallTypeOneToOneCall") + " (" + _session.Text("txtGenericDirectionIncoming") + ") | talker Bob Rescue | Bob Rescue",
                _session.Step("incoming:"));
            Assert.Equal("talker Dispatcher One", _session.Step("incoming floor taken:"));
            Assert.Equal("talker " + _session.Text("txtGenericNone"), _session.Step("incoming floor released:"));
            Assert.StartsWith(_session.Text("txtReadyStateMessage") + " ", _session.Step("incoming ended:"));
        }

        [Fact]
        public void ProgressNotificationShownAsADialogIsClosedByOKClick()
        {
            Assert.Equal("OK False", _session.Step("progress notification closed"));
        }

        [Fact]
        public void SessionEndsWithoutErrorWindows()
        {
            Assert.Contains("done", _session.Steps);
            Assert.DoesNotContain(_session.Steps, s => s.StartsWith("exception"));
        }
    }
}
