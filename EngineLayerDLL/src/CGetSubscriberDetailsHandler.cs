/*
 * Runs the engine's subscriber-details and self-presence exchanges with the transport layer.
 * HandleMessages checks that initialization has finished, then routes each command to a private
 * handler. Request handlers fill a reused params object, key a CTransactionTask by a fresh
 * transaction id in m_mapOfTransactionIDtoTask, send the serialized bytes to transport and start a
 * command timer. Response handlers stop that timer, find and remove the map entry, and turn the
 * reply code into stored dispatcher info, database updates and UI events.
 * InitializeGetSubscriberDetailsHandler must run before any request command, because the request
 * handlers write into the params objects it creates.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dispatcher.Exception;
using ModuleLoader;
using XMLParser;

namespace EngineLayerDLL
{
    /// <summary>
    /// Handler for the subscriber-details, self-presence and name-change commands; it reads and
    /// updates the dispatcher info and module loader held by the engine layer.
    /// </summary>
    public class CGetSubscriberDetailsHandler : CHandler
    {
        /// <summary>
        /// Owning engine layer: logging, audit, transport, decoder, encoder, timers and dispatcher
        /// info all go through it.
        /// </summary>
        private CEngineLayer m_cEngineLayer;      
        /// <summary>
        /// One request object reused for every details request; each send overwrites its event and
        /// transaction id.
        /// </summary>
        private CGetSubscriptionDetailsParams m_tGetSubscriptionDetailParams;
        private CSelfPresenceChangeReqParams m_tSelfPresenceChangeRequest;
        /// <summary>
        /// Pending requests keyed by transaction id as a decimal string. An entry is added when a
        /// request is sent and removed when its response matches. The indexer overwrites an entry
        /// if an id repeats.
        /// </summary>
        Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        public ProcessState CurrentState { get; private set; }

        /// <summary>
        /// Only stores the engine layer; the params objects stay null until
        /// InitializeGetSubscriberDetailsHandler is called.
        /// </summary>
        public CGetSubscriberDetailsHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;           
        }

        /// <summary>
        /// Creates the two reused request objects and always returns 0; calling it again discards
        /// any half-filled request data.
        /// </summary>
        public int InitializeGetSubscriberDetailsHandler() 
        {
            m_tGetSubscriptionDetailParams = new CGetSubscriptionDetailsParams();
            m_tSelfPresenceChangeRequest = new CSelfPresenceChangeReqParams();
            return 0;
        }

        //for handling all incoming request or response
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Any command is ignored while the initialization handler reports not initialized,
                // and the method then falls through to return -1.
                if (PreConditionCheck() == 0)
                {
                    // A message that is not a CEngineLayerMessage throws InvalidCastException
                    // here, which the catch below logs and displays.
                    CEngineLayerMessage tMsg = (CEngineLayerMessage)tMessage;
                    // The Command each private handler returns is not used here; callers see only
                    // 0 or -1.
                    switch (nCommand)
                    {
                        case Command.CMD_GET_DISPATCHER_DETAILS_REQ:
                            HandleGetDispatcherDetails(tMsg.m_strMessage); 
                            break;
                        case Command.CMD_GET_DISPATCHER_DETAILS_RESP:
                            HandleSubscriberDetailsResp(tMsg.m_strMessage); 
                            break;
                        case Command.CMD_SELF_PRESENCE_CHANGE_REQ:
                            HandleSelfPresenceChangeReq(tMsg.m_strMessage);
                            break;
                        case Command.CMD_SELF_PRESNCE_CHANGE_RESP:
                            HandleSelfPresenceChangeResponse(tMsg.m_strMessage);
                            break;
                        case Command.CMD_SELF_PRESENCE_CHANGE_NOTIFY:
                            HandleSelfPresenceNotify(tMsg.m_strMessage);
                            break;
                        case Command.CMD_DISPATCHER_NAME_CHANGE_NOTIFY:
                            HandleSubscriberNameChange(tMsg.m_strMessage);
                            break;
                        // This is the value HandleGetDispatcherDetails returns after sending;
                        // receiving it as a command has no effect.
                        case Command.CMD_FORWARD_MSG_REQUEST_CMPT_DISPLAY:
                            break;
                        default:
                    break;
                    }
                    // The success path returns here, so the EXIT log line below is not written for
                    // handled commands.
                    return 0;
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);
            }
            // Reached only when the precondition failed or an exception was caught.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return -1;
        }

        /// <summary>
        /// Returns 0 once the engine's initialization handler is initialized and -1 otherwise. An
        /// exception while reading the flag is logged, displayed and also yields -1.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (m_cEngineLayer.m_tIntializationHandler.IsInitialized == true)
                {
                    return 0; // success.
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.MessageBox);
            }
            return -1; // fail
        }

        /// <summary>
        /// Builds and sends a subscriber-details request. It returns
        /// CMD_FORWARD_MSG_REQUEST_CMPT_DISPLAY once the message is handed to transport, or
        /// CMD_EXIT if any step throws.
        /// </summary>
        private Command HandleGetDispatcherDetails(string strData)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nNextCommand;
            try
            {
                m_tGetSubscriptionDetailParams.m_strEvent = "subscriber_details_req";
                // The id becomes the map key and the header transaction id. For example, 42 is
                // stored as "42", and the response must carry "42" to be matched.
                long nTransactionId = m_cEngineLayer.GenerateId();
                m_tGetSubscriptionDetailParams.m_strTxnId = Convert.ToString(nTransactionId);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumINFO, m_tGetSubscriptionDetailParams.m_strTxnId, "REQUEST TO FETCH SUBSCRIBER DETAILS.");
                m_cEngineLayer.postAuditMessage("GETSUBSCRIBERDETAILS", "REQUEST TO FETCH SUBSCRIBER DETAILS.", nTransactionId,"");
                CTransactionTask cTransTask = new CTransactionTask();
                cTransTask.m_nTransactionTask = Command.CMD_GET_DISPATCHER_DETAILS_REQ;
                // The pending entry is registered before sending, so a fast response still finds
                // it.
                m_mapOfTransactionIDtoTask[m_tGetSubscriptionDetailParams.m_strTxnId] = cTransTask;
                byte[] arrMessage = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeGetSubscriberDetailsReqMessage(m_tGetSubscriptionDetailParams);
                Console.WriteLine(BitConverter.ToString(arrMessage));
                m_cEngineLayer.postTransportNotification(Command.CMD_GET_DISPATCHER_DETAILS_REQ, arrMessage, nTransactionId);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumINFO, m_tGetSubscriptionDetailParams.m_strTxnId, "REQUEST TO FETCH SUBSCRIBER DETAILS. SENT TO TRANSPORT LAYER.");
                // The timer stays running until HandleSubscriberDetailsResp stops it on the
                // matching reply.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_GET_DISPATCHER_DETAILS_REQ,true);
                nNextCommand = Command.CMD_FORWARD_MSG_REQUEST_CMPT_DISPLAY;
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, m_tGetSubscriptionDetailParams.m_strTxnId, "REQUEST TO FETCH SUBSCRIBER DETAILS. FAILED:" + e.ToString());
                nNextCommand = Command.CMD_EXIT;
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_GET_DISPATCHER_DETAILS_REQ,true);
            return nNextCommand;
        }

        /// <summary>
        /// Applies a dispatcher name change pushed by the server. It returns
        /// CMD_DISPATCHER_NAME_CHANGE_NOTIFY when a non-empty name was applied. It returns
        /// CMD_ERROR for an empty name or for any parse failure.
        /// </summary>
        private Command HandleSubscriberNameChange(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nNextCommand = Command.CMD_ERROR;
            try
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumINFO, " ", "DISPATCHER NAME CHANGE.");
                // A body whose nested elements are missing throws NullReferenceException on the
                // next line and ends in the catch.
                SubscriberNameChangeNotify oSubscriberNameChangeNotify = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<SubscriberNameChangeNotify>(msgBody);
                string strNewDispatcherName = oSubscriberNameChangeNotify.subscriberNameChangeBody.dispatcher.NewDispatcherName;
                // A null or empty new name changes nothing and sends no UI event.
                if (false == String.IsNullOrEmpty(strNewDispatcherName))
                {
                    // The audit text template receives MDN as {0}, the new name as {1} and the
                    // stored name as {2}. The stored name is read here, before SetDispatcherName
                    // runs.
                    string strDetails = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.DISPATCHERNAMECHANGE].Message, m_cEngineLayer.m_DispatcherInfo.m_strDispatcherMDN, strNewDispatcherName, m_cEngineLayer.m_DispatcherInfo.m_strDispatcherName);
                    m_cEngineLayer.SetAuditParameters(AuditCommands.DISPATCHERNAMECHANGE, strDetails);
                    m_cEngineLayer.SetDispatcherName(strNewDispatcherName);
                    CUIEvent oUIevent = new CUIEvent();
                    oUIevent.m_nEvent = UINotificationEvent.DISPATCHER_NAME_CHANGE;
                    oUIevent.m_strCode = "200";
                    oUIevent.m_strDispatcherName = strNewDispatcherName;
                    m_cEngineLayer.SendUINotification(oUIevent);
                    nNextCommand = Command.CMD_DISPATCHER_NAME_CHANGE_NOTIFY;
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, " ", "DISPATCHER NAME CHANGE. FAILED:" + e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nNextCommand;
        }
        
        /// <summary>
        /// Handles the reply to a details request. It stops the request timer first, so the timer
        /// is stopped even if the body cannot be parsed. It then matches the transaction and acts
        /// on the status code.
        /// </summary>
        private Command HandleSubscriberDetailsResp(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_GET_DISPATCHER_DETAILS_REQ);
            Command nNextCommand = Command.CMD_ERROR;
            try
            {
                // Parse failures, missing nested elements or a non-numeric transaction id throw
                // before the map is touched and return CMD_ERROR.
                CGetSubscriberDetailsResponseDeserialization oParams = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CGetSubscriberDetailsResponseDeserialization>(msgBody);
                String sTransactionId = oParams.cHeader.TransactionID;
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, sTransactionId, "REQUEST TO FETCH SUBSCRIBER DETAILS RESPONSE DESCRIPTION: " +  oParams.cGetSubDetReqResponseBody.cGetDispatcherDetRespStatus.Description);
                // Convert.ToInt64 needs a numeric id; "42" gives 42 for the audit record.
                m_cEngineLayer.postAuditMessage("GETSUBSCRIBERDETAILS", "FETCH SUBSCRIBER DETAILS RESPONSE Code:"+ oParams.cGetSubDetReqResponseBody.cGetDispatcherDetRespStatus.Code, Convert.ToInt64(sTransactionId), "");               
                CTransactionTask cTransactionTask;
                m_mapOfTransactionIDtoTask.TryGetValue(sTransactionId, out cTransactionTask);
                // An unknown or already answered transaction id is logged and ends with CMD_EXIT,
                // with no UI event.
                if (cTransactionTask == null)
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, sTransactionId.ToString(), "TRANSACTION DOES NOT EXIST.");
                    nNextCommand=Command.CMD_EXIT;
                }
                else
                {
                    // Removing the entry means a duplicate reply with the same id takes the branch
                    // above.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionId);
                    switch (oParams.cGetSubDetReqResponseBody.cGetDispatcherDetRespStatus.Code)
                    {
                        // On success the MDN, name and dial plan are stored, and the stored
                        // presence is set to OFFLINE. That presence is then persisted through the
                        // UPDATE_SELF_PRESENCE query.
                        case "200":            
                                    m_cEngineLayer.m_DispatcherInfo.m_strDispatcherMDN = oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.MDN;
                                    m_cEngineLayer.m_DispatcherInfo.m_strDispatcherName = oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.Name;
                                    m_cEngineLayer.ModuleLoader.SetDispatcherDialPlanInformation(oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.ContryCode,oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.InternationalDialCode,oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.NatialDialCode);                                                 
                                    m_cEngineLayer.m_DispatcherInfo.m_strDispatcherPresenceStatus = "OFFLINE";                                    
                                    m_cEngineLayer.executeAsyncDBOperation(QueryID.UPDATE_SELF_PRESENCE);
                                    CUIEvent oSendPresenceEvent = new CUIEvent();
                                    oSendPresenceEvent.m_nEvent = UINotificationEvent.CMD_GET_DISPATCHER_DETAILS;
                                    oSendPresenceEvent.m_strCode = "200";
                                    oSendPresenceEvent.m_strDispatcherName = oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.Name;
                                    oSendPresenceEvent.m_strDispatcherMDN = oParams.cGetSubDetReqResponseBody.cGetDispatcherDetStatus.MDN;
                                    oSendPresenceEvent.m_strPresenceStatus = "AVAILABLE";
                                    m_cEngineLayer.SendUINotification(oSendPresenceEvent);
                                    // This is the only path that returns
                                    // CMD_GET_DISPATCHER_DETAILS_SUCCESS.
                                    nNextCommand = Command.CMD_GET_DISPATCHER_DETAILS_SUCCESS;
                                    break;
                        // Codes 400, 404, 500 and 503 are forwarded to the UI as they arrive, and
                        // each ends with CMD_EXIT.
                        case "400":
                                    //send UI Event Bad Request
                                    m_cEngineLayer.SendUINotification(UINotificationEvent.CMD_GET_DISPATCHER_DETAILS, "400", "");
                                    nNextCommand = Command.CMD_EXIT;
                                    break;
                        case "404":
                                    //send UI Event Not Found
                                    m_cEngineLayer.SendUINotification(UINotificationEvent.CMD_GET_DISPATCHER_DETAILS, "404", "");
                                    nNextCommand = Command.CMD_EXIT;
                                    break;
                        case "500":
                                    //send UI Event Internal Server Error
                                    m_cEngineLayer.SendUINotification(UINotificationEvent.CMD_GET_DISPATCHER_DETAILS, "500", "");
                                    nNextCommand = Command.CMD_EXIT;
                                    break;
                        case "503":
                                    //send UI Event Service Unavailable
                                    m_cEngineLayer.SendUINotification(UINotificationEvent.CMD_GET_DISPATCHER_DETAILS, "503", "");
                                    nNextCommand = Command.CMD_EXIT;
                                    break;
                        // Any other code, such as "401", is reported to the UI as "400".
                        default:
                                    //send UI Event Bad Request
                                    m_cEngineLayer.SendUINotification(UINotificationEvent.CMD_GET_DISPATCHER_DETAILS, "400", "");
                                    nNextCommand = Command.CMD_EXIT;
                                    break;
                    }
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, "", "REQUEST TO FETCH SUBSCRIBER DETAILS RESPONSE FAILED: "+e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nNextCommand;
        }

        #region SELF_PRESENCE_REQ_RES_HANDLE
        /// <summary>
        /// Sends a presence change request. msgBody is the requested presence text itself, not XML,
        /// and it is copied into the request object. The method returns
        /// CMD_SELF_PRESENCE_CHANGE_REQ whether or not the send succeeded.
        /// </summary>
        private Command HandleSelfPresenceChangeReq(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nNextCommand;
            try
            {
                m_tSelfPresenceChangeRequest.m_strEvent = "presence_req";
                long nTransactionId_Presence = m_cEngineLayer.GenerateId();
                m_tSelfPresenceChangeRequest.m_strTxnId = Convert.ToString(nTransactionId_Presence);
                m_tSelfPresenceChangeRequest.m_strPresenceStatus = msgBody;
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, m_tSelfPresenceChangeRequest.m_strTxnId, "REQUEST TO CHANGE PRESENCE STATUS." + msgBody);
                m_cEngineLayer.postAuditMessage("SELFPRESENCENOTIFICATION", "REQUEST TO CHANGE PRESENCE STATUS: "+ msgBody, nTransactionId_Presence,"");
                CTransactionTask cTransTask = new CTransactionTask();
                cTransTask.m_nTransactionTask = Command.CMD_SELF_PRESENCE_CHANGE_REQ;
                // The entry is keyed the same way as details requests, so both kinds share one map
                // and one id sequence.
                this.m_mapOfTransactionIDtoTask[m_tSelfPresenceChangeRequest.m_strTxnId] = cTransTask;
                byte[] arrMessage = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerializeSelfPresenceMessage(m_tSelfPresenceChangeRequest);
                Console.WriteLine(BitConverter.ToString(arrMessage));
                m_cEngineLayer.postTransportNotification(Command.CMD_SELF_PRESENCE_CHANGE_REQ, arrMessage, nTransactionId_Presence);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG,m_tSelfPresenceChangeRequest.m_strTxnId, "REQUEST TO CHANGE PRESENCE STATUS. SENT TO TRANSPORT LAYER.");
                nNextCommand = Command.CMD_SELF_PRESENCE_CHANGE_REQ;
                // This timer is stopped by a rejected response or by the later presence notify.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_SELF_PRESENCE_CHANGE_REQ,true);
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION,m_tSelfPresenceChangeRequest.m_strTxnId, "REQUEST TO FETCH SUBSCRIBER DETAILS. FAILED:" + e.ToString());
                    nNextCommand = Command.CMD_SELF_PRESENCE_CHANGE_REQ;
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nNextCommand;
        }

        /// <summary>
        /// Handles the immediate reply to a presence request. It returns CMD_ABORT for an unknown
        /// transaction and CMD_ERROR on parse failure. Otherwise it returns
        /// CMD_SELF_PRESENCE_CHANGE_REQ.
        /// </summary>
        private Command HandleSelfPresenceChangeResponse(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nNextCommand = Command.CMD_ERROR;
            try
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "DispatcherID: "+ m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED SELF PRESENCE CHANGE RESPONSE.");
                CSelfPresenceChangeResponse oPresenceChangeResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSelfPresenceChangeResponse>(msgBody);
                String sTransactionId = oPresenceChangeResponse.cHeader.TransactionID;
                // The audit record is written before the transaction lookup, so replies with
                // unknown ids are still audited.
                m_cEngineLayer.postAuditMessage("SELFPRESENCENOTIFICATION", "SELF PRESENCE CHANGE RESPONSE. Code :" + oPresenceChangeResponse.tSelfPresenceResponseBody.tSelfPresenceRespStatus.Code, Convert.ToInt64(sTransactionId),"");
                CTransactionTask cTransactionTask;
                m_mapOfTransactionIDtoTask.TryGetValue(sTransactionId, out cTransactionTask);
                // An unknown id stops the presence timer even though no matching request is
                // pending.
                if (cTransactionTask == null)
                {
                    m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_SELF_PRESENCE_CHANGE_REQ);
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, "TransactionID:"+sTransactionId.ToString()+" TRANSACTION DOES NOT EXIST.");
                    nNextCommand = Command.CMD_ABORT;
                }
                else
                {
                    // The entry is removed for every known id, whatever the status code.
                    m_mapOfTransactionIDtoTask.Remove(sTransactionId);
                    switch (oPresenceChangeResponse.tSelfPresenceResponseBody.tSelfPresenceRespStatus.Code)
                    {
                        // 202 means the change is only accepted, so the timer keeps running until
                        // HandleSelfPresenceNotify delivers the final state.
                        case "202"://Accepted
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "DispatcherID: "+ m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED SELF PRESENCE CHANGE RESPONSE: SELF PRESENCE CHANGE IN PROGRESS.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.SELF_PRESENCE_CHANGE, "202", "SELF PRESENCE CHANGE IN PROGRESS.");
                        nNextCommand = Command.CMD_SELF_PRESENCE_CHANGE_REQ;
                            break;
                        // Any code other than 202 stops the timer and reports "400" to the UI.
                        default:
                            //send error to UI: Self Presence Failed
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_SELF_PRESENCE_CHANGE_REQ);
                            m_cEngineLayer.SendUINotification(UINotificationEvent.SELF_PRESENCE_CHANGE, "400", "FAILED TO CHANGE SELF PRESENCE.");
                            nNextCommand = Command.CMD_SELF_PRESENCE_CHANGE_REQ;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, "SELF PRESENCE CHANGE RESPONSE FAILED : ",e.Message);
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
           return nNextCommand;
        }

        /// <summary>
        /// Applies the server's final presence notification. It stops the presence timer on entry,
        /// whatever the content. No transaction lookup is done, so audits use id 0.
        /// </summary>
        private Command HandleSelfPresenceNotify(string msgBody) {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_SELF_PRESENCE_CHANGE_REQ); 
            Command nNextCommand = Command.CMD_ERROR;
            try
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumINFO, " ", "SELF PRESENCE CHANGE.");
                CSelfPresenceChangeNotify oSelfPresenceChangeNotify = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSelfPresenceChangeNotify>(msgBody);
                m_cEngineLayer.postAuditMessage("SELFPRESENCENOTIFICATION", "SELF PRESENCE CHANGE NOTIFY. Code :" + oSelfPresenceChangeNotify.tDispatcherBody.tDispatcherNotifyStatus.Code, 0,"");
                switch (oSelfPresenceChangeNotify.tDispatcherBody.tDispatcherNotifyStatus.Code)
                {
                    // With stored "OFFLINE" and notified "AVAILABLE", the audit template gets
                    // ("AVAILABLE", "OFFLINE"). If the two are equal, no audit parameters are set,
                    // but the value is still stored, persisted and sent to the UI.
                    case "200":
                                string sDetails=String.Empty;
                                if (m_cEngineLayer.m_DispatcherInfo.m_strDispatcherPresenceStatus != oSelfPresenceChangeNotify.tDispatcherBody.tDispatcherContent.Presence)
                                {
                                    sDetails = String.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.DISPATCHERPRESENCECHANGE].Message, oSelfPresenceChangeNotify.tDispatcherBody.tDispatcherContent.Presence, m_cEngineLayer.m_DispatcherInfo.m_strDispatcherPresenceStatus);
                                    m_cEngineLayer.SetAuditParameters(AuditCommands.DISPATCHERPRESENCECHANGE, sDetails);
                                }
                                    // The stored presence is overwritten before the UI event is
                                    // built, so the event carries the new value.
                                    m_cEngineLayer.m_DispatcherInfo.m_strDispatcherPresenceStatus = oSelfPresenceChangeNotify.tDispatcherBody.tDispatcherContent.Presence;
                                    m_cEngineLayer.executeAsyncDBOperation(QueryID.UPDATE_SELF_PRESENCE);
                                    CUIEvent oSendPresenceEvent = new CUIEvent();
                                    oSendPresenceEvent.m_nEvent = UINotificationEvent.SELF_PRESENCE_CHANGE;
                                    oSendPresenceEvent.m_strCode = "200";
                                    oSendPresenceEvent.m_strDispatcherName = m_cEngineLayer.m_DispatcherInfo.m_strDispatcherName;
                                    oSendPresenceEvent.m_strPresenceStatus = m_cEngineLayer.m_DispatcherInfo.m_strDispatcherPresenceStatus;
                                    m_cEngineLayer.postAuditMessage("SELFPRESENCENOTIFICATION", "SELF PRESENCE NOTIFY PRESENCE STATE: " +oSendPresenceEvent.m_strPresenceStatus,0,"");
                                    m_cEngineLayer.SendUINotification(oSendPresenceEvent);
                                    nNextCommand = Command.CMD_SELF_PRESENCE_CHANGE_NOTIFY;
                                    break;
                    // A non-200 notify leaves the stored presence unchanged and sends "400" with
                    // empty text.
                    default://send error to UI: Self Presence Failed
                                    m_cEngineLayer.SendUINotification(UINotificationEvent.SELF_PRESENCE_CHANGE, "400", "");
                                    nNextCommand = Command.CMD_SELF_PRESENCE_CHANGE_NOTIFY;
                                    break;
                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumEXCEPTION, " ", "SELF PRESENCE CHANGE. FAILED:" + e.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.enumDEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nNextCommand;
        }
        #endregion SELF_PRESENCE_REQ_RES_HANDLE

    }
}
