/*
 * Turns an expired-command message into a UI notification, gated by login state. PreConditionCheck
 * returns 0 only when the engine's login handler reports IsLogin, and -1 otherwise or if reading
 * that flag throws. HandleMessages acts only on the command whose integer value equals
 * CommandExpiredProxy. For that command it copies the message's subCommand into an
 * E_COMMAND_EXPIRED event, together with the module loader's answer on whether that command may
 * continue on timeout.
 */
using System;
using System.Collections.Generic;
using Dispatcher.Exception;
using ModuleLoader;
using XMLParser;

namespace EngineLayerDLL
{
    public class CommandExpiryHandler : CHandler
    {
        /// <summary>
        /// Compared against the integer value of the incoming Command rather than against a named
        /// enum member.
        /// </summary>
        private const int CommandExpiredProxy = 155;

        private CEngineLayer _engineLayer;
        private Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask
                                       = new Dictionary<String, CTransactionTask>();

        public CommandExpiryHandler(CEngineLayer engineLayer)
        {
            _engineLayer = engineLayer;
        }

        public override Int32 PreConditionCheck()
        {
            try
            {
                if (_engineLayer.m_tLoginHandler.IsLogin)
                    return 0;
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e);
            }

            return -1;
        }

        public int InitializeCommandExpiryHandler()
        {
            return 0;
        }

        public override int HandleMessages(Command command, ref CMessage message)
        {
            try
            {
                CEngineLayerMessage cgMessage = (CEngineLayerMessage)message;
                if ((int)command == CommandExpiredProxy)
                {
                    CUIEvent uiEvent = new CUIEvent();
                    uiEvent.m_nEvent = UINotificationEvent.E_COMMAND_EXPIRED;
                    uiEvent.canContinueOnTimeOut = _engineLayer.ModuleLoader.CanContinueOnTimeOut(cgMessage.subCommand);
                    uiEvent.commandExpired = cgMessage.subCommand;
                    _engineLayer.SendUINotification(uiEvent);
                    _engineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                                    "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                // Any other command is ignored and still returns 0; -1 comes only from a failed
                // cast or from a UI, logger or module loader call that throws.
                return 0;
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e);
            }
            return -1;
        }
    }
}
