/*
 * Fetches from the server the maximum number of members for an ad hoc group and stores it in the
 * engine layer's dispatcher info. A request command builds an XML request with a new transaction
 * ID, records it as pending and posts the serialized bytes to the transport layer. A response
 * command decodes the reply, matches and removes the pending transaction and, on status 200,
 * converts the reported size to an integer and saves it. Neither path notifies the UI; the outcome
 * is only the returned command. Requests are handled once the engine layer is initialized and
 * InitializeGetMaxAdhocGrpSizeHandler has created the parameters.
 */
using System;
using System.Collections.Generic;
using Dispatcher.Exception;
using DispatcherShared;
using System.Reflection;

namespace EngineLayerDLL
{
    public class CGetMaxAdhocGrpSizeHandler : CHandler
    {
        /// <summary>
        /// Engine layer shared with the other handlers. It also owns the dispatcher info that
        /// receives the fetched size.
        /// </summary>
        private CEngineLayer m_cEngineLayer;
        /// <summary>
        /// One parameters object is reused for every request; each request overwrites its event
        /// name and transaction ID.
        /// </summary>
        private XMLParser.CGetMaxAdhocGrpSizeParams m_tGetMaxAdhocGrpSizeParams;
        public ProcessState CurrentState { get; private set; }
        /// <summary>
        /// Pending requests, keyed by the decimal string of their transaction ID, from the post
        /// until a reply with that ID is processed.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();

        public CGetMaxAdhocGrpSizeHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
        }

