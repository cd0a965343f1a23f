/*
 * Routes call-related commands between the UI, the server transport and the local database for a
 * dispatcher client. Request handlers build a server message, store a CTransactionTask under a
 * fresh transaction ID, serialise the message and post it to the transport. Response handlers find
 * that task by transaction ID and, on acceptance, move it to a map keyed by the server call ID,
 * which status, floor, end-call and recording handlers then read. Session-keyed UI events and a
 * short-lived buffer of END alerts pair missed-call alerts with their end alerts. Results reach
 * the UI through SendUINotification and are stored through the DB interface.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XMLParser;
using ModuleLoader;

using System.Management;

using ExceptionManager = Dispatcher.Exception.ExceptionManager;
using FormDisplayType = Dispatcher.Exception.FormDisplayType;
using System.Threading;
using System.Web.Script.Serialization;
using System.Linq;
using System.Data;

namespace EngineLayerDLL
{
    /// <summary>
    /// Handles call commands on behalf of CEngineLayer. One instance holds every pending
    /// transaction and live call for the dispatcher. The handlers share reusable parameter objects,
    /// so a field that one request does not set keeps the value from the last request that did. No
    /// method here takes a lock, so the maps are only consistent if messages reach HandleMessages
    /// one at a time.
    /// </summary>
    public class CCallHandler : EngineLayerDLL.CHandler
    {
        /// <summary>
        /// Lifetime of a buffered END alert in _endCallAlerts. RemoveProcessedEndCallAlerts drops
        /// an entry once ReceivedTime plus this many minutes is earlier than now. An alert received
        /// at 10:00 is dropped by the first blink-expiry tick after 10:02.
        /// </summary>
        private const int _endCallAlertExpiryTimeInMins = 2;

        /// <summary>
        /// Gateway for logging, auditing, ID generation, XML encoding and decoding, transport
        /// posting, DB access and UI notification. Every handler depends on it, and it is set only
        /// in the constructor.
        /// </summary>
        private CEngineLayer _engineLayer;

        /// <summary>
        /// Outgoing requests waiting for a response, keyed by the generated transaction ID as a
        /// decimal string. Response handlers look up the task by the header TransactionID and
        /// remove it, so a second response with the same ID takes the lookup-failure path.
        /// </summary>
        private Dictionary<String, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<String, CTransactionTask>();
        /// <summary>
        /// Live calls keyed by the server-assigned call ID. Entries are added on a 202 make-call
        /// response or an incoming-call notify and removed when a DISCONNECTED status arrives.
        /// Status, floor, end-call, recording, info-change and blink-expiry handling all read this
        /// map.
        /// </summary>
        private Dictionary<String, CTransactionTask> m_mapOfMakeCallIDToTask = new Dictionary<String, CTransactionTask>();
        /// <summary>
        /// Recording tasks keyed by call ID. HandleRecordCall adds an entry. A failed start-record
        /// response or a final, non-partial recording notify removes it.
        /// </summary>
        private Dictionary<String, CTransactionTask> m_mapOfMakeCallIDToRecordTask = new Dictionary<String, CTransactionTask>();
        private Dictionary<String, CTransactionTask> m_mapOfGetDispOnCallIDToTask = new Dictionary<string, CTransactionTask>();
        /// <summary>
        /// UI events keyed by session ID, used to connect an incoming call, a connect, a missed
        /// alert, a disconnect and an END alert for the same session. A stored event's
        /// m_IsCallNotificationInserted and m_dtCallTimeStamp decide whether later handlers update
        /// or insert a DB notification record.
        /// </summary>
        private Dictionary<string, ModuleLoader.CUIEvent> m_mapOfSessionIDToMissedCall = new Dictionary<string, ModuleLoader.CUIEvent>();
        /// <summary>
        /// Participant-list responses with code 202, keyed by the server RequestId.
        /// HandleParticipantListNtfy uses an entry to reuse the stored position index and to force
        /// a UI notification. Entries are added with Add, so a repeated RequestId throws
        /// ArgumentException, which the caller's catch logs.
        /// </summary>
        private Dictionary<string, ModuleLoader.CUIEvent> mapOfParticipantListRespToNtfy = new Dictionary<string, CUIEvent>();
        
        /// <summary>
        /// Reusable parameter objects for the serializer. Each request handler overwrites only the
        /// fields it needs before serialising, so values such as m_strMDN or m_arrayTerminatingMDN
        /// stay in place for later requests of another kind.
        /// </summary>
        private CMakeCallParams m_tMakeCallReqParams;
        private CEndCallParams m_tEndCallParams;
        private CRecordingParams m_tRecordingParams;
        private CReleaseFloorParams m_tReleaseFloorParams;
        private CAcquireFloorParams m_tAcquireFloorParams;

        /// <summary>
        /// Builds the JSON payloads for deleted groups and deleted contacts that
        /// DeleteActiveCallInfo and SendDeletedContactsToUI send to the UI.
        /// </summary>
        JavaScriptSerializer m_tJSONSerializer = new JavaScriptSerializer();

        /// <summary>
        /// Interval reported to the UI when the multi-dispatcher configuration fetch returns any
        /// code other than "200".
        /// </summary>
        private int _defaultNextInterval = 5;

        /// <summary>
        /// END alerts held back by session ID together with their raw XML and local receive time.
        /// An END that arrives before its MISSED alert can then be replayed when the MISSED alert
        /// arrives. RemoveProcessedEndCallAlerts prunes the entries.
        /// </summary>
        List<EndCallInformation> _endCallAlerts = new List<EndCallInformation>();

        public CCallHandler(CEngineLayer tEngineLayer)
        {
            // Any failure while creating the parameter objects is shown through ExceptionManager
            // rather than thrown. In that case the handler exists with some parameter fields still
            // null.
            try
            {
                _engineLayer = tEngineLayer;
                m_tRecordingParams = new CRecordingParams();
                m_tMakeCallReqParams = new CMakeCallParams();
                m_tEndCallParams = new CEndCallParams();
                m_tReleaseFloorParams = new CReleaseFloorParams();
                m_tAcquireFloorParams = new CAcquireFloorParams();
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.DisplayByUIEvent);
            }
        }

        /// <summary>
        /// Performs no setup and always returns 0.
        /// </summary>
        public int InitializeMakeCallHandler()
        {
            int nStatus = 0;
            return nStatus;
        }

        public override int HandleMessages(Command nCommand, ref CMessage tMessage)
        {
            // Entry and exit trace lines in every handler name the concrete type and method
            // through reflection.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Returns 0 once the precondition passes and the chosen handler finishes without
            // throwing, and this includes unknown commands that fall to the default case. Returns
            // -1 when registration has not succeeded or a handler throws. The EXIT trace is
            // written only on the -1 path, because the success path returns early.
            try
            {
                // Call handling is allowed only after registration has succeeded. Otherwise
                // nothing is dispatched and -1 is returned.
                if (PreConditionCheck() == 0)
                {
                    // Every command is expected to carry a CEngineLayerMessage. Any other message
                    // type raises InvalidCastException, which the catch below logs and displays,
                    // and the method then returns -1.
                    CEngineLayerMessage tEngineMessage = (CEngineLayerMessage)tMessage;
                    switch (nCommand)
                    {
                        case Command.CMD_MAKECALLREQ:
                            // Outgoing request handlers receive the whole message because they
                            // need fields such as the MDN, group ID, names and session ID.
                            HandleMakeCallRequest(tEngineMessage);
                            break;
                        case Command.CMD_MAKE_ADHOC_CALL_REQ:
                            HandleMakeAdhocCallRequest(tEngineMessage);
                            break;
                        case Command.CMD_MAKE_GROUP_CALL_REQ:
                            HandleGroupCallRequest(tEngineMessage);
                            break;
                        case Command.CMD_JOIN_GROUP_CALL_REQ:
                            HandleJoinGroupCallRequest(tEngineMessage);
                            break;
                        case Command.CMD_MAKECALLRESP:
                            // Response and notify handlers receive only m_strMessage, which holds
                            // the raw server XML that they deserialise themselves.
                            HandleMakeCallResponse(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_CALLSTATUSNOTIFY:
                            HandleCallStatusNotify(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_TERMINATECALLREQ:
                            // For an end-call request, m_strMessage carries the call ID to
                            // terminate rather than XML.
                            HandleEndCall(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_TERMINATECALLRESP:
                            HandleEndCallResponse(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_STARTRECORD_REQ:
                            HandleRecordCall(tEngineMessage);
                            break;
                        case Command.CMD_STARTRECORD_RESP:
                            HandleRecordCallResponse(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_RECORDING_NOTIFY:
                            HandleRecordCallNotify(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_ACQUIRE_FLOOR_REQ:
                            HandleAcquireFloorRequest(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_ACQUIRE_FLOOR_RESP:
                            HandleAcquireFloorResponse(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_RELEASE_FLOOR_REQ:
                            HandleReleaseFloorRequest(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_RELEASE_FLOOR_RESP:
                            HandleReleaseFloorResponse(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_CALLCHANGEINFONOTIFY:
                            HandleCallInfoChangeNotify(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_MISSED_CALL_NOTIFY:
                            HandleMissedCallNotify(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_BLINK_ALERT_EXPIRY:
                            // A blink-expiry tick always uses the stations type here. That type is
                            // the only one that collects active group IDs, and each tick also
                            // prunes stale END alerts.
                            HandleBlinkExpiry(BlinkExpiryTypes.stations);
                            break;
                        case Command.CMD_STOP_RECORD_REQ:
                            HandleStopRecord(tEngineMessage);
                            break;
                        case Command.CMD_STOP_RECORD_RESP:
                            HandleStopRecordResponse(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_INCOMING_CALL_NOTIFY:
                            HandleIncomingCallNotify(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_GET_PARTICIPANTS_ON_CALL_REQ:
                            HandleGetDispsOnCallReq(tEngineMessage);
                            break;
                        case Command.CMD_GET_PARTICIPANTS_ON_CALL_RESP:
                            HandleGetParticipantListResp(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_PARTICIPANTS_LIST_UPDATE_NOTIFY:
                        // A full participant list and a list update are both handled as a complete
                        // participant list.
                        case Command.CMD_PARTICIPANT_LIST_NOTIFY:
                            HandleParticipantListNtfy(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_PARTICIPANT_UPDATE_NOTIFY:
                            HandleParticipantUpdateNtfy(tEngineMessage.m_strMessage);
                            break;
                        case Command.CMD_GET_MULDISP_CONFIG_REQ:
                            HandleGetMulDispConfigReq();
                            break;
                        case Command.CMD_GET_MULDISP_CONFIG_RESP:
                            HandleGetMulDispConfigResp(tEngineMessage.m_strMessage);
                            break;
                        //For BroadCast
                        case Command.CMD_MAKE_BROADCASTGROUP_CALL_REQ:
                            HandleBroadcastGroupCallRequest(tEngineMessage);
                            break;
                        case Command.CMD_BROADCAST_DELIVERY_REPORT:
                            HandleBroadcastDeliveryReport(tEngineMessage.m_strMessage);
                            break;
                        default:
                            break;
                    }
                    // Handler return values are ignored. Reaching this point means only that
                    // nothing threw.
                    return 0;
                }

            }
            catch (Exception ex)
            {

                // Logs the UTC timestamp and full exception, then shows it to the user through the
                // UI exception path.
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);
            }

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Reached when the precondition fails or a handler throws.
            return -1;
        }

        #region multiple Participants

        //Handle get multiple dispatcher config request.
        private void HandleGetMulDispConfigReq()
        {
            // Asks the server for the multi-dispatcher configuration. The request has no body, and
            // only the event name and a transaction ID identify it.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "REQUEST TO GET MULTIPLE DISPATCHER CONFIG.");

                // The version "1.0" and the event name "get_multi_disp_config_info_req" make up
                // the whole request apart from the transaction ID.
                GetMulDispConfigReq req = new GetMulDispConfigReq();
                req.Version = "1.0";
                req.Header.Event = "get_multi_disp_config_info_req";
                // The same generated ID becomes the string transaction ID in the header and the
                // numeric ID passed to the transport.
                Int64 txnID = _engineLayer.GenerateId();
                req.Header.TransactionID = Convert.ToString(txnID);
                //No Request Body
                req.Body = string.Empty;
                //Creating and Setting Transaction
                TGSTransactionTask taskTransaction = new TGSTransactionTask();
                // The task must be in the map before the response is handled, because
                // HandleGetMulDispConfigResp looks it up by this string and removes it.
                taskTransaction.m_nTransactionTask = Command.CMD_GET_MULDISP_CONFIG_REQ;
                m_mapOfTransactionIDtoTask[req.Header.TransactionID] = taskTransaction;

                //On Success Send This to XML Transport for sending html to Server
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize(req, Command.CMD_GET_MULDISP_CONFIG_REQ);
                // Sends the encoded XML to the transport under the config-request command, tagged
                // with the numeric transaction ID.
                _engineLayer.postTransportNotification(Command.CMD_GET_MULDISP_CONFIG_REQ, xmlData, txnID);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "REQUEST TO GET MULTIPLE DISPATCHER CONFIG.:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex)
            {
                // A failure is only logged. No UI event is sent, so the UI receives no interval
                // for this attempt.
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO GET MULTIPLE DISPATCHER CONFIG. " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        //Handle the multiple dispatcher Get Config response.
        void HandleGetMulDispConfigResp(string getMulDispResp)
        {
            // Turns the configuration response into a GET_MULDISP_CONFIG UI event that carries the
            // next polling interval. An accepted response supplies the server ThrottlingTime, and
            // any failure code supplies the default of 5.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED DISP_ON_CALL RESPONSE.");
                //Create a UI notification Event.
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.GET_MULDISP_CONFIG;
                // Deserialisation failures fall through to the catch below, which logs and
                // displays them.
                GetMulDispConfigResp deserialResp = _engineLayer.m_DispatchXMLDecoder.Deserialize<GetMulDispConfigResp>(getMulDispResp);
                string strTransactionID = deserialResp.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET DISP ON CALL RESPONSE.");
                // A response without a transaction ID cannot be matched, so the method returns
                // early. This return is inside the try, so the EXIT trace is skipped.
                if (string.IsNullOrEmpty(strTransactionID))
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET MUL DISP CONFIG RESPONSE. TRANSACTION ID DOES NOT EXIST.");
                    return;
                }
                // Convert.ToInt64 raises FormatException for a non-numeric ID. The catch handles
                // that exception before any task is touched.
                Int64 uTransactionID = Convert.ToInt64(strTransactionID);
                // The dictionary indexer throws KeyNotFoundException for an unknown ID, and the
                // general catch handles it. The null branch is reached only if a null task was
                // stored.
                CTransactionTask task = m_mapOfTransactionIDtoTask[strTransactionID];

                if (task == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET MUL DISP CONFIG RESPONSE. TRANSACTION DOES NOT EXIST.");
                }
                else
                {
                    // The task is removed before the code is examined, so a repeated response for
                    // the same ID fails the lookup.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);
                    tUIEvent.m_sDescription = deserialResp.Body.Status.Description;
                    // "200" takes the interval from the response body. Every other code falls back
                    // to _defaultNextInterval. For example, a "500" response yields an interval of
                    // 5.
                    switch (deserialResp.Body.Status.Code.ToString())
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET MUL DISP CONFIG RESPONSE. IN PROGRESS");
                            tUIEvent.m_nInterval = deserialResp.Body.MulDispConfig.ThrottlingTime;
                            break;
                        default:
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, strTransactionID, "ErrorDescription :" + deserialResp.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            tUIEvent.m_nInterval = _defaultNextInterval;
                            break;

                    }
                    // The UI is notified on both success and failure, so it always receives an
                    // interval to schedule its next request.
                    _engineLayer.SendUINotification(tUIEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        //Handle get dispatchers on call request.
        private void HandleGetDispsOnCallReq(CEngineLayerMessage engineLayerMessage)
        {
            // Requests the participant list for the session and group named in the UI message.
            // HandleGetParticipantListResp handles the reply, which is matched by transaction ID.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "REQUEST TO PARTICIPANTS ON CALL FOR SESSION ID." + engineLayerMessage.m_strSessionID);
                ParticipantsOnCallRequest participantOnCallReq = new ParticipantsOnCallRequest();
                participantOnCallReq.Version = "1.0";
                participantOnCallReq.Header.Event = "get_participant_list_req";
                Int64 txnID = _engineLayer.GenerateId();
                participantOnCallReq.Header.TransactionID = Convert.ToString(txnID);
                // The session ID and group ID come straight from the UI message. Neither is
                // checked here.
                participantOnCallReq.Body.SessionId = engineLayerMessage.m_strSessionID;
                participantOnCallReq.Body.GroupId = engineLayerMessage.m_strGroupID;
                _engineLayer.postAuditMessage("GETALLTGSCLISTDETAILS", "REQUEST TO GET PARTICIPANTS ON CALL REQUEST.", txnID, "");
                //Creating and Setting Transaction
                TGSTransactionTask taskTransaction = new TGSTransactionTask();
                taskTransaction.m_nTransactionTask = Command.CMD_GET_PARTICIPANTS_ON_CALL_REQ;
                // The task is registered under the string transaction ID before the request is
                // posted, because the response handler removes it by that key.
                m_mapOfTransactionIDtoTask[participantOnCallReq.Header.TransactionID] = taskTransaction;

                //On Success Send This to XML Transport for sending html to Server
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize(participantOnCallReq, Command.CMD_GET_PARTICIPANTS_ON_CALL_REQ);
                _engineLayer.postTransportNotification(Command.CMD_GET_PARTICIPANTS_ON_CALL_REQ, xmlData, txnID);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "REQUEST TO GET PARTICIPANTS ON CALL REQUEST:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex)
            {
                // Failures are logged and audited with ID 0. No UI event is sent.
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MakeCall FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("CALL", "REQUEST TO GET PARTICIPANTS ON CALL FAILED.", 0, "");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        //Handle the get dispatcher on call Response
        void HandleGetParticipantListResp(string dispOncalRespString)
        {
            // Handles the server's acknowledgement of a participant-list request. A 202 reply
            // means the list itself will follow in a notify, so the UI event is saved under the
            // RequestId and the notify handler can reuse its position index.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED DISP_ON_CALL RESPONSE.");
                //Create a UI notification Event.
                CUIEvent tUIEvent = new CUIEvent();
                // This event tells the UI that the request was accepted or failed. The list itself
                // arrives later as GET_MULDISP_REPSONSE_NTFY.
                tUIEvent.m_nEvent = UINotificationEvent.GET_MULDISP_RESP;
                ParticipantsOnCallResponse deserialResp = _engineLayer.m_DispatchXMLDecoder.Deserialize<ParticipantsOnCallResponse>(dispOncalRespString);
                string strTransactionID = deserialResp.Header.TransactionID;
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET DISP ON CALL RESPONSE.");
                // A missing transaction ID ends handling with no UI event and no EXIT trace.
                if (string.IsNullOrEmpty(strTransactionID))
                {
                    return;
                }
                long txnID = Convert.ToInt64(strTransactionID);
                // An unknown transaction ID throws KeyNotFoundException, which the general catch
                // logs and displays.
                CTransactionTask task = m_mapOfTransactionIDtoTask[strTransactionID];

                if (task == null)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET DISP ON CALL RESPONSE. TRANSACTION DOES NOT EXIST.");
                    _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET DISP ON CALL RESPONSE. TRANSACTIONID DOES NOT EXIST.", txnID, "");
                }
                else
                {
                    // Removed before the DB lookups, so an early return below still consumes the
                    // transaction.
                    m_mapOfTransactionIDtoTask.Remove(strTransactionID);

                    int nIndex;
                    // The group is found from the call session in the DB. If the session has no
                    // group, the method returns without notifying the UI.
                    string strGroupID = _engineLayer.ModuleLoader.GetDBInterface().GetGroupIdForCallSession(deserialResp.Body.Call.SessionId);
                    if (string.IsNullOrEmpty(strGroupID))
                    {
                        return;
                    }
                    // The value from IsGroupMonitored is used as the UI position index for the
                    // group.
                    nIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(strGroupID);
                    tUIEvent.m_nPositionIndex = nIndex;
                    tUIEvent.m_strSessionID = deserialResp.Body.Call.SessionId;
                    tUIEvent.m_sDescription = deserialResp.Body.Status.Description;
                    // "202" keeps the server code and saves the event for the coming notify. Every
                    // other code is reported to the UI as "803".
                    switch (deserialResp.Body.Status.Code.ToString())
                    {
                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, strTransactionID, "GET DISP ON CALL RESPONSE. IN PROGRESS.");
                            tUIEvent.m_strCode = deserialResp.Body.Status.Code.ToString();
                            _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET DISP ON CALL RESPONSE: Code:" + deserialResp.Body.Status.Code, txnID, "");
                            // Add throws on a repeated RequestId. The catch then logs the
                            // exception, and this response never reaches the UI.
                            mapOfParticipantListRespToNtfy.Add(deserialResp.Body.Call.RequestId, tUIEvent);
                            break;
                        default:
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, strTransactionID, "ErrorDescription :" + deserialResp.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                            tUIEvent.m_strCode = "803";
                            _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET DISP ON CALL. FETCHED FAILED. ErrorDescription :" + deserialResp.Body.Status.Description, txnID, "");
                            break;

                    }
                    // Sent for both the accepted and the failed case.
                    _engineLayer.SendUINotification(tUIEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        // Handle Participants On Call Notify
        void HandleParticipantListNtfy(string dispOnCallString)
        {
            // Delivers a participant list to the UI as a GET_MULDISP_REPSONSE_NTFY event. The list
            // may answer an earlier request or arrive unsolicited.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Decides whether the event is sent. Success always sends it. Failure sends it only
            // when the notify answers a known request.
            bool isUINotifyRequired = false;

            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED PARTICIPANT LIST NOTIFY.");
                //Create a UI Notification Event.
                CUIEvent dispOnCallUIEvent = new CUIEvent();
                ParticipantsOnCallNotify deserResp = _engineLayer.m_DispatchXMLDecoder.Deserialize<ParticipantsOnCallNotify>(dispOnCallString);
                dispOnCallUIEvent.m_nEvent = UINotificationEvent.GET_MULDISP_REPSONSE_NTFY;
                // Stays at -1 when neither the saved request nor the DB yields a position.
                int groupMonitoringIdx = -1;
                // A notify that answers a saved 202 response reuses that response's position index
                // and is always forwarded. Otherwise the position is worked out from the session's
                // group in the DB.
                if (!string.IsNullOrEmpty(deserResp.Body.Call.RequestId) && mapOfParticipantListRespToNtfy.ContainsKey(deserResp.Body.Call.RequestId))
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, System.DateTime.Now.ToUniversalTime().ToString() + string.Format("Request Id found for the Session: {0}", deserResp.Body.Call.SessionId));
                    CUIEvent requestIdUIEvent = mapOfParticipantListRespToNtfy[deserResp.Body.Call.RequestId];
                    groupMonitoringIdx = requestIdUIEvent.m_nPositionIndex;
                    // Forces the UI event even when the status code below is a failure, so the
                    // requester always sees an outcome.
                    isUINotifyRequired = true;
                }
                else
                {
                    // Unsolicited notifies take the slower DB path. A session with no group leaves
                    // the position at -1.
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, System.DateTime.Now.ToUniversalTime().ToString() + string.Format("Request Id not found for the Session: {0}.  Getting Info from DB for the session", deserResp.Body.Call.SessionId));
                    string strGroupID = _engineLayer.ModuleLoader.GetDBInterface().GetGroupIdForCallSession(deserResp.Body.Call.SessionId);
                    if (!string.IsNullOrEmpty(strGroupID))
                    {
                        groupMonitoringIdx = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(strGroupID);
                    }
                }
                dispOnCallUIEvent.m_nPositionIndex = groupMonitoringIdx;
                dispOnCallUIEvent.m_strSessionID = deserResp.Body.Call.SessionId;
                dispOnCallUIEvent.m_sDescription = deserResp.Body.Status.Description;
                // "200" forwards the participant list with code "802". Any other code passes the
                // server code through and is logged and audited.
                switch (deserResp.Body.Status.Code.ToString())
                {
                    case "200":
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "MULDISP GET DISP ON CALL NOTIFY. FETCHED SUCCESFULLY.");
                        List<string> lstDisps = new List<string>();
                        // A null or empty list is sent as an empty list, never as null.
                        if (deserResp.Body.Call.ParticipantList != null && deserResp.Body.Call.ParticipantList.Count() > 0)
                        {
                            // Copies the participant entries into a new List<string> without
                            // changing them.
                            lstDisps = deserResp.Body.Call.ParticipantList.Select(disp => { return disp; }).ToList<string>();
                            // Aggregate joins the entries with commas for the log, for example
                            // ["111","222"] gives "111,222". It is called only when the count
                            // check passed, because Aggregate throws on an empty sequence.
                            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, System.DateTime.Now.ToUniversalTime().ToString() + string.Format("SUCCESS RCVD. MDN list {0} ", deserResp.Body.Call.ParticipantList.Aggregate((x, y) => x + "," + y)));
                        }
                        dispOnCallUIEvent.m_strCode = "802";
                        dispOnCallUIEvent.ParticipantList = lstDisps;
                        isUINotifyRequired = true;
                        break;
                    default:
                        dispOnCallUIEvent.m_strCode = deserResp.Body.Status.Code.ToString();
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "MULDISP Participant list notify error", "ErrorDescription :" + deserResp.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "GET DISP ON CALL. NOTIFY FAILED. ErrorDescription :" + deserResp.Body.Status.Description, 0, "");
                        break;
                }
                // An unsolicited failure notify, for example code "500" with an unknown RequestId,
                // sends nothing to the UI and is only logged and audited.
                if (isUINotifyRequired)
                {
                    _engineLayer.SendUINotification(dispOnCallUIEvent);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        //Handle Participant Update Notify
        void HandleParticipantUpdateNtfy(string dispOnCallString)
        {
            // Reports that a single participant joined or left a call. It updates the UI first and
            // then records the change in the DB.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED PARTICIPANT UPDATE NOTIFY.");
                //Create a UI Notification Event.
                CUIEvent dispOnCallUIEvent = new CUIEvent();
                // Defaults to false, so any Joined value other than 1 is stored as left.
                bool isDispJoined = false;
                ParticipantsUpdatedNotify deserResp = _engineLayer.m_DispatchXMLDecoder.Deserialize<ParticipantsUpdatedNotify>(dispOnCallString);
                dispOnCallUIEvent.m_nEvent = UINotificationEvent.GET_MULDISP_REPSONSE_NTFY;
                int nIndex;
                // Sessions with no group in the DB are ignored, and no UI event or DB update
                // follows.
                string strGroupID = _engineLayer.ModuleLoader.GetDBInterface().GetGroupIdForCallSession(deserResp.Body.Call.SessionId);
                if (string.IsNullOrEmpty(strGroupID))
                {
                    return;
                }
                nIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(strGroupID);
                dispOnCallUIEvent.m_nPositionIndex = nIndex;
                // Only "200" changes anything. Other codes are logged at debug level and audited.
                switch (deserResp.Body.Status.Code.ToString())
                {
                    case "200":
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "PARTICIPANT UPDATE NOTIFY SUCCESS.");
                        // Joined 0 maps to code "800" and Joined 1 maps to code "801". Any other
                        // value leaves the code unset, and the event and DB update still go out
                        // with "not joined".
                        if (deserResp.Body.Call.Joined == 0)
                        {
                            dispOnCallUIEvent.m_strCode = "800";
                            dispOnCallUIEvent.HasDispJoined = false;
                            isDispJoined = false;
                        }
                        else if (deserResp.Body.Call.Joined == 1)
                        {
                            dispOnCallUIEvent.m_strCode = "801";
                            dispOnCallUIEvent.HasDispJoined = true;
                            isDispJoined = true;
                        }
                        dispOnCallUIEvent.m_strSessionID = deserResp.Body.Call.SessionId;
                        dispOnCallUIEvent.m_sDescription = deserResp.Body.Status.Description;
                        // UI first, then DB. If the DB update throws, the UI has already shown the
                        // change.
                        _engineLayer.SendUINotification(dispOnCallUIEvent);
                        _engineLayer.ModuleLoader.GetDBInterface().UpdateCallJoinedorLeftNtfy(deserResp.Body.Call.SessionId, isDispJoined);
                        break;
                    default:
                        // Failure notifies are logged and audited but never reach the UI.
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ErrorDescription :" + deserResp.Body.Status.Description + "GET TGSC CONFIG RESPONSE. FETCHED FAILED.");
                        _engineLayer.postAuditMessage("GETTGSCLISTDETAILS", "PARTICIPANT UPDATE NOTIFY FAILURE RECIEVED. ErrorDescription :" + deserResp.Body.Status.Description, 0, "");
                        break;

                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, DateTime.Now.ToUniversalTime().ToString() + ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }




        #endregion

        #region BroadCast
        /// <summary>
        /// Turns a broadcast delivery report into a one-line summary, saves it against the
        /// broadcast session and shows it in the UI. This method has no try block, so any exception
        /// propagates to HandleMessages.
        /// </summary>
        private void HandleBroadcastDeliveryReport(string msgBody)
        {
            BroadcastDeliveryReport deserBrdcstDeliveryReport = _engineLayer.m_DispatchXMLDecoder.Deserialize<BroadcastDeliveryReport>(msgBody);
            string strbrdcstCallSummary = string.Empty;
            switch (deserBrdcstDeliveryReport.Body.Status.Code)
            {
                case "200":
                    break;
            }
            // Each missing counter becomes "0" so the summary never shows blank fields.
            if (string.IsNullOrEmpty(deserBrdcstDeliveryReport.Body.Report.Successfull))
            {
                deserBrdcstDeliveryReport.Body.Report.Successfull = "0";
            }
            if (string.IsNullOrEmpty(deserBrdcstDeliveryReport.Body.Report.Offline))
            {
                deserBrdcstDeliveryReport.Body.Report.Offline = "0";
            }
            if (string.IsNullOrEmpty(deserBrdcstDeliveryReport.Body.Report.UnAvailable))
            {
                deserBrdcstDeliveryReport.Body.Report.UnAvailable = "0";
            }
            if (string.IsNullOrEmpty(deserBrdcstDeliveryReport.Body.Report.Rejected))
            {
                deserBrdcstDeliveryReport.Body.Report.Rejected = "0";
            }
            if (string.IsNullOrEmpty(deserBrdcstDeliveryReport.Body.Report.MissedCall))
            {
                deserBrdcstDeliveryReport.Body.Report.MissedCall = "0";
            }
            if (string.IsNullOrEmpty(deserBrdcstDeliveryReport.Body.Report.Total))
            {
                deserBrdcstDeliveryReport.Body.Report.Total = "0";
            }

            // The server fields appear under UI labels: UnAvailable is shown as "Not Reachable"
            // and MissedCall as "Unattempted". With Successfull "3", Offline "1" and the rest
            // empty, the summary reads "Succesfully delivered 3,Offline 1,Not Reachable 0,Rejected
            // 0,Unattempted 0,Total 0".
            strbrdcstCallSummary = String.Format("Succesfully delivered {0},Offline {1},Not Reachable {2},Rejected {3},Unattempted {4},Total {5}",
                deserBrdcstDeliveryReport.Body.Report.Successfull,
                deserBrdcstDeliveryReport.Body.Report.Offline,
                deserBrdcstDeliveryReport.Body.Report.UnAvailable,
                deserBrdcstDeliveryReport.Body.Report.Rejected,
                deserBrdcstDeliveryReport.Body.Report.MissedCall,
                deserBrdcstDeliveryReport.Body.Report.Total);


            // The summary is stored under the report's session ID, and the UI event below carries
            // the same session ID.
            _engineLayer.ModuleLoader.GetDBInterface().SaveBroadcastDeliveryReport(deserBrdcstDeliveryReport.Body.Report.SessionID, strbrdcstCallSummary);
            //Create and Send a UI Event.
            CUIEvent tUIEvent = new CUIEvent();
            tUIEvent.m_nEvent = UINotificationEvent.SHOW_BROADCAST_CALLDELIVERY_REPORT;
            tUIEvent.m_strSessionID = deserBrdcstDeliveryReport.Body.Report.SessionID;
            tUIEvent.DeliveryReport = strbrdcstCallSummary;
            _engineLayer.SendUINotification(tUIEvent);

        }
        private Command HandleBroadcastGroupCallRequest(CEngineLayerMessage tMessage)
        {
            // Starts a broadcast group call. Unlike the other call requests, it builds the request
            // object itself instead of using the shared make-call parameters.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Always returns 0. HandleMessages ignores the value.
            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKE GROUPCALL.");
                long lEventId = _engineLayer.GenerateId();

                // Stores the broadcast command type, which HandleCallConncted checks to take the
                // broadcast branch. The call type BROADCASTGROUP routes disconnect cleanup to the
                // group path.
                CTransactionTask task = new CTransactionTask();
                task.m_nTransactionTask = Command.CMD_MAKE_BROADCASTGROUP_CALL_REQ;
                task.CallType = CallTypes.BROADCASTGROUP;
                task.m_strCallStatus = CALLSTATUSMES.IDLE;
                task.m_strGroupID = tMessage.m_strGroupID;
                task.m_bIsIncoming = false;
                // Registered under the event ID before the request is sent, so
                // HandleMakeCallResponse can find the task.
                m_mapOfTransactionIDtoTask[lEventId.ToString()] = task;

                //MAKE GROUP CALL REQ
                CMakeGroupCallReq makeGroupCallReq = new CMakeGroupCallReq();
                makeGroupCallReq.tHeader.Event = "make_call_req";
                makeGroupCallReq.tHeader.TransactionID = Convert.ToString(lEventId);
                makeGroupCallReq.Version = "1.0";
                // A fresh CGroupTerm is assigned before its GroupID is set.
                makeGroupCallReq.tMakeCallBody.tMakeCallContents.tGroupContents = new CGroupTerm();
                // The server call-type string differs from the enum name: "BROADCAST_GROUP"
                // compared with CallTypes.BROADCASTGROUP.
                makeGroupCallReq.tMakeCallBody.tMakeCallContents.CallType = "BROADCAST_GROUP";
                makeGroupCallReq.tMakeCallBody.tMakeCallContents.tGroupContents.GroupID = tMessage.m_strGroupID;

                //On SUCCESS - SEND THIS TO XML TRANSPORT, FOR SENDING HTTP TO SERVER
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize(makeGroupCallReq, Command.CMD_MAKE_BROADCASTGROUP_CALL_REQ);
                // Posted under the broadcast command with the same event ID as the transaction.
                _engineLayer.postTransportNotification(Command.CMD_MAKE_BROADCASTGROUP_CALL_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO Make Broadcast GroupCall:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND Make Broadcast GroupCall FAILED: " + ex.ToString());
                // Failures are logged and audited. No UI event is sent.
                _engineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND Make Broadcast GroupCall FAILED.", 0, "");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }
        #endregion

        #region Periodic Blinking Functionality

        public Command HandleBlinkExpiry(BlinkExpiryTypes blinkExpiryItems)
        {
            // Runs on each blink-expiry tick. It collects the groups that still have active calls,
            // asks the DB which monitoring positions have expired alerts, sends one
            // CALL_ALERT_EXPIRY UI event per position and then prunes stale END alerts.
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            // Both lists are filled by the DB call through ref. The positions list must hold boxed
            // ints, because the loop below unboxes each item as int.
            ArrayList lstGroupMonitoringPositions = new ArrayList();
            ArrayList lstHasMoreCalls = new ArrayList();
            List<string> lstGroups = new List<string>();
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, blinkExpiryItems.ToString());
            // Group IDs are gathered only for the stations type. Any other type passes an empty
            // list to the DB.
            if (blinkExpiryItems == BlinkExpiryTypes.stations)
            {
                foreach (KeyValuePair<String, CTransactionTask> item in m_mapOfMakeCallIDToTask)
                {
                    // Incoming group calls are stored with CMD_MAKE_GROUP_CALL_REQ, so they are
                    // counted as active here along with outgoing and joined group calls.
                    if (item.Value.m_nTransactionTask == Command.CMD_MAKE_GROUP_CALL_REQ
                        || item.Value.m_nTransactionTask == Command.CMD_JOIN_GROUP_CALL_REQ)
                    {
                        _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Active calls" + item.Value.m_strGroupID);
                        lstGroups.Add(item.Value.m_strGroupID);
                    }
                }
            }

            // The DB call decides which alerts have expired, given the active groups, and returns
            // the affected positions.
            _engineLayer.ModuleLoader.GetDBInterface().UpdateCallAlertExpiry(ref lstGroupMonitoringPositions, ref lstHasMoreCalls, lstGroups, blinkExpiryItems);

            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Number of Monitor group " + lstGroupMonitoringPositions.Count.ToString());

            // Unboxes each item as int. This method has no try block, so a non-int item throws
            // into HandleMessages.
            foreach (int lvPositionIndex in lstGroupMonitoringPositions)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "Call alert expiry at position: " + lvPositionIndex.ToString());

                // Each event carries code "200" and the position whose alert expired.
                CUIEvent tUIEvent = new CUIEvent();
                tUIEvent.m_nEvent = UINotificationEvent.CALL_ALERT_EXPIRY;
                tUIEvent.m_strCode = "200";
                tUIEvent.m_nPositionIndex = lvPositionIndex;

                _engineLayer.SendUINotification(tUIEvent);
            }

            // Buffered END alerts are pruned here, so the blink tick is what enforces their expiry
            // time.
            RemoveProcessedEndCallAlerts();

            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return tNextCommand;
        }

        #endregion


        public override int PreConditionCheck()
        {
            // Returns 0 only when registration has fully succeeded. It returns -1 otherwise,
            // including when reading the flag throws.
            try
            {
                if (_engineLayer.m_tGenericHandler.IsRegAllSuccess)
                {
                    return 0;
                }

            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);
            }
            return -1;
        }

        private Command HandleMakeCallRequest(CEngineLayerMessage tEngineMessage)
        {

            // Starts a one-to-one call to the MDN in the message. The server's 202 response later
            // moves this task to the call-ID map under the call ID it assigns.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKECALL.");

                // The shared parameter object is overwritten field by field, so group or ad hoc
                // fields from earlier requests remain set.
                m_tMakeCallReqParams.m_strEvent = "make_call_req";
                long lEventId = _engineLayer.GenerateId();
                m_tMakeCallReqParams.m_strTxnId = Convert.ToString(lEventId);
                m_tMakeCallReqParams.m_strMDN = tEngineMessage.m_strMDN;
                // The audit entry records the called name and MDN under the transaction ID.
                _engineLayer.postAuditMessage("CALL", "MADE ONE TO ONE CALL : NAME-" + tEngineMessage.m_strName + ", MDN-" + m_tMakeCallReqParams.m_strMDN, lEventId, "");
                // ONE_TO_ONE, together with CMD_MAKECALLREQ, later sends this call down the
                // one-to-one branches on connect and disconnect. CMD_MAKECALLREQ also skips
                // missed-call record creation on disconnect.
                CTransactionTask task = new CTransactionTask();
                task.m_nTransactionTask = Command.CMD_MAKECALLREQ;
                task.CallType = CallTypes.ONE_TO_ONE;
                task.m_strMDN = m_tMakeCallReqParams.m_strMDN;
                task.m_strName = tEngineMessage.m_strName;
                // The status stays IDLE until a CONNECTED notify, and only CONNECTED calls get a
                // duration written on disconnect.
                task.m_strCallStatus = CALLSTATUSMES.IDLE;
                task.m_bIsIncoming = false;
                // The key is the same string the server echoes in the response header.
                m_mapOfTransactionIDtoTask[m_tMakeCallReqParams.m_strTxnId] = task;

                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerializeOneToOneMakeCallReq(m_tMakeCallReqParams);
                _engineLayer.postTransportNotification(Command.CMD_MAKECALLREQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO MakeCall:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MakeCall FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("CALL", "REQUEST TO SEND MakeCall FAILED.", 0, "");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;

        }
        private Command HandleMakeAdhocCallRequest(CEngineLayerMessage tMessage)
        {
            // Starts an ad hoc call to several MDNs at once. The task stores the MDNs and names as
            // comma-terminated strings.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKE ADHOCCALL.");

                m_tMakeCallReqParams.m_strEvent = "make_call_req";
                long lEventId = _engineLayer.GenerateId();
                m_tMakeCallReqParams.m_strTxnId = Convert.ToString(lEventId);
                // Stores the message's list itself, not a copy, in the shared parameters.
                m_tMakeCallReqParams.m_arrayTerminatingMDN = tMessage.m_arrayTerminatingMDNS;
                _engineLayer.postAuditMessage("CALL", "MADE ADHOC CALL", lEventId, "");
                CTransactionTask task = new CTransactionTask();
                task.m_nTransactionTask = Command.CMD_MAKE_ADHOC_CALL_REQ;
                task.CallType = CallTypes.AD_HOC;
                task.m_strCallStatus = CALLSTATUSMES.IDLE;
                // Read on disconnect to record the missed-call notification as AD_HOC, with the
                // session ID as its group ID.
                task.m_bIsAdhoc = true;
                task.m_bIsIncoming = false;
                // Builds a comma-terminated list, for example ["111","222"] gives "111,222,". The
                // null starting value concatenates as empty. TrimEnd(',') followed by Split(',')
                // reverses this on connect and disconnect.
                for (int nLoopCount = 0; nLoopCount < tMessage.m_arrayTerminatingMDNS.Count; nLoopCount++)
                {
                    task.m_strMDN = task.m_strMDN + tMessage.m_arrayTerminatingMDNS[nLoopCount].ToString() + ",";
                }
                // Names are built the same way. DeleteActiveCallInfo pairs names with MDNs by
                // position, so names must follow the order of the MDNs.
                for (int nLoopCount = 0; nLoopCount < tMessage.m_arrayTerminatingName.Count; nLoopCount++)
                {
                    task.m_strName = task.m_strName + tMessage.m_arrayTerminatingName[nLoopCount].ToString() + ",";
                }

                // Registered under the shared transaction ID just set above.
                m_mapOfTransactionIDtoTask[m_tMakeCallReqParams.m_strTxnId] = task;

                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerializeAdhocCallReq(m_tMakeCallReqParams);
                // Posted under CMD_MAKECALLREQ. The task keeps CMD_MAKE_ADHOC_CALL_REQ, and that
                // stored value is what HandleCallConncted checks.
                _engineLayer.postTransportNotification(Command.CMD_MAKECALLREQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO MAKE AdhocCall:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND Make AdhocCall FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND Make AdhocCall FAILED.", 0, "");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;

        }

        private Command HandleGroupCallRequest(CEngineLayerMessage tMessage)
        {
            // Starts a call to a pre-arranged group. The group name comes from the DB when known
            // and otherwise from the UI message.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKE GROUPCALL.");
                // The ID is generated before the DB lookup so that the audit entry and the
                // transaction share it.
                long lEventId = _engineLayer.GenerateId();

                m_tMakeCallReqParams.m_strEvent = "make_call_req";
                m_tMakeCallReqParams.m_strTxnId = Convert.ToString(lEventId);
                m_tMakeCallReqParams.m_strGroupID = tMessage.m_strGroupID;
                string strGroupName = _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(tMessage.m_strGroupID);
                _engineLayer.postAuditMessage("CALL", "MADE GROUPCALL : GROUP NAME-" + strGroupName + ", GROUP ID-" + tMessage.m_strGroupID, lEventId, "");
                CTransactionTask task = new CTransactionTask();
                // CMD_MAKE_GROUP_CALL_REQ marks the task as a group call for the response,
                // connect, disconnect and blink-expiry handlers.
                task.m_nTransactionTask = Command.CMD_MAKE_GROUP_CALL_REQ;
                task.CallType = CallTypes.PRE_ARRANGED_GROUP;
                task.m_strCallStatus = CALLSTATUSMES.IDLE;
                task.m_strGroupID = tMessage.m_strGroupID;
                task.m_bIsIncoming = false;
                // MDNs and names are collected as comma-terminated strings, as in the ad hoc
                // request.
                for (int nLoopCount = 0; nLoopCount < tMessage.m_arrayTerminatingMDNS.Count; nLoopCount++)
                {
                    task.m_strMDN = task.m_strMDN + tMessage.m_arrayTerminatingMDNS[nLoopCount].ToString() + ",";
                }
                for (int nLoopCount = 0; nLoopCount < tMessage.m_arrayTerminatingName.Count; nLoopCount++)
                {
                    task.m_strName = task.m_strName + tMessage.m_arrayTerminatingName[nLoopCount].ToString() + ",";
                }
                // The DB name is preferred. A null or empty DB name falls back to the name from
                // the message, and the display name and the task get the same value.
                m_tMakeCallReqParams.GroupDisplayName = strGroupName;
                if (string.IsNullOrEmpty(strGroupName))
                {
                    m_tMakeCallReqParams.GroupDisplayName = tMessage.m_strGroupName;
                    task.m_strGroupName = tMessage.m_strGroupName;
                }
                else
                {
                    m_tMakeCallReqParams.GroupDisplayName = strGroupName;
                    task.m_strGroupName = strGroupName;
                }

                // Registered only after the name is settled, so the stored task carries the final
                // group name.
                m_mapOfTransactionIDtoTask[m_tMakeCallReqParams.m_strTxnId] = task;

                // Serialised from the shared parameters, which now hold this group's ID and
                // display name.
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerailizeGroupCallReq(m_tMakeCallReqParams);
                _engineLayer.postTransportNotification(Command.CMD_MAKE_GROUP_CALL_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO Make GroupCall:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND Make GroupCall FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND Make GroupCall FAILED.", 0, "");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;

        }

        private Command HandleJoinGroupCallRequest(CEngineLayerMessage tMessage)
        {
            // Joins a group call that is already running, using the group's active session ID from
            // the DB. It also marks any stored missed-call alert for that session as acted on.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKE GROUPCALL.");
                // The generated ID serves as the audit ID and the transaction ID.
                long lEventId = _engineLayer.GenerateId();
                _engineLayer.postAuditMessage("CALL", "REQUEST TO SEND MAKE GROUPCALL.", lEventId, "");
                CTransactionTask task = new CTransactionTask();
                // The join command type keeps this task out of missed-call record creation on
                // disconnect. It still counts as an active group call for blink expiry and
                // monitored-position lookups.
                task.m_nTransactionTask = Command.CMD_JOIN_GROUP_CALL_REQ;
                task.m_strCallStatus = CALLSTATUSMES.IDLE;
                task.m_strGroupID = tMessage.m_strGroupID;
                task.CallType = CallTypes.PRE_ARRANGED_GROUP;
                task.m_bIsIncoming = false;
                for (int nLoopCount = 0; nLoopCount < tMessage.m_arrayTerminatingMDNS.Count; nLoopCount++)
                {
                    task.m_strMDN = task.m_strMDN + tMessage.m_arrayTerminatingMDNS[nLoopCount].ToString() + ",";
                }
                for (int nLoopCount = 0; nLoopCount < tMessage.m_arrayTerminatingName.Count; nLoopCount++)
                {
                    task.m_strName = task.m_strName + tMessage.m_arrayTerminatingName[nLoopCount].ToString() + ",";
                }

                // Built directly rather than from the shared parameters, so the session ID can be
                // set.
                CMakeGroupCallReq makeGroupCallReq = new CMakeGroupCallReq();
                makeGroupCallReq.tHeader.Event = "make_call_req";
                makeGroupCallReq.tHeader.TransactionID = Convert.ToString(lEventId);
                makeGroupCallReq.tMakeCallBody.tMakeCallContents.tGroupContents.GroupID = tMessage.m_strGroupID;
                // The DB supplies the group's current session, which tells the server which
                // running call to join.
                makeGroupCallReq.tMakeCallBody.tMakeCallContents.Session.ID = _engineLayer.ModuleLoader.GetDBInterface().GetActiveSessionID(tMessage.m_strGroupID);
                makeGroupCallReq.tMakeCallBody.tMakeCallContents.CallType = "PRE_ARRANGED_GROUP";
                // Registered before sending so HandleMakeCallResponse can find it.
                m_mapOfTransactionIDtoTask[makeGroupCallReq.tHeader.TransactionID] = task;

                // Encoded and posted under the group-call command, the same command as a new group
                // call.
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.Seralize(makeGroupCallReq, Command.CMD_MAKE_GROUP_CALL_REQ);
                _engineLayer.postTransportNotification(Command.CMD_MAKE_GROUP_CALL_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO Make GroupCall:    POSTED EVENT TO TRANSPORT LAYER.");

                // Runs after the request has been posted. A stored missed-call event for the
                // message's session has its call timestamp passed to the DB as the rejoin record
                // to update. A null session ID makes ContainsKey throw, and the catch logs it
                // after the request has gone out.
                if (m_mapOfSessionIDToMissedCall.ContainsKey(tMessage.m_strSessionID))
                {
                    CUIEvent tEndCallNtfy = m_mapOfSessionIDToMissedCall[tMessage.m_strSessionID];
                    _engineLayer.ModuleLoader.GetDBInterface().UpdateRejoinCallNotificationActionStatus(tEndCallNtfy.m_dtCallTimeStamp);
                }

            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND Make GroupCall FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND Make GroupCall FAILED.", 0, "");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private Command HandleMakeCallResponse(String msgBody)
        {
            // Handles the server's answer to any make-call request. A 202 with a call ID promotes
            // the task to the call-ID map. Any other code reports failure code "400" to the UI.
            // The pending transaction is removed in both cases.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED MakeCall RESPONSE.");
            // Deserialisation happens outside the try, so malformed XML throws into
            // HandleMessages.
            CMakeCallRequestResponse tMakeCallDeserialization = _engineLayer.m_DispatchXMLDecoder.Deserialize<CMakeCallRequestResponse>(msgBody);
            // A response without a transaction ID is ignored.
            if (tMakeCallDeserialization.tHeader.TransactionID != null)
            {
                string strtransactionID = tMakeCallDeserialization.tHeader.TransactionID;
                try
                {
                    // An unknown transaction ID throws KeyNotFoundException and is logged by the
                    // catch below.
                    CTransactionTask task = m_mapOfTransactionIDtoTask[strtransactionID];
                    switch (tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseStatus.Code)
                    {
                        case "202":
                            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED MakeCall RESPONSE: MakeCall IN PROGRESS.");
                            // A 202 without a call ID sends nothing to the UI, but the transaction
                            // is still removed below, so the call cannot be tracked.
                            if ((tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseDetails.ID != null) && (tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseDetails.ID.CompareTo("") != 0))
                            {
                                // From here on the call is addressed by the server call ID.
                                // Status, floor, end and record handlers all look up this map.
                                m_mapOfMakeCallIDToTask[tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseDetails.ID] = task;
                                CUIEvent tUiEvent = new CUIEvent();
                                tUiEvent.m_nEvent = UINotificationEvent.CALL_RESPONSE;
                                tUiEvent.m_strCode = "202";
                                tUiEvent.m_strContactMDN = task.m_strMDN;
                                tUiEvent.m_strCallID = tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseDetails.ID;
                                _engineLayer.SendUINotification(tUiEvent);
                                _engineLayer.postAuditMessage("CALL", "Make Call In Progress. CallID: " + tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseDetails.ID, Convert.ToInt64(strtransactionID), "");

                            }
                            break;
                        default:
                            CUIEvent tUiFailEvent = new CUIEvent();
                            tUiFailEvent.m_nEvent = UINotificationEvent.CALL_RESPONSE;
                            tUiFailEvent.m_strCode = "400";
                            tUiFailEvent.m_strContactMDN = task.m_strMDN;
                            tUiFailEvent.m_strCallErroDescription = tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseStatus.Description;
                            // Failed group calls carry the monitored position so the UI can update
                            // the right group panel.
                            if (task.m_nTransactionTask == Command.CMD_MAKE_GROUP_CALL_REQ || task.m_nTransactionTask == Command.CMD_JOIN_GROUP_CALL_REQ)
                            {
                                tUiFailEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(task.m_strGroupID);
                            }
                            _engineLayer.SendUINotification(tUiFailEvent);
                            _engineLayer.postAuditMessage("CALL", "Make Call In Progress. CallID: " + tMakeCallDeserialization.tMakeCallRequestResponseBody.tMakeCallRequestResponseDetails.ID, Convert.ToInt64(strtransactionID), "");

                            break;
                    }
                    // Reached for every code once the lookup succeeded. Later messages for this
                    // call use the call-ID map.
                    m_mapOfTransactionIDtoTask.Remove(strtransactionID);
                }
                catch (KeyNotFoundException ex)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "TransactionID:" + strtransactionID.ToString() + " TRANSACTION DOES NOT EXIST." + ex.ToString());
                }
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private Command HandleIncomingCallNotify(string msgBody)
        {
            // Handles a call from the server to this dispatcher. It creates a CONNECTED task for
            // the call ID, inserts call and active-call records, and informs the UI. Pre-arranged
            // and broadcast group calls also get a notification record and a session-keyed UI
            // event.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Command tNextCommand = 0;
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED INCOMING CALL NOTIFY.");
            // Deserialised outside the try, so malformed XML throws into HandleMessages.
            IncomingCallNotify tCallIncomingNotify = _engineLayer.m_DispatchXMLDecoder.Deserialize<IncomingCallNotify>(msgBody);
            string strCallID = tCallIncomingNotify._incomingCallBody._incomingDetails._id;
            // A notify without a call ID is ignored.
            if (!string.IsNullOrEmpty(strCallID))
            {
                try
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID);
                    // The call ID is converted to Int64 for the audit entry. A non-numeric ID
                    // throws here and the catch handles it before any state changes.
                    _engineLayer.postAuditMessage("CALL", "Incoming Call::" + tCallIncomingNotify._incomingCallBody._incomingDetails._type, Convert.ToInt64(tCallIncomingNotify._incomingCallBody._incomingDetails._id), string.Empty);
                    // One-to-one incoming call: the talker's URI and name identify the peer.
                    if (tCallIncomingNotify._incomingCallBody._incomingDetails._type == "ONE_TO_ONE_PRIVATE")
                    {
                        CTransactionTask task = new CTransactionTask();
                        task.m_strCallID = strCallID;
                        task.m_strMDN = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri;
                        task.m_strName = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._name;
                        task.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        // The call is recorded as CONNECTED from the start, so a later disconnect
                        // writes its duration.
                        task.m_strCallStatus = CALLSTATUSMES.CONNECTED;
                        task.m_strRecordingKey = tCallIncomingNotify._incomingCallBody._incomingDetails._key;
                        // The UTC timestamp is used later for the call duration and for recording
                        // timestamps.
                        task.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                        task.CallType = CallTypes.ONE_TO_ONE;
                        // The task is keyed by call ID like an outgoing call, so floor, record and
                        // end handlers work the same way for it.
                        m_mapOfMakeCallIDToTask[strCallID] = task;
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallInfointoActiveCallList(task.m_strMDN, task.m_strName);
                        CUIEvent tUiEvent = new CUIEvent();
                        tUiEvent.m_bIsIncoming = true;
                        tUiEvent.m_nEvent = UINotificationEvent.INCOMING_CALL;
                        tUiEvent.callType = GetCallType(tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                        tUiEvent.m_strContactMDN = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri;
                        // A server-supplied DisplayName takes priority over the talker name.
                        if (!string.IsNullOrEmpty(tCallIncomingNotify._incomingCallBody._incomingDetails.DisplayName))
                        {
                            tUiEvent.m_strTalkerInfo = tCallIncomingNotify._incomingCallBody._incomingDetails.DisplayName;
                        }
                        else
                        {
                            tUiEvent.m_strTalkerInfo = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._name;
                        }
                        tUiEvent.m_strCallID = strCallID;
                        tUiEvent.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        tUiEvent.m_bIsIncoming = true;
                        tUiEvent.m_strGroupName = string.Empty;
                        _engineLayer.SendUINotification(tUiEvent);

                        // The call record carries the same timestamp as the task.
                        CDBCallInfoMessage tCallInfoDbMsg = new CDBCallInfoMessage();
                        tCallInfoDbMsg.m_nCallType = GetCallType(tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                        tCallInfoDbMsg.m_bIsIncoming = true;
                        tCallInfoDbMsg.m_dtCallTimeStamp = task.m_dtCallTimeStamp;
                        tCallInfoDbMsg.m_nCallStatus = CallSatus.connected;
                        tCallInfoDbMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                        // Convert.ToInt32 throws for IDs outside the int range. By then the UI
                        // event has already gone out, and the catch below logs and displays the
                        // error.
                        tCallInfoDbMsg.m_nLegID = Convert.ToInt32(strCallID);
                        tCallInfoDbMsg.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        tCallInfoDbMsg.m_strPeerMDN = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri;
                        tCallInfoDbMsg.m_strPeerName = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._name;
                        tCallInfoDbMsg.m_strGroupName = string.Empty;
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallRecord(tCallInfoDbMsg);
                        // A field-less RECENT_CALL_NOTIFY event asks the UI to refresh its
                        // recent-call list.
                        CUIEvent tMissedCallNotify = new CUIEvent();
                        tMissedCallNotify.m_nEvent = UINotificationEvent.RECENT_CALL_NOTIFY;
                        _engineLayer.SendUINotification(tMissedCallNotify);
                    }
                    else if (tCallIncomingNotify._incomingCallBody._incomingDetails._type == "PRE_ARRANGED_GROUP")
                    {
                        // Pre-arranged group incoming call.
                        CTransactionTask task = new CTransactionTask();
                        task.m_strCallID = strCallID;
                        task.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        task.m_strCallStatus = CALLSTATUSMES.CONNECTED;
                        task.m_strRecordingKey = tCallIncomingNotify._incomingCallBody._incomingDetails._key;
                        task.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                        // Marked with the outgoing group-call command so connect, disconnect and
                        // blink-expiry handling treat it like a group call this dispatcher
                        // started.
                        task.m_nTransactionTask = Command.CMD_MAKE_GROUP_CALL_REQ;
                        task.CallType = CallTypes.PRE_ARRANGED_GROUP;
                        task.m_strGroupID = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id;
                        task.m_strGroupName = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails.Name;
                        m_mapOfMakeCallIDToTask[strCallID] = task;

                        CUIEvent tUiEvent = new CUIEvent();
                        tUiEvent.m_bIsIncoming = true;
                        tUiEvent.m_nEvent = UINotificationEvent.INCOMING_CALL;
                        tUiEvent.m_strCode = "200";
                        tUiEvent.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                        tUiEvent.callType = GetCallType(tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                        tUiEvent.m_strContactMDN = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri;
                        tUiEvent.m_strTalkerInfo = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._name;
                        tUiEvent.m_strGroupID = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id;
                        // The position comes from IsGroupMonitored for the group.
                        tUiEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(tUiEvent.m_strGroupID);
                        tUiEvent.m_strCallID = strCallID;
                        tUiEvent.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        tUiEvent.m_bIsIncoming = true;
                        // A DisplayName from the server wins. Otherwise the group name is read
                        // from the DB.
                        if (!string.IsNullOrEmpty(tCallIncomingNotify._incomingCallBody._incomingDetails.DisplayName))
                        {
                            tUiEvent.m_strGroupName = tCallIncomingNotify._incomingCallBody._incomingDetails.DisplayName;
                        }
                        else
                        {
                            tUiEvent.m_strGroupName = _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(tUiEvent.m_strGroupID);
                        }
                        CDBCallInfoMessage tCallInfoDbMsg = new CDBCallInfoMessage();
                        tCallInfoDbMsg.m_nCallType = GetCallType(tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                        tCallInfoDbMsg.m_bIsIncoming = true;
                        tCallInfoDbMsg.m_dtCallTimeStamp = task.m_dtCallTimeStamp;
                        tCallInfoDbMsg.m_nCallStatus = CallSatus.connected;
                        tCallInfoDbMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                        tCallInfoDbMsg.m_nLegID = Convert.ToInt32(strCallID);
                        tCallInfoDbMsg.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        // The call record uses the group name as both the group name and the peer
                        // name.
                        tCallInfoDbMsg.m_strGroupName = tUiEvent.m_strGroupName;
                        tCallInfoDbMsg.m_strPeerName = tUiEvent.m_strGroupName;
                        tCallInfoDbMsg.m_strGroupID = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id;
                        tCallInfoDbMsg.m_strPeerName = tUiEvent.m_strGroupName;
                        CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();//Added to utilise the MissedCall Notification DB
                        // The notification record's peer name is the group ID, not the group name.
                        if (tCallInfoDbMsg.m_strGroupID != null)
                        {
                            tCallNotifyDBMsg.m_strPeerName = tCallInfoDbMsg.m_strGroupID;
                        }
                        // Member URIs are joined into a comma-terminated string, for example
                        // "111,222,". The call record and the notification record both use this
                        // string as the peer MDN.
                        ArrayList lstGrpMems = _engineLayer.ModuleLoader.GetDBInterface().GetGroupMembersUri(tCallInfoDbMsg.m_strGroupID);
                        if (lstGrpMems != null)
                        {
                            for (int nCount = 0; nCount < lstGrpMems.Count; nCount++)
                            {
                                tCallNotifyDBMsg.m_strPeerMDN = tCallNotifyDBMsg.m_strPeerMDN + lstGrpMems[nCount].ToString() + ",";

                            }
                        }
                        tCallInfoDbMsg.m_strPeerMDN = tCallNotifyDBMsg.m_strPeerMDN;
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallRecord(tCallInfoDbMsg);

                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallInfointoActiveCallList(
                            tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id, tUiEvent.m_strGroupName);
                        CUIEvent tMissedCallNotify = new CUIEvent();
                        tMissedCallNotify.m_nEvent = UINotificationEvent.RECENT_CALL_NOTIFY;
                        _engineLayer.SendUINotification(tMissedCallNotify);

                        // Recorded as an attended group call that should not raise a missed-call
                        // alert.
                        tCallNotifyDBMsg.m_nCallType = (int)CallTypes.PRE_ARRANGED_GROUP;
                        tCallNotifyDBMsg.m_dtCallTimeStamp = tCallInfoDbMsg.m_dtCallTimeStamp;
                        tCallNotifyDBMsg.m_strSessionID = tCallInfoDbMsg.m_strSessionID;
                        tCallNotifyDBMsg.m_strGroupID = tCallInfoDbMsg.m_strGroupID;
                        tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Attended;
                        tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                        tCallNotifyDBMsg.m_IsIncoming = true;
                        tCallNotifyDBMsg.m_IsReqToGenerateMCA = false;
                        // Stale notifications for this group are cleared before the new one is
                        // inserted.
                        HandleMissedCallAlertStaleRecords(tCallInfoDbMsg.m_strGroupID);
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);
                        // Flagging the event as inserted stops the disconnect and END handlers
                        // from inserting a second notification record for this session.
                        tUiEvent.m_IsCallNotificationInserted = true;
                        // Saved by session ID for the END alert and disconnect handlers.
                        m_mapOfSessionIDToMissedCall[tUiEvent.m_strSessionID] = tUiEvent;
                        // For group calls the INCOMING_CALL event is sent last, after all DB
                        // writes.
                        _engineLayer.SendUINotification(tUiEvent);

                    }
                    else if (tCallIncomingNotify._incomingCallBody._incomingDetails._type == "BROADCAST_GROUP")
                    {
                        // Broadcast group incoming call. The task has a call type but no command
                        // type, so connect and disconnect take none of the group-specific
                        // branches.
                        CTransactionTask task = new CTransactionTask();
                        task.m_strCallID = strCallID;
                        task.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        task.m_strCallStatus = CALLSTATUSMES.CONNECTED;
                        task.m_strRecordingKey = tCallIncomingNotify._incomingCallBody._incomingDetails._key;
                        task.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                        task.CallType = CallTypes.BROADCASTGROUP;
                        task.m_strGroupID = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id;
                        task.m_strGroupName = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails.Name;
                        m_mapOfMakeCallIDToTask[task.m_strCallID] = task;

                        CUIEvent tUiEvent = new CUIEvent();
                        tUiEvent.m_nEvent = UINotificationEvent.INCOMING_CALL;
                        tUiEvent.m_strCode = "200";
                        tUiEvent.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                        tUiEvent.callType = GetCallType(tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                        tUiEvent.m_strContactMDN = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri;
                        tUiEvent.m_strTalkerInfo = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._name;
                        tUiEvent.m_strGroupID = tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id;
                        // Broadcast calls always use position 0.
                        tUiEvent.m_nPositionIndex = 0;
                        tUiEvent.m_strCallID = strCallID;
                        tUiEvent.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        tUiEvent.m_bIsIncoming = true;
                        // Without a DisplayName the name comes from the broadcast group table, not
                        // the pre-arranged group table.
                        if (string.IsNullOrEmpty(tCallIncomingNotify._incomingCallBody._incomingDetails.DisplayName))
                        {
                            tUiEvent.m_strGroupName = _engineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(tUiEvent.m_strGroupID);
                        }
                        else
                        {
                            tUiEvent.m_strGroupName = tCallIncomingNotify._incomingCallBody._incomingDetails.DisplayName;
                        }

                        // Stored before the DB writes. The same object is stored again at the end
                        // after its inserted flag is set.
                        m_mapOfSessionIDToMissedCall[tUiEvent.m_strSessionID] = tUiEvent;
                        CDBCallInfoMessage tCallInfoDbMsg = new CDBCallInfoMessage();
                        tCallInfoDbMsg.m_nCallType = GetCallType(tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                        tCallInfoDbMsg.m_bIsIncoming = true;
                        tCallInfoDbMsg.m_dtCallTimeStamp = task.m_dtCallTimeStamp;
                        tCallInfoDbMsg.m_nCallStatus = CallSatus.connected;
                        tCallInfoDbMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                        tCallInfoDbMsg.m_nLegID = Convert.ToInt32(strCallID);
                        tCallInfoDbMsg.m_strSessionID = tCallIncomingNotify._incomingCallBody._incomingDetails._sessionID;
                        tCallInfoDbMsg.m_strPeerMDN = tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri;
                        tCallInfoDbMsg.m_strPeerName = tUiEvent.m_strGroupName;
                        tCallInfoDbMsg.m_strGroupID = (string)tCallIncomingNotify._incomingCallBody._incomingDetails._groupDetails._id;
                        tCallInfoDbMsg.m_strGroupName = string.Empty;
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallRecord(tCallInfoDbMsg);

                        // For broadcasts the active-call entry is keyed by the talker URI rather
                        // than the group ID.
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallInfointoActiveCallList(
                            tCallIncomingNotify._incomingCallBody._incomingDetails._talkerDetails._uri, tUiEvent.m_strGroupName);
                        CUIEvent tMissedCallNotify = new CUIEvent();
                        tMissedCallNotify.m_nEvent = UINotificationEvent.RECENT_CALL_NOTIFY;
                        _engineLayer.SendUINotification(tMissedCallNotify);

                        CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();//Added to utilise the MissedCall Notification DB
                        // A null group name is recorded as the literal "Unkonown".
                        if (tUiEvent.m_strGroupName != null)
                        {
                            tCallNotifyDBMsg.m_strPeerName = tUiEvent.m_strGroupName;
                        }
                        else
                        {
                            tCallNotifyDBMsg.m_strPeerName = "Unkonown";
                        }
                        // The group ID serves as the peer MDN, and the record is typed
                        // PRE_ARRANGED_GROUP rather than broadcast.
                        tCallNotifyDBMsg.m_strPeerMDN = tCallInfoDbMsg.m_strGroupID;
                        tCallNotifyDBMsg.m_nCallType = (int)CallTypes.PRE_ARRANGED_GROUP;
                        tCallNotifyDBMsg.m_dtCallTimeStamp = tCallInfoDbMsg.m_dtCallTimeStamp;
                        tCallNotifyDBMsg.m_strSessionID = tCallInfoDbMsg.m_strSessionID;
                        tCallNotifyDBMsg.m_strGroupID = tCallInfoDbMsg.m_strGroupID;
                        tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Attended;
                        tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                        tCallNotifyDBMsg.m_IsIncoming = true;
                        HandleMissedCallAlertStaleRecords(tCallInfoDbMsg.m_strGroupID);
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);
                        tUiEvent.m_IsCallNotificationInserted = true;                    
                        m_mapOfSessionIDToMissedCall[tUiEvent.m_strSessionID] = tUiEvent;
                        _engineLayer.SendUINotification(tUiEvent);

                    }
                    else
                    {
                        // Any other incoming call type is only logged, and no task is created.
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "Received Unsupported Incoming Call of Type::" + tCallIncomingNotify._incomingCallBody._incomingDetails._type);
                    }
                }
                catch (Exception ex)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
                    ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.DisplayByUIEvent);

                }

            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private void HandleMissedCallAlertStaleRecords(String groupID)
        {
            // Asks the DB to delete invalid notification records for the group and return their
            // session IDs. Matching session entries are dropped from the map, and one
            // REMOVE_INVALID_MISSED_CALL_ALERT event is sent if any records were removed.
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ArrayList lstSession = new ArrayList();
            _engineLayer.ModuleLoader.GetDBInterface().RemoveInvalidCallNotification(groupID, ref lstSession);
            // When nothing was removed, no UI event is sent.
            if (lstSession.Count > 0)
            {
                for (int lvIndex = 0; lvIndex < lstSession.Count; lvIndex++)
                {
                    if (m_mapOfSessionIDToMissedCall.ContainsKey(lstSession[lvIndex].ToString()))
                    {
                        m_mapOfSessionIDToMissedCall.Remove(lstSession[lvIndex].ToString());
                    }
                }
                CUIEvent tEndCallNtfy = new CUIEvent();
                tEndCallNtfy.m_nEvent = UINotificationEvent.REMOVE_INVALID_MISSED_CALL_ALERT;
                tEndCallNtfy.m_strCode = "200";
                _engineLayer.SendUINotification(tEndCallNtfy);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private CallTypes GetCallType(string serverCallType)
        {
            // Maps server call-type strings to CallTypes. Anything other than the two group
            // strings, including "ONE_TO_ONE_PRIVATE", null or an unknown value, becomes
            // ONE_TO_ONE.
            if (serverCallType == "PRE_ARRANGED_GROUP")
            {
                return CallTypes.PRE_ARRANGED_GROUP;
            }
            else if (serverCallType == "BROADCAST_GROUP")
            {
                return CallTypes.BROADCASTGROUP;
            }
            else
            {
                return CallTypes.ONE_TO_ONE;
            }
        }

        private Command HandleCallStatusNotify(String msgBody)
        {
            // Applies a server call-status change to a known call and tells the UI. Connect and
            // disconnect are delegated because they also write to the DB and the maps.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED CALL NOTIFY.");
            // Deserialised outside the try, so malformed XML throws into HandleMessages.
            CCallStatusNotify tCallStatusDeserialization = _engineLayer.m_DispatchXMLDecoder.Deserialize<CCallStatusNotify>(msgBody);
            // Notifies without a call ID are ignored.
            if ((tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID != null) && (tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID.CompareTo("") != 0))
            {
                try
                {
                    // An unknown call ID is logged at debug level only. The try catches only
                    // KeyNotFoundException, so other errors, such as a non-numeric ID in
                    // Convert.ToInt64 below, propagate to HandleMessages.
                    CTransactionTask task = m_mapOfMakeCallIDToTask[tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID];
                    switch (tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.STATUS)
                    {
                        case CALLSTATUSMES.CONNECTED:
                            HandleCallConncted(ref tCallStatusDeserialization, ref task);
                            break;
                        // Ringing updates the task status and sends code "180" to the UI.
                        case CALLSTATUSMES.RINGING:
                            task.m_strCallStatus = CALLSTATUSMES.RINGING;
                            CUIEvent tUiEvent = new CUIEvent();
                            tUiEvent.m_nEvent = UINotificationEvent.CALL_RESPONSE;
                            tUiEvent.m_strCode = "180";
                            tUiEvent.m_strContactMDN = task.m_strMDN;
                            tUiEvent.m_strCallID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID;
                            tUiEvent.m_strCallStatus = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.STATUS;
                            _engineLayer.SendUINotification(tUiEvent);
                            break;
                        // Floor changes pass the server's FloorStatus straight to the UI under
                        // code "200".
                        case CALLSTATUSMES.FLOOR_CHANGE:
                            CUIEvent tUIEventFloorChange = new CUIEvent();
                            tUIEventFloorChange.m_nEvent = UINotificationEvent.CALL_FLOOR;
                            tUIEventFloorChange.m_strCode = "200";
                            tUIEventFloorChange.m_strContactMDN = task.m_strMDN;
                            tUIEventFloorChange.m_strCallID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID;
                            tUIEventFloorChange.m_strFloorStatus = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.FloorStatus;
                            _engineLayer.SendUINotification(tUIEventFloorChange);
                            _engineLayer.postAuditMessage("CALL", "FLOOR STATUS CHANGED:" + tUIEventFloorChange.m_strFloorStatus, Convert.ToInt64(tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID), "Attended");
                            break;
                        case CALLSTATUSMES.DISCONNECTED:
                            HandleCallDisconncted(ref tCallStatusDeserialization, ref task);
                            break;
                        // Both reconnecting states send the same CALL_RECONNECTION event.
                        case CALLSTATUSMES.RECONNECTING_CALL:
                        case CALLSTATUSMES.RECONNECTING_CALL_PARTICIPANT:
                            CUIEvent tUiReconnectingEvent = new CUIEvent();
                            tUiReconnectingEvent.m_nEvent = UINotificationEvent.CALL_RECONNECTION;
                            tUiReconnectingEvent.m_strCallID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID;
                            _engineLayer.SendUINotification(tUiReconnectingEvent);
                            _engineLayer.postAuditMessage("CALL", "CALL STATUS CHANGED:" + tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.STATUS, Convert.ToInt64(tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID), "Reconnecting");
                            break;
                        default:
                            // Any other status is reported to the UI as CALL_RESPONSE with code
                            // "400".
                            _engineLayer.SendUINotification(UINotificationEvent.CALL_RESPONSE, "400", "");
                            break;
                    }
                }
                catch (KeyNotFoundException ex)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "CallID:" + tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID + " CALLID DOES NOT EXIST." + ex.ToString());
                }
            }

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }


        private void HandleCallConncted(ref CCallStatusNotify tCallStatusDeserialization, ref CTransactionTask cTransactionTask)
        {
            // Records a connected call. It fills the task, writes the call record and active-call
            // entries, marks related alerts as acted on, and sends CALL_RESPONSE "200". The branch
            // taken depends on the task's command type, and the UI event ends up stored under the
            // call's session ID. Errors are only logged.
            try
            {

                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID);
                _engineLayer.postAuditMessage("CALL", "CALL CONNECTED.", Convert.ToInt64(tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID), "Attended");
                // HandleCallDisconncted writes a call duration only when this status is CONNECTED.
                cTransactionTask.m_strCallStatus = CALLSTATUSMES.CONNECTED;
                // The recording key is needed by HandleRecordCall. A call without a connect notify
                // has no key.
                cTransactionTask.m_strRecordingKey = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.KEY;
                // The connect time starts the call-duration clock.
                cTransactionTask.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                // This session ID is the key used in m_mapOfSessionIDToMissedCall for the rest of
                // the call.
                cTransactionTask.m_strSessionID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.SESSIONID;
                // A fresh event unless the group branch replaces it with a stored one.
                CUIEvent tUiEvent = new CUIEvent();

                CDBCallInfoMessage tCallInfoDbMsg = new CDBCallInfoMessage();
                // Defaults for a one-to-one call, which the branches below override by task type.
                tCallInfoDbMsg.m_nCallType = CallTypes.ONE_TO_ONE;
                tCallInfoDbMsg.m_strGroupID = String.Empty;
                tCallInfoDbMsg.m_bIsIncoming = cTransactionTask.m_bIsIncoming;
                tCallInfoDbMsg.m_dtCallTimeStamp = cTransactionTask.m_dtCallTimeStamp;
                tCallInfoDbMsg.m_nCallStatus = CallSatus.connected;
                tCallInfoDbMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                tCallInfoDbMsg.m_nLegID = Convert.ToInt32(tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID);
                tCallInfoDbMsg.m_strSessionID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.SESSIONID;
                tCallInfoDbMsg.m_strPeerMDN = cTransactionTask.m_strMDN;
                tCallInfoDbMsg.m_strPeerName = cTransactionTask.m_strName;
                tCallInfoDbMsg.m_strGroupName = string.Empty;
                // For ad hoc calls the session ID stands in for the group ID on the UI event, and
                // the comma-joined MDNs and names are passed through.
                if (cTransactionTask.m_nTransactionTask == Command.CMD_MAKE_ADHOC_CALL_REQ)
                {
                    tCallInfoDbMsg.m_nCallType = CallTypes.AD_HOC;
                    tUiEvent.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                    tUiEvent.m_strGroupID = cTransactionTask.m_strSessionID;
                    tUiEvent.m_strContactMDN = cTransactionTask.m_strMDN;
                    tUiEvent.m_strContactName = cTransactionTask.m_strName;

                }
                else if (cTransactionTask.m_nTransactionTask == Command.CMD_MAKE_GROUP_CALL_REQ
                    || cTransactionTask.m_nTransactionTask == Command.CMD_JOIN_GROUP_CALL_REQ)
                {
                    // A stored event for this session, left by an incoming notify or a missed
                    // alert, is reused and keeps its original timestamp. Without one, the
                    // timestamp is set to now.
                    if (m_mapOfSessionIDToMissedCall.ContainsKey(cTransactionTask.m_strSessionID))
                    {
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "Session ID map found: " + cTransactionTask.m_strSessionID);
                        tUiEvent = m_mapOfSessionIDToMissedCall[cTransactionTask.m_strSessionID];
                    }
                    tCallInfoDbMsg.m_nCallType = CallTypes.PRE_ARRANGED_GROUP;
                    tCallInfoDbMsg.m_strGroupID = cTransactionTask.m_strGroupID;
                    if (!m_mapOfSessionIDToMissedCall.ContainsKey(cTransactionTask.m_strSessionID))
                    {
                        tUiEvent.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                    }
                    tUiEvent.m_strGroupID = cTransactionTask.m_strGroupID;
                    // The DB group name is preferred. If it is null or empty, the name stored on
                    // the task is used.
                    tCallInfoDbMsg.m_strGroupName = _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(cTransactionTask.m_strGroupID);
                    if (string.IsNullOrEmpty(tCallInfoDbMsg.m_strGroupName))
                    {
                        tCallInfoDbMsg.m_strGroupName = cTransactionTask.m_strGroupName;
                    }
                    tUiEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(cTransactionTask.m_strGroupID);
                    // A notification record is inserted only when the DB reports an active
                    // monitored session for the group.
                    if (_engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitoredSessionActive(cTransactionTask.m_strGroupID) != 0)
                    {
                        CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                        // The group name becomes the peer name, and the member URIs are joined
                        // with trailing commas into the peer MDN.
                        if (tCallInfoDbMsg.m_strGroupName != null)
                        {
                            tCallNotifyDBMsg.m_strPeerName = tCallInfoDbMsg.m_strGroupName;
                        }
                        ArrayList lstGrpMems = _engineLayer.ModuleLoader.GetDBInterface().GetGroupMembersUri(cTransactionTask.m_strGroupID);
                        if (lstGrpMems != null)
                        {
                            for (int nCount = 0; nCount < lstGrpMems.Count; nCount++)
                            {
                                tCallNotifyDBMsg.m_strPeerMDN = tCallNotifyDBMsg.m_strPeerMDN + lstGrpMems[nCount].ToString() + ",";

                            }
                        }
                        tCallNotifyDBMsg.m_nCallType = (int)CallTypes.PRE_ARRANGED_GROUP;
                        // Uses the event's timestamp, which for a reused event is the earlier
                        // alert time.
                        tCallNotifyDBMsg.m_dtCallTimeStamp = tUiEvent.m_dtCallTimeStamp;
                        tCallNotifyDBMsg.m_strSessionID = tCallInfoDbMsg.m_strSessionID;
                        tCallNotifyDBMsg.m_strGroupID = cTransactionTask.m_strGroupID;
                        tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Attended;
                        tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                        tCallNotifyDBMsg.m_IsIncoming = false;
                        tCallNotifyDBMsg.m_IsReqToGenerateMCA = false;
                        // Stale records for the group are cleared before the insert.
                        HandleMissedCallAlertStaleRecords(tCallInfoDbMsg.m_strGroupID);
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);
                        // Stops HandleCallDisconncted from inserting another record for this
                        // session.
                        tUiEvent.m_IsCallNotificationInserted = true;
                    }

                }
                else if (cTransactionTask.m_nTransactionTask == Command.CMD_MAKE_BROADCASTGROUP_CALL_REQ)
                {
                    tCallInfoDbMsg.m_nCallType = CallTypes.BROADCASTGROUP;
                    tCallInfoDbMsg.m_strGroupID = cTransactionTask.m_strGroupID;
                    tCallInfoDbMsg.m_strPeerName = _engineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(cTransactionTask.m_strGroupID);
                    tCallInfoDbMsg.m_strPeerMDN = _engineLayer.GetDispatcherMDN;
                }
                // These fields overwrite the event type and code even on a reused stored event, so
                // the object in the session map changes as well.
                tUiEvent.m_nEvent = UINotificationEvent.CALL_RESPONSE;
                tUiEvent.m_strCode = "200";
                tUiEvent.m_strContactMDN = cTransactionTask.m_strMDN;
                tUiEvent.m_strCallID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID;
                tUiEvent.m_strSessionID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.SESSIONID;
                tUiEvent.m_strCallStatus = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.STATUS;
                tUiEvent.m_strFloorStatus = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.FloorStatus;
                tUiEvent.m_bIsIncoming = cTransactionTask.m_bIsIncoming;
                // Marks pending alerts as acted on: by group ID for group and broadcast calls, per
                // MDN for ad hoc calls, and by peer MDN for one-to-one calls. For ad hoc
                // "111,222," the TrimEnd and Split calls give "111" and "222".
                if (tCallInfoDbMsg.m_nCallType == CallTypes.PRE_ARRANGED_GROUP)
                {
                    _engineLayer.ModuleLoader.GetDBInterface().UpdateAlertsActionStatus(tUiEvent.m_strGroupID);
                }
                else if (tCallInfoDbMsg.m_nCallType == CallTypes.AD_HOC)
                {
                    string[] strMDNArray = tCallInfoDbMsg.m_strPeerMDN.TrimEnd(',').Split(',');
                    for (int itr = 0; itr < strMDNArray.Length; itr++)
                    {
                        _engineLayer.ModuleLoader.GetDBInterface().UpdateAlertsActionStatus(strMDNArray[itr]);
                    }
                }
                else if (tCallInfoDbMsg.m_nCallType == CallTypes.ONE_TO_ONE)
                {
                    _engineLayer.ModuleLoader.GetDBInterface().UpdateAlertsActionStatus(tCallInfoDbMsg.m_strPeerMDN);
                }
                else if (tCallInfoDbMsg.m_nCallType == CallTypes.BROADCASTGROUP)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG,
                        "Broadcast MCA mark it as Attened. GroupID : " + tCallInfoDbMsg.m_strGroupID);
                    _engineLayer.ModuleLoader.GetDBInterface().UpdateAlertsActionStatus(tCallInfoDbMsg.m_strGroupID);
                }
                // The UI hears of the connection before the call record is written.
                _engineLayer.SendUINotification(tUiEvent);

                _engineLayer.ModuleLoader.GetDBInterface().InsertCallRecord(tCallInfoDbMsg);
                // The active-call entry is one-to-one by MDN and name, group or broadcast by group
                // ID with the task name, and ad hoc as one entry per MDN with an empty name.
                if (tCallInfoDbMsg.m_nCallType == CallTypes.ONE_TO_ONE)
                {
                    _engineLayer.ModuleLoader.GetDBInterface().InsertCallInfointoActiveCallList(cTransactionTask.m_strMDN, cTransactionTask.m_strName);
                }
                else if (tCallInfoDbMsg.m_nCallType == CallTypes.PRE_ARRANGED_GROUP
                    || tCallInfoDbMsg.m_nCallType == CallTypes.BROADCASTGROUP)
                {
                    _engineLayer.ModuleLoader.GetDBInterface().InsertCallInfointoActiveCallList(cTransactionTask.m_strGroupID, cTransactionTask.m_strName);
                }
                else if (tCallInfoDbMsg.m_nCallType == CallTypes.AD_HOC)
                {
                    string[] strMDNArray = cTransactionTask.m_strMDN.TrimEnd(',').Split(',');

                    foreach (var mdn in strMDNArray)
                    {
                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallInfointoActiveCallList(
                            mdn, "");
                    }
                }
                // A RECENT_CALL_NOTIFY event refreshes the UI's recent-call list.
                CUIEvent tMissedCallNotify = new CUIEvent();
                tMissedCallNotify.m_nEvent = UINotificationEvent.RECENT_CALL_NOTIFY;
                _engineLayer.SendUINotification(tMissedCallNotify);
                // The event is stored under the session ID, replacing any earlier one, so the
                // disconnect and END handlers can find it.
                m_mapOfSessionIDToMissedCall[cTransactionTask.m_strSessionID] = tUiEvent;
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
        }

        private void HandleCallDisconncted(ref CCallStatusNotify tCallStatusDeserialization, ref CTransactionTask cTransactionTask)
        {

            // Ends a call. It tells the UI (code "700"), may insert a missed-call notification
            // when the dispatcher hung up, writes the call duration, cleans up the active-call
            // tables, and finally drops the task from the call-ID map.
            CUIEvent tUiEvent = new CUIEvent();
            tUiEvent.m_nEvent = UINotificationEvent.CALL_RESPONSE;
            tUiEvent.m_strCode = "700";
            tUiEvent.m_strCallID = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID;
            // The server's FloorReason is shown as the disconnect description.
            tUiEvent.m_strCallErroDescription = tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.FloorReason;
            // For group calls the position is looked up, and the blink start time is updated using
            // the call's timestamp.
            if (cTransactionTask.m_nTransactionTask == Command.CMD_MAKE_GROUP_CALL_REQ || cTransactionTask.m_nTransactionTask == Command.CMD_JOIN_GROUP_CALL_REQ)
            {
                tUiEvent.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(cTransactionTask.m_strGroupID);
                _engineLayer.ModuleLoader.GetDBInterface().UpdateBlinkStartTime(cTransactionTask.m_dtCallTimeStamp);
            }
            // Outgoing one-to-one calls and joined group calls never create a missed-call
            // notification here. Ad hoc, new group, broadcast and incoming calls can.
            if (cTransactionTask.m_nTransactionTask != Command.CMD_MAKECALLREQ && cTransactionTask.m_nTransactionTask != Command.CMD_JOIN_GROUP_CALL_REQ)
            {
                if (cTransactionTask.m_strSessionID != null)
                {
                    if (m_mapOfSessionIDToMissedCall.ContainsKey(cTransactionTask.m_strSessionID))
                    {
                        // Only calls ended by this dispatcher through HandleEndCall qualify,
                        // because that handler sets the flag.
                        if (cTransactionTask.m_bOriginatorDisconnect)//this was added to check the disconnect from dispatcher or no response from server.
                        {
                            CUIEvent tEndCallNtfy = m_mapOfSessionIDToMissedCall[cTransactionTask.m_strSessionID];
                            // Skipped when a notification for this session was already inserted on
                            // connect, on an incoming notify or on a missed alert.
                            if (!tEndCallNtfy.m_IsCallNotificationInserted)
                            {
                                CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                tCallNotifyDBMsg.m_strPeerMDN = cTransactionTask.m_strMDN;
                                tCallNotifyDBMsg.m_strPeerName = cTransactionTask.m_strName;
                                // Ad hoc calls use the session ID in place of a group ID.
                                if (cTransactionTask.m_bIsAdhoc)
                                {
                                    tCallNotifyDBMsg.m_nCallType = (int)CallTypes.AD_HOC;
                                    tCallNotifyDBMsg.m_strGroupID = cTransactionTask.m_strSessionID;
                                }
                                else
                                {
                                    tCallNotifyDBMsg.m_nCallType = (int)CallTypes.PRE_ARRANGED_GROUP;
                                    tCallNotifyDBMsg.m_strGroupID = cTransactionTask.m_strGroupID;
                                }
                                tCallNotifyDBMsg.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                                tCallNotifyDBMsg.m_strSessionID = cTransactionTask.m_strSessionID;
                                // The record is stored as a missed call that has already been
                                // attended.
                                tCallNotifyDBMsg.m_nCallStatus = (int)CallAlertStatus.MissedCall;
                                tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Attended;
                                tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                                tCallNotifyDBMsg.m_IsIncoming = false;
                                tCallNotifyDBMsg.m_IsReqToGenerateMCA = false;
                                _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);
                                if (m_mapOfSessionIDToMissedCall.ContainsKey(cTransactionTask.m_strSessionID))
                                {
                                    // The stored event takes the new record's timestamp, so a
                                    // later END alert computes its duration from this moment and
                                    // updates this record.
                                    tEndCallNtfy.m_dtCallTimeStamp = tCallNotifyDBMsg.m_dtCallTimeStamp;
                                    tEndCallNtfy.m_IsCallNotificationInserted = true;
                                    // The UI gets ADD_MISSED_CALL only for ad hoc calls (no group
                                    // ID) or groups that IsGroupMonitored returns 0 for.
                                    if (tEndCallNtfy.m_strGroupID == null || _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(tEndCallNtfy.m_strGroupID) == 0)
                                    {
                                        tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MISSED_CALL;
                                        tEndCallNtfy.m_strCode = "200";
                                        _engineLayer.SendUINotification(tEndCallNtfy);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The disconnect event is always sent. The audit converts the call ID with
            // Convert.ToInt64, and this method has no try, so a non-numeric ID throws after the UI
            // has been told.
            _engineLayer.SendUINotification(tUiEvent);
            _engineLayer.postAuditMessage("CALL", "CALL DISCONNECTED.", Convert.ToInt64(tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID), "Attended");

            // Only calls that reached CONNECTED have a duration. A call connected at 10:00:00 and
            // dropped at 10:02:30 stores 2.5 minutes.
            if (cTransactionTask.m_strCallStatus == CALLSTATUSMES.CONNECTED)
            {
                TimeSpan callDuration = DateTime.Now.ToUniversalTime() - cTransactionTask.m_dtCallTimeStamp;
                Double CallDuration = callDuration.TotalMinutes;
                long lCallIndex = 0;
                CDBCallInfoMessage tCallInfoDbMsg = new CDBCallInfoMessage();
                tCallInfoDbMsg.m_dtCallTimeStamp = cTransactionTask.m_dtCallTimeStamp;
                tCallInfoDbMsg.m_nCallDuration = CallDuration;
                //To update Call duration in DB
                _engineLayer.ModuleLoader.GetDBInterface().UpdateCallRecord(tCallInfoDbMsg, ref lCallIndex);
                //To send UIEvent to update Call duration in Recent Call sheet.
                CUIEvent tCallDurationNotify = new CUIEvent();
                tCallDurationNotify.CallIndex = lCallIndex;
                tCallDurationNotify.CallDuration = CallDuration;
                tCallDurationNotify.m_nEvent = UINotificationEvent.RECENT_CALL_DESELECT_CALLDURATION;
                _engineLayer.SendUINotification(tCallDurationNotify);

            }
            // Cleanup runs only while the DB reports active calls. Ad hoc calls go down the
            // one-to-one path, and broadcast calls down the group path.
            if (_engineLayer.ModuleLoader.GetDBInterface().GetActiveCallCount() > 0)
            {
                if (cTransactionTask.CallType == CallTypes.ONE_TO_ONE || cTransactionTask.CallType == CallTypes.AD_HOC)
                {
                    DeleteActiveCallInfo(CallTypes.ONE_TO_ONE, cTransactionTask.m_strMDN, cTransactionTask.m_strName);
                }
                else if (cTransactionTask.CallType == CallTypes.PRE_ARRANGED_GROUP || cTransactionTask.CallType == CallTypes.BROADCASTGROUP)
                {
                    DeleteActiveCallInfo(CallTypes.PRE_ARRANGED_GROUP, cTransactionTask.m_strGroupID, cTransactionTask.m_strGroupName);
                }
                // After the targeted cleanup every active-call record is deleted.
                _engineLayer.ModuleLoader.GetDBInterface().DeleteALlActiveCallRecords();

            }
            // Removed last, so the steps above can still use the task. Later notifies for this
            // call ID take the lookup-failure path.
            m_mapOfMakeCallIDToTask.Remove(tCallStatusDeserialization.tCallStatusResponseBody.tCallStatusDetails.ID);
        }


        private void DeleteActiveCallInfo(CallTypes callType, string mdnGroupID, string name)
        {
            // Removes the call's peers from the active-call list. Peers for which
            // IsActiveCallMarkAsDeleted returns 0 are also deleted from contacts, groups or
            // broadcast groups, and the UI is told. All errors are only logged.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", " ENTER :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            String groupDetailsJSONStr = "";
            CUIEvent tEndCallNtfy;
            List<string> lstGrpIds = new List<string>();
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Req to delete Active call info when call disconnected.");
            try
            {
                if (callType == CallTypes.AD_HOC || callType == CallTypes.ONE_TO_ONE)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Active Call delete operaion started for One-one and adhoc calls.");
                    // Both strings are split after trimming trailing commas, and names are paired
                    // with MDNs by index. Fewer names than MDNs throws IndexOutOfRangeException,
                    // which the catch logs, and the remaining MDNs are not processed.
                    string[] strMDNArray = mdnGroupID.TrimEnd(',').Split(',');
                    string[] strNameArray = name.TrimEnd(',').Split(',');
                    List<CDBContactMessage> lstContactMsg = new List<CDBContactMessage>();

                    //Only the outgoing calls name and mdn is updated in Active Call list table, incoming name and mdn from call status notify
                    for (int itr = 0; itr < strMDNArray.Length; itr++)
                    {
                        // Only MDNs for which the DB check returns 0 are queued for contact
                        // deletion. The active-call row is removed for every MDN.
                        int nIsMarkedAsDel = _engineLayer.ModuleLoader.GetDBInterface().IsActiveCallMarkAsDeleted(strMDNArray[itr]);
                        if (nIsMarkedAsDel == 0)
                        {
                            lstContactMsg.Add(new CDBContactMessage() { m_strName = strNameArray[itr], m_strMDN = strMDNArray[itr] });
                        }
                        _engineLayer.ModuleLoader.GetDBInterface().DeleteCallInfoFromActiveCallList(strMDNArray[itr]);
                    }
                    // Contacts are deleted in this order: the contact table, the on-demand DB in
                    // one batch call, local group membership, and then the UI.
                    if (lstContactMsg.Count > 0)
                    {
                        foreach (CDBContactMessage lvContactMessage in lstContactMsg)
                        {
                            _engineLayer.ModuleLoader.GetDBInterface().DeleteContact(lvContactMessage);
                        }
                        _engineLayer.ModuleLoader.GetDBInterface().DeleteContactInfoFromOndemandDB(lstContactMsg);
                        foreach (CDBContactMessage lvContactMessage in lstContactMsg)
                        {
                            _engineLayer.ModuleLoader.GetDBInterface().DeleteLocalGroupMembers(lvContactMessage);
                        }
                        SendDeletedContactsToUI(lstContactMsg);
                    }

                    _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Active Call delete operaion ended for One-one and adhoc calls.");

                }
                else if (callType == CallTypes.PRE_ARRANGED_GROUP || callType == CallTypes.BROADCASTGROUP)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Active Call delete operaion started for PreArrangedCall and BroadcastCall calls.");
                    // A non-empty broadcast name means the ID belongs to a broadcast group. Any
                    // other ID is handled as a pre-arranged group.
                    string strBroadcastName = _engineLayer.ModuleLoader.GetDBInterface().GetBroadcastGroupName(mdnGroupID);
                    if (!string.IsNullOrEmpty(strBroadcastName))
                    {
                        // A broadcast group is deleted only when the DB check returns 0, and the
                        // UI is told through RECENT_CALL_BROADCAST_DELETE.
                        int nIsMarkedAsDel = _engineLayer.ModuleLoader.GetDBInterface().IsActiveCallMarkAsDeleted(mdnGroupID);
                        if (nIsMarkedAsDel == 0)
                        {
                            BroadcastGroup brdcstGrp = new BroadcastGroup();
                            brdcstGrp.GroupID = mdnGroupID;
                            _engineLayer.ModuleLoader.GetDBInterface().DeleteBroadcastGroup(brdcstGrp);
                            CUIEvent brdcastCallDeleteNtfy = new CUIEvent();
                            brdcastCallDeleteNtfy.m_nEvent = UINotificationEvent.RECENT_CALL_BROADCAST_DELETE;
                            brdcastCallDeleteNtfy.m_strGroupName = strBroadcastName;
                            brdcastCallDeleteNtfy.m_strGroupID = mdnGroupID;
                            _engineLayer.SendUINotification(brdcastCallDeleteNtfy);
                        }
                    }
                    else
                    {
                        int nIsMarkedAsDel = _engineLayer.ModuleLoader.GetDBInterface().IsActiveCallMarkAsDeleted(mdnGroupID);
                        if (nIsMarkedAsDel == 0)
                        {
                            // The deleted-group JSON holds only the group ID.
                            XMLParser.CGroupModifiedInfo grpModified = new XMLParser.CGroupModifiedInfo();
                            grpModified.GroupID = mdnGroupID;
                            groupDetailsJSONStr = m_tJSONSerializer.Serialize(grpModified);
                            lstGrpIds.Add(mdnGroupID);
                            // The monitoring position is read before the group is deleted so the
                            // UI event can carry it.
                            int groupMonitorPosition = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(mdnGroupID);
                            _engineLayer.ModuleLoader.GetDBInterface().DeleteGroupInfo(mdnGroupID);
                            _engineLayer.ModuleLoader.GetDBInterface().DeleteMapColorSetting(lstGrpIds);
                            tEndCallNtfy = new CUIEvent();
                            // A position of 0 or less is not copied, so the event keeps its
                            // default position.
                            if (groupMonitorPosition > 0)
                            {
                                tEndCallNtfy.m_nPositionIndex = groupMonitorPosition;
                            }
                            tEndCallNtfy.m_nEvent = UINotificationEvent.GROUPCALL_GROUP_MODIFIED;
                            tEndCallNtfy.m_strCode = "200";
                            // The caller passes the group name in the name argument.
                            tEndCallNtfy.m_strGroupName = name;
                            tEndCallNtfy.m_strGroupID = mdnGroupID;
                            tEndCallNtfy.m_strJSONAddedGroupInfo = "";
                            tEndCallNtfy.m_strJSONModifiedGroupInfo = "";
                            tEndCallNtfy.m_strJSONDeletedGroupInfo = groupDetailsJSONStr;
                            _engineLayer.SendUINotification(tEndCallNtfy);
                        }
                    }
                    // The active-call row for the group is removed whatever the DB check returned.
                    _engineLayer.ModuleLoader.GetDBInterface().DeleteCallInfoFromActiveCallList(mdnGroupID);
                    _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Active Call delete operaion started for PreArrangedCall and BroadcastCall calls.");

                }

            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", " s :: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void DeleteContactsFrmLocalGrp(List<CDBContactMessage> lstContactMsg)
        {
            // Removes each contact from local groups and then sends one
            // REMOVE_CONTACT_FRM_LOCALGROUP event. The event is sent even for an empty list.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                foreach (CDBContactMessage lvContactMessage in lstContactMsg)
                {
                    _engineLayer.ModuleLoader.GetDBInterface().DeleteLocalGroupMembers(lvContactMessage);
                }
                CUIEvent tMissedCallNotify = new CUIEvent();
                tMissedCallNotify.m_nEvent = UINotificationEvent.REMOVE_CONTACT_FRM_LOCALGROUP;
                tMissedCallNotify.m_strCode = "200";
                _engineLayer.SendUINotification(tMissedCallNotify);

            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());

            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        private void DeleteContactFrmContactTbl(List<CDBContactMessage> lstContactMsg)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                foreach (CDBContactMessage lvContactMessage in lstContactMsg)
                {

                    // DeleteContact by MDN returning 0 is logged as success. Any other value is
                    // logged as failure, and the loop continues.
                    if (_engineLayer.ModuleLoader.GetDBInterface().DeleteContact(lvContactMessage.m_strMDN) == 0)
                    {
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG,
                                           "CONTACT DELETED SUCCESSFULLY FROM CONTACT DATA TABLE. MDN :: " + lvContactMessage.m_strMDN);
                    }
                    else
                    {
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG,
                            "CONTACT DELETE FAILED FROM CONTACT DATA TABLE. MDN :: " + lvContactMessage.m_strMDN);
                    }
                }

            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        private void DeleteContactsFrmOdlTbl(List<CDBContactMessage> lstContactMsg)
        {
            try
            {
                // Deletes the whole list from the on-demand DB in one call and only logs any
                // error.
                _engineLayer.ModuleLoader.GetDBInterface().DeleteContactInfoFromOndemandDB(lstContactMsg);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
        }

        private void DeleteCallInfoFromActiveCallList(List<CDBContactMessage> lstContactMsg)
        {
            try
            {
                // Removes each contact's MDN from the active-call list. The first error stops the
                // loop and is logged.
                foreach (CDBContactMessage lvContactMessage in lstContactMsg)
                {
                    _engineLayer.ModuleLoader.GetDBInterface().DeleteCallInfoFromActiveCallList(lvContactMessage.m_strMDN);
                }
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
        }

        /// <summary>
        /// Tells the UI which contacts were deleted, as comma-joined names and MDNs plus a JSON
        /// list of CMember entries.
        /// </summary>
        private void SendDeletedContactsToUI(List<CDBContactMessage> lstContactMsg)
        {
            try
            {
                String contactName = string.Empty;
                String contactMDN = string.Empty;
                List<CMember> contactsList = new List<CMember>();


                // For ["A","B"] with MDNs ["111","222"], the names become "A,B," (trimmed to "A,B"
                // below) and the MDNs stay "111,222," with the trailing comma.
                foreach (CDBContactMessage lvContactMessage in lstContactMsg)
                {
                    contactName = contactName + lvContactMessage.m_strName + ",";
                    contactMDN = contactMDN + lvContactMessage.m_strMDN + ",";
                    contactsList.Add(new CMember() { MemberURI = lvContactMessage.m_strMDN });
                }
                // An empty list yields an empty name string, so no event is sent.
                if (!string.IsNullOrEmpty(contactName))
                {
                    contactName = contactName.TrimEnd(',');
                    //UI Event to contact controller that contact deleted successfully
                    CUIEvent lvContactDeleteEvent = new CUIEvent();
                    lvContactDeleteEvent.m_nEvent = UINotificationEvent.CONTACT_DELETED;
                    lvContactDeleteEvent.m_strContactName = contactName;
                    lvContactDeleteEvent.m_strContactMDN = contactMDN;
                    lvContactDeleteEvent.m_strJSONDeletedContacts = m_tJSONSerializer.Serialize(contactsList);

                    _engineLayer.SendUINotification(lvContactDeleteEvent);
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged at info level, not as errors.
                _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, ex.ToString());
            }
        }


        private Command HandleEndCall(String msgBody)
        {
            // Sends an end-call request for the call ID carried in msgBody, then flags the call as
            // ended by this dispatcher.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "CallID:" + msgBody + " REQUEST TO END CALL.");
                // Reuses the shared end-call parameters.
                m_tEndCallParams.m_strEvent = "end_call_req";
                long lEventId = _engineLayer.GenerateId();
                m_tEndCallParams.m_strTxnId = Convert.ToString(lEventId);
                m_tEndCallParams.m_strCallID = msgBody;
                _engineLayer.postAuditMessage("CALL", "REQUEST TO SEND ENDCALL.", lEventId, "");
                // The request is posted before the task lookup, so an unknown call ID still sends
                // the request, and only the flag update is lost and logged.
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerializeEndCall(m_tEndCallParams);
                _engineLayer.postTransportNotification(Command.CMD_TERMINATECALLREQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO ENDCALL:    POSTED EVENT TO TRANSPORT LAYER.");
                CTransactionTask task = m_mapOfMakeCallIDToTask[m_tEndCallParams.m_strCallID];
                // HandleCallDisconncted reads this flag to decide whether to insert a missed-call
                // notification.
                task.m_bOriginatorDisconnect = true;
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "CallID:" + msgBody + " TRANSACTION DOES NOT EXIST." + ex.ToString());
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND ENDCALLFAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;


        }

        private Command HandleEndCallResponse(String msgBody)
        {
            // Handles the server's answer to an end-call request. The call itself is torn down
            // when a DISCONNECTED status arrives, not here.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ENDCALL RESPONSE.");
            // Deserialisation, the ID read and the audit conversion all happen outside the try, so
            // their errors propagate to HandleMessages.
            CEndCallRequestResponse tMakeCallDeserialization = _engineLayer.m_DispatchXMLDecoder.Deserialize<CEndCallRequestResponse>(msgBody);
            // Despite its name, this holds the call ID from the response details and is used to
            // look up the call-ID map.
            string strTransactionId = tMakeCallDeserialization.tEndCallRequestResponseBody.tEndCallRequestResponseDetails.ID;
            _engineLayer.postAuditMessage("CALL", "RECEIVED ENDCALL RESPONSE. Code:" + tMakeCallDeserialization.tEndCallRequestResponseBody.tEndCallRequestResponseStatus.Code, Convert.ToInt64(tMakeCallDeserialization.tHeader.TransactionID), "");
            try
            {
                switch (tMakeCallDeserialization.tEndCallRequestResponseBody.tEndCallRequestResponseStatus.Code)
                {
                    // "202" only confirms that the call is known. An unknown call ID raises
                    // KeyNotFoundException, which is logged.
                    case "202":
                        CTransactionTask task = m_mapOfMakeCallIDToTask[strTransactionId];
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ENDCALL RESPONSE: IN PROGRESS.");
                        break;
                    default:
                        // Any other code sends CALL_RESPONSE "700" with "SEND ENDCALL FAILED." and
                        // keeps the call in the map.
                        _engineLayer.SendUINotification(UINotificationEvent.CALL_RESPONSE, "700", "SEND ENDCALL FAILED.");

                        break;
                }
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "CallID:" + strTransactionId.ToString() + " TRANSACTION DOES NOT EXIST." + ex.Message.ToString());
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private Command HandleRecordCall(CEngineLayerMessage message)
        {

            // Starts recording a known call. It inserts a recording row in the DB, refreshes the
            // UI, stores a recording task under the call ID and sends start_record_req.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKECALL.");

                // The call must be in the call-ID map. Otherwise KeyNotFoundException is logged,
                // and nothing is written or sent.
                CTransactionTask task1 = m_mapOfMakeCallIDToTask[message.m_strMessage];

                long lEventId = _engineLayer.GenerateId();
                m_tRecordingParams.m_strEvent = "start_record_req";
                m_tRecordingParams.m_strTxnId = Convert.ToString(lEventId);

                m_tRecordingParams.m_strCallID = message.m_strMessage;
                // The recording type is kept on the engine layer, where the stop-record handlers
                // read it to decide whether to send UI events.
                _engineLayer._recordingType = message.RecordingType;
                // Type 1 requests full recording. Any other value requests partial recording.
                if (_engineLayer._recordingType == 1)
                {
                    m_tRecordingParams.m_nFullRecording = 1;
                }
                else
                {
                    m_tRecordingParams.m_nFullRecording = 0;
                }
                m_tRecordingParams.m_strFullRecordingPath = _engineLayer.m_strRecordingPath;
                m_tRecordingParams.m_strKey = task1.m_strRecordingKey;
                _engineLayer.postAuditMessage("CALL", "REQUEST TO SEND STARTRECORD.", lEventId, "");
                CRecordingInfoMessage tRecordingInfomessage = new CRecordingInfoMessage();
                // Full recording starts at the call's connect time, and other recordings start
                // now. A call connected at 10:00 and recorded at 10:05 with type 0 gets a start
                // time of 10:05.
                if (m_tRecordingParams.m_nFullRecording == 1)
                {
                    tRecordingInfomessage.m_dtCallTimeStamp = task1.m_dtCallTimeStamp;
                    tRecordingInfomessage.m_dtRecordingStartTimeStamp = task1.m_dtCallTimeStamp;

                }
                else
                {
                    tRecordingInfomessage.m_dtCallTimeStamp = task1.m_dtCallTimeStamp;
                    tRecordingInfomessage.m_dtRecordingStartTimeStamp = DateTime.Now.ToUniversalTime();

                }
                // The DB row is inserted before the request is sent, so it exists even if the
                // server rejects the request.
                _engineLayer.ModuleLoader.GetDBInterface().InsertRecordingData(tRecordingInfomessage);
                CUIEvent tRecordingInfo = new CUIEvent();
                tRecordingInfo.m_nEvent = UINotificationEvent.RECENT_RECORDING_NOTIFY;
                _engineLayer.SendUINotification(tRecordingInfo);
                // The recording task copies the key and timestamps that HandleRecordCallNotify
                // needs. Its entry replaces any earlier recording task for the same call.
                CTransactionTask task = new CTransactionTask();
                task.m_nTransactionTask = Command.CMD_STARTRECORD_REQ;
                task.m_strRecordingKey = task1.m_strRecordingKey;
                task.m_dtCallTimeStamp = task1.m_dtCallTimeStamp;
                task.m_dtRecordingStartTimeStamp = tRecordingInfomessage.m_dtRecordingStartTimeStamp;
                m_mapOfMakeCallIDToRecordTask[message.m_strMessage] = task;
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerailizeRecordingReq(m_tRecordingParams);
                _engineLayer.postTransportNotification(Command.CMD_STARTRECORD_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO START RECORD:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND STARTRECORD FAILED: " + ex.ToString());
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND STARTRECORD FAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;

        }

        private Command HandleStopRecord(CEngineLayerMessage tMessage)
        {
            // Stops recording a call that has a recording task, reusing that task's key.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND MAKECALL.");

                // Without a recording task, KeyNotFoundException is logged and no request is sent.
                CTransactionTask task1 = m_mapOfMakeCallIDToRecordTask[tMessage.m_strMessage];

                long lEventId = _engineLayer.GenerateId();
                // The shared recording parameters keep the full-recording flag and path from the
                // start request.
                m_tRecordingParams.m_strEvent = "stop_record_req";
                m_tRecordingParams.m_strTxnId = Convert.ToString(lEventId);
                m_tRecordingParams.m_strCallID = tMessage.m_strMessage;
                m_tRecordingParams.m_strKey = task1.m_strRecordingKey;
                _engineLayer.postAuditMessage("CALL", "REQUEST TO SEND STOPRECORD.", lEventId, "");
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerailizeStopRecordReq(m_tRecordingParams);
                _engineLayer.postTransportNotification(Command.CMD_STOP_RECORD_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO STOP RECORD:    POSTED EVENT TO TRANSPORT LAYER.");
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND STOPRECORD FAILED: " + ex.ToString());
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND STOPRECORD FAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;

        }

        private Command HandleRecordCallResponse(String msgBody)
        {
            // Handles the start-record response. Success or failure goes to the UI as
            // RECORDING_RESP, and a failure also discards the recording task.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED StartRecord RESPONSE.");
            CStartRecordResponse tStartRecordResponse = _engineLayer.m_DispatchXMLDecoder.Deserialize<CStartRecordResponse>(msgBody);
            // A response without a call ID is logged as invalid.
            if (tStartRecordResponse.tStartRecordResponseBody.tStartRecordResponseDetails.ID != null)
            {
                string strTransactionId = tStartRecordResponse.tHeader.TransactionID;
                try
                {
                    // Only KeyNotFoundException is caught here. A non-numeric transaction ID in
                    // the audit conversion throws into HandleMessages.
                    CTransactionTask task = m_mapOfMakeCallIDToRecordTask[tStartRecordResponse.tStartRecordResponseBody.tStartRecordResponseDetails.ID];
                    switch (tStartRecordResponse.tStartRecordResponseBody.tStartRecordResponseStatus.Code)
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED StartRecord RESPONSE: MakeCall IN PROGRESS.");
                            _engineLayer.SendUINotification(UINotificationEvent.RECORDING_RESP, "200", "");
                            _engineLayer.postAuditMessage("CALL", "START RECORD SUCCESSFULL.", Convert.ToInt64(strTransactionId), "");
                            break;
                        default:
                            // Failures pass the server code and description to the UI, and the
                            // task is removed so no stop can be issued for it.
                            _engineLayer.SendUINotification(UINotificationEvent.RECORDING_RESP, tStartRecordResponse.tStartRecordResponseBody.tStartRecordResponseStatus.Code, tStartRecordResponse.tStartRecordResponseBody.tStartRecordResponseStatus.Description);
                            _engineLayer.postAuditMessage("CALL", "START RECORD FAILED.", Convert.ToInt64(strTransactionId), "");
                            m_mapOfMakeCallIDToRecordTask.Remove(tStartRecordResponse.tStartRecordResponseBody.tStartRecordResponseDetails.ID);
                            break;
                    }
                }
                catch (KeyNotFoundException ex)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECORD CALL RESPONSE FAILED, " + ex.Message);
                }
            }
            else
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "INVALID CALL ID");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }
        private Command HandleStopRecordResponse(String msgBody)
        {
            // Handles the stop-record response. Success only audits, because the UI learns of a
            // completed stop from HandleRecordCallNotify.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED StopRecord RESPONSE.");
            CStopRecordResponse tStopRecordResponse = _engineLayer.m_DispatchXMLDecoder.Deserialize<CStopRecordResponse>(msgBody);
            if (tStopRecordResponse.tStopRecordResponseBody.tStopRecordResponseDetails.ID != null)
            {
                string strTransactionId = tStopRecordResponse.tHeader.TransactionID;
                try
                {
                    CTransactionTask task = m_mapOfMakeCallIDToRecordTask[tStopRecordResponse.tStopRecordResponseBody.tStopRecordResponseDetails.ID];
                    switch (tStopRecordResponse.tStopRecordResponseBody.tStopRecordResponseStatus.Code)
                    {
                        case "200":
                            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED StartRecord RESPONSE: MakeCall IN PROGRESS.");
                            _engineLayer.postAuditMessage("CALL", "STOP RECORD SUCCESSFULL.", Convert.ToInt64(strTransactionId), "");
                            break;
                        default:
                            // A failure reaches the UI as STOP_RECORDING_RESP "400" only for
                            // recording type 0. Other types are only audited.
                            if (_engineLayer._recordingType == 0)
                            {
                                CUIEvent tUIEventRecording = new CUIEvent();
                                tUIEventRecording.m_nEvent = UINotificationEvent.STOP_RECORDING_RESP;
                                tUIEventRecording.m_strCode = "400";
                                tUIEventRecording.m_strContactMDN = task.m_strMDN;
                                tUIEventRecording.m_strCallID = tStopRecordResponse.tStopRecordResponseBody.tStopRecordResponseDetails.ID;
                                _engineLayer.SendUINotification(tUIEventRecording);
                            }
                            _engineLayer.postAuditMessage("CALL", "STOP RECORD FAILED.", Convert.ToInt64(strTransactionId), "");
                            break;
                    }
                }
                catch (KeyNotFoundException ex)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "STOP RECORD RESPONSE FAILED, " + ex.Message);
                }
            }
            else
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "INVALID CALL ID");
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }
        private Command HandleRecordCallNotify(String msgBody)
        {
            // Records finished recording files reported by the server. It updates the DB rows,
            // starts a new row for partial segments, and ends the recording task when the report
            // is final.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECORDED NOTIFY.");
            CRecordedCallNotify tStartRecordDeserialization = _engineLayer.m_DispatchXMLDecoder.Deserialize<CRecordedCallNotify>(msgBody);
            if (tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID != null)
            {
                try
                {
                    CTransactionTask task = m_mapOfMakeCallIDToRecordTask[tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID];
                    // A notify whose key differs from the stored recording key is ignored without
                    // logging.
                    if (task.m_strRecordingKey == tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.KEY)
                    {
                        switch (tStartRecordDeserialization.tCallStatusResponseBody.tStartRecordResponseStatus.Code)
                        {
                            case "200":
                                // Each reported file closes the current DB row, using the task's
                                // start time and now as the end, and stores the file name with the
                                // relative recording path in front.
                                for (int nloop = 0; nloop < (tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.tRecordedDetails.File).Count(); nloop++)
                                {
                                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECORDING COMPLETED. FILENAME :" + tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.tRecordedDetails.File[nloop].FILENAME);
                                    CRecordingInfoMessage tRecordingInfomessage = new CRecordingInfoMessage();
                                    tRecordingInfomessage.m_dtRecordingStartTimeStamp = task.m_dtRecordingStartTimeStamp;
                                    tRecordingInfomessage.m_dtRecordingEndTimeStamp = DateTime.Now.ToUniversalTime();
                                    tRecordingInfomessage.m_strRecordingFileName = _engineLayer.m_strRelativeRecordingPath + tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.tRecordedDetails.File[nloop].FILENAME;
                                    _engineLayer.postAuditMessage("CALL", "RECORDING NOTIFY.", Convert.ToInt64(tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID), "");
                                    _engineLayer.ModuleLoader.GetDBInterface().UpdateRecordingData(tRecordingInfomessage);
                                    CUIEvent tRecordingInfo = new CUIEvent();
                                    tRecordingInfo.m_nEvent = UINotificationEvent.RECENT_RECORDING_NOTIFY;
                                    _engineLayer.SendUINotification(tRecordingInfo);
                                    // The partial check is made once per file. "yes" opens a new
                                    // row starting now and moves the task's start time, so the
                                    // next file closes that row.
                                    if (tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.tRecordedDetails.Partial != null)
                                    {
                                        if (tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.tRecordedDetails.Partial == "yes")
                                        {
                                            CRecordingInfoMessage tRecordingInfomessage1 = new CRecordingInfoMessage();
                                            tRecordingInfomessage1.m_dtCallTimeStamp = task.m_dtCallTimeStamp;
                                            tRecordingInfomessage1.m_dtRecordingStartTimeStamp = DateTime.Now.ToUniversalTime();
                                            task.m_dtRecordingStartTimeStamp = tRecordingInfomessage1.m_dtRecordingStartTimeStamp;
                                            _engineLayer.ModuleLoader.GetDBInterface().InsertRecordingData(tRecordingInfomessage1);
                                            CUIEvent tRecordingInfoA = new CUIEvent();
                                            tRecordingInfoA.m_nEvent = UINotificationEvent.RECENT_RECORDING_NOTIFY;
                                            _engineLayer.SendUINotification(tRecordingInfoA);
                                        }
                                        else
                                        {
                                            // A null or non-"yes" Partial value marks the
                                            // recording as finished. The UI hears
                                            // STOP_RECORDING_RESP "200" only for recording type 0.
                                            if (_engineLayer._recordingType == 0)
                                            {
                                                CUIEvent tUIEventRecording = new CUIEvent();
                                                tUIEventRecording.m_nEvent = UINotificationEvent.STOP_RECORDING_RESP;
                                                tUIEventRecording.m_strCode = "200";
                                                tUIEventRecording.m_strContactMDN = task.m_strMDN;
                                                tUIEventRecording.m_strCallID = tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID;
                                                _engineLayer.SendUINotification(tUIEventRecording);
                                            }
                                            // Removing an already-removed key does nothing, so a
                                            // final report listing several files sends the stop
                                            // event once per file without error.
                                            m_mapOfMakeCallIDToRecordTask.Remove(tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID);
                                        }
                                    }
                                    else
                                    {
                                        if (_engineLayer._recordingType == 0)
                                        {
                                            CUIEvent tUIEventRecording = new CUIEvent();
                                            tUIEventRecording.m_nEvent = UINotificationEvent.STOP_RECORDING_RESP;
                                            tUIEventRecording.m_strCode = "200";
                                            tUIEventRecording.m_strContactMDN = task.m_strMDN;
                                            tUIEventRecording.m_strCallID = tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID;
                                            _engineLayer.SendUINotification(tUIEventRecording);
                                        }
                                        m_mapOfMakeCallIDToRecordTask.Remove(tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID);
                                    }

                                }
                                break;
                            // A failure code is passed to the UI with the server description, and
                            // the recording task is kept.
                            default:
                                CUIEvent tUIEventRecording2 = new CUIEvent();
                                tUIEventRecording2.m_nEvent = UINotificationEvent.STOP_RECORDING_RESP;
                                tUIEventRecording2.m_strCode = tStartRecordDeserialization.tCallStatusResponseBody.tStartRecordResponseStatus.Code;
                                tUIEventRecording2.m_strContactMDN = task.m_strMDN;
                                tUIEventRecording2.m_strCallID = tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID;
                                tUIEventRecording2.m_strStatusString = tStartRecordDeserialization.tCallStatusResponseBody.tStartRecordResponseStatus.Description;
                                _engineLayer.SendUINotification(tUIEventRecording2);
                                _engineLayer.postAuditMessage("CALL", "STOP RECORD NOTIFY FAILED.", Convert.ToInt64(tStartRecordDeserialization.tCallStatusResponseBody.tRecordedCallDetails.ID), "");
                                break;
                        }
                    }
                }
                catch (KeyNotFoundException ex)
                {
                    // Also written to the console.
                    Console.WriteLine(ex.ToString());
                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECORDED NOTIFY FAILED, " + ex.Message);
                }
            }

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private Command HandleReleaseFloorRequest(String msgBody)
        {
            // Asks the server to release the floor on a known call. The call ID arrives in
            // msgBody.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            // Starts at 0 so a failure before an ID is generated is audited with ID 0.
            long lEventId = 0;

            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND RELEASE FLOOR.");
                // An empty call ID returns at once with a warning, and nothing is sent.
                if (string.IsNullOrEmpty(msgBody))
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.WARNINGLOG, "NO CALL ID ASSOCIATED FOR RELEASING FLOOR");
                    return tNextCommand;
                }

                // The lookup only checks that the call is known. An unknown ID throws into the
                // catch below.
                CTransactionTask task = m_mapOfMakeCallIDToTask[msgBody];
                lEventId = _engineLayer.GenerateId();
                m_tReleaseFloorParams.m_strEvent = "release_floor_req";
                m_tReleaseFloorParams.m_strTxnId = Convert.ToString(lEventId);
                m_tReleaseFloorParams.m_strCallID = msgBody;
                _engineLayer.postAuditMessage("FLOOR TRANSITION", "REQUEST TO SEND RELEASE FLOOR.", lEventId, "");
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerailizeReleaseFloorReq(m_tReleaseFloorParams);
                // The outcome arrives later as a floor-change status notify.
                _engineLayer.postTransportNotification(Command.CMD_RELEASE_FLOOR_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO ENDCALL:    POSTED EVENT TO RELEASE FLOOR.");
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND RELEASE FLOOR FAILED: " + ex.ToString());
                _engineLayer.postAuditMessage("CALL", "REQUEST TO SEND RELEASE FAILED.", lEventId, "");
            }

            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private Command HandleReleaseFloorResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            // Handles the release-floor response. Deserialisation and the audit conversion run
            // before the try, so their errors reach HandleMessages.
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED MakeCall RESPONSE.");
            CReleaseFloorRequestResponse tCallReleaseFloorDeserialization = _engineLayer.m_DispatchXMLDecoder.Deserialize<CReleaseFloorRequestResponse>(msgBody);
            _engineLayer.postAuditMessage("FLOOR TRANSITION", "RECEIVED RELEASE FLOOR RESPONSE. Code:" + tCallReleaseFloorDeserialization.tReleaseFloorRequestResponseBody.tReleaseFloorRequestResponseStatus.Code, Convert.ToInt64(tCallReleaseFloorDeserialization.tHeader.TransactionID), "");
            try
            {
                CTransactionTask task = m_mapOfMakeCallIDToTask[tCallReleaseFloorDeserialization.tReleaseFloorRequestResponseBody.tReleaseFloorRequestResponseDetails.ID];
                switch (tCallReleaseFloorDeserialization.tReleaseFloorRequestResponseBody.tReleaseFloorRequestResponseStatus.Code)
                {
                    // "202" only logs. The floor state itself changes through
                    // CALLSTATUSMES.FLOOR_CHANGE.
                    case "202":
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED RELEASE FLOOR RESPONSE: INPROGRESS.");
                        break;
                    default:
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED RELEASE FLOOR RESPONSE: FAILED.");

                        // A failure tells the UI CALL_FLOOR "400" with the status "REQUESTFAILED".
                        CUIEvent tUIEvent = new CUIEvent();
                        tUIEvent.m_nEvent = UINotificationEvent.CALL_FLOOR;
                        tUIEvent.m_strCode = "400";
                        tUIEvent.m_strContactMDN = task.m_strMDN;
                        tUIEvent.m_strCallID = tCallReleaseFloorDeserialization.tReleaseFloorRequestResponseBody.tReleaseFloorRequestResponseDetails.ID;
                        tUIEvent.m_strFloorStatus = "REQUESTFAILED";
                        _engineLayer.SendUINotification(tUIEvent);
                        break;
                }
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.WARNINGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " RELEASE FLOOR RESPONSE FAILED, KEY NOT FOUND: " + ex.Message);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " RELEASE FLOOR RESPONSE FAILED: " + ex.Message);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }


        private Command HandleAcquireFloorRequest(String msgBody)
        {
            // Asks the server for the floor on a known call, following the same steps as the
            // release request.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND ACQUIRE FLOOR.");
                // An empty call ID returns at once with a warning.
                if (string.IsNullOrEmpty(msgBody))
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.WARNINGLOG, "NO CALL ID ASSOCIATED FOR ACQUIRING FLOOR");
                    return tNextCommand;
                }

                // An unknown call ID raises KeyNotFoundException, and nothing is sent.
                CTransactionTask task = m_mapOfMakeCallIDToTask[msgBody];
                long lEventId = _engineLayer.GenerateId();
                m_tAcquireFloorParams.m_strEvent = "acquire_floor_req";
                m_tAcquireFloorParams.m_strTxnId = Convert.ToString(lEventId);
                m_tAcquireFloorParams.m_strCallID = msgBody;
                _engineLayer.postAuditMessage("FLOOR TRANSITION", "REQUEST TO SEND ACQUIRE FLOOR.", lEventId, "");
                byte[] xmlData = _engineLayer.m_DispatchXMLEncoderSerializer.SerailizeAcquireFloorReq(m_tAcquireFloorParams);
                _engineLayer.postTransportNotification(Command.CMD_ACQUIRE_FLOOR_REQ, xmlData, lEventId);
                _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO ACQUIRE:    POSTED EVENT TO ACQUIRE FLOOR.");
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND ACQUIRE FLOOR FAILED, KEY NOT FOUND: " + ex.Message);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND ACQUIRE FLOOR FAILED: " + ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;

        }
        private Command HandleAcquireFloorResponse(String msgBody)
        {
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;

            // Handles the acquire-floor response. Unlike the release handler, deserialisation is
            // inside the try.
            try
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "Received Acquire Floor Response.");
                CAcquireFloorResponse tCallAcquireFloorResponse = _engineLayer.m_DispatchXMLDecoder.Deserialize<CAcquireFloorResponse>(msgBody);
                CTransactionTask task = m_mapOfMakeCallIDToTask[tCallAcquireFloorResponse.tAcquireFloorResponseBody.tAcquireFloorResponseDetails.ID];
                switch (tCallAcquireFloorResponse.tAcquireFloorResponseBody.tAcquireFloorResponseStatus.Code)
                {
                    // "202" only audits and logs. The floor grant arrives as a floor-change status
                    // notify.
                    case "202":
                        _engineLayer.postAuditMessage("FLOOR TRANSITION", "RECEIVED ACQUIRE FLOOR IN PROGRESS RESPONSE. CALL ID:" + tCallAcquireFloorResponse.tAcquireFloorResponseBody.tAcquireFloorResponseDetails.ID, Convert.ToInt64(tCallAcquireFloorResponse.tHeader.TransactionID), "");
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ACQUIRE FLOOR RESPONSE: INPROGRESS.");
                        break;
                    // A failure is audited and sent to the UI as CALL_FLOOR "400" with the status
                    // "REQUESTFAILED".
                    default:
                        _engineLayer.postAuditMessage("FLOOR TRANSITION", "RECEIVED ACQUIRE FLOOR FAILED.CALL ID:" + tCallAcquireFloorResponse.tAcquireFloorResponseBody.tAcquireFloorResponseDetails.ID, Convert.ToInt64(tCallAcquireFloorResponse.tHeader.TransactionID), "");
                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ACQUIRE FLOOR RESPONSE: FAILED.");
                        CUIEvent tUIEvent = new CUIEvent();
                        tUIEvent.m_nEvent = UINotificationEvent.CALL_FLOOR;
                        tUIEvent.m_strCode = "400";
                        tUIEvent.m_strContactMDN = task.m_strMDN;
                        tUIEvent.m_strCallID = tCallAcquireFloorResponse.tAcquireFloorResponseBody.tAcquireFloorResponseDetails.ID;
                        tUIEvent.m_strFloorStatus = "REQUESTFAILED";
                        _engineLayer.SendUINotification(tUIEvent);
                        break;
                }
            }
            catch (KeyNotFoundException ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.WARNINGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " ACQUIRE FLOOR RESPONSE FAILED, KEY NOT FOUND: " + ex.Message);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + " ACQUIRE FLOOR RESPONSE FAILED, KEY NOT FOUND: " + ex.Message);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;


        }

        private Command HandleCallInfoChangeNotify(String msgBody)
        {
            // Passes the current talker's name and URI for a known call to the UI as
            // MP_SPEAKER_INFO.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED CALL STATUS CHANGE NOTIFY.");
            CCallChangeNotify tCallStatusChangeDeserialization = _engineLayer.m_DispatchXMLDecoder.Deserialize<CCallChangeNotify>(msgBody);
            if (tCallStatusChangeDeserialization.tCallChangeInfoBody.tCallChangeDetails.ID != null)
            {
                try
                {
                    // The lookup only checks that the call is tracked. An unknown call ID is
                    // logged at debug level and nothing is sent.
                    CTransactionTask task = m_mapOfMakeCallIDToTask[tCallStatusChangeDeserialization.tCallChangeInfoBody.tCallChangeDetails.ID];
                    CUIEvent tUiCallStatusChangeEvent = new CUIEvent();
                    tUiCallStatusChangeEvent.m_nEvent = UINotificationEvent.MP_SPEAKER_INFO;
                    tUiCallStatusChangeEvent.m_strCode = "200";
                    tUiCallStatusChangeEvent.m_strCallID = tCallStatusChangeDeserialization.tCallChangeInfoBody.tCallChangeDetails.ID;
                    tUiCallStatusChangeEvent.m_strTalkerInfo = tCallStatusChangeDeserialization.tCallChangeInfoBody.tCallChangeDetails.tTalkerDetails.NAME;
                    tUiCallStatusChangeEvent.m_strContactMDN = tCallStatusChangeDeserialization.tCallChangeInfoBody.tCallChangeDetails.tTalkerDetails.URI;
                    _engineLayer.SendUINotification(tUiCallStatusChangeEvent);
                }
                catch (KeyNotFoundException ex)
                {
                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "CallID:" + tCallStatusChangeDeserialization.tCallChangeInfoBody.tCallChangeDetails.ID + " TRANSACTION DOES NOT EXIST." + ex.ToString());
                }
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        private Command HandleMissedCallNotify(String msgBody)
        {
            // Handles call alerts by AlertType. MISSED alerts create DB notification or IPA
            // records and UI alerts per call type, then replay any END alert already buffered for
            // the session. END alerts buffer themselves, close the stored alert and update its
            // record. A null or other alert type is ignored.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            Command tNextCommand = 0;
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED MISSED CALL NOTIFY.");
            CMissedCallNotify tCallChangeNotify = _engineLayer.m_DispatchXMLDecoder.Deserialize<CMissedCallNotify>(msgBody);
            if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.AlertType != null)
            {
                // MISSED alert handling depends on the server call type.
                if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.AlertType == "MISSED")
                {
                    _engineLayer.postAuditMessage("CALLALERTNOTIFICATION", "MISSED CALL ALERT. SESSION ID:" + tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId, 0, "");
                    if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "PRE_ARRANGED_GROUP")
                    {
                        // A group alert without a group ID does nothing.
                        if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID != null)
                        {
                            int groupMonitorPosition = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID);
                            // A non-zero position means the group is monitored, and the alert is
                            // shown on that panel. Position 0 takes the non-monitored branch.
                            if (groupMonitorPosition != 0)
                            {
                                try
                                {
                                    _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID
                                    + "GroupID: " + tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID + "SessionID:"
                                    + tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId + "RECEIVED MISSED CALL NOTIFY.");
                                    // The event is marked inserted and stored under the session
                                    // before the DB insert, so the END handler updates the record
                                    // even if it follows quickly.
                                    CUIEvent tEndCallNtfy = new CUIEvent();
                                    tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MONITORING_CALL_ALERT;
                                    tEndCallNtfy.m_strGroupID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID;
                                    tEndCallNtfy.m_nPositionIndex = groupMonitorPosition;
                                    tEndCallNtfy.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                                    tEndCallNtfy.m_strCode = "200";
                                    tEndCallNtfy.m_strSessionID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId;
                                    tEndCallNtfy.m_IsCallNotificationInserted = true;
                                    m_mapOfSessionIDToMissedCall[tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId] = tEndCallNtfy;
                                    _engineLayer.SendUINotification(tEndCallNtfy);
                                    // The group name is the peer name, and the member URIs, each
                                    // followed by a comma, are the peer MDN. The record is not
                                    // attended and should raise an MCA.
                                    CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                    if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupName != null)
                                    {
                                        tCallNotifyDBMsg.m_strPeerName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupName;
                                    }
                                    ArrayList lstGrpMems = _engineLayer.ModuleLoader.GetDBInterface().GetGroupMembersUri(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID);
                                    if (lstGrpMems != null)
                                    {
                                        for (int nCount = 0; nCount < lstGrpMems.Count; nCount++)
                                        {
                                            tCallNotifyDBMsg.m_strPeerMDN = tCallNotifyDBMsg.m_strPeerMDN + lstGrpMems[nCount].ToString() + ",";
                                        }
                                    }
                                    tCallNotifyDBMsg.m_nCallType = (int)CallTypes.PRE_ARRANGED_GROUP;
                                    tCallNotifyDBMsg.m_dtCallTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                                    tCallNotifyDBMsg.m_strSessionID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId;
                                    tCallNotifyDBMsg.m_strGroupID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID;
                                    tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Not_Attended;
                                    tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                                    tCallNotifyDBMsg.m_IsIncoming = true;
                                    tCallNotifyDBMsg.m_IsReqToGenerateMCA = true;
                                    // Clears stale records for the notify's group before inserting
                                    // the new one.
                                    HandleMissedCallAlertStaleRecords(tCallChangeNotify);
                                    _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);
                                    // Sends the MCA tone event, with the group name looked up from
                                    // the DB.
                                    SendMCANtfyToUI(tCallNotifyDBMsg.m_strGroupID);
                                }
                                catch (Exception ex)
                                {
                                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE MONITOR GROUP MISSED CALL NOTIFY." + ex.ToString());
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Non-monitored alerts require both a group ID and a session
                                    // ID.
                                    if (!string.IsNullOrEmpty(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID) && !string.IsNullOrEmpty(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId))
                                    {
                                        _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID
                                       + "GroupID: " + tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID + "RECEIVED NON NONITOR MISSED CALL NOTIFY.");
                                        CUIEvent tEndCallNtfy = new CUIEvent();
                                        tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MISSED_CALL;
                                        tEndCallNtfy.m_strGroupID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID;
                                        tEndCallNtfy.m_nPositionIndex = groupMonitorPosition;
                                        tEndCallNtfy.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                                        tEndCallNtfy.m_strCode = "200";
                                        m_mapOfSessionIDToMissedCall[tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId] = tEndCallNtfy;
                                        CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                        // Member names, each followed by a comma, become the peer
                                        // name. The group name is used only when the DB returns no
                                        // list, and an empty list leaves the peer name unset.
                                        ArrayList lstGrpMems = _engineLayer.ModuleLoader.GetDBInterface().GetGroupMembersName(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID);
                                        if (lstGrpMems != null)
                                        {
                                            for (int nCount = 0; nCount < lstGrpMems.Count; nCount++)
                                            {
                                                tCallNotifyDBMsg.m_strPeerName = tCallNotifyDBMsg.m_strPeerName + lstGrpMems[nCount].ToString() + ",";
                                            }
                                        }
                                        else
                                        {
                                            if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupName != null)
                                            {
                                                tCallNotifyDBMsg.m_strPeerName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupName;
                                            }
                                        }

                                        ArrayList lstGMems = _engineLayer.ModuleLoader.GetDBInterface().GetGroupMembersUri(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID);
                                        if (lstGMems != null)
                                        {
                                            for (int nCount = 0; nCount < lstGMems.Count; nCount++)
                                            {
                                                tCallNotifyDBMsg.m_strPeerMDN = tCallNotifyDBMsg.m_strPeerMDN + lstGMems[nCount].ToString() + ",";
                                            }
                                        }

                                        tCallNotifyDBMsg.m_nCallType = (int)CallTypes.PRE_ARRANGED_GROUP;
                                        tCallNotifyDBMsg.m_dtCallTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                                        // Non-monitored alerts are stored with the MissedCall
                                        // status and explicitly marked not expired.
                                        tCallNotifyDBMsg.m_nCallStatus = (int)CallAlertStatus.MissedCall;
                                        tCallNotifyDBMsg.m_strSessionID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId;
                                        tCallNotifyDBMsg.m_strGroupID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID;
                                        tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Not_Attended;
                                        tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                                        tCallNotifyDBMsg.m_IsIncoming = true;
                                        tCallNotifyDBMsg.m_IsExpired = false;
                                        tCallNotifyDBMsg.m_IsReqToGenerateMCA = true;
                                        HandleMissedCallAlertStaleRecords(tCallChangeNotify);
                                        _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);

                                        SendMCANtfyToUI(tCallNotifyDBMsg.m_strGroupID);

                                        // The flag is set before the ADD_MISSED_CALL event goes
                                        // out, on the same object that is stored in the session
                                        // map.
                                        tEndCallNtfy.m_IsCallNotificationInserted = true;
                                        _engineLayer.SendUINotification(tEndCallNtfy);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE NON MONITOR GROUP MISSED CALL NOTIFY." + ex.ToString());
                                }
                            }
                        }
                    }
                    else if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "ONE_TO_ONE_PRIVATE")
                    {
                        try
                        {
                            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ONE TO ONE MISSED CALL NOTIFY.");
                            CUIEvent tEndCallNtfy = new CUIEvent();
                            tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MISSED_CALL_ONE_TO_ONE;
                            tEndCallNtfy.m_strContactName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberName;
                            tEndCallNtfy.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                            tEndCallNtfy.m_strCode = "200";
                            CIPADBMessage ipaMsg = new CIPADBMessage();
                            ipaMsg.m_nAlertType = (int)AlertType.MCA;
                            ipaMsg.m_bIsIncoming = true;
                            ipaMsg.m_strPeerMDN = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberURI;
                            ipaMsg.m_strPeerName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberName;
                            ipaMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                            ipaMsg.m_nActionStatus = (int)AlertActionStatus.NotAttended;
                            ipaMsg.m_bIsHistory = false;
                            ipaMsg.m_dtAlertTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                            _engineLayer.ModuleLoader.GetDBInterface().ExecuteIPAMessage(ipaMsg);
                            _engineLayer.SendUINotification(tEndCallNtfy);
                        }
                        catch (Exception ex)
                        {
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE ONE TO ONE MISSED CALL NOTIFY." + ex.ToString());
                        }
                    }
                    else if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "ADHOC_GROUP")
                    {
                        try
                        {
                            // Ad hoc alerts require a session ID. They have no group, so the group
                            // ID stays null on both the event and the record.
                            if (!string.IsNullOrEmpty(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId))
                            {
                                _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ONE TO ONE MISSED CALL NOTIFY.");
                                CUIEvent tEndCallNtfy = new CUIEvent();
                                tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MISSED_CALL;
                                tEndCallNtfy.m_strGroupID = null;
                                tEndCallNtfy.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                                tEndCallNtfy.m_strCode = "200";
                                m_mapOfSessionIDToMissedCall[tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId] = tEndCallNtfy;
                                CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                tCallNotifyDBMsg.m_nCallType = (int)CallTypes.AD_HOC;
                                tCallNotifyDBMsg.m_strPeerMDN = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberURI;
                                tCallNotifyDBMsg.m_strPeerName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberName;
                                tCallNotifyDBMsg.m_dtCallTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                                tCallNotifyDBMsg.m_strSessionID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId;
                                tCallNotifyDBMsg.m_strGroupID = null;
                                tCallNotifyDBMsg.m_nActionStatus = (int)CallActionStatus.Not_Attended;
                                tCallNotifyDBMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                                tCallNotifyDBMsg.m_IsIncoming = true;
                                tCallNotifyDBMsg.m_IsExpired = false;
                                tCallNotifyDBMsg.m_IsReqToGenerateMCA = true;
                                _engineLayer.ModuleLoader.GetDBInterface().InsertCallNotification(tCallNotifyDBMsg);
                                // The empty group ID and the caller's name mean the tone event
                                // shows the caller's name rather than a DB group name.
                                SendMCANtfyToUI(string.Empty, tCallNotifyDBMsg.m_strPeerName);
                                tEndCallNtfy.m_IsCallNotificationInserted = true;
                                _engineLayer.SendUINotification(tEndCallNtfy);
                            }
                        }
                        catch (Exception ex)
                        {
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE ADHOC GROUP MISSED CALL NOTIFY." + ex.ToString());
                        }
                    }
                    else if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "BROADCAST_GROUP")
                    {
                        try
                        {
                            // Broadcast alerts are stored as an IPA message and not added to the
                            // session map.
                            HandleBroadcastMissCallAlert(tCallChangeNotify);
                        }
                        catch (Exception ex)
                        {
                            _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE BROADCAST MISSED CALL NOTIFY." + ex.ToString());
                        }
                    }
                    // An END alert that arrived before this MISSED alert is replayed now. The
                    // replay removes its buffered entry before processing, so the recursion stops
                    // after one level.
                    List<EndCallInformation> savedEndCallAlerts = _endCallAlerts;
                    EndCallInformation savedEndCall = savedEndCallAlerts.Where(
                        obj => obj.SessionID == tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId).FirstOrDefault();
                    if (savedEndCall != null)
                    {
                        _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "End call alert is already received for this session ID ");
                        this.HandleMissedCallNotify(savedEndCall.XMLFormat);
                    }


                }
                else if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.AlertType == "END")
                {
                    // END alerts are buffered the first time they are seen, and a second sighting
                    // removes the entry. Processing continues in both cases below.
                    _engineLayer.postAuditMessage("CALLALERTNOTIFICATION", "END CALL ALERT. SESSION ID:" + tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId, 0, "");

                    try
                    {
                        List<EndCallInformation> savedEndCallAlerts = _endCallAlerts;
                        EndCallInformation savedEndCall = savedEndCallAlerts.Where(
                            obj => obj.SessionID == tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId).FirstOrDefault();
                        // For example, an END for session S arriving first is buffered, and its
                        // lookup below fails with a warning. When the MISSED for S arrives, the
                        // replay finds the entry, removes it and closes the alert. An END that
                        // follows its MISSED is processed at once, and its buffered copy stays
                        // until pruned.
                        if (savedEndCall == null)
                        {
                            _endCallAlerts.Add(new EndCallInformation
                            {
                                SessionID = tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId,
                                XMLFormat = msgBody,
                                ReceivedTime = DateTime.Now
                            });
                            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "End call alert mapped");
                        }
                        else
                        {
                            _endCallAlerts.RemoveAll(obj => obj.SessionID == savedEndCall.SessionID);
                            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "End call alert being processed. removed from Map");
                        }

                        // Group END alerts need both a group ID and a session ID.
                        if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "PRE_ARRANGED_GROUP")
                        {
                            if (!string.IsNullOrEmpty(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID) && !string.IsNullOrEmpty(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId))
                            {
                                _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED END CALL NOTIFY.");
                                // This indexer sits outside the inner try blocks. An unknown
                                // session raises KeyNotFoundException into the outer catch, which
                                // logs a warning.
                                CUIEvent tEndCallNtfy = m_mapOfSessionIDToMissedCall[tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId];
                                // The position is re-read now, so a group that became monitored or
                                // unmonitored since the MISSED alert is handled as it is now.
                                tEndCallNtfy.m_nPositionIndex = _engineLayer.ModuleLoader.GetDBInterface().IsGroupMonitored(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID);
                                if (tEndCallNtfy.m_nPositionIndex > 0)
                                {
                                    try
                                    {
                                        // The monitoring alert is always ended in the UI. The DB
                                        // update and map removal happen only when a record was
                                        // inserted.
                                        tEndCallNtfy.m_nEvent = UINotificationEvent.END_MONITORING_CALL_ALERT;
                                        tEndCallNtfy.m_strCode = "200";
                                        _engineLayer.SendUINotification(tEndCallNtfy);
                                        if (tEndCallNtfy.m_IsCallNotificationInserted)
                                        {
                                            CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                            // The duration is measured in minutes from the stored
                                            // event's timestamp, and the DB record is matched by
                                            // that timestamp. A timestamp of 10:00:00 and an END
                                            // at 10:01:30 store 1.5.
                                            TimeSpan callDuration = DateTime.Now.ToUniversalTime() - tEndCallNtfy.m_dtCallTimeStamp;
                                            Double CallDuration = callDuration.TotalMinutes;
                                            tCallNotifyDBMsg.m_nCallDuration = CallDuration;
                                            tCallNotifyDBMsg.m_dtCallTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                                            m_mapOfSessionIDToMissedCall.Remove(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId);
                                            _engineLayer.ModuleLoader.GetDBInterface().UpdateCallNotification(tCallNotifyDBMsg);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE MONITOR GROUP END CALL NOTIFY." + ex.ToString());
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID
                                           + "GroupID: " + tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID + "RECEIVED NON MONITORED GROUP END CALL NOTIFY.");
                                        // For non-monitored groups nothing happens unless a record
                                        // was inserted. Then the record is updated, the session
                                        // entry removed and REMOVE_MISSED_CALL sent.
                                        if (tEndCallNtfy.m_IsCallNotificationInserted)
                                        {
                                            tEndCallNtfy.m_nEvent = UINotificationEvent.REMOVE_MISSED_CALL;
                                            tEndCallNtfy.m_strCode = "200";
                                            CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                            TimeSpan callDuration = DateTime.Now.ToUniversalTime() - tEndCallNtfy.m_dtCallTimeStamp;
                                            Double CallDuration = callDuration.TotalMinutes;
                                            tCallNotifyDBMsg.m_nCallDuration = CallDuration;
                                            tCallNotifyDBMsg.m_dtCallTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                                            _engineLayer.ModuleLoader.GetDBInterface().UpdateCallNotification(tCallNotifyDBMsg);
                                            m_mapOfSessionIDToMissedCall.Remove(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId);
                                            _engineLayer.SendUINotification(tEndCallNtfy);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE NON MONITOR GROUP END CALL NOTIFY." + ex.ToString());
                                    }
                                }
                            }
                        }
                        else if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "ADHOC_GROUP")
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId))
                                {
                                    _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED ADHOC GROUP END CALL NOTIFY.");
                                    // This lookup is inside the ad hoc try, so an unknown session
                                    // is logged as an error rather than the outer warning.
                                    CUIEvent tEndCallNtfy = m_mapOfSessionIDToMissedCall[tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId];
                                    if (tEndCallNtfy.m_IsCallNotificationInserted)
                                    {
                                        tEndCallNtfy.m_nEvent = UINotificationEvent.REMOVE_MISSED_CALL;
                                        CDBCallNotificationMessage tCallNotifyDBMsg = new CDBCallNotificationMessage();
                                        TimeSpan callDuration = DateTime.Now.ToUniversalTime() - tEndCallNtfy.m_dtCallTimeStamp;
                                        Double CallDuration = callDuration.TotalMinutes;
                                        tCallNotifyDBMsg.m_nCallDuration = CallDuration;
                                        tCallNotifyDBMsg.m_dtCallTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;
                                        // Ad hoc records are marked expired and carry the caller's
                                        // details and the AD_HOC type.
                                        tCallNotifyDBMsg.m_IsExpired = true;
                                        tCallNotifyDBMsg.m_strPeerMDN = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberURI;
                                        tCallNotifyDBMsg.m_strPeerName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tOrigContents.MemberName;
                                        tCallNotifyDBMsg.m_nCallType = (int)CallTypes.AD_HOC;
                                        _engineLayer.ModuleLoader.GetDBInterface().UpdateCallNotification(tCallNotifyDBMsg);

                                        m_mapOfSessionIDToMissedCall.Remove(tCallChangeNotify.tMissedCallBody.tMissedCallContents.SessionId);
                                        _engineLayer.SendUINotification(tEndCallNtfy);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "FAILED TO RECEIVE ADHOC GROUP END CALL NOTIFY." + ex.ToString());
                            }

                        }
                        else if (tCallChangeNotify.tMissedCallBody.tMissedCallContents.CallType == "BROADCAST_GROUP")
                        {
                            // Broadcast END alerts only log. They were still buffered above.
                            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Event ignored for Broadcast END alert");
                        }
                    }
                    catch (KeyNotFoundException ex)
                    {
                        // The session ID is not included in this warning.
                        _engineLayer.postLoggertNotification(eLogMesssageType.WARNINGLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + "SessionID:" + "RECEIVED END CALL NOTIFY. keyNotFoundException");
                    }
                    catch (Exception ex)
                    {
                        _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, "DispatcherID: " + _engineLayer.m_DispatcherInfo.m_nDispatcherID + ex.ToString());
                    }

                }
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return tNextCommand;
        }

        public void RemoveProcessedEndCallAlerts()
        {
            // Called on each blink-expiry tick. Local time is used in the comparison to match
            // ReceivedTime.
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                _endCallAlerts.RemoveAll((obj) =>
                {
                    return obj.ReceivedTime.AddMinutes(_endCallAlertExpiryTimeInMins) < DateTime.Now;
                });
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void HandleBroadcastMissCallAlert(CMissedCallNotify tCallChangeNotify)
        {
            // Stores a broadcast missed-call alert as an IPA message of type BGCA, with the group
            // ID as the peer MDN, and then sends ADD_MISSED_CALL_ONE_TO_ONE to the UI.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                CUIEvent tEndCallNtfy = new CUIEvent();
                tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MISSED_CALL_ONE_TO_ONE;
                tEndCallNtfy.m_dtCallTimeStamp = DateTime.Now.ToUniversalTime();
                tEndCallNtfy.m_strCode = "200";

                _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Broadcast MCA received");
                CIPADBMessage ipaMsg = new CIPADBMessage();
                ipaMsg.m_nAlertType = (int)AlertType.BGCA;
                ipaMsg.m_bIsIncoming = true;
                ipaMsg.m_strPeerMDN = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID;
                ipaMsg.m_strPeerName = tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupName;
                ipaMsg.m_nDispatcherID = _engineLayer.GetDispatcherID();
                ipaMsg.m_nActionStatus = (int)AlertActionStatus.NotAttended;
                ipaMsg.m_bIsHistory = false;
                ipaMsg.m_dtAlertTimeStamp = tEndCallNtfy.m_dtCallTimeStamp;

                _engineLayer.ModuleLoader.GetDBInterface().ExecuteIPAMessage(ipaMsg);
                _engineLayer.postLoggertNotification(eLogMesssageType.INFOLOG, "Added Broadcast MCA");
                _engineLayer.SendUINotification(tEndCallNtfy);
            }
            catch (Exception ex)
            {
                _engineLayer.postLoggertNotification(eLogMesssageType.ERRORLOG, ex.ToString());
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }

        private void SendMCANtfyToUI(string groupID, string name = null)
        {
            // Sends a UI alert with the BGCA tone type. The contact name is the given name or,
            // when that is null or empty, the group name from the DB.
            CUIEvent tEndCallNtfy = new CUIEvent();
            tEndCallNtfy.m_nEvent = UINotificationEvent.ADD_MISSED_CALL_ONE_TO_ONE;
            tEndCallNtfy.m_nToneType = ToneType.BGCA;
            tEndCallNtfy.m_strCode = "200";
            if (string.IsNullOrEmpty(name))
            {
                tEndCallNtfy.m_strContactName = _engineLayer.ModuleLoader.GetDBInterface().GetGroupName(groupID);
            }
            else
            {
                tEndCallNtfy.m_strContactName = name;
            }
            _engineLayer.SendUINotification(tEndCallNtfy);
        }

        private void HandleMissedCallAlertStaleRecords(CMissedCallNotify tCallChangeNotify)
        {
            // Does the same stale-record cleanup as the string overload, using the group ID from a
            // missed-call notify. Entry and exit are traced at debug level instead of info.
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            ArrayList lstSession = new ArrayList();
            _engineLayer.ModuleLoader.GetDBInterface().RemoveInvalidCallNotification(tCallChangeNotify.tMissedCallBody.tMissedCallContents.tGroupContents.GroupID, ref lstSession);
            // Only when the DB removed records are the session entries dropped and the UI told.
            if (lstSession.Count > 0)
            {
                for (int lvIndex = 0; lvIndex < lstSession.Count; lvIndex++)
                {
                    if (m_mapOfSessionIDToMissedCall.ContainsKey(lstSession[lvIndex].ToString()))
                    {
                        m_mapOfSessionIDToMissedCall.Remove(lstSession[lvIndex].ToString());
                    }
                }
                CUIEvent tEndCallNtfy = new CUIEvent();
                tEndCallNtfy.m_nEvent = UINotificationEvent.REMOVE_INVALID_MISSED_CALL_ALERT;
                tEndCallNtfy.m_strCode = "200";
                _engineLayer.SendUINotification(tEndCallNtfy);
            }
            _engineLayer.postLoggertNotification(eLogMesssageType.DEBUGLOG, "", "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
