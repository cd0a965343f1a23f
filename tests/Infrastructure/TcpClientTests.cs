/*
 * Tests the TCP client module against a local TcpListener: each fact runs a static Job method in a
 * fresh application domain through ModuleQueues.RunIsolated and asserts that no failure text came
 * back. A job builds a module loader from Peer proxies (settings, a heartbeat and a UI that
 * collects posted CUIEvents) and starts the client outside xunit's synchronization context. It
 * then calls ZMQInitialization, InitilaizeTCPInterface and AssignCDEWrapperAddress in that order
 * before connecting. Each job checks connection events on the UI, frames sent through the Tcp
 * queue reaching the socket, and frames from the socket arriving on the engine queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DBLayerDLL;
using Dispatcher_Queue;
using DispatcherShared;
using DravaVel;
using ModuleLoader;
using TCPClient;
using Xunit;

namespace Dispatcher.Tests.Infrastructure
{
    public class TcpClientTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick a free port; the listener is stopped at once so
        /// that the first job starts with nobody listening on it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Read may return fewer bytes than asked, so it loops until count bytes are in; e.g. the
        /// 33-byte request may arrive as 20 and then 13 bytes. A read of 0 means the peer closed,
        /// and fails the test.
        /// </summary>
        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                Assert.True(n > 0, "peer closed early");
                read += n;
            }
            return buffer;
        }

        [Fact]
        public void LinkSurvivesFailedConnectThenCarriesFramesBothWaysAndComesBackAfterEachServerClose()
        {
            // RunIsolated returns null when the job passed, or the job's exception text, which
            // Assert.Null then shows.
            Assert.Null(ModuleQueues.RunIsolated(typeof(TcpClientTests), nameof(LinkSurvivesFailedConnectThenCarriesFramesBothWaysAndComesBackAfterEachServerCloseJob)));
        }

        /// <summary>
        /// Public and static because Isolated finds it by name and invokes it with no instance and
        /// no arguments.
        /// </summary>
        public static void LinkSurvivesFailedConnectThenCarriesFramesBothWaysAndComesBackAfterEachServerCloseJob()
        {
            BlockingCollection<CUIEvent> uiEvents = new BlockingCollection<CUIEvent>();
            IModuleLoader loader = Loader(uiEvents);
            Disp_QueueWrapper engine = ModuleQueues.Engine;
            int port = FreePort();

            // Started through ModuleQueues.Start so that the module's background workers are not
            // tied to xunit's context.
            ITCPClientInterface tcp = ModuleQueues.Start(CTCPClient.GetTCPInterface);
            tcp.ZMQInitialization();
            // 0 is the return value the test takes as a successful initialization.
            Assert.Equal(0, ModuleQueues.Start(() => tcp.InitilaizeTCPInterface(loader)));
            tcp.AssignCDEWrapperAddress("tcp://127.0.0.1:" + port);

            // Nobody listens yet: the retries give up and the UI hears 408.
            Assert.False(tcp.ConnectToServer());
            // With no listener, the retries end in one UI event: connected-to-server with code
            // 408.
            tcp.TryReconnectingToServer();
            CUIEvent failed;
            Assert.True(uiEvents.TryTake(out failed, 10000));
            Assert.Equal(UINotificationEvent.MSG_EVENT_CONNECTED_TO_SERVER, failed.m_nEvent);
            Assert.Equal("408", failed.m_strCode);

            // The server comes up and the UI retries: the same receiver thread carries on.
            TcpListener server = new TcpListener(IPAddress.Loopback, port);
            // The listener comes up on the same port the client was given.
            server.Start();
            tcp.TryReconnectingToServer();
            // Blocks until the client's reconnection arrives.
            using (TcpClient peer = server.AcceptTcpClient())
            {
                NetworkStream stream = peer.GetStream();
                CUIEvent connected;
                Assert.True(uiEvents.TryTake(out connected, 10000));
                // The same event kind now reports 200.
                Assert.Equal("200", connected.m_strCode);

                // 33 bytes: 13 leading characters, then the XML text.
                byte[] request = Encoding.UTF8.GetBytes("0123456789abc<kn_poc_dispatcher/>");
                Disp_QueueMessage outgoing = new Disp_QueueMessage();
                // Wrapped as a LOGIN transport message with transaction ID 5 and sent through a
                // new Tcp-queue sender; ReadExactly checks that the socket carries the bytes
                // unchanged.
                outgoing.QueueMessageFormat.Body = new CTransportlayerMessage { m_byteTransportContent = request, m_nTransactionID = 5, m_nTask = Command.LOGIN };
                new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeTcp)).SendMessage(outgoing);
                Assert.Equal(request, ReadExactly(stream, request.Length));

                // A server frame: 13-byte header, payload size big-endian at bytes 9-12, sent in two
                // pieces.
                string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><kn_poc_dispatcher version=\"1.0\"><header><msg-type>login_resp</msg-type><txn-id>5</txn-id></header></kn_poc_dispatcher>";
                byte[] payload = Encoding.UTF8.GetBytes(xml);
                byte[] header = new byte[13];
                // Big-endian length in bytes 9 to 12, matching PAYLOADSIZEPOSITION 9 and
                // TOTALTLVSIZE 13 in Loader; e.g. a 300-byte payload gives 0, 0, 1, 44. Bytes 0 to
                // 8 stay zero.
                header[9] = (byte)(payload.Length >> 24);
                header[10] = (byte)(payload.Length >> 16);
                header[11] = (byte)(payload.Length >> 8);
                header[12] = (byte)payload.Length;
                // Six header bytes, a flush and a 300 ms pause, then the remaining seven, so the
                // client must assemble a header that is split across reads.
                stream.Write(header, 0, 6);
                stream.Flush();
                Thread.Sleep(300);
                stream.Write(header, 6, 7);
                stream.Write(payload, 0, payload.Length);

                Disp_QueueMessage received = ModuleQueues.Receive(engine, 10000);
                Assert.NotNull(received);
                // The login_resp frame reaches the engine queue as CMD_STARTUP_LOGIN_RESP, with
                // the whole XML payload as the message and the header removed.
                Assert.Equal((int)Command.CMD_STARTUP_LOGIN_RESP, received.QueueMessageFormat.AppSpecific);
                Assert.Equal(xml, ((CEngineLayerMessage)received.QueueMessageFormat.Body).m_strMessage);
            }

            // The server closes the link, is down a while and comes back, again and again: each
            // time the client finds the link lost and connects anew.
            for (int i = 0; i < 4; i++)
            {
                // Stopping the listener for 500 ms and then restarting it; the connection accepted
                // in the previous round was closed, so the client must notice and reconnect.
                server.Stop();
                Thread.Sleep(500);
                server.Start();
                System.Threading.Tasks.Task<TcpClient> accepted = server.AcceptTcpClientAsync();
                // Waits up to 10 s for the reconnection; the round number goes into the failure
                // text.
                Assert.True(accepted.Wait(10000), "no reconnect after close " + i);
                CUIEvent reconnected;
                Assert.True(uiEvents.TryTake(out reconnected, 10000));
                Assert.Equal("200", reconnected.m_strCode);
                // Closing this connection triggers the next round's reconnection.
                accepted.Result.Close();
            }
            server.Stop();
        }

        /// <summary>The module loader the TCP client is started with: its settings, and a UI that collects what it is told.</summary>
        private static IModuleLoader Loader(BlockingCollection<CUIEvent> uiEvents)
        {
            // Only postNotification calls are collected; every other UI call returns null.
            IUIInterface ui = Peer<IUIInterface>.Create((name, args) => { if (name == "postNotification") uiEvents.Add((CUIEvent)args[0]); return null; });
            IHBInterface heartBeat = Peer<IHBInterface>.Create((name, args) => null);
            // GetParamValue is looked up in the dictionary, so a parameter name missing from it
            // throws KeyNotFoundException; all other calls return null.
            IDBlayerInterafce settings = Peer<IDBlayerInterafce>.Settings(new Dictionary<string, string>
            {
                { "HEARTBEATPINGSEC", "4" }, { "TOTALTLVSIZE", "13" }, { "PAYLOADSIZEPOSITION", "9" },
                { "RECONNECTIONINTERVAL", "200" }, { "CONNECTIONREATTEMPTS", "5" }
            });
            // Answers the three getters the client asks for by name, and null for everything else.
            return Peer<IModuleLoader>.Create((name, args) =>
                name == "GetDBInterface" ? settings : name == "GetHeartBeatInterface" ? heartBeat : name == "GetUIInterface" ? (object)ui : null);
        }

        /// <summary>
        /// Builds a whole frame in the same layout as the header written by hand above: 13 header
        /// bytes with the big-endian length at 9 to 12, then the payload.
        /// </summary>
        private static byte[] Frame(string xml)
        {
            byte[] payload = Encoding.UTF8.GetBytes(xml);
            byte[] frame = new byte[13 + payload.Length];
            frame[9] = (byte)(payload.Length >> 24);
            frame[10] = (byte)(payload.Length >> 16);
            frame[11] = (byte)(payload.Length >> 8);
            frame[12] = (byte)payload.Length;
            Buffer.BlockCopy(payload, 0, frame, 13, payload.Length);
            return frame;
        }

        [Fact]
        public void LinkIsDroppedAndMadeAnewWhenAFrameBreaksOffMidway()
        {
            Assert.Null(ModuleQueues.RunIsolated(typeof(TcpClientTests), nameof(LinkIsDroppedAndMadeAnewWhenAFrameBreaksOffMidwayJob)));
        }

        public static void LinkIsDroppedAndMadeAnewWhenAFrameBreaksOffMidwayJob()
        {
            BlockingCollection<CUIEvent> uiEvents = new BlockingCollection<CUIEvent>();
            IModuleLoader loader = Loader(uiEvents);
            Disp_QueueWrapper engine = ModuleQueues.Engine;
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // A static setting changed here stays in this job's own application domain and does
            // not reach other tests.
            TimerValue.nMilliSecHeartBeatPing = 1000;

            ITCPClientInterface tcp = ModuleQueues.Start(CTCPClient.GetTCPInterface);
            tcp.ZMQInitialization();
            Assert.Equal(0, ModuleQueues.Start(() => tcp.InitilaizeTCPInterface(loader)));
            tcp.AssignCDEWrapperAddress("tcp://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
            // The listener is already up, so the first connect succeeds.
            Assert.True(tcp.ConnectToServer());

            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><kn_poc_dispatcher version=\"1.0\"><header><msg-type>login_resp</msg-type><txn-id>5</txn-id></header></kn_poc_dispatcher>";
            byte[] frame = Frame(xml);
            // The server sends a header and part of its payload, then closes, resets, or stalls past
            // the read time-out. Each time the client drops that link and connects anew, and the
            // next whole frame arrives.
            for (int i = 0; i < 4; i++)
            {
                // Round 0 accepts the connection made by ConnectToServer; later rounds accept the
                // client's reconnection after the break.
                System.Threading.Tasks.Task<TcpClient> accepted = server.AcceptTcpClientAsync();
                Assert.True(accepted.Wait(10000), "no connect before break " + i);
                CUIEvent connected;
                Assert.True(uiEvents.TryTake(out connected, 10000));
                Assert.Equal("200", connected.m_strCode);
                using (TcpClient peer = accepted.Result)
                {
                    NetworkStream stream = peer.GetStream();
                    // A whole frame must first arrive intact on the engine queue.
                    stream.Write(frame, 0, frame.Length);
                    Disp_QueueMessage received = ModuleQueues.Receive(engine, 10000);
                    Assert.NotNull(received);
                    Assert.Equal(xml, ((CEngineLayerMessage)received.QueueMessageFormat.Body).m_strMessage);

                    // 30 bytes are the 13-byte header plus 17 bytes of payload, leaving the frame
                    // cut off.
                    stream.Write(frame, 0, 30);
                    // Gives the client time to read the partial frame before the break.
                    Thread.Sleep(200);
                    if (i == 1)
                    {
                        // A zero linger time makes the close at the end of the using block send a
                        // reset; rounds 0 and 3 close normally.
                        peer.LingerState = new LingerOption(true, 0);
                    }
                    else if (i == 2)
                    {
                        // The client gives the stalled link up and closes it.
                        stream.ReadTimeout = 10000;
                        // Round 2 keeps the link open until the client closes it, which Read
                        // reports as 0; the 10 s time-out bounds the wait.
                        Assert.Equal(0, stream.Read(new byte[1], 0, 1));
                    }
                }
            }
            server.Stop();
        }

        [Fact]
        public void SenderKeepsSendingAfterAFailureBeforeTheModulesWereInitialized()
        {
            Assert.Null(ModuleQueues.RunIsolated(typeof(TcpClientTests), nameof(SenderKeepsSendingAfterAFailureBeforeTheModulesWereInitializedJob)));
        }

        public static void SenderKeepsSendingAfterAFailureBeforeTheModulesWereInitializedJob()
        {
            IModuleLoader loader = Loader(new BlockingCollection<CUIEvent>());
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // The sender is created before the client module exists, and the same sender is used
            // for both sends.
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.eQueueTypeTcp));
            Func<byte[], Disp_QueueMessage> message = bytes => new Disp_QueueMessage { QueueMessageFormat = { Body = new CTransportlayerMessage { m_byteTransportContent = bytes, m_nTask = Command.LOGIN } } };

            // A message reaches the sender before the modules are initialized: it can't be sent
            // (no link, no receiver to tell the UI), and the failure can't be logged yet.
            ITCPClientInterface tcp = ModuleQueues.Start(CTCPClient.GetTCPInterface);
            // The early message has neither a link nor an initialized module to report to.
            sender.SendMessage(message(Encoding.UTF8.GetBytes("early")));
            // Gives the sender thread time to take up the early message and fail it before
            // initialization starts.
            Thread.Sleep(1000);

            tcp.ZMQInitialization();
            Assert.Equal(0, ModuleQueues.Start(() => tcp.InitilaizeTCPInterface(loader)));
            tcp.AssignCDEWrapperAddress("tcp://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
            Assert.True(tcp.ConnectToServer());
            using (TcpClient peer = server.AcceptTcpClient())
            {
                byte[] request = Encoding.UTF8.GetBytes("0123456789abc<kn_poc_dispatcher/>");
                sender.SendMessage(message(request));
                // With a 10 s time-out, a sender that stopped after the early failure makes
                // ReadExactly throw instead of hanging.
                peer.GetStream().ReadTimeout = 10000;
                // The later message must arrive whole, which shows the sender still works after
                // the early failure.
                Assert.Equal(request, ReadExactly(peer.GetStream(), request.Length));
            }
            server.Stop();
        }
    }
}
