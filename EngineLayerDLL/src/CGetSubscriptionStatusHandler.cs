/*
 * Runs the subscription-status exchange with the dispatcher. A GET_SUBSCRIPTION_STATUS command
 * builds a request under a new transaction id and records a pending task under that id. It then
 * serializes the request, posts it to the transport and starts a command timer. A
 * GET_SUBSCRIPTION_STATUS_RESPONSE is decoded and matched to its pending task by transaction id,
 * and its status is turned into a UI REGISTER notification and a Command.
 * SUBSCRIPTION_STATUS_NOTIFY messages are handled without the pending map.
 * InitializeGetSubscriptionStatusHandler must run before a request is sent, and HandleMessages
 * dispatches only once the engine layer reports it is initialized.
 */
using System;
using ModuleLoader;
using System.Web.Script.Serialization;
using XMLParser;
using System.Reflection;
using System.Collections.Generic;
using Dispatcher.Exception;
namespace EngineLayerDLL
{
    public class CGetSubscriptionStatusHandler : CHandler
    {
        public ProcessState CurrentState { get; private set; }
        /// <summary>
        /// Shared engine layer used for logging, auditing, id generation, XML encoding and
        /// decoding, transport posting, UI notifications and command timers.
        /// </summary>
        private CEngineLayer m_cEngineLayer;
        /// <summary>
        /// A single params object reused by every request; each request overwrites its event name
        /// and transaction id, so it is null until InitializeGetSubscriptionStatusHandler has run.
        /// </summary>
        private CGetSubscriptionParams m_tGetSubscriptionParams;
        /// <summary>
        /// Pending requests keyed by the decimal string of their transaction id; an entry is added
        /// when a request is sent and removed when a matching response arrives.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        /// <summary>
        /// Only keeps the engine layer; the request params are created later by
        /// InitializeGetSubscriptionStatusHandler.
        /// </summary>
        public CGetSubscriptionStatusHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
        }

