using Dispatcher.Exception;
using Dispatcher_Queue;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.Shared
{
    public class ExceptionManagerTests
    {
        [Fact]
        public void PostToAppLauncherCarriesCodeToLauncherQueue()
        {
            Disp_QueueInitializationMessageFormat format = new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeAppLauncher);
            Disp_QueueWrapper launcher = new Disp_QueueWrapper(format, true);
            // As DispatcherUI does with its args[0] (DispatcherUI's DispatcherMainUI.cs).
            ExceptionManager.Instance.ApplauncherAddress = format.Address;
            // The address has to be set before InitializeZMQ. ExceptionManager is one instance for
            // the whole test process.
            ExceptionManager.Instance.InitializeZMQ();

            ExceptionManager.Instance.PostToAppLauncher("T-17", 505, "logs.zip");

            // Waits up to 10 s; null means nothing arrived.
            Disp_QueueMessage received = launcher.ReceieveMessage(10000);
            Assert.NotNull(received);
            Assert.Equal(QueueType.eQueueTypeUI, received.Source);
            Assert.Equal("T-17", received.QueueMessageFormat.Label);
            Assert.Equal(505, received.QueueMessageFormat.AppSpecific);
            Assert.Equal("logs.zip", received.QueueMessageFormat.Body);
        }
    }
}
