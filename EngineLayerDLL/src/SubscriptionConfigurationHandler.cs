/*
 * Routes engine-layer commands about subscriber configuration. A request gets a new transaction
 * id, which is recorded in a map and sent to the transport. The matching response is looked up by
 * that id and its command timer is stopped. On code 200 the response's interval, server path and
 * upgrade path are stored as parameters, and each response status is reported to the UI. A change
 * notification stores the same three values and posts them to the client component over IPC.
 * Failures inside the handlers are logged rather than rethrown.
 */
using System;
using System.Reflection;
using ModuleLoader;
using XMLParser;
using System.Collections.Generic;
using Dispatcher_Queue;
using System.Messaging;
using Dispatcher.Exception;

namespace EngineLayerDLL
{
    public class SubscriptionConfigurationHandler : CHandler
    {
        /// <summary>
        /// One params object is shared by every request; each request overwrites its event name and
        /// transaction id before serializing it.
        /// </summary>
        SubscriberConfigurationParams _subscriberConfigurationParams;
        CEngineLayer _engineLayer;
        ModuleLoader.IModuleLoader _moduleLoaderInterface;
        /// <summary>
        /// Keyed by the transaction id as a decimal string. A request adds its entry and the
        /// matching response removes it. A response whose id has no entry is only logged.
        /// </summary>
        private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        public SubscriptionConfigurationHandler(CEngineLayer engineLayer, ModuleLoader.IModuleLoader moduleLoader)
        {
            _engineLayer = engineLayer;
            _moduleLoaderInterface = moduleLoader;
            _subscriberConfigurationParams = new SubscriberConfigurationParams();
        }
        /// <summary>
        /// Returns 0 when the login handler reports a logged-in session and -1 otherwise. It also
        /// returns -1 when reading the login state throws, after the exception is displayed.
        /// </summary>
        public override int PreConditionCheck()
        {

            try
            {
                if (_engineLayer.m_tLoginHandler.IsLogin) return 0;

            }
            catch (System.Exception ex)
            {
                ExceptionManager.Instance.Display(ex.Message, ex);
            }

            return -1;
        }
        /// <summary>
        /// Does no work and always returns 0.
        /// </summary>
        public int InitializeSubscriptionConfigurationHandler()
        {
            return 0;
        }
        /// <summary>
        /// Returns 0 when a command is handled. It returns -1 when the login check fails or when
        /// anything inside throws. Once logged in, unknown commands and the external status notify
        /// also return 0.
        /// </summary>
        public override int HandleMessages(Command command, ref CMessage message)
        {

            try
            {
                // These two commands are checked before the login precondition, so they are
                // forwarded even without a session. Each posts a fixed body; the
                // application-specific code is what tells the two apart.
                if(command == Command.LCMS_Client_Upgrade_Req)
                {
                    PopulateWyUpdateInformationAndSend("LCMS_Client_Upgrade_Req ", 181);
                    return 0;
                }else if(command ==  Command.LCMS_Exit_AppLauncher)
                {
                    PopulateWyUpdateInformationAndSend("LCMS_Exit_AppLauncher ", 182);
                    return 0;
                }
                else
                {
                    if (PreConditionCheck() == 0)
                    {
                        // A message of another type throws here. The catch below displays it and
                        // the method returns -1.
                        CEngineLayerMessage enginelayerMessage = (CEngineLayerMessage)message;
                        switch (command)
                        {
                            case Command.LCMS_Subscription_Configuration_Req:
                                HandleSubscriptionConfigurationRequest(enginelayerMessage.m_strMessage);
                                break;
                            case Command.LCMS_Subscription_Configuration_Res:
                                HandleSubscriptionConfigurationResponse(enginelayerMessage.m_strMessage);
                                break;
                            case Command.LCMS_Software_Update_Info_Change_Notify:
                                HandleSoftwareUpdateInfoChangeNotify(enginelayerMessage.m_strMessage);
                                break;
                            case Command.LCMS_Subscription_Configuration_Ext_Status_Notify:
                                //this case is intentionally kept empty. Ext Status Notify will be handled by
                                //the originator of the business transaction.
                                break;
                            default:
                                break;
                        }
                        return 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionManager.Instance.Display(ex.Message, ex);
            }
            return -1;
        }
        void HandleSubscriptionConfigurationRequest(string msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Started before the try block, so the timer runs even if building or sending the
            // request throws. Only a response with a known transaction id stops it.
            _engineLayer.ModuleLoader.StartCommandTimer(Command.LCMS_Subscription_Configuration_Req, true);
            try
            {

                ((CParams)_subscriberConfigurationParams).m_strEvent = "subscriber_config_req";
                // The numeric id goes to the audit and transport calls. Its string form becomes
                // the map key and the id in the serialized request, and the response handler
                // converts it back with ToInt64.
                long subscriptionConfigurationRequestTxnID = _engineLayer.GenerateId();
                ((CParams)_subscriberConfigurationParams).m_strTxnId = System.Convert.ToString(subscriptionConfigurationRequestTxnID);
                _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, ((CParams)(_subscriberConfigurationParams)).m_strTxnId, "SENDING SUBSCRIBER CONFIGURATION.");
                _engineLayer.postAuditMessage("GETSUBSCRIBERCONFIGURATION", "TRACK SUBSCRIBER CONFIGURATION", subscriptionConfigurationRequestTxnID, "");
                CTransactionTask transactionTask = new CTransactionTask();
                transactionTask.m_nTransactionTask = Command.LCMS_Subscription_Configuration_Req;
                // Recorded before the request is posted, so the entry already exists when a
                // response carrying this id is handled.
                m_mapOfTransactionIDtoTask[((CParams)(_subscriberConfigurationParams)).m_strTxnId] = transactionTask;

                byte[] requestData = _engineLayer.m_DispatchXMLEncoderSerializer.SerializeSuscriberConfigurationReq(_subscriberConfigurationParams);
                _engineLayer.postTransportNotification(Command.LCMS_Subscription_Configuration_Req, requestData, subscriptionConfigurationRequestTxnID);

            }
            catch (System.Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL_MESSAGE, " ", "HANDLING SUBSCRIBER CONFIGURATION REQUEST. FAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }
        void HandleSubscriptionConfigurationResponse(string msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // A body that does not deserialize throws. No audit, timer or map change happens,
                // and only the critical log entry is written.
                SubscriberConigurationResponse subsriptionConfigurationResponse =
                           _engineLayer.m_DispatchXMLDecoder.Deserialize<SubscriberConigurationResponse>(msgBody);
                string transactionId = subsriptionConfigurationResponse.header.TransactionID;
                // A non-numeric id also throws here, before the map is consulted. That leaves any
                // pending entry and the running timer untouched.
                long subscriptionConfigurationResponseTxnId = System.Convert.ToInt64(transactionId);
                //track subscriber configuration
                _engineLayer.postAuditMessage("GETSUBSCRIBERCONFIGURATION", "SUBSCRIBER CONFIGURATION: " + subsriptionConfigurationResponse.body.status.Description, subscriptionConfigurationResponseTxnId, "");
                CTransactionTask transactionTask;
                // When the id is absent, TryGetValue leaves transactionTask null, which selects
                // the branch below.
                m_mapOfTransactionIDtoTask.TryGetValue(transactionId, out transactionTask);
                if (transactionTask == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, transactionId, "HANDLING SUBSCRIBER CONFIGURATION RESPONSE. TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    _engineLayer.ModuleLoader.StopCommandTimer(Command.LCMS_Subscription_Configuration_Req);
                    _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, transactionId, "HANDLING SUBSCRIBER CONFIGURATION RESPONSE. DESCRIPTION: " + subsriptionConfigurationResponse.body.status.Description);
                    // Removed before the status is examined, so a repeated response with the same
                    // id is treated as an unknown transaction.
                    m_mapOfTransactionIDtoTask.Remove(transactionId);
                    // The status code is compared as a string. Only "200" stores values; "400",
                    // "412", "500" and "503" are passed to the UI unchanged. Any other code, for
                    // example "404", is reported to the UI as "400".
                    switch (subsriptionConfigurationResponse.body.status.Code)
                    {
                        case "200":
                            {
                                // If one of these updates throws, the later updates and the UI
                                // notification are skipped. The map entry has already been removed
                                // at that point.
                                _engineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("WYUPDATEEXPIRYINTERVAL", subsriptionConfigurationResponse.body.subscriberConfiguration.Interval);
                                _engineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("WYUPDATESERVERPATH", subsriptionConfigurationResponse.body.subscriberConfiguration.ServerPath);
                                _engineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("WYUPDATEUPGRADEPATH", subsriptionConfigurationResponse.body.subscriberConfiguration.UpdatePath);
                                _engineLayer.SendUINotification(UINotificationEvent.LCMSGUI_STATUS, "200", "SUBSCRIBER CONFIGURATION");
                                break;
                            }
                          case "400":
                                _engineLayer.SendUINotification(UINotificationEvent.LCMSGUI_STATUS, "400", "SUBSCRIBER CONFIGURATION");
                                break;
                            case "412":
                                _engineLayer.SendUINotification(UINotificationEvent.LCMSGUI_STATUS, "412", "SUBSCRIBER CONFIGURATION");
                                break;
                            case "500":
                                _engineLayer.SendUINotification(UINotificationEvent.LCMSGUI_STATUS, "500", "SUBSCRIBER CONFIGURATION");
                                break;
                            case "503":
                                _engineLayer.SendUINotification(UINotificationEvent.LCMSGUI_STATUS, "503", "SUBSCRIBER CONFIGURATION");
                                break;
                            default:
                                _engineLayer.SendUINotification(UINotificationEvent.LCMSGUI_STATUS, "400", "SUBSCRIBER CONFIGURATION");
                                break;
                        }
                    }
            }
            catch (System.Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL_MESSAGE, " ", "HANDLING SUBSCRIBER CONFIGURATION RESPONSE. FAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        void HandleSoftwareUpdateInfoChangeNotify(string msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                SoftwareUpdateChangeNotify softwareUpdateNotify =
                            _engineLayer.m_DispatchXMLDecoder.Deserialize<SoftwareUpdateChangeNotify>(msgBody);

                // The audit uses transaction id 0 because the notification is not tied to a
                // request. It touches neither the timer nor the transaction map.
                _engineLayer.postAuditMessage("SOFTWAREUPDATEINFOCHANGENOTIFY", "SUBSCRIBER CONFIGURATION NOTIFICATION RECEIVED FROM CDE", 0, "NOTIFICATION");
                // A missing Body or Configuration element throws here and is caught below. In that
                // case no parameters are changed and nothing is posted over IPC.
                HandleSubscriptionConfiguration(softwareUpdateNotify.Body.Configuration.Interval,
                                          softwareUpdateNotify.Body.Configuration.ServerPath,
                                          softwareUpdateNotify.Body.Configuration.UpdatePath);
            }
            catch (System.Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL_MESSAGE, " ", "HANDLING SUBSCRIBER CONFIGURATION RESPONSE. FAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Persists the three values first and then forwards them. If a database update throws, the
        /// exception propagates to the caller's catch and no IPC message is sent.
        /// </summary>
        void HandleSubscriptionConfiguration(string interval, string serverPath, string updatePath)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            _engineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("WYUPDATEEXPIRYINTERVAL", interval);
            _engineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("WYUPDATESERVERPATH", serverPath);
            _engineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("WYUPDATEUPGRADEPATH", updatePath);

            // The fields are joined with "|" in a fixed order. For example, interval "30", server
            // path "srv" and update path "upd" give "30|srv|upd"; a null field contributes an
            // empty string.
            string wyUpdateMsg = interval + "|" + serverPath + "|" + updatePath;
            // Code 180 marks this as a configuration change, compared with 181 and 182 used by the
            // two commands passed straight through in HandleMessages.
            PopulateWyUpdateInformationAndSend(wyUpdateMsg, 180);
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Wraps a text body in a queue message labelled "WyUpdate" going from the engine component
        /// to the client component. The application-specific field carries the caller's code.
        /// </summary>
        private void PopulateWyUpdateInformationAndSend(string wyUpdateMessage, int appSpecificCode)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Disp_QueueMessage newMessage = new Disp_QueueMessage();
         
            newMessage.Destination = DispatcherShared.QueueType.ClientComponent;
            newMessage.Source = DispatcherShared.QueueType.EngineComponent;
            newMessage.QueueMessageFormat.Label = "WyUpdate";
            newMessage.QueueMessageFormat.AppSpecific = appSpecificCode;
            newMessage.QueueMessageFormat.Body = wyUpdateMessage;
            newMessage.Destination = DispatcherShared.QueueType.ClientComponent;
            // Only MessageQueueException is caught and logged here. Any other exception from
            // PostToIPC goes to the calling handler's catch, and the EXIT log line below is
            // skipped.
            try
            {
                _moduleLoaderInterface.PostToIPC(newMessage);

            }
            catch (MessageQueueException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.LOG_CRITICAL_MESSAGE, "", ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.LOG_DEBUG_MESSAGE, "", "EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

    }
}
