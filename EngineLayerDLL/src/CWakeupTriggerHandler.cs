/*
 * Sends a wake-up trigger request once the user is logged in on a supported network, and matches
 * the reply by transaction ID. HandleMessages first runs PreConditionCheck. Only then does it
 * dispatch CMD_WAKEUP_TRIGGER_REQ to HandleWakeupTrigger, or CMD_WAKEUP_TRIGGER_RESP to
 * HandleWakeupTriggerResp. HandleWakeupTrigger serializes the shared parameter object with a fresh
 * ID, records a pending task and posts the bytes to transport. HandleWakeupTriggerResp parses the
 * reply, removes the pending task and turns its status code into success or failure.
 * InitializeWakeupTriggerHandler must run before a request is sent, because it creates the
 * parameter object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ModuleLoader;
using XMLParser;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    /// <summary>
    /// Only passes the state and command to StateTransition.
    /// </summary>
    class CWakeupTriggerTransition : StateTransition
    {
        public CWakeupTriggerTransition(ProcessState nCurrentState, Command nCommand)
            : base(nCurrentState, nCommand)
        {

        }
    }

    public class CWakeupTriggerHandler : CHandler
    {
        public ProcessState CurrentState { get; private set; }

        private CEngineLayer m_cEngineLayer = null;

        /// <summary>
        /// Shared by all requests; each send overwrites its event name and transaction ID before
        /// serializing it.
        /// </summary>
        private XMLParser.CWakeupTriggerParams m_tWakeupTriggerParams;

        /// <summary>
        /// Pending requests keyed by transaction ID string; an entry is added on send and removed
        /// on the first matching response.
        /// </summary>
        private Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<String, CTransactionTask>();

        public CWakeupTriggerHandler(CEngineLayer cEngineLayer)
        {
            try
            {
                m_cEngineLayer = cEngineLayer;
            }
            catch (Exception exp)
            {
                ExceptionManager.Instance.Display(exp.Message, exp);
            }
        }

        public int InitializeWakeupTriggerHandler()
        {
            try
            {
                m_tWakeupTriggerParams = new XMLParser.CWakeupTriggerParams();
            }
            catch (Exception exp)
            {
                ExceptionManager.Instance.Display(exp.Message, exp);
            }

            return (int)ProcessingResult.SUCCESS;
        }

        /// <summary>
        /// Returns SUCCESS only when the precondition holds and dispatch completes without
        /// throwing. A failed precondition or any exception, including a message that is not a
        /// CEngineLayerMessage, returns FAILURE. Unknown commands pass the check and still return
        /// SUCCESS.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                if (this.PreConditionCheck() == (int)ProcessingResult.SUCCESS)
                {

                    CEngineLayerMessage tEngineMessage = (CEngineLayerMessage)tMessage;

                    switch (nCommand)
                    {
                        case Command.CMD_WAKEUP_TRIGGER_REQ:
                            HandleWakeupTrigger(tEngineMessage.m_strMessage);
                            break;

                        case Command.CMD_WAKEUP_TRIGGER_RESP:
                            HandleWakeupTriggerResp(tEngineMessage.m_strMessage);
                            break;
                    }

                    // The exit log is written on both the early-return path and the fall-through
                    // path.
                    this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return (int)ProcessingResult.SUCCESS;
                }
            }
            catch (Exception exp)
            {
                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, exp.ToString());
                ExceptionManager.Instance.Display(exp.Message, exp);
            }

            this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return (int)ProcessingResult.FAILURE;
        }

        /// <summary>
        /// SUCCESS requires both a logged-in state and a network status of IPA_MODE or MSN_MODE.
        /// Being logged in under any other status, or any exception while reading the state, gives
        /// FAILURE.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                NetworkStatus nNetworkStatus = this.m_cEngineLayer.CurrentNetworkStatus;

                if (this.m_cEngineLayer.m_tLoginHandler.IsLogin == true)
                {
                    if (NetworkStatus.IPA_MODE == nNetworkStatus
                        || NetworkStatus.MSN_MODE == nNetworkStatus)
                    {
                        return (int)ProcessingResult.SUCCESS;
                    }
                }
            }
            catch (Exception exp)
            {
                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, exp.ToString());

                ExceptionManager.Instance.Display(exp.Message, exp);
            }

            return (int)ProcessingResult.FAILURE;
        }

        /// <summary>
        /// Returns CMD_WAKEUP_TRIGGER_RESP_WAIT after posting, or CMD_WAKEUP_TRIGGER_FAILED if any
        /// step throws. Unlike the track-app send, no command timer is started.
        /// </summary>
        private Command HandleWakeupTrigger(String strData)
        {
            this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command nCommand;
            try
            {
                this.m_tWakeupTriggerParams.m_strEvent = "user_action_req";

                long lnTransactionID = this.m_cEngineLayer.GenerateId();
                this.m_tWakeupTriggerParams.m_strTxnId = Convert.ToString(lnTransactionID);

                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_MEDIUM, this.m_tWakeupTriggerParams.m_strTxnId, "REQUEST TO WAKEUP TRIGGER.");

                this.m_cEngineLayer.postAuditMessage("WAKEUPTRIGGER", "REQUEST TO WAKEUP TRIGGER.", lnTransactionID, "");
                
                //Transaction Processing
                CTransactionTask tTransactionTaskInitialize = new CTransactionTask();
                // Both the task and the transport post are tagged CMD_SUBSCRIPTION_TRIGGER_REQ,
                // not a wake-up command.
                tTransactionTaskInitialize.m_nTransactionTask = Command.CMD_SUBSCRIPTION_TRIGGER_REQ;

                m_mapOfTransactionIDtoTask[this.m_tWakeupTriggerParams.m_strTxnId] = tTransactionTaskInitialize;

                // generate XML and send it to transport
                Byte[] byMessage = this.m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeWakeupTriggerReqMessage(m_tWakeupTriggerParams);
                // Writes the serialized bytes to the console as dash-separated hex pairs.
                Console.WriteLine(BitConverter.ToString(byMessage));

                this.m_cEngineLayer.postTransportNotification(Command.CMD_SUBSCRIPTION_TRIGGER_REQ, byMessage, lnTransactionID);

                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_MEDIUM, this.m_tWakeupTriggerParams.m_strTxnId, "REQUEST TO WAKEUP TRIGGER. SENT TO TRANSPORT LAYER.");

                nCommand = Command.CMD_WAKEUP_TRIGGER_RESP_WAIT;
            }
            catch (Exception exp)
            {
                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_MEDIUM, this.m_tWakeupTriggerParams.m_strTxnId, "REQUEST TO WAKEUP TRIGGER. FAILED:" + exp.ToString());

                nCommand = Command.CMD_WAKEUP_TRIGGER_FAILED;
            }

            this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return nCommand;
        }

        /// <summary>
        /// Returns CMD_WAKEUP_TRIGGER_SUCCESSFUL only for a known ID with code "200". An unknown or
        /// already answered ID, or any other code, gives CMD_WAKEUP_TRIGGER_FAILED. A parse error
        /// gives CMD_NULL through the catch.
        /// </summary>
        private Command HandleWakeupTriggerResp(String msgBody)
        {
            this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command nCommand = Command.CMD_NULL;

            try
            {
                CWakeupTriggerResponseDeserialization tWakeupTriggerResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CWakeupTriggerResponseDeserialization>(msgBody);
                String strTransactionID = tWakeupTriggerResponse.cHeader.TransactionID;
                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_MEDIUM, strTransactionID, "REQUEST TO WAKEUP TRIGGER RESPONSE DESCRIPTION: " + tWakeupTriggerResponse.cWakeupTriggerResponseBody.cWakeupTriggerRespStatus.Description);

                // Convert.ToInt64 throws here for a non-numeric ID, before the pending lookup
                // runs.
                this.m_cEngineLayer.postAuditMessage("WAKEUPTRIGGER", "WAKEUP TRIGGER RESPONSE Code:" + tWakeupTriggerResponse.cWakeupTriggerResponseBody.cWakeupTriggerRespStatus.Code, Convert.ToInt64(strTransactionID), "");
                CTransactionTask tTransactionTaskInitialize = null;
                m_mapOfTransactionIDtoTask.TryGetValue(strTransactionID, out tTransactionTaskInitialize);
                if (tTransactionTaskInitialize == null)
                {
                    this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, strTransactionID, "TRANSACTION DOES NOT EXIST.");

                    nCommand = Command.CMD_WAKEUP_TRIGGER_FAILED;
                }
                else
                {
                    // Removal happens before the code is checked, so a failed reply also clears
                    // the pending request.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    if (tWakeupTriggerResponse.cWakeupTriggerResponseBody.cWakeupTriggerRespStatus.Code == "200")
                    {
                        nCommand = Command.CMD_WAKEUP_TRIGGER_SUCCESSFUL;
                    }
                    else
                    {
                        nCommand = Command.CMD_WAKEUP_TRIGGER_FAILED;
                   }
                }
            }
            catch (Exception exp)
            {
                this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_CRITICAL, "", "REQUEST TO WAKEUP TRIGGER RESPONSE FAILED: " + exp.ToString());
            }

            this.m_cEngineLayer.postLoggertNotification(Priority.PRIORITY_LOW, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return nCommand;
        }
    }
}
