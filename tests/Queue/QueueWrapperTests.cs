using System;
using Dispatcher_Queue;
using DispatcherShared;
using Xunit;

namespace Dispatcher.Tests.Queue
{
    public class QueueWrapperTests
    {
        private static Disp_QueueMessage Message(int appSpecific, string body)
        {
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.AppSpecific = appSpecific;
            message.QueueMessageFormat.Body = body;
            return message;
        }

        [Fact]
        public void InProcessMessageReachesReceiverUnderAliasName()
        {
            // 004 receives on TIMER_LAYER, 022 sends on EXTERNALTIMER: one queue.
            Disp_QueueWrapper receiver = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.TIMER_LAYER));
            Disp_QueueWrapper sender = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.EXTERNALTIMER));

            sender.SendMessage(Message(7, "start"));

            Disp_QueueMessage received = receiver.ReceieveMessage(5000);
            Assert.NotNull(received);
            Assert.Equal(7, received.QueueMessageFormat.AppSpecific);
            Assert.Equal("start", received.QueueMessageFormat.Body);
        }
    }
}
