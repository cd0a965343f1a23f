/*
 * Drives the capabilities exchange for the controlling console. A request command builds an XML
 * request with a new numeric transaction ID, records that ID as pending in a per-handler map, and
 * posts the serialized bytes to the transport layer. A later response command decodes the server's
 * XML, looks its transaction ID up in that map, removes the entry, and forwards either the
 * capabilities or an error code to the UI. HandleMessages runs either path only after the engine
 * layer reports that it is initialized. InitializeGetCapabilitiesHandler must have created the
 * request parameters before the first request is handled.
 */
using System;
using System.Collections.Generic;
using Dispatcher.Exception;
using DispatcherShared;
using System.Reflection;

namespace EngineLayerDLL
{
  
    public class CGetCapabilitiesHandler : CHandler
    {
        /// <summary>
        /// Engine layer shared with the other handlers. It supplies logging, auditing, ID
        /// generation, XML encoding and decoding, transport posting and UI notification.
        /// </summary>
        private CEngineLayer m_cEngineLayer;
        /// <summary>
        /// One parameters object is reused for every request; each request overwrites its event
        /// name and transaction ID before it is serialized.
        /// </summary>
        private XMLParser.CGetCapabilitiesParams m_tGetCapParams;
        /// <summary>
        /// Outstanding requests, keyed by transaction ID as a decimal string. An entry lives from
        /// the request until a reply with the same ID arrives, so a reply whose ID was never
        /// issued, or was already answered, finds nothing here.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();

        public CGetCapabilitiesHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
        }

        /// <summary>
        /// This function creates the capabilities request parameters.
        /// </summary>
        /// <returns>0</returns>
        public Int32 InitializeGetCapabilitiesHandler()
        {
            // An exception while creating the parameters is shown through the exception manager
            // rather than rethrown, and the method still returns 0.
            try
            {

                m_tGetCapParams = new XMLParser.CGetCapabilitiesParams();
            }
            catch (Exception exception)
            {
                ExceptionManager.Instance.Display(exception.Message, exception);
            }
            return 0;
        }