        /// <summary>
        /// This function creates the max adhoc group size request parameters.
        /// </summary>
        /// <returns>0</returns>
        public Int32 InitializeGetMaxAdhocGrpSizeHandler()
        {
            // An exception while creating the parameters is reported, not rethrown, and the method
            // still returns 0.
            try
            {

                m_tGetMaxAdhocGrpSizeParams = new XMLParser.CGetMaxAdhocGrpSizeParams();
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
                // Dispatch happens only after initialization is reported; otherwise the method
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
                        // The request starts a new transaction; its body comes from the stored
                        // parameters, not from the message text.
                        case ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_REQ:
                            {
                                nState = HandleGetMaxAdhocGrpSize(tTCPMessage.m_strMessage);
                                break;
                            }
                        // The reply arrives under a separate response command and is matched by
                        // the transaction ID in its header.
                        case ModuleLoader.Command.CMD_CE_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_RESP:
                            {
                                nState = HandleGetMaxAdhocGrpSizeResp(tTCPMessage.m_strMessage);
                                break;
                            }

                        // Other commands are ignored but still return 0.
                        default:
                            {
                                break;
                            }
                    }
                    /* Log Function Exit */
                    m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // 0 only says the precondition held and nothing threw; the handler's resulting
                    // command is not returned to the caller.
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
        /// This function makes a max adhoc group size request. Generates a transaction id for every request made, and sends the request to the transport layer.
        /// Logs the transaction and audit message.
        /// </summary>
        private ModuleLoader.Command HandleGetMaxAdhocGrpSize(string strData)
        {
            /* Log Function Entry */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Starts as the enum's default value. It becomes the RESP_SENT command after a
            // successful post or FAILED after any exception.
            ModuleLoader.Command nCommand = new ModuleLoader.Command();
            try
            {
                m_tGetMaxAdhocGrpSizeParams.m_strEvent = "max_members_call_req";
                // The same ID is used as the XML transaction ID string, the map key, and the audit
                // and transport ID; for example, 15 becomes "15".
                long lValue = m_cEngineLayer.GenerateId();
                m_tGetMaxAdhocGrpSizeParams.m_strTxnId = Convert.ToString(lValue);
                /* Log  transaction */
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetMaxAdhocGrpSizeParams.m_strTxnId, "REQUEST TO FETCH MAX ADHOC GROUP SIZE.");
                /* POST AUDIT Message for Max Adhoc Group Size Req */
                m_cEngineLayer.postAuditMessage("MAXMEMBERFORADHOCCALL", "REQUEST TO FETCH MAX ADHOC GROUP SIZE.", lValue, "");
        


                // The pending entry is stored before posting, so an immediate reply can be
                // matched.
                CTransactionTask tTask = new CTransactionTask();
                tTask.m_nTransactionTask = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_REQ;
                m_mapOfTransactionIDtoTask[m_tGetMaxAdhocGrpSizeParams.m_strTxnId] = tTask;
                /* Serislaize XML message */
                byte[] byMsgBody = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeGetMaxAdhocGrpSizeReqMessage(m_tGetMaxAdhocGrpSizeParams);
                /* Send to transport layer */
                Console.WriteLine(BitConverter.ToString(byMsgBody));
                // The bytes are also written to the console as dash-separated hex pairs just
                // before this post.
                m_cEngineLayer.postTransportNotification(ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_REQ, byMsgBody, lValue);

                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetMaxAdhocGrpSizeParams.m_strTxnId, "REQUEST TO FETCH MAX ADHOC GROUP SIZE. SENT TO TRANSPORT LAYER.");
                // Set only after the post returned without throwing. No timer is started here, so
                // an unanswered request simply stays in the map.
                nCommand = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_RESP_SENT;
            }
            catch (System.Exception excepMsg)
            {
                // Logged at MEDIUM level. The result becomes FAILED, and a map entry already added
                // for this ID is kept.
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, m_tGetMaxAdhocGrpSizeParams.m_strTxnId, "REQUEST TO FETCH MAX ADHOC GROUP SIZE. FAILED:" + excepMsg.ToString());
                nCommand = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_FAILED;
            }
            /* Log Function Exit */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// This function processes the max adhoc group size response message returned by the server.
        /// If the return code is 200, the size is stored and success is returned, otherwise it returns error.  
        /// </summary>
        private ModuleLoader.Command HandleGetMaxAdhocGrpSizeResp(string msgBody)
        {
            /* Log Function Entry */
            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ModuleLoader.Command nNextState = new ModuleLoader.Command();
            // CMD_INVALID remains only when decoding, ID conversion or size conversion throws.
            nNextState = ModuleLoader.Command.CMD_INVALID;
            try
            {
                // A malformed body makes this throw; the catch below logs it and the stored size
                // is unchanged.
                XMLParser.CGetMaxAdhocGrpSizeResponseDeserialization tGetMaxAdhocGrpSizeRespose = (XMLParser.CGetMaxAdhocGrpSizeResponseDeserialization)m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<XMLParser.CGetMaxAdhocGrpSizeResponseDeserialization>(msgBody);
                string strTransactionId = tGetMaxAdhocGrpSizeRespose.cHeader.TransactionID;
                /* Log transaction */
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.MEDIUM, strTransactionId, "REQUEST TO FETCH MAX ADHOC GROUP SIZE RESPONSE DESCRIPTION: " + tGetMaxAdhocGrpSizeRespose.cGetMaxAdhocGrpSizeResponseBody.cGetMaxAdhocGrpSizeRespStatus.Description);


                /* POST AUDIT Message for Max Adhoc Group Size Response */
                m_cEngineLayer.postAuditMessage("MAXMEMBERFORADHOCCALL", "FETCH MAX ADHOC GROUP SIZE RESPONSE Code:" + tGetMaxAdhocGrpSizeRespose.cGetMaxAdhocGrpSizeResponseBody.cGetMaxAdhocGrpSizeRespStatus.Code, Convert.ToInt64(strTransactionId), "");

                CTransactionTask tTask;
                // A missing entry leaves tTask null, which selects the FAILED branch.
                m_mapOfTransactionIDtoTask.TryGetValue(strTransactionId, out tTask);

                if (tTask == null)
                {
                    // An unknown or already answered transaction is only logged; nothing is
                    // stored.
                    m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, strTransactionId.ToString(), "TRANSACTION DOES NOT EXIST.");
                    nNextState = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_FAILED;
                }
                else
                {
                    // The entry is removed before the status is examined, so a duplicate reply
                    // with the same ID ends in FAILED.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionId);
                    switch (tGetMaxAdhocGrpSizeRespose.cGetMaxAdhocGrpSizeResponseBody.cGetMaxAdhocGrpSizeRespStatus.Code)
                    {

                        // On "200" the size text is converted with Convert.ToInt32, so "8" stores
                        // 8. A non-numeric value throws and leaves the stored size unchanged; the
                        // result stays CMD_INVALID although the transaction was already removed.
                        case "200":
                            {
                                /* A positive response from the server means that the max adhoc grp size is captured and is stored */
                              
                                m_cEngineLayer.m_DispatcherInfo.m_nMaxAdhocGrpSize = Convert.ToInt32(tGetMaxAdhocGrpSizeRespose.cGetMaxAdhocGrpSizeResponseBody.cGetMaxAdhocGrpSizeCall.MaxGrpSize);
                                // COMPLETED is set only after the size has been stored.
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_COMPLETED;
                                break;
                            }

                        // The codes 400, 500 and 503, and any other value, all end in FAILED
                        // without changing the stored size.
                        case "400":
                            {                               
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_FAILED;
                                break;
                            }

                        case "500":
                            {                              
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_FAILED;
                                break;
                            }

                        case "503":
                            {                               
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_FAILED;
                                break;
                            }

                        default:
                            {                           
                                nNextState = ModuleLoader.Command.CMD_DISPATCHER_CE_EXT_GET_MAX_ADHOC_GRP_SIZE_FAILED;
                                break;
                            }
                    }
                }
            }
            catch (System.Exception exceptMsg)
            {
                // Only logged at HIGH level; the returned command stays CMD_INVALID.
                m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.HIGH, "", "REQUEST TO FETCH MAX ADHOC GROUP SIZE RESPONSE FAILED: " + exceptMsg.ToString());
            }

            m_cEngineLayer.postLoggertNotification(ModuleLoader.eLogMesssageType.LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nNextState;
        }
    }
}
