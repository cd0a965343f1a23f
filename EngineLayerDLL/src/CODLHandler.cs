/*
 * Handles on-demand location traffic for the engine layer: once the user is logged in,
 * HandleMessages routes each command to a handler that either builds a request, encodes it and
 * posts it to transport, or decodes a response or notify and turns it into UI notifications and
 * database updates. Each outgoing request is recorded under its transaction ID so the response can
 * be matched and removed. A 202 location response moves the original request into a second map
 * keyed by RequestID, where the later notify finds it. InitializeOnDemandHandler must run before
 * requests are handled, and a successful config response starts a 30-second timer that reports
 * elapsed members to the UI.
 */
using System;
using System.Collections.Generic;
using ModuleLoader;
using XMLParser;
using System.Reflection;
using Dispatcher.Exception;
using System.Web.Script.Serialization;
using System.Linq;

namespace EngineLayerDLL
{
    public class CODLHandler : CHandler
    {
        /// <summary>
        /// Used for StartTime and EndTime sent to the UI: month-day-year with a 12-hour clock and
        /// an AM/PM designator.
        /// </summary>
        private static string MapDateTimeFormat = "MM-dd-yyyy hh:mm:ss tt";
        private CEngineLayer m_tEngineLayer;
        /// <summary>
        /// Pending transactions keyed by the decimal string of the generated ID; an entry is added
        /// when a request is posted and removed when the matching response arrives, so a second
        /// response with the same ID is logged as unknown.
        /// </summary>
        Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<String, CTransactionTask>();
        /// <summary>
        /// Reused for every config request; created in InitializeOnDemandHandler and overwritten
        /// field by field before each encode.
        /// </summary>
        CGetODLConfigParams m_tGetOnDemandConfigParams;
        /// <summary>
        /// Reused for every location request; created in InitializeOnDemandHandler, with each
        /// request assigning its fields before encoding.
        /// </summary>
        CGetODLReqParams m_tGetOnDemandLocReqParams;
        /// <summary>
        /// Requests acknowledged with 202, keyed by the RequestID from that response and holding
        /// the original request so the notify knows its MDNs, type and Start/Stop; the notify
        /// removes the entry.
        /// </summary>
        Dictionary<String, ODLReqParams> m_TidRequestID = new Dictionary<String, ODLReqParams>();
        /// <summary>
        /// Kept in a field so the expiry timer stays referenced while it runs; a new timer is
        /// assigned on each successful config response.
        /// </summary>
        System.Threading.Timer odlOnetimeTimer;

        public CODLHandler(CEngineLayer tEngineLayer)
        {
            try
            {
                m_tEngineLayer = tEngineLayer;                
            }
            catch (Exception ex1)
            {
                ExceptionManager.Instance.Display(ex1.Message, ex1, FormDisplayType.ModelDialog);

            }
        }

        /// <summary>
        /// Returns 0 only when the login handler reports IsLogin; returns -1 otherwise, and also
        /// when the check throws, after showing the error dialog.
        /// </summary>
        public override int PreConditionCheck()
        {
            try
            {
                if (m_tEngineLayer.m_tLoginHandler.IsLogin == true)
                    return 0;

                return -1;
            }
            catch (Exception ex1)
            {
                ExceptionManager.Instance.Display(ex1.Message, ex1, FormDisplayType.ModelDialog);

            }
            return -1;
        }

        /// <summary>
        /// Must be called before config or location requests arrive, because those handlers write
        /// into the two objects created here; calling it again discards their earlier contents.
        /// Returns 0 in every case.
        /// </summary>
        public int InitializeOnDemandHandler()
        {
            m_tGetOnDemandConfigParams = new CGetODLConfigParams();
            m_tGetOnDemandLocReqParams = new CGetODLReqParams();
            return 0;
        }