        public override Int32 HandleMessages(ModuleLoader.Command nCommand, ref ModuleLoader.CMessage tMessage)
        {

            // Entry and exit are logged at LOW level with the fully qualified type and method
            // name; both exit paths below write the same exit line.
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Nothing is dispatched until the engine layer reports initialization; otherwise
                // control falls through to the -1 return without reading the message.
                if (PreConditionCheck() == 0)
                {

                    // Both handled commands carry their payload as a string inside an engine layer
                    // message. A message of any other type makes this cast throw, which the catch
                    // below reports, giving -1.
                    ModuleLoader.CEngineLayerMessage tTCPMessage = (ModuleLoader.CEngineLayerMessage)tMessage;

                    ModuleLoader.Command nState = new ModuleLoader.Command();

                    /* State Change based on message and current state */

                    switch (nCommand)
                    {
                        // A request starts a new transaction; the message text is passed along,
                        // but the request body is built from the stored parameters.
                        case ModuleLoader.Command.CMD_DISPATCHER_CONTROLLING_CONSOLE_GET_CAPABILITIES_REQ:
                            {
                                nState = HandleGetCapabilites(tTCPMessage.m_strMessage);
                                break;
                            }
                        // A response carries the server's XML reply, which must be matched against
                        // a pending request.
                        case ModuleLoader.Command.CMD_DISPATCHER_CONTROLLING_CONSOLE_GET_CAPABILITIES_RESP:
                            {
                                nState = HandleGetCapabilitesResp(tTCPMessage.m_strMessage);
                                break;
                            }

                        // Unlisted commands do nothing, yet the method still returns 0 for them.
                        default:
                            {
                                break;
                            }
                    }
                    /* Log Function Exit */
                    m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // 0 means the precondition held and no exception escaped, whatever command the
                    // called handler returned.
                    return 0;
                }
            }
            catch (System.Exception exception)
            {
                // The failure is logged at HIGH level and also shown through the exception
                // manager.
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
                // An exception while reading the flag, for example when the initialization handler
                // is absent, is reported and treated as not satisfied.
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
        /// This function makes a get capabilities request. Generates a transaction id for every request made, and sends the request to the transport layer.
        /// Logs the transaction and audit message.
        /// </summary>
        private ModuleLoader.Command HandleGetCapabilites(string strData)
        {
            /* Log Function Entry */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ModuleLoader.Command nCommand = new ModuleLoader.Command();
            // The result stays CMD_INVALID on every path of this method, both after a successful
            // send and after a failure.
            nCommand = ModuleLoader.Command.CMD_INVALID;
            try
            {
                m_tGetCapParams.m_strEvent = "getcapabilities_req";
                // The generated ID is used three ways: as the string transaction ID in the XML, as
                // the map key, and as the number passed to the audit and transport calls. For
                // example, 42 becomes "42" in the parameters and the map.
                long lValue = m_cEngineLayer.GenerateId();
                m_tGetCapParams.m_strTxnId = Convert.ToString(lValue);
                /* Log  transaction */
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetCapParams.m_strTxnId, "REQUEST TO CAPABILITIES.");
                /* POST AUDIT Message for Capabilities Req */
                m_cEngineLayer.postAuditMessage("CAPABILITIES", "REQUEST TO FETCH CAPABILITIES.", lValue, "");
                // The pending entry is recorded before the message is posted, so a reply that
                // arrives straight after the post can already be matched.
                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = ModuleLoader.Command.CMD_DISPATCHER_CONTROLLING_CONSOLE_GET_CAPABILITIES_REQ;
                m_mapOfTransactionIDtoTask[m_tGetCapParams.m_strTxnId] = tTask;
                /* Serislaize XML message */
                byte[] byMsgBody = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeGetCapabilitiesReqMessage(m_tGetCapParams);
                /* Send to transport layer */
                m_cEngineLayer.postTransportNotification(ModuleLoader.Command.CMD_DISPATCHER_CONTROLLING_CONSOLE_GET_CAPABILITIES_REQ, byMsgBody, Convert.ToInt64(lValue));

                // Reached only when serialization and posting did not throw.
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetCapParams.m_strTxnId, "REQUEST TO FETCH CAPABILITIES. SENT TO TRANSPORT LAYER.");
            }
            catch (System.Exception excepMsg)
            {
                // A failure after the ID was assigned is logged against that ID; if the map entry
                // was already added, it stays in the map.
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, m_tGetCapParams.m_strTxnId, "REQUEST TO FETCH CAPABILITIES. FAILED:" + excepMsg.ToString());
            }
            /* Log Function Exit */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// This function processes the capabilities response message returned by the server.
        /// If the return code is 200, the capabilities are sent to the UI, otherwise an error code is sent to the UI.
        /// </summary>
        private ModuleLoader.Command HandleGetCapabilitesResp(string msgBody)
        {
            /* Log Function Entry */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ModuleLoader.Command nNextState = new ModuleLoader.Command();
            try
            {
                nNextState = ModuleLoader.Command.CMD_INVALID;
                // The decoder's result is cast to the capabilities response type. A malformed body
                // throws here and is only logged by the catch below; the UI is not notified.
                XMLParser.CGetCapabilitesResponseDeserialization tGetCapRespose = (XMLParser.CGetCapabilitesResponseDeserialization)m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<XMLParser.CGetCapabilitesResponseDeserialization>(msgBody);
                // The reply is matched by the transaction ID in its own header, not by any stored
                // request state.
                string strTransactionId = tGetCapRespose.cHeader.TransactionID;
                /* Log transaction */
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, strTransactionId, "REQUEST TO FETCH CAPABILITIES RESPONSE DESCRIPTION: " + tGetCapRespose.cGetSubDetReqResponseBody.cGetCapRespStatus.Description);

                /* POST AUDIT Message for Capabilities Response */
                m_cEngineLayer.postAuditMessage("CAPABILITIES", "FETCH CAPABILITIES RESPONSE Code:" + tGetCapRespose.cGetSubDetReqResponseBody.cGetCapRespStatus.Code, Convert.ToInt64(strTransactionId), "");

                CTransactionTask tTask;
                // TryGetValue leaves tTask null when the ID is unknown, which selects the branch
                // below that only logs.
                m_mapOfTransactionIDtoTask.TryGetValue(strTransactionId, out tTask);

                // An unmatched reply is only logged at HIGH level; the UI receives nothing.
                if (tTask == null)
                {
                    m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, strTransactionId.ToString(), "TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    // The entry is removed before the reply is acted on, so a repeated reply with
                    // the same ID is treated as unknown.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionId);

                    // Status codes are compared as strings, so only the exact text "200" counts as
                    // success.
                    switch (tGetCapRespose.cGetSubDetReqResponseBody.cGetCapRespStatus.Code)
                    {

                        case "400":
                        case "500":
                        case "503":
                        // Every code other than "200", including 500, 503 and any unlisted value,
                        // is reported to the UI as 400 with empty detail.
                        default:
                            {
                                m_cEngineLayer.SendUINotification(ModuleLoader.UINotificationEvent.MODULELOADER_CAPABILITIES_RESP, "400", "");
                                break;
                            }

                        // On success a full UI event is built so that the capabilities text from
                        // the reply body travels with the code.
                        case "200":
                            {
                                /* A positive response from the server means that the capabilities are captured and can be sent to the UI */
                                ModuleLoader.CUIEvent tUIEvent = new ModuleLoader.CUIEvent();
                                tUIEvent.m_nEvent = ModuleLoader.UINotificationEvent.MODULELOADER_CAPABILITIES_RESP;
                                tUIEvent.m_strCode = "200";
                                tUIEvent.m_strCapabilites = tGetCapRespose.cGetSubDetReqResponseBody.Capabilities;
                                m_cEngineLayer.SendUINotification(tUIEvent);
                                break;
                            }
                    }
                }
            }
            catch (System.Exception exceptMsg)
            {
                // This catches decode errors and a non-numeric transaction ID rejected by
                // Convert.ToInt64. The method still returns CMD_INVALID, and a pending entry for
                // that ID, if any, remains.
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, "", "REQUEST TO FETCH CAPABILITIES RESPONSE FAILED: " + exceptMsg.ToString());
            }
            /* Log Function Exit */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nNextState;
        }
    }
}
