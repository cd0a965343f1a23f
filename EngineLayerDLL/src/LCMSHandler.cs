/*
 * Handles the LCMS messages routed to the engine layer: feature-set requests, their responses and
 * server notifications. A request is given a fresh transaction id, recorded in
 * m_mapOfTransactionIDtoTask, serialized and posted to transport. The matching response is found
 * through that map, turned into a UI event and written to the LcmsFlag database parameter.
 * Notifications write LcmsFlag as well, and the value they leave decides how a later response
 * rewrites the flag. Every handler catches and logs its own exceptions, so a failure inside one
 * never reaches HandleMessages. InitLCMSHandler must run before the first feature-set request,
 * because the request path reads reqParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XMLParser;
using ModuleLoader;
using System.Reflection;

namespace EngineLayerDLL
{
    public class LCMSHandler : CHandler
    {
        CEngineLayer m_tEngineLayer;
        LCMSFeatureSetReqConfigParams reqParams;
        /// <summary>
        /// Holds pending feature-set requests keyed by the transaction id string sent with them. An
        /// entry is added when a request is sent and removed when its response arrives, so each
        /// response is matched at most once.
        /// </summary>
        Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
        private IModuleLoader _moduleLoaderInterface;

        public LCMSHandler(CEngineLayer engineLayer, IModuleLoader moduleLoader)
        {
            m_tEngineLayer = engineLayer;
            _moduleLoaderInterface = moduleLoader;
        }

        /// <summary>
        /// Returns 0 in both branches of the login check, so the result is 0 unless reading the
        /// login state throws. In that case the exception is displayed and -1 is returned.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
              if (m_tEngineLayer.m_tLoginHandler.IsLogin)
                  return 0;

             return 0;

            }
            catch (Exception ex)
            {
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex);
            }            
         return -1;
        }

        /// <summary>
        /// Creates the request config object that the feature-set request handler reads for its log
        /// lines. Always returns 0.
        /// </summary>
        public int InitLCMSHandler()
        {
            reqParams = new LCMSFeatureSetReqConfigParams();
            return 0;
        }

        /// <summary>
        /// Dispatches an LCMS command to its handler after the precondition check. It returns 0
        /// when the check passes and no exception escapes, including for unknown commands, which
        /// are ignored. It returns -1 when the check fails or the message cast throws. Because each
        /// handler swallows its own errors, 0 does not mean the handler succeeded.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
              m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            int nReturn = -1;

            try
            {
                if (PreConditionCheck() == 0)
                {
                    // Assumes the message is a CEngineLayerMessage. Any other type throws
                    // InvalidCastException, which the catch below logs and displays.
                    CEngineLayerMessage tMessageTemp = (CEngineLayerMessage)tMessage;
                    switch (nCommand)
                    {
                        case Command.LCMS_FEATURE_SET_REQ:
                            HandleLCMSFeatureSetReq(tMessageTemp.m_strMessage);
                            break;

                       case Command.LCMS_FEATURE_SET_RESP:
                            HandleLCMSFeatureSetResp(tMessageTemp.m_strMessage);
                            break;

                     case Command.LCMS_NTFY:
                            HandleLCMSNtfy(tMessageTemp.m_strMessage);
                            break;

                        default:
                            break;
                    }
                    nReturn = 0;
                }
            }
            catch (Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, ex.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(ex.Message, ex);
            }

            m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return nReturn;
        }

        /// <summary>
        /// Builds a get_active_features_req with a newly generated transaction id and sends it to
        /// the transport layer. msgBody is not read.
        /// </summary>
        private void HandleLCMSFeatureSetReq(string msgBody)
        {
            try
            {
                // GenerateId yields a number, so the string form can be turned back into an Int64
                // for the audit and transport calls below.
                string tranid = m_tEngineLayer.GenerateId().ToString();
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, tranid.ToString(), "LCMS Feature set request received at Engine Layer.");
                GetActiveFeaturesReq tGetActiveFeatures = new GetActiveFeaturesReq();
                tGetActiveFeatures.Version = "1.0";
                tGetActiveFeatures.Hdr.MsgType = "get_active_features_req";
                tGetActiveFeatures.Hdr.TxnId = tranid;
                m_tEngineLayer.postAuditMessage("GETONDEMANDCONFIGREQUESTDETAILS", "Request to Send LCMS Feature Set", Convert.ToInt64(tranid));
                CTransactionTask transactionTask = new CTransactionTask();
                transactionTask.m_nTransactionTask = Command.LCMS_FEATURE_SET_REQ;
                // Records the task before sending, so the pending entry already exists when the
                // response arrives. An existing entry under the same id would be overwritten
                // rather than cause an error.
                m_mapOfTransactionIDtoTask[tranid] = transactionTask;
                byte[] result = m_tEngineLayer.m_DispatchXMLEncoderSerializer.Seralize<GetActiveFeaturesReq>(tGetActiveFeatures, Command.LCMS_FEATURE_SET_REQ);
                m_tEngineLayer.postTransportNotification(Command.LCMS_FEATURE_SET_REQ, result, Convert.ToInt64(tranid));
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, reqParams.m_strTxnId, "LCMS Feature Set Request sent to Transport Layer.");
            }

            catch (Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, reqParams.m_strTxnId, ex.ToString());
            }
        }

        /// <summary>
        /// Deserializes a get-active-features response, pairs it with its pending request and
        /// reports the feature flags to the UI. It then writes the LcmsFlag database parameter.
        /// </summary>
        private void HandleLCMSFeatureSetResp(string msgBody)
        {
            string transactionId = "";

            try
            {
             m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                GetActiveFeaturesResp response = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<GetActiveFeaturesResp>(msgBody);
                // The id comes from the response header. If it is not numeric, Convert.ToInt64
                // below throws, and the catch logs the error with this id.
                transactionId = response.Header.TxnId;
          m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, transactionId.ToString(), "LCMS Feature Set RESPONSE received at engine layer. DESCRIPTION: " + response.Body.Status.Description);
                m_tEngineLayer.postAuditMessage("GETSUBSCRIBERDETAILS", "LCMS Feature Set RESPONSE Code:" + response.Body.Status.Code, Convert.ToInt64(transactionId));

                CTransactionTask taskObj;
                m_mapOfTransactionIDtoTask.TryGetValue(transactionId, out taskObj); // Check if task is available in the map
                // A response with no pending entry is only logged, with no UI event and no
                // database write. This covers unknown ids and a second response to an already
                // answered request.
                if (taskObj == null)
                {  // task does not exist
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, transactionId.ToString(), "TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    m_mapOfTransactionIDtoTask.Remove(transactionId);
                    // time to read the response and construct the next message. Or send an UI notification
                    string lcmsVal = "0",rlsVal = "0";
                    CUIEvent changeEvent = new CUIEvent();
                    changeEvent.m_nEvent = UINotificationEvent.LCMS_FEATURE_SET_RESPONSE;
                    changeEvent.ActiveFeatureSets = new ActiveFestureSets();

                    switch (response.Body.Status.Code)
                    {
                        case "200":
                           m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, String.Format("TXNID : {0}, Active Feature Set Details. LCMS : {1}, RLS : {2}", transactionId, lcmsVal, rlsVal));
                              lcmsVal = response.Body.ActiveFeatureSets.LCMS;
                              rlsVal = response.Body.ActiveFeatureSets.RLS;
                              // Only the exact string "1" enables a feature. Any other value, such
                              // as "0", "true" or null, gives false.
                              changeEvent.ActiveFeatureSets.ISLcmsEnabled = lcmsVal == "1"?true:false;
                              changeEvent.ActiveFeatureSets.ISRLSEnabled = rlsVal == "1"?true:false;
                              m_tEngineLayer.SendUINotification(changeEvent);
                        break;

                        default:
                              m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, transactionId.ToString(), "LCMS Feature Set Resp received as Bad response. Set lcmsFeatureFlag to 0");
                        break;
                    }
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, String.Format("TXNID : {0}, Updated LCMS Feature Set Flag to Database. Value : {1}", transactionId, lcmsVal));

                    // A status left by a notification takes priority over the response value. For
                    // example, if LcmsFlag is Enabled_opt_out and the response carries LCMS "0",
                    // the stored value becomes Enabled. If the flag is Disabled_out_of_service, it
                    // becomes Disabled. Only other stored values are replaced by lcmsVal.
                    string registryValLCMSStatus = m_tEngineLayer.ModuleLoader.GetDBInterface().GetParamValue("LcmsFlag").ToString();
                    if (registryValLCMSStatus == LCMSFeatureStatus.Enabled_opt_out.ToString())
                        m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("LcmsFlag", LCMSFeatureStatus.Enabled.ToString());
                    else if (registryValLCMSStatus == LCMSFeatureStatus.Disabled_out_of_service.ToString())
                        m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("LcmsFlag", LCMSFeatureStatus.Disabled.ToString());
                    else
                    m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("LcmsFlag", lcmsVal);
                }
              m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, transactionId, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, transactionId, ex.ToString());
            }



        }

        /// <summary>
        /// Handles a server-pushed LCMS notification. On status "200" it marks LCMS out of service,
        /// maps the event details into a UI notification and saves any upgrade path. Any other
        /// status falls back to opt-out. msgBody must hold XML that decodes to LCMSNtfy.
        /// </summary>
        private void HandleLCMSNtfy(string msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // The notification's transaction id is generated locally and is not read from the
            // message.
            long transactionId = m_tEngineLayer.GenerateId();

              try
              {
                  LCMSNtfy LcmsNtfyObj = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<LCMSNtfy>(msgBody);
                  m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, String.Format("TXNID : {0}, LCMS Ntfy received from server. Description : {1}",transactionId, LcmsNtfyObj.Body.Status.Description));
                  CUIEvent lcmsNotification = new CUIEvent();
                  lcmsNotification.LcmsParams = new LCMSParams();
                  lcmsNotification.m_nEvent = UINotificationEvent.LCMS_UI_NOTIFICATION;
                  lcmsNotification.LcmsParams.TxnId = transactionId;   

                  switch (LcmsNtfyObj.Body.Status.Code) // IF Status code = 200 (Ack) then construct the UI notification message
                  {
                      case "200":
                          m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, String.Format("TXNID : {0}, Event Type : {1}",transactionId, lcmsNotification.LcmsParams.EventType));
                          lcmsNotification.m_strCode = "200";
                          lcmsNotification.m_sDescription = LcmsNtfyObj.Body.Status.Description;
                          // This value is written before the event details are read, so it is
                          // stored even if building the UI event throws later. A later feature-set
                          // response then turns it into Disabled.
                          m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("LcmsFlag", LCMSFeatureStatus.Disabled_out_of_service.ToString());

                          // Event type names are matched exactly and case-sensitively. An
                          // unrecognised type is only warned about, and EventType keeps whatever
                          // value it had.
                          switch (LcmsNtfyObj.Body.EventDetails.EventType)
                          {
                              case "DenyDevice":
                                  lcmsNotification.LcmsParams.EventType = LCMSEventType.DENY_DEVICE;
                                  break;
                              case "DenyClient":
                                  lcmsNotification.LcmsParams.EventType = LCMSEventType.DENY_CLIENT;
                                  break;
                              case "DeviceSupportEnding":
                                  lcmsNotification.LcmsParams.EventType = LCMSEventType.DEVICE_SUPPORT_END;
                                  break;
                              case "ClientSupportEnding":
                                  lcmsNotification.LcmsParams.EventType = LCMSEventType.CLIENT_SUPPORT_END;
                                  break;

                               case "UpgradeAvailable":
                                   lcmsNotification.LcmsParams.EventType = LCMSEventType.UPGRADE_AVAILABLE;
                                  break;

                              default:
                                  m_tEngineLayer.postLoggertNotification(eLogMesssageType.WARN, String.Format("TXNID :{0}, Unknown Event Type Received. Event Type {1}",transactionId, LcmsNtfyObj.Body.EventDetails.EventType));
                                  break;

                          }

                          // show_message must be exactly "0" or "1". Any other value, including
                          // null, falls through to the default branch and turns the message
                          // display on.
                          switch (LcmsNtfyObj.Body.EventDetails.ShowMsg)
                          {
                              case "0":
                                  lcmsNotification.LcmsParams.IsReqToShwMsg = false;
                                  break;

                              case "1":
                                  lcmsNotification.LcmsParams.IsReqToShwMsg = true;
                                  break;

                              default:
                                  m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, String.Format("TXNID :{0}, Unknown Param name Received (Param Name : show_message). " +
                                 "Expecting 0 or 1. Set default value as 1. show_message:{1}", transactionId, lcmsNotification.LcmsParams.IsReqToShwMsg));
                                  lcmsNotification.LcmsParams.IsReqToShwMsg = true;
                                  break;
                          }

                           lcmsNotification.LcmsParams.Message = LcmsNtfyObj.Body.EventDetails.Message; // Meassage recieved
                          lcmsNotification.LcmsParams.MoreInfoURL = LcmsNtfyObj.Body.EventDetails.MoreInfoUrl;
                          lcmsNotification.LcmsParams.wyuPath = LcmsNtfyObj.Body.EventDetails.UpdatePath;

                          // if the request should be send to UI layer do the DB operations
                          HandleDbOperation(lcmsNotification.LcmsParams);

                          // The database update for the upgrade path runs first, so a stored path
                          // is in place before the UI layer receives the event.
                          m_tEngineLayer.SendUINotification(lcmsNotification);
                          m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, String.Format("TXNID : {0}, LCMS Ntfy Message Sent to UI Layer.",transactionId));

                          break;

                      default:
                          m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, String.Format("TXNID : {0}, LCMS Failure Ntfy Received. So execute the old behavior",transactionId));
                          // Writing Enabled_opt_out here makes a later feature-set response store
                          // Enabled, whatever LCMS value that response carries.
                          m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("LcmsFlag", LCMSFeatureStatus.Enabled_opt_out.ToString());
                          break;
                  }

              }
              catch (Exception ex)
              {
                  m_tEngineLayer.postLoggertNotification(eLogMesssageType.ERROR, String.Format("TXNID : {0}, Error Details {1}", transactionId,ex.ToString()));
              }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.DEBUG, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
          }

        /// <summary>
        /// Saves the upgrade path to the LcmsUpgradePath parameter only when it is non-empty. A
        /// null or empty path leaves any earlier stored value unchanged.
        /// </summary>
        private void HandleDbOperation(LCMSParams lcmsParams)
        {
            if (!string.IsNullOrEmpty(lcmsParams.wyuPath))
            {
                m_tEngineLayer.ModuleLoader.GetDBInterface().UpdateParamValues("LcmsUpgradePath", lcmsParams.wyuPath);
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.INFO, String.Format("TXNID : {0}, Updated Client UpgradeUrl (wyupath) to Database.", lcmsParams.TxnId));
            }
        }
    }


}
