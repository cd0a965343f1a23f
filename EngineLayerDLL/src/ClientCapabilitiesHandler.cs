/*
 * Drives the client capabilities exchange between the UI and the transport layer. HandleMessages
 * casts the incoming message to CEngineLayerMessage and routes its string body by command. A UI
 * request is stored in the shared params object, tagged with a fresh transaction ID, serialized
 * and posted to transport. A transport response or notify is deserialized, and its status code is
 * forwarded to the UI as a set-capability notification. InitializeClientCapabilitiesHandler must
 * run first, because the request path writes into the params object it creates.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DispatcherShared;
using XMLParser;
using ModuleLoader;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    /// <summary>
    /// Transition type with no behaviour of its own; it only hands state and command to
    /// StateTransition.
    /// </summary>
    class CClientCapabilitiesStateTransition : StateTransition
    {
        public CClientCapabilitiesStateTransition(ProcessState nCurrentState, Command nCommand) : base(nCurrentState, nCommand) { }
    }

    public class CClientCapabilitiesHandler : CHandler
    {
        private Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask
                                        = new Dictionary<String, CTransactionTask>();
      
        public ProcessState CurrentState { get; private set; }

        private CEngineLayer m_cEngineLayer;
        /// <summary>
        /// A single instance is reused by every request: each request overwrites its active-FS,
        /// event and transaction ID fields, and any other fields keep whatever values they already
        /// hold.
        /// </summary>
        private CSetClientCapabilitiesParams m_tClientCapabilitiesParams;

        public CClientCapabilitiesHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
        }

        public int InitializeClientCapabilitiesHandler()
        {
            //Clearing capabilities structure
            try
            {
                // Replacing the instance discards values left by earlier requests. If construction
                // throws, the error is only displayed and 0 is still returned, so the field keeps
                // its previous value, which is null on the first call.
                m_tClientCapabilitiesParams = new CSetClientCapabilitiesParams();
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e);
            }
            return 0;
        }

       /// <summary>
       /// Always returns 0. Errors from the cast or from any handler, including a non-numeric
       /// transaction ID in a response, are caught here, logged with the full exception text and
       /// displayed, so the caller never sees a failure status.
       /// </summary>
       public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                             "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int status = 0;

            try
            {
                // Typecast the packet object to required type
                CEngineLayerMessage cEngineMessage = (CEngineLayerMessage)tMessage;

                // Commands other than these three match no case, so nothing is done and 0 is
                // returned.
                switch (nCommand)
                {
                    case Command.E_CAPABILITIES_REQUEST_FROM_UI:
                        HandleClientCapabilitiesRequest(cEngineMessage.m_strMessage);
                         break;
                    case Command.E_SETCAPABILITIES_RESPONSE_FROM_TL:
                        HandleSetClientCapabilitiesResponse(cEngineMessage.m_strMessage);
                        break;
                    case Command.E_SETCAPABILITIES_NOTIFY_FROM_TL:
                        HandleClientCapabilitiesNotify(cEngineMessage.m_strMessage);
                        break;

                }
            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_ERROR, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e);
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                             "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return status;
        }

        // Pre Condition check returns 0
        public override int PreConditionCheck()
        {
            // No condition is checked, so unlike the login-gated expiry handler this one always
            // reports 0.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                             "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int status = 0;

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                             "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            return status;

        }

         //Handler function to handle  REQUEST from UI
        ///<summary>
        /// Handler to handle SetClientCapabilities request
        /// </summary>
        private Command HandleClientCapabilitiesRequest(String msgBody)
        {
            // Returns E_SETCAPABILITIES_REQUEST_TO_TL once the request is posted. If any step
            // throws it returns E_SETCAPABILITIES_ERROR, including the NullReferenceException
            // raised when InitializeClientCapabilitiesHandler has not run and the params object is
            // still null.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                             "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nCurrentState;
            try
            {
                // The UI message body is stored unparsed as the active-FS value.
                m_tClientCapabilitiesParams.m_strClientActiveFS = msgBody;
                m_tClientCapabilitiesParams.m_strEvent = "setcapabilities_req";
                // TRANSACTION ID
                long lTransId = m_cEngineLayer.GenerateId();
                // The generated ID is stored as a decimal string, so 42 becomes "42", while the
                // numeric value goes to audit and transport; the response handler converts its
                // TransactionID string back to a long with Convert.ToInt64.
                m_tClientCapabilitiesParams.m_strTxnId = Convert.ToString(lTransId);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_INFO, m_tClientCapabilitiesParams.m_strTxnId, "GET ClientCapabilities REQUEST.");
                m_cEngineLayer.postAuditMessage("CAPABILITIES",
                                                "HANDLING SETCLIENTCAPABILITIES REQUEST",
                                                lTransId, String.Empty);
                var loginRequestBytes = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeClientCapabilitiesMessage(m_tClientCapabilitiesParams);
                m_cEngineLayer.postTransportNotification(Command.E_SETCAPABILITIES_REQUEST_FROM_EL, loginRequestBytes, lTransId);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, m_tClientCapabilitiesParams.m_strTxnId, "GET ClientCapabilities REQUEST. SENT TO TRANSPORT LAYER.");

                nCurrentState = Command.E_SETCAPABILITIES_REQUEST_TO_TL;

            }
            catch (Exception e)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_ERROR, " ", "HANDLING SETCLIENTCAPABILITIES REQUEST. FAILURE TO SEND: " + e.ToString());
                 nCurrentState = Command.E_SETCAPABILITIES_ERROR;
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                         "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
           
            return nCurrentState;

        }

        //Handler function to handle CSetClientCapabilitiesResp from Dispatcher
        ///<summary>
        ///HandleSetClientCapabilitiesResponse() - Handles responses from Dispatcher
        /// </summary>
        private void HandleSetClientCapabilitiesResponse(String msgBody)
        {
            // Has no try block of its own. A failed deserialization, a null Header or Body, or a
            // TransactionID that is not a base-10 integer (Convert.ToInt64 throws FormatException)
            // propagates to HandleMessages, and in that case no UI notification is sent.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                        "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            CSetClientCapabilitiesResp cSetCapabilitiesResp = (CSetClientCapabilitiesResp)m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSetClientCapabilitiesResp>(msgBody);
            String strTransID = cSetCapabilitiesResp.Header.TransactionID;
            m_cEngineLayer.postAuditMessage("CAPABILITIES",
                                                "HANDLING SETCLIENTCAPABILITIES RESPONSE", Convert.ToInt64(strTransID), String.Empty);
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, cSetCapabilitiesResp.Header.TransactionID, "ClientCapabilities RESPONSE RECEIVED. CODE : " + cSetCapabilitiesResp.Body.Status.Code);
            //Filling a UIEvent to update that capabilities response is received and posting it to UI.
            CUIEvent uiEvent = new CUIEvent();
            // Uses the same event type as the notify path, with the status code copied unchanged.
            uiEvent.m_nEvent = UINotificationEvent.E_SET_CAPABILITY_NOTIFICATION;
            uiEvent.m_strCode = cSetCapabilitiesResp.Body.Status.Code;
            m_cEngineLayer.SendUINotification(uiEvent);
 
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                      "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        //Handler function to handle SetClientCapabilitiesNotifyResp from Dispatcher
        ///<summary>
        ///HandleClientCapabilitiesNotify() - Handles notification from Dispatcher
        /// </summary>
        private void HandleClientCapabilitiesNotify(String msgBody)
        {
            // Unlike the response path, failures are caught and only logged here, so a bad notify
            // never reaches the HandleMessages catch or ExceptionManager; no transaction ID is
            // read or audited.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                      "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "", "Set ClientCapabilities NOTIFY RECEIVED.");


                try
                {
                    // The notify type exposes its status through cDispatcherBody.cDispatcherStatus
                    // rather than through Body.Status as in the response type.
                    CSetClientCapabilitiesNotifyDeserialization cdispatcherNotify = (CSetClientCapabilitiesNotifyDeserialization)m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSetClientCapabilitiesNotifyDeserialization>(msgBody);
                    CUIEvent uiEvent = new CUIEvent();
                    uiEvent.m_nEvent = UINotificationEvent.E_SET_CAPABILITY_NOTIFICATION;
                    uiEvent.m_strCode = cdispatcherNotify.cDispatcherBody.cDispatcherStatus.Code;
                    m_cEngineLayer.SendUINotification(uiEvent);
                }
                catch (Exception ex)
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_ERROR, "Set ClientCapabilities NOTIFY FAILED", ex.Message);
                }

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.E_DEBUG, "",
                    "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        
    }     
}
