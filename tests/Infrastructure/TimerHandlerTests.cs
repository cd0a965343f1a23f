using System.Collections.Generic;
using AuditTimer;
using CommonInterfaceInfrastructure;
using Dispatcher_Queue;
using DispatcherShared;
using ModuleLoader;
using Xunit;

namespace Dispatcher.Tests.Infrastructure
{
    public class TimerHandlerTests
    {
        private static void PostTimer(Disp_QueueWrapper sender, Command command, TimerMessageType type, bool isGeneric)
        {
            // As ModuleLoader's StartCommandTimer/StartCallAlertTimer post them.
            Disp_QueueMessage message = new Disp_QueueMessage();
            message.QueueMessageFormat.Label = "Timer";
            message.QueueMessageFormat.AppSpecific = 7;
            message.QueueMessageFormat.Body = new TimerMessage { TimerCommand = command, TimerMessageType = type, IsGenericTimeOut = isGeneric };
            sender.SendMessage(message);
        }

        [Fact]
        public void StartedTimerExpiresOnTheEngineQueueAsItsCommandOrAsGenericTimeOut()
        {
            Assert.Null(ModuleQueues.RunIsolated(typeof(TimerHandlerTests), nameof(StartedTimerExpiresOnTheEngineQueueAsItsCommandOrAsGenericTimeOutJob)));
        }

        public static void StartedTimerExpiresOnTheEngineQueueAsItsCommandOrAsGenericTimeOutJob()
        {
            IHBInterface heartBeat = Peer<IHBInterface>.Create((name, args) => null);
            IModuleLoader loader = Peer<IModuleLoader>.Create((name, args) => name == "GetHeartBeatInterface" ? heartBeat : null);
            TimerParams timerParams = new TimerParams();
            // Each command is registered with duration 1.
            timerParams.Timers.Add(new TimerInfo { ExpiryDuration = 1, TimerCommand = Command.CALLALERT_EXPIRY });
            timerParams.Timers.Add(new TimerInfo { ExpiryDuration = 1, TimerCommand = Command.CMD_STARTUP_LOGIN_REQ });
            timerParams.Timers.Add(new TimerInfo { ExpiryDuration = 1, TimerCommand = Command.GPS_EXPIRY });
            Disp_QueueWrapper engine = ModuleQueues.Engine;

            ITimerHandler timerHandler = TimerHandler.GetTimerHandler();
            timerHandler.ZMQInitialize();
            // 0 is the success result expected from the timer handler's initialiser.
            Assert.Equal(0, ModuleQueues.Start(() => timerHandler.Initialize(loader, timerParams)));

            // EXTERNALTIMER is the sender name of the handler's TIMER_LAYER queue.
            Disp_QueueWrapper timerQueue = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.EXTERNALTIMER));
            PostTimer(timerQueue, Command.CALLALERT_EXPIRY, TimerMessageType.START, false);
            PostTimer(timerQueue, Command.CMD_STARTUP_LOGIN_REQ, TimerMessageType.START, true);
            PostTimer(timerQueue, Command.GPS_EXPIRY, TimerMessageType.START, false);
            // A STOP right after its START cancels GPS_EXPIRY, so only two expiries may reach the
            // engine.
            PostTimer(timerQueue, Command.GPS_EXPIRY, TimerMessageType.STOP, false);

            Dictionary<int, CEngineLayerMessage> expired = new Dictionary<int, CEngineLayerMessage>();
            Disp_QueueMessage received;
            // The queue is drained until 4 seconds pass with nothing new. Results are keyed by
            // AppSpecific, so a repeated expiry overwrites rather than adds.
            while ((received = ModuleQueues.Receive(engine, 4000)) != null)
            {
                // AppSpecific is nullable, and Value throws on a message that has none.
                expired[received.QueueMessageFormat.AppSpecific.Value] = (CEngineLayerMessage)received.QueueMessageFormat.Body;
            }

            Assert.Equal(2, expired.Count);
            // The call-alert timer reaches the handler case under its own number.
            Assert.Equal(Command.CALLALERT_EXPIRY, expired[(int)Command.CMD_BLINK_ALERT_EXPIRY].m_nTask);
            // A generic time-out comes as TIMER_GENERIC (155) naming the command that timed out.
            Assert.Equal(Command.CMD_STARTUP_LOGIN_REQ, expired[(int)Command.TIMER_GENERIC].subCommand);
        }
    }
}
