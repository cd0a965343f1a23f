/*
 * Runs the engine capabilities exchange as a request and response step that reports its outcome as
 * a command. A request command builds an XML request with a new transaction ID, records it as
 * pending, posts the bytes to the transport layer and starts a command timer. A response command
 * stops that timer, decodes the reply, matches and removes the pending transaction, and passes
 * either the capabilities or the server's status code to the UI. Each step returns SENT, FAILED or
 * COMPLETED, and CMD_INVALID when the reply cannot be decoded. Both paths need the engine layer
 * initialized, and InitializeGetEngCapabilitiesHandler must create the request parameters first.
 */
using System;
using System.Collections.Generic;
using Dispatcher.Exception;
using DispatcherShared;
using System.Reflection;

namespace EngineLayerDLL
{
    public class CGetEngCapabilitiesHandler : CHandler
    {
        /// <summary>
        /// Engine layer shared with the other handlers. It provides ID generation, encoding,
        /// decoding, transport, timers, logging, auditing and UI notification.
        /// </summary>
        private CEngineLayer m_cEngineLayer;
        /// <summary>
        /// One parameters object is reused for every request; each request overwrites its event
        /// name and transaction ID.
        /// </summary>
        private XMLParser.CGetEngCapabilitiesParams m_tGetEngCapParams;
        public ProcessState CurrentState { get; private set; }
        /// <summary>
        /// Pending engine capability requests, keyed by the decimal string of their transaction ID.
        /// An entry is removed only when a reply with that ID is processed.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();

        public CGetEngCapabilitiesHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
        }

        /// <summary>
        /// This function creates the engine capabilities request parameters.
        /// </summary>
        /// <returns>0</returns>
        public Int32 InitializeGetEngCapabilitiesHandler()
        {
            // An exception while creating the parameters is reported, not rethrown, and 0 is still
            // returned.
            try
            {

                m_tGetEngCapParams = new XMLParser.CGetEngCapabilitiesParams();
            }
            catch (Exception exception)
            {
                ExceptionManager.Instance.Display(exception.Message, exception);
            }
            return 0;
        }

