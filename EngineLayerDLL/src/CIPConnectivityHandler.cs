/*
 * Keeps the engine layer's network status in step with data-session notifications and reacts to
 * the transport and network-down timers. HandleDataSessionNotify turns each status string into a
 * CurrentNetworkStatus value, starts or stops the matching timer, records audit parameters and
 * sends a UI notification. The timer-expiry handlers raise a timeout for the UI only if the status
 * is still the one that started their timer. A timer that fires after the state has moved on
 * therefore shows nothing. HandleMessages dispatches without calling PreConditionCheck.
 */
using System;
using XMLParser;
using ModuleLoader;
using System.Reflection;
using System.Threading;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    public class CIPConnectivityHandler : CHandler
    {
        private CEngineLayer _engineLayer;

        public CIPConnectivityHandler(CEngineLayer tEngineLayer)
        {
            _engineLayer = tEngineLayer;
        }


        public int InitializeDataSessionHandler()
        {
            int nStatus = 0;
            return nStatus;
        }

        /// <summary>
        /// Returns 0 in every case. Exceptions from the cast or from the handlers, including those
        /// the timer handlers rethrow, are logged and displayed here.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            _engineLayer.postLoggertNotification(
                eLogMesssageType.LEVELSTART,
                "",
                "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
                );

            try
            {
                // The cast runs before the switch, so the timer commands also need a
                // CEngineLayerMessage even though they ignore its text.
                CEngineLayerMessage messageobj = (CEngineLayerMessage)tMessage;

                switch (nCommand)
                {
                    case Command.E_DATA_SESSION_NOTIFY:
                        HandleDataSessionNotify(messageobj.m_strMessage);
                        break;
                    case Command.E_NETWOKR_DOWN_TIMER_EXPIRY:
                        HandleNetworkDownTimerExipry();
                        break;
                    case Command.E_TRANSPORT_TIMER_EXPIRY:
                        HandleTransportTimerExipry();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.CONFIRMATION);
            }
            _engineLayer.postLoggertNotification(
                eLogMesssageType.LEVELSTART,
                "",
                "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
                );
            return 0;
        }

        private int HandleDataSessionNotify(string msgBody)
        {
            _engineLayer.postLoggertNotification(
            eLogMesssageType.LEVELSTART,
            "",
            "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
            );


            try
            {
                CDataSessionNotify tNotify = _engineLayer.m_DispatchXMLDecoder.Deserialize<CDataSessionNotify>(msgBody);
                string strAuditMessage = string.Empty;
                _engineLayer.postLoggertNotification(eLogMesssageType.LEVEL0, " ", "Received Data Session status as :: " + tNotify.tDispatcherBody.DataSession);
                // Matching is exact and case-sensitive. A status not listed here is logged above,
                // then leaves the network status, the timers and the UI unchanged.
                switch (tNotify.tDispatcherBody.DataSession)
                {

                    // Starting the transport timer here pairs with HandleTransportTimerExipry.
                    // That handler raises a timeout only while the status is still
                    // TRANSPORT_INPROGRESS.
                    case "transport inprogress":
                        // Post UI notification
                        _engineLayer.CurrentNetworkStatus = NetworkStatus.TRANSPORT_INPROGRESS;
                        _engineLayer.ModuleLoader.StartTransportTimer();
                        // With no arguments, string.Format only processes escaped braces in the
                        // configured text, and a placeholder such as "{0}" throws FormatException.
                        // The audit dictionary indexer throws when the command has no entry.
                        // Either failure is caught below after the status and timer changes have
                        // already been made.
                        strAuditMessage = string.Format(_engineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.E_AUDIT_CMD_DATA_SESSION_DOWN].Message);
                        _engineLayer.SetAuditParameters(AuditCommands.E_AUDIT_CMD_DATA_SESSION_DOWN, strAuditMessage);
                        _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_TRANSPORT_INPROGRESS, "200", "");
                        break;

                    case "transport success":
                        // Post UI notification
                        _engineLayer.CurrentNetworkStatus = NetworkStatus.NETWORK_CONNECTED;
                        _engineLayer.ModuleLoader.StopTransportTimer();
                        strAuditMessage = string.Format(_engineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.E_AUDIT_CMD_DATA_SESSION_UP].Message);
                        _engineLayer.SetAuditParameters(AuditCommands.E_AUDIT_CMD_DATA_SESSION_UP, strAuditMessage);
                        _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_TRANSPORT_SUCCESS, "200", "");
                        break;

                    // A transport error stops the transport timer, so no transport timeout
                    // follows. No audit is recorded. The UI is notified before the status is
                    // updated.
                    case "transport error":
                        // Post UI notification
                        _engineLayer.ModuleLoader.StopTransportTimer();
                        _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_TRANSPORT_ERROR, "200", "");
                        _engineLayer.CurrentNetworkStatus = NetworkStatus.TRANSPORT_ERROR;
                        break;

                    // A session drop ends any pending transport wait and starts the network-down
                    // timer. It also passes a non-fatal blink expiry to the call handler before
                    // telling the UI.
                    case "session down":
                        // Post UI notification 
                        _engineLayer.ModuleLoader.StopTransportTimer();
                        _engineLayer.CurrentNetworkStatus = NetworkStatus.NETWORK_DISCONNECTED;
                        _engineLayer.ModuleLoader.StartNetworkDownTimer();
                        strAuditMessage = string.Format(_engineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.E_AUDIT_CMD_DATA_SESSION_DOWN].Message);
                        _engineLayer.SetAuditParameters(AuditCommands.E_AUDIT_CMD_DATA_SESSION_DOWN, strAuditMessage);
                        _engineLayer.m_tCallHandler.HandleBlinkExpiry(BlinkExpiryTypes.NON_FATAL_BLINK);
                        _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_SESSION_DOWN, "200", "");
                        break;

                    // Session up stops only the network-down timer. A transport timer started
                    // earlier keeps running, but its expiry shows nothing while the status is
                    // NETWORK_CONNECTED.
                    case "session up":
                        // Post UI notification
                        _engineLayer.CurrentNetworkStatus = NetworkStatus.NETWORK_CONNECTED;
                        _engineLayer.ModuleLoader.StopNetworkDownTimer();
                        strAuditMessage = string.Format(_engineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.E_AUDIT_CMD_DATA_SESSION_UP].Message);
                        _engineLayer.SetAuditParameters(AuditCommands.E_AUDIT_CMD_DATA_SESSION_UP, strAuditMessage);
                        _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_SESSION_UP, "200", "");
                        break;

                    // A reset stops the network-down timer and records no audit. It leaves the
                    // status NETWORK_RESET, which neither timer handler reacts to.
                    case "session reset":
                        _engineLayer.ModuleLoader.StopNetworkDownTimer();
                        _engineLayer.CurrentNetworkStatus = NetworkStatus.NETWORK_RESET;
                        _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_NETWORK_RESET, "200", "");
                        break;
                }

            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.LEVEL3, " ", "HandleDataSessionNotify. FAILED: " + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.CONFIRMATION);
            }
            _engineLayer.postLoggertNotification(
            eLogMesssageType.LEVELSTART,
            "",
            "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
            );
            return 0;
        }

        private int HandleNetworkDownTimerExipry()
        {
            _engineLayer.postLoggertNotification(
            eLogMesssageType.LEVELSTART,
            "",
            "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
            );
            try
            {
                // If the session came back or was reset before expiry, the status differs and the
                // timeout is silently dropped.
                if (_engineLayer.CurrentNetworkStatus == NetworkStatus.NETWORK_DISCONNECTED)
                {
                    _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_NETWORK_DOWN_TIMEOUT, "200", "");
                    _engineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, " ", "HandleNetworkDownTimerExipry. Session Down Timer Expiry");
                }
            }
            catch
            {
                // The rethrow keeps the original stack trace and skips the exit log below. The
                // exception is handled in HandleMessages.
                throw;
            }
            _engineLayer.postLoggertNotification(
            eLogMesssageType.LEVELSTART,
            "",
            "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
            );
            return 0;
        }

        private int HandleTransportTimerExipry()
        {
            _engineLayer.postLoggertNotification(
            eLogMesssageType.LEVELSTART,
            "",
            "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
            );
            try
            {
                // The timeout is raised only while the transport is still in progress. A success
                // or error notify that arrived first changes the status and suppresses it.
                if (_engineLayer.CurrentNetworkStatus == NetworkStatus.TRANSPORT_INPROGRESS)
                {
                    _engineLayer.SendUINotification(UINotificationEvent.NOTIFY_TRANSPORT_TIMEOUT, "200", "");
                    _engineLayer.postLoggertNotification(eLogMesssageType.LEVEL1, " ", "HandleTransportTimerExipry. Session Down Timer Expiry");
                }
            }
            catch
            {
                throw;
            }
            _engineLayer.postLoggertNotification(
            eLogMesssageType.LEVELSTART,
            "",
            "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name
            );
            return 0;
        }

        /// <summary>
        /// Always returns 0, and HandleMessages does not call it, so this handler's dispatch is not
        /// gated.
        /// </summary>
        public override int PreConditionCheck()
        {
            return 0;
        }

    }
}
