/*
 * Runs the login and logout exchanges for the engine layer. HandleMessages first checks that the
 * engine is initialized, then passes the message string to one of six handlers based on the
 * command. Request handlers write a fresh transaction ID into a reused parameter object, record
 * the ID in a dictionary, serialize the object to XML, post it to the transport layer and start a
 * command timer. Response handlers decode the reply, match and remove its transaction ID, then
 * either keep waiting on code 202 or stop the timer and report the failure to the UI. Notify
 * handlers settle the final outcome and set IsLogin, so InitializeLoginHandler must run before any
 * request.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using ModuleLoader;
using Dispatcher.Exception;
using XMLParser;


namespace EngineLayerDLL
{
    /// <summary>
    /// Handles the six login and logout commands. Every side effect (logging, auditing, transport,
    /// timers, database operations and UI notifications) goes through the engine layer passed to
    /// the constructor.
    /// </summary>
    public class CLoginHandler : CHandler
    {
        #region private variables

        /// <summary>
        /// Engine layer that all output goes through. It also supplies the XML encoder and decoder,
        /// the ID generator and the timer owner.
        /// </summary>
        private CEngineLayer m_cEngineLayer;
        /// <summary>
        /// Reused for every login request, with only the event name and transaction ID overwritten
        /// each time. It stays null until InitializeLoginHandler runs.
        /// </summary>
        private CLoginParams m_tLoginParams;
        /// <summary>
        /// Reused for every logout request in the same way as the login parameters. It is also
        /// created only by InitializeLoginHandler.
        /// </summary>
        private CLogoutParams m_tLogOutParams;
        #endregion

        #region public variables
        public ProcessState CurrentState { get; private set; }
        /// <summary>
        /// Becomes true only on a login notify with code 200 and false only on a logout notify with
        /// code 200. Because the setter is public, other code can also change it.
        /// </summary>
        public bool IsLogin { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the engine reference. The parameter objects are not built here, so
        /// HandleLoginRequest or HandleLogoutRequest called before InitializeLoginHandler throws on
        /// the null field and ends up in its catch block.
        /// </summary>
        public CLoginHandler(CEngineLayer cEngineLayer)
        {
            m_cEngineLayer = cEngineLayer;
            IsLogin = false;
        }
        //key is login transaction id, value is tasktype
        private Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<String, CTransactionTask>();
        #endregion

        #region public functions
        /// <summary>
        /// Replaces both parameter objects with new ones and discards any earlier instances. It
        /// returns 0 even if construction throws; in that case the exception is shown in a modeless
        /// form instead of being rethrown.
        /// </summary>
        public int InitializeLoginHandler()
        {
            try
            {
                m_tLoginParams = new CLoginParams();
                m_tLogOutParams = new CLogoutParams();
               
            }
            catch (System.Exception ex)
            {
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modeless);
            }

            return 0;
        }

        /// <summary>
        /// Returns -1 when the precondition fails or any exception escapes a handler. Otherwise it
        /// returns 0, including for commands that match no case and do nothing.
        /// </summary>
        public override int HandleMessages(ModuleLoader.Command nCommand, ref CMessage tMessage)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Stops all login and logout traffic until the initialization handler reports that
                // the engine is initialized.
                if (PreConditionCheck() != 0)
                {
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                // The cast requires the message to be a CEngineLayerMessage. Any other type throws
                // InvalidCastException, which is logged as critical, and the method returns -1.
                ModuleLoader.CEngineLayerMessage cEngineMessage = (CEngineLayerMessage)tMessage;
                // Each handler receives only the message string. For requests the string is not
                // read; for responses and notifies it is the XML body to decode.
                switch (nCommand)
                {
                    case Command.CMD_STARTUP_LOGIN_REQ:
                        HandleLoginRequest(cEngineMessage.m_strMessage);
                        break;
                    case Command.CMD_STARTUP_LOGIN_RESP:
                        HandleLoginResponse(cEngineMessage.m_strMessage);
                        break;
                    case Command.CMD_STARTUP_LOGIN_NOTIFY:
                        HandleLoginNotify(cEngineMessage.m_strMessage);
                        break;
                    case Command.CMD_LOGOUT_REQ:
                        HandleLogoutRequest(cEngineMessage.m_strMessage);
                        break;
                    case Command.CMD_LOGOUT_RESP:
                        HandleLogoutResponse(cEngineMessage.m_strMessage);
                        break;
                    case Command.CMD_LOGOUT_NOTIFY:
                        HandleLogoutNotify(cEngineMessage.m_strMessage);
                        break;
                    default:
                        break;
                }

                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return 0;
            }
            catch (Exception ex)
            {
                // Exceptions from the response and notify handlers reach this point, because those
                // handlers have no try block of their own. Control then falls through to the exit
                // log and -1.
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL, ex.ToString());
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return -1;
        }
        #endregion

        #region PreCondition Check functions

        /// <summary>
        /// Yields 0 only when the initialization handler's IsInitialized flag is true. Any
        /// exception while reading it, such as a null handler, is logged and displayed, and the
        /// method still returns -1.
        /// </summary>
        public override int PreConditionCheck()
        {
            int nRetCode = -1;
            try
            {
                if (m_cEngineLayer.m_tIntializationHandler.IsInitialized == true)
                {
                    nRetCode = 0;
                }
            }
            catch (Exception ex)
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Modeless);
            }

            return nRetCode;
        }

        #endregion 

        #region Handler functions

        /// <summary>
        /// Starts a login. It builds a transaction, sends the serialized request to the transport
        /// layer and starts the login command timer. It returns CMD_STARTUP_LOGIN_RESP_PENDING on
        /// success and CMD_ERROR_MESSAGE if any step throws.
        /// </summary>
        private ModuleLoader.Command HandleLoginRequest(String strContent)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Command nRetCmd;
            try
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO LOGIN.");

                // The event name and transaction ID are the only fields changed per request, so
                // any other login parameter values carry over between calls.
                m_tLoginParams.m_strEvent = "login_req";
                // The numeric ID is used three times: as a string in the serialized message and
                // dictionary key, and as a long in the audit and transport calls.
                long transactionId = m_cEngineLayer.GenerateId();
                m_tLoginParams.m_strTxnId = Convert.ToString(transactionId);
                m_cEngineLayer.postAuditMessage("LOGIN","REQUEST TO LOGIN.",transactionId,"");
                
                CTransactionTask cTransactionTask = new CTransactionTask();
                cTransactionTask.m_nTransactionTask = Command.CMD_STARTUP_LOGIN_REQ;
                // The indexer overwrites any entry already stored under the same ID instead of
                // throwing. HandleLoginResponse later looks up the reply's header ID in this
                // dictionary.
                m_mapOfTransactionIDtoTask[m_tLoginParams.m_strTxnId] = cTransactionTask;

                //XML
                byte[] byteArray = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeLoginMessage(m_tLoginParams);
                // The request is posted before the timer starts. If posting throws, no timer runs
                // and the dictionary entry from the line above stays behind.
                m_cEngineLayer.postTransportNotification(Command.CMD_STARTUP_LOGIN_REQ, byteArray,transactionId);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "REQUEST TO LOGIN:    POSTED EVENT TO TRANSPORT LAYER.");
                nRetCmd = Command.CMD_STARTUP_LOGIN_RESP_PENDING;
                // This timer is stopped by the response handler on unknown transactions and
                // failures, and by the notify handler on every code except 202.
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_STARTUP_LOGIN_REQ, true);
            }
            catch (Exception ex)
            {
                // The failure audit below uses ID 0 because transactionId is scoped to the try
                // block and is not available here.
                nRetCmd = Command.CMD_ERROR_MESSAGE;
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO SEND LOGIN FAILED: " + ex.ToString());
                m_cEngineLayer.postAuditMessage("LOGIN","REQUEST TO SEND LOGIN FAILED.",0,"");
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetCmd;
        }

        /// <summary>
        /// Decodes the server's immediate reply to a login request and matches it to the pending
        /// transaction by header ID. Code 202 means keep waiting for a notify; every other code
        /// ends the attempt. Decoding errors and a non-numeric ID in Convert.ToInt64 throw to
        /// HandleMessages.
        /// </summary>
        private ModuleLoader.Command HandleLoginResponse(String msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Command nRetFlags;

            CLoginResponseDeserialization tParams;

            tParams = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CLoginResponseDeserialization>(msgBody);
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + ":" + tParams.cHeader.TransactionID + "RECEIVED LOGIN RESPONSE.");
            string strTransactionId = tParams.cHeader.TransactionID;
            m_cEngineLayer.postAuditMessage("LOGIN", "LOGIN RESPONSE. Code: " + tParams.cloginResponseBody.cDispatcherStatus.Code, Convert.ToInt64(strTransactionId),"");
            CTransactionTask cTranscationTask;
            // TryGetValue leaves the task null when the ID is absent. That selects the branch that
            // stops the timer and logs the transaction as unknown.
            m_mapOfTransactionIDtoTask.TryGetValue(strTransactionId, out cTranscationTask);
            if (cTranscationTask == null)
            {
                m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL, "TransactionID:" + strTransactionId.ToString() + " TRANSACTION DOES NOT EXIST.");
                nRetFlags = Command.CMD_ERROR_MESSAGE;
            }
            else
            {
                // Removing the entry means a second response carrying the same ID takes the
                // not-found branch.
                m_mapOfTransactionIDtoTask.Remove(strTransactionId);
                //Main Logic
                switch(tParams.cloginResponseBody.cDispatcherStatus.Code)     
                {
                    // Accepted but not finished: the login timer keeps running so a missing notify
                    // can still expire it, and the result tells the caller a notify is pending.
                    case "202":
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED LOGIN RESPONSE: LOGIN IN PROGRESS.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "202", "LOGIN SENT TO SERVER.");
                        nRetFlags = Command.CMD_STARTUP_LOGIN_NOTIFY_PENDING;
                        break;
                    // Unlike 500, 503 and the default case, this code also records a
                    // server-not-available audit entry, using the message text taken from the
                    // audit details table.
                    case "412":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "412", ".");
                        nRetFlags = Command.CMD_ERROR_MESSAGE;
                        string strMssage = string.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE].Message);
                        m_cEngineLayer.SetAuditParameters(AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE, strMssage);
                        break;
                    case "500":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "500", ".");
                        nRetFlags = Command.CMD_ERROR_MESSAGE;
                        break;
                    case "503":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "503", ".");
                        nRetFlags = Command.CMD_ERROR_MESSAGE;
                        break;
                    // Any other code, including a null one (a null string switch goes to default),
                    // is shown to the UI as "400".
                    default:
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "400", ".");
                        nRetFlags = Command.CMD_ERROR_MESSAGE;
                        break;

                }
                
            }
            
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetFlags;
        }
        /// <summary>
        /// Forwards a message and audit command to the engine's audit parameters. The notify
        /// handler uses it for success and failure entries.
        /// </summary>
        private void Log_LoginActivity(string message, AuditCommands auditCmd)
        {
            m_cEngineLayer.SetAuditParameters(auditCmd, message);
        }

        /// <summary>
        /// Handles the server's final login outcome. Unlike the response handler, it does not look
        /// up a transaction, and its audit entry uses ID 0. Code 202 leaves the timer running;
        /// every other code stops it.
        /// </summary>
        private ModuleLoader.Command HandleLoginNotify(String msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED LOGIN NOTIFY.");
            Command nRetFlags;
            CLoginNotifyDeserialization tParams;
            tParams = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CLoginNotifyDeserialization>(msgBody);
            m_cEngineLayer.postAuditMessage("LOGIN", "LOGIN NOTIFY. Code: " + tParams.cloginNotifyBody.cDispatcherStatus.Code, 0,"");
            switch (tParams.cloginNotifyBody.cDispatcherStatus.Code)
            {
                // Success path, in order: stop the timer, queue the send-logs database operation,
                // audit the login, confirm to the UI, then set IsLogin. The method returns
                // CMD_STARTUP_LOGIN_SUCCESS.
                case "200":
                    m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                    m_cEngineLayer.executeAsyncDBOperation(QueryID.CMD_SEND_LOGS_DETAILS);
                    m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "LOGIN SUCCESSFULL.");                    

                    Log_LoginActivity(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.OPERATOR_LOGIN_SUCCESSFUL].Message, AuditCommands.OPERATOR_LOGIN_SUCCESSFUL);

                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "200", "LOGIN SUCCESSFULL.");
                    IsLogin = true;
                    nRetFlags = Command.CMD_STARTUP_LOGIN_SUCCESS;
                    break;
                case "412":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                        // Only this exact description text produces a "412" auth-failed message in
                        // the UI; any other description is shown as "503". A null description
                        // throws NullReferenceException, which HandleMessages catches.
                        if (tParams.cloginNotifyBody.cDispatcherStatus.Description.CompareTo("PreConditonFailed - login auth failed") == 0)
                        {
                              m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "412", "PreConditonFailed - "
                            + "login auth failed");
                        }
                        else
                        {
                            m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "503",
                                  ".");
                        }
                        // Both 412 branches, and also 500 and 503, record the same
                        // server-not-available audit entry.
                        Log_LoginActivity(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE].Message, AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE);
                        nRetFlags = Command.CMD_ERROR_MESSAGE;
                        break;
                case "500":
                    m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                    Log_LoginActivity(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE].Message, AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE);
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "500", ".");
                    nRetFlags = Command.CMD_ERROR_MESSAGE;
                    break;
                case "503":
                    m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                    Log_LoginActivity(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE].Message, AuditCommands.CMD_LOGIN_FAILED_SERVER_NOTAVAILABLE);
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "503", ".");
                    nRetFlags = Command.CMD_ERROR_MESSAGE;
                    break;
                // A 202 notify keeps the login timer running. If the generic handler reports that
                // all registrations succeeded, it also marks the network up, stops the
                // network-down timer, tells the UI and retries blinking calls.
                case "202":
                    if (m_cEngineLayer.m_tGenericHandler.IsRegAllSuccess)
                    {
                        m_cEngineLayer.CurrentNetworkStatus = NetworkStatus.NETWORK_UP;
                        m_cEngineLayer.ModuleLoader.StopNetworkDownTimer();
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_NETWORK_UP_MESSAGE, "202", ".");
                        m_cEngineLayer.m_tCallHandler.HandleBlinkExpiry(ModuleLoader.BlinkExpiryTypes.BLINK_CALL_RETRY);
                    }
                    nRetFlags = Command.CMD_STARTUP_LOGIN_NOTIFY_PENDING;
                    break;
                // Unmatched codes stop the timer and show "400", with no audit entry.
                default:
                    m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_STARTUP_LOGIN_REQ);
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGIN_CNF, "400", ".");
                    nRetFlags = Command.CMD_ERROR_MESSAGE;
                    break;
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetFlags;
        }


        /// <summary>
        /// Mirrors HandleLoginRequest for logout. It also records an operator-logout audit entry
        /// before starting the logout timer. It returns CMD_LOGOUT_RESP_PENDING, or
        /// CMD_LOGOUT_ERROR_MESSAGE on any exception.
        /// </summary>
        private ModuleLoader.Command HandleLogoutRequest(String strBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Command nRetFlags = 0;
            try
            {
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO LOGOUT.");

                // As with login, only the event and transaction ID are rewritten on the shared
                // logout parameters object.
                m_tLogOutParams.m_strEvent = "logout_req";
                long transactionId = m_cEngineLayer.GenerateId();
                m_tLogOutParams.m_strTxnId = Convert.ToString(transactionId);
                m_cEngineLayer.postAuditMessage("LOGOUT", "REQUEST TO LOGOUT.", transactionId, "");

                CTransactionTask cTransactionTask = new CTransactionTask();
                cTransactionTask.m_nTransactionTask = Command.CMD_LOGOUT_REQ;
                // The logout entry shares the same dictionary as login entries, keyed by
                // transaction ID.
                m_mapOfTransactionIDtoTask[m_tLogOutParams.m_strTxnId] = cTransactionTask;
                
                byte[] byteArray = m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerializeLogOutMessage(m_tLogOutParams);
                m_cEngineLayer.postTransportNotification(Command.CMD_LOGOUT_REQ, byteArray,transactionId);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "REQUEST TO LOGOUT:    POSTED EVENT TO TRANSPORT LAYER.");
                nRetFlags = Command.CMD_LOGOUT_RESP_PENDING;
                // This runs after the request is posted. If the audit lookup throws here, the
                // request has still been sent, but the method returns CMD_LOGOUT_ERROR_MESSAGE and
                // the timer is not started.
                String strMssage = string.Format(m_cEngineLayer.ModuleLoader.GetAuditDetails()[AuditCommands.CMD_OPERATOR_LOGOUT].Message);
                m_cEngineLayer.SetAuditParameters(AuditCommands.CMD_OPERATOR_LOGOUT, strMssage);
                m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.CMD_LOGOUT_REQ,true);

            }
            catch (Exception ex)
            {
                // The message is logged, and its failure audit below uses ID 0 because
                // transactionId is scoped to the try block.
                nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + " REQUEST TO SEND LOGOUT FAILED: " + ex.ToString());
                m_cEngineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND LOGOUT FAILED.",0,"");
            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetFlags;
        }
        /// <summary>
        /// Decodes the immediate logout reply and matches its header ID against the pending
        /// transactions. Decoding errors and a non-numeric ID throw to HandleMessages, since there
        /// is no try block here.
        /// </summary>
        private Command HandleLogoutResponse(String msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            Command nRetFlags = 0;

            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED LOGOUT RESPONSE.");
            CLogOutResponse tParams;
            tParams = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CLogOutResponse>(msgBody);

            string strTransactionId = tParams.cHeader.TransactionID;
            m_cEngineLayer.postAuditMessage("LOGOUT", "LOGOUT RESPONSE. Code: " + tParams.tloginResponseBody.tLogOutRespStatus.Code, Convert.ToInt64(strTransactionId),"");
            CTransactionTask cTranscationTask;
            m_mapOfTransactionIDtoTask.TryGetValue(strTransactionId, out cTranscationTask);

            // An unknown ID stops the logout timer and returns CMD_ERROR_MESSAGE rather than the
            // logout-specific error command.
            if (cTranscationTask == null)
            {
                m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_LOGOUT_REQ);
                m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL, "TransactionID:" + strTransactionId.ToString() + " TRANSACTION DOES NOT EXIST.");
                nRetFlags = Command.CMD_ERROR_MESSAGE;
            }
            else
            {
                // The entry is removed so a repeated response with the same ID is treated as
                // unknown.
                if (m_mapOfTransactionIDtoTask.ContainsKey(strTransactionId))
                {
                    m_mapOfTransactionIDtoTask.Remove(strTransactionId);
                }
                

                //Main Logic
                switch (tParams.tloginResponseBody.tLogOutRespStatus.Code)     
                {
                    // Accepted: the logout timer keeps running until a notify arrives, and the
                    // method returns CMD_LOGOUT_NOTIFY_PENDING.
                    case "202":
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED LOGOUT RESPONSE: LOGOUT IN PROGRESS.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "202", "LOGOUT SENT TO SERVER.");
                        nRetFlags = Command.CMD_LOGOUT_NOTIFY_PENDING;
                        break;
                    // Codes 412, 500 and 503 and the default case behave identically. Each stops
                    // the timer, queues the logout-logs database operation and shows "400" with an
                    // empty message.
                    case "412":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_LOGOUT_REQ);
                        m_cEngineLayer.executeAsyncDBOperation(QueryID.CMD_SEND_LOGOUT_LOGS_DETAILS);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                        nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                       
                        break;
                    case "500":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_LOGOUT_REQ);
                        m_cEngineLayer.executeAsyncDBOperation(QueryID.CMD_SEND_LOGOUT_LOGS_DETAILS);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                        nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                      
                        break;
                    case "503":
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_LOGOUT_REQ);
                        m_cEngineLayer.executeAsyncDBOperation(QueryID.CMD_SEND_LOGOUT_LOGS_DETAILS);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                        nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                        break;

                    default:
                        m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_LOGOUT_REQ);
                        m_cEngineLayer.executeAsyncDBOperation(QueryID.CMD_SEND_LOGOUT_LOGS_DETAILS);
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                        nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                        break;

                }

            }
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetFlags;
        }

        /// <summary>
        /// Handles the final logout outcome. The timer is stopped before decoding, so even a notify
        /// that fails to decode still clears it. Only code 200 clears IsLogin.
        /// </summary>
        private Command HandleLogoutNotify(String msgBody)
        {
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Stopping first means no logout timeout can fire after any notify, whatever its code.
            m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.CMD_LOGOUT_REQ);

            Command nRetFlags = 0;
            
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "RECEIVED LOGOUT NOTIFY.");
            CLogOutNotify tParams;
            tParams = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CLogOutNotify>(msgBody);
            m_cEngineLayer.postAuditMessage("LOGOUT", "LOGOUT NOTIFY. Code: " + tParams.tloginNotifyBody.tLogOutRespNotifyStatus.Code, 0,"");
            switch (tParams.tloginNotifyBody.tLogOutRespNotifyStatus.Code)
            {
                // The only success path: confirm to the UI, clear IsLogin and return
                // CMD_LOGOUT_SUCCESS.
                case "200":
                    {
                        m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID.ToString() + "LOGOUT SUCCESSFULL.");
                        m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "200", "LOGOUT SUCCESSFULL.");
                        IsLogin = false;
                        nRetFlags = Command.CMD_LOGOUT_SUCCESS;
                        break;
                    }
                // Every failure code, and any code not listed, shows "400" and returns
                // CMD_LOGOUT_ERROR_MESSAGE.
                case "412":
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                    nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                    break;
                case "500":
                    nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                    break;
                case "503":
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                    nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                    break;

                default:
                    m_cEngineLayer.SendUINotification(UINotificationEvent.UI_LOGOUT_CNF, "400", "");
                    nRetFlags = Command.CMD_LOGOUT_ERROR_MESSAGE;
                    break;
            }
            // The logout-logs database operation runs after every decoded notify, successful or
            // not. If decoding throws, this line is never reached.
            m_cEngineLayer.executeAsyncDBOperation(QueryID.CMD_SEND_LOGOUT_LOGS_DETAILS);
            m_cEngineLayer.postLoggertNotification(eLogMesssageType.LOG_INFORMATION, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nRetFlags;
        }
        #endregion
    }
}