        public override Int32 HandleMessages(ModuleLoader.Command nCommand, ref ModuleLoader.CMessage tMessage)
        {

            // Entry and exit are logged at LOW level with the full type and method name.
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Dispatch happens only once initialization is reported; otherwise the method
                // returns -1 without reading the message.
                if (PreConditionCheck() == 0)
                {

                    // The payload string travels in an engine layer message. Any other message
                    // type makes the cast throw, which is caught below and returns -1.
                    ModuleLoader.CEngineLayerMessage tTCPMessage = (ModuleLoader.CEngineLayerMessage)tMessage;

                    ModuleLoader.Command nState = new ModuleLoader.Command();

                    /* State Change based on message and current state */

                    switch (nCommand)
                    {
                        // A request starts a new transaction; the body comes from the stored
                        // parameters, not from the message text.
                        case ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_REQ:
                            {
                                nState = HandleGetEngCapabilites(tTCPMessage.m_strMessage);
                                break;
                            }
                        // A response carries the server's XML reply for a pending request.
                        case ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_RESP:
                            {
                                nState = HandleGetEngCapabilitesResp(tTCPMessage.m_strMessage);
                                break;
                            }

                        // Other commands are ignored but still produce a 0 return.
                        default:
                            {
                                break;
                            }
                    }
                    /* Log Function Exit */
                    m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // 0 only says the precondition held and nothing threw; the command returned by
                    // the handler is not passed back.
                    return 0;
                }
            }
            catch (System.Exception exception)
            {
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception);
            }
            /* Log Function Exit */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return -1;
        }

        /// <summary>
        /// This function checks if precondition are satisfied. It returns 0 if they are, otherwise -1.
        /// </summary>
        public override Int32 PreConditionCheck()
        {
            try
            {
                // A failure while reading the flag is reported and counts as not initialized.
                if (m_cEngineLayer.m_tIntializationHandler.IsInitialized)
                {
                    return 0;
                }
            }
            catch (System.Exception exception)
            {
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception);
            }
            return -1;
        }

        /// <summary>
        /// This function makes a get engine capabilities request. Generates a transaction id for every request made, and sends the request to the transport layer.
        /// Logs the transaction and audit message.
        /// </summary>
        private ModuleLoader.Command HandleGetEngCapabilites(string strData)
        {
            /* Log Function Entry */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Starts as the enum's default value. It becomes SENT after a successful post or
            // FAILED after any exception.
            ModuleLoader.Command nCommand = new ModuleLoader.Command();
            try
            {
                m_tGetEngCapParams.m_strEvent = "get_engine_capabilities_req";
                // One ID serves as the XML transaction ID string, the map key, the audit ID and
                // the transport ID. For example, 7 is stored as "7" and sent as 7.
                long lValue = m_cEngineLayer.GenerateId();
                m_tGetEngCapParams.m_strTxnId = Convert.ToString(lValue);
                /* Log  transaction */
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetEngCapParams.m_strTxnId, "REQUEST TO FETCH ENGINE CAPABILITIES.");
                /* POST AUDIT Message for Capabilities Req */
                m_cEngineLayer.postAuditMessage("ENGINECAPABILITIES", "REQUEST TO FETCH ENGINE CAPABILITIES.", lValue, "");
                // The pending entry is recorded before posting, so an immediate reply can be
                // matched.
                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_REQ;
                m_mapOfTransactionIDtoTask[m_tGetEngCapParams.m_strTxnId] = tTask;
                /* Serislaize XML message */
                byte[] byMsgBody = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeGetEngCapabilitiesReqMessage(m_tGetEngCapParams);
                // Writes the serialized request to the console as dash-separated hex pairs; for
                // example, bytes 1 and 255 print as 01-FF.
                Console.WriteLine(BitConverter.ToString(byMsgBody));
                /* Send to transport layer */
                m_cEngineLayer.postTransportNotification(ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_REQ, byMsgBody, lValue);

                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetEngCapParams.m_strTxnId, "REQUEST TO FETCH ENGINE CAPABILITIES. SENT TO TRANSPORT LAYER.");
                // SENT is set only after the transport post returned without throwing.
                nCommand = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_SENT;

                // The timer starts only after a successful post, so a request that failed earlier
                // leaves no timer running. The response handler stops it using the same REQ
                // command.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_REQ, true);

            }
            catch (System.Exception excepMsg)
            {
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, m_tGetEngCapParams.m_strTxnId, "REQUEST TO FETCH ENGINE CAPABILITIES. FAILED:" + excepMsg.ToString());
                // An exception at any step, including the timer start, gives FAILED even if the
                // request was already posted; an entry already placed in the map stays there.
                nCommand = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_FAILED;
            }
            /* Log Function Exit */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// This function processes the engine capabilities response message returned by the server.
        /// If capabilities return code is 200, returns success otherwise it returns error.  
        /// </summary>
        private ModuleLoader.Command HandleGetEngCapabilitesResp(string msgBody)
        {
            /* Log Function Entry */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The timer is stopped before decoding, so any reply, even one that fails to decode or
            // has an unknown ID, ends the wait for this request.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_REQ);
            ModuleLoader.Command nNextState = new ModuleLoader.Command();
            // CMD_INVALID remains only when decoding or the ID conversion throws; every decoded
            // reply sets a more specific outcome below.
            nNextState = ModuleLoader.Command.CMD_INVALID;
            try
            {
                // A malformed body makes this call throw; the catch below logs it, and the UI gets
                // no notification.
                XMLParser.CGetEngineCapabilitesResponseDeserialization tGetEngCapRespose = (XMLParser.CGetEngineCapabilitesResponseDeserialization)m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<XMLParser.CGetEngineCapabilitesResponseDeserialization>(msgBody);
                string strTransactionId = tGetEngCapRespose.cHeader.TransactionID;
                /* Log transaction */
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, strTransactionId, "REQUEST TO FETCH ENGINE CAPABILITIES RESPONSE DESCRIPTION: " + tGetEngCapRespose.cGetSubDetReqResponseBody.cGetDispatcherDetRespStatus.Description);

                /* POST AUDIT Message for Capabilities Response */
                m_cEngineLayer.postAuditMessage("ENGINECAPABILITIES", "FETCH ENGINE CAPABILITIES RESPONSE Code:" + tGetEngCapRespose.cGetSubDetReqResponseBody.cGetDispatcherDetRespStatus.Code, Convert.ToInt64(strTransactionId), "");

                CTransactionTask tTask;
                // A missing entry leaves tTask null, which selects the FAILED branch.
                m_mapOfTransactionIDtoTask.TryGetValue(strTransactionId, out tTask);

                if (tTask == null)
                {
                    // An unknown or already answered transaction is logged at HIGH level and not
                    // reported to the UI.
                    m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, strTransactionId.ToString(), "TRANSACTION DOES NOT EXIST.");
                    nNextState = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_FAILED;
                }
                else
                {
                    // Removing the entry first means a duplicate reply with the same ID ends in
                    // FAILED.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionId);
                    switch (tGetEngCapRespose.cGetSubDetReqResponseBody.cGetDispatcherDetRespStatus.Code)
                    {
                        // On "200" the engine capabilities from the reply body go to the UI in a
                        // full event, and the step ends in COMPLETED.
                        case "200":
                            {
                                /* A positive response from the server means that the capabilities are captured and can be sent to the UI */
                                ModuleLoader.CUIEvent tUIEvent = new ModuleLoader.CUIEvent();
                                tUIEvent.m_nEvent = ModuleLoader.UINotificationEvent.MODULELOADER_DISPATCHER_GET_ENG_CAPABILITIES_RESP;
                                tUIEvent.m_strCode = "200";
                                tUIEvent.m_strEngCapabilites = tGetEngCapRespose.cGetSubDetReqResponseBody.Capabilities;

                                m_cEngineLayer.SendUINotification(tUIEvent);
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_COMPLETED;
                                break;
                            }

                        // The codes 400, 500 and 503 are each passed to the UI unchanged and end
                        // in FAILED.
                        case "400":
                            {
                                m_cEngineLayer.SendUINotification(ModuleLoader.UINotificationEvent.MODULELOADER_DISPATCHER_GET_ENG_CAPABILITIES_RESP, "400", "");
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_FAILED;
                                break;
                            }

                        case "500":
                            {
                                m_cEngineLayer.SendUINotification(ModuleLoader.UINotificationEvent.MODULELOADER_DISPATCHER_GET_ENG_CAPABILITIES_RESP, "500", "");
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_FAILED;
                                break;
                            }

                        case "503":
                            {
                                m_cEngineLayer.SendUINotification(ModuleLoader.UINotificationEvent.MODULELOADER_DISPATCHER_GET_ENG_CAPABILITIES_RESP, "503", "");
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_FAILED;
                                break;
                            }

                        // Any other code, for example "404", is reported to the UI as 400 and ends
                        // in FAILED.
                        default:
                            {
                                m_cEngineLayer.SendUINotification(ModuleLoader.UINotificationEvent.MODULELOADER_DISPATCHER_GET_ENG_CAPABILITIES_RESP, "400", "");
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_GET_ENG_CAPABILITIES_FAILED;
                                break;
                            }
                    }
                }
            }
            catch (System.Exception exceptMsg)
            {
                // Only logged. The timer is already stopped, the UI is not notified, and the
                // result stays CMD_INVALID.
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, "", "REQUEST TO FETCH ENG CAPABILITIES RESPONSE FAILED: " + exceptMsg.ToString());
            }

            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nNextState;
        }
    }
}
