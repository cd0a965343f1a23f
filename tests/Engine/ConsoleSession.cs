using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Dispatcher.Tests.Db;
using Dispatcher_Queue;
using DispatcherShared;
using DravaVel;
using ModuleLoader;

namespace Dispatcher.Tests.Engine
{
    /// <summary>
    /// The console's modules wired by ModuleLoader's CModuleLoader (engine, TCP, DB, timer, heartbeat, logger,
    /// HTTP layers), run in an AppDomain of their own because every module is a singleton on
    /// process-wide queue addresses. The UI is the test: it posts the commands DispatcherMainUI
    /// posts to the engine queue and records the events the engine raises.
    /// </summary>
    public sealed class ConsoleSession : MarshalByRefObject
    {
        private readonly BlockingCollection<CUIEvent> _events = new BlockingCollection<CUIEvent>();
        private IModuleLoader _loader;
        private Disp_QueueWrapper _engineQueue;

        public void Start(string connectionString, int pttPort)
        {
            DBLayerConstantValue.m_strConnectionString = connectionString;
            IUIInterface ui = (IUIInterface)new RecordingUI(_events).GetTransparentProxy();
            _loader = CModuleLoader.GetModuleLoader();
            _loader.LoadLogger();
            if (_loader.LoadModules() != 0 || _loader.InitializeModuleLoader(ui) != 0)
            {
                throw new InvalidOperationException("modules failed to load");
            }
            ResourceManagerExt resources = new ResourceManagerExt(SharedProperties.DefaultResourceFile);
            _loader.StartProcessing(resources);
            _loader.PopulateAuditDetails(resources);
            _engineQueue = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.CDE_ENGINE), false);
            _loader.GetTCPInterface().AssignCDEWrapperAddress("tcp://127.0.0.1:" + pttPort);
            if (!_loader.GetTCPInterface().ConnectToServer())
            {
                throw new InvalidOperationException("no connection to the PTT server side");
            }
        }

        /// <summary>
        /// What the UI sends: the command in AppSpecific, a CEngineLayerMessage in the body.
        /// </summary>
        public void Post(Command command, CEngineLayerMessage message)
        {
            Disp_QueueMessage queueMessage = new Disp_QueueMessage();
            queueMessage.QueueMessageFormat.Label = "EngineNotification";
            queueMessage.QueueMessageFormat.AppSpecific = (int)command;
            queueMessage.QueueMessageFormat.Body = message;
            _engineQueue.SendMessage(queueMessage);
        }

        public void Post(Command command, string message)
        {
            Post(command, new CEngineLayerMessage { m_strMessage = message });
        }

        /// <summary>
        /// The next event of that kind with one of the codes (any code when none are given); null
        /// when none comes within 15 s. Events met on the way are dropped.
        /// </summary>
        public CUIEvent WaitFor(UINotificationEvent kind, params string[] codes)
        {
            Stopwatch watch = Stopwatch.StartNew();
            CUIEvent uiEvent;
            while (_events.TryTake(out uiEvent, Math.Max(0, 15000 - (int)watch.ElapsedMilliseconds)))
            {
                if (uiEvent.m_nEvent == kind && (codes.Length == 0 || Array.IndexOf(codes, uiEvent.m_strCode) >= 0))
                {
                    return uiEvent;
                }
            }
            return null;
        }

        public System.Collections.ArrayList MembersOf(string groupID)
        {
            return _loader.GetDBInterface().GetGroupMembersUri(groupID);
        }

        /// <summary>
        /// A server group's name as the DB layer holds it.
        /// </summary>
        public string GroupName(string groupID)
        {
            return _loader.GetDBInterface().GetGroupName(groupID);
        }

        /// <summary>
        /// Records postNotification; the other UI members the modules call answer with defaults.
        /// </summary>
        private sealed class RecordingUI : RealProxy
        {
            private readonly BlockingCollection<CUIEvent> _events;

            public RecordingUI(BlockingCollection<CUIEvent> events) : base(typeof(IUIInterface))
            {
                _events = events;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                if (call.MethodName == "postNotification")
                {
                    _events.Add((CUIEvent)call.Args[0]);
                }
                object result = returnType == typeof(void) || !returnType.IsValueType ? null : Activator.CreateInstance(returnType);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }

    /// <summary>
    /// A private PostgreSQL with the product schema, the PTT server and cell-location stand-ins
    /// (started as their programs), and a ConsoleSession in its own AppDomain.
    /// </summary>
    public sealed class ConsoleFixture : IDisposable
    {
        public readonly PrivatePostgres Db = new PrivatePostgres();
        public readonly ConsoleSession Session;
        private readonly Process _pttServer;
        private readonly Process _cellService;
        private readonly AppDomain _domain;
        private readonly BlockingCollection<string> _pttAnswers = new BlockingCollection<string>();
        private readonly string _pttData = Path.Combine(Path.GetTempPath(), "cdewrapper-" + Guid.NewGuid().ToString("N") + ".xml");

        public ConsoleFixture()
        {
            int pttPort = FreePort();
            // The server's data with one active scan list (talk-group scan) holding Depot.
            File.WriteAllText(_pttData, File.ReadAllText(Path.Combine(PrivatePostgres.Bin, "CDEWrapperData.xml")).Replace("</cdewrapper>", "<tgsc-list id=\"1\" active=\"1\" groups=\"1002:1\" /></cdewrapper>"));
            _pttServer = StartProgram("CDEWrapper.exe", "--port=" + pttPort + " --control-port=0 --data=" + _pttData, _pttAnswers);
            _cellService = StartProgram("CellLocationService.exe", "", new BlockingCollection<string>());
            _domain = AppDomain.CreateDomain("console", null, new AppDomainSetup { ApplicationBase = PrivatePostgres.Bin });
            Session = (ConsoleSession)_domain.CreateInstanceAndUnwrap(typeof(ConsoleSession).Assembly.FullName, typeof(ConsoleSession).FullName);
            Session.Start(Db.ConnectionString, pttPort);
        }

        /// <summary>
        /// A server-side event for the PTT stand-in (its line commands); returns its answer line.
        /// </summary>
        public string Server(string command)
        {
            _pttServer.StandardInput.WriteLine(command);
            string line = null;
            while (_pttAnswers.TryTake(out line, 10000) && (line.StartsWith("<-") || line.StartsWith("->") || line.StartsWith(" ")))
            {
            }
            return line;
        }

        /// <summary>
        /// Starts a stand-in and waits for its "listening" line; its other output lines (message
        /// traces, command answers) go to the given collection.
        /// </summary>
        private static Process StartProgram(string program, string args, BlockingCollection<string> lines)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", program + " " + args)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = PrivatePostgres.Bin
            };
            Process process = Process.Start(info);
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            string first;
            if (!lines.TryTake(out first, 20000) || !first.Contains("listening"))
            {
                throw new InvalidOperationException(program + " did not start: " + first);
            }
            return process;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            foreach (Process process in new[] { _pttServer, _cellService })
            {
                process.Kill();
                process.Dispose();
            }
            File.Delete(_pttData);
            Db.Dispose();
        }
    }
}
