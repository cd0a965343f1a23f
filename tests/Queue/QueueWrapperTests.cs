/*
 * Checks Disp_QueueWrapper: an in-process pair under alias names, a receive that times out, and
 * the launcher's TCP-addressed queue taking messages from another process and from a sender given
 * its address. It also checks how queue names map to addresses, which body types survive the IPC
 * path, and that an IPC sender with no address throws. LauncherReceiver binds the launcher queue
 * and returns the address it got, which the IPC tests hand to their senders or to the compiled
 * peer process.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Dispatcher_Queue;
using DispatcherShared;
using Microsoft.CSharp;
using Xunit;

namespace Dispatcher.Tests.Queue
{
    public class QueueWrapperTests
    {
        // What a second AppLauncher does (AppLauncher's Program.cs): connect to the running launcher's queue,
        // send AppSpecific 250 with no Source set, and end.
        private const string PeerSource = @"
using Dispatcher_Queue;
using DispatcherShared;
static class QueuePeer
{
    static void Main(string[] args)
    {
        Disp_QueueWrapper queueWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.Send) { Address = args[0] }, true);
        Disp_QueueMessage message = new Disp_QueueMessage();
        message.QueueMessageFormat.AppSpecific = 250;
        message.QueueMessageFormat.Body = ""relaunch"";
        queueWrapper.SendMessage(message);
        queueWrapper.Uninitialize(false);
    }
}";

        /// <summary>
        /// Builds a message from only AppSpecific and Body; Source and Destination are left as the
        /// constructor sets them.
        /// </summary>
        private static Disp_QueueMessage Message(int appSpecific, string body)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.AppSpecific = appSpecific;
            message.QueueMessageFormat.Body = body;
            return message;
        }

        private static Disp_QueueWrapper LauncherReceiver(out string address)
        {
            Disp_QueueInitializationMessageFormat format = new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeAppLauncher);
            Disp_QueueWrapper receiver = new Disp_QueueWrapper(format, true);
            // The address is read from the format after the wrapper has been built on it, and is
            // passed on to the IPC senders.
            address = format.Address;
            return receiver;
        }

        [Fact]
        public void InProcessMessageReachesReceiverUnderAliasName()
        {
            // AuditTimer receives on TIMER_LAYER, ModuleLoader sends on EXTERNALTIMER: one queue.
            Disp_QueueWrapper receiver = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.TIMER_LAYER));
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.EXTERNALTIMER));

            // AppSpecific and Body must arrive unchanged on the aliased receiver.
            sender.SendMessage(Message(7, "start"));

            Disp_QueueMessage received = receiver.ReceieveMessage(5000);
            Assert.NotNull(received);
            Assert.Equal(7, received.QueueMessageFormat.AppSpecific);
            Assert.Equal("start", received.QueueMessageFormat.Body);
        }

        [Fact]
        public void MessageFromAnotherProcessReachesLauncherQueue()
        {
            string address;
            Disp_QueueWrapper receiver = LauncherReceiver(out address);
            // The launcher queue is bound on the loopback address with a TCP port.
            Assert.StartsWith("tcp://127.0.0.1:", address);

            string directory = AppDomain.CurrentDomain.BaseDirectory;
            string peer = Path.Combine(directory, "QueuePeer.exe");
            // QueuePeer.exe is written next to the test assemblies and references the queue and
            // shared DLLs from the same directory.
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", Path.Combine(directory, "DispatcherQueue.dll"), Path.Combine(directory, "DispatcherShared.dll") }, peer);
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, PeerSource);
            // Any compile error fails the test before a process is started.
            Assert.Empty(results.Errors);

            // Runs the peer under mono with the launcher address as its only argument; the path is
            // quoted in case it holds spaces.
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + peer + "\" " + address) { UseShellExecute = false }))
            {
                // Allows up to 60 s, and the peer must exit with code 0.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }

            Disp_QueueMessage received = receiver.ReceieveMessage(10000);
            Assert.NotNull(received);
            // Source comes back as None because the peer never sets it.
            Assert.Equal(QueueType.None, received.Source);
            Assert.Equal(250, received.QueueMessageFormat.AppSpecific);
            Assert.Equal("relaunch", received.QueueMessageFormat.Body);
        }
    
        [Fact]
        public void ReceiveReturnsNullWhenNothingArrivesWithinTimeout()
        {
            Disp_QueueWrapper receiver = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeHttp));
            Stopwatch watch = Stopwatch.StartNew();

            // Nothing is ever sent to the Http queue, so the receive must end empty.
            Assert.Null(receiver.ReceieveMessage(300));
            // The elapsed time is at least 250 ms and below 5 s, a range that allows for timer
            // slack around the 300 ms timeout.
            Assert.InRange(watch.ElapsedMilliseconds, 250, 5000);
        }

        [Fact]
        public void IpcFrameFromDeviceSourceIsHandedOnAsDeviceNotification()
        {
            string address;
            Disp_QueueWrapper receiver = LauncherReceiver(out address);
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.Applauncher) { Address = address }, true);
            Disp_QueueMessage message = Message(504, "upload done");
            // The source is marked as the Nwm queue, which has no queue of its own.
            message.Source = QueueType.eQueueTypeNwm;

            sender.SendMessage(message);

            Disp_QueueMessage received = receiver.ReceieveMessage(10000);
            Assert.NotNull(received);
            Assert.Equal(QueueType.eQueueTypeNwm, received.Source);
            Assert.Equal(QueueType.eQueueTypeAppLauncher, received.Destination);
            // The AppSpecific sent is replaced with eDeviceNotification; Source and the string
            // body are kept, and Destination is set to the launcher queue.
            Assert.Equal((int)Disp_DispatcherMethods.eDeviceNotification, received.QueueMessageFormat.AppSpecific);
            Assert.IsType<string>(received.QueueMessageFormat.Body);
        }
    
        [Fact]
        public void EveryQueueNameHasAnAddressAndSenderAndReceiverNamesShareIt()
        {
            // The four names that map to no queue.
            QueueType[] withoutQueue = { QueueType.None, QueueType.eQueueTypeNwm, QueueType.CDEWrapperInput, QueueType.DispLogSender };
            foreach (QueueType queueType in (QueueType[])Enum.GetValues(typeof(QueueType)))
            {
                string address;
                bool known = Disp_QueueHelper.GetQueueAndAddress(queueType, out address) != null;
                // Passes when exactly one of the two holds: e.g. None has no address and is
                // listed, and a listed name that did resolve to an address would fail.
                Assert.True(known != Array.IndexOf(withoutQueue, queueType) >= 0, queueType.ToString());
            }
            // receiver name, sender name (where each is used)
            QueueType[,] pairs =
            {
                { QueueType.QUEUE_INPUTQUEUE, QueueType.CDE_LOGGER },             // LoggerLayerDLL / DispatcherUI
                { QueueType.AUDITLOGGER_DISPATCHER_QUEUE, QueueType.RequestType }, // LoggerLayer / DispatcherLogBackup
                { QueueType.eQueueTypeGenericEngine, QueueType.FORMAT_XML },       // engine / TCPClient
                { QueueType.FORMAT_NORMAL, QueueType.eQueueTypeTcp },              // TCPClient / engine
                { QueueType.DB_DATA_RECEIVER, QueueType.eQueueTypeDBManager },     // DBLayerDLL / DBLayerDLL
                { QueueType.MODULE_LOADER_QUEUE, QueueType.CDE_APPLAUNCHER },      // ModuleLoader / DispatcherUI
                { QueueType.LogUploadToRLS, QueueType.eQueueTypeUI },              // DispatcherUI / launcher
            };
            // Each receiver name and its sender name must resolve to the same address, or the
            // messages would not meet.
            for (int i = 0; i < pairs.GetLength(0); i++)
            {
                string receiverAddress, senderAddress;
                Disp_QueueHelper.GetQueueAndAddress(pairs[i, 0], out receiverAddress);
                Disp_QueueHelper.GetQueueAndAddress(pairs[i, 1], out senderAddress);
                Assert.Equal(receiverAddress, senderAddress);
            }
            // The two logger names must be distinct enum values.
            Assert.NotEqual((int)QueueType.eQueueTypeLogger, (int)QueueType.AppLauncherLogger);
            // DispatcherUI and DispatcherBackupService run together, each binding its own IPC queue.
            string uiAddress, serviceAddress;
            Disp_QueueHelper.GetQueueAndAddress(QueueType.eQueueTypeUI, out uiAddress);
            Disp_QueueHelper.GetQueueAndAddress(QueueType.eQueueTypeDispatcherService, out serviceAddress);
            // Two names whose processes run side by side need different addresses.
            Assert.NotEqual(uiAddress, serviceAddress);
        }

        [Fact]
        public void IpcReceiverReadsTheMessagesTheModulesSendButNoOtherType()
        {
            string address;
            Disp_QueueWrapper receiver = LauncherReceiver(out address);
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.Applauncher) { Address = address }, true);
            ModuleLoader.CEngineLayerTGSMessage tgs = new ModuleLoader.CEngineLayerTGSMessage { m_arrayTerminatingMDNS = new System.Collections.ArrayList { "tel:100" }, TGScList = new ModuleLoader.TgscList() };
            tgs.TGScList.TGScListMonitoredGroups.Add(new ModuleLoader.CDBMonitorGroupMessage { CDEGroupID = "g1" });
            Disp_QueueMessage message = Message(12, null);
            // A TGS message with a nested list, to check that structured bodies cross the IPC
            // path.
            message.QueueMessageFormat.Body = tgs;

            sender.SendMessage(message);
            Disp_QueueMessage received = receiver.ReceieveMessage(10000);
            Assert.Equal("tel:100", ((ModuleLoader.CEngineLayerTGSMessage)received.QueueMessageFormat.Body).m_arrayTerminatingMDNS[0]);
            // Both the terminating MDN and the nested monitored group arrive intact.
            Assert.Equal("g1", ((ModuleLoader.CEngineLayerTGSMessage)received.QueueMessageFormat.Body).TGScList.TGScListMonitoredGroups[0].CDEGroupID);

            // A body of a type that no module puts on a queue is not read.
            message.QueueMessageFormat.Body = new Version(6, 8);
            sender.SendMessage(message);
            received = receiver.ReceieveMessage(10000);
            Assert.NotNull(received);
            // The message is still delivered, but with a null body.
            Assert.Null(received.QueueMessageFormat.Body);
        }

        [Fact]
        public void IpcSenderWithoutAddressCannotSend()
        {
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.Applauncher), true);

            // With no Address set on the format, SendMessage throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => sender.SendMessage(Message((int)MessageType.LOGOUT, "logout")));
        }
    }
}