        /// <summary>
        /// Returns 0 when logged in and the command was processed, including commands with no case
        /// below, which are ignored. Returns -1 when not logged in or when the cast or logging
        /// throws; the handlers catch their own errors, so a failure inside one still gives 0.
        /// </summary>
        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            try
            {
                if (PreConditionCheck() == 0)
                {
                    // If the message is not a CEngineLayerMessage, the cast throws and the catch
                    // below returns -1.
                    CEngineLayerMessage tEngineLayerMessage = (CEngineLayerMessage)tMessage;
                    switch (nCommand)
                    {
                        
                        case Command.ONDEMAND_REQUEST:
                            HandleOnDemandRequest(tEngineLayerMessage.m_strMessage);
                            break;
                        case Command.ONDEMAND_RESPONSE:
                            HandleOnDemandResponse(tEngineLayerMessage.m_strMessage);
                            break;
                        case Command.ONDEMAND_NOTIFY:
                            HandleOnDemandNotify(tEngineLayerMessage.m_strMessage);
                            break;
                        case Command.ODL_CONFIG_REQUEST:
                            HandleOnDemandConfigRequest(tEngineLayerMessage.m_strMessage);
                            break;
                        case Command.ODL_CONFIG_RESPONSE:
                            HandleOnDemandConfigResponse(tEngineLayerMessage.m_strMessage);
                            break;
                        case Command.ODL_LOC_EXPIRY:
                            HandleOnDemandLocExpiry();
                            break;

                    }
                        m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                        return 0;
                }
            }
            catch (Exception ex1)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, ex1.ToString());
                ExceptionManager.Instance.Display(ex1.Message, ex1, FormDisplayType.ModelDialog);

            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name); 
            return -1;
        }

        /// <summary>
        /// Runs for ODL_LOC_EXPIRY and from the timer callback on a thread-pool thread. It removes
        /// members whose duration has elapsed from the database, reads contacts whose interval has
        /// elapsed, and sends one progress notification with code 200 listing the first as
        /// completed and the second as errors. Every exception is swallowed, so a database failure
        /// sends and logs nothing.
        /// </summary>
        private void HandleOnDemandLocExpiry()
        {
            try
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                
                List<String> _DurationElapsedMDNs = m_tEngineLayer.ModuleLoader.GetDBInterface().RemoveDurationElapsedOnDemandMembers();
                List<ODLErrorCodeParams> _IntervalElapsedMDNs = m_tEngineLayer.ModuleLoader.GetDBInterface().GetOnDemandIntervalElapsedContacts();

                // With nothing to report, no notification is sent; this return also skips the EXIT
                // log line.
                if (_DurationElapsedMDNs.Count == 0 && _IntervalElapsedMDNs.Count == 0)
                {
                    return;
                }

                ODLStatusParams _StatusParams = new ODLStatusParams();
                // Left null because this notification only reports members that are leaving or in
                // error.
                _StatusParams.RetriveingMDNS = null;
                _StatusParams.RetriveingCompletedMDNS = _DurationElapsedMDNs;
                _StatusParams.RetriveingErrorMDNS = _IntervalElapsedMDNs;
                
                CUIEvent _UINotification = new CUIEvent();
                _UINotification.m_strJSONString = (new JavaScriptSerializer()).Serialize(_StatusParams);
                _UINotification.m_nEvent = UINotificationEvent.ODL_RETRIVE_PROGRESS_NOTIFY;
                _UINotification.m_strCode = "200"; 
                m_tEngineLayer.SendUINotification(_UINotification);
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds get_on_demand_config_req with a fresh transaction ID, records a pending
        /// ODL_CONFIG_REQUEST task under that ID, then encodes the parameters and posts them to
        /// transport.
        /// </summary>
        private void HandleOnDemandConfigRequest(String msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                m_tGetOnDemandConfigParams.m_strEvent = "get_on_demand_config_req";

                long lTransactionID = m_tEngineLayer.GenerateId();
                m_tGetOnDemandConfigParams.m_strTxnId = Convert.ToString(lTransactionID);

                m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, m_tGetOnDemandConfigParams.m_strTxnId, "REQUEST TO SEND ONDEMAND CONFIG DETAILS.");
                m_tEngineLayer.postAuditMessage("GETONDEMANDCONFIGREQUESTDETAILS", "REQUEST TO SNED ONDEMAND CONFIG DETAILS.", lTransactionID, "");

                CTransactionTask _GetONDemandConfigTask = new CTransactionTask();
                _GetONDemandConfigTask.m_nTransactionTask = Command.ODL_CONFIG_REQUEST;
                // Recorded before the message is posted so HandleOnDemandConfigResponse can find
                // it; the indexer replaces any entry that has the same ID.
                m_mapOfTransactionIDtoTask[m_tGetOnDemandConfigParams.m_strTxnId] = _GetONDemandConfigTask;

                Byte[] arrayEncode = m_tEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeODLConfigReqMessage(m_tGetOnDemandConfigParams);
                Console.WriteLine(BitConverter.ToString(arrayEncode));
                    m_tEngineLayer.postTransportNotification(Command.ODL_CONFIG_REQUEST, arrayEncode, lTransactionID);
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, m_tGetOnDemandConfigParams.m_strTxnId, "REQUEST TO FETCH ONDEMAND CONFIG DETAILS. SENT TO TRANSPORT LAYER.");
                }
            catch (Exception ex1)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, m_tGetOnDemandConfigParams.m_strTxnId, "REQUEST TO FETCH ONDEMAND CONFIG DETAILS. FAILED:" + ex1.ToString());
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Decodes the config response and matches it to a pending transaction; an unknown ID is
        /// logged and dropped. Code 200 forwards all limits to the UI and starts the expiry timer;
        /// any other code sends ODL_CONFIG_RESPONSE with code 503 and starts no timer.
        /// </summary>
        private void HandleOnDemandConfigResponse(String msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                ODLConfigResponseDeserialization responseOdlConfig = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<ODLConfigResponseDeserialization>(msgBody);

                String sTID = responseOdlConfig.cHeader.TransactionID;
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, sTID, "ONDEMAND CONFIG DETAILS RESPONSE DESCRIPTION: " + responseOdlConfig.odlConfigRespBody.odlConfigRespBodyStatus.Description);
                m_tEngineLayer.postAuditMessage("GETSUBSCRIBERDETAILS", "ONDEMAND CONFIG DETAILS RESPONSE Code:" + responseOdlConfig.odlConfigRespBody.odlConfigRespBodyStatus.Code, Convert.ToInt64(sTID), "");
                


                CTransactionTask _odlConfigTask;
                m_mapOfTransactionIDtoTask.TryGetValue(sTID, out _odlConfigTask);

                if (_odlConfigTask == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, sTID.ToString(), "TRANSACTION DOES NOT EXIST.");
                    return;
                }

                // Removed before acting on the code, so a repeated response for this ID takes the
                // unknown-transaction path.
                m_mapOfTransactionIDtoTask.Remove(sTID);

                switch (responseOdlConfig.odlConfigRespBody.odlConfigRespBodyStatus.Code)
                {
                    case "200" : 
                        CUIEvent _UINotification = new CUIEvent();
                        _UINotification.m_nEvent = UINotificationEvent.ODL_CONFIG_RESPONSE;
                        _UINotification.m_strCode = "200";
                        _UINotification.m_nMaxInterval = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MaxInterval;
                        _UINotification.m_nMinInterval = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MinInterval;
                        _UINotification.m_nMaxDuration = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MaxDuration; 
                        _UINotification.m_nMinDuration = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MinDuration; 
                        _UINotification.m_nMaxContiniousMemberCount = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MaxContiniousMemberCount; 
                        _UINotification.m_nMaxOnetimeMemberCount = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MaxOnetimeMemberCount      ;
                        _UINotification.m_nGaurdTimer = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.GaurdTimer;
                        _UINotification.m_nMaxMemberCount = responseOdlConfig.odlConfigRespBody.odlConfigRespBodyConfig.MaxMemberCount;
                        m_tEngineLayer.SendUINotification(_UINotification);
                         // First due time in ms is the seconds to the next 30-second boundary plus
                         // one extra 30 s, which places it on the second boundary from now: at 42
                         // s past the minute, 18 s remain, giving 18000 + 30000 = 48000 ms, which
                         // lands on the next :30.
                         int nRoundUPSecs = (GetNextRoungUpSecs (TimeSpan.FromSeconds(30))* 1000)+30000;
                         // After the first run the callback repeats every 30000 ms; the state
                         // argument is null and the callback does not read it.
                         odlOnetimeTimer = new System.Threading.Timer(new System.Threading.TimerCallback(ODLTimerCallBack), null, nRoundUPSecs, 30000);
                        break;
                    default:
                        m_tEngineLayer.SendUINotification(UINotificationEvent.ODL_CONFIG_RESPONSE, "503", "");
                        break;
                }
            }
            catch (Exception ex1)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, "",
                    "REQUEST TO FETCH ONDEMAND CONFIG DETAILS RESPONSE FAILED: " + ex1.ToString());
            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        private void ODLTimerCallBack(Object state)
        {
            HandleOnDemandLocExpiry();
        }

        /// <summary>
        /// Returns the whole seconds from now to the next multiple of the span, counting from the
        /// DateTime tick origin; for 30 s these are the :00 and :30 of each minute. At 42.4 s past
        /// the minute the remainder is 12.4 s, so 17.6 s is left and rounds to 18; exactly on a
        /// boundary the outer modulo gives 0.
        /// </summary>
        private static int GetNextRoungUpSecs(TimeSpan timeSpanInSecs)
        {
            var ticks = (timeSpanInSecs.Ticks - (DateTime.Now.Ticks % timeSpanInSecs.Ticks)) % timeSpanInSecs.Ticks;
            // Subtracts a second DateTime.Now read, so the value can fall slightly short of the
            // computed ticks; Math.Round brings it back to whole seconds.
            double result = (new DateTime(DateTime.Now.Ticks + ticks) - DateTime.Now).TotalSeconds;
            return Convert.ToInt32(Math.Round(result));
        }

        /// <summary>
        /// Deserializes the UI JSON into ODLReqParams, fills the shared location parameters for
        /// Start, Stop or AllStop, updates the database as each branch requires, then records the
        /// request under a fresh transaction ID and posts the encoded message. Any exception is
        /// logged, and nothing is sent for a request that fails before the post.
        /// </summary>
        private void HandleOnDemandRequest(String msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                ODLReqParams _ODLReq = (new JavaScriptSerializer()).Deserialize<ODLReqParams>(msgBody);
                m_tGetOnDemandLocReqParams.m_strEvent = "on_demad_loc_req";

                long lTransactionID = m_tEngineLayer.GenerateId();
                m_tGetOnDemandLocReqParams.m_strTxnId = Convert.ToString(lTransactionID);

                int nDuration;
                int nInterval;
                // Start reads ONDEMANDDURATION and ONDEMANDINTERVAL from the database; a value
                // that is not numeric makes Convert.ToInt32 throw, and the catch below logs it.
                if (_ODLReq.reqParam == MapOnDemandReqParams.Start)
                {
                    nDuration = Convert.ToInt32  (m_tEngineLayer.ModuleLoader.GetDBInterface().GetParamValue("ONDEMANDDURATION"));
                    nInterval = Convert.ToInt32 (m_tEngineLayer.ModuleLoader.GetDBInterface().GetParamValue("ONDEMANDINTERVAL"));
                    
                    // Onetime: the stored request gets Duration and Interval 0, while the outgoing
                    // message carries the configured duration and interval 0. The members are
                    // inserted into the database now, before any response arrives.
                    if (_ODLReq.reqType == MapOnDemandReqType.Onetime)
                    {
                        _ODLReq.Duration = 0;
                        _ODLReq.Interval = 0;
                        m_tGetOnDemandLocReqParams.m_nDuration = nDuration;
                        m_tGetOnDemandLocReqParams.m_nInterval = _ODLReq.Interval;
                        m_tGetOnDemandLocReqParams.m_arrayTerminatingMDN = _ODLReq.MDNS;
                        m_tGetOnDemandLocReqParams.m_nTermUriCount = _ODLReq.MDNS.Count;
                        m_tEngineLayer.ModuleLoader.GetDBInterface().InsertOnDemandLocationMember(_ODLReq);
                    }
                    else if (_ODLReq.reqType == MapOnDemandReqType.Periodic)
                    {
                        // Periodic: both the outgoing message and the stored request carry the
                        // configured duration and interval; the database insert waits for a notify
                        // with code 200.
                        m_tGetOnDemandLocReqParams.m_nDuration = nDuration;
                        m_tGetOnDemandLocReqParams.m_nInterval = nInterval;
                        m_tGetOnDemandLocReqParams.m_arrayTerminatingMDN = _ODLReq.MDNS;
                        m_tGetOnDemandLocReqParams.m_nTermUriCount = _ODLReq.MDNS.Count;
                        _ODLReq.Duration = nDuration;
                        _ODLReq.Interval = nInterval;
                    }
                }
                else if (_ODLReq.reqParam == MapOnDemandReqParams.Stop)
                {
                    // A periodic Stop sends duration and interval 0 for the listed MDNs and
                    // deletes both their periodic and onetime rows.
                    if (_ODLReq.reqType == MapOnDemandReqType.Periodic)
                    {
                        m_tGetOnDemandLocReqParams.m_nDuration = 0;
                        m_tGetOnDemandLocReqParams.m_nInterval = 0;
                        m_tGetOnDemandLocReqParams.m_arrayTerminatingMDN = _ODLReq.MDNS;
                        m_tEngineLayer.ModuleLoader.GetDBInterface().DeleteODLPeriodicMembers(_ODLReq.MDNS);
                        m_tEngineLayer.ModuleLoader.GetDBInterface().DeleteODLOnetimeMembers(_ODLReq.MDNS);
                    }
                }
                else if (_ODLReq.reqParam == MapOnDemandReqParams.AllStop)
                {
                    // AllStop sends an empty MDN list with zero duration and interval, and clears
                    // every on-demand member from the database.
                    m_tGetOnDemandLocReqParams.m_nDuration = 0;
                    m_tGetOnDemandLocReqParams.m_nInterval = 0;
                    m_tGetOnDemandLocReqParams.m_arrayTerminatingMDN = new List<String>();
                    m_tEngineLayer.ModuleLoader.GetDBInterface().ClearAllOndemandMembers();
                }
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, m_tGetOnDemandLocReqParams.m_strTxnId, "REQUEST TO FETCH ONDEMAND LOC DETAILS.");
                m_tEngineLayer.postAuditMessage("GETONDEMANDCONFIGREQUESTDETAILS", "REQUEST TO FETCH ONDEMAND LOC DETAILS.", lTransactionID, "");

                // Keeps the request, with the Duration and Interval adjusted above, so the
                // response and notify handlers know its MDNs, type and Start/Stop.
                CTransactionTask _GetODLocTask = new CTransactionTask();
                _GetODLocTask._odLocReqParams = _ODLReq;
                m_mapOfTransactionIDtoTask[m_tGetOnDemandLocReqParams.m_strTxnId] = _GetODLocTask;

                Byte[] arrayEncode = m_tEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeODLReqMessage(m_tGetOnDemandLocReqParams);
                Console.WriteLine(BitConverter.ToString(arrayEncode));
                m_tEngineLayer.postTransportNotification(Command.ONDEMAND_REQUEST, arrayEncode, lTransactionID);
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, m_tGetOnDemandLocReqParams.m_strTxnId, "REQUEST TO FETCH ONDEMAND LOC DETAILS. SENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex1)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, m_tGetOnDemandLocReqParams.m_strTxnId, "REQUEST TO FETCH ONDEMAND LOC DETAILS. FAILED:" + ex1.ToString());

            }
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Decodes the location response and matches it by transaction ID, removing the pending
        /// entry. Code 202 parks the request until its notify; any other code is handled as a
        /// failure for all of the request's MDNs.
        /// </summary>
        private void HandleOnDemandResponse(String msgBody)
        {
            try
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                ODLResponse respodlocations = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<ODLResponse>(msgBody);

                String sTID = respodlocations.HeaderMessage.TransactionID;
                String sRequestID = respodlocations.ODLRespBody.ODLRespReq.RequestID;
                
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, sTID, "ONDEMAND LOCATION RESPONSE DESCRIPTION: " + respodlocations.ODLRespBody.ODLRespBodyStatus.Description);
                m_tEngineLayer.postAuditMessage("GETSUBSCRIBERDETAILS", "ONDEMAND LOCATION RESPONSE Code:" + respodlocations.ODLRespBody.ODLRespBodyStatus.Code, Convert.ToInt64(sTID), "");

                CTransactionTask _ODLTask;
                m_mapOfTransactionIDtoTask.TryGetValue(sTID, out _ODLTask);

                if (_ODLTask == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, sTID.ToString(), "TRANSACTION DOES NOT EXIST.");
                    return;
                }

                m_mapOfTransactionIDtoTask.Remove(sTID);
                CUIEvent _UINotification;
                ODLStatusParams _ODLStatus;
                switch (respodlocations.ODLRespBody.ODLRespBodyStatus.Code)
                {
                    case "202" :
                        // Dictionary.Add throws on a repeated RequestID; the catch logs it after
                        // the transaction has already been removed.
                        m_TidRequestID.Add(sRequestID, _ODLTask._odLocReqParams);
                        break;

                    default:
                         
                        _UINotification = new CUIEvent();
                        _UINotification.m_nEvent = UINotificationEvent.ODL_RETRIVE_RESPONSE;
                        _ODLStatus = new ODLStatusParams();
                        // Every MDN of the request is reported as an error with code 0.
                        _ODLStatus.RetriveingErrorMDNS = GetOndemandMdnswithErrorCodes(_ODLTask._odLocReqParams.MDNS, 0, _ODLTask._odLocReqParams.reqType);
                        _ODLStatus.reqParam = _ODLTask._odLocReqParams.reqParam;
                        _ODLStatus.reqType = _ODLTask._odLocReqParams.reqType;
                        // Onetime members were inserted when the request was sent, so they are
                        // removed when it fails; periodic members are inserted only on a
                        // successful notify.
                        if (_ODLTask._odLocReqParams.reqType == MapOnDemandReqType.Onetime)
                        {
                            m_tEngineLayer.ModuleLoader.GetDBInterface().DeleteODLOnetimeMembers(_ODLTask._odLocReqParams.MDNS);
                        }
                        // The UI is told about the failure only for Start requests.
                        if (_ODLTask._odLocReqParams.reqParam == MapOnDemandReqParams.Start)
                        {
                            _UINotification.m_strJSONString = (new JavaScriptSerializer()).Serialize(_ODLStatus);
                            m_tEngineLayer.SendUINotification(_UINotification);
                        }
                        break;

                }
               
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex1)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, "",
                    "ONDEMAND LOCATION DETAILS RESPONSE FAILED: " + ex1.ToString());
            }
        }

        /// <summary>
        /// Builds one ODLErrorCodeParams per MDN, in list order, each with the given error code and
        /// type. A null list throws inside the loop, and the catch returns the list built so far,
        /// which is then empty.
        /// </summary>
        private List<ODLErrorCodeParams> GetOndemandMdnswithErrorCodes(List<string> mdnsList, int errorCode, MapOnDemandReqType reqType)
        {
            List<ODLErrorCodeParams> _MDNList = new List<ODLErrorCodeParams>();
            try
            {
                foreach (String _mdn in mdnsList)
                {
                    ODLErrorCodeParams odlErrorCode = new ODLErrorCodeParams();
                    odlErrorCode.MDN = _mdn;
                    odlErrorCode.ErrorCode = errorCode;
                    odlErrorCode.reqType = reqType;
                    _MDNList.Add(odlErrorCode);
                }
            }catch(Exception){
            }
            return _MDNList;
        }

        /// <summary>
        /// Matches the notify by RequestID to the request parked by a 202 response and tells the UI
        /// the outcome. Code 200 starts the listed members, 423 and any other code mark them all as
        /// errors, and onetime rows are deleted on failure.
        /// </summary>
        private void HandleOnDemandNotify(String msgBody)
        {
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "ENTER::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                ODLNotifyDeserialization notifyODlocations = m_tEngineLayer.m_DispatchXMLDecoder.Deserialize<ODLNotifyDeserialization>(msgBody);

                String sRequestID = notifyODlocations.notifyBody.notifyRequest.RequestID;
                ODLReqParams _odlRequest = null;
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.APP_INFO, sRequestID.ToString(), "ONDEMAND LOCATION NOTIFY DESCRIPTION: " + notifyODlocations.notifyBody.notifyStatus.Description);


                // Taking the entry out here means a second notify with the same RequestID is
                // logged as unknown.
                if (m_TidRequestID.Keys.Contains(sRequestID))
                {
                    _odlRequest = m_TidRequestID[sRequestID];
                    m_TidRequestID.Remove(sRequestID);
                }

                if (_odlRequest == null)
                {
                    m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, sRequestID, "TRANSACTION DOES NOT EXIST.");
                    return;
                }


                ODLStatusParams _ODLStatus = new ODLStatusParams();
                CUIEvent _UINotification = new CUIEvent();
                _UINotification.m_nEvent = UINotificationEvent.ODL_RETRIVE_NOTIFY;
               _ODLStatus.reqParam = _odlRequest.reqParam;
                _ODLStatus.reqType = _odlRequest.reqType;
                switch (notifyODlocations.notifyBody.notifyStatus.Code)
                {
                     case "200":
                        // Only a Start builds the list of members now being retrieved; a 200 for
                        // Stop or AllStop changes nothing here.
                        if (_odlRequest.reqParam == MapOnDemandReqParams.Start) { 
                            _ODLStatus.RetriveingMDNS = new List<ODLMemberReqParams>();
                            foreach(String _mdn in _odlRequest.MDNS){
                                ODLMemberReqParams MemberReqParam = new ODLMemberReqParams();
                                MemberReqParam.MDN = _mdn;
                                MemberReqParam.Duration = _odlRequest.Duration;
                                MemberReqParam.Interval = _odlRequest.Interval;
                                MemberReqParam.StartTime = DateTime.Now.ToString(MapDateTimeFormat);
                                // A onetime member ends at its start time; a periodic one ends
                                // Duration seconds after now, so with Duration 3600 and a start of
                                // 10:00:00 AM the EndTime shows 11:00:00 AM.
                                MemberReqParam.EndTime = _odlRequest.reqType == MapOnDemandReqType.Onetime?MemberReqParam.StartTime:DateTime.Now.AddSeconds(_odlRequest.Duration).ToString(MapDateTimeFormat); ;
                                _ODLStatus.RetriveingMDNS.Add(MemberReqParam);
                            }
                            // Periodic members reach the database only here, once the network
                            // confirms the start.
                            if (_odlRequest.reqType == MapOnDemandReqType.Periodic)
                            {
                                m_tEngineLayer.ModuleLoader.GetDBInterface().InsertOnDemandLocationMember(_odlRequest);
                            }
                        }
                        break;
                    // 423 passes the Interval from the notify to the UI in m_nMinInterval and
                    // marks every MDN as an error.
                    case "423" :
                        _UINotification.m_nMinInterval = notifyODlocations.notifyBody.Interval;
                        _ODLStatus.RetriveingErrorMDNS = GetOndemandMdnswithErrorCodes(_odlRequest.MDNS, 0, _odlRequest.reqType);
                        if (_odlRequest.reqType == MapOnDemandReqType.Onetime)
                            m_tEngineLayer.ModuleLoader.GetDBInterface().DeleteODLOnetimeMembers(_odlRequest.MDNS);
                        break;
                    default: 
                        _ODLStatus.RetriveingErrorMDNS = GetOndemandMdnswithErrorCodes(_odlRequest.MDNS, 0, _odlRequest.reqType);
                        if (_odlRequest.reqType == MapOnDemandReqType.Onetime)
                            m_tEngineLayer.ModuleLoader.GetDBInterface().DeleteODLOnetimeMembers(_odlRequest.MDNS);
                        break;
                }
                // The notify's own status code goes to the UI, including 423 and other failure
                // codes.
                _UINotification.m_strCode = notifyODlocations.notifyBody.notifyStatus.Code;
                // Only a Start notify reaches the UI; a notify for Stop or AllStop only removes
                // the parked request.
                if (_odlRequest.reqParam == MapOnDemandReqParams.Start)
                {
                    _UINotification.m_strJSONString = (new JavaScriptSerializer()).Serialize(_ODLStatus);
                    m_tEngineLayer.SendUINotification(_UINotification);
                }

            }
            catch (Exception ex1)
            {
                m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_ERROR, "",
                    "ONDEMAND LOCATION NOTIFY FAILED: " + ex1.ToString());
            }
           
            m_tEngineLayer.postLoggertNotification(eLogMesssageType.SYS_INFO, "", "EXIT::" + GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        

    }
}
