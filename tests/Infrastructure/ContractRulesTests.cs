using CommonInterfaceInfrastructure;
using ModuleLoader;
using Xunit;

namespace Dispatcher.Tests.Infrastructure
{
    public class ContractRulesTests
    {
        [Fact]
        public void GenericTimeOutExpiresAfterTheDefaultUnlessTheCommandIsRegistered()
        {
            TimerParams timerParams = new TimerParams();
            timerParams.Timers.Add(new TimerInfo { ExpiryDuration = 900, TimerCommand = Command.IPA_EXPIRY });

            // The 900 registered under IPA_EXPIRY is found for E_HANDLE_IPA_EXPIRY_TIMEOUT. A
            // command with no entry falls back to DefaultExpiryDuration.
            Assert.Equal(900, timerParams.GetCommandsExpiryDuration(Command.E_HANDLE_IPA_EXPIRY_TIMEOUT));
            Assert.Equal(TimerParams.DefaultExpiryDuration, timerParams.GetCommandsExpiryDuration(Command.CMD_STARTUP_LOGIN_REQ));
        }

        [Fact]
        public void NumbersFixedByTheCodeAndTheStoredDataKeepTheirValues()
        {
            // EngineLayerDLL's CommandExpiryHandler tests the literal 155; DispatcherUI posts ODL requests with AppSpecific 165.
            Assert.Equal(155, (int)Command.TIMER_GENERIC);
            // COMMANDEXPIRY and TIMER_GENERIC are one value, so renumbering either breaks the
            // literal 155.
            Assert.Equal(Command.COMMANDEXPIRY, Command.TIMER_GENERIC);
            Assert.Equal(165, (int)Command.CMD_MAP_OD);
            // These values are held as plain numbers in stored data and code, so they must keep
            // them.
            Assert.Equal(5, (int)ActionStatus.ACTION_STATUS_EXPIRED);
            Assert.Equal(3, (int)eLogMesssageType.LOGTYPE_ERROR);
        }

        [Fact]
        public void SenderAndHandlerNamesOfOneMessageMeet()
        {
            // Each pair is one message seen from its sender and its handler. The two names must
            // stay equal.
            Assert.Equal(Command.REQUEST_INITIALIZATION_RESPONSE, Command.INIT_RESP);
            Assert.Equal(Command.CMD_BLINK_ALERT_EXPIRY, Command.CALLALERT_EXPIRY);
            Assert.Equal(UINotificationEvent.MSG_EVENT_CONNECTED_TO_SERVER, UINotificationEvent.NOTIF_SERVER_CONNECTED);
            Assert.Equal(AuditCommands.TXTAUDITFORMATNETWORKUP, AuditCommands.E_AUDIT_CMD_DATA_SESSION_UP);
        }
    }
}