        /// <summary>
        /// Creates the reusable request params; returns 0 even when construction throws, in which
        /// case the exception is only shown through ExceptionManager and the params stay null.
        /// </summary>
        public int InitializeGetSubscriptionStatusHandler()
        {
            try
            {
                m_tGetSubscriptionParams = new CGetSubscriptionParams();

            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 after dispatching when the precondition passes, even for a command that
        /// matches no case; returns -1 when the precondition fails or when a handler or the cast
        /// throws.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (PreConditionCheck() == 0)
                {


                    // Throws InvalidCastException if the message is not a CEngineLayerMessage; the
                    // catch below turns that into -1.
                    CEngineLayerMessage tEngineLayerMessage = (CEngineLayerMessage)tMessage;

                    // Exceptions from the private handlers, such as a failed XML decode or a
                    // non-numeric transaction id, are not caught there and land in the catch of
                    // this method.
                    switch (nCommand)
                    {
                        case Command.GET_SUBSCRIPTION_STATUS:
                            {
                                HandleGetSubscriptionStatus(tEngineLayerMessage.m_strMessage);
                                break;
                            }
                        case Command.GET_SUBSCRIPTION_STATUS_RESPONSE:
                            {
                                HandleGetSubscriptionStatusResponse(tEngineLayerMessage.m_strMessage);
                                break;
                            }
                        case Command.SUBSCRIPTION_STATUS_NOTIFY:
                            {
                                HandleSubscriptionStatusNtfy(tEngineLayerMessage.m_strMessage);
                                break;
                            }
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            // Reached only when the precondition fails or an exception was caught, because the
            // successful dispatch returns 0 above.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return -1;
        }
        /// <summary>
        /// Returns 0 only when the initialization handler reports IsInitialized; returns -1 if it
        /// does not, or if reading it throws, for example a NullReferenceException when the handler
        /// is null.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (m_cEngineLayer.m_tIntializationHandler.IsInitialized)
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            return -1;
        }

        /// <summary>
        /// Builds and sends one status request and returns GET_SUBSCRIPTION_STATUS_SUCCESS, or
        /// GET_SUBSCRIPTION_STATUS_FAILURE if any step throws; the string argument is not read.
        /// </summary>
        private Command HandleGetSubscriptionStatus(string strGetSubscriptionStatus)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.INVALID;
            try
            {
                m_tGetSubscriptionParams.m_strEvent = "subscription_status_req";
                long nTransactionID;
                // The generated id becomes the request's transaction id; for example, 42 is stored
                // as "42", and a response whose header carries "42" finds the task.
                nTransactionID = m_cEngineLayer.GenerateId();
                m_tGetSubscriptionParams.m_strTxnId = System.Convert.ToString(nTransactionID);

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, m_tGetSubscriptionParams.m_strTxnId, "GET SUBSCRIPTION STATUS REQUEST.");
                m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "GET SUBSCRIPTION STATUS REQUEST.", nTransactionID, "");
                // The task is stored before the request is sent, so the response can find it. If
                // serializing or posting throws after this point, the entry stays in the map.
                CTransactionTask task = new CTransactionTask();
                task.m_nTransactionTask = Command.GET_SUBSCRIPTION_STATUS;
                // The indexer overwrites an entry with the same id instead of throwing as Add
                // would.
                m_mapOfTransactionIDtoTask[m_tGetSubscriptionParams.m_strTxnId] = task;

                byte[] byBuffer = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeGetSubscriptionReqMessage(m_tGetSubscriptionParams);
               System.Console.WriteLine(BitConverter.ToString(byBuffer));

                // The numeric id travels with the payload to the transport layer, and the UI is
                // then told with code "100" that the request is under way.
                m_cEngineLayer.postTransportNotification(Command.GET_SUBSCRIPTION_STATUS, byBuffer, nTransactionID);
                m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "100", "");
                nCommand = Command.GET_SUBSCRIPTION_STATUS_SUCCESS;
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, m_tGetSubscriptionParams.m_strTxnId, "GET SUBSCRIPTION STATUS. SENT TO TRANSPORT LAYER.");
                // Started only after the request has been posted;
                // HandleGetSubscriptionStatusResponse stops it as soon as any response arrives.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.GET_SUBSCRIPTION_STATUS, true);
            }
            catch (Exception ex)
            {
                // On failure the audit entry carries transaction id 0, because the generated id is
                // scoped to the try block.
                nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, " ", "Error :" + ex.ToString() + "GET SUBSCRIPTION STATUS. SENDING FAILED.");
                m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "GET SUBSCRIPTION STATUS. SENDING FAILED.", 0, "");
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// Decodes a response, matches it to a pending task and maps the response code to a
        /// Command. Nothing here is caught, so a decode error, a missing header or a non-numeric id
        /// propagates to HandleMessages.
        /// </summary>
        private Command HandleGetSubscriptionStatusResponse(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Stopped before the lookup, so the timer ends even for a response whose transaction
            // is unknown.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
            Command nCommand;
            CGetSubscriptionStatusResponseDeserialization cGetSubscriptionStatusResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CGetSubscriptionStatusResponseDeserialization>(msgBody);
            string strTransactionID = cGetSubscriptionStatusResponse.cHeader.TransactionID;
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, strTransactionID, "SUBSCRIPTION STATUS RESPONSE.");
            // Convert.ToInt64 throws FormatException on a non-numeric id and yields 0 for a null
            // string.
            long nTransactionID = Convert.ToInt64(strTransactionID);
            CTransactionTask task;
            // When the id is missing, TryGetValue leaves task null, which the next branch treats
            // as an unknown transaction.
            m_mapOfTransactionIDtoTask.TryGetValue(strTransactionID, out task);
            if (task == null)
            {
                m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, strTransactionID, "GET SUBSCRIPTION STATUS RESPONSE. TRANSACTION DOES NOT EXIST.");
                m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTIONSTATUSRESPONSE. TRANSACTIONID DOES NOT EXIST.", nTransactionID, "");
                nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
            }
            else
            {
                // The entry is removed before the code is examined, so a repeated response with
                // the same id takes the unknown-transaction branch.
                m_mapOfTransactionIDtoTask.Remove(strTransactionID);
                // Only "200" goes on to the subscription-status mapping. "400", "404", "500",
                // "503" and any other code all send REGISTER "400"/"INVALID" to the UI and return
                // GET_SUBSCRIPTION_STATUS_FAILURE, differing only in their log text.
                switch (cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Code)
                {
                    case "200":
                        {
                            string strSubscriptionStatus = cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherSubscriptionStatus.subscriptionStatus;
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, strTransactionID, "GET SUBSCRIPTION STATUS RESPONSE. FETCHED SUCCESFULLY.");
                            m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "GET SUBSCRIPTION STATUS RESPONSE: Code:" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Code, nTransactionID, "");
                            nCommand = HandleDispatcherSubscriptionStatus(strSubscriptionStatus, 200);
                            break;
                        }
                    case "400":
                        {
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, strTransactionID, "ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description +
                                                                            "GET SUBSCRIPTION STATUS RESPONSE. FETCHED FAILED.");
                            m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTIONSTATUSRESPONSE. FETCHED FAILED. ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description, nTransactionID, "");
                            m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "400", "INVALID");
                            nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
                            break;
                        }
                    case "404":
                        {
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, strTransactionID, "ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description +
                                                                                        "GET SUBSCRIPTION STATUS RESPONSE. FETCHED FAILED.");
                            m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTIONSTATUSRESPONSE. FETCHED FAILED. ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description, nTransactionID, "");
                            m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "400", "INVALID");
                            nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
                            break;
                        }
                    case "500":
                        {
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, strTransactionID, "ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description +
                                                                                        "GET SUBSCRIPTION STATUS RESPONSE. FETCHED FAILED.");
                            m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTIONSTATUSRESPONSE. FETCHED FAILED. ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description, nTransactionID, "");
                            m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "400", "INVALID");
                            nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
                            break;
                        }
                    case "503":
                        {
                            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
                            // Unlike the other error cases, this log line has no "ErrorDescription
                            // :" prefix.
                            m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, strTransactionID,
                                                                                    cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description + "GET SUBSCRIPTION STATUS RESPONSE. FETCHED FAILED.");
                            m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTIONSTATUSRESPONSE. FETCHED FAILED. ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description, nTransactionID, "");
                            m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "400", "INVALID");
                            nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
                            break;
                        }
                    default:
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.GET_SUBSCRIPTION_STATUS);
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, strTransactionID, "ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description +
                                                                    "GET SUBSCRIPTION STATUS RESPONSE. FETCHED FAILED.");
                        m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTIONSTATUSRESPONSE. FETCHED FAILED. ErrorDescription :" + cGetSubscriptionStatusResponse.cGetSubReqResponseBody.cDispatcherResponseStatus.Description, nTransactionID, "");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "400", "INVALID");
                        nCommand = Command.GET_SUBSCRIPTION_STATUS_FAILURE;
                        break;
                }
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// Maps the dispatcher's subscription status to a UI notification and a Command. The
        /// comparison is exact and case-sensitive, so "enabled" falls to default. A null status
        /// also goes to default.
        /// </summary>
        private Command HandleDispatcherSubscriptionStatus(string strSubscriptionStatus,int nCode)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nCommand;
            switch (strSubscriptionStatus)
            {
                case "NOT_CONFIGURED":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. ACTIVATION REQUIRED.");

                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "NOT_CONFIGURED");
                        nCommand = Command.SUBSCRIPTION_CRED_INVALID;
                        break;
                    }
                // ENABLED is the only status that yields SUBSCRIPTION_ENABLED; every other branch
                // returns SUBSCRIPTION_CRED_INVALID.
                case "ENABLED":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. ALREADY ACTIVATED.");

                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "ENABLED");
                        nCommand = Command.SUBSCRIPTION_ENABLED;
                        break;
                    }
                case "CANCELLED":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. ACTIVATION REQUIRED.");
                        // CANCELLED, DELETED, CLIENT_TYPE_CHANGED and INVALID tell the UI
                        // NOT_CONFIGURED, the same as NOT_CONFIGURED itself, and differ only in
                        // the log text.
                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "NOT_CONFIGURED");
                        nCommand = Command.SUBSCRIPTION_CRED_INVALID;
                        break;
                    }
                case "DELETED":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. USER DELETED.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "NOT_CONFIGURED");
                        nCommand = Command.SUBSCRIPTION_CRED_INVALID;
                        break;
                    }
                case "CLIENT_TYPE_CHANGED":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. CLIENT TYPE CHANGED.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "NOT_CONFIGURED");
                        nCommand = Command.SUBSCRIPTION_CRED_INVALID;
                        break;
                    }
                case "INVALID":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. ACTIVATION KEY INVALID.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "NOT_CONFIGURED");
                        nCommand = Command.SUBSCRIPTION_CRED_INVALID;
                        break;
                    }
                // An unrecognised status is reported to the UI as "400"/"INVALID" rather than
                // "200", although the returned Command matches the other non-enabled cases.
                default:
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "GET SUBSCRIPTION STATUS RESPONSE. UNKNOWN ERROR.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "400", "INVALID");
                        nCommand = Command.SUBSCRIPTION_CRED_INVALID;
                        break;
                    }
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }

        /// <summary>
        /// Handles an unsolicited status push, with no transaction lookup and no timer. The result
        /// is SUBSCRIPTION_ENABLED unless the status is one of the listed changes, and in that case
        /// no UI notification is sent.
        /// </summary>
        private Command HandleSubscriptionStatusNtfy(string msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Command nCommand = Command.SUBSCRIPTION_ENABLED;
            CSubscriptionStatusNotify cSubscriptionStatusNotify = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CSubscriptionStatusNotify>(msgBody);
            // String concatenation accepts a null status here, but the CompareTo calls below would
            // then throw NullReferenceException, which reaches the catch in HandleMessages.
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, null, "SUBSCRIPTION STATUS Notify: " + cSubscriptionStatusNotify.tSubscriptionStatusNotifyBody.tSubscriptionStatusNotifyDispatcher.SubscriptionStatus);
            m_cEngineLayer.postAuditMessage("GETSUBSCRIPTIONSTATUS", "SUBSCRIPTION STATUS NOTIFY: " + cSubscriptionStatusNotify.tSubscriptionStatusNotifyBody.tSubscriptionStatusNotifyDispatcher.SubscriptionStatus, 0, "");
            // CRED_CHANGED, DELETED and CANCELLED are all reported to the UI as CRED_CHANGED; for
            // example, a push of "DELETED" sends REGISTER "200"/"CRED_CHANGED", returns
            // SUBSCRIPTION_STATUS_NOTIFY and records the CRED_CHANGE audit parameters.
            if (cSubscriptionStatusNotify.tSubscriptionStatusNotifyBody.tSubscriptionStatusNotifyDispatcher.SubscriptionStatus.CompareTo("CRED_CHANGED") == 0 ||
                cSubscriptionStatusNotify.tSubscriptionStatusNotifyBody.tSubscriptionStatusNotifyDispatcher.SubscriptionStatus.CompareTo("DELETED") == 0 ||
                cSubscriptionStatusNotify.tSubscriptionStatusNotifyBody.tSubscriptionStatusNotifyDispatcher.SubscriptionStatus.CompareTo("CANCELLED") == 0)
            {
                m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "CRED_CHANGED");
                nCommand = Command.SUBSCRIPTION_STATUS_NOTIFY;
                // string.Format is called with no arguments, so the configured message must not
                // contain placeholders such as {0}; an unescaped brace makes it throw
                // FormatException.
                string CRED_CHANGE_message = string.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CRED_CHANGE].Message);
                m_cEngineLayer.SetAuditParameters(AuditCommands.CRED_CHANGE, CRED_CHANGE_message);
            }
            else if (cSubscriptionStatusNotify.tSubscriptionStatusNotifyBody.tSubscriptionStatusNotifyDispatcher.SubscriptionStatus.CompareTo("CLIENT_TYPE_CHANGED") == 0)
            {
                m_cEngineLayer.SendUINotification(UINotificationEvent.REGISTER, "200", "CLIENT_TYPE_CHANGED");
                nCommand = Command.SUBSCRIPTION_STATUS_NOTIFY;
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nCommand;
        }
    }
    public class CInputData
    {
        /// <summary>
        /// Static, so a single value is shared across the process rather than held per instance.
        /// </summary>
        public static string m_strBody;
    }
}
